/*
 * Drives the guided tour: a borderless, 20% opaque black overlay fitted to a parent window's
 * client area, with a red panel marking the current step's target. Each call to DisplayHandleInfo
 * advances to the next ObjectInfo, moves the red panel over that target and opens a PromptWindow
 * anchored to the panel. The first step is shown from the Shown handler; every later step is
 * started by the current prompt's button or timer calling back here. Once the index passes the end
 * of the list the overlay closes, and closing it stops whatever prompt is open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace UpdateGuidelinesLib
{
    public partial class TransparentWindow : Form
    {
        /// <summary>
        /// Starts at -1 because DisplayHandleInfo increments before use, so the first step shown is
        /// index 0.
        /// </summary>
        private int m_Index = -1;
        private IntPtr m_ParentFormHandle;
        private List<ObjectInfo> m_ControlHandles;
        /// <summary>
        /// The most recently created prompt; each step replaces it and UpdatePosition, Skip and
        /// closing act on it.
        /// </summary>
        private PromptWindow m_Win = null;
        public TransparentWindow(IntPtr winHandle, List<ObjectInfo> controls)
        {
            this.InitializeComponent();
            this.m_ParentFormHandle = winHandle;
            this.m_ControlHandles = controls;
            m_Index = -1;
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Black;
            this.Opacity = 0.2;
            this.ShowInTaskbar = false;
            this.panelMask.BorderStyle = BorderStyle.FixedSingle;
            this.panelMask.BackColor = Color.IndianRed;
            ControlBox = false;
        }

        /// <summary>
        /// Builds a 1-based "n/total" counter, so index 1 of 3 steps gives "2/3", and flags the
        /// last step when index + 1 equals the count.
        /// </summary>
        public void DisplayHandleInfo()
        {
            this.m_Index++;
            string tip = string.Format("{0}/{1}", (this.m_Index + 1).ToString(), this.m_ControlHandles.Count);
            bool last = false;
            if (this.m_Index+1 == this.m_ControlHandles.Count)
                last = true;
            Win32Api.RECT rtClient, winRect, myRect;
            Win32Api.GetWindowRect(this.m_ParentFormHandle, out winRect);
            Win32Api.GetWindowRect(this.Handle, out myRect);
            // Refits the overlay to the parent's client area in screen coordinates before each
            // step, following any move or resize of the parent.
            if (Win32Api.GetClientRect(this.m_ParentFormHandle, out rtClient))
            {
                Win32Api.POINT pt = new Win32Api.POINT() { X = rtClient.Left, Y = rtClient.Top };
                Win32Api.ClientToScreen(this.m_ParentFormHandle, ref pt);
                this.Left = pt.X;
                this.Top = pt.Y;
                this.Width = rtClient.Right - rtClient.Left;
                this.Height = rtClient.Bottom - rtClient.Top;
            }

            // Passing the end of the list is how the tour finishes after the last prompt advances.
            if (m_Index < this.m_ControlHandles.Count)
            {
                // Handle-based modes mark the target's whole client area; subtracting the
                // overlay's bounds makes the position overlay-relative, e.g. target origin at
                // (300, 200) and overlay at (100, 50) put the panel at (200, 150).
                if (this.m_ControlHandles[m_Index].mode == Modes.UsingHandle || this.m_ControlHandles[m_Index].mode == Modes.UsingHandleInParent || this.m_ControlHandles[m_Index].mode == Modes.UsingHandleInParentMiddle)
                {
                    Win32Api.RECT rct;
                    // If the target's rectangle cannot be read no prompt is created, and the tour
                    // moves on only through a prompt.
                    if (Win32Api.GetClientRect(this.m_ControlHandles[m_Index].handle, out rct))
                    {
                        Win32Api.POINT pt = new Win32Api.POINT() { X = rct.Left, Y = rct.Top };
                        Win32Api.ClientToScreen(this.m_ControlHandles[m_Index].handle, ref pt);
                        panelMask.Left = pt.X - this.Bounds.X;
                        panelMask.Top = pt.Y - this.Bounds.Y;
                        panelMask.Width = rct.Right- rct.Left;
                        panelMask.Height = rct.Bottom - rct.Top;
                        if (this.m_ControlHandles[m_Index].mode == Modes.UsingHandleInParent || this.m_ControlHandles[m_Index].mode == Modes.UsingHandleInParentMiddle)
                        {
                            // The prompt is anchored to the mask panel's handle, so its placement
                            // follows the panel rather than the real control.
                            this.m_Win = new PromptWindow(this, panelMask.Handle, this.m_ControlHandles[m_Index].imgPath, this.m_ControlHandles[m_Index].instructions, tip, last, this.m_ControlHandles[m_Index].mode);
                        }
                        else
                        {
                            this.m_Win = new PromptWindow(this, panelMask.Handle, this.m_ControlHandles[m_Index].imgPath, this.m_ControlHandles[m_Index].instructions, tip, last);
                        }
                        m_Win.StartPosition = FormStartPosition.CenterParent;
                        m_Win.TopMost = true;
                        // As owner, the overlay keeps the prompt displayed above it and takes it
                        // along when the overlay closes or minimises.
                        m_Win.Owner = this;
                        m_Win.Show();
                    }
                }
                else
                {
                    // Other modes mark an explicit rectangle given by x, y, Width and Height in
                    // the client coordinates of the step's handle.
                    Win32Api.POINT pt = new Win32Api.POINT() { X = this.m_ControlHandles[m_Index].x, Y = this.m_ControlHandles[m_Index].y };
                    Win32Api.ClientToScreen(this.m_ControlHandles[m_Index].handle, ref pt);
                    panelMask.Left = pt.X - this.Bounds.X;
                    panelMask.Top = pt.Y - this.Bounds.Y;
                    panelMask.Width = this.m_ControlHandles[m_Index].Width;
                    panelMask.Height = this.m_ControlHandles[m_Index].Height;
                    this.m_Win = new PromptWindow(this, panelMask.Handle, this.m_ControlHandles[m_Index].imgPath, this.m_ControlHandles[m_Index].instructions, tip, last);
                    m_Win.StartPosition = FormStartPosition.CenterParent;
                    m_Win.TopMost = true;
                    m_Win.Owner = this;
                    m_Win.Show();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Refits the overlay, then moves the current prompt, which always repositions below the
        /// mask.
        /// </summary>
        public void UpdatePosition()
        {
            Win32Api.RECT rtClient;
            if (Win32Api.GetClientRect(this.m_ParentFormHandle, out rtClient))
            {
                Win32Api.POINT pt = new Win32Api.POINT() { X = rtClient.Left, Y = rtClient.Top };
                Win32Api.ClientToScreen(this.m_ParentFormHandle, ref pt);
                this.Left = pt.X; 
                this.Top = pt.Y; 
                this.Width = rtClient.Right - rtClient.Left;
                this.Height = rtClient.Bottom - rtClient.Top;
            }

            if (this.m_Win != null)
            {
                this.m_Win.UpdatePosition();
            }
        }


        /// <summary>
        /// Clearing empties the caller's own list, since the reference was stored without copying;
        /// it does nothing before the first prompt exists.
        /// </summary>
        public void Skip()
        {
            if (this.m_Win != null)
            {
                m_ControlHandles.Clear();
                this.m_Win.Stop();
                this.Close();
            }
        }

        /// <summary>
        /// Showing the overlay starts the first step.
        /// </summary>
        private void TransparentWindow_Shown(object sender, EventArgs e)
        {
            this.DisplayHandleInfo();
        }

        /// <summary>
        /// Stopping the open prompt here keeps its timer from calling back after the overlay has
        /// closed.
        /// </summary>
        private void TransparentWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.m_Win != null)
            {
                this.m_Win.Stop();
            }
        }
    }
}
