/*
 * Calibrates the BERT's differential-mode (DM) level so that SigTest eye height and eye width land
 * inside target windows. RunTest first prepares the BERT and scope. It then reads the launch
 * amplitude and 100 MHz Sj results that earlier calibrations wrote to the report, and steps
 * through three DM amplitudes, each turned into a setting through the DM calibration curve. For
 * each amplitude it rescales the scope channels, averages SigTest eye width and height, and plots
 * them, stopping at the first amplitude whose results are inside both windows. If none is, it
 * estimates a DM value by linear interpolation between the first and third points and reports
 * estimates instead. SetBertParam and GetBertParam route an Sj value to the first or second Sj
 * control, chosen by bExtraSj.
 */
using System;
using AppFrameWork;
using IxraTra;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Overrides the standard calibration method's BERT parameter hooks, its initialization and its
    /// test body.
    /// </summary>
    public class DMEyeOptimization : PCIECEMStandardCalMethod
    {
        public override void SetBertParam(double dSetting)
        {
            // A zero or negative request is clamped, so -3 is sent to the instrument as 0.
            if (dSetting <= 0)
            {
                dSetting = 0;
            }
            // bExtraSj chooses between the two Sj controls; nothing in this class sets it to true,
            // so here the first control is used.
            if ( ! bExtraSj)
            {
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjInUI(dSetting);
            }
            else
            {
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSj2InUI(dSetting);
            }
            
        }

        public override double GetBertParam()
        {
            if ( ! bExtraSj)
            {
                // Reads back from the same control that SetBertParam writes, so a value set and
                // then read refers to one Sj control.
                return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSjInUI();
            }
            else
            {
                return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).GetCurrentSj2InUI();
            }
        }
       /// <summary>
       /// No work is done here; all instrument setup happens inside RunTest.
       /// </summary>
       public override bool Initialization()
        {
            return true;    
        }

        /// <summary>
        /// Selects the second Sj control in SetBertParam and GetBertParam when true.
        /// </summary>
        private bool bExtraSj = false;
        int iTrialMaxCount = 1;
        public override bool RunTest()
        {
            // Any exception from the body is rewrapped here as an AppFrameworkException that
            // carries only the original message text.
            try
            {
                // Raises the scope's autoscale memory length before any acquisition in this run.
                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");

                //get eye hegith and eye widht to match
                bool bSj = true;
                
                bool bBreak = false;
                
                // Targets are copied from properties; the in-range check further down reads the
                // min/max properties directly rather than these copies.
                double dTgtEyeHeight = EyeheightToMatch;
                double dTgtEyeWidth = EyeWidthToMatch;
                double dTgtEyeWidthMin = EyeWidthToMatchMin;
                double dTgtEyeWidthMax = EyeWidthToMatchMax;
                double dTgtEyeHeightMin = EyeHeightToMatchMin;
                double dTgtEyeHeightMax = EyeHeightToMatchMax;

                // The IDs are fixed before the lookups, so later SetBertParam and GetBertParam
                // calls address the "BERT" instrument.
                BertID = "BERT";
                ScopeID = "Scope";
                
                Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

                IBertScope bS = BertScope;
                IOscilloscope osc = Scope;
                FWAppObj.UpdateRunStats("Initializing BERT\n");


                // Setup order: ISI trace, BERT initialization, calibrated preset, TP1 parameters,
                // RJ filter and calibrated DM are applied before the pattern and scope are
                // configured.
                SetFinalISITrace();
                FWAppObj.UpdateRunStats("Loading Bert Pattern File.\n");
                InitializeBERT();
                
                SetCalibratedPreset();
                InitializeTP1Parameter();

                // A static call on the base class, not tied to this instance.
                PCIECEMStandardCalMethod.SetRjFilter();

                SetCalibratedDM();

                


                // The compliance pattern is loaded after the BERT initialization and calibrated-DM
                // steps.
                BertPatternFile = "PCIE_Compliance";
                bS.LoadPatternFile(BertPatternFile);

                FWAppObj.UpdateRunStats("Defaulting Scope\n");
                // The scope is reset to defaults and then the named setup is recalled; the fixed
                // sleeps give the instrument time to settle between these steps.
                osc.DefaultSetup();
                System.Threading.Thread.Sleep(2000);
                string item2 = "SetupChannel";


                FWAppObj.UpdateRunStats("Loading Scope Setup File: " + item2 + "\n");
                osc.RecallSetup(item2);
                osc.Wait();
                System.Threading.Thread.Sleep(1000);
                SetupChannels();
                ApplyCableDeEmbed();

               
                osc.Wait();

                System.Threading.Thread.Sleep(2000);
                // One single acquisition is started before the DM sweep.
                osc.RunSingle();
                System.Threading.Thread.Sleep(1000);




                double dLastEyeHeight = -9e36;
                double dLastEyeWidth = 9e36;


                double dRETimeBE = 48.00;
                double dEETime = 50.00;


                double dMaxSetting = -0.5;



                // Three DM amplitudes in volts, ascending; entries 0 and 2 are also the two
                // endpoints used for interpolation when no point meets the targets.
                List<double> lOutputAmp = new List<double>() { 0.010, 0.015, 0.020 };



                List<double> lEyeWidth = new List<double>();

                try
                {


                    double dLaunchAmplitude = 0;

                    try
                    {
                        // The launch amplitude comes from an earlier calibration result and may be
                        // replaced by a report override; a missing or unparsable value stops the
                        // run with a request to run that calibration first.
                        dLaunchAmplitude =  Double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                        dLaunchAmplitude = GetReportOverrideValue("LaunchAmplitudeCal", dLaunchAmplitude);
                        
                    }
                    catch (System.Exception)
                    {
                        throw new AppFrameworkException("Please run launch amplitude calibration before running the test");
                        
                    }

                    
                    double dInitSj = 9e36;

                    try
                    {
                        // Uses the Sj result stored for the 100 MHz frequency; a parse failure
                        // throws, so the 9e36 default is never applied. It is set on the first Sj
                        // control directly, whatever bExtraSj holds.
                        dInitSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("PCIECEMSjCalibration", "Settings", "SjFrequency=SJ_100Mhz"));

                    }
                    catch (System.Exception)
                    {
                        throw new AppFrameworkException("Error in getting calibrated Sj, Please run Sj calibration.");
                        
                    }
                    BertScope.SetSjInUI(dInitSj);


                    // The launch amplitude is applied once, before the DM sweep, and is not
                    // changed inside it.
                    SetAmplitude(dLaunchAmplitude);

                    double dEyeWidth = 0;

                    double dTempEyeWidth = 0;
                    double dTempEyeHeight = 0;
                    double dEndEyeHeight = 0;



                    // Plot containers receive one point per amplitude tried, keyed by the
                    // amplitude string.
                    CalDataPlot ddmHeight = new CalDataPlot();
                    ddmHeight.Unit = "V";
                    ddmHeight.SettingUnit = "mV";

                    PlotChart pDm_EyeHeight = new PlotChart();
                    pDm_EyeHeight.TestTag = "DM Vs Eye Height";



                    CalDataPlot ddmWidth = new CalDataPlot();
                    ddmWidth.Unit = "ps";
                    ddmWidth.SettingUnit = "mV";

                    PlotChart pDm_EyeWidth = new PlotChart();
                    pDm_EyeWidth.TestTag = "DM Vs Eye Width";


                    double dEstHighEyeWidth = lOutputAmp[0];
                    double dEstLowEyeWidth = lOutputAmp[2];


                    // Tries the three amplitudes in order and leaves at the first one whose mean
                    // eye width and height are both within range.
                    for (int i = 0; i < 3; i++)
                    {
                        
                        double dDMSetting = 0;
                        try
                        {
                            // Converts the amplitude in volts to an instrument setting through the
                            // DM calibration curve; any failure stops the run with a request to
                            // run DM calibration.
                            dDMSetting = GetDMSettingFromCurve(lOutputAmp[i]);
                        }
                        catch (System.Exception)
                        {

                            throw new AppFrameworkException("Unable to get DM setting from Calibration plot. Please run DM Calibration before running this.");
                            
                        }


                        // The level is read back after it is set, so the logged and reported
                        // setting is the value the instrument holds.
                        SetDMOutputLevel(dDMSetting, false);
                        dDMSetting = GetDMOutputLevel();
                        FWAppObj.UpdateRunStats("DM Setting: " + dDMSetting.ToString() +"mV\n");
                        FWAppObj.UpdateRunStats("Actual DM: " + lOutputAmp[i].ToString() + "V\n");

                        FWAppObj.UpdateRunStats("Autoscaling waveform.\n");


                        // Raw channels are autoset, switched off, then rescaled by
                        // dVerticalScaleFactor / dFinalScaleFactor; for example, a factor of 0.8
                        // over 1.0 turns 100 mV/div into 80 mV/div.
                        for (int j = 0; j < lRawChannel.Count; j++)
                        {
                            osc.AutoSet(lRawChannel[j].ToString());
                        }


                        for (int j = 0; j < lRawChannel.Count; j++)
                        {
                            osc.SwitchOff(lRawChannel[j].ToString());
                        }

                        for (int j = 0; j < lRawChannel.Count; j++)
                        {
                            osc.SetVerticalScalePerDiv(lRawChannel[j], osc.GetVerticalScalePerDiv(lRawChannel[j]) * dVerticalScaleFactor / dFinalScaleFactor);
                        }

                        


                        // Processed channels get the same autoset and rescale and are the only
                        // ones left switched on.
                        for (int j = 0; j < lProcessChannel.Count; j++)
                        {
                            osc.AutoSet(lProcessChannel[j].ToString());
                        }

                        for (int j = 0; j < lProcessChannel.Count; j++)
                        {
                            osc.SetVerticalScalePerDiv(lProcessChannel[j], osc.GetVerticalScalePerDiv(lProcessChannel[j]) * dVerticalScaleFactor / dFinalScaleFactor);
                        }

                        for (int j = 0; j < lProcessChannel.Count; j++)
                        {
                            osc.SwitchOn(lProcessChannel[j]);
                        }

                        // Double Check with sigtest measurment

                        double dMeanEyeHeight = 0;
                        double dMeanEyeWidth = 0;

                        double dSigTestAccumEyeWidth = 0;
                        double dSigTestAccumEyeHeight = 0;


                        // Run count: 1 when parallel SigTest is enabled; otherwise
                        // SigTestAcquisition, replaced by EHEWSigTestN when that property parses
                        // as an integer. A count of 0 gives 0/0 averages, which are NaN and fail
                        // every range check.
                        int iSigTestCount = 3;

                        if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
                        {
                            iSigTestCount = 1;
                        }
                        else
                        {
                            iSigTestCount = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                            try
                            {
                                iSigTestCount = int.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                            }
                            catch (Exception) {
                                
                            }
                        }


                        for (int k = 0; k < iSigTestCount; k++)
                        {
                            double dMeanEW = 0;
                            double dMeanEH = 0;





                            try
                            {

                                string sFinalISISETUP = "FinalISICalibration";

                                // The EQ value is taken from the FinalISICalibration result, or
                                // from the EQOptimization result when a custom final ISI trace is
                                // enabled.
                                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                                {
                                    sFinalISISETUP = "EQOptimization";
                                }


                                string sISITraceEQ = ReportModuleObj.ResultReport.GetResultValue(sFinalISISETUP, "Optimized EQ", "");
                                string sTemplateSS = "PCIe_4_16G_Rx_CAL_CTLE_";


                                string sFinalISIBinPath = @"PCIE_4_0_RX_CAL\" + sTemplateSS;
                                // Builds the template path from the EQ text; for example, "7.5 dB"
                                // becomes "7p5 dB" and then "7p5dB", which gives
                                // PCIE_4_0_RX_CAL\PCIe_4_16G_Rx_CAL_CTLE_7p5dB.
                                string sFinalISIBinFile = sFinalISIBinPath + sISITraceEQ.Replace(".", "p").Replace(" dB", "dB");


                                FWAppObj.UpdateRunStats("Running Sigtest with template " + sFinalISIBinFile + "\n");



                                // The returned list holds eye width at index 0 and eye height at
                                // index 1.
                                List<double> lData = GetEWEHSigTestMeasurement(sFinalISIBinFile, false, 0, 2e6, true);
                                dMeanEW = lData[0];
                                dMeanEH = lData[1];


                                // The live view is updated only when SigTest produced an image
                                // path.
                                string sImageAddress = GetLastSigTestImage();
                                if (!string.IsNullOrEmpty(sImageAddress))
                                {
                                    AppFrameWork.FWAppObj.LiveUpdateImage("DM Optimization", sImageAddress);
                                }







                            }
                            catch (System.Exception)
                            {

                                // A failure in any single SigTest run aborts the whole
                                // calibration, not only the current amplitude.
                                throw new AppFrameworkException("Error in Running Sigtest in Final Eye Calibration Test");
                                
                            }


                            // Sums over all runs for this amplitude before averaging.
                            dSigTestAccumEyeWidth += dMeanEW;
                            dSigTestAccumEyeHeight += dMeanEH;

                            
                        }
                        dMeanEyeWidth = (dSigTestAccumEyeHeight / iSigTestCount);
                        dMeanEyeHeight = (dSigTestAccumEyeWidth / iSigTestCount);



                        // Each amplitude adds one point to both charts, and the live plots are
                        // refreshed after every point.
                        ddmHeight.AddData(lOutputAmp[i].ToString(), dMeanEyeHeight.ToString());
                        Control ctlDMHeightPlot = pDm_EyeHeight.GetChartPlotControl("Eye Height", "Setting (mV)", "Measured (V)", ddmHeight.lSettings, ddmHeight.lMeasured, MeasUnit);
                        FWAppObj.LiveUpdateFormControl("DM Vs Eye Height Calibration Plot", ctlDMHeightPlot);


                        ddmWidth.AddData(lOutputAmp[i].ToString(), dMeanEyeWidth.ToString());
                        Control ctlDMWidthPlot = pDm_EyeWidth.GetChartPlotControl("Eye Width", "Setting (mV)", "Measured (ps)", ddmWidth.lSettings, ddmWidth.lMeasured, MeasUnit);
                        FWAppObj.LiveUpdateFormControl("DM Vs Eye Width Calibration Plot", ctlDMWidthPlot);



                        // Keeps the first point (width in dEyeWidth, height in dTempEyeHeight) and
                        // the third point (width in dTempEyeWidth, height in dEndEyeHeight) as the
                        // interpolation endpoints.
                        if (i == 0)
                        {
                            dEyeWidth = dMeanEyeWidth;
                            dTempEyeHeight = dMeanEyeHeight;
                        }

                        if (i == (2))
                        {
                            dTempEyeWidth = dMeanEyeWidth;
                            dEndEyeHeight = dMeanEyeHeight;
                        }
                        

                        FWAppObj.UpdateRunStats("Eye WIdth = " + dMeanEyeWidth.ToString() + "\n");
                        FWAppObj.UpdateRunStats("Eye Height = " + dMeanEyeHeight.ToString() + "\n");

                        // Bounds are strict, so a value exactly equal to a min or max limit counts
                        // as out of range.
                        if (EyeWidthToMatchMin < dMeanEyeWidth && EyeWidthToMatchMax > dMeanEyeWidth)
                        {
                            if (EyeHeightToMatchMin < dMeanEyeHeight && EyeHeightToMatchMax > dMeanEyeHeight)
                            {

                                // Writes the measured values for the amplitude that met both
                                // windows; the break that follows leaves any higher amplitudes
                                // untried.
                                ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", dDMSetting, "mV", 0.001);
                                ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", lOutputAmp[i], "V", 0.001);
                                ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "True");

                                ReportModuleObj.ResultReport.WriteMeasValue("Final EH", dMeanEyeHeight, "V", 0.001);
                                ReportModuleObj.ResultReport.WriteMeasValue("Final EW", dMeanEyeWidth, "ps", 0.001);



                                // The final eye image is written only when a SigTest image path
                                // exists.
                                if(!string.IsNullOrEmpty(GetLastSigTestImage()))
                                    ReportModuleObj.ResultReport.WriteImage("Final Eye Diagram", GetLastSigTestImage());

                                FWAppObj.UpdateRunStats("EH and EW within Range\n");
                                bBreak = true;
                                break;

                            }
                        }
                    }

                    


                    // Reached only when the loop finished all three amplitudes without a match, so
                    // both endpoint pairs have been filled.
                    if (bBreak == false)
                    {
                        // bSj is set to true above and never changed, so this is the branch that
                        // runs.
                        if (bSj)
                        {
                            // Fits amplitude against eye height through points 0 and 2. For
                            // example, heights of 0.030 V and 0.010 V at 0.010 V and 0.020 V give
                            // slope -0.5 and intercept 0.025, so a target of 0.020 V yields 0.015
                            // V. Equal heights make the division non-finite rather than throwing.
                            double dSlope = (lOutputAmp[0] - lOutputAmp[2]) / (dTempEyeHeight - dEndEyeHeight);
                            double dIntercept = lOutputAmp[0] - dSlope * dTempEyeHeight;
                            double dEstDMSetting = dSlope * dTgtEyeHeight + dIntercept;
                            double dEstEyeHeight = dTgtEyeHeight;


                            // When the first point's height is below the minimum, or the third
                            // point's height is above the maximum, the estimate is pinned to that
                            // point's amplitude and measured height instead of the interpolated
                            // value.
                            if (dTempEyeHeight < dTgtEyeHeightMin)
                            {
                                dEstDMSetting = lOutputAmp[0];
                                dEstEyeHeight = dTempEyeHeight;
                            }
                            else if (dEndEyeHeight > dTgtEyeHeightMax)
                            {
                                dEstDMSetting = lOutputAmp[2];
                                dEstEyeHeight = dEndEyeHeight;

                            }

                            ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "False");

                            // Fits eye width against amplitude through the same two points and
                            // evaluates it at the chosen amplitude; for example, 40 ps and 30 ps
                            // at 0.010 V and 0.020 V give -1000 ps/V and intercept 50, so 0.015 V
                            // yields 35 ps.
                            double dSlope2 = (dEyeWidth - dTempEyeWidth) / (lOutputAmp[0] - lOutputAmp[2]);
                            double dIntercept2 = dEyeWidth - dSlope2 * lOutputAmp[0];
                            double dEstEyeWidth = dSlope2 * dEstDMSetting + dIntercept2;


                            // Maps the estimated amplitude back to an instrument setting; this is
                            // reported only and is not applied to the BERT.
                            FWAppObj.UpdateRunStats("Optimized DM Setting = " + GetDMSettingFromCurve(dEstDMSetting).ToString() + "\n");
                            FWAppObj.UpdateRunStats("Optimized DM Value= " + dEstDMSetting.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Estimated EH = " + dEstEyeHeight.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Estimated EW = " + dEstEyeWidth.ToString() + "\n");


                            ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", GetDMSettingFromCurve(dEstDMSetting), "mV", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", dEstDMSetting, "V", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Estimated EH", dEstEyeHeight, "V", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Estimated EW", dEstEyeWidth, "ps", 0.001);
                        }
                        else
                        {


                            double dSlope = (lOutputAmp[0] - lOutputAmp[2]) / (dEyeWidth - dTempEyeWidth);
                            double dIntercept = lOutputAmp[0] - dSlope * dEyeWidth;
                            double dEstDMSetting = dSlope * dTgtEyeWidth+ dIntercept;
                            double dEstEyeHeight = dTgtEyeWidth;


                            if (dEyeWidth < dTgtEyeWidthMin)
                            {
                                dEstDMSetting = lOutputAmp[2];
                                dEstEyeHeight = dEyeWidth;
                            }
                            else if (dTempEyeWidth > dTgtEyeWidthMax)
                            {
                                dEstDMSetting = lOutputAmp[0];
                                dEstEyeHeight = dTempEyeWidth;
                            }


                            ReportModuleObj.ResultReport.WriteText("Final Eye Reached", "False");

                            double dSlope2 = (dTempEyeHeight - dEndEyeHeight) / (lOutputAmp[0] - lOutputAmp[2]);
                            double dIntercept2 = dTempEyeHeight - dSlope2 * lOutputAmp[0];
                            double dEstEyeWidth = dSlope2 * dEstDMSetting + dIntercept2;

                            FWAppObj.UpdateRunStats("Optimized DM Setting = " + GetDMSettingFromCurve(dEstDMSetting).ToString() + "\n");
                            FWAppObj.UpdateRunStats("Optimized DM Value= " + dEstDMSetting.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Estimated EH = " + dEstEyeWidth.ToString() + "\n");
                            FWAppObj.UpdateRunStats("Estimated EW = " + dEstEyeHeight.ToString() + "\n");
                            

                            ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Setting", GetDMSettingFromCurve(dEstDMSetting), "mV", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Optimized DM Value", dEstDMSetting, "V", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Estimated EH", dEstEyeWidth, "V", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue("Estimated EW", dEstEyeHeight, "ps", 0.001);
                        }
                    }

                    // Both trend charts are written whether or not a point met the targets.
                    string sDmHeightPlot = pDm_EyeHeight.PlotTrendChart("Eye Height", "Setting (mV)", "Measured (V)", ddmHeight.lSettings, ddmHeight.lMeasured, MeasUnit);
                    string sDmeWidthPlot = pDm_EyeWidth.PlotTrendChart("Eye Width", "Setting (mV)", "Measured (ps)", ddmWidth.lSettings, ddmWidth.lMeasured, MeasUnit);


                    ReportModuleObj.ResultReport.WriteImage("Eye Height Plot", sDmHeightPlot);
                    ReportModuleObj.ResultReport.WriteImage("Eye Width Plot", sDmeWidthPlot);

                    // The SigTest version reported follows the data rate: the Gen4 property for
                    // Gen4_16G, and the Gen3 property otherwise.
                    if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                    {
                        ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen4SigTestVersion"));

                    }
                    else
                    {
                        ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen3SigTestVersion"));

                    }
                    // The step reports True on both paths, the in-range match and the estimate.
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                catch (System.Exception)
                {

                    // The more specific messages thrown inside this block reach the caller as this
                    // single message.
                    throw new AppFrameworkException("Error in estimating optimized DM");
                    
                }
            }
            catch (Exception e)
            {
                throw new AppFrameworkException(e.Message);
            }

           
            // Reached only when no exception was thrown.
            return true;
        }
    }
}
