using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork;
using FenvoDex.FWCustomStepModule;

namespace IxraTra.CustomStepModule
{
    /// <summary>
    /// Editor of a calibration step (CalibrationStepModule.LoadGUI): equipment, setup files,
    /// channels, search method, the calibration parameters (CalStepScript.CalParam) and the user
    /// script of each script event. OK copies the values back into the step's script and offers to
    /// save it.
    /// </summary>
    public class PGDelayRxCalDlg : Form
    {
        public CalibrationStepModule m_oStep = null;
        public CalStepScript m_oModule = null;

        private ComboBox cbBERT = new ComboBox();
        private ComboBox cbScope = new ComboBox();
        private TextBox txtScopeSetupFile = new TextBox();
        private TextBox txtBERTSetupFile = new TextBox();
        private TextBox txtBERTPatternFile = new TextBox();
        private TextBox txtChannels = new TextBox();
        private CheckBox chkAutoScale = new CheckBox();
        private ComboBox cbCalMethod = new ComboBox();
        private CheckBox chkShowPlot = new CheckBox();
        private FlowLayoutPanel panelScripts = new FlowLayoutPanel();
        private TableLayoutPanel tableFields = new TableLayoutPanel();

        /// <summary>
        /// Text boxes of the string fields of CalibrationParam, by field name.
        /// </summary>
        private Dictionary<string, TextBox> dictCalParam = new Dictionary<string, TextBox>();

        private static readonly string[,] CalParamFields = new string[,]
        {
            { "strCalParamName", "Parameter Name:" },
            { "strCalParamDescriptiveName", "Descriptive Name:" },
            { "strSettingUnit", "Setting Unit:" },
            { "strInitialSetting", "Initial Setting:" },
            { "strLowestSetting", "Lowest Setting:" },
            { "strHighestSetting", "Highest Setting:" },
            { "strPIDGain", "PID Gain:" },
            { "strTargetUnit", "Target Unit:" },
            { "strTarget", "Target:" },
            { "strMinTarget", "Min Target:" },
            { "strMaxTarget", "Max Target:" },
            { "strMaxTrial", "Max Trial:" },
        };

        public PGDelayRxCalDlg()
        {
            Text = "Calibration Step";
            Size = new Size(560, 760);
            StartPosition = FormStartPosition.CenterScreen;

            tableFields.Dock = DockStyle.Top;
            tableFields.ColumnCount = 2;
            tableFields.AutoSize = true;
            tableFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            tableFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            AddField("BERT:", cbBERT);
            AddField("Scope:", cbScope);
            AddField("Scope Setup File:", txtScopeSetupFile);
            AddField("BERT Setup File:", txtBERTSetupFile);
            AddField("BERT Pattern File:", txtBERTPatternFile);
            AddField("Channels:", txtChannels);
            chkAutoScale.Text = "Auto Scale";
            AddField("", chkAutoScale);
            // The names CalibrationStepTestImpl.RunTest recognises.
            cbCalMethod.Items.AddRange(new object[] { "Binary", "CalTable", "Linear", "Binary_Linear" });
            AddField("Calibration Method:", cbCalMethod);
            for (int i = 0; i < CalParamFields.GetLength(0); i++)
            {
                TextBox oText = new TextBox();
                dictCalParam.Add(CalParamFields[i, 0], oText);
                AddField(CalParamFields[i, 1], oText);
            }
            chkShowPlot.Text = "Show Plot";
            AddField("", chkShowPlot);

            panelScripts.Dock = DockStyle.Fill;
            panelScripts.AutoScroll = true;

            FlowLayoutPanel panelButtons = new FlowLayoutPanel();
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Height = 40;
            panelButtons.FlowDirection = FlowDirection.RightToLeft;
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.Click += delegate { Close(); };
            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            panelButtons.Controls.Add(btnCancel);
            panelButtons.Controls.Add(btnOK);

            Controls.Add(panelScripts);
            Controls.Add(tableFields);
            Controls.Add(panelButtons);
        }

        private void AddField(string strLabel, Control oControl)
        {
            Label oLabel = new Label();
            oLabel.Text = strLabel;
            oLabel.AutoSize = true;
            oLabel.Anchor = AnchorStyles.Left;
            oControl.Dock = DockStyle.Fill;
            tableFields.Controls.Add(oLabel);
            tableFields.Controls.Add(oControl);
        }

        /// <summary>
        /// Selects the saved equipment ID, else the first listed one.
        /// </summary>
        private static void FillEquipment(ComboBox oCombo, List<string> lEquipment, string strID)
        {
            oCombo.Items.Clear();
            oCombo.Items.AddRange(lEquipment.ToArray());
            int iIndex = oCombo.Items.IndexOf(strID);
            oCombo.SelectedIndex = (iIndex != -1) ? iIndex : (oCombo.Items.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Shows the script's values; m_oStep must be set first (the equipment lists come from it).
        /// </summary>
        public void DownloadInfoFromModule(CalStepScript oModule)
        {
            m_oModule = oModule;
            FillEquipment(cbBERT, m_oStep.GetBERTList(), oModule.BERTID);
            FillEquipment(cbScope, m_oStep.GetScopeList(), oModule.ScopeID);
            txtScopeSetupFile.Text = oModule.ScopeSetupFile;
            txtBERTSetupFile.Text = oModule.BERTSetupFile;
            txtBERTPatternFile.Text = oModule.BERTPatternFile;
            txtChannels.Text = oModule.Channels;
            chkAutoScale.Checked = oModule.AutoScale;
            cbCalMethod.Text = oModule.CalibrationMethod;

            foreach (KeyValuePair<string, TextBox> oItem in dictCalParam)
            {
                oItem.Value.Text = (string)typeof(CalibrationParam).GetField(oItem.Key).GetValue(oModule.CalParam);
            }
            chkShowPlot.Checked = oModule.CalParam.ShowPlot;

            panelScripts.Controls.Clear();
            List<string> lEvents = new List<string>();
            foreach (string strEvent in oModule.GetScriptList())
            {
                if (lEvents.Contains(strEvent))
                    continue;
                lEvents.Add(strEvent);

                SoltaDor.ActionButton btn = new SoltaDor.ActionButton();
                btn.Tag = strEvent;
                btn.Text = strEvent;
                btn.Size = new Size(240, 28);
                ModuleScript oScript = FindScript(strEvent);
                if (oScript != null)
                {
                    btn.ScriptName = oScript.ScriptName;
                    btn.ScriptType = oScript.ScriptType;
                }
                btn.Click += oActionButton_Click;
                panelScripts.Controls.Add(btn);
            }
        }

        private ModuleScript FindScript(string strEvent)
        {
            if (m_oModule == null || m_oModule.ScriptContainers == null || m_oModule.ScriptContainers.UserScripts == null)
                return null;
            return m_oModule.ScriptContainers.UserScripts.Find(s => s.ScriptEvent == strEvent);
        }

        public void UploadInfoToModule(CalStepScript oModule)
        {
            if (oModule == null)
                return;
            oModule.BERTID = cbBERT.Text;
            oModule.ScopeID = cbScope.Text;
            oModule.ScopeSetupFile = txtScopeSetupFile.Text;
            oModule.BERTSetupFile = txtBERTSetupFile.Text;
            oModule.BERTPatternFile = txtBERTPatternFile.Text;
            oModule.Channels = txtChannels.Text;
            oModule.AutoScale = chkAutoScale.Checked;
            oModule.CalibrationMethod = cbCalMethod.Text;

            foreach (KeyValuePair<string, TextBox> oItem in dictCalParam)
            {
                typeof(CalibrationParam).GetField(oItem.Key).SetValue(oModule.CalParam, oItem.Value.Text);
            }
            oModule.CalParam.ShowPlot = chkShowPlot.Checked;

            foreach (Control ctrl in panelScripts.Controls)
            {
                SoltaDor.ActionButton btn = ctrl as SoltaDor.ActionButton;
                if (btn == null || oModule.ScriptContainers == null || oModule.ScriptContainers.UserScripts == null)
                    continue;
                foreach (ModuleScript oScript in oModule.ScriptContainers.UserScripts)
                {
                    if (oScript.ScriptEvent == btn.Tag.ToString())
                    {
                        oScript.ScriptName = btn.ScriptName;
                        oScript.ScriptType = btn.ScriptType;
                    }
                }
            }
        }

        /// <summary>
        /// Edits the script of the button's event; a script with no name is offered
        /// "&lt;test tag&gt;_&lt;event&gt;". The step is saved when the editor closes with OK.
        /// </summary>
        void oActionButton_Click(object sender, EventArgs e)
        {
            SoltaDor.ActionButton btnBtn = (SoltaDor.ActionButton)sender;
            ModuleScript oModuleScript = FindScript(btnBtn.Tag.ToString());
            if (btnBtn.ScriptName == "" && m_oModule != null)
            {
                btnBtn.ScriptName = m_oModule.TestTag + "_" + btnBtn.Tag.ToString();
            }

            DlgEditScript dlgDlg = new DlgEditScript();
            dlgDlg.txtEditScript.Text = btnBtn.ScriptName;
            dlgDlg.rbPython.Checked = btnBtn.ScriptType == "Python";
            dlgDlg.rbVisualScript.Checked = btnBtn.ScriptType == "Visual";

            if (dlgDlg.ShowDialog() == DialogResult.OK)
            {
                btnBtn.ScriptName = dlgDlg.txtEditScript.Text;
                if (dlgDlg.rbPython.Checked)
                {
                    btnBtn.ScriptType = "Python";
                }
                else if (dlgDlg.rbVisualScript.Checked)
                {
                    btnBtn.ScriptType = "Visual";
                }
                if (oModuleScript != null)
                {
                    oModuleScript.ScriptName = btnBtn.ScriptName;
                    oModuleScript.ScriptType = btnBtn.ScriptType;
                }
                if (m_oStep != null)
                {
                    m_oStep.SaveStep();
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_oStep != null)
            {
                UploadInfoToModule(m_oStep.ModuleScript);

                if (FWAppObj.ShowMessage("Would you like to save the script before closing?", "Save Script", "YesNo") == "Yes")
                {
                    m_oStep.SaveStep();
                }
            }
            Close();
        }
    }
}
