/*
 * Finds the transmitter preset and CTLE gain that give the largest receiver eye by sweeping ISI
 * trace losses, presets and gains. For each combination it measures eye height and width with a
 * SigTest template. The operator is prompted to insert each trace, and the last inserted loss is
 * kept in the framework variable PreviousISIBoardTrace so the same trace is not asked for twice.
 * Every measurement is added at the same index of several parallel lists. After each trace those
 * lists are searched for the largest area, and the sweep stops early once a qualifying eye is
 * found. The winning preset, gain and trace are then reported.
 */
using System;
using System.Collections.Generic;
using AppFrameWork;

namespace PCIECEM6RxTestPlugin
{
    public class OptimizedPresetEyeCal : PCIECEMStandardCalMethod
    {

        /// <summary>
        /// Returns true after the sweep and report finish. A user cancel propagates unchanged,
        /// while any other exception is rethrown as AppFrameworkException carrying only its
        /// message.
        /// </summary>
        public override bool RunTest()
        {

            try
            {
                // The calibration-in-progress variable is set here and is not reset anywhere in
                // this method.
                FWAppObj.SetVar("TP2CalibrationInProgress", "True");
                lRawChannel = GetRawChannel();
                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");
                // Except at Gen5 and Gen6, the sweep has a single entry, NominalISILoss, so the
                // trace loop runs once.
                List<double> ISIScanRange = new List<double> { NominalISILoss };//e.g. ISI scan range
                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // The property is a comma list with empty entries dropped and each value
                    // trimmed before parsing; for example "10, 12.5," gives [10, 12.5]. A
                    // non-numeric entry throws, and the outer handler rethrows it.
                    string[] sISIScanRange = FWAppObj.GetProperty("ISIScanRange").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    ISIScanRange = new List<double>();
                    for (int k = 0; k < sISIScanRange.Length; k++)
                    {
                        ISIScanRange.Add(double.Parse(sISIScanRange[k].Trim()));
                    }
                }
                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                {
                    //Skip all ISI Trace related stuff
                }
                else
                {
                    // The first trace is requested before the hardware setup, and its two-decimal
                    // value is stored. On the loop's first pass the comparison against that stored
                    // value therefore normally finds no change and does not prompt again.
                    double ISITracesfirstdot = ISIScanRange[0];
                    if (FWAppObj.ShowMessage("Please insert " + ISITracesfirstdot.ToString("F2") + " dB ISI trace",
                        "ISI", "OKCancel") == "Cancel")
                    {
                        throw new AppFrameWork.AppFrameworkUserStopException("User has cancelled the test");
                    }
                    else
                    {
                        FWAppObj.SetVar("PreviousISIBoardTrace", ISITracesfirstdot.ToString("F2")
                            );
                    }
                }

                BertID = "BERT";
                ScopeID = "Scope";

                IBertScope BERT = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                IOscilloscope Scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                FWAppObj.UpdateRunStats("Initializing BERT\n");
                InitializeBERT();
                BertPatternFile = "PCIE_Compliance";
                BERT.LoadPatternFile(BertPatternFile);
                InitializeTP1Parameter();


                SetCalibratedDM();

                FWAppObj.UpdateRunStats("Setting De-Emphasis and Pre-shoot\n");


                FWAppObj.UpdateRunStats("Defaulting Scope\n");
                Scope.DefaultSetup();

                System.Threading.Thread.Sleep(2000);

                string SETUPFile = "SetupChannel";
                FWAppObj.UpdateRunStats("Loading Scope Setup File: " + SETUPFile + "\n");
                Scope.RecallSetup(SETUPFile);
                Scope.Wait();
                System.Threading.Thread.Sleep(1000);
                SetRealEdge();
                SetupChannels();

                ApplyCableDeEmbed();
                Scope.Wait();
                System.Threading.Thread.Sleep(1000);

                Scope.RunSingle();
                System.Threading.Thread.Sleep(1000);

                // These lists grow by one entry per measurement across all traces, so the
                // best-area search after each trace covers every result taken so far, not only the
                // current trace's.
                List<double> EyeArea = new List<double>();
                List<string> PresetList = new List<string>();
                List<string> EQtemplateList = new List<string>();
                List<double> EyeWidthtemplateList = new List<double>();
                List<double> EyeHeighttemplateList = new List<double>();
                List<int> ISITraceIndexList = new List<int>();
                // Index into the parallel lists; after the sweep it identifies the chosen
                // measurement.
                int eyeind2 = 0;
                int ISIIndex = 0;
                for (int j = 0; j < ISIScanRange.Count; j++)
                {
                    ISIIndex = j;
                    if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                    {
                        //Skip all ISI Trace related stuff
                    }
                    else
                    {
                        double ISITraces = ISIScanRange[j];//e.g. ISI Loss Scan range
                        // The stored value is parsed from its two-decimal text, and the operator
                        // is prompted only when the next loss differs from it, so repeated equal
                        // losses need no board change.
                        if (double.Parse(FWAppObj.GetVar("PreviousISIBoardTrace")) != ISITraces)
                        {
                            if (PromptISIChange("Please insert " + ISITraces.ToString("F2") + " dB ISI trace",
                                "ISI", "OKCancel") == "Cancel")
                            {
                                throw new AppFrameWork.AppFrameworkUserStopException("User has cancelled the test");
                            }
                        }
                        FWAppObj.SetVar("PreviousISIBoardTrace", ISITraces.ToString("F2")
                            );
                    }
                    for (int i = 0; i < PresetChoice.Count; i++)
                    {
                        // Each preset is applied and BERT data output is enabled before that
                        // preset's gain sweep.
                        SetPreset(PresetChoice[i], true);

                        FWAppObj.UpdateRunStats("Setting Preset " + PresetChoice[i] + "\n");
                        BERT.TurnOnData(true);

                        string CTLEScanStartEQGain = FWAppObj.GetProperty("CTLEScanStartEQGain");//e.g. EQ Gain
                        string CTLEScanEndEQGain = FWAppObj.GetProperty("CTLEScanEndEQGain");//e.g. EQ Gain
                        // The default candidate gains run from 6 to 12 dB in 0.25 dB steps; Gen5
                        // and Gen6 replace them with whole dB values from 5 to 15.
                        List<string> CTLErangeAll = new List<string> { "6 dB", "6.25 dB", "6.5 dB", "6.75 dB", "7 dB",
                        "7.25 dB","7.5 dB","7.75 dB","8 dB","8.25 dB","8.5 dB","8.75 dB","9 dB","9.25 dB","9.5 dB","9.75 dB",
                            "10 dB","10.25 dB","10.5 dB","10.75 dB","11 dB","11.25 dB","11.5 dB","11.75 dB","12 dB"};
                        if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                        {
                            CTLErangeAll = new List<string> { "5 dB", "6 dB", "7 dB", "8 dB", "9 dB", "10 dB", "11 dB", "12 dB", "13 dB","14 dB","15 dB" };
                        }

                        List<string> CTLErange = new List<string> { "8 dB", "8.25 dB", "8.5 dB", "8.75 dB", "9 dB", "9.25 dB", "9.5 dB","9.75 dB", "10 dB" };
                        // Only candidates between the start and end properties, inclusive, are
                        // kept; at Gen5 a start of 7 and an end of 9 give 7 dB, 8 dB and 9 dB. If
                        // either property fails to parse, the exception is caught before the list
                        // is cleared, so the 8 to 10 dB default stays. A start above the end
                        // leaves the list empty and that preset gets no measurements.
                        try
                        {
                            double dStart = double.Parse(CTLEScanStartEQGain);
                            double dEnd = double.Parse(CTLEScanEndEQGain);
                            CTLErange = new List<string>();
                            for (int r = 0; r < CTLErangeAll.Count; r++)
                            {
                                string rStr = CTLErangeAll[r].Replace("dB", "").Replace(" ", "");
                                if (double.Parse(rStr) >= dStart && double.Parse(rStr) <= dEnd)
                                {
                                    CTLErange.Add(CTLErangeAll[r]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            
                        }

                        // Declared inside the preset loop, so it is true only for the first gain
                        // measured for each preset.
                        bool firstTemplate = true;
                        for (int k = 0; k < CTLErange.Count; k++)
                        {
                            FWAppObj.UpdateRunStats("Autoscaling waveform.\n");
                            // Scaling is redone at the first gain of every preset. Raw inputs are
                            // autoset, their scale is multiplied by dVerticalScaleFactor /
                            // dFinalScaleFactor, and they are switched off; the processed channels
                            // are then autoset and shown.
                            if (k == 0)
                            {
                                for (int x = 0; x < lRawChannel.Count; x++)
                                {
                                    Scope.AutoSet(lRawChannel[x].ToString());
                                }
                                for (int x = 0; x < lRawChannel.Count; x++)
                                {
                                    Scope.SetVerticalScalePerDiv(lRawChannel[x], Scope.GetVerticalScalePerDiv(lRawChannel[x]) * dVerticalScaleFactor / dFinalScaleFactor);
                                }
                                for (int x = 0; x < lRawChannel.Count; x++)
                                {
                                    Scope.SwitchOff(lRawChannel[x].ToString());
                                }

                                for (int x = 0; x < lProcessChannel.Count; x++)
                                {
                                    Scope.AutoSet(lProcessChannel[x].ToString());
                                }
                                for (int x = 0; x < lProcessChannel.Count; x++)
                                {
                                    Scope.SwitchOn(lProcessChannel[x]);
                                }
                            }
                            double EyeHeight = 0.0;
                            double EyeWidth = 0.0;
                            double dEyeArea = 0.0;

                            try
                            {
                                FWAppObj.SetCheckCancelPoint();

                                string ptnFolder = "PCIE_4_0_RX_CAL\\PCIe_4_16G_Rx_CAL_CTLE_";


                                // In the default case the gain text becomes part of the template
                                // name with "." turned into "p" and the space removed; "8.25 dB"
                                // gives "...CTLE_8p25dB". At Gen5 and Gen6 only the space is
                                // removed, so "7 dB" gives "...CTLE_n7dB".
                                string TempName = ptnFolder + CTLErange[k].Replace(".", "p").Replace(" dB", "dB");
                                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                                {
                                    ptnFolder = "PCIE_5_0_RX_CAL\\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n";
                                    TempName = ptnFolder + CTLErange[k].Replace(" dB", "dB");
                                }
                                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                                {
                                    ptnFolder = "PCIE_5_0_RX_CAL\\PCIe_5_32G_Rx_CAL_Rev_0p7_CTLE_n";
                                    TempName = ptnFolder + CTLErange[k].Replace(" dB", "dB");
                                }

                                if (IsSigTest6)
                                {
                                    // With SigTest 6 the gain is parsed as a whole number; "7 dB"
                                    // gives "CEM_RXCal\CTLE_Static__7dB_CTLE".
                                    TempName = @"CEM_RXCal\CTLE_Static__"+int.Parse(CTLErange[k].Replace("dB", "").Trim())+"dB_CTLE";
                                }

                                FWAppObj.UpdateRunStats("Running Sigtest with template " + TempName + "\n");
                                // Two million UI are used unless the NumberOfUI property parses as
                                // a number.
                                double tempNumUI = 2e6;
                                try
                                { tempNumUI = double.Parse(FWAppObj.GetProperty("NumberOfUI")); }
                                catch (Exception ex) { }

                                // The result holds height at index 0 and width at index 1, and the
                                // area is their product; 0.015 V by 20 ps gives 0.3 Vps.
                                List<double> measuRes = GetEWEHSigTestMeasurement(TempName, false, 0, tempNumUI, firstTemplate);
                                firstTemplate = false;
                                EyeHeight = measuRes[0];
                                EyeWidth = measuRes[1];
                                dEyeArea = EyeHeight * EyeWidth;

                            }
                            catch (AppFrameWork.AppFrameworkUserStopException)
                            {
                                throw;
                            }
                            catch(Exception ex)
                            {
                                throw new AppFrameworkException(ex.Message);
                            }
                            // The result lists are appended together, so one index identifies
                            // the area, height, width, preset, gain and trace of a single measurement.
                            EyeArea.Add(dEyeArea);
                            EyeHeighttemplateList.Add(EyeHeight);
                            EyeWidthtemplateList.Add(EyeWidth);
                            PresetList.Add(PresetChoice[i]);
                            EQtemplateList.Add(CTLErange[k]);
                            ISITraceIndexList.Add(j);

                            // The label prefix stays empty when a custom final trace is used, so
                            // report names then start with the preset.
                            string ISILoss = "";
                            try
                            {
                                if (FWAppObj.GetProperty("CustomFinalISITrace") != "True")
                                {
                                    ISILoss = ISIScanRange[j].ToString("F2") + " dB ";
                                }
                            }
                            catch (Exception ex)
                            { }
                            FWAppObj.UpdateRunStats("\n" + ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye height: " + EyeHeight.ToString() + "V\n");
                            FWAppObj.UpdateRunStats(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye Width: " + EyeWidth.ToString() + "ps\n");
                            FWAppObj.UpdateRunStats(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye Area: " + dEyeArea.ToString() + "Vps\n");

                            ReportModuleObj.ResultReport.WriteMeasValue(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye height", EyeHeight, "V", 0.0001);
                            ReportModuleObj.ResultReport.WriteMeasValue(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye Width", EyeWidth, "ps", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Eye Area", dEyeArea, "Vps", 0.0001);

                            // A SigTest screenshot is attached only when a non-empty image path
                            // comes back.
                            string lastImageFile = GetLastSigTestImage();
                            if (!string.IsNullOrEmpty(lastImageFile))
                            {
                                ReportModuleObj.ResultReport.WriteImage(ISILoss + PresetChoice[i] + " " + CTLErange[k] + " Board Screen shots", lastImageFile);
                            }
                        }
                    }
                    // The search keeps the first index holding the strictly largest area; if every
                    // area is 0 or less, eyeind2 stays 0. breakout becomes true when any entry
                    // that is the running maximum at the moment it is visited meets both the width
                    // and the height targets.
                    eyeind2 = 0;
                    double eyeArea = 0.0;
                    bool breakout = false;

                    for (int i = 0; i < EyeArea.Count; i++)
                    {
                        if (EyeArea[i] > eyeArea)
                        {
                            eyeArea = EyeArea[i];
                            eyeind2 = i;
                            if (EyeWidthtemplateList[i] >= EyeWidthToMatch && EyeHeighttemplateList[i] >= EyeheightToMatch)
                            {
                                eyeArea = EyeArea[i];
                                eyeind2 = i;
                                breakout = true;
                            }
                        }
                    }
                    if (breakout == true)
                    {
                        // Leaving the trace loop skips every remaining trace in the sweep.
                        break;
                    }
                }

                FWAppObj.UpdateRunStats("Optimized preset = " + PresetList[eyeind2].ToString() + "\n");
                FWAppObj.UpdateRunStats("Optimized EQ = " + EQtemplateList[eyeind2].ToString() + "\n");

                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                {
                    //Skip all ISI Trace related stuff
                }
                else
                {
                    // ISIIndex is the trace on which the chosen preset and gain were measured.
                    ISIIndex = ISITraceIndexList[eyeind2];
                    FWAppObj.UpdateRunStats("Optimized ISI Trace = " + ISIScanRange[ISIIndex].ToString() + "\n");
                    ReportModuleObj.ResultReport.WriteMeasValue("Optimized ISI Trace", ISIScanRange[ISIIndex], "dB", 0.01);
                }
                
                ReportModuleObj.ResultReport.WriteText("Optimized Preset", PresetList[eyeind2].ToString());
                ReportModuleObj.ResultReport.WriteText("Optimized EQ", EQtemplateList[eyeind2].ToString());
                // Reaching this point always reports a pass; failures leave through the exception
                // handlers instead.
                ReportModuleObj.ResultReport.WriteResult("True");
                // The SigTest version property is picked by data rate, and any rate other than
                // Gen4, Gen5 or Gen6 falls back to the Gen3 property.
                if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen5SigTestVersion"));
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    ReportModuleObj.ResultReport.WriteText("SigTest Version", FWAppObj.GetProperty("Gen6SigTestVersion"));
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
            catch (AppFrameWork.AppFrameworkUserStopException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new AppFrameworkException(ex.Message);
            }
        }

     }
}
