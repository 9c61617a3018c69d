/*
 * Shows a form of text boxes and a search-method list for the default settings of a margin test.
 * The form fills them from MarginConfig when that is set before the form loads, and CopyTo writes
 * them back. The constructor selects the first search method, and the Load handler then replaces
 * the texts and the selection with the stored values. Callers assign MarginConfig before
 * ShowDialog and call CopyTo after it returns.
 */
using System;
using System.Windows.Forms;

namespace IxraTra.AppPanel
{
    public partial class DlgMarginDefinition : Form
    {
        /// <summary>
        /// Settings shown when the form loads; null keeps the designer's default texts.
        /// </summary>
        public MarginConfigDefault MarginConfig = null;

        public DlgMarginDefinition()
        {
            InitializeComponent();
            // Selects the first listed method, so the list shows a method when no stored settings
            // are loaded.
            cbMarginSearchMethod.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Copies the texts of the dialog's boxes into the given settings.
        /// </summary>
        public void CopyTo(MarginConfigDefault oMarginConfig)
        {
            oMarginConfig.DefaultMarginStartValue = txtMarginTestStartValue.Text;
            oMarginConfig.JitterSettingUnit = txtJitterSettingUnits.Text;
            oMarginConfig.DefaultMarginStepSize = txtMarginStepSize.Text;
            oMarginConfig.lMarginStepSizeUnit = txtMarginStepSizeUnits.Text;
            oMarginConfig.DefaultMaxMarginError = txtMarginMaxError.Text;
            oMarginConfig.MaxErrorUnit = txtMaxErrorUnit.Text;
            oMarginConfig.DefaultMarginTestDuration = txtMarginTestDuration.Text;
            oMarginConfig.SearchMethod = cbMarginSearchMethod.Text;
            oMarginConfig.DefaultMarginStepCount = txtMaginMaxStepCount.Text;
        }

        private void DlgMarginDefinition_Load(object sender, EventArgs e)
        {
            if(MarginConfig != null)
            {
                // IndexOf gives -1 when the stored method is not one of the listed names, and
                // SelectedIndex -1 leaves no item selected.
                cbMarginSearchMethod.SelectedIndex = cbMarginSearchMethod.Items.IndexOf(MarginConfig.SearchMethod);
                txtMarginTestStartValue.Text = MarginConfig.DefaultMarginStartValue;
                txtMarginStepSize.Text = MarginConfig.DefaultMarginStepSize;
                txtMarginMaxError.Text = MarginConfig.DefaultMaxMarginError;
                txtMarginTestDuration.Text = MarginConfig.DefaultMarginTestDuration;
                txtMaxErrorUnit.Text = MarginConfig.MaxErrorUnit;
                txtMaginMaxStepCount.Text = MarginConfig.DefaultMarginStepCount;
                txtJitterSettingUnits.Text = MarginConfig.JitterSettingUnit;
                txtMarginStepSizeUnits.Text = MarginConfig.lMarginStepSizeUnit;
            }
        }
    }
}
