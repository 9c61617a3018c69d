/*
 * Calibrates eye height and eye width for the receiver test: it measures the eye with SigTest runs
 * while the base calibration class drives the settings. Initialization prepares the BERT, applies
 * preset P7 and the stored DM level, and fails if DM calibration has left no usable result.
 * GetEyeHeightMeasurement and GetEyeWidthMeasurement share the EH and EW fields and the averaging
 * count. Each method fills both values, and once the calibration reports all gold values found,
 * both return the last values without measuring. AutoScale resizes scope channels from a single
 * max/min acquisition.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AppFrameWork;
using AppFrameWork.TestImplementation;
using IxraTra.TestImplementation;
using Newtonsoft.Json;


namespace PCIECEM6RxTestPlugin.TestImpl
{
    class EyeResult
    {
        public double dMeasuredEH;
        public double dMeasuredEW;
        public double dEyeWidthSetting;
        public double dEyeHeightSetting;
        public string strImage;
    }
    public class PCIEGen3EHEWFinalCal : CalMultipleVarMethod
    {
        /// <summary>
        /// Picks the card or system template from the DeviceType property. The measurement methods
        /// use it only when DataRate is "Gen3_8G", joined to "PCIE_3_0_RX_CAL" with a backslash,
        /// and pass an empty template otherwise.
        /// </summary>
        public string GetTemplateFile()
        {
            if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                return "PCIE_3_8GB_CEM_Rx_CARD_CAL";
            else
                return "PCIE_3_8GB_CEM_Rx_SYS_CAL";
        }

        public void AutoScale()
        {
            IOscilloscope scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            // Only Beltara scopes are rescaled. Other scope libraries keep their current scales.
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                // For each channel, reads max and min from one single-shot acquisition at 0.2 per
                // division. It then sets the scale to 1.2 times peak-to-peak over 10 divisions,
                // divided by dFinalScaleFactor. Example: max 0.4 and min -0.4 give 0.8; with a
                // factor of 1 the scale is 0.096, so the signal covers about 8.3 divisions.
                for (int i = 0; i < lRawChannel.Count; ++i)
                {
                    scope.WriteCmd("MEASUrement:MEAS1:SOURCE1 CH" + lRawChannel[i].ToString());
                    scope.WriteCmd("MEASUrement:MEAS2:SOURCE1 CH" + lRawChannel[i].ToString());
                    scope.WriteCmd("MEASUrement:MEAS1:Type MAXIMUM");
                    scope.WriteCmd("MEASUrement:MEAS2:Type MINI");
                    scope.WriteCmd("MEASUrement:MEAS1:STATE ON");
                    scope.WriteCmd("MEASUrement:MEAS2:STATE ON");
                    scope.SetVerticalScalePerDiv(lRawChannel[i], 0.2);
                    scope.Clear();
                    scope.RunSingle();
                    scope.Wait();
                    double dMax = scope.GetMeasurement("MAX");
                    double dMin = scope.GetMeasurement("MINI");
                    double dPP = dMax - dMin;
                    scope.SetVerticalScalePerDiv(lRawChannel[i], 1.2 * (dPP / 10.0) / PCIECEMStandardCalMethod.dFinalScaleFactor);
                    scope.WriteCmd("MEASUrement:MEAS1:STATE OFF");
                    scope.WriteCmd("MEASUrement:MEAS2:STATE OFF");
                }
            }
        }
        
        public double GetEyeHeightMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = true;
            // InverseRelation is set to true on every call, before this check. Once all gold
            // values are found, the cached EH is returned without a SigTest run.
            if (Calibration.bFoundAllGold)
            {
                return dCurrentEHMeasurement;
            }
            // A new measurement runs only when the regression already has points or the method is
            // "Find Best"; otherwise the previous EH is returned.
            if (((StandardCalibration)Calibration).LinearRegressY.Count != 0 || strMethod == "Find Best")
            {
                dCurrentEHMeasurement = 0;
                dCurrentEWMeasurement = 0;
                string strTmp = "";
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    strTmp = strSigTechnology + "\\" + GetTemplateFile();
                }

                // The run count comes from SigTestAcquisition, and int.Parse throws on a
                // non-numeric value. A count of 0 skips the loop, and 0/0 makes both averages NaN.
                iAverageCount = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                for (int i = 0; i < iAverageCount; i++)
                {
                    FWAppObj.UpdateRunStats("Running Sigtest with template " + strTmp+"\n");
                    var dValue = m_oStandardCalObject.GetEWEHSigTestMeasurement(strTmp);
                    dCurrentEHMeasurement += dValue[0];
                    dCurrentEWMeasurement += dValue[1];
                    // If either running sum goes negative, both sums restart at 0, but the
                    // division still uses the full count. Example: EH runs of 0.05 then -0.08 sum
                    // to -0.03, which resets to 0, so the average is 0.
                    if (dCurrentEHMeasurement < 0 || dCurrentEWMeasurement < 0)
                    {
                        dCurrentEHMeasurement = 0;
                        dCurrentEWMeasurement = 0;
                    }
                    FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + dValue[0].ToString() + "V\n");
                    FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + dValue[1].ToString() + "ps\n");
                }
                dCurrentEHMeasurement /= iAverageCount;
                dCurrentEWMeasurement /= iAverageCount;
                // Per-run values are always logged; the averaged summary is logged only when the
                // method is not "Find Best".
                if (strMethod != "Find Best")
                {
                    FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
                    FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
                }
            }
            return dCurrentEHMeasurement;
        }

        public override void ActionAfterScopeSetupFile()
        {
            PCIECEMStandardCalMethod.SetRealEdge();
            m_oStandardCalObject.ApplyCableDeEmbed();
        }

        public void SetDMOutputLevel(double dSetting)
        {
            m_oStandardCalObject.SetDMOutputLevel(dSetting, false);
        }

        public double GetDMOutputLevel()
        {
            return m_oStandardCalObject.GetDMOutputLevel();
        }

        public double GetEyeWidthMeasurement()
        {
            ((StandardCalibration)Calibration).InverseRelation = true;

            // Apart from the all-gold case, this method measures on every call, with no regression
            // check, and it also overwrites the cached EH.
            if (Calibration.bFoundAllGold)
            {
                return this.dCurrentEWMeasurement;
            }
            bool isParellel = true;
            dCurrentEHMeasurement = 0;
            dCurrentEWMeasurement = 0;
            string strTmp = "";
            
            if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                strTmp = strSigTechnology + "\\" + GetTemplateFile();
            }


            // With parallel SigTest runs enabled, one acquisition is taken. The count lands in the
            // shared iAverageCount field, which GetEyeHeightMeasurement re-reads from the property
            // on its next call.
            if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
                iAverageCount = 1;
            else
                iAverageCount = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));

            for (int i = 0; i < iAverageCount; i++)
            {
                FWAppObj.UpdateRunStats("Running Sigtest with template " + strTmp + "\n");
                var dValue = m_oStandardCalObject.GetEWEHSigTestMeasurement(strTmp);
                dCurrentEHMeasurement += dValue[0];
                dCurrentEWMeasurement += dValue[1];
                if (dCurrentEHMeasurement < 0 || dCurrentEWMeasurement < 0)
                {
                    dCurrentEHMeasurement = 0;
                    dCurrentEWMeasurement = 0;
                }
                FWAppObj.UpdateRunStats("EH " + (i + 1).ToString() + " = " + dValue[0].ToString() + "V\n");
                FWAppObj.UpdateRunStats("EW " + (i + 1).ToString() + " = " + dValue[1].ToString() + "ps\n");
            }
            dCurrentEHMeasurement /= iAverageCount;
            dCurrentEWMeasurement /= iAverageCount;
            if (strMethod != "Find Best")
            {
                FWAppObj.UpdateRunStats("\nMeasured EH = " + dCurrentEHMeasurement.ToString() + "V\n");
                FWAppObj.UpdateRunStats("Measured EW = " + dCurrentEWMeasurement.ToString() + "ps\n");
            }

            return dCurrentEWMeasurement;
        }

        public override bool Initialization()
        {
            // Sets up the BERT, preset P7, the TP1 parameters and intrinsic BUJ before applying
            // the DM level from the DMCalibration result.
            base.Initialization();
            m_oStandardCalObject.InitializeBERT();
            m_oStandardCalObject.SetPreset("P7", true);
            m_oStandardCalObject.InitializeTP1Parameter();

            PCIECEMStandardCalMethod.AddIntrinsicBUJ();

            try
            {
                // Any failure to read, parse or apply the stored DM setting, including an empty
                // result, is reported as DM Calibration not having been run.
                double dFinalDMLevel = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMCalibration", "Settings", ""));
                SetDMOutputLevel(dFinalDMLevel);
            }
            catch (Exception)
            {
                throw new AppFrameworkException("DM Calibration must be run before this test.");
            }
            return true;
        }
        string strMethod = "Find Best"; // Choosing it as a member variable so that it can run without extra messaging in either case.
        /// <summary>
        /// Helper used for BERT set-up, preset, DM level and SigTest measurements.
        /// </summary>
        PCIECEMStandardCalMethod m_oStandardCalObject = new PCIECEMStandardCalMethod();

        string strSigTechnology = "PCIE_3_0_RX_CAL";
        /// <summary>
        /// Shared by both measurement methods: each call refills both values, and they are returned
        /// as they are once all gold values are found.
        /// </summary>
        double dCurrentEHMeasurement = 0.0;
        double dCurrentEWMeasurement = 0.0;
        double dMaxRjSetting = 0.4;
        /// <summary>
        /// Overwritten before each measurement loop from SigTestAcquisition, or set to 1 for
        /// parallel runs in GetEyeWidthMeasurement.
        /// </summary>
        int iAverageCount = 3;
        public string strImage = "";
    }
}
