/*
 * Runs an iterative instrument calibration: each pass writes a candidate setting to a BERT (or
 * through SetSettingFunc), reads the applied setting back, re-acquires on an oscilloscope,
 * measures a result and records the (result, setting) pair. RunTest owns the loop, and
 * GetNextSetting picks the next candidate by dispatching on SearchMethod to a table sweep, outward
 * binary steps, bracket midpoints or a least-squares fit of setting against result. The points
 * live in two pairs of parallel lists shared by these methods: LinearRegressX/LinearRegressY feed
 * the binary methods and the final closest-point choice, while listModResults/listModSettings are
 * sorted, averaged and pruned by the regression path. The loop ends on a result inside
 * MinLimit..MaxLimit (or a finished table), on a user choice at the trial limit, or on a user
 * stop. It then applies the chosen setting, saves a BERT preset and writes report values, plots
 * and screenshots.
 */
namespace IxraTra.TestImplementation
{
    using AppFrameWork;
    using AppFrameWork.ReportModuleObj;
    using AppFrameWork.TestEquipmentObj;
    using AppFrameWork.TestImplementation;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms.DataVisualization.Charting;


    /// <summary>
    /// Configured through public fields before RunTest is called; the delegate fields either
    /// replace instrument commands (SetSettingFunc, SettingQueryFunc, QueryFunc) or run at fixed
    /// points of the loop.
    /// </summary>
    public class StandardCalibration : TestWrapper
    {

        /// <summary>
        /// Read only by GetNextSettingFromBinaryMethod: Incremental or Decremental fixes the sign
        /// of the outward step, while BiDirectional lets the sign alternate with the point count.
        /// </summary>
        public BinaryTreeDirection BinaryDirection = BinaryTreeDirection.BiDirectional;
        /// <summary>
        /// When true, RunTest skips the per-iteration autoscale and the scope acquisition command,
        /// but still queries and records a measurement.
        /// </summary>
        public bool DemoMode = false;
        /// <summary>
        /// Passed as the first argument of the live plot control; the final trend chart is titled
        /// with the test tag instead.
        /// </summary>
        public string CalParam = "";
        public string SettingDescription = "";
        public string MeasuredDescription = "";
        /// <summary>
        /// Upper bound on scope queries per iteration while the scope keeps returning a value above
        /// 9.0E35; each query is followed by a 2 s sleep, so 20 allows about 40 s.
        /// </summary>
        public int iMeasureWaitCount = 20;
        public bool PlotChart = true;
        public bool AutoScale = true;
        /// <summary>
        /// Selects one AutoScaleFast call over all raw and processed channels, scaled by
        /// FastAutoScaleFactor, instead of an AutoSet per raw channel.
        /// </summary>
        public bool FastAutoScale = false;
        public double FastAutoScaleFactor = 1.3;
        /// <summary>
        /// For CALTABLE only: when true the report result is True once the table is done, without
        /// checking that the results reached both limits.
        /// </summary>
        public bool IsInformative = false;
        public string ResultString = "Measured Value";
        /// <summary>
        /// Read for the key CalMaximumSameSettingTrial; a missing or unparsable entry leaves the
        /// repeat limit at 3.
        /// </summary>
        public Dictionary<string, string> CalProperty = new Dictionary<string, string>();
        /// <summary>
        /// When true the measurement comes from QueryFunc instead of querying ScopeMeasProcedure on
        /// the scope, so QueryFunc must then be set.
        /// </summary>
        public bool ComplexMeasurement = false;
        public string Unit = "";
        /// <summary>
        /// Scope channel numbers to autoscale; raw channel n stays on only if lProccessChannels
        /// holds a name whose upper-case form is CHANn.
        /// </summary>
        public List<int> lRawChannels = new List<int> { 1, 3 };
        /// <summary>
        /// Processed channels switched on before each acquisition when DoMathDisplayFunc is null;
        /// RunTest checks this list for null before use.
        /// </summary>
        public List<string> lProccessChannels = new List<string> { "Math1" };
        /// <summary>
        /// Sent as command, a space and the setting value when SetSettingFunc is null; with a
        /// question mark appended it is also the default read-back query.
        /// </summary>
        public string BertParameterCommand = "";
        /// <summary>
        /// If empty at the first read-back, RunTest overwrites it with BertParameterCommand plus a
        /// question mark, and the field keeps that value afterwards.
        /// </summary>
        public string BertParameterQueryCommand = "";
        public string BertPatternFile = "";
        public string BertInitGPIBFile = "";
        public string ScopeInitGPIBFile = "";
        public string ScopeSetupFile = "";
        /// <summary>
        /// Query string sent to the scope to read the measured value; the whole reply must parse as
        /// a double.
        /// </summary>
        public string ScopeMeasProcedure = "";
        /// <summary>
        /// Chooses the next-setting strategy in GetNextSetting; every value except CALTABLE is
        /// compared case-sensitively, and any unmatched value falls to the dB gain method. CALTABLE
        /// also switches RunTest to table-sweep completion and pass rules.
        /// </summary>
        public string SearchMethod = "";
        /// <summary>
        /// Appended to the preset name, screenshot names and plot tags; empty means no condition
        /// suffix.
        /// </summary>
        public string TagCondition = "";
        public string TestName = "";
        public string ScopeID = "";
        public string BERTID = "";
        public string PlotDataDescription = "";
        public string PlotDataValue = "";
        public bool DrawTable = false;
        /// <summary>
        /// Base name for the saved BERT preset and for screenshot file names.
        /// </summary>
        public string CalTag = "";
        public string MeasUnit = "";
        public string SettingName = "";
        /// <summary>
        /// For CALTABLE only: also requires a recorded result below MinLimit before the table
        /// counts as done. RunTest sets it true from the variable named after the current test tag
        /// plus CompareMin and never sets it back to false.
        /// </summary>
        public bool CompareMin = false;

        public bool CalParamOverride = false;
        public string ErrorMessageOnExceedTrial = "";
        public double InitialSetting = 0;
        /// <summary>
        /// Result the search aims at. RunTest moves it 10% of the limit span inward when it equals
        /// MinLimit or MaxLimit, and that change stays on the instance.
        /// </summary>
        public double TargetValue = 1.0;
        /// <summary>
        /// With MinLimit, the inclusive acceptance window for a measured result after
        /// ResultMultiplier is applied.
        /// </summary>
        public double MaxLimit = 1.2;
        public double MinLimit = 1.2;
        /// <summary>
        /// StartValue, EndValue and Steps define the fixed sweep that BINARY_LINEAR runs before it
        /// switches to regression.
        /// </summary>
        public double StartValue = 0;
        public double EndValue = 100;
        public bool LimitRange = false;
        public double Steps = 4;
        /// <summary>
        /// Minimum iteration count before a match may end the loop when bCreateLookUpTable is set;
        /// the MINSTEP argument overrides it.
        /// </summary>
        public int MinSteps = 3;
        /// <summary>
        /// A value of 1 triggers a single run; any other value asks the scope to acquire that many
        /// waveforms.
        /// </summary>
        public int AcquisitionNo = 1;
        /// <summary>
        /// Step size in setting units: the sweep increment for CALTABLE, the outward step of both
        /// binary methods and the scale of the regression method's proportional and extrapolation
        /// steps.
        /// </summary>
        public double PIDGain = 100.0;
        /// <summary>
        /// Applied to a measurement after the validity checks and before it is recorded, compared
        /// with the limits or logged.
        /// </summary>
        public double ResultMultiplier = 1.0;
        public int iTimeout = 20000;
        /// <summary>
        /// Caps both the valid iterations before the trial-limit dialog and the consecutive invalid
        /// results before the test stops.
        /// </summary>
        public int iMaxIteration = 20;
        public string LookUpTableFile = "";
        /// <summary>
        /// When true, a match alone does not end the loop; at least MinSteps iterations are also
        /// required.
        /// </summary>
        public bool bCreateLookUpTable = false;
        public MeasurementQuery QueryFunc = null;
        /// <summary>
        /// Declares that the result falls as the setting rises; it flips the bracket test in both
        /// binary methods and the step direction in the binary-search and regression methods.
        /// </summary>
        public bool InverseRelation = false;
        public SettingQuery SettingQueryFunc = null;
        /// <summary>
        /// 9.0E36 marks that no accepted result exists yet; CalResult and dGoldSetting use the same
        /// sentinel.
        /// </summary>
        public double dGoldResultMatch = 9.0E+36;
        public Action DoMathDisplayFunc = null;
        public Action ActionAfterScopeSetupFile = null;
        public Action ActionAfterResultMatch = null;
        public Action ActionBeforeMeasurement = null;
        public Action ActionAfterAutoScale = null;
        /// <summary>
        /// Receives results above the hard limits and every invalid result; when null, a result
        /// above 9.0E36 aborts the test.
        /// </summary>
        public HandleResult ActionHandleResult = null;
        public SetSetting SetSettingFunc = null;
        /// <summary>
        /// When set, a false return marks the current setting invalid and restarts the iteration
        /// without recording a point.
        /// </summary>
        public CheckIfResultValid CheckIfResultValidFunc = null;
        /// <summary>
        /// Holds the chosen setting. Match detection in RunTest records gold values only while this
        /// still exceeds 9.0E35, and Retry does not reset it.
        /// </summary>
        public double CalResult = 9.0E36;
        public bool FirstResultIfMultipleMatch = false;


        // Results
        public List<double> LinearRegressX = new List<double>();
        /// <summary>
        /// LinearRegressX holds results and LinearRegressY the settings, paired by index; both
        /// binary methods reorder them by ascending setting in place, and the closest-point choice
        /// at the end reads them.
        /// </summary>
        public List<double> LinearRegressY = new List<double>();
        protected List<double> LastSetting = new List<double>();

        /// <summary>
        /// A second copy of the points that GetNextSettingFromLinearRegressionMethod sorts by
        /// result, averages over repeated settings and prunes, so it can drift from
        /// LinearRegressX/LinearRegressY.
        /// </summary>
        protected List<double> listModSettings = new List<double>();
        protected List<double> listModResults = new List<double>();
        /// <summary>
        /// Set once the match screenshots are captured so the end-of-test block does not capture
        /// them again; setting it beforehand suppresses both captures.
        /// </summary>
        public bool SkipScreenshots = false;
        /// <summary>
        /// Allows the 1.2x nudge on a repeated setting only once per instance, because Retry does
        /// not reset it.
        /// </summary>
        private int iHit3TrialsCount = 0;

        //Plot Settings
        public double MaxX = -9.0E36;
        public double MinX = 9.0E36;
        public double MaxY = -9.0E36;
        public double MinY = 9.0E36;
        public bool IsYLogPlot = false;

        /// <summary>
        /// Settings whose result failed CheckIfResultValidFunc, kept ascending; both binary methods
        /// use the nearest one beyond InitialSetting to pull an outward step back toward the
        /// recorded points.
        /// </summary>
        private List<double> lInvalidSetting = new List<double>();

        /// <summary>
        /// Numbers the per-iteration screenshot files so that each iteration writes a new file.
        /// </summary>
        private int iImageLogCount = 0;
        public CalDataPlot oDataPlot = null;
        public double dGoldSetting = 9.0E+36;
        public bool ValidateIfBalanced = false;
        /// <summary>
        /// Ends the loop (subject to bCreateLookUpTable), selects the success branch after the loop
        /// and is what RunTest returns on a normal exit.
        /// </summary>
        public bool bFoundGoldSetting = false;


        #region delegate
        /// <summary>
        /// Returns the measured result when ComplexMeasurement is true.
        /// </summary>
        public delegate double MeasurementQuery();
        /// <summary>
        /// Returns the setting actually applied, replacing the BERT read-back query.
        /// </summary>
        public delegate double SettingQuery();
        public delegate void Action();
        public delegate void HandleResult(double dResult);
        /// <summary>
        /// Applies a setting, replacing the BERT write command and its 2 s settle sleep.
        /// </summary>
        public delegate void SetSetting(double dSetting);
        /// <summary>
        /// Receives the measured result despite its parameter name; true means the point is usable.
        /// </summary>
        public delegate bool CheckIfResultValid(double dSetting);

        public enum BinaryTreeDirection
        {
            Incremental, Decremental, BiDirectional
        }
        #endregion
        #region method

        /// <summary>
        /// Called once per valid iteration after the new point is recorded, with TargetValue and
        /// the percent error of that point. Each branch reads the recorded point lists, and both
        /// binary methods compare against the TargetValue field rather than dTarget.
        /// </summary>
        public double GetNextSetting(double dTarget, double dError)
        {
           
            // BINARY_LINEAR first sweeps Steps+1 evenly spaced settings from StartValue to
            // EndValue, then hands over to regression once more points than that exist.
            if (SearchMethod == "BINARY_LINEAR")
            { 
                if (LinearRegressX.Count <= Steps + 1.0)
                {
                    //BInary
                    double diff = EndValue - StartValue;
                    double step = diff / Steps;

                    // The count already includes the point just measured, so the count of 1 after
                    // the InitialSetting point gives StartValue. With StartValue 0, EndValue 100
                    // and Steps 4 the step is 25, counts 1 to 5 give 0, 25, 50, 75, 100, and count
                    // 6 switches to regression.
                    double ans = (LinearRegressX.Count - 1) * step + StartValue;

                    // With two steps the third point is pinned to EndValue itself.
                    if ((int)Steps == 2)
                    {
                        if (LinearRegressX.Count == 3)
                        {
                            ans = EndValue;
                        }
                    }

                    return ans;

                }
                else
                {
                    //Linear Regression
                    return GetNextSettingFromLinearRegressionMethod(dTarget, dError);
                }

            }
            else if (SearchMethod == "LINEAR")
            {
                return GetNextSettingFromLinearRegressionMethod(dTarget, dError);

            }
            else if (SearchMethod == "BINARYTREE")
            {
                return GetNextSettingFromBinaryMethod(dTarget, dError);
            }
            else if (SearchMethod == "BINARYTREE_SEARCH")
            {
                return GetNextSettingFromBinarySearchMethod(dTarget, dError);
            }
            else if (SearchMethod.ToUpper() == "CALTABLE")
            {
                // Only CALTABLE is matched ignoring case; the other method names must match
                // exactly.
                return GetCalTableSetting(dTarget,dError);
            }
            else
            {
                // Any other name, including an empty SearchMethod, uses the dB gain method.
                return GetNextSettingFromDBGainMethod(dTarget, dError);
            }
            
          
        }



        /// <summary>
        /// Sweeps upward: each call returns the latest recorded setting plus PIDGain, or
        /// InitialSetting before any point exists. With InitialSetting 0 and PIDGain 5 the settings
        /// tried are 0, 5, 10 and so on until RunTest's table completion test passes; the target
        /// and error are not used.
        /// </summary>
        private double GetCalTableSetting(double dTarget, double Error)
        {
            if (LinearRegressY.Count != 0)
            {
                DebugConsole.FWDebug.Print(LinearRegressY[LinearRegressX.Count - 1].ToString() + " " + PIDGain.ToString());
                return LinearRegressY[LinearRegressX.Count - 1] + PIDGain;
            }
            else
            {
                return InitialSetting;
            }
        }

       
               
        /// <summary>
        /// Looks for two neighbouring settings whose results straddle TargetValue and returns their
        /// midpoint; without such a pair it steps outward from InitialSetting by growing multiples
        /// of PIDGain, alternating sides unless BinaryDirection fixes one, then pulls the step back
        /// if it would reach a known invalid setting.
        /// </summary>
        public double GetNextSettingFromBinaryMethod(double dTarget, double dErrorPercent)
        {
            bool bInsertNext = false;    // whether to insert a setting between the range
            // Exchange sort by setting: each i is compared with every later j and swapped when the
            // later setting is smaller, leaving both lists ascending by setting with results still
            // paired.
            for (int i = 0; i < LinearRegressX.Count; i++)
            {
                for (int j = i; j < LinearRegressY.Count; j++)
                {
                    if (LinearRegressY[i] > LinearRegressY[j])
                    {
                        double dTemp = LinearRegressX[j];
                        LinearRegressX[j] = LinearRegressX[i];
                        LinearRegressX[i] = dTemp;
                        double dSwap = LinearRegressY[j];
                        LinearRegressY[j] = LinearRegressY[i];
                        LinearRegressY[i] = dSwap;
                    }
                }
            }

            // On the setting-ordered list, a target strictly between two consecutive results
            // (falling results when InverseRelation) means the match lies between their settings;
            // a result equal to the target never counts as a bracket.
            for (int i = 0; i < LinearRegressX.Count - 1; i++)
            {
                if (!InverseRelation)
                {
                    if (TargetValue > LinearRegressX[i] && TargetValue < LinearRegressX[i + 1])
                    {
                        bInsertNext = true;
                        return (LinearRegressY[i] + LinearRegressY[i + 1]) / 2.0;
                    }
                }
                else
                {
                    if (TargetValue < LinearRegressX[i] && TargetValue > LinearRegressX[i + 1])
                    {
                        bInsertNext = true;
                        return (LinearRegressY[i] + LinearRegressY[i + 1]) / 2.0;
                    }
                }

            }
            if (!bInsertNext)//no insertion
            {
                int iCounter = LinearRegressX.Count;

                // The sign alternates with the number of recorded points: odd counts step up, even
                // counts step down.
                int iSign = 1;
                if ((iCounter) % 2 == 1)
                {
                    iSign = 1;
                }
                else
                {
                    iSign = -1;
                }

                if (BinaryDirection == BinaryTreeDirection.Decremental)
                {
                    iSign = -1;
                }
                else if (BinaryDirection == BinaryTreeDirection.Incremental)
                {
                    iSign = 1;
                }

                // Outward step from InitialSetting, where (iCounter + 1) / 2.0 is floating point.
                // With InitialSetting 10 and PIDGain 2: count 1 gives 12, count 2 gives 10 - 1.5 *
                // 2 = 7, count 3 gives 14.
                double dMin = InitialSetting + (iCounter + 1) / 2.0 * iSign * PIDGain;



                DebugConsole.FWDebug.Print("CalSetting = " + dMin.ToString());

                // An outward step is capped by the first invalid setting on the same side of
                // InitialSetting: if it would reach or pass it, the setting becomes the midpoint
                // between that invalid setting and the recorded setting nearest that side.
                if (lInvalidSetting.Count != 0)
                {
                    if (dMin > InitialSetting)
                    {
                        bool fFoundLarger = false;
                        int iIndex = 0;
                        // lInvalidSetting is ascending, so the first entry above InitialSetting is
                        // the closest invalid setting above it.
                        for (int i = 0; i < lInvalidSetting.Count; i++)
                        {
                            if (lInvalidSetting[i] > InitialSetting)
                            {
                                fFoundLarger = true;
                                iIndex = i;
                                break;
                            }

                        }
                        if (fFoundLarger)
                        {
                            if (dMin >= lInvalidSetting[iIndex])
                            {
                                // LinearRegressY was just sorted, so its last entry is the highest
                                // recorded setting. Example: invalid 20, highest recorded 14 and
                                // proposed 22 give 17.
                                dMin = (lInvalidSetting[iIndex] + LinearRegressY[LinearRegressY.Count - 1]) / 2.0;
                            }
                        }
                    }
                    else
                    {
                        bool fFoundLarger = false;
                        int iIndex = 0;
                        // Scanning from the top finds the closest invalid setting below
                        // InitialSetting.
                        for (int i = lInvalidSetting.Count - 1; i >= 0; i--)
                        {
                            if (lInvalidSetting[i] < InitialSetting)
                            {
                                fFoundLarger = true;
                                iIndex = i;
                                break;
                            }

                        }
                        if (fFoundLarger)
                        {
                            if (dMin <= lInvalidSetting[iIndex])
                            {
                                // LinearRegressY[0] is the lowest recorded setting after the sort.
                                dMin = (lInvalidSetting[iIndex] + LinearRegressY[0]) / 2.0;
                            }
                        }
                    }
                }


                return dMin;
            }

            return 0;
        }


        /// <summary>
        /// Uses the same sort, bracket midpoint and invalid-setting cap as
        /// GetNextSettingFromBinaryMethod, but the outward step starts from the edge of the
        /// recorded settings and its direction follows the sign of the last error instead of the
        /// point count.
        /// </summary>
        public double GetNextSettingFromBinarySearchMethod(double dTarget, double dErrorPercent)
        {



            bool bInsertNext = false;
            for (int i = 0; i < LinearRegressX.Count; i++)
            {
                for (int j = i; j < LinearRegressY.Count; j++)
                {
                    if (LinearRegressY[i] > LinearRegressY[j])
                    {
                        double dTemp = LinearRegressX[j];
                        LinearRegressX[j] = LinearRegressX[i];
                        LinearRegressX[i] = dTemp;
                        double dSwap = LinearRegressY[j];
                        LinearRegressY[j] = LinearRegressY[i];
                        LinearRegressY[i] = dSwap;
                    }
                }
            }

            for (int i = 0; i < LinearRegressX.Count - 1; i++)
            {
                if (!InverseRelation)
                {
                    if (TargetValue > LinearRegressX[i] && TargetValue < LinearRegressX[i + 1])
                    {
                        bInsertNext = true;
                        return (LinearRegressY[i] + LinearRegressY[i + 1]) / 2.0;
                    }
                }
                else
                {
                    if (TargetValue < LinearRegressX[i] && TargetValue > LinearRegressX[i + 1])
                    {
                        bInsertNext = true;
                        return (LinearRegressY[i] + LinearRegressY[i + 1]) / 2.0;
                    }
                }

            }
            if (!bInsertNext)//no insertion
            {
                int iCounter = LinearRegressX.Count;

                int iSign = -1;
                // A positive error means the result is above target, which normally asks for a
                // lower setting. InverseRelation flips that below.
                if (dErrorPercent < 0)
                {
                    iSign = 1;
                }

                if (LinearRegressX.Count > 0)
                {
                    // Every third point reverses the direction so a search heading the wrong way
                    // turns round. Example: an error of +5% with 3 points gives +1 instead of -1.
                    if (LinearRegressX.Count % 3 == 0)
                    {
                        iSign = -iSign;
                    }
                }

                if (InverseRelation)
                {
                    iSign = -iSign;
                }

                // Stepping down extends below the lowest recorded setting, stepping up above the
                // highest. With settings 5 and 8 and PIDGain 2, sign -1 gives 3 and sign +1 gives
                // 10.
                double dMin = LinearRegressY.Min() + iSign * PIDGain;
                if (iSign > 0)
                {
                    dMin = LinearRegressY.Max() + iSign * PIDGain;
                }

                DebugConsole.FWDebug.Print("CalSetting = " + dMin.ToString());

                // Same cap against the nearest invalid setting as in the binary method, still
                // judged relative to InitialSetting.
                if (lInvalidSetting.Count != 0)
                {
                    if (dMin > InitialSetting)
                    {
                        bool fFoundLarger = false;
                        int iIndex = 0;
                        for (int i = 0; i < lInvalidSetting.Count; i++)
                        {
                            if (lInvalidSetting[i] > InitialSetting)
                            {
                                fFoundLarger = true;
                                iIndex = i;
                                break;
                            }

                        }
                        if (fFoundLarger)
                        {
                            if (dMin >= lInvalidSetting[iIndex])
                            {
                                dMin = (lInvalidSetting[iIndex] + LinearRegressY[LinearRegressY.Count - 1]) / 2.0;
                            }
                        }
                    }
                    else
                    {
                        bool fFoundLarger = false;
                        int iIndex = 0;
                        for (int i = lInvalidSetting.Count - 1; i >= 0; i--)
                        {
                            if (lInvalidSetting[i] < InitialSetting)
                            {
                                fFoundLarger = true;
                                iIndex = i;
                                break;
                            }

                        }
                        if (fFoundLarger)
                        {
                            if (dMin <= lInvalidSetting[iIndex])
                            {
                                dMin = (lInvalidSetting[iIndex] + LinearRegressY[0]) / 2.0;
                            }
                        }
                    }
                }


                return dMin;
            }

            return 0;
        }


        /// <summary>
        /// Treats dTarget as decibels: converts it to a linear ratio, runs the regression method on
        /// that, and converts the returned setting back to decibels. A target of 6 dB becomes about
        /// 1.995, and a returned setting of 2 becomes about 6.02 dB; a returned setting of zero or
        /// below gives negative infinity or NaN from Math.Log10.
        /// </summary>
        public double GetNextSettingFromDBGainMethod(double dTarget, double dError)
        {
            double dTargetg = Math.Pow(10, dTarget / 20.0);
            double ReturnSetting = GetNextSettingFromLinearRegressionMethod(dTargetg, dError);
            return 20 * Math.Log10(ReturnSetting);
        }

        /// <summary>
        /// Drops up to three outlier points from listModResults/listModSettings: each point's
        /// setting is compared with the setting the current fit predicts for its result, and points
        /// more than 30% off become candidates. It does nothing with fewer than 7 points and
        /// removes only while more than 4 points stay unflagged.
        /// </summary>
        public void ReAdjustPointValidity()
        {
            // These are the same list objects as the fields, so the removals below change the
            // fields.
            List<double> listR = this.listModResults;
            List<double> listS = this.listModSettings;

            List<double> stat = new List<double>();
            List<int> lWrongAt = new List<int>();

            FWAppObj.UpdateRunStats("Points adjust Start:\n");
            if (listR.Count < 7)
            {
                return;
            }

            FWAppObj.UpdateRunStats("Points adjust:\n");
            int count = 0;
            for (int i = 0; i < listR.Count; i++)
            {
                double dTarget = LinearRegression(listR[i]);
                double dReturn = listS[i];

                // Relative error against the predicted setting. Example: predicted 20 and recorded
                // 27 give 0.35, which exceeds 0.3 and flags the point; a predicted setting of 0
                // makes the division infinite or NaN.
                double dErr = Math.Abs(dReturn - dTarget) / dTarget;

                if (dErr > 0.3)
                {
                    FWAppObj.UpdateRunStats("Inconsistent pont: " + listS[i].ToString() + ", " + listR[i].ToString() + "\n");
                    lWrongAt.Add(i);
                    stat.Add(dErr);
                    count++;
                }

            }


            //sort
            for (int i = 0; i < stat.Count; i++)
            {
                // Adjacent swaps move larger errors toward the front, carrying each index along
                // with its error; the first entries are the ones removed.
                for (int j = i + 1; j < stat.Count; j++)
                {
                    if (stat[j] > stat[j - 1])
                    {
                        double dTemp = stat[j];
                        stat[j] = stat[j - 1];
                        stat[j - 1] = dTemp;
                        int iTemp = lWrongAt[j];
                        lWrongAt[j] = lWrongAt[j - 1];
                        lWrongAt[j - 1] = iTemp;
                    }
                }
            }

            // Removal needs more than 4 unflagged points. With 9 points and 3 flagged, 6 remain,
            // so up to 3 are removed.
            if (listR.Count - count > 4)
            {
                //remove at most 3 points
                FWAppObj.UpdateRunStats("Removing :\n");
                if (lWrongAt.Count > 0)
                {
                    // The removal count is the smaller of 3 and the number of flagged points.
                    int iLowerBondRmonve = Math.Min(3, lWrongAt.Count);

                    List<int> lWrongA = new List<int>();

                    for (int i = 0; i < iLowerBondRmonve; i++)
                    {
                        lWrongA.Add(lWrongAt[i]);
                    }

                    // Indices are sorted descending before removal. Each RemoveAt shifts the later
                    // entries down by one.
                    for (int i = 0; i < lWrongA.Count; i++)
                    {
                        for (int j = 1; j < lWrongA.Count; j++)
                        {
                            if (lWrongA[j] > lWrongA[j - 1])
                            {

                                int iTemp = lWrongA[j];
                                lWrongA[j] = lWrongA[j - 1];
                                lWrongA[j - 1] = iTemp;
                            }
                        }
                    }

                    for (int i = 0; i < lWrongA.Count; i++)
                    {
                        FWAppObj.UpdateRunStats(listModSettings[i] + "," + listModResults[i] + "\n");
                        // Both lists are removed at the same index so result and setting pairs
                        // stay aligned.
                        listModResults.RemoveAt(lWrongA[i]);
                        listModSettings.RemoveAt(lWrongA[i]);
                    }
                }
            }

        }

        /// <summary>
        /// Ordinary least-squares fit of setting (y) against result (x) over
        /// listModResults/listModSettings, evaluated at dTarget to predict the setting that would
        /// give that result; the lists are read without being changed.
        /// </summary>
        public double LinearRegression(double dTarget)
        {
            const double MAXRANGE = 9.0E36;
            double Value = MAXRANGE;
            List<double> lResults = listModResults;
            List<double> SettingResults = listModSettings;

            DebugConsole.FWDebug.Print("Start Linear Regression");

            double sumXi = 0;
            double sumYi = 0;
            double sumXiYi = 0;

            for (int i = 0; i < SettingResults.Count; i++)
            {
                DebugConsole.FWDebug.Print("Point " + lResults[i] + " | " + SettingResults[i] + "\n");

            }

            for (int i = 0; i < lResults.Count; i++)
            {
                double x = lResults[i];
                double y = SettingResults[i];

                sumXi += x;
                sumYi += y;
                sumXiYi += x * y;
            }

            double dsumXi_sumYi = sumXi * sumYi;
            // Slope M = (n*sum(xy) - sum(x)*sum(y)) / (n*sum(x*x) - sum(x)^2) and intercept c =
            // (sum(y) - M*sum(x)) / n. Example points (result, setting) (1,10), (2,20), (3,30):
            // sum(x)=6, sum(y)=60, sum(xy)=140, sum(x*x)=14, so M = 60/6 = 10, c = 0 and a target
            // of 2.5 gives 25.
            double up = lResults.Count * sumXiYi - dsumXi_sumYi;


            double sumXi2 = sumXi * sumXi;
            double sumXi2count = 0;
            for (int i = 0; i < lResults.Count; i++)
            {
                sumXi2count += (lResults[i] * lResults[i]);
            }

            double sumXi2Part = lResults.Count * sumXi2count - sumXi2;
            // If all results are equal the denominator is 0, and with no points n is 0; double
            // division then yields infinity or NaN instead of throwing.
            double M = up / sumXi2Part;
            double c = (sumYi - M * sumXi) / lResults.Count;

            Value = M * dTarget + c;


            return Value;

        }


        /// <summary>
        /// Seeds the search with a prepared table holding Setting and Result lists of equal length;
        /// a null table, a missing key or unequal lengths throw AppFrameworkException.
        /// </summary>
        public void OverWriteRegressionPoints(Dictionary<string, List<double>> lTable)
        {
            if (lTable != null)
            {
                if (lTable.ContainsKey("Setting") && lTable.ContainsKey("Result"))
                {
                    if (lTable["Setting"].Count == lTable["Result"].Count)
                    {
                        // LinearRegressX/LinearRegressY take the caller's list objects by
                        // reference, so later additions and sorts in RunTest change the caller's
                        // lists too; the listMod lists receive the values appended after any
                        // points already there.
                        LinearRegressX = lTable["Result"];
                        LinearRegressY = lTable["Setting"];
                        if (listModResults == null)
                        {
                            listModResults = new List<double>();
                            listModSettings = new List<double>();
                        }
                        listModResults.AddRange(LinearRegressX);
                        listModSettings.AddRange(LinearRegressY);
                    }
                    else
                    {
                        throw new AppFrameworkException("Regression table cannot be overwritten");
                    }
                }
                else
                {
                    throw new AppFrameworkException("Regression table cannot be overwritten");
                }
            }
            else
            {
                throw new AppFrameworkException("Regression table cannot be overwritten");
            }
        }
        /// <summary>
        /// Tidies listModResults/listModSettings (sort by result, average repeated settings, drop a
        /// falling run) and then predicts the next setting: a proportional step from the last
        /// setting while fewer than 3 points exist, bracket midpoints or extrapolation once 7
        /// points exist, and otherwise a least-squares fit evaluated at dTarget.
        /// </summary>
        public double GetNextSettingFromLinearRegressionMethod(double dTarget, double dErrorPercent)
        {



            // Sorts both lists together by ascending result so adjacent entries can be tested for
            // bracketing dTarget.
            for (int i = 0; i < listModResults.Count; i++)
            {
                for (int j = i; j < listModResults.Count; j++)
                {
                    if (listModResults[i] > listModResults[j])
                    {
                        double dTemp = listModResults[i];
                        double dtemp1 = listModSettings[i];
                        listModResults[i] = listModResults[j];
                        listModSettings[i] = listModSettings[j];
                        listModResults[j] = dTemp;
                        listModSettings[j] = dtemp1;
                    }
                }
            }

            // With more than 4 points, each group of equal settings gets the mean of its results.
            // Example: setting 10 measured as 1.0 and 1.2 leaves both entries at 1.1; the loops
            // stop one short of the end, so the last entry takes no part.
            if (listModSettings.Count > 4)
            {

                //average the results of identical settings
                for (int i = 0; i < listModSettings.Count - 1; i++)
                {
                    List<int> listDupIndex = new List<int>();

                    for (int j = 0; j < listModSettings.Count - 1; j++)
                    {
                        if (listModSettings[j] == listModSettings[i])
                        {
                            listDupIndex.Add(j);
                        }
                    }

                    if (listDupIndex.Count > 1) //found more than one
                    {
                        double dTotal = 0.0;
                        for (int j = 0; j < listDupIndex.Count; j++)
                        {
                            dTotal = listModResults[listDupIndex[j]] + dTotal;
                        }

                        double dAvg = dTotal/listDupIndex.Count;

                        for (int j = 0; j < listDupIndex.Count; j++)
                        {
                            listModResults[listDupIndex[j]] = dAvg;
                        }
                    }
                }
            }


            // Counts results above and below dTarget; a result equal to it counts in neither.
            int iMore = 0;
            int iLess = 0;

            for (int i = 0; i < listModResults.Count; i++)
            {
                if (listModResults[i] > dTarget)
                {
                    iMore++;
                }
                if (listModResults[i] < dTarget)
                {
                    iLess++;
                }
            }

            // The bracket and extrapolation shortcuts apply only when the two counts differ and at
            // least 7 points exist.
            if (Math.Abs(iMore - iLess) >= 1)
            {
                if (listModResults.Count >= 7)
                {
                    for (int i = 0; i < listModResults.Count - 1; i++)
                    {
                        // Results are sorted, so the first adjacent pair straddling dTarget yields
                        // the midpoint of their settings.
                        if (listModResults[i] < dTarget && listModResults[i + 1] > dTarget)
                        {
                            return (listModSettings[i] + listModSettings[i + 1]) / 2.0;
                        }

                    }
                }

                if (listModResults.Count >= 7)
                {
                    if (!InverseRelation)
                    {
                        if (iMore == 0)
                        {
                            // Nothing above target: extend beyond the highest-result setting by at
                            // most 0.4 of PIDGain. Example: last setting 50, its result 0.8,
                            // target 1.0 and PIDGain 100 give min(0.4, 0.8) = 0.4, so 90.
                            return listModSettings[listModSettings.Count - 1] + (Math.Min(0.4, listModResults[listModSettings.Count - 1] / dTarget)) * PIDGain;
                        }
                        else if (iLess == 0)
                        {
                            // Nothing below target: step below the lowest-result setting by the
                            // same rule.
                            return listModSettings[0] - (Math.Min(0.4, listModResults[0] / dTarget)) * PIDGain;
                        }
                    }
                }


            }


            // With 7 or more points, the first place where the setting falls as the result rises
            // (rises, for InverseRelation) is examined; if the setting at i is also beyond the
            // next three, entries i+1 and i are removed, higher index first so i stays valid.
            if (listModSettings.Count >= 7) //Recalibrate points that is off
            {
                for (int i = 0; i < listModSettings.Count - 1; i++)
                {

                    if (!InverseRelation)
                    {
                        try
                        {
                            // In the normal direction the scan stops at the first descent whether
                            // or not anything is removed. Near the end, i + 2 or i + 3 lies past
                            // the list, the index throws ArgumentOutOfRangeException and the empty
                            // catch moves on to the next i.
                            if (listModSettings[i] > listModSettings[i + 1])
                            {
                                if (listModSettings[i] > listModSettings[i + 2])
                                {
                                    if (listModSettings[i] > listModSettings[i + 3])
                                    {
                                        listModSettings.RemoveAt(i + 1);
                                        listModResults.RemoveAt(i + 1);
                                        listModSettings.RemoveAt(i);
                                        listModResults.RemoveAt(i);
                                    }
                                }

                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {

                        try
                        {
                            // In the inverse direction the scan stops only after a removal.
                            if (listModSettings[i] < listModSettings[i + 1])
                            {
                                if (listModSettings[i] < listModSettings[i + 2])
                                {
                                    if (listModSettings[i] < listModSettings[i + 3])
                                    {
                                        listModSettings.RemoveAt(i + 1);
                                        listModResults.RemoveAt(i + 1);
                                        listModSettings.RemoveAt(i);
                                        listModResults.RemoveAt(i);
                                        break;
                                    }
                                }

                                
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }




                }

            }

            double Value = 9.0E36;
            List<double> lResults = listModResults;
            List<double> SettingResults = listModSettings;

            // This branch is chosen by the LinearRegressY count, not the listMod count; RunTest
            // records a point before each call, so LinearRegressY is not empty on that path.
            if (LinearRegressY.Count < 3)
            {


                // Proportional step: the error percent becomes a fraction capped at 0.4 above,
                // times PIDGain, negated so a high result lowers the setting. With PIDGain 100,
                // +10% gives -10, +60% is capped to -40, and -80% gives +80 because negative
                // errors are not capped.
                double dErr = -(PIDGain * Math.Min(dErrorPercent / 100.0, 0.4));
                DebugConsole.FWDebug.Print("next interval: " + dErr.ToString());
                // InverseRelation reverses the step direction.
                if (InverseRelation)
                {
                    dErr = -dErr;
                }
                Value = LinearRegressY[LinearRegressY.Count - 1] + dErr;

                DebugConsole.FWDebug.Print("next setting: " + Value.ToString());
            }
            else
            {

                DebugConsole.FWDebug.Print("Start Linear Regression");

                double sumXi = 0;
                double sumYi = 0;
                double sumXiYi = 0;



                for (int i = 0; i < SettingResults.Count; i++)
                {
                    DebugConsole.FWDebug.Print("Point " + lResults[i] + " | " + SettingResults[i] + "\n");

                }

                for (int i = 0; i < lResults.Count; i++)
                {
                    double x = lResults[i];
                    double y = SettingResults[i];

                    sumXi += x;
                    sumYi += y;
                    sumXiYi += x * y;
                }

                double dsumXi_sumYi = sumXi * sumYi;
                double up = lResults.Count * sumXiYi - dsumXi_sumYi;


                double sumXi2 = sumXi * sumXi;
                double sumXi2count = 0;
                for (int i = 0; i < lResults.Count; i++)
                {
                    sumXi2count += (lResults[i] * lResults[i]);
                }


                // Same least-squares slope and intercept as LinearRegression, here over the
                // sorted, averaged and pruned lists.
                double sumXi2Part = lResults.Count * sumXi2count - sumXi2;
                double M = up / sumXi2Part;
                double c = (sumYi - M * sumXi) / lResults.Count;

                Value = M * dTarget + c;
                if (listModSettings != null)
                {
                    if (listModSettings.Count == 1)
                    {
                        Value = Value * 1.2;
                    }
                }

                DebugConsole.FWDebug.Print("Expected Setting: " + Value.ToString());
            }

            return Value;
        }

     

        /// <summary>
        /// Signed percent error of a result against the TargetValue field: 1.1 against 1.0 gives
        /// 10. A TargetValue of 0 gives infinity or NaN.
        /// </summary>
        public double GetError(double dResult)
        {
            return (dResult - TargetValue) / TargetValue * 100;
        }



        /// <summary>
        /// Splits a command line at spaces outside double quotes by turning those spaces into
        /// newlines and splitting there. Quotes stay in the tokens and repeated spaces give empty
        /// tokens: MINSTEP=5 NAME="a b" gives MINSTEP=5 and NAME="a b".
        /// </summary>
        private string[] ParseArguments(string commandLine)
        {
            char[] parmChars = commandLine.ToCharArray();
            bool inQuote = false;
            for (int index = 0; index < parmChars.Length; index++)
            {
                if (parmChars[index] == '"')
                    inQuote = !inQuote;
                if (!inQuote && parmChars[index] == ' ')
                    parmChars[index] = '\n';
            }
            return (new string(parmChars)).Split('\n');
        }
        // example of arguments
        // this.Arguments = " MINSTEP=5"
        public override bool RunTest()
        {

            //Argument Parsing**********************************
            try
            {
                // Arguments are KEY=VALUE pairs; only MINSTEP and DRAWTABLE are read, with keys
                // matched ignoring case and surrounding spaces. Any parse error, such as a
                // non-number or a matching key without '=', is swallowed and leaves the remaining
                // tokens unread.
                if (!string.IsNullOrEmpty(Arguments))
                {
                    string[] all_arguments = ParseArguments(Arguments);
                    foreach (string s in all_arguments)
                    {
                        string[] token = s.Split('=');
                        if (token[0].Trim().ToUpper() == "MINSTEP")
                        {
                            MinSteps = int.Parse(token[1].Trim());
                        }

                        if (token[0].Trim().ToUpper() == "DRAWTABLE")
                        {
                            // DRAWTABLE becomes true only for the value TRUE in any case.
                            DrawTable = (token[1].ToUpper().Trim()=="TRUE");
                        }

                    }

                }
            }
            catch (Exception)
            {

            }

            //Other Property Parsing
            int iMaxSameSettingTrialCount = 3;
            try
            {
                // The value is parsed as a double and truncated, so 3.9 gives 3; a missing key or
                // bad value keeps the default of 3.
                iMaxSameSettingTrialCount = (int)double.Parse(CalProperty["CalMaximumSameSettingTrial"]);
            }
            catch (Exception)
            {
            }

            try
            {
                // The variable name is the current test tag followed by CompareMin, and only the
                // exact string True enables it.
                if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "CompareMin") == "True")
                {
                    CompareMin = true;
                }
            }
            catch (Exception)
            {

            }


            //Start Test


            double measureResult = 9.0E+37;
            // Handlers for the whole run: AppFrameworkException leaves as a plain Exception with
            // the same message, a user stop offers to keep the closest point, and any other
            // exception is shown in a Cal Error box and rethrown as AppFrameworkException. An
            // exception thrown inside one of these handlers is not caught by the others.
            try
            {


                double initTarget = this.TargetValue;
                // A target sitting exactly on a limit is moved 10% of the span inward. With
                // MinLimit 1 and MaxLimit 2, a target of 1 becomes 1.1 and a target of 2 becomes
                // 1.9.
                if (this.TargetValue == MinLimit)
                {
                    this.TargetValue = MinLimit + ((MaxLimit - MinLimit) * 0.1);
                }
                if (this.TargetValue == MaxLimit)
                {
                    this.TargetValue = MaxLimit - ((MaxLimit - MinLimit) * 0.1);
                }


                FWAppObj.ClearLiveUpdateWindows();
                // Collects every recorded (setting, result) pair for the live plot, the final
                // trend chart and the optional table.
                oDataPlot = new CalDataPlot();
                oDataPlot.TestConditionTag = TagCondition;
                oDataPlot.TestTag = FWAppObj.GetCurrentTestTag();
                oDataPlot.Description = PlotDataDescription;
                oDataPlot.Value = PlotDataValue;

                int iIteration = 0;

                int iCount = 0;


                // The equipment objects are cast to the scope and BERT interfaces; an object of
                // another type throws InvalidCastException, which reaches the generic handler.
                IOscilloscope oOcsltScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                IBertScope oBertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);
                // BERT preparation: an optional GPIB command file, then an optional pattern file.
                if (BertInitGPIBFile != "")
                {
                    oBertScope.LoadGPIBCommandFromFile(BertInitGPIBFile);
                    FWAppObj.UpdateRunStats("Loading Bert initial setup sequence: " + BertInitGPIBFile + "\n");

                }
                FWAppObj.SetCheckCancelPoint();
                if (BertPatternFile != "")
                {
                    oBertScope.LoadPatternFile(BertPatternFile);
                }
                FWAppObj.UpdateRunStats("Loading Scope Setup File " + ScopeSetupFile + "\n");
                FWAppObj.SetCheckCancelPoint();
                // When the variable SkipDefaultSetupInStandardCal is True, DefaultSetup is skipped
                // and SupportSkipDefaultSetupInStandardCal is set to True; otherwise DefaultSetup
                // runs before the setup file is recalled.
                if (FWAppObj.GetVar("SkipDefaultSetupInStandardCal") == "True")
                {
                    FWAppObj.SetVar("SupportSkipDefaultSetupInStandardCal", "True");
                }
                else
                {
                    oOcsltScope.DefaultSetup();
                }
                FWAppObj.SetCheckCancelPoint();

                if (!string.IsNullOrEmpty(ScopeSetupFile))
                {
                    oOcsltScope.RecallSetup(ScopeSetupFile);
                }

                FWAppObj.SetCheckCancelPoint();
                // The GPIB command file runs after the recalled setup, and Wait follows it before
                // the setup hook runs.
                if (ScopeInitGPIBFile != "")
                {
                    oOcsltScope.LoadGPIBCommandFromFile(ScopeInitGPIBFile);
                    oOcsltScope.Wait();
                }

                if (ActionAfterScopeSetupFile != null)
                {
                    ActionAfterScopeSetupFile();
                }

                // Filled only in fast-autoscale mode and reused by the per-iteration AutoScaleFast
                // call.
                List<string> listChannels = new List<string>();

            



                // Fast mode switches off raw channels not listed as CHANn among the processed
                // channels, then autoscales raw and processed channels in one call. With raw {1,
                // 3} and processed {Math1}, channels 1 and 3 go off and the list is 1, 3, Math1.
                if (FastAutoScale)
                {
                    //Get all channel list

                    foreach( int iCh in lRawChannels)
                    {
                        listChannels.Add(iCh.ToString());
                    }

                    if (lProccessChannels != null)
                    {
                        //Switch Off Unused Channels
                        for (int i = 0; i < lRawChannels.Count; i++)
                        {
                            bool fResult = true;
                            for (int ip = 0; ip < lProccessChannels.Count; ip++)
                            {
                                if (lProccessChannels[ip].ToUpper() == "CHAN" + lRawChannels[i])
                                {
                                    fResult = false;
                                }
                            }
                            if (fResult)
                            {
                                oOcsltScope.SwitchOff(lRawChannels[i].ToString());
                            }
                            
                        }
                    }

                    if (lProccessChannels != null)
                    {
                        foreach (string str in lProccessChannels)
                        {
                            listChannels.Add(str);
                        }
                    }
                    
                    oOcsltScope.AutoScaleFast(listChannels.ToArray(), FastAutoScaleFactor);

                    FWAppObj.SetCheckCancelPoint();
                }
                else
                {
                    // Slow mode runs AutoSet on each raw channel and then switches it off unless
                    // it is listed as CHANn among the processed channels.
                    for (int i = 0; i < lRawChannels.Count; i++)
                    {
                        oOcsltScope.AutoSet(lRawChannels[i].ToString());
                        FWAppObj.SetCheckCancelPoint();
                        bool fResult = true;
                        if (lProccessChannels != null)
                        {
                            for (int ip = 0; ip < lProccessChannels.Count; ip++)
                            {
                                if (lProccessChannels[ip].ToUpper() == "CHAN" + lRawChannels[i])
                                {
                                    fResult = false;
                                }
                            }
                        }
                        if (fResult)
                        {
                            oOcsltScope.SwitchOff(lRawChannels[i].ToString());
                        }
                    }

                }


                DebugConsole.FWDebug.Print("Done Autoscale");

                if (ActionAfterAutoScale != null)
                {
                    ActionAfterAutoScale();
                }

                FWAppObj.SetCheckCancelPoint();
                //Calibration Loop
                DebugConsole.FWDebug.Print("After setup");

                // Sentinel read-back value that no real setting is expected to equal, so the first
                // iteration never counts as a repeat.
                double dLastSetting = -93000000.0;
                // Counts consecutive iterations whose requested setting equals the setting read
                // back on the previous iteration.
                int lastSettingCount = 0;
                double nextSetting = InitialSetting;

                // Consecutive invalid results, reset by the next valid one; reaching iMaxIteration
                // stops the test.
                int iInoperableCount = 0;
                // Each pass applies and reads back a setting, reacquires, measures, validates,
                // records, tests for a match, computes the next setting and checks the trial
                // limits. Invalid results continue early without recording a point or counting an
                // iteration.
                while (true)
                {
                    FWAppObj.SetCheckCancelPoint();
                    // A next setting above 9.0E35 is treated as missing and replaced by
                    // InitialSetting grown 10% per iteration: InitialSetting 10 at iteration 3
                    // gives 13.
                    if (nextSetting > 9.0E35)
                    {
                        nextSetting = InitialSetting + 0.1 * iIteration * InitialSetting;
                    }

                    //Set the Setting in BERT

                    if (nextSetting == dLastSetting)
                    {
                        lastSettingCount++;
                        // On the iMaxSameSettingTrialCount-th repeat, and only the first time per
                        // instance, the setting is nudged by 1.2x (or to InitialSetting * 1.2 from
                        // zero) and the count restarts. Later repeats keep counting and trigger
                        // the trial-limit dialog once the count exceeds the limit.
                        if (lastSettingCount == iMaxSameSettingTrialCount)
                        {
                            //using another Calibration setting
                            if (iHit3TrialsCount == 0)
                            {
                                nextSetting = nextSetting = nextSetting * 1.2;
                                if (nextSetting == 0.0)
                                {
                                    nextSetting = InitialSetting * 1.2;
                                }
                                lastSettingCount = 0;
                                iHit3TrialsCount++;
                            }

                        }
                    }
                    else
                    {
                        lastSettingCount = 0;
                    }
                    
                    // Without SetSettingFunc the value goes to the BERT as command, space, value,
                    // followed by a 2 s settle.
                    if (SetSettingFunc == null)
                    {
                        oBertScope.WriteCmd(BertParameterCommand + " " + nextSetting.ToString());
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        SetSettingFunc(nextSetting);
                        DebugConsole.FWDebug.Print("SetSetting");
                    }

                    // Query setting
                    if (BertParameterQueryCommand == "")
                    {
                        BertParameterQueryCommand = BertParameterCommand + "?";
                    }

                    double dSetting = 9.0E36;
                    if (SettingQueryFunc == null)
                    {
                        string stSetting = "";
                        DebugConsole.FWDebug.Print("Bertquery");
                        stSetting = oBertScope.Query(BertParameterQueryCommand);
                        // Only the first space-separated token of the reply is parsed; a
                        // non-numeric reply throws FormatException, which reaches the generic
                        // handler.
                        dSetting = Double.Parse(stSetting.Split(' ')[0]);

                    }
                    else
                    {
                        DebugConsole.FWDebug.Print("Bertquery2");
                        dSetting = SettingQueryFunc();
                    }

                    // The read-back value, not the requested one, is what gets recorded and
                    // compared with the next request.
                    dLastSetting = dSetting;

                    FWAppObj.UpdateRunStats("Iteration " + iIteration + "\n");

                    // Values below 0.001 or above 10000 are logged in scientific notation with
                    // four decimals and the rest in fixed notation; negative values also take the
                    // scientific form.
                    if (dSetting < 0.001 || dSetting > 10000.0)
                    {
                        FWAppObj.UpdateRunStats("Cal Setting: " + dSetting.ToString("e4") + " " + Unit + "\n");
                    }
                    else
                    {
                        FWAppObj.UpdateRunStats("Cal Setting: " + dSetting.ToString("F4") + " " + Unit + "\n");
                    }



                    FWAppObj.SetCheckCancelPoint();
                    oBertScope.QueryStatus();
                    Thread.Sleep(1000);
                    oBertScope.FinalizeSetting();



                    //Execute Action after Setting
                    if (AutoScale && !DemoMode)
                    {

                        // The per-iteration autoscale repeats the setup choice, but in fast mode
                        // AutoScaleFast runs first and channels are switched off afterwards, the
                        // reverse of the setup order.
                        if (FastAutoScale)
                        {
                            oOcsltScope.AutoScaleFast(listChannels.ToArray(), FastAutoScaleFactor);
                            FWAppObj.SetCheckCancelPoint();

                            if (lProccessChannels != null)
                            {
                                //Switch Off Unused Channels
                                for (int i = 0; i < lRawChannels.Count; i++)
                                {
                                    bool fResult = true;
                                    for (int ip = 0; ip < lProccessChannels.Count; ip++)
                                    {
                                        if (lProccessChannels[ip].ToUpper() == "CHAN" + lRawChannels[i])
                                        {
                                            fResult = false;
                                        }
                                    }
                                    if (fResult)
                                    {
                                        oOcsltScope.SwitchOff(lRawChannels[i].ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < lRawChannels.Count; i++)
                            {
                                oOcsltScope.AutoSet(lRawChannels[i].ToString());
                                FWAppObj.SetCheckCancelPoint();
                                bool fResult = true;
                                if (lProccessChannels != null)
                                {
                                    if (lProccessChannels != null)
                                    {
                                        for (int ip = 0; ip < lProccessChannels.Count; ip++)
                                        {
                                            if (lProccessChannels[ip].ToUpper() == "CHAN" + lRawChannels[i])
                                            {
                                                fResult = false;
                                            }
                                        }
                                    }
                                }
                                if (fResult)
                                {
                                    oOcsltScope.SwitchOff(lRawChannels[i].ToString());
                                }
                            }


                        }

                        if (ActionAfterAutoScale != null)
                        {
                            ActionAfterAutoScale();

                        }

                    }

                    // DoMathDisplayFunc, when set, replaces switching on the processed channels.
                    if (DoMathDisplayFunc != null)
                    {
                        DoMathDisplayFunc();
                    }
                    else
                    {
                        if (lProccessChannels != null)
                        {
                            foreach (string procChan in lProccessChannels)
                            {
                                oOcsltScope.SwitchOn(procChan);
                            }
                        }
                    }

                    DebugConsole.FWDebug.Print("Wait");
                    FWAppObj.SetCheckCancelPoint();
                    // Wait, Stop and Clear are repeated twice with 1 s pauses before a fresh
                    // acquisition; the acquisition command itself is skipped in DemoMode.
                    oOcsltScope.Wait();
                    oOcsltScope.Stop();
                    Thread.Sleep(1000);
                    oOcsltScope.Clear();
                    oOcsltScope.Wait();
                    Thread.Sleep(1000);
                    FWAppObj.SetCheckCancelPoint();
                    oOcsltScope.Wait();
                    oOcsltScope.Stop();
                    Thread.Sleep(1000);
                    oOcsltScope.Clear();
                    Thread.Sleep(1000);
                    if (!DemoMode)
                    {
                        // AcquisitionNo 1 takes one single-shot acquisition; other values request
                        // that many waveforms.
                        if (AcquisitionNo == 1)
                        {
                            oOcsltScope.RunSingle();
                        }
                        else
                        {
                            oOcsltScope.AcquireWaveform(AcquisitionNo);
                        }
                    }
                    DebugConsole.FWDebug.Print("single\n");

                    Thread.Sleep(3000);

                    FWAppObj.SetCheckCancelPoint();




                    if (ActionBeforeMeasurement != null)
                    {
                        ActionBeforeMeasurement();
                    }



                    //Measure
                    if (!ComplexMeasurement)
                    {
                        try
                        {
                            // Repeats the scope query while the value exceeds 9.0E35, up to
                            // iMeasureWaitCount times with a 2 s pause each, keeping the large
                            // value after the last try. With iMeasureWaitCount 0 no query is made
                            // and measureResult keeps its previous value.
                            int iCheckValidCounter = 0;
                            while (iCheckValidCounter < iMeasureWaitCount)
                            {
                                FWAppObj.SetCheckCancelPoint();
                                string sResult = oOcsltScope.Query(ScopeMeasProcedure);
                                Thread.Sleep(2000);
                                // A reply that does not parse throws FormatException, which passes
                                // both catch clauses below and reaches the outer generic handler.
                                measureResult = Double.Parse(sResult);
                                if (measureResult > 9.0E35)
                                {

                                }
                                else
                                {
                                    break;
                                }
                                iCheckValidCounter++;
                            }
                            // Above 5.0E+10 without ActionHandleResult the measurement fails here;
                            // this AppFrameworkException is caught just below and replaced by the
                            // generic retrieval message.
                            if (measureResult > 5.0E+10)
                            {
                                if (ActionHandleResult == null)
                                {
                                    FWAppObj.SetCheckCancelPoint();
                                    throw new AppFrameworkException("Error: Invalid Result in " + this.TestName);
                                }
                            }
                        }
                        catch (AppFrameworkException)
                        {

                            throw new AppFrameworkException("Error in retrieving measurement.");
                        }
                        catch (AppFrameworkUserStopException)
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }
                    }
                    else
                    {
                        DebugConsole.FWDebug.Print("queryfunc\n");
                        // QueryFunc must be set when ComplexMeasurement is true; its result skips
                        // the retry loop and the 5.0E+10 check.
                        measureResult = QueryFunc();
                    }

                    DebugConsole.FWDebug.Print("Result = " + measureResult.ToString());
                    DebugConsole.FWDebug.Print("endofquery\n");

                    // Handle Error if no result
                    if (measureResult > 9.0E+36)
                    {
                        DebugConsole.FWDebug.Print("Invalid Result");
                        FWAppObj.SetCheckCancelPoint();


                        // A result above 9.0E36 aborts unless ActionHandleResult is set; with a
                        // handler the value still goes on to the validity check and, if accepted,
                        // is recorded.
                        if (ActionHandleResult == null)  // Abort if no implementation found to handle the result found.
                        {
                            throw new Exception("Error: Invalid Result returned!");
                        }
                        else
                        {
                            ActionHandleResult(measureResult);
                        }

                    }

                    // CheckIfResultValidFunc is called twice per iteration, once to reset the
                    // invalid counter and once to branch, so it should give the same answer both
                    // times.
                    if (CheckIfResultValidFunc != null)
                    {
                        if (CheckIfResultValidFunc(measureResult))   // Reset count if result is valid
                        {
                            iInoperableCount = 0;
                        }
                        DebugConsole.FWDebug.Print("Invalid Count " + iInoperableCount.ToString());
                        if (!CheckIfResultValidFunc(measureResult))
                        {
                            //invalid point
                            if (lInvalidSetting.Count == 0)
                            {
                                // The first invalid setting seeds the list; later ones are
                                // inserted after the last smaller entry, keeping lInvalidSetting
                                // ascending for the binary methods.
                                lInvalidSetting.Add(nextSetting);
                            }
                            //Sort
                            for (int i = lInvalidSetting.Count - 1; i >= 0; i--)
                            {
                                if (nextSetting > lInvalidSetting[i])
                                {
                                    lInvalidSetting.Insert(i + 1, nextSetting);
                                    break;
                                }
                            }
                            //invalid Point
                            iInoperableCount++;
                            // Stops after iMaxIteration consecutive invalid results.
                            if (iMaxIteration == iInoperableCount)
                            {
                                {
                                    string s = FWAppObj.ShowMessage("Attempts to read measurement results are not successful.", "Invalid trials", "OK");
                                    throw new AppFrameworkException("Test will Stop now");
                                }
                            }

                            //check which  is max result
                            double LowestSetting = 9.0E+36;
                            // The lowest and highest recorded settings bound the retry step; with
                            // no points both fall back to InitialSetting.
                            double HighestSetting = -9.0E+36;
                            int foundLowestSetting = -1;
                            int foundHighestSetting = -1;
                            for (int i = 0; i < LinearRegressY.Count; i++)
                            {
                                if (LinearRegressY[i] <= LowestSetting)
                                {
                                    LowestSetting = LinearRegressY[i];
                                    foundLowestSetting = i;
                                }
                                if (LinearRegressY[i] >= HighestSetting)
                                {
                                    HighestSetting = LinearRegressY[i];
                                    foundHighestSetting = i;
                                }
                            }
                            if (LowestSetting > 9.0E+35)
                            {
                                LowestSetting = InitialSetting;
                            }
                            if (HighestSetting < -9.0E+35)
                            {
                                HighestSetting = InitialSetting;
                            }


                            // Retry step scale. With recorded points it is 0.5 squared once per
                            // invalid count: 0.25 after one, 0.0625 after two. With none it
                            // alternates and grows: counts 1, 2, 3, 4 give 1, -2, 2, -3.
                            double dMulti = 1.0;
                            if (LinearRegressY.Count > 0)
                            {
                                dMulti = 0.5;
                                for (int i = 0; i < iInoperableCount; i++)
                                {
                                    dMulti = dMulti * dMulti;
                                }
                            }
                            else
                            {
                                dMulti = (iInoperableCount / 2) + 1;
                                if (LinearRegressY.Count == 0)
                                {
                                    if (iInoperableCount % 2 == 0)
                                    {
                                        dMulti = -dMulti;
                                    }
                                }
                            }


                            // BINARYTREE moves the invalid setting beyond the recorded range by
                            // PIDGain times the scale and retries; a setting inside the range is
                            // retried unchanged. With no points, InitialSetting 10 and PIDGain 2,
                            // the first invalid result moves 10 to 12 and the second moves 12 to
                            // 10 - 4 = 6.
                            if (SearchMethod == "BINARYTREE")
                            {
                                if (nextSetting >= HighestSetting)
                                {
                                    nextSetting = HighestSetting + PIDGain * dMulti;
                                }
                                else if (nextSetting < LowestSetting)
                                {
                                    nextSetting = LowestSetting - PIDGain * dMulti;
                                }

                                FWAppObj.UpdateRunStats("Invalid results returned. Restarting iteration... ");
                                DebugConsole.FWDebug.Print("Result Not Valid in linear method\n");
                                continue;
                            }



                            DebugConsole.FWDebug.Print("Result Not Valid");
                            // Other methods retreat by 20% of InitialSetting, down when the
                            // setting is at least 0.5 and up otherwise, measured from the current
                            // setting when nothing is recorded and from the first recorded setting
                            // otherwise.
                            if (!(LinearRegressX.Count > 0))
                            {
                                if (nextSetting >= 0.5)
                                {
                                    nextSetting -= 0.2 * InitialSetting;
                                }
                                else
                                {
                                    nextSetting += 0.2 * InitialSetting;
                                }
                            }
                            else
                            {
                                if (nextSetting >= 0.5)
                                {
                                    nextSetting = LinearRegressY[0] - 0.2 * InitialSetting;
                                }
                                else
                                {
                                    nextSetting = LinearRegressY[0] + 0.2 * InitialSetting;
                                }
                            }
                            iCount++;
                            // From the fourth consecutive invalid result on, the user is asked
                            // each time whether to go on, and No cancels the test.
                            if (iCount > 3)
                            {
                                string s = FWAppObj.ShowMessage("Attempts to read measurement results are not successful after 4 trials.\nWould you like to continue calibration?", "Invalid trials", "YesNo");
                                if (s == "No")
                                {

                                    throw new AppFrameworkException("User has cancelled the test.");
                                }


                            }
                            FWAppObj.UpdateRunStats("Invalid results returned. Restarting iteration... ");
                            // ActionHandleResult also receives every invalid result, so a result
                            // above 9.0E36 that fails validation reaches it twice.
                            if (ActionHandleResult != null)
                            {
                                ActionHandleResult(measureResult);
                            }

                            continue;

                        }
                    }

                    // A valid result resets the run of invalid trials that triggers the prompt.
                    iCount = 0;


                    FWAppObj.SetCheckCancelPoint();

                    // Scaling happens after all validity checks, so those checks see the raw value
                    // while limits, logs, plots and the search see the scaled one.
                    measureResult = measureResult * ResultMultiplier;

                    oDataPlot.AddData(dSetting.ToString(), measureResult.ToString());

                    double diff = measureResult - TargetValue;
                    double ErrorPercent = GetError(measureResult);

                    ((TestEquipmentObj.Equipment)oOcsltScope).LiveUpdateAllScreenshots();

                    iImageLogCount++;
                    // Each iteration saves a numbered screenshot under the log folder of the
                    // application data path, named from TagCondition, CalTag and the counter.
                    oOcsltScope.CaptureScreenshot(FWAppObj.GetAppAppDataPath() + "\\log\\img_" + TagCondition + "_" + CalTag + iImageLogCount.ToString() + ".png");

                    if (measureResult < 0.001 || measureResult > 10000.0)
                    {
                        FWAppObj.UpdateRunStats(ResultString + ": " + measureResult.ToString("e4") + " " + MeasUnit + "\n");
                    }
                    else
                    {
                        FWAppObj.UpdateRunStats(ResultString + ": " + measureResult.ToString("F4") + " " + MeasUnit + "\n");
                    }

                    


                    if (SearchMethod.ToUpper() != "CALTABLE")
                    {
                        FWAppObj.UpdateRunStats("Error Percentage: " + ErrorPercent.ToString("F4") + "\n");

                        if (MaxLimit < 0.001 || MaxLimit > 10000.0)
                        {
                            FWAppObj.UpdateRunStats("Max Limit: " + MaxLimit.ToString("e4") + " " + MeasUnit + "\n");
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats("Max Limit: " + MaxLimit.ToString("F4") + " " + MeasUnit + "\n");
                        }

                        if (MinLimit < 0.001 || MinLimit > 10000.0)
                        {
                            FWAppObj.UpdateRunStats("Min Limit: " + MinLimit.ToString("e4") + " " + MeasUnit + "\n");
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats("Min Limit: " + MinLimit.ToString("F4") + " " + MeasUnit + "\n");
                        }
                       
                    }

                    // The point goes into both list pairs: LinearRegressX/LinearRegressY for the
                    // binary methods and the final choice, listModResults/listModSettings for the
                    // regression method.
                    LinearRegressX.Add(measureResult);
                    LinearRegressY.Add(dSetting);

                    LastSetting.Add(dSetting);
                    listModSettings.Add(dSetting);
                    listModResults.Add(measureResult);

                    // The live plot is rebuilt from all points each iteration and pushed to the
                    // Calibration Plot window.
                    if (PlotChart)
                    {
                        PlotChart oLivePlotChart = new PlotChart();
                        oLivePlotChart.TestTag = oDataPlot.TestTag + "_" + oDataPlot.TestConditionTag;
                        oLivePlotChart.MaxX = this.MaxX;
                        oLivePlotChart.MinX = this.MinX;
                        oLivePlotChart.MaxY = this.MaxY;
                        oLivePlotChart.MinY = this.MinY;
                        oLivePlotChart.IsYLogPlot = this.IsYLogPlot;

                        string settingUnit = "Setting";
                        if (!string.IsNullOrEmpty(Unit))
                        {
                            settingUnit = "Setting(" + Unit + ")";
                        }




                        string chartName = "";
                        if (!string.IsNullOrEmpty(CalParam))
                        {
                            chartName = CalParam;
                        }
                        System.Windows.Forms.Control plotControl = oLivePlotChart.GetChartPlotControl(CalParam, settingUnit, "Measured", oDataPlot.lSettings, oDataPlot.lMeasured, MeasUnit);



                        FWAppObj.LiveUpdateFormControl("Calibration Plot", plotControl);

                    }

                    if (SearchMethod.ToUpper() != "CALTABLE")
                    {
                        // A match is a scaled result within MinLimit..MaxLimit inclusive; the gold
                        // values are recorded only while CalResult is still above 9.0E35, and
                        // ActionAfterResultMatch runs for the in-window result either way.
                        if (measureResult >= this.MinLimit && measureResult <= this.MaxLimit && !bFoundGoldSetting)
                        {
                            if (CalResult > 9.0E35)
                            {
                                bFoundGoldSetting = true;
                                dGoldResultMatch = measureResult;
                                dGoldSetting = dSetting;
                                CalResult = dGoldSetting;
                                FWAppObj.UpdateRunStats("Matched Setting found at: " + CalResult.ToString("F4") + " " + Unit + "\n");
                            }

                            if (ActionAfterResultMatch != null)
                            {
                                ActionAfterResultMatch();
                            }



                            // Match screenshots go into the report once; SkipScreenshots then
                            // stops the end-of-test block from capturing them again.
                            if (!SkipScreenshots)
                            {
                                string sAppendTag = "";
                                if (TagCondition != "")
                                {
                                    sAppendTag = TagCondition + "__";
                                }
                                string[] arrScreenshots = ((TestEquipmentObj.Equipment)oOcsltScope).CaptureAllScreenShots(sAppendTag + CalTag);
                                if (arrScreenshots != null)
                                {
                                    for (int i = 0; i < arrScreenshots.Length; i++)
                                    {
                                        ResultReport.WriteImage("Screen shots " + (i + 1).ToString(), arrScreenshots[i]);
                                    }
                                }
                                SkipScreenshots = true;
                            }

                        }

                    }
                    else
                    {
                        // CALTABLE completes when the recorded results already exceed MaxLimit
                        // and, with CompareMin, also fall below MinLimit; the current point
                        // becomes the gold point.
                        if (CompareMin)
                        {
                            try
                            {
                                if (LinearRegressX.Max() > MaxLimit && LinearRegressX.Min() < MinLimit)
                                {
                                    bFoundGoldSetting = true;
                                    dGoldResultMatch = measureResult;
                                    dGoldSetting = dSetting;
                                    CalResult = dGoldSetting;

                                    // ActionAfterResultMatch is called without a null check, and
                                    // any exception in this block is swallowed after the gold
                                    // fields have been set.
                                    ActionAfterResultMatch();

                                    if (bFoundGoldSetting)
                                    {
                                        FWAppObj.UpdateRunStats("Calibration table successfully generated.\n");
                                    }

                                }


                            }
                            catch (Exception)
                            {
                            }

                        }
                        else
                        {
                            try
                            {
                                if (LinearRegressX.Max() > MaxLimit)
                                {
                                    bFoundGoldSetting = true;
                                    dGoldResultMatch = measureResult;
                                    dGoldSetting = dSetting;
                                    CalResult = dGoldSetting;

                                    ActionAfterResultMatch();

                                    if (bFoundGoldSetting)
                                    {
                                        FWAppObj.UpdateRunStats("Calibration table successfully generated.\n");
                                    }

                                }


                            }
                            catch (Exception)
                            {
                            }

                        }
                    }


                    DebugConsole.FWDebug.Print("Calculating next setting.");
                    nextSetting = GetNextSetting(TargetValue, ErrorPercent);

                    // NaN from a degenerate fit is replaced by the last read-back plus 5% of
                    // InitialSetting.
                    if (Double.IsNaN(nextSetting))
                    {
                        nextSetting = dLastSetting + 0.05 * InitialSetting;
                    }

                    iIteration++;





                    // Without lookup-table mode any match ends the loop; with it the loop keeps
                    // sampling until at least MinSteps iterations have run.
                    if (!bCreateLookUpTable)
                    {
                        if (bFoundGoldSetting)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (bFoundGoldSetting)
                        {
                            if (iIteration >= MinSteps)
                            {
                                break;
                            }
                        }

                    }


                    string sMessage = "Calibration value does not match after " + iIteration.ToString() + " trials. Would you like to keep the closest value as calibration value?\nIgnore to keep.\nRetry to restart calibration.\nAbort to quit the test.";
                    // The repeated-setting wording is used only while under the iteration limit
                    // and after the repeat count has exceeded its limit.
                    if (iIteration < iMaxIteration)
                    {
                        if (lastSettingCount > iMaxSameSettingTrialCount)
                        {
                            sMessage = "The same calibration setting has been used for last 3 trials. Would you like to keep the closest value as calibration value?\nIgnore to keep.\nRetry to restart calibration.\nAbort to quit the test.";
                        }
                    }

                    // In CALTABLE mode two consecutive repeats of the read-back setting end the
                    // loop with the points gathered so far.
                    if (SearchMethod.ToUpper() == "CALTABLE")
                    {
                        if (lastSettingCount > 1)
                        {
                            string s1 = FWAppObj.ShowMessage("BERT setting is hitting the limit and yet minimum/maximum value for calibration table is still missing.\nCalibration table will be created based on all previous calibration data. ", "Trial Limits", "OK");
                            break;
                        }
                    }

                    // Trial limit: too many iterations, or outside CALTABLE too many repeated
                    // settings, asks the user to keep the closest point, restart or abort.
                    if (iIteration >= iMaxIteration || (lastSettingCount > iMaxSameSettingTrialCount && SearchMethod.ToUpper() != "CALTABLE"))
                    {
                        string messageRes = FWAppObj.ShowMessage(sMessage, "Trial Limits", "AbortRetryIgnore");
                        if (messageRes == "Ignore")
                        {
                            // Closest point: results at or above TargetValue are measured against
                            // MaxLimit, results below it against MinLimit. With limits 0.9..1.1
                            // and target 1.0, results 0.7 and 1.25 are 0.2 and 0.15 away, so 1.25
                            // is kept.
                            double MinDist = 9.0E36;
                            int iLastIndex = 0;
                            for (int i = 0; i < LinearRegressX.Count; i++)
                            {
                                double dDiff = Math.Abs(LinearRegressX[i] - this.MaxLimit);
                                if (LinearRegressX[i] < TargetValue)
                                {
                                    dDiff = Math.Abs(LinearRegressX[i] - this.MinLimit);
                                }

                                if (MinDist > dDiff)
                                {
                                    MinDist = dDiff;
                                    iLastIndex = i;
                                }

                            }

                            dGoldResultMatch = LinearRegressX[iLastIndex];
                            dGoldSetting = LinearRegressY[iLastIndex];

                            CalResult = dGoldSetting;

                            // The preset is named CalTag, or CalTag, an underscore and
                            // TagCondition when a condition is set.
                            if (TagCondition == "")
                            {
                                oBertScope.SavePreset(CalTag);
                            }
                            else
                            {
                                oBertScope.SavePreset(CalTag + "_" + TagCondition);
                            }



                            if (SetSettingFunc == null)
                            {
                                oBertScope.WriteCmd(BertParameterCommand + " " + this.dGoldSetting.ToString());
                                Thread.Sleep(2000);
                            }
                            else
                            {
                                SetSettingFunc(this.dGoldSetting);
                            }



                            if (SearchMethod.ToUpper() != "CALTABLE")
                            {
                                if (!string.IsNullOrEmpty(SettingDescription))
                                {
                                    ResultReport.WriteText("Settings Parameter", SettingDescription);
                                }

                                // The setting is reported without a unit here, while the post-loop
                                // report passes Unit.
                                ResultReport.WriteMeasValue(SettingName + " Settings", this.dGoldSetting, "", 0.001);
                                if (!string.IsNullOrEmpty(MeasuredDescription))
                                {
                                    ResultReport.WriteText("Measured Parameter", MeasuredDescription);
                                }
                                ResultReport.WriteMeasValue(ResultString, this.dGoldResultMatch, this.MeasUnit, 0.001);
                                DebugConsole.FWDebug.Print("Writing result.\n");

                                DebugConsole.FWDebug.Print("Best Setting: " + this.dGoldSetting.ToString() + "\n");
                            }
                            ResultReport.WriteResult("False");
                            // After this break the post-loop code still runs: it applies
                            // dGoldSetting again and, with bFoundGoldSetting false, saves the
                            // preset and writes the report values and False once more.
                            break;
                        }
                        else if (messageRes == "Retry")
                        {
                            //reinit
                            measureResult = 9.0E+37;
                            // Retry clears the point lists, invalid settings and counters and
                            // starts again from InitialSetting; CalResult, SkipScreenshots,
                            // iHit3TrialsCount and the adjusted TargetValue keep their values.
                            iIteration = 0;
                            iCount = 0;
                            bFoundGoldSetting = false;
                            dGoldSetting = 9.0E+36;
                            dGoldResultMatch = 9.0E+36;

                            dLastSetting = -93000000.0;
                            lastSettingCount = 0;
                            nextSetting = InitialSetting;
                            iInoperableCount = 0;

                            lInvalidSetting.Clear();

                            LinearRegressY.Clear();
                            LinearRegressX.Clear();
                            LastSetting.Clear();
                            listModSettings.Clear();
                            listModResults.Clear();

                            oDataPlot = new CalDataPlot();
                            oDataPlot.TestConditionTag = TagCondition;
                            oDataPlot.TestTag = FWAppObj.GetCurrentTestTag();
                            oDataPlot.Description = PlotDataDescription;
                            oDataPlot.Value = PlotDataValue;
                        }
                        else
                        {
                            // Any answer other than Ignore or Retry cancels; the outer handler
                            // rethrows it as a plain Exception.
                            throw new AppFrameworkException("User has cancelled the test.");
                        }

                    }

                }


                // Applies dGoldSetting whether or not a match was found.
                if (SetSettingFunc == null)
                {
                    oBertScope.WriteCmd(BertParameterCommand + " " + this.dGoldSetting.ToString());
                    Thread.Sleep(2000);
                }
                else
                {
                    SetSettingFunc(this.dGoldSetting);
                }

                DebugConsole.FWDebug.Print("Writing Plot.\n");

                oDataPlot.Unit = MeasUnit;
                oDataPlot.SettingUnit = Unit;

                string strm = oDataPlot.WriteToStream();

                PlotChart oPlotChart = new PlotChart();

                string sTestCondition = "";
                if (oDataPlot.TestConditionTag != "")
                {
                    sTestCondition = "(" + oDataPlot.TestConditionTag + ")";
                }

                string sTag = this.oDataPlot.TestTag + sTestCondition;

                // DrawTable adds the recorded points to the report as a table.
                if (DrawTable)
                {
                    string sTable = this.oDataPlot.WriteToTableFile();
                    ResultReport.WriteTable("" + sTag, sTable);
                }

                if (PlotChart)
                {
                    string settingUnit = "Setting";
                    if (!string.IsNullOrEmpty(Unit))
                    {
                        settingUnit = "Setting(" + Unit + ")";
                    }
                    string chartName = "";
                    if (!string.IsNullOrEmpty(CalParam))
                    {
                        chartName = CalParam;
                    }
                    oPlotChart.TestTag = this.oDataPlot.TestTag + "_" + this.oDataPlot.TestConditionTag;
                    string s = oPlotChart.PlotTrendChart(sTag, settingUnit, "Measured", oDataPlot.lSettings, oDataPlot.lMeasured, MeasUnit);
                    // The trend chart image is added only if its file exists.
                    if (File.Exists(s))
                        ResultReport.WriteImage(sTag + " Plot", s);
                }



                DebugConsole.FWDebug.Print("Trend Chart Plotted");

                // Success branch: save the BERT preset, report the gold setting and result, add
                // screenshots if none were taken at match time, and write the pass flag.
                if (bFoundGoldSetting)
                {
                    DebugConsole.FWDebug.Print("Gold Setting found\n");


                    //Save Presets
                    if (string.IsNullOrEmpty(TagCondition))
                    {
                        DebugConsole.FWDebug.Print("Saving Preset.\n");
                        oBertScope.SavePreset(CalTag);
                    }
                    else
                    {
                        DebugConsole.FWDebug.Print(this.CalTag + "\n");
                        DebugConsole.FWDebug.Print(this.TagCondition + "\n");
                        DebugConsole.FWDebug.Print("Saving Presets");
                        oBertScope.SavePreset(this.CalTag + "_" + TagCondition);
                        DebugConsole.FWDebug.Print("Saved");
                    }

                    //Write Results To bReport file


                    DebugConsole.FWDebug.Print(TestName);
                    FWAppObj.UpdateRunStats(TestName + " completed!\n");

                    DebugConsole.FWDebug.Print("Writing results\n");

                    if (SearchMethod.ToUpper() != "CALTABLE")
                    {
                        if (!string.IsNullOrEmpty(SettingDescription))
                        {
                            ResultReport.WriteText("Settings Parameter", SettingDescription);
                        }

                        ResultReport.WriteMeasValue(SettingName + " Settings", dGoldSetting, Unit, 0.001);
                        if (!string.IsNullOrEmpty(MeasuredDescription))
                        {
                            ResultReport.WriteText("Measured Parameter", MeasuredDescription);
                        }
                        ResultReport.WriteMeasValue(ResultString, dGoldResultMatch, MeasUnit, 0.001);
                    }

                    string sAppendTag = "";
                    if (TagCondition != "")
                    {
                        sAppendTag = TagCondition + "__";
                    }
                    if (!SkipScreenshots)
                    {
                        string[] arrScreenshots = ((TestEquipmentObj.Equipment)oOcsltScope).CaptureAllScreenShots(sAppendTag + CalTag);
                        if (arrScreenshots != null)
                        {
                            for (int i = 0; i < arrScreenshots.Length; i++)
                            {
                                ResultReport.WriteImage("Screen shots " + (i + 1).ToString(), arrScreenshots[i]);
                            }
                        }
                    }


                    if (SearchMethod.ToUpper() != "CALTABLE")
                    {
                        ResultReport.WriteResult("True");
                        DebugConsole.FWDebug.Print("Writing Result.\n");
                    }
                    else
                    {
                        // CALTABLE passes only when some recorded result is at or below MinLimit
                        // and some at or above MaxLimit, unless IsInformative makes it pass
                        // regardless.
                        if (!IsInformative)
                        {
                            bool reachedMinLimit = false;
                            bool reachedMaxLimit = false;
                            for (int i = 0; i < LinearRegressX.Count; i++)
                            {
                                if (LinearRegressX[i] <= MinLimit)
                                {
                                    reachedMinLimit = true;
                                }
                                if (LinearRegressX[i] >= MaxLimit)
                                {
                                    reachedMaxLimit = true;
                                }
                            }

                            if (!reachedMinLimit || !reachedMaxLimit)
                            {
                                ResultReport.WriteResult("False");
                                DebugConsole.FWDebug.Print("Writing Result.\n");

                            }
                            else
                            {

                                ResultReport.WriteResult("True");
                                DebugConsole.FWDebug.Print("Writing Result.\n");
                            }
                        }
                        else
                        {
                            ResultReport.WriteResult("True");
                        }
                    }


                }
                else
                {
                    // Without a match the preset is still saved and the current gold values are
                    // reported with a False result.
                    if (string.IsNullOrEmpty(TagCondition))
                    {
                        oBertScope.SavePreset(CalTag);
                    }
                    else
                    {
                        oBertScope.SavePreset(this.CalTag + "_" + TagCondition);
                    }


                    FWAppObj.UpdateRunStats(TestName + " completed!\n");

                    if (SearchMethod.ToUpper() != "CALTABLE")
                    {
                        if (!string.IsNullOrEmpty(SettingDescription))
                        {
                            ResultReport.WriteText("Settings Parameter", SettingDescription);
                        }
                        ResultReport.WriteMeasValue(SettingName + " Settings", dGoldSetting, Unit, 0.001);
                        if (!string.IsNullOrEmpty(MeasuredDescription))
                        {
                            ResultReport.WriteText("Measured Parameter", MeasuredDescription);
                        }
                        ResultReport.WriteMeasValue(ResultString, dGoldResultMatch, MeasUnit, 0.001);
                    }
                    ResultReport.WriteResult("False");
                }

                // A normal exit returns whether a match was found; a user stop accepted in the
                // handler below falls through to the final return true.
                return bFoundGoldSetting;
            }
            catch (AppFrameworkException ex1)
            {
                // Leaves as a plain Exception; the generic handler below does not see it, so no
                // message box is shown.
                throw new Exception(ex1.Message);
            }
            catch (AppFrameworkUserStopException)
            {
                // On a user stop with recorded points the user may keep the closest point, chosen
                // by the same rule as the trial-limit dialog; otherwise the stop becomes an
                // AppFrameworkException leaving RunTest.
                if (LinearRegressX.Count > 0)
                {
                    string sMessageBoxMsg = "You have cancelled the test. Would you like to keep the closest value as calibration value?";
                    if (SearchMethod.ToUpper() == "CALTABLE")
                    {
                        sMessageBoxMsg = "You have cancelled the test. Would you like to create calibration table with all existing points?";
                    }

                    string messageRes = FWAppObj.ShowMessage(sMessageBoxMsg, "Cancel test", "YesNo");


                    double MinDist = 9.0E36;
                    int iLastIndex = 0;
                    for (int i = 0; i < LinearRegressX.Count; i++)
                    {
                        double dDiff = Math.Abs(LinearRegressX[i] - this.MaxLimit);
                        if (LinearRegressX[i] < TargetValue)
                        {
                            dDiff = Math.Abs(LinearRegressX[i] - this.MinLimit);
                        }
                        if (MinDist > dDiff)
                        {
                            MinDist = dDiff;
                            iLastIndex = i;
                        }

                    }


                    // Keeping reports the closest point with a False result, applies it, saves the
                    // preset and calls StopTest, after which RunTest returns true.
                    if (messageRes == "Yes")
                    {
                        FWAppObj.CancelStopTestAction();

                        double dResultMatch = LinearRegressX[iLastIndex];
                        double dGoldSettingTemp = LinearRegressY[iLastIndex];
                        // The BERT is looked up again because the try block's local is out of
                        // scope in this handler.
                        IBertScope oBertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);

                        CalResult = dGoldSettingTemp;

                        if (SearchMethod.ToUpper() != "CALTABLE")
                        {
                            if (!string.IsNullOrEmpty(SettingDescription))
                            {
                                ResultReport.WriteText("Settings Parameter", SettingDescription);
                            }
                            ResultReport.WriteMeasValue(SettingName + " Settings", dGoldSettingTemp, "", 0.001);
                            if (!string.IsNullOrEmpty(MeasuredDescription))
                            {
                                ResultReport.WriteText("Measured Parameter", MeasuredDescription);
                            }
                            ResultReport.WriteMeasValue(ResultString, dResultMatch, MeasUnit, 0.001);
                            DebugConsole.FWDebug.Print("Writing result.\n");

                            DebugConsole.FWDebug.Print("Best Setting: " + dGoldSettingTemp.ToString() + "\n");
                        }
                        ResultReport.WriteResult("False");

                        DebugConsole.FWDebug.Print("Done Writing result.\n");

                        if (SetSettingFunc == null)
                        {
                            oBertScope.WriteCmd(BertParameterCommand + " " + dGoldSettingTemp.ToString());
                            Thread.Sleep(2000);
                        }
                        else
                        {
                            SetSettingFunc(dGoldSettingTemp);
                            DebugConsole.FWDebug.Print("Set Bert to Saved Settings.\n");
                        }

                        if (string.IsNullOrEmpty(TagCondition))
                        {
                            oBertScope.SavePreset(CalTag);
                        }
                        else
                        {
                            oBertScope.SavePreset(CalTag + "_" + TagCondition);
                        }

                        DebugConsole.FWDebug.Print("Saving Preset.\n");

                        FWAppObj.StopTest();
                    }
                    else
                    {
                        FWAppObj.CancelStopTestAction();
                        throw new AppFrameworkException("User has cancelled the test.");
                    }

                }
                else
                {
                    throw new AppFrameworkException("User has cancelled the test.");
                }

            }
            catch (Exception ex2)
            {
                // Any other failure, including the invalid-result Exception and parse errors, is
                // shown to the user and rethrown as AppFrameworkException.
                FWAppObj.ShowMessage(ex2.Message, "Cal Error", "OK");
                throw new AppFrameworkException(ex2.Message);
            }

            DebugConsole.FWDebug.Print("Test Completed.\n");

            return true;
        }





        /// <summary>
        /// Returns the LookUpTable folder under the application data path.
        /// </summary>
        private string GetLookUpTablePath()
        {
            return FWAppObj.GetAppAppDataPath() + "\\LookUpTable";
        }

        #endregion

    }
}
