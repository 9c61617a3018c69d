/*
 * Configures the BERT and oscilloscope for receiver calibration and runs waveform-based eye
 * measurements. Framework properties decide the presets, sinusoidal-jitter frequencies and
 * embedding filters that these methods apply. GetSigTestMeasurement is the central path: it sizes
 * the acquisition from the data rate, captures one shot, saves the waveform and copies it locally
 * when needed, then runs a ParallelSigTest or ParallelSigTest6 against a template and returns one
 * parsed value. State shared across calls includes lRawChannel and lProcessChannel, which
 * SetupChannels may replace. It also includes strLastSigTestImage and oLastSigTestMeas from the
 * last measurement, and framework vars such as PreviousISIBoardTrace and EmbeddingAlreadyPrompted
 * that persist between tests. Nearly every branch is an exact string match on a FWAppObj property,
 * so spelling and case of those values matter.
 */
#region "Import namespace"

using AppFrameWork;
using AppFrameWork.DebugConsole;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EquipmentLib;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using IxraTra.TestImplementation;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq;


#endregion


namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        /// <summary>
        /// Does nothing unless GetBERTLib() matches the one BERT library compared here; for any
        /// other library the call is a no-op.
        /// </summary>
        public static void AddIntrinsicBUJ()
        {
            if (PCIECEMStandardCalMethod.GetBERTLib() == PCIECEMStandardCalMethod.AnritsuBERT)
            {
                FWAppObj.UpdateRunStats("Applying BUJ\n");
                // The equipment is looked up by the fixed name "BERT", not through BertID; the
                // as-cast yields null when that entry is not an IBertScope, and the next call
                // would then throw NullReferenceException.
                IBertScope pBert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
                // The three ID commands select the unit, module and port first, so the SOURce
                // jitter commands that follow apply to that selection; reordering them would send
                // the settings elsewhere.
                pBert.WriteCmd(":UENTry:ID 1");
                pBert.WriteCmd(":MODule:ID 4");
                pBert.WriteCmd(":PORT:ID 1");
                pBert.WriteCmd(":SOURce:JITTer:BUJ:BITRATE 2.0");
                pBert.WriteCmd(":SOURce:JITTer:BUJ:PRBS 31");
                pBert.WriteCmd(":SOURce:JITTer:BUJ:LPFilter M_200");
                // The amplitude is set only after bit rate, pattern and low-pass filter are
                // written, and the Rj filter is set last.
                pBert.SetBujInUI(0.08);
                SetRjFilter();

            }


        }

        /// <summary>
        /// Caches both instruments from their IDs; the as-casts leave BertScope or Scope null when
        /// the entry is missing or of another type.
        /// </summary>
        public void InitializeEquipmentObject()
        {
            BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;
            Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
        }

        /// <summary>
        /// Reads the ISI trace chosen by an earlier calibration from the result report and asks the
        /// operator to swap the board when it differs from the last one used. Gen3_8G and a
        /// CustomFinalISITrace of "True" skip the whole check.
        /// </summary>
        public void SetFinalISITrace()
        {
            try
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                    return;

                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                    return;

                string ISITrace = FWAppObj.GetVar("PreviousISIBoardTrace");
                string strTestTag = "FinalISICalibration";
                // Gen5/Gen6 take the value from the "DMOptimization" result, or from
                // FinalEyeCalibrationTestTag() when EyeCalibrationMethod is "Seasim"; every other
                // rate uses "FinalISICalibration".
                if(IsGen5Gen6())
                {
                    strTestTag = "DMOptimization";
                    if(FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                    {
                        strTestTag = FinalEyeCalibrationTestTag();
                    }
                }
                // Normalises the report text before formatting: "12.3 dB" becomes "12.3DB", then
                // "12.3", parses to 12.3 and formats as "12.30". A missing or non-numeric result
                // throws here and lands in the generic catch below.
                string newISITrace = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strTestTag, "Final ISI Trace", "").ToUpper().Replace(" ","").Replace("DB","")).ToString("F2");
                // The comparison is on strings, so the stored value must use the same F2 form; it
                // always does after the first run because the var is written from newISITrace. An
                // unset var never matches, so the first run always prompts.
                if (newISITrace != ISITrace)
                {
                    // Any answer other than "OK" stops the test as a user cancellation.
                    if (PromptISIChange("Please change ISI trace to " + newISITrace + " dB", "ISI trace", "OKCancel") != "OK")
                        throw new AppFrameworkUserStopException("User has cancelled the test.");

                }
                FWAppObj.UpdateRunStats("ISI Trace board: " + newISITrace + "\n");
                FWAppObj.SetVar("PreviousISIBoardTrace", newISITrace);

            }
            catch (AppFrameworkUserStopException e)
            {
                // User cancellation is rethrown here so the generic handler below cannot turn it
                // into the Yes/No prompt.
                throw e;
            }
            catch (Exception ex)
            {
                // Any other failure asks the operator; "No" aborts with AppFrameworkException,
                // "Yes" continues with PreviousISIBoardTrace unchanged.
                if (FWAppObj.ShowMessage("Unable to determine Best ISI Trace.\nPlease run Final ISI Calibration Search before this. Click Yes to continue or No to cancel test.", "Warning", "YesNo") == "No")
                    throw new AppFrameWork.AppFrameworkException("Unable to determine Best Compliance Load Board");
                
            }
        }

        /// <summary>
        /// Gen6_64G presets use the prefix "Q"; every other data rate uses "P".
        /// </summary>
        public static string PresetPreFix
        {
            get
            {
                string strPreFix = "P";
                if(FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    strPreFix = "Q";
                }
                return strPreFix;
            }
        }

        /// <summary>
        /// Builds the list of preset names to try. Rates other than Gen5/Gen6 get prefix 5 and 6;
        /// Gen5/Gen6 with an empty EyeCalMaxPreset get 6 and 7; otherwise it gives presets 0 to 9
        /// that lie inside the Min..Max range and are not in PresetToExclude.
        /// </summary>
        public static List<string> PresetChoice
        {
            get
            {
                string prefix = "P";
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    prefix = "Q";
                }

                if (IsGen5Gen6())
                {
                    if (FWAppObj.GetProperty("EyeCalMaxPreset") == "")
                        return new List<string>() { prefix + "6", prefix + "7" };
                    else
                    {
                        List<string> lTx = new List<string>();
                        for (int i = 0; i < 10; i++)
                        {
                            // Min and max are parsed by removing the current prefix, for example
                            // "P3" gives 3. A value carrying the other prefix or no number makes
                            // int.Parse throw out of the getter.
                            if (i < int.Parse(FWAppObj.GetProperty("EyeCalMinPreset").Replace(prefix, "")))
                            {
                                continue;
                            }
                            if (i > int.Parse(FWAppObj.GetProperty("EyeCalMaxPreset").Replace(prefix, "")))
                            {
                                continue;
                            }

                            string strPresetToExclude = FWAppObj.GetProperty("PresetToExclude");
                            string[] strExclude = strPresetToExclude.Split(new char[] { ',' });
                            // skip stays true while the preset is kept; a match in the
                            // comma-separated exclusion list sets it false and the preset is
                            // passed over. Example: range P3..P6 with PresetToExclude "P4, P5"
                            // yields P3 and P6, since each entry is trimmed.
                            bool skip = true;
                            try
                            {
                                for (int j = 0; j < strExclude.Length; j++)
                                {
                                    if (strExclude[j].Trim() == prefix + i.ToString())
                                    {
                                        skip = false;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                FWAppObj.UpdateRunStats("Input Error for Preset to Exclude. No presets are excluded.\n");
                            }


                            if (!skip)
                                continue;

                            lTx.Add(prefix + i.ToString());
                        }


                        // When range and exclusions leave nothing, the list falls back to
                        // EyeCalMinPreset alone. Reading this getter then also writes
                        // EyeCalMaxPreset to that same value, a side effect later reads will see.
                        if (lTx.Count == 0)
                        {
                            lTx.Add(FWAppObj.GetProperty("EyeCalMinPreset"));
                            FWAppObj.SetProperty("EyeCalMaxPreset", FWAppObj.GetProperty("EyeCalMinPreset"));
                        }
                        return lTx;
                    }
                }
                else
                    return new List<string>() { prefix + "5", prefix + "6" };
            }
        }

        /// <summary>
        /// Builds the lookup key from DataRate and SjFrequency: "Gen5_32G" with "SJ_10Mhz" gives
        /// "Gen5_32G_SJ_10Mhz", which returns 10e6. Only Gen6_64G has a 400khz entry; any
        /// combination not listed throws KeyNotFoundException.
        /// </summary>
        public static double GetSjFrequency()
        {
            Dictionary<string, double> ht = new Dictionary<string, double>();
            string strFrequency = FWAppObj.GetProperty("SjFrequency");
            ht["Gen4_16G_SJ_33khz"] = 33000;
            ht["Gen4_16G_SJ_1Mhz"] = 1e6;
            ht["Gen4_16G_SJ_10Mhz"] = 10e6;
            ht["Gen4_16G_SJ_100Mhz"] = 100e6;

            ht["Gen5_32G_SJ_33khz"] = 33000;
            ht["Gen5_32G_SJ_1Mhz"] = 1e6;
            ht["Gen5_32G_SJ_10Mhz"] = 10e6;
            ht["Gen5_32G_SJ_100Mhz"] = 100e6;

            ht["Gen6_64G_SJ_33khz"] = 33000;
            ht["Gen6_64G_SJ_400khz"] = 400000;
            ht["Gen6_64G_SJ_1Mhz"] = 1e6;
            ht["Gen6_64G_SJ_10Mhz"] = 10e6;
            ht["Gen6_64G_SJ_100Mhz"] = 100e6;

            ht["Gen3_8G_SJ_33khz"] = 33000;
            ht["Gen3_8G_SJ_1Mhz"] = 1e6;
            ht["Gen3_8G_SJ_10Mhz"] = 10e6;
            ht["Gen3_8G_SJ_100Mhz"] = 100e6;
            return ht[FWAppObj.GetProperty("DataRate") + "_" + strFrequency];
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless overload above, because C# prefers
        /// the candidate that needs no default arguments. This one is reached only with an explicit
        /// argument, including an explicit null.
        /// </summary>
        public static double GetSjFrequency(string strFrequency = null)
        {

            Dictionary<string, double> ht = new Dictionary<string, double>();
            ht["Gen5_32G_SJ_33khz"] = 33000;
            ht["Gen5_32G_SJ_1Mhz"] = 1e6;
            ht["Gen5_32G_SJ_10Mhz"] = 10e6;
            ht["Gen5_32G_SJ_100Mhz"] = 100e6;

            ht["Gen6_64G_SJ_33khz"] = 33000;
            ht["Gen6_64G_SJ_400khz"] = 400000;
            ht["Gen6_64G_SJ_1Mhz"] = 1e6;
            ht["Gen6_64G_SJ_10Mhz"] = 10e6;
            ht["Gen6_64G_SJ_100Mhz"] = 100e6;

            ht["Gen4_16G_SJ_33khz"] = 33000;
            ht["Gen4_16G_SJ_1Mhz"] = 1e6;
            ht["Gen4_16G_SJ_10Mhz"] = 10e6;
            ht["Gen4_16G_SJ_100Mhz"] = 100e6;
            ht["Gen3_8G_SJ_33khz"] = 33000;
            ht["Gen3_8G_SJ_1Mhz"] = 1e6;
            ht["Gen3_8G_SJ_10Mhz"] = 10e6;
            ht["Gen3_8G_SJ_100Mhz"] = 100e6;

            if (strFrequency == null)
            {
                return ht[FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency")];
            }

            // The argument must be the full key with the data rate, for example
            // "Gen6_64G_SJ_400khz" gives 400000; a frequency name alone such as "SJ_1Mhz" throws
            // KeyNotFoundException.
            return ht[strFrequency];
        }

        /// <summary>
        /// Loads one transfer-function file onto each listed channel, only for the scope library
        /// compared first. Any exception is caught and discarded, so the caller gets no sign that
        /// loading failed.
        /// </summary>
        public void ApplyEmbedding(List<string> Channel, string strFile)
        {
            try
            {
                if (GetScopeLib() == AgilentScope)
                {
                    IOscilloscope pScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    pScope.Wait();
                    // The scope is waited on and given a further two seconds before the first
                    // channel is configured.
                    Thread.Sleep(2000);

                    for (int i = 0; i < Channel.Count; i++)
                    {
                        string strChannel = Channel[i];
                        string strLocalFile = strFile;

                        // The extension picks the mode: ".tf2" selects PORT2; anything else
                        // selects PORT4, with ".tf4" appended when missing, so "Fixture" becomes
                        // "Fixture.tf4".
                        bool is2ports = false;
                        if (strFile.ToUpper().EndsWith(".TF2"))
                        {
                            is2ports = true;
                        }
                        else
                        {
                            if (!strFile.ToUpper().EndsWith(".TF4"))
                                strLocalFile = strFile + ".tf4";
                        }

                        // A bare name is resolved under the scope's saved-file path in a
                        // "TransferFunction" folder. A name containing ":" is taken as a full path
                        // and used exactly as passed, without the ".tf4" that may have been added
                        // to strLocalFile.
                        string strFileName = Path.Combine(Path.Combine(((TestEquipmentObj.Equipment)pScope).GetSavedFilePath(), "TransferFunction"), strLocalFile);
                        if (strFile.Contains(":"))
                        {
                            strFileName = strFile;
                        }

                        // Each command is followed by an error-queue query and a one-second pause;
                        // the query reply is not inspected, so a rejected command goes unnoticed.
                        pScope.WriteCmd(":" + strChannel + ":ISIM:DEL ON");
                        pScope.Query(":SYSTEM:ERR? STR");
                        Thread.Sleep(1000);

                        if (is2ports)
                            pScope.WriteCmd(":" + strChannel + ":ISIM:STAT PORT2");
                        else
                            pScope.WriteCmd(":" + strChannel + ":ISIM:STAT PORT4");

                        pScope.Query(":SYSTEM:ERR? STR");
                        Thread.Sleep(1000);

                        pScope.WriteCmd(":" + strChannel + ":ISIM:APPL '" + strFileName + "'");
                        pScope.Query(":SYSTEM:ERR? STR");
                        Thread.Sleep(1000);

                        pScope.Wait();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Falls back to the default filter name unless ChannelPlusDeembedding is set. ".flt" is
        /// added when the name does not end in "FLT" in any case, so "myPlus" becomes "myPlus.flt".
        /// Any exception also returns the default.
        /// </summary>
        public static string GetATIPlusDeembeddingFile()
        {
            string filename = "TP1ChannelDeEmbedSingPlus.flt";
            try
            {
                if (FWAppObj.GetProperty("ChannelPlusDeembedding") != "")
                {
                    string strFile = FWAppObj.GetProperty("ChannelPlusDeembedding");
                    if (!strFile.ToUpper().EndsWith("FLT"))
                    {
                        strFile += ".flt";
                    }
                    filename = strFile;
                }
            }
            catch (Exception e)
            { }
            return filename;
        }

        /// <summary>
        /// Same rules as the plus file, read from ChannelMinusDeembedding.
        /// </summary>
        public static string GetATIMinusDeembeddingFile()
        {
            string filename = "TP1ChannelDeEmbedSingMinus.flt";
            try
            {
                if (FWAppObj.GetProperty("ChannelMinusDeembedding") != "")
                {
                    string strFile = FWAppObj.GetProperty("ChannelMinusDeembedding");
                    if (!strFile.ToUpper().EndsWith("FLT"))
                    {
                        strFile += ".flt";
                    }
                    filename = strFile;
                }
            }
            catch (Exception e)
            { }
            return filename;
        }

        /// <summary>
        /// Points arbitrary filters 2 and 3 at the plus and minus files. The path is plain
        /// concatenation of the saved-file path, "SParam\" and the name, so the saved path must
        /// already end with a separator.
        /// </summary>
        public static void ApplyBeltaraATIDeembedding()
        {
            IOscilloscope pScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");
            pScope.WriteCmd("MATHArbflt2:FILepath \"" + ((TestEquipmentObj.Equipment)pScope).GetSavedFilePath() + @"SParam\" + GetATIPlusDeembeddingFile() + "\"");
            pScope.WriteCmd("MATHArbflt3:FILepath \"" + ((TestEquipmentObj.Equipment)pScope).GetSavedFilePath() + @"SParam\" + GetATIMinusDeembeddingFile() + "\"");
        }

        /// <summary>
        /// Returns at once unless ApplyEmbedding is exactly "True"; after that the embed file comes
        /// from the key chosen by DeviceType.
        /// </summary>
        public void ApplyPCIECableEmbed()
        {
            IOscilloscope pScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

            if (FWAppObj.GetProperty("ApplyEmbedding") != "True")
                return;

            string strKey = "System_EmbbedFile";

            if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                strKey = "AIC_EmbbedFile";

            // Given the early return, the confirmation is reached when the selected key holds
            // "DoNothing".
            if (FWAppObj.GetProperty("ApplyEmbedding") == "False" || FWAppObj.GetProperty(strKey) == "DoNothing")
            {
                // EmbeddingAlreadyPrompted is set on both answers, so the question is asked at
                // most once while that var persists.
                if (FWAppObj.GetVar("EmbeddingAlreadyPrompted") != "True")
                {
                    if (FWAppObj.ShowMessage("You have configured not to apply Fixture DeEmbedding. Are you sure you want to continue?", "DeEmbed", "YesNo") == "No")
                    {
                        FWAppObj.SetVar("EmbeddingAlreadyPrompted", "True");
                        throw new AppFrameworkUserStopException("User has cancelled the test.");
                    }
                    FWAppObj.SetVar("EmbeddingAlreadyPrompted", "True");
                }
            }

            // For this scope library the embed file goes through ApplyEmbedding on CHAN1 only.
            if (GetScopeLib() == AgilentScope)
            {
                string strFile = FWAppObj.GetProperty(strKey);
                List<string> controlChannels = new List<string>();
                controlChannels.Add("CHAN1");
                ApplyEmbedding(controlChannels, strFile);
            }
            else if (GetScopeLib() == BeltaraScope)
            {
                string strFile = FWAppObj.GetProperty(strKey);
                // The embed file always gets ".flt" appended here, unlike the de-embedding files,
                // whose extension is checked first.
                pScope.WriteCmd("MATHArbflt1:FILepath \"" + ((TestEquipmentObj.Equipment)pScope).GetSavedFilePath() + @"SParam\" + strFile + ".flt\"");

                // With dual inputs, ch1 and ch2 each pass through their own de-embedding filter as
                // Math2 and Math3; Math1 then applies the embed filter to their average for the
                // "CMCalibration" tag, to their sum when the plus file is "sdlaTp1DIFFSrc1", and
                // to their difference otherwise.
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    ApplyBeltaraATIDeembedding();
                    pScope.WriteCmd("Math2:Define \"arbflt2(ch1)\"");
                    pScope.WriteCmd("Math3:Define \"arbflt3(ch2)\"");

                    if (FWAppObj.GetCurrentTestTag() == "CMCalibration")
                    {
                        pScope.WriteCmd("Math1:Define \"arbflt1(Math2+Math3)/2\"");
                    }
                    else
                    {
                        if (FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                            pScope.WriteCmd("Math1:Define \"arbflt1(Math2+Math3)\"");
                        else
                            pScope.WriteCmd("Math1:Define \"arbflt1(Math2-Math3)\"");

                    }
                }
                else
                {
                    // Otherwise ch1 and ch3 are combined directly as average or difference; the
                    // embed filter set on arbflt1 above is not referenced by these definitions.
                    if (FWAppObj.GetCurrentTestTag() == "CMCalibration")
                    {
                        pScope.WriteCmd("Math1:Define \"(ch1+ch3)/2\"");
                    }
                    else
                    {
                        pScope.WriteCmd("Math1:Define \"(ch1-ch3)\"");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value for Name from Template_&lt;Gen4SigTestVersion&gt;.txt in the
        /// SigTestPathSetup folder. The first line of the form "Name = value" whose trimmed key
        /// matches wins; a missing file, any read error or no match returns "".
        /// </summary>
        static public string GetSigTemplate(string Name)
        {

            string strTemplateVersion = "4.0.23";
            strTemplateVersion = FWAppObj.GetProperty("Gen4SigTestVersion");
            
            StreamReader file = null;
            try
            {
                
                file = new StreamReader(FWAppObj.GetAppPath() + "\\SigTestPathSetup\\Template_" + strTemplateVersion + ".txt");
                while (file.Peek() != -1)
                {
                    string line = file.ReadLine();
                    if (string.IsNullOrEmpty(line))
                        continue;
                    // A line splits into exactly two tokens only when it holds one '='. Example:
                    // "EyeMask = mask.dat" returns "mask.dat", while a value that itself contains
                    // '=' is skipped.
                    string[] tokens = line.Split(new char[] { '=' });

                    FWDebug.Print(line);
                    if (tokens != null)
                    {
                        if (tokens.Length == 2)
                        {

                            if (tokens[0].Trim() == Name)
                            {

                                return tokens[1].Trim();

                            }
                        }
                    }

                }
               
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Runs on the early return as well as on failure, so the reader is released on
                // every path.
                if(file!=null)
                {
                    file.Close();
                    file.Dispose();
                }
            }
            return "";
        }

        /// <summary>
        /// SetupChannels runs first so lProcessChannel reflects the dual-channel setup before
        /// AutoSet uses it. Errors from any step, including the base action, are logged to run
        /// stats and not rethrown.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            try
            {
                SetupChannels();
               IOscilloscope pScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");
                if (GetScopeLib() == AgilentScope)
                {
                    IOscilloscope pScopeTmp = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);

                    // Averaging is turned off for this library before any AutoSet runs.
                    pScope.WriteCmd(":ACQuire:AVERage 0");
                }

                // A full AutoSet runs on the first processed channel only when FastAutoScale is
                // false and at least one processed channel exists; the base action follows in both
                // cases.
                if (!this.FastAutoScale)
                {
                    if (lProcessChannel.Count > 0)
                    {
                        pScope.Wait();
                        pScope.AutoSet(lProcessChannel[0]);
                    }
                }
                base.ActionAfterAutoScale();
            }
            catch (Exception ex)
            {
                FWAppObj.UpdateRunStats("ActionAfterAutoScale Error: " + ex.Message + "\n");
            }
        }


        /// <summary>
        /// Uses a direct cast, so equipment that is not an IBertScope throws InvalidCastException
        /// rather than giving null.
        /// </summary>
        public void TurnOnData()
        {
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).TurnOnData(true);
        }

        /// <summary>
        /// Runs SigTest.exe from the application folder with the given argument string and no
        /// window; output goes to the console only, not to run stats.
        /// </summary>
        private void ExecuteCommand(string command)
        {
            int exitCode;
            ProcessStartInfo ProcessInfo;
            Process Process;

            string redistPath = FWAppObj.GetAppPath() + @"\SigTest\SigTest.exe";
            ProcessInfo = new ProcessStartInfo(redistPath, command);
            ProcessInfo.CreateNoWindow = true;
            ProcessInfo.UseShellExecute = false;
            ProcessInfo.RedirectStandardError = true;
            ProcessInfo.RedirectStandardOutput = true;

            Process = Process.Start(ProcessInfo);
            // Blocks until SigTest exits. Both streams are read before WaitForExit so SigTest is not
            // left blocked on a full pipe. Output is only logged, and the exit code does not change
            // the result.
            System.Threading.Tasks.Task<string> errorTask = Process.StandardError.ReadToEndAsync();
            string output = Process.StandardOutput.ReadToEnd();
            string error = errorTask.Result;
            Process.WaitForExit();
            exitCode = Process.ExitCode;

            Console.WriteLine("output>>" + (String.IsNullOrEmpty(output) ? "(none)" : output));
            Console.WriteLine("error>>" + (String.IsNullOrEmpty(error) ? "(none)" : error));
            Console.WriteLine("ExitCode: " + exitCode.ToString(), "ExecuteCommand");
            Process.Close();
        }
        /// <summary>
        /// The name joins test tag, data rate and SJ setting, for example
        /// "FinalEyeCalibration_Gen5_32G_SJ_10Mhz_Waveform", and CHAN1 is always the channel saved.
        /// </summary>
        public void SaveWaveform()
        {
            IOscilloscope pScope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            pScope.SaveWaveformFile("CHAN1", FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_Waveform");
        }

        public override void ActionAfterResultMatch()
        {
            // The base action runs first, then the waveform is saved for each matched result.
            base.ActionAfterResultMatch();
            SaveWaveform();
        }

        /// <summary>
        /// Replaces the channel lists only for the two scope libraries checked and only when the
        /// ScopeLib property names the dual-channel variant: raw channels 1 and 2, processed
        /// channel "FUNC1". In every other case the lists keep their previous values.
        /// </summary>
        public void SetupChannels()
        {
            if (GetScopeLib() == AgilentScope || GetScopeLib() == RemoteKeysightScope)
            {
                if (FWAppObj.GetProperty("ScopeLib") == "KeysightDualChannelScope")
                {
                    lRawChannel = new List<int> { 1, 2 };
                    lProcessChannel = new List<string> { "FUNC1" };
                }
            }
        }

        /// <summary>
        /// Returns the screenshot path from the last measurement; it is "" after a run that failed,
        /// because each measurement clears it at the start.
        /// </summary>
        public string GetLastSigTestImage()
        {
            return strLastSigTestImage;
        }

        /// <summary>
        /// Captures one waveform and returns the numeric result named by strMeasurementType. The
        /// result object is cleared first, so a failed call leaves no stale result behind.
        /// </summary>
        public double GetSigTestMeasurement(string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength, string refWaveform = null, bool captureNoise=false, string strMeasurementType2="")
        {
            try
            {
                oLastSigTestMeas = null;
                strLastSigTestImage = "";


                FWAppObj.UpdateRunStats("Initializing Sigtest\n");

                IOscilloscope pScope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;


                // The capture window spans dUILength unit intervals. If GetDataRate() returns 32e9
                // and dUILength is 2e6, the window is 6.25e-5 s, set as 6.25e-6 s per division
                // over ten divisions.
                double horizontalScalePerDiv = (1.0 / GetDataRate()) * dUILength;

                pScope.SetHorizontalScalePerDiv(horizontalScalePerDiv / 10);

                
                // The target is six samples per unit interval, 1.92e11 at 32e9.
                double samplesPerSecond = GetDataRate() * 6;

                
                pScope.SetSampleRate(samplesPerSecond);

                
                double sampleRate = pScope.GetSampleRate();
                

                pScope.SetBandwidth(ScopeBandwidth);

                
                // Record length uses the sample rate read back from the scope, so it matches what
                // the instrument accepted. Example: 1.92e11 times 6.25e-5 s gives 1.2e7 points.
                pScope.SetRecordLength((long)(sampleRate * horizontalScalePerDiv));
                

                pScope.SetSampleRate(samplesPerSecond);

                
                pScope.SetBandwidth(ScopeBandwidth);
                

                pScope.RunSingle();
                
                System.Threading.Thread.Sleep(1000);
                pScope.Wait();
                System.Threading.Thread.Sleep(1000);

                // This library also gets a forced trigger and a second wait before the waveform is
                // saved.
                if (GetScopeLib() == BeltaraScope)
                {
                    pScope.WriteCmd("TRIGGER FORCE");
                    System.Threading.Thread.Sleep(1000);
                    pScope.Wait();
                }
            
                string strwaveformpath = FWAppObj.GetAppAppDataPath() + "\\WaveformData\\";
                string strwaveformfile = "TempWaveform";
                string strwaveformfileremote = "";

                if (!Directory.Exists(strwaveformpath))
                {
                    Directory.CreateDirectory(strwaveformpath);
                }
                // Every file whose name contains "TempWaveform" in any case is deleted first, so
                // an earlier capture cannot pass the File.Exists check below.
                string[] files = Directory.GetFiles(strwaveformpath);

                for (int i = 0; i < files.Length; i++)
                {
                    string fileName = System.IO.Path.GetFileName(files[i]);
                    if (fileName.ToUpper().Contains(strwaveformfile.ToUpper()))
                    {
                        File.Delete(files[i]);
                    }
                }

                FWAppObj.UpdateRunStats("Saving waveform file.\n");
                try
                {
                    string strFile = "TempWaveform";
                    // The extension is chosen by scope library name; libraries not listed save
                    // "TempWaveform" with no extension.
                    if (GetScopeLib() == "AgilentScope")
                    {
                        if (!strFile.ToLower().EndsWith(".bin"))
                            strFile += ".bin";
                    }
                    else if (GetScopeLib() == "BeltaraDPOJETScope")
                    {
                        if (!strFile.ToLower().EndsWith(".wfm"))
                            strFile += ".wfm";
                    }
                    else if (GetScopeLib() == "TalterioScope")
                    {
                        if (!strFile.ToLower().EndsWith(".trc"))
                            strFile += ".trc";
                    }



                    // The path is handed to the scope, which returns the path it actually saved
                    // under.
                    strwaveformfile = @"C:\Temp\"+strFile;

                    bool isLocalScope = false;
                    string strScopeAddress = FWAppObj.GetProperty("ScopeEquipmentAddress");
                    if (strScopeAddress.ToUpper().Contains("LOCALHOST") || strScopeAddress.Contains("127.0.0.1") || strScopeAddress.ToUpper().Contains("GPIB"))
                    {
                        isLocalScope = true;
                    }

                    string strSavedFile = pScope.SaveWaveformFile(lProcessChannel[0], strwaveformfile);
                    FWDebug.PrintLine("\n" + strSavedFile + " saved on Scope\n");
                    RemoteClient remoteClient = new RemoteClient();
                    if (!isLocalScope)
                    {
                        string strDestination = strwaveformpath + strFile;
                        FWDebug.PrintLine("Destination: " + strDestination + "\n");
                        strwaveformfileremote = remoteClient.CopyRemoteFile(FWAppObj.GetProperty("RemoteProxyIP"),
                            FWAppObj.GetProperty("RemoteProxyPort"), strSavedFile, strDestination, false);
                        FWDebug.PrintLine(strwaveformfileremote + " Transfered\n");
                    }
                    else
                    {
                        strwaveformfileremote = strSavedFile;
                    }

                }
                catch(Exception e)
                {
                    // Save or copy errors are only printed; the File.Exists check below turns them
                    // into one capture error.
                    FWDebug.PrintLine("error: " + e.Message + "\n" + e.StackTrace);
                }
                if(!File.Exists(strwaveformfileremote))
                {
                    throw new Exception("Error in capturing waveform during Sigtest measurement");
                }

                string strNoiseWaveformFile = "";
            
                // Picks a stored noise waveform by the first raw channel's vertical scale in mV,
                // rounded to a multiple of five. Example: 0.0234 V/div gives 23.4, then 4.68,
                // rounds to 5, so "..._25mV". Math.Round rounds halves to even, so 12.5 mV gives
                // 2.5, then 2, so 10.
                if(captureNoise)
                {
                    if(GetScopeLib() == AgilentScope)
                    {
                    
                        double scale = pScope.GetVerticalScalePerDiv(lRawChannel[0]) * 1000;
                        double truncScale = Math.Round(scale / 5) * 5;
                        FWAppObj.UpdateRunStats("Noise Waveform: scope_intrinsic_noise_" + ((int)truncScale).ToString() + "mV.\n");
                        strNoiseWaveformFile = FWAppObj.GetAppPath() + "\\AppData\\NoiseWaveform\\scope_intrinsic_noise_" + ((int)truncScale).ToString() + "mV.bin";
                    }
                    else if (GetScopeLib() == BeltaraScope)
                    {
                        double scale = pScope.GetVerticalScalePerDiv(lRawChannel[0]) * 1000;
                        double truncScale = Math.Round(scale / 5) * 5;
                        FWAppObj.UpdateRunStats("Noise Waveform: scope_intrinsic_noise_" + ((int)truncScale).ToString() + "mV.\n");
                        strNoiseWaveformFile = FWAppObj.GetAppPath() + "\\AppData\\NoiseWaveform\\scope_intrinsic_noise_" + ((int)truncScale).ToString() + "mV.wfm";
                    }

                    // Other scope libraries leave the name empty, which never exists, so capturing
                    // noise with them always stops the test here.
                    if(!File.Exists(strNoiseWaveformFile))
                    {
                        FWAppObj.ShowMessage("Please run the Noise waveform acquisition first.", "", "OK");
                        throw new AppFrameworkException("Test Stopped. Please run the Noise waveform acquisition first.");
                    }
                }
                ISigTestMethod sigtest = null;
                // ParallelSigTest6 gets its Version from the data rate; Gen3_8G leaves Version
                // unset.
                if (IsSigTest6)
                {
                    sigtest = new ParallelSigTest6();
                    if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                    {
                        ((ParallelSigTest6)sigtest).Version = "4_0";

                    }
                    else if (FWAppObj.GetProperty("DataRate").Contains("Gen5_32G"))
                    {
                        ((ParallelSigTest6)sigtest).Version = "5_0";
                    }
                    else if (FWAppObj.GetProperty("DataRate").Contains("Gen6_64G"))
                    {
                        ((ParallelSigTest6)sigtest).Version = "6_0";
                    }
                }
                else
                {
                    sigtest = new ParallelSigTest();
                }

                // A reference waveform is applied only when the path is given and the file exists;
                // otherwise it is ignored without notice.
                if (refWaveform != null)
                {
                    if (File.Exists(refWaveform))
                    {
                        sigtest.SetReferenceWaveform(refWaveform);
                    }
                }


                // Each generation has a default SigVersion that a non-empty version property
                // replaces; Gen5/Gen6 read the property named by GetSigtestPropertyName().
                if (FWAppObj.GetProperty("DataRate").Contains("Gen4_16G"))
                {
                    sigtest.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty("Gen4SigTestVersion") != "")
                    {
                        sigtest.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen4SigTestVersion"));
                    }
                }
                else if (IsGen5Gen6())
                {
                    sigtest.SetProperty("SigVersion", "SigTest 4.0.19");
                    if (FWAppObj.GetProperty(GetSigtestPropertyName()) != "")
                    {
                        sigtest.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty(GetSigtestPropertyName()));
                    }
                }
                else
                {
                    sigtest.SetProperty("SigVersion", "SigTest 3.2.11");
                    if (FWAppObj.GetProperty("Gen3SigTestVersion") != "")
                    {
                        sigtest.SetProperty("SigVersion", "SigTest " + FWAppObj.GetProperty("Gen3SigTestVersion"));
                    }
                }

                FWAppObj.UpdateRunStats("Sigtest template:" + TemplateFile + "\n");


                sigtest.SetWaveformFile(strwaveformfileremote);
                // Noise is set through a cast to ParallelSigTest6, so captureNoise with IsSigTest6
                // false throws InvalidCastException, which the catch below rewraps.
                if(captureNoise)
                {
                    ((ParallelSigTest6)sigtest).NoiseWavefrom = strNoiseWaveformFile;
                }
                // Waveform and noise are set before the template loads. Rj choice, value and data
                // rate follow, and the run happens only after all of them.
                sigtest.LoadSetup(TemplateFile);
                sigtest.UseFixedRj(SpecifyRj);
                sigtest.FixedRjValue(dRjValue);
                FWAppObj.UpdateRunStats("Running SigTest\n");
                sigtest.SetDataRate(GetDataRate());
                sigtest.RunSigTest();
                strLastSigTestImage = sigtest.GetScreenshots();
                GC.Collect();
                if (!string.IsNullOrEmpty(strLastSigTestImage))
                {
                    FWAppObj.LiveUpdateImage("SigTest Screenshots", strLastSigTestImage);
                }
                // ComputeResult runs after the screenshots are published and before any GetResult
                // call.
                sigtest.ComputeResult();
                FWAppObj.UpdateRunStats("Sigtest completed\n");

                // Results arrive as strings; non-numeric text throws and leaves as
                // AppFrameworkException. SigTestdResult2 is updated only when a second measurement
                // is named, otherwise it keeps its earlier value.
                double dResult = double.Parse(sigtest.GetResult(strMeasurementType));
                if (strMeasurementType2 != "")
                {
                    double dResult2 = double.Parse(sigtest.GetResult(strMeasurementType2));
                    this.SigTestdResult2 = dResult2;
                }
                oLastSigTestMeas = sigtest;
                FWDebug.PrintLine("Sigtest result=" + dResult.ToString());
                return dResult;
            }
            catch (AppFrameworkUserStopException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure leaves this method as AppFrameworkException, keeping only
                // the message.
                throw new AppFrameWork.AppFrameworkException(ex.Message);
            }
        }

        /// <summary>
        /// Chooses the measurement by data rate and dispatches to the serial or parallel runner.
        /// Gen6_64G asks for "EH_23|EW_23", Gen3_8G for composite eye height plus minimum eye width
        /// on the serial path, and other rates for extrapolated eye height.
        /// </summary>
        public List<double> GetEWEHSigTestMeasurement(string TemplateFile, bool SpecifyRj = false, double dRjValue = 0, double dUILength = 2e6, bool bAcquire=true)
        {

            // The cancel checkpoint is set before any measurement starts.
            FWAppObj.SetCheckCancelPoint();
            string strLaneMeasurement = "Extrapolated Eye Height";
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                strLaneMeasurement = "EH_23|EW_23";
            }
            if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                strLaneMeasurement = "Composit Eye Height";
            if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                return GetNSigTestMeasurements(strLaneMeasurement + "|Min Eye Width", TemplateFile, SpecifyRj, dRjValue, dUILength,true);
            else
            {
                
                string strMeas = strLaneMeasurement;
                if (FWAppObj.GetProperty("ParellelSigTestRun") == "True")
                {
                    // SigTestAcquisition must parse as an integer or FormatException escapes. For
                    // the two eye-calibration tags, EHEWSigTestN replaces it when it parses;
                    // otherwise the first value stays.
                    int nacq = int.Parse(FWAppObj.GetProperty("SigTestAcquisition"));
                    if (FWAppObj.GetCurrentTestTag() == "DMOptimization" || FWAppObj.GetCurrentTestTag() == "FinalEyeCalibration")
                    {
                        try
                        {
                            nacq = int.Parse(FWAppObj.GetProperty("EHEWSigTestN"));
                        }
                        catch (Exception ex)
                        { }
                    }
                    // Only this parallel path passes bAcquire; both serial calls pass true.
                    return GetNSigTestMeasurementsParellel(strMeas, TemplateFile, SpecifyRj, dRjValue, dUILength, nacq, bAcquire);
                }
                else
                {
                    return GetNSigTestMeasurements(strMeas, TemplateFile, SpecifyRj, dRjValue, dUILength,true);
                }

            }
        }


        /// <summary>
        /// Gen3_8G gives "Composit Eye Height|Min Eye Width" and every other rate gives
        /// "Extrapolated Eye Height|Min Eye Width". It has no Gen6_64G case and always includes the
        /// width.
        /// </summary>
        public string SigTestDefaultEyeMeasString()
        {
            string strLaneMeasurement = "Extrapolated Eye Height";
            if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                strLaneMeasurement = "Composit Eye Height";
            return strLaneMeasurement + "|Min Eye Width";
        }
    }
}
