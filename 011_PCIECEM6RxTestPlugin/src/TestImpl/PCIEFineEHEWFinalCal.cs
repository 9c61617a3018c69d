/*
 * Provides the amplitude and SJ setters and the EH/EW getters that a CalMultipleVarMethod
 * calibration drives. EH and EW come from averaged SigTest runs with a CTLE template built from
 * the optimized EQ result. Initialization must run first: it prepares the BERT, RJ filter, preset,
 * TP1 parameters and ISI trace, and it fails unless a DM optimization result exists. Each getter
 * refills both cached values, which are returned untouched once all goals are found. The EH getter
 * also autoscales the scope and sets the SigTest run count; the EW getter measures only after
 * regression points exist, and it reuses the run count already stored.
 */
using AppFrameWork;
using EquipmentLib;
using FenvoDex;
using IxraTra.TestImplementation;
using System;
using System.Collections.Generic;

namespace PCIECEM6RxTestPlugin.TestImpl
{
    public class PCIEFineEHEWFinalCal : CalMultipleVarMethod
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
        /// Cached averages: EH in volts, EW in ps, both filled together by either getter.
        /// </summary>
        double dCurrentEHMeasurement = 0;
        double dCurrentEWMeasurement = 0;
        double dCurrentDMSetting = 0;
        double dCurrentDMValue = 0;
        /// <summary>
        /// The run count is 3 until the EH getter replaces it. The EW getter never changes it, so
        /// it uses 3 or the last count that the EH getter set.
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
        /// Same Beltara max/min scaling (10 divisions plus 20% headroom, over dFinalScaleFactor) or
        /// autoset per channel as the other final calibration.
        /// </summary>
        public void AutoScale()
        {
            IOscilloscope scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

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

                    // Each channel is captured once at 0.2 per division, and that single
                    // acquisition supplies the max and min reads.
                    scope.SetVerticalScalePerDiv(lRawChannel[i], 0.2);

                    scope.Clear();
                    scope.RunSingle();
                    scope.Wait();

                    double dMaxVal = scope.GetMeasurement("MAX");
                    double dMinVal = scope.GetMeasurement("MINI");
                    double dPeakToPeak = dMaxVal - dMinVal;

                    // Example: a peak to peak of 0.5 with dFinalScaleFactor 2 gives 0.5 / 10 * 1.2
                    // / 2 = 0.03 per division.
                    scope.SetVerticalScalePerDiv(lRawChannel[i], (dPeakToPeak / 10) * 1.2 / PCIECEMStandardCalMethod.dFinalScaleFactor);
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

                // Other scopes autoset every raw channel, then the first processed channel.
                scope.AutoSet(lProcessChannel[0]);
            }
        }

        public double GetEyeHeightMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = false;

            // When all goals are found, the last EH is returned and the scope is left untouched.
            // InverseRelation has already been set to false.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEHMeasurement;
            }
           
                // Without the regression-point check, every call that reaches here autoscales and
                // measures, including the first.
                AutoScale();

                dCurrentEHMeasurement = 0; dCurrentEWMeasurement = 0;
                string strCurrentPres = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                string strTrace = "FinalISICalibration";
                // Only the exact text "True" takes the EQ from EQOptimization instead of
                // FinalISICalibration.
                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                {
                    strTrace = "EQOptimization";
                }

                string strOptimizedEQ = ReportModuleObj.ResultReport.GetResultValue(strTrace, "Optimized EQ", "");
                string strEQ = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";
                // Example: "3.0 dB" becomes "3p0dB", so the template ends in CTLE_3p0dB. An empty
                // EQ result leaves only the prefix.
                string strTemplate = strEQ + strOptimizedEQ.Replace(".", "p").Replace(" dB", "dB");

                // A parallel run forces one SigTest. Otherwise an unparseable SigTestAcquisition
                // throws out of the method, and a parseable EHEWSigTestN takes precedence over it.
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
                    // The 2,000,000 UI default holds unless NumberOfUI parses as a number.
                    double dTotalUIs = 2000000;

                    try
                    {
                        dTotalUIs = Double.Parse(FWAppObj.GetProperty("NumberOfUI"));
                    }
                    catch (Exception e)
                    { }
                    // Index 0 is EH in volts and index 1 is EW in ps; both are accumulated for the
                    // average.
                    List<double> lEHEW = m_oStandardCalObject.GetEWEHSigTestMeasurement(strTemplate, false, 0, dTotalUIs, true);
                    dCurrentEHMeasurement += lEHEW[0];
                    dCurrentEWMeasurement += lEHEW[1];
                    FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + lEHEW[0].ToString() + "V\n");
                    FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + lEHEW[1].ToString() + "ps\n");
                }
                // A run count of 0 leaves both sums at 0, and 0/0 then gives NaN.
                dCurrentEHMeasurement /= iAverageCount;
                dCurrentEWMeasurement /= iAverageCount;
                FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
                FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");

                return dCurrentEHMeasurement;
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
            // SJ is applied in UI, the unit that ActionAfterResultMatch reads back.
            bert.SetSjInUI(dSetting);
        }

        public double GetEyeWidthMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = true;
            // EW is marked as an inverse relation before either early return.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEWMeasurement;
            }
            // Until the calibration has regression points, the cached EW is returned without any
            // acquisition, and the scope is not autoscaled.
            if (((StandardCalibration)Calibration).LinearRegressY.Count == 0)
                return dCurrentEWMeasurement;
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
            // The loop runs iAverageCount times using the value already in the field, since this
            // getter does not read the run-count properties.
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
            // This averaging also overwrites the cached EH with the value from this pass.
            dCurrentEHMeasurement /= iAverageCount;
            dCurrentEWMeasurement /= iAverageCount;
            FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
            FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
            return dCurrentEWMeasurement;
        }

        public override void ActionAfterScopeSetupFile()
        {
            base.ActionAfterScopeSetupFile();
            // De-embedding is applied after the base has handled the scope setup file.
            m_oStandardCalObject.ApplyCableDeEmbed();
        }


        public override bool Initialization()
        {
            // All setup is guarded by bFirstRun, and true is returned whether or not it ran.
            if (bFirstRun)
            {
                // Order: base initialization, BERT, RJ filter, calibrated preset, TP1 parameters
                // and final ISI trace, then the DM level.
                base.Initialization();
                m_oStandardCalObject.InitializeBERT();
                PCIECEMStandardCalMethod.SetRjFilter();
                m_oStandardCalObject.SetCalibratedPreset();
                m_oStandardCalObject.InitializeTP1Parameter();
                m_oStandardCalObject.SetFinalISITrace();

                try
                {
                    // A missing DMOptimization result yields "", which double.Parse rejects. That
                    // failure, or any failure in SetDMOutputLevel, becomes the prerequisite error.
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
            // The initial settings are stored with amplitude first and SJ in UI second.
            Calibration.m_lInitialSettings = new List<double> { m_oStandardCalObject.GetAmplitude(), BertScope.GetCurrentSjInUI() };
        }

    }
}
