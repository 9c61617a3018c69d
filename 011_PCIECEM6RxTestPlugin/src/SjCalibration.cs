/*
 * Calibrates the BERT's Sj setting, in UI peak-to-peak, for the current DataRate and SjFrequency
 * by reading the resulting jitter back with SigTest or directly from the scope. RunTest fills in
 * the search (BINARY_LINEAR, with limits, target and gain read from
 * PCIECEMSjCalibration_<SjFrequency>_* properties) and then calls base.RunTest. SetBertParam and
 * GetMeasurement form the set-and-read pair. The first SetBertParam measures intrinsic jitter
 * once, guarded by bFirstAutoScale, and GetMeasurement subtracts m_dIntrinsicJitter from its
 * readings. IsUsingSigTest, IsSigTest6, the scope library and GetSjAmplitude decide which path
 * runs.
 */
using AppFrameWork;
using EquipmentLib;
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin
{
    public class SjCalibration : PCIECEMStandardCalMethod
    {

        /// <summary>
        /// Returns the SigTest template for the current rate. The Rj/Sj templates are returned as
        /// paths relative to &lt;SigTest root&gt;\templates, and the LFSj templates as absolute
        /// paths under the application folder. Any other DataRate gets an empty string. IsSigTest6
        /// is checked before any DataRate.
        /// </summary>
        public string GetTemplateFile()
        {
            if (IsSigTest6)
            {
                return @"CEM_SjCal\Sj_Cal";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                // Gen4_16G switches at 100 kHz, while Gen3_8G below switches at 20 MHz. At or
                // above the threshold the Rj/Sj template is used, and below it the LFSj template
                // from the application's SigTest\Templates folder.
                if (GetSjFrequency() >= 100000)
                {
                    // The install folder is named after Gen4SigTestVersion. C:\Program Files is
                    // tried first, and Program Files (x86) is used whenever the first folder does
                    // not exist.
                    string rootFolder = @"C:\Program Files\SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion");
                    if (!Directory.Exists(rootFolder))
                    {
                        rootFolder = @"C:\Program Files (x86)\SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion");
                    }
                    //Rj Sj
                    string val = @"PCIE_4_0_RX_CAL\PCIE_4_16GB_Rj_Sj_CAL.dat";
                    // Of the two template names, the one found on disk is used. If neither exists,
                    // a version containing 4.0.48 selects the non-CEM name and any other version
                    // selects the CEM name, so a path is returned either way.
                    if (File.Exists(rootFolder + @"\templates\" + val))
                    {
                        return val;
                    }
                    else
                    {
                        val = @"PCIE_4_0_RX_CAL\PCIE_4_16GB_CEM_Rj_Sj_CAL.dat";
                        if (File.Exists(rootFolder + @"\templates\" + val))
                        {
                            return val;
                        }
                        else
                        {
                            if (FWAppObj.GetProperty("Gen4SigTestVersion").Contains("4.0.48"))
                            {
                                return @"PCIE_4_0_RX_CAL\PCIE_4_16GB_Rj_Sj_CAL.dat";
                            }
                            else
                            {
                                return @"PCIE_4_0_RX_CAL\PCIE_4_16GB_CEM_Rj_Sj_CAL.dat";
                            }
                        }
                    }
                }
                else
                {
                    //LFSj
                    return FWAppObj.GetAppPath() + @"\SigTest\Templates\PCIE_4_16GB_CEM_Rj_LFSj_CAL.dat";
                }
            }
            else if (IsGen5Gen6())
            {
                // Gen5 and Gen6 follow the same lookup with the PCIE_5_0 templates. The version
                // comes from the property named by GetSigtestPropertyName, and there is no
                // low-frequency branch.
                string propertyname = GetSigtestPropertyName();
                string rootFolder = @"C:\Program Files\SigTest " + FWAppObj.GetProperty(propertyname);
                if (!Directory.Exists(rootFolder))
                {
                    rootFolder = @"C:\Program Files (x86)\SigTest " + FWAppObj.GetProperty(propertyname);
                }
                //Rj Sj
                string val = @"PCIE_5_0_RX_CAL\PCIE_5_32GB_Rj_Sj_CAL.dat";
                if (File.Exists(rootFolder + @"\templates\" + val))
                {
                    return val;
                }
                else
                {
                    val = @"PCIE_5_0_RX_CAL\PCIE_5_32GB_CEM_Rj_Sj_CAL.dat";
                    if (File.Exists(rootFolder + @"\templates\" + val))
                    {
                        return val;
                    }
                    else
                    {
                        if (FWAppObj.GetProperty(propertyname).Contains("4.0.48"))
                        {
                            return @"PCIE_5_0_RX_CAL\PCIE_5_32GB_Rj_Sj_CAL.dat";
                        }
                        else
                        {
                            return @"PCIE_5_0_RX_CAL\PCIE_5_32GB_CEM_Rj_Sj_CAL.dat";
                        }
                    }
                }
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                if (GetSjFrequency() >= 20000000)
                {
                    //Rj Sj
                    return @"PCIE_3_0_RX_CAL\PCIE_3_8GB_CEM_Rx_Sj_CAL.dat";
                }
                else
                {
                    //LFSj
                    return FWAppObj.GetAppPath() + @"\SigTest\Templates\PCIE_3_8GB_CEM_Rx_LFSj_CAL.dat";
                }
            }
            return "";
        }

        /// <summary>
        /// Applies one Sj value during the search. Before setting it, intrinsic jitter is measured
        /// by the method matching GetMeasurement's path: UI for SigTest and ps for the scope path.
        /// Each of these methods does its work only on the first call. Negative values are sent as
        /// 0, so -0.01 becomes 0.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if (IsUsingSigTest())
            {
                MeasureIntrinsicJitter();
            }
            else
            {
                MeasureIntrinsicJitter2();
            }
            if (dSetting <= 0)
            {
                dSetting = 0;
            }
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjInUI(dSetting);
        }

        public override double GetBertParam()
        {
            return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSjInUI();
        }

        /// <summary>
        /// Returns the Sj seen by the instrument, in UI, with intrinsic jitter removed where the
        /// path subtracts it. Every path except IsSigTest6 clamps the result at 0, and the RJDJ
        /// path can return 9E36 instead of a value.
        /// </summary>
        public override double GetMeasurement()
        {
            if (!IsUsingSigTest())
            {
                // Each processed channel is autoset, switched on and acquired once. Both
                // intrinsic-jitter methods set bFirstAutoScale, so this block runs only if
                // GetMeasurement is reached before any SetBertParam.
                if (!bFirstAutoScale)
                {
                    IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    for (int i = 0; i < lProcessChannel.Count; i++)
                    {
                        scope.AutoSet(lProcessChannel[i]);
                        scope.SwitchOn(lProcessChannel[i]);
                        scope.RunSingle();
                        scope.Wait();
                    }
                    bFirstAutoScale = true;
                }
            }

            bool fastSearch = false;
            double siguiVal = 0;
            double rate = Scope.GetSampleRate();
            rate = rate / GetDataRate();
            long egt = (long)(2000000 * rate);
            double anaDuration = 2e6;
            string rptItem = "Max Peak-to-Peak Jitter";
            double macro_out = 9E36;

            //Using SigTest 
            if (IsUsingSigTest())
            {
                // The IsSigTest6 path reads Tj pk-to-pk over a 3e6 analysis duration and divides
                // it straight by the unit interval 1/GetDataRate(). The other path reads Max
                // Peak-to-Peak Jitter and first scales it by 1E-12, treating it as picoseconds.
                if (IsSigTest6)
                {
                    rptItem = "Tj pk-to-pk";
                    anaDuration = 3e6;
                    // This result is returned without clamping, so it is negative when intrinsic
                    // jitter exceeds the reading.
                    macro_out= double.Parse((GetSigTestMeasurement(rptItem, GetTemplateFile(), fastSearch, siguiVal, anaDuration, null, false, "") / (1 / GetDataRate()) - m_dIntrinsicJitter).ToString());
                    return macro_out;
                }
                else
                {
                    // For example, 10 ps at GetDataRate() = 32e9 gives 10e-12 / 31.25e-12 = 0.32
                    // UI. Subtracting 0.05 UI of intrinsic jitter leaves 0.27 UI.
                    macro_out = double.Parse((GetSigTestMeasurement(rptItem, GetTemplateFile(), fastSearch, siguiVal, anaDuration, null, false, "") * 1E-12 / (1 / GetDataRate()) - m_dIntrinsicJitter).ToString());

                    if (macro_out < 0)
                    {
                        macro_out = 0;
                    }
                    DebugConsole.FWDebug.PrintLine("SJ = " + macro_out + "UI");
                    return macro_out;
                }
            }
            //use dpojet or BELTARA
            else
            {
                // With BeltaraDPOJETScope, Pj is read and, while it is above 9E30, re-acquired
                // with Clear, RunSingle and Wait up to three times. The last reading is then used
                // as it is.
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    Thread.Sleep(500);
                    double macro = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("Pj");
                    for (int i = 0; i < 3; i++)
                    {
                        if (macro > 9E30)
                        {
                            ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Clear();
                            ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).RunSingle();
                            ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Wait();
                            macro = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("Pj");
                        }
                        else
                        {
                            break;
                        }
                    }
                    // The reading is converted to ps to match the value stored by
                    // MeasureIntrinsicJitter2, clamped at 0 and then converted to UI. For example,
                    // Pj of 5e-12 with 2 ps intrinsic at GetDataRate() = 64e9 gives 3e-12 * 64e9 =
                    // 0.192 UI.
                    double macroPs = macro * 1e12;
                    double systemSj = Math.Max(0, macroPs - m_dIntrinsicJitter);
                    double macroUI = systemSj / 1e12 / (1 / GetDataRate());
                    FWAppObj.UpdateRunStats("Measured: " + macroUI +"UI.\n");
                    return macroUI;
                }
                else if (GetScopeLib() == AgilentScope && GetSjAmplitude() > 1.5)
                {
                    // AgilentScope with an Sj amplitude above 1.5 takes Max minus Min of Data
                    // TIE(1-3) as peak-to-peak jitter. This matches the CHAN1 and SjCalibration_LF
                    // setup that RunTest chooses for the same case.
                    Thread.Sleep(200);
                    double dMax = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).GetMeasurementByStats("Data TIE(1-3)", "Max");
                    double dMin = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).GetMeasurementByStats("Data TIE(1-3)", "Min");
                    double dValue = dMax - dMin;
                    // Only on this instance's first call, Sj is set to 0, a new acquisition is
                    // taken, and its TIE spread replaces m_dIntrinsicJitter in seconds. The dValue
                    // already read is still the value returned, and the BERT stays at Sj 0 until
                    // the next SetBertParam.
                    if (iCount == 0)
                    {
                        //Correct Intrinsic Jitter
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment("BERT")).SetSjInUI(0);
                        Scope.Stop();
                        Scope.Clear();
                        Scope.Wait();
                        Scope.RunSingle();
                        Scope.Wait();
                        dMax = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).GetMeasurementByStats("Data TIE(1-3)", "Max");
                        dMin = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).GetMeasurementByStats("Data TIE(1-3)", "Min");
                        m_dIntrinsicJitter = dMax - dMin;
                        if (m_dIntrinsicJitter < 0)
                        {
                            m_dIntrinsicJitter = 0;
                        }
                        FWAppObj.UpdateRunStats("Intrinsic Jitter: " + (m_dIntrinsicJitter / 1e-12) + "ps\n");
                        iCount++;
                    }

                    // For example, a TIE spread of 1.0e-9 s with 0.1e-9 s intrinsic at
                    // GetDataRate() = 16e9 gives 0.9e-9 * 16e9 = 14.4 UI. Multiplying by the data
                    // rate is the same as dividing by the unit interval.
                    return Math.Max(0, dValue - m_dIntrinsicJitter) * GetDataRate();
                }
                else
                {
                    // The RJDJ:ALL? reply is split on commas, and each name is expected to be
                    // followed by a value and then a flag. A pjdd value is used only when its flag
                    // is "0"; any other flag returns 9E36 at once. If no pjdd entry appears, the
                    // initial 9E36 is returned. No intrinsic jitter is subtracted on this path.
                    string response = Scope.Query(":MEASure:RJDJ:ALL?");
                    string fVal = "";
                    string[] responseArr = response.Split(',');
                    int iIndex = 0;

                    foreach (string strItem in responseArr)
                    {
                        if (strItem.ToLower().IndexOf("pjdd") > -1)
                        {
                            if (responseArr[iIndex + 2] == "0")
                            {
                                fVal = responseArr[iIndex + 1];

                                double dValue = double.Parse(fVal);
                                macro_out = dValue / (1 / GetDataRate());
                            }
                            else
                            {
                                return 9E36;
                            }
                        }
                        iIndex++;
                    }
                    if (macro_out < 0)
                    {
                        macro_out = 0;
                    }
                    return macro_out;
                }
            }
        }


        /// <summary>
        /// Measures intrinsic jitter once per instance for the scope paths. Sj is set to 0 and a
        /// new acquisition is taken. The result is stored in m_dIntrinsicJitter and reported, both
        /// in ps.
        /// </summary>
        public void MeasureIntrinsicJitter2()
        {
            //only run once
            if (!bFirstAutoScale)
            {
                FWAppObj.UpdateRunStats("Measuring Intrinsic Jitter\n");
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjInUI(0);
                double macroPs, macroUi = 0;

                // BeltaraDPOJETScope reads DJ1, which is treated as seconds. Other scopes take the
                // djdd value from RJDJ:ALL?, and the value stays 0 when its flag is not "0" or no
                // djdd entry exists.
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    Thread.Sleep(500);
                    double macro_out = 0;
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Clear();
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).RunSingle();
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Wait();
                    macro_out = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID)).GetMeasurement("DJ1");
                    macroPs = macro_out * 1e12;
                    macroUi = macro_out / (1 / GetDataRate());
                    FWAppObj.UpdateRunStats("Intrinsic Jitter: " + macroUi + "UI (" + macroPs + "ps).\n");
                    m_dIntrinsicJitter = macroPs;
                }
                else
                {
                    Thread.Sleep(500);
                    double macro_out = 0;
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Clear();
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).RunSingle();
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Wait();
                    string response = scope.Query(":MEASure:RJDJ:ALL?");
                    string fVal = "";
                    string[] responseArr = response.Split(',');
                    int iIndex = 0;

                    foreach (string strItem in responseArr)
                    {
                        if (strItem.ToLower().IndexOf("djdd") > -1)
                        {
                            if (responseArr[iIndex + 2] == "0")
                            {
                                fVal = responseArr[iIndex + 1];

                                double dValue = double.Parse(fVal);
                                macro_out = dValue;
                            }
                            else
                            {
                                macro_out = 0;
                            }
                        }
                        iIndex++;
                    }
                    // For example, 2e-12 s at GetDataRate() = 32e9 is logged as 0.064 UI (2 ps),
                    // and 2 is stored.
                    macroPs = macro_out * 1e12;
                    macroUi = macro_out / (1 / GetDataRate());
                    FWAppObj.UpdateRunStats("Intrinsic Jitter: " + macroUi + "UI (" + macroPs + "ps).\n");
                    m_dIntrinsicJitter = macroPs;
                }

                ReportModuleObj.ResultReport.WriteMeasValue("Intrinsic Jitter", m_dIntrinsicJitter, "ps", .0001);
            }
            bFirstAutoScale = true;
        }


        /// <summary>
        /// SigTest version of MeasureIntrinsicJitter2, also run once per instance. Sj goes to 0,
        /// and each processed channel is switched on, and autoset unless FastAutoScale is set. One
        /// acquisition is taken, and the SigTest result is stored in UI, rounded to four decimals
        /// through the F4 format.
        /// </summary>
        public void MeasureIntrinsicJitter()
        {
            //only run once
            if (!bFirstAutoScale)
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjInUI(0);
                for (int i = 0; i < lProcessChannel.Count; i++)
                {
                    if (!FastAutoScale)
                    {
                        scope.AutoSet(lProcessChannel[i]);

                    }
                    scope.SwitchOn(lProcessChannel[i]);
                }
                // The fixed sleeps of 2 s, 2 s and 1 s around RunSingle and Wait add 5 s before
                // the first reading.
                Thread.Sleep(2000);

                scope.RunSingle();
                Thread.Sleep(2000);
                scope.Wait();
                Thread.Sleep(1000);

                bool fastSearch = false;
                double siguiVal = 0;
                double anaDuration = 2e6;

                FWAppObj.UpdateRunStats("Measuring Intrinsic Jitter\n");

                if (IsSigTest6)
                {
                    anaDuration = 3e6;
                    m_dIntrinsicJitter = double.Parse((GetSigTestMeasurement(@"Tj pk-to-pk", GetTemplateFile(), fastSearch, siguiVal, anaDuration, null, false, "") / (1 / GetDataRate())).ToString("F4"));
                    FWAppObj.UpdateRunStats("Intrinsic Jitter = " + m_dIntrinsicJitter + " UI\n");
                    if (m_dIntrinsicJitter > 9E36)
                    {
                        throw new AppFrameworkException("Error in measuring intrinsic jitter. Test Exits now.");
                    }
                }
                else
                {
                    // A raw reading of 9E36 or more throws AppFrameworkException before it is
                    // converted to UI.
                    double rawJitter = GetSigTestMeasurement(@"Max Peak-to-Peak Jitter", GetTemplateFile(), fastSearch, siguiVal, anaDuration, null, false, "");
                    if (rawJitter >= 9E36)
                    {
                        throw new AppFrameworkException("Error in measuring intrinsic jitter. Test Exits now.");
                    }
                    // For example, 12 ps at GetDataRate() = 16e9 is 12e-12 / 62.5e-12 = 0.192 UI.
                    m_dIntrinsicJitter = double.Parse((rawJitter * 1E-12 / (1 / GetDataRate())).ToString("F4"));
                    FWAppObj.UpdateRunStats("Intrinsic Jitter = " + m_dIntrinsicJitter + " UI\n");
                    if (m_dIntrinsicJitter > 9E36)
                    {
                        throw new AppFrameworkException("Error in measuring intrinsic jitter. Test Exits now.");
                    }
                }
                ReportModuleObj.ResultReport.WriteMeasValue("Intrinsic Jitter", m_dIntrinsicJitter, "UI", .0001);
            }
            bFirstAutoScale = true;
        }
        /// <summary>
        /// The base step runs first. Without SigTest, the record length is then set to 25,000,000
        /// points at an Sj frequency of 100 kHz or below, and 12,500,000 above that.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            base.ActionAfterAutoScale();
            if (!IsUsingSigTest())
            {
                if (GetSjFrequency() <= 100000)
                {
                    scope.SetRecordLength(25000000);
                } else
                {
                    scope.SetRecordLength(12500000);
                }
            }
        }
        /// <summary>
        /// SetRealEdge and a 50e9 bandwidth are applied on every path. Scope-specific commands are
        /// sent only when SigTest is not used.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
            SetRealEdge();
            scope.SetBandwidth(50000000000);
            if (!IsUsingSigTest())
            {
                if (GetScopeLib() == AgilentScope)
                {
                    // Below an amplitude of 1.5, RJDJ is enabled with a fixed 10e6-point
                    // acquisition, which the RJDJ:ALL? queries read. At exactly 1.5 these commands
                    // are not sent and the TIE branch is not used either.
                    if (GetSjAmplitude() < 1.5)
                    {
                        scope.WriteCmd(":ACQuire:AVERage 0");
                        scope.WriteCmd(":MEASURE:RJDJ:STATE ON");
                        scope.WriteCmd(":MEASURE:RJDJ:BANDWIDTH WIDE");
                        scope.WriteCmd(":ACQuire:POINts:AUTO OFF");
                        scope.WriteCmd(":ACQuire:POINts 10e6");
                    }

                }
                else if (GetScopeLib() == BeltaraScope)
                {
                    // Each of the N DPOJET measurements, numbered from 1, gets a data rate of
                    // 32e9, whatever the DataRate property is.
                    int iCount = int.Parse(scope.Query("DPOJET:MEAS:N?"));
                    for (int i = 0; i < iCount; i++)
                    {
                        int iPos = i +1;
                       scope.WriteCmd("DPOJET:MEAS" + iPos.ToString() + ":DATARate 32e9");
                    }
                }
            }
        }
        /// <summary>
        /// Base initialization runs only while TP3BertInitDone reads exactly "False", and the
        /// variable is then set to "True". The base result is not used, and this method always
        /// returns true.
        /// </summary>
        public override bool Initialization()
        {
            if(FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                base.Initialization();
                FWAppObj.SetVar("TP3BertInitDone", "True");
			}

            // The unit, module and port are selected in the same command string before the RJ
            // amplitude is set to 0.
            if (GetBERTLib() == AnritsuBERT)
            {
                ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:RJ:AMPLitude 0");
            }
            // The Sj frequency and SetPreset4Setting are applied on every call, even when base
            // initialization was skipped.
            double sjfreq = GetSjFrequency();
            IBertScope bertscope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            bertscope.SetSjFrequency(sjfreq);
            SetPreset4Setting();

            return true;
        }

        /// <summary>
        /// Configures the Sj search and runs it through base.RunTest, whose return value is
        /// ignored. Afterwards it writes the SigTest version to the report and returns true.
        /// </summary>
        public override bool RunTest()
        {
            BertID = "BERT";
            ScopeID = "Scope";

            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "100000");

            ScopeSetupFile = "SetupChannel";
            // Without SigTest, RJCalibration replaces SetupChannel. Gen6_64G also picks its
            // pattern from the same SigTest choice.
            if (!IsUsingSigTest())
            {
                ScopeSetupFile = "RJCalibration";
            }
            lProcessChannel = new List<string> { "MATH1" };
            BertPatternFile = "PCIE_Compliance";
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                if (IsUsingSigTest())
                {
                    BertPatternFile = "PCIe6_SJ_Cal_Pattern_Draft0_7-Bin";
                }
                else
                {
                    BertPatternFile = "PCIe_Gen6_clock";
                }
            }
            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "Sj";
            CalCondition = "";
            OutCalCondition = "DataRate__SjFrequency";
            lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
            MeasUnit = "UI(p-p)";
            CalSettingUnit = "UI(p-p)";
            SearchMethod = "BINARY_LINEAR";
            CalParamOverride = true;
            Calibration.Steps = 3.0 ;
            Calibration.StartValue = 0.05;
            // With SigTest the search starts at 0.005 UI instead of 0.05, and it ends at 0.3 UI
            // unless the cases below raise EndValue.
            if (IsUsingSigTest())
            {
                Calibration.StartValue = 0.005;
            }
            Calibration.EndValue = 0.3;
            // AgilentScope with an amplitude above 1.5 switches to CHAN1, the SjCalibration_LF
            // setup and a 40 UI end value, matching the TIE branch in GetMeasurement.
            if (GetSjAmplitude() > 1.5)
            {
                if (GetScopeLib() == AgilentScope)
                {
                    lProcessChannel = new List<string> { "CHAN1" };
                    ScopeSetupFile = "SjCalibration_LF";
                    Calibration.EndValue = 40;//UI
                    Calibration.Steps = 4;
                }
            }
            string val = FWAppObj.GetProperty("SjFrequency");
            // Below 2 MHz the end value is set to 3 UI, except for the 40 UI Agilent case set above.
            if (GetSjFrequency() < 2000000 && !(GetSjAmplitude() > 1.5 && GetScopeLib() == AgilentScope))
            {
                Calibration.EndValue = 3;//UI
            }
            // These properties are keyed by the raw SjFrequency string. For example, SjFrequency
            // 100000 reads PCIECEMSjCalibration_100000_CalSettingInt.
            CalInitialSetting = FWAppObj.GetProperty("PCIECEMSjCalibration_" + val+"_CalSettingInt");
            
            CalMinLimit = FWAppObj.GetProperty("PCIECEMSjCalibration_" + val + "_MinLimit");
            CalMaxLimit = FWAppObj.GetProperty("PCIECEMSjCalibration_" + val + "_MaxLimit");
            CalTarget = FWAppObj.GetProperty("PCIECEMSjCalibration_" + val + "_Target");
            CalPIDGain = FWAppObj.GetProperty("PCIECEMSjCalibration_" + val + "_Gain");
           
            CalSettingName = "Sj";
            Calibration.Steps = 3.0;
            Calibration.iMaxIteration = 30;
            CreateLookUpTable = true;
            PlotData = true;
            // When TP3FastAutoScale is "True", AutoScale is turned off and MeasureIntrinsicJitter
            // skips the per-channel autoset.
            if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
            {
                FastAutoScale = true;
                AutoScale = false;
            }
            base.RunTest();
            // The reported version depends on DataRate alone, whether or not SigTest was used.
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen4SigTestVersion"));
            }
            else if (IsGen5Gen6())
            {
                string propertyname = GetSigtestPropertyName();
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty(propertyname));
            }
            else
            {
                ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen3SigTestVersion"));
            }
            return true;
        }

        string strTemplateFile = "USB_SJ";
        /// <summary>
        /// Its unit depends on which code wrote it last: UI from MeasureIntrinsicJitter, ps from
        /// MeasureIntrinsicJitter2, or seconds from the AgilentScope TIE branch.
        /// </summary>
        double m_dIntrinsicJitter = 0;
        /// <summary>
        /// A once-only flag shared by both intrinsic-jitter methods and the autoset in
        /// GetMeasurement. Nothing in this class resets it.
        /// </summary>
        bool bFirstAutoScale = false;
        /// <summary>
        /// Limits the TIE-branch intrinsic measurement to the first call. ActionAfterScopeSetupFile
        /// declares its own local iCount and does not use this field.
        /// </summary>
        int iCount = 0;
    }
}
