/*
 * Drives an editor for a test step built on SigTestMeasStepScript. DownloadInfoFromModule copies
 * the module's settings into the controls, and UploadInfoToModule writes them back when OK is
 * pressed. In between, the user can run each stage by hand against the BERT and oscilloscope
 * picked in the combo boxes. The constructor walks every nested control once, hooking
 * ActionButtons to a script editor and tagged buttons to shared handlers. Most stages begin with
 * PauseAllPlayButton and end with PlayAllPlayButton. The waveform path saved by acquisition is
 * kept in a framework variable, and RunSigTest_Click reads it back later.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using AppFrameWork.DebugConsole;
using AppFrameWork;
using System.Runtime.InteropServices;
using System.Data.SqlTypes;
using AppFrameWork.TestEquipmentObj;
using SoltaDor;
using FenvoDex.FWCustomStepModule.StandardSigtestMeasurementStepModule;

namespace FenvoDex.FWCustomStepModule
{
    public partial class DlgSigtestMeasurement : Form
    {
        /// <summary>
        /// Holds every Button whose Tag starts with "Execute_" or "Play", filled once by the
        /// constructor. PauseAllPlayButton and PlayAllPlayButton use this list to disable and
        /// re-enable those buttons together.
        /// </summary>
        public List<Button> lAllPlayButton = new List<Button>();
        /// <summary>
        /// Created together with the form. PauseAllPlayButton shows it and registers it as
        /// RunCommand.RunTestDialog, and the FormClosed handler closes it and clears that
        /// registration.
        /// </summary>
        AppFrameWork.RunTestObj.DlgRunTestDialog m_oDlg = new AppFrameWork.RunTestObj.DlgRunTestDialog();
        

        /// <summary>
        /// Returns the children of oParentControl and all their descendants in depth-first
        /// pre-order: each control is added before its own children. For example, the form yields
        /// panel5, then panel5's children, then panel1 and panel1's children such as chkUseBert.
        /// The method returns null only when the parent itself is null; a control with no children
        /// gives an empty list.
        /// </summary>
        public List<Control> GetAllControls(Control oParentControl)
        {
            if (oParentControl == null)
                return null;
            else
            {
                List<Control> oAllControls = new List<Control> ();
                foreach (Control oControl in oParentControl.Controls)
                {
                    oAllControls.Add(oControl);
                    List<Control> oChildrenControl = GetAllControls(oControl);
                    // The recursion never returns null for a non-null control, so this test only
                    // guards against the null-parent case.
                    if (oChildrenControl != null)
                        if (oChildrenControl.Count > 0)
                            oAllControls.AddRange(oChildrenControl);
                }
                return oAllControls;
            }
        }

        /// <summary>
        /// Hooks handlers by exact runtime type, so subclasses of ActionButton or Button are not
        /// matched here.
        /// </summary>
        public DlgSigtestMeasurement()
        {
            InitializeComponent();
            //get all user action 
            List<Control> lAllControl = GetAllControls(this);
            foreach (Control oControl in lAllControl)
            {
                // Every ActionButton gets the script-editor handler, and it still runs any Click
                // handler the designer attached as well.
                if (oControl.GetType() == typeof(ActionButton))
                {
                    ActionButton oActionButton = (ActionButton)oControl;
                    oActionButton.Click += new EventHandler(oActionButton_Click);
                    
                }
                else
                    if (oControl.GetType() == typeof(Button))
                    {
                        if(oControl.Tag!=null)
                        {
                            // A tag such as "Execute_InitializeAction" makes the button run, on a
                            // worker thread, the user script of the ActionButton tagged
                            // "InitializeAction". The tags "Execute_AfterLoadSetupFileAction",
                            // "Execute_AfterAutoScaleAction" and "Execute_ReadMeasurementAction"
                            // pair with their ActionButtons in the same way.
                            if (oControl.Tag.ToString().StartsWith("Execute_"))
                            {
                                Button oExecuteRunButton= oControl as Button;
                                oExecuteRunButton.Click += new EventHandler(oExecuteButton_Click);
                                // The Contains check stops a button from being added twice to the
                                // shared list.
                                if (!lAllPlayButton.Contains(oExecuteRunButton))
                                    lAllPlayButton.Add(oExecuteRunButton);
                            }
                            // "Play"-tagged buttons keep their own designer handlers, which do the
                            // work. This extra hook adds nothing beyond membership in
                            // lAllPlayButton.
                            if (oControl.Tag.ToString().StartsWith("Play"))
                            {
                                Button oExecuteRunButton = oControl as Button;
                                oExecuteRunButton.Click += new EventHandler(oPlayButton_Click);
                                if (!lAllPlayButton.Contains(oExecuteRunButton))
                                    lAllPlayButton.Add(oExecuteRunButton);
                            }
                        }
                    }

            }
        }
        private void oPlayButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disables all play buttons first, then hands the clicked button to StartScriptThread on a
        /// new thread. The buttons are re-enabled from that thread through Invoke once the script
        /// ends.
        /// </summary>
        private void oExecuteButton_Click(object sender, EventArgs e)
        {

            PauseAllPlayButton();
          

            System.Threading.Thread oMythread=new Thread(StartScriptThread);
            oMythread.Start(sender);
            
            // This sleep blocks the UI thread for 500 ms right after the worker starts.
            System.Threading.Thread.Sleep(500);
            
        }
        /// <summary>
        /// Neither field is assigned in this class apart from m_oModule in DownloadInfoFromModule.
        /// m_oStep is dereferenced by DownloadInfoFromModule, by the script editor's save step and
        /// by btnShowResult_Click.
        /// </summary>
        public SigTestMeasurementStepModule m_oStep = null;
        public SigTestMeasStepScript m_oModule = null;
        /// <summary>
        /// Opens DlgEditScript for the clicked ActionButton. It first finds the UserScripts entry
        /// whose ScriptEvent equals the button's Tag; the first match wins because of the break.
        /// That entry is kept in oBMark so the edit can be written back into the module.
        /// </summary>
        private void oActionButton_Click(object sender, EventArgs e)
        {
            ActionButton oButton = (ActionButton)sender;
            DlgEditScript dlg = new DlgEditScript();
            ModuleScript oBMark = null;

            if (m_oModule != null)
                if (m_oModule.ScriptContainers != null)
                {
                    for (int i = 0; i < m_oModule.ScriptContainers.UserScripts.Count; i++)
                    {
                        if (oButton.Tag != null)
                            if (m_oModule.ScriptContainers.UserScripts[i].ScriptEvent == oButton.Tag.ToString())
                            {
                                oBMark = m_oModule.ScriptContainers.UserScripts[i];
                                // An entry with an empty name gets a default built from the test
                                // tag, for example "T1" and "InitializeAction" give
                                // "T1_InitializeAction". In that case the button's ScriptType is
                                // left unchanged.
                                if (m_oModule.ScriptContainers.UserScripts[i].ScriptName == "")
                                    oButton.ScriptName = txtTestTag.Text + "_" + m_oModule.ScriptContainers.UserScripts[i].ScriptEvent;
                                else
                                {
                                    oButton.ScriptName = m_oModule.ScriptContainers.UserScripts[i].ScriptName;
                                    oButton.ScriptType = m_oModule.ScriptContainers.UserScripts[i].ScriptType;
                                }
                                break;
                            }
                    }
                }

            dlg.txtEditScript.Text = oButton.ScriptName;
            if (oButton.ScriptType == "Python")
                dlg.rbPython.Checked = true;
            if (oButton.ScriptType == "Visual")
                dlg.rbVisualScript.Checked = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.txtEditScript.Text != null)
                {
                    oButton.ScriptName = dlg.txtEditScript.Text;

                    // If neither radio button is checked, the button keeps its previous
                    // ScriptType, and that value is copied into oBMark.
                    if(dlg.rbPython.Checked)
                        oButton.ScriptType = "Python";
                    else if(dlg.rbVisualScript.Checked)
                    oButton.ScriptType = "Visual";

                    if (oBMark != null)
                    {
                        oBMark.ScriptName = dlg.txtEditScript.Text;
                        oBMark.ScriptType = oButton.ScriptType;
                    }

                    // The step is saved right away, so a script edit is kept even if the dialog is
                    // later closed with Cancel.
                    m_oStep.SaveStep();
                }
            }
        }

        /// <summary>
        /// Needs m_oStep set beforehand, because the BERT and scope lists come from it. Stores
        /// oModule in m_oModule so the script editor can find its UserScripts later.
        /// </summary>
        public void DownloadInfoFromModule(SigTestMeasStepScript oModule)
        {
            m_oModule = oModule;

            {
                chkUseBert.Checked = oModule.UseBERT;
                chkAcquireWaveform.Checked = oModule.AcquireWaveform;
                AutoScaleWaveform.Checked = oModule.AutoScale;
                txtSetupFiles.Text = oModule.ScopeSetupFile;
                txtTestTag.Text = oModule.TestTag;
                txtConfigFile.Text = oModule.BERTSetupFile;
                txtTestPattern.Text = oModule.BERTPatternFile;
                txtNAcquitision.Text = (oModule.AcquisitionNo).ToString();
                txtChannels.Text = oModule.Channels;
                textSavedWaveformChannel.Text = oModule.SigtestChannel;
                txtSigTestVersion.Text = oModule.SigTestVersion;
                txtSigTestTemplate.Text = oModule.SigTestTemplate;
                textBoxFitRj.Text = oModule.SigTestRjValue;
                checkBoxFitRj.Checked = oModule.SigTestFitRj;

                cbBERT.Items.Clear();
                String[] strListOfBERT = m_oStep.GetBERTList().ToArray();
                cbBERT.Items.AddRange(strListOfBERT);
                if (cbBERT.Items != null)
                {
                    // If the stored BERTID is in the list it is selected; otherwise the first item
                    // is selected, or none when the list is empty. For example, with items
                    // "B1","B2" and a stored "B9", "B1" is selected, and UploadInfoToModule then
                    // writes "B1" back.
                    if (cbBERT.Items.IndexOf(oModule.BERTID) != -1)
                        cbBERT.SelectedIndex = cbBERT.Items.IndexOf(oModule.BERTID);
                    else
                    {
                        if (cbBERT.Items.Count == 0)
                            cbBERT.SelectedIndex = -1;
                        else
                            cbBERT.SelectedIndex = 0;
                    }
                }

                cbScope.Items.Clear();
                // The scope list reuses the same array variable; only the contents differ.
                strListOfBERT = m_oStep.GetScopeList().ToArray();
                cbScope.Items.AddRange(strListOfBERT);
                if (cbScope.Items != null)
                {
                    if (cbScope.Items.IndexOf(oModule.ScopeID) != -1)
                        cbScope.SelectedIndex = cbScope.Items.IndexOf(oModule.ScopeID);
                    else
                    {
                        if (cbScope.Items.Count == 0)
                            cbScope.SelectedIndex = -1;
                        else
                            cbScope.SelectedIndex = 0;
                    }
                }

                List<Control> lAllControl = GetAllControls(this);
                foreach (Control oControl in lAllControl)
                {
                    if (oControl.GetType() == typeof(ActionButton))
                    {
                        ActionButton oActionButton = (ActionButton)oControl;
                        if (oModule.ScriptContainers != null)
                        if (oModule.ScriptContainers.UserScripts != null)
                        {
                            // There is no break in this loop, so when several UserScripts entries
                            // share a ScriptEvent, the last one decides the button's name and
                            // type.
                            for (int i = 0; i < oModule.ScriptContainers.UserScripts.Count; i++)
                            {
                                if (oActionButton.Tag != null)
                                if (oModule.ScriptContainers.UserScripts[i].ScriptEvent == oActionButton.Tag.ToString())
                                {
                                    oActionButton.ScriptName = oModule.ScriptContainers.UserScripts[i].ScriptName;
                                    oActionButton.ScriptType = oModule.ScriptContainers.UserScripts[i].ScriptType;
                                }
                            }
                            
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of DownloadInfoFromModule: it copies every control value into oModule and
        /// does nothing when oModule is null.
        /// </summary>
        public void UploadInfoToModule(SigTestMeasStepScript oModule)
        {
            if (oModule == null)
                return;

            oModule.AutoScale = AutoScaleWaveform.Checked;

            oModule.UseBERT = chkUseBert.Checked;
            oModule.AcquireWaveform = chkAcquireWaveform.Checked;

            oModule.BERTSetupFile = txtConfigFile.Text;
            oModule.BERTPatternFile = txtTestPattern.Text;

            oModule.ScopeSetupFile = txtSetupFiles.Text;
            oModule.SigtestChannel = textSavedWaveformChannel.Text;
            oModule.SigTestVersion = txtSigTestVersion.Text;
            oModule.SigTestTemplate = txtSigTestTemplate.Text;
            oModule.SigTestRjValue = textBoxFitRj.Text;
            oModule.SigTestFitRj = checkBoxFitRj.Checked;

            // Text that is not an integer, such as "" or "abc", falls back to one acquisition.
            try
            {
                oModule.AcquisitionNo = int.Parse(txtNAcquitision.Text);
            }
            catch (System.Exception ){
                oModule.AcquisitionNo = 1;
            }

            // The combo boxes' Text is used, not SelectedItem, so whatever text the combo box
            // shows is what gets stored.
            oModule.BERTID = cbBERT.Text;
            oModule.ScopeID=cbScope.Text;
            oModule.Channels = txtChannels.Text;
            
            List<Control> lAllControl = GetAllControls(this);
            foreach (Control oControl in lAllControl)
            {
                if (oControl.GetType() == typeof(ActionButton))
                {
                    
                    ActionButton oActionButton = (ActionButton)oControl;
                    if (oModule.ScriptContainers != null)
                        if (oModule.ScriptContainers.UserScripts != null)
                        {
                            for (int i = 0; i < oModule.ScriptContainers.UserScripts.Count; i++)
                            {
                                if (oActionButton.Tag != null)
                                {
                                    // Every entry whose ScriptEvent matches the button's Tag is
                                    // overwritten, including duplicates.
                                    if (oModule.ScriptContainers.UserScripts[i].ScriptEvent == oActionButton.Tag.ToString())
                                    {
                                        oModule.ScriptContainers.UserScripts[i].ScriptName = oActionButton.ScriptName;
                                        oModule.ScriptContainers.UserScripts[i].ScriptType = oActionButton.ScriptType;
                                    }

                                }
                                
                            }
                           
                        }
                    
                }
            }
        }

        private void DlgStandardMeasurement_Load(object sender, EventArgs e)
        {
            // Runs when the form loads, before any handler here calls SetVar or GetVar on the
            // framework's variable store.
            FWAppObj.ClearVars();
        }

        /// <summary>
        /// Runs on the worker thread started by oExecuteButton_Click. Removing "Execute_" from the
        /// clicked button's Tag gives the Tag of the matching ActionButton. A new ModuleScript is
        /// built from that button's name and type and run. Any exception from the script is caught
        /// and dropped, so the buttons are always re-enabled afterwards.
        /// </summary>
        private void StartScriptThread(object Button)
        {
            Button oExecuteButton=(Button)Button;
            try
            {
                List<Control> lAllControl = GetAllControls(this);
                foreach (Control oControl in lAllControl)
                {

                    if (oControl.GetType() == typeof(ActionButton))
                    {
                        ActionButton oUserScriptButton = (ActionButton)oControl;
                        if (oUserScriptButton.Tag != null)
                            if (oUserScriptButton.Tag.ToString() == oExecuteButton.Tag.ToString().Replace("Execute_",""))
                            {
                                try
                                {
                                    ModuleScript oScript = new ModuleScript();
                                    oScript.CreateObject(oUserScriptButton.Tag.ToString());
                                    oScript.ScriptName = oUserScriptButton.ScriptName;
                                    oScript.ScriptType = oUserScriptButton.ScriptType;

                                    oScript.RunScript();
                                   
                               }
                                catch (System.Exception)
                                {
                                }
                                // Only the first ActionButton with a matching Tag is run.
                                break;
                            }

                    }
                }
            }
            catch (System.Exception )
            {
            }

            // Invoke is required because this runs on the worker thread and the buttons belong to
            // the UI thread. Calling it after the form has closed throws, so that case is caught
            // and ignored.
            try
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    PlayAllPlayButton();
                }));
            }
            catch (InvalidOperationException)
            {
            }

        }

        /// <summary>
        /// Shows the shared run-test dialog and sets it as the framework's RunTestDialog before
        /// disabling the buttons, so output from the stage that follows has somewhere to appear.
        /// </summary>
        private void PauseAllPlayButton()
        {
            if (m_oDlg != null)
            {

                AppFrameWork.RunTestObj.RunCommand.RunTestDialog = m_oDlg;
                if (!m_oDlg.Visible)
                    m_oDlg.Show();

            }

            if (lAllPlayButton != null)
            {
                foreach (Button oButton in lAllPlayButton)
                {
                    oButton.BackgroundImage = global::FenvoDex.Properties.Resources.Pause;

                    oButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reverses PauseAllPlayButton's button changes but leaves the run-test dialog open.
        /// </summary>
        private void PlayAllPlayButton()
        {
            if (lAllPlayButton != null)
            {
                foreach (Button oButton in lAllPlayButton)
                {
                    oButton.BackgroundImage = global::FenvoDex.Properties.Resources.Play;

                    oButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Turns text into a double. Plain numbers are parsed directly. "{expr}" is evaluated with
        /// FWAppObj.Evaluate and its property value is parsed, and "[name]" is parsed from the
        /// framework variable of that name. For example, "[Vpp]" reads GetVar("Vpp"). Any other
        /// failure shows a message and returns 9.0e36.
        /// </summary>
        private double GetValue(string strValue)
        {
            double dTmp;
            try
            {
                dTmp = double.Parse(strValue);
            }
            catch (System.Exception)
            {
                if (strValue.Trim().StartsWith("{") && strValue.Trim().EndsWith("}"))
                {
                    try
                    {
                        dTmp = double.Parse(AppFrameWork.FWAppObj.GetProperty(AppFrameWork.FWAppObj.Evaluate(strValue.Substring(1, strValue.Length - 2))));
                    }
                    catch (System.Exception)
                    {
                        AppFrameWork.FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                        dTmp = 9.0e36;
                    }
                }
                else if (strValue.Trim().StartsWith("[") && strValue.Trim().EndsWith("]"))
                {
                    try
                    {
                        dTmp = double.Parse(AppFrameWork.FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));
                    }
                    catch (System.Exception)
                    {
                        AppFrameWork.FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                        dTmp = 9.0e36;
                    }
                }
                else
                {
                    AppFrameWork.FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                    dTmp = 9.0e36;
                }
            }
            return dTmp;
        }

        /// <summary>
        /// Empty on purpose: the button's "Execute_InitializeAction" tag made the constructor
        /// attach oExecuteButton_Click, which does the work.
        /// </summary>
        private void btnPlayInitialize_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs synchronously on the UI thread. The BERT preset loads only when "Use Bert" is
        /// checked and a config path is given. The pattern file is loaded whenever its text is
        /// non-empty, whether or not "Use Bert" is checked. Each load sits in its own try, so a
        /// failed preset still lets the pattern load be tried.
        /// </summary>
        private void BtnPlayBERTSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();

            try
            {

                if (chkUseBert.Checked)
                {
                    if (txtConfigFile.Text != "")
                        FWAppObj.UpdateRunStats("Loading BERT Setup File: " + txtConfigFile.Text + "..\n");

                    // The equipment is looked up by the combo box text and cast to IBertScope, and
                    // the path goes through FWAppObj.Evaluate first. Any lookup, cast or load
                    // failure ends up in the catch below.
                    if (txtConfigFile.Text != "")
                        ((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbBERT.Text)).LoadPreset(FWAppObj.Evaluate(txtConfigFile.Text));
                }
                else 
                {
                    FWAppObj.UpdateRunStats("Use Bert is unchecked. This step will not be executed\n");
                }
            }
            catch (System.Exception )
            {
                FWAppObj.ShowMessage("Error in Loading BERT Setup file: " + txtConfigFile.Text, "BERT Setup File", "OK");
            }

            try
            {
                if (txtTestPattern.Text != "")
                    FWAppObj.UpdateRunStats("Loading Pattern: " + txtTestPattern.Text + "..\n");

                if (txtTestPattern.Text != "")
                    ((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbBERT.Text)).LoadPatternFile(FWAppObj.Evaluate(txtTestPattern.Text));
            }
            catch (System.Exception )
            {
                FWAppObj.ShowMessage("Error in Loading BERT Pattern: " + txtTestPattern.Text, "BERT Setup File", "OK");
            }

            PlayAllPlayButton();
        }

        private void btnPlayScopeSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();

            try
            {

                    if (txtSetupFiles.Text != "")
                        FWAppObj.UpdateRunStats("Loading Scope Setup File: " + txtSetupFiles.Text + "..\n");

                    // The setup path goes through FWAppObj.Evaluate before RecallSetup, the same
                    // as the BERT paths.
                    if (txtSetupFiles.Text != "")
                        ((AppFrameWork.IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbScope.Text)).RecallSetup(FWAppObj.Evaluate(txtSetupFiles.Text));
            }
            catch (System.Exception)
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
                // "CHAN1,CHAN2,MATH1" gives three AutoSet calls in that order. Empty pieces such
                // as in "CHAN1,,CHAN2" are dropped, but pieces are not trimmed, so " CHAN2" is
                // sent with its leading space.
                string[] channels = txtChannels.Text.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (channels != null)
                {
                    for (int i = 0; i < channels.Length; i++)
                    {

                        if (!String.IsNullOrEmpty(channels[i]))
                        {

                            FWAppObj.UpdateRunStats("Autoscaling Waveform " + channels[i] + "..\n");

                            ((AppFrameWork.IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbScope.Text)).AutoSet(channels[i]);
                        }

                    }
                }
            }
            catch (System.Exception)
            {
                FWAppObj.ShowMessage("Error in Loading Scope Setup file: " + txtSetupFiles.Text, "Scope Setup File", "OK");
            }

            PlayAllPlayButton();
        }

        /// <summary>
        /// Runs on the UI thread. When the checkbox is unchecked nothing happens and the waveform
        /// variable keeps its old value. The fixed sleeps alone add up to 7000 ms: four waits of
        /// 1000 ms and one of 3000 ms.
        /// </summary>
        private void btnAcquireWaveform_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();

            try
            {
                IOscilloscope oScope = ((AppFrameWork.IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbScope.Text));
                if (chkAcquireWaveform.Checked)
                {
                    AppFrameWork.DebugConsole.FWDebug.Print("Wait");
                    // Each SetCheckCancelPoint call marks a point between scope steps where the
                    // framework can check for a cancel request.
                    FWAppObj.SetCheckCancelPoint();
                    oScope.Wait();
                    oScope.Stop();
                    Thread.Sleep(1000);
                    oScope.Clear();
                    oScope.Wait();
                    Thread.Sleep(1000);
                    FWAppObj.SetCheckCancelPoint();
                    oScope.Wait();
                    oScope.Stop();
                    Thread.Sleep(1000);
                    oScope.Clear();
                    Thread.Sleep(1000);
                    // After the scope is stopped and cleared twice, one single-shot acquisition is
                    // taken and waited on before the waveform is saved.
                    oScope.RunSingle();
                    AppFrameWork.DebugConsole.FWDebug.Print("single\n");
                    System.Threading.Thread.Sleep(3000);
                    FWAppObj.SetCheckCancelPoint();
                    oScope.Wait();



                    // The channel named in textSavedWaveformChannel, "CH1" by default, is saved
                    // under the base name "TempWaveform". The returned path is kept in a framework
                    // variable for RunSigTest_Click to read.
                    string strMyWaveformFile = oScope.SaveWaveformFile(textSavedWaveformChannel.Text, "TempWaveform");
                    FWAppObj.SetVar("CurrentSigTestWaveformFilexxrrgrtt", strMyWaveformFile);

                    // For scopes whose name contains "BELTARA", the file is copied onto the same path
                    // through the Beltara-specific class.
                    if (oScope.GetName().ToUpper().Contains("BELTARA"))
                    {
                        ((BeltaraDPOJETScope)oScope).CopyFile(strMyWaveformFile, strMyWaveformFile);
                    }
                    
                }
            }
            catch (System.Exception )
            {
                // Clearing the variable on failure makes RunSigTest_Click fall back to the default
                // TempWaveform.wfm path instead of reusing an earlier file.
                FWAppObj.SetVar("CurrentSigTestWaveformFilexxrrgrtt", "");
                FWAppObj.ShowMessage("Error in Acquiring Waveform: " + textSavedWaveformChannel.Text, "Acquire Waveform", "OK");
            }

            PlayAllPlayButton();
        }

        /// <summary>
        /// Reads the MeasValue variable and prints it to the run stats. For a BOOL limit it only
        /// checks that the text is True or False. For other limits, except STRLIST, it reformats
        /// the number with the limit's precision and unit. Any exception, such as non-numeric text
        /// under a numeric limit, skips the remaining output quietly, and the buttons are still
        /// re-enabled after the catch.
        /// </summary>
        private void btnShowResult_Click(object sender, EventArgs e)
        {
            try
            {
                PauseAllPlayButton();

                AppFrameWork.DebugConsole.FWDebug.Print("Result: " + FWAppObj.GetVar("MeasValue") + "\n");
                string strResult = FWAppObj.GetVar("MeasValue");

                FWAppObj.UpdateRunStats("Result Variable (MeasValue) returns " + strResult + "\n\n");

                if (m_oStep.oTestNode != null)
                {
                    if (m_oStep.oTestNode.ComplianceLimit.LimitType == AppFrameWork.TestListObj.LimitType.BOOL)
                    {
                        if (strResult.Trim().ToUpper() != "TRUE" && strResult.Trim().ToUpper() != "FALSE")
                            AppFrameWork.FWAppObj.ShowMessage("Result Value(MeasValue) must be True or False Only", "Invalid Result", "OK");
                    }
                    else if (m_oStep.oTestNode.ComplianceLimit.LimitType != AppFrameWork.TestListObj.LimitType.STRLIST)
                    {
                        AppFrameWork.ReportModuleObj.FWReporter rpt = new AppFrameWork.ReportModuleObj.FWReporter();
                        // The precision stays 1 when the limit's Precision is empty or does not
                        // parse.
                        double dPrecision = 1;
                        try
                        {
                            if(!string.IsNullOrEmpty(m_oStep.oTestNode.ComplianceLimit.Precision))
                                dPrecision = double.Parse(m_oStep.oTestNode.ComplianceLimit.Precision);
                        }
                        catch (Exception) { }
                        strResult = rpt.ReportValueString(double.Parse(strResult), dPrecision, m_oStep.oTestNode.ComplianceLimit.Unit); 
                    }
                    FWAppObj.UpdateRunStats("Compliance Limit:" + m_oStep.oTestNode.ComplianceLimit.ToString() + "\n");
                }
                    


                FWAppObj.UpdateRunStats("Result: " + strResult + "\n\n");


                
            }
            catch (System.Exception )
            {
            }

            PlayAllPlayButton();
        }

        /// <summary>
        /// Empty on purpose: the button's "Execute_ReadMeasurementAction" tag routes clicks to
        /// oExecuteButton_Click.
        /// </summary>
        private void btnReadResult_Click(object sender, EventArgs e)
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_oStep != null)
            {
                // The values are written into m_oStep.ModuleScript, not into m_oModule, and this
                // happens whether or not the user then chooses to save.
                UploadInfoToModule(m_oStep.ModuleScript);

                {
                    if (FWAppObj.ShowMessage("Would you like to save the script before closing?", "Save Script", "YesNo") == "Yes")
                    {
                        m_oStep.SaveStep();
                    }
                }
            }

            Close();

        }

        /// <summary>
        /// Closes without copying the controls back, although script edits saved through the
        /// ActionButton editor are already stored.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Turns off TopMost before closing the shared run-test dialog, then clears the framework's
        /// reference to it so no later stage writes to a closed window.
        /// </summary>
        private void DlgStandardMeasurement_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_oDlg != null)
            {
                m_oDlg.TopMost = false;
                if (m_oDlg.Visible)
                    m_oDlg.Close();
                AppFrameWork.RunTestObj.RunCommand.RunTestDialog = null;
            }
        }

        private void btnSaveBERTConfig_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();

            // The emptiness test is on the BERT selection, while the file path is passed to
            // SavePreset as typed, without the FWAppObj.Evaluate step the load handler applies.
            if (string.IsNullOrEmpty(cbBERT.Text))
            {
                FWAppObj.UpdateRunStats("Config File input string is empty. Config file will not be saved!\n");
            }
            else
            {
                try
                {
                    ((AppFrameWork.IBertScope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbBERT.Text)).SavePreset(txtConfigFile.Text);

                    FWAppObj.UpdateRunStats("Config File " + txtConfigFile.Text + " saved!\n");
                }
                catch (System.Exception)
                {
                    FWAppObj.ShowMessage("Error in Saving BERT Setup file: " + txtConfigFile.Text, "BERT Setup File", "OK");
                }
            }

            PlayAllPlayButton();
        }

        private void btnSaveScopeSetup_Click(object sender, EventArgs e)
        {
            PauseAllPlayButton();

            // Here the test is on the path itself. As with the BERT save, the text goes to
            // SaveSetup without FWAppObj.Evaluate.
            if (string.IsNullOrEmpty(txtSetupFiles.Text))
            {
                FWAppObj.UpdateRunStats("Setup File input string is empty. Setup file will not be saved!\n");
            }
            else
            {
                try
                {
                    ((AppFrameWork.IOscilloscope)AppFrameWork.TestEquipmentObj.Equipment.GetEquipment(cbScope.Text)).SaveSetup(txtSetupFiles.Text);

                    FWAppObj.UpdateRunStats("Scope Setup File " + cbScope.Text + " saved!\n");

                }
                catch (System.Exception)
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

        /// <summary>
        /// Runs the sigtest analysis on the UI thread without pausing the play buttons. The
        /// waveform comes from the variable set by btnAcquireWaveform_Click. When that path is
        /// empty or the file is missing, the method uses AppData\WaveformData\TempWaveform.wfm
        /// under the application's data folder.
        /// </summary>
        private void RunSigTest_Click(object sender, EventArgs e)
        {
            SigTestMeasTestImpl o = new SigTestMeasTestImpl();

            string strFile = FWAppObj.GetVar("CurrentSigTestWaveformFilexxrrgrtt");
            if (!File.Exists(strFile))
            {
                strFile = FWAppObj.GetAppAppDataPath() + "\\WaveformData\\" + "TempWaveform" + ".wfm";
            }
            // textBoxFitRj must hold a number when fitting is checked; otherwise a message is shown
            // and the sigtest is not run.
            double dRjValue;
            // When fitting is unchecked and the text does not parse, TryParse leaves dRjValue at
            // 0, and 0 is what gets passed on.
            if (!double.TryParse(textBoxFitRj.Text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out dRjValue) && checkBoxFitRj.Checked)
            {
                FWAppObj.ShowMessage("Rj Value cannot be evaluated as Floating number", "Error", "OK");
                return;
            }
            o.GetSigTestMeasurement(txtSigTestTemplate.Text, strFile, txtSigTestVersion.Text, checkBoxFitRj.Checked, dRjValue);
        }
    }

}
