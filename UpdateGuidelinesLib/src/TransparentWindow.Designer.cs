namespace UpdateGuidelinesLib
{
    partial class TransparentWindow
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMask = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelMask
            // 
            this.panelMask.Location = new System.Drawing.Point(144, 62);
            this.panelMask.Name = "panelMask";
            this.panelMask.Size = new System.Drawing.Size(200, 100);
            this.panelMask.TabIndex = 0;
            // 
            // TransparentWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panelMask);
            this.Name = "TransparentWindow";
            this.Text = "TransparentWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TransparentWindow_FormClosing);
            this.Shown += new System.EventHandler(this.TransparentWindow_Shown);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panelMask;
    }
}
