/*
 * Runs a scope-based calibration of the BERT's DM output level against a measured peak-to-peak
 * amplitude in Vpp, with the search itself done by the PCIECEMStandardCalMethod base class.
 * RunTest fills in the calibration settings, checks that earlier results exist and asks for the
 * ISI trace change, then hands control to base.RunTest. The base loop calls the overrides here,
 * such as SetBertParam, GetBertParam and GetMeasurement, along with the scope-setup hooks.
 * Progress that must survive between tests is kept in FWAppObj variables: DMCalFirstDone, TP2Init
 * and DMISISet. Each of these only changes what happens on the first pass.
 */
using System;
using System.Collections.Generic;

using AppFrameWork;
using IxraTra;
using System.Threading;
using FenvoDex;
using AppFrameWork.DebugConsole;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// 
    /// </summary>
    public class DMCalibration : PCIECEMStandardCalMethod
    {

        /// <summary>
        /// Filled in by Initialization from the SeasimEQOptimization result and passed to
        /// SetPreset. It stays empty when that lookup fails.
        /// </summary>
        string strOptimizedPreset = "";


        /// <summary>
        /// 
        /// </summary>
        public override void ActionBeforeMeasurement()
        {
            // Only the BeltaraDPOJETScope library gets forced triggers. With a Dual ATI scope a
            // second force is sent one second after the first.
            if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
            {
                BeltaraDPOJETScope oScope = (BeltaraDPOJETScope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                oScope.WriteCmd("TRIGGER FORCE");
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    Thread.Sleep(1000);
                    oScope.WriteCmd("TRIGGER FORCE");
                }
            }
            base.ActionBeforeMeasurement();

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dSetting"></param>
        public override void SetBertParam(double dSetting)
        {
            // Negative settings are clamped to 0, so -5 becomes 0 before anything reaches the
            // hardware.
            if (dSetting <= 0)
            {
                dSetting = 0;
            }

            // The second argument to SetDMOutputLevel is false only on the first call while the
            // DMCalFirstDone variable is unset. After that the variable is "Yes" and every later
            // call passes true.
            if (FWAppObj.GetVar("DMCalFirstDone") != "Yes")
            {
                SetDMOutputLevel(dSetting,false);
                FWAppObj.SetVar("DMCalFirstDone", "Yes");
            }
            else
            {
                SetDMOutputLevel(dSetting, true);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override double GetBertParam()
        {
            double dDMSetting = GetDMOutputLevel();
            return dDMSetting;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public double GetVRMS()
        {
            // The oscilloscope is fetched as an IOscilloscope so that one path can serve both
            // scope libraries. Only the command strings differ.
            IOscilloscope oScopeATI = (((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)));

            double dValue = 9E36;
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                // The Beltara path first places cursors at ±1 V and ±20 ns and sets the Math1 zoom,
                // then reads RMS.
                oScopeATI.WriteCmd("CURSor:HBArs:POSITION1 -1");
                oScopeATI.WriteCmd("CURSor:HBArs:POSITION2 1");
                oScopeATI.WriteCmd("CURSor:VBArs:POSITION1 -20e-9");
                oScopeATI.WriteCmd("CURSor:VBArs:POSITION2 20e-9");
                oScopeATI.WriteCmd("ZOOm:MATH1:HORizontal:POSition 50");
                oScopeATI.WriteCmd("ZOOm:MATH1:HORizontal:SCALE 100");


                dValue = oScopeATI.GetMeasurement("RMS");
            }
            else
            {
                // Libraries other than the Beltara one read the "ACVrms" measurement and skip the
                // cursor and zoom setup.
                dValue = oScopeATI.GetMeasurement("ACVrms");
            }

            // The RMS reading is scaled by 2/0.707, about 2.83, to give the Vpp that
            // GetMeasurement reports. For example, 0.1 V RMS returns about 0.283.
            return dValue * 2 / 0.707;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override double GetMeasurement()
        {
            // The measurement path depends first on the DMMeasurement property and then on the
            // scope library. "RMS to Vpp" always goes through GetVRMS. Otherwise Beltara reads
            // PK2PK and Agilent reads "Vp-p". Any other library, or any exception, falls through
            // to the 9E36 return.
            try
            {
                FWDebug.PrintLine("Getting measurement");
                if (FWAppObj.GetProperty("DMMeasurement") == "RMS to Vpp")
                {
                    return GetVRMS();
                }
                else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    IOscilloscope oScopeATI = (((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)));
                    double dValue = oScopeATI.GetMeasurement("PK2PK");
                    // A reading above 9E30 is treated as no result, and the measurement is retried
                    // under the "PK2P" name.
                    if (dValue > 9E30)
                    {
                        dValue = oScopeATI.GetMeasurement("PK2P");
                    }

                    return dValue;
                }
                else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                {
                    FWDebug.PrintLine("Getting measurement");
                    IOscilloscope oScopeATI = (((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)));
                    return oScopeATI.GetMeasurement("Vp-p");
                }
            }
            catch (Exception e)
            {
            }
            // 9E36 is the value returned when no measurement was obtained. Exceptions above are
            // swallowed, so they also end here.
            return 9E36;

        }
        /// <summary>
        /// 
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            // Fixed scales are set after autoscale: 0.01 V/div on channels 1 and 3 and 0.02 V/div
            // on Math1, all with zero offset. This overrides whatever autoscale chose.
            IOscilloscope oScopeATI = (((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)));
            oScopeATI.SetVerticalScalePerDiv(1, 0.01); //0.1 for 8.2 ext atten and 0.01 on 11.1ext
            oScopeATI.SetVerticalScalePerDiv(3, 0.01);
            oScopeATI.SetOffset(1, 0);
            oScopeATI.SetOffset(3, 0);
            oScopeATI.SetVerticalScalePerDiv("Math1", 0.02);  //0.05 for 8.2 ext atten and 0.1 on 11.1 
            oScopeATI.SetOffset("Math1", 0);
            if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
            {
                BeltaraDPOJETScope oScope = (BeltaraDPOJETScope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                oScope.WriteCmd("TRIGGER FORCE");

                // On the DPOJET library a forced trigger and a single acquisition follow. On the
                // Dual ATI variant a second forced trigger comes one second later.
                oScope.RunSingle();
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    Thread.Sleep(1000);
                    oScope.WriteCmd("TRIGGER FORCE");
                }
            }
            else
            {
                // Only libraries other than BeltaraDPOJETScope get a 4 ns/div timebase here.
                oScopeATI.SetHorizontalScalePerDiv(4E-9);
            }



        }

        /// <summary>
        /// 
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {


            // SetRealEdge runs first so that the acquisition settings below are applied on top of
            // it.
            IOscilloscope oScopeATI = (((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)));
            PCIECEMStandardCalMethod.SetRealEdge();

            if (FWAppObj.GetProperty("DMMeasurement") == "RMS to Vpp")
            {
                oScopeATI.SetSampleRate(50E9);
                oScopeATI.SetBandwidth(8E9);
                // The sample rate is read back rather than assumed to be the 50E9 just requested.
                // The record length therefore follows whatever rate the scope actually uses, for
                // example 1000 points at 25 GS/s.
                double dScopeRate = oScopeATI.GetSampleRate();
                double dTime = 40E-9;
                // Points for 40 ns. For example, at 50 GS/s this is 2000. The Beltara library uses
                // 100000 instead.
                double dSampleParam = dTime / (1 / dScopeRate);
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    dSampleParam = 100000;
                }

                // The point count is truncated to a long before it is sent to the scope.
                oScopeATI.SetRecordLength((long)dSampleParam);
            }
            else
            {
                oScopeATI.SetBandwidth(8e9);
            }
            // Cable de-embedding is applied only when the DeEmbedDMCM property is exactly "True".
            if (FWAppObj.GetProperty("DeEmbedDMCM") == "True")
            {
                ApplyCableDeEmbed();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool Initialization()
        {

            // Everything inside this block runs only while TP2Init is not "Done". This covers
            // base.Initialization, the optimized preset and the Anritsu jitter setup. TP2Init is
            // set at the end of the block, so later runs skip it.
            if (FWAppObj.GetVar("TP2Init") != "Done")
            {
                base.Initialization();
                try
                {
                    string strEQTestTag = "SeasimEQOptimization";
                    // If the SeasimEQOptimization result or its "Optimized Preset" value is
                    // missing, the exception is swallowed. In that case no preset is applied.
                    strOptimizedPreset = ReportModuleObj.ResultReport.GetResultValue(strEQTestTag, "Optimized Preset", "");


                    SetPreset(strOptimizedPreset, true);
                }
                catch (Exception e)
                {

                }
                try
                {
                    // The module 4 jitter commands are sent only when the BERT library is the
                    // Anritsu one. Failures are ignored.
                    if (PCIECEMStandardCalMethod.GetBERTLib() == PCIECEMStandardCalMethod.AnritsuBERT)
                    {
                        ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                        ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":SOURce:JITTer:SJ:FREQuency 100000000");
                        ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":SOURce:JITTer:RJ:AMPLitude 0");
                    }
                }
                catch (Exception e)
                {

                }

                FWAppObj.SetVar("TP2Init", "Done");
            }
            ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
            ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":SOURce:CMNoise:Frequency 120");
            // The CM noise amplitude comes from the CMCalibration "Settings" result. It is parsed
            // as a double and truncated toward zero, so "45.7" sends 45. If the value is missing
            // or unparsable, the user is shown a message and the test stops with
            // AppFrameworkUserStopException.
            try
            {
                // Store this value
                int iCMValue = (int)double.Parse(ReportModuleObj.ResultReport.GetResultValue("CMCalibration", "Settings", ""));
                ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":SOURce:CMNoise:AMPLitude " + iCMValue.ToString());
                ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(@":SOURce:CMNoise:ENABle 1");
            }
            catch (Exception e)
            {
                FWAppObj.ShowMessage("CM Calibration information cannot be found. Please ensure CM Calibration completed", "Invalid ISI", "OK");
                throw new AppFrameworkUserStopException("CM Not found.");
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool RunTest()
        {
            this.BertID = "BERT";
            this.ScopeID = "Scope";


            // With the "RMS to Vpp" measurement mode the DMCalRMS setup file is used instead of
            // DMCal. This matches the RMS path in GetMeasurement.
            this.ScopeSetupFile = "DMCal";
            if (FWAppObj.GetProperty("DMMeasurement") == "RMS to Vpp")
            {
                this.ScopeSetupFile = "DMCalRMS";
            }

            this.BertPatternFile = "ALLZERO";
            this.CalTag = FWAppObj.GetCurrentTestTag();
            this.CalParam = "DM";
            this.CalCondition = "";
            this.OutCalCondition = "DataRate";
            this.lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
            this.lProcessChannel = new List<string>() { "MATH1" };
            this.MeasUnit = "Vpp";
            this.CalSettingUnit = "mV";

            // Calibration.Steps is assigned several times. The last assignment wins, giving 2
            // steps normally and 4 for Gen6_64G.
            this.SearchMethod = "BINARY_LINEAR";
            this.CalParamOverride = true;
            this.Calibration.Steps = 3;
            this.Calibration.StartValue = 10;
            this.Calibration.EndValue = 80;
            this.CalInitialSetting = FWAppObj.GetProperty("DMCalibration_CalSettingInt");
            this.CalMinLimit = FWAppObj.GetProperty("DMCalibration_MinLimit");
            this.CalMaxLimit = FWAppObj.GetProperty("DMCalibration_MaxLimit");
            this.CalTarget = FWAppObj.GetProperty("DMCalibration_Target");
            this.CalPIDGain = FWAppObj.GetProperty("DMCalibration_Gain");
            this.CalSettingName = "DM";

            this.Calibration.Steps = 2;

            this.CreateLookUpTable = true;

            this.PlotData = true;

            string AfterVarISILoss = "28"; // 28 Should have been max limit but for some reason GetProperty not working
            // The ISI loss shown in the prompt is 28 dB by default and 36 dB for Gen5_32G. For
            // Gen6_64G it comes from the final eye calibration report.
            if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                AfterVarISILoss = "36";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                string strISI = "";
                try
                {
                    // The report value has "dB" stripped, so "34dB" becomes "34". A missing result
                    // or tag gives an empty string, which stops the test below.
                    strISI = ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "Final ISI Trace", "").Replace("dB", "");
                }
                catch (Exception e)
                {
                    strISI = "";
                }
                if (strISI == "")
                {
                    FWAppObj.ShowMessage("Final ISI Trace information cannot be found. Please ensure Final Eye Calibration completed", "Invalid ISI", "OK");
                    throw new AppFrameworkUserStopException("Final ISI Trace Not found.");
                }

                AfterVarISILoss = strISI;
                // Gen6_64G also lowers the start value to 7.5 and uses 4 steps.
                this.Calibration.StartValue = 7.5;
                this.Calibration.Steps = 4;
                try
                {
                    // For Gen6_64G the CMCalibration result must be "True" with a parsable
                    // setting. A false result, a missing result or a parse failure all end in
                    // AppFrameworkUserStopException after a message.
                    if (ReportModuleObj.ResultReport.GetResult("CMCalibration") == "True")
                    {
                        // Store this value
                        int iCMValue = (int)double.Parse(ReportModuleObj.ResultReport.GetResultValue("CMCalibration", "Settings", ""));

                    }
                    else
                    {
                        FWAppObj.ShowMessage("CM Calibration information cannot be found. Please ensure CM Calibration completed", "Invalid ISI", "OK");
                        throw new AppFrameworkUserStopException("CM Not found.");
                    }


                }
                catch (Exception e)
                {
                    FWAppObj.ShowMessage("CM Calibration information cannot be found. Please ensure CM Calibration completed", "Invalid ISI", "OK");
                    throw new AppFrameworkUserStopException("CM Not found.");
                }
            }

            // When CustomFinalISITrace is "True", the ISI change prompt is skipped entirely.
            if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
            {

            }
            else
            {
                // The prompt appears only once per session. DMISISet is set after the first pass,
                // and Cancel stops the test before it is set.
                if (FWAppObj.GetVar("DMISISet") != "True")
                {
                    if (PCIECEMStandardCalMethod.PromptISIChange("Please change variable ISI trace that sum up total channel loss to " + AfterVarISILoss + " dB", "ISI Load Board", "OKCancel") == "Cancel")
                    {
                        throw new AppFrameworkUserStopException("User has cancelled the test.");
                    }
                }
                FWAppObj.SetVar("DMISISet", "True");

            }

            // FastAutoScale is enabled only by the TP3FastAutoScale property. The other
            // calibration settings above stay in force.
            if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
            {
                this.FastAutoScale = true;
            }
            base.RunTest();
            // With the Seasim eye method, the final eye DM value is read back after the
            // calibration table exists. It is converted to a DM setting through the table stored
            // under the data rate plus "_DMCalibration", for example "Gen6_64G_DMCalibration".
            // Both values are then written to the report.
            if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
            {
                double dFinalDMVal = double.Parse(ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "Final DM Value", ""));
                double dDMSetting = IxraTra.TestImplementation.CalVariableStorage.GetSetting(dFinalDMVal, FWAppObj.GetProperty("DataRate") + "_DMCalibration");
                ReportModuleObj.ResultReport.WriteMeasValue("Final Eye DM Value", dFinalDMVal, "V", 0.001);
                ReportModuleObj.ResultReport.WriteMeasValue("Final Eye DM Settings", dDMSetting, "mV", 0.001);
            }
            return true;
        }
    }
}
