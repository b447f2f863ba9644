/*
 * Builds a find dialog in code and searches a cxTreeList with it. FindNext reads the text, match
 * mode and direction from the dialog's own controls. It then flattens the tree through LoopTree
 * into a list, walks that list one step at a time from the focused node, and tests each node with
 * IsMatch against the visible columns' display text. The first hit goes to LocateNode; if there is
 * none, a message is shown. TreeView must be set before a search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using RaldaZa.UIControl.Common;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 查找对话框：按树的顺序从焦点节点开始查找单元格文本，找到后定位该节点。
    /// 同一个实例会被反复打开，所以查找内容和选项会保留下来。
    /// </summary>
    public class FindForm : Form
    {
        private readonly TextBox txtFind = new TextBox { Location = new Point(84, 14), Width = 250 };
        /// <summary>
        /// The three mode buttons share one GroupBox and the two direction buttons share another,
        /// so checking one button clears only its own group; fragment match and downward search
        /// start checked.
        /// </summary>
        private readonly RadioButton rbWhole = new RadioButton { Text = "完全匹配", Location = new Point(10, 20), AutoSize = true };
        private readonly RadioButton rbFirstLetter = new RadioButton { Text = "首字母匹配", Location = new Point(10, 44), AutoSize = true };
        private readonly RadioButton rbPart = new RadioButton { Text = "片段匹配", Location = new Point(10, 68), AutoSize = true, Checked = true };
        private readonly RadioButton rbUp = new RadioButton { Text = "向上", Location = new Point(10, 20), AutoSize = true };
        private readonly RadioButton rbDown = new RadioButton { Text = "向下", Location = new Point(10, 44), AutoSize = true, Checked = true };

        public FindForm()
        {
            Text = "查找";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(440, 160);
            var lblFind = new Label { Text = "查找内容:", Location = new Point(12, 17), AutoSize = true };
            var grpMode = new GroupBox { Text = "匹配方式", Location = new Point(12, 46), Size = new Size(150, 100) };
            grpMode.Controls.AddRange(new Control[] { rbWhole, rbFirstLetter, rbPart });
            var grpDirection = new GroupBox { Text = "方向", Location = new Point(184, 46), Size = new Size(150, 100) };
            grpDirection.Controls.AddRange(new Control[] { rbUp, rbDown });
            var btnFindNext = new Button { Text = "查找下一个", Location = new Point(346, 12), Size = new Size(84, 25) };
            btnFindNext.Click += delegate { FindNext(); };
            var btnClose = new Button { Text = "关闭", Location = new Point(346, 46), Size = new Size(84, 25), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lblFind, txtFind, grpMode, grpDirection, btnFindNext, btnClose });
            // Enter runs Find Next and Esc presses Close.
            AcceptButton = btnFindNext;
            CancelButton = btnClose;
        }

        /// <summary>被查找的树表。</summary>
        public cxTreeList TreeView { get; set; }

        internal string FindText
        {
            get { return txtFind.Text; }
            set { txtFind.Text = value; }
        }

        internal FieldMatchMode MatchMode
        {
            // Fragment match is the fallback: it is reported whenever neither of the other two
            // buttons is checked.
            get { return rbWhole.Checked ? FieldMatchMode.fmmWhole : rbFirstLetter.Checked ? FieldMatchMode.fmmFirstLetter : FieldMatchMode.fmmPart; }
            // All three buttons are set, so a value outside the three leaves none checked, and the
            // getter then reports fmmPart.
            set { rbWhole.Checked = value == FieldMatchMode.fmmWhole; rbFirstLetter.Checked = value == FieldMatchMode.fmmFirstLetter; rbPart.Checked = value == FieldMatchMode.fmmPart; }
        }

        internal FindDirection Direction
        {
            get { return rbUp.Checked ? FindDirection.fdUp : FindDirection.fdDown; }
            set { rbUp.Checked = value == FindDirection.fdUp; rbDown.Checked = value == FindDirection.fdDown; }
        }

        /// <summary>
        /// 查找下一个匹配的节点（包括折叠的父节点下面的节点）并定位它；找不到时给出提示，焦点不变。
        /// </summary>
        internal bool FindNext()
        {
            string text = FindText;
            if (string.IsNullOrEmpty(text))
            {
                SysUtils.ShowCxMsg(this, "请输入要查找的内容。");
                return false;
            }
            // The tree is flattened again on every search, so nodes added or moved since the last
            // search are seen.
            var nodes = new List<TreeListNode>();
            TreeView.LoopTree(nodes.Add);
            int step = Direction == FindDirection.fdDown ? 1 : -1;
            // The focused node itself is never tested, because the loop starts one step past it.
            // With five nodes and the focus at index 2, down tests 3 and 4, up tests 1 and 0, and
            // neither direction wraps around.
            int start = nodes.IndexOf(TreeView.FocusedNode);
            // When no focused node is in the list (index -1), down begins at 0 and up begins at
            // the last node, because the loop adds one step before testing.
            if (start < 0 && step < 0) start = nodes.Count;
            for (int i = start + step; i >= 0 && i < nodes.Count; i += step)
            {
                if (IsMatch(nodes[i], text))
                {
                    TreeView.LocateNode(nodes[i]);
                    return true;
                }
            }
            SysUtils.ShowCxMsg(this, string.Format("找不到\"{0}\"。", text));
            return false;
        }

        private bool IsMatch(TreeListNode node, string text)
        {
            // Only visible columns are searched, and a match in any one of them accepts the node.
            foreach (var column in TreeView.VisibleColumns)
            {
                // Display text is compared, not the underlying value, and a null text counts as
                // empty so that the string calls below cannot fail.
                string cellText = node.GetDisplayText(column) ?? "";
                // Case is ignored under the current culture; first-letter mode checks that the
                // cell begins with the whole search text, not just its first character.
                switch (MatchMode)
                {
                    case FieldMatchMode.fmmWhole:
                        if (string.Equals(cellText, text, StringComparison.CurrentCultureIgnoreCase)) return true;
                        break;
                    case FieldMatchMode.fmmFirstLetter:
                        if (cellText.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)) return true;
                        break;
                    default:
                        if (cellText.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0) return true;
                        break;
                }
            }
            return false;
        }
    }
}
