/*
 * Calibrates the BERT's de-emphasis in dB through the PCIECEMStandardCalMethod CALTABLE search,
 * with base.RunTest driving the loop through these overrides. There are two modes. The "AC Method"
 * captures a reference waveform once and measures with SigTest, while the other mode uses averaged
 * scope histogram measurements. SetBertParam, GetBertParam and CheckIfResultValidFunc share
 * bInvalidMeas and dLastSetting. After an invalid result, the next setting requested by the search
 * is replaced by the last read-back setting plus 0.2 dB.
 */
using System;
using System.Collections.Generic;

using AppFrameWork;
using IxraTra;
using System.Threading;
using FenvoDex;
using AppFrameWork.DebugConsole;
using EquipmentLib;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// 
    /// </summary>
    public class DeEmphasisCal : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Holds the path returned by SaveWaveformToLocal on the first AC Method call to
        /// SetBertParam. It is empty until then, and GetMeasurement passes it to
        /// GetSigTestMeasurement.
        /// </summary>
        string strRefWaveform = "";

        /// <summary>
        /// Starts at 0 and is set to 1 after the reference capture. The capture therefore happens
        /// once per instance.
        /// </summary>
        int iCount = 0;

        /// <summary>
        /// Set by CheckIfResultValidFunc when a result exceeds 9E35, and cleared on the next valid
        /// result.
        /// </summary>
        bool bInvalidMeas = false;

        /// <summary>
        /// Updated by every GetBertParam call, including the one inside CheckIfResultValidFunc.
        /// </summary>
        double dLastSetting = 9E36;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dSetting"></param>
        public override void SetBertParam(double dSetting)
        {
            // After an invalid measurement the requested value is ignored and the last read-back
            // plus 0.2 is used instead. For example, a read-back of -6.0 makes the next setting
            // -5.8.
            if (bInvalidMeas)
            {
                dSetting = dLastSetting + 0.2;
            }

            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    double dLevel = 0.015;
                    // Under "Auto" the trigger level stays at 0.015. Any other value of the
                    // property uses TriggerLevel().
                    if (FWAppObj.GetProperty("PresetAmplitudeTriggerSetting") == "Auto")
                    {
                        dLevel = 0.015;
                    }
                    else
                    {
                        dLevel = TriggerLevel();
                    }
                    oScope.SetTriggerLevel(lRawChannel[0], dLevel);
                }
            }
            IBertScope BertObj = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
            {

                // The one-time AC capture autosets every raw and processed channel. It then sizes
                // the record, runs a single acquisition and saves the first processed channel as
                // the reference waveform.
                if (iCount == 0)
                {
                    iCount++;
                    IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    for (int i = 0; i < lRawChannel.Count; i++)
                    {
                        oScope.AutoSet(lRawChannel[i].ToString());
                    }
                    for (int i = 0; i < lProcessChannel.Count; i++)
                    {
                        oScope.AutoSet(lProcessChannel[i]);
                    }
                    double dRecordLength = 2000000; // Smaller record size to speed things up

                    if (PCIECEMStandardCalMethod.IsSigTest6)
                    {
                        dRecordLength = 2E6;
                    }
                    double dScopeRate = Scope.GetSampleRate();
                    // dSampleParam is scope samples per unit of GetDataRate. The record length is
                    // 2,000,000 times that ratio, so a ratio of 4 gives 8,000,000 points.
                    double dSampleParam = dScopeRate / PCIECEMStandardCalMethod.GetDataRate();
                    long lSetLength = (long)(dRecordLength * dSampleParam);
                    // A BeltaraDPOJETScope always gets a fixed 8,000,000 points, whatever the sample
                    // ratio.
                    if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                    {
                        Scope.SetRecordLength(8000000);
                    }
                    else
                    {
                        Scope.SetRecordLength(lSetLength);
                    }
                    Scope.RunSingle();
                    Scope.Wait();

                    strRefWaveform = Scope.SaveWaveformToLocal(lProcessChannel[0], "32G_P04_d_Run1");

                    Thread.Sleep(200);
                    double dPreset = BertObj.GetCurrentPreShootInDB();
                }
            }
            // The setting is applied after any reference capture, so the reference reflects the
            // state before this change. The 1 s pause separates the setting from the next
            // measurement.
            SetDeEmphasisInDB(dSetting);
            System.Threading.Thread.Sleep(1000);

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override double GetBertParam()
        {
            // The read-back is stored as well as returned. SetBertParam bases its retry step on
            // this stored value.
            dLastSetting = GetCurrentDeEmphasisInDB();
            return dLastSetting;
        }
        /// <summary>
        /// Method for using the measurement
        /// </summary>
        /// <returns></returns>
        public override double GetMeasurement()
        {
            try
            {
                // The non-AC mode waits for averaging to complete and then takes the
                // histogram-based de-emphasis reading. A NaN result throws, and the catch below
                // turns that into the 9E36 return.
                if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
                {
                    this.WaitTillAveragingFinish();



                    double dMinAmpProcess = 0;
                    double dMinAmplitude = 0;
                    double dAmplitude = GetDeEmphasisMeasurement(ref dMinAmplitude);
                    if (double.IsNaN(dAmplitude))
                    {
                        throw new AppFrameWork.AppFrameworkException("Measurement cannot be taken, please check if signal present and if polarity of connection is correct and try again");
                    }
                    double dDeltaVal = dAmplitude - dMinAmpProcess;
                    return dDeltaVal;
                }
                else
                {
                    FWDebug.PrintLine("Getting measurement");
                    IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    double dScopeRate = oScope.GetSampleRate();
                    // The record length is sized the same way as in SetBertParam's capture, except
                    // that BeltaraDPOJETScope is always given 8,000,000 points.
                    double dSampleParam = dScopeRate / PCIECEMStandardCalMethod.GetDataRate();

                    long lSetLength = (long)(2000000 * dSampleParam); // Smaller record size to speed things up
                    oScope.SetRecordLength(lSetLength);
                    if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                    {
                        oScope.SetRecordLength(8000000);
                    }

                    else
                    {
                        oScope.SetRecordLength(lSetLength);
                    }



                    string strLogSubFolder = "Deemphasis";
                    double dRecordLength = 2000000; // Smaller record size to speed things up
                    if (PCIECEMStandardCalMethod.IsSigTest6)
                    {
                        dRecordLength = 2E6;
                    }

                    // The SigTest analysis compares against strRefWaveform. If SetBertParam never
                    // ran in AC mode, the path passed here is still empty.
                    return GetSigTestMeasurement(strLogSubFolder, @"Preset_TestAC_SingleRun\No_CTLE", false, 0, dRecordLength, strRefWaveform);
                }
            }
            catch (Exception e)
            {
                // Any failure is shown to the user and yields 9E36. CheckIfResultValidFunc marks
                // that as invalid, which triggers the +0.2 retry.
                FWAppObj.ShowMessage("error: " + e.Message, "Measure error", "OK");
            }

            return 9E36;
        }
        /// <summary>
        /// 
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            // base.ActionAfterAutoScale runs before the trigger level is set, so the level set
            // here replaces any that autoscale chose.
            base.ActionAfterAutoScale();
            oScope.SetTriggerLevel(lRawChannel[0], TriggerLevel());

            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                IOscilloscope oScopeATI = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                // For Gen3_8G in non-AC mode the record covers 40 ns. At 80 GS/s, for example,
                // that is 3200 points.
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    double dTime = 40E-9;
                    int iALength = (int)(dTime / (1 / oScopeATI.GetSampleRate()));
                    oScopeATI.SetRecordLength(iALength);
                }
                SetupScopeAverageAcquisition();
            }
            // The Agilent library gets automatic channel display. Every other library sets up the
            // histogram measurement.
            if (PCIECEMStandardCalMethod.GetScopeLib() == "AgilentScope")
            {
                IOscilloscope oScopeATI = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                oScopeATI.WriteCmd(":CHAN1:DISPLAY:AUTO 1");
            }
            else // Beltara scope!
            {
                SetHistogramMeasurement();


            }
        }
        /// <summary>
        /// 
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            // TurnOnData runs first so that the trigger and acquisition settings below see an
            // active signal.
            TurnOnData(); // Incase clock stopped error occurred

            PCIECEMStandardCalMethod.SetRealEdge();



            Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
            Scope.SetBandwidth(PCIECEMStandardCalMethod.ScopeBandwidth);
            Scope.SetSampleRate(PCIECEMStandardCalMethod.ScopeSamplingRate);
            this.SetPresetCalTriggering();
            if (FWAppObj.GetProperty("PresetCalMethod") != "AC Method")
            {
                // Only non-AC mode on BeltaraDPOJETScope reaches the trigger setup below. The
                // timeout trigger polarity is set to STAYSHigh and then, after 500 ms, to
                // STAYSLow, which is the state it is left in.
                if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                {
                    if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                    {
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd(@"ZOOm:MODe 0");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        System.Threading.Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                    }
                    else if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        // Dual ATI scopes get the preset skew setup instead of turning zoom off.
                        // They then go through the same polarity sequence.
                        PCIECEMStandardCalMethod.ApplyATISetupPresetCalSkew();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Wait();
                        System.Threading.Thread.Sleep(500);
                        ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");

                    }
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool Initialization()
        {
            // SJ amplitude is set to 0 at a 100 MHz frequency after base initialization.
            base.Initialization();


            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).SetSj(0);
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).SetSjFrequency(100E6);
            if (FWAppObj.GetProperty("DataRate") != "Gen6_64G")
            {
                // The launch amplitude comes from the LaunchAmplitudeCal "Settings" result,
                // replaced by any report override. If the result is missing or unparsable,
                // double.Parse throws out of Initialization.
                double dLaunchCal = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dLaunchCal = this.GetReportOverrideValue("LaunchAmplitudeCal", dLaunchCal);
                SetAmplitude(dLaunchCal);
            }
            else
            {
                double dLaunchCal = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                dLaunchCal = this.GetReportOverrideValue("LaunchAmplitudeCal", dLaunchCal);
                SetAmplitude(dLaunchCal);
            }
            // The Preset 4 setting is applied after the amplitude, as the last step before the
            // search starts.
            SetPreset4Setting();
            return true;
        }

       
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dResult"></param>
        /// <returns></returns>
        public override bool CheckIfResultValidFunc(double dResult)
        {
            // Results above 9E35 are rejected and set bInvalidMeas. Any other result refreshes
            // dLastSetting through GetBertParam and clears the flag.
            if (dResult > 9E35)
            {
                bInvalidMeas = true;
                return false;
            }
            else
            {
                double dCurrVal = this.GetBertParam();
                bInvalidMeas = false;
                return true;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool RunTest()
        {
            this.BertID = "BERT";
            this.ScopeID = "Scope";
            // The scope's autoscale memory length is set to 100000 before either branch runs,
            // offline test included.
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
            // In offline test mode, only a True result is written and the method returns without
            // calibrating.
            if (PCIECEMStandardCalMethod.OffLineTest)
            {
                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");
                ReportModuleObj.ResultReport.WriteResult("True");
                return true;
            }
            else
            {
                // Where are the setup files
                this.ScopeSetupFile = "PresetCalibration";
                this.BertPatternFile = "PCICEM_64x1_64x0_128x10";
                if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
                {
                    this.ScopeSetupFile = "SetupChannel"; // AC files are actually already at correct setup so just use whatever scope has
                    this.BertPatternFile = "PCIE_Compliance";
                }
                this.CalTag = FWAppObj.GetCurrentTestTag();
                this.CalParam = "DeEmphasis";
                this.CalSettingName = "De-Emphasis";
                this.OutCalCondition = "DataRate";
                this.lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
                this.lProcessChannel = new List<string>() { "MATH1" };
                this.MeasUnit = "dB";
                this.CalSettingUnit = "dB";
                this.SearchMethod = "CALTABLE";
                this.CalParamOverride = true;
                this.CalInitialSetting = "-7.5";
                try
                {
                    // CalInitialSetting starts at -7.5 and becomes -8.5 when the Q0 de-emphasis
                    // setting is below -1; -3.5, for example, gives -8.5. If either report value
                    // is missing, the exception is only logged and -7.5 stays.
                    double dSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Preset4Calibration", "P4 DeEmphasis Setting", ""));


                    dSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("PresetQ0Calibration", "Q0 DeEmphasis Setting", ""));
                    if (dSetting < -1)
                    {
                        this.CalInitialSetting = "-8.5";
                    }
                }
                catch (Exception e)
                {
                    FWDebug.PrintLine("Preset4 not completed. Deemphasis value cannot be fetch");
                }


                // AC Method always starts at -9.0, whatever the report lookup chose.
                if (FWAppObj.GetProperty("PresetCalMethod") == "AC Method")
                {
                    this.CalInitialSetting = "-9.0";
                }
                // The search is bounded between -5.5 and -1.2 dB and targets -6.0 dB, using 3
                // steps.
                this.CalMinLimit = "-5.5";
                this.CalMaxLimit = "-1.2";
                this.CalPIDGain = "1.0";
                this.CalTarget = "-6.0";
                this.CreateLookUpTable = true;
                this.Calibration.Steps = 3;
                this.AutoScale = true;
                this.PlotData = true;
                // With TP3FastAutoScale, fast autoscale replaces normal autoscale rather than
                // running alongside it.
                if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                {
                    this.FastAutoScale = true;
                    this.AutoScale = false;
                }
                base.RunTest();
                return true;
            }
        }
    }
}
