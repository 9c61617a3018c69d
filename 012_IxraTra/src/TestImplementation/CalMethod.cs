/*
 * Calibration and compliance test steps for a BERT and oscilloscope setup, plus file helpers that
 * store calibrated values and fit lines through recorded plot data. CalMethod.RunTest finds the
 * equipment and builds a condition suffix from application properties. It then copies its
 * parameters and its virtual hooks into a StandardCalibration engine, runs it and writes the
 * result through CalVariableStorage.WriteToStream. CalMultipleVarMethod does the same with a
 * multi-variable engine and stores one result per permutation value. StandardComplianceTest reuses
 * CalMethod for setup but, as a compliance step, gets a DUT error count and reports pass or fail.
 * CalVariableStorage keeps name=value lines in a per-BERT-type Calibration.cal file and reads
 * Setting/Result pairs from .plot files to estimate values by least squares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using AppFrameWork.TestImplementation;
using AppFrameWork.DebugConsole;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.IO;

namespace IxraTra.TestImplementation
{
    /////////////////////////////////////////////
    //Calibration Test
    public class CalMethod : TestWrapper
    {
        #region PARAM
        /// <summary>
        /// Chooses what Initialization does: empty loads nothing, "Default" calls the BERT's
        /// default setup, and any other text is passed to LoadPreset as a preset name.
        /// </summary>
        public String BertStartUpFile = "Default";
        /// <summary>
        /// Copied into the engine's SearchMethod. RunTest can replace it with the upper-cased
        /// "_CalMethod" property, and the value "CALTABLE" stops the result from being stored in
        /// the cal file.
        /// </summary>
        public String SearchMethod = "LINEAR"; //LINEAR,BISEARCH

        public String BertPatternFile = "";
        public String BertInitSequence = "";
        public String ScopeInitGPIBFile = "";
        /// <summary>
        /// Prefix for the property keys read in RunTest; with a condition suffix "_10G__2" the
        /// target is read from "ISI_10G__2_Target".
        /// </summary>
        public String CalTag = "ISI";
        public String CalSettingName = "";
        /// <summary>
        /// Names of application properties separated by "__". Their values, not the names, are
        /// joined into the suffix used for the setting property keys.
        /// </summary>
        public String CalCondition = "";
        /// <summary>
        /// Same format as CalCondition. Its values form the suffix added to the stored result name,
        /// to the reported parameter name and to the engine's TagCondition.
        /// </summary>
        public String OutCalCondition = "";
        /// <summary>
        /// Name under which CalResult is written to the cal file, with the output condition suffix
        /// appended.
        /// </summary>
        public String CalParam = "";
        public String MeasParam = "";
        /// <summary>
        /// When true, RunTest sets none of the initial setting, target, limits or gain and does not
        /// read the _CalMethod property, leaving those values as they already are.
        /// </summary>
        public bool AssignedCalParamOnRunTime = false;
        public String CalSettingDescription = "";
        public String MeasDescription = "";
        public String ScopeSetupFile = "";
        public String ScopeID = "Scope";
        public String BertID = "BertScope";
        public List<int> lRawChannel = new List<int>() { 1, 3 };
        public List<String> lProcessChannel = new List<String>() { "MATH1" };
        /// <summary>
        /// Holds the engine's result after RunTest. The starting 9e37 lies above the 9E35 limit
        /// that CheckIfResultValidFunc accepts, so it fails that check until a run replaces it.
        /// </summary>
        public double CalResult = 9e37;
        public bool CreateLookUpTable = false;
        public bool AutoScale = false;
        public bool FastAutoScale = false;
        public bool PlotData = true;
        public String MeasUnit = "";
        public String CalSettingUnit = "";
        /// <summary>
        /// These five strings are parsed with Double.Parse only when CalParamOverride is true; an
        /// unparsable value makes RunTest throw the "Initial settings ... not defined" error.
        /// </summary>
        public String CalInitialSetting = "";
        public String CalTarget = "";
        public String CalMinLimit = "";
        public String CalMaxLimit = "";
        public String CalPIDGain = "";
        /// <summary>
        /// When true, the five Cal* strings above replace the "_CalSettingInt", "_Target",
        /// "_MinLimit", "_MaxLimit" and "_Gain" properties as the source of the engine's limits.
        /// </summary>
        public bool CalParamOverride = false;
        public double FastAutoScaleFactor = 1.3;
        public StandardCalibration.Action DoMathDisplayFunc = null;

        // This is parameter in used during calibration for Single variable only.

        public StandardCalibration Calibration = new StandardCalibration();
        #endregion

        /// <summary>
        /// Looked up from the equipment list by BertID at the start of RunTest; Initialization
        /// calls into it, so the lookup has to come first.
        /// </summary>
        protected IBertScope BertScope = null;
        protected IOscilloscope Scope = null;

        /// <summary>
        /// Measurement hook given to the engine as its QueryFunc. The default returns 0, so a
        /// subclass overrides it to read a real value.
        /// </summary>
        public virtual double GetMeasurement()
        {
            return 0;
        }

        /// <summary>
        /// Setting hook given to the engine as SetSettingFunc; the default ignores the value.
        /// </summary>
        public virtual void SetBertParam(double dSetting)
        {

        }

        /// <summary>
        /// Read-back hook given to the engine as SettingQueryFunc; the default always returns 1.
        /// </summary>
        public virtual double GetBertParam()
        {
            return 1;
        }

        public virtual void DoMath()
        {

        }

        /// <summary>
        /// Prepares the BERT from BertStartUpFile before calibration. It always returns true and
        /// RunTest ignores the result, so failures surface only as exceptions from the BERT calls.
        /// </summary>
        public virtual bool Initialization()
        {
            // An empty name leaves the BERT as it is.
            if (BertStartUpFile == "")
            {
            }
            else if (BertStartUpFile == "Default")
            {
                BertScope.DefaultSetup();
            }
            else
            {
                BertScope.LoadPreset(BertStartUpFile);
            }
            return true;
        }


        /// <summary>
        /// These four hooks are wrapped in delegates and given to the engine in RunTest. The
        /// defaults do nothing, so overriding one is how a subclass adds steps to the engine's run.
        /// </summary>
        public virtual void ActionAfterScopeSetupFile()
        {

        }

        public virtual void ActionAfterAutoScale()
        {

        }

        public virtual void ActionBeforeMeasurement()
        {

        }

        public virtual void ActionAfterResultMatch()
        {

        }

        /// <summary>
        /// Validity check given to the engine. A result above 9E35 or below zero is rejected, so 0
        /// passes, -0.1 fails, and the 9e36 that GetParam returns for a missing name also fails.
        /// </summary>
        public virtual bool CheckIfResultValidFunc(double dResult)
        {
            if (dResult > 9E35 || dResult < 0.0)
                return false;
            else
                return true;
        }

        

        /// <summary>
        /// Full calibration run: equipment lookup, BERT start-up, condition suffixes, engine setup,
        /// the run itself and storage of the result. Only AppFrameworkException is caught and
        /// rethrown with an "Error in CalMethod." prefix; other exceptions pass through, and a
        /// normal finish always returns true.
        /// </summary>
        public override bool RunTest()
        {
            try
            {
                // Both lookups come before Initialization, which needs BertScope.
                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

                Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                FWAppObj.UpdateRunStats("Starting Calibration Procedure for: " + FWAppObj.GetCurrentTestName() + "\n");

                Initialization();

                //Reload calibration using optimum condition.
                String tempCondition = "";
                FWDebug.Print(CalCondition);
                if (CalCondition != "")
                {
                    // Each "__"-separated name is looked up and its value appended after "__";
                    // with CalCondition "DataRate__Lane" and values "10G" and "2" the result is
                    // "__10G__2".
                    String[] CalCond = CalCondition.Split(new String[1] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String s in CalCond)
                    {
                        tempCondition = tempCondition + "__" + FWAppObj.GetProperty(s);
                    }
                }
                FWDebug.Print(tempCondition);

                // Drops only the first underscore, so "__10G__2" becomes "_10G__2", which then
                // forms the suffix of property keys such as "ISI_10G__2_Target".
                if (tempCondition != "")
                    tempCondition = tempCondition.Substring(1, tempCondition.Length - 1);

                // find the Output condition that is being used. This condition will attach to the CalTag during storing the correction set files.
                string tempOutCondition = "";
                if (OutCalCondition != "")
                {
                    String[] CalCond = OutCalCondition.Split(new String[1] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String s in CalCond)
                    {
                        tempOutCondition = tempOutCondition + "__" + FWAppObj.GetProperty(s);
                    }
                }

                // Same one-character trim as above: "__A" becomes "_A", and that "_A" form is what
                // is appended to the stored result name.
                if (tempOutCondition != "")
                    tempOutCondition = tempOutCondition.Substring(1, tempOutCondition.Length - 1);

                // Trim('_') strips every leading and trailing underscore for display only, so
                // "_A__B" is shown as "A__B".
                if(tempOutCondition != "")
                    FWAppObj.UpdateRunStats("Calibration condition: " + tempOutCondition.Trim('_') + "\n");

                Calibration.lProccessChannels = new List<String>() { "MATH1" };
                Calibration.BertInitGPIBFile = BertInitSequence;
                Calibration.ScopeInitGPIBFile = ScopeInitGPIBFile;
                Calibration.BertPatternFile = BertPatternFile;
                Calibration.bCreateLookUpTable = CreateLookUpTable;
                Calibration.ScopeSetupFile = ScopeSetupFile;
                Calibration.BERTID = BertID;
                Calibration.ScopeID = ScopeID;
                Calibration.lRawChannels = lRawChannel;
                Calibration.lProccessChannels = lProcessChannel;
                Calibration.DoMathDisplayFunc = DoMathDisplayFunc;
                Calibration.ActionAfterScopeSetupFile = new StandardCalibration.Action(ActionAfterScopeSetupFile);
                
                // An explicit CalSettingUnit wins; otherwise the unit comes from the
                // "<CalTag><condition>_Unit" property.
                if (CalSettingUnit != "")
                    Calibration.Unit = CalSettingUnit;
                else
                    Calibration.Unit = FWAppObj.GetProperty(CalTag + tempCondition + "_Unit");

                Calibration.ActionAfterResultMatch = new StandardCalibration.Action(ActionAfterResultMatch);
                Calibration.ActionAfterAutoScale = new StandardCalibration.Action(ActionAfterAutoScale);
                Calibration.ActionBeforeMeasurement = new StandardCalibration.Action(ActionBeforeMeasurement);
                
                Calibration.AutoScale = AutoScale;
                Calibration.FastAutoScale = FastAutoScale;
                Calibration.FastAutoScaleFactor = FastAutoScaleFactor;

                Calibration.MeasUnit = MeasUnit;

                // With no CalSettingName, the engine's setting name becomes CalTag and
                // CalSettingName takes CalParam, so the report entry below still names the
                // parameter. If CalSettingName is set, the engine's SettingName is left untouched.
                if (CalSettingName == "")
                {
                    Calibration.SettingName = CalTag;
                    CalSettingName = CalParam; //Changed that id calsettingname is not specified, use calparam
                }
                Calibration.SettingDescription = CalSettingDescription;
                Calibration.MeasuredDescription = MeasDescription;

                // Any failure in this block, such as a missing property or a value Double.Parse
                // rejects, is replaced by one AppFrameworkException naming the tag and condition.
                try
                {
                    if (!AssignedCalParamOnRunTime)
                    {
                        if (CalParamOverride)
                        {
                            Calibration.InitialSetting = Double.Parse(CalInitialSetting);
                            Calibration.TargetValue = Double.Parse(CalTarget);
                            Calibration.MinLimit = Double.Parse(CalMinLimit);
                            Calibration.MaxLimit = Double.Parse(CalMaxLimit);
                            Calibration.PIDGain = Double.Parse(CalPIDGain);
                        }
                        else
                        {
                            Calibration.InitialSetting = Double.Parse(FWAppObj.GetProperty(CalTag + tempCondition + "_CalSettingInt"));
                            Calibration.TargetValue = Double.Parse(FWAppObj.GetProperty(CalTag + tempCondition + "_Target"));
                            Calibration.MinLimit = Double.Parse(FWAppObj.GetProperty(CalTag + tempCondition + "_MinLimit"));
                            Calibration.MaxLimit = Double.Parse(FWAppObj.GetProperty(CalTag + tempCondition + "_MaxLimit"));
                            Calibration.PIDGain = Double.Parse(FWAppObj.GetProperty(CalTag + tempCondition + "_Gain"));
                            // The calibration method of the settings (DlgCalDefinition); AppDefined keeps the test's own.
                            String strCalMethod = FWAppObj.GetProperty(CalTag + tempCondition + "_CalMethod");
                            // An empty value or exactly "AppDefined" keeps the current
                            // SearchMethod. Any other value is upper-cased and "BINARY_TREE"
                            // becomes "BINARYTREE", so "binary_tree" ends as "BINARYTREE". The
                            // match on "AppDefined" is case-sensitive, so "appdefined" becomes
                            // "APPDEFINED".
                            if (!String.IsNullOrEmpty(strCalMethod) && strCalMethod != "AppDefined")
                                SearchMethod = strCalMethod.ToUpper().Replace("BINARY_TREE", "BINARYTREE");
                        }
                    }
                }
                catch (Exception)
                {
                    throw new AppFrameWork.AppFrameworkException("Error: Initial settings for calibration of " + CalTag + tempCondition + " is not defined.");
                }
                // The timeout is fixed at 30000 for every run and is not taken from any parameter.
                Calibration.iTimeout = 30000;
                Calibration.PlotChart = PlotData;
                Calibration.ScopeMeasProcedure = "";
                Calibration.BertParameterCommand = "";
                Calibration.SearchMethod = SearchMethod;
                Calibration.TestName = FWAppObj.GetCurrentTestName();
                // Substring(1) removes the underscore still left at the front, so "_A__B" is
                // passed as "A__B".
                if (tempOutCondition != "")
                    Calibration.TagCondition = tempOutCondition.Substring(1);
                Calibration.ComplexMeasurement = true;

                // The virtual hooks are bound here, so the overrides of a subclass are what the
                // engine calls.
                Calibration.QueryFunc = new StandardCalibration.MeasurementQuery(GetMeasurement);
                Calibration.SettingQueryFunc = new StandardCalibration.SettingQuery(GetBertParam);
                Calibration.SetSettingFunc = new StandardCalibration.SetSetting(SetBertParam);
                Calibration.CheckIfResultValidFunc = new StandardCalibration.CheckIfResultValid(CheckIfResultValidFunc);
                Calibration.CalTag = CalTag;
                Calibration.CalParam = CalParam;

                // Written before the run, so the report holds the parameter name even if the run
                // throws.
                ReportModuleObj.ResultReport.WriteText("Cal Parameter",CalSettingName + tempOutCondition);
                // CalResult is copied from the engine after every run that returns, whatever the
                // engine's return value.
                bool bResult = Calibration.RunTest();
                CalResult = Calibration.CalResult;

                // In CALTABLE mode nothing is written to the cal file. Otherwise the key is
                // CalParam plus the output suffix, such as "Param_A__B", and an existing entry
                // with that key is overwritten.
                if (SearchMethod != "CALTABLE")
                {
                    CalVariableStorage.WriteToStream(CalParam + tempOutCondition, CalResult.ToString());
                }
            }
            catch (AppFrameworkException appEx)
            {
                throw new AppFrameworkException("Error in CalMethod.\n" + appEx.Message);
            }
            return true;
        }
    }



    // *****************************
    // process parameter with multiple variable
    public class CalMultipleVarMethod : CalMethod
    {
        /// <summary>
        /// Condition values, one per calibrated variable. When the list is empty on entry, RunTest
        /// fills it from CalCondition, and each entry becomes the suffix of one stored result name.
        /// </summary>
        public List<String> lPermutationVar = new List<String>();
        /// <summary>
        /// These three per-variable hook lists go to the multi-variable engine in place of the
        /// single GetBertParam, SetBertParam and GetMeasurement hooks.
        /// </summary>
        public List<StandardCalibration.SettingQuery> lQueryParam = new List<StandardCalibration.SettingQuery> { };
        public List<StandardCalibration.SetSetting> lSetParam = new List<StandardCalibration.SetSetting> { };
        public List<StandardCalibration.MeasurementQuery> lMeasQuery = new List<StandardCalibration.MeasurementQuery> { };
        /// <summary>
        /// Rebuilt from CalParam and lPermutationVar after the run when CalParam is set; its count
        /// limits how many results are stored.
        /// </summary>
        public List<String> lCalParam = new List<string>();
        public List<String> lMeasUnit = new List<String>();
        /// <summary>
        /// Declares its own engine field of a different type, which hides the base class
        /// Calibration field. The base RunTest still uses the base field, and this RunTest uses
        /// this one.
        /// </summary>
        public StandardCalMultipleVarTest Calibration = new StandardCalMultipleVarTest();

        /// <summary>
        /// These per-variable limits, gains, search methods and start and end points are passed to
        /// the engine as lists.
        /// </summary>
        public List<double> m_lInitialSettings = new List<double> { };
        public List<double> m_lTarget = new List<double> { };
        public List<double> m_lMinLimit = new List<double> { };
        public List<double> m_lMaxLimit = new List<double> { };
        public List<double> m_lGain = new List<double> { };
        public List<String> lSearchMethod = new List<String> { };
        public List<double> lStartPoint = new List<double> { };
        public List<double> lEndPoint = new List<double> { };

        /// <summary>
        /// Multi-variable form of the base run. It builds lPermutationVar when needed, runs the
        /// engine, stores one result per permutation and saves the BERT state as a preset named
        /// CalTag plus the output suffix.
        /// </summary>
        public override bool RunTest()
        {
            try
            {
                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

                Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                FWAppObj.UpdateRunStats("Starting Calibration Procedure for: " + FWAppObj.GetCurrentTestName() + "\n");

                Initialization();

                //Reload calibration using optimum condition.
                String tempCondition = "";
                FWDebug.Print(CalCondition);

                // Permutations supplied by the caller take priority; CalCondition is read only
                // when the list is empty.
                if (lPermutationVar.Count == 0)
                {
                    if (CalCondition != "")
                    {
                        String[] CalCond = CalCondition.Split(new String[1] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (String s in CalCond)
                        {
                            tempCondition = tempCondition + "__" + FWAppObj.GetProperty(s);
                        }
                    }
                    FWDebug.Print(tempCondition);

                    if (tempCondition != "")
                        tempCondition = tempCondition.Substring(1, tempCondition.Length - 1);
                    if (tempCondition != "")
                    {
                        lPermutationVar = new List<String>();
                        // With tempCondition "_10G__2" the split yields "_10G" and "2"; trimming
                        // underscores gives "10G" and "2", which become the permutation values.
                        String[] tempOutCond = tempCondition.Split(new String[1] { "__" }, StringSplitOptions.RemoveEmptyEntries); ;
                        for (int i = 0; i < tempOutCond.Length; i++)
                        {
                            tempOutCond[i] = tempOutCond[i].Trim('_');
                            tempOutCond[i] = tempOutCond[i].TrimStart('_');
                        }
                        lPermutationVar.AddRange(tempOutCond);
                    }
                }



                // This suffix is not shown in the run statistics here. It is used for TagCondition
                // and for the preset name.
                string tempOutCondition = "";
                if (OutCalCondition != "")
                {
                    string[] outCalCond = OutCalCondition.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string cond in outCalCond)
                    {
                        tempOutCondition = tempOutCondition + "__" + FWAppObj.GetProperty(cond);
                    }
                }

                if (tempOutCondition != "")
                    tempOutCondition = tempOutCondition.Substring(1, tempOutCondition.Length - 1);
                

                // Unit, fast autoscale, descriptions and the single initial, target and limit
                // values are not set on this engine; the per-variable lists assigned below are set
                // instead.
                Calibration.lProccessChannels = lProcessChannel;
                Calibration.BertInitGPIBFile = BertInitSequence;
                Calibration.ScopeInitGPIBFile = ScopeInitGPIBFile;
                Calibration.BertPatternFile = BertPatternFile;
                Calibration.bCreateLookUpTable = CreateLookUpTable;
                Calibration.ScopeSetupFile = ScopeSetupFile;
                Calibration.BERTID = BertID;
                Calibration.ScopeID = ScopeID;
                Calibration.lRawChannels = lRawChannel;
                Calibration.lProccessChannels = lProcessChannel;
                Calibration.DoMathDisplayFunc = DoMathDisplayFunc;
                Calibration.ActionAfterScopeSetupFile = new StandardCalibration.Action(ActionAfterScopeSetupFile);
                Calibration.ActionAfterResultMatch = new StandardCalibration.Action(ActionAfterResultMatch);
                Calibration.ActionAfterAutoScale = new StandardCalibration.Action(ActionAfterAutoScale);
                Calibration.ActionBeforeMeasurement = new StandardCalibration.Action(ActionBeforeMeasurement);
                Calibration.AutoScale = AutoScale;
                Calibration.iTimeout = 30000;
                Calibration.PlotChart = PlotData;
                Calibration.ScopeMeasProcedure = "";
                Calibration.BertParameterCommand = "";
                Calibration.SearchMethod = SearchMethod;
                Calibration.TestName = FWAppObj.GetCurrentTestName();
                if (tempOutCondition != "")
                    Calibration.TagCondition = tempOutCondition.Substring(1);
                Calibration.ComplexMeasurement = true;

                Calibration.TestTag = CalTag;
                Calibration.CalTag = CalTag;
                Calibration.lUnit = lMeasUnit;
                Calibration.lQueryParam = lQueryParam;
                Calibration.lSetParam = lSetParam;
                Calibration.lPermutationVar = lPermutationVar;
                Calibration.lMeasQuery = lMeasQuery;
                Calibration.CheckIfResultValidFunc = new StandardCalibration.CheckIfResultValid(CheckIfResultValidFunc);
                Calibration.CalParam = CalParam;
                Calibration.CalParamOverride = CalParamOverride;
                Calibration.m_lInitialSettings = m_lInitialSettings;
                Calibration.m_lTarget = m_lTarget;
                Calibration.m_lMinLimit = m_lMinLimit;
                Calibration.m_lMaxLimit = m_lMaxLimit;
                Calibration.m_lGain = m_lGain;
                Calibration.lStartPoint = lStartPoint;
                Calibration.lEndPoint = lEndPoint;
                Calibration.lSearchMethod = lSearchMethod;
                // Results come back in Calibration.lCalResult and are paired below by index with
                // lPermutationVar.
                bool bResult = Calibration.RunTest();

                // Example: CalParam "Skew" with permutations "10G" and "2" gives "Skew_10G" and
                // "Skew_2". If CalParam is empty, an lCalParam set by the caller is kept and only
                // bounds the loop below.
                if (CalParam != "")
                {
                    lCalParam = new List<String>();
                    for (int i = 0; i < lPermutationVar.Count; i++)
                    {
                        lCalParam.Add(CalParam + "_" + lPermutationVar[i]);
                    }
                }

                // Stops at the shorter of lCalParam and the result list, so permutations without a
                // result are not written. The key is built from CalParam and lPermutationVar
                // directly.
                for (int i = 0; i < lCalParam.Count && i < Calibration.lCalResult.Count; i++)
                {
                    CalVariableStorage.WriteToStream(CalParam + "_" + lPermutationVar[i], Calibration.lCalResult[i].ToString());
                }

                // Saved after the results are written, so a failure while writing leaves no
                // preset.
                BertScope.SavePreset(CalTag + tempOutCondition);
            }
            catch (AppFrameworkException appEx)
            {
                throw new AppFrameworkException("Error in CalMethod.\n" + appEx.Message);
            }
            return true;
        }
    }


    /////////////////////////////////////////////
    //Calibration Method
    /////////////////////////////////////////////
    public class CalVariableStorage
    {
        /// <summary>
        /// Reads one stored value from "&lt;AppData&gt;\Calibration\&lt;BERT
        /// type&gt;\Calibration.cal", whose entries have the form name=value; the first entry whose
        /// trimmed name equals Param wins.
        /// </summary>
        public static double GetParam(String Param)
        {
            try
            {
                String path = FWAppObj.GetAppAppDataPath() + @"\Calibration\" + IxraTra.GetBERTType();
                String calFile = path + @"\Calibration.cal";

                // A missing file and every later failure, such as a value Double.Parse rejects,
                // give the same "please make sure all parameters are calibrated" error.
                if (!File.Exists(calFile))
                {
                    throw new AppFrameWork.AppFrameworkException("Error in getting " + Param + ". Please make sure all parameters are calibrated");
                }

                StreamReader sr = new StreamReader(calFile);
                String content = sr.ReadToEnd();
                sr.Close();

                String[] rows = content.Split(new char[1] { '\n' });
                bool found = false;
                String str = "";

                foreach (String sRow in rows)
                {
                    // Only the text before the first '=' is compared, after trimming, so "Skew =
                    // 1.5" matches Param "Skew" and parses " 1.5".
                    String row = sRow.Replace("\r", "");
                    if (row == "")
                        continue;
                    String[] rowSplit = row.Split(new char[1] { '=' });
                    if (rowSplit[0].Trim() == Param)
                    {
                        return Double.Parse(rowSplit[1]);
                    }
                    else
                    {
                        str = str + row + "\n";
                    }
                }
            }
            catch (Exception)
            {
                throw new AppFrameWork.AppFrameworkException("Error in getting " + Param + ". Please make sure all parameters are calibrated");
            }

            // Reached only when no entry matches; 9e36 lies above the 9E35 limit of
            // CheckIfResultValidFunc.
            return 9e36;
        }

        /// <summary>
        /// Creates or updates one name=value entry in the cal file GetParam reads. The whole file
        /// is rewritten, so blank lines disappear and every kept line ends with CR LF.
        /// </summary>
        public static void WriteToStream(String Param, String value)
        {
            String path = FWAppObj.GetAppAppDataPath() + @"\Calibration\" + IxraTra.GetBERTType();
            String calFile = path + @"\Calibration.cal";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // A new file gets only this entry.
            if (!File.Exists(calFile))
            {
                StreamWriter sw = new StreamWriter(calFile);
                sw.WriteLine(Param + "=" + value);
                sw.Close();
            }
            else
            {
                StreamReader sr = new StreamReader(calFile);
                String content = sr.ReadToEnd();
                sr.Close();

                String[] rows = content.Split(new char[1] { '\n' });
                bool found = false;
                String str = "";
                foreach (String sRow in rows)
                {
                    // Line endings are stripped so that files with LF or CR LF endings compare the
                    // same.
                    String row = sRow.TrimEnd('\n', '\r');
                    if (row == "")
                        continue;
                    if (row == "\n")
                        continue;
                    if (row == "\r")
                        continue;
                    String[] rowSplit = sRow.TrimEnd('\n', '\r').Split(new char[1] { '=' });

                    // Every entry whose trimmed name equals Param is replaced, so duplicate
                    // entries all get the new value; the name keeps its original spacing.
                    if (rowSplit[0].Trim() == Param)
                    {
                        found = true;
                        row = rowSplit[0] + "=" + value;
                    }

                    str = str + row + "\r\n";
                }

                // Opening the writer truncates the file, which is why the content was fully read
                // and the reader closed first.
                StreamWriter swr = new StreamWriter(calFile);
                swr.Write(str);
                // A name not found in the file is appended at the end.
                if (!found)
                {
                    swr.WriteLine(Param + "=" + value);
                }
                swr.Close();
            }
        }

        /// <summary>
        /// Removes every entry whose trimmed name equals Param. The file is rewritten only when at
        /// least one entry matched; otherwise it is left as it is.
        /// </summary>
        public static void DeleteParam(String Param)
        {
            String path = FWAppObj.GetAppAppDataPath() + @"\Calibration\" + IxraTra.GetBERTType();
            String calFile = path + @"\Calibration.cal";

            // Only the folder is checked here; the file itself is opened next.
            if (!Directory.Exists(path))
            {
                return;
            }

            //Delete one row
            StreamReader sr = new StreamReader(calFile);
            String content = sr.ReadToEnd();
            sr.Close();

            String[] rows = content.Split(new char[1] { '\n' });
            bool bExist = false;
            String str = "";
            foreach (String sRow in rows)
            {
                String row = sRow.TrimEnd('\n', '\r');
                if (row == "")
                    continue;
                if (row == "\n")
                    continue;
                if (row == "\r")
                    continue;
                String[] rowSplit = sRow.TrimEnd('\n', '\r').Split(new char[1] { '=' });

                if (rowSplit[0].Trim() == Param)
                {
                    bExist = true;
                    continue;
                }
                else
                {
                    str = str + row + "\r\n";
                }
            }

            if (bExist == true)
            {
                StreamWriter swr = new StreamWriter(calFile);
                swr.Write(str);
                swr.Close();
            }
        }



        /// <summary>
        /// Two-argument form with both log options off.
        /// </summary>
        public static double GetSetting(double ExpectedValue, String ParamName)
        {
            return GetSetting(ExpectedValue, ParamName, false, false);
        }

        /// <summary>
        /// Predicts the setting that gives ExpectedValue from the (Setting, Result) pairs of
        /// GetLookUpTable. One pair gives a proportional estimate; more pairs give a least-squares
        /// line of setting against result.
        /// </summary>
        public static double GetSetting(double ExpectedValue, String ParamName, bool IsXLogPlot = false, bool IsYLogPlot = false)
        {
            try
            {
                FWDebug.Print(ParamName + "\n");
                Dictionary<String, List<double>> ResultAndSetting = CalVariableStorage.GetLookUpTable(ParamName); 
                FWDebug.Print("Done Compute Cal Table\n");

                List<double> SettingList = ResultAndSetting["Setting"];
                List<double> ResultList = ResultAndSetting["Result"];

                // A single point scales in proportion through zero: result 0.5 at setting 10 with
                // ExpectedValue 0.25 gives 5. The log options are not applied in this case.
                if (ResultList.Count == 1)
                {
                    return (ExpectedValue / ResultList[0]) * SettingList[0];
                }

                // With a log X axis the line is fitted to log10 of the settings and the estimate
                // is turned back with 10^x below. With a log Y axis, the results and ExpectedValue
                // are both taken as log10.
                if (IsXLogPlot)
                    SettingList = SettingList.Select(x => Math.Log10(x)).ToList();
                if (IsYLogPlot)
                {
                    ResultList = ResultList.Select(x => Math.Log10(x)).ToList();
                    ExpectedValue = Math.Log10(ExpectedValue);
                }
                    

                double sumOfR = 0, sumOfS = 0, yx = 0, x2 = 0, xy = 0,count = ResultList.Count;
                double A = 0, B = 0, a = 0, b = 0, y = 0;

                // An empty table throws here, but the catch below replaces this message with the
                // general line-curve error.
                if (ResultList.Count < 1)
                {
                    throw new AppFrameworkException("Error in estimating value from Linear Curve");
                }

                // Slope = (n·Σrs − Σr·Σs)/(n·Σr² − (Σr)²) and intercept = (Σs − slope·Σr)/n, with
                // n the full count; values from earlier passes are overwritten, so only the last
                // pass counts. Example: pairs (setting 1, result 2) and (3, 6) give slope 0.5 and
                // intercept 0, so ExpectedValue 4 returns 2. If all results are equal, the
                // denominator is zero and the double division gives NaN or infinity instead of an
                // exception.
                for (int i = 0; i < count; i++)
                {
                    sumOfR += ResultList[i];
                    sumOfS += SettingList[i];
                    yx += ResultList[i] * SettingList[i];
                    x2 += ResultList[i] * ResultList[i];
                    A = sumOfR * sumOfS;
                    B = (count)*yx - A;
                    a = sumOfR * sumOfR;
                    b = (count) * x2 - a;

                    xy = B / b;
                    y = (sumOfS - (xy) * sumOfR) / (count);

                    xy = xy * ExpectedValue + y;
                }

                if (IsXLogPlot)
                    xy = Math.Pow(10, xy);

                return xy;
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in getting " + ParamName + " from Line curve plot.");
            }
        }

        /// <summary>
        /// Inverse of GetSetting: predicts the result for a given Setting by fitting result against
        /// setting, with no log options.
        /// </summary>
        public static double GetExpectedValue(double Setting, String ParamName)
        {
            try
            {
                FWDebug.Print(ParamName + "\n");
                Dictionary<String, List<double>> ResultAndSetting = CalVariableStorage.GetLookUpTable(ParamName);
                FWDebug.Print("Done Compute Cal Table\n");

                List<double> ResultList = ResultAndSetting["Result"];
                List<double> SettingList = ResultAndSetting["Setting"];

                double sumOfR = 0, sumOfS = 0, yx = 0, x2 = 0, xy = 0, count = SettingList.Count;
                double A = 0, B = 0, a = 0, b = 0, y = 0;

                if (SettingList.Count < 1)
                {
                    throw new AppFrameworkException("Error in estimating value from Linear Curve");
                }

                // One point scales through zero: setting 10 giving 0.5 means a Setting of 20
                // returns 1.
                if (SettingList.Count == 1)
                {
                    return (Setting / SettingList[0]) * ResultList[0];
                }

                // Same least-squares sums as GetSetting with the roles swapped; pairs (1, 2) and
                // (3, 6) give slope 2 and intercept 0, so Setting 2 returns 4.
                for (int i = 0; i < count; i++)
                {
                    sumOfS += SettingList[i];
                    sumOfR += ResultList[i];
                    yx += SettingList[i] * ResultList[i];
                    x2 += SettingList[i] * SettingList[i];
                    A = sumOfS * sumOfR;
                    B = (count) * yx - A;
                    a = sumOfS * sumOfS;
                    b = (count) * x2 - a;

                    xy = B / b;
                    y = (sumOfR - (xy) * sumOfS) / (count);

                    xy = xy * Setting + y;
                }
                return xy;
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in getting Expected value" + ParamName + " from Line curve plot.");
            }
        }

        /// <summary>
        /// Finds the unit in the same .plot file GetLookUpTable reads: the first entry whose text
        /// before '=' is "UNIT" in any case. It returns the trimmed value, or an empty string when
        /// no such entry exists.
        /// </summary>
        public static String GetParamUnit(String ParamName)
        {
            try
            {
                String path = FWAppObj.GetAppAppDataPath() + @"\Report\Result\Plot";
                String plotFile = path + @"\" + ParamName + ".plot";

                if (!System.IO.File.Exists(plotFile))
                {
                    throw new AppFrameworkException(ParamName + " plot file does not exist!");
                }

                StreamReader sr = new StreamReader(plotFile);                

                while (sr.Peek() != -1)
                {
                    String buffer = sr.ReadLine();
                    String[] splitPair = buffer.Split(new Char[] { '=' });

                    // Lines without '=' are skipped.
                    if (splitPair.Length < 2)
                    {
                        continue;
                    }

                    if (splitPair[0].Trim().ToString().ToUpper() == "UNIT")
                    {
                        sr.Close();
                        sr.Dispose();
                        FWDebug.Print("Unit = " + splitPair[1].Trim() + "\n");
                        return splitPair[1].Trim();
                    }
                }

                sr.Close();
                sr.Dispose();
            }
            catch (Exception)
            {
                // Every failure, including a missing file, is reported with the same line-curve
                // message.
                throw new AppFrameworkException("Error in getting " + ParamName + " from Line curve plot.");
            }
            return "";
        }

        /// <summary>
        /// Reads "&lt;AppData&gt;\Report\Result\Plot\&lt;ParamName&gt;.plot" into two parallel
        /// lists, stored in file order under the keys "Setting" and "Result".
        /// </summary>
        public static Dictionary<String, List<double>> GetLookUpTable(String ParamName)
        {
            String path = FWAppObj.GetAppAppDataPath() + @"\Report\Result\Plot";
            String plotFile = path + @"\" + ParamName + ".plot";
            if (!System.IO.File.Exists(plotFile))
            {
                throw new AppFrameworkException("Unable to predict cal setting."+ParamName+" plot file does not exist!");
            }

            List<double> SettingList = new List<double>();
            List<double> ResultList = new List<double>();

            StreamReader sr = new StreamReader(plotFile);

            try
            {
                while (sr.Peek() != -1)
                {
                    String buffer = sr.ReadLine();
                    String[] splitPair = buffer.Split(new Char[] { ',' });

                    // Lines with no comma are skipped.
                    if (splitPair.Length < 2)
                    {
                        continue;
                    }

                    // The first field is always taken as the setting and the second as the result;
                    // the text before each ':' is not checked.
                    String pair1 = splitPair[0];
                    String pair2 = splitPair[1];

                    String[] splitSetting = pair1.Split(new Char[] { ':' });
                    String settingKey = splitSetting[0];
                    String settingValueStr = splitSetting[1];

                    String[] splitResult = pair2.Split(new Char[] { ':' });
                    String resultKey = splitResult[0];
                    String resultValueStr = splitResult[1];

                    // Only the text up to the first space after ':' is parsed, so "Setting:10
                    // mV,Result:0.5 UI" gives 10 and 0.5. A space right after the colon leaves an
                    // empty string, and that line fails.
                    settingValueStr = settingValueStr.Split(new Char[] { ' ' })[0];
                    resultValueStr = resultValueStr.Split(new Char[] { ' ' })[0];

                    SettingList.Add(Double.Parse(settingValueStr));
                    ResultList.Add(Double.Parse(resultValueStr));
                }
            }
            catch (Exception)
            {
                // One malformed data line, such as a field with no ':', rejects the whole file.
                throw new AppFrameworkException("Unable to predict cal setting." + ParamName + " plot file contains errors!");
            }
            finally
            {
                // Runs on every path, so the reader is closed even when parsing throws.
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }

            Dictionary<String, List<double>> ResultAndSetting = new Dictionary<string, List<double>>();
            ResultAndSetting.Add("Setting", SettingList);
            ResultAndSetting.Add("Result", ResultList);

            return ResultAndSetting;
        }
    }


    /// <summary>
    /// Fixed equipment name strings kept as static fields.
    /// </summary>
    public class BRIVATRAConstantString
    {
        public static string AgilentScope = "AgilentScope";
        public static string AnritsuBERT = "AnritsuBert";
        public static string BeltaraBertScope = "BeltaraBertScope";
        public static string BeltaraScope = "BeltaraDPOJETScope";
        public static string AgilentJBert = "AgilentJBert";
    }

    //*******************************
    // Standard Compliance Test
    //*******************************
    public class StandardComplianceTest : CalMethod
    {
        #region PARAM
        public bool bShortDuration = false;
        /// <summary>
        /// Highest error count that still passes; with 0, only an entered count of 0 passes.
        /// </summary>
        public int MaxComplianceError = 0;
        /// <summary>
        /// Only "Manual" is handled by GetErrorCount. Any other value makes it return -1, which
        /// RunComplianceStep reports as a failure.
        /// </summary>
        public String ErrorCountMethod = "Manual"; //Manual or File or Script
        /// <summary>
        /// Chooses in RunTest between the compliance run and the inherited calibration run.
        /// </summary>
        public bool IsComplianceStep = false;
        #endregion


        /// <summary>
        /// Hook called after Initialization and before any error count is taken; the default does
        /// nothing.
        /// </summary>
        public virtual void ApplyParameter()
        {

        }

        /// <summary>
        /// Asks the operator up to three times. A non-numeric answer offers a retry or stops the
        /// test; after three non-numeric answers with retry chosen each time, it returns -1.
        /// </summary>
        public long GetErrorCount()
        {
            if (ErrorCountMethod == "Manual")
            {
                string value = "";
                for (int i = 0; i < 3; i++)
                {
                    value = FWAppObj.Ask("Please key in the number of DUT errors have been observed? or key in a negative value to indicate unexpected DUT behavior", "DUT Error Counts");
                    try
                    {
                        // Negative entries are returned as given, and RunComplianceStep treats any
                        // negative count as a failure.
                        return Int64.Parse(value);
                    }
                    catch (Exception)
                    {
                        if (FWAppObj.ShowMessage("Input must be numeric value.\nOK to try again, Cancel to quit.", "Error", "OKCancel") == "OK")
                        {
                            continue;
                        }
                        else
                        {
                            // Cancelling raises the framework's user-stop exception instead of
                            // returning a count.
                            throw new AppFrameWork.AppFrameworkUserStopException("User has cancelled the test.");
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Called after pass or fail is written and before the standard report items; the default
        /// adds nothing.
        /// </summary>
        public virtual void ReportAdditionalItems()
        {

        }

        /// <summary>
        /// Compliance steps skip the calibration engine entirely; otherwise the inherited CalMethod
        /// run is used.
        /// </summary>
        public override bool RunTest()
        {
            if (IsComplianceStep)
            {
                return RunComplianceStep();
            }
            else
            {
                return base.RunTest();
            }
        }
        

        /// <summary>
        /// Sets up the BERT and then either only saves its preset, or gets an error count and
        /// writes pass or fail with the limit, the count and the lane to the report. It returns
        /// true on every normal path, so the verdict exists only in the report.
        /// </summary>
        public virtual bool RunComplianceStep()
        {
            /////////////////////////////
            FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");
            FWAppObj.UpdateRunStats("Current Condition: " + FWAppObj.GetCurrentTestCondition() + "\n");

            // Fixed IDs replace whatever BertID and ScopeID were configured, so Initialization
            // runs on the equipment named "BERT".
            BertID = "BERT"; // Controlled by Sink;
            ScopeID = "Scope";
            BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

            //Bert Setup
            FWAppObj.SetCheckCancelPoint();
            // Cancel points around each setup step let a stop request take effect between them.
            Initialization();
            FWAppObj.SetCheckCancelPoint();
            ApplyParameter();
            FWAppObj.SetCheckCancelPoint();

            // Needs an exact match on "True". In that mode the BERT state is saved as
            // "Final_Setting_<DataRate>_<TestPoint>_<SjFrequency>", and no error count or result
            // is reported.
            if(FWAppObj.GetProperty("SaveBERTSetupOnly") == "True")
            {
                IBertScope bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                bert.SavePreset("Final_Setting_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("TestPoint") + "_" + FWAppObj.GetProperty("SjFrequency"));
                return true;
            }

            long errorCount = -1;
            FWAppObj.UpdateRunStats("Done configuring BERT!\n");
            FWAppObj.SetCheckCancelPoint();

            // errorCount stays -1 unless GetErrorCount returns an entered count.
            errorCount = GetErrorCount();
            FWAppObj.UpdateRunStats("Error Count return: " + errorCount.ToString() + "\n");

            //Ask operator for error....
            if (errorCount > this.MaxComplianceError || errorCount < 0)
            {
                // Fails when the count is above MaxComplianceError or negative: with a limit of 2,
                // counts 0 to 2 pass while 3 or -1 fail.
                ReportModuleObj.ResultReport.WriteResult("False");
                FWAppObj.UpdateRunStats("Test Failed!\n");
            }
            else
            {
                ReportModuleObj.ResultReport.WriteResult("True");
                FWAppObj.UpdateRunStats("Test Passed!\n");
            }

            ReportAdditionalItems();

            // Written after ReportAdditionalItems, so these items follow any that a subclass adds.
            ReportModuleObj.ResultReport.WriteText("Max Error Allowed", MaxComplianceError.ToString());
            ReportModuleObj.ResultReport.WriteText("Error Counts", errorCount.ToString());
            ReportModuleObj.ResultReport.WriteText("Lane", FWAppObj.GetProperty("Lane"));

            return true;
        }
        
    }
    /// END: Standard Compliance Test
    /// /////////////////////////////////

    ///////////////////////////////
    /// Standard Error Count Test
    public class StandardErrorCount : TestWrapper
    {
    }
    /// END: Standard Error Count Test
    ////////////////////////////////

}
