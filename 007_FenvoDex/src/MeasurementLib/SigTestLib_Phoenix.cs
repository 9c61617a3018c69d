/*
 * Drives the external SigTest Phoenix executable for one waveform and parses its comma-separated
 * output into parallel name and value lists. RunSigTest deletes stale output and builds the
 * command line from Technology, Version, TestFlow, TemplateFile, the waveform and the result path.
 * It then starts the process and polls up to 200 seconds for the result file. ComputeResult must
 * run next to load that file into lResultItem and lResultValue, and GetResult then looks items up
 * through the inherited GetInternalResult, turning some jitter values from seconds into UI.
 * ApplySettings is marked Obsolete with error set, so calls to it do not compile.
 */
using AppFrameWork;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace FenvoDex.MeasurementLib 
{
    public class SigTestLib_Phoenix : SigTestLib
    {
        /// <summary>
        /// RunSigTest calls this so that fault and missing-file conditions do not raise Windows
        /// dialogs. The mode is set on this process, and processes it starts inherit it.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern ErrorModes SetErrorMode(ErrorModes uMode);

        // Convenience property to user-editable property
        public double CTLEZero1
        {
            // Reads and writes the inherited CTLEZero, so both names refer to the same zero.
            get { return CTLEZero; }
            set { CTLEZero = value; }
        }

        // User property SigTestOutpath
        protected string SigTestResultPath
        {
            // An empty or missing SigTestOutPath falls back to SigTestResults.out in the report
            // folder. Otherwise the value is appended to that folder, so "run1.csv" gives
            // <report>\run1.csv.
            get
            {
                if (string.IsNullOrEmpty(GetProperty("SigTestOutPath")))
                {
                    return FWAppObj.GetAppReportPath() + "\\SigTestResults.out";
                }
                else
                {
                    return FWAppObj.GetAppReportPath() + "\\" + GetProperty("SigTestOutPath");
                }
            }
            // The assigned value is discarded, so the path can only be changed through the
            // SigTestOutPath property.
            set { }
        }

        // The file name and location for SigTest Phoenix
        protected string SIGTEST_ABSOLUTE_PATH = "C:\\Program Files\\SigTest Phoenix\\SigTestPhoenix.exe";
        /// <summary>
        /// When LocalRun is set, this path is appended to the application path and used in place of
        /// the absolute path.
        /// </summary>
        protected string SIGTEST_RELATIVE_PATH = "\\SigTest Phoenix\\SigTestPhoenix.exe";
        public bool OverwriteTemplate { get; set; } = true;
        protected string TEMPLATE_PATH = "\\templates\\SigTemplate_Phoenix\\";
        protected string TEMPLATE_FILE = "Template.dat";

        // Convenience properties - CTLE filter poles and zeroes that aren't defined in parent class
        public double CTLEPole4 { get; set; } = 1000000000; // Hz
        /// <summary>
        /// ApplySettings writes Pole4 and Zero2 uncommented only when Version's first digit is 6 or
        /// more.
        /// </summary>
        public double CTLEZero2 { get; set; } = 100000000; // Hz

        // Base CMD argument inputs
        public string Technology { get; set; } = "PCIe"; // Base Argument 1
        /// <summary>
        /// ApplySettings parses the first character as a digit, so "4_0" gives 4. A non-digit there
        /// makes int.Parse throw.
        /// </summary>
        public string Version { get; set; } = "4_0"; // Base Argument 2
        public string TestFlow { get; set; } = "Card"; // Base Argument 3

        // Used when RunSigtest() is being called a second time to just read in the latest saved result.
        // Main motive is to have Eye, Jitter, Voltage calculations in the same process when using PCIe templates
        private bool bKillSigtestWhenResultObtain { get; set; } = false;

        // Constructor
        public SigTestLib_Phoenix()
        {
        }

        // CTLEPole1 and CTLEPole2 come from SigTestLib class
        // This function is obsolete in future plugin versions, but required here
        [Obsolete("Old template settings no longer valid for SigTest Phoenix", true)]
        public void ApplySettings(bool bEyeDiagram)
        {
            // Define the new template file. Always a new file in SigTest Phoenix.
            string newTemplateFile = FWAppObj.GetAppPath() + TEMPLATE_PATH + TEMPLATE_FILE;

            // Defining replacement lines for template file
            string[] pstrLines;

            // Setting the new template file if the files doesn't exist, or property is set to overwrite
            if (!File.Exists(TemplateFile) || OverwriteTemplate)
            {
                // Check that the path exists, make it if it doesnt
                if (!Directory.Exists(FWAppObj.GetAppPath() + TEMPLATE_PATH))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppPath() + TEMPLATE_PATH);
                }

                // The fresh template fixes FilterCount at 1 whatever CTLE is set to. When
                // Version's first digit is below 6, the Fp4 and Fz2 lines get a leading ';'. For
                // "4_0" the line reads ";Filter1Fp4 = 1000000000".
                pstrLines = new string[] {
                    "[common]",
                    ";; General Parameters",
                    "MinUIForOfficialTest=" + MinUIForTesting.ToString(),
                    "",
                    "[CTLE]",
                    ";; CTLE Filter Parameters",
                    ";; Apply all seven CTLE filters to",
                    ";; input waveform, keep the best one",
                    ";; If 0, no CTLE is applied. If 1, the single CTLE is applied. If >1, CTLE optimization is performed.",
                    "FilterCount = 1",
                    "Optimization = Height",
                    "Filter1Adc = " + CTLEGain.ToString(),
                    "Filter1Fp1 = " + CTLEPole1.ToString(),
                    "Filter1Fp2 = " + CTLEPole2.ToString(),
                    "Filter1Fp3 = " + CTLEPole3.ToString(),
                    (int.Parse(Version[0].ToString()) >= 6 ? "" : ";") + "Filter1Fp4 = " + CTLEPole4.ToString(),
                    "Filter1Fz1 = " + CTLEZero1.ToString(),
                    (int.Parse(Version[0].ToString()) >= 6 ? "" : ";") + "Filter1Fz2 = " + CTLEZero2.ToString(),
                    "[DFE]",
                    ";; DFE Filter Parameters",
                    "TapCount = 2",
                    "",
                    "; DFE Tap 1 Initial Parameters",
                    "Tap1Max = 0.05",
                    "Tap1Min = 0",
                    "",
                    "; DFE Tap 2 Initial Parameters",
                    "Tap2Max = 0",
                    "Tap2Min = 0",
                };
            }
            // Otherwise, edit the existing template file
            else
            {
                // Read in the existing template file
                pstrLines = File.ReadAllLines(TemplateFile);

                // Set new parameters
                Dictionary<string, string> dParams = new Dictionary<string, string>()
                {
                    { "FilterCount", CTLE ? "1" : "0" },
                    { "Filter1Adc", CTLEGain.ToString() },
                    { "Filter1Fz1", CTLEZero.ToString() },
                    { "Filter1Fp1", CTLEPole1.ToString() },
                    { "Filter1Fp2", CTLEPole2.ToString() },
                    { "Filter1Fp3", CTLEPole3.ToString() }
                };

                // Each line is rewritten at most once, by the first key it contains in the
                // dictionary's enumeration. The whole line becomes "key = value", so a
                // commented-out ";Filter1Fp1" line is made active and any trailing text is
                // dropped.
                var keys = dParams.Keys;

                // Step through the lines of the file and find the parameters to replace
                for (int i = 0; i < pstrLines.Length; i++)
                {
                    foreach (var key in keys)
                    {
                        if (pstrLines[i].Contains(key))
                        {
                            pstrLines[i] = key + " = " + dParams[key];
                            break;
                        }
                    }
                }

                // Only this edit branch repoints TemplateFile at the new file. The overwrite
                // branch writes the file but leaves TemplateFile unchanged.
                TemplateFile = newTemplateFile;
            }

            // Write the new template file
            File.WriteAllLines(newTemplateFile, pstrLines);
        }

        // Overwritten from baseclass
        public void ComputeResult()
        {
            string measureFile = Path.GetFileName(WaveformFile);
            string putOutDir = Path.GetDirectoryName(WaveformFile);
            // The extension starts at the first dot, so "wave.bin" gives "waveeye.png" and
            // "wave.html". A name without a dot makes Substring throw.
            string strFileExt = measureFile.Substring(measureFile.IndexOf("."));
            string eyeFile = putOutDir + "\\" + measureFile.Replace(strFileExt, "eye.png");
            string htmlFile = putOutDir + "\\" + measureFile.Replace(strFileExt, ".html");

            // Read the text file with the result in it for GetResult.
            if (!System.IO.File.Exists(SigTestResultPath))
            {
                // RunSigTest deletes this file before each run, so its absence means the tool
                // produced no result.
                throw new AppFrameworkException("Sigtest result file : " + SigTestResultPath + " does not exist.");
            }

            StreamReader sr = new StreamReader(SigTestResultPath);
            string[] arrHeaders = null;
            string[] arrData = null;
            int iCount = 0;
            // The first line becomes the headers, and each later line overwrites arrData, so only
            // the last row is kept. With rows "1e-10,0.02" and then "2e-10,0.03", arrData ends as
            // {"2e-10","0.03"}.
            while (!(sr.Peek() == -1))
            {
                string strLine = sr.ReadLine();
                if (iCount == 0)
                {
                    arrHeaders = strLine.Split(new char[] { ',' });
                }
                else
                {
                    arrData = strLine.Split(new char[] { ',' });
                }
                iCount++;
            }

            sr.Close();
            sr.Dispose();

            // Both lists are rebuilt on every call and kept index-aligned, so item i names value
            // i.
            lResultItem = new List<string>();
            lResultValue = new List<string>();

            // Headers are trimmed but values are stored as read. A file with only a header row, or
            // with fewer values than headers, throws inside this loop.
            for (int i = 0; i < arrHeaders.Length; i++)
            {
                lResultItem.Add(arrHeaders[i].Trim());
                lResultValue.Add(arrData[i]);

                if (arrHeaders[i].Trim() == "EH @ BER")
                {
                    // The eye-height value is also listed under this second name, with the same
                    // text.
                    lResultItem.Add(@"Extrapolated Eye Height");
                    lResultValue.Add(arrData[i]);
                }

                if (arrHeaders[i].Trim() == "EW @ BER")
                {
                    lResultItem.Add(@"Min Eye Width");
                    // The width is parsed with the invariant culture and scaled from seconds to
                    // picoseconds, so 2.5E-11 becomes about 25.
                    double dValue = double.Parse(arrData[i], System.Globalization.CultureInfo.InvariantCulture) * 1000000000000.0;
                    lResultValue.Add(dValue.ToString());
                }
            }
        } // End of ComputeResult()

        // Overwritten from baseclass
        public string GetResult(string strItem)
        {
            string strInput = "";

            // Calculate the Unit UI. 
            string strValue = GetInternalResult("Mean UI");
            if (string.IsNullOrEmpty(strValue))
            {
                DebugConsole.FWDebug.PrintLine("Null/invalid value for Mean UI");
            }
            // Mean UI is parsed with the current culture, and dUnitUI is its inverse. Mean UI
            // 1.25E-10 gives 8E9, so a jitter of 2.5E-12 s becomes 0.02 UI. A missing Mean UI
            // gives -1, which makes the UI cases negative.
            double dUnitUI = (!string.IsNullOrEmpty(strValue)) ? 1 / double.Parse(GetInternalResult("Mean UI")) : -1;
            // The five aliases are matched case-insensitively through ToUpper. Any other item is
            // looked up under its original spelling.
            switch (strItem.ToUpper())
            {
                case "RJ(S)":
                    strInput = GetInternalResult("Random Jitter");
                    DebugConsole.FWDebug.PrintLine("RjRMS(s)=" + strInput);
                    break;

                case "RJ":
                    strInput = (double.Parse(GetInternalResult("Random Jitter")) * dUnitUI).ToString();
                    DebugConsole.FWDebug.PrintLine("RjRMS(UI)=" + strInput);
                    break;

                case "TJ(S)":
                    strInput = GetInternalResult("Extrapolated Jitter");
                    DebugConsole.FWDebug.PrintLine("Tj(s)=" + strInput);
                    break;

                case "TJ":
                    strInput = (double.Parse(GetInternalResult("Extrapolated Jitter")) * dUnitUI).ToString();
                    DebugConsole.FWDebug.PrintLine("Tj(UI)=" + strInput);
                    break;

                case "DJ":
                    strInput = GetInternalResult("Deterministic DD Jitter");
                    DebugConsole.FWDebug.PrintLine("Dj-dd(s)=" + strInput);
                    break;

                default:
                    strInput = GetInternalResult(strItem);
                    break;
            }

            return strInput;
        } // End of GetResult()

        // Overwritten from baseclass
        public string GetScreenshots()
        {
            return "";
        }

        // ... Called by plugin
        public void RunSigTest()
        {
            try
            {
                // Called before the process starts, so a fault or a missing file in the tool does
                // not leave a dialog waiting for input.
                SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_NOOPENFILEERRORBOX);
                // The input file path without file extension
                string measureFile = Path.GetFileName(WaveformFile);
                string putOutDir = Path.GetDirectoryName(WaveformFile);

                // The outoput path
                string eyeFile = putOutDir + "\\" + measureFile.Replace(measureFile.Substring(measureFile.IndexOf(".")), "eye.png");
                string transitionEyeFile = putOutDir + "\\" + measureFile.Replace(measureFile.Substring(measureFile.IndexOf(".")), "Transitioneye.png");
                string htmlFile = putOutDir + "\\" + measureFile.Replace(measureFile.Substring(measureFile.IndexOf(".")), ".html");

                if (!Directory.Exists(FWAppObj.GetAppReportPath()))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath());
                }
                if (File.Exists(htmlFile))
                {
                    File.Delete(htmlFile);
                }
                if (File.Exists(eyeFile))
                {
                    File.Delete(eyeFile);
                }
                if (File.Exists(transitionEyeFile))
                {
                    File.Delete(transitionEyeFile);
                }
                if (File.Exists(SigTestResultPath))
                {
                    File.Delete(SigTestResultPath);
                }

                DebugConsole.FWDebug.PrintLine("starting sigtest process");
                DebugConsole.FWDebug.PrintLine("Waveform = " + WaveformFile);

                //start sigtest external process
                System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();

                if (LocalRun)
                {
                    p.FileName = FWAppObj.GetAppPath() + SIGTEST_RELATIVE_PATH;
                }
                else
                {
                    p.FileName = SIGTEST_ABSOLUTE_PATH;
                }
                DebugConsole.FWDebug.PrintLine("Sigtest run time path:" + p.FileName);

                string[] arrSigtestFile;

                // A template given as "Flow\file" or "Flow/file" is split. The first part becomes
                // TestFlow and the second becomes the template name. Any other path, such as a full
                // one, is passed on whole.
                if (TemplateFile.Contains("\\") || TemplateFile.Contains("/"))
                {
                    // Backslash is tried first and then '/'. A split is accepted only when it
                    // gives exactly two parts, so "Card/T.dat" sets TestFlow "Card" and
                    // TemplateFile "T.dat", while "C:\x\T.dat" stays whole. Both properties keep
                    // the new values for later runs.
                    arrSigtestFile = TemplateFile.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arrSigtestFile.Length == 2)
                    {
                        TestFlow = arrSigtestFile[0];
                        TemplateFile = arrSigtestFile[1];
                    }
                    else
                    {
                        arrSigtestFile = TemplateFile.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (arrSigtestFile.Length == 2)
                        {
                            TestFlow = arrSigtestFile[0];
                            TemplateFile = arrSigtestFile[1];
                        }
                    }
                    // For PCIe, 4_0, Card and "T.dat" the arguments begin: PCIe 4_0 Card /t
                    // "T.dat"
                    p.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
                }
                else
                {
                    p.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\"";
                }

                // For RXCal with CTLE on, the gain is added after /a and formatted with the
                // current culture.
                if (TestFlow == "RXCal")
                {
                    if (CTLE)
                        p.Arguments += string.Format(" /a {0}", CTLEGain);
                }

                // The waveform and result paths are quoted so that spaces in them survive.
                p.Arguments += " /s " + "\"" + WaveformFile + "\" /o \"" + SigTestResultPath + "\"";

                // The process is started directly from FileName rather than through the shell.
                p.UseShellExecute = false;

                DebugConsole.FWDebug.PrintLine("Sigtest Command arguments:" + p.Arguments);


                // A missing executable starts nothing and raises nothing here. The polling loop
                // below then runs its full length, and ComputeResult later reports the missing
                // result file.
                if (File.Exists(p.FileName))
                {
                    DebugConsole.FWDebug.PrintLine("Executing sigtest\n");
                    // start the external process to run Sigtest
                    Process proc = Process.Start(p);
                    // With the flag set, the wait is tied to the result path. Otherwise the call
                    // blocks until the tool exits, with no timeout.
                    if (bKillSigtestWhenResultObtain)
                    {
                        WaitForSigtestProcesstoFinish(proc, SigTestResultPath);
                    }
                    else
                    {
                        proc.WaitForExit();
                    }
                }

                // Polls once a second for at most 200 checks, about 3 min 20 s. The first check
                // comes one second after the wait above ends. SetCheckCancelPoint is reached only
                // when the file appears, and a timeout ends without an error.
                for (int i = 0; i < 200; i++)
                {
                    Thread.Sleep(1 * 1000);
                    if (File.Exists(SigTestResultPath))
                    {
                        FWAppObj.SetCheckCancelPoint();
                        break;
                    }
                }

            }
            catch (Exception exc)
            {
                // Every failure, including one from the cancel point, is rethrown as this generic
                // exception without the original message.
                throw new AppFrameworkException(@"Error in running sigtest");
            }
        } // End of RunSigtest()
    }
} 
