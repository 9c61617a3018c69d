/*
 * Runs an amplitude margin test on top of PCIECEMMarginTest. RunTest sets the eye-height names and
 * units (V measured, mV setting, inverse relationship) and then calls base.RunTest. ApplyParameter
 * turns the current margin percentage of a stored eye-height calibration result into a BERT
 * amplitude setting, and SetBertParam and GetBertParam write and read that amplitude.
 */
using System;
using AppFrameWork;
using EquipmentLib;
using FenvoDex;
using IxraTra.TestImplementation;

namespace PCIECEM6RxTestPlugin
{
    public class PCIECEMAmplitudeMarginTest : PCIECEMMarginTest
    {
        public override bool RunTest()
        {
            bInverseRelationShip = true;
            PropertyName = "DataRate";
            StressParameterDisplayName = "Eye Height";
            StressParamUnit = "V";
            StressSettingUnit = "mV";
            ResultTagParam = "DataRate";
            SaveSetupOnLastFail = true;
            bInverseRelationShip = true;
            return base.RunTest();
        }
        public override void ApplyParameter()
        {

            string condition = "DataRate=" + FWAppObj.GetProperty("DataRate") + ",SjFrequency=" + FWAppObj.GetProperty(PropertyName);
            // The calibration tag is DataRate with underscores and any 5G or 10G removed, so
            // Gen4_16G gives Gen416GEyeHeightCalibration. Its Measured Value, with spaces, UI and
            // % stripped, is scaled by dNextPercentage and then mapped to a setting through
            // CalVariableStorage.
            string calTag = FWAppObj.GetProperty("DataRate").Replace("_", "").Replace("5G", "").Replace("10G", "") + "EyeHeightCalibration";
            double macro_out = dNextPercentage * double.Parse(ReportModuleObj.ResultReport.GetResultValue(calTag, "Measured Value", condition).Replace(" ", "").Replace("UI", "").Replace("%",""));
            FWAppObj.UpdateRunStats("Applying Amplitude..\n");
            IBertScope bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            double dSetting = CalVariableStorage.GetSetting(macro_out, FWAppObj.GetProperty("DataRate") + "_" + calTag);
            dCurrentSetting = dSetting;
            dCurrentExpected = macro_out;
            SetBertParam(dSetting);
            System.Threading.Thread.Sleep(500);
            // With the DummyBertScope library, data is not turned on here.
            if(PCIECEMStandardCalMethod.GetBERTLib() == "DummyBertScope")
            { }
            else bert.TurnOnData(true);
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
    }
}
