/*
 * Hosts caller-supplied controls in a panel and opens the margin definition form for the default
 * settings of MarginConfigNode. ClearCalControl and AddCalControl empty and fill that panel.
 */
using System;
using System.Windows.Forms;

namespace IxraTra.AppPanel
{
    public partial class DlgMarginTest_Settings : Form
    {
        public MarginSetting MarginConfigNode = null;

        public DlgMarginTest_Settings()
        {
            InitializeComponent();
        }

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
            DlgMarginDefinition dlg = new DlgMarginDefinition();

            // The stored defaults are handed to the form for display only.
            if (MarginConfigNode != null)
            {
                dlg.MarginConfig = MarginConfigNode.MarginDefaultConfig;
            }

            if(dlg.ShowDialog() == DialogResult.OK)
            {
                // After OK, new defaults are built from the form's texts only when the node has
                // none yet; existing defaults are left as they were.
                if (MarginConfigNode != null && MarginConfigNode.MarginDefaultConfig == null)
                {
                    MarginConfigDefault oMarginConfig = new MarginConfigDefault();
                    dlg.CopyTo(oMarginConfig);
                    MarginConfigNode.MarginDefaultConfig = oMarginConfig;
                }

            }

        }
    }
}
