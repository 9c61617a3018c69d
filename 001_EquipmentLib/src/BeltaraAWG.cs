/*
 * Drives an arbitrary waveform generator through the base class's WriteCmd and Query, turning the
 * framework's jitter, ISI, SSC, level and pattern requests into SXPRESS, SEQUENCE and AWGControl
 * commands. Setters scale test units (percent of UI, thousandths of UI, mV) to instrument units,
 * and getters undo the scaling. CreateISISettingsTable fills lFinalTrace and lFinalFile with
 * summed channel losses, and SetISI picks one of these as cascaded S-parameter files. SavePreset
 * writes key=value files that LoadPreset replays. FinalizeSetting builds the run sequence from
 * DictPatternMatch and lLoopCount, and pattern selection and error injection then jump between its
 * elements.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using System.Threading;
using System.Collections.Generic;

using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.DebugConsole;
namespace EquipmentLib
{
    public class BeltaraAWG : Equipment, IBertScope, IGenericIO, IISIGenerator
    {
        public override List<string> GetPermisstionString()
        {
            return new List<string>() { "SuperDeveloper"};
        }
        /// <summary>
        /// Every query in this class goes through here: the query is sent four times in all, the
        /// first three replies are discarded with SetCheckCancelPoint called after each, and only
        /// the fourth reply is returned.
        /// </summary>
        public override String Query(String query)
        {
            for (int i = 0; i < 3; i++)
            {
                base.Query(query);
                FWAppObj.SetCheckCancelPoint();
            }

            return base.Query(query);
        }
        /// <summary>
        /// Waveform name of the pattern in use; LoadPatternFile sets it, and FinalizeSetting,
        /// InjectError and SavePreset read it.
        /// </summary>
        string TestPatternName = "";
        /// <summary>
        /// Table total last applied by SetISI, which may differ from the value asked for; it stays
        /// 0 until SetISI runs.
        /// </summary>
        double dCurrentISI = 0.0;
        /// <summary>
        /// lFinalTrace and lFinalFile are parallel lists: entry i of one is the summed trace value
        /// and entry i of the other is the list of S-parameter file names that make it up.
        /// </summary>
        List<double> lFinalTrace = new List<double>();
        List<List<string>> lFinalFile = new List<List<string>>();
        /// <summary>
        /// Keys are pattern file names and values are waveform names; FinalizeSetting numbers
        /// sequence elements in key enumeration order, so that order must match lLoopCount.
        /// </summary>
        Dictionary<string, string> DictPatternMatch = null;
        /// <summary>
        /// Loop counts indexed like DictPatternMatch's keys; 0 makes the element loop forever, and
        /// any other value is a repeat count.
        /// </summary>
        List<int> lLoopCount = null;
        public BeltaraAWG()
        {
            TerminationChar = '\n';
            // 220000 ms is 220 seconds for a reply before the link times out.
            Timeout = 220000; //time in milliseconds
        }

        /// <summary>
        /// This name also names the preset folder used by LoadPreset and SavePreset.
        /// </summary>
        public override String GetEquipmentTypeName()
        {
            return "BeltaraAWG";
        }

        /// <summary>
        /// Any waveform already holding this name is deleted from both lists before the name is set
        /// for the next compile, and the error queue is then read.
        /// </summary>
        public void SetWaveformName(string strWaveform)
        {
            WriteCmd("SXPRESS:WAVEFORM:DELETE \"" + strWaveform + "\"");
            WriteCmd("WLIST:WAVEFORM:DELETE \"" + strWaveform + "\"");
            WriteCmd("SXPRESS:WFMNAME \"" + strWaveform + "\"");
            Query("SYST:ERR?");
        }

        /// <summary>
        /// Automatic transfer and automatic sample rate are turned off so the rate below is used;
        /// TransferPattern moves the result separately.
        /// </summary>
        public void CompileWaveform()
        {
            WriteCmd("SXPRESS:COMPILE:TRANSFER:ENABLE 0");
            WriteCmd("SXPRESS:COMPILE:SRATE:AUTOMATIC 0");
            // The DataRate property picks the sample rate: "HBR2" gives 24e9 and any other value,
            // "HBR" included, gives 16e9.
            double rate = 16000000000.0;
                
            if (FWAppObj.GetProperty("DataRate") == "HBR2")
            {
                
                rate = 24000000000.0;
            }
            else if (FWAppObj.GetProperty("DataRate") == "HBR")
            {
                
                rate = 16000000000.0;
            }
            
            WriteCmd("SXPRESS:COMPILE:SRATE " + rate.ToString());
            WriteCmd("SXPRess:COMPile:BWEXpansion:ENABle 1");
            WriteCmd("SXPRESS:COMPILE:BWEXPANSION:INTERLEAVE 1");
            WriteCmd("SXPRESS:COMPILE:BWEXPANSION:ZEROING 0");
            
            // The error queue is read before and after the compile, and the 1 s pause runs once
            // the compile command has been sent.
            Query("SYST:ERR?");
            WriteCmd("SXPRESS:COMPILE");
            Query("SYST:ERR?");
            System.Threading.Thread.Sleep(1000);
        }


        /// <summary>
        /// dUIInPercent is percent of a UI, divided by 100 to give the UI magnitude: 25 gives 0.25;
        /// zero or negative input sends 0. Writing the magnitude also enables tone N.
        /// </summary>
        private void SetSjN(int N, double dUIInPercent)
        {
            double dDataRate = double.Parse(Query("SXPRess:DRATe?"));
            double dMag = dUIInPercent / 100;
            if (dMag <= 0)
            {
                dMag = 0;
            }
            WriteCmd("SXPRESS:PJ" + N.ToString() + ":ENABLE 1");
            WriteCmd("SXPRESS:PJ" + N.ToString() + ":MAGN " + dMag.ToString());
        }

        /// <summary>
        /// Inverse of SetSjN: a magnitude of 0.25 UI reads back as 25 percent.
        /// </summary>
        private double GetSjN(int N)
        {
            double dMag = double.Parse(Query("SXPRESS:PJ" + N.ToString() + ":MAGN?"));
            return dMag * 100;
        }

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
        /// dRj is in thousandths of a UI, clamped to 0.5 to 80 before dividing by 1000: 100 becomes
        /// 80 and is sent as 0.08, and 0.2 becomes 0.5 and is sent as 0.0005.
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
            double dMag = dRj/1000;
            WriteCmd("SXPRESS:RJ1:ENABLE 1");
            WriteCmd("SXPRESS:RJ1:MAGN " + dMag.ToString());
        }

        /// <summary>
        /// Inverse of SetRj: 0.08 reads back as 80.
        /// </summary>
        public double GetCurrentRj()
        {
            double dMag = double.Parse(Query("SXPRESS:RJ1:MAGN?"));
            return dMag*1000;
        }


        /// <summary>
        /// dLevel is peak-to-peak in mV, split symmetrically about zero in volts: 400 gives a
        /// maximum of 0.2 and a minimum of -0.2. Any value below 100 is replaced by 125, not by
        /// 100.
        /// </summary>
        public void SetOutputLevel(double dLevel)
        {
            if (dLevel < 100)
            {
                dLevel = 125;
            }
            double dMax = dLevel / 2 /1000.0;
            double dMin = -dLevel / 2 / 1000.0;
            WriteCmd("SXPRess:AMPLitude:MAXimum " + dMax.ToString());
            WriteCmd("SXPRess:AMPLitude:MINimum " + dMin.ToString());
            Wait();
        }

        /// <summary>
        /// Used as a pause point after a setting: the reply to SXPRESS:OPT? is read and discarded.
        /// </summary>
        private void Wait()
        {
            Query("SXPRESS:OPT?");
            return;
        }

        /// <summary>
        /// Max minus min back in mV: 0.2 and -0.2 give 400.
        /// </summary>
        public double GetCurrentOutputLevel()
        {
            double dMax = double.Parse(Query("SXPRess:AMPLitude:MAXimum?"));
            double dMin = double.Parse(Query("SXPRess:AMPLitude:MINimum?"));
            System.Threading.Thread.Sleep(100);

            return (dMax - dMin)*1000;
        }
        /// <summary>
        /// Recursive search for trace sums, starting from element iIndex. The running total dValue
        /// and the file list strFiles are not reset between loop passes, so each inner pass adds
        /// lISITrace[i] once more. Every new total whose list holds at most six names is recorded.
        /// </summary>
        public void PermutateAllISI(
            int iIndex, 
            List<double> lISITrace,
            List<List<string>> lISITraceFile
            )
        {
            if (iIndex >= lISITrace.Count)
            {
                return;
            }

            // Single-trace entries are recorded once each; Contains compares doubles exactly.
            if (!lFinalTrace.Contains(lISITrace[iIndex]))
            {
                lFinalTrace.Add(lISITrace[iIndex]);
                lFinalFile.Add(lISITraceFile[iIndex]);
            }

            double dValue = lISITrace[iIndex];
            List<string> strFiles = new List<string>();
            // The file list is copied so later AddRange calls leave the entry in lISITraceFile
            // unchanged.
            strFiles.AddRange(lISITraceFile[iIndex]);

            // Recursive calls start from the next element; once iIndex reaches Count they return
            // at once.
            iIndex++;
            for (int i = 0; i < lISITrace.Count; i++)
            {
                for (int k = 0; k < lISITrace.Count; k++)
                {

                    // With the six-value table and iIndex 0, the first pass gives 40+40=80 with
                    // two 40in names, the next gives 120 with three names, and so on.
                    dValue = lISITrace[i] + dValue;
                    strFiles.AddRange(lISITraceFile[i]);
                    // Duplicates are judged by total only, so the first file list found for a
                    // total is the one kept.
                    if (lFinalTrace.Contains(dValue))
                    {
                        break;
                    }
                    // A snapshot is stored so later growth of strFiles does not change lists
                    // already recorded.
                    List<string> strFiles2 = new List<string>();
                    for (int j = 0; j < strFiles.Count; j++)
                    {
                        string strTemp = strFiles[j];
                        strFiles2.Add(strTemp);
                    }
                    // Six is the number of cascade slots SetISI can fill.
                    if (strFiles2.Count <= 6)
                    {
                        lFinalTrace.Add(dValue);
                        lFinalFile.Add(strFiles2);
                    }

                    // Deeper recursion happens only while the running list holds fewer than six
                    // names.
                    if (strFiles.Count < 6)
                    {
                        PermutateAllISI(
                        iIndex,
                        lISITrace,
                        lISITraceFile
                        );
                    }
                }
            }
        }


        /// <summary>
        /// Builds the ISI lookup table used by SetISI. lFinalTrace and lFinalFile are not cleared
        /// here, so a second call adds to the entries already present.
        /// </summary>
        public void CreateISISettingsTable()
        {
            // Each value pairs by index with the file name added below; SetISI turns a name such
            // as 12inISITrace into SParameters\12inISITrace.s4p under GetSavedFilePath().
            List<double> lISITrace = new List<double>()
            {
                40.0,
                31,
                24,
                12,
                9 ,
                2.42
            };

            List<List<string>> lISITraceFile = new List<List<string>>();

            lISITraceFile.Add(new List<string>() { "40inISITrace" });
            lISITraceFile.Add(new List<string>() { "31inISITrace" });
            lISITraceFile.Add(new List<string>() { "24inISITrace" });
            lISITraceFile.Add(new List<string>() { "12inISITrace" });
            lISITraceFile.Add(new List<string>() { "9inISITrace" }); 
            lISITraceFile.Add(new List<string>() { "2pt42inISITrace" });

            // After each search the first element moves to the end: [40,31,24,12,9,2.42] becomes
            // [31,24,12,9,2.42,40], so each value leads one pass and six passes restore the order.
            for (int i = 0; i < lISITrace.Count; i++)
            {
                PermutateAllISI(
                        0,
                        lISITrace,
                        lISITraceFile
                        );

                double dTemp = lISITrace[0];
                lISITrace.RemoveAt(0);
                lISITrace.Add(dTemp);


                // The file list is rotated the same way to keep value and file pairs aligned.
                List<string> strTemp = lISITraceFile[0];
                lISITraceFile.RemoveAt(0);
                lISITraceFile.Add(strTemp);
            }

            // Exchange sort into ascending totals; both lists are swapped together so index i
            // still pairs a total with its files.
            for (int i = 0; i < lFinalTrace.Count; i++)
            {
                for (int j = i; j < lFinalTrace.Count; j++)
                {
                    if (lFinalTrace[i] >= lFinalTrace[j])
                    {
                        double dTemp = lFinalTrace[i];
                        lFinalTrace[i] = lFinalTrace[j];
                        lFinalTrace[j] = dTemp;


                        List<string> strTemp = lFinalFile[i];
                        lFinalFile[i] = lFinalFile[j];
                        lFinalFile[j] = strTemp;
                    }
                }
            }
        }

        /// <summary>
        /// Overload keyed by a starting total: each trace value is added to dStart up to six times,
        /// each running total is appended to lFinalTrace, and it recurses with lFinalTrace and its
        /// local file list as new inputs while the list holds at most six names.
        /// </summary>
        public void PermutateAllISI(
            double dStart, 
            List<double> lISITrace,
            List<List<string>> lISITraceFile
            )
        {
            List<List<string>> lFiles = new List<List<string>>();
            for (int i = 0; i < lISITrace.Count; i++)
            {
                double dTemp = dStart;
                List<string> strFile = new List<string>();
                for (int j = 0; j < 6; j++)
                {
                    dTemp = lISITrace[i] + dTemp;
                    strFile.AddRange(lISITraceFile[i]);
                    lFinalTrace.Add(dTemp);
                    lFiles.Add(strFile);
                    if (strFile.Count <= 6)
                    {
                        PermutateAllISI(dTemp, lFinalTrace, lFiles);
                    }
                }
                
            }
        }
        
        /// <summary>
        /// The ISI value is mapped to the table index whose total in lFinalTrace is nearest it:
        /// 12.3 becomes the index of 12.1 and is reported as 12.1. lFinalFile must already hold at
        /// least one entry from CreateISISettingsTable.
        /// </summary>
        public void SetISI(double dISI)
        {
            // On a tie the lower index is kept, because only a strictly smaller distance replaces
            // it.
            int index = 0;
            for (int i = 1; i < lFinalTrace.Count; i++)
            {
                if (Math.Abs(lFinalTrace[i] - dISI) < Math.Abs(lFinalTrace[index] - dISI))
                {
                    index = i;
                }
            }
            dCurrentISI = lFinalTrace[index];
            List<string> strFiles = lFinalFile[index];
            WriteCmd("SXPRESS:SPARAM:ENABLE 1");
            WriteCmd("SXPRESS:SPARAM:CASCADE:ENABLE 1");
            // All six slots are written, so slots past the chosen list are disabled:
            // ["24inISITrace","9inISITrace"] enables FILE1 and FILE2 and disables FILE3 to FILE6,
            // clearing files left by an earlier, longer choice.
            for (int i = 0; i < 6; i++)
            {
                if (i < strFiles.Count)
                {
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1).ToString() + ":ENABLE 1");
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1).ToString() + ":NAME \"" + GetSavedFilePath() + "\\SParameters\\" + strFiles[i] + ".s4p\"");
                }
                else
                {
                    WriteCmd("SXPRESS:SPARAM:CASCADE:FILE" + (i + 1).ToString() + ":ENABLE 0");
                }
            }
            WriteCmd("SXPRESS:SPARAM:SCALING 1.0");
            QueryStatus();
        }

        public double GetISI()
        {
            return dCurrentISI;
        }
        /// <summary>
        /// Reads key=value lines and sends each known key to the instrument; keys are matched in
        /// upper case and unknown keys are ignored. A missing file loads nothing, but SJ tone 4 is
        /// still set at the end.
        /// </summary>
        public override void LoadPreset(string strFile)
        {
            FWDebug.Print("Loading Preset\n");
            System.Threading.Thread.Sleep(1000);
            FWDebug.Print("Reading files: " + strFile + "\n");
            String strFilePath = FWAppObj.GetAppAppDataPath() + "\\Configurations\\" + GetEquipmentTypeName() + "\\";
            String strPresetFile = strFile;
            // A name containing ':' is used as given; any other name is taken relative to
            // AppData\Configurations\BeltaraAWG\.
            if (!strFile.Contains(":"))
            {
                strPresetFile = strFilePath + strFile;
            }
            // The folder is created even when the preset path is absolute, and .AWGConf is
            // appended unless the name already ends with it in any case.
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            if (!strPresetFile.ToUpper().EndsWith(".AWGCONF"))
            {
                strPresetFile += ".AWGConf";
            }
            if (File.Exists(strPresetFile))
            {
                StreamReader objReader = new StreamReader(strPresetFile);
                if (objReader != null)
                {
                    while (objReader.Peek() != -1)
                    {
                        String strLine = objReader.ReadLine();
                        // Lines without '=' give fewer than two parts and are skipped.
                        String[] strArray = strLine.Split(new Char[] { '=' });
                        if (strArray == null)
                        {
                            continue;
                        }
                        if (strArray.Length < 2)
                        {
                            continue;
                        }
                        String strPara = strArray[0].ToUpper().Trim();
                        // The value is the whole line after the key, so "SJ1=0.25" gives key SJ1
                        // and value 0.25, and a value holding '=' stays whole.
                        String strValue = strLine.ToUpper().Substring(strPara.Length).Trim().Trim(new char[] { '=' }).Trim();
                        // Keys with an index 1 to 4 are all checked in this one loop.
                        for (int i = 1; i <= 4; i++)
                        {
                            if (strPara == "RJ" + i.ToString() + "ENABLE")
                            {
                                WriteCmd("SXPRESS:RJ" + i.ToString() + ":ENABLE " + strValue);
                            }
                            if (strPara == "RJ" + i.ToString() + "START")
                            {

                                // Start and end frequencies are applied only if the instrument
                                // already reports RJ i enabled, so the RJiEnable line must come
                                // earlier in the file, as SavePreset writes it.
                                if (int.Parse(Query("SXPRESS:RJ" + i.ToString() + ":ENABLE?")) == 1)
                                {
                                    WriteCmd("SXPRESS:RJ" + i.ToString() + ":FREQUENCY:START " + strValue);
                                }

                            }
                            if (strPara == "RJ" + i.ToString() + "END")
                            {
                                if (int.Parse(Query("SXPRESS:RJ" + i.ToString() + ":ENABLE?")) == 1)
                                {
                                    WriteCmd("SXPRESS:RJ" + i.ToString() + ":FREQUENCY:END " + strValue);
                                }
                            }
                            if (strPara == "RJ" + i.ToString())
                            {
                                // Zero or negative magnitudes and frequencies are skipped, leaving
                                // the current instrument setting as it is.
                                if (double.Parse(strValue) > 0.00000000001)
                                {
                                    WriteCmd("SXPRESS:RJ" + i.ToString() + ":ENABLE 1");
                                    WriteCmd("SXPRESS:RJ" + i.ToString() + ":MAGN " + strValue);
                                }
                            }
                            if (strPara == "SJ" + i.ToString() + "ENABLE")
                            {
                                WriteCmd("SXPRESS:PJ" + i.ToString() + ":ENABLE " + strValue);
                            }
                            if (strPara == "SJFREQUENCY" + i.ToString())
                            {
                                if (double.Parse(strValue) > 0.00000000001)
                                {
                                    WriteCmd("SXPRESS:PJ" + i.ToString() + ":FREQUENCY " + strValue);
                                }
                            }
                            if (strPara == "SJ" + i.ToString())
                            {
                                if (double.Parse(strValue) > 0.00000000001)
                                {
                                    WriteCmd("SXPRESS:PJ" + i.ToString() + ":MAGN  " + strValue);
                                }
                            }
                        }

                        // Keys without an index; values go to the instrument unchanged except
                        // those routed through the setters below.
                        switch (strPara)
                        {
                            case "ISIENABLE":
                                {
                                    WriteCmd("SXPRESS:SPARAM:ENABLE 1");
                                    break;
                                }
                            case "ISI":
                                {
                                    // ISI is applied only when S-parameters report enabled, which
                                    // an earlier ISIEnable line sets; any parse or SetISI
                                    // exception is swallowed so loading carries on.
                                    if (int.Parse(Query("SXPRESS:SPARAM:ENABLE?").Trim()) == 1)
                                    {
                                        try
                                        {
                                            SetISI(double.Parse(strValue));
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    break;
                                }
                            case "DATARATE":
                                {
                                    SetDataRate(double.Parse(strValue));
                                    break;
                                }
                            case "SSCENABLE":
                                {
                                    WriteCmd("SXPRESS:SSC:ENABLE " + strValue);
                                    break;
                                }
                            case "SSCDEVIATION":
                                {
                                    WriteCmd("SXPRESS:SSC:FREQUENCY:DEVIATION " + strValue);
                                    break;
                                }
                            case "SSCMODULATION":
                                {
                                    WriteCmd("SXPRESS:SSC:FREQUENCY:MODULATION " + strValue);
                                    break;
                                }
                            // The saved waveform name is read but not applied.
                            case "WAVEFORM":
                                {
                                    break;
                                }
                            case "OUTPUTLEVEL":
                                {
                                    // OutputLevel is in mV, so SetOutputLevel's below-100
                                    // replacement also applies to presets.
                                    SetOutputLevel(double.Parse(strValue));
                                    break;
                                }
                            case "CLOCKLEVEL":
                                {
                                    SetClockOutputLevel(double.Parse(strValue));
                                    break;
                                }
                        }
                    }
                    objReader.Close();
                }

            }
            // Tone 4 is always left at 10 kHz and 0.001 percent (0.00001 UI), as DefaultSetup also
            // does.
            SetSjNFrequency(4, 10e3);
            SetSjN(4, 0.001);
        }

        /// <summary>
        /// A name without ':' is resolved under GetSavedFilePath()\Pattern Files\ and gets .txt
        /// unless it ends with it; the file becomes the bit-data source for the next compile.
        /// </summary>
        public void AddUserPattern(String strPath)
        {
            String strUserPath = strPath;
            if (!strUserPath.Contains(":"))
            {
                strUserPath = GetSavedFilePath() + "\\Pattern Files\\" + strPath;
            }
            if (!strUserPath.ToUpper().EndsWith(".TXT"))
            {
                strUserPath += ".txt";
            }
            WriteCmd("SXPRESS:BDATA:TYPE FILE");
            WriteCmd("SXPRESS:BDATA:FILE \"" + strUserPath + "\"");
            Query("SYST:ERR?");
        }

        /// <summary>
        /// Run mode is switched to continuous for the transfer and back to sequence mode
        /// afterwards, with the error queue read after each step.
        /// </summary>
        public void TransferPattern(String strPatternName)
        {
            WriteCmd("AWGControl:RMODe CONTINUOUS");
            WriteCmd("SXPRESS:WAVEFORM:TRANSFER \"" + strPatternName + "\",1");
            Query("SYST:ERR?");
            WriteCmd("AWGControl:RMODe SEQUENCE");
            Query("SYST:ERR?");
        }

        public override string QueryStatus()
        {
            return Query("SYST:ERR?");
        }

        /// <summary>
        /// Counts sequence elements whose WAVEFORM1 equals the name, case-insensitive with quotes
        /// stripped, and returns true only if that count equals DictPatternMatch's entry count:
        /// three entries with two matches gives false.
        /// </summary>
        private bool CheckIfWaveFormExist(string strWaveform)
        {
            int lSequenceLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iMatchCount = 0;
            for (long lIndex = 1; lIndex <= lSequenceLength; lIndex++)
            {
                string strElement = Query("SEQUENCE:ELEMENT" + lIndex.ToString() + ":WAVEFORM1?");
                if (strElement.ToUpper().Trim(new char[] { '"' }).Trim() == strWaveform.ToUpper())
                {
                    iMatchCount++;
                }
            }
            if (iMatchCount == DictPatternMatch.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes keys that LoadPreset reads back. "ISI" is saved as the value last set by
        /// SetISI, which LoadPreset passes back to SetISI.
        /// </summary>
        public override void SavePreset(string strFile)
        {
            // Paths resolve as in LoadPreset, and an existing file is overwritten.
            String strFilePath = FWAppObj.GetAppAppDataPath() + "\\Configurations\\" + GetEquipmentTypeName() + "\\";
            String strPresetFile = strFile;
            if (!strFile.Contains(":"))
            {
                strPresetFile = strFilePath + strFile;
            }
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            if (!strPresetFile.ToUpper().EndsWith(".AWGCONF"))
            {
                strPresetFile += ".AWGConf";
            }
            StreamWriter objWriter = new StreamWriter(strPresetFile);
            for (int i = 1; i <= 4; i++)
            {
                // SJ magnitudes are saved as the instrument's raw UI value, not in percent;
                // LoadPreset sends them back unchanged.
                objWriter.WriteLine("SJ" + i.ToString() + "ENABLE=" + Query("SXPRESS:PJ" + i.ToString() + ":ENABLE?"));           
                objWriter.WriteLine("SJ" + i.ToString() + "=" + Query("SXPRESS:PJ" + i.ToString() + ":MAGN?"));
                objWriter.WriteLine("SJFrequency" + i.ToString() + "=" + GetSjNFrequency(i).ToString());
            }
            // Only RJ1 is saved, and its enable line comes before start and end so LoadPreset can
            // apply them.
            objWriter.WriteLine("RJ1Enable=" + Query("SXPRESS:RJ1:ENABLE?"));
            objWriter.WriteLine("RJ1=" + Query("SXPRESS:RJ1:MAGN?"));
            objWriter.WriteLine("RJ1Start=" + Query("SXPRESS:RJ1:FREQUENCY:START?"));
            objWriter.WriteLine("RJ1End=" + Query("SXPRESS:RJ1:FREQUENCY:END?"));

            // ISIEnable is written before ISI because LoadPreset applies ISI only when
            // S-parameters are enabled.
            objWriter.WriteLine("ISIEnable=" + Query("SXPRESS:SPARAM:ENABLE?"));
            objWriter.WriteLine("ISI=" + GetISI().ToString());
            objWriter.WriteLine("DataRAte=" + GetDataRate().ToString());
            objWriter.WriteLine("SSCEnable=" + Query("SXPRESS:SSC:ENABLE?"));
            objWriter.WriteLine("SSCDeviation=" + Query("SXPRESS:SSC:FREQUENCY:DEVIATION?"));
            objWriter.WriteLine("SSCModulation=" + Query("SXPRESS:SSC:FREQUENCY:MODULATION?"));
            objWriter.WriteLine("WAVEFORM=" + TestPatternName);
            // Output and clock levels are saved in mV, the units their setters take back in
            // LoadPreset.
            objWriter.WriteLine("OutputLevel=" + GetCurrentOutputLevel().ToString());
            objWriter.WriteLine("ClockLevel=" + GetCurrentClockOutputLevel().ToString());
            objWriter.Close();
        }

        public override void LoadGPIBCommandFromFile(string strFile)
        {
            base.LoadGPIBCommandFromFile(strFile);
        }

        /// <summary>
        /// Resets the instrument and SXPRESS settings, waits 1 s, sets marker 1 type 4, then puts
        /// SJ tone 4 at 10 kHz and 0.001 percent, as LoadPreset does.
        /// </summary>
        public override void DefaultSetup()
        {
            WriteCmd("*RST");
            WriteCmd("SXPRESS:SDEFAULT");
            Query("SYST:ERR?");
            System.Threading.Thread.Sleep(1000);
            WriteCmd("SXPRESS:MARKER1:TYPE 4");
            SetSjNFrequency(4, 10e3);
            SetSjN(4, 0.001);
        }

        public override string GetSavedFilePath()
        {
            // With no save path set, a fixed folder plus the application name is used.
            if (this.m_strDefaultSavePath == "")
            {
                return "C:\\BRIVATRA\\AWG Solutions\\" + FWAppObj.GetAppName();
            }
            else
            {
                return m_strDefaultSavePath;
            }
        }

        /// <summary>
        /// The frequency is sent in Hz unchanged, followed by Wait.
        /// </summary>
        private void SetSjNFrequency(int N, double dFrequency)
        {
            WriteCmd("SXPRESS:PJ" + N.ToString() + ":FREQ " + dFrequency.ToString());
            Wait();
        }
        /// <summary>
        /// Builds and starts the pattern sequence. TestPatternName must be one of
        /// DictPatternMatch's values, and lLoopCount needs one count per key in key order.
        /// </summary>
        public void FinalizeSetting()
        {
            double dClock = GetDataRate() / 4;
            Query("SYST:ERR?");
            WriteCmd("AWGControl:RMODe SEQUENCE");
            WriteCmd("SEQUENCE:LENGTH " + DictPatternMatch.Count.ToString());
            WriteCmd("*CLS");
            QueryStatus();
           
            string strTestPattern_ED = "";
            int iLoopCount = 0;
            // Finds the key whose value is TestPatternName; its position indexes lLoopCount. With
            // keys A, B, C and B's value as TestPatternName, strTestPattern_ED is "B" and
            // iLoopCount is 1.
            foreach (String strED in DictPatternMatch.Keys)
            {
                if (DictPatternMatch[strED] == TestPatternName)
                {
                    strTestPattern_ED = strED;
                    break;
                }
                else
                {
                    iLoopCount++;
                }
            }
            // The key is a pattern file name: it is loaded, named, compiled with its loop setting
            // and transferred before any sequence element refers to it.
            AddUserPattern(strTestPattern_ED);
            SetWaveformName(TestPatternName);
            if (lLoopCount[iLoopCount] == 0) //infinite
            {
                WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 0");
            }
            else
            {
                // A nonzero count sets a manual repeat count for the compiled waveform.
                WriteCmd("SXPRESS:COMPILE:REPEAT:MANUAL 1");
                WriteCmd("SXPRESS:COMPILE:REPEAT:COUNT " + lLoopCount[iLoopCount].ToString());
            }
            this.CompileWaveform();
            Query("SYST:ERR?");
            TransferPattern(TestPatternName);
            iLoopCount = 0;
            // Elements are numbered from 1 in key order: the second key fills ELEMENT2 with
            // lLoopCount[1].
            foreach (String strED in DictPatternMatch.Keys)
            {
                WriteCmd("SEQUENCE:ELEMENT" + (iLoopCount + 1).ToString() + ":WAVEFORM1 \"" + DictPatternMatch[strED] + "\"");
                if (lLoopCount[iLoopCount] == 0) //infinite
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iLoopCount + 1).ToString() + ":LOOP:INFINITE ON");
                }
                else
                {
                    WriteCmd("SEQUENCE:ELEMENT" + (iLoopCount + 1).ToString() + ":LOOP:INFINITE OFF");
                    WriteCmd("SEQUENCE:ELEMENT" + (iLoopCount + 1).ToString() + ":LOOP:COUNT " + lLoopCount[iLoopCount].ToString());
                }
                iLoopCount++;
            }
            // Interleave, output 1 and run are switched on in order, with the error queue read
            // after each.
            WriteCmd("AWGControl:INTERLEAVE:STATE 1");
            QueryStatus();

            WriteCmd("OUTPut1:STATe 1");
            QueryStatus();
            WriteCmd("AWGControl:RUN");
            QueryStatus();
            SelectPattern("1", TestPatternName);
            Query("SYST:ERR?");
            System.Threading.Thread.Sleep(1000);
        }

        private double GetSjNFrequency(int N)
        {
            return double.Parse(Query("SXPRESS:PJ" + N.ToString() + ":FREQUENCY?"));
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            SetSjNFrequency(1, dSjFrequency);
        }

        public double GetCurrentSjFrequency()
        {
            return GetSjNFrequency(1);
        }

        /// <summary>
        /// dLevel in mV becomes volts clamped to 0.5 to 1.4: 300 gives 0.5 and 1000 gives 1.0. Both
        /// markers get this amplitude at zero offset, and marker 1 is then set to clock type
        /// D4Rate; LoadPatternFile and DefaultSetup set marker 1 type 4.
        /// </summary>
        public void SetClockOutputLevel(double dLevel)
        {
            double dSymLevel = dLevel / 1000.0;
            if (dSymLevel <= 0.500)
            {
                dSymLevel = 0.5;
            }
            if (dSymLevel > 1.400)
            {
                dSymLevel = 1.4;
            }


            WriteCmd("SOURCE1:MARKER1:VOLTAGE:OFFSET " + 0.ToString());
            WriteCmd("SOURCE1:MARKER1:VOLTAGE:AMPLITUDE " + dSymLevel.ToString());

            WriteCmd("SOURCE1:MARKER2:VOLTAGE:OFFSET " + (0).ToString());
            WriteCmd("SOURCE1:MARKER2:VOLTAGE:AMPLITUDE " + dSymLevel.ToString());

            double dClockRate = GetDataRate() / 4;

            WriteCmd("SXPRESS:MARKER1:TYPE 2");
            WriteCmd("SXPRess:MARKer1:CLOCK:Type D4Rate");
        }

        public double GetCurrentClockOutputLevel()
        {

            // Marker 1 amplitude in volts, returned in mV.
            return double.Parse(Query("SOURCE1:MARKER1:VOLTAGE:AMPLITUDE?")) * 1000;

        }
       
        /// <summary>
        /// Outside tests tagged Calibration the name is rewritten before lookup:
        /// "PATTERN_A_2520bits_B_LSB start" becomes "PatternA_Compliance_2520bits_B". A name not in
        /// DictPatternMatch makes the dictionary throw KeyNotFoundException.
        /// </summary>
        public void LoadPatternFile(string strFile)
        {
            if(!FWAppObj.GetCurrentTestTag().Contains("Calibration"))
            {
                strFile = strFile.Replace("_2520bits_", "_Compliance_2520bits_").Replace("PATTERN_", "Pattern").Replace("_LSB", "").Replace(" start", "");
            }
            FWDebug.Print("Loading Pattern File " + strFile + "\n");

            TestPatternName = DictPatternMatch[strFile];
            FWDebug.Print("Test Patter Selected: " + strFile);
            SelectPattern("1", TestPatternName);
            System.Threading.Thread.Sleep(1000);
            WriteCmd("SXPRESS:MARKER1:TYPE 4");
        }
        /// <summary>
        /// Jumps to the first sequence element whose WAVEFORM{Source} equals the name,
        /// case-insensitive with quotes trimmed, then turns output 1 on and runs. iPatternIndex
        /// stays 0 when no element matches, and 0 is what is then sent.
        /// </summary>
        public void SelectPattern(string Source, string PatternName)
        {
            FWDebug.Print("Selected Pattern: " + PatternName);
            int lSequenceLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iPatternIndex = 0;
            for (long lIndex = 1; lIndex <= lSequenceLength; lIndex++)
            {
                string strElement = Query("SEQUENCE:ELEMENT" + lIndex.ToString() + ":WAVEFORM" + Source + "?");
                if (strElement.ToUpper().Trim().Trim(new char[] { '"' }) == PatternName.ToUpper())
                {
                    iPatternIndex = (int)lIndex;
                    break;
                }
                FWDebug.Print(strElement + " " + PatternName);
            }
            WriteCmd("SEQUENCE:JUMP " + iPatternIndex.ToString());
            Query("SYST:ERR?");
            QueryStatus();
            WriteCmd("OUTPut1:STATe 1");
            QueryStatus();
            WriteCmd("AWGControl:RUN");
        }

        /// <summary>
        /// The error waveform is TestPatternName plus "_ERR", with "_Compliance_2520bits_Pattern"
        /// shortened to "_CPAT": "Dp_Compliance_2520bits_Pattern" gives "Dp_CPAT_ERR". Each error
        /// is one jump then a 2 s pause, so five errors take about 12 s with the initial wait.
        /// </summary>
        public void InjectError(int iErrorCount)
        {
            System.Threading.Thread.Sleep(2000);
            FWDebug.Print("Injecting " + iErrorCount.ToString() + " Errors");
            string strErrPattern = TestPatternName + "_ERR";
            strErrPattern = strErrPattern.Replace("_Compliance_2520bits_Pattern", "_CPAT");
            FWDebug.Print("Pattern: " + strErrPattern);
            int lSequenceLength = int.Parse(Query("SEQUENCE:LENGTH?"));
            int iPatternIndex = 0;
            for (long lIndex = 1; lIndex <= lSequenceLength; lIndex++)
            {
                string strElement = Query("SEQUENCE:ELEMENT" + lIndex.ToString() + ":WAVEFORM1?");
                FWDebug.Print("Pattern:" + strElement.ToUpper().Replace("\"", "").Trim() + "-\n");
                FWDebug.Print("Selected Pattern:" + strErrPattern.ToUpper() + "-\n");
                if (strElement.ToUpper().Replace("\"", "").Trim() == strErrPattern.ToUpper())
                {
                    iPatternIndex = (int)lIndex;
                    break;
                }

            }
            // No matching element gives an AppFrameworkException before any jump is sent.
            if (iPatternIndex == 0)
            {
                throw new AppFrameworkException("Error: Pattern " + strErrPattern + "Cannot be found!");
            }
            for (int i = 0; i < iErrorCount; i++)
            {
                WriteCmd("SEQUENCE:JUMP " + iPatternIndex.ToString());
                System.Threading.Thread.Sleep(2000);
            }
            Query("SYST:ERR?");

        }


        public void SetDataRate(double dDataRate)
        {
            WriteCmd("SXPRESS:DRATE " + dDataRate.ToString());
        }

        public double GetDataRate()
        {
            return double.Parse(Query("SXPRESS:DRATE?"));
        }
        /// <summary>
        /// Through SetDeEmphasis these interface members send no commands: setters do nothing and
        /// getters return 1.0. SetSj2Frequency is among them, so SJ2 keeps the instrument's current
        /// frequency.
        /// </summary>
        public void SetExtSj(double dSjExtAmp)
        {
        }

        public double GetCurrentExtSj()
        {
            return 1.0;
        }

        public void SetSjInterference(double dInterference)
        {
        }

        public double GetCurrentSjInterference()
        {
            return 1.0;
        }

        public void SetCommonModeOffset(double dOffset)
        {
        }

        public double GetCurrentCommonModeOffset()
        {
            return 1.0;
        }

        public void SetSj2Frequency(double dFrequency)
        {
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
        }

        public double GetCurrentPMSjFrequency()
        {
            return 1.0;
        }
        public void SetPMSj(double dSjUI)
        {
        }

        public double GetCurrentPMSj()
        {
            return 1.0;
        }


        public double GetCurrentPreShoot()
        {
            return 1.0;
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
        }

        public double GetCurrentDeEmphasis()
        {
            return 1.0;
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
            catch (Exception objError)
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
            WriteCmd("SXPRESS:SSC:FREQUENCY:MODULATION " + dFrequency.ToString());
        }

        public void SetSSCDeviation(double dPPM)
        {
            WriteCmd("SXPRESS:SSC:FREQUENCY:DEV " + dPPM.ToString());
        }

        /// <summary>
        /// Matching is by substring in any case: "Triangle" gives TRI and "Sine" gives SINE. TRI is
        /// checked first, and any other text sends nothing.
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
        /// Lowers the current rate by dPPM parts per million: 8.1e9 with 300 gives 8.1e9 × 0.9997 =
        /// 8.09757e9. Each call starts from the rate just read, so repeated calls compound, and a
        /// rate read as zero or less changes nothing.
        /// </summary>
        public void SetPPM(double dPPM)
        {
            double dDataRate = GetDataRate();
            double dNewRate = 0;
            if (dDataRate > 0)
            {
                double dDeltaOfrate = dPPM / 1000000;
                dNewRate = dDataRate * (1 - dDeltaOfrate);
                SetDataRate(dNewRate);
            }
        }

        /// <summary>
        /// From here to SetSjInterferenceFrequency each member throws NotSupportedException.
        /// </summary>
        public void SetClockCommonModeOffset(double dLevel)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentPreShootInDB()
        {
            throw new NotSupportedException();
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentDeEmphasisInDB()
        {
            throw new NotSupportedException();
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            throw new NotSupportedException();
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            throw new NotSupportedException();
        }

        public void TrackEDPattern(bool bTrack)
        {
        }


        /// <summary>
        /// Volts go to SetOutputLevel as mV, so 0.05 V becomes 50 mV and is replaced by 125 mV.
        /// </summary>
        public void SetOutputLevelInVolt(double dLevel)
        {
            SetOutputLevel(dLevel * 1000);
        }

        public double GetCurrentOutputLevelInVolt()
        {
            return GetCurrentOutputLevel() / 1000;
        }

        /// <summary>
        /// TurnOnClock and TurnOnData do nothing; output 1 is switched on by FinalizeSetting and
        /// SelectPattern.
        /// </summary>
        public void TurnOnClock(bool bOn)
        {
        }

        public void TurnOnData(bool bOn)
        {
        }

        /// <summary>
        /// UI to percent: 0.1 UI becomes 10, which SetSjN sends as 0.1 UI.
        /// </summary>
        public void SetSjInUI(double dSj)
        {
            SetSj(dSj * 100);
        }

        public double GetCurrentSjInUI()
        {
            return GetCurrentSj() / 100.0;
        }

        public void SetSj2InUI(double dSj)
        {
            SetSj2(dSj*100);
        }

        public double GetCurrentSj2InUI()
        {
            return GetCurrentSj2()/100.0;
        }

        /// <summary>
        /// UI times 1000 is passed on to SetRj, so it is clamped to SetRj's range of 0.5 to 80.
        /// </summary>
        public void SetRjInUI(double dRj)
        {
            SetRj(dRj * 1000);
        }

        /// <summary>
        /// Inverse of SetRjInUI: 80 reads back as 0.08 UI.
        /// </summary>
        public double GetCurrentRjInUI()
        {
            return GetCurrentRj() / 1000.0;
        }
        /// <summary>
        /// All Buj members throw NotSupportedException.
        /// </summary>
        public void SetBuj(double dBuj)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentBuj()
        {
            throw new NotSupportedException();
        }
        public void SetBujInUI(double dBuj)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentBujInUI()
        {
            throw new NotSupportedException();
        }

        public void SetChannel(int channel)
        {
        }
    }
}
