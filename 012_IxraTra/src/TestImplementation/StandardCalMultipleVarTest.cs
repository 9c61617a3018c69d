/*
 * Calibrates several instrument parameters one after another by closed-loop search. For each name
 * in lPermutationVar, RunTest applies a setting through lSetParam, reads it back through
 * lQueryParam, takes a single scope acquisition and reads a result through lMeasQuery. It then
 * asks the base class for the next setting until the result lies between that parameter's limits.
 * After the last parameter, every measurement is re-read with all settings applied; if any falls
 * outside its limits, the whole pass repeats, up to five trials. The outcome goes to the result
 * report and, on success, to lCalResult, while errors surface as exceptions rather than through
 * the return value.
 */
using System;
using System.Threading;
using AppFrameWork;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace IxraTra.TestImplementation
{
    /// <summary>
    /// This is used by Sink Sweep and CTLE Freq Response that is trying to extract multi var
    /// </summary>
    public class StandardCalMultipleVarTest : StandardCalibration
    {
        /// <summary>
        /// Names of the parameters to calibrate; the setter, query, measurement and limit lists
        /// must each have an entry at every position p of this list, since they are indexed in step
        /// with it.
        /// </summary>
        public List<string> lPermutationVar = new List<string>();
        /// <summary>
        /// Per-parameter readback; its value, not the requested one, is what gets recorded, plotted
        /// and reported as the setting.
        /// </summary>
        public List<SettingQuery> lQueryParam = new List<SettingQuery>();
        /// <summary>
        /// Per-parameter setter, invoked with each trial setting and, after the search, with the
        /// chosen setting.
        /// </summary>
        public List<SetSetting> lSetParam = new List<SetSetting>();
        /// <summary>
        /// Per-parameter measurement readers; a raw reading above 9999 aborts the run with an
        /// invalid-result error.
        /// </summary>
        public List<MeasurementQuery> lMeasQuery = new List<MeasurementQuery>();
        /// <summary>
        /// Receives the matched settings, in parameter order, when every parameter passes
        /// re-verification.
        /// </summary>
        public List<double> lCalResult = new List<double>();
        /// <summary>
        /// Units for the reported measured values; positions beyond its count are reported with an
        /// empty unit.
        /// </summary>
        public List<string> lUnit = new List<string>();
        /// <summary>
        /// Optional per-parameter SearchMethod; when the list is empty, SearchMethod is left as it
        /// was.
        /// </summary>
        public List<string> lSearchMethod = new List<string>();
        /// <summary>
        /// Start and end values handed to the search for methods other than LINEAR; a missing entry
        /// leaves the previous StartValue or EndValue in place.
        /// </summary>
        public List<double> lStartPoint = new List<double>();
        public List<double> lEndPoint = new List<double>();
        public delegate double ComputeTableResult(List<string> lVar, List<double> lResult);
        public ComputeTableResult ComputeTableResultItem = null;
        /// <summary>
        /// Prefix for the property keys read at start-up (TestTag_&lt;name&gt;_Target and so on)
        /// and for plot tags.
        /// </summary>
        public string TestTag = "";

        /// <summary>
        /// Values used instead of the stored properties when CalParamOverride is set;
        /// m_lInitialSettings is also the start point of every search whenever it holds one entry
        /// per parameter.
        /// </summary>
        public List<double> m_lInitialSettings = new List<double>();
        public List<double> m_lTarget = new List<double>();
        public List<double> m_lMinLimit = new List<double>();
        public List<double> m_lMaxLimit = new List<double>();
        public List<double> m_lGain = new List<double>();
        /// <summary>
        /// Set only after the last parameter, when every re-read measurement lies within its
        /// limits; it decides between the pass and fail reports.
        /// </summary>
        public bool bFoundAllGold = false;
        /// <summary>
        /// Path of the latest plot image per parameter, written to the report on success.
        /// </summary>
        string[] FinalImage = null;
        /// <summary>
        /// Returns true whenever it finishes without an exception, whether calibration passed or
        /// failed, because the outcome is recorded through WriteResult.
        /// </summary>
        public override bool RunTest()
        {
            // Sentinel far above the 9999 validity threshold, so if no measurement reader runs on
            // the first iteration, that iteration throws "Invalid Result returned".
            double measValue = 9E+37;
            bool bInterrupt = false;
            // Saved so that a failing lSearchMethod lookup can fall back to the method in effect
            // when the run began.
            string oriSearchMethod = SearchMethod;

            try
            {
                // j counts completed search iterations for the current parameter and is compared
                // with iMaxIteration. invalidCount counts consecutive invalid results and is reset
                // only by a valid one, not when the parameter changes.
                int j = 0;
                int invalidCount = 0;
                // The casts throw if the IDs name devices of other types; the general handler
                // below then shows and rethrows the error.
                IOscilloscope Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                IBertScope Bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);

                // An empty file name skips the Bert init sequence; the pattern file is loaded in
                // either case.
                if (BertInitGPIBFile != "")
                {
                    Bert.LoadGPIBCommandFromFile(BertInitGPIBFile);
                    FWAppObj.UpdateRunStats("Loading Bert initial setup sequence: " + BertInitGPIBFile + "\n");
                }

                FWAppObj.SetCheckCancelPoint();
                Bert.LoadPatternFile(BertPatternFile);

                //Loading Scope Setup
                FWAppObj.UpdateRunStats("Loading Scope Setup File " + ScopeSetupFile + "\n");
                FWAppObj.SetCheckCancelPoint();
                // The scope is reset to defaults before the optional recall, so the setup file is
                // applied on top of a known state.
                Scope.DefaultSetup();
                FWAppObj.SetCheckCancelPoint();
                if (!string.IsNullOrEmpty(ScopeSetupFile))
                {
                    Scope.RecallSetup(ScopeSetupFile);
                    FWAppObj.SetCheckCancelPoint();
                }

                if (ScopeInitGPIBFile != "")
                {
                    Scope.LoadGPIBCommandFromFile(ScopeInitGPIBFile);
                    Scope.Wait();
                }

                // Each raw channel is auto-scaled and then switched off; processed channels are
                // switched on later, in every iteration.
                for (int m = 0; m < lRawChannels.Count; m++)
                {
                    Scope.AutoSet(lRawChannels[m].ToString());
                    FWAppObj.SetCheckCancelPoint();
                    Scope.SwitchOff(lRawChannels[m].ToString());
                }

                // Both hooks run once here, after the initial autoscale, and before any parameter
                // is touched.
                if (ActionAfterAutoScale != null)
                    ActionAfterAutoScale();
                if (ActionAfterScopeSetupFile != null)
                    ActionAfterScopeSetupFile();

                FWAppObj.SetCheckCancelPoint();

                // new List<double>(new double[N]) gives N zero entries, so the indexer assignments
                // below work; a list built only with a capacity would have Count 0 and throw on
                // lSetting[n] = ...
                List<double> lSetting = new List<double>(new double[lPermutationVar.Count]);
                List<double> lTarget = new List<double>(new double[lPermutationVar.Count]);
                List<double> lMinLimit = new List<double>(new double[lPermutationVar.Count]);
                List<double> lMaxLimit = new List<double>(new double[lPermutationVar.Count]);
                List<double> lMatchResult = new List<double>(new double[lPermutationVar.Count]);
                List<double> lMatchSetting = new List<double>(new double[lPermutationVar.Count]);
                List<double> lGain = new List<double>(new double[lPermutationVar.Count]);
                List<bool> bGoodSetting = new List<bool>(new bool[lPermutationVar.Count]);

                // One image slot per parameter, filled only when PlotChart is on and the plot file
                // exists.
                this.FinalImage = new String[lPermutationVar.Count];

                try
                {
                    // Each value comes from a property named TestTag_<name>_<field>; with TestTag
                    // "T1" and name "A", the target key is "T1_A_Target". A missing or non-numeric
                    // value lands in the catch below.
                    if (this.CalParamOverride == false)
                    {
                        for (int n = 0; n < lPermutationVar.Count; n++)
                        {
                            lSetting[n] = Double.Parse(FWAppObj.GetProperty(TestTag + "_" + lPermutationVar[n] + "_CalSettingInt"));
                            lTarget[n] = Double.Parse(FWAppObj.GetProperty(TestTag + "_" + lPermutationVar[n] + "_Target"));
                            lMinLimit[n] = Double.Parse(FWAppObj.GetProperty(TestTag + "_" + lPermutationVar[n] + "_MinLimit"));
                            lMaxLimit[n] = Double.Parse(FWAppObj.GetProperty(TestTag + "_" + lPermutationVar[n] + "_MaxLimit"));
                            lGain[n] = Double.Parse(FWAppObj.GetProperty(TestTag + "_" + lPermutationVar[n] + "_Gain"));
                        }
                    }
                    else
                    {
                        // These assignments share the field lists rather than copying them, so
                        // each must hold one entry per parameter or the indexing below throws.
                        lSetting = this.m_lInitialSettings;
                        lTarget = this.m_lTarget;
                        lMinLimit = this.m_lMinLimit;
                        lMaxLimit = this.m_lMaxLimit;
                        lGain = this.m_lGain;
                    }

                }
                catch (Exception)
                {
                    // Any parse failure is shown to the user and rethrown as
                    // AppFrameworkException, which the outer handler turns into a plain Exception.
                    FWAppObj.ShowMessage("Error: Cal settng Parameter input error", "Error", "OK");
                    throw new AppFrameWork.AppFrameworkException("Error: Cal settng Parameter input error");
                }
                List<List<double>> lGoldSettings = new List<List<double>>();
                List<List<double>> lListResult = new List<List<double>>();
                List<List<double>> lListLimit = new List<List<double>>();

                // Up to five full passes over all parameters; the loop ends early only when the
                // final re-verification succeeds.
                for (int k = 0; k < 5; k++)
                {

                    DebugConsole.FWDebug.Print("Starting trial " + k.ToString() + "\n");
                    for (int r = 0; r < lPermutationVar.Count; r++)
                    {
                        // Prints each flag from the previous pass before clearing it for this one.
                        DebugConsole.FWDebug.Print(bGoodSetting[r].ToString());
                        bGoodSetting[r] = false;
                    }

                    for (int p = 0; p < lPermutationVar.Count; p++)
                    {
                        // Per-parameter search state: CalPass marks an in-limit result, and the
                        // 9E+36 values mark "not yet found".
                        bool CalPass = false;
                        double MatchedMeasValue = 9E+36;
                        double FinalMatchSetting = 9E+36;
                        // Every parameter starts from m_lInitialSettings once it holds a setting
                        // for each parameter; until then from the settings read above.
                        if (m_lInitialSettings.Count == lPermutationVar.Count)
                            lSetting = m_lInitialSettings;
                        j = 0;
                        // Collects this parameter's setting and measurement pairs for the data
                        // stream and the trend plot.
                        CalDataPlot newData = new CalDataPlot();
                        newData.TestConditionTag = lPermutationVar[p];
                        newData.TestTag = TestTag;
                        // MaxLimit, MinLimit and TargetValue set here are what the closest-value
                        // choice below compares against.
                        this.MaxLimit = lMaxLimit[p];
                        this.MinLimit = lMinLimit[p];
                        this.TargetValue = lTarget[p];
                        this.PIDGain = lGain[p];
                        this.InitialSetting = lSetting[p];
                        double ModSetting = lSetting[p];
                        double prevSetting = 9E+36;
                        int SameSetting = 0;
                        // Clearing the history keeps one parameter's points out of the next one's
                        // search; LinearRegressY[0] below therefore means this parameter's first
                        // recorded setting.
                        this.LinearRegressX.Clear();
                        this.LinearRegressY.Clear();
                        listModResults.Clear();
                        listModSettings.Clear();

                        this.TargetValue = lTarget[p];
                        this.InitialSetting = lSetting[p];
                        this.PIDGain = lGain[p];

                        // Exits only through a break after an in-limit result or after the user
                        // keeps the closest value; every other exit is an exception, so
                        // FinalMatchSetting holds a recorded setting when the loop ends.
                        while (true)
                        {
                            DebugConsole.FWDebug.Print("Starting iteration");
                            FWAppObj.SetCheckCancelPoint();

                            DebugConsole.FWDebug.Print("Start SetParam");
                            if (lSetParam != null)
                            {
                                if (lSetParam[p] != null)
                                {
                                    // Replaces a sentinel-sized setting by stepping from
                                    // InitialSetting: InitialSetting 2 and j = 3 give 2 + 0.1 * 3
                                    // * 2 = 2.6.
                                    if (ModSetting > 9E+36)
                                    {
                                        ModSetting = InitialSetting + 0.1 * j * this.InitialSetting;
                                    }
                                    lSetParam[p].Invoke(ModSetting);
                                    // The 500 ms pause lets the new setting take effect before it
                                    // is read back.
                                    System.Threading.Thread.Sleep(500);
                                }
                            }

                            // Stays at the sentinel when this parameter has no readback query.
                            double dCurrentSetting = 9E+36;


                            if (lQueryParam != null)
                            {
                                if (lQueryParam[p] != null)
                                {
                                    dCurrentSetting = lQueryParam[p]();
                                }
                            }

                            // SameSetting counts consecutive iterations whose readback equals the
                            // previous one. With no query function, both values stay at 9E+36, so
                            // it rises by one every iteration and reaches 4, triggering the
                            // prompt, on the fourth.
                            if (prevSetting == dCurrentSetting)
                                SameSetting += 1;
                            else
                                SameSetting = 0;
                            prevSetting = dCurrentSetting;

                            FWAppObj.UpdateRunStats("Cal Permutation: " + lPermutationVar[p] + "\n");
                            FWAppObj.UpdateRunStats("Iteration " + j.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Cal Setting: " + dCurrentSetting.ToString("F4") + "\n");

                            FWAppObj.SetCheckCancelPoint();

                            //Clear Bert error counter
                            Bert.QueryStatus();
                            // One-second pause after the status query, before scaling and
                            // acquisition.
                            System.Threading.Thread.Sleep(1000);

                            // With AutoScale on, the raw channels are rescaled for each new
                            // setting, and the post-autoscale hook runs again.
                            if (AutoScale == true)
                            {
                                for (int i = 0; i < lRawChannels.Count; i++)
                                {
                                    Scope.AutoSet(lRawChannels[i].ToString());
                                    FWAppObj.SetCheckCancelPoint();
                                    Scope.SwitchOff(lRawChannels[i].ToString());
                                }

                                if (ActionAfterAutoScale != null)
                                    ActionAfterAutoScale();
                            }

                            //Perform user defined function
                            if (this.DoMathDisplayFunc != null)
                            {
                                // A custom math or display routine replaces the default of
                                // switching on each processed channel.
                                DoMathDisplayFunc();
                            }
                            else
                            {
                                if (lProccessChannels != null)
                                {
                                    foreach (string s in lProccessChannels)
                                    {
                                        Scope.SwitchOn(s);
                                    }
                                }
                            }

                            FWAppObj.SetCheckCancelPoint();
                            Scope.Wait();

                            // Stop, clear and a single acquisition make the measurement come from
                            // a fresh capture taken after the setting change.
                            Scope.Stop();
                            Scope.Clear();
                            Scope.RunSingle();
                            Scope.Wait();

                            System.Threading.Thread.Sleep(1000);
                            FWAppObj.SetCheckCancelPoint();
                            if (ActionBeforeMeasurement != null)
                            {
                                ActionBeforeMeasurement();
                            }

                            if (lMeasQuery != null)
                            {
                                if (lMeasQuery[p] != null)
                                {
                                    measValue = lMeasQuery[p]();
                                }
                            }

                            // The check is on the raw reading, before ResultMultiplier is applied.
                            if (measValue > 9999)
                            {
                                FWAppObj.SetCheckCancelPoint();
                                throw (new System.Exception("Error: Invalid Result returned!"));
                            }

                            if (CheckIfResultValidFunc != null)
                            {
                                // Invalid readings don't count as iterations: j is not incremented
                                // and no point is recorded before the continue.
                                if (CheckIfResultValidFunc(measValue) == false)
                                {
                                    DebugConsole.FWDebug.Print("Result Not Valid");
                                    // With no valid point yet, the setting moves by 20% of
                                    // InitialSetting, down when it is at least 0.5 and up
                                    // otherwise; InitialSetting 1.0 and ModSetting 1.0 give 0.8.
                                    // Once points exist, the step is taken from this parameter's
                                    // first recorded setting instead.
                                    if (LinearRegressX.Count <= 0)
                                    {
                                        if (ModSetting >= 0.5)
                                            ModSetting -= (0.2 * this.InitialSetting);
                                        else
                                            ModSetting += (0.2 * this.InitialSetting);
                                    }
                                    else
                                    {
                                        if (ModSetting >= 0.5)
                                            ModSetting = (LinearRegressY[0] - 0.2 * this.InitialSetting);
                                        else
                                            ModSetting = (LinearRegressY[0] + 0.2 * this.InitialSetting);
                                    }

                                    invalidCount++;
                                    // The prompt appears on the fourth consecutive invalid reading
                                    // and again on every further one; answering No cancels the
                                    // test.
                                    if (invalidCount > 3)
                                    {
                                        DialogResult dr = DialogResult.No;
                                        // ShowMessage's returned text is parsed as a DialogResult
                                        // name; text that names no member makes Enum.Parse throw,
                                        // and the outer handler reports that error.
                                        dr = (DialogResult)Enum.Parse(typeof(DialogResult), FWAppObj.ShowMessage("Attempts to read measurement results are not successful after 4 trials.\nWould you like to continue calibration", "Invalid trials", "YesNo"));
                                        if (dr == DialogResult.No)
                                        {
                                            throw new AppFrameWork.AppFrameworkException("User has cancelled the test.");

                                        }
                                    }

                                    FWAppObj.UpdateRunStats("Invalid results returned. Restarting iteration... ");

                                    continue;
                                }
                            }
                            invalidCount = 0;

                            FWAppObj.SetCheckCancelPoint();
                            // Scaling comes after the validity checks, so the limit comparison and
                            // the recorded points use the scaled value.
                            measValue *= ResultMultiplier;
                            DebugConsole.FWDebug.Print("Result = " + measValue + "\n");

                            // The pair uses the read-back setting, which stays at the 9E+36
                            // sentinel when there is no query for this parameter.
                            newData.AddData(dCurrentSetting.ToString(), measValue.ToString());
                            double error = measValue - TargetValue;
                            double ErrorPercentage = GetError(measValue);

                            FWAppObj.UpdateRunStats("Measured Value: " + measValue.ToString("F4") + "\n");
                            FWAppObj.UpdateRunStats("Error Percentage: " + ErrorPercentage.ToString("F4") + "\n");
                            FWAppObj.UpdateRunStats("Max Limit: " + MaxLimit.ToString("F4") + "\n");
                            FWAppObj.UpdateRunStats("Min Limit: " + MinLimit.ToString("F4") + "\n");

                            // X holds measured values and Y holds settings.
                            LinearRegressX.Add(measValue);
                            LinearRegressY.Add(dCurrentSetting);

                            listModSettings.Add(dCurrentSetting);
                            listModResults.Add(measValue);

                            DebugConsole.FWDebug.Print("Added Regression Poitns\n");

                            // Strict bounds: with limits 9 and 11, a reading of exactly 11 does
                            // not match, unlike the inclusive re-verification later.
                            if (measValue > lMinLimit[p] && measValue < lMaxLimit[p])
                            {
                                if (this.ActionAfterResultMatch != null)
                                {
                                    ActionAfterResultMatch();
                                }

                                // CalPass is not reset inside this loop, so in look-up-table mode
                                // later out-of-limit points still leave it true while more points
                                // are collected.
                                CalPass = true;
                                MatchedMeasValue = measValue;
                                FinalMatchSetting = dCurrentSetting;
                                CalResult = FinalMatchSetting;
                                lMatchResult[p] = MatchedMeasValue;
                                lMatchSetting[p] = FinalMatchSetting;
                                FWAppObj.UpdateRunStats("Matched Setting found at: " + dCurrentSetting.ToString("F4") + "\n");


                            }

                            try
                            {
                                // A missing entry throws inside the try and restores the method in
                                // effect at the start of RunTest.
                                if (lSearchMethod != null)
                                {
                                    if (lSearchMethod.Count != 0)
                                        this.SearchMethod = lSearchMethod[p];
                                }
                            }
                            catch (System.Exception)
                            {
                                this.SearchMethod = oriSearchMethod;
                            }
                            try
                            {
                                // LINEAR searches keep their existing StartValue and EndValue;
                                // other methods take this parameter's range, and a missing entry
                                // is ignored.
                                if (this.SearchMethod != "LINEAR")
                                {
                                    this.StartValue = lStartPoint[p];
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                            try
                            {
                                if (this.SearchMethod != "LINEAR")
                                {
                                    this.EndValue = lEndPoint[p];
                                }
                            }
                            catch (System.Exception)
                            {
                            }

                            // If the search returns NaN, the next setting steps 5% of
                            // InitialSetting above the last read-back setting: 1.2 with
                            // InitialSetting 1.0 gives 1.25.
                            ModSetting = GetNextSetting(TargetValue, ErrorPercentage);
                            if (double.IsNaN(ModSetting))
                                ModSetting = prevSetting + 0.05 * this.InitialSetting;

                            j++;
                            // Without a look-up table, the first match ends the search; with one,
                            // the search continues until a match exists and at least three valid
                            // points are recorded.
                            if (this.bCreateLookUpTable == false)
                            {
                                if (CalPass == true)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if ((CalPass == true) && (LinearRegressX.Count >= 3))
                                {
                                    break;
                                }
                            }

                            // The default prompt reports the iteration limit; it is replaced by
                            // the repeated-setting prompt only when SameSetting triggers before
                            // iMaxIteration is reached.
                            var result = "Calibration value does not match after " + j.ToString() + " trails. Would you like to keep the closest value as calibration value?" + "\nYes to keep." + "\nNo to quit calibration.";
                            if (j < iMaxIteration)
                            {
                                if (SameSetting > 3)
                                {
                                    result = "The same calibration setting has been used for last 3 trials. Would you like to keep the closest value as calibration value?" + "\nYes to keep." + "\nNo to quit calibration.";
                                }
                            }
                            if (j >= iMaxIteration || SameSetting > 3)
                            {
                                DialogResult dr = DialogResult.No;
                                dr = (DialogResult)Enum.Parse(typeof(DialogResult), FWAppObj.ShowMessage(result, "Trials Limit", "YesNo"));
                                double smallestDiff = 9E+36;
                                int smallestIndex = 0;
                                if (dr == DialogResult.Yes)
                                {
                                    // Values at or above the target are measured against MaxLimit
                                    // and values below it against MinLimit. With target 10 and
                                    // limits 9 and 11, readings 12 (distance 1) and 8.5 (distance
                                    // 0.5) pick 8.5; on a tie, the earlier point is kept.
                                    for (int i = 0; i < LinearRegressX.Count; i++)
                                    {
                                        double diff = Math.Abs(LinearRegressX[i] - MaxLimit);
                                        if (LinearRegressX[i] < TargetValue)
                                            diff = Math.Abs(LinearRegressX[i] - MinLimit);

                                        if (smallestDiff > diff)
                                        {
                                            smallestDiff = diff;
                                            smallestIndex = i;
                                        }
                                    }

                                    // The preset name is CalTag, or CalTag_TagCondition when a
                                    // condition is set.
                                    if (this.TagCondition == "")
                                    {
                                        Bert.SavePreset(CalTag);
                                    }
                                    else
                                    {
                                        Bert.SavePreset(CalTag + "_" + TagCondition);
                                    }

                                    MatchedMeasValue = LinearRegressX[smallestIndex];
                                    FinalMatchSetting = LinearRegressY[smallestIndex];
                                    lMatchResult[p] = MatchedMeasValue;
                                    lMatchSetting[p] = FinalMatchSetting;
                                    CalResult = FinalMatchSetting;
                                    // The chosen setting is applied through SetSettingFunc or,
                                    // without one, as BertParameterCommand followed by the value,
                                    // with a 2 s pause.
                                    if (SetSettingFunc == null)
                                    {
                                        Bert.WriteCmd(BertParameterCommand + " " + FinalMatchSetting.ToString());
                                        System.Threading.Thread.Sleep(2000);
                                    }
                                    else
                                        SetSettingFunc(FinalMatchSetting);

                                    FWAppObj.CancelStopTestAction();

                                    break;


                                }
                                else if (dr == DialogResult.No)
                                {
                                    // Both No and any other answer cancel the test.
                                    throw new AppFrameWork.AppFrameworkException("User has cancelled the test.");
                                }
                                else
                                {
                                    throw new AppFrameWork.AppFrameworkException("User has cancelled the test.");
                                }
                            }

                            DebugConsole.FWDebug.Print("End While");

                            // Reached only when the search continues: the points so far are
                            // written out and, with PlotChart on, the live plot is refreshed and
                            // its path kept for the report.
                            newData.Unit = this.MeasUnit;
                            newData.WriteToStream();

                            PlotChart iterationPlot = new PlotChart();
                            string iterationCondition = "";
                            if (newData.TestConditionTag != "")
                                iterationCondition = "(" + newData.TestConditionTag + ")";
                            string iterationLegend = newData.TestTag + iterationCondition;

                            if (this.PlotChart == true)
                            {
                                iterationPlot.TestTag = newData.TestTag + "_" + lPermutationVar[p];
                                string iterationFileLoc = iterationPlot.PlotTrendChart(this.lPermutationVar[p] + " Plot", "Setting", "Measured", newData.lSettings, newData.lMeasured, MeasUnit);

                                if (System.IO.File.Exists(iterationFileLoc))
                                {
                                    FWAppObj.LiveUpdateImage(this.lPermutationVar[p] + " Plot", iterationFileLoc);
                                    FinalImage[p] = iterationFileLoc;
                                }
                            }
                        }

                        // Re-applies the chosen setting, since in look-up-table mode the last
                        // tried setting can differ from the last matched one.
                        if (lSetParam != null)
                        {
                            if (lSetParam[p] != null)
                            {
                                lSetParam[p](FinalMatchSetting);
                                System.Threading.Thread.Sleep(1000);
                            }
                        }
                        // Writes the final point set and plot for this parameter; the plot path
                        // overwrites FinalImage[p].
                        newData.Unit = this.MeasUnit;
                        newData.WriteToStream();

                        PlotChart Plot = new PlotChart();
                        string condition = "";
                        if (newData.TestConditionTag != "")
                            condition = "(" + newData.TestConditionTag + ")";
                        string legend = newData.TestTag + condition;

                        if (this.PlotChart == true)
                        {
                            Plot.TestTag = newData.TestTag + "_" + lPermutationVar[p];
                            string fileLoc = Plot.PlotTrendChart(this.lPermutationVar[p] + " Plot", "Setting", "Measured", newData.lSettings, newData.lMeasured, MeasUnit);

                            if (System.IO.File.Exists(fileLoc))
                            {
                                FWAppObj.LiveUpdateImage(this.lPermutationVar[p] + " Plot", fileLoc);
                                FinalImage[p] = fileLoc;
                            }
                        }


                        DebugConsole.FWDebug.Print("Goldsetting = " + CalPass + "\n");
                        // bGoodSetting records only an in-limit result; a value kept through the
                        // Yes prompt leaves it false.
                        bGoodSetting[p] = CalPass;
                        if (CalPass)
                        {
                            lMatchSetting[p] = FinalMatchSetting;
                            DebugConsole.FWDebug.Print("Good Setting:  " + lMatchSetting[p].ToString() + "\n");
                        }

                        DebugConsole.FWDebug.Print("End iteration");
                        bFoundAllGold = false;

                        List<double> lListMatchResult = new List<double>(new double[lPermutationVar.Count]);
                        List<double> lListSetting = new List<double>(new double[lPermutationVar.Count]);
                        // After the last parameter, all measurements are re-read so that each
                        // result is checked with every parameter's setting applied together.
                        if (p == lPermutationVar.Count - 1)
                        {
                            bFoundAllGold = true;
                            for (int i = 0; i < lPermutationVar.Count; i++)
                            {

                                DebugConsole.FWDebug.Print("lMatchResylt = " + lMatchResult[i] + "\n");
                                DebugConsole.FWDebug.Print("lGoodsetting = " + lMatchSetting[i] + "\n");

                                // The re-read calls the measurement query directly, without the
                                // stop, clear and single-acquisition sequence used in the search.
                                double measVal = lMeasQuery[i]();

                                measVal *= ResultMultiplier;
                                // Inclusive bounds here: a reading equal to a limit passes. A
                                // failing parameter keeps its earlier matched result and stops the
                                // check of later ones.
                                if ((measVal < lMinLimit[i]) || (measVal > lMaxLimit[i]))
                                    bFoundAllGold = false;
                                else
                                    lMatchResult[i] = measVal;

                                lListMatchResult.Add(measVal);
                                lListSetting.Add(lMatchSetting[i]);

                                FWAppObj.UpdateRunStats("Re-verify Param " + lPermutationVar[i] + "\n");
                                FWAppObj.UpdateRunStats(lPermutationVar[i] + " Result: " + measVal + "\n");
                                FWAppObj.UpdateRunStats("Target: " + lTarget[i] + "\n");
                                FWAppObj.UpdateRunStats("Max Limit: " + lMaxLimit[i] + "\n");
                                FWAppObj.UpdateRunStats("Min Limit: " + lMinLimit[i] + "\n");
                                FWAppObj.UpdateRunStats("\n");

                                if (bFoundAllGold == false)
                                    break;
                            }

                            if (lListSetting.Count == lPermutationVar.Count)
                            {
                                lGoldSettings.Add(lListSetting);
                                lListResult.Add(lListMatchResult);
                            }

                            // Leaves the parameter loop; the check below then ends the trial loop
                            // as well.
                            if (bFoundAllGold == true)
                            {
                                FWAppObj.UpdateRunStats("All calibration parameters are within range.\nCalibration completed!\n");
                                break;
                            }
                        }
                    }
                    // Images are written only on success, one per parameter, from FinalImage.
                    if (bFoundAllGold == true)
                    {
                        for (int i = 0; i < lPermutationVar.Count; i++)
                        {
                            ReportModuleObj.ResultReport.WriteImage(lPermutationVar[i] + " Plot", FinalImage[i]);
                        }

                        break;
                    }
                }

                // Pass report: the matched settings go into lCalResult and the report, together
                // with their re-verified results.
                if (bFoundAllGold == true)
                {
                    for (int i = 0; i < bGoodSetting.Count; i++)
                    {
                        DebugConsole.FWDebug.Print("lMatchResult = " + lMatchResult[i] + "\n");
                        DebugConsole.FWDebug.Print("lGoodsetting = " + lMatchSetting[i] + "\n");


                    }
                    FWAppObj.UpdateRunStats(this.TestName + " completed!\n");

                    for (int i = 0; i < bGoodSetting.Count; i++)
                    {
                        lCalResult.Add(lMatchSetting[i]);

                        ReportModuleObj.ResultReport.WriteText("Cal Parameter " + (i + 1).ToString(), lPermutationVar[i]);
                        ReportModuleObj.ResultReport.WriteMeasValue(lPermutationVar[i] + " Settings", lMatchSetting[i], "", 0.001);
                        string unit = "";

                        if (i < lUnit.Count)
                        {
                            unit = lUnit[i];
                        }
                        ReportModuleObj.ResultReport.WriteMeasValue(lPermutationVar[i] + " Measured Value", lMatchResult[i], unit, 0.001);
                    }
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    // Reached after five passes without full re-verification; it reports the last
                    // pass's settings and results and writes False.
                    FWAppObj.UpdateRunStats(this.TestName + " completed!\n");

                    for (int i = 0; i < bGoodSetting.Count; i++)
                    {
                        ReportModuleObj.ResultReport.WriteText("Cal Parameter" + (i + 1).ToString(), lPermutationVar[i] + "_" + this.CalParam);
                        ReportModuleObj.ResultReport.WriteMeasValue("Bert Settings" + (i + 1).ToString(), lMatchSetting[i], "", 0.001);
                        string unit = "";

                        if (i < lUnit.Count)
                        {
                            unit = lUnit[i];
                        }
                        ReportModuleObj.ResultReport.WriteMeasValue("Measured Value" + (i + 1).ToString(), lMatchResult[i], unit, 0.001);
                    }
                    ReportModuleObj.ResultReport.WriteResult("False");

                }
            }
            catch (AppFrameWork.AppFrameworkException e)
            {
                throw new System.Exception(e.Message);
            }
            catch (AppFrameWork.AppFrameworkUserStopException)
            {
                // A user stop is rethrown as a cancellation AppFrameworkException.
                bInterrupt = true;
                throw (new AppFrameWork.AppFrameworkException("User has cancelled the test."));
            }
            catch (Exception e)
            {
                // Other failures, including the invalid-result error and index errors above, are
                // shown to the user and rethrown as AppFrameworkException.
                FWAppObj.ShowMessage(e.Message, "");
                throw (new AppFrameWork.AppFrameworkException(e.Message));
            }
            finally
            {
                if (bInterrupt)
                {
                }
            }

            return true;
        }
    }
}
