/*
 * Calibrates one transmitter preset by closed-loop feedback. The preset is named by the current
 * test tag. The code looks up target de-emphasis, preshoot and, at Gen6 data rate, preshoot2
 * values, programs them on the BERT and measures them on the scope. Each setting is corrected by
 * its error times a gain until every value falls inside its limit band. RunTest dispatches to
 * PresetCalibration_ErrorGainFeedback, which fills parallel per-parameter lists, runs one-time
 * instrument setup guarded by framework variables, then runs rounds of trials, one round per gain,
 * with PreMeasurement preparing the scope before each round. Q0 presets also check an HF/LF
 * voltage ratio, and the last trial's values, a screenshot and a pass result are written to the
 * report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxraTra.TestImplementation;
using AppFrameWork;
using EquipmentLib;

using AppFrameWork.DebugConsole;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Keeps one entry per calibrated parameter in the parallel m_l lists, so index j means the
    /// same parameter in every list: 0 DeEmphasis, 1 Preshoot and, when IsPCIeGen6 is true, 2
    /// Preshoot2. PresetCalibration_ErrorGainFeedback rebuilds all of these lists each time it
    /// runs.
    /// </summary>
    public class PresetCalibration : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Upper bound on trials per gain value. The default is replaced by int.Parse of the
        /// presetcalibration_loop property when a run starts, so a non-numeric property throws
        /// there; with 20, each gain gets up to 20 trials.
        /// </summary>
        public int iMaxTrials = 20;

        /// <summary>
        /// Current setting per parameter in dB. Each trial overwrites it first with the value read
        /// back from the BERT and then with the corrected next value. It carries over from one gain
        /// round to the next, so a later gain starts where the previous one stopped.
        /// </summary>
        public List<double> m_lInitialSettings = new List<double>();
        /// <summary>
        /// Target per parameter, taken from the preset table or its report overrides. The error for
        /// each trial is the measured value minus this target.
        /// </summary>
        public List<double> m_lTarget = new List<double>();
        /// <summary>
        /// Pass band per parameter: a measurement strictly outside min..max fails the trial, and
        /// one equal to a limit passes. For example, a target of -6 with a 0.2 tolerance gives -6.2
        /// to -5.8.
        /// </summary>
        public List<double> m_lMinLimit = new List<double>();
        public List<double> m_lMaxLimit = new List<double>();
        /// <summary>
        /// Wider fallback band, built in this file as the target plus or minus 0.3. A trial that
        /// misses the pass band but stays inside this band keeps b3dBOnly true, which still lets
        /// the test be reported as True.
        /// </summary>
        public List<double> m_lMin3dBLimit = new List<double>();
        public List<double> m_lMax3dBLimit = new List<double>();
        /// <summary>
        /// Unit label per parameter, used in run stats and report entries.
        /// </summary>
        public List<string> m_lUnit = new List<string>();
        /// <summary>
        /// Parameter name per index. The switch statements in the trial loop pick the BERT setter,
        /// the read-back and the measurement call by matching this string. A name that matches no
        /// case leaves the measurement at its 9e36 invalid value.
        /// </summary>
        public List<string> m_lParam = new List<string>();
        public List<StandardCalibration.SettingQuery> lQueryParam = new List<StandardCalibration.SettingQuery>();
        public List<StandardCalibration.SetSetting> lSetParam = new List<StandardCalibration.SetSetting>();

        public List<StandardCalibration.MeasurementQuery> lMeasQuery = new List<StandardCalibration.MeasurementQuery>();
        /// <summary>
        /// Per-parameter helper objects. Only their count and the equipment and channel fields
        /// copied onto them each trial are used here, so the count decides how many parameters the
        /// trial loops visit.
        /// </summary>
        private List<PCIECEMStandardCalMethod> lPresetCalObj = new List<PCIECEMStandardCalMethod>();
        /// <summary>
        /// Set when the current test tag contains "Initial". It forces the 0.3 tolerances and a
        /// fixed gain list, and it skips amplitude setting and amplitude feedback. It also keeps
        /// the global setup-done variable from being set, so the next run repeats the BERT and
        /// scope setup.
        /// </summary>
        public bool IsInitialQ0 = false;

        /// <summary>
        /// True only when the DataRate property is exactly "Gen6_64G". Any other text counts as not
        /// Gen6, which drops Preshoot2 and maps preset names to "P" instead of "Q".
        /// </summary>
        public bool IsPCIeGen6()
        {
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                return true;
            }           

            return false;
        }

        /// <summary>
        /// Pass-band half width for Preshoot and Preshoot2. Initial Q0 always gets 0.3. Otherwise
        /// the presetcalibration_limit text picks 0.3, 0.2 or 0.1, and any other text falls back to
        /// 0.3.
        /// </summary>
        public double PresetCalibrationTolerance
        {
            get
            {
                if (IsInitialQ0)
                {
                    return 0.3;
                }
                else
                {
                    switch (FWAppObj.GetProperty("presetcalibration_limit").ToString())
                    {
                        case "+/- 0.3dB": return 0.3;
                        case "+/- 0.2dB": return 0.2;
                        case "+/- 0.1dB": return 0.1;
                    }

                    return 0.3;
                }

            }
        }
        /// <summary>
        /// Half width for the DeEmphasis pass band, chosen the same way from
        /// presetcalibration_limit: "+/- 0.1dB" gives 0.1, and unknown text or Initial Q0 gives
        /// 0.3.
        /// </summary>
        public double PresetCalibrationdeTolerance
        {
            get
            {
                if (IsInitialQ0)
                {
                    return 0.3;
                }
                else
                {
                    switch (FWAppObj.GetProperty("presetcalibration_limit").ToString())
                    {
                        case "+/- 0.3dB": return 0.3;
                        case "+/- 0.2dB": return 0.2;
                        case "+/- 0.1dB": return 0.1;
                    }

                    return 0.3;
                }

            }
        }
        /// <summary>
        /// Configures the BERT once: the block runs only while TP3BertInitDone reads exactly
        /// "False", then sets it to "True" so later calls skip it. It selects entry, module and
        /// port 1/4/1, sets the SJ frequency to 100000000 and the RJ amplitude to 0. The method
        /// returns true whether or not the block ran.
        /// </summary>
        public override bool Initialization()
        {
            if (FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                base.Initialization();
                (TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                (TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope).WriteCmd(":SOURce:JITTer:SJ:FREQuency 100000000");
                (TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope).WriteCmd(":SOURce:JITTer:RJ:AMPLitude 0");
                FWAppObj.SetVar("TP3BertInitDone", "True");
            }

            return true;
        }

        /// <summary>
        /// Takes one fresh acquisition and leaves the scope stopped with every channel switched
        /// off. It runs before each round through PreMeasurement and again after every trial's BERT
        /// settings, so each measurement starts from a cleared single capture. It is virtual, so a
        /// subclass can replace the sequence.
        /// </summary>
        public virtual void SetupMeasurement()
        {

            Scope.Clear();
            Scope.AcquireWaveform(1);
            Scope.Wait();
            Scope.Stop();
            Scope.SwitchOffAllChannel();

        }


        public void SetTriggering()
        {
            IOscilloscope oscilloscope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            // Beltara DPOJET setups use their own trigger routine. Other scopes get a record length
            // scaled to the sample rate.
            if (GetScopeLib() == "BeltaraDPOJETScope")//Gen3 Test
            {
                SetPresetCalTriggering();
            }
            else
            {
                // Non-DPOJET path: moves the timebase position to -4 ns and waits one second
                // before reading the sample rate.
                oscilloscope.WriteCmd(":Timebase:position -4E-9");
                System.Threading.Thread.Sleep(1000);
                double i = 1;
                double dScopeSampleRate = oscilloscope.GetSampleRate();
                // The record length scales with the sample rate relative to 80e9. At 160e9, i is
                // 2, the record is 4000 points, and 2 * (4000 / 160e9) / 10 gives 5 ns per
                // division, so the screen spans twice the record time.
                i = dScopeSampleRate / 80000000000;

                double dDesiredRecordLength = 2000 * i;
                oscilloscope.SetRecordLength((long)dDesiredRecordLength);
                oscilloscope.SetHorizontalScalePerDiv(2 * (dDesiredRecordLength * (1 / dScopeSampleRate)) / 10);
            }

           
        }

        /// <summary>
        /// Finishes scope setup after autoscale: runs ActionAfterAutoScale and sets the trigger
        /// level on the first raw channel. Unless PresetCalMethod is "AC Method", it then sets up
        /// averaged acquisition, sizing the record to 40 ns of samples first on Gen3_8G. The
        /// AgilentScope library gets automatic display on channel 1, and every other library gets
        /// the histogram measurement.
        /// </summary>
        public void mActionAfterAutoScale()
        {
            IOscilloscope oscilloscope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            ActionAfterAutoScale();
            oscilloscope.SetTriggerLevel(lRawChannel[0], TriggerLevel());

            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    // Number of samples in 40 ns, which is 40e-9 times the sample rate, truncated.
                    // At 80e9 samples per second this is 3200.
                    int SamplePerBIt = (int)(40e-9/(1/Scope.GetSampleRate()));
                    Scope.SetRecordLength(SamplePerBIt);
                }
               
                SetupScopeAverageAcquisition();
            }

            if (GetScopeLib() == "AgilentScope")
            {
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                
                Scope.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
            
            }
            else
            {

                
                SetHistogramMeasurement();
            }
        }
        /// <summary>
        /// Prepares the scope for one round of trials. With i == 1 it clears the per-tag fine-tune
        /// flag and takes a fresh acquisition; triggering and post-autoscale setup run only while
        /// the per-tag PreSetup variable is not "True". Variable names are the tag with a suffix,
        /// so tag Preset5Calibration gives Preset5CalibrationPreSetup. Any other i only sets the
        /// fine-tune flag to "True".
        /// </summary>
        public virtual void PreMeasurement(int i)
        {
            if(i==1)
            {
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PresetFineTuneInitialization", "False");
                SetupMeasurement();


                if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "PreSetup") != "True")
                {
                    try
                    {
                        SetTriggering();
                        mActionAfterAutoScale();

                        IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

                        // Leaves all channels off after setup, matching the state SetupMeasurement
                        // produces.
                        Scope.SwitchOffAllChannel();
                    }
                    catch (Exception ex)
                    {
                        // Setup failures are logged to run stats and not rethrown, so the
                        // calibration continues from whatever scope state was reached.
                        FWAppObj.UpdateRunStats("PreMeasurement Error: " + ex.Message + "\n");
                    }


                }

                // PreSetup is marked "True" even when the setup above threw, so a later round for
                // the same tag does not retry it.
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PreSetup", "True");
            }
            else
            {
                FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "PresetFineTuneInitialization", "True");
            }


        }

        /// <summary>
        /// Turns on averaged acquisition. The AgilentScope and RemoteKeysightScope libraries get
        /// averaging with a count of 256. On Gen5 or Gen6, the BeltaraScope library is switched to
        /// 64-sample averaging, and every Gen5 or Gen6 scope then starts one single acquisition.
        /// Other combinations receive nothing.
        /// </summary>
        public void  ScopeAverageAcquisition()
        {
            IOscilloscope oscilloscope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;

            if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
            {
                oscilloscope.WriteCmd(":ACQuire:AVERage 1");
                oscilloscope.WriteCmd(":ACQuire:COUNt 256"); //For the DCA-X machine1, can not use :ACQuire:AVERage:COUNt 256
                
            }

            // On Gen5 and Gen6 the scope runs one single acquisition after averaging is set. Beltara
            // scopes are switched to 64-average mode first.
            if (IsGen5Gen6())
            {
                if (GetScopeLib() == BeltaraScope)
                {
                    oscilloscope.WriteCmd("ACQuire:MODe AVErage");
                    oscilloscope.WriteCmd("ACQuire:NUMAVg 64");
                }


                oscilloscope.RunSingle();
            }
            
        }
        public bool PresetCalibration_ErrorGainFeedback()
        {
            iMaxTrials = int.Parse(FWAppObj.GetProperty("presetcalibration_loop"));
            // Fixed equipment names used for every later lookup and copied onto each helper object
            // in the trial loop.
            BertID = "BERT"; ScopeID = "Scope";

            FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");
            double tmpScopeRecLength = 100000;

            // Memory length handed to the scope as the text "100000" before any autoscale in this
            // run.
            TestEquipmentObj.Equipment.GetEquipment("Scope").
                SetEquipmentProperty("AutoScaleMemoryLength", tmpScopeRecLength.ToString());

            string CurrPresetTag = FWAppObj.GetCurrentTestTag();
            // The preset name comes from the test tag: "Preset5Calibration" becomes "Preset5",
            // then "Q5" on Gen6 or "P5" otherwise. "InitialPreset0Calibration" also sets
            // IsInitialQ0 and ends as "Q0" on Gen6.
            string sPreset = CurrPresetTag.Replace("Calibration", "");           
            
            if(sPreset.IndexOf("Initial") >= 0)
            {
                IsInitialQ0 = true;
                sPreset = sPreset.Replace("Initial", "");
            }
            
            if (IsPCIeGen6())
            {
                // Change to represent PresetQ% for Gen6
                sPreset = sPreset.Replace("Preset", "Q");
            }
            else
            {
                sPreset = sPreset.Replace("Preset", "P");
            }            

            // The table row holds Preshoot2 at index 0, Preshoot at 1 and DeEmphasis at 2, and the
            // derived preset name is the key. Preshoot2 is read only on Gen6 and stays 0
            // otherwise.
            List<double> ParamSetting = GetPresetTable()[sPreset];
            double DeEmphasis = ParamSetting[2];
            double Preshoot = ParamSetting[1];

            double Preshoot2 = 0;
            if (IsPCIeGen6())
            {
                Preshoot2 = ParamSetting[0];
            }

            //For Report Override
            if (NeedReportOverride())
            {
                
                // With report overrides, each target can be replaced by a named value, falling
                // back to the table value passed in. Q0 uses the InitialPreset prefix, so Q0 reads
                // InitialPreset0Calibration_DeEmphasis_Target and Q5 reads
                // Preset5Calibration_DeEmphasis_Target.
                string Q_value = sPreset.Replace("Q", "");
                
                double TempoverrideDeEmphasis = 0;
                double TempoverridePreshoot = 0;
                double TempoverridePreshoot2 = 0;
                if(Q_value == "0")
                {
                    TempoverrideDeEmphasis = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_DeEmphasis_Target", DeEmphasis);
                    TempoverridePreshoot = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_Preshoot_Target", Preshoot);
                    TempoverridePreshoot2 = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_Preshoot2_Target", Preshoot2);
                }
                else
                {
                    TempoverrideDeEmphasis = GetReportOverrideValue("Preset" + Q_value + "Calibration_DeEmphasis_Target", DeEmphasis);
                    TempoverridePreshoot = GetReportOverrideValue("Preset" + Q_value + "Calibration_Preshoot_Target", Preshoot);
                    TempoverridePreshoot2 = GetReportOverrideValue("Preset" + Q_value + "Calibration_Preshoot2_Target", Preshoot2);
                }
              
                
                // The overridden targets replace the table values here, before the initial
                // settings, targets and limits below are built from them.
                DeEmphasis = TempoverrideDeEmphasis;
                Preshoot = TempoverridePreshoot;
                Preshoot2 = TempoverridePreshoot2;

            }
            //End

            double dInitialD = 0; double dInitialP = 0; double dInitialP2 = 0;
            // Starting settings default to the targets, so the first trial programs the preset
            // values themselves.
            dInitialD = DeEmphasis;
            dInitialP = Preshoot;
            dInitialP2 = Preshoot2;
            
            // A regular Q0 run starts from the settings the Initial Q0 calibration wrote to the
            // report, each passed through its own override key. Each value falls back on its own
            // to its target when reading or parsing throws, so a run can mix report values and
            // targets.
            if (sPreset=="Q0" && !IsInitialQ0)
            {
                FWAppObj.UpdateRunStats("Validating Initial Q0\n");

                try
                {
                    dInitialD = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "DeEmphasis Setting", ""));
                    dInitialD = GetReportOverrideValue("InitialPreset0Calibration_DeEmphasis", dInitialD);
                    
                }
                catch (Exception ex)
                {
                    dInitialD = DeEmphasis;
                    
                }

                try
                {
                    dInitialP = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "Preshoot Setting", ""));
                    dInitialP = GetReportOverrideValue("InitialPreset0Calibration_Preshoot", dInitialP);
                }
                catch (Exception ex)
                {
                    dInitialP = Preshoot;                   
                }

                try
                {
                    dInitialP2 = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "Preshoot2 Setting", ""));
                    dInitialP2 = GetReportOverrideValue("InitialPreset0Calibration_Preshoot2", dInitialP2);
                }
                catch (Exception ex)
                {
                    dInitialP2 = Preshoot2;
                }
                
            }

            // Default scope setup file and BERT pattern, with MATH1 as the only process channel.
            // The AC Method below replaces both files.
            ScopeSetupFile = "PresetCalibration";
            BertPatternFile = "PCIE_Gen6_Preset_Pattern";
            lRawChannel = GetRawChannel();
            lProcessChannel = new List<string>() { "MATH1" };

            if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
            {
                ScopeSetupFile = "SetupChannel";
                BertPatternFile = "PCIE_Compliance";
            }

            Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            BertScope = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;

            // One-time instrument setup guarded by the global PresetFineTuneInitialization
            // variable. It recalls the scope setup, loads the pattern, takes a single acquisition
            // and autoscales the raw and process channels. Regular runs set the variable
            // afterwards, so later presets skip this block, while Initial Q0 leaves it unset so
            // the block repeats.
            if (FWAppObj.GetVar("PresetFineTuneInitialization") != "True")
            {
                FWAppObj.SetCheckCancelPoint();
                FWAppObj.UpdateRunStats("Initializing BERT and Scope\n");
                Initialization();
                Scope.RecallSetup(ScopeSetupFile);
                BertScope.LoadPatternFile(BertPatternFile);
                // Fixed two-second pause after loading the pattern, before the post-setup actions
                // run.
                System.Threading.Thread.Sleep(2000);
                ActionAfterScopeSetupFile();

                if (GetScopeLib() == "AgilentScope")
                {
                    IOscilloscope oscilloscope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    oscilloscope.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
                }

                Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
                Scope.Clear();
                Scope.AcquireWaveform(1);
                Scope.Wait();
                Scope.Stop();

                if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                {
                    // Fast autoscale takes one array of three channel names: raw channel names
                    // fill the slots from index 0, and the process channel name is written to
                    // index 2. Otherwise each raw channel and then each process channel is autoset
                    // one at a time.
                    string[] sChannels = new string[3];
                    for (int iRaw = 0; iRaw < lRawChannel.Count; iRaw++)
                    {
                        sChannels[iRaw] = lRawChannel[iRaw].ToString();
                    }
                    for (int iProc = 0; iProc < lProcessChannel.Count; iProc++)
                    {
                        sChannels[2] = lProcessChannel[iProc].ToString();
                    }
                    Scope.AutoScaleFast(sChannels);
                }
                else
                {
                    for (int iRaw = 0; iRaw < lRawChannel.Count; iRaw++)
                    {
                        Scope.AutoSet(lRawChannel[iRaw].ToString());
                    }
                    for (int iProc = 0; iProc < lProcessChannel.Count; iProc++)
                    {
                        Scope.AutoSet(lProcessChannel[iProc].ToString());
                    }
                }

                if (!IsInitialQ0) FWAppObj.SetVar("PresetFineTuneInitialization", "True");
            }

            // Default launch amplitude, also used when the LaunchAmplitudeCal result cannot be
            // read.
            double dAmplitude = 550;
            bool bAmplitudeFeedback = FWAppObj.GetProperty("Amplitude_Feedback") == "True";
            // Amplitude_limit is a percentage, so "5" becomes 0.05, the largest relative amplitude
            // error that still passes.
            double dAmplitudeErrorLimit = double.Parse(FWAppObj.GetProperty("Amplitude_limit")) / 100;

            // The two 3 dB tolerances stay at 0.3 whatever presetcalibration_limit says; only the
            // pass-band tolerances come from the properties below.
            double dTolerance = 0.3; double dAmplitudeTolerance = 0.3; double dDE3DBTolerance = 0.3; double dPreshoot3dBTolerance = 0.3;
            double dFoundAmplitude = 0;

            bool b3dBOnly = false;
            dTolerance = PresetCalibrationTolerance;
            dAmplitudeTolerance = PresetCalibrationdeTolerance;
            // Only the first entry is read, for the pass message.
            List<double> AcceptTolerance = new List<double> { dTolerance, dTolerance, dTolerance, dTolerance };

            // Helpers in the order DeEmphasis then Preshoot, matching m_lParam. Gen6 appends
            // Preshoot2 below.
            lPresetCalObj = new List<PCIECEMStandardCalMethod>(){
                new DeEmphasisCal(),
                new PreshootCal()
            };

            m_lInitialSettings = new List<double> { dInitialD, dInitialP };
            m_lTarget = new List<double> { DeEmphasis, Preshoot };

            // The DeEmphasis band uses PresetCalibrationdeTolerance and the preshoot band uses
            // PresetCalibrationTolerance. A DeEmphasis target of -6 with "+/- 0.2dB" gives a pass
            // band of -6.2 to -5.8 and a 3 dB band of -6.3 to -5.7.
            m_lMaxLimit = new List<double> { DeEmphasis + dAmplitudeTolerance, Preshoot + dTolerance };
            m_lMinLimit = new List<double> { DeEmphasis - dAmplitudeTolerance, Preshoot - dTolerance };
            m_lMax3dBLimit = new List<double> { DeEmphasis + dDE3DBTolerance, Preshoot + dPreshoot3dBTolerance };
            m_lMin3dBLimit = new List<double> { DeEmphasis - dDE3DBTolerance, Preshoot - dPreshoot3dBTolerance };
            
            m_lUnit = new List<string> { "dB", "dB" };
            m_lParam = new List<string> { "DeEmphasis", "Preshoot" };
            
            // Gen6 appends Preshoot2 at index 2 of every parallel list, keeping all lists the same
            // length as lPresetCalObj.
            if (IsPCIeGen6())
            {
                m_lInitialSettings.Add(dInitialP2);
                

                lPresetCalObj.Add(new Preshoot2Cal());
                m_lTarget.Add(Preshoot2);

                m_lMaxLimit.Add(Preshoot2 + dTolerance);
                m_lMinLimit.Add(Preshoot2 - dTolerance);

                m_lMax3dBLimit.Add(Preshoot2 + dPreshoot3dBTolerance);
                m_lMin3dBLimit.Add(Preshoot2 - dPreshoot3dBTolerance);
                
                m_lUnit.Add("dB");
                m_lParam.Add("Preshoot2");
            }

            // Limit overrides replace both pass-band lists with three-entry lists built from
            // per-parameter override half widths, each defaulting to 0.3. The 3 dB bands are left
            // as built above.
            if (NeedReportOverride())
            {
                string Q_value = sPreset.Replace("Q", "");
                double TempOverrideDeEmphsisLimit = 0.3;
                double TempOverridePreshootLimit = 0.3;
                double TempOverridePreshoot2Limit = 0.3;
                if(Q_value == "0")
                {
                    TempOverrideDeEmphsisLimit = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_DeEmphasis_Limit", 0.3);
                    TempOverridePreshootLimit = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_Preshoot_Limit", 0.3);
                    TempOverridePreshoot2Limit = GetReportOverrideValue("InitialPreset" + Q_value + "Calibration_Preshoot2_Limit", 0.3);
                }
                else
                {
                    TempOverrideDeEmphsisLimit = GetReportOverrideValue("Preset" + Q_value + "Calibration_DeEmphasis_Limit", 0.3);
                    TempOverridePreshootLimit = GetReportOverrideValue("Preset" + Q_value + "Calibration_Preshoot_Limit", 0.3);
                    TempOverridePreshoot2Limit = GetReportOverrideValue("Preset" + Q_value + "Calibration_Preshoot2_Limit", 0.3);
                }
               

                m_lMaxLimit = new List<double> { DeEmphasis + TempOverrideDeEmphsisLimit, Preshoot + TempOverridePreshootLimit, Preshoot2 + TempOverridePreshoot2Limit };
                m_lMinLimit = new List<double> { DeEmphasis - TempOverrideDeEmphsisLimit, Preshoot - TempOverridePreshootLimit, Preshoot2 - TempOverridePreshoot2Limit };
            }
            int i = 0;
            bool b = false;
            List<double> ActualSetting = null;
            List<double> tmpMeasured = new List<double>();
            double dAmplitudeFoundSetting = 0; double lVppNonTrans = 0;

            // Each gain gets a full round of trials, and the next gain runs only if the previous
            // round ended without a pass. Unknown FeecbackGainOrder text keeps the default 1, 0.5,
            // 0.25, 0.1. "Variable" also uses this list for the rounds and for amplitude feedback,
            // while its dB corrections choose a gain from the error size.
            List<double> lGainFeedback = new List<double>() { 1, 0.5, 0.25, 0.1 };
            switch(FWAppObj.GetProperty("FeecbackGainOrder").ToString())
            {
                case "Accending": lGainFeedback = new List<double>() { 0.1,0.25,0.5,1.0 }; break;
                case "Decending":
                case "Variable": lGainFeedback = new List<double>() { 1, 0.5, 0.25, 0.1 }; break;
                case "0.1, 0.25, 0.5, 1.0": lGainFeedback = new List<double>() { 0.1, 0.25, 0.5, 1.0 }; break;
                case "0.5, 0.25, 0.1": lGainFeedback = new List<double>() { 0.5, 0.25, 0.1 }; break;
                case "0.5, 1.0, 0.25, 0.1": lGainFeedback = new List<double>() { 0.5, 1.0, 0.25, 0.1 }; break;
                case "1.0, 0.5, 0.25, 0.1": lGainFeedback = new List<double>() { 1.0, 0.5, 0.25, 0.1 }; break;
                case "1.0, 0.1, 0.5, 0.25": lGainFeedback = new List<double>() { 1.0, 0.1, 0.5, 0.25 }; break;
                case "1.0, 0.25, 0.1, 0.5": lGainFeedback = new List<double>() { 1.0, 0.25, 0.1, 0.5 }; break;
                case "1.0": lGainFeedback = new List<double>() { 1.0 }; break;
                case "0.5": lGainFeedback = new List<double>() { 0.5 }; break;
                case "0.25": lGainFeedback = new List<double>() { 0.25 }; break;
                case "0.1": lGainFeedback = new List<double>() { 0.1 }; break;
            }

            // Initial Q0 ignores the configured order. Beltara scopes use the same gains ascending.
            if (IsInitialQ0)
            {
                lGainFeedback = new List<double>() { 0.7, 0.5, 0.25 };
                if (GetScopeLib() == BeltaraScope)
                {
                    lGainFeedback = new List<double>() { 0.25, 0.5, 0.7 };
                }
            }

            double dGainFeedback = lGainFeedback[0];

            string sScreenshot = "";
            bool bPass = true;
            // Last in-band setting per parameter, reset to 9e36 whenever that parameter misses its
            // band in a trial.
            double d3ddeFeedback = 9e36;
            double d3dPreshootGainFeedback = 9e36;
            double d3dPreshoot2GainFeedback = 9e36;
            // HF and LF voltages and their ratio from the latest Q0 trial. They stay 0 for other
            // presets, and they are reported only for Q0.
            double dActualHFVolt = 0;
            double dActualLFVolt = 0;
            double dActualdRatio = 0;

            for (int iGain = 0; iGain < lGainFeedback.Count; iGain++)
            {
                dGainFeedback = lGainFeedback[iGain];

                // Amplitude is programmed before each round, for regular presets only. The first
                // round reads the LaunchAmplitudeCal result through its override and falls back to
                // 550 on any exception. Later rounds reapply the amplitude left by the previous
                // round's feedback.
                if (!IsInitialQ0)
                {
                    if (iGain == 0)
                    {
                        try
                        {
                            dAmplitude = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                            dAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dAmplitude);
                        }
                        catch (Exception ex)
                        {
                            dAmplitude = 550;
                        }

                        SetAmplitude(dAmplitude);
                        FWAppObj.UpdateRunStats("Initial Amplitude: " + dAmplitude.ToString() +"\n");
                    }
                    else
                    {
                        SetAmplitude(dAmplitude);
                        FWAppObj.UpdateRunStats("Continue Amplitude: " + dAmplitude.ToString() + "\n");
                    }
                    
                }

                // Always called with 1, so each round resets the per-tag fine-tune flag and takes
                // a fresh acquisition before its trials.
                PreMeasurement(1);
                i = 0;
                // Trials for the current gain. The loop ends on a pass, or after a failure once i
                // has reached iMaxTrials - 1, so with iMaxTrials at 20 a round runs at most 20
                // trials.
                while (true)
                {
                    FWAppObj.SetCheckCancelPoint();
                    int trial = i;
                    FWAppObj.UpdateRunStats("Trial " + (trial + 1).ToString() + "\n");
                    bool bSetSameSetting = false;

                    if (FWAppObj.GetProperty("presetcalibration_measurement") == "Manual Enter Value")
                    {
                        // Manual entry expects values separated by "|". Fewer values throw. On
                        // non-Gen6 only the first two values are used.
                        string sResult = FWAppObj.Ask("Please enter param separated by |", "Enter Setting");
                        string[] tmpResult = sResult.Split('|');

                        m_lInitialSettings[0] = double.Parse(tmpResult[0]);
                        m_lInitialSettings[1] = double.Parse(tmpResult[1]);
                        if (m_lInitialSettings.Count > 2) m_lInitialSettings[2] = double.Parse(tmpResult[2]);

                    }
                    // Each parameter is programmed and then read back from the BERT, so the stored
                    // setting is the value the instrument accepted, not the requested one. Shared
                    // equipment and channel fields are copied to the helper objects first.
                    for (int j = 0; j < lPresetCalObj.Count; j++)
                    {
                        lPresetCalObj[j].ScopeID = ScopeID;
                        lPresetCalObj[j].BertID = BertID;
                        lPresetCalObj[j].lProcessChannel = lProcessChannel;
                        lPresetCalObj[j].lRawChannel = lRawChannel;
                        lPresetCalObj[j].BertPatternFile = BertPatternFile;
                        FWAppObj.SetCheckCancelPoint();
                        switch (m_lParam[j])
                        {
                            case "DeEmphasis": SetDeEmphasisInDB(m_lInitialSettings[j]); m_lInitialSettings[j] = GetCurrentDeEmphasisInDB(); break;
                            case "Preshoot": SetPreShootInDB(m_lInitialSettings[j]); m_lInitialSettings[j] = GetCurrentPreShootInDB(); break;
                            case "Preshoot2": SetPreShoot2InDB(m_lInitialSettings[j]); m_lInitialSettings[j] = GetCurrentPreShoot2InDB(); break;

                        }
                        FWAppObj.UpdateRunStats(m_lParam[j] + " Setting: " + m_lInitialSettings[j].ToString() + " " + m_lUnit[j] + "\n");
                        FWDebug.PrintLine("Bert Setting applied");
                    }

                    // Copy of the read-back settings for this trial. The loop below overwrites
                    // m_lInitialSettings with next values, and the report uses this copy from the
                    // last trial.
                    ActualSetting = m_lInitialSettings.ToList<double>();
                    SetupMeasurement();

                    tmpMeasured = new List<double>();
                    bPass = true;
                    b3dBOnly = true;
                    // The DeEmphasis measurement fills lVppNonTrans by reference, and the Preshoot
                    // and Preshoot2 measurements take it as input. DeEmphasis therefore has to be
                    // measured before them, or they receive the 0 set here.
                    lVppNonTrans = 0;
                    for (int j = 0; j < lPresetCalObj.Count; j++)
                    {
                        FWAppObj.UpdateRunStats("Measure: " + m_lParam[j] + "\n");

                        // 9e36 marks an invalid measurement; it stays when the parameter name
                        // matches no case.
                        double dMeas = 9e36;

                        switch (m_lParam[j])
                        {
                            case "DeEmphasis":
                                dMeas = GetDeEmphasisMeasurement(ref lVppNonTrans);
                                FWAppObj.UpdateRunStats("VppNonTransition: " + lVppNonTrans.ToString() + "\n");
                                break;
                            case "Preshoot": dMeas = GetPreshootMeasurement(lVppNonTrans); break;
                            case "Preshoot2": dMeas = GetPreshoot2Measurement(lVppNonTrans); break;
                        }

                        
                        tmpMeasured.Add(dMeas);

                        FWAppObj.UpdateRunStats(m_lParam[j] + " Setting: " + m_lInitialSettings[j].ToString() + " " + m_lUnit[j] + "\n");
                        FWAppObj.UpdateRunStats(m_lParam[j] + " Measured: " + dMeas.ToString() + " " + m_lUnit[j] + "\n");

                        // The error is positive when the measurement is above target; the
                        // correction below subtracts it, which pulls the setting toward the
                        // target.
                        double dError = tmpMeasured[j] - m_lTarget[j];

                        double LimitMin = m_lMinLimit[j];
                        double LimitMax = m_lMaxLimit[j];

                        FWAppObj.UpdateRunStats(m_lParam[j] + " Limit: " + LimitMin.ToString() + " < X < " + LimitMax.ToString() + "\n");

                        // Strict comparisons, so a value exactly on a limit passes.
                        if (tmpMeasured[j] > LimitMax || tmpMeasured[j] < LimitMin)
                        {
                            // A parameter outside its 3 dB band clears b3dBOnly, Q0 included.
                            if (tmpMeasured[j] > m_lMax3dBLimit[j] || tmpMeasured[j] < m_lMin3dBLimit[j])
                            {
                                b3dBOnly = false;
                            }

                            bPass = false;
                            switch (m_lParam[j])
                            {
                                case "DeEmphasis": d3ddeFeedback = 9e36; break;
                                case "Preshoot": d3dPreshootGainFeedback = 9e36; break;
                                case "Preshoot2": d3dPreshoot2GainFeedback = 9e36; break;
                            }
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats(m_lParam[j] + " Target Found @" + m_lInitialSettings[j].ToString() + "dB\n");
                            switch (m_lParam[j])
                            {
                                case "DeEmphasis": d3ddeFeedback = m_lInitialSettings[j]; break;
                                case "Preshoot": d3dPreshootGainFeedback = m_lInitialSettings[j]; break;
                                case "Preshoot2": d3dPreshoot2GainFeedback = m_lInitialSettings[j]; break;
                            }
                        }

                        FWAppObj.UpdateRunStats(m_lParam[j] + " Target: " + m_lTarget[j].ToString() + " " + m_lUnit[j] + "\n");
                        FWAppObj.UpdateRunStats(m_lParam[j] + " Error: " + dError.ToString() + " " + m_lUnit[j] + "\n");

                        // Values above 9e35 count as invalid. The limit check above has already
                        // failed the trial, and the continue skips the correction, so the next
                        // trial reprograms the same setting.
                        if (tmpMeasured[j] > 900000000000000000000000000000000000.0)
                        {
                            FWAppObj.UpdateRunStats("Invalid Measurement. Continue with Previous Setting\n");
                            bSetSameSetting = true;
                            continue;
                        }

                        // Correction is next = current - error * gain, applied even to a parameter
                        // already inside its band. Current -6, measured -6.4 against target -6
                        // gives an error of -0.4, and gain 0.5 gives -6 - (-0.2) = -5.8.
                        double tmpCurrentSet = m_lInitialSettings[j];
                        
                        switch (m_lParam[j])
                        {
                            case "DeEmphasis":

                                // Variable mode picks the gain from |error|: below 0.05 it is 0.1,
                                // below 0.1 it is 0.25, below 0.2 it is 0.5, else 1. An error of
                                // 0.15 gets 0.5, so the setting moves by 0.075.
                                if (FWAppObj.GetProperty("FeecbackGainOrder") == "Variable")
                                {
                                    double tmpVariableError_DE = Math.Abs(dError);

                                    double tmpDeemphasisSetting = 1;

                                    if (tmpVariableError_DE < 0.05)
                                    {
                                        tmpDeemphasisSetting = 0.1;
                                    }
                                    else if (tmpVariableError_DE < 0.1)
                                    {
                                        tmpDeemphasisSetting = 0.25;
                                    }
                                    else if (tmpVariableError_DE < 0.2)
                                    {
                                        tmpDeemphasisSetting = 0.5;
                                    }
                                    else
                                    {
                                        tmpDeemphasisSetting = 1;
                                    }

                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * tmpDeemphasisSetting);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + tmpDeemphasisSetting.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                else
                                {
                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * dGainFeedback);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + dGainFeedback.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                break;
                            // Preshoot uses the same correction rule and Variable thresholds as
                            // DeEmphasis.
                            case "Preshoot":

                                if (FWAppObj.GetProperty("FeecbackGainOrder") == "Variable")
                                {
                                    double tmpVariableError_Preshoot = Math.Abs(dError);

                                    double tmpPreshootSetting = 1;

                                    if (tmpVariableError_Preshoot < 0.05)
                                    {
                                        tmpPreshootSetting = 0.1;
                                    }
                                    else if (tmpVariableError_Preshoot < 0.1)
                                    {
                                        tmpPreshootSetting = 0.25;
                                    }
                                    else if (tmpVariableError_Preshoot < 0.2)
                                    {
                                        tmpPreshootSetting = 0.5;
                                    }
                                    else
                                    {
                                        tmpPreshootSetting = 1;
                                    }

                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * tmpPreshootSetting);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + tmpPreshootSetting.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                else
                                {
                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * dGainFeedback);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + dGainFeedback.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                
                                break;
                            // Preshoot2, present only on Gen6, uses the same correction rule and
                            // thresholds.
                            case "Preshoot2":
                                
                                if (FWAppObj.GetProperty("FeecbackGainOrder") == "Variable")
                                {
                                    double tmpVariableError_Preshoot2 = Math.Abs(dError);

                                    double tmpPreshoot2Setting = 1;

                                    if (tmpVariableError_Preshoot2 < 0.05)
                                    {
                                        tmpPreshoot2Setting = 0.1;
                                    }
                                    else if (tmpVariableError_Preshoot2 < 0.1)
                                    {
                                        tmpPreshoot2Setting = 0.25;
                                    }
                                    else if (tmpVariableError_Preshoot2 < 0.2)
                                    {
                                        tmpPreshoot2Setting = 0.5;
                                    }
                                    else
                                    {
                                        tmpPreshoot2Setting = 1;
                                    }

                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * tmpPreshoot2Setting);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + tmpPreshoot2Setting.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                else
                                {
                                    m_lInitialSettings[j] = m_lInitialSettings[j] - (dError * dGainFeedback);
                                    FWAppObj.UpdateRunStats("Next " + m_lParam[j] + ": " + tmpCurrentSet.ToString() + " - (" + dError.ToString() + "*" + dGainFeedback.ToString() + ") = " + m_lInitialSettings[j].ToString() + "\n");
                                }
                                break;
                        }

                    }

                    double datarate = GetDataRate() * 1;

                    double DataRate = datarate;
                    double HFSample = 128;
                    double LFPositiveSample = 64;
                    double dLFPositiveSample_Minus1 = LFPositiveSample - 0.5;
                    // One unit interval is the reciprocal of the data rate. The cursor and
                    // histogram windows below are RefPoint plus or minus a number of UI.
                    double dUI = 1 / DataRate;

                    // Q0 check: LF is the difference of two mean levels, and HF is a peak-to-peak
                    // voltage. HF/LF must stay within 0.1 of 1, so a ratio of 0.95 passes, while
                    // 0.85 fails both the trial and the 3 dB fallback.
                    if (sPreset == "Q0")
                    {
                        if (GetScopeLib() == AgilentScope)
                        {
                            // (64 + 128) * 2.5 / 10 gives 48 UI per division, with RefPoint at 0.
                            Scope.SetHorizontalScalePerDiv((LFPositiveSample + HFSample) * 2.5 * dUI / 10);

                            double RefPoint = 0;
                            double LeftBound = RefPoint - (dLFPositiveSample_Minus1 * dUI);
                            double RightBound = RefPoint + (dLFPositiveSample_Minus1 * dUI);
                            double Right_LFCursorLeft = LeftBound + 1.5 * dUI;
                            double Right_LFCursorRight = RefPoint - 1.5 * dUI;

                            // These later assignments are the ones used, so the first window spans
                            // RefPoint - 10.5 UI to RefPoint - 3.5 UI.
                            Right_LFCursorLeft = RefPoint - 8.5 * dUI;
                            Right_LFCursorRight = RefPoint - 3.5 * dUI;
                            Right_LFCursorLeft = RefPoint - 10.5 * dUI;

                            Scope.WriteCmd(":HIST:WIND:Y1P -3");
                            Scope.WriteCmd(":HIST:WIND:Y2P 3");

                            Scope.WriteCmd(":HIST:WIND:X1P " + Right_LFCursorLeft);
                            Scope.WriteCmd(":HIST:WIND:X2P " + Right_LFCursorRight);

                            Scope.Wait();
                            System.Threading.Thread.Sleep(250);
                            // Mean level in the window before RefPoint. dFt below is the mean in a
                            // window after it, and LF is their difference.
                            double dRt = double.Parse(Scope.Query(":MEAS:HIST:MEAN?"));

                            // Each edge is written twice and the second write holds, so the second
                            // window spans RefPoint + 53.5 UI to RefPoint + 60.5 UI.
                            Scope.WriteCmd(":HIST:WIND:X1P " + (RefPoint + (LFPositiveSample - 8.5) * dUI));
                            Scope.WriteCmd(":HIST:WIND:X2P " + (RefPoint + (LFPositiveSample - 1.5) * dUI));
                            Scope.WriteCmd(":HIST:WIND:X1P " + (RefPoint + (LFPositiveSample - 10.5) * dUI));
                            Scope.WriteCmd(":HIST:WIND:X2P " + (RefPoint + (LFPositiveSample - 3.5) * dUI));

                            Scope.Wait();
                            System.Threading.Thread.Sleep(250);
                            double dFt = double.Parse(Scope.Query(":MEAS:HIST:MEAN?"));

                            dActualLFVolt = dRt - dFt;

                            //Measure HF
                            Scope.WriteCmd(":HIST:WIND:X2P " + (LeftBound - 4 * dUI));

                            // The HF window runs from LeftBound - 4 UI back to LeftBound - 124 UI,
                            // that is RefPoint - 67.5 UI to RefPoint - 187.5 UI. The peak-to-peak
                            // value there is the HF voltage.
                            double Height = LeftBound - HFSample * dUI + 4 * dUI;
                            Scope.WriteCmd(":HIST:WIND:X1P " + Height);
                            Scope.WriteCmd(":HIST:WIND:Y1P -3");
                            Scope.WriteCmd(":HIST:WIND:Y2P 3");

                            dActualHFVolt = double.Parse(Scope.Query(":MEAS:HIST:PP?"));
                            dActualdRatio = dActualHFVolt / dActualLFVolt;

                            FWAppObj.UpdateRunStats("LF Voltage: " + dActualLFVolt.ToString() + "\n");
                            FWAppObj.UpdateRunStats("HF Voltage: " + dActualHFVolt.ToString() + "\n");
                            FWAppObj.UpdateRunStats("dRatio: " + dActualdRatio.ToString() + "\n");

                            if (Math.Abs(1 - dActualdRatio) > 0.1)
                            {
                                bPass = false;
                                b3dBOnly = false;
                            }
                        }
                        else
                        {
                            // 192 * 2 / 10 gives 38.4 UI per division, with RefPoint at -2 ns;
                            // here the windows are vertical cursor bars read through MEAS3.
                            Scope.SetHorizontalScalePerDiv((LFPositiveSample + HFSample) * 2 * dUI / 10);

                            double RefPoint = -2e-9;
                            double LeftBound = RefPoint - (dLFPositiveSample_Minus1 * dUI);
                            double RightBound = RefPoint + (dLFPositiveSample_Minus1 * dUI);
                            double Right_LFCursorLeft = LeftBound + 1.5 * dUI;
                            double Right_LFCursorRight = RefPoint - 1.5 * dUI;

                            // The first cursor window spans RefPoint - 10.5 UI to RefPoint - 3.5
                            // UI.
                            Right_LFCursorLeft = RefPoint - 10.5 * dUI;
                            Right_LFCursorRight = RefPoint - 3.5 * dUI;

                            Scope.WriteCmd("CURSor:VBArs:POSITION1 " + Right_LFCursorLeft);
                            Scope.WriteCmd("CURSor:VBArs:POSITION2 " + Right_LFCursorRight);

                            Scope.Wait();
                            System.Threading.Thread.Sleep(250);
                            double dRt = double.Parse(Scope.Query("MEASUrement:MEAS3:MEAN?"));

                            Scope.WriteCmd("CURSor:VBArs:POSITION1 " + (RefPoint + 1.5 * dUI));
                            Scope.WriteCmd("CURSor:VBArs:POSITION2 " + (RefPoint + 62.5 * dUI));
                            
                            // The second pair of writes holds, so dFt is measured from RefPoint +
                            // 52.5 UI to RefPoint + 60.5 UI.
                            Scope.WriteCmd("CURSor:VBArs:POSITION1 " + (RefPoint + 52.5 * dUI));
                            Scope.WriteCmd("CURSor:VBArs:POSITION2 " + (RefPoint + 60.5 * dUI));
                            Scope.Wait();
                            System.Threading.Thread.Sleep(250);
                            double dFt = double.Parse(Scope.Query("MEASUrement:MEAS3:MEAN?"));

                            dActualLFVolt = dRt - dFt;

                            //Measure HF
                            Scope.WriteCmd("CURSor:VBArs:POSITION1 " + (LeftBound - 4 * dUI));

                            double Height = LeftBound - HFSample * dUI + 4 * dUI;
                            Scope.WriteCmd("CURSor:VBArs:POSITION2 " + Height);
                            Scope.Wait();
                            System.Threading.Thread.Sleep(250);
                            // HF is the MEAS2 mean minus the MEAS1 mean, read between bars at
                            // RefPoint - 67.5 UI and RefPoint - 187.5 UI.
                            double dMax = double.Parse(Scope.Query("MEASUrement:MEAS2:MEAN?"));
                            double dMin = double.Parse(Scope.Query("MEASUrement:MEAS1:MEAN?"));


                            dActualHFVolt = dMax - dMin;
                            dActualdRatio = dActualHFVolt / dActualLFVolt;

                            FWAppObj.UpdateRunStats("LF Voltage: " + dActualLFVolt.ToString() + "\n");
                            FWAppObj.UpdateRunStats("HF Voltage: " + dActualHFVolt.ToString() + "\n");
                            FWAppObj.UpdateRunStats("dRatio: " + dActualdRatio.ToString() + "\n");

                            // As on the other scope, a ratio failure also clears the 3 dB-only
                            // pass.
                            if (Math.Abs(1 - dActualdRatio) > 0.1)
                            {
                                bPass = false;
                                b3dBOnly = false;
                            }
                        }

                    }

                    // Amplitude feedback runs only for regular presets with Amplitude_Feedback set
                    // to "True". It measures the amplitude in a fixed window and compares it with
                    // 0.8.
                    if (bAmplitudeFeedback && !IsInitialQ0)
                    {
                        FWAppObj.UpdateRunStats("Amplitude Feedback\n");

                        double dActualAmplitude = 0;
                        //Calculate Amplitude

                        if (GetScopeLib() == AgilentScope)
                        {
                            Scope.SetHorizontalScalePerDiv((LFPositiveSample + HFSample) * 2.5 * dUI / 10);
                            double RefPoint = 0;
                            double LeftBound = RefPoint - (dLFPositiveSample_Minus1 * dUI);
                            double RightBound = RefPoint + (dLFPositiveSample_Minus1 * dUI);


                            // Fixed window from -2.3 ns to -2.1 ns, independent of the data rate.
                            Scope.WriteCmd(":HIST:WIND:X2P -2.1E-9");
                            double Height = LeftBound - HFSample * dUI + 4 * dUI;
                            Scope.WriteCmd(":HIST:WIND:X1P -2.3E-9");
                            Scope.WriteCmd(":HIST:WIND:Y1P -3");
                            Scope.WriteCmd(":HIST:WIND:Y2P 3");

                            dActualAmplitude = double.Parse(Scope.Query(":MEAS:HIST:PP?"));
                            FWAppObj.UpdateRunStats("HF Amplitude: " + dActualAmplitude.ToString() + "\n");
                        }
                        else
                        {
                            Scope.SetHorizontalScalePerDiv((LFPositiveSample + HFSample) * 2 * dUI / 10);
                            double RefPoint = -2e-9;
                            double LeftBound = RefPoint - (dLFPositiveSample_Minus1 * dUI);
                            double RightBound = RefPoint + (dLFPositiveSample_Minus1 * dUI);

                            double Right_LFCursorLeft = RefPoint - 10.5 * dUI;
                            double Right_LFCursorRight = RefPoint - 3.5 * dUI;

                            // Fixed cursor window from -4.3 ns to -4.1 ns, followed by a
                            // one-second wait before reading.
                            Scope.WriteCmd("CURSor:VBArs:POSITION1 -4.3E-9");

                            double Height = LeftBound - HFSample * dUI + 4 * dUI;
                            Scope.WriteCmd("CURSor:VBArs:POSITION2 -4.1E-9");
                            Scope.Wait();
                            System.Threading.Thread.Sleep(1000);
                            double dMax = double.Parse(Scope.Query("MEASUrement:MEAS2:MEAN?"));
                            double dMin = double.Parse(Scope.Query("MEASUrement:MEAS1:MEAN?"));

                            // The absolute difference keeps the amplitude positive whichever of
                            // MEAS1 and MEAS2 reads higher.
                            dActualAmplitude = Math.Abs(dMax - dMin);
                            FWAppObj.UpdateRunStats("HF Amplitude: " + dActualAmplitude.ToString() + "\n");
                        }
                        

                        dFoundAmplitude = dActualAmplitude;

                        // Relative error against 0.8: a reading of 0.84 gives 0.05. With a limit
                        // of 0.05 that still passes, since only a larger magnitude fails.
                        double dErrorRatio = (dActualAmplitude / 0.8) - 1;
                        FWAppObj.UpdateRunStats("ErrorRatio: " + dErrorRatio.ToString() + "\n");

                        if (Math.Abs(dErrorRatio) > dAmplitudeErrorLimit)
                        {
                            bPass = false;
                            b3dBOnly = false;
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats("Amplitude Target Found: "+ dAmplitude.ToString() + "mV\n");
                            // Keeps the amplitude setting of the latest trial whose amplitude was
                            // in range; it stays 0 if none was.
                            dAmplitudeFoundSetting = dAmplitude;
                        }

                        // The next amplitude is scaled by error times the current gain, then
                        // rounded to a whole number with Math.Round's default round-half-to-even
                        // rule. 550 with an error of 0.1 and gain 0.5 gives 522.5, which rounds to
                        // 522.
                        double tmpAmplitude = dAmplitude*(1 - (dErrorRatio * dGainFeedback));
                        tmpAmplitude = Math.Round(tmpAmplitude, 0);

                        FWAppObj.UpdateRunStats("NextAmplitudeSetting: " + tmpAmplitude.ToString() + "\n");

                        if(!bPass) // The reason is because it will clear the amplitude at its last setting
                        { 
                            SetAmplitude(tmpAmplitude);
                            dAmplitude = tmpAmplitude;
                        }

                    }
                    

                    // On a pass, a screenshot is stored and b marks overall success. The break
                    // ends the trial loop, and the outer loop then stops because bPass is true.
                    if (bPass)
                    {
                        string curimg2 = Scope.CaptureScreenshot(FWAppObj.GetCurrentTestTag() + "Screenshot");
                        sScreenshot = curimg2;
                        FWAppObj.LiveUpdateImage(FWAppObj.GetCurrentTestName() + " Screenshots", curimg2);
                        b = true;
                        if(bAmplitudeFeedback)
                        {
                            FWAppObj.UpdateRunStats(AcceptTolerance[0] + "dB and " + (dAmplitudeErrorLimit*100).ToString()  + " Amplitude Target Found\n");
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats(AcceptTolerance[0] + "dB Target Found\n");
                        }
                        
                        break;

                    }
                    else
                    {
                        // Counts a failed trial. After iMaxTrials failures the round ends, and the
                        // next gain starts from the current corrected settings and amplitude.
                        if (i < iMaxTrials - 1)
                        {
                            i++;
                        }
                        else
                        {
                            break;
                        }

                    }

                    // Reached only when the first trial fails and more trials remain; it saves a
                    // screenshot of the starting state, which a later pass replaces.
                    if(trial == 0 && !bPass)
                    {
                        string curimg = Scope.CaptureScreenshot(FWAppObj.GetCurrentTestTag() + "Screenshot");
                        sScreenshot = curimg;
                        FWAppObj.LiveUpdateImage(FWAppObj.GetCurrentTestName() + " Screenshots", curimg);
                    }
                }

               

                // Stops trying further gains once a round has passed.
                if (bPass) break;
            }

            //Write Report
            for (int j = 0; j < m_lParam.Count; j++)
            {
                // Report rows come from the last trial run: its target, read-back setting and
                // measurement per parameter.
                ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[j] + " Target", m_lTarget[j], m_lUnit[j], -1);
                ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[j] + " Setting", ActualSetting[j], m_lUnit[j], -1);
                ReportModuleObj.ResultReport.WriteMeasValue(m_lParam[j] + " Measured", tmpMeasured[j], m_lUnit[j], -1);
            }

            
            if (bAmplitudeFeedback && !IsInitialQ0)
            {
                // The limit is written as a percent and the measured amplitude is multiplied by
                // 1000 for the mV unit; the setting is the last in-range one.
                ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Target Limit", dAmplitudeErrorLimit * 100, "%", -1);
                ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Setting", dAmplitudeFoundSetting, "mV", -1);
                ReportModuleObj.ResultReport.WriteMeasValue("Amplitude Measured", dFoundAmplitude * 1000, "mV", -1);
            }

            if (sPreset == "Q0")
            {
                // LF and HF voltages are scaled by 1000 for mV, and the ratio is unitless.
                ReportModuleObj.ResultReport.WriteMeasValue("LF Amplitude", dActualLFVolt * 1000, "mV", -1);
                ReportModuleObj.ResultReport.WriteMeasValue("HF Amplitude", dActualHFVolt * 1000, "mV", -1);
                ReportModuleObj.ResultReport.WriteMeasValue("HF/LF Ratio", dActualdRatio, "", -1);
            }
           

            //Screenshot

            if (sScreenshot != "")
            {
                // Written only when some trial captured a screenshot.
                ReportModuleObj.ResultReport.WriteImage(FWAppObj.GetCurrentTestName() + " Screen shot", sScreenshot);
            }

            // The result is True when a trial passed. Otherwise it is True with "Pass 3dB" when
            // the last trial kept every parameter inside its 3 dB band and no ratio or amplitude
            // failure cleared the flag, and False in every other case.
            if (b)
            {

                ReportModuleObj.ResultReport.WriteResult("True");

            }
            else
            {
                if (b3dBOnly)
                {
                    FWAppObj.UpdateRunStats("Pass 3dB\n");
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteResult("False");
                }

            }



            // Regular runs mark setup as done, so the next preset skips the BERT and scope setup
            // block.
            if (!IsInitialQ0) FWAppObj.SetVar("PresetFineTuneInitialization", "True");
            // Returns true whether or not calibration passed; pass or fail is carried by the
            // report result.
            return true;
        }

        /// <summary>
        /// "Error and Gain Feedback" and "Manual Enter Value" both run the feedback routine. Any
        /// other method shows a message and returns false without touching the instruments.
        /// </summary>
        public override bool RunTest()
        {
            if (FWAppObj.GetProperty("presetcalibration_measurement") == "Error and Gain Feedback" || FWAppObj.GetProperty("presetcalibration_measurement") == "Manual Enter Value")
            {
                return PresetCalibration_ErrorGainFeedback();
            }
            else
            {
                FWAppObj.ShowMessage("Only gain Feedback is supported now", "", "OK");
                return false;
            }
        }
    }
}
