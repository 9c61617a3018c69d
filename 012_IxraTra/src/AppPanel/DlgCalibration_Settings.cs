/*
 * Calibration settings window whose panel callers fill through ClearCalControl and AddCalControl.
 * Its button opens DlgCalDefinition on CalConfigNode's default config and writes the edited fields
 * back when the user confirms.
 */
using System;
using System.Windows.Forms;

namespace IxraTra.AppPanel
{
    public partial class DlgCalibration_Settings : Form
    {
        public DlgCalibration_Settings()
        {
            InitializeComponent();
        }

        public CalSetting CalConfigNode = null;

        public void ClearCalControl()
        {
            panelControls.Controls.Clear();
        }

        public void AddCalControl(Control control)
        {
            panelControls.Controls.Add(control);
        }

        private void btnDefineDefault_Click(object sender, EventArgs e)
        {
            DlgCalDefinition Def = new DlgCalDefinition();

            // This check guards only the next assignment; without a node the dialog opens with
            // designer defaults.
            if (CalConfigNode != null)

            Def.CalConfig =  CalConfigNode.CalDefaultConfig;

            // Changes are kept only on OK and only when a node exists; a missing default config is
            // created first.
            if (Def.ShowDialog() == DialogResult.OK && CalConfigNode != null)
            {
                if (CalConfigNode.CalDefaultConfig == null)
                    CalConfigNode.CalDefaultConfig = new CalConfigDefault();

                CalConfigNode.CalDefaultConfig.DefaultCalInput = Def.txtInitialCalSettingInput.Text;
                CalConfigNode.CalDefaultConfig.DefaultControlGain = Def.txtDefaultGain.Text;
                CalConfigNode.CalDefaultConfig.DefaultErrorTolerance = Def.txtDefaultTol.Text;
                CalConfigNode.CalDefaultConfig.DefaultTargetValue = Def.txtDefaultTargetValue.Text;
                CalConfigNode.CalDefaultConfig.Unit = Def.txtUnit.Text;
                // Stores the selected item's text, not its index.
                CalConfigNode.CalDefaultConfig.TolType = Def.comboTolType.Items[Def.comboTolType.SelectedIndex].ToString();

            }
        }
    }
    
}
