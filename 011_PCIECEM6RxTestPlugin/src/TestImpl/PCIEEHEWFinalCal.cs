/*
 * Supplies the setting and measurement steps of a CalMultipleVarMethod calibration: it sets BERT
 * amplitude and SJ, and it measures EH and EW by averaging SigTest runs. GetEyeHeightMeasurement
 * autoscales the scope and picks a CTLE template from the report's optimization results and the
 * data rate. It also sets the averaging count and fills the EH and EW caches together, and
 * GetEyeWidthMeasurement reuses that count and those caches. Initialization configures the BERT
 * and signal path and needs an earlier DM optimization result. The setters count read-back
 * settings that repeat, and these counts are cleared after each result match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.EquipmentLib;
using IxraTra.TestImplementation;
namespace PCIECEM6RxTestPlugin.TestImpl
{
    using AppFrameWork.ControlObjects;
    public class PCIEEHEWFinalCal : CalMultipleVarMethod
    {
        /// <summary>
        /// Keys are read-back settings formatted to two decimals and values count how often each
        /// was reached since the last result match; a key that reaches 3 makes the setter step to a
        /// lower value.
        /// </summary>
        private Dictionary<string, int> DicAmplitudeSettingCount = new Dictionary<string, int>();
        private Dictionary<string, int> DicSJSettingCount = new Dictionary<string, int>();
        private double dMaximumSjSetting = 9e36;
        private double dMinimumSjSetting = -9e36;
        /// <summary>
        /// Amplitude bounds default to ±9e36, so with these values the maximum check in
        /// SetBERTAmplitude cannot trigger once the request is capped at 700.
        /// </summary>
        private double dMaximumAmplitudeSetting = 9e36;
        private double dMinimumAmplitudeSetting = -9e36;
        PCIECEMStandardCalMethod m_oStandardCalObject = new PCIECEMStandardCalMethod();
        /// <summary>
        /// These hold the last averaged EH in V and EW in ps. GetEyeHeightMeasurement fills both in
        /// one pass, and both getters return them on their cached paths.
        /// </summary>
        private double dCurrentEHMeasurement = 0;
        private double dCurrentEWMeasurement = 0;
        /// <summary>
        /// Read from the DMOptimization result in Initialization and used to set the DM output
        /// level.
        /// </summary>
        private double dCurrentDMSetting = 0;
        private double dCurrentDMValue = 0;
        /// <summary>
        /// Number of SigTest runs that are averaged. GetEyeHeightMeasurement sets it and
        /// GetEyeWidthMeasurement uses it unchanged, so EW averages 3 runs until an EH measurement
        /// has run.
        /// </summary>
        int iAverageCount = 3;
        public string strImage = "";
        bool bFirstRun = true;
        double dLastSJ = 0;
        /// <summary>
        /// Counts amplitude requests above dMaximumAmplitudeSetting; it drives the scaled setting
        /// used from the third such request on.
        /// </summary>
        int iCountMaxCount = 0;

        /// <summary>
        /// On Beltara scopes each raw channel is measured at 0.2 V/div, then rescaled so that 1.2 times
        /// the peak-to-peak span fills ten divisions. For example, with 0.8 V peak-to-peak the
        /// scale is 0.096 V/div divided by dFinalScaleFactor. Other scopes use AutoSet on each raw
        /// channel and the first process channel.
        /// </summary>
        public void AutoScale()
        {
            IOscilloscope oScope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                for (int i = 0; i < lRawChannel.Count; i++)
                {
                    oScope.WriteCmd("MEASUrement:MEAS1:SOURCE1 CH" + lRawChannel[i].ToString());
                    oScope.WriteCmd("MEASUrement:MEAS2:SOURCE1 CH" + lRawChannel[i].ToString());
                    oScope.WriteCmd("MEASUrement:MEAS1:Type MAXIMUM");
                    oScope.WriteCmd("MEASUrement:MEAS2:Type MINI");
                    oScope.WriteCmd("MEASUrement:MEAS1:STATE ON");
                    oScope.WriteCmd("MEASUrement:MEAS2:STATE ON");
                    oScope.SetVerticalScalePerDiv(lRawChannel[i], 0.2);
                    // Clearing, then one single acquisition and a wait, makes the MAX and MINI
                    // readings come from a capture taken at the 0.2 V/div scale.
                    oScope.Clear();
                    oScope.RunSingle();
                    oScope.Wait();
                    double dMax = oScope.GetMeasurement("MAX");
                    double dMin = oScope.GetMeasurement("MINI");
                    double dtotal = dMax - dMin;
                    oScope.SetVerticalScalePerDiv(lRawChannel[i], 1.2 * (dtotal / 10.0) / PCIECEMStandardCalMethod.dFinalScaleFactor);
                    oScope.WriteCmd("MEASUrement:MEAS1:STATE OFF");
                    oScope.WriteCmd("MEASUrement:MEAS2:STATE OFF");
                }
            }
            else
            {
                for (int i = 0; i < lRawChannel.Count; i++)
                {
                    oScope.AutoSet(lRawChannel[i].ToString());
                }
                // Only the first process channel is auto-set, so lProcessChannel must hold at
                // least one entry.
                oScope.AutoSet(lProcessChannel[0]);
            }
        } 

        public double GetEyeHeightMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = false;
            // The relation flag above is set to false even on the cached path (EW sets it to
            // true). Once bFoundAllGold is set, the last averaged EH is returned with no new
            // measurement.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEHMeasurement;
            }
            // A fresh measurement rescales the scope and zeroes both sums, which the loop below
            // then fills.
            AutoScale();
            dCurrentEHMeasurement = 0;
            dCurrentEWMeasurement = 0;

            string optEQString = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
            string testCond = "FinalISICalibration";
            // With a custom final ISI trace or with Gen5/Gen6, Optimized EQ comes from
            // EQOptimization; otherwise it comes from FinalISICalibration.
            if (FWAppObj.GetProperty("CustomFinalISITrace") == "True" || PCIECEMStandardCalMethod.IsGen5Gen6())
                testCond = "EQOptimization";

            string optCTLEString = ReportModuleObj.ResultReport.GetResultValue(testCond,  "Optimized EQ", "");
            string strFoder = (@"PCIE_4_0_RX_CAL\PCIe_4_16G_Rx_CAL_CTLE_");
            // For the Gen4 name, '.' becomes 'p' and ' dB' becomes 'dB'; for example, '7.5 dB'
            // gives PCIE_4_0_RX_CAL\PCIe_4_16G_Rx_CAL_CTLE_7p5dB.
            string typeTemplPath = strFoder + optCTLEString.Replace(".", "p").Replace(" dB","dB");
            if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                strFoder = (@"PCIE_5_0_RX_CAL\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n");
                // The Gen5 name keeps any decimal point; for example, '10 dB' gives
                // ...Rev_0p7_CTLE_n10dB.
                typeTemplPath = strFoder + optCTLEString.Replace(" dB", "dB");
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    // When IsSigTest6 is set, the name is just the integer dB, so '10 dB' gives
                    // 10dB_CTLE; int.Parse throws FormatException for a fractional value such as
                    // 7.5.
                    typeTemplPath = int.Parse(optCTLEString.Replace("dB","").Trim())+ "dB_CTLE";
                }
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                strFoder = (@"PCIE_6_0_RX_CAL\PCIe_6_64G_Rx_CAL_Rev_0p7_CTLE_n");
                typeTemplPath = strFoder + optCTLEString.Replace(" dB", "dB");
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    typeTemplPath = int.Parse(optCTLEString.Replace("dB", "").Trim()) + "dB_CTLE";
                }
            }

            // Parallel runs use one acquisition. Otherwise SigTestAcquisition must parse as an
            // integer or the exception propagates, and EHEWSigTestN overrides it when that parses;
            // if it fails, the SigTestAcquisition count stays.
            if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
            {
                iAverageCount = 1;
            }
            else
            {
                iAverageCount = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                try
                {
                    iAverageCount = int.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                }
                catch (Exception)
                {
                }
            }
            // Each pass runs one SigTest measurement and adds to both sums; index 0 is logged as
            // EH in V and index 1 as EW in ps.
            for (int i = 0; i < iAverageCount; i++)
            {
                FWAppObj.UpdateRunStats("Running Sigtest with template " + typeTemplPath + "\n");
                List<double> lMeasurements;
                // 2,000,000 UI is used when NumberOfUI is missing or not a number.
                double dNumberOfUI = 2000000.0;
                try
                {
                    dNumberOfUI = double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                }
                catch (Exception)
                {
                }
                lMeasurements = m_oStandardCalObject.GetEWEHSigTestMeasurement(typeTemplPath, false, 0, dNumberOfUI, true);
                dCurrentEHMeasurement += lMeasurements[0];
                dCurrentEWMeasurement += lMeasurements[1];
                FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + lMeasurements[0].ToString() + "V\n");
                FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + lMeasurements[1].ToString() + "ps\n");
            }
            // The sums become means, so EH runs of 0.010, 0.012 and 0.014 give 0.012. A count of 0
            // skips the loop, and 0/0 leaves both values as NaN.
            dCurrentEHMeasurement /= iAverageCount;
            dCurrentEWMeasurement /= iAverageCount;
            FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
            FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
            return dCurrentEHMeasurement;
        }

        /// <summary>
        /// Caps the request at 700, applies it, then reads back the actual amplitude and keys it to
        /// two decimals to find repeats.
        /// </summary>
        public void SetBERTAmplitude(double dSetting)
        {
            IBertScope oBert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            if (dSetting > 700)
                dSetting = 700;
            // Above the maximum, the first two such requests pass unchanged; from the third on,
            // the request becomes iCountMaxCount × 0.95 × maximum, for example 2 × 0.95 × 300 =
            // 570.
            if (dSetting > dMaximumAmplitudeSetting)
            {
                if (iCountMaxCount > 1)
                    dSetting = iCountMaxCount*0.95*dMaximumAmplitudeSetting;
                iCountMaxCount++;
            }
            m_oStandardCalObject.SetAmplitude(dSetting);
            double dCurrentSetting = m_oStandardCalObject.GetAmplitude();
            string strSetting = dCurrentSetting.ToString("F2");
            // A read-back value seen for the first time is counted once and left as set.
            if (!DicAmplitudeSettingCount.ContainsKey(strSetting))
            {
                DicAmplitudeSettingCount.Add(strSetting, 1);
            }
            else
            {
                // A repeat raises the count. At 3 the key moves to the read-back minus 10 (added
                // with count 0 if new), and the next pass raises that key. For example, when
                // 400.00 is reached a third time, it hits 3, 390.00 goes to 1 and the loop stops;
                // since the new key is always read-back minus 10, at most one step is taken.
                for (int i = 0; i < 5; i++)
                {
                    DicAmplitudeSettingCount[strSetting] = DicAmplitudeSettingCount[strSetting] + 1;
                    if (DicAmplitudeSettingCount[strSetting] >= 3)
                    {
                        strSetting = (dCurrentSetting - 10).ToString("F2");
                        if (!DicAmplitudeSettingCount.ContainsKey(strSetting))
                            DicAmplitudeSettingCount.Add(strSetting, 0);
                    }
                    else
                        break;
                }
                // Every repeat re-applies the key value: the rounded read-back if its count stayed
                // below 3, otherwise the read-back minus 10.
                m_oStandardCalObject.SetAmplitude(double.Parse(strSetting));
            }
        }

        /// <summary>
        /// Uses the same repeat scheme as SetBERTAmplitude for SJ in UI, but with no cap, and the
        /// step is taken from the requested value rather than the read-back.
        /// </summary>
        public void SetBERTSJ(double dSetting)
        {
            IBertScope oBert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            FWDebug.PrintLine("Set SJ = " + dSetting.ToString());
            oBert.SetSjInUI(dSetting);
            string strSetting = oBert.GetCurrentSjInUI().ToString("F2");
            if (!DicSJSettingCount.ContainsKey(strSetting))
            {
                DicSJSettingCount.Add(strSetting, 1);
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    DicSJSettingCount[strSetting] = DicSJSettingCount[strSetting] + 1;
                    if (DicSJSettingCount[strSetting] >= 3)
                    {
                        // The step is 0.008 UI below the request, floored at 0 and rounded to two
                        // decimals. A request of 0.30 gives 0.292, keyed 0.29, and a request of
                        // 0.005 gives 0.00.
                        double dNewSet = dSetting - 0.008;
                        if (dNewSet < 0)
                            dNewSet = 0;
                        strSetting = dNewSet.ToString("F2");
                        if (!DicSJSettingCount.ContainsKey(strSetting))
                            DicSJSettingCount.Add(strSetting, 0);
                    }
                    else
                        break;
                }
                // Every repeat re-sends the key value, which is either the rounded read-back or
                // the stepped request.
                oBert.SetSjInUI(double.Parse(strSetting));
            }
        }

        public double GetEyeWidthMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = true;
            // The relation flag above is set to true; once bFoundAllGold is set, the cached EW is
            // returned.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEWMeasurement;
            }
            // A new SigTest run happens only once LinearRegressY holds points; until then the EW
            // from the last GetEyeHeightMeasurement is returned. This branch skips AutoScale and
            // reuses that call's iAverageCount.
            if (((StandardCalibration)Calibration).LinearRegressY.Count != 0)
            {
                dCurrentEHMeasurement = 0;
                dCurrentEWMeasurement = 0;

                string optEQString = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                string testCond = "FinalISICalibration";
                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True" || PCIECEMStandardCalMethod.IsGen5Gen6())
                    testCond = "EQOptimization";

                string optCTLEString = ReportModuleObj.ResultReport.GetResultValue(testCond, "Optimized EQ", "");
                string strFoder = (@"PCIE_4_0_RX_CAL\PCIe_4_16G_Rx_CAL_CTLE_");
                string typeTemplPath = strFoder + optCTLEString.Replace(".", "p").Replace(" dB", "dB");

                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    strFoder = (@"PCIE_5_0_RX_CAL\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n");
                    typeTemplPath = strFoder + optCTLEString.Replace(" dB", "dB");
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // For Gen6 this path uses the PCIE_6_0_RX_CAL folder, as in
                    // GetEyeHeightMeasurement.
                    strFoder = (@"PCIE_6_0_RX_CAL\PCIe_6_64G_Rx_CAL_Rev_0p7_CTLE_n");
                    typeTemplPath = strFoder + optCTLEString.Replace(" dB", "dB");
                }

                // Unlike the EH path, this override applies at any data rate and adds a
                // CEM_RXCal\CTLE_Static_ prefix, so '10 dB' gives CEM_RXCal\CTLE_Static_10dB_CTLE.
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    typeTemplPath = "CEM_RXCal\\CTLE_Static_" + int.Parse(optCTLEString.Replace("dB", "").Trim()).ToString() + "dB_CTLE";
                }

                for (int i = 0; i < iAverageCount; i++)
                {
                    FWAppObj.UpdateRunStats("Running Sigtest with template " + typeTemplPath + "\n");
                    List<double> lMeasurements;
                    double dNumberOfUI = 2000000.0;
                    try
                    {
                        dNumberOfUI = double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                    }
                    catch (Exception)
                    {
                    }
                    lMeasurements = m_oStandardCalObject.GetEWEHSigTestMeasurement(typeTemplPath, false, 0, dNumberOfUI, true);
                    // Both sums are refilled here, so this call also updates the cached EH.
                    dCurrentEHMeasurement += lMeasurements[0];
                    dCurrentEWMeasurement += lMeasurements[1];
                    FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + lMeasurements[0].ToString() + "V\n");
                    FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + lMeasurements[1].ToString() + "ps\n");
                }
                dCurrentEHMeasurement /= iAverageCount;
                dCurrentEWMeasurement /= iAverageCount;
                FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
                FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
            }
            return dCurrentEWMeasurement;
        }

        public override void ActionAfterScopeSetupFile()
        {
            // The base handling runs first, and then the real-edge setting and cable de-embedding
            // are applied after it.
            base.ActionAfterScopeSetupFile();
            PCIECEMStandardCalMethod.SetRealEdge();
            m_oStandardCalObject.ApplyCableDeEmbed();
        }

        public override bool Initialization()
        {
            // Setup runs only while bFirstRun is true, in this order: base init, BERT, Rj filter,
            // calibrated preset, TP1 parameters, final ISI trace and then the DM output level.
            if (bFirstRun)
            {
                base.Initialization();
                m_oStandardCalObject.InitializeBERT();
                PCIECEMStandardCalMethod.SetRjFilter();
                m_oStandardCalObject.SetCalibratedPreset();
                m_oStandardCalObject.InitializeTP1Parameter();
                m_oStandardCalObject.SetFinalISITrace();
                try
                {
                    // A missing DMOptimization result comes back as an empty string, which
                    // double.Parse rejects. That, or any failure while applying the DM level, is
                    // rethrown as an AppFrameworkException asking for DM Optimization first.
                    dCurrentDMSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Setting", ""));
                    dCurrentDMValue = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Value", ""));
                    FWAppObj.UpdateRunStats("Set DM Setting to  " + dCurrentDMSetting.ToString() + "\n");
                    FWAppObj.UpdateRunStats("DM Value=" + dCurrentDMValue.ToString() + "\n");
                    m_oStandardCalObject.SetDMOutputLevel(dCurrentDMSetting, false);
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("DM Optmization must be run before this test.");
                }
            }
            return true;
        }

        public override void ActionAfterResultMatch()
        {
            base.ActionAfterResultMatch();
            // Clearing the repeat counters lets the next search revisit settings. The current
            // amplitude and SJ then become the initial settings on both this method and its
            // Calibration.
            DicAmplitudeSettingCount.Clear();
            DicSJSettingCount.Clear();
            FWDebug.PrintLine("Dictionary Cleared");
            m_lInitialSettings = new List<double> { m_oStandardCalObject.GetAmplitude(), BertScope.GetCurrentSjInUI() };
            Calibration.m_lInitialSettings = new List<double> { m_oStandardCalObject.GetAmplitude(), BertScope.GetCurrentSjInUI() };
        }

        public override bool CheckIfResultValidFunc(double dResult)
        {
            // Zero and negative results are rejected before the base check runs.
            if (dResult <= 0)
            {
                return false;
            }
            return base.CheckIfResultValidFunc(dResult);
        }
    }
}
