/*
 * Drives an arbitrary waveform generator over text commands so it acts as a pattern source with
 * jitter and ISI. The jitter, amplitude, spread-spectrum and data-rate setters each write one or a
 * few commands. ISI is chosen from an in-memory table of cascaded S-parameter file combinations.
 * Pattern set-up builds a map from pattern file to instrument waveform, plus a parallel list of
 * loop counts, then compiles, transfers and places each waveform as a sequence element that
 * SelectPattern and InjectError later jump between. The current test tag picks calibration or
 * sink-test mode, which decides the pattern set and whether the instrument is reset, and
 * LoadPreset and SavePreset round-trip settings through a key=value text file.
 */
using AppFrameWork;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using AppFrameWork.DebugConsole;
using DebugConsole = AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    /// <summary>
    /// Methods share state through the ISI table (lFinalTrace and lFinalFile), the pattern map with
    /// its loop counts, TestPatternName and dCurrentISI. Every query goes through the repeating
    /// Query override at the end of the class.
    /// </summary>
    public class DPBeltaraAWG : Equipment, IBertScope, IGenericIO, IISIGenerator
    {
        #region Public Method
        /// <summary>
        /// Sets the response terminator and the base-class timeout value before any command is
        /// exchanged.
        /// </summary>
        public DPBeltaraAWG()
        {
            TerminationChar = '\n';
            Timeout = 220000;
        }

        public void SetChannel(int channel)
        {
        }

        // IBertScope members this generator doesn't support: the same generator's BeltaraAWG
        // driver answers them.
        readonly BeltaraAWG m_BeltaraAWG = new BeltaraAWG();
        public void SetBuj(double dBuj) { m_BeltaraAWG.SetBuj(dBuj); }
        public double GetCurrentBuj() { return m_BeltaraAWG.GetCurrentBuj(); }
        public void SetBujInUI(double dBuj) { m_BeltaraAWG.SetBujInUI(dBuj); }
        public double GetCurrentBujInUI() { return m_BeltaraAWG.GetCurrentBujInUI(); }
        public void SetSjInterferenceFrequency(double dFrequency) { m_BeltaraAWG.SetSjInterferenceFrequency(dFrequency); }
        public double GetCurrentPreShootInDB() { return m_BeltaraAWG.GetCurrentPreShootInDB(); }
        public void SetPreShootInDB(double dPreshootInDB) { m_BeltaraAWG.SetPreShootInDB(dPreshootInDB); }
        public double GetCurrentDeEmphasisInDB() { return m_BeltaraAWG.GetCurrentDeEmphasisInDB(); }
        public void SetDeEmphasisInDB(double deEmpinInDB) { m_BeltaraAWG.SetDeEmphasisInDB(deEmpinInDB); }
        public void SetClockCommonModeOffset(double dLevel) { m_BeltaraAWG.SetClockCommonModeOffset(dLevel); }
        public double GetCurrentClockCommonModeOffset(double dLevel) { return m_BeltaraAWG.GetCurrentClockCommonModeOffset(dLevel); }

        /// <summary>
        /// Besides naming the driver, this string is the folder under Configurations where
        /// LoadPreset and SavePreset resolve bare preset names.
        /// </summary>
        public override string GetEquipmentTypeName()
        {
            return "DPBeltaraAWG";
        }

        /// <summary>
        /// Deletes any waveform of this name from both the compiler store and the waveform list
        /// before naming the next compile output, so each compile under a given name follows a
        /// delete of that name. The error reply is read and discarded.
        /// </summary>
        public void SetWaveformName(String strWaveform)
        {
            WriteCmd("SXPRESS:WAVEFORM:DELETE \"" + strWaveform + "\"");
            WriteCmd("WLIST:WAVEFORM:DELETE \"" + strWaveform + "\"");
            WriteCmd("SXPRESS:WFMNAME \"" + strWaveform + "\"");
            Query("SYST:ERR?");
        }

        /// <summary>
        /// Compiles the loaded pattern at a fixed sample rate picked from the DataRate property:
        /// HBR2 gives 2.4e10, while HBR and any other value give 1.6e10, because the HBR branch
        /// sets the same value as the default. Transfer-on-compile is switched off, so callers run
        /// TransferPattern afterwards to load the waveform onto a channel.
        /// </summary>
        public void CompileWaveform()
        {
            WriteCmd("SXPRESS:COMPILE:TRANSFER:ENABLE 0");
            WriteCmd("SXPRESS:COMPILE:SRATE:AUTOMATIC 0");
            double dSampleRate = 16e9;
            if(FWAppObj.GetProperty("DataRate")=="HBR2")
            {
                dSampleRate = 2.4e10;
            }
            else if (FWAppObj.GetProperty("DataRate") == "HBR")
            {
                dSampleRate = 1.6e10;
            }
            WriteCmd("SXPRESS:COMPILE:SRATE " + dSampleRate);
            WriteCmd("SXPRess:COMPile:BWEXpansion:ENABle 1");
            WriteCmd("SXPRESS:COMPILE:BWEXPANSION:INTERLEAVE 1");
            WriteCmd("SXPRESS:COMPILE:BWEXPANSION:ZEROING 0");
            Query("SYST:ERR?");
            WriteCmd("SXPRESS:COMPILE");
            Query("SYST:ERR?");
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Takes the magnitude in percent of a UI and writes it in UI, clamping negatives to zero:
        /// 25 is written as 0.25, and -3 as 0. PJ channel N is enabled on every call, even when the
        /// magnitude is zero.
        /// </summary>
        private void SetSjN(int N,double dUIInPercent)
        {
            double dDataRate = double.Parse(Query("SXPRess:DRATe?"));
            double dUI = (dUIInPercent / 100.0);
            if (dUI <= 0)
            {
                dUI = 0;
            }
            WriteCmd("SXPRESS:PJ" + N + ":ENABLE 1");
            WriteCmd("SXPRESS:PJ" + N + ":MAGN " + dUI);
        }

        /// <summary>
        /// Reads PJ channel N's magnitude and scales it back to percent, so an instrument value of
        /// 0.25 reads as 25.
        /// </summary>
        private double GetSjN(int N)
        {
            return double.Parse(Query("SXPRESS:PJ" + N + ":MAGN?")) * 100.0;
        }

        /// <summary>
        /// The public SJ calls act on PJ channel 1 and the Sj2 calls on channel 2. LoadPreset and
        /// DefaultSetup set channel 4 to a fixed tone.
        /// </summary>
        public void SetSj(double dSj)
        {
            SetSjN(1, dSj);
        }

        public double GetCurrentSj()
        {
            return GetSjN(1);
        }

        public void SetSj2(double dSj)
        {
            SetSjN(2, dSj);
        }

        public double GetCurrentSj2()
        {
            return GetSjN(2);
        }

        /// <summary>
        /// Takes RJ at 1000 times the instrument's magnitude (the scale GetCurrentRj returns),
        /// clamps it to 0.5–80, then divides by 1000. For example, 100 becomes 80 and is written as
        /// 0.08, while 0.2 becomes 0.5 and is written as 0.0005. RJ channel 1 is enabled on every
        /// call.
        /// </summary>
        public void SetRj(double dRj)
        {
            if (dRj < 0.5)
            {
                dRj = 0.5;
            }
            if (dRj > 80)
            {
                dRj = 80;
            }
            double dDataRate = double.Parse(Query("SXPRess:DRATe?"));
            double dRJ = dRj / 1000.0;
            WriteCmd("SXPRESS:RJ1:ENABLE 1");
            WriteCmd("SXPRESS:RJ1:MAGN " + dRJ);
        }

        /// <summary>
        /// Returns the RJ1 magnitude times 1000, the same scale SetRj accepts.
        /// </summary>
        public double GetCurrentRj()
        {
            return double.Parse(Query("SXPRESS:RJ1:MAGN?")) * 1000.0;
        }

        /// <summary>
        /// Takes a peak-to-peak level in mV and writes it as symmetric maximum and minimum limits
        /// in volts: 400 gives +0.2 and -0.2. Any value below 100, including zero and negatives, is
        /// replaced by 125, which gives ±0.0625. No upper limit is applied here.
        /// </summary>
        public void SetOutputLevel(double dLevel)
        {
            if (dLevel < 100)
            {
                dLevel = 125;
            }
            double dMax = dLevel / 2 / 1000.0;
            double dMin = -dLevel / 2/ 1000.0;
            WriteCmd("SXPRess:AMPLitude:MAXimum " + dMax);
            WriteCmd("SXPRess:AMPLitude:MINimum " + dMin);
            Wait();
        }

        /// <summary>
        /// Sends a query and discards the reply. SetOutputLevel and SetSjNFrequency put this round
        /// trip right after their writes.
        /// </summary>
        private void Wait()
        {
            Query("SXPRESS:OPT?");
        }
        /// <summary>
        /// Rebuilds the peak-to-peak level in mV from the two amplitude limits: 0.2 and -0.2 give
        /// 400. This is the scale that SetOutputLevel and the OutputLevel preset key take.
        /// </summary>
        public double GetCurrentOutputLevel()
        {
            double dMax = double.Parse(Query("SXPRess:AMPLitude:MAXimum?"));
            double dMin = double.Parse(Query("SXPRess:AMPLitude:MINimum?"));
            Thread.Sleep(100);
            return (dMax-dMin) * 1000.0;
        }
        #region ISI Trace handling

        /// <summary>
        /// Recursively appends ISI totals to lFinalTrace, each paired in lFinalFile with the file
        /// names whose values add up to it. It seeds with the value at iIndex, then for each trace
        /// value in turn adds that value and its file up to Count times, so a row can repeat a file
        /// name. A total is appended only if lFinalTrace lacks exactly that double and its row has
        /// at most six files. Finding a total already present ends the inner loop early.
        /// </summary>
        public void PermutateAllISI(int iIndex, List<double> lISITrace, List<List<string>> lISITraceFile)
        {
            if (iIndex >= lISITrace.Count)
            {
                return;
            }
            if (!lFinalTrace.Contains(lISITrace[iIndex]))
            {
                lFinalTrace.Add(lISITrace[iIndex]);
                lFinalFile.Add(lISITraceFile[iIndex]);
            }
    
            // The running total and file list carry over across both loops and are not reset per
            // i. Starting from 40, the first passes give 80, 120, 160, 200 and 240 (six files of
            // 40). The next sum, 280, has seven files and is not stored, and later sums only
            // lengthen the list.
            double dISIResult = lISITrace[iIndex];
            List<string> lFilesUsed = new List<string>();
            lFilesUsed.AddRange(lISITraceFile[iIndex]);
            iIndex++;

            for (int i = 0; i < lISITrace.Count; i++)
            {       
                for (int j = 0; j < lISITrace.Count; j++)
                {
                    dISIResult = lISITrace[i] + dISIResult;
                    lFilesUsed.AddRange(lISITraceFile[i]);
                    if (lFinalTrace.Contains(dISIResult))
                    {
                        break;
                    }
                    // A fresh copy is stored so that later appends to lFilesUsed do not change
                    // rows already held in lFinalFile.
                    List<string> lAddFile = new List<string>();
                    foreach (string strFile in lFilesUsed)
                    {
                        lAddFile.Add(strFile);
                    }
                    if (lAddFile.Count <= 6)
                    {
                        lFinalTrace.Add(dISIResult);
                        lFinalFile.Add(lAddFile);
                    }
                    // Recursion with the next starting index happens only while the running list
                    // holds fewer than six files, which bounds the depth.
                    if (lFilesUsed.Count < 6)
                    {
                        PermutateAllISI(iIndex, lISITrace, lISITraceFile);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the ISI table from six fixed trace values and their S-parameter file names, then
        /// sorts it by ascending total. The member lists are not cleared here, so a later call only
        /// appends totals not yet present and then sorts again.
        /// </summary>
        public void CreateISISettingsTable()
        {
            // Values and file lists pair by index, and each file list holds one name, so a row's
            // total equals the sum of the values its file names stand for.
            List<double> lISITrace = new List<double> { 40.0, 31.0, 24.0, 12.0, 9.0, 2.42 };
            List<List<string>> lISITraceFile = new List<List<string>> { new List<string>{"40inISITrace"},
                                                                        new List<string>{"31inISITrace"},
                                                                        new List<string>{"24inISITrace"},
                                                                        new List<string>{"12inISITrace"},
                                                                        new List<string>{"9inISITrace"},
                                                                        new List<string>{"2pt42inISITrace"} };
            // Runs the permutation once per starting value and rotates both lists in step, so each
            // value takes the front once: after the first pass the order is 31, 24, 12, 9, 2.42,
            // 40. The front value is seeded as a single-file row unless its total is already
            // present.
            for (int i = 0; i < lISITrace.Count;i++ )
            {
                PermutateAllISI(0, lISITrace, lISITraceFile);
                double dTemp =  lISITrace[0];
                lISITrace.RemoveAt(0);
                lISITrace.Add(dTemp);
                List<string> lTemp = lISITraceFile[0];
                lISITraceFile.RemoveAt(0);
                lISITraceFile.Add(lTemp);
            }

            //sorting order
            for(int i=0;i<lFinalTrace.Count;i++)
            {
                // Exchange sort: each row from i on whose total is no larger than row i's swaps
                // into place i, which leaves the minimum there. Both lists swap together, so every
                // total keeps its file list, and the >= test also swaps row i with itself, which
                // changes nothing.
                for(int j=i;j<lFinalTrace.Count;j++)
                {
                    if(lFinalTrace[i]>= lFinalTrace[j])
                    {
                        double dTemp = lFinalTrace[i];
                        lFinalTrace[i] = lFinalTrace[j];
                        lFinalTrace[j] = dTemp;
                        List<string> lTempFile = lFinalFile[i];
                        lFinalFile[i] = lFinalFile[j];
                        lFinalFile[j] = lTempFile;
                    }
                }
            }
        }

        public void PermutateAllISI(double dStart,List<double> lISITrace, List<List<string>> lISITraceFile)
        {
            List<List<string>> lFilesUsed = new List<List<string>>();
            for (int i = 0; i < lISITrace.Count; i++)
            {
                
                double dISIResult = dStart;
                List<string> lFiles =  new List<string>();
                for (int j = 0; j < 6; j++)
                {
                    dISIResult = lISITrace[i] + dISIResult;
                    lFiles.AddRange(lISITraceFile[i]);
                    lFinalTrace.Add(dISIResult);
                    lFilesUsed.Add(lFiles);
                    if (lFiles.Count <= 6)
                    {
                        PermutateAllISI(dISIResult,lFinalTrace, lFilesUsed);
                    }
                }
            }
        }
        public void SetISI(double dISI)
        {
            // The row of lFinalFile is the one whose total in lFinalTrace is nearest the requested
            // ISI. For example, 11.9 gives the row of 12 (the 12inISITrace file alone), which reads
            // back as 12. The table must hold at least one row or the lookup throws.
            int iIndex = 0;
            // Ties keep the earlier, smaller total, because only a strictly closer row replaces
            // the current pick.
            for (int i = 1; i < lFinalTrace.Count; i++)
            {
                if (Math.Abs(lFinalTrace[i] - dISI) < Math.Abs(lFinalTrace[iIndex] - dISI))
                {
                    iIndex = i;
                }
            }
            // The stored ISI is that row's total, not the value the caller asked for.
            dCurrentISI = lFinalTrace[iIndex];
            List<string> lISITraceFile = lFinalFile[iIndex];
            WriteCmd("SXPRESS:SPARAM:ENABLE 1");
            WriteCmd("SXPRESS:SPARAM:CASCADE:ENABLE 1");
            // All six cascade slots get a command on every call. Slots up to the row's file count
            // are enabled and pointed at <saved path>\SParameters\<name>.s4p, and the rest are
            // disabled, so a two-file row turns off slots 3 to 6 left on by an earlier, longer
            // row.
            for (int i = 0; i < 6; i++)
            {
                if( i< lISITraceFile.Count)
                {
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1 )+ ":ENABLE 1");
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1 )+ ":NAME \"" + GetSavedFilePath() + "\\SParameters\\" + lISITraceFile[i] + ".s4p\"");
                }
                else
                {
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1) + ":ENABLE 0");
                }
            }
            WriteCmd("SXPRESS:SPARAM:SCALING 1.0");
            String strError = QueryStatus();
        }

        /// <summary>
        /// Returns the total of the row SetISI last chose, or 0 before any call. SavePreset writes
        /// this value as the ISI key, and loading it picks the same row again.
        /// </summary>
        public double GetISI()
        {
            return dCurrentISI;
        }

        /// <summary>
        /// Prepares the pattern map first: a full pattern build in calibration, or the name map
        /// alone otherwise. It then applies the preset file, if one is found, and finally sets PJ
        /// channel 4.
        /// </summary>
        public override void LoadPreset(string strFile)
        {
            DebugConsole.FWDebug.Print("Loading Preset\n");
            Thread.Sleep(1000);
            if (FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                DebugConsole.FWDebug.Print("Initializing Patterns\n");
                InitializeAllPattern("DP");
            }
            else
            {
                InitialPatternName();
            }

            DebugConsole.FWDebug.Print("Reading files: " + strFile + "\n");
            // A name without a colon is taken as relative to this equipment type's Configurations
            // folder, and .AWGConf is appended unless already present in any letter case. For
            // example, Eye1 becomes <app data>\Configurations\DPBeltaraAWG\Eye1.AWGConf. A missing
            // file is skipped without error.
            String strFilePath = FWAppObj.GetAppAppDataPath() + @"\Configurations\" + GetEquipmentTypeName() + "\\";
            String strPath = strFile;
            if (!strFile.Contains(":"))
            {
                strPath = strFilePath + strFile;
            }
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            StreamReader sr1;
            if(!strPath.ToUpper().EndsWith(".AWGCONF"))
            {
                strPath = strPath + ".AWGConf";
            }
            if (File.Exists(strPath))
            {
                sr1 = new StreamReader(strPath);
                if (sr1 != null)
                {
                    while (sr1.Peek() != -1)
                    {
                        // Each line is split at '=', and lines without one are ignored. The key is
                        // upper-cased and trimmed, and the value is the upper-cased rest of the
                        // line with the '=' removed, so RJ1Enable=1 gives key RJ1ENABLE and value
                        // 1.
                        string strLine = sr1.ReadLine();
                        string[] arrVariables = strLine.Split('=');
                        if (arrVariables != null)
                        {
                            if (arrVariables.Length >= 2)
                            {
                                string strVariable = arrVariables[0].ToUpper().Trim();
                                string strValue = strLine.ToUpper().Substring(strVariable.Length).Trim().Trim('=').Trim();
                                // Jitter keys are matched for channel numbers 1 to 4. RJ start and
                                // end frequencies are written only if the instrument already
                                // reports that RJ channel enabled, so the RJnEnable line must come
                                // earlier in the file, which is the order SavePreset writes.
                                // Magnitude and SJ frequency values at or below 1e-11 are skipped
                                // and leave the instrument unchanged, while a non-numeric value
                                // throws out of LoadPreset.
                                for (int i = 1; i <= 4; i++)
                                {
                                    if (strVariable == "RJ" + (i) + "ENABLE")
                                    {
                                        WriteCmd("SXPRESS:RJ" + (i) + ":ENABLE " + strValue);
                                    }

                                    if (strVariable == "RJ" + (i) + "START" && int.Parse(Query("SXPRESS:RJ" + (i) + ":ENABLE?")) == 1)
                                    {
                                        WriteCmd("SXPRESS:RJ" + (i) + ":FREQUENCY:START " + strValue);
                                    }

                                    if (strVariable == "RJ" + (i) + "END" && int.Parse(Query("SXPRESS:RJ" + (i) + ":ENABLE?")) == 1)
                                    {
                                        WriteCmd("SXPRESS:RJ" + (i) + ":FREQUENCY:END " + strValue);
                                    }

                                    if (strVariable == "RJ" + (i) && double.Parse(strValue) > 0.00000000001)
                                    {
                                        WriteCmd("SXPRESS:RJ" + (i) + ":ENABLE 1");
                                        WriteCmd("SXPRESS:RJ" + (i) + ":MAGN " + strValue);
                                    }

                                    if (strVariable == "SJ" + (i) + "ENABLE")
                                    {
                                        WriteCmd("SXPRESS:PJ" + (i) + ":ENABLE " + strValue);
                                    }
                                    if (strVariable == "SJFREQUENCY" + (i) && double.Parse(strValue) > 0.00000000001)
                                    {
                                        WriteCmd("SXPRESS:PJ" + (i) + ":FREQUENCY " + strValue);
                                    }

                                    if (strVariable == "SJ" + (i) && double.Parse(strValue) > 0.00000000001)
                                    {
                                        WriteCmd("SXPRESS:PJ" + (i) + ":MAGN  " + strValue);
                                    }
                                }
                                // ISIEnable sends enable 1 whatever its value. ISI is applied only
                                // if the instrument then reports S-parameter loading on, so it
                                // must follow ISIEnable. Its value is matched to the nearest table
                                // row, and any exception from SetISI is swallowed.
                                if (strVariable == "ISIENABLE")
                                {
                                    WriteCmd("SXPRESS:SPARAM:ENABLE 1");
                                }
                                else if (strVariable == "ISI")
                                {
                                    if (int.Parse(Query("SXPRESS:SPARAM:ENABLE?").Trim()) == 1)
                                    {
                                        try
                                        {

                                            SetISI(double.Parse(strValue));
                                        }
                                        catch (Exception exc)
                                        {
                                        }
                                    }
                                }
                                else if (strVariable == "DATARATE")
                                {
                                    SetDataRate(double.Parse(strValue));
                                }
                                else if (strVariable == "SSCENABLE")
                                {
                                    WriteCmd("SXPRESS:SSC:ENABLE " + strValue);
                                }
                                else if (strVariable == "SSCDEVIATION")
                                {
                                    WriteCmd("SXPRESS:SSC:FREQUENCY:DEVIATION " + strValue);
                                }
                                else if (strVariable == "SSCMODULATION")
                                {
                                    WriteCmd("SXPRESS:SSC:FREQUENCY:MODULATION " + strValue);
                                }
                                else if (strVariable == "OUTPUTLEVEL")
                                {
                                    // OutputLevel is in peak-to-peak mV, as GetCurrentOutputLevel
                                    // saves it, so SetOutputLevel replaces values below 100 with
                                    // 125.
                                    SetOutputLevel(double.Parse(strValue));
                                }
                                else if (strVariable == "CLOCKLEVEL")
                                {
                                    // ClockLevel is in mV and is clamped to 500–1400 by
                                    // SetClockOutputLevel.
                                    SetClockOutputLevel(double.Parse(strValue));
                                }
                            }
                        }
                    }
                    sr1.Close();
                }
            }
            // These two calls run whether or not the file was found. SetSjN takes percent of a UI,
            // so 0.001 is written as a magnitude of 0.00001.
            SetSjNFrequency(4, 10 * 1000); //10kHz
            SetSjN(4, 0.001); //1mUI
        }

        /// <summary>
        /// Selects a pattern text file as the compiler's bit-data source. A name without a colon
        /// resolves under &lt;saved path&gt;\Pattern Files, and .txt is appended unless present in
        /// any case, so DP_PRBS7 becomes &lt;saved path&gt;\Pattern Files\DP_PRBS7.txt.
        /// </summary>
        public void AddUserPattern(String strPath)
        {
            String strPatternFile = strPath;
            if (!strPatternFile.Contains(":"))
            {
                strPatternFile = GetSavedFilePath() + "\\Pattern Files\\" + strPath;
            }
            if (!strPatternFile.ToUpper().EndsWith(".TXT"))
            {
                strPatternFile = strPatternFile + ".txt";
            }
            WriteCmd("SXPRESS:BDATA:TYPE FILE");
            WriteCmd("SXPRESS:BDATA:FILE \"" + strPatternFile + "\"");
            Query("SYST:ERR?");

        }
        /// <summary>
        /// Sends a compiled waveform to channel 1 while the run mode is continuous, then restores
        /// the sequence mode that the pattern set-up methods use for their element and jump
        /// commands.
        /// </summary>
        public void TransferPattern(string strPatternName)
        {
            WriteCmd("AWGControl:RMODe CONTINUOUS");
            WriteCmd("SXPRESS:WAVEFORM:TRANSFER \"" + strPatternName + "\",1");
            Query("SYST:ERR?");
            WriteCmd("AWGControl:RMODe SEQUENCE");
            Query("SYST:ERR?"); 
        }

        /// <summary>
        /// Because Query repeats the request, each call reads the error queue four times and
        /// returns only the last entry read.
        /// </summary>
        public override string QueryStatus()
        {
            return Query("SYST:ERR?");
        }
        /// <summary>
        /// Counts sequence elements whose first waveform matches the name, ignoring case and
        /// quotes. It returns true only when that count equals the number of DictPatternMatch
        /// entries, so with five entries five matching elements are needed. DictPatternMatch must
        /// already be built.
        /// </summary>
        bool CheckIfWaveFormExist(string strWaveform)
        {
            int iLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iValue = 0;
            for (int i = 1; i <= iLength; i++)
            {
                if (Query("SEQUENCE:ELEMENT" + i + ":WAVEFORM1?").ToUpper().Trim(new char[] { '"' }).Trim() == strWaveform.ToUpper())
                {
                    iValue = iValue + 1;
                }
            }
            if (iValue == DictPatternMatch.Count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Maps each pattern file name, as passed to AddUserPattern, to the waveform name compiled
        /// on the instrument. The pattern set-up methods rebuild it from scratch.
        /// </summary>
        Dictionary<string, string> DictPatternMatch;
        /// <summary>
        /// Holds one loop count per map entry, read by position while enumerating
        /// DictPatternMatch.Keys: 0 means the element loops forever, and 1 means it plays once.
        /// Only the _With_Error entry gets 1.
        /// </summary>
        List<int> lLoopCount;

        /// <summary>
        /// Rebuilds the ISI table and the pattern map without compiling anything. Sink tests get
        /// the error variant, the clean pattern, then three lock patterns (loop counts 1,0,0,0,0),
        /// while calibration gets the clean pattern then 1100 (0,0). For HBR2 the clean pattern
        /// follows the HBR2Pattern property, so Pattern 2 gives file
        /// HBR2_Compliance_2520bits_Pattern2 and waveform HBR2_CPAT2, while calibration uses
        /// Pattern1.
        /// </summary>
        public void InitialPatternName()
        {
            WriteCmd("EVENT:JTIMING SYNC");
            CreateISISettingsTable();

            DictPatternMatch = new Dictionary<string, string>();
            List<string> lPatterns = new List<string>();
            lLoopCount = new List<int> { 0 };
            if (FWAppObj.GetProperty("DataRate") != "HBR2")
            {
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add("DP_PRBS7_With_Error", "DP_PRBS7_ERR");
                    lPatterns.Add("DP_PRBS7_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                DictPatternMatch.Add("DP_PRBS7", "DP_PRBS7");
                lPatterns.Add("DP_PRBS7");
            }
            else
            {
                string strPatternName = "HBR2_Compliance_2520bits_Pattern" + FWAppObj.GetProperty("HBR2Pattern").Replace("Pattern ", "");
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add(strPatternName + "_With_Error",
                        strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT") + "_ERR");
                    lPatterns.Add(strPatternName + "_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                else
                {
                    strPatternName = "HBR2_Compliance_2520bits_Pattern1";
                }
                DictPatternMatch.Add(strPatternName, strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT"));
                lPatterns.Add(strPatternName);
            }
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                DictPatternMatch.Add("DP_Frequency_Lock", "DP_Frequency_Lock");
                DictPatternMatch.Add("DP_Symbol_Lock_w_PRBS7_in_B", "DP_Symbol_Lock");
                DictPatternMatch.Add("TPS3_Symbol Lock", "DP_TPS3_Symbol_Lock");

                lPatterns.Add("DP_Frequency_Lock");
                lPatterns.Add("DP_Symbol_Lock_w_PRBS7_in_B");
                lPatterns.Add("TPS3_Symbol Lock");
                lLoopCount.Add(0);
                lLoopCount.Add(0);
                lLoopCount.Add(0);
            }
            else
            {
                DictPatternMatch.Add("1100", "1100");
                lPatterns.Add("1100");
                lLoopCount.Add(0);
            }
        }
        /// <summary>
        /// Builds the same map as InitialPatternName, then compiles, transfers and sequences each
        /// pattern and starts output. It returns at once if the var named
        /// &lt;TestMethod&gt;BitRateInit&lt;DataRate&gt; (for example SinkTestBitRateInitHBR2)
        /// already holds Done, so each mode and data-rate pair is built once until that var holds
        /// something else.
        /// </summary>
        public void InitializeAllPattern(string strFormat)
        {
            WriteCmd("EVENT:JTIMING SYNC");            
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                FWAppObj.SetVar("TestMethod", "SinkTest");
            }
            else
            {
                FWAppObj.SetVar("TestMethod", "Calibration");
            }
            if (FWAppObj.GetVar(FWAppObj.GetVar("TestMethod") + "BitRateInit" + FWAppObj.GetProperty("DataRate")) == "Done")
            {
                return;
            }

            CreateISISettingsTable();
            // Calibration starts from an instrument reset and default compiler settings, while a
            // sink test keeps whatever is loaded.
            if (FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                //Reset everything first!
                //This is only run in calibration mode ONLY!
                WriteCmd("*RST");
                WriteCmd("SXPRESS:SDEFAULT");
                Query("SYST:ERR?");
                Thread.Sleep(1000);
            }
            DictPatternMatch = new Dictionary<string, string>();
            List<string> lPatterns = new List<string>();
            lLoopCount = new List<int> { 0 };

            if (FWAppObj.GetProperty("DataRate") != "HBR2")
            {
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add("DP_PRBS7_With_Error", "DP_PRBS7_ERR");
                    lPatterns.Add("DP_PRBS7_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                DictPatternMatch.Add("DP_PRBS7", "DP_PRBS7");
                lPatterns.Add("DP_PRBS7");
            }
            else
            {
                string strPatternName = "HBR2_Compliance_2520bits_Pattern" + FWAppObj.GetProperty("HBR2Pattern").Replace("Pattern ", "");
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add(strPatternName + "_With_Error",
                                strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT") + "_ERR");
                    lPatterns.Add(strPatternName + "_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                else
                {
                    strPatternName = "HBR2_Compliance_2520bits_Pattern1";
                }
                DictPatternMatch.Add(strPatternName, strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT"));
                lPatterns.Add(strPatternName);
            }
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                DictPatternMatch.Add("DP_Frequency_Lock", "DP_Frequency_Lock");
                DictPatternMatch.Add("DP_Symbol_Lock_w_PRBS7_in_B", "DP_Symbol_Lock");
                DictPatternMatch.Add("TPS3_Symbol Lock", "DP_TPS3_Symbol_Lock");

                lPatterns.Add("DP_Frequency_Lock");
                lPatterns.Add("DP_Symbol_Lock_w_PRBS7_in_B");
                lPatterns.Add("TPS3_Symbol Lock");
                lLoopCount.Add(0);
                lLoopCount.Add(0);
                lLoopCount.Add(0);
            }
            else
            {
                DictPatternMatch.Add("1100", "1100");
                lPatterns.Add("1100");
                lLoopCount.Add(0);
            }
            // The sequence length equals the map size, so element n (counting from 1) holds the
            // nth map entry. SelectPattern and InjectError find elements by reading these waveform
            // names back.
            WriteCmd("AWGControl:RMODe SEQUENCE");
            WriteCmd("SEQUENCE:LENGTH " + DictPatternMatch.Count);
            WriteCmd("*CLS");
            QueryStatus();
            int iIndex = 0;
            // For each pattern, the loop names the output, loads the file, names the output again
            // and sets the compile repeat count from lLoopCount. It then compiles, transfers, and
            // places the waveform in the next sequence element with the same count, where 0
            // becomes infinite looping.
            foreach (string strPatternName in DictPatternMatch.Keys)
            {
                FWAppObj.SetCheckCancelPoint();
                //Set waveform Name
                SetWaveformName(DictPatternMatch[strPatternName]);
                //Import user Pattern
                AddUserPattern(strPatternName);
                //GetDataRate/4
                double dRate = GetDataRate() / 4.0;
                QueryStatus();
                
                //Set waveform Name
                SetWaveformName(DictPatternMatch[strPatternName]);
                if( lLoopCount[iIndex] == 0)
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 0");
                }
                else
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 1");
                    WriteCmd("SXPRESS:COMPILE:REPEAT:COUNT "+ lLoopCount[iIndex]);
                }
                //Compile Waveform
                CompileWaveform();
                //Transfer to AWG
                TransferPattern(DictPatternMatch[strPatternName]);
                WriteCmd("SEQUENCE:ELEMENT" + (iIndex+1) + ":WAVEFORM1" + " \"" + DictPatternMatch[strPatternName] +"\"");
                if (lLoopCount[iIndex] == 0)
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE ON" );
                }
                else
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE OFF");
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:COUNT " + lLoopCount[iIndex]);
                }
                iIndex++;
            }
            Query("SYST:ERR?");

            WriteCmd("AWGControl:INTerleave:STATE 1");
            QueryStatus();
            WriteCmd("OUTPut1:STATe 1");
            QueryStatus();
            WriteCmd("AWGControl:RUN");
            QueryStatus();
            // Marks this mode and data rate as built, so later calls to InitializeAllPattern skip
            // the rebuild.
            FWAppObj.SetVar(FWAppObj.GetVar("TestMethod") + "BitRateInit" + FWAppObj.GetProperty("DataRate"), "Done");
        }
        /// <summary>
        /// Does the same build as InitializeAllPattern but without the Done check, the TestMethod
        /// update or the reset, so it recompiles every pattern on each call. It still sets the Done
        /// flag, keyed by the TestMethod var last stored.
        /// </summary>
        public void FinalizeAllPatterns()
        {
            CreateISISettingsTable();
            DictPatternMatch = new Dictionary<string, string>();
            List<string> lPatterns = new List<string>();
            lLoopCount = new List<int> { 0 };

            if (FWAppObj.GetProperty("DataRate") != "HBR2")
            {
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add("DP_PRBS7_With_Error", "DP_PRBS7_ERR");
                    lPatterns.Add("DP_PRBS7_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                DictPatternMatch.Add("DP_PRBS7", "DP_PRBS7");
                lPatterns.Add("DP_PRBS7");
            }
            else
            {
                string strPatternName = "HBR2_Compliance_2520bits_Pattern" + FWAppObj.GetProperty("HBR2Pattern").Replace("Pattern ", "");
                if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
                {
                    DictPatternMatch.Add(strPatternName + "_With_Error",
                                strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT") + "_ERR");
                    lPatterns.Add(strPatternName + "_With_Error");
                    lLoopCount = new List<int> { 1, 0 };
                }
                else
                {
                    strPatternName = "HBR2_Compliance_2520bits_Pattern1";
                }
                DictPatternMatch.Add(strPatternName, strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT"));
                lPatterns.Add(strPatternName);
            }
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                DictPatternMatch.Add("DP_Frequency_Lock", "DP_Frequency_Lock");
                DictPatternMatch.Add("DP_Symbol_Lock_w_PRBS7_in_B", "DP_Symbol_Lock");
                DictPatternMatch.Add("TPS3_Symbol Lock", "DP_TPS3_Symbol_Lock");

                lPatterns.Add("DP_Frequency_Lock");
                lPatterns.Add("DP_Symbol_Lock_w_PRBS7_in_B");
                lPatterns.Add("TPS3_Symbol Lock");
                lLoopCount.Add(0);
                lLoopCount.Add(0);
                lLoopCount.Add(0);
            }
            else
            {
                DictPatternMatch.Add("1100", "1100");
                lPatterns.Add("1100");
                lLoopCount.Add(0);
            }
            WriteCmd("AWGControl:RMODe SEQUENCE");
            WriteCmd("SEQUENCE:LENGTH " + DictPatternMatch.Count);
            WriteCmd("*CLS");
            QueryStatus();
            int iIndex = 0;
            foreach (string strPatternName in DictPatternMatch.Keys)
            {
                FWAppObj.SetCheckCancelPoint();
                //Set waveform Name
                SetWaveformName(DictPatternMatch[strPatternName]);
                //Import user Pattern
                AddUserPattern(strPatternName);
                //GetDataRate/4
                double dRate = GetDataRate() / 4.0;
                QueryStatus();

                //Set waveform Name
                SetWaveformName(DictPatternMatch[strPatternName]);
                if (lLoopCount[iIndex] == 0)
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 0");
                }
                else
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 1");
                    WriteCmd("SXPRESS:COMPILE:REPEAT:COUNT " + lLoopCount[iIndex]);
                }
                //Compile Waveform
                CompileWaveform();
                //Transfer to AWG
                TransferPattern(DictPatternMatch[strPatternName]);
                WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":WAVEFORM1" + " \"" + DictPatternMatch[strPatternName] + "\"");
                if (lLoopCount[iIndex] == 0)
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE ON");
                }
                else
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE OFF");
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:COUNT " + lLoopCount[iIndex] );
                }
                iIndex++;
            }
            Query("SYST:ERR?");

            WriteCmd("AWGControl:INTerleave:STATE 1");
            QueryStatus();
            WriteCmd("OUTPut1:STATe 1");
            QueryStatus();
            WriteCmd("AWGControl:RUN");
            QueryStatus();
            FWAppObj.SetVar(FWAppObj.GetVar("TestMethod") + "BitRateInit" + FWAppObj.GetProperty("DataRate"), "Done");
        }
        /// <summary>
        /// Writes the keys that LoadPreset reads. WAVEFORM has no loader branch. ISI holds the
        /// current ISI setting.
        /// </summary>
        public override void SavePreset(string strFile)
        {
            String strFilePath = FWAppObj.GetAppAppDataPath() + @"\Configurations\" + GetEquipmentTypeName() + "\\";
            String strPath = strFile;
            if (!strFile.Contains(":"))
            {
                strPath = strFilePath + strFile;
            }
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            if (!strPath.ToUpper().EndsWith(".AWGCONF"))
            {
                strPath = strPath + ".AWGConf";
            }
            // Existing file content is replaced. Enable keys are written before the values that
            // depend on them, which LoadPreset needs for RJ1 start and end and for ISI. Jitter
            // magnitudes are saved as raw instrument replies, and only RJ channel 1 is written.
            StreamWriter sw1 = new StreamWriter(strPath);

            for (int i = 1; i <= 4; i++)
            {
                sw1.WriteLine("SJ" + i + "ENABLE=" + Query("SXPRESS:PJ" + i + ":ENABLE?"));
                sw1.WriteLine("SJ" + i + "=" + Query("SXPRESS:PJ" + i + ":MAGN?"));
                sw1.WriteLine("SJFrequency" + i + "=" + GetSjNFrequency(i));
            }

            sw1.WriteLine("RJ1Enable=" + Query("SXPRESS:RJ1:ENABLE?"));
            sw1.WriteLine("RJ1=" + Query("SXPRESS:RJ1:MAGN?"));
            sw1.WriteLine("RJ1Start=" + Query("SXPRESS:RJ1:FREQUENCY:START?"));
            sw1.WriteLine("RJ1End=" + Query("SXPRESS:RJ1:FREQUENCY:END?"));

            sw1.WriteLine("ISIEnable=" + Query("SXPRESS:SPARAM:ENABLE?"));
            sw1.WriteLine("ISI=" + GetISI());

            sw1.WriteLine("DataRAte=" + GetDataRate());

            sw1.WriteLine("SSCEnable=" + Query("SXPRESS:SSC:ENABLE?"));
            sw1.WriteLine("SSCDeviation=" + Query("SXPRESS:SSC:FREQUENCY:DEVIATION?"));
            sw1.WriteLine("SSCModulation=" + Query("SXPRESS:SSC:FREQUENCY:MODULATION?"));

            sw1.WriteLine("WAVEFORM=" + TestPatternName);
            sw1.WriteLine("OutputLevel=" + GetCurrentOutputLevel());
            sw1.WriteLine("ClockLevel=" + GetCurrentClockOutputLevel());
            sw1.Close();
            
        }
        public override void LoadGPIBCommandFromFile(string strFile)
        {
            base.LoadGPIBCommandFromFile(strFile);
        }

        /// <summary>
        /// Resets the instrument and compiler defaults and prepares patterns as LoadPreset does. It
        /// then sets marker 1 to type 4 and gives PJ channel 4 the same fixed tone, at a magnitude
        /// of 0.00001.
        /// </summary>
        public override void DefaultSetup()
        {
            WriteCmd("*RST");
            WriteCmd("SXPRESS:SDEFAULT");
            Query("SYST:ERR?");
            Thread.Sleep(1000);
            if (FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                DebugConsole.FWDebug.Print("Initializing Patterns\n");
                InitializeAllPattern("DP");
            }
            else
            {
                InitialPatternName();
            }
            WriteCmd("SXPRESS:MARKER1:TYPE 4");
            SetSjNFrequency(4, 10 * 1000); //10kHz
            SetSjN(4, 0.001); //1mUI
        }
        /// <summary>
        /// An empty m_strDefaultSavePath falls back to a fixed folder on drive C named after the
        /// application. Pattern files and S-parameter files are resolved below the returned path.
        /// </summary>
        public override string GetSavedFilePath()
        {
            if (m_strDefaultSavePath == "")
            {
                return @"C:\BRIVATRA\AWG Solutions\" + FWAppObj.GetAppName();
            }
            return m_strDefaultSavePath;
        }
        /// <summary>
        /// Writes PJ channel N's frequency as given, then runs the Wait round trip.
        /// </summary>
        private void SetSjNFrequency(int N,Double dFrequency)
        {
            WriteCmd("SXPRESS:PJ" + N + ":FREQ " + dFrequency);
            Wait();
        }
        /// <summary>
        /// Sink tests rebuild every pattern through FinalizeAllPatterns. In calibration only the
        /// pattern chosen by LoadPatternFile is recompiled: its map entry is found by waveform name
        /// and its position indexes lLoopCount. DictPatternMatch and TestPatternName must be set
        /// first, and if no entry matches, the index ends equal to the entry count and the
        /// lLoopCount lookup throws.
        /// </summary>
        public void FinalizeSetting()
        {
            double dRate = GetDataRate() / 4.0;
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {

                FinalizeAllPatterns();
                return;
            }
            else
            {
                Query("SYST:ERR?");
                WriteCmd("AWGControl:RMODe SEQUENCE");
                WriteCmd("SEQUENCE:LENGTH " + DictPatternMatch.Count);
                WriteCmd("*CLS");
                QueryStatus();
                string strPatternFile = "";
                int iIndex = 0;
                foreach (string strPatternName in DictPatternMatch.Keys)
                {
                    if (DictPatternMatch[strPatternName] == TestPatternName)
                    {
                        strPatternFile = strPatternName;
                        break;
                    }
                    iIndex++;
                }
                //Import user Pattern
                AddUserPattern(strPatternFile);
                //Set waveform Name
                SetWaveformName(TestPatternName);
                if (lLoopCount[iIndex] == 0)
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 0");
                }
                else
                {
                    WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 1");
                    WriteCmd("SXPRESS:COMPILE:REPEAT:COUNT " + lLoopCount[iIndex]);
                }
                //Compile Waveform
                CompileWaveform();
                Query("SYST:ERR?");
                //Transfer to AWG
                TransferPattern(TestPatternName);
                iIndex = 0;
                // Every element is reassigned, not just the recompiled one, so the sequence again
                // follows the map order before the chosen waveform is jumped to.
                foreach (string strPatternName in DictPatternMatch.Keys)
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":WAVEFORM1" + " \"" + DictPatternMatch[strPatternName] + "\"");
                    if (lLoopCount[iIndex] == 0)
                    {
                        WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE ON");
                    }
                    else
                    {
                        WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:INFINITE OFF");
                        WriteCmd("SEQUENCE:ELEMENT" + (iIndex + 1) + ":LOOP:COUNT " + lLoopCount[iIndex]);
                    }
                    iIndex++;
                }
                WriteCmd("AWGControl:INTERLEAVE:STATE 1");
                QueryStatus();
                WriteCmd("OUTPut1:STATe 1");
                QueryStatus();
                WriteCmd("AWGControl:RUN");
                QueryStatus();
                SelectPattern("1", TestPatternName);
                Query("SYST:ERR?");
                Thread.Sleep(1000);
            }
        }
        private double GetSjNFrequency(int N)
        {
            return double.Parse(Query("SXPRESS:PJ" + N + ":FREQUENCY?"));
        }
        /// <summary>
        /// SetSjFrequency and GetCurrentSjFrequency act on PJ channel 1 only.
        /// </summary>
        public void SetSjFrequency(double dSjFrequency)
        {
            SetSjNFrequency(1, dSjFrequency);
        }
        public double GetCurrentSjFrequency()
        {
            return GetSjNFrequency(1);
        }
        /// <summary>
        /// Takes a clock level in mV and writes it in volts to both markers with zero offset,
        /// clamped to 0.5–1.4 V: 300 becomes 0.5, 800 becomes 0.8 and 2000 becomes 1.4. Marker 1
        /// then switches to type 2 with clock type D4Rate, whereas LoadPatternFile and DefaultSetup
        /// set type 4.
        /// </summary>
        public void SetClockOutputLevel(double dLevel)
        {
            double dAmp = dLevel / 1000.0;
            
            if (dAmp <= 0.5)
            {
                dAmp = 0.5;
            }
            if (dAmp > 1.4)
            {
                dAmp = 1.4;
            }
            WriteCmd("SOURCE1:MARKER1:VOLTAGE:OFFSET "+0 );
            WriteCmd("SOURCE1:MARKER1:VOLTAGE:AMPLITUDE "+ dAmp);
            WriteCmd("SOURCE1:MARKER2:VOLTAGE:OFFSET " + 0);
            WriteCmd("SOURCE1:MARKER2:VOLTAGE:AMPLITUDE " + dAmp);

            double dDataRate = GetDataRate() / 4.0;
            WriteCmd("SXPRESS:MARKER1:TYPE 2");
            WriteCmd("SXPRess:MARKer1:CLOCK:Type D4Rate");
        }

        /// <summary>
        /// Reads marker 1's amplitude only and returns it in mV, matching SetClockOutputLevel's
        /// input.
        /// </summary>
        public double GetCurrentClockOutputLevel()
        {
            return double.Parse(Query("SOURCE1:MARKER1:VOLTAGE:AMPLITUDE?"))*1000.0;
        }

        //Private variables
        string TestPatternName = "";
        /// <summary>
        /// Holds the ISI totals, which CreateISISettingsTable keeps in ascending order. lFinalFile
        /// holds the matching S-parameter file names at the same index.
        /// </summary>
        List<double> lFinalTrace = new List<double>();
        List<List<string>> lFinalFile = new List<List<string>>();

        /// <summary>
        /// Turns a caller's pattern name into a map key, rebuilds the map and selects that
        /// waveform. Outside calibration the name is rewritten, so HBR2_2520bits_PATTERN_1_LSB
        /// start becomes HBR2_Compliance_2520bits_Pattern1. A name that is not a key throws from
        /// the dictionary lookup, and the resulting waveform name is kept in TestPatternName for
        /// FinalizeSetting, InjectError and SavePreset.
        /// </summary>
        public void LoadPatternFile(String strFile)
        {
            if (!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                strFile = strFile.Replace("_2520bits_", "_Compliance_2520bits_").Replace("PATTERN_", "Pattern").Replace("_LSB", "").Replace(" start", "");
            }
            DebugConsole.FWDebug.Print("Loading Pattern File " + strFile + "\n");
            InitialPatternName();
            TestPatternName = DictPatternMatch[strFile];
            DebugConsole.FWDebug.Print("Test Patter Selected: " + strFile);
            SelectPattern("1", TestPatternName);
            Thread.Sleep(1000);
            WriteCmd("SXPRESS:MARKER1:TYPE 4");
        }
        /// <summary>
        /// Jumps the running sequence to the first element whose waveform on the given source
        /// matches the name, ignoring case, outer spaces and quotes, then turns output 1 on and
        /// runs. If nothing matches, the jump target sent is 0.
        /// </summary>
        public void SelectPattern(String Source, String PatternName)
        {
            DebugConsole.FWDebug.Print("Selected Pattern: " + PatternName);
            int iLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iValue = 0;
            for (int i = 1; i <= iLength; i++)
            {
                string strResponse = Query("SEQUENCE:ELEMENT" + i + ":WAVEFORM" + Source + "?");
                if (strResponse.ToUpper().Trim().Trim(new char[] { '"' }) == PatternName.ToUpper())
                {
                    iValue = i;
                    break;
                }
                else
                {
                    DebugConsole.FWDebug.Print(strResponse + " " + PatternName);
                }
            }
            WriteCmd("SEQUENCE:JUMP " + iValue.ToString());
            Query("SYST:ERR?");
            QueryStatus();

            WriteCmd("OUTPut1:STATe 1");
            QueryStatus();
            WriteCmd("AWGControl:RUN");
        }

        /// <summary>
        /// Builds the error variant's name from TestPatternName, so DP_PRBS7 gives DP_PRBS7_ERR and
        /// HBR2_CPAT2 gives HBR2_CPAT2_ERR. It finds that element and jumps to it once per
        /// requested error, sleeping 2 s before the search and after each jump, so 3 errors take
        /// about 8 s of sleep. A zero or negative count makes no jump, and if no element carries
        /// the name an AppFrameworkException is thrown; the calibration map builds no error
        /// variant.
        /// </summary>
        public void InjectError(int iErrorCount)
        {
            Thread.Sleep(2000);
            DebugConsole.FWDebug.Print("Injecting " + iErrorCount + " Errors");
            String strPatternName = TestPatternName + "_ERR";
            strPatternName = strPatternName.Replace("_Compliance_2520bits_Pattern", "_CPAT");
            DebugConsole.FWDebug.Print("Pattern: " + strPatternName);

            int iLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iValue = 0;
            for (int i = 1; i <= iLength; i++)
            {
                String strResponse = Query("SEQUENCE:ELEMENT" + i + ":WAVEFORM1?");
                DebugConsole.FWDebug.Print("Pattern:" + strResponse.ToUpper().Replace("\"","").Trim() + "-\n");
                DebugConsole.FWDebug.Print("Selected Pattern:" + strPatternName.ToUpper() + "-\n");
                if ( strResponse.ToUpper().Replace("\"", "").Trim() == strPatternName.ToUpper())
                {
                    iValue = i;
                    break;
                }
            }
            if (iValue == 0)
            {
                throw new AppFrameworkException("Error: Pattern " + strPatternName + "Cannot be found!");
            }
            for (int i=0;i<iErrorCount;i++)
            {
                WriteCmd("SEQUENCE:JUMP " + iValue.ToString());
                Thread.Sleep(2000);
            }

            Query("SYST:ERR?");
        }

        /// <summary>
        /// Writes the rate as given; SetPPM and LoadPreset's DataRate key both go through here.
        /// </summary>
        public void SetDataRate(double dDataRate)
        {
            WriteCmd("SXPRESS:DRATE " + dDataRate);
        }
        /// <summary>
        /// SavePreset stores this reply under DataRAte, which LoadPreset matches as DATARATE after
        /// upper-casing.
        /// </summary>
        public double GetDataRate()
        {
            return double.Parse(Query("SXPRESS:DRATE?"));
        }

        public void SetExtSj(double dSjExtAmp)
        {
        }

        public double GetCurrentExtSj()
        {
            return 1;
        }

        public void SetSjInterference(double dInterference)
        {
        }

        public double GetCurrentSjInterference()
        {
            return 1;
        }

        public void SetCommonModeOffset(double dOffset)
        {
        }

        public double GetCurrentCommonModeOffset()
        {
            return 1;
        }

        public void SetSj2Frequency(double dFrequency)
        {
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
        }

        public double GetCurrentPMSjFrequency()
        {
            return 1;
        }

        public void SetPMSj(double dSjUI)
        {
        }

        public double GetCurrentPMSj()
        {
            return 1;
        }

        public double GetCurrentPreShoot()
        {
            return 1;
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
        }

        public double GetCurrentDeEmphasis()
        {
            return 1;
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
        }
        public override string GetInfo()
        {
            try
            {
                return "Beltara AWG";
            }
            catch(Exception exc)
            {
            }
            return "";
        }

        public void EnableSSC(bool bEnable)
        {
            if (bEnable)
            {
                WriteCmd("SXPRESS:SSC:ENABLE 1");
            }
            else
            {
                WriteCmd("SXPRESS:SSC:ENABLE 0");
            }
        }

        public void SetSSCFrequency(double dFrequency)
        {
            WriteCmd("SXPRESS:SSC:FREQUENCY:MODULATION " + dFrequency);
        }

        /// <summary>
        /// Writes the value unchanged with the short DEV header, while LoadPreset's SSCDeviation
        /// key uses the long DEVIATION form of the same command.
        /// </summary>
        public void SetSSCDeviation(double dPPM)
        {
            WriteCmd("SXPRESS:SSC:FREQUENCY:DEV " + dPPM);
        }

        /// <summary>
        /// A string containing TRI is checked before SIN, and a string with neither sends nothing.
        /// </summary>
        public void SetSSCShape(string strShape)
        {
            if (strShape.ToUpper().Contains("TRI"))
            {
                WriteCmd("SXPRESS:SSC:SHAPE TRI");
            }
            else if (strShape.ToUpper().Contains("SIN"))
            {
                WriteCmd("SXPRESS:SSC:SHAPE SINE");
            }
        }

        /// <summary>
        /// This command will set the PPM by offsetting the current data rate.
        /// </summary>
        public void SetPPM(double dPPM)
        {
            double dRate = GetDataRate();
            double dNewRate = 0;
            // Positive values lower the rate: 10e9 with 300 ppm gives 10e9 × 0.9997 = 9.997e9.
            // Each call offsets from the rate the instrument reports now, so two calls of 300
            // compound. A rate of 0 or below leaves the setting alone.
            if (dRate > 0)
            {
                double dTemp = dPPM  / 1000000;
                dNewRate = dRate * (1-dTemp);
                SetDataRate(dNewRate);
            }
        }

        public void TrackEDPattern(bool bTrack)
        {
        }

        /// <summary>
        /// Converts volts to mV for SetOutputLevel, so anything under 0.1 V becomes 0.125 V.
        /// </summary>
        public void SetOutputLevelInVolt(double dLevel)
        {
            SetOutputLevel(dLevel * 1000.0);
        }

        public double GetCurrentOutputLevelInVolt()
        {
            return GetCurrentOutputLevel() / 1000.0;
        }

        public void TurnOnClock(bool bOn)
        {
        }

        public void TurnOnData(bool bOn)
        {
        }
        #endregion

        /// <summary>
        /// Converts UI to percent for SetSj, which divides by 100 again, so 0.1 UI is written as
        /// 0.1 and negatives become 0.
        /// </summary>
        public void SetSjInUI(double dSj)
        {
            SetSj(dSj * 100);
        }

        public double GetCurrentSjInUI()
        {
            return GetCurrentSj() / 100;
        }

        public void SetSj2InUI(double dSj)
        {
            SetSj2(dSj * 100);
        }

        public double GetCurrentSj2InUI()
        {
            return GetCurrentSj2() / 100;
        }

        /// <summary>
        /// The UI value is multiplied by 1000 and passed to SetRj, which then divides by 1000. The
        /// instrument therefore receives the UI value. The getter reverses both steps.
        /// </summary>
        public void SetRjInUI(double dRj)
        {
            // Because SetRj clamps between the two scalings, the UI written lies between 0.0005
            // and 0.08, so 0.1 UI is written as 0.08.
            SetRj(dRj * 1000);
        }

        public double GetCurrentRjInUI()
        {
            return GetCurrentRj() / 1000;
        }

        #endregion Private Method

        /// <summary>
        /// Returns a one-entry list holding SuperDeveloper.
        /// </summary>
        public override List<string> GetPermisstionString()
        {
            List<string> lst = new List<string>();
            lst.Add("SuperDeveloper");
            return lst;
        }
        //Private Variables

        double dCurrentISI = 0;

        /// <summary>
        /// Sends the query three times, discarding the replies and passing the framework's cancel
        /// point after each, then sends it a fourth time and returns that reply. Every Query in
        /// this class, including QueryStatus, Wait and the error checks, therefore costs four round
        /// trips, and a query that reads queued state such as the error queue consumes four
        /// entries.
        /// </summary>
        public override string Query(string query)
        {
            for(int i=0;i<3;i++)
            {
                base.Query(query);
                FWAppObj.SetCheckCancelPoint();
            }
            return base.Query(query);
        }
    }
}
