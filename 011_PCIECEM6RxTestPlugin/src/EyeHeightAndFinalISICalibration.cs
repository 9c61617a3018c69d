/*
 * Calibrates receiver stress conditions for PCIe CEM receiver testing on a BERT and oscilloscope
 * pair. EyeHeightCalibration sets up stress from earlier calibration reports: its Initialization
 * loads the calibrated Sj and Rj, the chosen load board and the de-emphasis preset. Its RunTest
 * then configures the base class to search the swing level until the SigTest eye height sits
 * inside the target window. FinalISICalibration steps through the variable ISI loss values, asking
 * the operator to swap traces and measuring eye height and width at each. It stops at the first
 * loss whose eye fails the minimums and reports the last passing loss and its EQ. Both classes
 * read and write the shared result report and framework variables, so earlier calibrations must
 * have run first.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;
using IxraTra.TestImplementation;



namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Eye height calibration: the base class drives the search through the SetBertParam,
    /// GetMeasurement and action hooks overridden below, and RunTest sets the search parameters
    /// first.
    /// </summary>
    public class EyeHeightCalibration : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Picks the SigTest template by DataRate: the Gen1_5G and Gen2_10G templates differ, and
        /// any other rate returns an empty string.
        /// </summary>
        public string GetTemplateFile()
        {
            if (FWAppObj.GetProperty("DataRate") == "Gen1_5G")
            {
                return GetSigTemplate("EyeCalibration_Gen1_5G");
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen2_10G")
            {
                return GetSigTemplate("EyeCalibration_Gen2_10G");
            }

            return "";
        }
        /// <summary>
        /// Each search step writes the new swing and then turns data output back on, so every
        /// measurement sees live data at the new amplitude.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            SetAmplitude(dSetting);
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).TurnOnData(true);
        }
        public override double GetBertParam()
        {
            return GetAmplitude();
        }
        public override void ActionBeforeMeasurement()
        {
            base.ActionBeforeMeasurement();
        }
        /// <summary>
        /// For Gen1_5G the measurement becomes the composite eye height matched to the stored Rj
        /// calibration value; other rates measure the extrapolated eye height without level
        /// matching.
        /// </summary>
        public override double GetMeasurement()
        {
            try
            {
                bool bMatchLevel = false;
                double dMatchedValue = 0;
                string sMeasurementType = "Extrapolated Eye Height";
                try
                {
                    if (FWAppObj.GetProperty("DataRate") == "Gen1_5G")
                    {
                        sMeasurementType = "Composit Eye Height";
                        bMatchLevel = true;
                        // Builds the report name from the rate prefix, e.g. "Gen1_5G" becomes
                        // "Gen1RjCalibration".
                        string SavedReport = FWAppObj.GetProperty("DataRate").Replace("_5G", "").Replace("_10G", "") + "RjCalibration";
                        double dCalRj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(SavedReport, "Settings", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=Any"));
                        dMatchedValue = double.Parse(ReportModuleObj.ResultReport.GetResultValue(SavedReport, "Measured Value", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=Any"));
                    }
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error in Getting Rj Measurement");
                }
                // Any exception here, including the Rj lookup error thrown just above, is caught
                // by the outer handler, and the method returns 9e36.
                return base.GetSigTestMeasurement(sMeasurementType, GetTemplateFile(), bMatchLevel, dMatchedValue, 2e6);
            }
            catch (Exception)
            {
            }
            return 9e36;
        }
        /// <summary>
        /// After the search matches its target, records the last SigTest screenshot; only for
        /// Gen2_10G does it also write the minimum eye width from that same measurement.
        /// </summary>
        public override void ActionAfterResultMatch()
        {
            base.ActionAfterResultMatch();
            if (!string.IsNullOrEmpty(GetLastSigTestImage()))
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen2_10G")
                {
                    
                    if (oLastSigTestMeas != null)
                    {
                        double dEyeWidth = double.Parse(oLastSigTestMeas.GetResult("Min Eye Width"));
                        ReportModuleObj.ResultReport.WriteMeasValue("Eye Width", dEyeWidth, "ps", 1e-3);
                    }
                }
                ReportModuleObj.ResultReport.WriteImage("Eye Height Screen shots", GetLastSigTestImage());
            }
        }
        /// <summary>
        /// Restores the launch amplitude and the calibrated jitter before calibration. The
        /// amplitude comes from the LaunchAmplitudeCal report and may be replaced by a report
        /// override. Sj and Rj come from the Gen2 reports (Sj at SJ9) for 10G rates, otherwise from
        /// the Gen1 reports (Sj at SJ8). A missing or unparsable entry stops the run with a message
        /// naming the calibration to run.
        /// </summary>
        public void InitializeStressParam()
        {
            var Bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID);
            InitializeBERT();
            double dEyeHeightCalSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
            dEyeHeightCalSetting = GetReportOverrideValue("LaunchAmplitudeCal", dEyeHeightCalSetting);
            SetAmplitude(dEyeHeightCalSetting);
            // Cancel point between the amplitude set-up and the jitter set-up, so a user cancel
            // can stop the test here.
            FWAppObj.SetCheckCancelPoint();
            FWAppObj.UpdateRunStats("Setting Sj and Rj\n");
            double dSj = 9e36;
            double dRj = 9e36;
            if (FWAppObj.GetProperty("DataRate").Contains("10G"))
            {
                try
                {
                    dSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen2SjCalibration", "Settings", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=SJ9"));
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error in getting calibrated Sj, Please run Sj calibration with SJ9 before running the test.");
                }
                try
                {
                    dRj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen2RjCalibration", "Settings", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=Any"));
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error in getting calibrated Rj, Please run Rj calibration before running the test.");
                }
            }
            else
            {
                try
                {
                    dSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen1SjCalibration", "Settings", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=SJ8"));
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error in getting calibrated Sj, Please run Sj calibration with SJ8 before running the test.");
                }
                try
                {
                    dRj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Gen1RjCalibration", "Settings", $"DataRate={FWAppObj.GetProperty("DataRate")},SjFrequency=Any"));
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error in getting calibrated Rj, Please run Rj calibration before running the test.");
                }
            }

            // The Sj frequency, both jitter amplitudes and the fixed SSC settings are applied
            // together, after both report values have parsed, so a failed lookup leaves the BERT
            // jitter unchanged.
            Bert.SetSjFrequency(100000000);
            Bert.SetSjInUI(dSj);
            Bert.SetRjInUI(dRj);
            Bert.EnableSSC(true);
            Bert.SetSSCFrequency(33000);
            Bert.SetSSCDeviation(-5000);
            Bert.SetSSCShape("TRI");

            Bert.TurnOnData(true);
        }
        /// <summary>
        /// Order matters: base initialization, then the stress set-up, then a zero preset as the
        /// default before any rate-specific preset replaces it.
        /// </summary>
        public override bool Initialization()
        {
            base.Initialization();
            InitializeStressParam();
            var Bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID);
            SetPreset(0, 0);
            try
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen2_10G")
                {
                    string VarISIFinalTrace;
                    try
                    {
                        // Short-channel test tags skip the load board check; all other Gen2 tests
                        // compare the best board from the optimization search with the board
                        // recorded in the CurrentLoadBoard variable.
                        if (!FWAppObj.GetCurrentTestTag().ToUpper().Contains("SHORTCHANNEL"))
                        {
                            string CurrentTrace = FWAppObj.GetVar("CurrentLoadBoard");
                            VarISIFinalTrace = ReportModuleObj.ResultReport.GetResultValue("OptimizedEyeHeightSearch", "Best Compliance Load Board", "DataRate=Gen2_10G,SjFrequency=Any");
                            if (VarISIFinalTrace != CurrentTrace)
                            {
                                // Only when the boards differ is the operator asked to swap; OK
                                // continues and anything else stops the test.
                                if (FWAppObj.ShowMessage("Please change compliance load board to " + VarISIFinalTrace + "\" ", "Compliance Load Board", "OKCancel") == "OK")
                                {
                                }
                                else
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test.");
                                }
                            }
                            FWAppObj.UpdateRunStats("Compliance Load Board: " + VarISIFinalTrace + "\n");
                            // Records the confirmed board so the next test that runs this check
                            // sees it as current and does not prompt again.
                            FWAppObj.SetVar("CurrentLoadBoard", VarISIFinalTrace);
                        }
                    }
                    catch (AppFrameworkUserStopException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        // If the best board cannot be read, the operator can continue with the
                        // current board (Yes) or abort (No).
                        if (FWAppObj.ShowMessage("Unable to determine Best Compliance Load Board.\nPlease run Eye Optimization Search before this. Click Yes to continue or No to cancel test.", "Warning", "YesNo") == "No")
                        {
                            throw new AppFrameworkException("Unable to determine Best Compliance Load Board");
                        }
                    }

                    // The variable is reused here to hold the EyeWidthCalibration "Target matched"
                    // result, which decides the extra jitter.
                    VarISIFinalTrace = ReportModuleObj.ResultReport.GetResultValue("EyeWidthCalibration", "Target matched", $"DataRate=Gen2_10G,SjFrequency=Any");
                    // Sj2 is cleared first so that only the "Too Low" case leaves a second Sj tone
                    // enabled.
                    Bert.SetSj2InUI(0);
                    if (VarISIFinalTrace == "Yes")
                    {

                    }
                    else if (VarISIFinalTrace == "Too Low")
                    {
                        // "Too Low" adds a second Sj tone at 87e6 with the stored amplitude; any
                        // result other than "Yes" or "Too Low" replaces the main Sj with the SJ9
                        // setting instead.
                        double dSj2 = double.Parse(ReportModuleObj.ResultReport.GetResultValue("EyeWidthCalibration", "Settings", $"DataRate=Gen2_10G,SjFrequency=Any"));
                        Bert.SetSj2Frequency(87e6);
                        Bert.SetSj2InUI(dSj2);
                    }
                    else
                    {
                        double dSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("EyeWidthCalibration", "Settings", $"DataRate=Gen2_10G,SjFrequency=SJ9"));
                        Bert.SetSjInUI(dSj);
                    }
                    // The best de-emphasis from eye width calibration is applied with a second
                    // preset value of 2.2; non-Gen2 rates use the stored de-emphasis calibration
                    // with 0.
                    double dDM = double.Parse(ReportModuleObj.ResultReport.GetResultValue("EyeWidthCalibration", "Best De-emphasis setting", $"DataRate=Gen2_10G,SjFrequency=Any"));
                    SetPreset(dDM, 2.2);
                }
                else
                {
                    double  dDM = CalVariableStorage.GetSetting(-3, FWAppObj.GetProperty("DataRate") + "_DeEmphasisCalibration");
                    SetPreset(dDM, 0);
                }
            }
            catch (AppFrameworkUserStopException)
            {
                throw;
            }
            catch (Exception)
            {
                // Every failure except a user stop is reported as a missing eye width calibration,
                // whatever its real cause.
                throw new Exception("Unable to load optimized DeEmphasis setting. Please run Eye width calibration before this step");
            }
            return true;
        }
        public override void ActionAfterAutoScale()
        {
            base.ActionAfterAutoScale();
        }
        /// <summary>
        /// Sets the trigger level of the first raw channel to 0 before the base hook runs, so
        /// lRawChannel must already hold at least one entry, which RunTest ensures.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            Scope.SetTriggerLevel(lRawChannel[0],0);
            base.ActionAfterScopeSetupFile();
        }
        /// <summary>
        /// Runs the base RunTest without the configuration that this class's RunTest override
        /// applies first.
        /// </summary>
        public virtual bool RunSuperBase()
        {
            return base.RunTest();
        }
        /// <summary>
        /// Configures the base class's binary-linear swing search and then runs it. In offline mode
        /// it writes a passing result and returns without touching equipment.
        /// </summary>
        public override bool RunTest()
        {
            this.BertID = "BERT";
            this.ScopeID = "Scope";
            if (OffLineTest)
            {
                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");
                ReportModuleObj.ResultReport.WriteResult("True");
                return true;
            }

            this.ScopeSetupFile = "SetupChannel";
            // CP0 is the default pattern, and any Gen2 rate uses CP9.
            BertPatternFile = "CP0";
            if (FWAppObj.GetProperty("DataRate").Contains("Gen2"))
            {
                BertPatternFile = "CP9";
            }

            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "EyeHeight";
            OutCalCondition = "DataRate";

            lRawChannel = GetRawChannel();
            lProcessChannel = new List<string>() { "CHAN1" };
            CalSettingName = "Swing Level";
            MeasUnit = "V";
            CalSettingUnit = "mV";
            SearchMethod = "BINARY_LINEAR";

            CalParamOverride = true;

            double dEyeHeightCalSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
            dEyeHeightCalSetting = GetReportOverrideValue("LaunchAmplitudeCal", dEyeHeightCalSetting);
            // The launch amplitude is multiplied by 1000 to give the start point in the mV units
            // set above, e.g. 0.4 becomes "400".
            CalInitialSetting = (dEyeHeightCalSetting * 1000.0).ToString();
            // Each window's target is its midpoint: 0.07 to 0.075 gives 0.0725, 0.145 to 0.150
            // gives 0.1475, and 0.180 to 0.185 gives 0.1825.
            if (FWAppObj.GetProperty("DataRate").Contains("10G"))
            {
                CalMinLimit = "0.07";
                CalMaxLimit = "0.075";
                CalPIDGain = "200";
                CalTarget = "0.0725";
            }
            else
            {
                // At the lower rate the window depends on DeviceType; any value other than
                // "Device" uses the higher window.
                if (FWAppObj.GetProperty("DeviceType") == "Device")
                {
                    CalMinLimit = "0.145";
                    CalMaxLimit = "0.150";
                    CalPIDGain = "200";
                    CalTarget = "0.1475";
                }
                else
                {
                    CalMinLimit = "0.180";
                    CalMaxLimit = "0.185";
                    CalPIDGain = "200";
                    CalTarget = "0.1825";
                }               
            }            
            // Fixed search bounds and step count for the base calibration, independent of the
            // start point above.
            Calibration.StartValue = 300;
            Calibration.EndValue = 800;
            Calibration.Steps = 2;

            CreateLookUpTable = true;
            AutoScale = true;
            PlotData = true;
            // The base run invokes Initialization, the measurement hooks and
            // ActionAfterResultMatch; its return value is ignored and the method always returns
            // true.
            base.RunTest();

            // The SigTest version recorded is the Gen1 one for Gen1_5G and the Gen2 one for every
            // other rate.
            if (FWAppObj.GetProperty("DataRate") == "Gen1_5G")
            {
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen1SigTestVersion"));
            }
            else
            {
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen2SigTestVersion"));
            }
            return true;
        }
    }

    /// <summary>
    /// Finds the highest variable ISI loss at which the eye still meets minimum height and width,
    /// measuring each loss in ascending order with the optimized preset and EQ.
    /// </summary>
    public class FinalISICalibration : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Candidate channel losses in dB, as strings, in ascending order; RunTest removes entries
        /// from this list and reuses the rest as report labels.
        /// </summary>
        public List<string> ComplianceBoard = new List<string>() { "27", "27.5", "28.0", "28.5", "29.0", "29.5", "30.0" };
        public override bool RunTest()
        {
            // Keeps only losses within ISIStartTrace..ISIEndTrace inclusive, e.g. 28 and 29.5 keep
            // "28.0", "28.5", "29.0" and "29.5". Removal runs as a second pass so the list is not
            // changed while it is being indexed. Because the field itself shrinks, a later run on
            // the same instance filters what is left.
            try
            {
                double dStartTrace = double.Parse(FWAppObj.GetProperty("ISIStartTrace"));
                double dEndTrace = double.Parse(FWAppObj.GetProperty("ISIEndTrace"));
                List<string> removeTrace = new List<string>();
                for (int i = 0; i < ComplianceBoard.Count; i++)
                {
                    if (double.Parse(ComplianceBoard[i]) >= dStartTrace && double.Parse(ComplianceBoard[i]) <= dEndTrace)
                    {

                    }
                    else
                    {
                        removeTrace.Add(ComplianceBoard[i]);                       
                    }
                }
                for (int i = 0; i < removeTrace.Count; i++)
                {
                    ComplianceBoard.Remove(removeTrace[i]);
                }

            }
            catch (Exception)
            {
                // If either bound fails to parse, the error is only printed and the remaining list
                // is used as is.
                DebugConsole.FWDebug.Print("Error in Parsing Start and EndISI");
            }
            try
            {
                // With a custom final trace, the test returns at once and writes no result, so any
                // later step that reads this report must tolerate that.
                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                {
                    return true;
                }
                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");
                // Pass limits: 15 mV eye height and 18.75 ps eye width; a loss fails if it misses
                // either one.
                double dMinEyeHeight = 15e-3; //V
                double dMinEyeWidth = 18.75;//ps
                this.BertID = "BERT";
                this.ScopeID = "Scope";
                var Bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID);
                var Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);
                FWAppObj.UpdateRunStats("Initializing BERT\n");
                // Set-up order: BERT and pattern, TP1 and de-emphasis, then the preset from
                // EQOptimization, and only then data on, so the scope sees the final stimulus.
                InitializeBERT();
                BertPatternFile = "PCIE_Compliance";
                Bert.LoadPatternFile(BertPatternFile);
                InitializeTP1Parameter();
                SetCalibratedDM();
                FWAppObj.UpdateRunStats("Setting De-Emphasis and Pre-shoot\n");
                string sPreSetValue = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                string sEQValue = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized EQ", "");
                FWAppObj.UpdateRunStats("Optimized Preset: " + sPreSetValue + "\n");
                FWAppObj.UpdateRunStats("Optimized EQ: " + sEQValue + "\n");
                SetPreset(sPreSetValue, true);
                Bert.TurnOnData(true);
                FWAppObj.UpdateRunStats("Defaulting Scope\n");
                // The scope is reset to defaults, then the saved setup is recalled, channels are
                // set and the cable de-embed is applied, with waits and pauses between the steps.
                Scope.DefaultSetup();
                System.Threading.Thread.Sleep(2000);
                string sSetupFile = "SetupChannel";
                FWAppObj.UpdateRunStats("Loading Scope Setup File: " + sSetupFile + "\n");
                Scope.RecallSetup(sSetupFile);
                Scope.Wait();
                System.Threading.Thread.Sleep(1000);
                SetupChannels();
                ApplyCableDeEmbed();
                Scope.Wait();
                System.Threading.Thread.Sleep(1000);
                Scope.RunSingle();
                System.Threading.Thread.Sleep(1000);
                ReportModuleObj.ResultReport.WriteMeasValue("Eye Height Target", dMinEyeHeight, "V", 1e-4);
                bool bFound = false;
                // Starts at the first board so that, if the very first loss fails, that loss is
                // still reported as the final trace; an empty list throws here and the outer catch
                // rethrows it.
                string sMaxISI = ComplianceBoard[0];
                string sOpt_EQ = "";
                string sFinalEQ = "";
                int iFinalEQIndex = 0;
                // Becomes true at the first accepted swap; since iFinalEQIndex is only ever 0,
                // sOpt_EQ is set inside the lookup only when i is 0.
                bool bfirstLookup = false;
                for (int i = 0; i < ComplianceBoard.Count; i++)
                {
                    // The previous trace comes from the PreviousISIBoardTrace variable; if it is
                    // missing or unparsable the value stays 0, so the operator is always prompted.
                    double dPrevISICOValue = 0;
                    try
                    {
                        dPrevISICOValue = double.Parse(FWAppObj.GetVar("PreviousISIBoardTrace").Replace(" dB", ""));
                    }
                    catch (Exception)
                    {

                    }
                    double dISICOValue = double.Parse(ComplianceBoard[i]);
                    // The prompt is skipped when the board loss matches the recorded one, e.g. a
                    // stored "28.50" and the entry "28.5" both parse to 28.5.
                    if (dISICOValue != dPrevISICOValue)
                    {
                        string ret = PromptISIChange("Please change variable ISI trace that sum up total channel loss to " + dISICOValue + "dB.\nClick Yes to proceed, No to Skip to next trace or Cancel to quit test", "Compliance Load Board", "YesNoCancel");
                        if (ret == "Yes")
                        {
                            if (!bfirstLookup)
                            {
                                iFinalEQIndex = 0;
                                bfirstLookup = true;
                            }
                        }
                        else if(ret=="No")
                        {
                            // Skipping is allowed for any entry but the last; skipping the last
                            // one stops the test.
                            if (i == ComplianceBoard.Count-1)
                            {
                                throw new AppFrameworkException("You need to at least include a trace between 29 to 30dB");
                            }
                            continue;
                        }
                        else
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }
                    }                    
                    // Stored with two decimals, e.g. "29.0" becomes "29.00", for the comparison on
                    // the next pass or next run.
                    FWAppObj.SetVar("PreviousISIBoardTrace", $"{double.Parse(ComplianceBoard[i]):F2}");
                    FWAppObj.UpdateRunStats("Autoscaling waveform.\n");
                    // Raw channels are autoscaled, hidden and rescaled by dVerticalScaleFactor /
                    // dFinalScaleFactor; the processed channel is then autoscaled and shown for
                    // SigTest capture.
                    for (int j = 0; j < lRawChannel.Count; j++)
                    {
                        Scope.AutoSet(lRawChannel[j].ToString());
                    }
                    for (int j = 0; j < lRawChannel.Count; j++)
                    {
                        Scope.SwitchOff(lRawChannel[j].ToString());
                    }
                    for (int j = 0; j < lRawChannel.Count; j++)
                    {
                        Scope.SetVerticalScalePerDiv(lRawChannel[j], Scope.GetVerticalScalePerDiv(lRawChannel[j]) * dVerticalScaleFactor / dFinalScaleFactor);
                    }
                    for (int j = 0; j < lProcessChannel.Count; j++)
                    {
                        Scope.AutoSet(lProcessChannel[j].ToString());
                    }
                    for (int j = 0; j < lProcessChannel.Count; j++)
                    {
                        Scope.SwitchOn(lProcessChannel[j]);
                    }

                    double dEyeHeight = 0;
                    double dEyeWidth = 0;
                    double dArea = 0;
                    try
                    {
                        string sCTLEScanStartGain = FWAppObj.GetProperty("CTLEScanStartEQGain");
                        string sCTLEScanEndGain = FWAppObj.GetProperty("CTLEScanEndEQGain");
                         List<string> listCTLEEQGainOption = new List<string>() { "6 dB", "6.25 dB", "6.5 dB", "6.75 dB",
                           "7 dB", "7.25 dB", "7.5 dB", "7.75 dB", "8 dB", "8.25 dB", "8.5 dB", "8.75 dB",
                           "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB" , "10.25 dB", "10.5 dB", "10.75 dB",
                           "11 dB", "11.25 dB", "11.5 dB", "11.75 dB", "12 dB"};

                        List<string> Gen4ListCTLEEQGainOption = new List<string>() { "8 dB", "8.25 dB", "8.5 dB", "8.75 dB",
                           "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB"};
                        try
                        {
                            double dCTLEScanStartGain = double.Parse(sCTLEScanStartGain);
                            double dCTLEScanEndGain = double.Parse(sCTLEScanEndGain);
                            Gen4ListCTLEEQGainOption = new List<string>();
                            for (int j = 0; j < listCTLEEQGainOption.Count; j++)
                            {
                                string sGainSetting = listCTLEEQGainOption[j].Replace("dB", "").Replace(" ", "");
                                if (double.Parse(sGainSetting) >= dCTLEScanStartGain && double.Parse(sGainSetting) <= dCTLEScanEndGain)
                                {
                                    Gen4ListCTLEEQGainOption.Add(listCTLEEQGainOption[j]);
                                }
                            }

                        }
                        catch (Exception)
                        {
                        }

                        List<double> listArea = new List<double>();
                        List<string> listEQForArea = new List<string>();
                        List<double> listEyeWidth = new List<double>();
                        List<double> listEyeHeight = new List<double>();
                        // The list is set to the single optimized EQ read from EQOptimization, so
                        // the loop below measures one gain per trace.
                        Gen4ListCTLEEQGainOption = new List<string>() { sEQValue };
                        // Only the first SigTest call for each trace asks for the SCPI
                        // reconfiguration, because the flag is declared inside the trace loop and
                        // cleared after the first call.
                        bool bReconfigSCPI = true;
                        for (int j = 0; j < Gen4ListCTLEEQGainOption.Count; j++)
                        {
                            string sCTLETemplatePath = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";                          
                            // Builds the template name from the gain, e.g. "8.5 dB" becomes "8p5
                            // dB" and then "...CTLE_8p5dB".
                            string sCTLEEQGainOption = sCTLETemplatePath + Gen4ListCTLEEQGainOption[j].Replace(".", "p").Replace(" dB", "dB");
                            FWAppObj.UpdateRunStats("Running Sigtest with template " + sCTLEEQGainOption + "\n");
                            // 2,000,000 UI is used unless the NumberOfUI property parses.
                            double dNumberOfUI = 2000000;
                            try
                            {
                                dNumberOfUI = double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                            }
                            catch (Exception)
                            {
                            }
                            // The call returns eye height at index 0 and eye width at index 1;
                            // their product is the area used to rank gains.
                            List<double> ret = GetEWEHSigTestMeasurement(sCTLEEQGainOption, false, 0, dNumberOfUI, bReconfigSCPI);
                            bReconfigSCPI = false;
                            dEyeHeight = ret[0];
                            dEyeWidth = ret[1];
                            dArea = dEyeHeight * dEyeWidth;
                            listArea.Add(dArea);
                            listEyeWidth.Add(dEyeWidth);
                            listEyeHeight.Add(dEyeHeight);
                            listEQForArea.Add(Gen4ListCTLEEQGainOption[j]);
                            FWAppObj.UpdateRunStats("\n" + ComplianceBoard[i] + "dB Trace " + Gen4ListCTLEEQGainOption[j] + " Eye height: " + dEyeHeight + "V\n");
                            FWAppObj.UpdateRunStats(ComplianceBoard[i] + "dB Trace " + Gen4ListCTLEEQGainOption[j] + " Eye Width: " + dEyeWidth + "ps\n");
                            FWAppObj.UpdateRunStats(ComplianceBoard[i] + "dB Trace " + Gen4ListCTLEEQGainOption[j] + " Eye Area: " + dArea + "Vps\n");
                        }
                        // Picks the largest area by strict comparison, so ties keep the earlier
                        // gain, and if no area is above 0, index 0 is used.
                        double dMaxArea = 0;
                        int iMaxAreaIndex = 0;
                        for (int j = 0; j < listArea.Count; j++)
                        {
                            if (listArea[j] > dMaxArea)
                            {
                                dMaxArea = listArea[j];
                                iMaxAreaIndex = j;
                            }
                        }
                        dEyeHeight = listEyeHeight[iMaxAreaIndex];
                        dEyeWidth = listEyeWidth[iMaxAreaIndex];
                        if (i == iFinalEQIndex)
                        {
                            sOpt_EQ = Gen4ListCTLEEQGainOption[iMaxAreaIndex];
                        }
                        sFinalEQ = Gen4ListCTLEEQGainOption[iMaxAreaIndex];
                    }
                    catch (Exception)
                    {
                        // Any failure in the EQ lookup, including a missing height or width, stops
                        // the test with this message.
                        throw new AppFrameworkException("Error detected while EQ lookup");
                    }

                    FWAppObj.UpdateRunStats("\nVariable ISI Loss: " + ComplianceBoard[i] + " dB\n");
                    FWAppObj.UpdateRunStats("Eye height: " + dEyeHeight + "V\n");
                    FWAppObj.UpdateRunStats("Eye Width: " + dEyeWidth + "ps\n");
                    ReportModuleObj.ResultReport.WriteMeasValue("Eye Height (" + ComplianceBoard[i] + "dB ISI)", dEyeHeight, "V",1e-4);
                    ReportModuleObj.ResultReport.WriteMeasValue("Eye Width (" + ComplianceBoard[i] + "dB ISI)", dEyeWidth, "ps",1e-4);
                    // At the first failing loss, the EQ recorded is that of the last passing
                    // trace, and the loop stops. sMaxISI keeps the last passing loss, e.g. 28.0
                    // passes and 28.5 fails gives "28.0 dB".
                    if (dEyeWidth < dMinEyeWidth | dEyeHeight < dMinEyeHeight)
                    {                        
                        bFound = true;
                        ReportModuleObj.ResultReport.WriteText("Optimized EQ", sOpt_EQ);
                        break;
                    }                    
                    // A passing trace makes its EQ the one to report and its loss the new final
                    // candidate.
                    sOpt_EQ = sFinalEQ;
                    if (!string.IsNullOrEmpty(GetLastSigTestImage()))
                    {
                        ReportModuleObj.ResultReport.WriteImage(ComplianceBoard[i] + " dB ISI Screen shots", GetLastSigTestImage());
                    }
                    sMaxISI = ComplianceBoard[i];
                }
                // If no loss failed, the EQ and loss reported are those of the last measured
                // trace.
                if (!bFound)
                {
                    ReportModuleObj.ResultReport.WriteText("Optimized EQ", sOpt_EQ);
                }
                FWAppObj.UpdateRunStats("Final ISI Trace = " + sMaxISI + "\n");
                ReportModuleObj.ResultReport.WriteText("Final ISI Trace", sMaxISI + " dB");
                ReportModuleObj.ResultReport.WriteResult("True");
                // Gen4_16G records the Gen4 SigTest version, and any other rate records the Gen3
                // one.
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen4SigTestVersion"));
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen3SigTestVersion"));
                }
                return true;
            }
            catch (Exception e)
            {
                // Every exception, the user-stop one included, leaves as an AppFrameworkException
                // with only the original message.
                throw new AppFrameworkException(e.Message);
            }
        }
    }
}
