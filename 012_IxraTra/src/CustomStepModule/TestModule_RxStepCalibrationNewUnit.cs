/*
 * Runs a calibration test step whose settings and user scripts live in a CalStepScript.
 * CalibrationStepModule loads and saves that script as a ".CalStep" file under the application
 * script path's CalibrationStep folder. RunStep binds a new CalibrationStepTestImpl to the module
 * and runs it. RunTest copies equipment IDs, setup files, units, channels, search method and trial
 * count from the script into inherited CalMethod fields, then calls base.RunTest. The overridden
 * hooks run the user script bound to a named event and exchange values through the framework
 * variables "CalModuleNextSetting" and "CalModuleMeasValue". RxCalibrationStepImpl passes every
 * override straight to CalMethod.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.TestImplementation;
using System.IO;
using FenvoDex.FWCustomStepModule;

namespace IxraTra.CustomStepModule
{
    /// <summary>
    /// Each override calls the CalMethod member of the same name with the same argument and returns
    /// its result, so this type behaves exactly like its base.
    /// </summary>
    public class RxCalibrationStepImpl : global::IxraTra.TestImplementation.CalMethod 
    {
        public CalibrationStepModule oStep = null;
        public override void ActionAfterAutoScale()
        {
            base.ActionAfterAutoScale();
        }

        public override void ActionAfterScopeSetupFile()
        {
            base.ActionAfterScopeSetupFile();

        }

        public override void ActionAfterResultMatch()
        {
            base.ActionAfterResultMatch();
        }

        public override void ActionBeforeMeasurement()
        {
            base.ActionBeforeMeasurement();
        }

        public override bool CheckIfResultValidFunc(double dResult)
        {
            return base.CheckIfResultValidFunc(dResult);
        }

        public override void DoMath()
        {
            base.DoMath();
        }

        public override double GetBertParam()
        {
            return base.GetBertParam();
        }

        public override double GetMeasurement()
        {
            return base.GetMeasurement();
        }

        public override bool Initialization()
        {
            return base.Initialization();
        }

        public override void SetBertParam(double dSetting)
        {
            base.SetBertParam(dSetting);
        }

        public override bool RunTest()
        {
            return base.RunTest();
        }
    }

    /// <summary>
    /// Holds an equipment ID and type string that are set only by the constructor; no member here
    /// exposes or changes them.
    /// </summary>
    [Serializable]
    public class TestEquipment
    {
        private string ID;
        private string Type;

        public TestEquipment(string strID,string strType)
        {
            ID = strID;
            Type = strType;
        }

    }

    [Serializable]
    public class CalStepScript:StandardStepScript
    {
        

        /// <summary>
        /// Lists the event names a script container is defined with; LoadGUI passes this list to
        /// DefineScriptList, and ExecuteScript matches ScriptEvent against these exact strings.
        /// </summary>
        public override List<string> GetScriptList()
        {
            List<string> lScript = new List<string>() { "InitializeAction", "AfterLoadSetupFileAction", "AfterAutoScaleAction", "NextSettingAction", "SetBERTParamAction", "ReadMeasurementAction", "MeasurementMatchAction", "MeasurementMatchAction","MeasurementNotMatchAction"
            };
            return lScript;
        }

        /// <summary>
        /// All numeric calibration values are kept as text so that GetValue can resolve
        /// expressions, properties or variables each time the step runs.
        /// </summary>
        public CalibrationParam CalParam = new CalibrationParam();

        /// <summary>
        /// RunTest evaluates this and compares it case-insensitively with BINARY, CALTABLE, LINEAR
        /// and BINARY_LINEAR; any other value leaves the inherited SearchMethod unchanged.
        /// </summary>
        public string CalibrationMethod = "";
        public string CalibrationParameter = "";
     
        


    }


    /// <summary>
    /// Defaults describe a sinusoidal jitter calibration: the setting is kept between 0 and 1000 %
    /// UI and starts at 10. The measurement must reach 0.1 UI, inside 0.095 to 0.105, within 20
    /// trials.
    /// </summary>
    [Serializable]
    public class CalibrationParam
    {
        public string strSettingUnit = "% UI";
        public string strInitialSetting = "10";
        public string strHighestSetting = "1000";
        public string strLowestSetting = "0";
        public string strPIDGain = "100";
        public string strTargetUnit = "UI";
        public string strTarget = "0.1";
        public string strMinTarget = "0.095";
        public string strMaxTarget = "0.105";
        public string strCalParamDescriptiveName = "Sinusoidal Jitter";
        public string strCalParamName = "Sj";
        public string strMaxTrial = "20";

        public bool ShowPlot = false;

    }
   

    /// <summary>
    /// Owns the CalStepScript that the dialog edits and the test implementation reads; the script
    /// file name comes from the inherited ScriptName.
    /// </summary>
    public class CalibrationStepModule : CustomTestStepModule
    {
        /// <summary>
        /// Builds a fresh implementation on every call and points it back at this module, so the
        /// run reads whatever ModuleScript holds at that moment.
        /// </summary>
        public ITestImpl GetTestMethod()
        {
            CalibrationStepTestImpl objTestImpl = new CalibrationStepTestImpl();
            objTestImpl.StepModule = this;
            return objTestImpl;
        }
        public CalibrationStepModule()
            : base()
        {
            
        }
        public override string GetPrefixPath()
        {
            return "CalibrationStep";
        }
        protected override string LicenseName()
        {
            return "Rx Test Solution";
        }

        public CalStepScript ModuleScript = new CalStepScript();
        /// <summary>
        /// Asks Equipment for the live object of each table entry and keeps the IDs whose runtime
        /// type implements IOscilloscope. An entry whose lookup or type query throws is skipped,
        /// and a null EquipmentTable gives an empty list.
        /// </summary>
        public List<string> GetScopeList()
        {
            List<string> lScopeList = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (EquipmentInfo oInfo in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        object obj = Equipment.GetEquipment(oInfo.ID);

                        Type[] t = obj.GetType().GetInterfaces();

                        if (t != null)
                        {
                            for (int i = 0; i < t.Length; i++)
                            {
                                if (t[i] == typeof(IOscilloscope))
                                {
                                    lScopeList.Add(oInfo.ID);
                                }
                            }

                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            return lScopeList;
        }

        /// <summary>
        /// Same scan as GetScopeList, but keeps entries that implement IBertScope.
        /// </summary>
        public List<string> GetBERTList()
        {
            List<string> lBERTList = new List<string>();
            if (FWAppObj.EquipmentTable != null)
            {
                foreach (EquipmentInfo oInfo in FWAppObj.EquipmentTable.EquipmentList)
                {
                    try
                    {
                        object obj = Equipment.GetEquipment(oInfo.ID);

                        Type[] t = obj.GetType().GetInterfaces();

                        if (t != null)
                        {
                            for (int i = 0; i < t.Length; i++)
                            {
                                if (t[i] == typeof(IBertScope))
                                {
                                    lBERTList.Add(oInfo.ID);
                                }
                            }

                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            return lBERTList;
        }

        public override void CreateObject()
        {
            ModuleScript.CreateObject();
        }

        /// <summary>
        /// Deserializes the file through XmlEncription; the `as` cast yields null when the stored
        /// object is not a CalStepScript, and read errors propagate to the caller.
        /// </summary>
        public static CalStepScript Load(string strFile)
        {

            XmlEncription enc = new XmlEncription();
            return enc.DeSerialize(strFile, typeof(CalStepScript)) as CalStepScript;

        }

        /// <summary>
        /// Replaces ModuleScript with the saved file when one exists and redefines its script list
        /// with the current event names. It asks whether to adopt the step's TestTag when the two
        /// differ, and an empty TestTag always takes the step's. The dialog opens modelessly, so OK
        /// is returned at once whatever the user then does.
        /// </summary>
        public override System.Windows.Forms.DialogResult LoadGUI()
        {
            if(File.Exists(FWAppObj.GetAppScriptPath()+"\\CalibrationStep\\"+ScriptName+".CalStep"))
            {
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\" + ScriptName + ".CalStep");
                ModuleScript.ScriptContainers.DefineScriptList(ModuleScript.GetScriptList());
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
            PGDelayRxCalDlg objStepCalDlg = new PGDelayRxCalDlg();

            objStepCalDlg.m_oStep = this;
            objStepCalDlg.DownloadInfoFromModule(ModuleScript);
            objStepCalDlg.Show();
            return DialogResult.OK;
        }


        /// <summary>
        /// Creates the CalibrationStep folder if needed and writes ModuleScript to
        /// "&lt;ScriptName&gt;.CalStep". A save error is only reported in a message, and
        /// base.SaveStep still runs afterwards.
        /// </summary>
        public override void SaveStep()
        {
            try
            {
                if (!Directory.Exists(FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\"))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\");
                }
                XmlEncription enc = new XmlEncription();
                enc.Serialize(ModuleScript, FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\" + ScriptName + ".CalStep");
                




            }
            catch (Exception Err)
            {
                FWAppObj.ShowMessage("Error in saving Step: " + Err.Message, "Error", "OK");
            }
            base.SaveStep();

        }
        /// <summary>
        /// Reloads the script as LoadGUI does, but without redefining the script list or opening
        /// the dialog.
        /// </summary>
        public override void LoadStep()
        {

            if (File.Exists(FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\" + ScriptName + ".CalStep"))
            {
                ModuleScript = Load(FWAppObj.GetAppScriptPath() + "\\CalibrationStep\\" + ScriptName + ".CalStep");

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


        /// <summary>
        /// A new implementation is built for each run, and the Boolean returned by RunTest is
        /// discarded.
        /// </summary>
        public override void RunStep()
        {
            GetTestMethod().RunTest();
        }
    }


    /// <summary>
    /// Drives the inherited CalMethod search by handing settings and measurements to user scripts.
    /// StepModule starts as a fresh module but is replaced by the owning module in GetTestMethod.
    /// </summary>
    public class CalibrationStepTestImpl 
        :global::IxraTra.TestImplementation.CalMethod
    {
        
        public CalibrationStepModule StepModule = new CalibrationStepModule();
        
        /// <summary>
        /// Tries a plain number first. On failure, "{expr}" drops the braces, evaluates the rest
        /// and reads that property; "[name]" reads the framework variable. Any other text is
        /// evaluated and read as a property. For example "[Amp]" parses GetVar("Amp"). A null input
        /// throws from Trim.
        /// </summary>
        private double GetValue(string strValue)
        {
            try
            {
                return double.Parse(strValue);
            }
            catch (Exception)
            {
                if (strValue.Trim().StartsWith("{") && strValue.Trim().EndsWith("}"))
                {
                    try
                    {
                        return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue.Substring(1, strValue.Length - 2))));
                    }
                    catch (Exception)
                    {
                        FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                    }
                    // After the error message the method still returns a number, 9e+36, instead of
                    // throwing.
                    return 9e+36;
                }
                else if (strValue.Trim().StartsWith("[") && strValue.Trim().EndsWith("]"))
                {
                    try
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Evaluating Var " + strValue);

                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Var Value = " + FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));
                        return double.Parse(FWAppObj.GetVar(strValue.Substring(1, strValue.Length - 2)));
                    }
                    catch (Exception)
                    {
                        FWAppObj.ShowMessage("Value cannot be evaluated as Floating number", "Error", "OK");
                    }
                    return 9e+36;
                }
                else
                {
                    try
                    {
                        return double.Parse(FWAppObj.GetProperty(FWAppObj.Evaluate(strValue)));
                    }
                    catch (Exception)
                    {
                        FWAppObj.ShowMessage("property Value cannot be evaluated as Floating number", "Error", "OK");
                    }
                    return 9e+36;
                }
            }
        }

        /// <summary>
        /// Runs only the first user script whose ScriptEvent equals the name exactly, with case
        /// counting; a missing module, script, container or match does nothing.
        /// </summary>
        public void ExecuteScript(string strName)
        {
            if (StepModule != null)
            {
                if (StepModule.ModuleScript != null)
                {
                    if (StepModule.ModuleScript.ScriptContainers != null)
                    {
                        if (StepModule.ModuleScript.ScriptContainers.UserScripts != null)
                        {
                            foreach (ModuleScript objScript in StepModule.ModuleScript.ScriptContainers.UserScripts)
                            {
                                if (objScript.ScriptEvent == strName)
                                {
                                    objScript.RunScript();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        
        //override and provide action 
        public override void SetBertParam(double dSetting)
        {
            //Logic to avoid min/max setting
            try
            {
                // Clamps the requested setting into the configured range: with the defaults 0 and
                // 1000, -5 becomes 0 and 1500 becomes 1000. Exceptions here are logged to the run
                // statistics and the unclamped setting is kept.
                double dMinSetting = GetValue(StepModule.ModuleScript.CalParam.strLowestSetting);
                if (dSetting < dMinSetting)
                {
                    dSetting = dMinSetting;
                }
                double dMaxSetting = GetValue(StepModule.ModuleScript.CalParam.strHighestSetting);
                if (dSetting > dMaxSetting)
                {
                    dSetting = dMaxSetting;
                }

            }
            catch (Exception)
            {
                FWAppObj.UpdateRunStats("Error in getting min/max setting" + "\n");
            }


            // The clamped value is published as text before the NextSettingAction script runs, so
            // that script can read it.
            FWAppObj.SetVar("CalModuleNextSetting", dSetting.ToString());

            ExecuteScript("NextSettingAction");
            
        }


        //override and provide action 
        public override double GetBertParam()
        {
            // The SetBERTParamAction script may rewrite CalModuleNextSetting, and the value read
            // back afterwards is returned; text that does not parse throws a FormatException to
            // the caller.
            ExecuteScript("SetBERTParamAction");
            AppFrameWork.DebugConsole.FWDebug.Print("Next Setting:" + FWAppObj.GetVar("CalModuleNextSetting") + "\n");
            return double.Parse(FWAppObj.GetVar("CalModuleNextSetting"));
            
        }


        //override and provide action 
        public override double GetMeasurement()
        {
            // The ReadMeasurementAction script is expected to leave the measured value in
            // CalModuleMeasValue, which is parsed and returned.
            ExecuteScript("ReadMeasurementAction");

            AppFrameWork.DebugConsole.FWDebug.Print("MeasValue:" + FWAppObj.GetVar("CalModuleMeasValue") + "\n");
            return double.Parse(FWAppObj.GetVar("CalModuleMeasValue"));
        }

        /// <summary>
        /// Autosets each named process channel and switches on each raw channel as "CHAN" plus its
        /// number, so raw channel 2 becomes "CHAN2". It then runs the user script and the base
        /// hook.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            //Auto scale     
            if (lProcessChannel != null)
            {
                for (int i = 0; i < lProcessChannel.Count; i++)
                {
                    ((IOscilloscope)Equipment.GetEquipment(ScopeID)).AutoSet(lProcessChannel[i]);
                }
            }
            if (lRawChannel != null)
            {

                for (int i = 0; i < lRawChannel.Count; i++)
                {
                    ((IOscilloscope)Equipment.GetEquipment(ScopeID)).SwitchOn("CHAN" + lRawChannel[i]);
                }
            }

            ExecuteScript("AfterAutoScaleAction");

            base.ActionAfterAutoScale();

            // The search values are read from CalParam only after the script and base hook have
            // run, so a script can still change the variables they refer to.
            Calibration.InitialSetting = GetValue(StepModule.ModuleScript.CalParam.strInitialSetting);


            Calibration.MinLimit = GetValue(StepModule.ModuleScript.CalParam.strMinTarget);


            Calibration.MaxLimit = GetValue(StepModule.ModuleScript.CalParam.strMaxTarget);

            Calibration.PIDGain = GetValue(StepModule.ModuleScript.CalParam.strPIDGain);

            Calibration.TargetValue = GetValue(StepModule.ModuleScript.CalParam.strTarget);
            try
            {
                // Start and end are first evaluated and parsed directly; if that throws, GetValue
                // handles forms such as "[name]" or "{expr}".
                Calibration.StartValue = double.Parse(FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strLowestSetting));
                Calibration.EndValue = double.Parse(FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strHighestSetting));
            }
            catch (Exception)
            {
                Calibration.StartValue = GetValue(StepModule.ModuleScript.CalParam.strLowestSetting);

                Calibration.EndValue = GetValue(StepModule.ModuleScript.CalParam.strHighestSetting);

            }
        }


        /// <summary>
        /// MeasurementNotMatchAction runs on every call, before the base class decides on validity,
        /// whatever the result value is.
        /// </summary>
        public override bool CheckIfResultValidFunc(double dResult)
        {
            ExecuteScript("MeasurementNotMatchAction");
            return base.CheckIfResultValidFunc(dResult);



        }
        /// <summary>
        /// The user script runs before the base hook.
        /// </summary>
        public override void ActionAfterResultMatch()
        {
            ExecuteScript("MeasurementMatchAction");
            base.ActionAfterResultMatch();
        }


        public override void ActionBeforeMeasurement()
        {


            base.ActionBeforeMeasurement();

        }

        /// <summary>
        /// The user script runs before the base hook.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            ExecuteScript("AfterLoadSetupFileAction");

            base.ActionAfterScopeSetupFile();
        }
        public override bool Initialization()
        {


            return base.Initialization();
        }

        /// <summary>
        /// The InitializeAction script runs first, so it can set variables that the evaluated
        /// fields below depend on. Only a null StepModule is checked; a null ModuleScript still
        /// fails on first use.
        /// </summary>
        public override bool RunTest()
        {
            if(StepModule==null)
            {
                throw new AppFrameworkException("Error: Module script is not being defined!");
            }
           
            ExecuteScript("InitializeAction");
            BertID = StepModule.ModuleScript.BERTID;
            ScopeID = StepModule.ModuleScript.ScopeID;
            ScopeSetupFile = FWAppObj.Evaluate(StepModule.ModuleScript.ScopeSetupFile);
            BertPatternFile = FWAppObj.Evaluate(StepModule.ModuleScript.BERTPatternFile);
            BertStartUpFile = FWAppObj.Evaluate(StepModule.ModuleScript.BERTSetupFile);
            CalCondition = "";
            OutCalCondition = "";

            // CalTag falls back to the current test tag and is replaced by the evaluated parameter
            // name whenever that is not empty.
            CalTag = FWAppObj.GetCurrentTestTag();
            if (FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strCalParamName) != "")
            {
                CalTag = FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strCalParamName);
            }

            CalParam = FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strCalParamName);
            CalSettingUnit = FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strSettingUnit);
            CalSettingName = FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strCalParamDescriptiveName);

            MeasUnit = FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strTargetUnit);
           
           

            // int.Parse throws if the evaluated trial count is not a whole number.
            Calibration.iMaxIteration = int.Parse(FWAppObj.Evaluate(StepModule.ModuleScript.CalParam.strMaxTrial));

            lRawChannel = new List<int>();
            lProcessChannel = new List<string>();

            // Tokens starting with C become raw channel numbers after the CHANNEL, CHAN, CH and C
            // prefixes are stripped. For example "C1,CH2,Math1" gives raw 1 and 2 plus process
            // channel "Math1". Tokens are not trimmed, so " C2" becomes a process channel.
            string[] strChannels = FWAppObj.Evaluate(StepModule.ModuleScript.Channels).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if(strChannels!=null)
            {
                if(strChannels.Length>0)
                {
                    for(int i=0;i<strChannels.Length;i++)
                    {
                        if(strChannels[i].ToUpper().StartsWith("C"))
                        {
                            string c=strChannels[i].ToUpper().Replace("CHANNEL","").Replace("CHAN","").Replace("CH","").Replace("C","");
                            lRawChannel.Add(int.Parse(c));
                        }
                        else
                        {
                            lProcessChannel.Add(strChannels[i]);
                        }
                    }
                }

            }

            string strMethod=FWAppObj.Evaluate(StepModule.ModuleScript.CalibrationMethod);
            if (strMethod.ToUpper() == "BINARY")
            {
                SearchMethod = "BINARYTREE";
            }
            if (strMethod.ToUpper() == "CALTABLE")
            {
                SearchMethod = "CALTABLE";
            }
            if (strMethod.ToUpper() == "LINEAR")
            {
                SearchMethod = "LINEAR";
            }
            if (strMethod.ToUpper() == "BINARY_LINEAR")
            {
                SearchMethod = "BINARY_LINEAR";
            }

            CalParamOverride = true;
            AssignedCalParamOnRunTime = true;

            AutoScale = StepModule.ModuleScript.AutoScale;
            PlotData = StepModule.ModuleScript.CalParam.ShowPlot;
            
           
            return base.RunTest();
            
        }



    }
}
