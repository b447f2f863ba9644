/*
 * Settings dialog that loads the auto-advance seconds and repeat flag from RSShellData and, on
 * confirm, writes both through EcXmlClass.
 */
using System;
using System.Windows.Forms;

namespace UpdateGuidelinesLib
{
    public partial class SettingWindow : Form
    {
        public SettingWindow()
        {
            InitializeComponent();

            checkboxRepeat.Checked = RSShellData.g_Repeat == 1;
            numInterval.Value = RSShellData.g_Interval;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Stored as "1" or "0", matching the g_Repeat == 1 test used when loading.
            string repeat = checkboxRepeat.Checked ? "1" : "0";
            EcXmlClass.WriteXml("interval", numInterval.Value.ToString());
            EcXmlClass.WriteXml("repeat", repeat);

            this.DialogResult = DialogResult.OK;
        }
    }
}
