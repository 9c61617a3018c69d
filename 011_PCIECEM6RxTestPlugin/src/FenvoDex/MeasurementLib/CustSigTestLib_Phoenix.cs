/*
 * Runs the SigTest Phoenix analyser on one waveform file and turns its comma-separated output into
 * named results. RunSigTest clears earlier outputs and chooses the executable: a local copy when
 * LocalRun is set, otherwise a versioned install path derived from SigVersion. It then passes
 * Technology, Version, TestFlow, TemplateFile and the waveform on the command line and waits.
 * ComputeResult parses the result file at SigTestResultPath into the inherited lResultItem and
 * lResultValue lists, so it must follow RunSigTest, which deletes any older result file. GetResult
 * returns entries by name through GetInternalResult and expresses RJ and TJ in unit intervals
 * using Mean UI.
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
    /// Inherits its inputs (WaveformFile, TemplateFile, the CTLE values, LocalRun, GetProperty and
    /// the result lists) from SigTestLib. This class supplies the SigTestPhoenix.exe location, PCIe
    /// 4_0 defaults and the result aliases.
    /// </summary>
    public class CustSigTestLib_Phoenix : SigTestLib
    {
        /// <summary>
        /// Win32 SetErrorMode returns the previous mode, and child processes inherit the mode set
        /// here. RunSigTest calls it before launching SigTest.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern ErrorModes SetErrorMode(ErrorModes uMode);//SigTest dialog box getting hang in new Windows SDk

        /// <summary>
        /// Used when LocalRun is false. A SigVersion of "SigTest Phoenix 1.0" gives C:\Program
        /// Files\SigTest Phoenix 1.0\SigTestPhoenix.exe. An empty SigVersion gives the unversioned
        /// SigTest Phoenix folder.
        /// </summary>
        protected string SIGTEST_ABSOLUTE_PATH
        {
            get
            {

                if (String.IsNullOrEmpty(VersionNumber))
                {
                    return "C:\\Program Files\\SigTest Phoenix\\SigTestPhoenix.exe";
                }
                else
                {
                    return "C:\\Program Files\\SigTest Phoenix " + VersionNumber + "\\SigTestPhoenix.exe";
                }
            }
        }

        /// <summary>
        /// Normalises "SigVersion". For example, "SigTest 5.1" becomes "5.1". A value containing
        /// "Phoenix" gives the text after it, so "SigTest Phoenix 1.0" becomes "1.0"; one with
        /// other than two space-separated parts is returned unchanged.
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

                    // The "Phoenix" check is case-sensitive, unlike the "sigtest" prefix check
                    // below. Text after "Phoenix" is trimmed, so "Phoenix" alone yields "" and the
                    // unversioned folder.
                    if (FullSigTestVersion.Contains("Phoenix"))
                    {
                        return FullSigTestVersion.Substring(FullSigTestVersion.IndexOf("Phoenix") + "Phoenix".Length).Trim();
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
        /// Read only by ApplySettings. When true, a generated template replaces the existing one
        /// instead of having its values patched.
        /// </summary>
        public bool OverwriteTemplate { get; set; } = true;
        /// <summary>
        /// Appended to FWAppObj.GetAppPath() when LocalRun is set, so a local run expects
        /// SigTestPhoenix.exe in a SigTest Phoenix folder under the application directory.
        /// </summary>
        protected string SIGTEST_RELATIVE_PATH = "\\SigTest Phoenix\\SigTestPhoenix.exe";
        /// <summary>
        /// ApplySettings writes its generated template to the application path plus this folder
        /// plus TEMPLATE_FILE.
        /// </summary>
        protected string TEMPLATE_PATH = "\\templates\\SigTemplate_Phoenix\\";
        protected string TEMPLATE_FILE = "Template.dat";
        /// <summary>
        /// Because Version defaults to "4_0", a generated template writes the Filter1Fp4 and
        /// Filter1Fz2 lines with a ';' prefix. A Version of "6_0" or higher would make them active.
        /// </summary>
        public double CTLEPole4 { get; set; } = 1e9;
        /// <summary>
        /// Another name for the inherited CTLEZero, so reads and writes through either name share
        /// one value. ApplySettings writes it as Filter1Fz1.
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
        /// These three values open every command line, for example PCIe 4_0 Card. A
        /// folder-qualified TemplateFile makes RunSigTest replace TestFlow.
        /// </summary>
        public string Technology { get; set; } = "PCIe";
        public string Version { get; set; } = "4_0";
        public string TestFlow { get; set; } = "Card";

        /// <summary>
        /// File named after /o and read by ComputeResult. With SigTestOutPath "lane3.out" it is the
        /// report path plus \lane3.out; otherwise the report path plus \SigTestResults.out.
        /// Assigning this property has no effect, because the setter is empty.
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
        /// When true, RunSigTest hands the started process and result path to
        /// WaitForSigtestProcesstoFinish rather than calling WaitForExit.
        /// </summary>
        private bool bKillSigtestWhenResultObtain { get; set; } = false;
        // Set reference waveform must be set for DM=TrSubCM
        public void SetReferenceWaveform(string strWaveformName)
        {

            // RunSigTest reads this only for the Preset_TestAC_SingleRun flow and fails if the
            // file is not present.
            SetProperty("RefWaveform", strWaveformName);
        }
        /// <summary>
        /// Marked obsolete with error set to true, so callers of this method fail to compile.
        /// </summary>
        [Obsolete("Old template settings no longer valid for SigTest Phoenix", true)]
        public void ApplySettings(bool bEyeDiagram)
        {
            string sTemplateFilePath = FWAppObj.GetAppPath() + TEMPLATE_PATH + TEMPLATE_FILE;

            string[] asDefaultLines;
            // A fresh template is built if TemplateFile does not exist or OverwriteTemplate is
            // true. Otherwise the existing template's values are patched in place.
            if (!File.Exists(TemplateFile) || OverwriteTemplate)
            {
                if (!Directory.Exists(FWAppObj.GetAppPath() + TEMPLATE_PATH))
                {
                    Directory.CreateDirectory(FWAppObj.GetAppPath() + TEMPLATE_PATH);
                }
                // The first character of Version decides the Fp4 and Fz2 lines. With "4_0", 4 is
                // below 6, so both lines are commented out with ';'. A non-digit first character
                // makes int.Parse throw.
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
                // Each line containing a key is replaced by "key = value" for the first matching
                // key in this order. For example, "Filter1Adc = 0" becomes "Filter1Adc = "
                // followed by CTLEGain. Substring matching also rewrites comment lines that name a
                // key, and FilterCount follows CTLE as 1 or 0.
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
                // TemplateFile is switched to the generated path, while the lines written came
                // from the former TemplateFile.
                TemplateFile = sTemplateFilePath;
            }

            File.WriteAllLines(sTemplateFilePath, asDefaultLines);
        }

        /// <summary>
        /// The first line of the result file supplies comma-separated column names, and every later
        /// line overwrites the values, leaving the last line's values. lResultItem and lResultValue
        /// are rebuilt with trimmed names and untrimmed values. A missing result file, for example
        /// after SigTest failed to start, raises AppFrameworkException.
        /// </summary>
        public void ComputeResult()
        {
            string sWaveformFilename = Path.GetFileName(WaveformFile);
            string sWaveformPath = Path.GetDirectoryName(WaveformFile);
            // The extension is everything from the first dot, so "lane3.v2.bin" gives ".v2.bin". A
            // name with no dot makes Substring throw.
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

            lResultItem = new List<string>();
            lResultValue = new List<string>();

            for (int i = 0; i < asFirstLine.Length; i++)
            {
                lResultItem.Add(asFirstLine[i].Trim());
                lResultValue.Add(asSecondLine[i]);

                // Aliases are inserted right after their source entry. "EH @ BER" is copied to
                // "Extrapolated Eye Height", and "EW @ BER" is stored as "Min Eye Width" times
                // 1e12, so 2E-11 becomes 20. That value is parsed with the invariant culture but
                // formatted with the current one.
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
        /// The keys RJ(S), RJ, TJ(S), TJ and DJ match regardless of case. Any other name goes
        /// unchanged to GetInternalResult.
        /// </summary>
        public string GetResult(string strItem)
        {
            string sResult = "";
            string sUIResult = GetInternalResult("Mean UI");
            if (String.IsNullOrEmpty(sUIResult))
            {
                DebugConsole.FWDebug.PrintLine("Null/invalid value for Mean UI");
            }
            // UIPeriod is 1 divided by Mean UI. Mean UI 1.25E-10 gives 8E9, so Extrapolated Jitter
            // 5E-12 gives TJ 0.04. An empty Mean UI sets UIPeriod to -1, which negates RJ and TJ.
            // A Mean UI that cannot be parsed throws here, before the switch runs.
            double UIPeriod = !String.IsNullOrEmpty(sUIResult)?1.0/double.Parse(GetInternalResult("Mean UI")):-1.0;
            // RJ(S), TJ(S) and DJ pass the stored strings through. RJ and TJ are parsed with the
            // current culture and multiplied by UIPeriod.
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
        /// Runs SigTest Phoenix once on WaveformFile and blocks until it ends. Any exception
        /// inside, including the missing reference waveform check, becomes the generic "Error in
        /// running sigtest". If the executable is missing, nothing runs and nothing is thrown;
        /// ComputeResult later reports the absent result file.
        /// </summary>
        public void RunSigTest()
        {
            try
            {
                SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_NOOPENFILEERRORBOX);
                string sWaveformFilename = Path.GetFileName(WaveformFile);
                string sWaveformPath = Path.GetDirectoryName(WaveformFile);

                // For "lane3.bin" the extension is ".bin", so the files cleared below are
                // lane3eye.png, lane3Transitioneye.png and lane3.html next to the waveform.
                // Replace changes every occurrence of that text in the name.
                string sWaveformFileDefaultExtension = sWaveformFilename.Substring(sWaveformFilename.IndexOf("."));

                string sSigTestEyeDiagramImagePath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, "eye.png");
                string sSigTestTransitionEyeDiagramImagePath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, "Transitioneye.png");
                string sSigTestReportPath = sWaveformPath + "\\" + sWaveformFilename.Replace(sWaveformFileDefaultExtension, ".html");
                // Earlier outputs, including the result file, are deleted so that ComputeResult
                // cannot read values left from a previous run.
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

                // LocalRun picks the copy under the application folder. Otherwise
                // SIGTEST_ABSOLUTE_PATH is used, which depends on SigVersion.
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
                     // A two-part TemplateFile such as "RXCal\Template.dat" or
                     // "RXCal/Template.dat" becomes TestFlow "RXCal" and TemplateFile
                     // "Template.dat", and both properties stay changed for later calls.
                     // Backslashes are tried first. Paths with three or more parts, such as full
                     // drive paths, are left unchanged.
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
                // Default command: PCIe 4_0 Card /t "Template.dat" /s "<waveform>" /o "<result
                // path>". For RXCal with CTLE enabled, /a and CTLEGain are inserted before /s.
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

                // This flow replaces the full argument string, so it has no /s, /o or /a. The
                // reference waveform follows /wrefd and WaveformFile follows /wtstd.
                if (TestFlow == "Preset_TestAC_SingleRun")
                {
                    string sRefWaveformFile = GetProperty("RefWaveform");
                    if (!File.Exists(sRefWaveformFile))
                    {
                        throw new AppFrameworkException("File " + sRefWaveformFile + " not found!");
                    }
                    processStartInfo.Arguments = Technology + " " + Version + " " + TestFlow + " /t \"" + TemplateFile + "\" /fs /wrefd \"" + sRefWaveformFile + "\" /wtstd \"" + WaveformFile + "\"";
                }
                // With UseShellExecute false, the executable is launched directly as a process
                // instead of through the Windows shell.
                processStartInfo.UseShellExecute = false;

                DebugConsole.FWDebug.PrintLine("Sigtest Command arguments:" + processStartInfo.Arguments);
                if (File.Exists(processStartInfo.FileName))
                {
                    DebugConsole.FWDebug.PrintLine("Executing sigtest\n");

                    Process p = Process.Start(processStartInfo);


                    // Otherwise WaitForExit blocks until SigTest Phoenix exits.
                    if (bKillSigtestWhenResultObtain)
                    {
                        WaitForSigtestProcesstoFinish(p, SigTestResultPath);
                    }
                    else
                    {
                        p.WaitForExit();
                    }
                }
                // Pauses one second before returning, whether or not SigTest was started.
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
                throw (new AppFrameworkException("Error in running sigtest"));
            }
        }


    }
}
