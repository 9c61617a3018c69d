/*
 * Calibrates the final eye for a PCIe receiver test by finding a DM setting and SJ position at
 * which Seasim's computed eye height (EH) and eye width (EW) fall inside target limits. RunTest
 * walks ISI traces and launch amplitudes, and before each attempt it stores the preset and
 * amplitude in framework vars that CalibrateEHEW reads back. CalibrateEHEW sets up the BERT and
 * scope once per test tag, acquires step responses, and sweeps DM downward at each SJ location.
 * From the stored curves it estimates a DM, refines it with further Seasim runs, and fills
 * DictResults for WriteResults. A point that meets only the relaxed EH limit is kept in the
 * m_TargetEH_Found fields, and RunTest reports that point on its next ISI iteration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using AppFrameWork;
using IxraTra;
using IxraTra.TestImplementation;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using System.Collections;

namespace PCIECEM6RxTestPlugin
{
    public class SeasimPCIEEHEWFinalCal : SeasimOptimizedPresetEyeCal
    {
        /// <summary>
        /// Set by CalibrateEHEW when a refined point meets targetEHMin but not targetFinalEyeEHMin.
        /// RunTest checks it at the top of every ISI iteration and, if it is set, reports the
        /// stored point instead of calibrating further.
        /// </summary>
        private bool m_TargetEH_Found = false;
        /// <summary>
        /// DM value in mV of the stored relaxed point; it becomes the reported DMSI.
        /// </summary>
        private double m_TargetEH_Found_DM = 0;
        /// <summary>
        /// Amplitude in volts (the EHEWCalAmplitude var divided by 1000). It is used as "Level"
        /// only when the preset calibration lookup fails.
        /// </summary>
        private double m_TargetEH_Found_Amplitude = 0;
        /// <summary>
        /// SJ position in hundredths of a UI (dblStartSJ). RunTest divides it by 100 before
        /// reporting, so 12 is written as 0.12.
        /// </summary>
        private double m_TargetEH_Found_SJ = 0;
        /// <summary>
        /// Holds strainLimitPer1GigUI (0.1, or 0.05 for Gen6_64G), not the SJ position. It only
        /// feeds a string that is never written out.
        /// </summary>
        private double m_TargetEH_Found_SJUI = 0;
        /// <summary>
        /// RJ in seconds. It is divided by 1e-12 when reported, so 2.5e-13 is written as 0.25.
        /// </summary>
        private double m_TargetEH_Found_RJ = 0;
        private double m_TargetEH_Found_Final_EH = 0;
        private double m_TargetEH_Found_Final_EW = 0;
        /// <summary>
        /// Gain that was in use when the relaxed point was found. It is passed to GetMultiplier for
        /// the "DM Multiplier" result and reported as "Final EQ".
        /// </summary>
        private double m_TargetEH_Found_DEQGain = 0;

        /// <summary>
        /// Runs the base post-setup action, then sets FinalEyeAmplitudeCalOnFirstPass from the
        /// application property of the same name. Only the exact text "True" enables it; empty,
        /// "true" or any other value disables it. CalibrateEHEW calls this on every invocation,
        /// including when the scope setup itself was skipped.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            base.ActionAfterScopeSetupFile();     
            string FinalEyeAmplitudeCalOnFirstPass = AppFrameWork.FWAppObj.GetProperty("FinalEyeAmplitudeCalOnFirstPass");
            if (FinalEyeAmplitudeCalOnFirstPass == "True")
            {
                this.FinalEyeAmplitudeCalOnFirstPass = true;
            }
            else
            {
                this.FinalEyeAmplitudeCalOnFirstPass = false;
            }
        }

        /// <summary>
        /// Returns true after writing a passing result, either when a refined point meets the final
        /// EH/EW limits or, without StrictEyeConvergence, on the first refined point. Otherwise it
        /// writes "False" and returns false once the SJ locations run out or the stop button ends
        /// the loops. CurrentADCGain is the EQ gain for the Seasim calls (forced to -10 offline),
        /// and CurrentISI is only forwarded to ProcessSeasimParallel. Exceptions inside the try are
        /// rethrown as AppFrameworkException carrying only the message.
        /// </summary>
        public bool CalibrateEHEW(string CurrentISI = "", double CurrentADCGain = 0)
        {
            // RJ passed to every Seasim call is in seconds: 1 ps by default, 5e-12/10 = 0.5 ps for
            // Gen5 and 5e-12/20 = 0.25 ps for Gen6.
            double dRJ = 1e-12;
            if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5)
            {
                dRJ = 5e-12 / 10;
            }
            else if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
            {
                dRJ = 5e-12 / 20;
            }

            bool bPresetExecute = false;

            bool bFlag = false;
            bool bFlag_AccecptableEyeFound = false;

            // The amplitude var is stored in mV by RunTest, so "800" becomes 0.8 V here. This
            // parse sits before the try block, so a missing or non-numeric value throws as a plain
            // FormatException rather than as AppFrameworkException.
            double dblCurrentLevel = double.Parse(FWAppObj.GetVar("EHEWCalAmplitude")) / 1000;
            List<string> lstStepResponses = new List<string>();

            // Builds the tag used in logs, plot names and CalVariableStorage lookups. Dots in the
            // previous ISI trace are replaced, so trace "32.5", preset "P7" and amplitude "800"
            // give "32_5_P7_800".
            string EHEWCalIdentifier = AppFrameWork.FWAppObj.GetVar("PreviousISITrace").Replace(".", "_") + "_" + FWAppObj.GetVar("EHEWCalPreset") + "_" + FWAppObj.GetVar("EHEWCalAmplitude");

            CalDataPlot oDataPlot = null;
            CalDataPlot oDataPlotEW = null;
            int intNumberOfPlotPoint = 0;
            int Attempt = 0;
            // Strain limit as a fraction of a UI, halved for the Gen6_64G rate. Dividing by
            // GetDataRate converts it to the time value that SeasimEQEstimate receives.
            double strainLimitPer1GigUI = 0.1;
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                strainLimitPer1GigUI = 0.05;
            }
            double strainLimitUI = strainLimitPer1GigUI / oSeasimObj.GetDataRate();

            try
            {
                FWAppObj.UpdateRunStats("Initializing BERT\n");

                // One-time equipment setup, guarded by the "<tag>CalibrationInitialized" var.
                // RunTest resets that var to "False" at start, and it is set to "True" at the end
                // of this block. Bypass-acquisition mode skips the block entirely.
                if (!isByPassAcquisition && FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "CalibrationInitialized") == "False")
                {
                    FWAppObj.UpdateRunStats("Initializing Scope and Bert setup.\n");
                    FWAppObj.UpdateRunStats("Loading Bert Pattern File.\n");
                    // The BERT is initialized only if neither this test tag's BERTInit flag nor
                    // the global TP2Init marker says it is already done. The flag is set even
                    // offline so later calls skip this step.
                    if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "BERTInit") != "True" && AppFrameWork.FWAppObj.GetVar("TP2Init") != "Done")
                    {
                        if (!isOffline)
                        {
                            InitializeBERTFunc();
                        }
                        FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "BERTInit", "True");
                    }

                    // Reloading the pattern file is skipped when TP2Init is "Done", even if the
                    // BERT was just initialized above.
                    if (FWAppObj.GetVar("TP2Init") != "Done")
                    {
                        if (!isOffline)
                        {
                            LoadPatternFile1900(BertPatternFile);
                        }
                    }

                    // SSC is applied only when the enableSSC property is exactly "True". The
                    // frequency property is in MHz and scaled to Hz (for example "33" becomes
                    // 3.3e7), and the PPM deviation is passed unchanged. A non-numeric property
                    // makes double.Parse throw, which ends the call through the outer catch.
                    string enableSSCString = FWAppObj.GetProperty("enableSSC");
                    if (enableSSCString == "True")
                    {
                        string SSCFreqString = FWAppObj.GetProperty("txtDeviationFreq");
                        double SSCFreqdouble = double.Parse(SSCFreqString) * 1e6;
                        string PPMString = FWAppObj.GetProperty("txtDeviationPPM");
                        double PPMdouble = double.Parse(PPMString);
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).EnableSSC(true);
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSSCFrequency(SSCFreqdouble);
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSSCDeviation(PPMdouble);
                    }

                    // Resets the scope to defaults before recalling the setup file so nothing left
                    // from earlier tests survives. The cancel points let a user stop between these
                    // instrument steps.
                    if (!isOffline)
                    {
                        FWAppObj.SetCheckCancelPoint();
                        Scope.DefaultSetup();
                        FWAppObj.SetCheckCancelPoint();
                        FWAppObj.UpdateRunStats("Loading Scope Setup File.\n");
                        Scope.RecallSetup(ScopeSetupFile);
                    }

                    FWAppObj.SetCheckCancelPoint();

                    // Marks setup as done so later amplitude and ISI attempts in the same RunTest
                    // go straight to the sweep.
                    FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "CalibrationInitialized", "True");
                }

                ActionAfterScopeSetupFile();

                // bCheckPresetVoltage makes the EQ estimate run once per SJ location, on the first
                // sequential acquisition.
                bool bCheckPresetVoltage = true;
                bFlag = true;
                double dblDMPrevious = -1;
                int iIter = 0;
                double Avg_EH = 0;
                double Avg_EW_Max = 0;
                double Avg_EW_Min = 0;

                // Tag of the optimized preset test. The results block uses it to find the
                // "Optimized Preset" report value.
                string Optimized_Preset_Wait_group = GetOptimizedPresetTestTag();
                double dADCGain = 0.0d;
                // Only Gen5 and Gen6 take the gain passed in by the caller; other generations keep
                // 0.
                if ((oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5) || (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6))
                {
                    try
                    {
                        dADCGain = CurrentADCGain;
                        if (isOffline)
                        {
                            dADCGain = -10.00;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // dblMinReached and dblMaxReached let the SJ step clamp to the limit exactly once
                // on each side, so one pass runs at the limit before the next step breaks out.
                bool isInitialLoop = true;
                bool dblMinReached = false;
                bool dblMaxReached = false;

                // For Gen5 and Gen6 this loop makes a single pass, because bFlag is cleared after
                // the SJ sweep ends without success. A passing result returns from inside the
                // loop.
                while (bFlag)
                {
                    if (FWAppObj.CheckIfStopButtonPressed())
                        break;

                    iIter++;
                    if (iIter > 1)
                    {
                        isInitialLoop = false;
                    }

                    #region Initialization
                    intNumberOfPlotPoint = 0;
                    bPresetExecute = false;

                    lstStepResponses.Add(EHEWCalIdentifier);

                    FWAppObj.UpdateRunStats("Running combination: " + EHEWCalIdentifier + "mV.\n");
                    // Cable embedding is applied before any step response is acquired or embedded
                    // for this pass.
                    oSeasimObj.ApplyPCIECableEmbed();
                    int StepResponseAcqCount = 1;
                    // Number of step-response acquisitions averaged per DM point. An empty or
                    // non-integer property gives 1. A value of 0 or less is accepted as parsed, so
                    // no acquisitions run and each DM point averages to 0.
                    string Strs = FWAppObj.GetProperty("StepResponseAcqCount");
                    if (Strs == "")
                    {
                        StepResponseAcqCount = 1;
                    }
                    else
                    {
                        try
                        {
                            StepResponseAcqCount = Int32.Parse(Strs);
                        }
                        catch (Exception)
                        {
                            StepResponseAcqCount = 1;
                        }

                    }

                    // Cache of acquired step-response files, indexed by acquisition number. Later
                    // DM points and the refinement reuse these files instead of acquiring again,
                    // and bStepResponse is true only for the first acquisition passed to
                    // AutoscaleRunAcquire.
                    List<string> lstAcqStepResponse = new List<string>();
                    bool bStepResponse = true;
                    string strStepResponse = "";
                    bool bFist = false;
                    bool bSecond = false;

                    #endregion Initialization

                    #region DM Search and Check settings

                    // Defaults for the DM sweep. Strain_MaxEyeHeight is the DM floor of the sweep,
                    // Strain_MinEyeHeight is the DM step subtracted after each point, and
                    // Strain_MaxEyeWidthRef holds the DM_Max_Limit property for Gen5/Gen6.
                    double Strain_MaxEyeHeight = 10;
                    double Strain_MinEyeHeight = 10;
                    double Strain_MaxEyeWidthRef = 20;

                    if (PCIECEMStandardCalMethod.IsGen5Gen6())
                    {
                        Strain_MaxEyeHeight = 5;
                        Strain_MaxEyeWidthRef = 30;
                        // For Gen5 and Gen6 the floor and upper value come from the DM_Min_Limit
                        // and DM_Max_Limit properties. An empty or non-numeric property throws and
                        // ends the call through the outer catch.
                        Strain_MaxEyeHeight = Double.Parse(FWAppObj.GetProperty("DM_Min_Limit"));
                        Strain_MaxEyeWidthRef = Double.Parse(FWAppObj.GetProperty("DM_Max_Limit"));
                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                        {
                            try
                            {
                                // Gen6 takes the DM step from DM_Resolution. A value of zero or
                                // less, or one that fails to parse, falls back to 2.
                                Strain_MinEyeHeight = Double.Parse(FWAppObj.GetProperty("DM_Resolution"));
                                if(Strain_MinEyeHeight<=0)
                                {
                                    Strain_MinEyeHeight = 2;
                                }
                            }
                            catch (Exception)
                            {
                                Strain_MinEyeHeight = 2;
                            }
                            
                        }
                    }

                    // Step added to dblStartSJ (signed by sjDriftAdjustment) after each SJ
                    // location that ends without a passing result.
                    double Strain_sjResolution = PCIECEMStandardCalMethod.SJSweepResolutionInUI;

                    double dblStartSJ = 10;
                    // Direction of the SJ step: +1 raises SJ, -1 lowers it. It is declared once
                    // per outer pass, so a change to -1 carries over to every later SJ location.
                    double sjDriftAdjustment = 1; //1 = No sjDriftAdjustment
                    double Strain_SJEnd = 16;
                    double Strain_SJSearchStart = 3;
                    double sjStep = dblStartSJ;
                    SJSweepMethod SJ_Sweep_Method_Type = SJSweepMethod.Sequential;

                    // The DM sweep at one SJ location stops after this many completed plot points.
                    // Only the parallel tasks raise intNumberOfPlotPoint, when a DM point's last
                    // acquisition finishes.
                    int Strain_ExitCount = 5;
                    int sjBaseLocationCount = 0;

                    // Default SJ positions in hundredths of a UI, tried in this order: 10 means
                    // 0.10 UI, then 0.08, 0.12 and so on out to 0.16 and 0.032.
                    List<double> lstStartSJList = new List<double>() { 10, 8, 12, 6, 14, 4, 16, 3.2 };

                    // Gen6 replaces the default list from the seasimSJSweep property. "adaptive"
                    // (trimmed, any case) starts at NominalSJInUI*100 and then moves by the drift
                    // step. Any other text is read as comma-separated numbers, so "10, 8,12" gives
                    // 10, 8 and 12, and a non-numeric item throws.
                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                    {
                        List<double> lstSSweep = new List<double>();
                        if(FWAppObj.GetProperty("seasimSJSweep").Trim().ToLower() == "adaptive")
                        {
                            SJ_Sweep_Method_Type = SJSweepMethod.Adaptive;
                            lstStartSJList = new List<double>() {PCIECEMStandardCalMethod.NominalSJInUI * 100 };
                        }
                        else
                        {
                            SJ_Sweep_Method_Type = SJSweepMethod.Sequential;
                            string[] SweepItemList = FWAppObj.GetProperty("seasimSJSweep").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            for(int i =0;i< SweepItemList.Length;i++)
                            {
                                lstSSweep.Add(double.Parse(SweepItemList[i].Trim().Replace(" ", "")));
                            }
                            lstStartSJList = lstSSweep;
                        }

                    }


                    bool bSJLocationRecalSetup = false;

                    double dblMinSJLocation = 0;
                    double dblMaxSJLocation = 0;
                    double dblStrain = 0;
                    bool m_bMinSJReached = false;
                    bool m_bMaxSJReached = false;

                    // Seasim tasks are split by the Local/Remote toggle: list A holds local work
                    // and list B remote work. Both lists grow across all DM points and SJ
                    // locations of this pass, so each WaitAll also waits on tasks that are already
                    // finished.
                    List<Task> lstTaskA = new List<Task>();
                    List<Task> lstTaskB = new List<Task>();

                    // Entries are (DM in mV, SJ in seconds, EH or EW) from every positive parallel
                    // Seasim result. They are shared between tasks and touched only under
                    // lockSeasim.
                    List<Tuple<double, double, double>> lstCalculatedDM_EH = new List<Tuple<double, double, double>>();
                    List<Tuple<double, double, double>> lstCalculatedDM_EW = new List<Tuple<double, double, double>>();
                    while (bFlag)
                    {
                        
                        // Sequential sweeps end when the list is used up. Adaptive sweeps run
                        // until SJ leaves the Min/Max range below.
                        if (SJ_Sweep_Method_Type == SJSweepMethod.Sequential && sjBaseLocationCount >= lstStartSJList.Count)
                            break;
                        // In adaptive mode only the first location comes from the list. Later
                        // locations come from the drift step at the end of this loop.
                        if(sjBaseLocationCount == 0 || SJ_Sweep_Method_Type == SJSweepMethod.Sequential)
                            dblStartSJ = lstStartSJList[sjBaseLocationCount];

                        // Positions outside MinSJInUI..MaxSJInUI (scaled by 100 to match
                        // dblStartSJ) end the SJ sweep. For example, with MinSJInUI 0.03 a
                        // position of 2.5 stops here unless the clamp below has just set it to 3.
                        if (dblStartSJ < PCIECEMStandardCalMethod.MinSJInUI * 100)
                        {
                            break;
                        }
                        if (dblStartSJ > PCIECEMStandardCalMethod.MaxSJInUI * 100)
                        {
                            break;
                        }
                        FWAppObj.UpdateRunStats("Checking SJ = " + (dblStartSJ / 100).ToString() + "UI" + "\n");

                        if (FWAppObj.CheckIfStopButtonPressed())
                            break;

                        bSJLocationRecalSetup = false;
                        FWAppObj.UpdateRunStats("Begin Post Processing for SJ: " + (dblStartSJ / 100).ToString() + "UI.\n");

                        // Each SJ location starts its DM sweep at 20 mV, or at 10 mV for Gen6.
                        dblStrain = 20;//Default for gen5
                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5)
                        {
                            dblStrain = 20;
                        }
                        else if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                        {
                            dblStrain = 10;
                        }

                        intNumberOfPlotPoint = 0;
                        //Create new chart at new location
                        PlotChart oLivePlotChart = new PlotChart();
                        oLivePlotChart.TestTag =  "DM Vs Eye Height";
                        oDataPlot = new CalDataPlot();
                        oDataPlot.TestConditionTag = "";
                        oDataPlot.TestTag = FWAppObj.GetCurrentTestTag() + "_" + EHEWCalIdentifier + "_EH_SJ" + dblStartSJ.ToString();
                        oDataPlot.Description = "";
                        oDataPlot.Value = "";

                        PlotChart oLivePlotEWChart = new PlotChart();
                        oLivePlotEWChart.TestTag = "DM Vs Eye Height";

                        oDataPlotEW = new CalDataPlot();
                        oDataPlotEW.TestConditionTag = "";
                        oDataPlotEW.TestTag = FWAppObj.GetCurrentTestTag() + "_" + EHEWCalIdentifier + "_EW_SJ" + dblStartSJ.ToString();
                        oDataPlotEW.Description = "";
                        oDataPlotEW.Value = "";

                        // Re-arms the one-time EQ estimate for this SJ location.
                        bCheckPresetVoltage = true;
                        double dADCGAinUsed = 0;
                        Attempt = 0;
                        bool bToggle = false;
                        // Sweeps DM downward until it drops below one less than the floor, or
                        // until Strain_ExitCount points complete. Example for Gen6 with floor 5
                        // and step 2: points at 10, 8, 6 and 4 run, then 2 < 4 ends the sweep.
                        while (dblStrain >= Strain_MaxEyeHeight - 1 && intNumberOfPlotPoint < Strain_ExitCount)
                        {

                            // With RemoteSigtest on, the PCIE6AsyncProcess var alternates between
                            // Local and Remote on each DM point. bToggle records which one this
                            // point uses; it selects the task list and is passed as the last
                            // Seasim argument.
                            if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                            {

                                var Triangulation = FWAppObj.GetVar("PCIE6AsyncProcess");
                                if (Triangulation == "" || Triangulation == "Remote")
                                {
                                    FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                                    bToggle = false;
                                }
                                else
                                {
                                    FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                                    bToggle = true;
                                }
                            }

                            Attempt = 0;
                            bFist = false;
                            bSecond = false;
                            if (FWAppObj.CheckIfStopButtonPressed())
                                break;

                            double dblDMSI = dblStrain;
                            double EH_A = 0;
                            double EW_A = 0;
                            List<double> EH_List = new List<double>();
                            List<double> EW_List = new List<double>();
                            // Converts SJ from hundredths of a UI to time: dblStartSJ 10 is 0.10
                            // UI, divided by the data rate.
                            double dblSJ = dblStartSJ / 100 / oSeasimObj.GetDataRate();
                            // With ManualEnterParam on, the user types "SJ,DM", with SJ in
                            // hundredths of a UI like dblStartSJ and DM in mV. "12,8" gives SJ
                            // 0.12 UI and DM 8. An empty answer keeps the computed values, and a
                            // parse failure or a missing second item restores them.
                            if( FWAppObj.GetProperty("ManualEnterParam") == "True")
                            {
                                string _mParam = FWAppObj.Ask("Please enter Sj and DM, separated by comma [,]", "Enter DM and SJ");
                                if(_mParam !="")
                                {
                                    try
                                    {
                                        string[] arrmParam = _mParam.Split(new char[] { ','});
                                        double low=double.Parse(arrmParam[0]);
                                        dblSJ = low/100/oSeasimObj.GetDataRate();
                                        dblDMSI = double.Parse(arrmParam[1]);
                                        FWAppObj.UpdateRunStats("Begin Post Processing for New SJ: " + low.ToString() + "UI.\n");
                                        FWAppObj.UpdateRunStats("Begin Post Processing for New SJ: " + dblSJ.ToString() + "ps.\n");
                                    }
                                    catch (Exception)
                                    {
                                        dblSJ = dblStartSJ / 100 / oSeasimObj.GetDataRate();
                                        dblDMSI = dblStrain;
                                    }                                   
                                }
                            }

                            #region SeasimCalculationA
                            FWAppObj.UpdateRunStats("Begin Post Processing for DMSI: " + dblDMSI.ToString() + "mV.\n");
                            int iCurrentStepResponses = 0;

                            int TotalAdd = StepResponseAcqCount;
                            double EH = 0;
                            double EW = 0;
                            dADCGAinUsed = dADCGain;
                            FWAppObj.UpdateRunStats("Optimized LEQ DC Gain=" + dADCGAinUsed.ToString() + "\n");
                            
                            // Parallel mode acquires and embeds each step response on this thread,
                            // then runs Seasim for it in its own Task. DM points can therefore
                            // overlap, depending on the waits further down.
                            if (FWAppObj.GetProperty("ParallelSeasimProcess") == "True")
                            {
                                // These stacks pass parameters to the tasks. Each group of six
                                // pushes is made under lockSeasim, and each task pops six values
                                // under the same lock, so a task always gets one consistent set.
                                // Because the stacks are last-in-first-out, that set may belong to
                                // another attempt than the one that started the task.
                                Stack<int> stckAcq = new Stack<int>();
                                Stack<bool> stckRemote = new Stack<bool>();
                                Stack<string> stckAcqPreset = new Stack<string>();
                                Stack<string> stckAcqStepResponse = new Stack<string>();
                                Stack<double> stckDM = new Stack<double>();
                                Stack<double> stckSJ = new Stack<double>();

                                while (Attempt < StepResponseAcqCount)
                                {
                                    string strAcqStepResponse = "";
                                    string strStepResponseFile  = "";
                                    // A new acquisition is made only while the cache holds fewer
                                    // than StepResponseAcqCount files. Later DM points reuse the
                                    // cached files. Offline, each missing acquisition waits 70 x
                                    // 500 ms = 35 s and then records a fixed file name with the
                                    // attempt number appended.
                                    if (lstAcqStepResponse.Count < StepResponseAcqCount)
                                    {
                                        if (isOffline)
                                        {

                                            if (isOffline)
                                            {
                                                for (int i = 0; i < 70; i++)
                                                {
                                                    Thread.Sleep(500);
                                                }
                                            }
                                            {
                                                strStepResponseFile = "C:\\Vendor\\SinkTestProjects\\PCIECEMGen6_AN_RxTest\\Seasim 2.0.103f\\step_responses\\AddInCard_SeasimFinalEyeCalibration_LV800mV_Q5_vict.rfstep" + (Attempt + 1).ToString();
                                                lstAcqStepResponse.Add(strStepResponseFile);

                                            }
                                            
                                        }
                                        else
                                        {
                                            // AutoscaleRunAcquire returns a list, and only its
                                            // first file is cached for this attempt.
                                            lstAcqStepResponse.Add(this.AutoscaleRunAcquire(dblCurrentLevel, this.isByPassAcquisition, 1, bStepResponse, Attempt)[0]);
                                            bStepResponse = false;
                                        }
                                    }

                                    Task oTask;
                                    // Relies on the cache index matching the attempt number, which
                                    // holds because the cache is filled in attempt order.
                                    strAcqStepResponse = lstAcqStepResponse.ElementAt(Attempt);

                                    strStepResponseFile = oSeasimObj.ApplyStepResponseEmbedding(strAcqStepResponse);
                                    lock (lockSeasim)
                                    {
                                        stckAcq.Push(Attempt);
                                        stckAcqStepResponse.Push(strStepResponseFile);
                                        stckAcqPreset.Push(strCurrentPreset);
                                        stckRemote.Push(bToggle);
                                        stckDM.Push(dblDMSI);
                                        stckSJ.Push(dblSJ);
                                    }

                                    // The parallel Seasim call gets an empty gain string. The
                                    // sequential path passes dADCGain formatted to two decimals.
                                    string strADCGain = "";
                                    
                                    // The task reads dblDMSI, dblSJ, EH, EW and
                                    // intNumberOfPlotPoint through the closure. dblDMSI and dblSJ
                                    // are declared inside the DM loop, so each DM point's tasks
                                    // see that point's values.
                                    oTask = Task.Run(() =>
                                    {
                                        int currentAttempt = 0;
                                        string stepresponse ="";
                                        double eh = 0;
                                        double ew = 0;
                                        string preset = "";
                                        bool bBigMM = false;
                                        double dmsi = 0;
                                        double sj = 0;

                                        lock (lockSeasim)
                                        {
                                            currentAttempt = stckAcq.Pop();
                                            stepresponse = stckAcqStepResponse.Pop();
                                            preset = stckAcqPreset.Pop();
                                            bBigMM = stckRemote.Pop();
                                            dmsi = stckDM.Pop();
                                            sj = stckSJ.Pop();
                                        }



                                        FWAppObj.UpdateRunStats("Processing for " + dmsi.ToString() + "mV #"
                                            + currentAttempt.ToString() + ".\n");



                                        // Seasim writes the eye height and width back through the
                                        // ref arguments. bBigMM, the Remote toggle popped with the
                                        // other parameters, is the last argument.
                                        oSeasimObj.Seasim(stepresponse
                                                        , dblCurrentLevel
                                                        , dmsi,
                                                        dRJ,
                                                        sj,
                                                        ref eh,
                                                        ref ew,
                                                        strADCGain,
                                                        dADCGain,
                                                        preset,
                                                        currentAttempt,
                                                        false,
                                                        bBigMM
                                                        );

                                        if (bBigMM)
                                        {
                                            FWAppObj.UpdateRunStats("Calculated " + dmsi.ToString() + "mV EH for R#" + currentAttempt.ToString() + ": " + eh.ToString() + "mV.\n");
                                            FWAppObj.UpdateRunStats("Calculated " + dmsi.ToString() + "mV EW for R#" + currentAttempt.ToString() + ": " + ew.ToString() + "UI.\n");
                                        }
                                        else
                                        {
                                            FWAppObj.UpdateRunStats("Calculated " + dmsi.ToString() + "mV EH for #" + currentAttempt.ToString() + ": " + eh.ToString() + "mV.\n");
                                            FWAppObj.UpdateRunStats("Calculated " + dmsi.ToString() + "mV EW for #" + currentAttempt.ToString() + ": " + ew.ToString() + "UI.\n");
                                        }



                                        // Only results with both values positive are recorded, so
                                        // a failed acquisition never counts toward its DM point.
                                        if (eh > 0 && ew > 0)
                                        {
                                            lock (lockSeasim)
                                            {
                                                lstCalculatedDM_EH.Add(new Tuple<double, double, double>(dblDMSI, sj, eh));
                                                lstCalculatedDM_EW.Add(new Tuple<double, double, double>(dblDMSI, sj, ew));

                                                int lstCalCnt = 0;
                                                bool bFinalLoop = false;
                                                List<double> lstEHValue = new List<double>();
                                                List<double> lstEWValue = new List<double>();
                                                // Counts this DM/SJ pair's recorded results. When
                                                // the count reaches StepResponseAcqCount, this task
                                                // finished the point's last acquisition and does the
                                                // averaging. With 3 acquisitions, the third positive
                                                // result triggers it; if any acquisition gives a
                                                // non-positive value, the count never reaches 3 and
                                                // the point is not plotted.
                                                foreach (Tuple<double, double, double> t in lstCalculatedDM_EH)
                                                {
                                                    if (t.Item1 == dblDMSI && t.Item2 == dblSJ)
                                                    {
                                                        lstCalCnt++;
                                                        if (lstCalCnt == StepResponseAcqCount)
                                                        {
                                                            bFinalLoop = true;
                                                        }
                                                        if (t.Item3 > 0)
                                                        {
                                                            lstEHValue.Add(t.Item3);
                                                        }
                                                    }
                                                }

                                                foreach (Tuple<double, double, double> t in lstCalculatedDM_EW)
                                                {
                                                    if (t.Item1 == dblDMSI && t.Item2 == dblSJ)
                                                    {
                                                        if (t.Item3 > 0)
                                                        {
                                                            lstEWValue.Add(t.Item3);
                                                        }
                                                    }
                                                }

                                                if (bFinalLoop)
                                                {
                                                    intNumberOfPlotPoint++;
                                                    // Averages every recorded value for this DM/SJ pair;
                                                    // with none it yields 0, which keeps the point off
                                                    // the plot.
                                                    EH = lstEHValue.Count > 0 ? (lstEHValue.Average()) : 0;
                                                    EW = lstEWValue.Count > 0 ? (lstEWValue.Average()) : 0;
                                                    FWAppObj.UpdateRunStats("Calculated EH: " + EH.ToString() + "mV.\n");
                                                    FWAppObj.UpdateRunStats("Calculated EW: " + EW.ToString() + "UI.\n");

                                                    if (EH > 0 && EW > 0)
                                                    {
                                                        // Add to Data Visualization
                                                        oDataPlot.AddData(dblDMSI.ToString(), EH.ToString());
                                                        oDataPlotEW.AddData(dblDMSI.ToString(), EW.ToString());
                                                    }

                                                    // Live charts are rebuilt from the plot data while
                                                    // still under lockSeasim, so other tasks cannot
                                                    // change the lists during the update.
                                                    Control oCtrl1 = oLivePlotChart.GetChartPlotControl("DM Vs Eye Height (" + dblStartSJ.ToString() + ")", "Setting (mV)", "Measured EH", oDataPlot.lSettings, oDataPlot.lMeasured, "mV");
                                                    Control oCtrl2 = oLivePlotEWChart.GetChartPlotControl("DM Vs Eye Width  (" + dblStartSJ.ToString() + ")", "Setting (mV)", "Measured EW", oDataPlotEW.lSettings, oDataPlotEW.lMeasured, "UI");
                                                    FWAppObj.LiveUpdateFormControl("DM Vs Eye Height", oCtrl1);
                                                    FWAppObj.LiveUpdateFormControl("DM Vs Eye Width", oCtrl2);
                                                    
                                                }
                                            }
                                        }
                                    }
                                    );
                                    // Remote work goes to list B and local work to list A,
                                    // matching the separate waits below.
                                    if (bToggle)
                                    {
                                        lstTaskB.Add(oTask);
                                    }
                                    else
                                    {
                                        lstTaskA.Add(oTask);
                                    }
                                    Attempt += 1;
                                }
                            }
                            else
                            {
                                int iCntRemove = 0;
                                while (TotalAdd > 0)
                                {
                                    TotalAdd--;
                                    // Acquires only when the cache has no file for this index. The
                                    // first DM point fills the cache, and later points reuse it.
                                    if (lstAcqStepResponse.Count <= iCurrentStepResponses)
                                    {
                                        lstAcqStepResponse.Add(this.AutoscaleRunAcquire(dblCurrentLevel, this.isByPassAcquisition, 1, bStepResponse, iCurrentStepResponses)[0]);
                                        bStepResponse = false;
                                    }
                                    strStepResponse = lstAcqStepResponse.ElementAt(iCurrentStepResponses);

                                    // Apply Preset Embedding
                                    strStepResponse = oSeasimObj.ApplyStepResponseEmbedding(strStepResponse);



                                    // Once per SJ location, picks the gain for this point's Seasim
                                    // runs. Gen6_64G uses the supplied gain unchanged. Other rates
                                    // run SeasimEQEstimate, which updates dADCGAinUsed through its
                                    // ref argument.
                                    if (bCheckPresetVoltage)
                                    {
                                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                                        {
                                            dADCGAinUsed = dADCGain;
                                        }
                                        else
                                        {
                                            bPresetExecute = oSeasimObj.SeasimEQEstimate(strStepResponse, dblCurrentLevel, dblDMSI, dRJ, strainLimitUI, ref dADCGAinUsed, dADCGain.ToString("F2"), strCurrentPreset);
                                        }

                                        bCheckPresetVoltage = false;
                                    }
                                    EH_A = 0;
                                    EW_A = 0;
                                    if (StepResponseAcqCount > 1)
                                    {
                                        FWAppObj.UpdateRunStats("Begin Processing Acquistion #" + (iCurrentStepResponses + 1).ToString() + ".\n");
                                    }
                                    // A true return from Seasim zeroes this acquisition's EH and
                                    // EW, so it is dropped from the average, just as a NaN in
                                    // either value is.
                                    bPresetExecute = oSeasimObj.Seasim(strStepResponse, dblCurrentLevel, dblDMSI, dRJ, dblSJ, ref EH_A, ref EW_A, dADCGain.ToString("F2"), dADCGAinUsed, strCurrentPreset, 1, true, false);

                                    iCntRemove += 1;
                                    if (bPresetExecute)
                                    {
                                        EH_A = 0;
                                        EW_A = 0;
                                    }
                                    else
                                    {
                                        iCntRemove = 0;
                                    }
                                    if (double.IsNaN(EH_A))
                                    {
                                        EH_A = 0;
                                        EW_A = 0;
                                    }
                                    if (double.IsNaN(EW_A))
                                    {
                                        EH_A = 0;
                                        EW_A = 0;
                                    }

                                    if (StepResponseAcqCount > 1)
                                    {
                                        FWAppObj.UpdateRunStats("Calculated EH for #" + (iCurrentStepResponses + 1).ToString() + ": " + EH_A.ToString() + "mV.\n");
                                        FWAppObj.UpdateRunStats("Calculated EW for #" + (iCurrentStepResponses + 1).ToString() + ": " + EW_A.ToString() + "UI.\n");
                                    }
                                    // Only acquisitions with both values positive are averaged. If
                                    // none qualify, EH and EW are 0 for this DM point.
                                    if (EH_A > 0 && EW_A > 0)
                                    {
                                        EH_List.Add(EH_A);
                                        EW_List.Add(EW_A);
                                    }
                                    iCurrentStepResponses += 1;                             
                                    
                                }

                                EH = EH_List.Count > 0 ? (EH_List.Average()) : 0;
                                EW = EW_List.Count > 0 ? (EW_List.Average()) : 0;

                            }
                            #endregion SeasimCalculation
                            FWAppObj.SetCheckCancelPoint();
                            
                            // Moves to the next lower DM for the following point.
                            dblStrain -= Strain_MinEyeHeight;

                            // In remote mode the waits run only while both lists hold exactly
                            // StepResponseAcqCount tasks. In local mode every DM point waits for
                            // all tasks so far, so acquisitions within a point run concurrently
                            // but points do not overlap.
                            if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                            {
                                if (lstTaskA.Count == StepResponseAcqCount && lstTaskB.Count == StepResponseAcqCount)
                                {
                                    Task.WaitAll(lstTaskA.ToArray());
                                    Task.WaitAll(lstTaskB.ToArray());
                                }
                            }
                            else
                            {
                                Task.WaitAll(lstTaskA.ToArray());
                            }
                        }

                        // All Seasim work at this SJ location must finish before the stored curves
                        // are read below.
                        if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                        {
                            Task.WaitAll(lstTaskA.ToArray());
                            Task.WaitAll(lstTaskB.ToArray());
                        }
                        else
                        {
                            Task.WaitAll(lstTaskA.ToArray());
                        }

                        // At least two plot points are needed to write the EH (mV) and EW (UI)
                        // curves, which the CalVariableStorage lookups below read back.
                        if (intNumberOfPlotPoint >= 2)
                        {
                            FWAppObj.UpdateRunStats("Generating Plot Table for SJ: " + dblStartSJ.ToString() + ".\n");
                            oDataPlot.Unit = "mV";
                            oDataPlot.SettingUnit = "mV";
                            oDataPlot.WriteToStream();

                            oDataPlotEW.Unit = "UI";
                            oDataPlotEW.SettingUnit = "mV";
                            oDataPlotEW.WriteToStream();
                        }
                        if (intNumberOfPlotPoint >= 2)
                        {
                            string strEWTestTag = FWAppObj.GetCurrentTestTag() + "_" + EHEWCalIdentifier + "_EW_SJ" + dblStartSJ.ToString();
                            string strEHTestTag = FWAppObj.GetCurrentTestTag() + "_" + EHEWCalIdentifier + "_EH_SJ" + dblStartSJ.ToString();

                            // Each GetSetting call maps a target value to a DM on the stored curve
                            // with the matching tag; the log lines below print each result as the
                            // DM for that target.
                            double dMeasuredEWMin = CalVariableStorage.GetSetting(targetEW_Min, strEWTestTag);
                            double dMeasuredEWMax = CalVariableStorage.GetSetting(targetEW_Max, strEWTestTag);
                            double dMeasuredEH = CalVariableStorage.GetSetting(targetEH, strEHTestTag);
                            double dMeasuredEHMin = CalVariableStorage.GetSetting(targetEHMin, strEHTestTag);
                            double dMeasuredEHMax = CalVariableStorage.GetSetting(targetEHMax, strEHTestTag);


                            FWAppObj.UpdateRunStats("For " + EHEWCalIdentifier + "mV:\n");
                            FWAppObj.UpdateRunStats("EW " + targetEW_Max.ToString("F3") + " UI @ DM:" + dMeasuredEWMax.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("EW " + targetEW_Min.ToString("F3") + " UI @ DM:" + dMeasuredEWMin.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("EH " + targetEH.ToString() + "mV @ DM:" + dMeasuredEH.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("EH " + targetEHMin.ToString() + "mV @ DM:" + dMeasuredEHMin.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("EH " + targetEHMax.ToString() + "mV @ DM:" + dMeasuredEHMax.ToString() + "mV.\n");

                            //Check for DM Min                               
                            if ((dMeasuredEHMin < dDMMin || Double.IsNaN(dMeasuredEHMax)) || dMeasuredEWMin < dDMMin)
                            {
                                FWAppObj.UpdateRunStats("DM Checked < DMMin\n");
                                FWAppObj.SetVar("SkipAmplitudeLoop", "True");
                                if (SJ_Sweep_Method_Type == SJSweepMethod.Sequential)
                                    dblMinSJLocation = lstStartSJList[sjBaseLocationCount];
                                else
                                    dblMinSJLocation = dblStartSJ;
                                m_bMinSJReached = true;

                            }
                            else
                            {
                                FWAppObj.SetVar("SkipAmplitudeLoop", "False");
                            }

                            // A crossing above dDMMax, or a NaN for the EHMin crossing, marks this
                            // SJ as the high limit.
                            if ((dMeasuredEHMax > dDMMax || Double.IsNaN(dMeasuredEHMin)) || dMeasuredEWMin > dDMMax)
                            {
                                FWAppObj.UpdateRunStats("DM Checked > DMMin\n");
                                if (SJ_Sweep_Method_Type == SJSweepMethod.Sequential)
                                    dblMaxSJLocation = lstStartSJList[sjBaseLocationCount];
                                else
                                    dblMaxSJLocation = dblStartSJ;
                                m_bMaxSJReached = true;
                            }


                            FWAppObj.SetCheckCancelPoint();
                            // The cases are tried in order and the first one that matches supplies
                            // the DM. A candidate must be at or above the EWMax crossing, at or
                            // below the EWMin crossing, and strictly between dDMMin and dDMMax.
                            // The EH target crossing is tried first, then the EHMin and EHMax
                            // crossings, then the EW crossings checked against the EH ones.
                            // Example: EWMin at 9, EWMax at 5, EH target at 7, limits 2 and 12
                            // accepts DM 7.
                            bool bAcceptableCal = false;
                            if (dMeasuredEH <= dMeasuredEWMin && dMeasuredEH >= dMeasuredEWMax && dMeasuredEH > dDMMin && dMeasuredEH < dDMMax)
                            {
                                bAcceptableCal = true;
                            }
                            else if (dMeasuredEHMin <= dMeasuredEWMin && dMeasuredEHMin >= dMeasuredEWMax && dMeasuredEHMin > dDMMin && dMeasuredEHMin < dDMMax)
                            {
                                bAcceptableCal = true;
                                dMeasuredEH = dMeasuredEHMin;
                            }
                            else if (dMeasuredEHMax <= dMeasuredEWMin && dMeasuredEHMax >= dMeasuredEWMax && dMeasuredEHMax > dDMMin && dMeasuredEHMax < dDMMax)
                            {
                                bAcceptableCal = true;
                                dMeasuredEH = dMeasuredEHMax;
                            }
                            else if (dMeasuredEWMin <= dMeasuredEHMin && dMeasuredEWMin >= dMeasuredEHMax && dMeasuredEWMin > dDMMin && dMeasuredEWMin < dDMMax)
                            {
                                dMeasuredEH = dMeasuredEWMin; 
                                bAcceptableCal = true;
                            }
                            else if (dMeasuredEWMax <= dMeasuredEHMin && dMeasuredEWMax >= dMeasuredEHMax && dMeasuredEWMax > dDMMin && dMeasuredEWMax < dDMMax)
                            {
                                dMeasuredEH = dMeasuredEWMax;
                                bAcceptableCal = true;
                            }

                            

                            double dblDMSICalled = dMeasuredEH;
                            double refEH = 0;
                            double refEW = 0;
                            if (bAcceptableCal)
                            {
                                int iAccCountLimit = 1;
                                if (StrictEyeConvergence)
                                {
                                    iAccCountLimit = 5;
                                }
                                FWAppObj.UpdateRunStats("Target found by Linear Curve Estimation. DM:" + dMeasuredEH.ToString() + "mV.\n");
                                FWAppObj.UpdateRunStats("Target found by Linear Curve Estimation. Amplitude:" + EHEWCalIdentifier + "mV.\n");

                                // The estimated DM is refined with up to five Seasim runs. The
                                // first run uses the estimate rounded to 0.1 mV, and each later
                                // run moves 0.5 mV in the direction set from the previous result.
                                double searchResolution = 0.5;
                                double dirMultiplier = 1;
                                double maxSearchRange = searchResolution*4;// DM range after identify target
                                int iAccCount = 0;
                                List<double> lstMulp = new List<double>() { 0, -searchResolution, searchResolution, -2 * searchResolution, +2 * searchResolution, -3 * searchResolution, +3 * searchResolution, -4 * searchResolution, +4 * searchResolution};
                                bool bDMMinExceeded = false;
                                bool bDMMaxExceeded = false;
                                double presetEH = Math.Round(dMeasuredEH, 1);

                                while (iAccCount < 5)
                                {
                                    if(iAccCount==0)
                                    {                                           
                                        dMeasuredEH = presetEH;
                                    }
                                    else
                                    {
                                        dMeasuredEH = dMeasuredEH + dirMultiplier * searchResolution;
                                    }

                                    // The first step past dDMMin or dDMMax is clamped to that
                                    // limit so the limit itself is tried once. A second step past
                                    // the same limit ends the refinement.
                                    if (dMeasuredEH < dDMMin)
                                    {
                                        if (bDMMinExceeded)
                                            break;
                                        else
                                        {
                                            dMeasuredEH = dDMMin;
                                            bDMMinExceeded = true;
                                        }
                                    }

                                    if (dMeasuredEH > dDMMax)
                                    {
                                        if (bDMMaxExceeded)
                                            break;
                                        else
                                        {
                                            dMeasuredEH = dDMMax;
                                            bDMMaxExceeded = true;
                                        }
                                        
                                    }

                                    #region Clean SeasimLog
                                    // Everything in the Seasim Pictures folder is deleted before
                                    // each refinement run, so the png copied into the report later
                                    // comes from this run. If the folder is missing,
                                    // DirectoryInfo.GetFiles throws and the call ends through the
                                    // outer catch.
                                    string pathSeasimLog = FWAppObj.GetAppPath() + "\\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Pictures";
                                    DirectoryInfo diLogfilePath = new DirectoryInfo(pathSeasimLog);

                                    foreach (var file in diLogfilePath.GetFiles())
                                        file.Delete();
                                    foreach (var subDirectory in diLogfilePath.GetDirectories())
                                        subDirectory.Delete(true);
                                    #endregion Clean SeasimLog

                                    //Rerun Acq N#Time

                                    double newCalculatedSJ = dblStartSJ / 100 / oSeasimObj.GetDataRate();

                                    FWAppObj.UpdateRunStats("SJ(s): " + newCalculatedSJ.ToString() + ".\n");

                                    Thread.Sleep(1000);

                                    // Refinement reprocesses the cached acquisitions at the new
                                    // DM, either through ProcessSeasimParallel or one by one
                                    // below. No new acquisition is made.
                                    if (FWAppObj.GetProperty("ParallelSeasimProcess") == "True")
                                    {
                                        double refExtra = 0;
                                        ProcessSeasimParallel(lstAcqStepResponse, CurrentISI, dblCurrentLevel, newCalculatedSJ, ref refEH, ref refEW, ref refExtra, true, dMeasuredEH, dADCGain);
                                    }
                                    else
                                    {

                                        int Attempt1 = 0;
                                        int TotalAdd1 = StepResponseAcqCount;

                                        double ref_EH = 0;
                                        double ref_EW = 0;
                                        List<double> EH_List1 = new List<double>();
                                        List<double> EW_List1 = new List<double>();
                                        while (TotalAdd1 > 0)
                                        {
                                            TotalAdd1--;
                                            // Indexes the cache for each of StepResponseAcqCount
                                            // acquisitions, which the DM sweep filled at this SJ
                                            // location.
                                            strStepResponse = lstAcqStepResponse.ElementAt(Attempt1);
                                            strStepResponse = oSeasimObj.ApplyStepResponseEmbedding(strStepResponse);
                                            dADCGAinUsed = dADCGain;
                                            ref_EH = 0;
                                            ref_EW = 0;
                                            if (StepResponseAcqCount > 1)
                                            {
                                                FWAppObj.UpdateRunStats("Begin Processing Acquistion #" + (Attempt1 + 1).ToString() + ".\n");
                                            }
                                            // Uses the supplied gain directly; unlike the sweep,
                                            // no EQ estimate is made here.
                                            bPresetExecute = oSeasimObj.Seasim(strStepResponse, dblCurrentLevel, dMeasuredEH, dRJ, newCalculatedSJ, ref ref_EH, ref ref_EW, dADCGain.ToString("F2"), dADCGAinUsed, strCurrentPreset, 1, true, false);

                                            Attempt1 += 1;
                                            if (bPresetExecute)
                                            {
                                                ref_EH = 0;
                                                ref_EW = 0;
                                            }
                                            if (double.IsNaN(ref_EH))
                                            {
                                                ref_EH = 0;
                                                ref_EW = 0;
                                            }
                                            if (double.IsNaN(ref_EW))
                                            {
                                                ref_EH = 0;
                                                ref_EW = 0;
                                            }

                                            if (StepResponseAcqCount > 1)
                                            {
                                                FWAppObj.UpdateRunStats("Calculated EH for #" + (Attempt1).ToString() + ": " + ref_EH.ToString() + "mV.\n");
                                                FWAppObj.UpdateRunStats("Calculated EW for #" + (Attempt1).ToString() + ": " + ref_EW.ToString() + "UI.\n");
                                            }
                                            if (ref_EH > 0 && ref_EW > 0)
                                            {
                                                EH_List1.Add(ref_EH);
                                                EW_List1.Add(ref_EW);
                                            }
                                        }

                                        refEH = EH_List1.Count > 0 ? (EH_List1.Average()) : 0;
                                        refEW = EW_List1.Count > 0 ? (EW_List1.Average()) : 0;
                                    }

                                    // The refined point is added to the same curves, so the charts
                                    // below show the sweep together with the refinement.
                                    oDataPlot.AddData(dMeasuredEH.ToString(), refEH.ToString());
                                    oDataPlotEW.AddData(dMeasuredEH.ToString(), refEW.ToString());
                                    if (intNumberOfPlotPoint >= 2)
                                    {
                                        FWAppObj.UpdateRunStats("Generating Plot Table for SJ: " + dblStartSJ.ToString() + ".\n");
                                        // Print Data Vis Image
                                        FWAppObj.UpdateRunStats("Begin Post Processing for DMSI: " + dMeasuredEH.ToString() + "mV.\n");

                                        PlotChart pc = new PlotChart();
                                        string TestConditionTag = "";
                                        if (oDataPlot.TestConditionTag != "")
                                        {
                                            TestConditionTag = "(" + oDataPlot.TestConditionTag + ")";
                                        }
                                        string chartName = oDataPlot.TestTag + TestConditionTag;
                                        pc.TestTag = oDataPlot.TestTag + "_" + oDataPlot.TestConditionTag;
                                        // PlotTrendChart returns the image path, and the image is
                                        // added to the report only if that file exists.
                                        string chartFileName = pc.PlotTrendChart(chartName, "Differential SI (mV)", "Measured EH (mV)", oDataPlot.lSettings, oDataPlot.lMeasured, MeasUnit);
                                        if (File.Exists(chartFileName))
                                        {
                                            ReportModuleObj.ResultReport.WriteImage(chartName + " Plot", chartFileName);
                                        }
                                        PlotChart pc2 = new PlotChart();
                                        TestConditionTag = "";
                                        if (oDataPlotEW.TestConditionTag != "")
                                        {
                                            TestConditionTag = "(" + oDataPlotEW.TestConditionTag + ")";
                                        }
                                        chartName = oDataPlotEW.TestTag + TestConditionTag;
                                        pc2.TestTag = oDataPlotEW.TestTag + "_" + oDataPlotEW.TestConditionTag;
                                        chartFileName = pc2.PlotTrendChart(chartName, "Differential SI (mV)", "Measured EW (UI)", oDataPlotEW.lSettings, oDataPlotEW.lMeasured, MeasUnit);
                                        
                                        if (File.Exists(chartFileName))
                                        {
                                            ReportModuleObj.ResultReport.WriteImage(chartName + " Plot", chartFileName);
                                        }

                                        Control oCtrl1 = oLivePlotChart.GetChartPlotControl("DM Vs Eye Height", "Setting (mV)", "Measured EH", oDataPlot.lSettings, oDataPlot.lMeasured, "mV");
                                        Control oCtrl2 = oLivePlotEWChart.GetChartPlotControl("DM Vs Eye Width", "Setting (mV)", "Measured EW", oDataPlotEW.lSettings, oDataPlotEW.lMeasured, "UI");
                                        FWAppObj.LiveUpdateFormControl("DM Vs Eye Height", oCtrl1);
                                        FWAppObj.LiveUpdateFormControl("DM Vs Eye Width", oCtrl2);
                                    }

                                    // Without StrictEyeConvergence, the first refined point is
                                    // accepted whatever its EH and EW. Clearing bFlag sends it
                                    // straight to the results block.
                                    if (StrictEyeConvergence != true)
                                    {
                                        bFlag = false;
                                        break;
                                    }


                                    // A full pass needs EH between targetFinalEyeEHMin and
                                    // targetEHMax and EW between targetEW_Min and targetEW_Max.
                                    if (refEH <= targetEHMax && refEH >= targetFinalEyeEHMin && refEW <= targetEW_Max && refEW >= targetEW_Min)
                                    {
                                        FWAppObj.UpdateRunStats("Target found. DM:" + dMeasuredEH.ToString() + "mV.\n");
                                        FWAppObj.UpdateRunStats("Target found. Amplitude:" + EHEWCalIdentifier + "mV.\n");
                                        FWAppObj.UpdateRunStats("EH = " + refEH.ToString() + "\n");
                                        FWAppObj.UpdateRunStats("EW = " + refEW.ToString() + "\n");
                                        bFlag = false;
                                        break;
                                    }
                                    else if (refEH <= targetEHMax && refEH >= targetEHMin && refEW <= targetEW_Max && refEW >= targetEW_Min)
                                    {
                                        // A relaxed pass meets only targetEHMin. The point is
                                        // stored in the fields and the loop exits without clearing
                                        // bFlag, so this call moves on to further SJ locations.
                                        // RunTest reports the stored point at its next ISI
                                        // iteration unless a later call passes first.
                                        FWAppObj.UpdateRunStats("===== targetEHMin Meet =====\n");
                                        
                                        this.m_TargetEH_Found = true;
                                        this.m_TargetEH_Found_DM = dMeasuredEH;
                                        this.m_TargetEH_Found_Amplitude = dblCurrentLevel;
                                        this.m_TargetEH_Found_SJ = dblStartSJ;
                                        this.m_TargetEH_Found_Final_EH = refEH;
                                        this.m_TargetEH_Found_Final_EW = refEW;
                                        this.m_TargetEH_Found_DEQGain = dADCGAinUsed;
                                        this.m_TargetEH_Found_SJUI = strainLimitPer1GigUI;
                                        this.m_TargetEH_Found_RJ = dRJ;
                                        break;
                                    }
                                    else
                                    {
                                        FWAppObj.UpdateRunStats("EH = " + refEH.ToString() + "\n");
                                        FWAppObj.UpdateRunStats("EW = " + refEW.ToString() + "\n");
                                        // EH below its minimum lowers DM and EH above its maximum
                                        // raises it; otherwise the EW limits decide. Example:
                                        // refEH 12 with targetEHMin 15 gives -1, so the next run
                                        // uses DM - 0.5. If no condition matches, the previous
                                        // direction is kept.
                                        if (refEH < targetEHMin)
                                        {
                                            dirMultiplier = -1;
                                        }
                                        else if (refEH > targetEHMax)
                                        {
                                            dirMultiplier = +1;
                                        }
                                        else if (refEW < targetEW_Min)
                                            dirMultiplier = -1;
                                        else if (refEW > targetEW_Max)
                                            dirMultiplier = +1;
                                    }
                                    iAccCount++;
                                }

                            }

                            #region Results

                            // Reached only when bFlag was cleared by a full pass or by the first
                            // point without StrictEyeConvergence. It fills DictResults and writes
                            // the passing result.
                            if (!bFlag)
                            {
                                //Get Multiplier
                                double dblAmplitude = dblCurrentLevel * (double)1000;
                                string resolution = "_" + strainLimitPer1GigUI.ToString("F2").Replace(".", "-");
                                // The Seasim eye image is copied into the report image folder.
                                // File.Copy does not overwrite, so an image already at the
                                // destination, or any other copy failure, leaves the existing file
                                // in place.
                                string dDMAmplitude = FWAppObj.GetAppPath() + "\\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Pictures\\" + oSeasimObj.LogPrefix + ".png";
                                string dDestination = FWAppObj.GetAppAppDataPath() + "\\Report\\Image\\" + oSeasimObj.LogPrefix + ".png";

                                try
                                {
                                    System.IO.File.Copy(dDMAmplitude, dDestination);
                                }
                                catch (Exception)
                                {
                                    //Accept existing image.
                                }

                                // The DM multiplier comes from the gain last used for this SJ
                                // location's Seasim runs.
                                double mult = oSeasimObj.GetMultiplier(dADCGAinUsed);
                                DictResults = new Dictionary<string, string>();
                                DictResults.Add("DM Multiplier", mult.ToString());
                                DictResults.Add("DMSI", dMeasuredEH.ToString());

                                // The amplitude values come from the preset calibration result
                                // named after the optimized preset, with "Initial" and "Q"
                                // removed. If that lookup fails, "Level" is the amplitude of this
                                // search, and "Amplitude Setting" is left out when not found.
                                try
                                {
                                    string url = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, "Optimized Preset", "");
                                    string url1 = url.Replace("Initial", "");
                                    // For example, "InitialQ5" becomes "Q5", then "5", then the
                                    // report group "Preset5Calibration".
                                    string url2 = "Preset" + url1.Replace("Q", "") + "Calibration";
                                    double amp_set = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(url2, "Amplitude Setting", ""));
                                    DictResults.Add("Amplitude Setting", amp_set.ToString());
                                    double amp_meas = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(url2, "Amplitude Measured", ""));
                                    DictResults.Add("Level", amp_meas.ToString());
                                }
                                catch (Exception)
                                {
                                    DictResults.Add("Level", dblCurrentLevel.ToString());
                                }
                                // SJ is reported in UI (12 becomes 0.12) and RJ in ps (5e-13
                                // becomes 0.5).
                                DictResults.Add("SJ", (dblStartSJ / 100).ToString());
                                DictResults.Add("RJ", (dRJ / 1e-12).ToString());
                                DictResults.Add("Eye Width", refEW.ToString());
                                DictResults.Add("Eye Height", refEH.ToString());
                                string SeasimVersion = FWAppObj.GetProperty(@"SeasimVersion");
                                DictResults.Add("Seasim Version", SeasimVersion);
                                DictResults.Add("Eye Opening", dDestination);
                                DictResults.Add("dEQGain", dADCGAinUsed.ToString());
                                // WriteResults reads fixed keys from DictResults, so every key
                                // added here must be present before this call.
                                WriteResults();
                                ReportModuleObj.ResultReport.WriteResult("True");
                                DebugConsole.FWDebug.Print("Writing Result.\n");
                                bFlag_AccecptableEyeFound = true;

                                return true;
                            }
                            #endregion Results

                            if (sjBaseLocationCount == 0)
                            {
                                Avg_EW_Min = dMeasuredEWMin;
                                Avg_EW_Max = dMeasuredEWMax;
                                Avg_EH = dMeasuredEH;
                            }

                            // SJ steps downward when the EH crossing lies above the EWMax
                            // crossing, or when the EHMin and EWMin crossings fall on opposite
                            // sides of dDMMin. Nothing here sets the direction back to +1.
                            if (dMeasuredEH > dMeasuredEWMax)
                            {
                                sjDriftAdjustment = -1;
                            }
                            if (dMeasuredEHMin < dDMMin)
                            {
                                if (dMeasuredEWMin > dDMMin)
                                {
                                    sjDriftAdjustment = -1;
                                }
                            }
                            else
                            {
                                if (dMeasuredEWMin < dDMMin)
                                {
                                    sjDriftAdjustment = -1;
                                }
                            }

                        }

                        // Example with a step of 0.5: a downward drift turns 10 into 9.5. Rounding
                        // to two decimals keeps repeated additions from drifting away from exact
                        // positions.
                        dblStartSJ = Math.Round((dblStartSJ + sjDriftAdjustment * Strain_sjResolution), 2);
                        if (sjDriftAdjustment < 0)
                        {
                            // The first step below MinSJInUI*100 is clamped to that limit so it
                            // gets one pass. The next step below it is left alone and ends the
                            // sweep at the range check above.
                            if (dblStartSJ < PCIECEMStandardCalMethod.MinSJInUI * 100)
                            {
                                if (!dblMinReached)
                                {
                                    dblStartSJ = PCIECEMStandardCalMethod.MinSJInUI * 100;
                                    dblMinReached = true;
                                }
                            }
                        }
                        else
                        {
                            // Same single clamp at the upper end, against MaxSJInUI*100.
                            if (dblStartSJ > PCIECEMStandardCalMethod.MaxSJInUI * 100)
                            {
                                if (!dblMaxReached)
                                {
                                    dblStartSJ = PCIECEMStandardCalMethod.MaxSJInUI * 100;
                                    dblMaxReached = true;
                                }
                            }
                        }
                        sjBaseLocationCount++;
                    }

                    #endregion DM Search and Check settings

                    // Gen5 and Gen6 end after one outer pass when the SJ sweep finds no passing
                    // result.
                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5 || oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                    {
                        bFlag = false;
                    }

                }

                // A failed result is written for this attempt. RunTest goes on to the next
                // amplitude or ISI trace.
                ReportModuleObj.ResultReport.WriteResult("False");
                DebugConsole.FWDebug.Print("Writing Result.\n");
                bFlag_AccecptableEyeFound = false;
            }
            catch (Exception e)
            {
                // Only the message is carried into the AppFrameworkException, so the original
                // exception type and stack trace do not reach the caller.
                throw new AppFrameworkException(e.Message);
            }
            return bFlag_AccecptableEyeFound;
        }

        /// <summary>
        /// Writes DictResults to the report in one of two layouts: a short one when the application
        /// name contains "Base", and a full one with limits and lookups otherwise. A missing key
        /// such as "Level" or "Eye Opening" throws KeyNotFoundException.
        /// </summary>
        public void WriteResults()
        {
			if(AppFrameWork.FWAppObj.GetAppName().Contains("Base"))
			{
				// The Base layout writes values as stored, with DMSI in mV, Level in V, SJ in UI
				// and RJ in ps, and adds the ISI generator type only when that property is set.
				ReportModuleObj.ResultReport.WriteMeasValue("DM Multiplier", double.Parse(this.DictResults["DM Multiplier"]), "", 1 / 1000.0);

				if (!string.IsNullOrEmpty(FWAppObj.GetProperty("ISIGeneratorChoices")))
				{
					ReportModuleObj.ResultReport.WriteText("ISI Generator Type:", FWAppObj.GetProperty("ISIGeneratorChoices").Trim());
				}

				ReportModuleObj.ResultReport.WriteText("DMSI (mV)", this.DictResults["DMSI"]);
				ReportModuleObj.ResultReport.WriteText("Level (V)", this.DictResults["Level"]);
				ReportModuleObj.ResultReport.WriteText("SJ (UI)", this.DictResults["SJ"]);
				ReportModuleObj.ResultReport.WriteText("RJ (ps)", this.DictResults["RJ"]);

                ReportModuleObj.ResultReport.WriteMeasValue("Eye Width (UI)", double.Parse(this.DictResults["Eye Width"]), "", 1 / 1000.0);
				ReportModuleObj.ResultReport.WriteMeasValue("Eye Height (mV)", double.Parse(this.DictResults["Eye Height"]), "", 1 / 1000.0);

				ReportModuleObj.ResultReport.WriteImage("Eye Opening", this.DictResults["Eye Opening"]);
			}
			else
			{
				// The full layout starts with the EH and EW limits used for acceptance, formatted
				// to two decimals.
				ReportModuleObj.ResultReport.WriteText("EH Limits", targetEHMin.ToString("F2") + " mV  <= EH <= " + targetEHMax.ToString("F2") + " mV");
				ReportModuleObj.ResultReport.WriteText("EW Limits", targetEW_Min.ToString("F2") + " UI <= EW <= " + targetEW_Max.ToString("F2") + " UI");

				ReportModuleObj.ResultReport.WriteMeasValue("DM Multiplier", double.Parse(this.DictResults["DM Multiplier"]), "", 1 / 1000.0);

				// DMSI is stored in mV and reported in volts: 7.5 becomes 0.0075 V.
				double misi = double.Parse(this.DictResults["DMSI"]) * 0.001;
				ReportModuleObj.ResultReport.WriteMeasValue("Final DM Value", misi, "V", 1 / 1000.0);

				// "Level" is in volts: either the measured amplitude from the preset calibration
				// or the search amplitude, such as 0.8.
				double ehamp = double.Parse(this.DictResults["Level"]);
				ReportModuleObj.ResultReport.WriteMeasValue("EH Amplitude (Actual)", ehamp, "V", 1 / 1000.0);

				// If the preset calibration supplied an amplitude setting, it is reported
				// directly. Otherwise the setting is looked up from the
				// "<DataRate>_LaunchAmplitudeCal" curve at the reported level.
				if (this.DictResults.ContainsKey("Amplitude Setting"))
				{
					double ehsetting = double.Parse(this.DictResults["Amplitude Setting"]);
					ReportModuleObj.ResultReport.WriteMeasValue("EH Settings", ehsetting, "mV", 1 / 1000.0);
				}
				else
				{
					double ehsetting = CalVariableStorage.GetSetting(ehamp, FWAppObj.GetProperty("DataRate") + "_LaunchAmplitudeCal");
					ReportModuleObj.ResultReport.WriteMeasValue("EH Settings", ehsetting, "mV", 1 / 1000.0);
				}
				ReportModuleObj.ResultReport.WriteMeasValue("EH Value", double.Parse(this.DictResults["Eye Height"]), "mV", 1 / 1000.0);

				double splb = double.Parse(this.DictResults["SJ"]);
				
				// Maps the reported SJ in UI to its instrument setting through the
				// "<DataRate>__SJ_100Mhz_PCIECEMSjCalibration" curve.
				double sjsetting = CalVariableStorage.GetSetting(splb, FWAppObj.GetProperty("DataRate") + "__SJ_100Mhz_PCIECEMSjCalibration");
				ReportModuleObj.ResultReport.WriteMeasValue("EW SJ", splb, "UI", 1 / 1000.0);
				ReportModuleObj.ResultReport.WriteMeasValue("EW Settings", sjsetting, "UI", 1 / 1000.0);

				ReportModuleObj.ResultReport.WriteMeasValue("EW Value", double.Parse(this.DictResults["Eye Width"]), "UI", 1 / 1000.0);

				ReportModuleObj.ResultReport.WriteText("Final EQ", DictResults["dEQGain"]);

				ReportModuleObj.ResultReport.WriteText("Seasim Version", this.DictResults["Seasim Version"]);

				ReportModuleObj.ResultReport.WriteText("Device Type", FWAppObj.GetProperty("DeviceType"));
				ReportModuleObj.ResultReport.WriteImage("Eye Opening", this.DictResults["Eye Opening"]);
			}
        }
        
        /// <summary>
        /// Chooses the next launch amplitude by bisection, based on where the EH and EW DM
        /// crossings fall. A threshold of -1 means not found yet, and direction is "", "UP" or
        /// "DOWN". Moving up records the current level as lowerThreshold, then steps by Resolution
        /// if no upper bound is known or moves halfway to it. Moving down mirrors this with
        /// upperThreshold.
        /// </summary>
        private void CheckNextAmplitude(ref double dblCurrentLevel, double Resolution, ref string direction, double dblDMCheck_EH, double dblDMCheck_EW_Max, double dblDMCheck_EW_Min, ref double upperThreshold, ref double lowerThreshold)
        {
            double NextAmplitdue = Resolution;
            // An EH crossing below dDMMin moves the amplitude up. Example: level 0.78 with
            // upperThreshold 0.80 gives 0.79, and with no upper bound and Resolution 0.02 it gives
            // 0.80.
            if (dblDMCheck_EH < dDMMin)
            {
                #region General
                switch (direction)
                {
                    case "":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        break;

                    case "UP":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;

                    case "DOWN":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;
                }
                #endregion General

            }
            else if (dblDMCheck_EH >= dblDMCheck_EW_Max && dblDMCheck_EW_Max >= dDMMin)
            {
                #region Maxed Out
                // An EH crossing at or above an EWMax crossing that is itself at least dDMMin
                // moves the amplitude down. Example: level 0.80 with lowerThreshold 0.76 gives
                // 0.78.
                switch (direction)
                {
                    case "":
                        direction = "DOWN";
                        upperThreshold = dblCurrentLevel;
                        dblCurrentLevel = dblCurrentLevel - NextAmplitdue;
                        break;

                    case "UP":
                        direction = "DOWN";
                        upperThreshold = dblCurrentLevel;
                        if (lowerThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel - NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel - (dblCurrentLevel - lowerThreshold) / 2;
                        }
                        break;

                    case "DOWN":
                        direction = "DOWN";
                        upperThreshold = dblCurrentLevel;
                        if (lowerThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel - NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel - (dblCurrentLevel - lowerThreshold) / 2;
                        }
                        break;
                }
                #endregion Maxed Out
            }
            else if (dblDMCheck_EH < dblDMCheck_EW_Min)
            {
                #region General
                // An EH crossing below the EWMin crossing also moves the amplitude up, following
                // the same rules.
                switch (direction)
                {
                    case "":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        break;

                    case "UP":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;

                    case "DOWN":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;
                }
                #endregion General
            }
            else
            {
                #region General
                // Every remaining case moves up as well, so the only way down is the case above.
                switch (direction)
                {
                    case "":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        break;

                    case "UP":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;

                    case "DOWN":
                        direction = "UP";
                        lowerThreshold = dblCurrentLevel;
                        if (upperThreshold == -1)
                        {
                            dblCurrentLevel = dblCurrentLevel + NextAmplitdue;
                        }
                        else
                        {
                            dblCurrentLevel = dblCurrentLevel + (upperThreshold - dblCurrentLevel) / 2;
                        }
                        break;
                    #endregion General
                }
            }

            // Rounds the level to three decimals through a string, so 0.7866666 becomes 0.787.
            dblCurrentLevel = Double.Parse(dblCurrentLevel.ToString("F3"));

            FWAppObj.UpdateRunStats("Next Amplitdue:" + dblCurrentLevel.ToString() + "V.\n");
        }

        /// <summary>
        /// Runs the final eye calibration. It reads the optimized preset results, picks an ISI
        /// trace list, optionally confirms weak eyes with the user, and initializes the BERT. It
        /// then loops over passes, ISI traces and amplitudes, calling CalibrateEHEW until one
        /// succeeds, and a stored relaxed point is reported at the next trace iteration. It returns
        /// true on success and otherwise the last CalibrateEHEW result, which is false if none ran.
        /// </summary>
        public override bool RunTest()
        {
            string PresetPreFix = PCIECEMStandardCalMethod.PresetPreFix;
            Initialization();

            FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");

            bool bPresetExecute = false;

            int iCntTrace = 1;

            //Final Seasim Calibration should restrict ISI to minimum to 34 for Base Gen5 to save time.
            List<string> IsiTraceSelect = new List<string> { "37", "36", "35", "34" };

            // Resetting this var forces CalibrateEHEW to run its one-time equipment setup on its
            // first call in this test.
            FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "CalibrationInitialized", "False");

            // For Gen6_64G, the seasim_start_isi property picks the first trace, and the list then
            // walks down in 0.5 dB steps to 30. An unmatched value keeps 33, 32, 31 and 30.
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                IsiTraceSelect = new List<string> { "33", "32", "31", "30" };                
                string seasim_start_isi = FWAppObj.GetProperty("seasim_start_isi");
                switch (seasim_start_isi)
                {
                    case "33":
                        IsiTraceSelect = new List<string> { "33", "32.5", "32", "31.5", "31", "30.5", "30" };
                        break;
                    case "32.5":
                        IsiTraceSelect = new List<string> { "32.5", "32", "31.5", "31", "30.5", "30" };
                        break;
                    case "32":
                        IsiTraceSelect = new List<string> { "32","31.5", "31", "30.5" , "30" };
                        break;
                    case "31.5":
                        IsiTraceSelect = new List<string> { "31.5", "31", "30.5", "30" };
                        break;
                    case "31":
                        IsiTraceSelect = new List<string> { "31", "30.5", "30" };
                        break;
                    case "30.5":
                        IsiTraceSelect = new List<string> { "30.5", "30" };
                        break;
                    case "30":
                        IsiTraceSelect = new List<string> { "30" };
                        break;
                }
            
            }

            string ISITraceSelected = IsiTraceSelect[0];
            iCntTrace = IsiTraceSelect.Count;

            bool bSkipISI = false;
            if (bSkipISI)
            {
                iCntTrace = 1;
            }

            string Optimized_Preset_Wait_group = GetOptimizedPresetTestTag();

            // Channel loss is read as text such as "32.5 dB" and parsed after removing "dB". An
            // empty or non-numeric value throws here, outside any catch in this method.
            string determineSeasimOptCalChannelLossValue = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, "Optimized Channel Loss", "");
            string Finalpreset = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, "Optimized Preset", "");
            double dblSeasimOptimizedChannelLoss = double.Parse(determineSeasimOptCalChannelLossValue.Replace("dB", "").Trim());
            // The optimized EQ is always made negative: "6 dB" and "-6dB" both give -6.
            double dblDetermineOptimizedPresetEQ = -Math.Abs(double.Parse(ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, "Optimized EQ", "").Replace("dB", "").Trim()));

            // The optimized channel loss replaces the trace list when its text exactly matches a
            // case. For example 32.5 starts at "32.5", while 34 matches nothing and leaves the
            // earlier list.
            switch (dblSeasimOptimizedChannelLoss.ToString())
            {
                case "33":
                    IsiTraceSelect = new List<string> { "33", "32.5", "32", "31.5", "31", "30.5", "30" };
                    break;
                case "32.5":
                    IsiTraceSelect = new List<string> { "32.5", "32", "31.5", "31", "30.5", "30" };
                    break;
                case "32":
                    IsiTraceSelect = new List<string> { "32", "31.5", "31", "30.5", "30" };
                    break;
                case "31.5":
                    IsiTraceSelect = new List<string> { "31.5", "31", "30.5", "30" };
                    break;
                case "31":
                    IsiTraceSelect = new List<string> { "31", "30.5", "30" };
                    break;
                case "30.5":
                    IsiTraceSelect = new List<string> { "30.5", "30" };
                    break;
                case "30":
                    IsiTraceSelect = new List<string> { "30" };
                    break;
            }

            iCntTrace = IsiTraceSelect.Count;

            // "Largest Eye" keeps the preset from the optimization results. Any other value of
            // FinalEyePreset is used as the preset name itself.
            if (FWAppObj.GetProperty("FinalEyePreset") == "Largest Eye")
            {
            }
            else
            {
                Finalpreset = FWAppObj.GetProperty("FinalEyePreset");
            }

            // The eye values are keyed by the channel loss text (including "dB") and the preset,
            // for example "32.5 dB P7 Eye Height".
            string dblFinalEye_Height = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, determineSeasimOptCalChannelLossValue + " " + Finalpreset + " Eye Height", "");
            string dblFinalEye_Width = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, determineSeasimOptCalChannelLossValue + " " + Finalpreset + " Eye Width", "");

            // Optional check of the optimized eye before calibrating. "MinSpecs" compares against
            // the minimum targets, and "10% Less than MinSpecs" against 0.9 of them (targetEHMin
            // 15 gives 13.5). Answering No stops the test. Parse failures and unrecognized options
            // skip the check silently, and only the user stop is rethrown.
            try
            {
                double EyeHeightChecked = double.Parse(dblFinalEye_Height.Replace("mV", ""));
                double EyeWidthChecked = double.Parse(dblFinalEye_Width.Replace("mUI", ""));
                string EyeCheckBeforeFinalFileOption = FWAppObj.GetProperty("EyeCheckBeforeFinalFile");
                switch (EyeCheckBeforeFinalFileOption)
                {                    
                    case "None":
                        break;
                    case "MinSpecs":
                        if ((EyeHeightChecked < targetEHMin || EyeWidthChecked < targetEW_Min))
                        {
                            if (FWAppObj.ShowMessage("The Optimized Preset Eye Height/Eye Width is below target minimun. Do you wish to proceed the Final Eye Calibration?", "Warning", "YesNo") == "No")
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }
                        }

                        break;

                    case "10% Less than MinSpecs":

                         if ((EyeHeightChecked < (targetEHMin*.9) || EyeWidthChecked < (targetEW_Min*.9)))
                        {
                            if (FWAppObj.ShowMessage("The Optimized Preset Eye Height/Eye Width is below target minimun. Do you wish to proceed the Final Eye Calibration?", "Warning", "YesNo") == "No")
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }
                        }  
                        break;
                }
            }
            catch (AppFrameworkUserStopException)
            {
                throw;
            }
            catch (Exception)
            {
            }

            // With FinalEyeAmplitudeCalOnFirstPass there are two passes: the first tries only 800
            // mV across all traces, and the second tries 780 down to 720. Without it, one pass
            // tries all five amplitudes.
            bool bCheckSecondResults = true;
            int iCheck = 1;
            if (FinalEyeAmplitudeCalOnFirstPass)
            {
                bCheckSecondResults = false;
                iCheck = 2;
            }

            

            List<string> AmplitudeSelect = new List<string> { "800", "780", "760", "740", "720" };
            if (!bCheckSecondResults)
            {
                AmplitudeSelect = new List<string> { "800" };
            }

            #region BERTInitandIniti

            // Clears the previous trace var before selecting the first ISI trace of the list.
            FWAppObj.SetVar("PreviousISITrace", "");
            SelectISITrace(IsiTraceSelect[0]);


            // Same guard as in CalibrateEHEW, so when it runs here CalibrateEHEW skips its own
            // BERT initialization. This block also sets up the CM and DM noise sources with
            // amplitude 0 and enables them.
            if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "BERTInit") != "True" && AppFrameWork.FWAppObj.GetVar("TP2Init") != "Done")
            {
                InitializeBERTFunc();

                ((IGenericIO)this.BertScope).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:CMNoise:ENABle 1");
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:CMNoise:Frequency 120");
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:CMNoise:AMPLitude 0");

                double dblFrequency = 2.1;
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:DMNoise:FREQuency " + dblFrequency.ToString());
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:DMNoise:AMPLitude 0");
                ((IGenericIO)this.BertScope).WriteCmd(":SOURce:DMNoise:Enable 1");
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "BERTInit", "True");
            }
            #endregion BERTInitandInit

            // x counts passes, y indexes ISI traces and z indexes amplitudes.
            for (int x = 0; x < iCheck; x++)
            {
                if (x == 1)
                {
                    AmplitudeSelect = new List<string> { "780", "760", "740", "720" };
                }
                // y runs one past the last trace so a relaxed point stored during the last trace
                // is still reported before the loop ends.
                for (int y = 0; y <= iCntTrace; y++)
                {
                    // A relaxed point stored by CalibrateEHEW during the previous trace is
                    // reported as the final result, so its trace is taken at index y-1.
                    if (this.m_TargetEH_Found)
                    {
                        //Get Multiplier
                        double dblAmplitude = this.m_TargetEH_Found_Amplitude * (double)1000;
                        string resolution = "_" + this.m_TargetEH_Found_SJUI.ToString("F2").Replace(".", "-");
                        string dDMAmplitude = FWAppObj.GetAppPath() + "\\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Pictures\\" + oSeasimObj.LogPrefix + ".png";
                        string dDestination = FWAppObj.GetAppAppDataPath() + "\\Report\\Image\\" + oSeasimObj.LogPrefix + ".png";

                        try
                        {
                            System.IO.File.Copy(dDMAmplitude, dDestination);
                        }
                        catch (Exception)
                        {
                            //Accept existing image.
                        }

                        double mult = oSeasimObj.GetMultiplier(this.m_TargetEH_Found_DEQGain);
                        DictResults = new Dictionary<string, string>();
                        DictResults.Add("DM Multiplier", mult.ToString());
                        DictResults.Add("DMSI", this.m_TargetEH_Found_DM.ToString());

                        try
                        {
                            Optimized_Preset_Wait_group = GetOptimizedPresetTestTag();

                            string url = ReportModuleObj.ResultReport.GetResultValue(Optimized_Preset_Wait_group, "Optimized Preset", "");
                            string url1 = url.Replace("Initial", "");
                            string url2 = "Preset" + url1.Replace("Q", "") + "Calibration";

                            double amp_set = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(url2, "Amplitude Setting", ""));
                            DictResults.Add("Amplitude Setting", amp_set.ToString());

                            double amp_meas = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(url2, "Amplitude Measured", ""));
                            DictResults.Add("Level", amp_meas.ToString());
                        }
                        catch (Exception)
                        {
                            DictResults.Add("Level", this.m_TargetEH_Found_Amplitude.ToString());
                        }


                        DictResults.Add("SJ", (this.m_TargetEH_Found_SJ / 100).ToString());
                        DictResults.Add("RJ", (this.m_TargetEH_Found_RJ / 1e-12).ToString());
                        DictResults.Add("Eye Width", this.m_TargetEH_Found_Final_EW.ToString());
                        DictResults.Add("Eye Height", this.m_TargetEH_Found_Final_EH.ToString());
                        string SeasimVersion = FWAppObj.GetProperty(@"SeasimVersion");
                        DictResults.Add("Seasim Version", SeasimVersion);
                        DictResults.Add("Eye Opening", dDestination);
                        DictResults.Add("dEQGain", this.m_TargetEH_Found_DEQGain.ToString());
                        this.WriteResults();

                        ReportModuleObj.ResultReport.WriteResult("True");
                        DebugConsole.FWDebug.Print("Writing Result.\n");

                        // The reported trace is the one calibrated in the previous iteration, when
                        // the relaxed point was found.
                        ReportModuleObj.ResultReport.WriteMeasValue("Final ISI Trace", double.Parse(IsiTraceSelect[y-1]), "dB", 0.001);
                        ReportModuleObj.ResultReport.WriteText("Final Preset", Finalpreset);

                        if (FWAppObj.GetProperty("FinalEyePreset") == "Largest Eye")
                        {
                            ReportModuleObj.ResultReport.WriteText("Final Preset Selection", "Largest Eye");
                        }
                        else
                        {
                            ReportModuleObj.ResultReport.WriteText("Final Preset Selection", "User Selected");
                        }
                        return true;
                    }

                    // The extra iteration only checks for a stored relaxed point; there is no
                    // trace at this index to calibrate.
                    if (y == iCntTrace)
                        break;

                    FWAppObj.UpdateRunStats("Calibrating with ISI :" + IsiTraceSelect[y] + " dB\n");
                    // Cleared per trace. CalibrateEHEW sets it when a DM crossing falls below
                    // dDMMin, which ends the amplitude loop for this trace.
                    FWAppObj.SetVar("SkipAmplitudeLoop", "False");

                    for (int z = 0; z < AmplitudeSelect.Count; z++)
                    {
                        if (FWAppObj.GetVar("SkipAmplitudeLoop") == "True")
                        {
                            break;
                        }
                        // For every trace after the first, each amplitude re-selects the trace and
                        // re-runs preset optimization, taking the resulting preset and EQ for this
                        // attempt.
                        if(y>0)
                        {
                            SelectISITrace(IsiTraceSelect[y]);
                            FWAppObj.UpdateRunStats("Rerun Preset EQ Optimization with " + IsiTraceSelect[y] + "dB\n");
                            #region Recalibrate ISI
                            double _dblOptChmLoss = 0;
                            double determineOptimizedPresetEQEx =0;
                            string FinalpresetEx = "";
                            PresetOptimization(ref FinalpresetEx, ref determineOptimizedPresetEQEx, ref _dblOptChmLoss, IsiTraceSelect[y], false);
                            Finalpreset = FinalpresetEx;
                            dblDetermineOptimizedPresetEQ = determineOptimizedPresetEQEx;
                            #endregion ReCal ISI
                        }
                       
                        FWAppObj.UpdateRunStats("Amplitude set to " + AmplitudeSelect[z] + "\n");
                        // The preset is applied to the instrument, and strCurrentPreset plus the
                        // two vars set below are what CalibrateEHEW reads for its Seasim calls and
                        // identifier.
                        SetPresetFunc(Finalpreset, true);

                        strCurrentPreset = Finalpreset;

                        FWAppObj.SetVar("EHEWCalPreset", Finalpreset);

                        FWAppObj.SetVar("EHEWCalAmplitude", AmplitudeSelect[z]);

                        // The optimized EQ is passed as CalibrateEHEW's gain argument.
                        bPresetExecute = CalibrateEHEW(IsiTraceSelect[y], dblDetermineOptimizedPresetEQ);

                        if (bPresetExecute)
                        {
                            ReportModuleObj.ResultReport.WriteMeasValue("Final ISI Trace", double.Parse(IsiTraceSelect[y]), "dB", 0.001);
                            ReportModuleObj.ResultReport.WriteText("Final Preset", Finalpreset);
                            if (FWAppObj.GetProperty("FinalEyePreset") == "Largest Eye")
                            {
                                ReportModuleObj.ResultReport.WriteText("Final Preset Selection", "Largest Eye");
                            }
                            else
                            {
                                ReportModuleObj.ResultReport.WriteText("Final Preset Selection", "User Selected");
                            }
                            FWAppObj.UpdateRunStats("Calibration completed");
                            return true;
                        }
                    }
                }
            }
            // No attempt succeeded: returns false, or the last CalibrateEHEW result.
            return bPresetExecute;
        }

    }
}
