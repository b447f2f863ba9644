/*
 * One step of a guided tour: a borderless form cut to the opaque pixels of a step image and placed
 * next to a target window handle according to a Modes value. The constructor stores the step data
 * and shapes the form, and the Shown handler builds the buttons, text and step counter and starts
 * a countdown. The countdown or the next button asks the owning TransparentWindow to show the
 * following step and then closes this prompt. The close button asks the owner to end the whole
 * tour instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace UpdateGuidelinesLib
{
    public partial class PromptWindow : Form
    {
        /// <summary>
        /// Window whose client area the prompt is placed against; TransparentWindow passes its red
        /// mask panel here, not the real target control.
        /// </summary>
        private IntPtr m_TransWinHandle = IntPtr.Zero;
        private Bitmap m_Bitmap = null;
        private GraphicsPath m_Path = null;
        private Form m_TransWin = null;
        private System.Windows.Forms.Timer m_Timer = null;
        private string m_Instructions = string.Empty;
        /// <summary>
        /// Picks one of three placements in PromptWindow_Shown; any value other than the two
        /// "InParent" modes places the prompt below the target.
        /// </summary>
        private Modes m_Mode = Modes.UsingHandle;
        /// <summary>
        /// When true the next button gets the skip image instead of the next image, marking the
        /// final step.
        /// </summary>
        private bool m_lastSetp = false;
        private string m_Step = string.Empty;
        public PromptWindow(Form win, IntPtr hd, string imgPath, string instructions, string step, bool lastSetp, Modes mode = Modes.UsingHandle)
        {
            this.InitializeComponent();
            this.m_Mode = mode;
            this.m_TransWin = win;
            this.m_TransWinHandle = hd;
            m_Step = step;
            m_lastSetp = lastSetp;
            this.m_Instructions = instructions;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;

            // The bitmap is kept until Dispose because its width and height drive the form region
            // and every control position below.
            m_Bitmap = new Bitmap(imgPath);
            m_Path = new GraphicsPath();

            // Every pixel with alpha above zero adds a 1x1 rectangle, so fully transparent pixels
            // fall outside the form; a 300x200 image costs 60,000 GetPixel calls.
            for (int i = 0; i < m_Bitmap.Height; ++i)
            {
                for (int j = 0; j < m_Bitmap.Width; ++j)
                {
                    if (m_Bitmap.GetPixel(j, i).A > 0)
                        m_Path.AddRectangle(new Rectangle(j, i, 1, 1));
                }
            }

            // Restricts painting and hit-testing of the form to the collected opaque pixels.
            Region = new Region(m_Path);
        }

        /// <summary>
        /// Controls and timer are created here rather than in the constructor, so the countdown
        /// starts only once the prompt is visible.
        /// </summary>
        private void PromptWindow_Shown(object sender, EventArgs e)
        {
            Button btnNext = new Button();
            btnNext.Text = string.Empty;
            btnNext.Name = "btnNext";
            btnNext.Size = new Size(78, 20);
            btnNext.FlatStyle = FlatStyle.Flat;
            btnNext.FlatAppearance.BorderSize = 0;
            btnNext.ImageAlign = ContentAlignment.MiddleCenter;
            btnNext.BackgroundImageLayout = ImageLayout.Center;
            if (this.m_lastSetp)
            {
                btnNext.BackgroundImage = Bitmap.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "指引", "ImgSkip.png"));
            }
            else
            {
                btnNext.BackgroundImage = Bitmap.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "指引", "ImgNext.png"));
            }

            // Centres the button near the bottom: for a 300x200 bitmap and 78x20 button, x = (300
            // - 78) / 2 = 111 and y = 200 - 20 - 10 = 170.
            btnNext.Location = new Point((this.m_Bitmap.Width - btnNext.Width) / 2, this.m_Bitmap.Height - btnNext.Height - 10);
            btnNext.Click += BtnNext_Click;
            this.Controls.Add(btnNext);

            Button btnSkip = new Button();
            btnSkip.BackgroundImage = Bitmap.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "指引", "ImgClose.png"));
            btnSkip.Size = new Size(20, 20);
            btnSkip.Text = string.Empty;
            // Places the 20x20 close button 27 px in from the right edge and 17 px down from the
            // top.
            btnSkip.Location = new Point(this.m_Bitmap.Width - 27, 17);
            btnSkip.FlatStyle = FlatStyle.Flat;
            btnSkip.FlatAppearance.BorderSize = 0;
            btnSkip.ImageAlign = ContentAlignment.MiddleCenter;
            btnSkip.BackgroundImageLayout = ImageLayout.Center;
            btnSkip.Click += BtnSkip_Click;
            this.Controls.Add(btnSkip);

            TextBox lblShowText = new TextBox();
            lblShowText.BorderStyle = BorderStyle.None;
            // Disabled text boxes serve as borderless read-only labels that cannot take focus.
            lblShowText.Enabled = false;
            lblShowText.Text = this.m_Instructions;
            lblShowText.TextAlign = HorizontalAlignment.Center;
            lblShowText.Width = this.m_Bitmap.Width - 40;
            // With a 200 px bitmap and 20 px button the text area is 200 - 60 - 20 = 120 px high,
            // starting at (20, 40).
            lblShowText.Height = this.m_Bitmap.Height - 60 - btnNext.Height;
            lblShowText.Multiline = true;
            lblShowText.WordWrap = true;
            lblShowText.ForeColor = Color.Black;
            lblShowText.Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular);

            Win32Api.RECT rt;
            // If GetClientRect fails the Location is left unchanged.
            if (Win32Api.GetClientRect(m_TransWinHandle, out rt))
            {
                Win32Api.POINT pt = new Win32Api.POINT() { X = rt.Left, Y = rt.Top };
                Win32Api.ClientToScreen(m_TransWinHandle, ref pt);
                if (m_Mode == Modes.UsingHandleInParent)
                {
                    // Centres horizontally over the target, clamping x at 0, and centres
                    // vertically on the line one fifth down: target at (100, 50), 400x300, bitmap
                    // 200x100 gives x = 100 + 200 - 100 = 200 and y = 50 + 60 - 50 = 60.
                    Location = new Point(pt.X + (rt.Right - rt.Left)/2 - m_Bitmap.Width/2 < 0 ? 0 : pt.X + (rt.Right - rt.Left)/2 - m_Bitmap.Width/2, pt.Y + (rt.Bottom - rt.Top)/5 - m_Bitmap.Height/2);
                }
                else if (m_Mode == Modes.UsingHandleInParentMiddle)
                {
                    // Same horizontal rule but centred on the target's vertical middle; with the
                    // numbers above y = 50 + 150 - 50 = 150.
                    Location = new Point(pt.X + (rt.Right - rt.Left) / 2 - m_Bitmap.Width / 2 < 0 ? 0 : pt.X + (rt.Right - rt.Left) / 2 - m_Bitmap.Width / 2, pt.Y + (rt.Bottom - rt.Top) / 2 - m_Bitmap.Height / 2);
                }
                else
                {
                    // Left-aligned with the target (x clamped at 0) and 5 px below its bottom
                    // edge.
                    Location = new Point(pt.X < 0 ? 0 : pt.X, pt.Y + rt.Bottom - rt.Top + 5);
                }
            }

            lblShowText.Location = new Point(20, 40);
            this.Controls.Add(lblShowText);

            TextBox labStep = new TextBox();
            labStep.Name = "labStep";
            labStep.BorderStyle = BorderStyle.None;
            labStep.Enabled = false;
            labStep.Text = this.m_Step;
            labStep.TextAlign = HorizontalAlignment.Left;
            labStep.Font = new Font("Microsoft YaHei UI", 11F, FontStyle.Regular);
            lblShowText.ForeColor = Color.Black;
            // The step counter sits at the bottom left, level with the next button.
            labStep.Location = new Point(20, this.m_Bitmap.Height - btnNext.Height - 5);
            labStep.Size = new System.Drawing.Size(80, 20);
            labStep.Width = 80;
            labStep.Height =  20;
            this.Controls.Add(labStep);

            this.m_Timer = new System.Windows.Forms.Timer();
            // Seconds become milliseconds, so a setting of 5 gives 5000; the setting must be at
            // least 1 because a Windows Forms timer rejects an interval below 1.
            m_Timer.Interval = RSShellData.g_Interval * 1000;

            this.m_Timer.Tick += Timer_Tick;
            this.m_Timer.Start();
        }

        /// <summary>
        /// Always uses the below-target placement, whatever m_Mode is.
        /// </summary>
        public void UpdatePosition()
        {
            Win32Api.RECT rt;
            if (Win32Api.GetClientRect(this.m_TransWinHandle, out rt))
            {
                Win32Api.POINT pt = new Win32Api.POINT() { X = rt.Left, Y = rt.Top };
                Win32Api.ClientToScreen(this.m_TransWinHandle, ref pt);
                
                Location = new Point(pt.X, pt.Y+rt.Bottom - rt.Top+5);
            }
        }

        /// <summary>
        /// The null check covers a prompt closed before Shown ran and created the timer.
        /// </summary>
        public void Stop()
        {
            this.m_Timer?.Stop();
            this.Close();
        }
        /// <summary>
        /// Stopping first keeps the tick from firing twice; the owner builds the next prompt before
        /// this one closes.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.m_Timer.Stop();
            if (!this.m_TransWin.IsDisposed)
            {
                (this.m_TransWin as TransparentWindow).DisplayHandleInfo();
            }            
            this.Close();
        }

        /// <summary>
        /// Same sequence as the timer tick, triggered by the user.
        /// </summary>
        private void BtnNext_Click(object sender, EventArgs e)
        {
            this.m_Timer.Stop();
            if (!this.m_TransWin.IsDisposed)
            {
                (this.m_TransWin as TransparentWindow).DisplayHandleInfo();
            }
            this.Close();
        }

        /// <summary>
        /// The owner's Skip empties its step list, stops this prompt and closes itself; the Close
        /// here then covers the case where the owner is already disposed.
        /// </summary>
        private void BtnSkip_Click(object sender, EventArgs e)
        {
            this.m_Timer?.Stop();
            if (!this.m_TransWin.IsDisposed)
            {
                (this.m_TransWin as TransparentWindow).Skip();
            }
            this.Close();
        }
    }
}
