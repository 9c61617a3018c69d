/*
 * Drives transmitter preset equalization tests: per preset it brings up link training on the
 * AnritsuLinkSequencer equipment, captures a scope waveform into the app data Waveform folder,
 * then runs the SigTest executable on the stored files and writes the parsed results to the
 * report. RunTestNew is the entry point; it calls Initialization, acquires presets, then runs
 * ProcessPresetSigtest on the whole folder or, for tags starting with "Preset", a single-preset
 * check that can run on a background task via RunSigTestTask and CompleteTest. Calls and
 * successive runs share state through FWAppObj variables and inherited members such as Scope and
 * IsTxResponseEQ. Analysis finds waveforms only by file name, so capture and analysis must build
 * names alike.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Everything here works on members inherited from PCIECEMComplianceTest (FWAppObj,
    /// ReportModuleObj, Scope, BertID, IsTxInitialEQ, IsTxResponseEQ, testStatus and others);
    /// RunTestNew assigns IsTxInitialEQ as the opposite of IsTxResponseEQ, so exactly one of the
    /// two modes is active during a run.
    /// </summary>
    public class PCIEInitialTXEQ : PCIECEMComplianceTest
    {
        /// <summary>
        /// Assigned from the framework "Preset" property at the end of a live BERT initialization;
        /// MeasureResponseTime declares a local with the same name and reads the framework variable
        /// CurrTxResponsePreset instead of this field.
        /// </summary>
        private string strCurrPreset = "P0";
        /// <summary>
        /// When true, RunTestNew takes the stored-waveform branch just as the TxResponseOfflineMode
        /// property does, and MeasureResponseTime takes the waveform extension from files already
        /// on disk instead of from the scope library.
        /// </summary>
        public bool OffLineMode = false;
        /// <summary>
        /// When true, equipment access is skipped: Initialization leaves the BERT and sequencer
        /// alone, and RunTestNew waits 70 × 500 ms = 35 s, skips the scope recall, the waveform
        /// folder wipe and the whole per-preset setup, link training and capture, so only analysis
        /// of files already on disk runs after the preset loop.
        /// </summary>
        public bool isOffline = false;
        /// <summary>
        /// When true, neither Initialization nor the per-preset loop sends anything to the
        /// AnritsuLinkSequencer equipment; the link training loop is replaced by treating the
        /// loopback state as 0, so capture goes ahead at once.
        /// </summary>
        public bool isOfflineMX18300 = false;
        /// <summary>
        /// Calibration helper shared by the whole test: RunTestNew copies BertID and ScopeID into
        /// it and calls InitializeEquipmentObject before Initialization uses it for BERT setup, and
        /// its CheckSigtest6MinorVersion result decides whether the LFPR method is used.
        /// </summary>
        PCIECEMStandardCalMethod oStandardCalObject = new PCIECEMStandardCalMethod();
        /// <summary>
        /// Number of presets visited, as indices 0 to iPresetRange − 1, by the acquisition loop and
        /// by the file check in ProcessPresetSigtest; with 10 the indices run 0–9, so the branches
        /// that treat index or hint 10 specially are not reached at this value.
        /// </summary>
        public int iPresetRange = 10;
        /// <summary>
        /// 1000 × 1E-6 = 1e-3 s. TaskMeasureResponseTime declares a local named dMaxTime, so that
        /// method tracks its own maximum and does not read this field.
        /// </summary>
        protected double dMaxTime = 1000 * 1E-6;//Default to 1 ms
        /// <summary>
        /// Response-time limit: 1000 × 1E-9 = 1e-6 s. TaskMeasureResponseTime passes only when the
        /// largest measured time is strictly below this value.
        /// </summary>
        protected double dSpec = 1000 * 1E-9;//Default to 1 ns
        /// <summary>
        /// Prepares the BERT once per session, gated by the framework variable
        /// BERTInitializeForTXEQ: while it is not "True" the sequencer is stopped and disconnected,
        /// the calibration helper is initialized, the launch amplitude from the TP1 calibration
        /// report is applied and all presets are initialized, then the variable is set so later
        /// calls skip all of this. Returns true unless it throws.
        /// </summary>
        public bool Initialization()
        {
            InitializePresetHint();
            // The question is asked only while initialization is still pending and only when the
            // framework is set not to use the default link training sequencer.
            if (FWAppObj.GetVar("BERTInitializeForTXEQ") != "True")
            {
                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                {   // Ask User about link training

                    // Answering No sets the variable to "True" at once, so the block below is
                    // skipped and the BERT keeps its current settings; answering Yes leaves the
                    // variable unset and lets the block run.
                    if (FWAppObj.ShowMessage("Would you like to initialize Bert to calibrated stresses and initialize link training?", "Default Link Training", "YesNo") == "No")
                    {
                        FWAppObj.SetVar("BERTInitializeForTXEQ", "True");
                    }
                }
            }

            // Checked again because the prompt above may just have set the variable.
            if (FWAppObj.GetVar("BERTInitializeForTXEQ") != "True")
            {
                // In either offline mode the variable is not set, so every later call reaches this
                // check again and again does nothing.
                if (!isOffline && !isOfflineMX18300)
                {
                    IGenericIO mx = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;

                    // SleepTime comes from the inherited iQuerySleepTime and is applied to the
                    // sequencer before any command is sent.
                    TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());
                    // Stop, then disconnect, with fixed pauses of 1.5 s and 12 s and 0.2 s after
                    // the error query, so each live first call spends at least about 13.7 s here.
                    mx.WriteCmd(":LTRaining:SEQuence:STOP");
                    System.Threading.Thread.Sleep(1500);
                    mx.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                    System.Threading.Thread.Sleep(12000);
                    string result = mx.Query(":SYST:ERR?");
                    System.Threading.Thread.Sleep(200);

                    // The calibration helper is initialized before any amplitude or preset call
                    // below uses the BERT.
                    oStandardCalObject.Initialization();
                    try
                    {
                        // When TP1 calibration is not being skipped, the launch amplitude comes
                        // from the LaunchAmplitudeCal value in the report's Settings section;
                        // double.Parse throws if that value is absent or not numeric, which sends
                        // control to the catch below.
                        if (FWAppObj.GetVar("TXEQSkipTP1Cal") != "True")
                        {
                            double dLaunchAmpl = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                            dLaunchAmpl = GetReportOverrideValue("LaunchAmplitudeCal", dLaunchAmpl);
                            // The parsed value passes through GetReportOverrideValue first, and
                            // presets are initialized only after the amplitude is set.
                            SetAmplitude(dLaunchAmpl);

                            oStandardCalObject.InitializeAllPresets();
                        }
                    }
                    catch (Exception)
                    {
                        // Fallback when the calibrated amplitude cannot be read: 500.0 is applied
                        // first, then the user chooses; Cancel ends the test with an
                        // AppFrameworkException, OK records TXEQSkipTP1Cal = "True" so later calls
                        // go straight past the report lookup.
                        SetAmplitude(500.0);
                        if (FWAppObj.ShowMessage("You have not finished TP1 Calibration. Would you like to proceed TX EQ Test with current BERT Settings.", "Link EQ", "OKCancel") == "Cancel")
                        {
                            throw new AppFrameworkException("User has cancelled the test.");
                        }
                        else
                        {
                            FWAppObj.SetVar("TXEQSkipTP1Cal", "True");
                        }

                        // Presets are initialized on this fallback path too; when TXEQSkipTP1Cal
                        // was already "True" on entry, the try block does nothing and
                        // InitializeAllPresets is not called.
                        oStandardCalObject.InitializeAllPresets();

                    }

                    // Marking initialization done here means a later call, including one from the
                    // next preset test, finds the variable set and returns without touching the
                    // equipment.
                    FWAppObj.SetVar("BERTInitializeForTXEQ", "True");
                    strCurrPreset = FWAppObj.GetProperty("Preset");
                    // With TP1 calibration skipped, data output is switched on explicitly on the
                    // BERT; the direct cast to IBertScope throws InvalidCastException if the
                    // equipment does not implement it.
                    if (FWAppObj.GetVar("TXEQSkipTP1Cal") == "True")
                    {
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).TurnOnData(true);
                    }
                }
            }
            // Every path that does not throw returns true.
            return true;
        }

        #region TriggerSet
        /// <summary>
        /// Sets a rising-edge trigger on channel 2 at dTriggerLevel volts using the command set of
        /// the active scope library; RunTestNew calls it with 0.5 × 0.1 = 0.05 when
        /// TxResponseTimeTriggerSource is not "aux".
        /// </summary>
        public void SetChannelTriggerLevel(double dTriggerLevel)
        {
            // The as-cast yields null when the Scope equipment is not an IOscilloscope, in which
            // case the first WriteCmd in either branch throws NullReferenceException.
            IOscilloscope OscopeAgilent = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

            // Only Agilent and Beltara libraries are handled. Other scopes get no trigger change.
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
            {

                string strSlope = "POSitive";

                // On the AgilentScope branch the sweep is set to triggered before source, slope
                // and level, and the level command names the channel explicitly as CH2,<level>.
                OscopeAgilent.WriteCmd(":TRIGGER:SWEEP TRIGGERED");
                OscopeAgilent.WriteCmd(":TRIGGER:EDGE:SOURCE CH2");
                OscopeAgilent.WriteCmd(":TRIGGER:EDGE:SLOPE " + strSlope);
                OscopeAgilent.WriteCmd(":TRIGGER:LEVEL CH2," + dTriggerLevel.ToString());

            }
            else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                string strSlope = "RISE";

                // The short delays between Beltara commands give the scope time to accept each
                // setting.
                OscopeAgilent.WriteCmd("TRIGGER:A:EDGE:SOURCE CH2"); System.Threading.Thread.Sleep(10);
                OscopeAgilent.WriteCmd("TRIGGER:A:EDGE:SLOPE:CH2 " + strSlope); System.Threading.Thread.Sleep(10);
                // The BeltaraScope level command applies to the A trigger as a whole, so it relies
                // on the source set two lines above.
                OscopeAgilent.WriteCmd("TRIGGER:A:LEVEL " + dTriggerLevel.ToString());
            }


        }
        /// <summary>
        /// Same as SetChannelTriggerLevel but on the AUX trigger input; RunTestNew calls it with
        /// −0.35 when TxResponseTimeTriggerSource is "aux", compared in lower case.
        /// </summary>
        public void SetAUXTriggerLevel(double dTriggerLevel)
        {
            IOscilloscope OscopeAgilent = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
            {

                string strSlope = "POSitive";

                OscopeAgilent.WriteCmd(":TRIGGER:SWEEP TRIGGERED");
                OscopeAgilent.WriteCmd(":TRIGGER:EDGE:SOURCE AUX");
                OscopeAgilent.WriteCmd(":TRIGGER:EDGE:SLOPE " + strSlope);
                OscopeAgilent.WriteCmd(":TRIGGER:LEVEL AUX," + dTriggerLevel.ToString());

            }
            else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                string strSlope = "RISE";

                OscopeAgilent.WriteCmd("TRIGGER:A:EDGE:SOURCE AUX"); System.Threading.Thread.Sleep(10);
                OscopeAgilent.WriteCmd("TRIGGER:A:EDGE:SLOPE:AUX " + strSlope); System.Threading.Thread.Sleep(10);
                OscopeAgilent.WriteCmd("TRIGGER:A:LEVEL " + dTriggerLevel.ToString());
            }


        }
        #endregion

        #region LaForge
        /// <summary>
        /// Method to Process preset sigtest measurements.
        /// </summary>
        public void ProcessPresetSigtest(string strWaveType)
        {
            // Runs SigTest once over every waveform in Waveform\<strWaveType>, reads the resulting
            // PresetResult.out and writes per-preset pass/fail, preshoot and de-emphasis values to
            // the report. Files in that folder whose path lacks DeviceType are deleted first. The
            // overall result is written True only for initial EQ with no failing row.
            bool isPass = true;
            bool isPreset11Pass = true;

            string file_path;
            // The path ends with a backslash, so the Results subfolder and file names below are
            // appended directly.
            file_path = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType + "\\";


            //:remove stress files which doesn't have the device type excplicity specified 
            //within the file name


            string[] ExistingfilesNames = System.IO.Directory.GetFiles(file_path);
            // Directory.GetFiles throws DirectoryNotFoundException when the folder does not exist,
            // so capture must have created it; it lists only the top directory, so the Results
            // subfolder is untouched by the deletion below.
            if (ExistingfilesNames != null)
            {
                string deviceType = FWAppObj.GetProperty("DeviceType");
                if (ExistingfilesNames.Length > 0)
                {
                    for (int iPresetNumber = 0; iPresetNumber < ExistingfilesNames.Length; iPresetNumber++)
                    {
                        // The match is against the whole path using the trimmed DeviceType: with
                        // DeviceType "Dev", "…\Dev_Ln00_Q03_d_acq000.bin" is kept and
                        // "…\Other_Ln00_Q03_d_acq000.bin" is deleted.
                        if (ExistingfilesNames[iPresetNumber].Contains(deviceType.Trim()) == false)
                        {
                            File.Delete(ExistingfilesNames[iPresetNumber]);
                        }
                    }
                }

            }
            //--- END of file stress processing ---
            bool CheckPresets = false;
            // Checks that each expected preset file exists; an absent file is only logged, and it
            // stops the method only in response mode, so initial EQ still runs SigTest on whatever
            // files are present.
            for (int index = 0; index < iPresetRange; index++)
            {
                string strFileExt = ".bin";
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    strFileExt = ".wfm";
                }
                // Hint building: index 3 gives "Q3" and the Replace turns it into "Q03"; only
                // index 10 keeps "Q10".
                string strPresetHint = "Q" + index.ToString();
                string strResponseOrNot = "";
                string strPresetHint2 = strPresetHint;
                if (index != 10)
                    strPresetHint2 = strPresetHint.Replace("Q", "Q0");
                // Response-mode files carry a "TXResponse_" prefix before the hint, matching the
                // names RunTestNew gives its captures.
                if (IsTxResponseEQ)
                {
                    strResponseOrNot = "TXResponse_";
                    strPresetHint2 = strResponseOrNot + strPresetHint2;
                }
                // Example: DeviceType "Dev", index 3, response mode, BeltaraScope library gives
                // <folder>Dev_Ln00_TXResponse_Q03_d_acq000.wfm; other libraries use .bin.
                string strFile = file_path + FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint2 + "_d_acq000" + strFileExt;
                if (!File.Exists(strFile))
                {
                    FWAppObj.UpdateRunStats("File missing: " + strFile + "\n");
                    CheckPresets = true;

                }
            }
            if (CheckPresets)
            {
                // The message asks for a rerun with "Capture Response Time Waveform Only" off,
                // because that setting makes single-preset runs skip the preset capture that
                // writes these files.
                if (IsTxResponseEQ)
                {
                    throw new AppFrameworkException("Please rerun " + FWAppObj.GetCurrentTestName() + " for Presets with missing files. Make sure config \"Capture Response Time Waveform Only\" is set to False\n");
                }
            }

            //Run sigtest on acquired waveform by LaForge
            ProcessStartInfo startInfo = new ProcessStartInfo();
            string sSigtestVersion = "";
            // SigTest version property: a DataRate containing "Gen4_16G" uses Gen4SigTestVersion,
            // Gen5/Gen6 rates use the property named by GetSigtestPropertyName, and every other
            // rate Gen3SigTestVersion.
            if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
            {
                sSigtestVersion = FWAppObj.GetProperty("Gen4SigTestVersion");
            }
            else if (PCIECEMStandardCalMethod.IsGen5Gen6())
            {
                sSigtestVersion = FWAppObj.GetProperty(PCIECEMStandardCalMethod.GetSigtestPropertyName());
            }
            else
            {
                sSigtestVersion = FWAppObj.GetProperty("Gen3SigTestVersion");
            }
            string strSigtestPoolPath = "Sigtest " + sSigtestVersion;
            // The executable is looked for under Program Files (x86)\Sigtest <version>, then under
            // Program Files; when IsSigTest6 is set both are replaced by Program Files\SigTest
            // <version>.
            startInfo.FileName = "C:\\Program Files (x86)\\" + strSigtestPoolPath + "\\SigTest.exe";
            if (!File.Exists(startInfo.FileName))
            {
                startInfo.FileName = "C:\\Program Files\\" + strSigtestPoolPath + "\\SigTest.exe";
            }

            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                strSigtestPoolPath = "SigTest " + sSigtestVersion;
                startInfo.FileName = "C:\\Program Files\\" + strSigtestPoolPath + "\\SigTest.exe";
            }

            string strE = "/e ";

            string strParameters = "";
            FWDebug.PrintLine("Sigtest run time path:" + startInfo.FileName);

            // The previous PresetResult.out is deleted before the run so that, if SigTest writes
            // no new one, the existence check after the run throws instead of reporting stale
            // results.
            string strResultPath = file_path + "Results\\PresetResult.out";
            if (!System.IO.Directory.Exists(file_path + "Results\\"))
            {
                System.IO.Directory.CreateDirectory(file_path + "Results");
            }
            if (File.Exists(strResultPath))
                File.Delete(strResultPath);
            // Option by exact DataRate match: Gen4_16G gives "/P_PCIe4 /ui 62.5", Gen5_32G and
            // Gen6_64G give "/P_PCIe4 /ui 31.25" or, with SigTest 6, "PCIe 5_0 Preset_TestAC" or
            // "PCIe 6_0 Preset_TestAC"; any other rate keeps "/P".
            string sPcieOption = "/P";
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                sPcieOption = "/P_PCIe4 /ui 62.5";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                sPcieOption = "/P_PCIe4 /ui 31.25";
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    sPcieOption = "PCIe 5_0 Preset_TestAC";
                }
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                sPcieOption = "/P_PCIe4 /ui 31.25";
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    sPcieOption = "PCIe 6_0 Preset_TestAC";
                }
            }

            // Older versions get <option> /d "<Waveform\type>" /o "<result file>" /s; the SigTest
            // 6 form below adds /t No_CTLE, /fs and /diff and drops /s. Both point /d at the
            // folder, not at a single file.
            startInfo.Arguments = sPcieOption + " /d \"" + FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType + "\" /o \"" + strResultPath + "\" /s";
            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                string sSigTest6Option = " /t No_CTLE";
                startInfo.Arguments = sPcieOption + sSigTest6Option + " /fs /d \"" + FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType + "\" /diff /o \"" + strResultPath + "\"";
            }
            FWDebug.PrintLine("Sigtest Command arguments:" + startInfo.Arguments);

            // Process.Start runs SigTest directly (UseShellExecute false) and WaitForExit blocks
            // this thread with no timeout; the exit code is not read, and success is judged only
            // by the result file existing afterwards.
            if (File.Exists(startInfo.FileName))
            {
                FWDebug.PrintLine("Executing sigtest\n");
                startInfo.UseShellExecute = false;
                Process proc;
                proc = Process.Start(startInfo);
                proc.WaitForExit();
            }
            else
            {
                throw new AppFrameworkException("Sigtest cannot be found");
            }


            string excelPath = strResultPath;
            if (File.Exists(excelPath) == false)
            {
                throw new AppFrameworkException("Sigtest result file : " + excelPath + " does not exist.");
            }
            // The result file is read line by line; parse errors inside a line are swallowed by
            // the per-line catch, so one malformed row does not stop the reading.
            StreamReader sr = new StreamReader(strResultPath);
            String[] arrLine = null;
            int count = 0;
            List<String> lstPresetsResult = new List<String>();
            // Column layout: older SigTest output is tab-separated with the preset name in column
            // 1, pass/fail in 2, preshoot in 4 and de-emphasis in 5, preshoot2 reading column 0;
            // SigTest 6 output is comma-separated with preset in 5, preshoot2 in 19, preshoot in
            // 20, de-emphasis in 21 and pass/fail in 23.
            char cDelimeter = '\t';
            int iComlumnIndex = 1;
            int iPresetShootIndex = 4;
            int iPresetShootIndex2 = 0;
            int iDeemphasisIndex = 5;
            int iResultIndex = 2;

            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                cDelimeter = ',';
                iComlumnIndex = 5;
                iPresetShootIndex = 20;
                iPresetShootIndex2 = 19;
                iDeemphasisIndex = 21;
                iResultIndex = 23;
            }

            while (sr.Peek() != -1)
            {
                String[] lineContent = null;
                String line = sr.ReadLine();

                try
                {
                    // The first line is the header; it is split into arrLine and nothing from it
                    // is reported.
                    if (count == 0)
                    {
                        FWDebug.PrintLine("count 0: " + line);
                        arrLine = line.Split(cDelimeter);
                    }
                    else
                    {
                        lineContent = line.Split(cDelimeter);
                        FWDebug.PrintLine(line);

                        // Rows with three or fewer fields, such as a blank line that splits into
                        // one field, are ignored.
                        if (lineContent.Length > 3)
                        {
                            //This checking is to prevent preset Q10 is being report  
                            //under a testtag of a lower preset value
                            if (FWAppObj.GetCurrentTestTag().ToUpper().StartsWith("PRESET"))
                            {
                                // Row filter for Preset-tagged runs: column 1 with "P" replaced by
                                // "PRESET" must be a prefix of the upper-cased tag; a row "P3"
                                // becomes "PRESET3" and is kept for tag "Preset3_…", other rows
                                // are skipped.
                                if (!FWAppObj.GetCurrentTestTag().ToUpper().StartsWith(lineContent[1].Replace("P", "PRESET")))
                                {
                                    continue;
                                }
                            }

                            if (lineContent[iComlumnIndex] == "P10" || lineContent[iComlumnIndex] == "10")
                            {
                                //Preset 10 is skipped
                                continue;
                            }
                            // In the SigTest 6 layout the preset cell is a bare number, so "3" is
                            // reported as "Q3 Pass/Fail" with the row's raw pass/fail text as the
                            // value.
                            FWAppObj.UpdateRunStats("Q" + lineContent[iComlumnIndex].Replace("Q", "") + " Pass/Fail: " + lineContent[iResultIndex] + "\n");
                            ReportModuleObj.ResultReport.WriteText("Q" + lineContent[iComlumnIndex].Replace("Q", "") + " Pass/Fail", lineContent[iResultIndex]);

                            // The overall flag drops to false on any row whose pass/fail text is
                            // not "PASS" in any letter case, and nothing sets it back.
                            if (lineContent[iResultIndex].ToUpper() != "PASS") isPass = false;

                            lstPresetsResult.Add("Q" + lineContent[iComlumnIndex].Replace("Q", ""));
                            FWAppObj.UpdateRunStats("Q" + lineContent[iComlumnIndex].Replace("P", "") + " Preshoot: " + double.Parse(lineContent[iPresetShootIndex]).ToString() + " dB\n");
                            // double.Parse throws on a non-numeric cell; the empty catch below
                            // then abandons the rest of that row, so items written before the
                            // failure stay in the report and the later ones for that preset are
                            // not written.
                            ReportModuleObj.ResultReport.WriteMeasValue("Q" + lineContent[iComlumnIndex].Replace("P", "") + " Preshoot", double.Parse(lineContent[iPresetShootIndex]), "dB", 0.001);

                            FWAppObj.UpdateRunStats("Q" + lineContent[iComlumnIndex].Replace("P", "") + " Preshoot2: " + double.Parse(lineContent[iPresetShootIndex]).ToString() + " dB\n");
                            ReportModuleObj.ResultReport.WriteMeasValue("Q" + lineContent[iComlumnIndex].Replace("P", "") + " Preshoot2", double.Parse(lineContent[iPresetShootIndex2]), "dB", 0.001);

                            FWAppObj.UpdateRunStats("Q" + lineContent[iComlumnIndex].Replace("P", "") + " De Emphasis: " + double.Parse(lineContent[iDeemphasisIndex]).ToString() + " dB\n");
                            ReportModuleObj.ResultReport.WriteMeasValue("Q" + lineContent[iComlumnIndex].Replace("P", "") + " De Emphasis", double.Parse(lineContent[iDeemphasisIndex]), "dB", 0.001);

                        }
                    }
                }
                catch (Exception)
                {
                }
                // The counter advances even when the row threw, so only the very first line is
                // treated as the header.
                count++;
            }
            sr.Close();
            sr.Dispose();

            // If no data row was parsed, isPass stays true and initial EQ writes True; response
            // mode writes False here whatever the rows said.
            if (isPass && IsTxInitialEQ)
            {
                ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "True");
            }
            else
            {
                ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "False");
            }
        }

        /// <summary>
        /// Runs SigTest for one test preset against a reference preset (every caller in this class
        /// passes 0) and reads the single-row CSV result. With TxLEQSigTestParallel exactly "False"
        /// it writes measurements and pass/fail to the report and throws when the executable or
        /// output file is absent; otherwise it writes nothing to the report and returns a filled
        /// SigTestRunResult, or one with isPass false, for CompleteTest to record.
        /// </summary>
        public SigTestRunResult ProcessPresetSigtestSingle(string strWaveType, int refPreset, int testPreset, string presetTestMethod = "AC")
        {
            SigTestRunResult result = new SigTestRunResult();
            string waveformFolderPath = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType;
            // Same DeviceType cleanup as ProcessPresetSigtest, on the folder path without a
            // trailing backslash.
            string[] filesInWaveformFolder = System.IO.Directory.GetFiles(waveformFolderPath);

            //:remove stress files which doesn't have the device type excplicity specified 
            //within the file name
            if (filesInWaveformFolder != null)
            {
                string deviceType = FWAppObj.GetProperty("DeviceType");
                if (filesInWaveformFolder.Length > 0)
                {
                    for (int iPresetNumber = 0; iPresetNumber < filesInWaveformFolder.Length; iPresetNumber++)
                    {
                        if (filesInWaveformFolder[iPresetNumber].Contains(deviceType.Trim()) == false)
                        {
                            File.Delete(filesInWaveformFolder[iPresetNumber]);
                        }
                    }
                }

            }
            //--- END of file stress processing ---

            string strFileExt = ".bin";
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
            {
                strFileExt = ".wfm";
            }

            // PadLeft gives two-digit hints: 0 → "Q00", 5 → "Q05", 10 → "Q10".
            string refPresetHint = "Q" + refPreset.ToString().PadLeft(2, '0');
            string testPresetHint = "Q" + testPreset.ToString().PadLeft(2, '0');
            string responseMethod = "";
            if (IsTxResponseEQ)
            {
                responseMethod = "TXResponse_";
            }

            //We are looking for two reference presets for single pass sigtest
            string refFilePresetPath = waveformFolderPath + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_" + responseMethod + refPresetHint + "_d_acq000" + strFileExt;
            // Example for preset 5, response mode, BeltaraScope library:
            // <folder>\Dev_Ln00_TXResponse_Q05_d_acq000.wfm, with the reference file named the
            // same but with Q00.
            string testFilePresetPath = waveformFolderPath + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_" + responseMethod + testPresetHint + "_d_acq000" + strFileExt;

            bool CheckPresets = false;

            List<string> lstMissingPreset = new List<string>();
            if (!File.Exists(refFilePresetPath))
            {
                FWAppObj.UpdateRunStats("File missing: " + refFilePresetPath + "\n");
                // The absent reference is reported as "Preset 0", matching the refPreset of 0 used
                // by every caller here.
                lstMissingPreset.Add("Preset 0");
                CheckPresets = true;
            }

            if (!File.Exists(testFilePresetPath))
            {
                FWAppObj.UpdateRunStats("File missing: " + testFilePresetPath + "\n");
                lstMissingPreset.Add("Preset " + testPreset.ToString());
                CheckPresets = true;
            }

            if (CheckPresets)
            {
                FWAppObj.ShowMessage("Waveform file is missing for " + String.Join(" and ", lstMissingPreset), "Preset waveform missing", "OK");
                // An absent waveform shows a modal message and returns a result with only isPass
                // set; Preset stays null, so CompleteTest later writes no per-preset items for it.
                return new SigTestRunResult() { isPass = false };
            }

            //Run sigtest on acquired waveform by LaForge
            ProcessStartInfo startInfo = new ProcessStartInfo();

            // Unlike ProcessPresetSigtest, the version here comes from the property named by
            // GetSigtestPropertyName whatever the data rate.
            string gen5Gen6AdjustProperty = PCIECEMStandardCalMethod.GetSigtestPropertyName();
            string sSigtestVersion = FWAppObj.GetProperty(gen5Gen6AdjustProperty);
            string strSigtestPoolPath = "Sigtest " + sSigtestVersion;
            startInfo.FileName = "C:\\Program Files (x86)\\" + strSigtestPoolPath + "\\SigTest.exe";
            if (!File.Exists(startInfo.FileName))
            {
                startInfo.FileName = "C:\\Program Files\\" + strSigtestPoolPath + "\\SigTest.exe";
            }

            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                strSigtestPoolPath = "SigTest " + sSigtestVersion;
                startInfo.FileName = "C:\\Program Files\\" + strSigtestPoolPath + "\\SigTest.exe";
            }

            FWDebug.PrintLine("Sigtest run time path:" + startInfo.FileName);

            string userDefinedFilePath = waveformFolderPath + "\\Results";
            // One result file per test preset, e.g. PresetResult_5.out, so runs for different
            // presets do not overwrite each other's output; an old file for the same preset is
            // deleted first.
            string strResultPath = userDefinedFilePath + "\\PresetResult_" + testPreset.ToString() + ".out";

            if (!System.IO.Directory.Exists(userDefinedFilePath))
            {
                System.IO.Directory.CreateDirectory(userDefinedFilePath);
            }
            if (File.Exists(strResultPath))
                File.Delete(strResultPath);
            string sPcieOption = "/P";
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
            {
                sPcieOption = "/P_PCIe4 /ui 62.5";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                sPcieOption = "/P_PCIe4 /ui 31.25";
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    sPcieOption = "PCIe 5_0 Preset_TestAC";
                }
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                sPcieOption = "/P_PCIe4 /ui 31.25";
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    // Only Gen6_64G with SigTest 6 reads presetTestMethod: "lfpr" in any case
                    // selects the LFPR single-run test with /pat lane0 /cdr on, anything else the
                    // AC single run; Gen5 keeps the same option as ProcessPresetSigtest.
                    if (presetTestMethod.ToUpperInvariant() == "LFPR")
                        sPcieOption = "PCIe 6_0 Preset_TestLFPR_SingleRun /pat lane0 /cdr on";
                    else
                        sPcieOption = "PCIe 6_0 Preset_TestAC_SingleRun";
                }
            }

            // This form for older SigTest versions passes the test file alone; SigTest still runs
            // with it, but its output is not parsed, because the method stops at the IsSigTest6
            // check after the run.
            startInfo.Arguments = sPcieOption + " /d \"" + testFilePresetPath + "\" /o \"" + strResultPath + "\" /s";
            if (PCIECEMStandardCalMethod.IsSigTest6)
            {
                string sSigTest6Option = " /t No_CTLE";
                // SigTest 6 form: /d names the folder, and /wrefd and /wtstd give only the file
                // names of the reference and test waveforms built in that folder above. Example:
                // /d "…\TxResponsePreset" /wrefd "Dev_Ln00_TXResponse_Q00_d_acq000.wfm" /wtstd
                // "Dev_Ln00_TXResponse_Q05_d_acq000.wfm".
                startInfo.Arguments = $"{sPcieOption}{sSigTest6Option} /fs /d \"{waveformFolderPath}\" /wrefd \"{Path.GetFileName(refFilePresetPath)}\" /wtstd \"{Path.GetFileName(testFilePresetPath)}\" /o \"{strResultPath}\"";
            }
            FWDebug.PrintLine("Sigtest Command arguments:" + startInfo.Arguments);

            if (File.Exists(startInfo.FileName))
            {
                FWDebug.PrintLine("Executing sigtest\n");
                startInfo.UseShellExecute = false;
                Process proc = Process.Start(startInfo);
                proc.WaitForExit();
            }
            else
            {
                // Only the exact value "False" makes an absent executable throw; any other value,
                // including an empty property, returns a failed result instead.
                if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                    throw new AppFrameworkException("Sigtest cannot be found");
                else
                    return new SigTestRunResult() { isPass = false };
            }


            string excelPath = strResultPath;
            if (File.Exists(excelPath) == false)
            {
                if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                    throw new AppFrameworkException("Sigtest result file : " + excelPath + " does not exist.");
                else
                    return new SigTestRunResult() { isPass = false, Preset = testPresetHint, PresetMethod = presetTestMethod };
            }
            else
            {
                // Only SigTest 6 output is parsed; for other versions this point is reached after
                // SigTest has run, and the method throws NotImplementedException or returns a
                // failed result carrying the preset hint.
                if (!PCIECEMStandardCalMethod.IsSigTest6)
                {
                    if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                        throw new NotImplementedException("Single Run for current SigTest version is not supported");
                    else
                        return new SigTestRunResult() { isPass = false, Preset = testPresetHint };
                }

                bool isPass = true;
                // The result file is expected to hold a header line and one data line; fewer than
                // two lines throws IndexOutOfRangeException, which this method does not catch.
                string[] lines = File.ReadAllLines(excelPath);
                var headers = lines[0].Split(',');
                var values = lines[1].Split(',');
                // Header cells are zipped with the data cells into a dictionary: a data row
                // shorter than the header throws, a repeated header name makes ToDictionary throw
                // ArgumentException, and a comma inside a cell shifts the columns because the
                // split does not handle quoting.
                var dict = headers.Select((x, i) => new { x, y = values[i] }).ToDictionary(z => z.x, z => z.y);
                // Sentence case for display: "PASS" → "Pass", "fail" → "Fail"; an empty string
                // would make Substring throw.
                Func<string, string> sentenseCase = (string str) => { return str.Substring(0, 1).ToUpperInvariant() + str.Substring(1).ToLowerInvariant(); };
                // A Preset Number of "5" becomes "Q05", matching the hint format used for file
                // names.
                string testPresetNo = "Q" + dict["Preset Number"].PadLeft(2, '0');
                FWAppObj.UpdateRunStats(strWaveType + " Preset " + testPresetNo + ": " + sentenseCase(dict["Pass / Fail"]) + " (" + presetTestMethod + ")\n");
                if (dict["Pass / Fail"].ToUpper() != "PASS")
                    isPass = false;

                double preshoot1, preshoot2, deEmphasis;
                // An unparseable preshoot or de-emphasis cell becomes 9E+37 instead of throwing,
                // so the log and report still get a line; TryParse uses the current culture.
                if (!double.TryParse(dict["Preshoot1"], out preshoot1))
                {
                    preshoot1 = 9E+37;
                }

                if (!double.TryParse(dict["Preshoot2"], out preshoot2))
                {
                    preshoot2 = 9E+37;
                }

                if (!double.TryParse(dict["Deemphasis"], out deEmphasis))
                {
                    deEmphasis = 9E+37;
                }

                // Values are logged with three decimals, e.g. 2.3456 → "2.346 dB".
                FWAppObj.UpdateRunStats("Preshoot 1: " + preshoot1.ToString("F3") + " dB\n");
                FWAppObj.UpdateRunStats("Preshoot 2: " + preshoot2.ToString("F3") + " dB\n");
                FWAppObj.UpdateRunStats("Deemphasis: " + deEmphasis.ToString("F3") + " dB\n");

                // Non-parallel mode writes the values now and, for initial EQ, the result of the
                // current tag; the returned object carries only isPass, which is all RunTestNew
                // reads in this mode.
                if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                {
                    ReportModuleObj.ResultReport.WriteMeasValue("Preshoot 1", preshoot1, "dB", 0.001);
                    ReportModuleObj.ResultReport.WriteMeasValue("Preshoot 2", preshoot2, "dB", 0.001);
                    ReportModuleObj.ResultReport.WriteMeasValue("Deemphasis", deEmphasis, "dB", 0.001);
                    ReportModuleObj.ResultReport.WriteText("Preset " + testPresetNo + " Test Method", presetTestMethod.ToUpperInvariant());
                    ReportModuleObj.ResultReport.WriteText("Preset " + testPresetNo, sentenseCase(dict["Pass / Fail"]));

                    if (IsTxInitialEQ)
                    {
                        if (isPass)
                        {
                            ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "True");
                        }
                        else
                        {
                            ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "False");
                        }
                    }
                    return new SigTestRunResult() { isPass = isPass };
                }
                else
                {
                    // Parallel mode writes nothing to the report here; CompleteTest uses these
                    // fields, including a Preset such as "Q05", to write the items under the tag
                    // captured before the task started.
                    result.isPass = isPass;
                    result.Preset = testPresetNo;
                    result.PresetMethod = presetTestMethod;
                    result.dPreshoot1 = preshoot1;
                    result.dDeemphasis = deEmphasis;
                    result.dPreshoot2 = preshoot2;
                    return result;
                }
            }
        }

        /// <summary>
        /// Remote variant of ProcessPresetSigtestSingle: builds the same SigTest arguments for
        /// waveforms under C:\Temp\&lt;strWaveType&gt;, asks the proxy at RemoteProxyIP on port
        /// 53331 to run them, polls once a second until the remote process reports done and
        /// converts the JSON result. Without a usable process id it falls back to the local method,
        /// which reads the app data folder instead. Exceptions are logged and give isPass false;
        /// nothing is written to the report here.
        /// </summary>
        public SigTestRunResult ProcessPresetSigtestSingleRemote(string strWaveType, int refPreset, int testPreset, string presetTestMethod = "AC")
        {
            try
            {
                SigTestRunResult result = new SigTestRunResult();
                // The waveform files under this folder are not checked for existence here; their
                // paths are only passed on to the proxy.
                string waveformFolderPath = "C:\\Temp\\" + strWaveType;

                string strFileExt = ".bin";
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    strFileExt = ".wfm";
                }

                string refPresetHint = "Q" + refPreset.ToString().PadLeft(2, '0');
                string testPresetHint = "Q" + testPreset.ToString().PadLeft(2, '0');
                string responseMethod = "";
                if (IsTxResponseEQ)
                {
                    responseMethod = "TXResponse_";
                }

                //We are looking for two reference presets for single pass sigtest
                string refFilePresetPath = waveformFolderPath + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_" + responseMethod + refPresetHint + "_d_acq000" + strFileExt;
                string testFilePresetPath = waveformFolderPath + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_" + responseMethod + testPresetHint + "_d_acq000" + strFileExt;

                //Use property from config file Gen3/4/5/6SigTestVersion (Gen5Gen6SigtestVersion)
                string gen5Gen6AdjustProperty = PCIECEMStandardCalMethod.GetSigtestPropertyName();
                string sSigtestVersion = FWAppObj.GetProperty(gen5Gen6AdjustProperty);
                string strSigtestPoolPath = "Sigtest " + sSigtestVersion;

                //We are going to skip checking the sigtest path and assume that v6 will be present in the remote machine.

                string userDefinedFilePath = waveformFolderPath + "\\Results";                
                
                string strResultPath = $"{userDefinedFilePath}\\PresetResult_{testPreset}.out";
                if (!System.IO.Directory.Exists(userDefinedFilePath))
                {
                    System.IO.Directory.CreateDirectory(userDefinedFilePath);
                }
                if (File.Exists(strResultPath))
                    File.Delete(strResultPath);
                // Same option table as ProcessPresetSigtestSingle, including the LFPR choice for
                // Gen6_64G with SigTest 6.
                string sPcieOption = "/P";
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    sPcieOption = "/P_PCIe4 /ui 62.5";
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    sPcieOption = "/P_PCIe4 /ui 31.25";
                    if (PCIECEMStandardCalMethod.IsSigTest6)
                    {
                        sPcieOption = "PCIe 5_0 Preset_TestAC";
                    }
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    sPcieOption = "/P_PCIe4 /ui 31.25";
                    if (PCIECEMStandardCalMethod.IsSigTest6)
                    {
                        if (presetTestMethod.ToUpperInvariant() == "LFPR")
                            sPcieOption = "PCIe 6_0 Preset_TestLFPR_SingleRun /pat lane0 /cdr on";
                        else
                            sPcieOption = "PCIe 6_0 Preset_TestAC_SingleRun";
                    }
                }                
                string SigTestArguments = sPcieOption + " /d \"" + testFilePresetPath + "\" /o \"" + strResultPath + "\" /s";
                if (PCIECEMStandardCalMethod.IsSigTest6)
                {
                    string sSigTest6Option = " /t No_CTLE";
                    SigTestArguments = $"{sPcieOption}{sSigTest6Option} /fs /d \"{waveformFolderPath}\" /wrefd \"{Path.GetFileName(refFilePresetPath)}\" /wtstd \"{Path.GetFileName(testFilePresetPath)}\" /o \"{strResultPath}\"";
                }
                
                FWDebug.PrintLine($"Sigtest Command arguments:{SigTestArguments}");

                RemoteClient proxyClient = new RemoteClient();
                TestEquipmentObj.Equipment oEquipConnection = TestEquipmentObj.Equipment.GetEquipment("Scope");
                string ipAddress = oEquipConnection.ResourceName;
                if (oEquipConnection.ResourceName.IndexOf("https://") >= 0)
                {
                    ipAddress = "localhost";
                }
                else
                {
                    ipAddress = proxyClient.GetIPAddressFromResource(oEquipConnection.ResourceName);
                }
                // The proxy calls below use the trimmed RemoteProxyIP property as the address.
                ipAddress = FWAppObj.GetProperty("RemoteProxyIP").Trim();
                string remoteProcess = proxyClient.RunRemoteSigtestPreset(ipAddress, "53331", refFilePresetPath, testFilePresetPath, testPreset.ToString(), sSigtestVersion, SigTestArguments, presetTestMethod);
                FWDebug.PrintLine("Remote Process Response:" + remoteProcess);
                // An empty reply, "0" or "VoidDataType" means no remote process was started, and
                // that case runs SigTest locally instead.
                if (remoteProcess != "" && remoteProcess != "0" && remoteProcess != "VoidDataType")
                {
                    FWAppObj.UpdateRunStats("Start Remote Process " + remoteProcess + "\n");
                    string strRemoteProcessStatus = "False";
                    strRemoteProcessStatus = proxyClient.GetRemoteProcessStatus(ipAddress, "53331", remoteProcess);
                    // Polls every second with no time limit until the status text equals "TRUE" in
                    // any case; the stop button ends the wait with a failed result, and a null
                    // status would throw into the catch below.
                    while (strRemoteProcessStatus.ToUpper() != "TRUE")
                    {
                        System.Threading.Thread.Sleep(1000);
                        if (FWAppObj.CheckIfStopButtonPressed())
                        {
                            return new SigTestRunResult() { isPass = false };
                        }
                        strRemoteProcessStatus = proxyClient.GetRemoteProcessStatus(ipAddress, "53331", remoteProcess);
                    }
                    string sigtestJson = proxyClient.GetRemoteSigtestResult(ipAddress, "53331", remoteProcess);
                    // The JSON is read into AppFrameWork.RemoteProxy.SigTestResult with
                    // Newtonsoft.Json; its boolean result becomes isPass directly.
                    var remoteSigtestResult = Newtonsoft.Json.JsonConvert.DeserializeObject<AppFrameWork.RemoteProxy.SigTestResult>(sigtestJson);
                    FWAppObj.UpdateRunStats($"{strWaveType} Preset {testPreset}: {remoteSigtestResult.result} (" + presetTestMethod + ")\n");
                    FWAppObj.UpdateRunStats("Preshoot 1: " + remoteSigtestResult.Preshoot1.ToString("F3") + " dB\n");
                    FWAppObj.UpdateRunStats("Preshoot 2: " + remoteSigtestResult.Preshoot2.ToString("F3") + " dB\n");
                    FWAppObj.UpdateRunStats("Deemphasis: " + remoteSigtestResult.Deemphasis.ToString("F3") + " dB\n");
                    result.isPass = remoteSigtestResult.result;
                    // Preset here is the bare number, e.g. "5", not "Q05"; CompleteTest strips any
                    // "Q" before parsing, so both forms give preset 5 there.
                    result.Preset = testPreset.ToString();
                    result.PresetMethod = presetTestMethod;
                    result.dPreshoot1 = remoteSigtestResult.Preshoot1;
                    result.dDeemphasis = remoteSigtestResult.Deemphasis;
                    result.dPreshoot2 = remoteSigtestResult.Preshoot2;
                    return result;
                }
                else
                {
                    return ProcessPresetSigtestSingle(strWaveType, refPreset, testPreset, presetTestMethod);
                }
            }
            catch (Exception e)
            {
                FWDebug.PrintLine("Remote Process Error: " + e.Message);
            }
            // Reached only after an exception: the error has been logged and the caller gets a
            // failed result with no Preset.
            return new SigTestRunResult() { isPass = false };
        }

        #endregion

        #region RunTest
        public override bool RunTest()
        {
            // This test is automatically performed by the app in RunTestNew.
            return true;
        }

        /// <summary>
        /// Runs one TX EQ test item and returns its status. A tag starting with "Preset" restricts
        /// work to the preset digit after that word; any other tag captures all presets and
        /// analyses the whole folder. Offline modes analyse stored files; live mode configures
        /// equipment and, per preset, trains the link and captures waveforms, then runs SigTest
        /// inline or on a background task, returning INPROGRESS_ON_THREAD in the latter case.
        /// testStatus is set on several paths separately from the returned value.
        /// </summary>
        public override TestImplementation.TestStatus RunTestNew()
        {
            //To set to True for lenient PreFYI mode
            var PreFYIMode = false;

            // With the value false, the TID prompts here and the PreFYI3 waveform copies later in
            // the method do not run.
            if (PreFYIMode)
            {
                if (FWAppObj.GetVar("PreFYI_TID") == "")
                {
                    // The TID comes from DUTSerialNumber; when empty the user is asked and the
                    // answer is stored both as that property and as PreFYI_TID, so the prompt
                    // appears once per session.
                    string tid = FWAppObj.GetProperty("DUTSerialNumber");
                    if (tid == "")
                    {
                        var newTid = FWAppObj.Ask("This is special PCIe WS PreFYI Mode.\nPlease Enter the TID for this run", "Enter TID");
                        FWAppObj.SetProperty("DUTSerialNumber", newTid);
                        FWAppObj.SetVar("PreFYI_TID", newTid);
                    }
                    else
                    { 
                        if (FWAppObj.ShowMessage("This is special PCIe WS PreFYI Mode.\nThe current TID entered is [" + tid + "], please select Yes to proceed, No to enter new TID", "TID", "YesNo") == "No")
                        {
                            var newTid = FWAppObj.Ask("This is special PCIe WS PreFYI Mode.\nPlease Enter the TID for this run", "Enter TID");
                            FWAppObj.SetProperty("DUTSerialNumber", newTid);
                            FWAppObj.SetVar("PreFYI_TID", newTid);
                        }
                        else
                        {
                            FWAppObj.SetVar("PreFYI_TID", tid);
                        }
                    }
                }
            }

            // Scopes identified by IsUXRScope get an explicit Stop before each waveform save.
            bool isKeysightConnection = PCIECEMStandardCalMethod.IsUXRScope();

            // Within this method the variable goes back to "False" only on the Q0 manual-capture
            // return.
            FWAppObj.SetVar("TP2CalibrationInProgress", "True");
            // For Preset tags isCalibration holds the character after "Preset": "Preset3_x" gives
            // "3", and since only one character is taken "Preset10…" would give "1". The default
            // "4" is not parsed, because the restriction flag stays false for other tags.
            string isCalibration = "4";
            bool bPresetRestriction = false;
            if (FWAppObj.GetCurrentTestTag().StartsWith("Preset"))
            {
                isCalibration = FWAppObj.GetCurrentTestTag().Replace("Preset", "")[0].ToString();
                bPresetRestriction = true;
            }



            // Any of these reset options, or IsMP1900InternalPowerCycleUsed, turns on the
            // inherited UsePowerSwitch flag; the option matched by Contains also sends "cchk" to
            // the PCIeController equipment first.
            if (
                   (FWAppObj.GetProperty("UsePowerSwitch") == "True")
                || FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1")
                || (FWAppObj.GetProperty("AutoDUTReset") == "IP Power Switch")
                || IsMP1900InternalPowerCycleUsed
                || (FWAppObj.GetProperty("AutoDUTReset") == "Custom Executable")
                )
            {
                if (FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1"))
                {
                    TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("cchk");
                }
                UsePowerSwitch = true;
            }
            try
            {
                // TestMode and WaveType name the waveform folders: initial EQ uses "TXINitial" for
                // both; response mode uses TestMode "TXResponse" and WaveType "TxResponse", or
                // "TxResponseCursor" for tags containing "Cursor".
                TestMode = "TXINitial";
                string WaveType = TestMode;

                if (IsTxResponseEQ)
                {
                    TestMode = "TXResponse";
                    WaveType = "TxResponse";
                    if (FWAppObj.GetCurrentTestTag().Contains("Cursor"))
                    {
                        WaveType += "Cursor";
                    }
                }
                IsTxInitialEQ = !IsTxResponseEQ;

                // Stored-waveform path, taken when the TxResponseOfflineMode property is "True" or
                // OffLineMode is set; response files live in the "…Preset" folder, hence the
                // suffix. Paths here that do not return continue into the equipment setup and
                // acquisition below.
                if (FWAppObj.GetProperty("TxResponseOfflineMode") == "True" || OffLineMode == true)
                {
                    if (IsTxResponseEQ)
                    {
                        WaveType += "Preset";
                    }

                    // A non-Preset tag analyses the whole folder in one ProcessPresetSigtest call.
                    if (!FWAppObj.GetCurrentTestTag().ToUpper().StartsWith("PRESET"))
                    {
                        ProcessPresetSigtest(WaveType);
                    }
                    else
                    {
                        // The character after "Preset" must be a digit or int.Parse throws.
                        int preset = int.Parse(FWAppObj.GetCurrentTestTag().Replace("Preset", "")[0].ToString());
                        // For presets 1–9 the report must already hold a container for the
                        // matching Preset0 tag: Remove(6, 1).Insert(6, "0") swaps the character at
                        // index 6, so "Preset3_Foo" is looked up as "Preset0_Foo". No container
                        // means Q0 has not run in this report.
                        if (preset > 0)//Q0 will not be handled by new SigTest Logic
                        {
                            //Wait until Q0 is completed
                            //This is done to avoid folder collision
                            if (ReportModuleObj.ResultReport.GetResultContainerByTag(FWAppObj.GetCurrentTestTag().Remove(6, 1).Insert(6, "0")) == null)
                            {
                                string strQ0TestName = FWAppObj.GetCurrentTestName().Remove(7, 1).Insert(6, "0");
                                // OK without Q0: response mode completes the tag on a worker with
                                // a passing Q0 result, which for tags containing "TxEQResponse"
                                // measures Q0 response time but writes no preset items; initial
                                // mode returns NOT_EXECUTED without analysis.
                                if (FWAppObj.ShowMessage("\"" + strQ0TestName + "\" test is not run is not run. Please run test to ensure that Preset 0 waveform is available.\n\nPress OK to continue test, or press Cancel to stop test.", "Preset 0 not run", "OKCancel") == "Cancel")
                                {
                                    FWAppObj.StopTest();
                                    FWAppObj.SetCheckCancelPoint();
                                }
                                else
                                {
                                    if (IsTxResponseEQ)
                                    {
                                        string strTag1 = FWAppObj.GetCurrentTestTag();
                                        string strTestMode1 = TestMode;
                                        // The tag and mode are copied into locals before Task.Run,
                                        // so the worker does not ask the framework for them later;
                                        // exceptions inside the worker are discarded.
                                        Task.Run(() =>
                                        {
                                            try
                                            {
                                                CompleteTest(strTag1, new SigTestRunResult() { isPass = true, Preset = "Q0" }, strTestMode1);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });
                                        // INPROGRESS_ON_THREAD is stored in testStatus and
                                        // returned; CompleteTest sets testStatus to NOT_EXECUTED
                                        // when the worker finishes.
                                        testStatus = TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                        return TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                    }
                                    testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                                    return TestImplementation.TestStatus.NOT_EXECUTED;
                                }
                            }
                            string strTag = FWAppObj.GetCurrentTestTag();
                            string strTestMode = TestMode;
                            // _WaveType is rebuilt from TestMode: "TXResponse" becomes
                            // "TxResponsePreset" or "TxResponseCursorPreset", the folder the
                            // preset captures are written to; initial EQ keeps "TXINitial".
                            string _WaveType = TestMode;
                            if (TestMode == "TXResponse")
                            {
                                _WaveType = "TxResponse";
                                if (strTag.Contains("Cursor"))
                                {
                                    _WaveType += "Cursor";
                                }
                                _WaveType += "Preset";
                            }
                            // The task is not awaited; its outcome reaches the report only through
                            // CompleteTest inside RunSigTestTask, and an exception thrown inside
                            // becomes a failed result returned by the task.
                            Task<SigTestRunResult> task = Task.Run(() =>
                            {
                                try
                                {
                                    return RunSigTestTask(strTag, _WaveType, preset, strTestMode);
                                }
                                catch (Exception)
                                {
                                    return new SigTestRunResult() { isPass = false };
                                }
                            });

                            testStatus = TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                            return TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                        }
                        else
                        { //Pending End for Q0
                            // Q0 itself gets no SigTest check here: response mode with
                            // TxLEQSigTestParallel "True" completes the tag on a worker with a
                            // passing Q0 result, initial mode marks the tag True and returns
                            // NOT_EXECUTED, and response mode without parallel analysis falls
                            // through to the acquisition below.
                            if (IsTxResponseEQ)
                            {
                                if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "True")
                                {

                                    string strTag = FWAppObj.GetCurrentTestTag();
                                    string strTestMode = TestMode;
                                    Task task = Task.Run(() =>
                                    {
                                        try
                                        {
                                            CompleteTest(strTag, new SigTestRunResult() { isPass = true, Preset = "Q0" }, strTestMode);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    });
                                    testStatus = TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                    return TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                }
                            }
                            else if (IsTxInitialEQ)
                            {
                                ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "True");
                                testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                                return TestImplementation.TestStatus.NOT_EXECUTED;
                            }
                        }
                    }
                }
                // With TxEQ_Q0_ManualCapture "True", a Q0 run returns PASS before the scope or
                // BERT are set up, resetting TP2CalibrationInProgress and writing True as the
                // current result, while testStatus is set to NOT_EXECUTED.
                if (FWAppObj.GetProperty("TxEQ_Q0_ManualCapture") == "True")
                {
                    if (isCalibration == "0")
                    {
                        testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                        FWAppObj.SetVar("TP2CalibrationInProgress", "False");
                        ReportModuleObj.ResultReport.WriteResult("True");
                        return TestImplementation.TestStatus.PASS;
                    }

                }

                // lRawChannel comes from the calibration helper; the only processed channel is
                // MATH1, and lProcessChannel[0] is what gets saved and checked for signal.
                lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
                lProcessChannel = new List<string> { "MATH1" };


                BertID = "BERT";
                ScopeID = "Scope";
                BertID = "BERT";
                BERTID = "BERT";
                // The as-casts leave BertScope or Scope null when the equipment does not implement
                // the interface, and the Scope calls below would then throw
                // NullReferenceException.
                BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;
                Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;

                // The calibration helper gets the same IDs and has InitializeEquipmentObject run
                // before Initialization uses it.
                oStandardCalObject.BertID = BertID;
                oStandardCalObject.ScopeID = ScopeID;

                oStandardCalObject.InitializeEquipmentObject();

                PresetChange = "Q7";

                FWAppObj.UpdateRunStats("Initializing BERT!\n");
                this.Initialization();
                FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");
                // Offline runs only wait here, 70 × 500 ms = 35 s.
                if (isOffline)
                {
                    for (int i = 0; i < 70; i++)
                    {
                        Thread.Sleep(500);
                    }
                }
                BertID = "BERT";
                ScopeID = "Scope";
                bool bLinkPass = true;
                double dLoopBackState = -1;
                FWAppObj.UpdateRunStats("Done configuring BERT!\n");
                FWAppObj.SetCheckCancelPoint();
                string strChannelSetupSelection = "SetupChannel";




                // The stored "SetupChannel" setup is recalled once per session and mode:
                // ScopeInitializeForTXEQ and ScopeInitializeForTXEQResponse are tracked separately
                // and are set even offline, so the recall is not attempted later.
                if (
                    ((IsTxInitialEQ) && (FWAppObj.GetVar("ScopeInitializeForTXEQ") != "True"))
                    || (IsTxResponseEQ && FWAppObj.GetVar("ScopeInitializeForTXEQResponse") != "True")
                    )
                {
                    if (!isOffline)
                    {
                        Scope.RecallSetup(strChannelSetupSelection);
                        Thread.Sleep(2000);
                        PCIECEMStandardCalMethod.SetRealEdge();
                    }
                    if (IsTxInitialEQ) FWAppObj.SetVar("ScopeInitializeForTXEQ", "True");
                    if (IsTxResponseEQ) FWAppObj.SetVar("ScopeInitializeForTXEQResponse", "True");
                }

                if (!Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\"))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\");
                }

                // For "Dual ATI" with BeltaraDPOJETScope the scope equipment's
                // AutoScaleMemoryLength property is set to 200000.
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                    {
                        TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength", "200000");
                    }
                }



                // First acquisition of this WaveType in the session (variable <WaveType>Acqusition
                // not "True"): a full run deletes and recreates the waveform folder unless
                // SkipWaveformIfExist is "True" or the run is offline. Later full runs set bRerun
                // instead, which skips presets whose waveform already exists.
                bool bRerun = false;
                if (FWAppObj.GetVar(WaveType + "Acqusition") != "True")
                {
                    if (!bPresetRestriction)
                    {
                        string strResponseWaveType = WaveType;
                        if (IsTxResponseEQ)
                        {
                            // In response mode the folder wiped is the "…Preset" one, e.g.
                            // "TxResponsePreset", not the response-capture folder.
                            strResponseWaveType = WaveType + "Preset";
                        }
                        if (FWAppObj.GetProperty("SkipWaveformIfExist") != "True")
                        {
                            if (System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strResponseWaveType))
                            {
                                if (!isOffline)
                                {
                                    System.IO.Directory.Delete(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strResponseWaveType, true);
                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strResponseWaveType);
                                }
                            }
                        }
                    }
                    FWAppObj.SetVar(WaveType + "Acqusition", "True");
                }
                else
                {
                    if (!bPresetRestriction)
                    {
                        bRerun = true;
                    }
                }

                // SkipWaveformIfExist "True" turns bRerun on for every run, Preset-tagged ones
                // included.
                if (FWAppObj.GetProperty("SkipWaveformIfExist") == "True")
                {
                    bRerun = true;
                }


                // bFirstRun lets the first preset of a full response run clear the whole "…Preset"
                // folder; bLinkTrainingFail, once set, stays set for the remaining presets of this
                // call, which are then logged as skipped.
                bool bFirstRun = true;
                bool bLinkTrainingFail = false;


                // Preset loop; for Preset tags every index but the tag's digit is skipped, so at
                // most one preset is acquired.
                for (int iPresetNum = 0; iPresetNum < iPresetRange; iPresetNum++)
                {
                    FWAppObj.SetCheckCancelPoint();
                    if (bPresetRestriction)
                    {
                        if (iPresetNum != int.Parse(isCalibration))
                        {
                            continue;
                        }
                    }
                    string strPresetHint = "Q" + iPresetNum.ToString();
                    // PresetHint is set to the preset under test only in initial mode; response
                    // mode sets it to the reference preset from the table below.
                    if (!IsTxResponseEQ)
                    {
                        PresetHint = "Q" + iPresetNum.ToString();
                    }

                    if (IsTxResponseEQ)
                    {
                        PresetChange = "Q" + iPresetNum.ToString();
                        // Reference preset for each response preset: Gen6 uses Q keys with Q5 or
                        // Q0 as references by default, other rates map P0–P9 to P4 or P7.
                        Dictionary<string, string> dictGen6PresetRef = new Dictionary<string, string>();
                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                        {
                            if (FWAppObj.GetProperty("UseCustomTxEQResponsePresetHints") == "True")
                            {
                                // Custom Gen6 references come from a comma list of at least ten
                                // integers: "5,5,0,5,0,0,0,0,0,0" maps Q0→Q5, Q1→Q5, Q2→Q0 and so
                                // on; fewer than ten entries throws IndexOutOfRangeException and a
                                // non-numeric entry FormatException.
                                var strPresetHintArr = FWAppObj.GetProperty("TxEQResponsePresetHints").Split(',');
                                for (int i = 0; i < 10; i++)
                                {
                                    dictGen6PresetRef.Add("Q" + i.ToString(), "Q" + int.Parse(strPresetHintArr[i].Trim()));
                                }
                            }
                            else
                            {
                                dictGen6PresetRef.Add("Q0", "Q5");
                                dictGen6PresetRef.Add("Q1", "Q5");
                                dictGen6PresetRef.Add("Q2", "Q0");
                                dictGen6PresetRef.Add("Q3", "Q5");
                                dictGen6PresetRef.Add("Q4", "Q0");
                                dictGen6PresetRef.Add("Q5", "Q0");
                                dictGen6PresetRef.Add("Q6", "Q0");
                                dictGen6PresetRef.Add("Q7", "Q0");
                                dictGen6PresetRef.Add("Q8", "Q0");
                                dictGen6PresetRef.Add("Q9", "Q0");
                            }
                        }
                        else
                        {
                            dictGen6PresetRef.Add("P0", "P4");
                            dictGen6PresetRef.Add("P1", "P4");
                            dictGen6PresetRef.Add("P2", "P4");
                            dictGen6PresetRef.Add("P3", "P7");
                            dictGen6PresetRef.Add("P4", "P7");
                            dictGen6PresetRef.Add("P5", "P7");
                            dictGen6PresetRef.Add("P6", "P7");
                            dictGen6PresetRef.Add("P7", "P4");
                            dictGen6PresetRef.Add("P8", "P4");
                            dictGen6PresetRef.Add("P9", "P7");
                        }
                        // The lookup throws for preset numbers outside the table. Gen6 uses Q keys
                        // while other rates use P keys, so other rates look up the P form of
                        // PresetChange.
                        PresetHint = dictGen6PresetRef.ContainsKey(PresetChange) ? dictGen6PresetRef[PresetChange] : dictGen6PresetRef[PresetChange.Replace("Q", "P")];
                    }

                    // Two-digit hint for file names: "Q3" → "Q03".
                    string strPresetHint2 = strPresetHint;
                    if (strPresetHint != "Q10")
                        strPresetHint2 = strPresetHint.Replace("Q", "Q0");

                    // On a rerun, a preset whose waveform already exists in the WaveType folder is
                    // skipped entirely, link training and capture included. Example pattern:
                    // "Dev_Ln00_TXResponse_Q03_d_acq000*.wfm".
                    if (bRerun)
                    {
                        string strResponseOrNot = "";
                        string strPresetHint3 = strPresetHint2;
                        if (IsTxResponseEQ)
                        {
                            strResponseOrNot = "TXResponse_";
                            strPresetHint3 = strResponseOrNot + strPresetHint3;
                        }
                        string strFileExt = ".bin";
                        if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                        {
                            strFileExt = ".wfm";
                        }
                        string[] filesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType, FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint3 + "_d_acq000*" + strFileExt, SearchOption.TopDirectoryOnly);
                        if (filesNames != null)
                        {
                            if (filesNames.Length > 0)
                            {
                                FWAppObj.UpdateRunStats("Waveform " + filesNames[0] + " already exists. Skip Acqusition\n");
                                continue;
                            }
                        }
                    }
                    // Per-preset scope preparation, skipped offline: sample rate, horizontal mode
                    // and, for response tests, the response-time window, vertical scales and
                    // trigger.
                    if (!isOffline)
                    {
                        // The default sample rate is six times the data rate. The Gen3 (Beltara) and
                        // Gen5 branches below override it with fixed rates.
                        double dScopeSampleRate = PCIECEMStandardCalMethod.GetDataRate() * 6;
                        Scope.SetSampleRate(dScopeSampleRate);

                        // Override values: Gen3 with the BeltaraScope library 50e9; Gen5 160e9, or
                        // 200e9 with that library.
                        if (FWAppObj.GetProperty("DataRate").Contains("Gen3_8G"))
                        {
                            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                            {
                                Scope.SetSampleRate(50e9);

                            }

                        }
                        else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
                        {
                            Scope.SetSampleRate(160e9);
                            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                            {
                                Scope.SetSampleRate(200e9);

                            }
                        }

                        if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                        {
                            Scope.WriteCmd(":HORIZONTAL:Mode MANUAL");
                        }
                        if (IsTxResponseEQ)
                        {
                            FWAppObj.UpdateRunStats("Starting Tx EQ Response Test for " + PresetChange + "\n");
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats("Starting Tx Initial EQ Test for " + PresetHint + "\n");
                        }

                        //Override Scope Automation, if it's Tx Response need to capture long interval too.
                        if (IsTxResponseEQ)
                        {
                            // Response-time window of 4e-6 s: record length is window × sample
                            // rate, e.g. 4e-6 × 160e9 = 640,000 points, with 0.4e-6 s per division
                            // over ten divisions.
                            double dWindowTime = 4E-6;
                            double dWindowTimeDefault = 4E-6;
                            dScopeSampleRate = Scope.GetSampleRate();
                            double iRecordLength = dWindowTimeDefault * dScopeSampleRate;
                            Scope.SetRecordLength((int)iRecordLength);
                            Scope.SetHorizontalScalePerDiv(dWindowTimeDefault / 10);
                            FWDebug.PrintLine("Window Time = " + dWindowTimeDefault.ToString());
                            // On the BeltaraScope library vertical autoscale is turned off on
                            // MATH1 before the scales below are set.
                            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                            {
                                for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                {
                                    Scope.WriteCmd(lProcessChannel[iIndex] + ":VERTICAL:AUTOSCALE OFF");
                                }
                            }
                            if (FWAppObj.GetProperty("TxEQAutoScaleOff") == "True")
                            {
                                double dVerticalRange = 0.8;
                                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                {
                                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                                    {
                                        dVerticalRange = 0.4;
                                    }
                                }
                                // The range property is parsed first; if it is absent or invalid
                                // the user is asked, and a second invalid value ends the test with
                                // an AppFrameworkException.
                                try
                                {
                                    dVerticalRange = double.Parse(FWAppObj.GetProperty("TxEQVerticalScaleRange"));
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        dVerticalRange = double.Parse(FWAppObj.Ask("Vertical Range input is invalid. Please input a vertical scale range in V. Example: 1.5", "Vertical Scale"));
                                    }
                                    catch (Exception)
                                    {
                                        throw new AppFrameworkException("Invalid input of Vertical Range. Please set Vertical Range(V) correctly and restart the test");
                                    }
                                }
                                // Agilent scopes use 8 vertical divisions, so a 0.8 V range gives
                                // 0.1 V per division. On Beltara scopes, 10 divisions give 0.08 V per
                                // division.
                                double dCHScale = dVerticalRange / 8;
                                double dCHOffset = dCHScale / 2;
                                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                {
                                    dCHScale = dVerticalRange / 10;
                                    dCHOffset = dCHScale / 2;
                                }
                                // With 0.8 V on the AgilentScope library, each raw channel is set
                                // to dCHOffset = 0.05 V/div and MATH1 to dCHScale = 0.1 V/div; on
                                // the BeltaraScope library the same range gives 0.04 and 0.08.
                                for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                {
                                    Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dCHOffset);
                                }
                                for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                {
                                    Scope.SetVerticalScalePerDiv(lProcessChannel[iIndex], dCHScale);
                                }
                            }
                            else
                            {
                                // Scale from ExpectedResponseTimeAmplitude: 200 → 200 × 2 / 8 /
                                // 1000 = 0.05 V/div, the same as the default; an absent or invalid
                                // property keeps both defaults.
                                double dExpectedResponseTimeAmplitude = 200;
                                double dExpectedResponseTimeScale = 0.05;
                                try
                                {
                                    dExpectedResponseTimeAmplitude = double.Parse(FWAppObj.GetProperty("ExpectedResponseTimeAmplitude"));
                                    dExpectedResponseTimeScale = dExpectedResponseTimeAmplitude * 2 / 8 / 1000;
                                }
                                catch (Exception)
                                {
                                }

                                // Each raw channel's scale is saved as framework variable
                                // EQAutoScale_<channel> before being overwritten: the computed
                                // value before the first response autoscale (EQAutoScaleDone not
                                // "True"), the scope's current value afterwards. The preset
                                // capture later restores these values.
                                for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                {
                                    if (FWAppObj.GetVar("EQAutoScaleDone") != "True")
                                    {
                                        FWAppObj.SetVar("EQAutoScale_" + lRawChannel[iIndex].ToString(), dExpectedResponseTimeScale.ToString());
                                    }
                                    else
                                    {
                                        FWAppObj.SetVar("EQAutoScale_" + lRawChannel[iIndex].ToString(), Scope.GetVerticalScalePerDiv(lRawChannel[iIndex].ToString()).ToString());
                                    }
                                    Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dExpectedResponseTimeScale);
                                }
                                // MATH1 gets twice the raw scale, e.g. 0.1 V/div for 0.05; the
                                // value is written twice with a 1 s gap after waiting for the
                                // scope.
                                for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                {
                                    Scope.Wait();

                                    Scope.SetVerticalScalePerDiv(lProcessChannel[iIndex].ToString(), dExpectedResponseTimeScale * 2);
                                    System.Threading.Thread.Sleep(1000);
                                    Scope.SetVerticalScalePerDiv(lProcessChannel[iIndex].ToString(), dExpectedResponseTimeScale * 2);
                                }

                                // Decode start builds a Ch2 − Ch4 difference as function 2
                                // (AgilentScope) or MATH2 (BeltaraScope), with 0.05 V/div on CHAN2
                                // and CHAN4 and 0.15 V/div on MATH2; MATH2 is saved later as the
                                // "Orig" waveform.
                                if (FWAppObj.GetProperty("TxResponseStart") == "Decode")
                                {
                                    if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                                    {
                                        Scope.WriteCmd(":FUNCTION2:SUBTRACT CHANNEL2,CHANNEL4");
                                        Scope.WriteCmd(":FUNCTION2:DISPLAY ON");
                                        Scope.WriteCmd(":FUNCTION2:VERTical MANual");
                                    }
                                    else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                    {
                                        Scope.WriteCmd("MATH2:define 'Ch2-Ch4'");
                                        Scope.SwitchOn("MATH2");
                                    }

                                    Scope.SetVerticalScalePerDiv("CHAN2", 0.05);
                                    Scope.SetVerticalScalePerDiv("CHAN4", 0.05);
                                    Scope.SetVerticalScalePerDiv("MATH2".ToString(), 0.15);
                                }

                            }


                            // The single acquisition is armed without waiting and only then is the
                            // trigger chosen: AUX at −0.35 or channel 2 at 0.05, picked by
                            // TxResponseTimeTriggerSource.
                            Scope.SetRecordLength((int)iRecordLength);
                            System.Threading.Thread.Sleep(2000);
                            Scope.RunSingleWithoutWait();
                            if (FWAppObj.GetProperty("TxResponseTimeTriggerSource").ToLower() == "aux")
                            {
                                SetAUXTriggerLevel(-0.35);
                            }
                            else
                            {
                                SetChannelTriggerLevel(0.5 * 0.1);
                            }
                        }
                    }
                    if (!isOffline)
                    {
                        if (!isOfflineMX18300)
                        {
                            IGenericIO mx = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;
                            // *CLS clears the sequencer status before link training is attempted
                            // for this preset.
                            mx.WriteCmd("*CLS");

                            System.Threading.Thread.Sleep(1000);

                            int iLinkRetrial = 0;
                            // Reset per preset: when the user chooses to ignore a failure the
                            // variable becomes "True", and the next pass treats the loopback state
                            // as 0 without querying.
                            FWAppObj.SetVar("LinkEQCTLEIgnore", "False");
                            // Counts automatic power-cycle retries for this preset; five are made
                            // before the user is asked.
                            int iPresetCounter = 0;
                            LoopBackStatus status = LoopBackStatus.Null;
                            // Link training loop: a loopback state of 0 counts as success,
                            // anything else as failure; it ends on success (after a waveform check
                            // in response mode), on Skip, or by exception.
                            while (true)
                            {
                                if (FWAppObj.SetCheckCancelPoint())
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test.");
                                }
                                // LinkTrainingRetrials holds the number of passes made before this
                                // one, 0 on the first pass.
                                FWAppObj.SetVar("LinkTrainingRetrials", iLinkRetrial.ToString());
                                iLinkRetrial++;
                                // GetLoopbackCounter also fills status by reference; of its values
                                // only LinkTrainingFail is logged.
                                dLoopBackState = FWAppObj.GetVar("LinkEQCTLEIgnore") == "False" ? GetLoopbackCounter(ref status) : 0;
                                switch (status)
                                {
                                    case LoopBackStatus.BERCompleted:
                                    case LoopBackStatus.LinktTrainingSuccess:
                                    case LoopBackStatus.Manual:
                                        break;
                                    case LoopBackStatus.LinkTrainingFail:
                                        FWAppObj.UpdateRunStats("Link Training Failed..\n");
                                        break;
                                }

                                if (dLoopBackState != 0)
                                {
                                    mx.WriteCmd(":LTRaining:SEQuence:STOP");
                                    // With LinkSimuation "True" a failure only waits 4 s and
                                    // loops, with no prompt and no limit.
                                    if (FWAppObj.GetProperty("LinkSimuation") == "True")
                                    {
                                        System.Threading.Thread.Sleep(4000);
                                    }
                                    else
                                    {
                                        string strRetry = "";

                                        // Automatic retries: with "Internal Power Cycle", failures
                                        // 1–5 (counter 0–4) retry after 1 s without asking, and
                                        // the sixth asks the user; answering Yes resets the
                                        // counter, giving five more automatic retries.
                                        if (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Cycle" && iPresetCounter < 5)
                                        {
                                            FWAppObj.UpdateRunStats("Initiating " + FWAppObj.GetProperty("AutoDUTReset") + "..#" + iPresetCounter.ToString() + "\n");
                                            System.Threading.Thread.Sleep(1000);
                                            strRetry = "YesAuto";
                                            iPresetCounter++;
                                        }
                                        else
                                        {
                                            if (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Cycle" && iPresetCounter >= 5)
                                            {
                                                strRetry = FWAppObj.ShowMessage("Link negotiation has failed. You might adjust SI ED CTLE value and retry. Would you like to retry?\nYes = Retry\nNo = Ignore\nCancel = Cancel/Skip",
                                       "Link Training", "YesNoCancel");
                                            }
                                            else
                                            {
                                                strRetry = FWAppObj.ShowMessage("Link negotiation has failed. You might adjust SI ED CTLE value and retry. Would you like to retry?\nYes = Retry\nNo = Ignore\nCancel = Cancel/Skip",
                                       "Link Training", "YesNoCancel");
                                            }
                                        }
                                        // Cancel leads to a second question: Yes ends the test, No
                                        // sets bLinkTrainingFail and leaves the loop, so this
                                        // preset is not captured.
                                        if (strRetry == "Cancel")
                                        {
                                            if (FWAppObj.ShowMessage("Do you want to cancel the test, or skip this preset? Yes=Cancel, No=Skip", "Link Training", "YesNo") == "Yes")
                                            {
                                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                                            }
                                            else
                                            {
                                                bLinkTrainingFail = true;
                                                break;
                                            }
                                        }
                                        else if (strRetry == "No")
                                        {
                                            // Ignore: the next pass skips the loopback query and
                                            // proceeds as if training had succeeded.
                                            FWAppObj.UpdateRunStats("Ignore Link Training, Proceed to process waveform.\n");
                                            FWAppObj.SetVar("LinkEQCTLEIgnore", "True");
                                        }
                                        else if (strRetry == "YesAuto")
                                        {
                                            // Both retry answers set LinkEQCTLERetry to "True"
                                            // before looping; only the manual Yes also resets the
                                            // automatic retry counter.
                                            FWAppObj.SetVar("LinkEQCTLERetry", "True");
                                        }
                                        else
                                        {
                                            FWAppObj.SetVar("LinkEQCTLERetry", "True");
                                            iPresetCounter = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // In response mode success also requires that MATH1 can be
                                    // saved on the scope: a throwaway save named
                                    // WaveformValidation is made and deleted; a failure stops the
                                    // sequence and asks, and OK starts link training again.
                                    if (IsTxResponseEQ)
                                    {
                                        FWAppObj.UpdateRunStats("Checking if Waveform exist.\n");
                                        try
                                        {
                                            string dummyFileSavedPath = Scope.SaveWaveformToLocal(lProcessChannel[0], "WaveformValidation");
                                            System.Threading.Thread.Sleep(1000);
                                            System.IO.File.Delete(dummyFileSavedPath);
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            string strlinkTraingFailMessage = "No waveform is observed on the Scope. Possible causes are as follows:\n" +
                                                "1. Recovery EQ Phase 2 / 3 does not complete successfully. Check the DUT condition. If DUT Tx has large IL, adjust SI ED CTLE value.\n" +
                                                "2. The trigger cable of MP1900A and Scope is not connected properly. Check the trigger connection.\nClick OK to retry. Cancel to quit.";
                                            mx.WriteCmd(":LTRaining:SEQuence:STOP");
                                            if (FWAppObj.ShowMessage(strlinkTraingFailMessage, "Unexpected waveform", "OKCancel") == "Cancel")
                                            {
                                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With the sequencer offline, capture goes ahead as if training had
                            // succeeded.
                            dLoopBackState = 0;
                        }
                        // Capture happens only when the link was not abandoned; otherwise the
                        // preset is logged as skipped.
                        if (!bLinkTrainingFail)
                        {
                            FWAppObj.UpdateRunStats("Link Training Status: " + dLoopBackState.ToString() + "\n");
                            //Provide time for scope to acquire
                            if (!IsTxResponseEQ)
                            {

                                double dScale = Scope.GetSampleRate();
                                // Initial EQ first uses a window of 1,600,000 / GetDataRate()
                                // seconds: points = sample rate / GetDataRate() × 1,600,000, e.g.
                                // 160e9 / 32e9 × 1.6e6 = 8,000,000 if GetDataRate() returns 32e9,
                                // shown at 8e6 / 160e9 / 10 = 5e-6 s per division.
                                long lNewSample = (long)(dScale / (PCIECEMStandardCalMethod.GetDataRate()) * 1600000);
                                Scope.SetRecordLength(lNewSample);
                                Scope.SetHorizontalScalePerDiv(lNewSample * (1 / dScale) / 10);
                                // Before the first initial-EQ autoscale, raw channels start at
                                // 0.075 V/div.
                                if (FWAppObj.GetVar("TxInitialEQAutoScaleDone") != "True")
                                {
                                    double dVScalePerDiv = 0.075;
                                    for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                    {
                                        Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dVScalePerDiv);
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }
                                if (FWAppObj.GetProperty("TxEQAutoScaleOff") == "True")
                                {
                                    // The fixed-range path waits 6 s first; with 1.5 V the raw
                                    // channels get 0.09375 V/div and MATH1 0.1875 V/div on the
                                    // AgilentScope library, or 0.075 and 0.15 on BeltaraScope.
                                    Thread.Sleep(6000);
                                    double dVerticalRange = 1.5;
                                    try
                                    {
                                        dVerticalRange = double.Parse(FWAppObj.GetProperty("TxEQVerticalScaleRange"));
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            dVerticalRange = double.Parse(FWAppObj.Ask("Vertical Range input is invalid. Please input a vertical scale range in V. Example: 1.5", "Vertical Scale"));
                                        }
                                        catch (Exception)
                                        {
                                            throw new AppFrameworkException("Invalid input of Vertical Range. Please set Vertical Range(V) correctly and restart the test");
                                        }
                                    }
                                    double dCHScale = dVerticalRange / 8;
                                    double dCHOffset = dCHScale / 2;
                                    if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                    {
                                        dCHScale = dVerticalRange / 10;
                                        dCHOffset = dCHScale / 2;
                                    }
                                    for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                    {
                                        Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dCHOffset);
                                    }
                                    for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                    {
                                        Scope.SetVerticalScalePerDiv(lProcessChannel[iIndex].ToString(), dCHScale);
                                    }
                                }
                                else
                                {
                                    Scope.RunSingle();
                                    bool isToAutoScale = false;
                                    // Autoscale is forced when the SigTest 6 minor version is 12
                                    // or more with PresetTestMethod "LFPR", when ForceAutoScale is
                                    // "True", or before the first initial-EQ autoscale; otherwise
                                    // DetermineAutoScaleIsNeeded checks raw channels, then MATH1,
                                    // stopping at the first that needs it. That check itself
                                    // adjusts the channel's scale.
                                    if ((oStandardCalObject.CheckSigtest6MinorVersion() >= 12 && FWAppObj.GetProperty("PresetTestMethod") == "LFPR") || FWAppObj.GetProperty("ForceAutoScale") == "True"
                                        || FWAppObj.GetVar("TxInitialEQAutoScaleDone") != "True")
                                    {
                                        isToAutoScale = true; //Always Autoscale if this is LFPR mode.
                                    }
                                    else
                                    {
                                        for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                        {
                                            if (DetermineAutoScaleIsNeeded(lRawChannel[iIndex].ToString()))
                                            {
                                                isToAutoScale = true;
                                                break;
                                            }
                                        }
                                        if (!isToAutoScale)
                                        {
                                            for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                            {
                                                if (DetermineAutoScaleIsNeeded(lProcessChannel[iIndex].ToString()))
                                                {
                                                    isToAutoScale = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (isToAutoScale)
                                    {
                                        FWDebug.PrintLine("Begin Autoset");
                                        if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                                        {
                                            // useChannels holds the raw channels from index 0 and
                                            // the last processed channel at index 2.
                                            string[] useChannels = new string[3];
                                            for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                            {
                                                useChannels[iIndex] = lRawChannel[iIndex].ToString();
                                            }
                                            for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)  //Process Channel 
                                            {
                                                useChannels[2] = lProcessChannel[iIndex].ToString();
                                            }

                                            // The first time, AutoScaleFast runs with factor 1.3
                                            // while the VMaxScale property is "0.1", and the
                                            // property is cleared afterwards; later,
                                            // TxLEQOptimzeChannelScale is tried first and
                                            // AutoScaleFast runs only when it returns false.
                                            bool isTxInitialDone = FWAppObj.GetVar("TxInitialEQAutoScaleDone") == "True" ? true : false;
                                            if (!isTxInitialDone)
                                            {
                                                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                                                Scope.AutoScaleFast(useChannels, 1.3);
                                                TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                                            }
                                            else
                                            {
                                                if (!TxLEQOptimzeChannelScale(useChannels, false))
                                                {
                                                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                                                    Scope.AutoScaleFast(useChannels, 1.3);
                                                    TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Slow path: AutoSet each raw channel, switch the raw
                                            // channels off, then switch on and AutoSet each
                                            // processed channel after a fresh single acquisition.
                                            Thread.Sleep(2000);
                                            Scope.RunSingle();
                                            for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                            {
                                                Scope.AutoSet(lRawChannel[iIndex].ToString());
                                            }
                                            for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                            {
                                                Scope.SwitchOff(lRawChannel[iIndex].ToString());
                                            }
                                            Scope.RunSingle();
                                            for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                            {
                                                Scope.SwitchOn(lProcessChannel[iIndex].ToString());
                                                Scope.RunSingle();
                                                Scope.AutoSet(lProcessChannel[iIndex].ToString());
                                            }
                                        }
                                        // Marks initial-EQ autoscale as done so later presets take
                                        // the checking path; response mode tracks its own
                                        // EQAutoScaleDone.
                                        FWAppObj.SetVar("TxInitialEQAutoScaleDone", "True");
                                    }
                                }
                                double dScaledRange = 3000000;
                                // Final window of 3,000,000 / GetDataRate() seconds: with 32e9
                                // that is 9.375e-5 s, or 15,000,000 points at 160e9, shown at
                                // 9.375e-6 s per division.
                                double dTimeRange = 1 / (PCIECEMStandardCalMethod.GetDataRate()) * dScaledRange;
                                lNewSample = (long)(dTimeRange * dScale);
                                Scope.SetRecordLength(lNewSample);
                                Scope.SetHorizontalScalePerDiv(dTimeRange / 10);
                                System.Threading.Thread.Sleep(1000);
                                Scope.RunSingle();

                            }

                            // MATH1 below 0.005 V/div is treated as no signal. The loop only
                            // prompts: answering Yes twice reaches the third pass, which throws,
                            // and No throws a user stop, so no capture is made for this preset.
                            if (Scope.GetVerticalScalePerDiv(lProcessChannel[0]) < 0.005)
                            {
                                FWAppObj.UpdateRunStats("No Signal for " + strPresetHint + "\n");
                                for (int iIndex = 0; iIndex < 3; iIndex++)
                                {
                                    if (iIndex >= 2)
                                    {
                                        throw new AppFrameworkException("Trial has exceeded limits. Test will exit now.");
                                    }
                                    if (FWAppObj.ShowMessage("Trial " + (iIndex + 1) + ": No Signal is being detected on scope. Would you like to reset power to try again or click No to quit test immediately.", "Tx Response", "YesNo") == "No")
                                    {
                                        throw new AppFrameworkUserStopException("User has cancelled the test");
                                    }
                                }

                            }
                            else
                            {
                                string strResponseOrNot = "";
                                if (IsTxResponseEQ)
                                {
                                    strResponseOrNot = "TXResponse_";
                                    // strPresetHint2 now carries the "TXResponse_" prefix for the
                                    // rest of this preset, including the "…Preset" capture names
                                    // and the Orig file.
                                    strPresetHint2 = strResponseOrNot + strPresetHint2;
                                }
                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType))
                                {
                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType);
                                }
                                // Old captures for this hint in the WaveType folder are deleted
                                // unless rerunning.
                                string[] filesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType, "*_Ln00_" + strPresetHint2 + "_d_acq000*", SearchOption.TopDirectoryOnly);
                                if (filesNames.Length > 0)
                                {
                                    for (int iPresetNumber = 0; iPresetNumber < filesNames.Length; iPresetNumber++)
                                    {


                                        if (!bRerun)
                                            File.Delete(filesNames[iPresetNumber]);
                                    }
                                }

                                //Delete Q10 Files.
                                string[] Q10FilesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType, "*_Ln00_" + strPresetHint2.Replace("Q09", "Q10") + "_d_acq000 *", SearchOption.TopDirectoryOnly);
                                if (Q10FilesNames != null)
                                {
                                    for (int u = 0; u < Q10FilesNames.Length; u++)
                                    {
                                        File.Delete(Q10FilesNames[u]);
                                    }
                                }

                                // IsUXRScope scopes are stopped, then the scope is waited on and
                                // given 3 s before saving.
                                if (isKeysightConnection)
                                {
                                    Scope.Stop();
                                }
                                Scope.Wait();
                                Thread.Sleep(3000);
                                string strWaveformFileName = "TempWaveform";

                                string strWaveformFileName2 = "TempWaveform";
                                // Temporary name on the scope side: "TempWaveform" plus .bin
                                // (AgilentScope), .wfm (BeltaraDPOJETScope) or .trc
                                // (TalterioScope), under C:\Temp; another library gives no
                                // extension.
                                string strFileExt2 = "";
                                if (PCIECEMStandardCalMethod.GetScopeLib() == "AgilentScope")
                                {
                                    strFileExt2 = ".bin";
                                }
                                else if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
                                {
                                    strFileExt2 = ".wfm";
                                }
                                else if (PCIECEMStandardCalMethod.GetScopeLib() == "TalterioScope")
                                {
                                    strFileExt2 = ".trc";
                                }
                                if (!strWaveformFileName2.ToLower().EndsWith(strFileExt2))
                                {
                                    strWaveformFileName2 = strWaveformFileName2 + strFileExt2;
                                }

                                strWaveformFileName = "C:\\Temp\\" + strWaveformFileName2;
                                FWAppObj.UpdateRunStats("Capture for Response Time Test.\n");
                                // SavePresetWaveform returns the saved file's path, or "" on
                                // failure; an existing target is deleted first because File.Move
                                // does not overwrite.
                                string waveformPath = SavePresetWaveform(strWaveformFileName, WaveType, strWaveformFileName2);

                                string strTargetFileName = FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint2 + "_d_acq000" + strFileExt2;
                                FWDebug.PrintLine("Waveform file " + waveformPath + " saved.");
                                string strTargetFileNameWithPath = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType + "\\" + strTargetFileName;
                                FWDebug.PrintLine("Target file " + strTargetFileNameWithPath + ".");
                                if (waveformPath != "")
                                {
                                    if (File.Exists(waveformPath))
                                    {
                                        FWDebug.PrintLine("moving " + waveformPath + " to " + strTargetFileNameWithPath);
                                        if (File.Exists(strTargetFileNameWithPath))
                                        {
                                            File.Delete(strTargetFileNameWithPath);
                                        }
                                        System.IO.File.Move(waveformPath, strTargetFileNameWithPath);


                                        // Initial EQ also copies the Q09 capture to a Q10 name,
                                        // overwriting, and records that path in the report.
                                        if (IsTxInitialEQ)
                                        {
                                            if (strPresetHint2.Contains("Q09"))
                                            {
                                                FWDebug.PrintLine("Creating Dummy Q10 Waveform File");
                                                System.IO.File.Copy(strTargetFileNameWithPath, strTargetFileNameWithPath.Replace("Q09", "Q10"), true);
                                                ReportModuleObj.ResultReport.WriteData("Q10 Dummy Waveform", strTargetFileNameWithPath.Replace("Q09", "Q10"));

                                                FWDebug.PrintLine("Dummy Q10 Waveform File Created");
                                            }
                                        }
                                    }
                                }
                                // The report entry is written even when no file was saved or
                                // moved.
                                ReportModuleObj.ResultReport.WriteData("Preset " + iPresetNum.ToString() + "Wavform File", strTargetFileNameWithPath);
                                if (PreFYIMode)
                                {
                                    if (!IsTxResponseEQ)
                                    {
                                        try
                                        {
                                            string strWaveformPreFYI2 = "preset_waveforms";
                                            string strWaveformExt = ".wfm";
                                            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                                                strWaveformExt = ".bin";

                                            string strWaveformName = FWAppObj.GetProperty("DUTSerialNumber");
                                            if (strWaveformName == "")
                                            {
                                                // Without a serial number a random number 0–9999
                                                // names the folder, drawn anew for each preset, so
                                                // presets of one run can land in different folders.
                                                strWaveformName = (new Random()).Next(10000).ToString();
                                            }
                                            // Example for preset 3:
                                            // "1234_an_preset_sscoff_interp0_d_Q03.bin" under
                                            // PreFYI3\1234\initial_tx_preset\preset_waveforms\run1.
                                            string strWaveformPreFYI3 = strWaveformName + "_an_preset_sscoff_interp0_d_" + strPresetHint2.ToUpper() + strWaveformExt;
                                            string strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run1\\" + Path.GetFileName(strWaveformPreFYI3);

                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3"))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3");
                                            }
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName);
                                            }
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset"))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset");
                                            }
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2);
                                            }
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run1"))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run1");
                                            }

                                            // run1 gets a copy of the capture just saved; run2 and
                                            // run3 each get a fresh single acquisition saved and
                                            // moved there, replacing any file of the same name.
                                            File.Copy(strTargetFileNameWithPath, strWaveformPreFYI, true);
                                            Scope.Clear();
                                            Scope.Wait();
                                            Scope.RunSingle();
                                            if (isKeysightConnection)
                                                Scope.Stop();
                                            Scope.Wait();
                                            string waveformPath2 = SavePresetWaveform(strWaveformFileName, WaveType, strWaveformFileName2);

                                            strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run2\\" + Path.GetFileName(strWaveformPreFYI3);
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run2"))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run2");
                                            }
                                            if (File.Exists(strWaveformPreFYI))
                                            {
                                                try
                                                {
                                                    File.Delete(strWaveformPreFYI);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            File.Move(waveformPath2, strWaveformPreFYI);

                                            Scope.Clear();
                                            Scope.Wait();
                                            Scope.RunSingle();
                                            if (isKeysightConnection)
                                                Scope.Stop();
                                            Scope.Wait();
                                            string waveformPath3 = SavePresetWaveform(strWaveformFileName, WaveType, strWaveformFileName2);

                                            strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run3\\" + Path.GetFileName(strWaveformPreFYI3);
                                            if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run3"))
                                            {
                                                System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\initial_tx_preset\\" + strWaveformPreFYI2 + "\\run3");
                                            }
                                            if (File.Exists(strWaveformPreFYI))
                                            {
                                                try
                                                {
                                                    File.Delete(strWaveformPreFYI);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            File.Move(waveformPath3, strWaveformPreFYI);
                                        }
                                        catch (Exception err)
                                        {
                                            // Errors while saving PreFYI copies are shown to the
                                            // user but do not stop the test.
                                            FWDebug.PrintLine("Saving for preFYI error: " + err.Message);
                                            FWAppObj.ShowMessage("Saving for preFYI error: " + err.Message, "Error", "OK");
                                        }
                                    }
                                }
                                if (IsTxResponseEQ)
                                {
                                    if (FWAppObj.GetProperty("TxResponseStart") == "Decode")
                                    {
                                        // Old Orig files are looked for in the Waveform root, not
                                        // the WaveType folder, and deleted unless rerunning.
                                        string[] filesNames3 = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\", FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint2 + "Orig_d_acq000*", SearchOption.TopDirectoryOnly);
                                        if (filesNames3.Length > 0)
                                        {
                                            for (int iPresetNumber = 0; iPresetNumber < filesNames3.Length; iPresetNumber++)
                                            {


                                                if (!bRerun)
                                                    File.Delete(filesNames3[iPresetNumber]);
                                            }
                                        }
                                        System.Threading.Thread.Sleep(1000);
                                        // MATH2, the Ch2 − Ch4 difference, is saved on the scope
                                        // as "<DeviceType>_Ln00_<hint>Orig_d_acq000" and moved
                                        // into the WaveType folder under the file name the scope
                                        // returned.
                                        string waveformPath3 = Scope.SaveWaveformToLocal("MATH2", FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint2 + "Orig_d_acq000");
                                        string strTargetFileNameWithPath3 = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + WaveType + "\\" + Path.GetFileName(waveformPath3);
                                        if (waveformPath3 != "")
                                        {
                                            if (File.Exists(waveformPath3))
                                            {
                                                if (File.Exists(strTargetFileNameWithPath3))
                                                {
                                                    File.Delete(strTargetFileNameWithPath3);
                                                }
                                                File.Move(waveformPath3, strTargetFileNameWithPath3);
                                            }
                                        }
                                        ReportModuleObj.ResultReport.WriteData("Preset " + iPresetNum.ToString() + "Orig Wavform File", strTargetFileNameWithPath3);
                                    }
                                    // Preset capture for response mode runs on full runs, and on
                                    // single-preset runs unless CaptureResponseTimeWaveformOnly is
                                    // "True".
                                    if (!bPresetRestriction || (bPresetRestriction && FWAppObj.GetProperty("CaptureResponseTimeWaveformOnly") != "True"))
                                    {
                                        #region processPreset
                                        // The trigger moves to the first raw channel's edge
                                        // (CHAN<n> or CH<n>), then trigger 1's level is set to 0.
                                        double dScale = Scope.GetSampleRate();
                                        long lNewSample = (long)(dScale / (PCIECEMStandardCalMethod.GetDataRate()) * 1600000);
                                        if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                                        {
                                            string strSlope = "POSitive";

                                            Scope.WriteCmd(":TRIGGER:SWEEP TRIGGERED");
                                            Scope.WriteCmd(":TRIGGER:EDGE:SOURCE CHAN" + lRawChannel[0]);
                                        }
                                        else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                        {
                                            string strSlope = "RISE";

                                            Scope.WriteCmd("TRIGGER:A:EDGE:SOURCE CH" + lRawChannel[0]); System.Threading.Thread.Sleep(10);
                                        }
                                        Scope.SetTriggerLevel(1, 0);


                                        // Same two-stage window as initial EQ: first 1,600,000 /
                                        // GetDataRate() seconds while the saved per-channel scales
                                        // are restored, then 3,000,000 / GetDataRate() seconds for
                                        // the capture.
                                        Scope.SetRecordLength(lNewSample);
                                        Scope.SetHorizontalScalePerDiv(lNewSample * (1 / dScale) / 10);


                                        for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                        {
                                            // This reads back the per-channel scale stored during
                                            // the response-time setup. The channel is left as it is
                                            // if that variable was never set.
                                            double dVScalePerDiv;
                                            if (double.TryParse(FWAppObj.GetVar("EQAutoScale_" + lRawChannel[iIndex].ToString()), out dVScalePerDiv))
                                                Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dVScalePerDiv);
                                        }
                                        System.Threading.Thread.Sleep(500);

                                        double dScaledRange = 3000000;
                                        double dTimeRange = 1 / (PCIECEMStandardCalMethod.GetDataRate()) * dScaledRange;
                                        lNewSample = (long)(dTimeRange * dScale);
                                        Scope.SetRecordLength(lNewSample);
                                        Scope.SetHorizontalScalePerDiv(dTimeRange / 10);

                                        System.Threading.Thread.Sleep(1000);
                                        Scope.RunSingle();


                                        FWAppObj.UpdateRunStats("Capture for Preset Test.\n");
                                        if (FWAppObj.GetProperty("TxEQAutoScaleOff") == "True")
                                        {
                                            double dVerticalRange = 1.5;
                                            try
                                            {
                                                dVerticalRange = double.Parse(FWAppObj.GetProperty("TxEQVerticalScaleRange"));
                                            }
                                            catch (Exception)
                                            {
                                                try
                                                {
                                                    dVerticalRange = double.Parse(FWAppObj.Ask("Vertical Range input is invalid. Please input a vertical scale range in V. Example: 1.5", "Vertical Scale"));
                                                }
                                                catch (Exception)
                                                {
                                                    throw new AppFrameworkException("Invalid input of Vertical Range. Please set Vertical Range(V) correctly and restart the test");
                                                }
                                            }
                                            double dCHScale = dVerticalRange / 8;
                                            double dCHOffset = dCHScale / 2;
                                            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                                            {
                                                dCHScale = dVerticalRange / 10;
                                                dCHOffset = dCHScale / 2;
                                            }
                                            for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                            {
                                                Scope.SetVerticalScalePerDiv(lRawChannel[iIndex].ToString(), dCHOffset);
                                            }
                                            for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                            {
                                                Scope.SetVerticalScalePerDiv(lProcessChannel[iIndex].ToString(), dCHScale);
                                            }
                                            Scope.RunSingle();
                                        }
                                        else
                                        {
                                            Scope.RunSingle();
                                            bool isToAutoScale = false;
                                            // Same decision as initial EQ but keyed to
                                            // EQAutoScaleDone, so response mode does its own first
                                            // autoscale.
                                            if ((oStandardCalObject.CheckSigtest6MinorVersion() >= 12 && FWAppObj.GetProperty("PresetTestMethod") == "LFPR") || FWAppObj.GetProperty("ForceAutoScale") == "True"
                                                || FWAppObj.GetVar("EQAutoScaleDone") != "True")
                                            {
                                                isToAutoScale = true; //Always Autoscale if this is LFPR mode.
                                            }
                                            else
                                            {
                                                for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                                {
                                                    if (DetermineAutoScaleIsNeeded(lRawChannel[iIndex].ToString()))
                                                    {
                                                        isToAutoScale = true;
                                                        break;
                                                    }
                                                }
                                                if (!isToAutoScale)
                                                {
                                                    for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                                    {
                                                        if (DetermineAutoScaleIsNeeded(lProcessChannel[iIndex].ToString()))
                                                        {
                                                            isToAutoScale = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            if (isToAutoScale)
                                            {
                                                FWDebug.PrintLine("Begin Autoset");
                                                if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
                                                {
                                                    string[] useChannels = new string[3];
                                                    for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)  //RawChannel refer To CH1,CH2
                                                    {
                                                        useChannels[iIndex] = lRawChannel[iIndex].ToString();
                                                    }
                                                    for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)  //Process Channel 
                                                    {
                                                        useChannels[2] = lProcessChannel[iIndex].ToString();
                                                    }
                                                    bool isTxInitialDone = FWAppObj.GetVar("EQAutoScaleDone") == "True" ? true : false;
                                                    if (!isTxInitialDone)
                                                    {
                                                        TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                                                        Scope.AutoScaleFast(useChannels, 1.3);
                                                        TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                                                    }
                                                    else
                                                    {
                                                        if (!TxLEQOptimzeChannelScale(useChannels, false))
                                                        {
                                                            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "0.1");
                                                            Scope.AutoScaleFast(useChannels, 1.3);
                                                            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("VMaxScale", "");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                                    {
                                                        Scope.AutoSet(lRawChannel[iIndex].ToString());
                                                    }
                                                    for (int iIndex = 0; iIndex < lRawChannel.Count; iIndex++)
                                                    {
                                                        Scope.SwitchOff(lRawChannel[iIndex].ToString());
                                                    }
                                                    Scope.RunSingle();
                                                    for (int iIndex = 0; iIndex < lProcessChannel.Count; iIndex++)
                                                    {
                                                        Scope.SwitchOn(lProcessChannel[iIndex].ToString());
                                                        Scope.RunSingle();
                                                        Scope.AutoSet(lProcessChannel[iIndex].ToString());
                                                    }

                                                }
                                                // Marks response autoscale done, then one more
                                                // single acquisition is taken with the new scales.
                                                FWAppObj.SetVar("EQAutoScaleDone", "True");
                                                Scope.RunSingle();
                                            }
                                        }

                                        // Preset captures for response mode go to
                                        // "<WaveType>Preset", e.g. "TxResponsePreset", the folder
                                        // the SigTest methods read.
                                        string tempWaveType = WaveType + "Preset";
                                        if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType))
                                        {
                                            System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType);
                                        }
                                        filesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType, "*_Ln00_" + strPresetHint2 + "_d_acq000*", SearchOption.TopDirectoryOnly);
                                        Q10FilesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType, "*_Ln00_" + strPresetHint2.Replace("P09", "P10") + "_d_acq000*", SearchOption.TopDirectoryOnly);
                                        if (Q10FilesNames != null)
                                        {
                                            for (int u = 0; u < Q10FilesNames.Length; u++)
                                            {
                                                File.Delete(Q10FilesNames[u]);
                                            }
                                        }
                                        // On the first preset of a full run every file in that
                                        // folder is listed, so unless rerunning the whole folder
                                        // is cleared before the first save.
                                        if (bFirstRun && !bPresetRestriction)
                                        {
                                            filesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType);
                                        }
                                        bFirstRun = false;
                                        if (filesNames.Length > 0)
                                        {
                                            //Delete Preset Files.
                                            for (int iPresetNumber = 0; iPresetNumber < filesNames.Length; iPresetNumber++)
                                            {

                                                if (!bRerun)
                                                    File.Delete(filesNames[iPresetNumber]);
                                            }

                                        }


                                        Scope.Wait();
                                        System.Threading.Thread.Sleep(1000);

                                        string presetWaveformPath = SavePresetWaveform(strWaveformFileName, tempWaveType, strWaveformFileName2);
                                        System.Threading.Thread.Sleep(500);
                                        FWDebug.PrintLine(presetWaveformPath + " saved");
                                        string strTargetFileName2 = FWAppObj.GetProperty("DeviceType") + "_Ln00_" + strPresetHint2 + "_d_acq000" + strFileExt2;
                                        strTargetFileNameWithPath = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + tempWaveType + "\\" + Path.GetFileName(strTargetFileName2);
                                        if (presetWaveformPath != "")
                                        {
                                            if (File.Exists(presetWaveformPath))
                                            {
                                                FWDebug.PrintLine("moving " + presetWaveformPath + " to " + strTargetFileNameWithPath);
                                                if (File.Exists(strTargetFileNameWithPath))
                                                {
                                                    File.Delete(strTargetFileNameWithPath);
                                                }
                                                System.IO.File.Move(presetWaveformPath, strTargetFileNameWithPath);

                                                // Response mode copies the Q09 capture to a Q10 name
                                                // as well, without the initial-EQ condition used for
                                                // the response-time capture.
                                                if (strPresetHint2.Contains("Q09"))
                                                {
                                                    FWDebug.PrintLine("Creating Dummy Q10 Waveform File");
                                                    System.IO.File.Copy(strTargetFileNameWithPath, strTargetFileNameWithPath.Replace("Q09", "Q10"), true);
                                                    ReportModuleObj.ResultReport.WriteData("Q10 Dummy Waveform", strTargetFileNameWithPath.Replace("Q09", "Q10"));
                                                }
                                            }
                                        }
                                        FWDebug.PrintLine(presetWaveformPath + " moved");
                                        ReportModuleObj.ResultReport.WriteData(WaveType + " Preset " + iPresetNum.ToString() + "Wavform File", strTargetFileNameWithPath);
                                        if (PreFYIMode)
                                        {
                                            try
                                            {
                                                string strWaveformPreFYI2 = "preset_waveforms";
                                                if (FWAppObj.GetCurrentTestTag().Contains("Cursor"))
                                                {
                                                    strWaveformPreFYI2 = "preset_waveforms_coeff";
                                                }
                                                string strWaveformExt = ".wfm";
                                                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                                                    strWaveformExt = ".bin";

                                                string strWaveformName = FWAppObj.GetProperty("DUTSerialNumber");
                                                if (strWaveformName == "")
                                                {
                                                    strWaveformName = (new Random()).Next(10000).ToString();
                                                }
                                                // The PreFYI name here uses the plain hint without
                                                // "TXResponse_": preset 3 gives "…_d_Q03.wfm" under
                                                // tx_response_time\preset_waveforms, or
                                                // preset_waveforms_coeff for Cursor tags.
                                                string strWaveformPreFYI3 = strWaveformName + "_an_preset_sscoff_interp0_d_" + strPresetHint.Replace("Q", "Q0").ToUpper() + strWaveformExt;
                                                string strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run1\\" + strWaveformPreFYI3;

                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3"))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3");
                                                }
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName);
                                                }
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time"))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time");
                                                }
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2);
                                                }
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run1"))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run1");
                                                }

                                                File.Copy(strTargetFileNameWithPath, strWaveformPreFYI, true);
                                                Scope.Clear();
                                                Scope.Wait();
                                                Scope.RunSingle();
                                                if (isKeysightConnection)
                                                    Scope.Stop();
                                                Scope.Wait();
                                                string waveformPath2 = SavePresetWaveform(strWaveformFileName, tempWaveType, strWaveformFileName2);

                                                strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run2\\" + Path.GetFileName(strWaveformPreFYI3);
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run2"))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run2");
                                                }
                                                if (File.Exists(strWaveformPreFYI))
                                                {
                                                    try
                                                    {
                                                        File.Delete(strWaveformPreFYI);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                                File.Move(waveformPath2, strWaveformPreFYI);

                                                Scope.Clear();
                                                Scope.Wait();
                                                Scope.RunSingle();
                                                if (isKeysightConnection)
                                                    Scope.Stop();
                                                Scope.Wait();
                                                string waveformPath3 = SavePresetWaveform(strWaveformFileName, tempWaveType, strWaveformFileName2);
                                                strWaveformPreFYI = FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run3\\" + Path.GetFileName(strWaveformPreFYI3);
                                                if (!System.IO.Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run3"))
                                                {
                                                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\PreFYI3\\" + strWaveformName + "\\tx_response_time\\" + strWaveformPreFYI2 + "\\run3");
                                                }
                                                if (File.Exists(strWaveformPreFYI))
                                                {
                                                    try
                                                    {
                                                        File.Delete(strWaveformPreFYI);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                                File.Move(waveformPath3, strWaveformPreFYI);
                                            }
                                            catch (Exception err)
                                            {
                                                FWDebug.PrintLine("Saving for preFYI error: " + err.Message);
                                                FWAppObj.ShowMessage("Saving for preFYI error: " + err.Message, "Error", "OK");
                                            }
                                        }

                                        #endregion
                                    }
                                }
                            }
                            // Marks the current tag as acquired after each preset that was not
                            // abandoned.
                            FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "AlreadAcquired", "True");
                        }
                        else
                        {
                            FWAppObj.UpdateRunStats("Skipped for: " + strPresetHint + "\n");
                            if (IsTxResponseEQ)
                            {
                                try
                                {
                                    // Errors while restoring the trigger level are ignored.
                                    Scope.SetTriggerLevel(1, TriggerLevel());
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                if (IsTxResponseEQ)
                {
                    // From here WaveType names the "…Preset" folder in response mode.
                    WaveType = WaveType + "Preset";
                }
                bool bFinalResult = true;
                if (!bPresetRestriction)
                {
                    // A full run analyses every preset in one SigTest call and then returns PASS,
                    // since bFinalResult is not changed on this path; the verdict is what
                    // ProcessPresetSigtest writes to the report.
                    ProcessPresetSigtest(WaveType);
                    FWAppObj.SetVar(FWAppObj.GetCurrentTestTag() + "TestCompleted", "True");
                }
                else
                {
                    // Single-preset analysis after capture; a preset abandoned during link
                    // training only sets testStatus to NOT_EXECUTED, and the method then returns
                    // PASS.
                    if (bLinkTrainingFail == false)
                    {
                        int preset = int.Parse(isCalibration);
                        // Same Q0 check as at the top of the method, applied here only when
                        // TxEQ_Q0_ManualCapture is exactly "False".
                        if (preset > 0)//Q0 will not be handled by new SigTest Logic
                        {
                            //Wait until Q0 is completed
                            //This is done to avoid folder collision

                            if (ReportModuleObj.ResultReport.GetResultContainerByTag(FWAppObj.GetCurrentTestTag().Remove(6, 1).Insert(6, "0")) == null && FWAppObj.GetProperty("TxEQ_Q0_ManualCapture") == "False")
                            {
                                string strQ0TestName = FWAppObj.GetCurrentTestName().Remove(7, 1).Insert(6, "0");
                                if (FWAppObj.ShowMessage("\"" + strQ0TestName + "\" test is not run. Please run test to ensure that Preset 0 waveform is available.\n\nPress OK to continue test for response time measurement, or press Cancel to stop test.", "Preset 0 not run", "OKCancel") == "Cancel")
                                {
                                    FWAppObj.StopTest();
                                    FWAppObj.SetCheckCancelPoint();
                                }
                                else
                                {
                                    if (IsTxResponseEQ)
                                    {
                                        string strTag1 = FWAppObj.GetCurrentTestTag();
                                        string strTestMode1 = TestMode;
                                        Task Q0ManualTask = Task.Run(() =>
                                        {
                                            try
                                            {
                                                CompleteTest(strTag1, new SigTestRunResult() { isPass = true, Preset = "Q0" }, strTestMode1);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });
                                        testStatus = TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                        return TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                    }
                                    testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                                    return TestImplementation.TestStatus.NOT_EXECUTED;
                                }
                            }
                            // Inline analysis: SigTest 6 minor version 12 or more with LFPR runs
                            // the LFPR check, retrying with AC when it fails, PresetFailAction is
                            // "Test AC" and stop was not pressed; method AC runs the AC check;
                            // LFPR with an older SigTest 6 lands in the last branch and fails.
                            // Response runs with CaptureResponseTimeWaveformOnly "True" pass
                            // without SigTest.
                            if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                            {
                                try
                                {
                                    string strTag = FWAppObj.GetCurrentTestTag();
                                    string strTestMode = TestMode;
                                    string _WaveType = TestMode;
                                    if (TestMode == "TXResponse")
                                    {
                                        _WaveType = "TxResponse";
                                        if (strTag.Contains("Cursor"))
                                        {
                                            _WaveType += "Cursor";
                                        }
                                        _WaveType += "Preset";
                                    }

                                    if (oStandardCalObject.CheckSigtest6MinorVersion() >= 12 && FWAppObj.GetProperty("PresetTestMethod").ToUpper() == "LFPR")
                                    {
                                        //We first check if In Intial Test, or if it is a CaptureTXResponseTimeWaveform Only. If it is captureResponseTimeWaveform Only is selected, we just need to ensure  Waveform is captured, no need to sigtest, skip sigtest.
                                        if (IsTxInitialEQ || (FWAppObj.GetProperty("CaptureResponseTimeWaveformOnly") != "True" && IsTxResponseEQ))
                                        {
                                            bFinalResult = ProcessPresetSigtestSingle(_WaveType, 0, preset, "LFPR").isPass;
                                            if (!bFinalResult && FWAppObj.GetProperty("PresetFailAction") == "Test AC")
                                            {
                                                if (!FWAppObj.CheckIfStopButtonPressed())
                                                {
                                                    FWDebug.PrintLine("Preset LFPR method fail. Trying AC method...");
                                                    bFinalResult = ProcessPresetSigtestSingle(_WaveType, 0, preset, "AC").isPass;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bFinalResult = true;
                                        }
                                    }
                                    else if (FWAppObj.GetProperty("PresetTestMethod").ToUpper() == "AC")
                                    {
                                        if (IsTxInitialEQ || (FWAppObj.GetProperty("CaptureResponseTimeWaveformOnly") != "True" && IsTxResponseEQ))
                                        {
                                            bFinalResult = ProcessPresetSigtestSingle(_WaveType, 0, preset, "AC").isPass;
                                        }
                                        else
                                        {
                                            bFinalResult = true;
                                        }
                                    }
                                    else
                                    {
                                        bFinalResult = false;
                                    }
                                    if (IsTxInitialEQ)
                                        testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                                }
                                catch (Exception)
                                {
                                    // Any exception during inline analysis makes the result FAIL.
                                    bFinalResult = false;
                                }
                            }
                            else
                            {
                                string strTag = FWAppObj.GetCurrentTestTag();
                                string strTestMode = TestMode;
                                string _WaveType = TestMode;
                                if (TestMode == "TXResponse")
                                {
                                    _WaveType = "TxResponse";
                                    if (strTag.Contains("Cursor"))
                                    {
                                        _WaveType += "Cursor";
                                    }
                                    _WaveType += "Preset";
                                }
                                // Parallel analysis goes to a worker as in the offline branch;
                                // this return does not set testStatus.
                                Task<SigTestRunResult> Q0SigTestTask = Task.Run(() =>
                                {
                                    try
                                    {
                                        return RunSigTestTask(strTag, _WaveType, preset, strTestMode);
                                    }
                                    catch (Exception)
                                    {
                                        return new SigTestRunResult() { isPass = false };
                                    }

                                });

                                return TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                            }
                        }
                        else
                        { //Pending End for Q0
                            // Q0 again: response mode with parallel analysis completes on a
                            // worker, initial mode writes True; the method then returns PASS on
                            // any Q0 path here.
                            if (IsTxResponseEQ)
                            {
                                if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "True")
                                {

                                    string strTag = FWAppObj.GetCurrentTestTag();
                                    string strTestMode = TestMode;
                                    Task Q0SigTestTask = Task.Run(() =>
                                    {
                                        try
                                        {
                                            CompleteTest(strTag, new SigTestRunResult() { isPass = true, Preset = "Q0" }, strTestMode);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    });
                                    testStatus = TestImplementation.TestStatus.INPROGRESS_ON_THREAD;
                                }
                            }
                            else if (IsTxInitialEQ)
                            {
                                ReportModuleObj.ResultReport.WriteResult(FWAppObj.GetCurrentTestTag(), "True");
                                testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                            }
                        }
                    }
                    else
                    {
                        testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                    }

                }
                // PASS or FAIL from bFinalResult; paths that never ran an inline check return
                // PASS.
                return bFinalResult ? TestImplementation.TestStatus.PASS : TestImplementation.TestStatus.FAIL;

            }
            catch (AppFrameworkUserStopException excep)
            {
                // On a user stop, unless DefaultLinkTrainingSequencer is "No", PCIe Link Training
                // automation stops and disconnects the sequencer with pauses like those in
                // Initialization before the exception is rethrown.
                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                {
                }
                else
                {
                    if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                    {
                        if (!isOfflineMX18300)
                        {
                            IGenericIO mx = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;

                            TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                            mx.WriteCmd(":LTRaining:SEQuence:STOP");
                            Thread.Sleep(1500);
                            mx.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                            Thread.Sleep(12000);
                            string result = mx.Query(":SYSTEM:ERR?");
                            Thread.Sleep(1500);
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                }
                throw excep;
            }
            catch (Exception err)
            {
                // Other failures mark the test NOT_EXECUTED and rethrow.
                testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
                throw err;
            }
            finally
            {
                // Runs on every exit, early returns and exceptions included; for initial EQ it
                // logs completion for inline analysis or a note that analysis continues in
                // parallel.
                if (IsTxInitialEQ)
                {
                    if (FWAppObj.GetProperty("TxLEQSigTestParallel") == "False")
                    {
                        FWAppObj.UpdateRunStats(isCalibration + " Test Completed: " + System.DateTime.Now.ToString() + "\n");
                    }
                    else
                    {
                        FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestTag() + " process.\n");
                    }
                }



                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                    {
                    }
                    else
                    {
                        if (!isOffline && !isOfflineMX18300)
                        {
                            IGenericIO mx = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer") as IGenericIO;

                            TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());


                            // The sequence is stopped at the end only when
                            // SkipLinkTrainingInitSequence is "Yes" and RetrainOnSjFreqChange is
                            // "False".
                            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes" && FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                            {
                                mx.WriteCmd(":LTRaining:SEQuence:STOP");
                                Thread.Sleep(1500);
                            }



                        }
                    }
                }

            }
        }

        public string SavePresetWaveform(string strWaveformFileName, string strWaveType, string strTempFile)
        {
            try
            {
                bool useLocalToProxyCopy = false;
                string strEquipAdd = FWAppObj.GetProperty("ScopeEquipmentAddress");
                if (strEquipAdd.ToUpper().Contains("LOCALHOST") || strEquipAdd.Contains("127.0.0.1") || strEquipAdd.ToUpper().Contains("GPIB"))
                {
                    useLocalToProxyCopy = true;
                }
                string localWaveformPath = Scope.SaveWaveformFile(lProcessChannel[0], strWaveformFileName);                
                string strWaveformPath = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveType + "\\";
                FWDebug.PrintLine("\n" + localWaveformPath + " saved on Scope\n");                

                RemoteClient proxyClient = new RemoteClient();

                string vstWaveformPath;
                if (!useLocalToProxyCopy)
                {
                    string destinationFilePath = strWaveformPath + strTempFile;
                    FWDebug.PrintLine("Destination: " + destinationFilePath + "\n");
                    //Use the proxy to copy the waveform to local location.
                    string ip = FWAppObj.GetProperty("RemoteProxyIP");
                    string port = FWAppObj.GetProperty("RemoteProxyPort");
                    vstWaveformPath = proxyClient.CopyRemoteFile(ip, port, localWaveformPath, destinationFilePath, false);
                    FWDebug.PrintLine(vstWaveformPath + " Transfered\n");
                }
                else//It's local
                {
                    vstWaveformPath = localWaveformPath;
                }
                return vstWaveformPath;

            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Task to Analyze SigTest in seperate threads
        /// </summary>
        public SigTestRunResult RunSigTestTask(string Tag, string strWaveType, int preset, string _TestMode)
        {
            // Background analysis for one preset: runs the single SigTest check by the
            // PresetTestMethod rules, then CompleteTest writes the report unless stop was pressed.
            // Local and remote runs alternate through the shared PCIE6AsyncProcess variable: empty
            // or "Remote" means run locally and store "Local"; "Local" means store "Remote" and
            // run remotely if RemoteSigtest is "True". Successive tasks therefore go local,
            // remote, local and so on.
            SigTestRunResult result = new SigTestRunResult();
            FWAppObj.UpdateRunStats("Start SigTest: " + Tag + "\n");
            try
            {
                if (oStandardCalObject.CheckSigtest6MinorVersion() >= 12 && FWAppObj.GetProperty("PresetTestMethod").ToUpper() == "LFPR")
                {
                    //We first check if In Intial Test, or if it is a CaptureTXResponseTimeWaveform Only. If it is captureResponseTimeWaveform Only is selected, we just need to ensure  Waveform is captured, no need to sigtest, skip sigtest.
                    if (IsTxInitialEQ || (FWAppObj.GetProperty("CaptureResponseTimeWaveformOnly") != "True" && IsTxResponseEQ))
                    {
                        FWDebug.PrintLine("Running Sigtest for LFPR...");
                        string strAsyncType = FWAppObj.GetVar("PCIE6AsyncProcess");
                        if (strAsyncType == "" || strAsyncType == "Remote")
                        {
                            FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                            result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "LFPR");
                        }
                        else
                        {
                            FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                            if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                            {
                                FWDebug.PrintLine("Running Sigtest for LFPR Remotely...");
                                result = ProcessPresetSigtestSingleRemote(strWaveType, 0, preset, "LFPR");
                            }
                            else
                            {
                                result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "LFPR");
                            }
                        }
                        // The AC retry takes the next slot in the same alternation, so it may run
                        // on the other side from the LFPR attempt.
                        if (!result.isPass && FWAppObj.GetProperty("PresetFailAction") == "Test AC")
                        {
                            if (FWAppObj.CheckIfStopButtonPressed())
                            {
                                return result;
                            }
                            FWDebug.PrintLine("Preset LFPR method fail. Trying AC method...");
                            strAsyncType = FWAppObj.GetVar("PCIE6AsyncProcess");
                            if (strAsyncType == "" || strAsyncType == "Remote")
                            {
                                FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                                result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "AC");
                            }
                            else
                            {
                                FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                                if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                                {
                                    FWDebug.PrintLine("Running Sigtest for LFPR Remotely...");
                                    result = ProcessPresetSigtestSingleRemote(strWaveType, 0, preset, "AC");
                                }
                                else
                                {
                                    result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "AC");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Capture-only response runs pass without SigTest; the result carries no
                        // Preset.
                        result.isPass = true;
                    }
                }
                else if (FWAppObj.GetProperty("PresetTestMethod").ToUpper() == "AC")
                {
                    if (IsTxInitialEQ || (FWAppObj.GetProperty("CaptureResponseTimeWaveformOnly") != "True" && IsTxResponseEQ))
                    {
                        string strAsyncType = FWAppObj.GetVar("PCIE6AsyncProcess");
                        if (strAsyncType == "" || strAsyncType == "Remote")
                        {
                            FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                            result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "AC");
                        }
                        else
                        {
                            FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                            if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                            {
                                FWDebug.PrintLine("Running Sigtest for AC Remotely...");
                                result = ProcessPresetSigtestSingleRemote(strWaveType, 0, preset, "AC");
                            }
                            else
                            {
                                result = ProcessPresetSigtestSingle(strWaveType, 0, preset, "AC");
                            }
                        }
                    }
                    else
                    {
                        result.isPass = true;
                    }
                }
                else
                {
                    // A PresetTestMethod other than LFPR or AC, or LFPR with a SigTest 6 minor
                    // version below 12, fails.
                    result.isPass = false;
                }
                // A pressed stop returns before CompleteTest, so nothing is written to the report
                // for this tag.
                if (FWAppObj.CheckIfStopButtonPressed())
                {
                    return result;
                }
                CompleteTest(Tag, result, _TestMode);
            }
            catch (Exception err)
            {
                // An exception here also skips CompleteTest and returns a failed result.
                result.isPass = false;
            }
            return result;
        }

        /// <summary>
        /// Writes the final report entries for one tag, usually from a worker thread: tags
        /// containing "TxEQResponse" also need a passing response-time measurement, per-preset
        /// values with limits are written unless Preset is null or "Q0", then the tag result,
        /// completion time, CSV and XML are saved, testStatus becomes NOT_EXECUTED and the UI is
        /// refreshed.
        /// </summary>
        public void CompleteTest(string Tag, SigTestRunResult sigResult, string _TestMode)
        {
            bool isPass = sigResult.isPass;
            FWAppObj.UpdateRunStats("Completing Test: " + Tag + "\n");
            if (Tag.Contains("TxEQResponse"))
            {
                // TaskMeasureResponseTime returns false on any internal error, so a decoding
                // problem fails the tag.
                bool bMeasureResponseTimeResult = TaskMeasureResponseTime(Tag, sigResult, _TestMode);
                isPass = sigResult.isPass & bMeasureResponseTimeResult;
            }
            if (sigResult.Preset != null && sigResult.Preset != "Q0")
            {
                // Both "Q05" and "5" parse to 5.
                int preset = int.Parse(sigResult.Preset.Replace("Q",""));
                // Each value is written as text with its limits appended: a measured 2.25 with a
                // table value of 2.5 and both limits 1 gives "2.25dB (1.5dB < Preshoot 1< 3.5dB)".
                ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preshoot 1", sigResult.dPreshoot1.ToString() + "dB" + GeneratePresetTestLimit(preset, "preshoot"), "dB", "0.001");
                ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preshoot 2", sigResult.dPreshoot2.ToString() + "dB" + GeneratePresetTestLimit(preset, "preshoot2"), "dB", "0.001");
                ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Deemphasis", sigResult.dDeemphasis.ToString() + "dB" + GeneratePresetTestLimit(preset, "deemphasis"), "dB", "0.001");
                ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preset " + sigResult.Preset.ToString() + " Test Method", (sigResult.PresetMethod ?? "").ToUpperInvariant(), "", "");
                if (isPass)
                {
                    ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preset " + sigResult.Preset.ToString(), "Pass", "", "");
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preset " + sigResult.Preset.ToString(), "Fail", "", "");
                }
            }
            // The tag result follows the combined pass flag.
            ReportModuleObj.ResultReport.WriteResult(Tag, isPass ? "True" : "False");
            FWAppObj.UpdateRunStats("Q" + sigResult.Preset + " Test Completed: " + System.DateTime.Now.ToString() + "\n");

            WriteCompletedTimeStamp(Tag);

            ReportModuleObj.ResultReport.WriteResultsToCSV();
            ReportModuleObj.ResultReport.SaveResultsToXML();
            testStatus = TestImplementation.TestStatus.NOT_EXECUTED;
            FWAppObj.FWCurrentAppModule.UpdateUI();
        }

        /// <summary>
        /// Builds the limit text for one measurement from the Gen6PresetTable row "Q&lt;n&gt;",
        /// without zero padding (preset 5 → "Q5"): column 2 for de-emphasis, 1 for preshoot 1, 0
        /// for preshoot 2, each spanning reference − Gen6PresetLimitMin to reference +
        /// Gen6PresetLimitMax. Any other Emphasis gives "".
        /// </summary>
        private string GeneratePresetTestLimit(int Preset, string Emphasis)
        {
            string strReturn="";
            switch (Emphasis.ToLower())
            {
                case "deemphasis":
                    // Example: reference 3.5 with both limits 1 gives " (2.5dB < DeEmphasis <
                    // 4.5dB)".
                    double deEmphasisRef = Gen6PresetTable["Q" + Preset.ToString()][2];
                    double deEmphasisSpecMin = deEmphasisRef - Gen6PresetLimitMin;
                    double deEmphasisSpecMax = deEmphasisRef + Gen6PresetLimitMax;
                    strReturn = " (" + deEmphasisSpecMin.ToString() + "dB < DeEmphasis < " + deEmphasisSpecMax.ToString() + "dB)";
                    break;
                case "preshoot":
                    double preshoot1Ref = Gen6PresetTable["Q" + Preset.ToString()][1];
                    double preshoot1SpecMin = preshoot1Ref - Gen6PresetLimitMin;
                    double preshoot1SpecMax = preshoot1Ref + Gen6PresetLimitMax;
                    strReturn = " (" + preshoot1SpecMin.ToString() + "dB < Preshoot 1< " + preshoot1SpecMax.ToString() + "dB)";
                    break;
                case "preshoot2":
                    double preshoot2Ref = Gen6PresetTable["Q" + Preset.ToString()][0];
                    double preshoot2SpecMin = preshoot2Ref - Gen6PresetLimitMin;
                    double preshoot2SpecMax = preshoot2Ref + Gen6PresetLimitMax;
                    strReturn = " (" + preshoot2SpecMin.ToString() + "dB < Preshoot 2 < " + preshoot2SpecMax.ToString() + "dB)";
                    break;
            }

            return strReturn;
        }
        /// <summary>
        /// Method to Measure Response time of processed waveform(s).
        /// </summary>
        public bool TaskMeasureResponseTime(string Tag, SigTestRunResult sigResult, string _TestMode)
        {
            // Measures the response time of the one preset named in sigResult.Preset and passes
            // only if the largest time is below dSpec and no time is negative; with
            // TxResponseTestCriteria "Electrical and Protocol" the protocol time counts toward
            // both bounds as well.
            try
            {

                double dMaxTime = double.MinValue;
                double dMinTime = double.MaxValue;
                string strWaveFormTag = _TestMode;
                if (Tag.Contains("Cursor"))
                {
                    strWaveFormTag = _TestMode + "Cursor";
                }
                // The loop visits 0–9 but measures only the index equal to the parsed preset; a
                // preset outside 0–9 measures nothing, leaving max at double.MinValue and min at
                // double.MaxValue, which passes.
                for (int nPreset = 0; nPreset < 10; nPreset++)
                {
                    if (int.Parse(sigResult.Preset.Replace("Q", "")) != nPreset)
                        continue;
                    FWAppObj.SetVar("CurrTxResponsePreset", "Q" + nPreset.ToString());
                    FWAppObj.SetCheckCancelPoint();
                    FWAppObj.UpdateRunStats("Processing " + strWaveFormTag + " preset: Q" + nPreset.ToString("00") + " Response Time\n");
                    if (FWAppObj.GetProperty("TxResponseTestCriteria") == "Electrical and Protocol")
                    {
                        double dblProtocolResponseTime = MeasureResponseTime(Tag, nPreset, "PROTOCOL", _TestMode);
                        FWAppObj.UpdateRunStats("Decoded transition time:" + dblProtocolResponseTime + "s\n");
                        // Times above 1 s are shown as −1e6 s in the informative item, while the
                        // raw value still feeds max and min, so such a value fails the check.
                        double _dblProtocolResponseTime = ((dblProtocolResponseTime > 1) ? -1e6 : dblProtocolResponseTime);
                        ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preset" + nPreset.ToString("00") + " Response Time(Protocol) - Informative", _dblProtocolResponseTime + "s", "", "");

                        if (dMaxTime < (dblProtocolResponseTime))
                        {
                            dMaxTime = dblProtocolResponseTime;
                        }
                        if (dblProtocolResponseTime < dMinTime)
                        {
                            dMinTime = dblProtocolResponseTime;
                        }
                    }

                    double dResult = MeasureResponseTime(Tag, nPreset, "ELECTRICAL", _TestMode);
                    FWAppObj.UpdateRunStats(strWaveFormTag +" "+ sigResult.Preset + " Electrical transition time:" + dResult + "s\n");
                    ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Preset" + nPreset.ToString("00") + " Response Time(Electrical)", ((dResult > 1) ? -1e6 : dResult) + "s", "", "");
                    if (dMaxTime < (dResult))
                    {
                        dMaxTime = dResult;
                    }
                    if (dResult < dMinTime)
                    {
                        dMinTime = dResult;
                    }
                }


                bool result = false;
                // Example: electrical 4e-7 s and protocol 6e-7 s give a max of 6e-7 < 1e-6 and
                // pass; the 9E+36 that MeasureResponseTime returns on failure fails.
                if (dMaxTime < dSpec)
                {
                    result = true;
                }
                // We can add in the measurement statistic to check that the test results is not out of  measurement time
                if (dMinTime < 0.0) { result = false; }
                return result;
            }
            catch (Exception)
            {
                // Any exception, including a null Preset or a user stop raised while measuring,
                // gives false.
                return false;
            }
        }

        /// <summary>
        /// Adds a "Test completed time" text item unless SkipTimeStamp.txt exists in the app config
        /// folder; the time uses en-US month names and designator with the pattern "dd MMMM yyyy
        /// H:mm:ss tt", a 24-hour hour followed by AM/PM.
        /// </summary>
        public void WriteCompletedTimeStamp(string Tag)
        {
            //@2014-10-18 Add a flag to skip this information for error of new computer incompatible issue which stop test execution.
            if (!File.Exists(FWAppObj.GetAppConfigPath() + @"\SkipTimeStamp.txt"))
            {
                DateTime targetDateTime = DateTime.Now;
                var cultureInfo = new CultureInfo("en-US");
                string dateString = targetDateTime.ToString("dd MMMM yyyy H:mm:ss tt", cultureInfo);
                ReportModuleObj.ResultReport.WriteResultItem(Tag, "Text", "Test completed time", dateString, "", "");
            }
        }

        /// <summary>
        /// Decides whether a channel needs an autoset from its measured max and min voltage and the
        /// share of the screen the waveform fills, adjusting the channel's scale toward a good fill
        /// along the way, so calling it changes the scope. Returns false when the fill ends inside
        /// the accepted band, true when measuring fails or the adjusted fill is still out of range;
        /// the scale is recorded in property &lt;channel&gt;_VScale, on the true paths only if that
        /// property is empty.
        /// </summary>
        public bool DetermineAutoScaleIsNeeded(string strChannel)
        {
            // Lowest accepted fill fraction: 0.4, or 0.2 for "Dual ATI" with BeltaraDPOJETScope.
            double dRange = 0.4;
            double dNewScale = 0;

            double dMax = 0;
            double dMin = 0;
            double dPercentage = 0;
            // Scale factor used after invalid readings: 1.3, or 0.7 for AgilentScope math and
            // function channels.
            double dAutoSetTreshold = 1.3;
            // A fill above 0.9 triggers widening of the scale.
            double dAutoSetThreshold_OptimalPrecentage = 0.9;
            string strSourceChannel;
            int iDenominator = 10;
            FWDebug.PrintLine("Checking waveform before Autoset for channel = " + strChannel);

            try
            {

                Scope.SwitchOn(strChannel);
                dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                {
                    // AgilentScope source names: "MATH1" → "FUNC1", "CHAN2" or "CH2" → "CHAN2", a
                    // bare "2" → "CHAN2"; the CHAN test comes before CH because "CH" is contained
                    // in "CHAN".
                    if (strChannel.ToUpper().Contains("MATH") || strChannel.ToUpper().Contains("FUNC"))
                    {
                        strSourceChannel = "FUNC" + strChannel.Substring(strChannel.Length - 1);
                        dAutoSetTreshold = 0.7;
                    }
                    else if (strChannel.ToUpper().Contains("CHAN"))
                    {
                        strSourceChannel = "CHAN" + strChannel[strChannel.Length - 1];
                    }
                    else if (strChannel.ToUpper().Contains("CH"))
                    {
                        strSourceChannel = "CHAN" + strChannel[strChannel.Length - 1];
                    }
                    else
                    {
                        strSourceChannel = "CHAN" + strChannel;
                    }
                    // Agilent scopes show 8 vertical divisions and Beltara scopes show 10. The fill
                    // fraction must use the count that matches the scope.
                    iDenominator = 8;
                    Scope.WriteCmd(":MEASure:SOURce " + strSourceChannel);
                }
                else
                {
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                            dRange = 0.2;
                    }
                    //Beltara
                    if (strChannel.ToUpper().Contains("MATH") || strChannel.ToUpper().Contains("FUNC"))
                    {
                        // BeltaraScope measurements take the last character of the name as the
                        // channel or math number and set it on both measurement sources.
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE1 MATH" + strChannel.Substring(strChannel.Length - 1));
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE2 MATH" + strChannel.Substring(strChannel.Length - 1));
                    }
                    else if (strChannel.ToUpper().Contains("CHAN") || strChannel.ToUpper().Contains("CH"))
                    {
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE1 CH" + strChannel.Substring(strChannel.Length - 1));
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE2 CH" + strChannel.Substring(strChannel.Length - 1));
                    }
                    else
                    {
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE1 CH" + strChannel);
                        Scope.WriteCmd("MEASUREMENT:IMMED:SOURCE2 CH" + strChannel);
                    }

                }
                // A failed read (double.Parse on the reply) retries once at 0.3 × the scale read
                // above; a second failure records that scale in <channel>_VScale if empty and
                // returns true.
                MeasureMaxMinVolt(out dMax, out dMin);
            }
            catch (Exception)
            {
                try
                {
                    Scope.SetVerticalScalePerDiv(strChannel, dNewScale * 0.3);
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                        {
                            Scope.WriteCmd("ACQUIRE:STATE STOP");
                            Scope.WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
                            Scope.WriteCmd("ACQUIRE:STATE RUN");
                            Scope.Query("*OPC?");
                            Thread.Sleep(1000);
                        }
                    }

                    MeasureMaxMinVolt(out dMax, out dMin);
                }
                catch (Exception)
                {
                    FWDebug.PrintLine("Error in measuring voltage from scope, Autoset will be executed..");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", (dNewScale * 0.3).ToString());
                    }
                    return true;
                }
            }
            // Readings above 9E+35 are treated as invalid: the scale is multiplied by the
            // threshold and remeasured; if still invalid it is set to the first scale divided by
            // the threshold and remeasured; still invalid returns true. Example with 0.1 V/div and
            // 1.3: 0.13, then about 0.0769 V/div.
            if (dMax > 9E+35 || dMin > 9E+35)
            {
                dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
                Scope.SetVerticalScalePerDiv(strChannel, dNewScale * dAutoSetTreshold);
                // For "Dual ATI" with BeltaraDPOJETScope a fresh single-sequence acquisition is
                // started and waited on with *OPC? before measuring again.
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                    {
                        Scope.WriteCmd("ACQUIRE:STATE STOP");
                        Scope.WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
                        Scope.WriteCmd("ACQUIRE:STATE RUN");
                        Scope.Query("*OPC?");
                        Thread.Sleep(1000);
                    }
                }

                MeasureMaxMinVolt(out dMax, out dMin);
                if (dMax > 9E+35 || dMin > 9E+35)
                {
                    Scope.SetVerticalScalePerDiv(strChannel, dNewScale / dAutoSetTreshold);
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                        {
                            Scope.WriteCmd("ACQUIRE:STATE STOP");
                            Scope.WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
                            Scope.WriteCmd("ACQUIRE:STATE RUN");
                            Scope.Query("*OPC?");
                            Thread.Sleep(2000);
                        }
                    }


                    MeasureMaxMinVolt(out dMax, out dMin);
                    if (dMax > 9E+35 || dMin > 9E+35)
                    {
                        FWDebug.PrintLine("Error in getting Min/Max voltage from scope, Autoset will be executed.");
                        if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                        {
                            FWAppObj.SetProperty(strChannel + "_VScale", (dNewScale / dAutoSetTreshold).ToString());
                        }
                        return true;
                    }
                }
            }


            dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
            // Fill fraction = (max + |min|) / (scale × divisions). Example: max 0.3 V, min −0.3 V
            // at 0.1 V/div on 8 divisions gives 0.6 / 0.8 = 0.75, inside 0.4–0.9, so no change and
            // false is returned.
            dPercentage = (dMax + Math.Abs(dMin)) / (dNewScale * iDenominator);



            if (dPercentage > dAutoSetThreshold_OptimalPrecentage)
            {

                // Widening factor: 2 above a fill of 2, 1.6 above 1, 1.3 otherwise. Example: fill
                // 1.2 at 0.1 V/div → 0.16 V/div, and the same 0.96 V span then fills 0.96 / 1.28 =
                // 0.75.
                dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
                //Calculate scaling needed
                if (dPercentage > 2)
                {
                    dPercentage = 2;
                }
                else if (dPercentage > 1)
                {
                    dPercentage = 1.6;
                }
                else
                    dPercentage = 1.3;

                Scope.SetVerticalScalePerDiv(strChannel, dNewScale * dPercentage);
                dNewScale = dNewScale * dPercentage;

                if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                {
                    Scope.WriteCmd("ACQUIRE:STATE STOP");
                    Scope.WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
                    Scope.WriteCmd("ACQUIRE:STATE RUN");
                    Scope.Query("*OPC?");
                    Thread.Sleep(1000);
                }
                MeasureMaxMinVolt(out dMax, out dMin);

                dPercentage = (dMax + Math.Abs(dMin)) / (dNewScale * iDenominator);
                if (dMax > 9E+35 || dMin > 9E+35)
                {
                    FWDebug.PrintLine("Error in getting Min/Max voltage from scope, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
                // After widening, a fill above 0.85 or below dRange still asks for an autoset.
                if (dPercentage > 0.85)
                {
                    FWDebug.PrintLine("Found waveform is too big, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
                if (dPercentage < dRange)
                {
                    FWDebug.PrintLine("Found waveform is too small, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
            }
            else if (dPercentage < dRange)
            {
                // Narrowing factor by fill: below 0.05 → 0.03, below 0.1 → 0.15, below 0.15 → 0.2,
                // below 0.2 → 0.35, below 0.25 → 0.6, otherwise 0.7. Example: fill 0.18 at 0.1
                // V/div (0.144 V over 8 divisions) → 0.035 V/div, new fill 0.144 / 0.28 ≈ 0.51,
                // accepted.
                dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
                if (dPercentage < 0.05)
                {
                    dPercentage = 0.03;
                }
                else if (dPercentage < 0.1)
                {
                    dPercentage = 0.15;
                }
                else if (dPercentage < 0.15)
                {
                    dPercentage = 0.2;
                }
                else if (dPercentage < 0.2)
                {
                    dPercentage = 0.35;
                }
                else if (dPercentage < 0.25)
                    dPercentage = 0.6;
                else
                    dPercentage = 0.7;

                Scope.SetVerticalScalePerDiv(strChannel, dNewScale * dPercentage);
                if (FWAppObj.GetProperty("ScopeLib") == "BeltaraDPOJETScope")
                {
                    Scope.WriteCmd("ACQUIRE:STATE STOP");
                    Scope.WriteCmd("ACQUIRE:STOPAFTER SEQUENCE");
                    Scope.WriteCmd("ACQUIRE:STATE RUN");
                    Scope.Query("*OPC?");
                    Thread.Sleep(1000);
                }
                MeasureMaxMinVolt(out dMax, out dMin);

                dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
                // The new fill uses the scale read back from the scope rather than the requested
                // value.
                dPercentage = (dMax + Math.Abs(dMin)) / (dNewScale * iDenominator);

                if (dMax > 9E+35 || dMin > 9E+35)
                {
                    FWDebug.PrintLine("Error in getting Min/Max voltage from scope, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
                if (dPercentage < dRange)
                {
                    FWDebug.PrintLine("Found waveform is too small, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
                if (dPercentage > 0.85)
                {
                    FWDebug.PrintLine("Found waveform is too small, Autoset will be executed.");
                    if (FWAppObj.GetProperty(strChannel + "_VScale") == "")
                    {
                        FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
                    }
                    return true;
                }
            }
            // Accepted case: the current scale is stored in <channel>_VScale unconditionally,
            // replacing any earlier value.
            dNewScale = Scope.GetVerticalScalePerDiv(strChannel);
            FWAppObj.SetProperty(strChannel + "_VScale", dNewScale.ToString());
            FWDebug.PrintLine("Autoset is skipped after checking Scope waveform");

            return false;
        }
        



        /// <summary>
        /// Reads the max and min voltage of the source chosen earlier: the AgilentScope library
        /// queries MEAS:VMAX? and MEAS:VMIN?, others switch the immediate measurement type and read
        /// its value. double.Parse uses the current culture and throws on a non-numeric reply,
        /// which callers catch.
        /// </summary>
        public void MeasureMaxMinVolt(out double dblMax, out double dblMin)
        {
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
            {
                dblMax = double.Parse(Scope.Query("MEAS:VMAX?"));
                dblMin = double.Parse(Scope.Query("MEAS:VMIN?"));
            }
            else
            {
                Scope.WriteCmd("MEASUREMENT:IMMED:TYPE MAXIMUM");
                dblMax = double.Parse(Scope.Query("MEASUrement:IMMed:VALUE?"));
                Scope.WriteCmd("MEASUREMENT:IMMed:TYPE MINIMUM");
                dblMin = double.Parse(Scope.Query("MEASUrement:IMMed:VALUE?"));
            }
        }

        /// <summary>
        /// Runs the decoder on one stored response waveform and returns a time in seconds:
        /// "ELECTRICAL" returns the electrical decode result, "PROTOCOL" the last value of the
        /// protocol decode list, any other type 9E+36. A decode image found in the log folder
        /// afterwards is attached to the report. On failure it returns 9E+36, after asking the user
        /// unless CTLESetting is "Auto".
        /// </summary>
        public double MeasureResponseTime(string Tag, int preset, string strType, string _TestMode)
        {
            try
            {
                // Preset 5 → "Q05".
                string strPresetHint = string.Format("Q{0}", preset.ToString("00"));
                string strWaveFormTag = _TestMode;
                if (Tag.Contains("Cursor"))
                {
                    strWaveFormTag = _TestMode + "Cursor";
                }
                // Path template with {0} = test mode and {1} = hint, e.g.
                // "…\Waveform\TXResponse\Dev_Ln00_TXResponse_Q05_d_acq000.wfm", whose file name
                // matches the capture names; .bin for the AgilentScope library.
                string strWaveformName = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveFormTag + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_{0}_{1}_d_acq000.wfm";
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
                {
                    strWaveformName = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveFormTag + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_{0}_{1}_d_acq000.bin";
                }
                // Offline, the extension comes from the first *_Ln00_* file in the folder, and
                // .wfm is kept if there is none.
                if (FWAppObj.GetProperty("TxResponseOfflineMode") == "True" || OffLineMode == true)
                {
                    string[] filesNames = System.IO.Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveFormTag + "\\", "*_Ln00_*");

                    string strWaveformExt = ".wfm";
                    if (filesNames != null)
                    {
                        if (filesNames.Length > 0)
                        {
                            strWaveformExt = "." + Path.GetExtension(filesNames[0]).Replace(".", "");
                        }
                    }

                    strWaveformName = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strWaveFormTag + "\\" + FWAppObj.GetProperty("DeviceType") + "_Ln00_{0}_{1}_d_acq000" + strWaveformExt;
                }
                string strIsCursor = "";
                if (Tag.Contains("Cursor"))
                {
                    strIsCursor = "True";
                }
                else
                {
                    strIsCursor = "False";
                }
                string strProcessed = String.Format(strWaveformName, _TestMode, strPresetHint + "Orig");
                string filePath = String.Format(strWaveformName, _TestMode, strPresetHint);
                // Decoder logs go to log\<DeviceType>\<mode>, plus "Cursor" for Cursor tags, under
                // app data, created if absent.
                string logPath = FWAppObj.GetAppAppDataPath() + @"\log\" + FWAppObj.GetProperty("DeviceType") + @"\" + _TestMode;
                if (Tag.Contains("Cursor"))
                {
                    logPath = FWAppObj.GetAppAppDataPath() + @"\log\" + FWAppObj.GetProperty("DeviceType") + @"\" + _TestMode + "Cursor";
                }
                if (!System.IO.Directory.Exists(logPath))
                {
                    System.IO.Directory.CreateDirectory(logPath);
                }
                if (strType.ToUpper().Contains("ELECTRICAL"))
                {
                    PCIEDecoder decoder = PCIEDecoder.Instance;
                    decoder.Initialize();
                    // Image name from the waveform file name with dots turned into underscores
                    // plus "_e.png", e.g. "Dev_Ln00_TXResponse_Q05_d_acq000_wfm_e.png"; a stale
                    // image is deleted first so only one made by this decode gets attached.
                    string imgPath = logPath + @"\" + Path.GetFileName(filePath).Replace("C:\\", "").Replace("\\", "_").Replace("/", "_").Replace(".", "_") + "_e.png";
                    if (File.Exists(imgPath))
                    {
                        File.Delete(imgPath);
                    }
                    double result = decoder.RunElectricalDecode(filePath, logPath, false, 0);
                    if (File.Exists(imgPath))
                    {
                        // The label uses the preset stored by TaskMeasureResponseTime in
                        // CurrTxResponsePreset, not the preset argument.
                        string strCurrPreset = FWAppObj.GetVar("CurrTxResponsePreset");
                        ReportModuleObj.ResultReport.WriteResultItem(Tag, "Image", strCurrPreset + " Tx Response Time Image (Electrical)", imgPath, "", "");
                    }
                    return result;
                }
                else if (strType.ToUpper().Contains("PROTOCOL"))
                {
                    PCIEDecoder decoder = PCIEDecoder.Instance;
                    decoder.Initialize();

                    string imgPath = logPath + @"\" + Path.GetFileName(filePath).Replace("C:\\", "").Replace("\\", "_").Replace("/", "_").Replace(".", "_") + ".png";

                    if (File.Exists(imgPath))
                    {
                        File.Delete(imgPath);
                    }
                    // The protocol decode takes the cursor flag as the text "True" or "False"; the
                    // last list value is returned, and an empty list throws into the catch below.
                    List<double> resList = decoder.RunProtocolDecode("None", filePath, logPath, strIsCursor, 0).ToList();
                    if (File.Exists(imgPath))
                    {
                        string strCurrPreset = FWAppObj.GetVar("CurrTxResponsePreset");
                        ReportModuleObj.ResultReport.WriteResultItem(Tag, "Image", strCurrPreset + " Tx Response Time Image (Protocol)", imgPath, "", "");
                    }
                    return resList[resList.Count - 1];
                }
                else {
                    return 9E+36;
                }
            }
            catch (Exception)
            {
                //If PresetCTLE setting == "Auto", we should not stop the execution as there is high chances that DUT behavior is different in different PCs.
                //We should give some tolerences
                if (FWAppObj.GetProperty("CTLESetting").ToUpper() != "AUTO")
                {
                    // Unless CTLESetting is "Auto", the user may stop the test; the
                    // AppFrameworkUserStopException thrown here is caught by
                    // TaskMeasureResponseTime, which then returns false.
                    if (FWAppObj.ShowMessage("Decoding of Q" + preset.ToString() + " has failed. Click Yes to  proceed to next preset, No to stop test", "Tx Response", "YesNo") == "No")
                    {
                        throw new AppFrameworkUserStopException("User has cancelled the test");
                    }
                }
                else
                {
                    FWAppObj.UpdateRunStats("Decoding of Q" + preset.ToString() + " has failed. Proceed to next test.");
                }
                // 9E+36 exceeds dSpec, so a failed decode fails the response-time check.
                return 9E+36;
            }
        }

        #endregion
    }
}
