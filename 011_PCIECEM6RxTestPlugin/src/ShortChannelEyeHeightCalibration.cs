/*
 * Calibrates the BERT amplitude on the short channel so that the scope's V p-p(1-3) reading falls
 * between 1.180 and 1.2 V, aiming at 1.190. RunTest fills in the calibration parameters (a
 * BINARY_LINEAR search from 300 to 800, a look-up table and plots) and calls RunSuperBase.
 * SetBertParam applies a setting with data turned on, and GetMeasurement averages up to five
 * single acquisitions. In offline mode RunTest only writes a True result.
 */
using System;
using AppFrameWork;
using EquipmentLib;
using FenvoDex;
using IxraTra.TestImplementation;
using System.Collections.Generic;

namespace PCIECEM6RxTestPlugin
{
    public class ShortChannelEyeHeightCalibration : EyeHeightCalibration
    {
        public override bool Initialization()
        {
            bool ret = base.Initialization();
            // Preset 0, 0 is applied after base initialization, and the base result is returned
            // unchanged.
            SetPreset(0, 0);
            return ret;
        }

        public override void SetBertParam(double dSetting)
        {
            SetAmplitude(dSetting);
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).TurnOnData(true);
        }

        public override double GetBertParam()
        {
            return GetAmplitude();
        }

        public override double GetMeasurement()
        {
            double macro_out = 0;
            double macro_sum = 0;
            int iCount = 0;
            // Five single acquisitions are taken, and any reading of 9E35 or more is left out of
            // the average. If all five are left out, 0 is returned instead of dividing by zero.
            // For example, readings of 1.19, 9.9E37, 1.20, 1.18 and 1.19 average to 4.76 / 4 =
            // 1.19.
            for (int i = 0; i < 5; i++)
            {
                ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).RunSingle();
                macro_out = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("V p-p(1-3)");

                if (macro_out < 9E35)
                {
                    macro_sum = macro_sum + macro_out;
                    iCount++;
                }
            }
            if (iCount == 0)
            {
                return 0;
            }
            return (macro_sum / iCount);
        }

        /// <summary>
        /// Once the VPPMeasurement setup file is loaded, the trigger level on the first raw channel
        /// is set to 0 and the bandwidth to 25e9.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            scope.SetTriggerLevel(lRawChannel[0], 0);
            scope.SetBandwidth(25000000000);
        }

        public override bool RunTest()
        {
            BertID = "BERT";
            ScopeID = "Scope";
            // In an offline run the test reports True and returns before any instrument is
            // touched.
            if (PCIECEMStandardCalMethod.OffLineTest == true)
            {
                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");
                ReportModuleObj.ResultReport.WriteResult("True");
                return true;
            }

            ScopeSetupFile = "VPPMeasurement";
            BertPatternFile = "USB_64x1_64x0_128x10";
            // Any DataRate that contains Gen1 uses the CP0 pattern instead of the default.
            if ((FWAppObj.GetProperty("DataRate").Contains("Gen1")))
            {
                BertPatternFile = "CP0";
            }
            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "ShortChannel_EyeHeight";
            OutCalCondition = "DataRate";
            lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
            lProcessChannel = new List<string> { "CHAN1" };
            CalSettingName = "Short Channel Vpp";
            MeasUnit = "V";
            CalSettingUnit = "mV";
            SearchMethod = "BINARY_LINEAR";
            CalParamOverride = true;


            // The initial setting is CalVariableStorage's value for 1.2 under the key
            // <DataRate>_LaunchAmplitudeCal, multiplied by 1000 and written as a string. For
            // example, 0.45 becomes "450".
            double defaultsetting = CalVariableStorage.GetSetting(1.2, FWAppObj.GetProperty("DataRate") + "_LaunchAmplitudeCal");
            CalInitialSetting = (defaultsetting * 1000).ToString();

            CalMinLimit = "1.180";
            CalMaxLimit = "1.2";
            CalPIDGain = "200";
            CalTarget = "1.190";
            Calibration.StartValue = 300;
            Calibration.EndValue = 800;
            Calibration.Steps = 3.0 ;
            CreateLookUpTable = true;
            AutoScale = true;
            PlotData = true;
            return RunSuperBase();
        }
    }
}
