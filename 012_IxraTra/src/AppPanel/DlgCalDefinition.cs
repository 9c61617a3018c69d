/*
 * Dialog that edits a calibration's defaults. The constructor preselects the first tolerance type
 * and method, Load copies any assigned CalConfig into the fields, and the caller reads the
 * internal text boxes back after an OK result.
 */
using System;
using System.Windows.Forms;

namespace IxraTra.AppPanel
{
    public partial class DlgCalDefinition : Form
    {

        /// <summary>
        /// Must be set before the dialog is shown, since Load reads it once; null keeps the
        /// designer defaults.
        /// </summary>
        public CalConfigDefault CalConfig = null;

        public DlgCalDefinition()
        {
            InitializeComponent();
            comboTolType.SelectedIndex = 0;
            comboBoxCalMethod.SelectedIndex = 0;

        }

        private void btnOK_Click(object sender, EventArgs e)
        {

        }

        private void DlgCalDefinition_Load(object sender, EventArgs e)
        {
            if (CalConfig != null)
            {
                txtInitialCalSettingInput.Text = CalConfig.DefaultCalInput;
                txtDefaultGain.Text = CalConfig.DefaultControlGain;
                txtDefaultTol.Text = CalConfig.DefaultErrorTolerance;
                txtDefaultTargetValue.Text = CalConfig.DefaultTargetValue;
                txtUnit.Text = CalConfig.Unit;
                txtMinLimit.Text = CalConfig.DefaultMinLimit;
                txtMaxLimit.Text = CalConfig.DefaultMaxLimit;
                // A name not in the list gives index -1, which leaves no item selected.
                comboTolType.SelectedIndex = comboTolType.Items.IndexOf(CalConfig.TolType);

                comboBoxCalMethod.SelectedIndex = comboBoxCalMethod.Items.IndexOf(CalConfig.CalMethod);
                BertSettingUnits.Text = CalConfig.BERTSettingUnit;
                

            }
        }

        private void btnCalculateLimits_Click(object sender, EventArgs e)
        {
            // Worked: target 0.9 and tolerance 5 give 0.9 × 0.95 = 0.855, shown as ".855" because
            // "#" drops the leading zero; max gives ".945".
            txtMinLimit.Text = (double.Parse(txtDefaultTargetValue.Text) * ((100.0 - double.Parse(numericTolerance.Value.ToString())) / 100.0)).ToString("##.###"); 
            txtMaxLimit.Text = (double.Parse(txtDefaultTargetValue.Text) * (100 +double.Parse(numericTolerance.Value.ToString())) / 100.0).ToString("##.###");
        }

        private void comboTolType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only Absolute (index 0) enables limit calculation.
            if (comboTolType.SelectedIndex == 0)
            {
                btnCalculateLimits.Enabled = true;
            }
            else
            {
                btnCalculateLimits.Enabled = false;
            }
        }
    }
}
