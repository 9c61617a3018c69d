/*
 * Runs signal-quality analysis on captured waveforms and sets up the bit-error-rate tester's
 * pattern generator, jitter and noise injection for receiver calibration. Analysis goes through an
 * ISigTestMethod object in a fixed sequence. It is configured for the data-rate generation,
 * pointed at a waveform file and template, run, and then queried for '|'-separated measurement
 * names, with any result that cannot be read or parsed reported as 0. RunSigTestOnly analyses a
 * file the caller supplies and stores its object, results and screenshot in shared per-index
 * collections under lockObj. GetNSigTestMeasurements can first capture a waveform from the scope,
 * and keeps its object and screenshot in oLastSigTestMeas and strLastSigTestImage. The BERT
 * methods read calibrated values from earlier report results and throw AppFrameworkException when
 * those are missing; the DM-noise helpers map between expected levels and instrument settings
 * through per-data-rate calibration curves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
using IxraTra.TestImplementation;
using AppFrameWork;
using System.Threading;

// Specific test file created by Performance Test Script Wizard (Version 2.1.0)

namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        #region SigTest
        /// <summary>
        /// Each call builds its own analysis object, so calls with different iIndex values can run
        /// in parallel; only the writes to the shared collections at the end are serialized.
        /// Results come back in the order of the names in strMeasurementType.
        /// </summary>
        public List<double> RunSigTestOnly(string TemplateFile, string strSavedWaveformFilePath, bool SpecifyRj, double dRjValue, string strMeasurementType, int iIndex)
        {

            ISigTestMethod oSigObject = null;
            // The 6-type object is required whenever IsSigTest6 holds, because the branch below
            // casts oSigObject to ParallelSigTest6 to set its technology, version and CTLE fields.
            if (IsSigTest6)
            {
                oSigObject = new ParallelSigTest6();
            }
            else
            {
                oSigObject = new ParallelSigTest();
            }

            // Silent mode is copied straight from the application property before any other
            // setting is made.
            oSigObject.SetProperty("SigTestSilentMode", FWAppObj.GetProperty("SigTestSilentMode"));

            string strSigtestImage;

            if (IsSigTest6)
            {
                string strSigTestVersion = "";
                // Unlike the non-6 branch below, there is no default version here, so an empty
                // property gives the version string "SigTest " with nothing after it.
                if (IsGen5Gen6())
                {
                    strSigTestVersion = FWAppObj.GetProperty(GetSigtestPropertyName());
                }
                else
                {
                    strSigTestVersion = FWAppObj.GetProperty("Gen4SigTestVersion");
                }

                // GetDataRate() -> 4e10 / 6.4e10; Influence the Integ Freq of Prbs13Q

                ParallelSigTest6 _oSigObject = oSigObject as ParallelSigTest6;
                _oSigObject.Technology = "PCIe";

                // Version follows the first DataRate match, tested as Gen4, then Gen5, then Gen6;
                // a rate matching none leaves Version as the object had it.
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    _oSigObject.Version = "4_0";
                }
                else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
                {
                    _oSigObject.Version = "5_0";
                    FWDebug.PrintLine("TempLib Version = " + _oSigObject.Version);
                }
                else if (FWAppObj.GetProperty("DataRate").Contains("Gen6_64G"))
                {
                    _oSigObject.Version = "6_0";
                    FWDebug.PrintLine("TempLib Version = " + _oSigObject.Version);
                }

                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    _oSigObject.TestFlow = "Card";
                }
                else
                {
                    _oSigObject.TestFlow = "System";
                }

                _oSigObject.TestFlow = "CEM_RXCal";
                // Extract CTLE info from setup name
                if (TemplateFile.IndexOf("dB_CTLE") >= 0)
                {
                    // The gain follows a double underscore in the template name. For
                    // "Setup__6.5dB_CTLE" the suffix is "6.5dB_CTLE", the gain parses to 6.5,
                    // LoadSetup receives "Setup" and CTLEGain becomes -6.5. If parsing throws,
                    // TemplateFile has not yet been shortened, so the full name with its suffix is
                    // loaded and CTLE is switched off.
                    try
                    {
                        FWDebug.PrintLine("TemplateFile = " + TemplateFile);
                        string strCTLE = TemplateFile.Substring(TemplateFile.IndexOf("__") + 2);  //10p9dB_CTLE
                        double gain = double.Parse(strCTLE.Replace("dB_CTLE", ""));
                        TemplateFile = TemplateFile.Substring(0, TemplateFile.IndexOf("__"));
                        (oSigObject as ParallelSigTest6).CTLE = true;
                        (oSigObject as ParallelSigTest6).CTLEGain = -1 * gain;
                        FWDebug.PrintLine("CTLEGain = " + gain.ToString());
                    }
                    catch (Exception Exception)
                    {
                        FWDebug.PrintLine("Error CTLE = " + Exception.Message);
                        (oSigObject as ParallelSigTest6).CTLE = false;
                    }
                }

                // SigTest Version from Spec
                oSigObject.SetProperty("SigVersion", "SigTest " + strSigTestVersion);

            }
            else
            {
                // Non-6 objects get a default version per generation, which the matching property
                // replaces when that property is not empty.
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty("Gen4SigTestVersion") != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion"));
                    }
                }
                else if (IsGen5Gen6())
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty(GetSigtestPropertyName()) != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty(GetSigtestPropertyName()));
                    }
                }
                else
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 3.2.11");
                    if (FWAppObj.GetProperty("Gen3SigTestVersion") != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen3SigTestVersion"));
                    }
                }
            }



            // Only the file-name stem is used, so the .csv name carries no directory; a waveform
            // named Wfm1.bin in any folder yields Wfm1.csv.
            oSigObject.SetProperty("SigTestOutPath", Path.GetFileNameWithoutExtension(strSavedWaveformFilePath) + ".csv");
            // Waveform, template, Rj handling and data rate are all set before RunSigTest, and
            // results are only read after ComputeResult.
            oSigObject.SetWaveformFile(strSavedWaveformFilePath);
            oSigObject.LoadSetup(TemplateFile);
            oSigObject.UseFixedRj(SpecifyRj);
            oSigObject.FixedRjValue(dRjValue);
            // Set Data Rate value for Fixture De-embedding
            oSigObject.SetDataRate(GetDataRate());
            oSigObject.RunSigTest();
            // The screenshot path is taken between running and computing; it may be empty and is
            // stored as it is.
            strSigtestImage = oSigObject.GetScreenshots();
            oSigObject.ComputeResult();
            // Progress is reported with the caller's index before the shared collections are
            // updated.
            FWAppObj.UpdateRunStats("Sigtest " + iIndex.ToString() + " completed\n");
            // Empty entries are dropped, so "A||B|" yields two names and two results.
            string[] strMeasTypes = strMeasurementType.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<double> dResult = new List<double>();
            for (int i = 0; i < strMeasTypes.Length; i++)
            {
                try
                {

                    FWDebug.PrintLine(strMeasTypes[i] + ":" + oSigObject.GetResult(strMeasTypes[i]));
                    dResult.Add(Double.Parse(oSigObject.GetResult(strMeasTypes[i])));
                }
                catch (Exception)
                {
                    // A missing or non-numeric result becomes 0, so the list keeps one value per
                    // name, and a failed read cannot be told apart from a real zero.
                    dResult.Add(0);
                }
            }

            // lockObj serializes writes from parallel runs. lSigObject, lSigParellelResult and
            // lLastImage must already hold an entry at iIndex, because they are assigned by index
            // rather than appended. dResult[0] is logged inside the lock, so at least one
            // measurement name is required.
            lock (lockObj)
            {
                FWDebug.PrintLine("\n\nAssigning Result");
                // Assign the result by index. Previous part of the action may alert user for result check, and the sequence of the action is changed.
                lSigObject[iIndex] = oSigObject;
                FWDebug.PrintLine("\n\nAssigning Result[0] " + dResult[0]);
                lSigParellelResult[iIndex] = dResult;
                FWDebug.PrintLine("Complete Assigning");

                if (!string.IsNullOrEmpty(strSigtestImage))
                {
                    FWDebug.PrintLine("Sigtest image=" + strSigtestImage);
                }
                lLastImage[iIndex] = strSigtestImage;
                FWDebug.PrintLine("RunSigtestOnly");
                FWDebug.PrintLine("Sigtest result=" + lSigParellelResult[iIndex][0]);
            }

            return dResult;
        }

        /// <summary>
        /// Analyses either a waveform captured now (bAcquire true) or the one left by an earlier
        /// capture in the shared temporary folder. Any failure, including instrument errors, is
        /// rethrown as AppFrameworkException carrying only the original message.
        /// </summary>
        public List<double> GetNSigTestMeasurements(string strMeasurementType,
            string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength, bool bAcquire = true)
        {

            try
            {
                // These are cleared first so that callers see no stale object after a failure; the
                // image stays empty unless RunSigTest got far enough to return screenshots.
                oLastSigTestMeas = null;
                strLastSigTestImage = "";

                FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                IOscilloscope Scope = (IOscilloscope)(TestEquipmentObj.Equipment.GetEquipment(ScopeID));
                if (bAcquire)
                {
                    // Despite its name, UI here is the whole capture time: dUILength unit
                    // intervals of 1/data-rate seconds each.
                    double UI = (1 / GetDataRate()) * dUILength;

                    // Sets the scope horizontal scale
                    Scope.SetHorizontalScalePerDiv(UI / 10);

                    // Five samples per unit interval, so the record length below is samprate * UI
                    // = 5 * dUILength points at any rate; for example, dUILength 2e6 gives a
                    // 1e7-point record.
                    double samprate = GetDataRate() * 5;
                    Scope.SetSampleRate(samprate);
                    double sr = Scope.GetSampleRate();

                    Scope.SetBandwidth(ScopeBandwidth);

                    Scope.SetRecordLength((long)(samprate * UI));
                    Scope.SetSampleRate(samprate);
                    Scope.SetBandwidth(ScopeBandwidth);

                    // A single acquisition; the sleeps around Wait give the scope time to start
                    // and to finish before the waveform is saved.
                    Scope.RunSingle();

                    // The Wait() function will wait for BeltaraScope to 
                    //complete the above tasks
                    System.Threading.Thread.Sleep(1000);
                    Scope.Wait();
                    System.Threading.Thread.Sleep(1000);

                }

                // The folder sits under the application path and is created when missing, whether
                // or not a new capture is made.
                string tmpWfmDir = FWAppObj.GetAppPath() + "\\WaveformData\\Data";
                string sfile = "TempWaveform";
                string strSigTestFile = "";

                if (!Directory.Exists(tmpWfmDir))
                {
                    Directory.CreateDirectory(tmpWfmDir);
                }

                if (bAcquire)
                {
                    // Earlier files whose names contain TempWaveform, in any case, are deleted
                    // first, so the existence check after saving cannot pass on a stale file.
                    string[] sFileList = Directory.GetFiles(tmpWfmDir);
                    foreach (string strFile in sFileList)
                    {
                        string sFileName = Path.GetFileName(strFile);

                        if (sFileName.ToUpper().Contains(sfile.ToUpper()))
                        {
                            File.Delete(strFile);
                        }
                    }

                    FWAppObj.UpdateRunStats("Saving waveform file.\n");
                    // Only the first entry of lProcessChannel is saved.
                    strSigTestFile = Scope.SaveWaveformToLocal(lProcessChannel[0], sfile);
                    if (!File.Exists(strSigTestFile))
                    {
                        throw new Exception("Error in capturing waveform during Sigtest measurement");
                    }
                }
                else
                {
                    // Without a new capture, the file from a previous run is reused by name: .wfm
                    // for the scope library compared below, .bin otherwise. Its existence is not
                    // checked here.
                    string filterring = ".bin";
                    if (GetScopeLib() == BeltaraScope)
                    {
                        filterring = ".wfm";
                    }
                    strSigTestFile = Path.Combine(tmpWfmDir, sfile + filterring);
                }

                ISigTestMethod oSigObject = null;

                if (IsSigTest6)
                {
                    oSigObject = new ParallelSigTest6();
                }
                else
                {
                    oSigObject = new ParallelSigTest();
                }

                // The version defaults match RunSigTestOnly, except that Gen5/Gen6 default to
                // 4.0.48 here instead of 4.0.19; this method never sets the 6-type technology,
                // version or CTLE fields.
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty("Gen4SigTestVersion") != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion"));
                    }
                }
                else if (IsGen5Gen6())
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 4.0.48");
                    if (FWAppObj.GetProperty(GetSigtestPropertyName()) != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty(GetSigtestPropertyName()));
                    }
                }
                else
                {
                    oSigObject.SetProperty("SigVersion", "SigTest 3.2.11");
                    if (FWAppObj.GetProperty("Gen3SigTestVersion") != "")
                    {
                        oSigObject.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen3SigTestVersion"));
                    }
                }

                FWAppObj.UpdateRunStats("Sigtest template:" + TemplateFile + "\n");
                // Embedding is switched on only for an exact Gen3_8G DataRate, and is turned back
                // off when the current test tag names an Rj or Sj calibration; other rates leave
                // the object's default.
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    // Start Embedding
                    oSigObject.SetEmbedding(true);

                    // RJ and SJ calibration, the setup should be un-embedded
                    if (FWAppObj.GetCurrentTestTag().Contains("RjCal") || FWAppObj.GetCurrentTestTag().Contains("SjCal"))
                    {
                        oSigObject.SetEmbedding(false);
                    }
                }

                oSigObject.SetProperty("SigTestOutPath", Path.GetFileNameWithoutExtension(strSigTestFile) + ".csv");

                oSigObject.SetWaveformFile(strSigTestFile);
                oSigObject.LoadSetup(TemplateFile);
                oSigObject.UseFixedRj(SpecifyRj);
                oSigObject.FixedRjValue(dRjValue);
                FWAppObj.UpdateRunStats("Running SigTest\n");
                // Set Data Rate value for Fixture De-embedding
                oSigObject.SetDataRate(GetDataRate());
                oSigObject.RunSigTest();
                // The screenshot is pushed to the live view only when one was produced.
                strLastSigTestImage = oSigObject.GetScreenshots();
                if (!string.IsNullOrEmpty(strLastSigTestImage))
                {
                    FWAppObj.LiveUpdateImage("SigTest Screenshots", strLastSigTestImage);
                }
                FWAppObj.UpdateRunStats("Computing Sigtest Results\n");
                oSigObject.ComputeResult();


                FWAppObj.UpdateRunStats("Sigtest completed\n");
                string[] strMeasTypes = strMeasurementType.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                FWDebug.PrintLine("Meas Type Count: " + strMeasTypes.Length);
                List<double> dResult = new List<double>();
                for (int i = 0; i < strMeasTypes.Length; i++)
                {
                    try
                    {
                        // As in RunSigTestOnly, results that cannot be read become 0 and list
                        // indices match name indices, which the log line below relies on.
                        dResult.Add(Double.Parse(oSigObject.GetResult(strMeasTypes[i])));
                    }
                    catch (Exception)
                    {
                        dResult.Add(0);
                    }
                    FWDebug.PrintLine("Sigtest result " + strMeasTypes[i] + "= " + dResult[i].ToString());

                }
                // It is stored only after every result was read, so a failed run leaves it null.
                oLastSigTestMeas = oSigObject;
                return dResult;
            }
            catch (Exception E)
            {
                throw new AppFrameworkException(E.Message);
            }
        }
        #endregion
        #region BERT Common
        /// <summary>
        /// Writes the pattern-generator data delay in manual adjust mode. It acts only when
        /// GetBERTLib() selects the library compared here and the BERTLib property is not the value
        /// InitializeBERT handles in its first branch; otherwise it does nothing.
        /// </summary>
        public void SetPGDelay()
        {
            try
            {
                if (GetBERTLib() == AnritsuBERT)
                {
                    if (FWAppObj.GetProperty("BERTLib") != "Anritsu1900Bert")
                    {
                        IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));

                        // Set the PG delay on the instrument
                        Bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect MANual");

                        double dDelay = 0.0;
                        // Unless PGDelayOverwrite is TRUE in any letter case, the delay comes from
                        // the PGDelayCal result stored for the current DataRate; with the
                        // overwrite set, it is parsed from PGDelayValue.
                        if (FWAppObj.GetProperty("PGDelayOverwrite").ToUpper() != "TRUE")
                        {
                            dDelay = Double.Parse(ReportModuleObj.ResultReport.GetResultValue("PGDelayCal", "PG Delay",
                                "DataRate=" + FWAppObj.GetProperty("DataRate") + ",SjFrequency=Any"));
                        }
                        else
                        {
                            dDelay = Double.Parse(FWAppObj.GetProperty("PGDelayValue"));
                        }
                        Bert.WriteCmd(":SYSTem:INPut:DCADjust:MANual " + dDelay);
                    }
                }
            }
            catch (Exception)
            {
                // Every failure reaches the caller as this calibration message, including a bad
                // PGDelayValue on the overwrite path.
                throw new AppFrameworkException("Error in applying PG Delay. Please run PG Delay Calibration before running the test");
            }
        }

        /// <summary>
        /// Loads the calibrated Sj and Rj amplitudes from earlier report results and applies them.
        /// A missing or non-numeric result stops the method with a message naming the calibration
        /// to run.
        /// </summary>
        public void InitializeTP1Parameter()
        {
            // Get the BERT Equipment from the Equipment directory via the PSTInterFace object
            IBertScope Bert = (TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope);

            FWAppObj.SetCheckCancelPoint();
            FWAppObj.UpdateRunStats("Setting Sj and Rj\n");


            // These starting values never reach the instrument: each is either replaced by a
            // parsed result or the method throws.
            double dSj = 9e36;
            double dRj = 9e36;
            try
            {
                // Sj is read from the row keyed to the 100 MHz Sj frequency, while
                // GetSjFrequency() decides the frequency actually set below.
                dSj = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(
                    "PCIECEMSjCalibration", "Settings", "SjFrequency=SJ_100Mhz"));
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in getting calibrated Sj, Please run Sj calibration.");
            }

            try
            {
                dRj = Double.Parse(ReportModuleObj.ResultReport.GetResultValue(
                    "PCIECEMRjCal", "Settings", ""));
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in getting calibrated Rj, Please run Rj calibration before running this test.");
            }

            // The frequency is set before the amplitudes.
            Bert.SetSjFrequency(GetSjFrequency());
            // Sj goes through SetSjInUI_Gen6, which writes only for one BERTLib value, while Rj
            // uses the instrument's own SetRjInUI.
            SetSjInUI_Gen6(dSj);
            Bert.SetRjInUI(dRj);
            SetRjFilter();
        }
        /// <summary>
        /// Applies the preset chosen by the EQ optimization result and then turns data output on;
        /// any failure in reading, applying or enabling becomes one generic error.
        /// </summary>
        public void SetCalibratedPreset()
        {
            try
            {
                string strOptimizedPreset = ReportModuleObj.ResultReport.GetResultValue("EQOptimization", "Optimized Preset", "");
                IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));
                SetPreset(strOptimizedPreset, true);
                Bert.TurnOnData(true);
            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in loading calibrated prest");

            }

        }
        /// <summary>
        /// Puts the BERT into a known starting state using one of two command sequences chosen by
        /// the BERTLib property, then zeroes injected jitter and, depending on the test tag, sets
        /// amplitude and the emphasis standard.
        /// </summary>
        public void InitializeBERT()
        {
            int delay = 500;
            IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));
            // First branch: a default setup, then modulation selection, optional channel ISI and
            // port output settings; each UENTry/MODule/PORT selector fixes which module the
            // commands after it target.
            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                Bert.DefaultSetup();

                // Only an exact Gen6_64G rate uses PAM4 with Gray coding off; every other rate
                // uses NRZ.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7");
                    Bert.WriteCmd(":SOURce:MODulation:TYPE PAM4");
                    Bert.WriteCmd(":SOURce:PATTern:PAM4:GRAYcode OFF");
                }
                else
                {
                    Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:SOURce:MODulation:TYPE NRZ");
                }

				if(IsGen5Gen6())
				{	
					// The ISI filter is applied only for Gen5/Gen6 and only when EnableChannelISI
					// is exactly "True"; otherwise S-parameter emphasis is disabled, so no earlier
					// filter stays active.
					if (FWAppObj.GetProperty("EnableChannelISI") == "True") {

						Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
						Bert.WriteCmd(":SYSTem:MMEMory:EMPHasis:SPRecall \"C:\\Anritsu\\MP1900A\\AppServers\\bin\\SysFile\\Preset\\Sparameter\\MU195050A_NOISE.s2p\"");
						Bert.WriteCmd(":SOURce:SPARameter:ENABle 1");
						Bert.WriteCmd(":SOURce:SPARameter:RESPonse INVerse");
					}
					else {
						Bert.WriteCmd(":SOURce:SPARameter:ENABle 0");
					}
				}

                Bert.SetDataRate(GetDataRate());
                Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7");
                // Calibration is issued after the data rate is set, with a pause before the port
                // commands follow.
                Bert.WriteCmd(":OUTPut:DATA:PCALibration");
                Thread.Sleep(500);
                Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    Bert.WriteCmd(":OUTPut:PAM4:AOFFset ON");
                }
                else
                {
                    Bert.WriteCmd(":OUTPut:DATA:AOFFset ON");
                }
                Thread.Sleep(500);
                Bert.WriteCmd(":OUTPut:DATA:JINPut ON");


            }
            else
            {

                // The second branch runs only when GetBERTLib() selects the library compared here;
                // for any other library this whole block is skipped and only the final zeroing
                // below applies.
                if (GetBERTLib() == AnritsuBERT)
                {
                    if (FWAppObj.GetProperty("PGDelay") != "Manual")
                    {
                        // FullClockRateSet is an application variable set once this block
                        // finishes, so the memory initialization and clock setup run only on the
                        // first call until that variable is changed.
                        if (FWAppObj.GetVar("FullClockRateSet") != "True")
                        {
                            bool bFWB = true;
                            try
                            {
                                // The third comma-separated field of the unit reply is read as
                                // a.b.c and packed as a*10000000 + b*10000 + c, so 2.3.4 gives
                                // 20030004, which is then compared with iExpectedRev. A value at
                                // or above it lets the full-rate clock be set by command. Any
                                // parse failure or short reply is swallowed and leaves bFWB true,
                                // so the user is asked to switch it by hand.
                                string strVersion = Bert.Query(":SYSTem:UNIT? 1");
                                if (!string.IsNullOrEmpty(strVersion))
                                {
                                    string[] strArray = strVersion.Split(new char[] { ',' });
                                    if (strArray[2] != null)
                                    {
                                        string[] strRev = strArray[2].Split(new char[] { '.' });

                                        int iActualRev = int.Parse(strRev[0]) * 10000000 + int.Parse(strRev[1]) * 10000 + int.Parse(strRev[2]);
                                        int iExpectedRev = 80010091;
                                        FWDebug.PrintLine("Revision=" + iActualRev);
                                        FWDebug.PrintLine("Min Revision=" + iExpectedRev);
                                        if (iActualRev >= iExpectedRev)
                                        {
                                            bFWB = false;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            Bert.WriteCmd(":SYSTem:MEMory:INITialize");
                            Thread.Sleep(1000);
                            Bert.WriteCmd(":USB:ID 5");                                                  // Move to Mux Data level
                            Bert.WriteCmd(":MODule:ID 1");                                               // Change to 80Gb/s
                            Thread.Sleep(500);
                            Bert.WriteCmd(":SYSTem:INPut:DSELect INT1");                                 // Select Internal to Internal
                            Bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect Auto");                         // Auto DCD adjust
                            if (bFWB)
                            {
                                FWAppObj.ShowMessage("Please change Clock Input to Full Rate Clock in Emphasis MP1825B.", "Full Rate Clock", "OK");
                            }
                            else
                            {
                                Bert.WriteCmd(":SYSTem:INPut:CRATe FULLrate");
                            }
                            // The variable is set even when the user was only prompted, so the
                            // prompt is not repeated.
                            FWAppObj.SetVar("FullClockRateSet", "True");
                            Bert.WriteCmd(":UENTry:ID 1");
                            Bert.WriteCmd(":MODule:ID 1");
                            Bert.WriteCmd(":PORT:ID 1");
                            Bert.WriteCmd(":USB:ID 5");
                            Bert.WriteCmd(":OUTPut:DATA:OUTPut ON");                                     // MUX Tx Output ON
                            Bert.WriteCmd(":SOURce:EMPHasis:ENABle ON");                                 // Temp Solution turn on Emphasis to help verify TP1a
                            Bert.WriteCmd(":SOURce:EMPHasis:WAVeform 3");
                            Bert.WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");
                        }
                    }

                    // In manual mode memory is initialized on every call, since the one-time block
                    // above is skipped.
                    if (FWAppObj.GetProperty("PGDelay") == "Manual")
                    {
                        Bert.WriteCmd(":SYSTem:MEMory:INITialize");
                    }
                    Bert.WriteCmd(":UENTry:ID 1");
                    Bert.WriteCmd(":MODule:ID 6");                                                  // Clock Generation Model
                    Bert.WriteCmd(":SYSTem:INPut:CSELect INT1");                                 // Select Internal CLK1 clock
                    Bert.WriteCmd(":UENTry:ID 1");
                    Bert.WriteCmd(":MODule:ID 3");                                            // Switch to 80Gbps
                    Thread.Sleep(500);
                    Bert.WriteCmd(":SYSTem:INPut:CSELect INT2");
                    Thread.Sleep(1000);
                    Bert.SetDataRate(GetDataRate());

                    Thread.Sleep(200);

                    Bert.WriteCmd(":SYSTem:OUTPut:CRATe FULL");
                    Thread.Sleep(500);

                    Bert.WriteCmd(":OUTPut:DATA:TRACking ON");
                    Thread.Sleep(500);
                    Bert.WriteCmd(":OUTPut:DATA:AMPLitude DATA, 1");
                    Bert.WriteCmd(":OUTPut:DATA:JINPut ON");
                    Bert.WriteCmd(":USB:ID 5");                                                  // Move to Mux Data level
                    Bert.WriteCmd(":MODule:ID 1");
                    Thread.Sleep(delay);

                    // Manual mode takes data from the external input and leaves DCD adjustment to
                    // the user. Otherwise the internal source is used and SetPGDelay applies the
                    // calibrated delay, which throws when that calibration is missing.
                    if (FWAppObj.GetProperty("PGDelay") == "Manual")
                    {
                        Bert.WriteCmd(":SYSTem:INPut:DSELect EXTernal");                                 // Select External to Internal
                        Bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect MANual");                           // Manual DCD adjust
                    }
                    else
                    {
                        Bert.WriteCmd(":SYSTem:INPut:DSELect INT1");                                 // Select Internal to Internal
                        SetPGDelay();
                    }

                    Bert.WriteCmd(":OUTPut:DATA:AOFFset 1");
                    if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                    {
                        Bert.WriteCmd(":OUTPut:PAM4:AOFFset ON");
                    }

                    Thread.Sleep(2000);

                    Thread.Sleep(delay);
                    // Fix for MP1900 BAT U25.html, Rx Jitter Tolerance test fail
                    Bert.WriteCmd(":USB:ID 5");                                                  // Move to Mux Data level
                    Bert.WriteCmd(":MODule:ID 1");
                    Thread.Sleep(delay);
                    Bert.WriteCmd(":OUTPut:DATA:JINPut ON");
                    Bert.WriteCmd("OON 1");

                    // The common-mode offset is reset to 0 before the sync outputs are disabled.
                    Bert.SetCommonModeOffset(0);

                    Bert.WriteCmd(":UENTry:ID 1");
                    Bert.WriteCmd(":MODule:ID 3");                                            // Switch to 80Gbps
                    Bert.WriteCmd(":PORT:ID 1");
                    Bert.WriteCmd(":OUTPut:SYNC:SOURce OFF");                           // Sync Bar disable
                    Bert.WriteCmd(":OUTPut:SYNC:GATing:SOURce OFF");                    // Sync Bar disable   
                }
            }



            // Both branches, and any other library, end here with Sj and Rj amplitudes at 0 and Sj
            // frequency at 1 MHz. SetSjInUI_Gen6 writes only for the first-branch BERTLib value,
            // while SetRjInUI_Gen6 sends its commands for every library.
            SetSjInUI_Gen6(0);
            Bert.SetSjFrequency(1000000);
            SetRjInUI_Gen6(0);

            Thread.Sleep(delay);
            // Amplitude is set to 550 only when the tag contains neither TxInitial nor
            // TxEQResponse.
            if (!FWAppObj.GetCurrentTestTag().Contains("TxInitial"))
                if (!FWAppObj.GetCurrentTestTag().Contains("TxEQResponse"))
            {
                SetAmplitude(550);
            }

			// SLICE Packing with Emphasis not correct in Gen5
			if(!FWAppObj.GetCurrentTestTag().Contains("RxComplianceTest")
				&& !FWAppObj.GetCurrentTestTag().Contains("RxSjMarginSearchTest") && !FWAppObj.GetCurrentTestTag().Contains("TxEQ")
				&& !FWAppObj.GetCurrentTestTag().Contains("TxInitial")
				)
			{
				// The emphasis standard is sent for every tag except those containing one of the
				// four listed names; TxEQ also matches tags such as TxEQResponse.
				Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
				Bert.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX6");
			}
        }

        public void SetSjInUI_Gen6(double dSj)
        {
            double dRes = 0.001;
            // Rounds to the nearest 0.001: 0.1234 gives (int)(123.4 + 0.5) = 123, so 0.123. The
            // cast truncates toward zero, so -0.0016 gives (int)(-1.1) = -1, so -0.001. Nothing is
            // sent unless BERTLib matches, and the SJ enable always goes with the amplitude.
            double dSjFix = ((int)((dSj / dRes) + 0.5)) * dRes;

            IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));

            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                Bert.WriteCmd(":SOURce:JITTer:SJ:ENABle ON;:SOURce:JITTer:SJ:AMPLitude " + dSjFix);

            }
        }
        public void SetRjInUI_Gen6(double dRj)
        {
            IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));
            double dRes = 0.001;
            // Uses the same 0.001 rounding as SetSjInUI_Gen6, then clamps to 0..0.496, so 0.6 is
            // sent as 0.496 and -0.01 as 0. Unlike the Sj setter, it does not check BERTLib.
            double dRjFix = ((int)((dRj / dRes) + 0.5)) * dRes;
            if (dRjFix < 0)
            {
                dRjFix = 0;
            }
            if (dRjFix > 0.496)
            {
                dRjFix = 0.496;
            }
            Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
            Bert.WriteCmd(":SOURce:JITTer:RJ:ENABle ON;:SOURce:JITTer:RJ:AMPLitude " + dRjFix);
        }

        /// <summary>
        /// Sets the differential-mode noise amplitude, only for the BERTLib value checked below.
        /// Inputs are clamped to 0..200, and 0 disables the noise instead of writing an amplitude.
        /// </summary>
        public void SetDMOutputLevel(double dDMOutput, bool SkipFreq = false)
        {
            IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));

            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                if (dDMOutput <= 0)
                {
                    dDMOutput = 0;
                }
                if (dDMOutput >= 200)
                {
                    dDMOutput = 200;
                }

                Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                if (dDMOutput == 0)
                {
                    Bert.WriteCmd(":SOURce:DMNoise:ENABle 0");
                }
                else
                {
                    // Refer to G3P1 which use 2.1
                    double dFreq = 2.1;
                    // With SkipFreq set, the enable, preset and frequency commands are skipped and
                    // only the amplitude is written, so it relies on an earlier call having
                    // enabled and tuned the noise.
                    if (!SkipFreq)
                    {
                        // Fix Periodic Noise Frequency at 2.1GHz
                        Bert.WriteCmd(":SOURce:DMNoise:ENABle 1");
                        Bert.WriteCmd(":SOURce:DMNoise:PRESets Manual");
                        Bert.WriteCmd(":SOURce:DMNoise:FREQuency " + dFreq);
                    }



                    //3rd June DM Setting
                    double dDespersion = 0.1;
                    // Rounds to 0.1 steps: 37.26 gives (int)(372.6 + 0.5) = 373, so 37.3.
                    double dVAmpG2 = ((int)((dDMOutput / dDespersion) + 0.5)) * dDespersion;


                    // Call User set Value 
                    Bert.WriteCmd(":SOURce:DMNoise:AMPLitude " + dVAmpG2.ToString());
                    // The one-second pause follows every nonzero amplitude write, before control
                    // returns to the caller.
                    Thread.Sleep(1000);
                }
            }
        }


        /// <summary>
        /// Returns 0 for other BERTLib values or when the enable query's reply contains "0";
        /// otherwise it parses the amplitude queried just before, so a non-numeric reply throws.
        /// </summary>
        public double GetDMOutputLevel()
        {
            IBertScope Bert = (IBertScope)(TestEquipmentObj.Equipment.GetEquipment(BertID));
            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                Bert.WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                string strCurrentLevel = Bert.Query(":SOURce:DMNoise:AMPLitude?");

                if (Bert.Query(":SOURce:DMNoise:ENABle?").Contains("0"))
                {
                    return 0;
                }
                return Double.Parse(strCurrentLevel);
            }

            return 0;
        }
        #endregion

        #region Calibration Function
        /// <summary>
        /// Maps an expected DM level to an instrument setting through the calibration curve stored
        /// for the current generation, tested by substring as Gen4, Gen5 and then Gen6; any other
        /// DataRate returns 0.
        /// </summary>
        public double GetDMSettingFromCurve(double dDMExpecting)
        {
            if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
            {
                return CalVariableStorage.GetSetting(dDMExpecting, "Gen4_16G_DMCalibration");
            }
            if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
            {
                return CalVariableStorage.GetSetting(dDMExpecting, "Gen5_32G_DMCalibration");
            }
            if (FWAppObj.GetProperty("DataRate").Contains("Gen6_64G"))
            {
                return CalVariableStorage.GetSetting(dDMExpecting, "Gen6_64G_DMCalibration");
            }
            return 0;
        }
        /// <summary>
        /// The inverse of GetDMSettingFromCurve. Gen5 and Gen6 results are rounded to four decimals
        /// by formatting with F4 and parsing back in the current culture, so 12.345678 becomes
        /// 12.3457; Gen4 values are returned unrounded, and other rates return 0.
        /// </summary>
        public double GetDMValueFromCurve(double dDMSetting)
        {
            if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
            {
                return CalVariableStorage.GetExpectedValue(dDMSetting, "Gen4_16G_DMCalibration");
            }
            if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
            {
                return Double.Parse(CalVariableStorage.GetExpectedValue(dDMSetting, "Gen5_32G_DMCalibration").ToString("F4"));
            }
            if (FWAppObj.GetProperty("DataRate").Contains("Gen6_64G"))
            {
                return Double.Parse(CalVariableStorage.GetExpectedValue(dDMSetting, "Gen6_64G_DMCalibration").ToString("F4"));
            }
            return 0;
        }
        #endregion
    }
}
