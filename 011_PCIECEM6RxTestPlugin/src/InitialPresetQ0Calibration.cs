/*
 * Calibrates a BERT's transmitter equalization preset (de-emphasis, preshoot and, on Gen6,
 * preshoot2) in a closed loop against targets from a preset table, using oscilloscope
 * measurements. RunTest derives the preset key from the test tag and sets up the BERT and scope
 * when needed. It then runs three reset levels, each an inner trial loop that writes every setting
 * through delegates bound to DeEmphasisCal, PreshootCal and Preshoot2Cal objects, reads it back,
 * measures it and steps it by error times a gain. A trial passes only when every measurement is
 * within target ± tolerance and the HF/LF voltage ratio from scope windows is within 10% of 1.
 * Framework variables (TP3BertInitDone, PresetFineTuneInitialization, the tag-prefixed PreSetup)
 * keep one-time setup from repeating, and the last trial's values, a screenshot and pass/fail go
 * to the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using static IxraTra.TestImplementation.StandardCalibration;

using System.Windows.Forms;
using System.IO;
using System.Threading;
using PCIECEM6RxTestPlugin;
using System.Reflection;
using System.Windows.Forms.DataVisualization.Charting;




namespace PCIECEM6RxTestPlugin
{
    public class InitialPresetQ0Calibration : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Returns true only when the DataRate property equals "Gen6_64G"; any other rate takes the
        /// non-Gen6 paths, which use a P-prefixed preset key and calibrate only two parameters.
        /// </summary>
        public Boolean IsPCIeGen6()
        {
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                return true;
            else return false;
        }

        /// <summary>
        /// Maps the presetcalibration_limit property text to a ± tolerance in dB, and any text
        /// other than the three listed falls back to 0.3. RunTest uses this one value for the
        /// de-emphasis, preshoot and preshoot2 limits, so "+/- 0.2dB" with a 3.5 dB target gives a
        /// 3.3 to 3.7 dB window.
        /// </summary>
        public double PresetCalibrationTolerance
        {
            get
            {
                switch (FWAppObj.GetProperty("presetcalibration_limit").ToString())
                {
                    case "+/- 0.3dB": { return 0.3; }
                    case "+/- 0.2dB": { return 0.2; }
                    case "+/- 0.1dB": { return 0.1; }
                    default: { return 0.3; }
                }
            }
        }

        /// <summary>
        /// Same mapping as PresetCalibrationTolerance: the three listed strings give 0.3, 0.2 or
        /// 0.1 dB, and anything else gives 0.3.
        /// </summary>
        public double PresetCalibrationdeTolerance
        {
            get
            {
                switch (FWAppObj.GetProperty("presetcalibration_limit").ToString())
                {
                    case "+/- 0.3dB": { return 0.3; }
                    case "+/- 0.2dB": { return 0.2; }
                    case "+/- 0.1dB": { return 0.1; }
                    default: { return 0.3; }
                }
            }
        }

        /// <summary>
        /// Beltara scopes override this to 10 in RunTest.
        /// </summary>
        public int iMaxTrials = 15;         //15 is the nominal.
        /// <summary>
        /// RunTest overwrites this with the gain list length minus one (always 2), so the outer
        /// loop runs reset levels 0 to 2 whatever value this starts with.
        /// </summary>
        public int iMaxResetCount = 2;      //2 is the nominal.



        /// <summary>
        /// Parallel per-parameter lists rebuilt at each reset level: index 0 is de-emphasis, 1 is
        /// preshoot and 2 is preshoot2 (Gen6 only). Every list must keep the same order as
        /// lPresetCalObj, because RunTest indexes them all with one loop counter.
        /// </summary>
        public List<double> m_lInitialSettings = new List<double>();
        public List<double> m_lTarget = new List<double>();
        public List<double> m_lMinLimit = new List<double>();
        public List<double> m_lMaxLimit = new List<double>();
        public List<string> m_lUnit = new List<string>();
        public List<string> m_lParam = new List<string>();

        /// <summary>
        /// Delegates bound to each calibration object's get, set and measure methods, rebuilt every
        /// trial in lPresetCalObj order so RunTest can call them by parameter index.
        /// </summary>
        public List<SettingQuery> lQueryParam = new List<SettingQuery>();
        public List<SetSetting> lSetParam = new List<SetSetting>();
        public List<MeasurementQuery> lMeasQuery = new List<MeasurementQuery>();

        /// <summary>
        /// Calibration objects for de-emphasis, preshoot and the optional preshoot2, recreated at
        /// every reset level. PreMeasurement casts index 2 to Preshoot2Cal whenever more than two
        /// are present, so the third entry must be that type.
        /// </summary>
        private List<PCIECEMStandardCalMethod> lPresetCalObj = new List<PCIECEMStandardCalMethod>();

        /// <summary>
        /// Runs base setup and the Anritsu BERT commands only when TP3BertInitDone reads "False",
        /// then sets it to "True" so later calls skip the block. It returns true either way, so
        /// callers can't tell whether anything was sent.
        /// </summary>
        public override bool Initialization()
        {
            if (FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                base.Initialization();
                // Selects the BERT unit, module and port, then sets sinusoidal jitter frequency to
                // 100 MHz and random jitter amplitude to zero; other BERT libraries get no extra
                // commands here.
                if (GetBERTLib() == PCIECEMStandardCalMethod.AnritsuBERT)
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:SJ:FREQuency 100000000");
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:RJ:AMPLitude 0");
                } //add more "else-if" if there's more BERT brand
                FWAppObj.SetVar("TP3BertInitDone", "True");
            }
            return true;
        }
        public void ScopeAverageAcquisition()
        {
            // On supported scopes this enables averaging (256 on Keysight, 64 on Beltara). On
            // Gen5/Gen6 it also triggers a single acquisition.
            IOscilloscope oscilloscope = (IOscilloscope)(TestEquipmentObj.Equipment.GetEquipment(ScopeID));

            if (GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope || GetScopeLib() == PCIECEMStandardCalMethod.RemoteKeysightScope)
            {
                oscilloscope.WriteCmd(":ACQuire:AVERage 1");
                oscilloscope.WriteCmd(":ACQuire:COUNt 256");
            }
            // Keysight averaging above is applied for any generation, while Beltara averaging and
            // RunSingle happen only inside this Gen5/Gen6 check, so a Keysight scope on an earlier
            // generation gets averaging without a single-shot acquisition.
            if (IsGen5Gen6())
            {
                if (GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    oscilloscope.WriteCmd("ACQuire:MODe AVErage");
                    oscilloscope.WriteCmd("ACQuire:NUMAVg 64");
                }
                oscilloscope.RunSingle();
            }
        }
        /// <summary>
        /// Clears old waveforms, acquires once, waits for completion and stops the scope.
        /// PreMeasurement calls it only for the first parameter of each trial, so no new
        /// acquisition is started here for the later parameters.
        /// </summary>
        public virtual void SetupMeasurement()
        {
            Scope.Clear(); //clear all previous waveform
            Scope.AcquireWaveform(1);
            Scope.Wait();
            Scope.Stop();

        }
        /// <summary>
        /// Prepares the scope before measuring the parameter at 1-based index i. For i equal to 1
        /// (de-emphasis, first in each trial) it takes a new acquisition and, once per test tag,
        /// runs the trigger and post-autoscale setup. Any other index only reapplies the preshoot2
        /// trigger on Gen6 and sets fine-tune initialization to "True".
        /// </summary>
        public virtual void PreMeasurement(int i)
        {
            if (i == 1)
            {
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PresetFineTuneInitialization", "False");

                SetupMeasurement();

                // The tag-prefixed PreSetup variable is set to "True" right after this block and
                // never cleared in this class, so the block runs only on the first trial of the
                // first reset level, even when it throws.
                if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "PreSetup") != "True")
                {
                    try
                    {
                        //for Q0 preset DeEmp and preshoot2, set channel preshoot to zero and preshoot2 calibrated trigger
                        if (lPresetCalObj.Count > 2)
                            ((Preshoot2Cal)lPresetCalObj[2]).SetPreshoot2CalTriggering();
                        // Only index 0 gets its post-autoscale action, because i is 1 in this
                        // branch; all scope channels are switched off afterwards.
                        lPresetCalObj[i - 1].ActionAfterAutoScale();
                        IOscilloscope o = (IOscilloscope)(TestEquipmentObj.Equipment.GetEquipment("Scope"));
                        o.SwitchOffAllChannel();



                    }
                    catch (Exception ex)
                    {
                        // Setup failures are logged and swallowed so calibration continues;
                        // PreSetup is still set below, so a failed setup is not retried.
                        FWAppObj.UpdateRunStats("PreMeasurement Error: " + ex.Message + "\n");
                    }
                }

                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PreSetup", "True"); //remember already done setup
            }
            else
            {
                //for Q0 preset DeEmp and preshoot2, set channel preshoot to zero and preshoot2 calibrated trigger
                if (lPresetCalObj.Count > 2)
                    ((Preshoot2Cal)lPresetCalObj[2]).SetPreshoot2CalTriggering();
                // This variable name carries the test tag as a prefix, while RunTest reads and
                // clears the unprefixed PresetFineTuneInitialization variable.
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PresetFineTuneInitialization", "True");
            }
        }
        /// <summary>
        /// Returns true on every path that doesn't throw, so pass or fail is written to the report
        /// rather than returned. Throws AppFrameworkException when invalid measurements keep a
        /// trial loop running past iMaxTrials + 3.
        /// </summary>
        public override bool RunTest()
        {
            // Equipment IDs are fixed to "BERT" and "Scope" here and copied into every calibration
            // object inside the trial loop.
            BertID = "BERT";
            ScopeID = "Scope";
            FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");

            // change the autoscale memory length for preset calibration
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
            // Builds the preset table key from the test tag: "Calibration" is removed, then Gen6
            // turns "InitialPreset" into "Q" and other rates turn "Preset" into "P". For example,
            // a tag "InitialPresetQ0Calibration" becomes "InitialPresetQ0" and then "Q0" on Gen6.
            string sPresetCombination = FWAppObj.GetCurrentTestTag();
            sPresetCombination = sPresetCombination.Replace("Calibration", "");
            if (IsPCIeGen6())
            {
                sPresetCombination = sPresetCombination.Replace("InitialPreset", "Q");
            }
            else
            {
                sPresetCombination = sPresetCombination.Replace("Preset", "P");
            }
            //First create a list to hold the preset values            
            List<double> PCIEPresetTable = GetPresetTable()[sPresetCombination];

            // Table entries are read by position: index 2 is the de-emphasis target and index 1
            // the preshoot target. Index 0 is preshoot2, read only on Gen6; on other rates it
            // stays 0.
            double dPresetDeEmp = PCIEPresetTable[2];
            double dPresetPreshoot = PCIEPresetTable[1];
            double dPresetPreshoot2 = 0;
            if (IsPCIeGen6())
            {
                dPresetPreshoot2 = PCIEPresetTable[0];
            }


            // Starting settings for every reset level. Nothing in RunTest updates them, so each
            // reset level restarts the BERT from 0 dB rather than from the previous level's last
            // setting.
            double dDeempInitialSettings = 0;
            double dPreshootInitialSettings = 0;
            double dPreshoot2InitialSettings = 0;

            int iNoResetTrials = 0;
            int iResetCount = 0;
            int iAutoScaleMemoryLength = 0;

            // Overwritten with PresetCalibrationTolerance before it is used.
            double dPresetCalDeEmpTolerance = 0.6;
            int iError = 1;

            // Default setup and pattern names; the "AC Method" property swaps both for the channel
            // setup and the compliance pattern.
            ScopeSetupFile = "PresetCalibration";
            BertPatternFile = "PCIE_Gen6_Preset_Pattern";

            // MATH1 is the only processed channel; raw channels come from GetRawChannel. Both sets
            // are used for autoscale and handed to each calibration object.
            lRawChannel = GetRawChannel();
            lProcessChannel = new List<string>() { "MATH1" };

            // For AC preset method
            if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
            {
                ScopeSetupFile = "SetupChannel";
                BertPatternFile = "PCIE_Compliance";
            }


            Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            BertScope = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            // The full BERT and scope setup below is skipped when the unprefixed
            // PresetFineTuneInitialization variable is "True"; RunTest sets it to "False" at its
            // end.
            if (FWAppObj.GetVar("PresetFineTuneInitialization") != "True")
            {
                FWAppObj.SetCheckCancelPoint();

                //Open The SetupFile And Bert Pattern File
                FWAppObj.UpdateRunStats("Initializing BERT and Scope\n");
                Initialization();
                Scope.RecallSetup(ScopeSetupFile);
                BertScope.LoadPatternFile(BertPatternFile);
                Thread.Sleep(2000);

                ActionAfterScopeSetupFile();
                if (GetScopeLib() == "AgilentScope")
                {
                    IOscilloscope o = (IOscilloscope)(TestEquipmentObj.Equipment.GetEquipment("Scope"));
                    o.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
                }


                Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
                Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
                Scope.Clear();//clear all previous waveform
                Scope.AcquireWaveform(1);
                Scope.Wait();
                Scope.Stop();

                // Fast autoscale takes a fixed three-slot array: raw channels fill from slot 0,
                // and the last process channel (MATH1 here) always goes to slot 2, so with one raw
                // channel slot 1 stays null. The other path autosets each raw channel, then each
                // process channel, in turn.
                if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                {
                    string[] arr = new string[3];
                    for (int i = 0; i < lRawChannel.Count; i++)
                    {
                        arr[i] = lRawChannel[i].ToString();
                    }
                    for (int i = 0; i < lProcessChannel.Count; i++)
                    {
                        arr[2] = lProcessChannel[i].ToString();
                    }
                    Scope.AutoScaleFast(arr);
                }
                else
                {
                    for (int i = 0; i < lRawChannel.Count; i++)
                    {
                        Scope.AutoSet(lRawChannel[i].ToString());
                    }

                    for (int i = 0; i < lProcessChannel.Count; i++)
                    {
                        Scope.AutoSet(lProcessChannel[i].ToString());
                    }
                }
            }

            //More less the loosest tolerance
            double dPresetCalPreShootTolerance = 0.1;
            dPresetCalDeEmpTolerance = 0.1;

            // Both tolerances come from the same property and replace the 0.1 defaults above;
            // preshoot2 also uses the preshoot tolerance.
            dPresetCalPreShootTolerance = PresetCalibrationTolerance;
            dPresetCalDeEmpTolerance = PresetCalibrationTolerance;

            double dHFDCLFDCRatio = 0;
            // Feedback gains, one per reset level: when FeecbackGainOrder isn't "Variable", each
            // outer pass multiplies the measured error by that level's gain. The default order
            // goes from large to small, so a pass that doesn't converge is retried with smaller
            // steps.
            List<double> lResetAdjust = new List<double>() { 0.70, 0.5, 0.25 };


            // On Beltara scopes the gain order is reversed to start small (0.25), and fewer trials are
            // allowed per reset level.
            if (GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                lResetAdjust = new List<double>() { 0.25, 0.5, 0.7 };

                iMaxTrials = 10;    // for BELTARA, no need to have so many iterations,use 10 first                
            }

            // Always 2, since both gain lists hold three values, giving three outer passes.
            iMaxResetCount = lResetAdjust.Count - 1;
            double dResetAdjust = lResetAdjust[0];
            bool bGoodDCRatio = true;
            List<double> lCalSettings = new List<double>();
            List<double> lPresetSetting = null;
            List<double> lCalPresetMeas = new List<double>();


            // Each outer pass rebuilds the calibration objects and limits from scratch and stops
            // early once a trial passes. If no trial passes, the final trial of the last pass is
            // the one reported.
            for (int p = 0; p <= iMaxResetCount; p++)
            {
                dResetAdjust = lResetAdjust[p];
                lPresetCalObj = new List<PCIECEMStandardCalMethod>() { new DeEmphasisCal(), new PreshootCal() };

                #region PreShoot DeEmp Calibration

                m_lInitialSettings = new List<double>() { dDeempInitialSettings, dPreshootInitialSettings };
                m_lTarget = new List<double>() { dPresetDeEmp, dPresetPreshoot };
                // Limits are target ± tolerance: a de-emphasis target of -6 dB with 0.2 dB
                // tolerance gives -6.2 to -5.8 dB.
                m_lMaxLimit = new List<double>() { dPresetDeEmp + dPresetCalDeEmpTolerance, dPresetPreshoot + dPresetCalPreShootTolerance };
                m_lMinLimit = new List<double>() { dPresetDeEmp - dPresetCalDeEmpTolerance, dPresetPreshoot - dPresetCalPreShootTolerance };
                m_lUnit = new List<string>() { "dB", "dB" };
                m_lParam = new List<string>() { "DeEmphasis", "Preshoot" };
                // Assigns the reference, not a copy, so the in-place updates to lCalSettings in
                // the trial loop also change m_lInitialSettings.
                lCalSettings = m_lInitialSettings;

                // Gen6 adds preshoot2 as the third entry of every parallel list, at the same index
                // as its Preshoot2Cal object.
                if (IsPCIeGen6())
                {
                    m_lInitialSettings.Add(dPreshoot2InitialSettings);
                    lCalSettings = m_lInitialSettings;
                    lPresetCalObj.Add(new Preshoot2Cal());                       
                    m_lTarget.Add(dPresetPreshoot2);
                    m_lMaxLimit.Add(dPresetPreshoot2 + dPresetCalPreShootTolerance);
                    m_lMinLimit.Add(dPresetPreshoot2 - dPresetCalPreShootTolerance);
                    m_lUnit.Add("dB");
                    m_lParam.Add("Preshoot2");
                }

                int iTrial = 0;
                // Reset so that lPresetSetting only holds values from trials of the current reset
                // level.
                lPresetSetting = null;
                // Trial loop: it ends on a passing trial, when iMaxTrials is reached with all
                // measurements valid, or by throwing once invalid measurements push iTrial past
                // iMaxTrials + 3.
                while (true)
                {
                    FWAppObj.SetCheckCancelPoint();
                    int iUITrial = iTrial;
                    FWAppObj.UpdateRunStats("Trial " + (iUITrial + 1).ToString() + "\n");
                    lQueryParam = new List<SettingQuery>(lPresetCalObj.Count);
                    lMeasQuery = new List<MeasurementQuery>(lPresetCalObj.Count);
                    lSetParam = new List<SetSetting>(lPresetCalObj.Count);
                    bool bMeasResetCal = false;
                    // Binds each calibration object to this test's equipment IDs, channels and
                    // pattern, and wraps its methods in delegates. It then writes the current
                    // setting to the BERT and replaces it with the value read back.
                    for (int i = 0; i < lPresetCalObj.Count; i++)
                    {
                        lPresetCalObj[i].ScopeID = ScopeID;
                        lPresetCalObj[i].BertID = BertID;
                        lPresetCalObj[i].lProcessChannel = lProcessChannel;
                        lPresetCalObj[i].lRawChannel = lRawChannel;
                        lPresetCalObj[i].BertPatternFile = BertPatternFile;

                        lQueryParam.Add(new SettingQuery(lPresetCalObj[i].GetBertParam));
                        lMeasQuery.Add(new MeasurementQuery(lPresetCalObj[i].GetMeasurement));
                        lSetParam.Add(new SetSetting(lPresetCalObj[i].SetBertParam));
                        FWDebug.PrintLine("Query functions assigned");

                        //First get current settings
                        FWAppObj.SetCheckCancelPoint();
                        // Write then read back, so lCalSettings holds what the BERT reports after
                        // the write, and the feedback step below starts from that value.
                        lSetParam[i].Invoke(lCalSettings[i]);
                        lCalSettings[i] = lQueryParam[i].Invoke();
                        FWAppObj.UpdateRunStats(m_lParam[i] + " Setting: " + lCalSettings[i].ToString() + " " + m_lUnit[i] + "\n");
                        FWDebug.PrintLine("Bert Setting applied");
                    }
                    lPresetSetting = lCalSettings.ToList();     // use to/list to make a clone object, so the value inside won't be change when PresetSetting value is changed.

                    lCalPresetMeas = new List<double>();
                    bGoodDCRatio = true;
                    bMeasResetCal = false;
                    // Measures each parameter in order. PreMeasurement(i+1) must run first,
                    // because its index-1 case takes the acquisition for this trial.
                    for (int i = 0; i < lPresetCalObj.Count; i++)
                    {
                        PreMeasurement(i+1);

                        double dPresetMeas = lMeasQuery[i].Invoke();
                        lCalPresetMeas.Add(dPresetMeas);     //Can be 9.9e37 or valid value
                        FWAppObj.UpdateRunStats(m_lParam[i] + " Measured: " + dPresetMeas.ToString() + " " + m_lUnit[i] + "\n");

                        double dPresetError = (lCalPresetMeas[i] - m_lTarget[i]);
                        // Any out-of-limit parameter fails the trial; an invalid result near
                        // 9.9e37 is above every limit, so it fails here too.
                        if (lCalPresetMeas[i] > m_lMaxLimit[i] || lCalPresetMeas[i] < m_lMinLimit[i])
                        {
                            bGoodDCRatio = false;
                        }

                        double dPresetSetting = lCalSettings[i];

                        // Results above 9e35 are treated as invalid: the setting is left unchanged
                        // and the trial is flagged, which lets the loop run past iMaxTrials.
                        if (lCalPresetMeas[i] > 9e35)
                        {
                            FWAppObj.UpdateRunStats("Invalid Measurement. Continue with Previous Setting\n");
                            bMeasResetCal = true;
                        }
                        else
                        {
                            // With "Variable", the gain depends on the size of the error: |error|
                            // under 0.05 gives 0.1, under 0.1 gives 0.25, under 0.2 gives 0.5, and
                            // anything larger gives 1. Any other property value uses the reset
                            // level's fixed gain.
                            if (FWAppObj.GetProperty("FeecbackGainOrder") == "Variable")
                            {
                                // Proportional gain order
                                double dTargetVar = 0;
                                if (dPresetError < 0)
                                {
                                    dTargetVar = Math.Abs(dPresetError);
                                }
                                else
                                {
                                    dTargetVar = Math.Abs(dPresetError);
                                }
                                double dGainOrder = 1;
                                if (dTargetVar < 0.05)
                                {
                                    dGainOrder = 0.1;
                                }
                                else
                                {
                                    if (dTargetVar < 0.1)
                                    {
                                        dGainOrder = 0.25;
                                    }
                                    else
                                    {
                                        if (dTargetVar < 0.2)
                                        {
                                            dGainOrder = 0.5;
                                        }
                                        else
                                        {
                                            dGainOrder = 1;
                                        }
                                    }
                                }

                                // Moves the setting against the error. Setting 2.0 dB, measured
                                // 2.3 dB and target 2.0 dB give error 0.3 and gain 1, so the next
                                // setting is 1.7 dB; an error of 0.08 gets gain 0.25, a 0.02 dB
                                // step.
                                lCalSettings[i] = lCalSettings[i] - (dPresetError * dGainOrder);

                                FWAppObj.UpdateRunStats("Next " + m_lParam[i] + ": " + dPresetSetting.ToString() + " - (" + dPresetError.ToString() + "*" + dGainOrder.ToString() + ") = " + lCalSettings[i].ToString() + "\n");
                            }
                            else
                            {
                                // Fixed-gain step: with reset gain 0.7 and error 0.3 dB, the
                                // setting drops by 0.21 dB.
                                lCalSettings[i] = lCalSettings[i] - (dPresetError * dResetAdjust);
                                FWAppObj.UpdateRunStats("Next " + m_lParam[i] + ": " + dPresetSetting.ToString() + " - (" + dPresetError.ToString() + "*" + dResetAdjust.ToString() + ") = " + lCalSettings[i].ToString() + "\n");
                            }
                        }

                        FWAppObj.UpdateRunStats(m_lParam[i] + " Target: " + m_lTarget[i].ToString() + " " + m_lUnit[i] + "\n");
                        FWAppObj.UpdateRunStats(m_lParam[i] + " Error: " + dPresetError.ToString() + " " + m_lUnit[i] + "\n");
                    }

                    #endregion

                    #region HFDC LFDC

                    // dbpsTime is the reciprocal of GetDataRate and serves as one unit interval
                    // below; every window edge is an offset in multiples of it from dPos. For
                    // example, a value of 32e9 gives 31.25 ps.
                    double UI = PCIECEMStandardCalMethod.GetDataRate();
                    double dTestHfUI = 128;
                    double dTestLfUI = 64;
                    double dPreshootOffset = dTestLfUI - 0.5; //Avoid including HF Pulses
                    double dbpsTime = 1 / UI;


                    // Keysight path: the horizontal scale spreads 2.5 × 192 UI over 10 divisions
                    // (48 UI per division). Histogram window means are then read at the start and
                    // end of the low-frequency run, and a peak-to-peak inside the high-frequency
                    // run.
                    if (GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)//GetScopeLib
                    {
                        // set the horizontal scale per div to the value you want, then set the left start point , then calc the right zo position,then set and determine the initial vertical refrence level with vr, then calc the hight offset base on 500mV/min/max
                        //interesting issue.. without setting the pattern off/on here the default position value doesnt work
                        Scope.SetHorizontalScalePerDiv(((dTestLfUI + dTestHfUI) * 2.5 * dbpsTime) / 10);
                        double dPos = 0;

                        double dVbarP1 = dPos - (dPreshootOffset * dbpsTime);   //during run test..keep P1
                        double dVbarP2 = dPos + (dPreshootOffset * dbpsTime);

                        double dVBarLfP1 = dVbarP1 + (1.5 * dbpsTime);
                        double dVBarLfP2 = dPos - (1.5 * dbpsTime);
                        // Only the last assignments are sent: the LF start window spans dPos −
                        // 10.5 UI to dPos − 3.5 UI, and the earlier values are overwritten before
                        // use.
                        dVBarLfP1 = dPos - (8.5 * dbpsTime);
                        dVBarLfP2 = dPos - (3.5 * dbpsTime);
                        dVBarLfP1 = dPos - (10.5 * dbpsTime);


                        //Agilent
                        Scope.WriteCmd(":HIST:WIND:Y1P -3");
                        Scope.WriteCmd(":HIST:WIND:Y2P 3");
                        Scope.WriteCmd(":HIST:WIND:X1P " + dVBarLfP1);
                        Scope.WriteCmd(":HIST:WIND:X2P " + dVBarLfP2);

                        Scope.Wait();

                        System.Threading.Thread.Sleep(250);
                        // Mean level of the LF start window, read after Wait and a 250 ms pause.
                        double dSumLfStart = double.Parse(Scope.Query(":MEAS:HIST:MEAN?"));

                        //Agilent
                        dVBarLfP1 = dPos + ((dTestLfUI - 8.5) * dbpsTime);
                        dVBarLfP2 = dPos + ((dTestLfUI - 1.5) * dbpsTime);
                        Scope.WriteCmd(":HIST:WIND:X1P " + dVBarLfP1);
                        Scope.WriteCmd(":HIST:WIND:X2P " + dVBarLfP2);

                        // These writes replace the pair just sent, so the LF end window is dPos +
                        // 53.5 UI to dPos + 60.5 UI, near the end of the 64 UI run.
                        dVBarLfP1 = dPos + ((dTestLfUI - 10.5) * dbpsTime);
                        dVBarLfP2 = dPos + ((dTestLfUI - 3.5) * dbpsTime);
                        Scope.WriteCmd(":HIST:WIND:X1P " + dVBarLfP1);
                        Scope.WriteCmd(":HIST:WIND:X2P " + dVBarLfP2);

                        Scope.Wait();
                        System.Threading.Thread.Sleep(250);
                        double dSumLfEnd = double.Parse(Scope.Query(":MEAS:HIST:MEAN?"));

                        // LF voltage is the drop in mean level across the run; a negative value
                        // makes the ratio negative, which fails the 10% check.
                        double dLFVol = dSumLfStart - dSumLfEnd; //200mV eye open at start... dont include the '-'..( start higher than endpoint )




                        //  Hf
                        //  Hf..
                        Scope.WriteCmd(":HIST:WIND:X2P " + (dVbarP1 - (4 * dbpsTime)));

                        // The HF window runs from dPos − 187.5 UI to dPos − 67.5 UI, which is the
                        // 128 UI block ending at dPos − 63.5 UI, inset by 4 UI at each end. Its
                        // peak-to-peak is taken as the HF voltage.
                        double dVbarHfP1 = dVbarP1 - (dTestHfUI * dbpsTime) + (4 * dbpsTime);

                        Scope.WriteCmd(":HIST:WIND:X1P " + dVbarHfP1);
                        Scope.WriteCmd(":HIST:WIND:Y1P -3");
                        Scope.WriteCmd(":HIST:WIND:Y2P 3");

                        double dSumHfStart = double.Parse(Scope.Query(":MEAS:HIST:PP?"));



                        // Ratio of HF to LF voltage: HF 0.42 V over LF 0.40 V gives 1.05 and
                        // passes, while HF 0.45 V gives 1.125 and fails.
                        dHFDCLFDCRatio = dSumHfStart / dLFVol;

                        FWAppObj.UpdateRunStats("LF Voltage: " + dLFVol.ToString() + "\n");
                        FWAppObj.UpdateRunStats("HF Voltage: " + dSumHfStart.ToString() + "\n");
                        FWAppObj.UpdateRunStats("dRatio: " + dHFDCLFDCRatio.ToString() + "\n");

                        // A ratio outside 0.9 to 1.1 fails the trial even when every dB
                        // measurement is within limits.
                        if (Math.Abs(1 - dHFDCLFDCRatio) > 0.1)
                        {
                            bGoodDCRatio = false;//we may still pass without good ratio..
                        }

                    }
                    else
                    {
                        // set the horizontal scale per div to the value you want, then set the left start point , then calc the right zo position,then set and determine the initial vertical refrence level with vr, then calc the hight offset base on 500mV/min/max
                        //interesting issue.. without setting the pattern off/on here the default position value doesnt work
                        Scope.SetHorizontalScalePerDiv(((dTestLfUI + dTestHfUI) * 2 * dbpsTime) / 10);
                        // Non-Keysight path using cursors and the MEAS1 to MEAS3 slots: the scale
                        // spreads 2 × 192 UI over 10 divisions (38.4 UI per division), with dPos
                        // fixed at −2 ns as the reference.
                        double dPos = -2e-9;

                        double dVbarP1 = dPos - (dPreshootOffset * dbpsTime);   //during run test..keep P1
                        double dVbarP2 = dPos + (dPreshootOffset * dbpsTime);

                        double dVBarLfP1 = dVbarP1 + (1.5 * dbpsTime);
                        double dVBarLfP2 = dPos - (1.5 * dbpsTime);
                        // Only these values reach the scope: the LF start cursors sit at dPos −
                        // 10.5 UI and dPos − 3.5 UI, and measurement slot 3 gives their mean.
                        dVBarLfP1 = dPos - (10.5 * dbpsTime);
                        dVBarLfP2 = dPos - (3.5 * dbpsTime);

                        //Beltara..
                        Scope.WriteCmd("CURSor:VBArs:POSITION1 " + dVBarLfP1);
                        Scope.WriteCmd("CURSor:VBArs:POSITION2 " + dVBarLfP2);


                        Scope.Wait();

                        System.Threading.Thread.Sleep(250);
                        double dSumLfStart = double.Parse(Scope.Query("MEASUrement:MEAS3:MEAN?"));

                        //Beltara
                        dVBarLfP1 = dPos + (1.5 * dbpsTime);
                        dVBarLfP2 = dPos + ((dTestLfUI - 1.5) * dbpsTime);
                        Scope.WriteCmd("CURSor:VBArs:POSITION1 " + dVBarLfP1);
                        Scope.WriteCmd("CURSor:VBArs:POSITION2 " + dVBarLfP2);

                        // These writes replace the previous cursors, so the LF end window is dPos
                        // + 52.5 UI to dPos + 60.5 UI, one UI wider than the Keysight end window.
                        dVBarLfP1 = dPos + ((dTestLfUI - 11.5) * dbpsTime);
                        dVBarLfP2 = dPos + ((dTestLfUI - 3.5) * dbpsTime);
                        Scope.WriteCmd("CURSor:VBArs:POSITION1 " + dVBarLfP1);
                        Scope.WriteCmd("CURSor:VBArs:POSITION2 " + dVBarLfP2);

                        Scope.Wait();
                        System.Threading.Thread.Sleep(250);
                        double dSumLfEnd = double.Parse(Scope.Query("MEASUrement:MEAS3:MEAN?"));

                        double dLFVol = dSumLfStart - dSumLfEnd; //200mV eye open at start... dont include the '-'..( start higher than endpoint )

                        //  Hf
                        //  Hf..
                        Scope.WriteCmd("CURSor:VBArs:POSITION1 " + (dVbarP1 - (4 * dbpsTime)));

                        // Cursor 1 sits at dPos − 67.5 UI and cursor 2 at dPos − 187.5 UI. The HF
                        // voltage is slot 2's mean minus slot 1's mean rather than a peak-to-peak.
                        double dVbarHfP1 = dVbarP1 - (dTestHfUI * dbpsTime) + (4 * dbpsTime);

                        Scope.WriteCmd("CURSor:VBArs:POSITION2 " + dVbarHfP1);
                        Scope.Wait();

                        System.Threading.Thread.Sleep(250);

                        double dSumHfStart = double.Parse(Scope.Query("MEASUrement:MEAS2:MEAN?"));
                        double dSumHfEnd = double.Parse(Scope.Query("MEASUrement:MEAS1:MEAN?"));

                        double dHFVol = dSumHfStart - dSumHfEnd;



                        dHFDCLFDCRatio = (dHFVol) / dLFVol;

                        FWAppObj.UpdateRunStats("LF Voltage: " + dLFVol.ToString() + "\n");
                        FWAppObj.UpdateRunStats("HF Voltage: " + dHFVol.ToString() + "\n");
                        FWAppObj.UpdateRunStats("dRatio: " + dHFDCLFDCRatio.ToString() + "\n");

                        if (Math.Abs(1 - dHFDCLFDCRatio) > 0.1)
                        {
                            bGoodDCRatio = false;//we may still pass without good ratio..
                        }


                    }
                    #endregion
                    // A passing trial ends both loops; passing needs every dB limit and the ratio
                    // check from this same trial.
                    if (bGoodDCRatio)
                    {
                        break;//while..
                    }
                    else
                    {
                        // With all measurements valid, reaching iMaxTrials ends this reset level:
                        // with the default 15 that is 16 trials (iTrial 0 to 15). The next gain
                        // level then starts again from 0 dB.
                        if (iTrial >= iMaxTrials && bMeasResetCal == false)   //the measurement is valid but still can't meet preset spec
                        {
                            // no more calibration for this reset level. reset and next reset level
                            break;
                        }

                        // Trials with an invalid measurement skip the check above and carry on.
                        // Once iTrial passes iMaxTrials + 3 (19 with the default 15) this throws,
                        // and the report writes and the PresetFineTuneInitialization reset below
                        // are skipped.
                        if (iTrial > iMaxTrials + 3)
                        {
                            //this means invalid measurement found.. we will only allow 3 trials extra
                            throw new AppFrameWork.AppFrameworkException("Unable to measure properly. some measurements returned invalid result.");
                        }
                    }

                    iTrial = iTrial + 1;
                } //while loop end

                if (bGoodDCRatio)
                {

                    break;//for
                }
            }//for loop end

            // The screenshot and report reflect the last trial run: the passing one, or the last
            // trial of the final reset level.
            string sScreenShot = Scope.CaptureScreenshot(FWAppObj.GetCurrentTestTag() + "Screenshot");
            string strScrnshot = sScreenShot;
            FWAppObj.LiveUpdateImage(FWAppObj.GetCurrentTestName() + " Screenshots", sScreenShot);

            for (int i = 0; i < m_lParam.Count; i++)
            {
                AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[i] + " Target", m_lTarget[i], m_lUnit[i], 0.01);
                // Setting is the read-back value applied during that trial, not the next
                // correction computed from its error, because lPresetSetting was cloned before the
                // update.
                AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[i] + " Setting", lPresetSetting[i], m_lUnit[i], 0.01);
                AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[i] + " Measured", lCalPresetMeas[i], m_lUnit[i], 0.01);

            }
            // The image is attached only when the capture returned a non-empty path.
            if (strScrnshot != "")
            {
                AppFrameWork.ReportModuleObj.ResultReport.WriteImage(FWAppObj.GetCurrentTestName() + " Screen shot", strScrnshot);
            }
            // The HF/LF ratio is reported only on a pass; WriteResult carries the pass/fail
            // outcome, since RunTest still returns true.
            if (bGoodDCRatio)
            {
                AppFrameWork.ReportModuleObj.ResultReport.WriteText("HF/LF Ratio", dHFDCLFDCRatio.ToString());
                AppFrameWork.ReportModuleObj.ResultReport.WriteResult("True");

            }
            else
            {
                AppFrameWork.ReportModuleObj.ResultReport.WriteResult("False");
            }
            // Clearing this makes the next RunTest run the full BERT and scope initialization
            // again, unless something sets it to "True" first.
            FWAppObj.SetVar("PresetFineTuneInitialization", "False");

            return true;



        }
    }

}
