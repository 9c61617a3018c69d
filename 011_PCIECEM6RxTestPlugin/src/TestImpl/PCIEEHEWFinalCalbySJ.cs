/*
 * Supplies the setters and getters that a CalMultipleVarMethod calibration uses to tune BERT
 * amplitude and sinusoidal jitter against eye height (EH) and eye width (EW). Initialization must
 * run first: it sets up the BERT, the RJ filter, the calibrated preset, the TP1 parameters and the
 * ISI trace, then applies the DM level saved by an earlier DM optimization. Each eye getter runs
 * SigTest several times with a CTLE template chosen from the optimized EQ result and averages EH
 * and EW together. Both values are cached, and once the calibration reports all goals found,
 * either getter returns its cached value without measuring. After a result match, the current
 * amplitude and SJ are stored as the calibration's initial settings.
 */
using AppFrameWork;
using EquipmentLib;
using FenvoDex;
using IxraTra.TestImplementation;
using System;
using System.Collections.Generic;

namespace PCIECEM6RxTestPlugin.TestImpl
{
    public class PCIEEHEWFinalCalbySJ : CalMultipleVarMethod
    {
        #region Data members

        /// <summary>
        /// Limits start at ±9e36, beyond any real setting.
        /// </summary>
        private double dMaximumSjSetting = 9e36;
        private double dMinimumSjSetting = -9e36;
        private double dMaximumAmplitudeSetting = 9e36;
        private double dMinimumAmplitudeSetting = -9e36;
        PCIECEMStandardCalMethod m_oStandardCalObject = new PCIECEMStandardCalMethod();
        /// <summary>
        /// Last averaged EH in volts and EW in ps. Either getter refills both, and each getter
        /// returns its own value unchanged while all goals are found.
        /// </summary>
        double dCurrentEHMeasurement = 0;
        double dCurrentEWMeasurement = 0;
        /// <summary>
        /// Read from the DMOptimization results in Initialization; the setting is applied through
        /// SetDMOutputLevel.
        /// </summary>
        double dCurrentDMSetting = 0;
        double dCurrentDMValue = 0;
        /// <summary>
        /// Number of SigTest runs averaged per measurement. It is 3 until a getter replaces it from
        /// the application properties, and the new value persists across calls.
        /// </summary>
        int iAverageCount = 3;
        public string strImage = "";
        bool bFirstRun = true;
        private double dLastSJ = 0;
        /// <summary>
        /// Counts SetBERTAmplitude requests that exceed dMaximumAmplitudeSetting.
        /// </summary>
        private int iCountMaxCount = 0;
        #endregion
        /// <summary>
        /// On a Beltara scope, sizes each raw channel so the measured peak to peak fills the screen
        /// with margin; other scopes use their own autoset on every raw channel and then the first
        /// processed channel.
        /// </summary>
        public void AutoScale()
        {
            IOscilloscope scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

            // The Beltara branch measures each raw channel's maximum and minimum itself and
            // derives the scale from them, rather than using autoset.
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                for (int i = 0; i < lRawChannel.Count; ++i)
                {
                    scope.WriteCmd("MEASUrement:MEAS1:SOURCE1 CH" + lRawChannel[i].ToString());
                    scope.WriteCmd("MEASUrement:MEAS2:SOURCE1 CH" + lRawChannel[i].ToString());
                    scope.WriteCmd("MEASUrement:MEAS1:Type MAXIMUM");
                    scope.WriteCmd("MEASUrement:MEAS2:Type MINI");
                    scope.WriteCmd("MEASUrement:MEAS1:STATE ON");
                    scope.WriteCmd("MEASUrement:MEAS2:STATE ON");

                    // The first capture is taken at a fixed 0.2 per division. Clear, RunSingle and
                    // Wait make the max and min reads come from one new single acquisition.
                    scope.SetVerticalScalePerDiv(lRawChannel[i], 0.2);

                    scope.Clear();
                    scope.RunSingle();
                    scope.Wait();

                    double dMaxVal = scope.GetMeasurement("MAX");
                    double dMinVal = scope.GetMeasurement("MINI");
                    double dPeakToPeak = dMaxVal - dMinVal;

                    // Example: max 0.45 and min -0.35 give 0.8 peak to peak. With
                    // dFinalScaleFactor 1, the scale becomes 0.8 / 10 * 1.2 = 0.096 per division.
                    scope.SetVerticalScalePerDiv(lRawChannel[i], (dPeakToPeak / 10) * 1.2 / PCIECEMStandardCalMethod.dFinalScaleFactor);
                    // Both measurements are switched off after each channel. The next channel
                    // re-points their sources and switches them on again.
                    scope.WriteCmd("MEASUrement:MEAS1:STATE OFF");
                    scope.WriteCmd("MEASUrement:MEAS2:STATE OFF");
                }
            }
            else
            {
                for (int i = 0; i < lRawChannel.Count; ++i)
                {
                    scope.AutoSet(lRawChannel[i].ToString());
                }

                // The first processed channel is autoset only after every raw channel.
                scope.AutoSet(lProcessChannel[0]);
            }
        }

        public double GetEyeHeightMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = false;

            // InverseRelation is set before this early return, so it is false for EH even when the
            // cached value is returned without a new acquisition.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEHMeasurement;
            }
            else
            {
                // With no regression points yet, nothing is measured and the previous EH is
                // returned (0 if nothing has been measured).
                if (((StandardCalibration)Calibration).LinearRegressY.Count != 0)
                {
                    AutoScale();

                    dCurrentEHMeasurement = 0; dCurrentEWMeasurement = 0;
                    string strCurrentPres = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                    string strTrace = "FinalISICalibration";
                    // Only the exact text "True" switches the EQ source to EQOptimization. Any
                    // other value keeps FinalISICalibration.
                    if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                    {
                        strTrace = "EQOptimization";
                    }
                     
                    string strOptimizedEQ = ReportModuleObj.ResultReport.GetResultValue(strTrace, "Optimized EQ", "");
                    string strEQ = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                    // Example: an optimized EQ of "7.5 dB" becomes "7p5dB", giving the template
                    // PCIE_4_0_RX_CAL\PCIe_4_16G_Rx_CAL_CTLE_7p5dB.
                    string strTemplate = strEQ + strOptimizedEQ.Replace(".", "p").Replace(" dB", "dB");

                    // Parallel runs use one SigTest per measurement. Otherwise SigTestAcquisition
                    // must parse as an integer, or the exception leaves this method, and
                    // EHEWSigTestN overrides it whenever it parses.
                    if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
                    {
                        iAverageCount = 1;
                    }
                    else
                    {
                        iAverageCount = Int32.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                        try
                        {
                            iAverageCount = Int32.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                        }
                        catch(Exception e)
                        { }
                    }

                    for (int i = 0; i < iAverageCount; i++)
                    {
                        FWAppObj.UpdateRunStats("Running Sigtest with template " + strTemplate + "\n");
                        double dTotalUIs = 2000000;

                        try
                        {
                            // NumberOfUI overrides the 2,000,000 UI default only when it parses as
                            // a number; a missing or bad value keeps the default.
                            dTotalUIs = Double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                        }
                        catch (Exception e)
                        { }
                        // Index 0 is EH in volts and index 1 is EW in ps, as the log lines show.
                        // Both are summed for averaging.
                        List<double> lEHEW = m_oStandardCalObject.GetEWEHSigTestMeasurement(strTemplate, false, 0, dTotalUIs, true);
                        dCurrentEHMeasurement += lEHEW[0];
                        dCurrentEWMeasurement += lEHEW[1];
                        FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + lEHEW[0].ToString() + "V\n");
                        FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + lEHEW[1].ToString() + "ps\n");
                    }
                    // The sums become means. A count of 0 skips the loop, and 0/0 gives NaN for
                    // both values.
                    dCurrentEHMeasurement /= iAverageCount;
                    dCurrentEWMeasurement /= iAverageCount;
                    FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
                    FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
                }
                return dCurrentEHMeasurement;
            }
        }
        public void SetBERTAmplitude(double dSetting)
        {
            IBertScope bert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            // Requests above 700 are capped at 700 before the limit check.
            if (dSetting > 700)
                dSetting = 700;
            if (dSetting > dMaximumAmplitudeSetting)
            {
                if (iCountMaxCount > 1)
                {
                    dSetting = iCountMaxCount * 0.95 * dMaximumAmplitudeSetting;
                }
                iCountMaxCount++;
            }
            m_oStandardCalObject.SetAmplitude(dSetting);
        }

        public void SetBERTSJ(double dSetting)
        {
            IBertScope bert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            // SJ is set in UI, the same unit that ActionAfterResultMatch reads back.
            bert.SetSjInUI(dSetting);
        }

        public double GetEyeWidthMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = true;
            // EW is marked as an inverse relation. As with EH, the cached value is returned once
            // all goals are found.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEWMeasurement;
            }

            // Unlike the EH getter, this path neither autoscales nor requires regression points
            // before measuring.
            dCurrentEHMeasurement = 0; dCurrentEWMeasurement = 0;
            string strCurrentPres = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
            string strTrace = "FinalISICalibration";
            if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
            {
               strTrace = "EQOptimization";
            }
            string strOptimizedEQ = ReportModuleObj.ResultReport.GetResultValue(strTrace, "Optimized EQ", "");
            string strEQ = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
            string strTemplate = strEQ + strOptimizedEQ.Replace(".", "p").Replace(" dB", "dB");
            if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
            {
                iAverageCount = 1;
            }
            else
            {
                iAverageCount = Int32.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                try
                {
                    iAverageCount = Int32.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                }
                catch (Exception e)
                { }
            }
            for (int i = 0; i < iAverageCount; i++)
            {
                FWAppObj.UpdateRunStats("Running Sigtest with template " + strTemplate + "\n");
                double dTotalUIs = 2000000;

                try
                {
                    dTotalUIs = Double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                }
                catch (Exception e)
                { }

                List<double> lEHEW = m_oStandardCalObject.GetEWEHSigTestMeasurement(strTemplate, false, 0, dTotalUIs, true);
                           
                dCurrentEHMeasurement += lEHEW[0];
                dCurrentEWMeasurement += lEHEW[1];
                FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + lEHEW[0].ToString() + "V\n");
                FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + lEHEW[1].ToString() + "ps\n");
            }
            dCurrentEHMeasurement /= iAverageCount;
            dCurrentEWMeasurement /= iAverageCount;
            FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
            FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
            return dCurrentEWMeasurement;
        }

        public override void ActionAfterScopeSetupFile()
        {
            // The base setup file handling runs first, so cable de-embedding is applied on top of
            // the loaded scope setup.
            base.ActionAfterScopeSetupFile();
            m_oStandardCalObject.ApplyCableDeEmbed();
        }


        public override bool Initialization()
        {
            // All setup runs only while bFirstRun is true; the method returns true either way.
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
                    // A missing DM result comes back as the "" default, which double.Parse
                    // rejects. That failure, or any exception from SetDMOutputLevel, is rethrown
                    // as the DM Optimization prerequisite error.
                    dCurrentDMSetting = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Setting", ""));
                    dCurrentDMValue = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Value", ""));
                    FWAppObj.UpdateRunStats("Set DM Setting to  " + dCurrentDMSetting.ToString() + "\n");
                    FWAppObj.UpdateRunStats("DM Value=" + dCurrentDMValue.ToString() + "\n");
                    m_oStandardCalObject.SetDMOutputLevel(dCurrentDMSetting, false);
                }
                catch (Exception e)
                { throw new AppFrameworkException("DM Optmization must be run before this test."); }

            }
            return true;
        }

        public override void ActionAfterResultMatch()
        {
            base.ActionAfterResultMatch();
            // Amplitude comes first and SJ in UI second, matching the two variables that this
            // class's setters change.
            Calibration.m_lInitialSettings = new List<double> { m_oStandardCalObject.GetAmplitude(), BertScope.GetCurrentSjInUI() };
        }

    }
}
