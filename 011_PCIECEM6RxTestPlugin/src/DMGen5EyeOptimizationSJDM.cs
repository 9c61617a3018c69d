/*
 * RunTest drives a BERT and an oscilloscope to search, for each launch amplitude and SJ value in
 * turn, for a DM level at which SigTest reports eye width and eye height strictly inside the
 * configured windows. It first restores the calibrated ISI, preset, RJ filter, DM and pattern on
 * the BERT and prepares the scope. It then nests loops over ISI board traces (Gen5_32G only),
 * amplitudes, SJ values and a short DM search per SJ: the first three DM points come from fixed
 * lists and later ones from curve lookups on the data gathered so far. Each point is set through
 * the DM calibration curve, measured as an average of several SigTest runs and plotted; a passing
 * point may be fine-tuned one step at a time before it is reported. Missed points go into parallel
 * history lists, and when nothing passes the point closest to the windows is reported instead.
 * GetEHEWMeasurement repeats the SigTest averaging for fine-tune steps, while SetBertParam and
 * GetBertParam write and read the BERT's SJ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using FenvoDex;
using IxraTra;
using IxraTra.TestImplementation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Windows.Forms;
using PlotChart = IxraTra.PlotChart;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Uses the instrument fields (Scope, BertScope, BertID, ScopeID), the DM limits dMinDM and
    /// dMaxDM, the eye targets and windows, and helpers such as GetDMSettingFromCurve,
    /// GetDMValueFromCurve and SetDMOutputLevel from its base class; the only state declared here
    /// is the two fields below.
    /// </summary>
    public class DMGen5EyeOptimizationSJDM:PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Writes an SJ setting to the BERT named by BertID: values at or below zero are sent as 0
        /// (so -0.02 becomes 0), and bExtraSj picks the second SJ source instead of the first.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if (dSetting <= 0)
                dSetting = 0;
            if (!bExtraSj)
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjInUI(dSetting);
            else
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSj2InUI(dSetting);
        }
        /// <summary>
        /// Reads back the SJ the BERT currently reports, from the same source SetBertParam writes
        /// to, so a write followed by a read stays paired as long as bExtraSj is not changed
        /// between the calls.
        /// </summary>
        public override double GetBertParam()
        {
            if (!bExtraSj)
                return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSjInUI();
            else
                return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSj2InUI();
        }
        /// <summary>
        /// Has no setup of its own and reports success; all instrument preparation happens inside
        /// RunTest.
        /// </summary>
        public override bool Initialization()
        {
            return true;
        }

        /// <summary>
        /// Chooses between the BERT's first and second SJ source in SetBertParam and GetBertParam;
        /// nothing in this class assigns it after initialization, so those two methods use the
        /// first source.
        /// </summary>
        bool bExtraSj = false;
        int iTrialMaxCount = 1;
        /// <summary>
        /// Returns true when the search completes, whether a point reached the windows or the
        /// closest-point fallback was used; the "Final Eye Reached" text written to the report
        /// tells the two apart. Any failure is rethrown as an AppFrameworkException.
        /// </summary>
        public override bool RunTest()
        {
            try
            {
                // When BruteForceMethod is "True", a passing point does not end the search for the
                // current amplitude straight away: in-range points of the SJ values are collected
                // and the one nearest the centre of the eye-height window is reported after the SJ
                // loop, with a second, upward fine-tune pass per passing point.
                bool bRunWithBruteForce = false;
                if (FWAppObj.GetProperty("BruteForceMethod") == "True")
                {
                    bRunWithBruteForce = true; //Sweep through all DM Setting
                }
                FWAppObj.SetVar("TP2CalibrationInProgress", "True");

                // Raw scope channels used later to autoscale, switch off and rescale the
                // acquisition inputs before each SigTest measurement.
                lRawChannel = GetRawChannel();
           
                FWAppObj.ClearLiveUpdateWindows();
                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");

                // bTestPass is set once any point lands inside both eye windows and is never
                // cleared; it ends the outer loops and decides between the pass report and the
                // closest-point fallback. targetreached latches true the first time a missed point
                // finds DMOptimizationTarget set to "Eye Height".
                bool bTestPass = false;
                bool targetreached = false;
                // The single eye-height and eye-width targets feed the curve lookups made after a
                // missed point, while the Min/Max pairs below are the hard limits that trigger the
                // one-time restart and the spec-violation stop.
                double dNearestEH = EyeheightToMatch;
                double dNearestEW = EyeWidthToMatch;

                double dEWMinHardLimit = EyeWidthToMatchMin;
                double dEWMaxHardLimit = EyeWidthToMatchMax;

                double dEHMinHardLimit = EyeHeightToMatchMin;
                double dEHMaxHardLimit = EyeHeightToMatchMax;

                // The equipment IDs are fixed here, and the same BertID is what SetBertParam and
                // GetBertParam use to find the BERT.
                BertID = "BERT";
                ScopeID = "Scope";

                // Scope and BertScope are base-class fields assigned here; bertport and scope are
                // local aliases of the same two objects used throughout the method.
                Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

                IBertScope bertport = BertScope;
                IOscilloscope scope = Scope;

                FWAppObj.UpdateRunStats("Initializing BERT\n");

                // Gen5_32G and Gen6_64G skip the calibrated ISI trace setup here; every other data
                // rate applies it before the BERT is initialised. Gen5_32G walks its own ISI trace
                // list with operator prompts further down.
                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" ||
                    FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {

                }
                else
                {
                    // Setting Calibrated ISI first.
                    SetFinalISITrace();
                }

                FWAppObj.UpdateRunStats("Loading Bert Pattern File.\n");

                InitializeBERT();
                SetCalibratedPreset();
                InitializeTP1Parameter();

                SetRjFilter();

                SetCalibratedDM();

                BertPatternFile = "PCIE_Compliance";
                bertport.LoadPatternFile(BertPatternFile);

                FWAppObj.UpdateRunStats("Defaulting Scope\n");
                // Scope preparation defaults the instrument, recalls the SetupChannel setup, then
                // applies channel setup, edge settings and cable de-embedding before a single
                // acquisition is started; the fixed sleeps of 2 s, 1 s, 2 s and 1 s are pauses
                // around these steps in addition to scope.Wait().
                scope.DefaultSetup();

                System.Threading.Thread.Sleep(2000);
                string strScopeChSetupPath = "SetupChannel";

                FWAppObj.UpdateRunStats("Loading Scope Setup File: " + strScopeChSetupPath + "\n");
                scope.RecallSetup(strScopeChSetupPath);
                // Scope Ch Setup
                scope.Wait();
                
                System.Threading.Thread.Sleep(1000);
                SetupChannels();
                SetRealEdge();
                ApplyCableDeEmbed();

                scope.Wait();
                System.Threading.Thread.Sleep(2000);
                scope.RunSingle();

                System.Threading.Thread.Sleep(1000);

                double dLowHeight = -9e36;
                double dHighWidth = 9e36;

                double dTargetISI = dNearestEH;
                double dTargetISIw = -0.5;
                List<double> lAmplitudeValue = new List<double>();
                List<double> lamplitude = new List<double>();

                // Each comma-separated AmplitudeScanRange entry yields a requested launch
                // amplitude in V (lAmplitudeValue) and its instrument setting from the DataRate +
                // "_LaunchAmplitudeCal" curve (lamplitude), for example the key
                // "Gen5_32G_LaunchAmplitudeCal". The first entry that fails to parse or look up
                // silently stops the loop, so both lists keep the same length.
                try
                {
                    string[] strArr = FWAppObj.GetProperty("AmplitudeScanRange").Split(',');
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        lamplitude.Add(CalVariableStorage.GetSetting(Double.Parse(strArr[i]), FWAppObj.GetProperty("DataRate") + "_LaunchAmplitudeCal"));
                        lAmplitudeValue.Add(Double.Parse(strArr[i]));
                    }
                }
                catch (Exception amp)
                {

                }
                // With no usable entry the sweep falls back to a single 0.8 V amplitude;
                // lamplitude then stays empty until the first-amplitude lookup below gives it its
                // one entry.
                if (!(lAmplitudeValue.Count > 0))
                {
                    lAmplitudeValue.Add(0.8);
                }

                List<double> lDMValue = new List<double>() { 0.015,0.02,0.03};
                // History of every DM point that missed the windows, one entry per point at the
                // same index in each list: lSweepAmplitude holds the applied DM setting,
                // lsetSweepAmplitude the DM value, lSweepEHAvg and lSweepEWAvg the averaged
                // readings, plus the SJ setting and value, ISI trace, amplitude value and setting,
                // and plot objects of that point. The fallback search indexes all of them with one
                // iSelect.
                List<double> lSweepSJSetting = new List<double>();
                List<double> lSweepSJValue = new List<double>();
                List<double> lSweepAmplitude = new List<double>();
                List<double> lsetSweepAmplitude = new List<double>();
                List<double> lSweepEHAvg = new List<double>();
                List<double> lSweepEWAvg = new List<double>();
                List<double> lsetSweepSj = new List<double>();
                List<double> lactSweepSj = new List<double>();
                List<double> lSweepedISITrace = new List<double>();
                List<double> lSweepedAmplitudeValue = new List<double>();
                List<double> lSweepedAmplitudeSetting = new List<double>();
                List<CalDataPlot> DMVsEyeHeight_Plot_Sweep = new List<CalDataPlot>();
                List<CalDataPlot> DMVsEyeWidth_Plot_Sweep = new List<CalDataPlot>();

                // Every exception raised inside this block, including the user-stop and
                // missing-calibration exceptions thrown from within it, is replaced by one whose
                // message is "Error in estimating optimized DM"; the outermost catch then rewraps
                // that message once more.
                try
                {
                    double dAmplitudeSetting = 0;
                    try
                    {
                        // The first amplitude must have a launch-amplitude calibration; a failed
                        // lookup aborts the run before any SJ or DM is touched.
                        dAmplitudeSetting = CalVariableStorage.GetSetting(lAmplitudeValue[0], FWAppObj.GetProperty("DataRate") + "_LaunchAmplitudeCal");
                    }
                    catch (Exception)
                    {
                        throw new AppFrameworkException("Please run launch amplitude calibration before running the test");
                    }
                    double dSJset = 9e36;
                    // The first amplitude is applied and read back so lamplitude[0] holds the
                    // level the instrument reports rather than the curve value; the amplitude loop
                    // below re-applies these read-back levels.
                    SetAmplitude(dAmplitudeSetting);
                    if (lamplitude.Count == 0)
                    {
                        lamplitude.Add(GetAmplitude());
                    }
                    else
                    {
                        lamplitude[0] = GetAmplitude();
                    }

                    double dEWMinDM = 0;
                    double dEWMaxDM = 0;
                    double dEHMinDM = 0;
                    double dEHMaxDM = 0;

                    CalDataPlot DMVsEyeHeight = new CalDataPlot();
                    DMVsEyeHeight.Unit = "V";
                    DMVsEyeHeight.SettingUnit = "mV";
                    DMVsEyeHeight.TestTag = "DMVsEyeHeight";

                    PlotChart DMVsEyeHeight_Plot = new PlotChart();
                    DMVsEyeHeight_Plot.TestTag = "DM Vs Eye Height";

                    CalDataPlot DMVsEyeWidth = new CalDataPlot();
                    DMVsEyeWidth.Unit = "ps";
                    DMVsEyeWidth.SettingUnit = "mV";
                    DMVsEyeWidth.TestTag = "DMVsEyeWidth";
                    PlotChart DMVsEyeWidth_Plot = new PlotChart();
                    DMVsEyeWidth_Plot.TestTag = "DM Vs Eye Width";

                    // ISI board traces in dB for the Gen5_32G loop. A numeric EQOptimization
                    // "Optimized ISI Trace" result gives a single trace; otherwise ISIScanRange is
                    // parsed, and if an entry fails the entries parsed before it remain. The {37,
                    // 36, 35, 34} defaults survive only when the property cannot be read or split,
                    // and an ISIScanRange with no entries leaves Gen5_32G with nothing to sweep.
                    List<double> lIsiTrace = new List<double>() { 37, 36, 35, 34 };

                    try
                    {
                        try
                        {
                            // The report value must parse as a double; an absent or non-numeric
                            // result falls through to the scan-range property.
                            double dResultValue = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized ISI Trace", ""));
                            lIsiTrace = new List<double>() { dResultValue };
                        }
                        catch (Exception)
                        {
                            // Empty entries, as in "37,,36", are dropped and each entry is trimmed
                            // before parsing.
                            string[] strArr = FWAppObj.GetProperty("ISIScanRange").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            lIsiTrace = new List<double>();
                            for (int i = 0; i < strArr.Length; i++)
                            {
                                lIsiTrace.Add(Double.Parse(strArr[i].Trim()));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                   
                    // Only Gen5_32G repeats the whole search per ISI trace; other rates make a
                    // single pass with dBrdTrace left at 0, which the report then shows as a "0.00
                    // dB" Final ISI Trace.
                    int iTestCount = 1;
                    if(FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                    {
                        iTestCount = lIsiTrace.Count;
                    }

                    for (int iTr = 0; iTr < iTestCount ; iTr++)
                    {
                        // Default SJ sweep in UI; 0.1 is the one value whose setting comes from
                        // the SJ calibration result rather than from the SJ curve.
                        List<double> lSjValue = new List<double>()
                         {0.1,.08,.12,.14,.16 };

                        double dBrdTrace = 0;
                        if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                        {
                            //change isi trace
                            dBrdTrace = lIsiTrace[iTr];
                            // The prompt is skipped when the PreviousISIBoardTrace framework
                            // variable already matches this trace. The trace is stored with two
                            // decimals, so 36 round-trips as "36.00" and matches, while 35.555 is
                            // stored as "35.56" and prompts again. Only a "No" answer skips the
                            // trace; any other returned answer records it and carries on.
                            bool bNeedNotify = true;
                            try
                            {
                                // A missing or non-numeric variable lands in the catch and leaves
                                // bNeedNotify true, so a run with no stored trace prompts for its
                                // first one.
                                double dResultValue = Double.Parse(FWAppObj.GetVar("PreviousISIBoardTrace"));
                                if (dResultValue == dBrdTrace)
                                {
                                    bNeedNotify = false;
                                }
                            }
                            catch (Exception)
                            {

                            }
                            if (bNeedNotify)
                            {
                                string NotifyResult = PromptISIChange("Please Change ISI Trace to " + dBrdTrace.ToString("F2") + ". and then Yes to Continue, No to skip to next trace or Cancel to Stop calibration", "ISI Trace", "YesNoCancel");
                                if (NotifyResult == "No")
                                {
                                    continue;
                                }
                                FWAppObj.SetVar("PreviousISIBoardTrace", dBrdTrace.ToString("F2"));
                            }
                        }
                        

                        // lSjValue is replaced only after every DMOptimizationSJSweep entry
                        // parses, so a failure leaves the default sweep in place for the
                        // operator's OK choice.
                        try
                        {
                            List<double> lSjArr = new List<double>();
                                string[] strArr = FWAppObj.GetProperty("DMOptimizationSJSweep").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                for (int i = 0; i < strArr.Length; i++)
                                {
                                    // Spaces inside an entry are removed as well as trimmed, so "
                                    // 0. 12" parses as 0.12.
                                    lSjArr.Add(Double.Parse(strArr[i].Trim().Replace(" ", "")));
                                }
                            lSjValue = lSjArr;
                        }
                        catch (Exception pmssg)
                        {
                            // OK continues with the default SJ list; any other answer throws a
                            // user stop, which the enclosing catch turns into the generic
                            // estimation error.
                            if (FWAppObj.ShowMessage("Error in parsing user config DM Optimization SJ Sweep. Each SJ must be seperated by colon, Input Example:\"0.1, 0.08,0.12,0.14,0.16\".\nCancel to stop test and OK to continue with default SJ Sweep", "Parsing DM Sweep", "OKCancel") == "OK")
                            {
                            }
                            else
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }
                        }
                        List<List<double>> lEyePlots = new List<List<double>>();

                        // Sj Sweep
                        FWAppObj.UpdateRunStats("Setting up SJ\n");
                        // Each amplitude's read-back level from lamplitude is applied and read
                        // back again, and the per-amplitude lists below gather the in-range points
                        // that brute-force mode chooses from after the SJ loop.
                        for (int iAmp = 0; iAmp < lAmplitudeValue.Count; iAmp++)
                        {
                            SetAmplitude(lamplitude[iAmp]);
                            // The read-back replaces the stored setting, so the "Amplitude
                            // Setting" reported later is the level the instrument returned, not
                            // the curve value.
                            lamplitude[iAmp] = GetAmplitude();
                            FWAppObj.UpdateRunStats("Launch Amplitude:" + lAmplitudeValue[iAmp].ToString()+"V\n");
                            FWAppObj.UpdateRunStats("Launch Amplitude Setting: " + lamplitude[iAmp].ToString() + "mV\n");
                            List<double> lSjSettingInRange = new List<double>();
                            List<double> lSjValueInRange = new List<double>();
                            List<double> lDMSetting = new List<double>();
                            List<double> laSweepDMValue = new List<double>();
                            List<double> lEHInRange = new List<double>();
                            List<double> lEWInRange = new List<double>();
                            for (int i = 0; i < lSjValue.Count; i++)
                            {
                                // First three DM values in V for this SJ, rebuilt for each SJ and
                                // fitted to the DM limits. Example: dMinDM 0.012 and dMaxDM 0.018
                                // give {0.012, 0.015, 0.018}; with dMinDM 0.005 and dMaxDM 0.03
                                // the list {0.01, 0.015, 0.02} is kept as is.
                                lDMValue = new List<double>() { 0.01,0.015, 0.02 };
                                try
                                {
                                    if (dMaxDM < 0.02)
                                    {
                                       lDMValue = new List<double>() { 0.01, (dMaxDM + dMinDM) / 2, dMaxDM };
                                    }
                                    if (dMinDM > 0.01)
                                    {
                                        lDMValue[0] = dMinDM;
                                    }
                                }
                                catch (Exception)
                                {

                                }

                                // Fresh plot objects per SJ, so each CalDataPlot collects only one
                                // SJ's DM points; those are what get charted, streamed and used as
                                // curve data for that SJ.
                                DMVsEyeHeight = new CalDataPlot();
                                DMVsEyeHeight.Unit = "V";
                                DMVsEyeHeight.SettingUnit = "mV";
                                DMVsEyeHeight.TestTag = "DMVsEyeHeight";

                                DMVsEyeHeight_Plot = new PlotChart();
                                DMVsEyeHeight_Plot.TestTag = "DM Vs Eye Height";

                                DMVsEyeWidth = new CalDataPlot();
                                DMVsEyeWidth.Unit = "ps";
                                DMVsEyeWidth.SettingUnit = "mV";
                                DMVsEyeWidth.TestTag = "DMVsEyeWidth";
                                DMVsEyeWidth_Plot = new PlotChart();
                                DMVsEyeWidth_Plot.TestTag = "DM Vs Eye Width";

                                FWAppObj.UpdateRunStats("SJ: " + lSjValue[i].ToString() + "\n");
                                // SJ 0.1 UI takes its setting from the SJ calibration result
                                // stored under "SjFrequency=SJ_100Mhz"; any other value is looked
                                // up on the DataRate + "__SJ_100Mhz_PCIECEMSjCalibration" curve,
                                // for example "Gen5_32G__SJ_100Mhz_PCIECEMSjCalibration". In both
                                // cases dSJset ends as the SJ the BERT reports after the write,
                                // and that is the SJ Setting written to the report.
                                if (lSjValue[i] == 0.1)
                                {
                                    // Default SJ
                                    // For 0.1, Need setting from SJ Cal
                                    try
                                    {
                                        dSJset = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("PCIECEMSjCalibration", "Settings", "SjFrequency=SJ_100Mhz"));
                                    }
                                    catch (Exception)
                                    {
                                        throw new AppFrameworkException("Error in getting calibrated Sj, Please run Sj calibration.");
                                    }

                                    // bertport.SetSjInUI is called directly rather than through
                                    // SetBertParam, so no clamping at zero and no bExtraSj choice
                                    // apply here.
                                    bertport.SetSjInUI(dSJset);
                                    dSJset = bertport.GetCurrentSjInUI();
                                }
                                else
                                {
                                    dSJset = CalVariableStorage.GetSetting(lSjValue[i], FWAppObj.GetProperty("DataRate") + "__SJ_100Mhz_PCIECEMSjCalibration");
                                    bertport.SetSjInUI(dSJset);
                                    dSJset = bertport.GetCurrentSjInUI();
                                }
                                // Per-SJ search state: dExpectedSettingDM carries the DM value
                                // estimated after a miss into the next point; bVoilateSpec ends
                                // this SJ's search; bSearchHigh marks a point 0 below a hard
                                // minimum; dStepsize is the one-unit nudge on the setting;
                                // dPrevDMSetting is the last applied setting; bConfirming lowers
                                // the next estimate after a zero reading; bConfirmingR limits the
                                // restart to one.
                                double dExpectedSettingDM = 0;
                                bool bVoilateSpec = false;
                                bool bSearchHigh = false;
                                double dStepsize = 1;
                                double dPrevDMSetting = 0;
                                bool bConfirming = false;
                                bool bConfirmingR = false;
                                // Seven iterations plus at most one restart: points 0 to 2 come
                                // from lDMValue, and from point 3 on each point is the estimate
                                // made after the previous miss, appended to lDMValue so that index
                                // iDM names the point being measured.
                                for (int iDM = 0; iDM < 7; iDM++)
                                {
                                    double dDMSetting = 0;
                                    // Once the spec is judged violated, the remaining iterations
                                    // only log, so the search moves on to the next SJ value.
                                    if (bVoilateSpec)
                                    {
                                        DebugConsole.FWDebug.PrintLine("Violate Spec");
                                    }
                                    else
                                    {
                                        // If point 0 fell below a hard minimum, reaching point 1
                                        // restarts the search at index 0 with another list,
                                        // {0.015, 0.005, 0.01}, or, when dMaxDM is above 0.02, a
                                        // list scaled from the limits. Example: dMaxDM 0.03 and
                                        // dMinDM 0.004 give {0.015, 0.004, 0.0095}.
                                        if (iDM == 1)
                                        {
                                            if(bSearchHigh == true)
                                            {
                                                if(bConfirmingR == false)
                                                {
                                                    // Setting iDM to 0 makes this iteration measure the
                                                    // first entry of the new list; the for loop then
                                                    // counts on from 1 again.
                                                    iDM = 0;
                                                    lDMValue = new List<double>() { 0.015,0.005, 0.01 };
                                                    try
                                                    {
                                                        if (dMaxDM > 0.02)
                                                        {
                                                            lDMValue = new List<double>() { dMaxDM/2,dMinDM, (dMaxDM/2 + dMinDM) / 2 };
                                                        }
                                                       
                                                    }
                                                    catch (Exception)
                                                    {

                                                    }
                                                    // bConfirmingR blocks a second restart, so each SJ
                                                    // restarts at most once.
                                                    bConfirmingR = true;
                                                }
                                                
                                            }
                                        }

                                          // The append lines up with iDM because lDMValue holds
                                          // exactly iDM entries at this point: three after the
                                          // fixed points and one more for each estimated point
                                          // measured so far.
                                          if (iDM >= 3)
                                            {
                                                lDMValue.Add(dExpectedSettingDM);
                                            }
                                           double dCal = dExpectedSettingDM;
                                            try
                                            {
                    
                                                // The DM value in V is turned into an instrument
                                                // setting through the DM calibration curve; any
                                                // failure in this block, including an index outside
                                                // lDMValue, is reported as a missing DM calibration.
                                                DebugConsole.FWDebug.Print("Range Count= " + lDMValue.Count.ToString());
                                                DebugConsole.FWDebug.Print("Count= " + iDM.ToString());
                                                DebugConsole.FWDebug.Print("Value=" + lDMValue[iDM].ToString());

                                                // setting way
                                                dDMSetting = this.GetDMSettingFromCurve(lDMValue[iDM]);
                                                DebugConsole.FWDebug.Print("Setting=" + dDMSetting.ToString());
                                                // For estimated points the setting is kept at least
                                                // one dStepsize from the previous point: after a
                                                // zero reading (bConfirming) it is lowered by one,
                                                // otherwise a setting within one step of the last is
                                                // pushed one more step in the same direction, and
                                                // dCal is re-read from the curve. Example: previous
                                                // 120 and new 120.4 give 121.4; new 119.7 gives
                                                // 118.7; an equal setting moves up.
                                                if (iDM>=3)
                                                {
                                                    // With dMinDM below dMaxDM any dCal satisfies this
                                                    // test, so the spacing adjustment applies to every
                                                    // estimated point.
                                                    if (dCal < dMaxDM || dCal > dMinDM)
                                                    {
                                                        if (bConfirming)
                                                        {
                                                            // Reduce by 1 steps
                                                            dDMSetting = dDMSetting - dStepsize;
                                                            dCal = this.GetDMValueFromCurve(dDMSetting);
                                                        }
                                                        else
                                                        {
                                                            if (Math.Abs(dDMSetting - dPrevDMSetting) < dStepsize)
                                                            {
                                                                if (dDMSetting < dPrevDMSetting)
                                                                {
                                                                    // reduce by 1
                                                                    dDMSetting = dDMSetting - dStepsize;
                                                                }
                                                                else
                                                                {
                                                                    // increase by 1
                                                                    dDMSetting = dDMSetting + dStepsize;
                                                                }
                                                                dCal = this.GetDMValueFromCurve(dDMSetting);
                                                            }
                                                        }
                                                    }

                                                    // The adjusted curve value replaces the estimate
                                                    // both in lDMValue and in dExpectedSettingDM.
                                                    dExpectedSettingDM = dCal;
                                                    lDMValue[iDM] = dExpectedSettingDM;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                FWAppObj.UpdateRunStats("Unable to get DM setting from Calibration plot");
                                                throw new AppFrameworkException("Unable to get DM setting from Calibration plot. Please run DM Calibration before running this.");
                                            }


                                            // Repeat set command to set setting accurately
                                            for (int m=0; m < 5; m++)
                                            {
                                                // Each of the five passes writes the setting, reads
                                                // back via GetDMOutputLevel and, when the curve maps
                                                // the read-back above dMaxDM or below dMinDM, moves
                                                // it one unit back toward the range. Example: a
                                                // read-back of 131 that maps above dMaxDM becomes
                                                // 130 for the next pass.
                                                SetDMOutputLevel(dDMSetting, false);
                                                dDMSetting = GetDMOutputLevel();
                                                double dfg = GetDMValueFromCurve(dDMSetting);
                                                if (dfg > dMaxDM)
                                                {
                                                    dDMSetting = dDMSetting - 1;
                                                }
                                                else if(dfg < dMinDM)
                                                {
                                                    dDMSetting = dDMSetting + 1;
                                                }
                                            }


                                            // An applied point clears the zero-reading flag, and
                                            // its setting becomes the reference for the next
                                            // point's one-step spacing.
                                            bConfirming = false;
                                            dPrevDMSetting = dDMSetting;

                                            // Estimated points are relabelled with the curve value
                                            // of the setting actually applied, so plots and
                                            // reports show the DM used; points 0 to 2 keep their
                                            // list values.
                                            if (iDM >2)
                                            {
                                             lDMValue[iDM] = GetDMValueFromCurve(dDMSetting);
                                            }
                                            
                                            // Settings are logged in mV and DM values in V, the
                                            // same units as the plot axes and the report.
                                            FWAppObj.UpdateRunStats("DM Setting: " + dDMSetting.ToString() + "mV\n");
                                            FWAppObj.UpdateRunStats("Actual DM: " + lDMValue[iDM].ToString() + "V\n");

                                        // Autoscaling runs whenever the per-amplitude variable
                                        // "Amplitude" + iAmp + "AutoSet", e.g.
                                        // "Amplitude0AutoSet", is anything other than "True". Raw
                                        // channels are autoset, switched off and rescaled;
                                        // processed channels are then autoset, rescaled by the
                                        // same ratio and switched on.
                                        if (FWAppObj.GetVar("Amplitude"+iAmp+ "AutoSet")!="True")
                                        {
                                                FWAppObj.UpdateRunStats("Autoscaling waveform.\n");

                                                for (int i2 = 0; i2 < lRawChannel.Count; i2++)
                                                {
                                                    scope.AutoSet(lRawChannel[i2].ToString());
                                                }
                                                for (int i2 = 0; i2 < lRawChannel.Count; i2++)
                                                {
                                                    scope.SwitchOff(lRawChannel[i2].ToString());
                                                }

                                                for (int i2 = 0; i2 < lRawChannel.Count; i2++)
                                                {
                                                    // The ratio dVerticalScaleFactor / dFinalScaleFactor
                                                    // scales the autoset result; for example 50 mV/div
                                                    // with factors 1.2 and 1.5 becomes 40 mV/div.
                                                    scope.SetVerticalScalePerDiv(lRawChannel[i2], scope.GetVerticalScalePerDiv(lRawChannel[i2]) * dVerticalScaleFactor / dFinalScaleFactor);
                                                }


                                                for (int i2 = 0; i2 < lProcessChannel.Count; i2++)
                                                {
                                                    scope.AutoSet(lProcessChannel[i2].ToString());
                                                }
                                                for (int i2 = 0; i2 < lProcessChannel.Count; i2++)
                                                {
                                                    scope.SetVerticalScalePerDiv(lProcessChannel[i2], scope.GetVerticalScalePerDiv(lProcessChannel[i2]) * dVerticalScaleFactor / dFinalScaleFactor);
                                                }
                                                for (int i2 = 0; i2 < lProcessChannel.Count; i2++)
                                                {
                                                    scope.SwitchOn(lProcessChannel[i2]);
                                                }
                                            }
                                            else
                                        {
                                                FWAppObj.SetVar("Amplitude" + iAmp + "AutoSet","True");
                                        }
                                        double dEWValue = 0;
                                            double dEHValue = 0;

                                            // SigTest repetitions per point: 1 when
                                            // ParellelSigTestRun is "True", otherwise
                                            // SigTestAcquisition, overridden by EHEWSigTestN when
                                            // that parses. SigTestAcquisition is parsed outside
                                            // any local try, so a missing or non-numeric value
                                            // ends the run.
                                            int iSigTestCount = 3;

                                            if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
                                            {
                                                iSigTestCount = 1;
                                            }
                                            else
                                            {
                                                iSigTestCount = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                                                try
                                                {
                                                    iSigTestCount = int.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }

                                            for (int l = 0; l < iSigTestCount; l++)
                                            {
                                                double dEWOneTestValue = 0;
                                                double dEHOneTestValue = 0;
                                                try
                                                {
                                                    // The Optimized EQ text comes from EQOptimization
                                                    // when CustomFinalISITrace is "True" or the rate is
                                                    // Gen5_32G, otherwise from FinalISICalibration. For
                                                    // Gen5_32G "7 dB" gives
                                                    // PCIE_5_0_RX_CAL\\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n7dB;
                                                    // for other rates "7.5 dB" gives
                                                    // PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_7p5dB.
                                                    string strISIResult = "FinalISICalibration";
                                                    
                                                    if (FWAppObj.GetProperty("CustomFinalISITrace") == "True" || FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                                                    {
                                                        strISIResult = "EQOptimization";
                                                    }

                                                    string strEQ = ReportModuleObj.ResultReport.GetResultValue(strISIResult, "Optimized EQ", "");

                                                    string strProbePath = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                                                    string strEQPath = strProbePath + strEQ.Replace(".", "p").Replace(" dB", "dB");
                                                    if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                                                    {
                                                        strProbePath = "PCIE_5_0_RX_CAL\\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n";
                                                        strEQPath = strProbePath + strEQ.Replace(" dB", "dB");

                                                    }
                                                    else
                                                    {
                                                        strProbePath = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                                                        strEQPath = strProbePath + strEQ.Replace(".", "p").Replace(" dB", "dB");

                                                    }
                                                    // With IsSigTest6 the template is just the integer
                                                    // dB plus "dB_CTLE", so "8 dB" gives "8dB_CTLE"; a
                                                    // fractional EQ such as "7.5 dB" fails Int32.Parse
                                                    // and aborts the run with the SigTest error.
                                                    if (IsSigTest6)
                                                    {
                                                        strEQPath = Int32.Parse(strEQ.Replace("dB", "").Trim()).ToString() + "dB_CTLE";
                                                    }
                                                    FWAppObj.UpdateRunStats("Running Sigtest with template " + strEQPath + "\n");
                                                    // Number of UI per SigTest run: 2000000 unless
                                                    // NumberOfUI parses as a double.
                                                    double dUI = 2000000;

                                                    try
                                                    {
                                                        dUI = Double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }

                                                    // lMeas[0] is stored as the width and lMeas[1] as
                                                    // the height of one run; any failure in the EQ
                                                    // lookup, SigTest or image update aborts the run
                                                    // with the SigTest error.
                                                    List<double> lMeas = GetEWEHSigTestMeasurement(strEQPath, false, 0, dUI, true);
                                                    dEWOneTestValue = lMeas[0];
                                                    dEHOneTestValue = lMeas[1];


                                                    // The latest SigTest eye image, when one exists, is
                                                    // shown in the "DM Optimization" live window.
                                                    string strImage = GetLastSigTestImage();

                                                    if (!string.IsNullOrEmpty(strImage))
                                                    {
                                                        FWAppObj.LiveUpdateImage("DM Optimization", strImage);
                                                    }

                                                }
                                                catch (Exception)
                                                {
                                                    throw new AppFrameworkException("Error in Running Sigtest in Final Eye Calibration Test");
                                                }
                                                dEHValue += dEHOneTestValue;

                                                dEWValue += dEWOneTestValue;
                                            }
                                            // dAvgEWValue is computed from the lMeas[1] sums and
                                            // dAvgEHValue from the lMeas[0] sums;
                                            // GetEHEWMeasurement returns its averages in the same
                                            // pairing, so fine-tune readings compare like for like
                                            // with these.
                                            double dAvgEWValue = dEHValue / iSigTestCount;
                                            double dAvgEHValue = dEWValue / iSigTestCount;

                                            // Only points whose two averages are both positive go
                                            // onto this SJ's plots; the live window titles carry
                                            // the amplitude and SJ, so each combination gets its
                                            // own pair of windows.
                                            if (!(dAvgEWValue <= 0 || dAvgEHValue <= 0))
                                            {
                                                DMVsEyeHeight.AddData(lDMValue[iDM].ToString(), dAvgEHValue.ToString());
                                                System.Windows.Forms.Control ctrlEH_SWP= DMVsEyeHeight_Plot.GetChartPlotControl("Eye Height", "Setting (mV)", "Measured (V)", DMVsEyeHeight.lSettings, DMVsEyeHeight.lMeasured, MeasUnit);
                                                FWAppObj.LiveUpdateFormControl("Amplitude "+ lAmplitudeValue[iAmp].ToString() +", SJ " + lSjValue[i].ToString() + " DM Vs Eye Height Calibration Plot", ctrlEH_SWP);


                                                DMVsEyeWidth.AddData(lDMValue[iDM].ToString(), dAvgEWValue.ToString());
                                                System.Windows.Forms.Control ctrlEW_SWP = DMVsEyeWidth_Plot.GetChartPlotControl("Eye Width", "Setting (mV)", "Measured (ps)", DMVsEyeWidth.lSettings, DMVsEyeWidth.lMeasured, MeasUnit);
                                                FWAppObj.LiveUpdateFormControl("Amplitude " + lAmplitudeValue[iAmp].ToString() + ", SJ " + lSjValue[i].ToString() + " DM Vs Eye Width Calibration Plot", ctrlEW_SWP);
                                            }


                                        if (iDM == 0)
                                        {
                                            dEHMinDM = dAvgEHValue;
                                            dEWMinDM = dAvgEWValue;
                                        }
                                        else if (iDM == 2)
                                        {
                                            dEHMaxDM = dAvgEHValue;
                                            dEWMaxDM = dAvgEWValue;
                                        }

                                        // These log lines print for every measured point,
                                        // including those kept off the plots because a reading was
                                        // not positive.
                                        FWAppObj.UpdateRunStats("Eye Width = " + dAvgEWValue.ToString() + "\n");
                                        FWAppObj.UpdateRunStats("Eye Height = " + dAvgEHValue.ToString() + "\n");

                                        // Point 0 below either hard minimum arms the one-time
                                        // restart at point 1; a zero reading also skips the window
                                        // test and the history for this point.
                                        if (iDM == 0)
                                        {
                                            if (dAvgEWValue < dEWMinHardLimit || dAvgEHValue < dEHMinHardLimit)
                                            {
                                                bSearchHigh = true;
                                                if (dAvgEWValue==0 || dAvgEHValue==0)
                                                {
                                                    continue;
                                                }
                                            }
                                            DebugConsole.FWDebug.PrintLine("DM Count=0 completed");
                                        }
                                        else if (iDM == 1)
                                        {
                                            DebugConsole.FWDebug.PrintLine("DM Count=1 completed");
                                            // If point 1 of the restarted list is still below a
                                            // hard minimum, the SJ is abandoned: bVoilateSpec
                                            // makes the rest of the loop idle and the point is not
                                            // recorded.
                                            if (bSearchHigh)
                                            {
                                                if (dAvgEWValue < dEWMinHardLimit || dAvgEHValue < dEHMinHardLimit)
                                                {
                                                    bVoilateSpec = true;
                                                    continue;
                                                }
                                            }
                                        }

                                        // A non-positive width or zero height sets bConfirming, so
                                        // the next estimated point's setting is lowered by one
                                        // step.
                                        if (dAvgEWValue <= 0 || dAvgEHValue == 0)
                                        {
                                            bConfirming = true;
                                        }

                                        // Both averages must lie strictly inside the windows
                                        // EyeWidthToMatchMin/Max and EyeHeightToMatchMin/Max; a
                                        // reading equal to a limit counts as a miss.
                                        if (EyeWidthToMatchMin < dAvgEWValue && EyeWidthToMatchMax > dAvgEWValue)
                                        {
                                            if (EyeHeightToMatchMin < dAvgEHValue && EyeHeightToMatchMax > dAvgEHValue)
                                            {
                                                //Reached Final Settings
                                                FWAppObj.UpdateRunStats("EH and EW within Range\n");

                                                // The passing acquisition is kept as the final
                                                // waveform; EHEWSigTestN must parse here even when
                                                // ParellelSigTestRun made it unnecessary above, or
                                                // the run ends.
                                                CopyFinalCalWaveform(Int32.Parse(FWAppObj.GetProperty("EHEWSigTestN")));

                                                // The coarse passing point is recorded first; its
                                                // stored DM setting is recomputed from the curve
                                                // value rather than taken from the read-back
                                                // setting.
                                                lSjSettingInRange.Add(dSJset);
                                                lSjValueInRange.Add(lSjValue[i]);
                                                laSweepDMValue.Add(lDMValue[iDM]);
                                                lDMSetting.Add(GetDMSettingFromCurve(lDMValue[iDM]));
                                                lEHInRange.Add(dAvgEHValue);
                                                lEWInRange.Add(dAvgEWValue);

                                                // Fine tuning makes one downward pass normally and,
                                                // in brute-force mode, a second upward pass
                                                // restarting from the coarse setting saved in
                                                // dSaveValue. Each pass runs only when DMFineTune is
                                                // "True", and it moves one unit per step for up to
                                                // ten steps.
                                                int iBruteForceRun = 1;
                                                if (bRunWithBruteForce)
                                                {
                                                    iBruteForceRun = 2;
                                                }
                                                double dSaveValue = dDMSetting;
                                                for (int iFine=0; iFine < iBruteForceRun; iFine++)
                                                {
                                                    double dRange = 1;
                                                    if (iFine == 1)
                                                    {
                                                        dRange = -1;
                                                        dDMSetting = dSaveValue;
                                                    }
                                                    // Fine Tune DM
                                                    if (FWAppObj.GetProperty("DMFineTune") == "True")
                                                    {
                                                        // Ten steps at most, so with dRange of ±1 the
                                                        // setting can move up to ten units away from the
                                                        // coarse point.
                                                        for (int j = 0; j < 10; j++)
                                                        {
                                                            FWAppObj.UpdateRunStats("Fine tuning DM " + (j + 1).ToString() + "\n");
                                                            double dDMSettingNew = dDMSetting - dRange;
                                                            double dDMValueNew = GetDMValueFromCurve(dDMSettingNew);
                                                            // A step whose curve value leaves [dMinDM, dMaxDM]
                                                            // ends the pass before anything is written; for
                                                            // example, with dMinDM 0.01, a step mapping to
                                                            // 0.0098 stops it.
                                                            if (dDMValueNew < dMinDM || dDMValueNew > dMaxDM)
                                                            {
                                                                break;
                                                            }
                                                            FWAppObj.UpdateRunStats("DM Setting: " + dDMSettingNew.ToString("F2") + "mV\n");
                                                            FWAppObj.UpdateRunStats("Actual DM: " + dDMValueNew.ToString("F2") + "V\n");
                                                            // The step is written once, without the read-back
                                                            // passes used for coarse points, so dDMSettingNew
                                                            // stays the requested value.
                                                            SetDMOutputLevel(dDMSettingNew, false);

                                                            // Measured with the same repetition count as the
                                                            // coarse point, and read as width then height,
                                                            // matching the pairing used for dAvgEWValue.
                                                            List<double> lMeas = GetEHEWMeasurement(iSigTestCount);
                                                            double dEWValue_Fine = lMeas[0];
                                                            double dEHValue_Fine = lMeas[1];

                                                            FWAppObj.UpdateRunStats("Fine Tune Eye Width = " + dEWValue_Fine.ToString() + "\n");
                                                            FWAppObj.UpdateRunStats("Fine Tune Eye Height = " + dEHValue_Fine.ToString() + "\n");
                                                            if (EyeWidthToMatchMin < dEWValue_Fine && EyeWidthToMatchMax > dEWValue_Fine)
                                                            {
                                                                if (EyeHeightToMatchMin < dEHValue_Fine && EyeHeightToMatchMax > dEHValue_Fine)
                                                                {
                                                                    FWAppObj.UpdateRunStats("EH and EW in range\n");
                                                                    // An accepted step becomes the new reference: it
                                                                    // replaces the averages and setting, is appended to
                                                                    // the in-range lists and both plots, and its
                                                                    // waveform is kept as the final one.
                                                                    dAvgEHValue = dEHValue_Fine;
                                                                    dAvgEWValue = dEWValue_Fine;
                                                                    dDMSetting = dDMSettingNew;
                                                                    // lDMValue[iDM] is updated so it keeps pointing
                                                                    // at the fine-tuned point.
                                                                    lDMValue[iDM] = GetDMValueFromCurve(dDMSetting);
                                                                    DMVsEyeHeight.AddData(lDMValue[iDM].ToString(), dAvgEHValue.ToString());
                                                                    lSjSettingInRange.Add(dSJset);
                                                                    lSjValueInRange.Add(lSjValue[i]);
                                                                    laSweepDMValue.Add(GetDMValueFromCurve(dDMSetting));
                                                                    lDMSetting.Add(dDMSetting);
                                                                    lEHInRange.Add(dAvgEHValue);
                                                                    lEWInRange.Add(dAvgEWValue);
                                                                    System.Windows.Forms.Control ctrlEW_Fine = DMVsEyeHeight_Plot.GetChartPlotControl("Eye Height", "Setting (mV)", "Measured (V)", DMVsEyeHeight.lSettings, DMVsEyeHeight.lMeasured, MeasUnit);
                                                                    FWAppObj.LiveUpdateFormControl("Amplitude " + lAmplitudeValue[iAmp].ToString() + ", SJ " + lSjValue[i].ToString() + " DM Vs Eye Height Calibration Plot", ctrlEW_Fine);
                                                                    

                                                                    DMVsEyeWidth.AddData(lDMValue[iDM].ToString(), dAvgEWValue.ToString());
                                                                    System.Windows.Forms.Control ctrlEH_Fine = DMVsEyeWidth_Plot.GetChartPlotControl("Eye Width", "Setting (mV)", "Measured (ps)", DMVsEyeWidth.lSettings, DMVsEyeWidth.lMeasured, MeasUnit);
                                                                    FWAppObj.LiveUpdateFormControl("Amplitude " + lAmplitudeValue[iAmp].ToString() + ", SJ " + lSjValue[i].ToString() + " DM Vs Eye Width Calibration Plot", ctrlEH_Fine);


                                                                    CopyFinalCalWaveform(Int32.Parse(FWAppObj.GetProperty("EHEWSigTestN")));

                                                                }
                                                                else
                                                                {

                                                                    // A missed step ends this pass; the log shows the
                                                                    // last accepted setting and readings, which are also
                                                                    // what the report uses.
                                                                    FWAppObj.UpdateRunStats("DM Fine tuning EH and EW out of range at iteration " + (j + 1).ToString() + "\n");
                                                                    FWAppObj.UpdateRunStats("Revert back to previous DM Optimized Setting\n");
                                                                    FWAppObj.UpdateRunStats("DM Setting: " + dDMSetting.ToString("F2") + "mV\n");
                                                                    FWAppObj.UpdateRunStats("Actual DM: " + lDMValue[iDM].ToString("F2") + "V\n");
                                                                    FWAppObj.UpdateRunStats("Eye Width = " + dAvgEWValue.ToString() + "\n");
                                                                    FWAppObj.UpdateRunStats("Eye Height = " + dAvgEHValue.ToString() + "\n");
                                                                    break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                FWAppObj.UpdateRunStats("DM Fine tuning EH and EW out of range at iteration " + (j + 1).ToString() + "\n");
                                                                FWAppObj.UpdateRunStats("Revert back to previous DM Optimized Setting\n");
                                                                FWAppObj.UpdateRunStats("DM Setting: " + dDMSetting.ToString("F2") + "mV\n");
                                                                FWAppObj.UpdateRunStats("Actual DM: " + lDMValue[iDM].ToString("F2") + "V\n");

                                                                FWAppObj.UpdateRunStats("Eye Width = " + dAvgEWValue.ToString() + "\n");
                                                                FWAppObj.UpdateRunStats("Eye Height = " + dAvgEHValue.ToString() + "\n");
                                                                break;
                                                            }


                                                        }
                                                    }
                                                }

                                                // Normal mode reports the passing point at once;
                                                // brute-force mode waits until the best in-range
                                                // point of all SJ values for this amplitude has been
                                                // chosen.
                                                if (bRunWithBruteForce == false)
                                                {
                                                    // Amplitude Setting is the read-back level in mV and
                                                    // Amplitude Value the requested level in V;
                                                    // Optimized DM Value reflects any accepted fine-tune
                                                    // step through lDMValue[iDM].
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Setting", lamplitude[iAmp], "mV", 0.01);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Value", lAmplitudeValue[iAmp], "V", 0.0001);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", dDMSetting, "mV", 0.001);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", lDMValue[iDM], "V", 0.001);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("SJ Value", lSjValue[i], "UI", 0.00001);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("SJ Setting", dSJset, "UI", 0.00001);
                                                    ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "True");
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Final EH", dAvgEHValue, "V", 0.001);
                                                    ReportModuleObj.ResultReport.WriteMeasValue("Final EW", dAvgEWValue, "ps", 0.001);
                                                    ReportModuleObj.ResultReport.WriteText("Final ISI Trace", dBrdTrace.ToString("F2") + " dB");

                                                    if (!string.IsNullOrEmpty(GetLastSigTestImage()))
                                                    {
                                                        ReportModuleObj.ResultReport.WriteImage("Final Eye Diagram", GetLastSigTestImage());
                                                    }
                                                    FWAppObj.UpdateRunStats("DM Optimization completed with EH and EW within Range\n");

                                                }
                                                // bTestPass stays true from here on; in normal mode
                                                // the break leaves the DM loop, and the checks that
                                                // follow end the SJ, amplitude and trace loops in
                                                // turn.
                                                bTestPass = true;
                                                if (!bRunWithBruteForce)
                                                {
                                                    break;
                                                }
                                                
                                            }
                                        }
                                        // Brute-force mode charts and streams this SJ's data after
                                        // each point that gets here and ends the DM loop once any
                                        // point has passed. Because bTestPass is never reset, each
                                        // later SJ also stops after its first point that reaches
                                        // this check.
                                        if (bRunWithBruteForce)
                                        {
                                            // Chart images are titled with the SJ value and
                                            // written once per point that gets here, so a SJ can
                                            // add several image pairs to the report.
                                            string EHPlot = DMVsEyeHeight_Plot.PlotTrendChart(lSjValue[i].ToString() + " Eye Height", "Setting *mV)", "Measured (V)", DMVsEyeHeight.lSettings, DMVsEyeHeight.lMeasured, MeasUnit);
                                            string EWPlot = DMVsEyeWidth_Plot.PlotTrendChart(lSjValue[i].ToString() + " Eye Width", "Setting (mV)", "Measured (ps)", DMVsEyeWidth.lSettings, DMVsEyeWidth.lMeasured, MeasUnit);

                                            try
                                            {
                                                DMVsEyeWidth.WriteToStream();
                                                DMVsEyeHeight.WriteToStream();
                                            }
                                            catch (Exception streamEx)
                                            {
                                            }

                                            ReportModuleObj.ResultReport.WriteImage("Eye Height Plot " + lSjValue[i].ToString() + " UI", EHPlot);
                                            ReportModuleObj.ResultReport.WriteImage("Eye Width Plot " + lSjValue[i].ToString() + "UI", EWPlot);

                                            if (bTestPass)
                                            {
                                                break;
                                            }
                                        }


                                        // For a missed point the SJ's data are streamed before the
                                        // curve lookups below, whose tags "DMVsEyeWidth" and
                                        // "DMVsEyeHeight" match the TestTag values of these plot
                                        // objects.
                                        if (!bTestPass)
                                        {
                                            DebugConsole.FWDebug.PrintLine("Not found Target");
                                            try
                                            {
                                                DMVsEyeWidth.WriteToStream();
                                                DMVsEyeHeight.WriteToStream();
                                            }
                                            catch (Exception)
                                            {

                                            }
                                            // Estimates for the next point are made only from
                                            // point 2 on. With DMOptimizationTarget "Eye Height"
                                            // the DM is looked up for the eye-height target,
                                            // otherwise for the eye-width target; the result is
                                            // clamped to [dMinDM, dMaxDM]. Example: a lookup of
                                            // 0.035 with dMaxDM 0.03 becomes 0.03 and logs "Adjust
                                            // DM Setting to Highest".
                                            if (iDM >= 2)
                                            {
                                                bool bOptimizebyEH = false;
                                                // targetreached latches, so once one point takes the
                                                // eye-height path all later points of the run do
                                                // too.
                                                if (FWAppObj.GetProperty("DMOptimizationTarget") == "Eye Height")
                                                {
                                                    FWAppObj.UpdateRunStats("DM optmization by eye height\n");
                                                    targetreached = true;
                                                }

                                                if (targetreached)
                                                {
                                                    double dNewOutput = dMinDM;
                                                    double dEW = 0;
                                                    double dEH = 0;


                                                    if (bOptimizebyEH)
                                                    {
                                                        double slope = (dMinDM - dMaxDM) / (dEHMinDM - dEHMaxDM);
                                                        double intecept = dMinDM - slope * dEHMinDM;

                                                        dNewOutput = (slope) * dNearestEH + intecept;
                                                        dEH = dNearestEH;
                                                        if (dEHMinDM < dEHMinHardLimit)
                                                        {
                                                            dNewOutput = dMinDM;
                                                            dEH = dEHMinDM;
                                                        }
                                                        else if (dEHMaxDM > dEHMaxHardLimit)
                                                        {
                                                            dNewOutput = dMaxDM;
                                                            dEH = dEHMaxDM;
                                                        }

                                                        ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "False");
                                                        double slopeew = (dEWMinDM - dEWMaxDM) / (dMinDM - dMaxDM);
                                                        double interceptew = dEWMinDM - slopeew * dMinDM;
                                                        dEW = slopeew * dNewOutput + interceptew;

                                                        dExpectedSettingDM = dNewOutput;
                                                    }
                                                    else
                                                    {
                                                        // GetSetting takes the eye-height target and returns
                                                        // a DM value, and GetExpectedValue then takes the
                                                        // clamped DM value and returns the expected width
                                                        // and height at it.
                                                        dNewOutput = CalVariableStorage.GetSetting(dNearestEH, "DMVsEyeHeight");
                                                        dEH = dNearestEH;

                                                        if (dNewOutput < dMinDM)
                                                        {
                                                            dNewOutput = dMinDM;
                                                            FWAppObj.UpdateRunStats("Adjust DM Setting to Lowest\n");
                                                        }
                                                        else if (dNewOutput > dMaxDM)
                                                        {
                                                            dNewOutput = dMaxDM;
                                                            FWAppObj.UpdateRunStats("Adjust DM Setting to Highest\n");
                                                        }

                                                        // The expected readings at the clamped DM are what
                                                        // the log prints as the estimated EH and EW; the
                                                        // target assigned to dEH above is overwritten here.
                                                        dEW = CalVariableStorage.GetExpectedValue(dNewOutput, "DMVsEyeWidth");
                                                        dEH = CalVariableStorage.GetExpectedValue(dNewOutput, "DMVsEyeHeight");
                                                        dExpectedSettingDM = dNewOutput;
                                                    }

                                                    DebugConsole.FWDebug.PrintLine("Optimized DM Setting =" + dNewOutput.ToString());
                                                    DebugConsole.FWDebug.PrintLine("EyeWidth To match  =" + dNearestEW.ToString());

                                                    dExpectedSettingDM = dNewOutput;

                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Optimized DM Setting = " + this.GetDMSettingFromCurve(dNewOutput).ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Optimized DM Value= " + dNewOutput.ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Estimated EH = " + dEH.ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Estimated EW = " + dEW.ToString() + "\n");

                                                }
                                                else
                                                {
                                                    // Solve for EW first
                                                    bool bOptimizebyEW = false;
                                                    double dNewOutput = dMinDM;
                                                    double dEW = 0;
                                                    double dEH = 0;

                                                    if (bOptimizebyEW)
                                                    {
                                                        double slope = (dMinDM - dMaxDM) / (dEWMinDM - dEWMaxDM);
                                                        double intecept = dMinDM - slope * dEWMinDM;
                                                        dNewOutput = (slope) * dNearestEW + intecept;
                                                       
                                                        // Once got DM, can derive EW, EH
                                                        dEW = dNearestEW;
                                                        if(dEWMinDM > dEWMaxHardLimit)
                                                        {
                                                            dNewOutput = dMinDM;
                                                            dEW = dEWMinDM;
                                                        }
                                                        else if(dEWMaxDM < dEWMinHardLimit)
                                                        {
                                                            dNewOutput = dMaxDM;
                                                            dEW = dEWMaxDM;
                                                        }

                                                        double slopeeh = (dEHMinDM - dEHMaxDM) / (dMinDM - dMaxDM);
                                                        double intecepteh = dEHMinDM - slopeeh * dMinDM;
                                                        dEH = slopeeh * dNewOutput + intecepteh;
                                                    }
                                                    else
                                                    {
                                                        // Eye-width path: the same lookup, clamp and forward
                                                        // estimate as the eye-height path, using the width
                                                        // target and curve.
                                                        dNewOutput = CalVariableStorage.GetSetting(dNearestEW, "DMVsEyeWidth");
                                                        dEW = dNearestEW;
                                                        double test = CalVariableStorage.GetExpectedValue(dNewOutput, "DMVsEyeWidth");

                                                        // A non-finite lookup skips the rest of this point,
                                                        // so it stays out of the history and the previous
                                                        // estimate (0 if none has been made yet) is appended
                                                        // as the next point.
                                                        if (double.IsNaN(dNewOutput) || double.IsInfinity(dNewOutput))
                                                        {
                                                            continue;
                                                        }

                                                        if (dNewOutput < dMinDM)
                                                        {
                                                            dNewOutput = dMinDM;
                                                            FWAppObj.UpdateRunStats("Adjust DM Setting to Lowest\n");
                                                        }
                                                        else if (dNewOutput > dMaxDM)
                                                        {
                                                            dNewOutput = dMaxDM;
                                                            FWAppObj.UpdateRunStats("Adjust DM Setting to Highest\n");
                                                        }
                                                        dEW = CalVariableStorage.GetExpectedValue(dNewOutput, "DMVsEyeWidth");
                                                        dEH = CalVariableStorage.GetExpectedValue(dNewOutput, "DMVsEyeHeight");
                                                    }

                                                    DebugConsole.FWDebug.PrintLine("Optimized DM Setting =" + dNewOutput.ToString());
                                                    DebugConsole.FWDebug.PrintLine("EyeWidth To match  =" + dNearestEW.ToString());

                                                    dExpectedSettingDM = dNewOutput;

                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Optimized DM Setting = " + this.GetDMSettingFromCurve(dNewOutput).ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Optimized DM Value= " + dNewOutput.ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Estimated EH = " + dEH.ToString() + "\n");
                                                    FWAppObj.UpdateRunStats("SJ " + lSjValue[i].ToString() + "UI Estimated EW = " + dEW.ToString() + "\n");

                                                    // After the estimate at point 4, an expected height
                                                    // at or below 88% of the hard minimum ends this SJ's
                                                    // search. Example: a 0.015 V minimum gives a 0.0132
                                                    // V threshold.
                                                    if (iDM == 4)
                                                    {
                                                        if(dEH <= .88 * dEHMinHardLimit)
                                                        {
                                                            bVoilateSpec = true;
                                                        }
                                                        
                                                    }
                                                }
                                            }
                                            DebugConsole.FWDebug.PrintLine("Adding Setting " + dDMSetting.ToString());
                                            DebugConsole.FWDebug.PrintLine("Setting Count " + lSweepAmplitude.Count.ToString());
                                            // Every missed point that reaches here is recorded,
                                            // points 0 and 1 included; the setting stored is the
                                            // final dDMSetting after the set-and-read-back passes.
                                            lSweepAmplitude.Add(dDMSetting);
                                            lsetSweepAmplitude.Add(lDMValue[iDM]);
                                            lSweepEHAvg.Add(dAvgEHValue);
                                            lSweepEWAvg.Add(dAvgEWValue);
                                            
                                            lactSweepSj.Add(Math.Abs(dAvgEWValue - EyeWidthToMatch));
                                            lsetSweepSj.Add(Math.Abs(dAvgEHValue - EyeheightToMatch));
                                            // The fallback charts the plot objects stored with the
                                            // chosen point, which are those of that point's SJ.
                                            DMVsEyeWidth_Plot_Sweep.Add(DMVsEyeWidth);
                                            DMVsEyeHeight_Plot_Sweep.Add(DMVsEyeHeight);
                                            lSweepSJSetting.Add(dSJset);
                                            lSweepSJValue.Add(lSjValue[i]);
                                            // The trace and amplitude history is filled on every
                                            // data rate.
                                            {
                                                lSweepedISITrace.Add(dBrdTrace);
                                                lSweepedAmplitudeValue.Add(lAmplitudeValue[iAmp]);
                                                lSweepedAmplitudeSetting.Add(lamplitude[iAmp]);
                                            }
                                        }
                                    }
                                }

                                // Normal mode: after a pass, this SJ's eye-height and eye-width
                                // trend charts go into the report and the SJ loop ends.
                                if (bTestPass)
                                {
                                    if (!bRunWithBruteForce)
                                    {
                                        try
                                        {
                                            if (!bRunWithBruteForce)
                                            {
                                                string EHPlot = DMVsEyeHeight_Plot.PlotTrendChart(lSjValue[i].ToString() + " Eye Height", "Setting *mV)", "Measured (V)", DMVsEyeHeight.lSettings, DMVsEyeHeight.lMeasured, MeasUnit);
                                                string EWPlot = DMVsEyeWidth_Plot.PlotTrendChart(lSjValue[i].ToString() + " Eye Width", "Setting (mV)", "Measured (ps)", DMVsEyeWidth.lSettings, DMVsEyeWidth.lMeasured, MeasUnit);
                                                ReportModuleObj.ResultReport.WriteImage("Eye Height Plot", EHPlot);
                                                ReportModuleObj.ResultReport.WriteImage("Eye Width Plot", EWPlot);
                                            }
                                        }
                                        catch (Exception eye)
                                        {
                                            throw new Exception("Error in writing final eye data");
                                        }

                                        break;
                                    }
                                }
                            }

                            // Brute-force selection: among this amplitude's in-range points, the
                            // one whose eye height is closest to the centre of the eye-height
                            // window is reported, ties keeping the earlier point. Example: a 0.010
                            // to 0.020 V window has centre 0.015, so 0.016 wins over 0.012.
                            if (bTestPass)
                            {
                                if (bRunWithBruteForce)
                                {
                                    double dEyeHeightMeas = 9e36;
                                    int iSelect = 0;
                                    for (int i = 0; i < lEHInRange.Count; i++)
                                    {
                                        double dMidEH = (EyeHeightToMatchMax + EyeHeightToMatchMin) / 2;

                                        double dDiff = Math.Abs(dMidEH - lEHInRange[i]);

                                        if (dDiff < dEyeHeightMeas)
                                        {
                                            iSelect = i;
                                            dEyeHeightMeas = dDiff;
                                        }
                                    }

                                    ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Setting", lamplitude[iAmp], "mV", 0.01);
                                    ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Value", lAmplitudeValue[iAmp], "V", 0.0001);
                                    ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", lDMSetting[iSelect], "mV", 0.001);
                                    ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", laSweepDMValue[iSelect], "V", 0.001);
                                    ReportModuleObj.ResultReport.WriteMeasValue("SJ Value", lSjValueInRange[iSelect], "UI", 0.00001);
                                    ReportModuleObj.ResultReport.WriteMeasValue("SJ Setting", lSjSettingInRange[iSelect], "UI", 0.00001);
                                    ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "True");
                                    ReportModuleObj.ResultReport.WriteMeasValue("Final EH", lEHInRange[iSelect], "V", 0.001);
                                    ReportModuleObj.ResultReport.WriteMeasValue("Final EW", lEWInRange[iSelect], "ps", 0.001);
                                    // All in-range points of this amplitude come from the current
                                    // trace pass, so dBrdTrace is their trace.
                                    ReportModuleObj.ResultReport.WriteText("Final ISI Trace", dBrdTrace.ToString("F2") + " dB");
                                    FWAppObj.UpdateRunStats("DM Optimization completed with EH and EW within Range\n");

                                }
                                // A pass in either mode ends the amplitude loop, and the check
                                // after it ends the trace loop, so later amplitudes and traces are
                                // not tried.
                                break;
                            }

                        }

                        if (bTestPass)
                        {
                            break;
                        }

                    }


                    // No point passed, so the windows are widened step by step over the recorded
                    // history until some point fits inside both.
                    if (!bTestPass)
                    {
                        // did not found Eye Width and eye height within range... 
                        // search searching from Sweep Data.. which is closest EW and EH


                        double dEyeHeightMeas = 9e36;
                        int iSelect = 0;
                        bool bFound = false;

                        DebugConsole.FWDebug.PrintLine("lDMSetting Count " + lSweepAmplitude.Count.ToString());
                        DebugConsole.FWDebug.PrintLine("lEWValue Count " + lSweepEWAvg.Count.ToString());
                        DebugConsole.FWDebug.PrintLine("lEHValue Count " + lSweepEHAvg.Count.ToString());

                        // Up to 399 widening steps; within the first step that has matches, the
                        // match whose width is closest to EyeWidthToMatch is chosen. If no step
                        // ever matches, iSelect stays 0 and the first recorded point is reported.
                        for (int i = 1; i < 400; i++)
                        {
                            try
                            {
                                // At step i the height window runs from EyeHeightToMatchMin·(1 −
                                // 0.001·i) to EyeHeightToMatchMax·(1 + 0.005·i) and the width
                                // window from EyeWidthToMatchMin·(1 − 0.005·i) to
                                // EyeWidthToMatchMax·(1 + 0.005·i). Example: i = 10 scales the
                                // four limits by 0.99, 1.05, 0.95 and 1.05.
                                double dMinMeasEH = EyeHeightToMatchMin * (1 - i * 0.001);
                                double dMaxMeasEH = EyeHeightToMatchMax * (1 + i * 0.005);

                                double dMinMeasEW = EyeWidthToMatchMin * (1 - i * 0.005);
                                double dMaxMeasEW = EyeWidthToMatchMax * (1 + i * 0.005);

                                for (int m = 0; m < lSweepAmplitude.Count; m++)
                                {
                                    // The limits are inclusive here, unlike the strict window test
                                    // used in the DM loop.
                                    if (lSweepEWAvg[m] <= dMaxMeasEW && lSweepEWAvg[m] >= dMinMeasEW)
                                    {
                                        if (lSweepEHAvg[m] <= dMaxMeasEH && lSweepEHAvg[m] >= dMinMeasEH)
                                        {
                                            // The strict comparison keeps the earlier index when
                                            // two matches are equally close.
                                            if (!bFound || Math.Abs(lSweepEWAvg[m] - EyeWidthToMatch) < Math.Abs(lSweepEWAvg[iSelect] - EyeWidthToMatch))
                                            {
                                                iSelect = m;
                                            }
                                            bFound = true;
                                        }
                                    }
                                }
                                if (bFound)
                                {
                                    DebugConsole.FWDebug.PrintLine("Found Index " + iSelect.ToString());
                                    break;
                                }
                            }
                            catch (Exception err)
                            {
                                DebugConsole.FWDebug.PrintLine("Exception at Index " + i.ToString() + ":" + err.Message);
                            }

                        }

                        DebugConsole.FWDebug.PrintLine("Search done  " + iSelect.ToString());

                        // With an empty history, for example when every point was skipped or the
                        // Gen5_32G trace list was empty, these index lookups throw and the run
                        // ends with the generic estimation error.
                        DMVsEyeHeight = DMVsEyeHeight_Plot_Sweep[iSelect];
                        DMVsEyeWidth = DMVsEyeWidth_Plot_Sweep[iSelect];

                        FWAppObj.UpdateRunStats("Final SJ Setting = " + lSweepSJSetting[iSelect].ToString() + "\n");
                        FWAppObj.UpdateRunStats("Final SJ Value= " + lSweepSJValue[iSelect].ToString() + "\n");
                        FWAppObj.UpdateRunStats("Final Optimized DM Setting = " + lSweepAmplitude[iSelect].ToString() + "\n");
                        FWAppObj.UpdateRunStats("Final Optimized DM Value= " + lsetSweepAmplitude[iSelect].ToString() + "\n");
                        FWAppObj.UpdateRunStats("Final Estimated EH = " + lSweepEHAvg[iSelect].ToString() + "\n");
                        FWAppObj.UpdateRunStats("Final Estimated EW = " + lSweepEWAvg[iSelect].ToString() + "\n");


                        // Every reported value of the chosen point comes from the parallel history
                        // lists, with Final Eye Reached written as False and the readings labelled
                        // as estimated.
                        ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Setting", lSweepedAmplitudeSetting[iSelect], "mV", 0.01);
                        ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Value", lSweepedAmplitudeValue[iSelect], "V", 0.0001);
                        ReportModuleObj.ResultReport.WriteMeasValue("SJ Setting", lSweepSJSetting[iSelect], "UI", 0.00001);
                        ReportModuleObj.ResultReport.WriteMeasValue("SJ Value", lSweepSJValue[iSelect], "UI", 0.00001);
                        ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", lSweepAmplitude[iSelect], "mV", 0.001);
                        ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", lsetSweepAmplitude[iSelect], "V", 0.001);
                        ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "False");
                        ReportModuleObj.ResultReport.WriteMeasValue("Estimated EH", lSweepEHAvg[iSelect], "V", 0.001);
                        ReportModuleObj.ResultReport.WriteMeasValue("Estimated EW", lSweepEWAvg[iSelect], "ps", 0.001);
                        ReportModuleObj.ResultReport.WriteText("Final ISI Trace", lSweepedISITrace[iSelect].ToString("F2") + " dB");
                        string EHPlot = DMVsEyeHeight_Plot.PlotTrendChart(lSweepSJValue[iSelect].ToString() + " Eye Height", "Setting *mV)", "Measured (V)", DMVsEyeHeight.lSettings, DMVsEyeHeight.lMeasured, MeasUnit);
                        string EWPlot = DMVsEyeWidth_Plot.PlotTrendChart(lSweepSJValue[iSelect].ToString() + " Eye Width", "Setting (mV)", "Measured (ps)", DMVsEyeWidth.lSettings, DMVsEyeWidth.lMeasured, MeasUnit);
                        ReportModuleObj.ResultReport.WriteImage("Eye Height Plot", EHPlot);
                        ReportModuleObj.ResultReport.WriteImage("Eye Width Plot", EWPlot);
                    }
                }
                catch (Exception amp)
                {
                    throw new AppFrameworkException("Error in estimating optimized DM");
                }

                // The SigTest version recorded follows the data rate: Gen5_32G and Gen4_16G read
                // their own properties, and every other rate, Gen6_64G included, records
                // Gen3SigTestVersion.
                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {

                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen5SigTestVersion"));
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen4SigTestVersion"));
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen3SigTestVersion"));
                }
                // The result is written as "True" and DMOptimizationCalDone is set on every run
                // that gets this far, whether or not a point reached the windows.
                ReportModuleObj.ResultReport.WriteResult("True");
                FWAppObj.SetVar("DMOptimizationCalDone", "True");
            }
            catch (Exception err)
            {
                // Only the inner message is kept; the inner exception's type and stack are not
                // carried into the new exception.
                throw new AppFrameworkException(err.Message);
            }

            return true;

        }

        /// <summary>
        /// Runs SigTest the given number of times with the same template rules as RunTest and
        /// averages the results. The list it returns holds eye width first and eye height second. A
        /// count of zero gives NaN averages.
        /// </summary>
        public List<double> GetEHEWMeasurement(int iTotalSigTestCount)
        {
            // Totals start at zero on each call; each run follows the same EQ source, template,
            // UI-count and image rules as the coarse measurement in RunTest.
            double EWValueAvg = 0;
            double EHValueAvg = 0;
            double totalEW = 0;
            double totalEH = 0;
            for (int l = 0; l < iTotalSigTestCount; l++)
            {
                double dEHOneTestValue = 0;
                double dEWOneTestValue = 0;
                try
                {
                    string strISIResult = "FinalISICalibration";

                    // Same EQ source rule as RunTest: EQOptimization when CustomFinalISITrace is
                    // "True" or the rate is Gen5_32G, otherwise FinalISICalibration.
                    if (FWAppObj.GetProperty("CustomFinalISITrace") == "True" || FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                    {
                        strISIResult = "EQOptimization";
                    }
                    string strEQ = ReportModuleObj.ResultReport.GetResultValue(strISIResult, "Optimized EQ", "");

                    string strProbePath = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                    string strEQPath = strProbePath + strEQ.Replace(".", "p").Replace(" dB", "dB");
                    if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                    {
                        strProbePath = "PCIE_5_0_RX_CAL\\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n";
                        strEQPath = strProbePath + strEQ.Replace(" dB", "dB");

                    }
                    else
                    {
                        strProbePath = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                        strEQPath = strProbePath + strEQ.Replace(".", "p").Replace(" dB", "dB");

                    }
                    if (IsSigTest6)
                    {
                        strEQPath = Int32.Parse(strEQ.Replace("dB", "").Trim()).ToString() + "dB_CTLE";
                    }
                    FWAppObj.UpdateRunStats("Running Sigtest with template " + strEQPath + "\n");
                    double dUI = 2000000;

                    try
                    {
                        dUI = Double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                    }
                    catch (Exception)
                    {
                    }

                    // lMeas[0] is summed into totalEW and lMeas[1] into totalEH.
                    List<double> lMeas = GetEWEHSigTestMeasurement(strEQPath, false,0,dUI,true);
                    dEWOneTestValue = lMeas[0];
                    dEHOneTestValue = lMeas[1];
                    
                    string strImage = GetLastSigTestImage();

                    if (!string.IsNullOrEmpty(strImage))
                    {
                        FWAppObj.LiveUpdateImage("DM Optimization", strImage);
                    }
                }
                catch (Exception)
                {
                    // A failure in any single run aborts the whole call; no partial average is
                    // returned.
                    throw new AppFrameworkException("Error in Running Sigtest in Final Eye Calibration Test");
                }
                totalEW += dEWOneTestValue;
                totalEH += dEHOneTestValue;

            }

            EHValueAvg = totalEH / iTotalSigTestCount;
            EWValueAvg = totalEW / iTotalSigTestCount;

            // Element 0 is EHValueAvg, the lMeas[1] average, and element 1 is EWValueAvg, the
            // lMeas[0] average; RunTest's fine-tune step reads element 0 into its width variable,
            // matching the pairing of dAvgEWValue.
            return new List<double>() { EHValueAvg, EWValueAvg };
        }
    }
}
