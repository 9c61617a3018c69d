/*
 * A configurable measurement step: StandardMeasurementStepModule holds a StandardMeasStepScript of
 * settings, saves and loads it as a .CalStep file under the app script path, and opens a dialog to
 * edit it. When the step runs, RunStep hands the module to a new StdMeasTestImpl, which drives an
 * optional BERT and an oscilloscope in a fixed order. At four points it fires user scripts looked
 * up by event name. It then reads the framework variable MeasValue, checks it against the test's
 * limit type and writes it to the report. ScriptContainer keeps one ModuleScript per event name so
 * each of those points can find its script.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using AppFrameWork.TestImplementation;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.TestEquipmentObj;
using System.IO;
using System.Reflection;
//This is a Measurement Step that can be used to execute custom measurement scripts and acquire measurement data. 
namespace FenvoDex.FWCustomStepModule
{
    /// <summary>
    /// Keeps the per-event scripts for a step; lScripts is a working list of event names that
    /// DefineScriptList and CreateObject use to decide which scripts are still missing.
    /// </summary>
    [Serializable()]
    public class ScriptContainer
    {
        /// <summary>
        /// ExecuteScript searches this list by ScriptEvent and runs only the first match, so
        /// duplicate event names would leave the later entries unused.
        /// </summary>
        public List<ModuleScript> UserScripts = new List<ModuleScript>();
        
        /// <summary>
        /// After DefineScriptList it holds every name from the last input that had no script before
        /// that call; it is never cleared, so names accumulate across calls.
        /// </summary>
        private List<string> lScripts = new List<string>();
        /// <summary>
        /// Update the UserScripts with new Events
        /// </summary>
        /// <param name="lEventScript"></param>
        public void DefineScriptList(List<string> lEventScript)
        {
            // A null list leaves both lists unchanged; otherwise names are merged into lScripts
            // without duplicates before being compared with UserScripts.
            if (lEventScript != null)
            {
                for (int x = 0; x < lEventScript.Count; x++)
                {
                    if (!lScripts.Contains(lEventScript[x]))
                        lScripts.Add(lEventScript[x]);
                }
                if (lScripts != null)
                {
                    // Removing from lScripts while looping over UserScripts is allowed because the
                    // enumerated collection is not the one being changed; e.g. if UserScripts
                    // already has InitializeAction, the four default names shrink to three here.
                    foreach (ModuleScript script in UserScripts)
                    {
                        if (lScripts.Contains(script.ScriptEvent))
                        {
                            lScripts.Remove(script.ScriptEvent);
                            continue;
                        }
                    }
                    // One new ModuleScript is added for each name still left, so with the example
                    // above UserScripts grows from one entry to four.
                    for (int x = 0; x < lScripts.Count; x++)
                    {
                        ModuleScript script = new ModuleScript();
                        script.CreateObject(lScripts[x]);
                        UserScripts.Add(script);
                    }
                }
            }
        }
        /// <summary>
        /// Second pass over lScripts that adds a script only when no entry with that ScriptEvent
        /// exists, so calling it right after DefineScriptList adds nothing twice.
        /// </summary>
        public void CreateObject()
        {
            if (lScripts != null)
            {
                foreach (string item in lScripts)
                {
                    if (UserScripts.Exists(s => s.ScriptEvent == item))
                        continue;
                    ModuleScript script = new ModuleScript();
                    script.CreateObject(item);
                    UserScripts.Add(script);
                }
            }
        }

    }
    [Serializable()]
    public partial class ModuleScript
    {
        public string ScriptEvent = "";
        public string ScriptType = "";
        public string ScriptName = "";
        public string ScriptReturnType = "";
        public string ScriptTag = "";
        /// <summary>
        /// Only the event name is set; type, name, return type and tag stay empty strings until set
        /// elsewhere.
        /// </summary>
        public void CreateObject(string strEventName)
        {
            ScriptEvent = strEventName;
        }
        private void p_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
           
        }
        private void p_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
           
        }
    }
    //This class must be serializable.
    [Serializable()]
    public class StandardStepScript
    {
        /// <summary>
        /// The event names returned here are the ones RunTest fires, in the same order, and
        /// DefineScriptList creates one script for each of them.
        /// </summary>
        public virtual List<string> GetScriptList()
        {
            return new List<string>() { "InitializeAction", "AfterLoadSetupFileAction", "AfterAutoScaleAction", "ReadMeasurementAction" };
        }

        /// <summary>
        /// Created with the object, so CreateObject and LoadGUI can call into it without a null
        /// check.
        /// </summary>
        public ScriptContainer ScriptContainers = new ScriptContainer();
        public string TestTag = "";
        //BERT Setup
        public string BERTSetupFile = "";
        /// <summary>
        /// BERTSetupFile and BERTPatternFile go through FWAppObj.Evaluate before use, and each is
        /// skipped when empty.
        /// </summary>
        public string BERTPatternFile = "";
        //Scope Setup
        public string ScopeSetupFile = "";
        /// <summary>
        /// Evaluated and then split on commas with empty entries dropped, so "CH1,,CH3" gives two
        /// channels to autoscale.
        /// </summary>
        public string Channels = "CH1,CH3,MATH1";
        //Equipment id
        public string BERTID = "";
        /// <summary>
        /// When empty, RunTest skips every scope phase: setup recall, autoscale, acquisition and
        /// screenshots.
        /// </summary>
        public string ScopeID = "";
        public bool EnableDebugStep = false;
        /// <summary>
        /// Passed unchanged to the scope's AcquireWaveform call.
        /// </summary>
        public int AcquisitionNo = 1;
        /// <summary>
        /// The BERT branch runs only when this is true and BERTID is also non-empty.
        /// </summary>
        public bool UseBERT = false;
        public bool AutoScale = true;
        /// <summary>
        /// Controls both the waveform acquisition and the later screenshot refresh.
        /// </summary>
        public bool AcquireWaveform = true;
        /// <summary>
        /// DefineScriptList runs first so lScripts is filled before CreateObject checks it.
        /// </summary>
        public virtual void CreateObject()
        {

            ScriptContainers.DefineScriptList(GetScriptList());
            ScriptContainers.CreateObject();
        }
    }
    [Serializable()]
    public class StandardMeasStepScript:StandardStepScript
    {
        /// <summary>
        /// Returns the same four event names as the base class, so the measurement step fires the
        /// same script points.
        /// </summary>
        public  override List<string> GetScriptList()
        {
            return new List<string>() { "InitializeAction", "AfterLoadSetupFileAction", "AfterAutoScaleAction", "ReadMeasurementAction" };
        }
    }
    //This is the custome StepModule that implements the UI Configuration and Creation, 
    //Serialization/Deserialization, and creation of the test implementation method 
    //(the class StdMeasTestImpl);
    public class StandardMeasurementStepModule : CustomTestStepModule
    {
        //The custom Step module must implement the GetTestMethod to return the correct Test Implementation Method for the Custom Step.
        public ITestImpl GetTestMethod()
        {
            // A fresh test object is built on each call and linked back to this module, so a run
            // reads whatever ModuleScript holds at that moment.
            return new StdMeasTestImpl() {StepModule =this };
        }
        protected override string LicenseName()
        {
            return "Framework Test Solution";
        }
        /// <summary>
        /// Replaced by Load in LoadGUI and LoadStep when the .CalStep file exists; SaveStep writes
        /// whatever object this holds.
        /// </summary>
        public StandardMeasStepScript ModuleScript = new StandardMeasStepScript();
        public List<string> GetScopeList()
        {
            // Collects the IDs of equipment whose runtime type lists IOscilloscope among its
            // interfaces; with no equipment table the list is empty.
            List<string> lstInstr = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (AppFrameWork.TestEquipmentObj.EquipmentInfo item in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        // Any item whose lookup or reflection throws is skipped, so only IDs that
                        // resolved can appear.
                        object instr = Equipment.GetEquipment(item.ID);
                        Type[] types = instr.GetType().GetInterfaces();
                        if (types != null)
                        {
                            for (int i = 0; i < types.Length; i++)
                            {
                                if (types[i] == typeof(IOscilloscope))
                                {
                                    lstInstr.Add(item.ID);
                                }
                            }

                        }
                    }
                    catch (Exception exAll) { }
                }
            }
            return lstInstr;
        }
        public List<string> GetBERTList()
        {
            // Same scan as GetScopeList, but matching IBertScope for the BERT selection.
            List<string> lstInstr = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (AppFrameWork.TestEquipmentObj.EquipmentInfo item in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        object instr = Equipment.GetEquipment(item.ID);
                        Type[] types = instr.GetType().GetInterfaces();
                        if (types != null)
                        {
                            for (int i = 0; i < types.Length; i++)
                            {
                                if (types[i] == typeof(IBertScope))
                                {
                                    lstInstr.Add(item.ID);
                                }
                            }

                        }
                    }
                    catch (Exception exAll) { }
                }
            }
            return lstInstr;
        }
        /// <summary>
        /// Create an object that can be serialized.
        /// </summary>

        public override void CreateObject()
        {
            // Delegates to the settings object, which builds the script containers.
            ModuleScript.CreateObject();
        }
        public static StandardMeasStepScript Load(string strFile)
        {
            XmlEncription res = new XmlEncription();
            // The "as" cast returns null when the file does not deserialize to a
            // StandardMeasStepScript.
            return res.DeSerialize(strFile, typeof(StandardMeasStepScript)) as StandardMeasStepScript;
        }
        public override string GetPrefixPath()
        {
            // Used as the subfolder name, e.g. ScriptName "Eye1" maps to <script
            // path>\StandardMeasStep\Eye1.CalStep.
            return "StandardMeasStep";
        }
        public override System.Windows.Forms.DialogResult LoadGUI()
        {
            if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\" + ScriptName + ".CalStep"))
            {
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\" + ScriptName + ".CalStep");
                // Adds a ModuleScript for any event in GetScriptList that the loaded file has no
                // entry for, so older files still get every script point.
                ModuleScript.ScriptContainers.DefineScriptList(ModuleScript.GetScriptList());
                // On a tag mismatch the user chooses; any answer other than "Yes" keeps the tag
                // stored in the file.
                if (ModuleScript.TestTag != TestTag)
                {
                    if (FWAppObj.ShowMessage("You have changed the Test tag of the test. Would you like to apply the changes to the cal script?", "Test Tag Change", "YesNo") == "Yes")
                    {
                        ModuleScript.TestTag = TestTag;
                    }
                }
            }
            // An empty tag, including when no file exists, takes the step's own tag without
            // asking.
            if (ModuleScript.TestTag == "")
            {
                ModuleScript.TestTag = TestTag;
            }
            DlgStandardMeasurement submGUI = new DlgStandardMeasurement();
            submGUI.m_oStep = this;
            submGUI.DownloadInfoFromModule(ModuleScript);
            // Show is modeless, so OK is returned at once and does not mean the user confirmed
            // anything.
            submGUI.Show();
            return System.Windows.Forms.DialogResult.OK;

        }
        public override void SaveStep()
        {
            try
            {
                // The folder is created first so Serialize has a directory to write into.
                if (!Directory.Exists(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\"))
                    Directory.CreateDirectory(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\");
                XmlEncription res = new XmlEncription();
                res.Serialize(ModuleScript, FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath()+ "\\" + ScriptName + ".CalStep");
            }
            catch (Exception ex)
            {

                // A failed save is only reported; base.SaveStep still runs afterwards.
                FWAppObj.ShowMessage("Error in saving Step: " + ex.Message, "Error", "OK");
            }
            base.SaveStep();
        }
        /// <summary>
        /// Load the step from disk.
        /// </summary>
        public override void LoadStep()
        {
            if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\" + ScriptName + ".CalStep"))
            {
                // Unlike LoadGUI, no DefineScriptList call follows, so the container keeps only
                // the scripts stored in the file.
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\" + this.GetPrefixPath() + "\\" + ScriptName + ".CalStep");
                if (ModuleScript.TestTag != TestTag)
                {
                    if (FWAppObj.ShowMessage("You have changed the Test tag of the test. Would you like to apply the changes to the cal script?", "Test Tag Change", "YesNo") == "Yes")
                    {
                        ModuleScript.TestTag = TestTag;
                    }
                }
            }
            if (ModuleScript.TestTag == "")
            {
                    ModuleScript.TestTag = TestTag;
            }
            base.LoadStep();
            
        }
        public override void RunStep()
        {
            // Runs the test through a new StdMeasTestImpl bound to this module.
            this.GetTestMethod().RunTest();
        }
		
	}
	// This class must implement the AppFramework ITestImpl and the RunTest function.
// It is instantiated in the StandardMeasurementStepModule Class during Test Runtime.
    public class StdMeasTestImpl : TestWrapper
    {
       /// <summary>
       /// Replaced by the object initializer in GetTestMethod, which points it at the calling
       /// module.
       /// </summary>
       public StandardMeasurementStepModule StepModule = new StandardMeasurementStepModule();
       /// <summary>
       /// Tries a plain number first; "{expr}" evaluates expr and parses the property with that
       /// name, "[name]" parses the variable name, and any other text is evaluated as a property
       /// name. Each failed branch shows a message and returns 9e+36, e.g. "[Gain]" returns
       /// double.Parse(GetVar("Gain")).
       /// </summary>
       private double GetValue(string strValue)
       {
           try
           {
               return double.Parse(strValue);
           }
           catch (Exception exAll)
           {
               // A null input makes strValue.Trim throw NullReferenceException inside this catch
               // block, which propagates to the caller.
               if (strValue.Trim().StartsWith("{") && strValue.Trim().EndsWith("}"))
               {
                   try
                   {
                       return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue.Substring(1, strValue.Length - 2))));
                   }
                   catch (Exception exL)
                   {
                       FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                   }
                   return 9e+36;
               }
               if (strValue.Trim().StartsWith("[") && strValue.Trim().EndsWith("]"))
               {
                   try
                   {
                       return double.Parse(FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));
                   }
                   catch (Exception exL)
                   {
                       FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                   }
                   return 9e+36;
               }
               try
               {
                   return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue)));
               }
               catch (Exception exL)
               {
                   FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
               }
               return 9e+36;
           }
       }
       public  void ExecuteScript(string strName)
       {
           // Any null link in the chain, or no script with a matching event name, makes the call
           // do nothing.
           if (StepModule != null)
           {
               if (StepModule.ModuleScript != null)
               {
                   if (StepModule.ModuleScript.ScriptContainers != null)
                   {
                       if (StepModule.ModuleScript.ScriptContainers.UserScripts != null)
                       {
                           foreach (ModuleScript script in StepModule.ModuleScript.ScriptContainers.UserScripts)
                           {
                               if (script.ScriptEvent == strName)
                               {
                                   // Only the first script whose event name matches runs.
                                   script.RunScript();
                                   break;
                               }
                           }
                       }
                   }
               }
           }
       }
       public override bool RunTest()
        {
            try
            {
                // Every exception in the run, including this one, is wrapped again at the outer
                // catch.
                if (StepModule.ModuleScript == null)
                    throw new AppFrameworkException("No Script is deifined");
                // The phases below run in this order: InitializeAction, BERT setup, scope setup,
                // AfterLoadSetupFileAction, autoscale, AfterAutoScaleAction, acquisition,
                // ReadMeasurementAction, limit check, screenshots and the result write.
                FWAppObj.UpdateRunStats("Running " +FWAppObj.GetCurrentTestName()+"\n");
                    if (!string.IsNullOrEmpty(FWAppObj.GetCurrentTestCondition()))
                    {
                        FWAppObj.UpdateRunStats("Current Condition:" + FWAppObj.GetCurrentTestCondition() + "\n");
                    }
                    
                    FWAppObj.UpdateRunStats("Initializing test setup\n");
                    //After Init Instr Action
                    ExecuteScript("InitializeAction");
                    FWAppObj.SetCheckCancelPoint();
                    if (StepModule.ModuleScript.UseBERT)
                    {
                       
                            if (!string.IsNullOrEmpty(StepModule.ModuleScript.BERTID))
                            {
                                // A direct cast, so equipment that is not an IBertScope throws
                                // InvalidCastException, which the outer catch rewraps.
                                IBertScope bert = (IBertScope)Equipment.GetEquipment(StepModule.ModuleScript.BERTID);
                                if (!string.IsNullOrEmpty(StepModule.ModuleScript.BERTSetupFile))
                                {
                                    FWAppObj.UpdateRunStats("Loading BERT Config File: " + FWAppObj.Evaluate(StepModule.ModuleScript.BERTSetupFile) + "\n");
                                    bert.LoadPreset(FWAppObj.Evaluate(StepModule.ModuleScript.BERTSetupFile));
                                }
                                // The pattern message is logged even when no pattern file is set,
                                // but the load happens only when one is.
                                FWAppObj.UpdateRunStats("Loading BERT Pattern: " + FWAppObj.Evaluate(StepModule.ModuleScript.BERTPatternFile) + "\n");
                                if (!string.IsNullOrEmpty(StepModule.ModuleScript.BERTPatternFile))
                                    bert.LoadPatternFile(FWAppObj.Evaluate(StepModule.ModuleScript.BERTPatternFile));
                                FWAppObj.SetCheckCancelPoint();
                                bert.Wait();
                            }
                        }
                        if (!string.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                        {
                            // An "as" cast gives null for equipment that is not an oscilloscope;
                            // the scope is used here only when a setup file is set.
                            IOscilloscope scope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                            if (!string.IsNullOrEmpty(StepModule.ModuleScript.ScopeSetupFile))
                            {
                                FWAppObj.UpdateRunStats("Defaulting Scope\n");
                                // The scope is reset to defaults and waited on before the recall,
                                // so the recalled setup starts from the default state.
                                scope.DefaultSetup();
                                scope.Wait();
                                FWAppObj.UpdateRunStats("Loading Scope Setup File: " + FWAppObj.Evaluate(StepModule.ModuleScript.ScopeSetupFile) + "\n");
                                scope.RecallSetup(FWAppObj.Evaluate(StepModule.ModuleScript.ScopeSetupFile));
                                scope.Wait(); 
                            }
                        }
                        //After Load Setup and after BERT set sequence start
                        ExecuteScript("AfterLoadSetupFileAction");
                        if (!string.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                        {
                            IOscilloscope scope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                            // Split never returns null, so the length check decides; the default
                            // "CH1,CH3,MATH1" gives one RunSingle, three AutoSet calls and a
                            // single Wait.
                            string[] lstChFinal = FWAppObj.Evaluate(StepModule.ModuleScript.Channels).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            if (lstChFinal != null)
                            {
                                if (lstChFinal.Length > 0)
                                {
                                    
                                    scope.RunSingle();
                                    for (int x = 0; x < lstChFinal.Length; x++)
                                    {
                                        FWAppObj.UpdateRunStats("Autoscaling " + lstChFinal[x] + "\n");
                                        scope.AutoSet(lstChFinal[x]);
                                    }
                                    scope.Wait();
                                }
                            }
                        }
                        //After Auto Scale/Saving setup in Scope
                        ExecuteScript("AfterAutoScaleAction");

                        if (!string.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                        {
                            if (StepModule.ModuleScript.AcquireWaveform)
                            {

                                // Clear and Wait run before the acquisition so it starts only
                                // after the clear completes.
                                IOscilloscope scope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                                FWAppObj.UpdateRunStats("Acquiring Waveform\n");
                                scope.Clear();

                                scope.Wait();
                                scope.AcquireWaveform(StepModule.ModuleScript.AcquisitionNo);
                                scope.Wait();
                            }
                        }
                        FWAppObj.SetCheckCancelPoint();
                        //Reading Measurement Here
                            FWAppObj.UpdateRunStats("Reading Scope Measurement.\n");
                            ExecuteScript("ReadMeasurementAction");
                            // The result comes from the framework variable MeasValue, so
                            // ReadMeasurementAction has to set it.
                            string strMeasValue = FWAppObj.GetVar("MeasValue");
                            FWAppObj.UpdateRunStats("Result: " + strMeasValue + "\n\n");
                        FWAppObj.SetCheckCancelPoint(); 
                //update result data in reporter
                        if (StepModule.oTestNode != null)
                        {
                            // Boolean limits accept "true" or "false" in any case after trimming,
                            // e.g. " True "; other values throw.
                            if (StepModule.oTestNode.ComplianceLimit.LimitType == AppFrameWork.TestListObj.LimitType.Boolean)
                            {
                                if (strMeasValue.Trim().ToUpper() != "TRUE" && strMeasValue.Trim().ToUpper() != "FALSE")
                                {
                                    throw new AppFrameworkException("Result Value(MeasValue) must be True or False Only");
                                }
                            }
                            else if(StepModule.oTestNode.ComplianceLimit.LimitType != AppFrameWork.TestListObj.LimitType.None)
                            {
                                FWReporter reporter = new FWReporter();
                                double dResult = 9e+36;
                                try
                                {
                                    // The parse only validates the text; the string, not the
                                    // number, is what gets written at the end.
                                    dResult = double.Parse(strMeasValue);                                  
                                }
                                catch (Exception exComp)
                                {
                                    throw new AppFrameworkException("Measurement result is not a floating point number.");
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                        {
                            IOscilloscope scope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                            // Screenshots are refreshed only when a waveform was acquired; the
                            // scope is cast to Equipment to reach that call.
                            if (StepModule.ModuleScript.AcquireWaveform)
                            {
                                ((Equipment)scope).LiveUpdateAllScreenshots();
                            }
                        }
                        // The raw MeasValue string is written to ResultReport after this
                        // checkpoint.
                        FWAppObj.SetCheckCancelPoint();
                //update result data
                        ResultReport.WriteResult(strMeasValue);

            }
            catch (Exception ex)
            {
                // Rewrapping keeps only the message; the original exception type and stack trace
                // are not carried over.
                throw new AppFrameworkException(ex.Message);
            }
            // The base RunTest runs only after every phase above has completed without an
            // exception.
            return base.RunTest();
        }

       
    }
}
