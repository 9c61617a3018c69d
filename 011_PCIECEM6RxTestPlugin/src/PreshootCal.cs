/*
 * Calibrates the BERT pre-shoot written by SetPreShootInDB toward a 3.5 dB target, measured on the
 * scope by a DC averaging path or an AC SigTest path. RunTest sets the calibration parameters and
 * calls base.RunTest, whose overridden members here write a setting, read it back, measure it and
 * accept or reject the result. bInvalidMeas, dLastSetting and strRefWaveform are shared between
 * those calls. A rejected result makes the next write step 0.2 dB below the last readback, and the
 * first AC-mode write captures the reference waveform that later AC measurements compare against.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using EquipmentLib;

namespace PCIECEM6RxTestPlugin
{
    public class PreshootCal : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Reference waveform path from the one AC-mode capture. It is empty until SetBertParam has
        /// run in AC mode.
        /// </summary>
        string strRefWaveform = "";
        /// <summary>
        /// Reaches 1 after the AC reference capture, and the capture is never repeated for this
        /// instance.
        /// </summary>
        private int iCount = 0;
        /// <summary>
        /// Raised by CheckIfResultValidFunc for results above 9e35 and lowered by an accepted
        /// result.
        /// </summary>
        bool bInvalidMeas = false;
        /// <summary>
        /// Holds the most recent readback from GetBertParam, starting at 9e36.
        /// </summary>
        private double dLastSetting = 9e36;
        /// <summary>
        /// Applies one setting: it steps down after a rejected result, rounds on the first AC-mode
        /// call, then writes to the BERT and waits 1 s.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if (bInvalidMeas)
                dSetting = dLastSetting - 0.2;
            IBertScope oPcieBert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID);

            if (GetScopeLib() == BeltaraScope)
            {
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    double BeltaraTriggerLevel = 0.015;
                    if (FWAppObj.GetProperty("PresetAmplitudeTriggerSetting") == "Auto")
                    {
                        BeltaraTriggerLevel = 0.015;
                    }
                    else
                        BeltaraTriggerLevel = TriggerLevel();
                    // On Dual ATI Beltara scopes, the trigger is re-set on every call, to 0.015 in
                    // Auto mode or to TriggerLevel otherwise.
                    oScope.SetTriggerLevel(this.lRawChannel[0], BeltaraTriggerLevel);
                }
            }

            if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
            {
                // Raising iCount first limits the autoset and reference capture to the first
                // AC-mode call.
                if (iCount == 0)
                {
                    ++iCount;
                    IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    for (int i = 0; i < this.lRawChannel.Count; i++)
                    {
                        oScope.AutoSet(this.lRawChannel[i].ToString());
                    }
                    for (int i = 0; i < this.lProcessChannel.Count; i++)
                    {
                        oScope.AutoSet(lProcessChannel[i]);
                    }

                    double NumOfBits = 2e6;
                    if (IsSigTest6)
                        NumOfBits = 2e6;

                    double dSampleRate = Scope.GetSampleRate();
                    double dSampleratePerBit = dSampleRate / GetDataRate();
                    // Sizes the record for 2e6 bits; 3 samples per bit gives 6,000,000 samples.
                    // BeltaraDPOJETScope is fixed at 8,000,000 samples.
                    long lRecordLength = (long)(NumOfBits * dSampleratePerBit);
                    if (GetScopeLib() == "BeltaraDPOJETScope")
                        Scope.SetRecordLength(8000000);
                    else
                        Scope.SetRecordLength(lRecordLength);
                    // Waits for the single capture to complete before saving MATH1 locally as the
                    // reference.
                    Scope.RunSingle();
                    Scope.Wait();
                    strRefWaveform = Scope.SaveWaveformToLocal(lProcessChannel[0], "32G_P04_d_Run1");
                    System.Threading.Thread.Sleep(200);
                    double dReadback = oPcieBert.GetCurrentPreShootInDB();

                    // Adds 0.5 and truncates toward zero: the initial 0.1 becomes 0 and 2.7
                    // becomes 3.
                    dSetting = (int)(dSetting + 0.5);
                }
            }

            // Writes the possibly replaced or rounded setting, then pauses 1 s before returning.
            SetPreShootInDB(dSetting);
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Stores the BERT readback in dLastSetting so that a later retry can step from it.
        /// </summary>
        public override double GetBertParam()
        {
            dLastSetting = GetCurrentPreShootInDB();
            return dLastSetting;
        }

        /// <summary>
        /// Any exception, including a NaN DC reading, is reported in a message box and turned into
        /// 9e36.
        /// </summary>
        public override double GetMeasurement()
        {
            double result = 0.0;

            try
            {
                if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
                {
                    // Averaging must complete before GetPreshootMeasurement reads the DC value.
                    WaitTillAveragingFinish();
                    double dReferenceMeasurement = 0;
                    double dMeasuredPreshoot = GetPreshootMeasurement(-1.0);  //DC cal TP3 Confluence
                    if (double.IsNaN(dMeasuredPreshoot))
                    {
                        throw new AppFrameworkException(
                            "Measurement cannot be taken, please check if signal present and if polarity of connection is correct and try again");
                    }
                    // The reference term is 0, so the measured value passes through unchanged.
                    result = dMeasuredPreshoot - dReferenceMeasurement;
                }
                else
                {
                    FWDebug.PrintLine("Getting measurement");
                    IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);

                    double sampleRate = oScope.GetSampleRate();
                    double samplesPerBit = sampleRate / GetDataRate();
                    // Recomputes the 2e6-bit record length before each AC measurement, since the
                    // sample rate is read again.
                    long recordLength = (long)(2e6 * samplesPerBit);
                    if (GetScopeLib() == "BeltaraDPOJETScope")
                        oScope.SetRecordLength(8000000);
                    else
                        oScope.SetRecordLength(recordLength);

                    String measName = "Preshoot";

                    double NumOfBits = 2e6;
                    if (IsSigTest6)
                        NumOfBits = 2e6;
                    // Compares the capture with strRefWaveform using the named SigTest setup and
                    // no CTLE path.
                    result = GetSigTestMeasurement(measName, @"Preset_TestAC_SingleRun\No_CTLE", false, 0.0, NumOfBits, strRefWaveform, false, "");
                }
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("Error: " + e.Message, "", "OK");
                result = 9e36;
            }

            return result;

        }

        /// <summary>
        /// Re-applies the trigger after autoscale, then prepares the DC measurement: a 40 ns window
        /// for Gen3_8G, a histogram except on Agilent, and averaging.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            base.ActionAfterAutoScale();
            Scope.SetTriggerLevel(this.lRawChannel[0], TriggerLevel());
            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    // 40 ns divided by the sample period: at 100e9 samples/s this is 4000 samples.
                    int iWindowLength = (int)(40e-9 / (1.0 / oScope.GetSampleRate()));
                    oScope.SetRecordLength(iWindowLength);
                }
                if (GetScopeLib() == "AgilentScope")
                {
                }
                else
                    SetHistogramMeasurement();
                
                SetupScopeAverageAcquisition();
            }
        }

        /// <summary>
        /// After the setup file loads, turns the data on and configures edge, trigger, bandwidth
        /// and sample rate before SetPresetCalTriggering.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);

            this.TurnOnData();

            SetRealEdge();
            oScope.SetTriggerLevel(this.lRawChannel[0], this.TriggerLevel());
            oScope.SetBandwidth(ScopeBandwidth);
            oScope.SetSampleRate(ScopeSamplingRate);
            SetPresetCalTriggering();

            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    // Scopes that are not Dual ATI also turn zoom off before the polarity toggle.
                    if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                    {
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("ZOOm:MODe 0"); 
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        // Both Beltara branches finish with the polarity at STAYSLow after a high/low
                        // toggle.
                        System.Threading.Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                    }
                    else
                    {
                        // Dual ATI scopes apply the ATI skew setup, then the same high-then-low
                        // polarity toggle with a 500 ms pause.
                        PCIECEMStandardCalMethod.ApplyATISetupPresetCalSkew();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        System.Threading.Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                    }
                }
            }
            if (GetScopeLib() == "AgilentScope")
            {
                IOscilloscope oScope3 = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                // Agilent scopes get automatic display on channel 1 in both DC and AC mode.
                oScope3.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
            }
        }

        /// <summary>
        /// Resets the BERT (data rate, zero sinusoidal jitter at 100 MHz, 0 dB pre-shoot and
        /// de-emphasis), then applies the launch amplitude and SetPreset4Setting in each data-rate
        /// branch.
        /// </summary>
        public override bool Initialization()
        {
            base.Initialization();
            
            IBertScope oPcieBert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            oPcieBert.SetDataRate(GetDataRate());

            oPcieBert.SetSj(0);
            oPcieBert.SetSjFrequency(100e6);
            oPcieBert.SetPreShootInDB(0);
            oPcieBert.SetDeEmphasisInDB(0);

            if (FWAppObj.GetProperty("DataRate") != "Gen6_64G")
            {
                // Reads the LaunchAmplitudeCal setting, which GetReportOverrideValue may replace.
                // Double.Parse throws on text that is not numeric.
                double dAmplitude = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dAmplitude);
                SetAmplitude(dAmplitude);
                SetPreset4Setting();
            }
            else
            {
                double dAmplitude = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dAmplitude);
                SetAmplitude(dAmplitude);
                SetPreset4Setting();
            }

            return true;
        }

        /// <summary>
        /// Values above 9e35 mark the measurement as failed and arm the step-down retry. Accepted
        /// values refresh dLastSetting and disarm it.
        /// </summary>
        public override bool CheckIfResultValidFunc(double dResult)
        {
            if (dResult > 9.0e35)
            {
                this.bInvalidMeas = true;
                return false;
            }

            // GetBertParam writes the field dLastSetting; the local name does not affect it.
            double dLastSetting = GetBertParam();
            this.bInvalidMeas = false;
            return true;
        }
        /// <summary>
        /// Fills in the calibration parameters and calls base.RunTest. Offline runs only log the
        /// start, write True and return.
        /// </summary>
        public override bool RunTest()
        {
            
            this.BertID = "BERT";
            this.ScopeID = "Scope";
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
            if (PCIECEMStandardCalMethod.OffLineTest == true)
            {
                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");
                ReportModuleObj.ResultReport.WriteResult("True");
                return true;
            }
            else
            {
                this.ScopeSetupFile = "PresetCalibration";
                // DC mode uses this pattern file; the AC method replaces both the pattern and the
                // setup file below.
                this.BertPatternFile = "PCICEM_64x1_64x0_128x10";
                if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
                {
                    ScopeSetupFile = "SetupChannel";
                    BertPatternFile = "PCIE_Compliance";
                }
                this.CalSettingName = "Pre-Shoot";
                this.CalTag = FWAppObj.GetCurrentTestTag();
                this.CalParam = "PreShoot";
                this.OutCalCondition = "DataRate";

                this.lRawChannel = GetRawChannel();
                this.lProcessChannel = new List<string> { "MATH1" };
                // initialization for regular cal

                this.SearchMethod = "CALTABLE"; //"PID" or "CALTABLE"
                // Cal table search over 3 steps toward 3.5 dB, from 0.1 dB, with limits of 1.6 and
                // 6.0 dB and a PID gain of 2.0.
                this.CalParamOverride = true;
                this.MeasUnit = "dB";
                this.CalSettingUnit = "dB";
                this.CalInitialSetting = "0.1";
                this.CalMinLimit = "1.6";
                this.CalMaxLimit = "6.0";
                this.CalPIDGain = "2.0";
                this.CalTarget = "3.5";

                this.CreateLookUpTable = true;
                this.Calibration.Steps = 3;
                this.AutoScale = true;
                this.PlotData = true;

                // With TP3FastAutoScale, fast autoscale is used and normal autoscale is turned
                // off.
                if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                {
                    this.FastAutoScale = true;
                    AutoScale = false;
                }
                base.RunTest();
            }
            return true;
        }       
    }
}
