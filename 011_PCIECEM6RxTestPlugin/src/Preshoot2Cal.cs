/*
 * Calibrates the BERT pre-shoot written by SetPreShoot2InDB against a scope measurement in dB. It
 * has a DC path that averages and histograms a short capture, and an AC path that scores a long
 * capture against a saved reference waveform. RunTest fills in the calibration parameters and
 * hands over to base.RunTest, and the overridden members set the BERT, read it back, measure and
 * judge each result. Fields carry state between those calls: CheckIfResultValidFunc raises
 * bInvalidMeas, GetBertParam records dLastSetting, and the first AC-mode SetBertParam saves
 * strRefWaveform for every later AC measurement. A failed measurement returns 9e36, which
 * CheckIfResultValidFunc rejects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using EquipmentLib;

namespace PCIECEM6RxTestPlugin
{
    public class Preshoot2Cal : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Path of the waveform saved by the first AC-mode SetBertParam call. It stays empty until
        /// then and is passed to GetSigTestMeasurement as the reference.
        /// </summary>
        string strRefWaveform = "";
        /// <summary>
        /// Counts AC-mode reference captures. Once it reaches 1, SetBertParam skips the autoset,
        /// capture and rounding for the rest of this instance's life.
        /// </summary>
        private int iCount = 0;
        /// <summary>
        /// Set when CheckIfResultValidFunc sees a result above 9e35 and cleared on the next
        /// accepted one. While it is set, SetBertParam ignores its argument.
        /// </summary>
        bool bInvalidMeas = false;
        /// <summary>
        /// Last pre-shoot read back by GetBertParam. It starts at the 9e36 error value and is the
        /// base for the retry step after an invalid measurement.
        /// </summary>
        private double dLastSetting = 9e36;
        /// <summary>
        /// Writes one calibration setting to the BERT and then waits one second. The value is
        /// replaced first when the previous measurement failed, and rounded on the first AC-mode
        /// call.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if (bInvalidMeas)
            {
                // Retries just above the last read-back value instead of the requested one: a
                // readback of -3.4 dB is followed by -3.2 dB.
                dSetting = dLastSetting + 0.2;
                if (FWAppObj.GetProperty("PresetAmplitudeTriggerSetting") == "Auto")
                {
                    IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    // In Auto trigger mode, a retry also drops the trigger on scope channel 1 to
                    // this fixed level.
                    double MinTriggerLevel = 0.025;
                    oScope.SetTriggerLevel(1, MinTriggerLevel);
                }
            }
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
                    // Dual ATI Beltara scopes are retriggered on every setting, using 0.015 in Auto
                    // mode and otherwise the computed TriggerLevel.
                    oScope.SetTriggerLevel(this.lRawChannel[0], BeltaraTriggerLevel);
                }
            }
            if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
            {
                // The reference capture happens once, because iCount is raised before the work and
                // later calls skip this block.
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
                    // Record length covers 2e6 bits, so 4 samples per bit gives 8,000,000 samples.
                    // BeltaraDPOJETScope is given 8,000,000 directly.
                    long lRecordLength = (long)(NumOfBits * dSampleratePerBit);
                    if (GetScopeLib() == "BeltaraDPOJETScope")
                        Scope.SetRecordLength(8000000);
                    else
                        Scope.SetRecordLength(lRecordLength);
                    // The single acquisition must complete through Wait before MATH1 is saved, and
                    // the saved path becomes the reference for every AC measurement.
                    Scope.RunSingle();
                    Scope.Wait();
                    strRefWaveform = Scope.SaveWaveformToLocal(lProcessChannel[0], "32G_P04_d_Run1");
                    System.Threading.Thread.Sleep(200);
                    double dReadback = oPcieBert.GetCurrentPreShootInDB();

                    // Rounds by adding 0.5 and truncating toward zero. Positive values round to
                    // nearest, but negatives move up: the initial -7.0 becomes (int)(-6.5) = -6.
                    dSetting = (int)(dSetting + 0.5);
                }
            }

            // Every call ends here with the possibly replaced or rounded value, then pauses 1 s
            // before returning.
            SetPreShoot2InDB(dSetting);
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Reads the setting back from the BERT and keeps it in dLastSetting, which the retry in
        /// SetBertParam adds 0.2 to.
        /// </summary>
        public override double GetBertParam()
        {
            dLastSetting = GetCurrentPreShoot2InDB();
            return dLastSetting;
        }

        /// <summary>
        /// Returns the measured pre-shoot in dB. If any step throws, it shows the error message and
        /// returns 9e36, which CheckIfResultValidFunc treats as invalid.
        /// </summary>
        public override double GetMeasurement()
        {
            double result = 0.0;

            try
            {
                if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
                {
                    // The DC path waits for scope averaging to finish before reading
                    // GetPreshoot2Measurement. A NaN result is turned into an exception so that it
                    // ends as 9e36 in the catch block.
                    WaitTillAveragingFinish();

                    double dReferenceMeasurement = 0;
                    double dMeasuredPreshoot = GetPreshoot2Measurement(-1.0);  //DC cal TP3 Confluence
                    FWDebug.PrintLine("dMeasuredPreshoot = " + dMeasuredPreshoot);
                    if (double.IsNaN(dMeasuredPreshoot))
                    {
                        throw new AppFrameworkException(
                            "Measurement cannot be taken, please check if signal present and if polarity of connection is correct and try again");
                    }
                    // With the reference at 0, the result is the raw measured value.
                    result = dMeasuredPreshoot - dReferenceMeasurement;
                }
                else
                {
                    FWDebug.PrintLine("Getting measurement");
                    IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);

                    double sampleRate = oScope.GetSampleRate();
                    double samplesPerBit = sampleRate / GetDataRate();
                    // Applies the same 2e6-bit record length rule as the first SetBertParam call,
                    // again before every AC measurement.
                    long recordLength = (long)(2e6 * samplesPerBit);
                    if (GetScopeLib() == "BeltaraDPOJETScope")
                        oScope.SetRecordLength(8000000);
                    else
                        oScope.SetRecordLength(recordLength);

                    String measName = "Preshoot";

                    double NumOfBits = 2e6;
                    if (IsSigTest6)
                        NumOfBits = 2e6;
                    // Scores the capture with the named SigTest setup against strRefWaveform. If
                    // the first AC-mode SetBertParam has not run yet, the empty string is passed.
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
        /// After autoscaling, restores the computed trigger level. In DC mode it also sets up the
        /// window, histogram measurement and averaging acquisition.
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
                    // Gen3_8G window of 40 ns expressed in samples: at 80e9 samples/s this is
                    // 3200.
                    int iWindowLength = (int)(40e-9 / (1.0 / oScope.GetSampleRate()));
                    oScope.SetRecordLength(iWindowLength);
                }
                // Agilent scopes get no histogram measurement; every other scope library does.
                if (GetScopeLib() == "AgilentScope")
                {
                }
                else
                    SetHistogramMeasurement();
                
                SetupScopeAverageAcquisition();
            }
        }

        /// <summary>
        /// Runs after the scope setup file. The sample rate is set before
        /// SetPreshoot2CalTriggering, which sizes the record from the current sample rate.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);

            this.TurnOnData();

            SetRealEdge();
            oScope.SetTriggerLevel(this.lRawChannel[0], this.TriggerLevel());
            oScope.SetBandwidth(ScopeBandwidth);
            oScope.SetSampleRate(ScopeSamplingRate);
            SetPreshoot2CalTriggering();

            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    // Beltara scopes that are not Dual ATI get zoom off, then the pulse timeout
                    // polarity set high and back to low. Each command is followed by Wait, with a
                    // 500 ms pause before the last.
                    if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                    {
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("ZOOm:MODe 0");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        System.Threading.Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd("TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                    }
                    else
                    {
                        // Dual ATI Beltara scopes get the shared ATI skew setup instead, with no
                        // polarity toggle here.
                        PCIECEMStandardCalMethod.ApplyATISetupPresetCalSkew();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                    }
                }
            }
            if (GetScopeLib() == "AgilentScope")
            {
                IOscilloscope oScope3 = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                // Agilent scopes in either mode get automatic display on channel 1.
                oScope3.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
            }
        }

        /// <summary>
        /// Brings the BERT to a known state: the data rate, zero sinusoidal jitter at 100 MHz, 0 dB
        /// pre-shoot and de-emphasis, the launch amplitude, then SetPreset4Setting.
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
                // The amplitude comes from the LaunchAmplitudeCal result unless
                // GetReportOverrideValue replaces it. Double.Parse throws if the stored text is
                // not a number.
                double dAmplitude = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dAmplitude);
                SetAmplitude(dAmplitude);
            }
            else
            {
                double dAmplitude = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dAmplitude);
                SetAmplitude(dAmplitude);
            }
            SetPreset4Setting();

            return true;
        }

        /// <summary>
        /// Beltara DPOJET scopes use the shared preset triggering. Other scopes get a fixed
        /// timebase position and a record that scales with the sample rate.
        /// </summary>
        public void SetPreshoot2CalTriggering()
        {
            IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                SetPresetCalTriggering();
            }
            else
            {
                oScope.WriteCmd(":Timebase:position -4E-9");   // to match the reference setup for pulse width
                System.Threading.Thread.Sleep(1000);

                double timebasefactor = 1.0;
                double sampleRate = oScope.GetSampleRate();

                timebasefactor = sampleRate / 80e9;

                // 2000 samples at 80e9 samples/s, scaled linearly: at 160e9 samples/s the record
                // is 4000 samples.
                double recordlength = 2000 * timebasefactor;
                oScope.SetRecordLength((long)recordlength);
                // Spreads twice the record duration over 10 divisions: 4000 samples at 160e9 last
                // 25 ns, giving 5 ns/div.
                oScope.SetHorizontalScalePerDiv(2 * (recordlength * (1.0 / sampleRate)) / 10.0);
            }
        }

        /// <summary>
        /// Rejects the 9e36 error value, or anything above 9e35, and flags a retry. Otherwise it
        /// refreshes the read-back setting and clears the flag.
        /// </summary>
        public override bool CheckIfResultValidFunc(double dResult)
        {
            if (dResult > 9.0e35)
            {
                this.bInvalidMeas = true;
                return false;
            }

            // The readback reaches the field through GetBertParam, which assigns dLastSetting
            // itself.
            double dLastSetting = GetBertParam();
            this.bInvalidMeas = false;
            return true;
        }
        /// <summary>
        /// Configures the calibration and runs it through base.RunTest. In offline mode it only
        /// writes True to the report and returns.
        /// </summary>
        public override bool RunTest()
        {
            
            this.BertID = "BERT";
            this.ScopeID = "Scope";
            // This is set on the scope before the offline check, so it applies in both modes.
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
                this.BertPatternFile = "PCIE_Gen6_Preset_Pattern";
                // The AC method swaps in the channel setup file and the compliance pattern.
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
                this.CalParamOverride = true;
                this.MeasUnit = "dB";
                this.CalSettingUnit = "dB";
                this.CalInitialSetting = "-7.0";
                this.CalMinLimit = "-4.4";
                this.CalMaxLimit = "-1.5";
                this.CalPIDGain = "1.0";
                this.CalTarget = "-3.5";

                this.CreateLookUpTable = true;
                this.Calibration.Steps = 3;
                this.AutoScale = true;
                this.PlotData = true;

                // Fast autoscale replaces the normal autoscale, leaving FastAutoScale on and
                // AutoScale off.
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
