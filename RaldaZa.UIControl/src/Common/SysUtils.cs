/*
 * Shorthand helpers over the WinForms MessageBox, each fixing a button set and icon so callers
 * pass only text and an optional caption. Most helpers come in a plain form and an owner-window
 * form, and nearly all of them route through the two Show wrappers below. The results come back in
 * one of two shapes: some return the raw DialogResult for the caller to inspect, while the bool
 * helpers compare it to OK or Yes, so any other answer gives false.
 */
using System.Windows.Forms;

namespace RaldaZa.UIControl.Common
{
    internal static class SysUtils
    {
        /// <summary>
        /// Ownerless entry point used by every plain helper except the CxMsgYes overload that takes
        /// a default button, so changing how those boxes appear is done here.
        /// </summary>
        internal static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// Passing an owner makes the box modal to that window rather than free-floating.
        /// </summary>
        internal static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>
        /// Produces the same box as CxMsgAsterisk: one OK button with the Asterisk (information)
        /// icon. The result is discarded because OK is the only choice.
        /// </summary>
        internal static void ShowCxMsg(string message, string caption = "系统提示")
        {
            Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        internal static void ShowCxMsg(IWin32Window window, string message, string caption = "系统提示")
        {
            Show(window, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Same single-OK box as ShowCxMsg but with the Error icon.
        /// </summary>
        internal static void CxMsgError(string message, string caption = "系统提示")
        {
            Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        internal static void CxMsgError(IWin32Window window, string message, string caption = "系统提示")
        {
            Show(window, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static void CxMsgWarning(string message, string caption = "系统提示")
        {
            Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        internal static void CxMsgWarning(IWin32Window window, string message, string caption = "系统提示")
        {
            Show(window, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        internal static void CxMsgAsterisk(string message, string caption = "系统提示")
        {
            Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Returns the raw DialogResult, so the caller compares it to Yes or No itself.
        /// </summary>
        internal static DialogResult CxMsgQuestion(string message, string caption = "系统提示")
        {
            return Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// True only when OK is clicked; Cancel, Esc or the close button all give Cancel and so
        /// false.
        /// </summary>
        internal static bool CxMsgOk(string text, string caption = "系统提示", MessageBoxIcon icon = MessageBoxIcon.Question)
        {
            return Show(text, caption, MessageBoxButtons.OKCancel, icon) == DialogResult.OK;
        }

        internal static bool CxMsgOk(IWin32Window window, string text, string caption = "系统提示", MessageBoxIcon icon = MessageBoxIcon.Question)
        {
            return Show(window, text, caption, MessageBoxButtons.OKCancel, icon) == DialogResult.OK;
        }

        internal static bool CxMsgYes(IWin32Window window, string text, string caption = "系统提示", MessageBoxIcon icon = MessageBoxIcon.Question)
        {
            return Show(window, text, caption, MessageBoxButtons.YesNo, icon) == DialogResult.Yes;
        }

        /// <summary>
        /// Calls MessageBox directly because the Show wrappers have no default-button parameter.
        /// Button1 makes Yes the default; Button2 would make Enter answer No and return false.
        /// </summary>
        internal static bool CxMsgYes(string text, string caption = "系统提示", MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton) == DialogResult.Yes;
        }

        /// <summary>
        /// Same OK/Cancel question box as CxMsgOk, but hands back the DialogResult instead of a
        /// bool.
        /// </summary>
        internal static DialogResult ShowCxMsgOk(string text, string caption = "系统提示")
        {
            return Show(text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }
        internal static DialogResult ShowCxMsgYes(IWin32Window window, string text, string caption = "系统提示")
        {
            return Show(window, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        internal static DialogResult ShowCxMsgYes(string text, string caption = "系统提示")
        {
            return Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Three-way answer; closing the box without choosing also yields Cancel.
        /// </summary>
        internal static DialogResult CxMsgYesNoCancel(string text, string caption = "系统提示")
        {
            return Show(text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
        internal static DialogResult CxMsgYesNoCancel(IWin32Window window, string text, string caption = "系统提示")
        {
            return Show(window, text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
    }
}
