/*
 * Lets a user configure and try out a standard measurement step: loading a BERT config and
 * pattern, recalling a scope setup, autoscaling channels, acquiring a waveform, attaching user
 * scripts to each stage, and checking the MeasValue variable against the test's compliance limit.
 * DownloadInfoFromModule fills the controls from a StandardMeasStepScript, and UploadInfoToModule
 * writes them back. OK uploads into m_oStep.ModuleScript and can save the step. The constructor
 * walks the control tree once, so that ActionButton clicks open the script editor and tagged play
 * buttons are gathered for disabling together. Equipment handlers run on the UI thread, while
 * Execute_ buttons run their paired script on a worker thread. m_oStep must be assigned before
 * DownloadInfoFromModule runs or any script edit is confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestListObj;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.RunTestObj;
using AppFrameWork.ReportModuleObj;

namespace FenvoDex.FWCustomStepModule
{
    public partial class DlgStandardMeasurement : Form
    {
        /// <summary>
        /// Flattens the control tree depth-first, with each control placed before its own
        /// descendants. For example, this form yields panel5, then its buttons and panel1, then
        /// chkUseBert and the rest of panel1, and so on. Leaf controls recurse into an empty list,
        /// so only a null argument gives null.
        /// </summary>
        public List<Control> GetAllControls(Control oParentControl)
        {
            if (oParentControl == null)
                return null;

            List<Control> lControlList = new List<Control>();
            foreach (Control o in oParentControl.Controls)
            {
                lControlList.Add(o);
                var mySubcontrolList = GetAllControls(o);
                if (mySubcontrolList != null)
                {
                    if (mySubcontrolList.Count > 0)
                    {
                        lControlList.AddRange(mySubcontrolList);
                    }
                }
            }

            return lControlList;
        }
        /// <summary>
        /// Holds every Button whose Tag starts with "Execute_" or "Play". PauseAllPlayButton and
        /// PlayAllPlayButton use it to disable and restore them as a group while any action runs.
        /// </summary>
        public List<Button> lAllPlayButton = new List<Button>();
       
        /// <summary>
        /// This progress window is created with the form. PauseAllPlayButton registers and shows
        /// it, and FormClosed closes it and unregisters it.
        /// </summary>
        DlgRunTestDialog m_oDlg = new DlgRunTestDialog();

        /// <summary>
        /// Set by the caller. GetBERTList/GetScopeList, SaveStep, ModuleScript and oTestNode are
        /// read from it, so it must be non-null before those paths run.
        /// </summary>
        public StandardMeasurementStepModule m_oStep = null;
        /// <summary>
        /// Assigned by DownloadInfoFromModule. oActionButton_Click searches its user scripts so
        /// that edits are written back into the same objects.
        /// </summary>
        public StandardMeasStepScript m_oModule = null;

        public DlgStandardMeasurement()
        {
            InitializeComponent();


            // The exact type checks keep an ActionButton out of the plain-Button branch. Panels
            // are skipped, including panel5 even though its Tag is "PlayButton".
            List<Control> lAllctrls = GetAllControls(this);

            foreach (Control ctrl in lAllctrls)
            {
                if (ctrl.GetType() == typeof(SoltaDor.ActionButton))
                {
                    SoltaDor.ActionButton btn = ctrl as SoltaDor.ActionButton;
                    btn.Click += new EventHandler(oActionButton_Click);
                }
                else if (ctrl.GetType() == typeof(Button))
                {
                    // Untagged buttons such as OK, Cancel and the save buttons are not collected,
                    // so they stay enabled while an action runs.
                    if(ctrl.Tag!=null)
                    {
                        // An Execute_ tag names the ActionButton whose script it runs. With these
                        // tags, btnPlayInitialize pairs with btnInitUserScript, button10 with
                        // actionButton1, button12 with btnUserActionAfterSetupFile, and
                        // btnReadResult with btnReadMeasurement.
                        if(ctrl.Tag.ToString().StartsWith("Execute_"))
                        {
                            Button btn = ctrl as Button;
                            btn.Click += new EventHandler(oExecuteButton_Click);
                            if (!this.lAllPlayButton.Contains(btn))
                            {
                                this.lAllPlayButton.Add(btn);
                            }
                        }
                        // "PlayButton" tags get this handler in addition to the designer Click
                        // handler that does the real work. A tag cannot start with both prefixes,
                        // so each button is added once.
                        if (ctrl.Tag.ToString().StartsWith("Play"))
                        {

                            Button btn = ctrl as Button;
                            btn.Click += new EventHandler(oPlayButton_Click);

                            if (!this.lAllPlayButton.Contains(btn))
                            {
                                this.lAllPlayButton.Add(btn);
                            }
                        }
                    }
                }

            }
        }

        void oPlayButton_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// This runs on the UI thread. It disables the group here, and the worker thread restores
        /// it through Invoke when the script finishes. The button itself is passed to the thread so
        /// that the worker can read its Tag.
        /// </summary>
        void oExecuteButton_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            
            
            System.Threading.Thread t = new System.Threading.Thread(StartScriptThread);
            t.Start(sender);

            // This blocks the UI thread for half a second after the worker starts, before the
            // handler returns.
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Opens DlgEditScript for the clicked ActionButton. The dialog is pre-filled from the
        /// module's user script whose ScriptEvent equals the button's Tag. On OK, the edit is
        /// stored both on the button and on that script, and then the step is saved.
        /// </summary>
        void oActionButton_Click(object sender, EventArgs e)
        {
            SoltaDor.ActionButton oButton = (SoltaDor.ActionButton)sender;
            DlgEditScript dlg = new DlgEditScript();
            ModuleScript oModuleScript = null;
            if (m_oModule != null)
            {
                if (m_oModule.ScriptContainers != null)
                {
                    for (int i = 0; i < m_oModule.ScriptContainers.UserScripts.Count; i++)
                    {
                        if (oButton.Tag != null)
                        {
                            if (m_oModule.ScriptContainers.UserScripts[i].ScriptEvent == oButton.Tag.ToString())
                            {
                                oModuleScript = m_oModule.ScriptContainers.UserScripts[i];

                                // With no stored name, a default is built from the test tag and
                                // event. For tag "TX1" and event "InitializeAction" this gives
                                // "TX1_InitializeAction". In that case the button's ScriptType is
                                // left unchanged.
                                if (m_oModule.ScriptContainers.UserScripts[i].ScriptName == "")
                                {
                                    oButton.ScriptName = txtTestTag.Text + "_" + m_oModule.ScriptContainers.UserScripts[i].ScriptEvent;
                                }
                                else
                                {
                                    oButton.ScriptName = m_oModule.ScriptContainers.UserScripts[i].ScriptName;
                                    oButton.ScriptType = m_oModule.ScriptContainers.UserScripts[i].ScriptType;
                                }
                                break;
                            }
                        }
                    }
                }

            }

            dlg.txtEditScript.Text = oButton.ScriptName;
            // Only the exact strings "Python" and "Visual" select a radio button. Any other type
            // leaves both at their default state.
            if (oButton.ScriptType == "Python")
            {
                dlg.rbPython.Checked = true;
            }
            if (oButton.ScriptType == "Visual")
            {
                dlg.rbVisualScript.Checked = true;
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                oButton.ScriptName = dlg.txtEditScript.Text;
                if (dlg.rbPython.Checked)
                {
                    oButton.ScriptType = "Python";
                }
                else if (dlg.rbVisualScript.Checked)
                {
                    oButton.ScriptType = "Visual";
                }
                // When no user script matched the Tag, only the button keeps the edit.
                // UploadInfoToModule will then find no ScriptEvent to copy it into.
                if (oModuleScript != null)
                {
                    oModuleScript.ScriptName = dlg.txtEditScript.Text;
                    oModuleScript.ScriptType = oButton.ScriptType;
                }
                // SaveStep is called here without a null check on m_oStep, so the dialog must be
                // given its step before a script edit is confirmed.
                m_oStep.SaveStep();

            }
        }

        /// <summary>
        /// Copies the module's settings into the controls and keeps the module in m_oModule. The
        /// equipment lists come from m_oStep, so m_oStep must already be set.
        /// </summary>
        public void DownloadInfoFromModule(StandardMeasStepScript oModule)
        {



            m_oModule = oModule;
            chkUseBert.Checked = oModule.UseBERT;
            chkAcquireWaveform.Checked = oModule.AcquireWaveform;
            AutoScaleWaveform.Checked = oModule.AutoScale;
            txtSetupFiles.Text = oModule.ScopeSetupFile;
            txtTestTag.Text = oModule.TestTag;
            txtConfigFile.Text = oModule.BERTSetupFile;
            txtTestPattern.Text = oModule.BERTPatternFile;
            txtNAcquitision.Text = oModule.AcquisitionNo.ToString();
            txtChannels.Text = oModule.Channels;
           
            cbBERT.Items.Clear();
            cbBERT.Items.AddRange(m_oStep.GetBERTList().ToArray());

            // If the saved ID is in the list, it is selected. Otherwise the first entry is
            // selected, or none at all if the list is empty. For example, with items {"B1","B2"}
            // and saved "B3", "B1" is selected, and the next upload stores "B1".
            if (cbBERT.Items != null)
            {
                if (cbBERT.Items.IndexOf(oModule.BERTID) != -1)
                {
                    cbBERT.SelectedIndex = cbBERT.Items.IndexOf(oModule.BERTID);
                }
                else
                {
                    if (cbBERT.Items.Count == 0)
                    {
                        cbBERT.SelectedIndex = -1;
                    }
                    else 
                        cbBERT.SelectedIndex = 0;

                }
            }

            cbScope.Items.Clear();
            cbScope.Items.AddRange(m_oStep.GetScopeList().ToArray());
            if (cbScope.Items != null)
            {
                if (cbScope.Items.IndexOf(oModule.ScopeID) != -1)
                {
                    cbScope.SelectedIndex = cbScope.Items.IndexOf(oModule.ScopeID);
                }
                else
                {
                    if (cbScope.Items.Count == 0)
                    {
                        cbScope.SelectedIndex = -1;
                    }
                    else
                        cbScope.SelectedIndex = 0;

                }
            }


            List<Control> lAllctrls = GetAllControls(this);

            foreach (Control ctrl in lAllctrls)
            {
                if (ctrl.GetType() == typeof(SoltaDor.ActionButton))
                {
                    SoltaDor.ActionButton btn = ctrl as SoltaDor.ActionButton;
                    if (oModule.ScriptContainers != null)
                    {
                        if (oModule.ScriptContainers.UserScripts != null)
                        {

                            // The loop does not break on a match, so if several user scripts share
                            // an event, the last one's name and type end up on the button.
                            for (int i = 0; i < oModule.ScriptContainers.UserScripts.Count; i++)
                            {
                                if (btn.Tag != null)
                                {
                                    if (oModule.ScriptContainers.UserScripts[i].ScriptEvent == btn.Tag.ToString())
                                    {
                                        btn.ScriptName = oModule.ScriptContainers.UserScripts[i].ScriptName;
                                        btn.ScriptType = oModule.ScriptContainers.UserScripts[i].ScriptType;
                                    }
                                }
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Writes the control values back into the module. TestTag is not written, since the dialog
        /// only displays it read-only. A null module leaves everything untouched.
        /// </summary>
        public void UploadInfoToModule(StandardMeasStepScript oModule)
        {
            if (oModule == null)
            {
                return;
            }
            oModule.AutoScale = AutoScaleWaveform.Checked;
            oModule.UseBERT = chkUseBert.Checked;
            oModule.AcquireWaveform = chkAcquireWaveform.Checked;
            oModule.BERTSetupFile = txtConfigFile.Text;
            oModule.BERTPatternFile = txtTestPattern.Text;
            oModule.ScopeSetupFile = txtSetupFiles.Text;

            try
            {
                // If the text is not an integer, for example empty, "2.5" or too large for int,
                // parsing throws and the count falls back to 1.
                oModule.AcquisitionNo = int.Parse(txtNAcquitision.Text);
            }
            catch (Exception ex)
            {
                oModule.AcquisitionNo = 1;
            }
            // The combo text is stored, not the selected item, so an empty list stores an empty
            // ID.
            oModule.BERTID = cbBERT.Text;
            oModule.ScopeID = cbScope.Text;
            oModule.Channels = txtChannels.Text;
            

            // This is the reverse of the script loop in DownloadInfoFromModule. Each
            // ActionButton's current name and type are pushed into every user script whose
            // ScriptEvent equals its Tag.
            List<Control> lAllctrls = GetAllControls(this);

            foreach (Control ctrl in lAllctrls)
            {
                if (ctrl.GetType() == typeof(SoltaDor.ActionButton))
                {
                    SoltaDor.ActionButton btn = ctrl as SoltaDor.ActionButton;
                    if (oModule.ScriptContainers != null)
                    {
                        if (oModule.ScriptContainers.UserScripts != null)
                        {

                            for (int i = 0; i < oModule.ScriptContainers.UserScripts.Count; i++)
                            {
                                if (btn.Tag != null)
                                {
                                    if (oModule.ScriptContainers.UserScripts[i].ScriptEvent == btn.Tag.ToString())
                                    {
                                        oModule.ScriptContainers.UserScripts[i].ScriptName = btn.ScriptName;
                                        oModule.ScriptContainers.UserScripts[i].ScriptType = btn.ScriptType;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

   

        private void DlgStandardMeasurement_Load(object sender, EventArgs e)
        {
            // Called once when the form loads, before any button can run an action or read
            // MeasValue.
            FWAppObj.ClearVars();
        }
        /// <summary>
        /// This is the worker-thread body for Execute_ buttons. It strips the prefix from the
        /// clicked button's Tag, for example "Execute_ReadMeasurementAction" to
        /// "ReadMeasurementAction". It then builds a ModuleScript from the ActionButton carrying
        /// that Tag and runs it. At most one script runs per click because of the break.
        /// </summary>
        private void StartScriptThread(object Button)
        {
            Button btnButton = (Button)Button;

            try
            {
                List<Control> lAllctrls = GetAllControls(this);

                foreach (Control ctrl in lAllctrls)
                {
                    if (ctrl.GetType() == typeof(SoltaDor.ActionButton))
                    {
                        SoltaDor.ActionButton btnActionButton = ctrl as SoltaDor.ActionButton;

                        if (btnActionButton.Tag != null)
                        {
                            if (btnActionButton.Tag.ToString() == btnButton.Tag.ToString().Replace("Execute_", ""))
                            {
                                 {
                                    try
                                    {
                                        ModuleScript oScript = new ModuleScript();
                                        // The object is created from the event Tag and then given
                                        // the button's current name and type. Unsaved edits made
                                        // on the button are therefore what runs.
                                        oScript.CreateObject(btnActionButton.Tag.ToString());
                                        oScript.ScriptName = btnActionButton.ScriptName;
                                        oScript.ScriptType = btnActionButton.ScriptType;

                                        oScript.RunScript();
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // This runs on the worker thread, so re-enabling the buttons has to be marshalled to
            // the UI thread. Invoke blocks until the UI thread handles it. Any exception from the
            // script has already been swallowed above, so the buttons are always restored while
            // the dialog is still open.
            try
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    PlayAllPlayButton();
    
                }));
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            
        
        }
        /// <summary>
        /// This must run on the UI thread, because it shows m_oDlg and changes button images. It
        /// also makes m_oDlg the RunCommand.RunTestDialog for the duration of the action.
        /// </summary>
        private void PauseAllPlayButton()
        {
            if (m_oDlg != null)
            {
                RunCommand.RunTestDialog = m_oDlg;
                if (!m_oDlg.Visible)
                {
                    m_oDlg.Show();
                }
            }
            if (this.lAllPlayButton != null)
            {
                foreach (Button btn in this.lAllPlayButton)
                {
                    btn.BackgroundImage = global::FenvoDex.Properties.Resources.Pause;
                    btn.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Restores the Play image and re-enables every collected button. It is the counterpart of
        /// PauseAllPlayButton at the end of each action.
        /// </summary>
        private void PlayAllPlayButton()
        {
            if (this.lAllPlayButton != null)
            {
                foreach (Button btn in this.lAllPlayButton)
                {
                    btn.BackgroundImage = global::FenvoDex.Properties.Resources.Play;
                    btn.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Converts text to a double. Plain numbers are parsed directly. "{expr}" is parsed from
        /// FWAppObj.GetProperty of the evaluated inner text. "[name]" is parsed from
        /// FWAppObj.GetVar, so "[MeasValue]" reads that variable. Any failure shows a message and
        /// returns 9E+36.
        /// </summary>
        private double GetValue(string strValue)
        {
            double dValue;
            try
            {
                dValue = double.Parse(strValue);
            }
            catch (Exception ex)
            {
                if(strValue.Trim().StartsWith("{")&&strValue.Trim().EndsWith("}"))
                {
                    try
                    {
                        dValue = double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue.Substring(1, strValue.Length - 2))));
                    }
                    catch (Exception ex2)
                    {
                        FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                        dValue = 9E+36;
                    }
                    
                }
                else if(strValue.Trim().StartsWith("[")&&strValue.Trim().EndsWith("]"))
                {
                    try
                    {
                        dValue = double.Parse(FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));
                    }
                    catch (Exception ex2)
                    {
                        FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                        dValue = 9E+36;
                    }
                }
                else
                 {
                    FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                    dValue = 9E+36;
                 }
            }

            return dValue;
        }

        private void btnPlayInitialize_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the BERT preset and then the pattern file on the selected BERT. Paths go through
        /// FWAppObj.Evaluate first. The two blocks are independent, so a failed preset does not
        /// stop the pattern load.
        /// </summary>
        private void BtnPlayBERTSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            try
            {
                if (chkUseBert.Checked)
                {
                    if (txtConfigFile.Text != "")
                    {
                        FWAppObj.UpdateRunStats("Loading BERT Setup File: " + txtConfigFile.Text + "..\n");
                    }
                    if (txtConfigFile.Text != "")
                    {
                        ((IBertScope)Equipment.GetEquipment(cbBERT.Text)).LoadPreset(FWAppObj.Evaluate(txtConfigFile.Text));
                    }
                }
                else
                {
                    FWAppObj.UpdateRunStats("Use Bert is unchecked. This step will not be executed\n");
                }
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error in Loading BERT Setup file: " + txtConfigFile.Text, "BERT Setup File", "OK");
            }

            // This block is outside the Use Bert check, so a non-empty pattern is loaded even when
            // Use Bert is unchecked.
            try
            {
                if (txtTestPattern.Text != "")
                {
                    FWAppObj.UpdateRunStats("Loading Pattern: " + txtTestPattern.Text + "..\n");
                }
                if (txtTestPattern.Text != "")
                {
                    ((IBertScope)Equipment.GetEquipment(cbBERT.Text)).LoadPatternFile(FWAppObj.Evaluate(txtTestPattern.Text));
                }
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error in Loading BERT Pattern: " + txtConfigFile.Text, "BERT Setup File", "OK");
            }
            PlayAllPlayButton();
        }

        /// <summary>
        /// Recalls the evaluated setup file on the scope chosen in cbScope. Nothing happens when
        /// the box is empty. A missing instrument or a failed cast or recall shows an error
        /// message.
        /// </summary>
        private void btnPlayScopeSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            

            try
            {
                if (txtSetupFiles.Text != "")
                {

                    FWAppObj.UpdateRunStats("Loading Scope Setup File: " + txtSetupFiles.Text + "..\n");
                    ((IOscilloscope)Equipment.GetEquipment(cbScope.Text)).RecallSetup(FWAppObj.Evaluate(txtSetupFiles.Text));
                }
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error in Loading Scope Setup file: " + txtSetupFiles.Text, "Scope Setup File", "OK");
            }

            PlayAllPlayButton();
        }

        private void btnAutoScaleWaveform_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            try
            {


                // Splits on commas and drops empty entries, but does not trim spaces.
                // "CHAN1,,CHAN2" gives two channels, while "CHAN1, CHAN2" passes " CHAN2" to
                // AutoSet.
                string[] Channels = FWAppObj.Evaluate(txtChannels.Text).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (Channels != null)
                {
                    for (int i = 0; i < Channels.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(Channels[i]))
                        {
                            FWAppObj.UpdateRunStats("Autoscaling Waveform " + Channels[i] + "..\n");
                            ((IOscilloscope)Equipment.GetEquipment(cbScope.Text)).AutoSet(Channels[i]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error in Loading Scope Setup file: " + txtSetupFiles.Text, "Scope Setup File", "OK");
            }
            PlayAllPlayButton();
        }

        /// <summary>
        /// Runs the acquisition sequence on the UI thread, with about seven seconds of fixed sleeps
        /// in total. Any exception, including a failed scope lookup, is swallowed, and the buttons
        /// are restored afterward.
        /// </summary>
        private void btnAcquireWaveform_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            try
            {
                // The scope is resolved before autoscaling. If this cast throws, neither the
                // autoscale nor the acquisition runs.
                IOscilloscope oOscilloscope = (IOscilloscope)Equipment.GetEquipment(cbScope.Text);
               
                if (AutoScaleWaveform.Checked)
                {
                    // That handler pauses and restores the play buttons itself, so they are
                    // enabled again before the acquisition sequence below starts.
                    this.btnAutoScaleWaveform_Click(sender, e);
                }    
                if (chkAcquireWaveform.Checked)
                {
                    FWDebug.Print("Wait");
                    // Each SetCheckCancelPoint marks a place between the instrument steps where
                    // FWAppObj can check for cancellation.
                    FWAppObj.SetCheckCancelPoint();

                    oOscilloscope.Wait();
                    oOscilloscope.Stop();
                    System.Threading.Thread.Sleep(1000);
                    oOscilloscope.Clear();
                    oOscilloscope.Wait();
                    System.Threading.Thread.Sleep(1000);
                    FWAppObj.SetCheckCancelPoint();

                    oOscilloscope.Wait();
                    oOscilloscope.Stop();
                    System.Threading.Thread.Sleep(1000);
                    oOscilloscope.Clear();
                    System.Threading.Thread.Sleep(1000);
                    // The scope is stopped and cleared twice before a single acquisition is
                    // triggered. The final sleep gives RunSingle three seconds before the handler
                    // returns.
                    oOscilloscope.RunSingle();
                    FWDebug.Print("single\n");
                    System.Threading.Thread.Sleep(3000);

                    FWAppObj.SetCheckCancelPoint();
                }

            }
            catch (Exception ex)
            {
            }
            PlayAllPlayButton();
        }

        /// <summary>
        /// Reports MeasValue and formats it against the test node's compliance limit. CUSTOMTEXT
        /// accepts only "true" or "false", compared after trimming and ignoring case, so " True "
        /// passes. NONE leaves the raw string unchanged. Any other limit type rounds the value
        /// through FWReporter.
        /// </summary>
        private void btnShowResult_Click(object sender, EventArgs e)
        {
            try
            {
                PauseAllPlayButton();
                FWDebug.Print("Result: " + FWAppObj.GetVar("MeasValue") + "\n");
                string strResult = FWAppObj.GetVar("MeasValue");
                FWAppObj.UpdateRunStats("Result Variable (MeasValue) returns " + strResult + "\n\n");
                if (m_oStep.oTestNode != null)
                {
                    if (m_oStep.oTestNode.ComplianceLimit.LimitType == LimitType.CUSTOMTEXT)
                    {
                        if ((strResult.Trim().ToUpper() != "TRUE") && (strResult.Trim().ToUpper() != "FALSE"))
                        {
                            FWAppObj.ShowMessage("Result Value(MeasValue) must be True or False Only", "Invalid Result", "OK");
                        }
                    }
                    else if (m_oStep.oTestNode.ComplianceLimit.LimitType != LimitType.NONE)
                    {
                        FWReporter oReporter = new FWReporter();
                        // Precision defaults to 1 when the limit's Precision is empty or cannot be
                        // parsed.
                        double dPrecision = 1;
                        try
                        {
                            if (!string.IsNullOrEmpty(m_oStep.oTestNode.ComplianceLimit.Precision))
                            {
                                dPrecision = double.Parse(m_oStep.oTestNode.ComplianceLimit.Precision);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // A non-numeric MeasValue makes double.Parse throw here. The outer catch
                        // then skips the limit and result lines, and only the buttons are
                        // restored.
                        strResult = oReporter.ReportValueString(double.Parse(strResult), dPrecision, m_oStep.oTestNode.ComplianceLimit.Unit);

                    }
                    FWAppObj.UpdateRunStats("Compliance Limit:" + m_oStep.oTestNode.ComplianceLimit.ToString() + "\n");
                }

                FWAppObj.UpdateRunStats("Result: " + strResult + "\n\n");
            }
            catch (Exception ex)
            {
            }
            PlayAllPlayButton();
        }
        private void btnReadResult_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Copies the controls into the step's own ModuleScript before asking whether to save.
        /// Answering No still leaves those values in memory on m_oStep.
        /// </summary>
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

        /// <summary>
        /// Closes without uploading, so control edits are dropped. Script edits already confirmed
        /// in oActionButton_Click were saved at that time.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs however the form closes. It closes the progress window if it is visible, and it
        /// clears RunCommand.RunTestDialog so that the closed dialog is no longer referenced.
        /// </summary>
        private void DlgStandardMeasurement_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_oDlg != null)
            {
                m_oDlg.TopMost = false;
                if (m_oDlg.Visible)
                {
                    m_oDlg.Close();
                }
                RunCommand.RunTestDialog = null;
            }
        }

        /// <summary>
        /// Saves the BERT's current preset to the text as typed. The save path is not passed
        /// through FWAppObj.Evaluate, which BtnPlayBERTSetup applies when loading.
        /// </summary>
        private void btnSaveBERTConfig_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            if (String.IsNullOrEmpty(txtConfigFile.Text))
            {
                FWAppObj.UpdateRunStats("Config File input string is empty. Config file will not be saved!\n");
            }
            else
            {
                try
                {
                    ((IBertScope)Equipment.GetEquipment(cbBERT.Text)).SavePreset(txtConfigFile.Text);
                    FWAppObj.UpdateRunStats("Config File " + txtConfigFile.Text + " saved!\n");

                }
                catch (Exception ex)
                {
                    FWAppObj.ShowMessage("Error in Saving BERT Setup file: " + txtConfigFile.Text, "BERT Setup File", "OK");
                }
            }
            PlayAllPlayButton();
        }

        /// <summary>
        /// Saves the scope's current setup to the text as typed, without FWAppObj.Evaluate. An
        /// empty box only logs a notice.
        /// </summary>
        private void btnSaveScopeSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();
            if (String.IsNullOrEmpty(txtSetupFiles.Text))
            {
                FWAppObj.UpdateRunStats("Setup File input string is empty. Setup file will not be saved!\n");
            }
            else
            {
                try
                {
                    ((IOscilloscope)Equipment.GetEquipment(cbScope.Text)).SaveSetup(txtSetupFiles.Text);
                    FWAppObj.UpdateRunStats("Scope Setup File " + cbScope.Text + " saved!\n");

                }
                catch (Exception ex)
                {
                    FWAppObj.ShowMessage("Error in Saving Scope Setup file: " + txtSetupFiles.Text, "Scope Setup File", "OK");
                }
            }
            PlayAllPlayButton();
        }

        private void btnReadMeasurement_Click(object sender, EventArgs e)
        {

        }

        private void actionButton1_Click(object sender, EventArgs e)
        {

        }
    }
}
