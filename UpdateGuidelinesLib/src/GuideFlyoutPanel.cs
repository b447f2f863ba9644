/*
 * A small user control that shows a wrapped, centred message, settable through LabelText, and
 * hides itself when its button is clicked.
 */
using DevExpress.XtraLayout;
using System;
using System.Windows.Forms;

namespace UpdateGuidelinesLib
{
    public partial class GuideFlyoutPanel : UserControl
    {
        public GuideFlyoutPanel()
        {
            InitializeComponent();
        }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            this.Hide();
        } 
    }
}
