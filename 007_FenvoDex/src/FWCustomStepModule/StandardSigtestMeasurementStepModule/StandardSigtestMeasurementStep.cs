/*
 * Runs one SigTest measurement step. The module holds a serializable script object with instrument
 * and SigTest settings, saves and loads it as a .CalStep XML file under the app script path, and
 * opens a dialog to edit it. To run, the module creates a SigTestMeasTestImpl bound to itself.
 * That object prepares an optional BERT and a scope, autoscales channels, can acquire and save a
 * waveform, analyses the waveform with SigTest, and then runs a user script to read the result.
 * User scripts hook into the four event names from GetScriptList, in that order, and the result
 * comes back through the shared variable MeasValue before it is checked against the test node's
 * limit type and written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.TestListObj;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.ControlObjects;
using AppFrameWork.TestImplementation;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;

namespace FenvoDex.FWCustomStepModule.StandardSigtestMeasurementStepModule
{
    /// <summary>
    /// These field values apply until a loaded .CalStep overrides them; SigTestRjValue stays a
    /// string and is parsed only at run time.
    /// </summary>
    [Serializable]
    public class SigTestMeasStepScript : StandardStepScript
    {

        public string SigtestChannel = "CH1";
        public string SigTestVersion = "3.2.11";
        public string SigTestTemplate = "usb_3_5gb\\USB_3_5Gb_CP0_RjIN.dat";
        public string SigTestRjValue = "2.2";
        public bool SigTestFitRj = false;
        
        /// <summary>
        /// These four names are the only events RunTest passes to ExecuteScript, in this order:
        /// before instrument setup, after the scope setup file loads, after autoscale, and after
        /// SigTest to read the result.
        /// </summary>
        public override List<string> GetScriptList()
        {
            return new List<string>() { "InitializeAction", "AfterLoadSetupFileAction", "AfterAutoScaleAction", "ReadMeasurementAction" };
        }


    }

    public class SigTestMeasurementStepModule : CustomTestStepModule
    {
        public SigTestMeasStepScript ModuleScript = new SigTestMeasStepScript();

        /// <summary>
        /// Each call makes a new test object that points back at this module, so it reads whatever
        /// ModuleScript holds when it runs.
        /// </summary>
        public ITestImpl GetTestMethod()
        {
            SigTestMeasTestImpl oTestImpl = new SigTestMeasTestImpl();
            oTestImpl.StepModule = this;

            return oTestImpl;
        }

        protected override string LicenseName()
        {
            return "Framework Test Solution";
        }

        /// <summary>
        /// Lists the IDs of equipment whose runtime type implements IOscilloscope. GetInterfaces
        /// includes inherited interfaces, so indirect implementation counts too, and each ID
        /// appears at most once because an interface appears only once in that array. Equipment
        /// whose lookup throws is skipped without notice, and a missing equipment table gives an
        /// empty list.
        /// </summary>
        public List<string> GetScopeList()
        {
            List<string> oScopeIDList = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (EquipmentInfo oEquip in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        object oLookInst = Equipment.GetEquipment(oEquip.ID);
                        Type[] interfaceTypes = oLookInst.GetType().GetInterfaces();
                        if (interfaceTypes != null)
                            for (int i = 0; i < interfaceTypes.Length; i++)
                                if (interfaceTypes[i] == typeof(IOscilloscope))
                                    oScopeIDList.Add(oEquip.ID);
                    }
                    catch (Exception e)
                    { 
                    }
                }
            }
            return oScopeIDList;
        }

        /// <summary>
        /// Same scan as GetScopeList, but for IBertScope.
        /// </summary>
        public List<string> GetBERTList()
        {
            List<string> oBERTIDList = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (EquipmentInfo oEquip in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        object oLookInst = Equipment.GetEquipment(oEquip.ID);
                        Type[] interfaceTypes = oLookInst.GetType().GetInterfaces();
                        if (interfaceTypes != null)
                            for (int i = 0; i < interfaceTypes.Length; i++)
                                if (interfaceTypes[i] == typeof(IBertScope))
                                    oBERTIDList.Add(oEquip.ID);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            return oBERTIDList;
        }

        public override void CreateObject()
        {
            ModuleScript.CreateObject();

        }


        /// <summary>
        /// Because of the as cast, this returns null if the deserialized object is not a
        /// SigTestMeasStepScript.
        /// </summary>
        public static SigTestMeasStepScript Load(string strFile)
        {
            XmlEncription oXml = new XmlEncription();
            return oXml.DeSerialize(strFile, typeof(SigTestMeasStepScript)) as SigTestMeasStepScript;
        }

        public override string GetPrefixPath()
        {
            return "SigTestMeasurementStepModule";

        }

        /// <summary>
        /// If a saved .CalStep exists, it replaces ModuleScript, and the script list is redefined
        /// so the four event slots exist on the loaded object. If the stored test tag differs from
        /// the step's own, the user is asked; saying no keeps the stored tag. An empty tag is
        /// always filled from the step. The dialog is shown modeless, so OK is returned at once,
        /// before any editing.
        /// </summary>
        public override DialogResult LoadGUI()
        {
            if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\" + ScriptName + ".CalStep"))
            {
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\" + ScriptName + ".CalStep");

            
                ModuleScript.ScriptContainers.DefineScriptList(ModuleScript.GetScriptList());

                if (ModuleScript.TestTag != TestTag)
                {


                    if (FWAppObj.ShowMessage("You have changed the Test tag of the test. Would you like to apply the changes to the cal script?", "Test Tag Change", "YesNo") == "Yes")
                        ModuleScript.TestTag = TestTag;
                }
            }
            if (ModuleScript.TestTag == "")
                ModuleScript.TestTag = TestTag;

            DlgSigtestMeasurement oDlgSigTestMeas = new DlgSigtestMeasurement();
            oDlgSigTestMeas.m_oStep = this;
            oDlgSigTestMeas.DownloadInfoFromModule(ModuleScript);
            oDlgSigTestMeas.Show();
            return System.Windows.Forms.DialogResult.OK;

        }

        /// <summary>
        /// Creates the folder when needed and writes ModuleScript as XML. A failure is only
        /// reported in a message box, and base.SaveStep runs either way.
        /// </summary>
        public override void SaveStep()
        {
            try
            {
                if (!System.IO.Directory.Exists(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\"))
                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\");
                XmlEncription oXml = new XmlEncription();
                oXml.Serialize(ModuleScript, FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\" + ScriptName + ".CalStep");
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Error in saving Step: " + e.Message, "Error", "OK");
            }
            base.SaveStep();

        }

        /// <summary>
        /// Loads the file and reconciles the test tag the same way LoadGUI does, but does not
        /// redefine the script list and shows no dialog.
        /// </summary>
        public override void LoadStep()
        {
            if (File.Exists(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\" + ScriptName + ".CalStep"))
            {
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\" + GetPrefixPath() + "\\" + ScriptName + ".CalStep");

                if (ModuleScript.TestTag != TestTag)
                {


                    if (FWAppObj.ShowMessage("You have changed the Test tag of the test. Would you like to apply the changes to the cal script?", "Test Tag Change", "YesNo") == "Yes")
                        ModuleScript.TestTag = TestTag;
                }
            }
            if (ModuleScript.TestTag == "")
                ModuleScript.TestTag = TestTag;

            base.LoadStep();

        }

        public override void RunStep()
        {
            ITestImpl oTest = GetTestMethod();

            oTest.RunTest();
        }
    }

    /// <summary>
    /// Carries out the run for one SigTestMeasurementStepModule; StepModule must be set to the
    /// owning module, since the default instance holds a fresh, empty script.
    /// </summary>
    public class SigTestMeasTestImpl : TestWrapper
    {
        protected global::FenvoDex.MeasurementLib.SigTestLib oLastSigTestMeas = null;
        public SigTestMeasurementStepModule StepModule = new SigTestMeasurementStepModule();

        /// <summary>
        /// Tries these in order: a plain number, then "{expr}" evaluated and looked up as a
        /// property, then "[name]" read as a variable, and otherwise the whole string evaluated and
        /// looked up as a property. Every failure shows a message and returns 9e+36. For example,
        /// "{Gain}" fails the first parse, so "Gain" goes to Evaluate and the result goes to
        /// GetProperty.
        /// </summary>
        private double GetValue(string strValue)
        {
            try
            {
                return double.Parse(strValue);

            }
            catch (Exception e1)
            {
                if (strValue.Trim().StartsWith("{") && strValue.Trim().EndsWith("}"))
                {
                    try
                    {
                        return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue.Substring(1, strValue.Length - 2))));
                    }
                    catch (Exception e)
                    {
                        FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                    }
                    return 9e+36;

                }
                else if (strValue.Trim().StartsWith("[") && strValue.Trim().EndsWith("]"))
                {
                    try
                    {
                        return double.Parse(FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));

                    }
                    catch (Exception e)
                    {
                        FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                    }
                    return 9e+36;

                }


                try
                {
                    return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue)));
                }
                catch (Exception e)
                {
                    FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                }
                return 9e+36;


            }

        }

        /// <summary>
        /// Runs only the first user script whose event name matches exactly; if any link from the
        /// module to its scripts is null, it does nothing.
        /// </summary>
        public void ExecuteScript(String strName)
        {
            if (StepModule == null)
                return;
            if (StepModule.ModuleScript == null)
                return;
            if (StepModule.ModuleScript.ScriptContainers == null)
                return;
            if (StepModule.ModuleScript.ScriptContainers.UserScripts == null)
                return;
            foreach (ModuleScript aScript in StepModule.ModuleScript.ScriptContainers.UserScripts)
                if (aScript.ScriptEvent == strName)
                {
                    aScript.RunScript();
                    break;
                }
        }


        /// <summary>
        /// Clears old files, checks that the waveform exists, sets SigTest's version, template and
        /// fixed-Rj options, runs it and shows its screenshots. Any error, including a missing
        /// waveform, is rethrown as AppFrameworkException carrying only the message.
        /// </summary>
        public double GetSigTestMeasurement(string TemplateFile, String strWaveformFileName, string strSigTestVersion, bool SpecifyRj, double dRjValue)
        {
            try
            {
                oLastSigTestMeas = null;
                String strScreenShotPath = "";
                FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                // The folder before its last '\' or '/', as on Windows (Mono's Path splits at '/' only).
                String strWaveformDir = System.IO.Path.GetDirectoryName(strWaveformFileName.Replace("\\", "/"));
                if (!System.IO.Directory.Exists(strWaveformDir))
                    System.IO.Directory.CreateDirectory(strWaveformDir);


                // Deletes each file in the waveform folder whose name contains the whole waveform
                // path string passed in, compared without regard to case.
                String[] strFiles = System.IO.Directory.GetFiles(strWaveformDir);
                for (int i = 0; i < strFiles.Length; i++)
                {
                    String strFileName = System.IO.Path.GetFileName(strFiles[i]);
                    if (strFileName.ToUpper().Contains(strWaveformFileName.ToUpper()))
                        System.IO.File.Delete(strFiles[i]);
                }


                FWAppObj.UpdateRunStats("Saving waveform file.\n");

                // The waveform must already exist at this path; nothing in this method writes it.
                if (!System.IO.File.Exists(strWaveformFileName))
                    throw new Exception("Waveform does not exist Sigtest measurement");

                global::FenvoDex.MeasurementLib.SigTestLib oSigTest = new global::FenvoDex.MeasurementLib.SigTestLib();
                // The version is sent as "SigTest " plus the trimmed version, so "3.2.11" becomes
                // "SigTest 3.2.11".
                oSigTest.SetProperty("SigVersion", "SigTest " + strSigTestVersion.Trim());
                FWAppObj.UpdateRunStats("Sigtest template:" + TemplateFile + "\n");
                oSigTest.SetWaveformFile(strWaveformFileName);
                oSigTest.LoadSetup(TemplateFile);
                oSigTest.UseFixedRj(SpecifyRj);
                oSigTest.FixedRjValue(dRjValue);
                FWAppObj.UpdateRunStats("Running SigTest\n");
                oSigTest.RunSigTest();

                strScreenShotPath = oSigTest.GetScreenshots();
                FWAppObj.LiveUpdateImage("SigTest Screenshots", strScreenShotPath);

                // Results are computed and reported only while a test run is active. A failure
                // here becomes a fixed message, which the outer catch then wraps again.
                try
                {
                    if (FWAppObj.IsTestRunning())
                        oSigTest.ComputeResultAndReportAllItem();
                }
                catch (Exception ee)
                {
                    throw new AppFrameWork.AppFrameworkException("SigTest result cannot be computed");
                }
                FWAppObj.UpdateRunStats("Sigtest completed\n");
                
            }
            catch (Exception ee)
            {
                throw new AppFrameWork.AppFrameworkException(ee.Message);
            }
 
            // Reached only on success; the value is the same 9e+36 that GetValue returns on
            // failure, and RunTest ignores it.
            return 9e+36;
        }
 

        /// <summary>
        /// Stages run in this order: the initialize script, optional BERT setup, scope reset and
        /// setup recall, the post-setup script, autoscale, the post-autoscale script, SigTest with
        /// an optional acquisition first, the read-measurement script, the limit check, screenshots
        /// and the result write. Cancel check points sit between stages. Any exception leaves as an
        /// AppFrameworkException carrying only the original message.
        /// </summary>
        public override bool RunTest()
        {
            try
            {
                if (StepModule.ModuleScript == null)
                    throw new AppFrameWork.AppFrameworkException("No Script is deifined");

                FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");

                if (!String.IsNullOrEmpty(FWAppObj.GetCurrentTestCondition()))
                    FWAppObj.UpdateRunStats("Current Condition:" + FWAppObj.GetCurrentTestCondition() + "\n");
                FWAppObj.UpdateRunStats("Initializing test setup\n");
                ExecuteScript("InitializeAction");
                FWAppObj.SetCheckCancelPoint();

                // The BERT is used only when UseBERT is set and an ID is given; its preset is
                // loaded before its pattern.
                if (StepModule.ModuleScript.UseBERT)
                {
                    if (!String.IsNullOrEmpty(StepModule.ModuleScript.BERTID))
                    {

                        AppFrameWork.IBertScope oBert = (IBertScope)Equipment.GetEquipment(StepModule.ModuleScript.BERTID);
                        if (!String.IsNullOrEmpty(StepModule.ModuleScript.BERTSetupFile))
                        { 
                            FWAppObj.UpdateRunStats("Loading BERT Config File: " + FWAppObj.Evaluate(StepModule.ModuleScript.BERTSetupFile) + "\n");
                            oBert.LoadPreset(FWAppObj.Evaluate(StepModule.ModuleScript.BERTSetupFile));
                        }

                        FWAppObj.UpdateRunStats("Loading BERT Pattern: " + FWAppObj.Evaluate(StepModule.ModuleScript.BERTPatternFile) + "\n");
                        if (!String.IsNullOrEmpty(StepModule.ModuleScript.BERTPatternFile))
                        {
                            oBert.LoadPatternFile(FWAppObj.Evaluate(StepModule.ModuleScript.BERTPatternFile));
                        }

                        FWAppObj.SetCheckCancelPoint();
                        oBert.Wait();
                    }

                }

                if (!String.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                {
                    IOscilloscope oScope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                    // Without a scope setup file, the scope keeps its current state; with one, the
                    // scope is reset to defaults before the file is recalled.
                    if (!String.IsNullOrEmpty(StepModule.ModuleScript.ScopeSetupFile))
                    {
                        FWAppObj.UpdateRunStats("Defaulting Scope\n");
                        oScope.DefaultSetup();
                        oScope.Wait();
                        FWAppObj.UpdateRunStats("Loading Scope Setup File: " + FWAppObj.Evaluate(StepModule.ModuleScript.ScopeSetupFile) + "\n");
                        oScope.RecallSetup(FWAppObj.Evaluate(StepModule.ModuleScript.ScopeSetupFile));
                        oScope.Wait();
                    }

                }
                ExecuteScript("AfterLoadSetupFileAction");

                if (!String.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                {
                    IOscilloscope oScope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                    // RemoveEmptyEntries drops blank entries, so "CH1,,CH2" autoscales two
                    // channels; an empty Channels string skips both RunSingle and autoscaling.
                    string[] strChannels = StepModule.ModuleScript.Channels.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strChannels != null)
                        if (strChannels.Length > 0)
                        {
                            
                            oScope.RunSingle();
                            for (int i = 0; i < strChannels.Length; i++)
                            {
                                FWAppObj.UpdateRunStats("Autoscaling " + strChannels[i] + "\n");
                                oScope.AutoSet(strChannels[i]);
                            }
                            oScope.Wait();
                        }
                }
                ExecuteScript("AfterAutoScaleAction");

                if (!String.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                {
                    // When no new waveform is acquired, SigTest analyses this fixed path, which
                    // must already hold a waveform.
                    String strWaveformFile = FWAppObj.GetAppAppDataPath() + "\\Waveform\\TempWaveform";

                    if (StepModule.ModuleScript.AcquireWaveform)
                    {
                        IOscilloscope oScope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                        FWAppObj.UpdateRunStats("Acquiring Waveform\n");

                        oScope.Clear();
                        oScope.Wait();

                        oScope.AcquireWaveform(StepModule.ModuleScript.AcquisitionNo);
                        oScope.Wait();
                        strWaveformFile = oScope.SaveWaveformFile(StepModule.ModuleScript.SigtestChannel, "TempWaveform");
                        // Beltara scopes go through a cast to BeltaraDPOJETScope, picked only by whether
                        // the scope name contains "BELTARA".
                        if (oScope.GetName().ToUpper().Contains("BELTARA"))
                            ((BeltaraDPOJETScope)oScope).CopyFile(strWaveformFile, strWaveformFile);
                        
                    }

                    // The Rj value is parsed with the invariant culture, so "2.2" means 2.2 on any
                    // locale; a malformed value throws and aborts the run.
                    GetSigTestMeasurement(StepModule.ModuleScript.SigTestTemplate, strWaveformFile, StepModule.ModuleScript.SigTestVersion, StepModule.ModuleScript.SigTestFitRj, double.Parse(StepModule.ModuleScript.SigTestRjValue, System.Globalization.CultureInfo.InvariantCulture));
                }

                FWAppObj.SetCheckCancelPoint();
                FWAppObj.UpdateRunStats("Reading Scope Measurement.\n");

                // Clearing MeasValue first means the read script must set it again; if the script
                // leaves it empty, the result defaults to "True".
                FWAppObj.SetVar("MeasValue", "");
                ExecuteScript("ReadMeasurementAction");

                String strTestResult = FWAppObj.GetVar("MeasValue");
                if (strTestResult != "")
                    FWAppObj.UpdateRunStats("Result: " + strTestResult + "\n\n");
                else
                    strTestResult = "True";

                FWAppObj.SetCheckCancelPoint();


                if (StepModule.oTestNode != null)
                {
                    
                     // PassFailOnly accepts only True or False, ignoring case and spaces. Constant
                     // accepts anything. Every other limit type needs a number, so "0.35" passes
                     // and "n/a" throws.
                     if (StepModule.oTestNode.ComplianceLimit.LimitType == LimitType.PassFailOnly)
                    {
                        if (strTestResult.Trim().ToUpper() != "TRUE" && strTestResult.Trim().ToUpper() != "FALSE")
                            throw new AppFrameworkException("Result Value(MeasValue) must be True or False Only");
                    }
                    else if (StepModule.oTestNode.ComplianceLimit.LimitType == LimitType.Constant)
                    {
                    }
                    else
                    {
                        FWReporter oReporter = new FWReporter();
                        double dValue = 9e+36;
                        try
                        {
                            dValue = double.Parse(strTestResult);
                        }
                        catch (Exception ee)
                        {
                            throw new AppFrameworkException("Measurement result is not a floating point number.");
                        }
                    }
                }
                if (!String.IsNullOrEmpty(StepModule.ModuleScript.ScopeID))
                {
                    IOscilloscope oScope = Equipment.GetEquipment(StepModule.ModuleScript.ScopeID) as IOscilloscope;
                    if (StepModule.ModuleScript.AcquireWaveform)
                        ((Equipment)oScope).LiveUpdateAllScreenshots();
               }
                FWAppObj.SetCheckCancelPoint();
                // The string result is written as it is; base.RunTest runs only after this, and
                // not after an exception.
                ResultReport.WriteResult(strTestResult);
            }
            catch (Exception ee)
            {
                throw new AppFrameWork.AppFrameworkException(ee.Message);
            }
            return base.RunTest();
        }
    }


}
