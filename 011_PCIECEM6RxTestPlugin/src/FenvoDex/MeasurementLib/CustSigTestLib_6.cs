/*
 * Runs the external SigTest analyser on one waveform file and turns its comma-separated output
 * into named results. RunSigTest deletes earlier outputs and picks the executable: a copy under
 * the application folder when LocalRun is set, otherwise an install path built from the SigVersion
 * property. It then builds a command line from Technology, Version, TestFlow and TemplateFile and
 * waits for SigTest to exit. ComputeResult reads the result file named by SigTestResultPath into
 * the inherited lResultItem and lResultValue lists, and it must run after RunSigTest, which clears
 * any older result file. GetResult fetches values by name through GetInternalResult and rescales
 * RJ and TJ by the reciprocal of Mean UI.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using FenvoDex;
using AppFrameWork;
using AppFrameWork.DebugConsole;
namespace FenvoDex.MeasurementLib
{
    /// <summary>
    /// Most inputs are inherited from SigTestLib (WaveformFile, TemplateFile, the CTLE values,
    /// LocalRun, GetProperty and the result lists). This class adds the SigTest 6.1.00 executable
    /// location, the PCIe 6_0 defaults and the extra result aliases.
    /// </summary>
    public class CustSigTestLib_6 : SigTestLib
    {
        /// <summary>
        /// Win32 SetErrorMode sets the process error mode and returns the previous one. Child
        /// processes inherit this mode, so it is set here before SigTest is started.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern ErrorModes SetErrorMode(ErrorModes uMode);//SigTest dialog box getting hang in new Windows SDk

        /// <summary>
        /// Used when LocalRun is false. A SigVersion of "SigTest 6.2" reduces to "6.2" and gives
        /// C:\Program Files\SigTest 6.2\SigTest.exe. With no SigVersion, the 6.1.00 folder is used.
        /// </summary>
        protected string SIGTEST_ABSOLUTE_PATH
        {
            get
            {

                if (String.IsNullOrEmpty(VersionNumber))
                {
                    return "C:\\Program Files\\SigTest 6.1.00\\SigTest.exe";
                }
                else
                {
                    return "C:\\Program Files\\SigTest " + VersionNumber + "\\SigTest.exe";
                }
            }
        }

        /// <summary>
        /// Reduces the SigVersion property to the suffix used in SIGTEST_ABSOLUTE_PATH. "SigTest
        /// 6.2" splits on spaces into exactly two parts and yields "6.2". A value containing
        /// "Phoenix", one not starting with "sigtest" (case-insensitive), or one with any other
        /// part count comes back whole, so "SigTest Phoenix 1.0" gives the folder "SigTest SigTest
        /// Phoenix 1.0". An empty or missing property gives "".
        /// </summary>
        public string VersionNumber
        {
            get
            {
                if (String.IsNullOrEmpty(GetProperty("SigVersion")))
                {
                    return "";
                }
                else
                {
                    string FullSigTestVersion = GetProperty("SigVersion");

                    if (FullSigTestVersion.Contains("Phoenix"))
                    {
                        return FullSigTestVersion;
                    }
                    else
                    {
                        if (FullSigTestVersion.ToLower().StartsWith("sigtest"))
                        {
                            if (FullSigTestVersion.Split(' ').Length==2)
                            {
                                return FullSigTestVersion.Split(' ')[1];
                            }
                        }
                        return FullSigTestVersion;
                    }
                }
            }

        }

        /// <summary>
        /// Only ApplySettings reads this. When true, a freshly built template replaces any existing
        /// one instead of patching its lines.
        /// </summary>
        public bool OverwriteTemplate { get; set; } = true;
        /// <summary>
        /// Appended to FWAppObj.GetAppPath() for local runs, so the executable is looked for in a
        /// SigTest 6.1.00 folder under the application directory.
        /// </summary>
        protected string SIGTEST_RELATIVE_PATH = "\\SigTest 6.1.00\\SigTest.exe";
        /// <summary>
        /// ApplySettings writes its generated template to the application path plus this folder
        /// plus TEMPLATE_FILE.
        /// </summary>
        protected string TEMPLATE_PATH = "\\templates\\SigTemplate_Phoenix\\";
        protected string TEMPLATE_FILE = "Template.dat";
        /// <summary>
        /// The fourth pole and the second zero (CTLEZero2) appear uncommented in a generated
        /// template only when Version starts with a digit of 6 or more. Otherwise their lines get a
        /// ';' prefix.
        /// </summary>
        public double CTLEPole4 { get; set; } = 1e9;
        /// <summary>
        /// Alias for the inherited CTLEZero, so writing either name changes the same value.
        /// ApplySettings writes it as Filter1Fz1.
        /// </summary>
        public double CTLEZero1
        {
            get
            {
                return CTLEZero;
            }
            set
            {
                CTLEZero = value;
            }

        }
        public double CTLEZero2 { get; set; } = 1e8;
        /// <summary>
        /// Technology, Version and TestFlow form the first three command-line words, for example
        /// PCIe 6_0 Card. RunSigTest may overwrite TestFlow from a folder-qualified TemplateFile.
        /// </summary>
        public string Technology { get; set; } = "PCIe";
        public string Version { get; set; } = "6_0";
        public string TestFlow { get; set; } = "Card";

        /// <summary>
        /// Path SigTest is told to write with /o and that ComputeResult reads. With SigTestOutPath
        /// "run1.out" it is the report path plus \run1.out; without it, the report path plus
        /// \SigTestResults.out. The setter discards assignments, so only the SigTestOutPath
        /// property changes the result.
        /// </summary>
        protected string SigTestResultPath
        {
            get
            {
                if (!String.IsNullOrEmpty(GetProperty("SigTestOutPath")))
                {
                    return FWAppObj.GetAppReportPath() + "\\" + GetProperty("SigTestOutPath");
                }

                return FWAppObj.GetAppReportPath() + "\\SigTestResults.out";
            }
            set
            {
            }
        }
        /// <summary>
        /// When true, RunSigTest passes the process and the result path to
        /// WaitForSigtestProcesstoFinish instead of calling WaitForExit.
        /// </summary>
        private bool bKillSigtestWhenResultObtain { get; set; } = false;
        // Set reference waveform must be set for DM=TrSubCM
        public void SetReferenceWaveform(string strWaveformName)
        {

            // RunSigTest reads this property only for the Preset_TestAC_SingleRun flow, and fails
            // there if the named file does not exist.
            SetProperty("RefWaveform", strWaveformName);
        }
        /// <summary>
        /// Obsolete with error set to true, so any code that calls this method does not compile.
        /// </summary>
        [Obsolete("Old template settings no longer valid for SigTest 6", true)]
        public void ApplySettings(bool bEyeDiagram)
        {
            string sTemplateFilePath = FWAppObj.GetAppPath() + TEMPLATE_PATH + TEMPLATE_FILE;

            string[] asDefaultLines;
            // A new template is built when the current TemplateFile is missing or
            // OverwriteTemplate is true. Otherwise the existing file is read and patched key by
            // key.
            if (!File.Exists(TemplateFile) || OverwriteTemplate)
            {
                if (!Directory.Exists(FWAppObj.GetAppPath() + TEMPLATE_PATH))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppPath() + TEMPLATE_PATH);
                }
                // Version[0] decides whether the Fp4 and Fz2 lines are active. "6_0" gives 6, so
                // both are written plainly, while "4_0" would comment them out with ';'. A Version
                // that does not start with a digit makes int.Parse throw.
                asDefaultLines = new string[]
                                        {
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
                                            ((int.Parse(Version[0].ToString()) >= 6) ? "" : ";")+"Filter1Fp4 = " + CTLEPole4.ToString(),
                                            "Filter1Fz1 = " + CTLEZero1.ToString(),
                                            ((int.Parse(Version[0].ToString()) >= 6) ? "" : ";") + "Filter1Fz2 = " + CTLEZero2.ToString(),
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
                                            "Tap2Min = 0"
                                        };
            }
            else
            {
                asDefaultLines = File.ReadAllLines(TemplateFile);
                // Each line is rewritten as "key = value" for the first key, in this dictionary's
                // order, that it contains. For example, "Filter1Fp2 = 3e9" becomes "Filter1Fp2 = "
                // followed by CTLEPole2. Matching is by substring, so comment lines that mention a
                // key are replaced too. FilterCount becomes 1 or 0 from CTLE.
                Dictionary<string, string> sKeyvalos = new Dictionary<string, string>
                                                       {
                                                           {"FilterCount", (CTLE ? "1" : "0")},
                                                           {"Filter1Adc", CTLEGain.ToString()},
                                                           {"Filter1Fz1", CTLEZero.ToString()},
                                                           {"Filter1Fp1", CTLEPole1.ToString()},
                                                           {"Filter1Fp2", CTLEPole2.ToString()},
                                                           {"Filter1Fp3", CTLEPole3.ToString()},
                                                       };
                var keys = sKeyvalos.Keys;
                for (int i = 0; i < asDefaultLines.Length; i++)
                {
                    foreach (var item in keys)
                    {
                        if (asDefaultLines[i].Contains(item))
                        {
                            asDefaultLines[i] = item + " = " + sKeyvalos[item];
                            break;
                        }
                    }
                }
                // From here on TemplateFile points to the generated file, although the patched
                // lines came from the previous TemplateFile.
                TemplateFile = sTemplateFilePath;
            }

            File.WriteAllLines(sTemplateFilePath, asDefaultLines);
        }

        /// <summary>
        /// The first line of the result file holds comma-separated column names, and each later
        /// line overwrites the values, so the last line wins. Names are trimmed and stored side by
        /// side with their untrimmed values in fresh lResultItem and lResultValue lists. Throws
        /// AppFrameworkException when the file is absent, as it is when SigTest produced no output.
        /// </summary>
        public void ComputeResult()
        {
            string sWaveformFilename = Path.GetFileName(WaveformFile);
            string sWaveformPath = Path.GetDirectoryName(WaveformFile);
            // The extension runs from the first dot, so "lane0.v2.bin" gives ".v2.bin". A file
            // name without a dot makes Substring throw.
            string sWaveformFileDefaultExtension = sWaveformFilename.Substring(sWaveformFilename.IndexOf("."));

            string sSigTestEyeDiagramImagePath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, "eye.png");
            string sSigTestReportPath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, ".html");
            if (!File.Exists(SigTestResultPath))
            {
                throw (new AppFrameworkException("Sigtest result file : " + SigTestResultPath + " does not exist."));
            }

            StreamReader oSigTestResultFileReader = new StreamReader(SigTestResultPath);

            string[] asFirstLine = null;
            string[] asSecondLine = null;
            int iLineIndex = 0;

            while (oSigTestResultFileReader.Peek() != -1)
            {
                string sLine = oSigTestResultFileReader.ReadLine();
                if (iLineIndex == 0)
                {
                    asFirstLine = sLine.Split(',');
                }
                else
                {
                    asSecondLine = sLine.Split(',');

                }

                iLineIndex++;
            }

            oSigTestResultFileReader.Close();
            oSigTestResultFileReader.Dispose();

            // Both lists are replaced, so nothing from a previous call survives.
            lResultItem = new List<string>();
            lResultValue = new List<string>();

            for (int i = 0; i < asFirstLine.Length; i++)
            {
                lResultItem.Add(asFirstLine[i].Trim());
                lResultValue.Add(asSecondLine[i]);

                // Two aliases are appended right after their source column. "EH @ BER" is repeated
                // as "Extrapolated Eye Height", and "EW @ BER" becomes "Min Eye Width" multiplied
                // by 1e12, so 3.5E-11 gives 35. That value is parsed with the invariant culture
                // but written back with the current culture.
                if (asFirstLine[i].Trim() == "EH @ BER")
                {
                    lResultItem.Add("Extrapolated Eye Height");
                    lResultValue.Add(asSecondLine[i]);
                }
                if (asFirstLine[i].Trim() == "EW @ BER")
                {
                    lResultItem.Add("Min Eye Width");
                    lResultValue.Add((double.Parse(asSecondLine[i], System.Globalization.CultureInfo.InvariantCulture)*1e12).ToString());
                }
            }
        }

        /// <summary>
        /// The five jitter keys match case-insensitively. Any other strItem is passed unchanged to
        /// GetInternalResult.
        /// </summary>
        public string GetResult(string strItem)
        {
            string sResult = "";
            string sUIResult = GetInternalResult("Mean UI");
            if (String.IsNullOrEmpty(sUIResult))
            {
                DebugConsole.FWDebug.PrintLine("Null/invalid value for Mean UI");
            }
            // UIPeriod is the reciprocal of Mean UI, so a jitter in seconds times UIPeriod is a
            // jitter in unit intervals. Example: Mean UI 6.25E-11 gives 1.6E10, and Random Jitter
            // 1E-12 then gives RJ 0.016. UIPeriod is -1 when Mean UI is empty, which flips the
            // sign of RJ and TJ, and 0 when parsing fails, because the catch leaves the initial
            // value.
            double UIPeriod = 0.0;
            try
            {
                UIPeriod = !String.IsNullOrEmpty(sUIResult)?1.0/double.Parse(GetInternalResult("Mean UI")):-1.0;
            }
            catch (Exception)
            {

                
            }
            // RJ(S), TJ(S) and DJ return the stored strings unchanged. RJ and TJ are parsed with
            // the current culture and scaled by UIPeriod.
            switch (strItem.ToUpper())
            {
                case "RJ(S)":
                    sResult = GetInternalResult("Random Jitter");
                    DebugConsole.FWDebug.PrintLine("RjRMS(s)=" + sResult);
                    break;
                case ("RJ"):
                    sResult = (double.Parse(GetInternalResult("Random Jitter")) * UIPeriod).ToString();
                    DebugConsole.FWDebug.PrintLine("RjRMS(UI)=" + sResult);
                    break;
                case ("TJ(S)"):
                    sResult = GetInternalResult("Extrapolated Jitter");
                    DebugConsole.FWDebug.PrintLine("Tj(s)=" + sResult);
                    break;
                case ("TJ"):
                    sResult = (double.Parse(GetInternalResult("Extrapolated Jitter")) * UIPeriod).ToString();
                    DebugConsole.FWDebug.PrintLine("Tj(UI)=" + sResult);
                    break;
                case ("DJ"):
                    sResult = GetInternalResult("Deterministic DD Jitter");
                    DebugConsole.FWDebug.PrintLine("Dj-dd(s)=" + sResult);
                    break;
                default:
                    sResult = GetInternalResult(strItem);
                    break;
            }

            return sResult;
        }

        public string GetScreenshots()
        {
            return "";
        }

        /// <summary>
        /// Runs SigTest once on WaveformFile and blocks until it finishes. Every exception inside,
        /// including the reference waveform check below, is replaced by one generic
        /// AppFrameworkException, so the specific message is lost. A missing executable raises
        /// nothing: the process is skipped and the absence shows up only when ComputeResult finds
        /// no result file.
        /// </summary>
        public void RunSigTest()
        {
            try
            {
                SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_NOOPENFILEERRORBOX);
                string sWaveformFilename = Path.GetFileName(WaveformFile);
                string sWaveformPath = Path.GetDirectoryName(WaveformFile);

                // For "lane0.bin" the extension is ".bin", so the files cleared below are
                // lane0eye.png, lane0Transitioneye.png and lane0.html beside the waveform. Replace
                // swaps every occurrence of the extension text in the name.
                string sWaveformFileDefaultExtension = sWaveformFilename.Substring(sWaveformFilename.IndexOf("."));

                string sSigTestEyeDiagramImagePath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, "eye.png");
                string sSigTestTransitionEyeDiagramImagePath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, "Transitioneye.png");
                string sSigTestReportPath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, ".html");
                // Old outputs, including the result file, are removed first so that ComputeResult
                // cannot read values from an earlier run.
                if (!Directory.Exists(FWAppObj.GetAppReportPath()))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath());
                }
                if (File.Exists(sSigTestReportPath))
                {
                    File.Delete(sSigTestReportPath);
                }

                if (File.Exists(sSigTestEyeDiagramImagePath))
                {
                    File.Delete(sSigTestEyeDiagramImagePath);
                }

                if (File.Exists(sSigTestTransitionEyeDiagramImagePath))
                {
                    File.Delete(sSigTestTransitionEyeDiagramImagePath);
                }

                if (File.Exists(SigTestResultPath))
                {
                    File.Delete(SigTestResultPath);
                }

                DebugConsole.FWDebug.PrintLine("starting sigtest process");
                DebugConsole.FWDebug.PrintLine("Waveform = " + WaveformFile);

                // Start the process.
                ProcessStartInfo processStartInfo = new ProcessStartInfo();

                // LocalRun selects the copy under the application folder. Otherwise
                // SIGTEST_ABSOLUTE_PATH applies, which depends on SigVersion.
                if (LocalRun)
                {
                    processStartInfo.FileName = FWAppObj.GetAppPath() + SIGTEST_RELATIVE_PATH;
                }
                else
                {
                    processStartInfo.FileName = SIGTEST_ABSOLUTE_PATH;
                }

                DebugConsole.FWDebug.PrintLine("Sigtest run time path:" + processStartInfo.FileName);
                string[] asfileparts;
                //challenge, need to extract template folder out and keep only template file name            
                if (TemplateFile.Contains("\\")||TemplateFile.Contains("/"))
                {
                     // A TemplateFile with exactly two parts, such as "Card\Template.dat" or
                     // "Card/Template.dat", becomes TestFlow "Card" and TemplateFile
                     // "Template.dat", and both properties keep these values for later calls.
                     // Backslashes are tried first. A path with three or more parts, such as a
                     // full drive path, is left unchanged.
                     asfileparts= TemplateFile.Split(new char[] { '\\' },StringSplitOptions.RemoveEmptyEntries);
                    if (asfileparts.Length==2)
                    {
                        TestFlow = asfileparts[0];
                        TemplateFile = asfileparts[1];

                    }
                    else
                    {

                        asfileparts=TemplateFile.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if(asfileparts.Length==2)
                        {
                            TestFlow = asfileparts[0];
                            TemplateFile = asfileparts[1];
                        }
                    }
                }
                // Default command: PCIe 6_0 Card /t "Template.dat" /s "<waveform>" /o "<result
                // path>". The RXCal flow with CTLE enabled inserts /a and the CTLE gain before /s.
                processStartInfo.Arguments = Technology + " " + Version + " " + TestFlow
                                     + " /t \"" + TemplateFile + "\"";
                if (TestFlow == "RXCal")
                {
                    if (CTLE)
                    {
                        processStartInfo.Arguments+=(string.Format(" /a {0}",CTLEGain));
                    }
                    
                }
                processStartInfo.Arguments += " /s \"" + WaveformFile + "\" /o \"" + SigTestResultPath + "\"";

                // This flow replaces the whole argument string, so it carries no /s, /o or /a. The
                // reference waveform goes after /wrefd and WaveformFile after /wtstd.
                if (TestFlow == "Preset_TestAC_SingleRun")
                {
                    string sRefWaveformFile = GetProperty("RefWaveform");
                    if (!File.Exists(sRefWaveformFile))
                    {
                        throw new AppFrameworkException("File " + sRefWaveformFile + " not found!");
                    }
                    processStartInfo.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\" /fs /wrefd \"" + sRefWaveformFile + "\" /wtstd \"" + WaveformFile + "\"";
                }
                // With UseShellExecute false, the executable is started directly as a process
                // rather than through the Windows shell.
                processStartInfo.UseShellExecute = false;

                DebugConsole.FWDebug.PrintLine("Sigtest Command arguments:" + processStartInfo.Arguments);
                if (File.Exists(processStartInfo.FileName))
                {
                    DebugConsole.FWDebug.PrintLine("Executing sigtest\n");

                    Process p = Process.Start(processStartInfo);


                    // Without the early-finish helper, this waits for the SigTest process to exit
                    // on its own.
                    if (bKillSigtestWhenResultObtain)
                    {
                        WaitForSigtestProcesstoFinish(p, SigTestResultPath);
                    }
                    else
                    {
                        p.WaitForExit();
                    }
                }
                // Pauses one second before returning, also when the executable was not found.
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
                throw (new AppFrameworkException("SigTest is unable to process the waveform. Please check your setup."));
            }
        }


    }
}
