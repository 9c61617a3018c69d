/*
 * Calibrates the random jitter (Rj) that the BERT injects, by setting an Rj amount in UI and
 * measuring the resulting Rj in picoseconds RMS on the scope. RunTest fills in the calibration
 * fields (instrument IDs, setup and pattern files, search range, limits from properties) and then
 * runs the base PCIECEMStandardCalMethod.RunTest. It overrides the base hooks SetBertParam,
 * GetBertParam and GetMeasurement, plus the scope-setup actions. GetMeasurement reads Rj either
 * through SigTest, using the template chosen by GetTemplateFile, or straight from the scope
 * through GetRjMeasurement. The IsUsingSigTest choice also decides which scope setup file is
 * loaded and whether clock recovery and RJDJ measurements are configured on the scope.
 */
using AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using FWDebug = AppFrameWork.DebugConsole.FWDebug;

namespace PCIECEM6RxTestPlugin
{
    public class RjCalibration : PCIECEMStandardCalMethod
    {
        double dIntrinsicJitter = 9e36;

        /// <summary>
        /// Returns the SigTest template for the current data rate. SigTest 6 and the high-Sj Gen4
        /// and Gen5/Gen6 cases return a path relative to the SigTest templates folder, and the
        /// low-Sj Gen4 and Gen3 cases return a full path under the application folder. Any other
        /// data rate gets an empty string.
        /// </summary>
        public string GetTemplateFile()
        {
            if(IsSigTest6)
                return @"CEM_RjCal\Rj_Cal";

            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                // Sj at or above 100 kHz uses templates from the installed SigTest, and lower Sj
                // frequencies use the LFSj template shipped with the application.
                if (GetSjFrequency() >= 100e3)
                {
                    // The SigTest folder name is built from the version property; the 64-bit
                    // Program Files location is tried first, then the x86 one.
                    string sigtestpath = @"C:\Program Files\SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion");
                    if (!Directory.Exists(sigtestpath))
                        sigtestpath = @"C:\Program Files (x86)\SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion");

                    string dat = @"PCIE_4_0_RX_CAL\PCIE_4_16GB_Rj_Sj_CAL.dat";
                    // Prefers the non-CEM template name, then the CEM name, as long as the file
                    // exists in the installed templates folder.
                    if (File.Exists(sigtestpath + @"\templates\" + dat))
                    {
                        return dat;
                    }
                    else
                    {
                        dat = @"PCIE_4_0_RX_CAL\PCIE_4_16GB_CEM_Rj_Sj_CAL.dat";
                        if (File.Exists(sigtestpath + @"\templates\" + dat))
                        {
                            return dat;
                        }
                        else
                        {
                            // When neither file is found, the choice rests only on whether the
                            // version string contains "4.0.48", and the returned relative path is
                            // not checked again.
                            if(FWAppObj.GetProperty("Gen4SigTestVersion").Contains("4.0.48"))
                                return @"PCIE_4_0_RX_CAL\PCIE_4_16GB_Rj_Sj_CAL.dat";
                            else
                                return @"PCIE_4_0_RX_CAL\PCIE_4_16GB_CEM_Rj_Sj_CAL.dat";
                        }
                    }
                    
                }
                else
                {
                    return FWAppObj.GetAppPath() + @"\SigTest\Templates\PCIE_4_16GB_CEM_Rj_LFSj_CAL.dat";
                }
            }
            else if(IsGen5Gen6())
            {
                // Gen5 and Gen6 share the PCIE_5 32 GB templates. The version property name comes
                // from GetSigtestPropertyName and is found with the same two-folder and two-name
                // search as Gen4.
                string sigtestpropertyname = GetSigtestPropertyName();
                string sigtestpath = @"C:\Program Files\SigTest " + FWAppObj.GetProperty(sigtestpropertyname);
                if (!Directory.Exists(sigtestpath))
                    sigtestpath = @"C:\Program Files (x86)\SigTest " + FWAppObj.GetProperty(sigtestpropertyname);
                string dat = @"PCIE_5_0_RX_CAL\PCIE_5_32GB_Rj_Sj_CAL.dat";
                if (File.Exists(sigtestpath + @"\templates\" + dat))
                {
                    return dat;
                }
                else
                {
                    dat = @"PCIE_5_0_RX_CAL\PCIE_5_32GB_CEM_Rj_Sj_CAL.dat";
                    if (File.Exists(sigtestpath + @"\templates\" + dat))
                    {
                        return dat;
                    }
                    else
                    {
                        if (FWAppObj.GetProperty(sigtestpropertyname).Contains("4.0.48"))
                            return @"PCIE_5_0_RX_CAL\PCIE_5_32GB_Rj_Sj_CAL.dat";
                        else
                            return @"PCIE_5_0_RX_CAL\PCIE_5_32GB_CEM_Rj_Sj_CAL.dat";
                    }
                }
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                // For Gen3 the threshold is 20 MHz: SigTest's Sj template is used at or above it,
                // and the application's LFSj template below it.
                if(GetSjFrequency() >= 20e6)
                {
                    return @"PCIE_3_0_RX_CAL\PCIE_3_8GB_CEM_Rx_Sj_CAL.dat";
                }
                else
                {
                    return FWAppObj.GetAppPath() + @"\SigTest\Templates\PCIE_3_8GB_CEM_Rx_LFSj_CAL.dat";
                }
            }
            return "";
        }

        /// <summary>
        /// Clamps the requested Rj to the range 0 to 0.5 UI before applying it. For example, -0.1
        /// becomes 0 and 0.7 becomes 0.5. It then waits one second before returning.
        /// </summary>
        public override void  SetBertParam(double dSetting)
        {
            if (dSetting <= 0.0)
                dSetting = 0.0;
            if (dSetting > 0.5)
                dSetting = 0.5;
            SetRjInUI_Gen6(dSetting);
            Thread.Sleep(1000);
        }

        public override double GetBertParam()
        {
            // Reads back the Rj amount, in UI, that the BERT currently reports.
            return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentRjInUI();
        }

        /// <summary>
        /// Returns measured Rj in picoseconds. Any exception, including a bad number in a property,
        /// is rethrown as an AppFrameworkException that carries only the message.
        /// </summary>
        public override double GetMeasurement()
        {
            try
            {


                if (IsUsingSigTest())
                {
                    FWDebug.PrintLine("Getting measurement");
                    IOscilloscope ScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    double dScopeSampleRate = ScopeObj.GetSampleRate();
                    double dSamplesInUI = dScopeSampleRate / GetDataRate();
                    long lRecordSize = (long)(2e6 * dSamplesInUI);
                    string MeasSetting = "RJ(s)";
                    // The high-frequency bound defaults to 2e6, or 3e6 under SigTest 6. Any
                    // SJRJCalibration_UI value other than 3e6 replaces it. For example, a property
                    // of "3e6" without SigTest 6 leaves 2e6, and a property of "4e6" gives 4e6.
                    double lBUHF = 2000000.0;
                    if (IsSigTest6)
                        lBUHF = 3000000.0;
                    if (double.Parse(FWAppObj.GetProperty("SJRJCalibration_UI")) != 3e6)
                        lBUHF = double.Parse(FWAppObj.GetProperty("SJRJCalibration_UI"));
                    double dMeasurement = GetSigTestMeasurement(MeasSetting, GetTemplateFile(), false, 0, lBUHF);
                    // Converts the SigTest result from seconds to picoseconds, so 1.5e-12 becomes
                    // 1.5.
                    return dMeasurement / 1e-12;
                }
                else
                {
                    return GetRjMeasurement();
                }
            }
            catch(Exception RjException)
            {
                throw new AppFrameworkException(RjException.Message);
            }

        }

        /// <summary>
        /// Measures Rj on the scope without SigTest and subtracts the scope's own Rj. The scope Rj
        /// is taken from the ScopeRj property, in ps, only at Gen6_64G; at other rates nothing is
        /// subtracted.
        /// </summary>
        public double GetRjMeasurement()
        {
            try
            {
                double dIntrinRJ = 0.0;
                // A missing or non-numeric ScopeRj at Gen6_64G is reported as "Please define Scope
                // Rj".
                try
                {
                    if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                        dIntrinRJ = double.Parse(FWAppObj.GetProperty("ScopeRj"));
                }
                catch(Exception E)
                {
                    throw new AppFrameworkException("Please define Scope Rj");
                }

                IOscilloscope ScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    // Readings above 9e35 are treated as invalid, and the plain "Rj" measurement
                    // is read instead. Worked example: 1.2e-12 s full Rj with ScopeRj 0.3 gives
                    // (1.2e-12 - 0.3e-12) * 1e12 = 0.9 ps.
                    double dFullRJ = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("RjRMS");
                    if (dFullRJ > 9e35)
                        dFullRJ = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("Rj");
                    double dRJ = (dFullRJ - (dIntrinRJ*1e-12))*1e12;
                    return dRJ;
                }
                else
                {
                    // Makes up to ten attempts. Each attempt clears the display, takes a single
                    // acquisition, waits, and then queries the RJDJ result list.
                    for (int RetryRJDJ = 0; RetryRJDJ < 10; RetryRJDJ++)
                    {
                        FWDebug.Print("Retry reading RJDJ " + RetryRJDJ.ToString() + ".\n");
                        ScopeObj.WriteCmd(":CDISPLAY");
                        System.Threading.Thread.Sleep(1000);
                        ScopeObj.RunSingle();
                        ScopeObj.Wait();
                        System.Threading.Thread.Sleep(3000);
                        string strLastResult = ScopeObj.Query(":MEASure:RJDJ:TJRJDJ?");
                        try
                        {
                            string strRj = "";
                            // The reply is comma-separated. After the item containing "rjrms", the
                            // next field is the value and the one after it is a status. Only
                            // status "0" is accepted; any other status ends this attempt.
                            string[] strArray = strLastResult.Split(new char[] { ',' });
                            int i = 0;
                            foreach (string strItem in strArray)
                            {
                                if (strItem.ToLower().IndexOf("rjrms") > -1)
                                {
                                    FWDebug.PrintLine("Rj Found = " + i.ToString());
                                    if (strArray[i + 2] == "0")
                                    {
                                        // The value is in seconds and is converted to ps after the
                                        // intrinsic Rj is removed, the same way as in the DPOJET
                                        // branch.
                                        strRj = strArray[i + 1];
                                        double dFullRJ = double.Parse(strRj);
                                        double dRJ = (dFullRJ - (dIntrinRJ * 1e-12)) * 1e12;
                                        FWDebug.PrintLine("Rj = " + dRJ.ToString());
                                        return dRJ;
                                    }
                                    else
                                        break;
                                }
                                i++;
                            }
                        }
                        catch (Exception E)
                        {

                        }
                    }
                    // If all ten attempts fail, or a parsing exception is swallowed each time, it
                    // returns 9e36, the same invalid-value magnitude that the DPOJET branch checks
                    // against 9e35.
                    return 9e36;
                }
            }
            catch(Exception RJException)
            {
                throw;
            }
        }

        /// <summary>
        /// Only Gen6_64G reconfigures clock recovery, using a 20 MHz loop bandwidth and 32e9 data
        /// rate. Agilent receives a single OJTF setting, and Beltara applies the settings to every
        /// DPOJET measurement numbered 1 to N. Any other scope library throws.
        /// </summary>
        public virtual void SetupClockRecoveryWithPLL()
        {
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                if (GetScopeLib() == "AgilentScope")
                {
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).WriteCmd(":MEASure:CLOCk:METHod:SOURce all");
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).WriteCmd(":MEASure:CLOCk:METHod:OJTF SOPLL,32e9,20E6,0.996");
                }
                else if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    IOscilloscope myOSC = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).SetSampleRate(100e9);
                    int nMeas = int.Parse(myOSC.Query("DPOJET:MEAS:N?"));
                    for (int i = 0; i < nMeas; i++)
                    {
                        int j = i + 1;
                        // DPOJET measurements are numbered from 1, so index i addresses
                        // measurement i + 1.
                        myOSC.WriteCmd("DPOJET:MEAS" + j.ToString() + ":CLOCKRecovery:METHod CUSTOM");
                        myOSC.WriteCmd("DPOJET:MEAS" + j.ToString() + ":CLOCKRecovery:MODel TWO");
                        myOSC.WriteCmd("DPOJET:MEAS" + j.ToString() + ":CLOCKRecovery:DAMPing 0.998");
                        myOSC.WriteCmd("DPOJET:MEAS" + j.ToString() + ":LOOPBandwidth 20e6");
                        myOSC.WriteCmd("DPOJET:MEAS" + j.ToString() + ":DATARate 32e9");
                    }
                }
                else
                {
                    throw new Exception("Clock Recovery method for " + GetScopeLib() + " is not implemented");
                }

                ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).Wait();
            }
        }
        
        /// <summary>
        /// Runs the base autoscale handling first, then rounds the vertical scale of both raw
        /// channels and the math channel to the nearest 5 mV step. For example, 0.0137 V/div
        /// becomes Round(2.74) * 0.005 = 0.015.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            IOscilloscope ScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            base.ActionAfterAutoScale();

            double dVertFS_1 = ScopeObj.GetVerticalScalePerDiv(lRawChannel[0]);
            double dVertFS_2 = ScopeObj.GetVerticalScalePerDiv(lRawChannel[1]);
            double dVertFS_3 = ScopeObj.GetVerticalScalePerDiv(lProcessChannel[0]);
            // The math channel scale is read again from the scope. Agilent reports the full range,
            // which is divided by 8 divisions; other libraries report the per-division scale. The
            // function number is the last character of the channel name, so "MATH1" gives "1".
            if (GetScopeLib() == AgilentScope)
            {
                dVertFS_3 = double.Parse(ScopeObj.Query(":FUNC" + lProcessChannel[0].Substring(lProcessChannel[0].Length - 1) + ":VERTICAL:Range?")) / 8;
            }
            else
            {
                dVertFS_3 = double.Parse(ScopeObj.Query(":MATH" + lProcessChannel[0].Substring(lProcessChannel[0].Length - 1) + ":SCALE?")) / 1;
            }
            double dNewVertFS_1 = (Math.Round(dVertFS_1 / 0.005) * 0.005);
            double dNewVertFS_2 = (Math.Round(dVertFS_2 / 0.005) * 0.005);
            double dNewVertFS_3 = (Math.Round(dVertFS_3 / 0.005) * 0.005);
            ScopeObj.SetVerticalScalePerDiv(lRawChannel[0], dNewVertFS_1);
            ScopeObj.SetVerticalScalePerDiv(lRawChannel[1], dNewVertFS_2);
            ScopeObj.SetVerticalScalePerDiv(lProcessChannel[0], dNewVertFS_3);

            if (GetScopeLib() == AgilentScope)
            {
                ScopeObj.WriteCmd(":CHAN1:Display 1");
                ScopeObj.WriteCmd(":ACQuire:AVERage 0");
                ScopeObj.WriteCmd(":ACQuire:POINts:AUTO OFF");
                // A fixed 20e6 points is written as the acquisition length, with automatic point
                // count turned off.
                double dViewTime = 20e6;
                double dScopeSampleRate = ScopeObj.GetSampleRate();
                double dSamplesInUI = dScopeSampleRate / 160e9;
                double lRecordSize = dSamplesInUI * dViewTime;
                ScopeObj.WriteCmd(":ACQuire:POINts " + dViewTime.ToString());
                // Without SigTest, the scope's own RJDJ analysis is enabled on CHAN1 with 30 mV
                // hysteresis thresholds, because GetRjMeasurement reads the Rj value from that
                // analysis.
                if (!IsUsingSigTest())
                {
                    ScopeObj.WriteCmd(":MEASURE:RJDJ:STATE ON");
                    ScopeObj.WriteCmd(":MEASure:THResholds:METHod CHAN1, HYSTeresis");
                    ScopeObj.WriteCmd(":MEASure:THResholds:HYSTeresis CHAN1,30e-3,0");
                    ScopeObj.WriteCmd(":MEASURE:RJDJ:CLOCk ON");
                    ScopeObj.WriteCmd(":MEASure:RJDJ:BANDwidth NARROW");
                    ScopeObj.WriteCmd(":MEASure:RJDJ:PLENgth 2");
                }
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Runs after the scope setup file is loaded. It applies real-edge settings and the
        /// bandwidth, and it sets up PLL clock recovery only when the scope, not SigTest, computes
        /// Rj.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope ScopeObj = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            SetRealEdge();
            ScopeObj.SetBandwidth(ScopeBandwidth);
            if (!IsUsingSigTest())
            {
                SetupClockRecoveryWithPLL();
            }
        }

        public override void ActionBeforeMeasurement()
        {
            // On the Beltara scope, a trigger is forced before each measurement. The equipment is
            // cast to BeltaraDPOJETScope, so the cast fails if another type is registered under
            // ScopeID.
            if (GetScopeLib() == BeltaraScope)
            {
                BeltaraDPOJETScope ScopeObj = (BeltaraDPOJETScope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                ScopeObj.WriteCmd("TRIGGER FORCE");
            }
        }

        public override bool Initialization()
        {
            // The one-time BERT setup runs only while the session variable reads exactly "False".
            // It selects the module and port, sets Sj to 100 MHz, and then marks the setup as done
            // so later calibrations skip it.
            if (FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                base.Initialization();
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:SJ:FREQuency 100000000");
                FWAppObj.SetVar("TP3BertInitDone", "True");
            }
            // The Rj filter and preset 4 are applied on every call, whether or not the one-time
            // setup ran.
            SetRjFilter();
            IBertScope BertObj = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            SetPreset4Setting();
            return true;
        }

        public override bool RunTest()
        {
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");
            BertID = "BERT";
            ScopeID = "Scope";
            ScopeSetupFile = "SetupChannel";
            // The scope-only path loads the RJCalibration setup, and the SigTest path loads only
            // the channel setup.
            if (!IsUsingSigTest())
            {
                ScopeSetupFile = "RJCalibration";
            }
            BertPatternFile = "Pattern_1010";
            // Gen6_64G uses its own clock pattern instead of the 1010 pattern.
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                BertPatternFile = "PCIe_Gen6_clock";
            }

            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "Rj";
            CalCondition = "";
            OutCalCondition = "DataRate";
            lRawChannel = GetRawChannel();
            lProcessChannel = new List<string>() { "MATH1" };
            MeasUnit = "ps(RMS)";
            CalSettingUnit = "UI(p-p)";
            // The search covers 0.096 to 0.5 UI in 3 steps. The upper end matches the 0.5 UI clamp
            // in SetBertParam.
            SearchMethod = "BINARY_LINEAR";
            CalParamOverride = true;
            Calibration.Steps = 3;
            Calibration.StartValue = 0.096;
            Calibration.EndValue = 0.5;
            // The initial setting, limits, target and gain are copied as strings from the
            // PCIECEMRjCal properties.
            CalInitialSetting = FWAppObj.GetProperty("PCIECEMRjCal_CalSettingInt");
            CalMinLimit = FWAppObj.GetProperty("PCIECEMRjCal_MinLimit");
            CalMaxLimit = FWAppObj.GetProperty("PCIECEMRjCal_MaxLimit");
            CalTarget = FWAppObj.GetProperty("PCIECEMRjCal_Target");
            CalPIDGain = FWAppObj.GetProperty("PCIECEMRjCal_Gain");
            CalSettingName = "Rj";
            Calibration.Steps = 3;
            CreateLookUpTable = true;
            PlotData = true;
            // With TP3FastAutoScale set to "True", fast autoscale replaces the normal autoscale.
            if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
            {
                FastAutoScale = true;
                AutoScale = false;
            }
            // The base run uses all the fields set above, so every assignment must come before
            // this call.
            base.RunTest();

            // The reported SigTest version follows the data rate, and any rate other than Gen4,
            // Gen5 or Gen6 reports the Gen3 version property.
            if (IsGen5Gen6())
            {
                string sigtestpropertyname = GetSigtestPropertyName() ;
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty(sigtestpropertyname));
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {

                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen4SigTestVersion"));
            }
            else
            {

                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen3SigTestVersion"));
            }

            return true;
        }

    }
}
