/*
 * Turns a scope-captured PCIe step response into Seasim eye results. AcquireStepSignal runs an
 * averaged acquisition, and CaptureStepWaveform trims the record into a two-column time/voltage
 * file. Seasim or SeasimEQEstimate then copy that file into the Seasim folder, write a .config
 * through GenerateConfig, and run the simulator locally or through a remote proxy. Results are
 * read back from the output the run writes: eye height and width, or the adapted DC gain. Nearly
 * every choice reads FWAppObj string properties at call time, chiefly DataRate and SeasimVersion.
 * GenerateConfig stores the DC gain in iStartEQ and iEndEQ, which GetEQRangeString reads
 * afterwards.
 */
using FenvoDex;
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using EquipmentLib;
using System.IO;
using System.Xml.Serialization;
using System.Threading;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// Holds per-run settings as public fields that the capture and simulation methods read:
    /// equipment ids, device type and processing channel. Some methods also write these fields.
    /// GenerateConfig overwrites iStartEQ and iEndEQ, and Seasim and SeasimEQEstimate overwrite
    /// LogPrefix. Overlapping calls on one instance therefore share and overwrite the same values.
    /// </summary>
    public class PCIESeasimMeas
    {
        /// <summary>
        /// Values that PCIE_Generation returns. DefaultTemplate, GetDataRate and GetEQRangeString
        /// compare against these fields. GenerateConfig, Seasim and SeasimEQEstimate instead test
        /// the DataRate property directly against the literal "Gen6_64G".
        /// </summary>
        public static string PCIeGen4 = "Gen4_16G";
        public static string PCIeGen5 = "Gen5_32G";
        public static string PCIeGen6 = "Gen6_64G";
        public String PCIE_Generation
        {
            get
            {
                // Matching is exact and case-sensitive. Any other DataRate, including an empty or
                // unknown value, is reported as Gen4, which selects the Gen4 template and the 16e9
                // rate in GetDataRate.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                    return PCIeGen6;
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                    return PCIeGen5;
                else
                    return PCIeGen4;
            }
        }
        // Capture and Post Processing 
        
        /// <summary>
        /// Indentify if the steps are from low preset with Rx.
        /// </summary>
        public int iStartEQ = -05;

        /// <summary>
        /// Indentify if the steps are from low preset with Rx.
        /// </summary>
        public int iEndEQ = -15;

        /// <summary>
        /// Allow bypass post-processing
        /// </summary>
        public bool isByPassAcquisition = false;

        /// <summary>
        /// Overwrite using property value
        /// </summary>
        public bool OverWriteMultiplier = false;

        /// <summary>
        /// User Input
        /// </summary>
        public String DeviceType = "";

        /// <summary>
        /// Upstream embedding file
        /// </summary>
        public String UpstreamEmbeddingFile = "";

        /// <summary>
        /// Downstream embedding file
        /// </summary>
        public String DownStreamEmbeddingFile = "";

        /// <summary>
        /// Package already embedded
        /// </summary>
        public bool EmbedPackage = false;

        /// <summary>
        /// Equipment id of the BERT
        /// </summary>
        public String BERTID = "BERT";

        /// <summary>
        /// Equipment id of the scope
        /// </summary>
        public String ScopeID = "Scope";

        /// <summary>
        /// Processed channels
        /// </summary>
        public List<String> lProcessChannel = new List<string>() { "MATH1" };

        /// <summary>
        /// Prefix of the Seasim log
        /// </summary>
        public String LogPrefix = "";

        /// <summary>
        /// Seasim image file name
        /// </summary>
        public String SeasimImageFileName = "";

        /// <summary>
        /// Raw Channal
        /// </summary>
        public List<int> lRawChannel
        {
            get
            {
                // Evaluated on every access. In AcquireStepSignal's loop, each Count check and
                // each lRawChannel[idx] calls GetRawChannel again.
                return PCIECEMStandardCalMethod.GetRawChannel();
            }
        }
        
        /// <summary>
        /// Set seasim multiplier to adjust eye height for Seasim. The software use this value before performing DM adjustment
        /// </summary>
        public double dSeasimGainMultiplier = 1.0;
        private String DefaultTemplate
        {
            get
            {
                // Template used while SeasimTemplate has no explicit value. The Gen6 name carries
                // a config\ prefix, while the Gen5 and Gen4 names are bare. GetEQRangeString opens
                // the name under the Seasim Config folder, and the 1.08 branch of GenerateConfig
                // writes it into an include line.
                if (PCIE_Generation == PCIeGen6)
                    return @"config\pcie-gen6-long_fineADC.inc";
                else if (PCIE_Generation == PCIeGen5)
                    return "pcie-gen5-long_fineADC.inc";
                else if (PCIE_Generation == PCIeGen4)
                    return "pcie-gen4-long_fineADC.inc";
                else
                    return "";
            }
        }

        /// <summary>
        ///  Get the multipler to DF setting
        /// </summary>
        /// <param name="CTLEGain">CTLE gain</param>
        /// <returns>double</returns>
        public double GetMultiplier(double CTLEGain)
        {
            try
            {
                // Table mode reads a dB offset from DMMultiplierMapping.csv and turns it into a
                // linear divisor that Seasim applies to the DM level. Example: DeviceType
                // "Upstream", rows "Upstream Package,2" and "-6,4", CTLEGain -6. The static 2 plus
                // the variable 4 gives 6 dB, so the result is 1/10^(6/20) ≈ 0.501. With no
                // matching rows both offsets stay 0 and the result is 1.0.
                if (!OverWriteMultiplier)
                {
                    // The table is read from the Table subfolder of the application config path. A
                    // missing file throws here, and the catch at the end reports it as an
                    // AppFrameworkException.
                    String strMappingFilePath = AppFrameWork.FWAppObj.GetAppConfigPath() + "\\Table\\DMMultiplierMapping.csv";
                    StreamReader sr = new StreamReader(strMappingFilePath);
                    double dStaticOffset = 0;
                    double dVarOffset = 0;
                    // Every row is scanned with no early exit. When several rows match the package
                    // name or the gain, the last match wins for that offset.
                    while (sr.Peek() != -1)
                    {
                        //Anything is intentionally intrepeted as 0
                        String line = sr.ReadLine();
                        String[] strList = line.Split(',');
                        // Rows with fewer than two comma-separated fields, such as blank lines,
                        // are skipped.
                        if (strList.Length >= 2)
                        {
                            // The package row is matched on its trimmed first field, for example
                            // "Downstream Package". Its value is parsed outside the inner try, so
                            // a non-numeric value here aborts the whole lookup with the exception
                            // below.
                            if (strList[0].Trim() == DeviceType + " Package")
                            {
                                dStaticOffset = Double.Parse(strList[1]);
                            }
                            // Rows whose first field is not a number, such as headers or package
                            // rows, throw here and are skipped. A numeric row matches only when
                            // its gain equals CTLEGain exactly as a double, so 7 and 7.0 match but
                            // 6.9 does not.
                            try
                            {
                                if (Double.Parse(strList[0]) == CTLEGain)
                                {
                                    dVarOffset = Double.Parse(strList[1]);
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                    double TotalOffset = dVarOffset + dStaticOffset;
                    // Converts dB to a linear amplitude ratio and inverts it: 0 dB gives 1.0, 6 dB
                    // about 0.501, and -6 dB about 1.995. Seasim divides DM by this value, so a
                    // positive total offset raises the DM written to the config.
                    double givenDM = 1.0 / Math.Pow(10, TotalOffset / 20);
                    return givenDM;
                }
                else
                {
                    // Property mode. Any DeviceType other than exactly "Downstream" takes the
                    // upstream value, and that includes an empty DeviceType.
                    if (DeviceType == "Downstream")
                        return DownStreamDMMultiplier;
                    else
                        return UpStreamDMMultiplier;
                }
            }
            catch (Exception)
            {
                // Any failure in either mode is replaced by this one message, and the original
                // exception text is not included. Examples are a missing file or an unparsable
                // package row.
                throw new AppFrameWork.AppFrameworkException("Error in getting multiplier value from Table");
            }

        }

        /// <summary>
        /// Sentinel meaning not set. While the stored value stays above 9e35, the getter falls back
        /// to the UpstreamDMMultiplier property. Assigning any value at or below that threshold
        /// pins the multiplier to it until it is reassigned.
        /// </summary>
        double dUpStreamMultiplier = 9000000000000000000000000000000000000.0;
        public double UpStreamDMMultiplier
        {
            get
            {
                if (dUpStreamMultiplier > 900000000000000000000000000000000000.0)
                {
                    try
                    {
                        // Parsed fresh on every read, so a property change takes effect without
                        // reassigning. A missing or non-numeric property logs a run-stats line and
                        // yields 1.0, which leaves DM unscaled.
                        return Double.Parse(AppFrameWork.FWAppObj.GetProperty("UpstreamDMMultiplier"));
                    }
                    catch (Exception)
                    {
                        AppFrameWork.FWAppObj.UpdateRunStats("Error in Parsing Property. DM multiplier default to 1.0" + "\n");
                        return 1.0;
                    }
                }
                else
                    return dUpStreamMultiplier;
            }
            set
            {
                dUpStreamMultiplier = value;
            }
        }
        /// <summary>
        /// Same sentinel scheme as the upstream multiplier, backed by the DownstreamDMMultiplier
        /// property.
        /// </summary>
        double dDownStreamMultiplier = 9000000000000000000000000000000000000.0;
        public double DownStreamDMMultiplier
        {
            get
            {
                if (dDownStreamMultiplier > 900000000000000000000000000000000000.0)
                {
                    try
                    {
                        // Parsed on every read. A parse failure is logged and gives 1.0, so a bad
                        // property value never stops the run.
                        return Double.Parse(AppFrameWork.FWAppObj.GetProperty("DownstreamDMMultiplier"));
                    }
                    catch (Exception)
                    {
                        AppFrameWork.FWAppObj.UpdateRunStats("Error in Parsing Property. DM multiplier default to 1.0" + "\n");
                        return 1.0;
                    }
                }
                else
                    return dDownStreamMultiplier;
            }
            set
            {
                dDownStreamMultiplier = value;
            }
        }
        /// <summary>
        ///  Get the Post Processing Data Rate of PCIECEM
        /// </summary>
        /// <returns></returns>
        public double GetDataRate()
        {
            // Seasim and SeasimEQEstimate multiply SJ by this rate to build the numeric label in
            // step names. Gen6, Gen5 and the fallback all give 32e9; only Gen4 gives 16e9.
            // Example: SJ 3.125e-12 × 32e9 = 0.1.
            if (PCIE_Generation == PCIeGen6)
                return 32.0e9;
            else if (PCIE_Generation == PCIeGen5)
                return 32.0e9;
            else if (PCIE_Generation == PCIeGen4)
                return 16.0e9;
            else
                return 32.0e9;
        }
        public double PW_DDJ
        {
            get
            {
                // The result is in seconds because the source number is scaled by 1e-12, so "0.5"
                // becomes 5e-13. With AutoMeasPWJitter "True" the value is the Djdd result of
                // OutputJitterMeasurement in the report; otherwise it is the PW_DDJ property. Any
                // lookup or parse failure returns 0, which GenerateConfig then writes as
                // "jit_pwddj 0".
                double value = 0;
                try
                {
                    if (AppFrameWork.FWAppObj.GetProperty("AutoMeasPWJitter") == "True")
                    {
                        value = Double.Parse(AppFrameWork.ReportModuleObj.ResultReport.GetResultValue("OutputJitterMeasurement", "Djdd", "")) * 1.0E-12;
                    }
                    else
                        value = Double.Parse(AppFrameWork.FWAppObj.GetProperty("PW_DDJ")) * 1.0E-12;
                }
                catch (Exception) { }
                return value;
            }
        }
        public double PW_RJ
        {
            get
            {
                // Same scheme as PW_DDJ, using the Rj report result or the PWRj property.
                // GenerateConfig writes the value as jit_pwrj.
                double value = 0;
                try
                {
                    if (AppFrameWork.FWAppObj.GetProperty("AutoMeasPWJitter") == "True")
                    {
                        value = Double.Parse(AppFrameWork.ReportModuleObj.ResultReport.GetResultValue("OutputJitterMeasurement", "Rj", "")) * 1.0E-12;
                    }
                    else
                        value = Double.Parse(AppFrameWork.FWAppObj.GetProperty("PWRj")) * 1.0E-12;
                }
                catch (Exception) { }
                return value;
            }
        }
        // Specific template from GUI setup
        String strTemplate = "";
        
        /// <summary>
        /// Get or set the template file for Seasim
        /// </summary>
        public String SeasimTemplate
        {
            get
            {
                // An empty or null assignment falls back to DefaultTemplate. The template
                // therefore follows DataRate until a non-empty name is set.
                if (String.IsNullOrEmpty(strTemplate))
                {
                    return DefaultTemplate;
                }
                else
                {
                    return strTemplate;
                }
            }
            set
            {
                strTemplate = value;
            }
        }
        /// <summary>
        /// Indentify whether to prompt the user to apply embedding directly from instrument
        /// </summary>
        /// <returns></returns>
        public virtual bool bPromptApplyVendorEmbedding()
        {
            // The base class declines the vendor embedding prompt. The method is virtual so a
            // derived class can return true.
            return false;
        }
        /// <summary>
        /// Generate the configuration for Seasim ( .config file )
        /// </summary>
        /// <param name="StepName"></param>
        /// <param name="type">IL=>IL test, plot steps=> plot</param>
        /// <param name="rj">rj</param>
        /// <param name="sj">sj</param>
        /// <param name="vn_lfrn">vn_lfrn</param>
        /// <param name="vn_lfudn">vn_lfudn</param>
        /// <param name="strDCGain">DC gain</param>
        /// <returns>String : Path to config file</returns>
        public String GenerateConfig(String StepName, String type, String rj, String sj, String vn_lfrn, String vn_lfudn, string strDCGain)
        {
            // Creates or truncates <app>\<SeasimFolder>\Config\<StepName>.config. The output order
            // is: the version-specific template text (or an include line), job and step names, eye
            // and plot flags, adapt_DC, then the jitter and noise lines. Seasim and
            // SeasimEQEstimate copy the step file to step_responses\<StepName>_vict.rfstep1 under
            // the same name that is written here as lti_step.
            String strConfigFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\Config\" + StepName + ".config";
            StreamWriter sw = new StreamWriter(strConfigFile);
            try
            {
                // A numeric DC gain sets both EQ bounds, truncated toward zero, so "-7.9" gives
                // -7. Non-numeric input such as "range(-5,-2)" or "" leaves iStartEQ and iEndEQ at
                // their previous values. GetEQRangeString reads these fields later in this call,
                // so this step must stay before the adapt_DC lines.
                Double Gain = Double.Parse(strDCGain);
                iStartEQ = (int)Gain;
                iEndEQ = (int)Gain;
            }
            catch(Exception) { }

            String seasimVersion = AppFrameWork.FWAppObj.GetProperty("SeasimVersion");
            // An unset SeasimVersion is treated as 1.09. A version not listed below writes no
            // template content, only the lines from job_name on.
            if (seasimVersion == "")
                seasimVersion = "1.09";

            if (seasimVersion == "1.08")
            {
                // Version 1.08 references the template by name instead of copying its text into
                // the config.
                sw.WriteLine("include " + SeasimTemplate);
            }
            else if (seasimVersion == "1.09")
            {
                // The 1.09 template is copied in with its nui line rewritten. A missing template
                // file throws out of GenerateConfig, and Seasim's outer catch turns that into an
                // error return.
                StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\template\config_template 1.09.txt");
                string strText = sr.ReadToEnd();
                string strOut = "";
                string strNui = FWAppObj.GetProperty("seasim_nui");
                // An empty or missing seasim_nui property defaults to 120.
                if (strNui == "" || strNui == null)
                {
                    strNui = "120";
                }
                try
                {
                    // Rows are split on '\n' and rejoined with '\n', so a trailing '\r' from CRLF
                    // files stays on each row. A row is replaced only when it starts with "nui "
                    // at column 0; for example "nui 40" becomes "nui 120" with the default.
                    // Indented rows are copied unchanged.
                    string[] strRow = strText.Split('\n');
                    foreach (var row in strRow)
                    {
                        if (row.IndexOf("nui ") == 0)
                        {
                            string tOut = "nui " + strNui.Trim();
                            strOut = strOut + tOut + System.Environment.NewLine;
                        }
                        else
                        {
                            strOut = strOut + row + "\n";
                        }
                    }
                }
                catch(Exception)
                {
                    // If the rewrite fails, the template text is written unmodified.
                    strOut = strText;
                }
                sw.WriteLine(strOut);
                sr.Close();
            }
            else if (seasimVersion == "2.01" || seasimVersion == "2.0.101a" || seasimVersion == "2.0.102" || seasimVersion == "2.0.103f")
            {
                // The 2.01, 2.0.101a, 2.0.102 and 2.0.103f builds share one template, with the
                // same nui rewrite as 1.09.
                StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\template\config_template 2.0.txt");
                string strText = sr.ReadToEnd();
                string strOut = "";
                string strNui = FWAppObj.GetProperty("seasim_nui");
                if (strNui == "" || strNui == null)
                {
                    strNui = "120";
                }
                try
                {
                    string[] strRow = strText.Split('\n');
                    foreach (var row in strRow)
                    {
                        if (row.IndexOf("nui ") == 0)
                        {
                            string tOut = "nui " + strNui.Trim();
                            strOut = strOut + tOut + System.Environment.NewLine;
                        }
                        else
                        {
                            strOut = strOut + row + "\n";
                        }
                    }
                }
                catch (Exception)
                {
                    strOut = strText;
                }
                sw.WriteLine(strOut);
                sr.Close();
            }
            else if (seasimVersion == "2.0.104d")
            {
                // 2.0.104d uses its own template file, with the same nui rewrite.
                StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\template\config_template 2.0.104d.txt");
                string strText = sr.ReadToEnd();
                string strOut = "";
                string strNui = FWAppObj.GetProperty("seasim_nui");
                if (strNui == "" || strNui == null)
                {
                    strNui = "120";
                }
                try
                {
                    string[] strRow = strText.Split('\n');
                    foreach (var row in strRow)
                    {
                        if (row.IndexOf("nui ") == 0)
                        {
                            string tOut = "nui " + strNui.Trim();
                            strOut = strOut + tOut + System.Environment.NewLine;
                        }
                        else
                        {
                            strOut = strOut + row + "\n";
                        }
                    }
                }
                catch (Exception)
                {
                    strOut = strText;
                }
                sw.WriteLine(strOut);
                sr.Close();
            }
            // job_name and lti_step both take StepName. The callers use the same name for the
            // copied step file and for the output file they read back.
            sw.WriteLine("job_name " + StepName);
            sw.WriteLine("lti_step " + StepName);
            sw.WriteLine("num_chan  1");
            // For type "IL" the statistical eye and plots are off and only write_il_csv is on. No
            // jit_seconds or adapt_DC line is written.
            if (type == "IL")
            {
                sw.WriteLine("stat_eye False");
                sw.WriteLine("show_plots False");
                sw.WriteLine("write_il_csv True");
            }
            else if (type == "PLOT_STEPS")
            {
                // PLOT_STEPS is the mode SeasimEQEstimate requests. It turns on the statistical
                // eye only for Gen6 with 2.0.101a, 2.0.102, 2.0.103f or 2.0.104d; 2.01 and older
                // versions keep it off.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G" && (seasimVersion == "2.0.101a" || seasimVersion == "2.0.102" || seasimVersion == "2.0.103f" || seasimVersion == "2.0.104d"))
                    sw.WriteLine("stat_eye True");
                else
                    sw.WriteLine("stat_eye False");
                sw.WriteLine("show_plots False");
                sw.WriteLine("write_il_csv True");
                sw.WriteLine("jit_seconds True");
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // Gen6 DC gains are written on a scale shifted by 15: negative values get +15
                    // and non-negative ones pass through. Example: "range(-5,-2)" becomes
                    // "adapt_DC range(10,13)". A range element that is not an integer throws
                    // FormatException out of GenerateConfig.
                    if (strDCGain.StartsWith("range("))
                    {
                        string strVal = strDCGain.Replace("range(", "").Replace(")", "");
                        string[] vals = strVal.Split(',');
                        int[] iRanges = vals.Select(x => int.Parse(x.ToString())).ToArray();
                        sw.WriteLine("adapt_DC range(" + string.Join(",", iRanges.Select(x => x < 0 ? x + 15 : x)) + ")");
                    }
                    else 
                    {
                        Double dEQ = 0;
                        // Scalar example: "-7.6" becomes 7.4, which is truncated to "adapt_DC
                        // [7]". Non-numeric text writes no adapt_DC line at all.
                        if (Double.TryParse(strDCGain, out dEQ))
                        {
                            if (dEQ < 0)
                                dEQ = dEQ + 15;
                            sw.WriteLine("adapt_DC [" + ((int)dEQ).ToString() + "]");
                        }
                    }
                }
                else
                {
                    // Gen4 and Gen5 take the value from GetEQRangeString, which reads the iStartEQ
                    // and iEndEQ values set at the top of this call.
                    sw.WriteLine("adapt_DC " + GetEQRangeString());
                }
            }
            else
            {
                // Any other type, including the empty string that Seasim passes, is the eye run.
                // Here the statistical eye is on, together with the IL CSV and jit_seconds.
                sw.WriteLine("show_plots False");
                sw.WriteLine("stat_eye True");
                sw.WriteLine("write_il_csv True");
                sw.WriteLine("jit_seconds True");
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // Force only certain test case to have DC=0, for some test case mutiple fine dc for 6G
                    if (!String.IsNullOrEmpty(strDCGain) && !strDCGain.StartsWith("range"))
                    {
                        // Example: "-3" becomes 12, giving "adapt_DC [12]", while "5" is written
                        // as it is. int.Parse throws on text such as "2.5". An empty gain or a
                        // range string writes no adapt_DC line, and non-Gen6 rates never write one
                        // in this branch.
                        int iint = int.Parse(strDCGain);
                        if (iint < 0)
                        {
                            iint = iint + 15;
                            strDCGain = iint.ToString();
                        }
                        sw.WriteLine("adapt_DC [" + strDCGain + "]");
                    }
                }
            }

            // The pulse-width RJ and DDJ lines come from PW_RJ and PW_DDJ in seconds. The sj and
            // rj arguments are written exactly as passed, sj to jit_lfddj and rj to jit_lfrj.
            // jit_lfudj is fixed at 0.0.
            sw.WriteLine("jit_pwrj " + PW_RJ.ToString());
            sw.WriteLine("jit_pwddj " + PW_DDJ.ToString());
            sw.WriteLine("jit_lfddj " + sj);
            sw.WriteLine("jit_lfrj " + rj);
            sw.WriteLine("jit_lfudj 0.0");
            // Noise values are written as the callers pass them. Seasim passes its scaled DM as
            // vn_lfudn, and SeasimEQEstimate passes 0 there.
            sw.WriteLine("vn_lfrn " + vn_lfrn);
            sw.WriteLine("vn_lfudn " + vn_lfudn);
            sw.Close();
            return strConfigFile;
        }
        /// <summary>
        /// Procedure to embed saved waveform using S-param
        /// </summary>
        /// <param name="strInStepResponseFile">Waveform on local directory</param>
        /// <param name="strOutFile">Waveform after embedding</param>
        /// <param name="strS4P">S4P file</param>
        /// <returns>Path to the output waveform</returns>
        public String EmbedWaveform(String strInStepResponseFile, String strOutFile, String strS4P)
        {
            // A path without ':' (no drive letter) is treated as a file name under
            // AppData\Waveform\StepResponse. The same rule applies to the input path below.
            if (!strOutFile.Contains(":"))
                strOutFile = AppFrameWork.FWAppObj.GetAppAppDataPath() + @"\Waveform\StepResponse\" + strOutFile;


            if (!strInStepResponseFile.Contains(":"))
                strInStepResponseFile = AppFrameWork.FWAppObj.GetAppAppDataPath() + @"\Waveform\StepResponse\" + strInStepResponseFile;
            AppFrameWork.DebugConsole.FWDebug.PrintLine("stepInResponsefile = " + strInStepResponseFile);
            AppFrameWork.DebugConsole.FWDebug.PrintLine("stepOutFile =" + strOutFile);
            // Both parent folders are created if absent. Any previous output is deleted so that a
            // file left from an earlier run is not returned as this run's result.
            if (!System.IO.Directory.Exists(Path.GetDirectoryName(strInStepResponseFile)))
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Creating Dir1=" + Path.GetDirectoryName(strInStepResponseFile));
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(strInStepResponseFile));
            }
            if (!System.IO.Directory.Exists(Path.GetDirectoryName(strOutFile)))
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Creating Dir2=" + Path.GetDirectoryName(strOutFile));

                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(strOutFile));
            }

            if (System.IO.File.Exists(strOutFile))
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Delete out File " + strOutFile);
                System.IO.File.Delete(strOutFile);
            }
            AppFrameWork.DebugConsole.FWDebug.PrintLine("Executing sciscript.exe");
            // Runs Deembed\sciscript.exe with that folder as the working directory, passing the
            // quoted input, output and S4P paths in that order. The call blocks until the process
            // exits. The method then returns the output path without looking at the exit code or
            // checking that the file exists.
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
            start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + "\\Deembed\\";
            start.FileName = AppFrameWork.FWAppObj.GetAppPath() + "\\Deembed\\sciscript.exe";
            start.UseShellExecute = true;
            start.Arguments = "\"" + strInStepResponseFile + "\" \"" + strOutFile + "\" \"" + strS4P+ "\"";
            start.CreateNoWindow = true;
            AppFrameWork.FWAppObj.UpdateRunStats("Executing:  " + start.FileName + "\n");
            AppFrameWork.FWAppObj.UpdateRunStats("Arguments:  " + start.Arguments + "\n");
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process = System.Diagnostics.Process.Start(start);
            process.WaitForExit();


            return strOutFile;
        }

        public void SetMultiplier(double dMultiplier)
        {
            // Stores the value in the public dSeasimGainMultiplier field; nothing else is changed.
            dSeasimGainMultiplier = dMultiplier;
        }
        /// <summary>
        /// Get multiple EQ capability of a vendor package file
        /// </summary>
        /// <returns>EQ range string ex) range(15);range(14) = Seasim EQ 15 to EQ 1 </returns>
        String GetEQRangeString()
        {
            // Builds the adapt_DC value for Gen4 and Gen5. For Gen5 and Gen6, the template under
            // the Seasim Config folder is scanned for a leq_response line ending in ".pkl"; when
            // one is found, the EQ values are shifted by +15. The defaults -5 and -15 give
            // "range(0,11)" with a package file and "range(-15,-4)" without one. Equal bounds of
            // -7 give "[-7]" without a package file but "range(8,9)" with one.
            bool dtf4 = false;
            try
            {
                // Gen4 skips the scan and always uses the unshifted form.
                if (PCIE_Generation == PCIeGen5 || PCIE_Generation == PCIeGen6)
                {
                    StreamReader sr = new StreamReader(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\Config\" + SeasimTemplate);

                    try
                    {
                        while (sr.Peek() != -1)
                        {
                            String line = sr.ReadLine();

                            // Only the first leq_response line that ends in .pkl matters, and the
                            // scan stops there. Other leq_response lines are ignored.
                            if (line.StartsWith("leq_response"))
                            {
                                if (line.EndsWith(".pkl"))
                                {
                                    AppFrameWork.FWAppObj.UpdateRunStats("Sigtest template using package file \n");
                                    dtf4 = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.Exception Ex)
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine(Ex.Message);
                        // A read error inside the loop becomes an AppFrameworkException naming the
                        // template. The outer catch wraps it once more and also covers a template
                        // file that cannot be opened.
                        throw new AppFrameWork.AppFrameworkException("Error in opening " + SeasimTemplate);
                    }

                    sr.Close(); sr.Dispose();
                }


            }
            catch (System.Exception Ex)
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine(Ex.Message);
                throw new AppFrameWork.AppFrameworkException("Error in opening " + SeasimTemplate);
            }
            if (dtf4)
            {
                // iFrom adds one to the shifted start, while iTo only shifts the end. The pair is
                // written with the end value first.
                int iFrom = iStartEQ + 15 + 1;
                int iTo = iEndEQ + 15;
                return "range(" + iTo.ToString() + "," + iFrom.ToString() + ")";
            }
            else
            {
                // Without a package file the raw negative gains are used. Distinct bounds again
                // put the end value first and the start plus one second.
                if (iStartEQ != iEndEQ)
                    return "range(" + iEndEQ.ToString() + "," + (iStartEQ + 1).ToString() + ")";
                else
                    return "[" + iEndEQ.ToString() + "]";
            }
        }
        /// <summary>
        /// Run Seasimulation and retrieve eye height and eye width
        /// </summary>
        /// <param name="strStepFile">Final Step response file path</param>
        /// <param name="dblVoltage">Test Voltage in TP2p</param>
        /// <param name="DM">DM level</param>
        /// <param name="RJ">RJ @ 10e-1 BER</param>
        /// <param name="SJ">SJ @ 10e-4 BER</param>
        /// <param name="refEH">Reference EH</param>
        /// <param name="refEW">Reference EW</param>
        /// <returns>True on error, otherwise false</returns>
        public bool Seasim(String strStepFile, double dblVoltage, double DM, double RJ, double SJ, ref double refEH, ref double refEW, string strDCGain
            , double dMultiplierDCGain = 0, string strCurrentPreset = "", int CaptureNo = 1, bool isFinalEye = true, bool Remote = false)
        {
            try
            {
                // Runs one Seasim eye simulation for a captured step file and writes eye height
                // and width into refEH and refEW. It returns false on success and true on error,
                // and most exceptions are caught and logged here. The steps are: scale DM, derive
                // a unique step name, write the config, copy and back up the step file, run Seasim
                // locally or through the remote proxy, then parse the result.
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Launching Seasim");
                String seasimVersion = AppFrameWork.FWAppObj.GetProperty("SeasimVersion");
                if (seasimVersion == "")
                    seasimVersion = "1.09";
                String strGainDisplay = "X";

                double dDM = DM;
                // With the default dMultiplierDCGain of 0, GetMultiplier looks up the table row
                // for gain 0. A GetMultiplier exception reaches the outer catch and makes the
                // method return true.
                double dBase = GetMultiplier(dMultiplierDCGain);
                
                // Example: DM 100.456 rounds to 100.46. With dBase 0.5 this becomes 200.92, and
                // ×0.001 gives 0.20092, the value passed as vn_lfudn. The run-stats text labels DM
                // in mV.
                DM = Math.Round(DM, 2);
                // The test voltage is scaled by 1000 for the step name, so 0.8 becomes "800".
                String strLV = (dblVoltage * 1000).ToString() ?? "";
                if (isFinalEye)
                    AppFrameWork.FWAppObj.UpdateRunStats("Begin Post Processing for DM: " + DM.ToString() + "mV." + "\n");
               
                dDM = DM / dBase;
                dDM = Math.Round(dDM, 3);
                dDM = dDM * 0.001;
                if (isFinalEye)
                    AppFrameWork.FWAppObj.UpdateRunStats("Modified DM @ TP2p: " + dDM.ToString() + "\n");

                // SJ times the data rate, formatted with two decimals and '.' swapped for '-'.
                // Example: 3.125e-12 × 32e9 = 0.1 gives "_0-10". In this method the value only
                // labels the step name.
                double dPWRj = (SJ / (1.0 / GetDataRate()));
                String strPWRj = "_" + dPWRj.ToString("F2").Replace(".", "-");
                // Example: DM 100.46, SJ 3.125e-12, LV 800, preset "P5" and capture 1 give
                // "DM100.46mV_SJ3.125E-12_RJX_LV800mV_0-10_P5_1". The preset and capture number
                // keep repeated captures from sharing config, step and output files.
                String strStepName = "DM" + DM.ToString() + "mV_SJ" + SJ.ToString() + "_RJ" + strGainDisplay + "_LV" + strLV + "mV" + strPWRj + "_" + strCurrentPreset + "_" + CaptureNo.ToString();
                String strConfigFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\Config\" + strStepName + ".config";


                if (System.IO.File.Exists(strConfigFile))
                {
                    System.IO.File.Delete(strConfigFile);
                }
                double dValNoise = 0;
                try
                {
                    dValNoise = Double.Parse("IntrinsicNoise");
                }
                catch (System.Exception) { }
                // Type "" selects the eye branch of GenerateConfig. The gain is truncated to an
                // int before formatting, so 7.9 becomes "7" and the Gen6 int.Parse in that branch
                // always receives an integer.
                GenerateConfig(strStepName, "", RJ.ToString() ?? "", SJ.ToString() ?? "", dValNoise.ToString(), dDM.ToString() ?? "", ((int)dMultiplierDCGain).ToString());


                if (!System.IO.Directory.Exists(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses"))
                {
                    System.IO.Directory.CreateDirectory(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses");
                }
                // The simulator input is step_responses\<stepName>_vict.rfstep1. An existing copy
                // is deleted first because File.Copy without overwrite throws when the target
                // exists.
                String strStepResponseFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses\" + strStepName + "_vict.rfstep1";

                if (System.IO.File.Exists(strStepResponseFile))
                {
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Deleteing file " + strStepResponseFile);
                    System.IO.File.Delete(strStepResponseFile);
                }
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Copy step file " + strStepFile + " to " + strStepResponseFile);
                System.IO.File.Copy(strStepFile, strStepResponseFile);
                // Unless acquisition is bypassed, the step file is also archived under
                // AppData\step_responses\<current test tag>\, overwriting any earlier copy. A
                // failed backup is only logged and does not stop the simulation.
                if (!isByPassAcquisition)
                {
                    try
                    {
                        String OutStepResponseFile = AppFrameWork.FWAppObj.GetAppAppDataPath() + @"\step_responses\" + AppFrameWork.FWAppObj.GetCurrentTestTag() + "\\";
                        if (!System.IO.Directory.Exists(OutStepResponseFile))
                        {
                            System.IO.Directory.CreateDirectory(OutStepResponseFile);
                        }
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Backing up step file " + strStepFile + " to AppData " + OutStepResponseFile + strStepName + "_vict.rfstep1");

                        System.IO.File.Copy(strStepFile, OutStepResponseFile + strStepName + "_vict.rfstep1", true);
                    }
                    catch (System.Exception ex)
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Error Backup Step Response. " + ex.Message);
                    }
                }
                
                String EyeHeightName = "eh";
                String EyeWidthName = "ew";
                string ext = "log";
                // Gen6 reads the .meas output and the teh-06 and tew-06 names. Other rates read eh
                // and ew from the .log file.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    EyeHeightName = "teh-06";
                    EyeWidthName = "tew-06";
                    ext = "meas";
                }

                if (!Remote)
                {
                    // The old output file is removed before the run, so a failed run cannot leave
                    // an earlier result to be parsed.
                    if (System.IO.File.Exists(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Logs\\" + strStepName + "." + ext))
                    {
                        System.IO.File.Delete(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Logs\\" + strStepName + "." + ext);
                    }
                    // Version 1.08 runs seasim_brivatra.exe with the config path, while 1.09 and
                    // the listed 2.x builds run seasim.exe -b. Every path is relative to the
                    // Seasim folder, which is the working directory. An unlisted version starts
                    // nothing and goes straight to parsing, where the missing output file throws.
                    if (seasimVersion == "1.08")
                    {
                        System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                        start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                        start.FileName = "seasim_brivatra.exe";
                        start.Arguments = "config\\" + strStepName + ".config";
                        start.CreateNoWindow = true;
                        start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process = System.Diagnostics.Process.Start(start);
                        process.WaitForExit();
                    }
                    else if (seasimVersion == "1.09")
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Seasim 1.09");
                        System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                        start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                        start.FileName = "seasim.exe";
                        start.Arguments = "-b config\\" + strStepName + ".config";
                        start.CreateNoWindow = true;
                        start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process = System.Diagnostics.Process.Start(start);
                        process.WaitForExit();
                    }
                    else if (seasimVersion == "2.01" || seasimVersion == "2.0.101a" || seasimVersion == "2.0.102" || seasimVersion == "2.0.103f" || seasimVersion == "2.0.104d")
                    {
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Seasim 2.x ");
                        System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                        start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                        start.FileName = "seasim.exe";
                        start.Arguments = "-b config\\" + strStepName + ".config";
                        start.CreateNoWindow = true;
                        start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                        AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process = System.Diagnostics.Process.Start(start);
                        process.WaitForExit();
                        // The 2.x builds wait a further 3 s after the process exits before the
                        // output is read.
                        System.Threading.Thread.Sleep(3000);
                    }
                    AppFrameWork.FWAppObj.UpdateRunStats("Seasim completed" + "\n");
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Seasim completed");

                    // Both public fields are overwritten on every local run. Remote runs leave
                    // them unchanged.
                    LogPrefix = "CDF_" + strStepName;
                    SeasimImageFileName = "CDF_" + strStepName;
                    double tValue = 0;
                    double rValue = 0;
                    StreamReader sr = null;
                    try
                    {

                        sr = new StreamReader(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Logs\\" + strStepName + "." + ext);
                        // Parses whitespace-separated tokens line by line. On a line such as "eh
                        // 0.012 0.010", the token "eh" sets skipIHeight to 1, and the token at
                        // index 1 is parsed into tValue. Indexes reset on each line, and a later
                        // matching line overwrites an earlier value. A "PDF" token anywhere ends
                        // parsing and returns true (error) with refEH and refEW unchanged.
                        while (sr.Peek() != -1)
                        {
                            String line = sr.ReadLine();

                            String[] readArr = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                            int i = 0;
                            int skipIHeight = -1;
                            int skipIWidth = -1;
                            if (readArr.Length >= 2)
                            {
                                foreach (String s in readArr)
                                {
                                    if (s == "PDF")
                                    {
                                        sr.Close(); sr = null;
                                        return true;
                                    }
                                    else if (s == "")
                                    {
                                        continue;
                                    }

                                    else if (s == EyeHeightName)
                                    {
                                        skipIHeight = i + 1;  // reference to eh_vict is at postion [x] and eh_agg is [x+1]
                                    }
                                    else if (s == EyeWidthName)
                                    {
                                        skipIWidth = i + 1;  // reference to eh_vict is at postion [x] and eh_agg is [x+1]
                                    }

                                    // A non-numeric token after the name throws. The catch below
                                    // rethrows it, and the outer catch turns that into a true
                                    // return.
                                    if (i == skipIHeight)
                                        tValue = double.Parse(s);
                                    else if (i == skipIWidth)
                                        rValue = double.Parse(s);
                                    
                                    i++;
                                }
                            }
                        }
                        sr.Close(); sr = null;
                    }
                    catch (Exception Ex)
                    {
                        if (sr != null)
                        {
                            sr.Close();
                            sr = null;
                        }
                        AppFrameWork.FWAppObj.UpdateRunStats("Error: " + Ex.Message + ".\n");
                        throw new AppFrameWork.AppFrameworkException(Ex.Message);
                    }

                    // If the names never appear, both results are 0 and the method still returns
                    // false.
                    refEH = tValue;
                    refEW = rValue;
                }
                else
                {
                    // Remote mode asks the proxy on port 53331 to run the step name prepared
                    // above. The local output file is neither deleted nor read in this mode.
                    RemoteClient rc = new RemoteClient();
                    AppFrameWork.TestEquipmentObj.Equipment eq = AppFrameWork.TestEquipmentObj.Equipment.GetEquipment("Scope");
                    String strRemoteIP="";
                    if (eq.ResourceName.IndexOf("https://") >= 0)
                    {
                        strRemoteIP = "localhost";
                    }
                    else
                    {
                        strRemoteIP = rc.GetIPAddressFromResource(eq.ResourceName);
                    }
                    // Every proxy call below uses the trimmed RemoteProxyIP property as its
                    // address.
                    strRemoteIP = AppFrameWork.FWAppObj.GetProperty("RemoteProxyIP").Trim();
                    String resSeasim = rc.RunRemoteSeasim(strRemoteIP, "53331", strStepName);

                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Remote Process Response:" + resSeasim);
                    // Responses that are empty, "0" or "VoidDataType" mean no remote job was
                    // started. The method then returns true (error), and refEH and refEW keep
                    // their input values.
                    if (resSeasim != "" && resSeasim != "0" && resSeasim != "VoidDataType")
                    {
                        AppFrameWork.FWAppObj.UpdateRunStats("Start Remote Process " + resSeasim + "\n");

                        // Polls the status once a second until it reads "TRUE" in any letter case,
                        // with no timeout. Pressing Stop returns false without results, leaving
                        // refEH and refEW as they were passed in.
                        String res1 = rc.GetRemoteProcessStatus(strRemoteIP, "53331", resSeasim);
                        while (res1.ToUpper() != "TRUE")
                        {
                            System.Threading.Thread.Sleep(1000);
                            if (FWAppObj.CheckIfStopButtonPressed())
                            {
                                return false;
                            }
                            res1 = rc.GetRemoteProcessStatus(strRemoteIP, "53331", resSeasim);
                        }
                        String res2 = rc.GetRemoteSeasimResult(strRemoteIP, "53331", resSeasim);

                        // The result JSON is mapped onto SeasimResult with Newtonsoft.Json. Its
                        // TestEyeHeight and TestEyeWidth become the outputs.
                        AppFrameWork.RemoteProxy.SeasimResult sResult =  Newtonsoft.Json.JsonConvert.DeserializeObject<AppFrameWork.RemoteProxy.SeasimResult>(res2);
                        refEH = sResult.TestEyeHeight;
                        refEW = sResult.TestEyeWidth;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (System.Exception Ex)
            {
                // Any exception, including those from GenerateConfig, the step file copy or the
                // output parsing, is logged and reported as true.
                AppFrameWork.FWAppObj.UpdateRunStats("Error: " + Ex.Message + ".\n");
                return true;
            }
        }
        /// <summary>
        /// Run Seasimulation and retrieve EQ value
        /// </summary>
        /// <param name="strStepFile">Final Step response file path</param>
        /// <param name="dblVoltage">Test Voltage in TP2p</param>
        /// <param name="DM">DM level</param>
        /// <param name="RJ">RJ @ 10e-1 BER</param>
        /// <param name="SJ">SJ @ 10e-4 BER</param>
        /// <param name="dEQADC">Estimated EQ DC gain</param>
        /// <returns>True on error, otherwise false</returns>
        public bool SeasimEQEstimate(String strStepFile, double dblVoltage, double DM, double RJ, double SJ, ref double dEQADC, string strDCGain
            , string strCurrentPreset = "")
        {

            try
            {
                // Runs Seasim in PLOT_STEPS mode to estimate the CTLE DC gain and writes it into
                // dEQADC on the negative scale. Returns true on error. vn_lfudn is 0 whatever DM
                // is passed, and the step name carries "X" in place of a DM value.
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Launching Seasim");
                String seasimVersion = AppFrameWork.FWAppObj.GetProperty("SeasimVersion");
                if (seasimVersion == "")
                    seasimVersion = "1.09";
                String strGainDisplay = "X";
                String strResult = "";

                double dDM = 0;  // Send default 0 for estimate, should not effect HF within seasim

                DM = Math.Round(DM, 2);
                String strLV = (dblVoltage * 1000).ToString() ?? "";
                AppFrameWork.FWAppObj.UpdateRunStats("Begin Post Processing for Optimal CTLE Scan" + "\n");

                dDM = Math.Round(dDM, 2);
                dDM = dDM * 0.001;

                double dPWRj = (SJ / (1.0 / GetDataRate()));
                String strPWRj = "_" + dPWRj.ToString("F2").Replace(".", "-");
                // Example: LV 800, SJ term "_0-10" and preset "P5" give
                // "DMXmV_LV800mV_0-10_EQEstimate_P5". There is no capture number, so repeated
                // estimates for one preset reuse the same config, step and output files.
                String strStepName = "DM" + strGainDisplay + "mV_LV" + strLV + "mV" + strPWRj + "_EQEstimate_" + strCurrentPreset;
                String strConfigFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\Config\" + strStepName + ".config";


                if (System.IO.File.Exists(strConfigFile))
                {
                    System.IO.File.Delete(strConfigFile);
                }
                double dValNoise = 0;
                try
                {
                    dValNoise = Double.Parse("IntrinsicNoise");
                }
                catch (System.Exception) { }
                // strDCGain is passed unchanged. It may be a range such as "range(-5,-2)" for
                // Gen6, or a number that sets iStartEQ and iEndEQ for GetEQRangeString.
                GenerateConfig(strStepName, "PLOT_STEPS", RJ.ToString() ?? "", SJ.ToString() ?? "", dValNoise.ToString(), dDM.ToString() ?? "", strDCGain);
                if (!System.IO.Directory.Exists(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses"))
                {
                    System.IO.Directory.CreateDirectory(AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses");
                }
                String strStepResponseFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + @"\step_responses\" + strStepName + "_vict.rfstep1";
                AppFrameWork.FWAppObj.UpdateRunStats("Saving step response file" + "\n");
                if (System.IO.File.Exists(strStepResponseFile))
                {
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Deleteing output file " + strStepResponseFile);
                    System.IO.File.Delete(strStepResponseFile);
                }
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Copy step file " + strStepFile + " to output " + strStepResponseFile);
                // The copy requests overwrite even though the target was deleted just above.
                System.IO.File.Copy(strStepFile, strStepResponseFile, true);
                AppFrameWork.FWAppObj.UpdateRunStats("Step response file completed" + "\n");


                // For Gen6 the adapted gain is read from Logs\<step>.config; other rates read
                // Logs\<step>.log. The file is deleted before the run so an old value cannot be
                // picked up.
                String ext = "log";
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    ext = "config";
                }
                String logFile = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder + "\\Logs\\" + strStepName + "." + ext;
                if (System.IO.File.Exists(logFile))
                {
                    System.IO.File.Delete(logFile);
                }
                // This LogPrefix has no "EQEstimate" part, so it differs from the step name used
                // for the files.
                LogPrefix = "CDF_DM" + strGainDisplay + "mV_LV" + strLV + "mV" + strPWRj + "_" + strCurrentPreset;
                if (seasimVersion == "1.08")
                {
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                    start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                    start.FileName = "seasim_brivatra.exe";
                    start.Arguments = "config\\" + strStepName + ".config";
                    start.CreateNoWindow = true;
                    start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process = System.Diagnostics.Process.Start(start);
                    process.WaitForExit();
                }
                else if (seasimVersion == "1.09")
                {
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                    start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                    start.FileName = "seasim.exe";
                    start.Arguments = "-b config\\" + strStepName + ".config";
                    start.CreateNoWindow = true;
                    start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process = System.Diagnostics.Process.Start(start);
                    process.WaitForExit();
                }
                else if (seasimVersion == "2.01" || seasimVersion == "2.0.101a" || seasimVersion == "2.0.102" || seasimVersion == "2.0.103f" || seasimVersion == "2.0.104d")
                {
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                    start.WorkingDirectory = AppFrameWork.FWAppObj.GetAppPath() + @"\" + PCIECEMStandardCalMethod.SeasimFolder;
                    start.FileName = "seasim.exe";
                    start.Arguments = "-b config\\" + strStepName + ".config";
                    start.CreateNoWindow = true;
                    start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Program working directory: " + start.WorkingDirectory);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("FileName: " + start.FileName);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Arguments: " + start.Arguments);
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process = System.Diagnostics.Process.Start(start);
                    process.WaitForExit();
                    System.Threading.Thread.Sleep(3000);
                }
                AppFrameWork.FWAppObj.UpdateRunStats("Seasim completed" + "\n");
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Seasim completed");
                StreamReader sr = null;
                try
                {

                    sr = new StreamReader(logFile);
                    while (sr.Peek() != -1)
                    {
                        String line = sr.ReadLine();

                        // Takes the first line that starts with leq_DC but not leq_DC2. A
                        // non-negative value is shifted back to the negative scale, so "leq_DC 9"
                        // gives -6 and "leq_DC 15" gives 0. A negative value is kept as it is. If
                        // no such line exists, dEQADC keeps its input value and the method returns
                        // false.
                        if (line.StartsWith("leq_DC") && !line.StartsWith("leq_DC2"))
                        {
                            String[] readArr = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                            if (readArr.Length >= 2)
                            {
                                strResult = readArr[1];
                                dEQADC = Double.Parse(strResult);
                                if (dEQADC >= 0)
                                    dEQADC = -15 + dEQADC;
                                break;
                            }
                        }
                    }
                    sr.Close(); sr = null;
                }
                catch (Exception Ex)
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr = null;
                    }
                    // On a read or parse failure, dEQADC is reset to 0 and the method returns
                    // true.
                    dEQADC = 0;
                    AppFrameWork.FWAppObj.UpdateRunStats("Error: " + Ex.Message + ".\n");
                    return true;
                }

            }
            catch (System.Exception Ex)
            {
                AppFrameWork.FWAppObj.UpdateRunStats("Error: " + Ex.Message + ".\n");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Procedure to acquire Step signal and perform simple checks
        /// </summary>
        /// <returns></returns>
        public void AcquireStepSignal(bool requireAutoset = true)
        {
            // Acquires an averaged step response on the scope for CaptureStepWaveform to save. The
            // two scope families are told apart by library name. With any other library, only the
            // prompt and BERT steps run.
            IBertScope bert = TestEquipmentObj.Equipment.GetEquipment(BERTID) as IBertScope;
            IOscilloscope scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            // With RxPackage "True" no prompt appears. Otherwise chkApplyRx "True" asks the user
            // to apply the replica channel and waits for OK.
            if (FWAppObj.GetProperty("RxPackage").Trim() == "True")
            {
            }
            else
            {
                if (FWAppObj.GetProperty("chkApplyRx").Trim() == "True")
                {
                    FWAppObj.ShowMessage("Please Apply Replica Channel (Rx Behavioral Package) to signal", "", "OK");
                }
            }
            System.Threading.Thread.Sleep(2000);
            // The BERT status query and finalize run only for the BeltaraBertScope library, with a
            // 1 s pause between them.
            if (FWAppObj.GetProperty(BERTID + "Lib") == "BeltaraBertScope")
            {
                bert.QueryStatus();
                System.Threading.Thread.Sleep(1000);
                bert.FinalizeSetting();
            }

            if (FWAppObj.GetProperty(ScopeID + "Lib") == "BeltaraDPOJETScope")
            {
                double dScale = scope.GetHorizondalScalePerDiv();
                // Autoset runs on each raw channel, and each is switched off afterwards. The last
                // autoset is on lProcessChannel[0], so the processed channel ends with its own
                // scaling.
                if (requireAutoset)
                {
                    scope.WriteCmd("ACQuire:MODe SAMple");
                    System.Threading.Thread.Sleep(1000);
                    for (int idx = 0; idx < lRawChannel.Count; idx++)
                    {
                        scope.AutoSet(lRawChannel[idx].ToString());
                        FWAppObj.SetCheckCancelPoint();

                        System.Threading.Thread.Sleep(1000);
                        scope.SwitchOff(lRawChannel[idx].ToString());
                    }
                    System.Threading.Thread.Sleep(1000);
                    scope.AutoSet(lProcessChannel[0]);
                    System.Threading.Thread.Sleep(1000);
                }

                int intAverage = 50;
                // Express acquisition uses a 15,000,000-point record and a fixed 50 averages over
                // 5 s. Otherwise the record has 100,000 points and the average count comes from
                // stepresponse_average, or 10000 if it is unset or not an integer.
                if (FWAppObj.GetProperty("BeltaraATI_Acquisition") == "Express")
                {
                    scope.SetRecordLength(15000000);
                    System.Threading.Thread.Sleep(1000);
                    scope.WriteCmd("ACQuire:MODe AVErage");
                    String averagecount = "50";
                    AppFrameWork.DebugConsole.FWDebug.Print("AveCount: " + averagecount);
                    intAverage = 50;
                    try
                    {
                        intAverage = Int32.Parse(averagecount);
                    }
                    catch (Exception Ex)
                    {
                        intAverage = 50;
                        AppFrameWork.DebugConsole.FWDebug.Print(Ex.Message);
                    }
                    scope.WriteCmd("ACQuire:NUMAVg " + intAverage.ToString());
                    scope.RunSingle();
                    System.Threading.Thread.Sleep(5000);
                    scope.Stop();
                }
                else
                {
                    scope.SetRecordLength(100000);
                    System.Threading.Thread.Sleep(1000);
                    scope.WriteCmd("ACQuire:MODe AVErage");
                    String averagecount = AppFrameWork.FWAppObj.GetProperty("stepresponse_average");
                    AppFrameWork.DebugConsole.FWDebug.Print("AveCount: " + averagecount);
                    intAverage = 10000;
                    try
                    {
                        intAverage = Int32.Parse(averagecount);
                    }
                    catch (Exception Ex)
                    {
                        intAverage = 10000;
                        AppFrameWork.DebugConsole.FWDebug.Print(Ex.Message);
                    }
                    scope.WriteCmd("ACQuire:NUMAVg " + intAverage.ToString());
                    scope.RunSingle();
                    System.Threading.Thread.Sleep(2000);
                    scope.Stop();
                }
                AppFrameWork.DebugConsole.FWDebug.Print("Wait");
                FWAppObj.SetCheckCancelPoint();

                AppFrameWork.DebugConsole.FWDebug.Print("single" + "\n");

                // After the single run, the scope runs again and NUMACQ? is polled; once the count
                // is reached, the scope stops and settles for 3 s.
                scope.Run();
                int iCount = int.Parse(scope.Query("ACQUIRE:NUMACQ?"));
                // The loop blocks until the scope reports at least the requested number of
                // averaged acquisitions or the test is stopped. There is no timeout.
                while (iCount < intAverage)
                {
                    FWAppObj.SetCheckCancelPoint();
                    System.Threading.Thread.Sleep(1000);
                    iCount = int.Parse(scope.Query("ACQUIRE:NUMACQ?"));
                }
                scope.Stop();
                System.Threading.Thread.Sleep(3000);
            }
            else if (PCIECEMStandardCalMethod.GetScopeLib() == "AgilentScope")
            {
                if (requireAutoset)
                {

                    // Reads the CHAN1 scale and writes double that value as the display scale.
                    // This is done before and after autoset, and autoset runs on the first raw
                    // channel only, if there is one.
                    string pres = scope.Query(":CHAN1:SCALE?");
                    double sVal = double.Parse(pres);
                    scope.WriteCmd(":CHAN1:Display:SCALE " + (sVal *2).ToString());
                    System.Threading.Thread.Sleep(1000);
                    scope.WriteCmd(":CHAN1:Display 1");
                    scope.WriteCmd(":ACQuire:AVERage 1");
                    scope.WriteCmd(":ACQuire:COUNt 1");
                    double dScale = scope.GetHorizondalScalePerDiv();
                    System.Threading.Thread.Sleep(1000);
                    int idx = 0;
                    if (idx < lRawChannel.Count)
                    {
                        scope.AutoSet(lRawChannel[idx].ToString());
                        FWAppObj.SetCheckCancelPoint();
                        System.Threading.Thread.Sleep(1000);
                    }

                    pres = scope.Query(":CHAN1:SCALE?");
                    sVal = double.Parse(pres);
                    scope.WriteCmd(":CHAN1:Display:SCALE " + (sVal * 2).ToString());
                    System.Threading.Thread.Sleep(1000);
                    scope.WriteCmd(":CHAN1:Display 1");
                    scope.WriteCmd(":ACQuire:AVERage 1");
                }

                // The acquisition count comes from stepresponse_average, or 10000 if it is missing
                // or not an integer.
                String averagecount = AppFrameWork.FWAppObj.GetProperty("stepresponse_average");
                AppFrameWork.DebugConsole.FWDebug.Print("AveCount: " + averagecount);
                int intAverage;
                intAverage = 10000;
                try
                {
                    intAverage = Int32.Parse(averagecount);
                }
                catch (Exception)
                {
                    intAverage = 10000;
                }
                scope.WriteCmd(":ACQuire:COUNt " + intAverage.ToString());
                System.Threading.Thread.Sleep(1000);
                System.Threading.Thread.Sleep(1000);
                AppFrameWork.DebugConsole.FWDebug.Print("Wait");
                FWAppObj.SetCheckCancelPoint();
                // The wait, stop and clear sequence runs twice, with cancel checks between, before
                // a single acquisition with interpolation off.
                scope.Wait();
                scope.Stop();
                System.Threading.Thread.Sleep(1000);                
                scope.Clear();
                scope.Wait();
                System.Threading.Thread.Sleep(1000);
                FWAppObj.SetCheckCancelPoint();
                scope.Wait();
                scope.Stop();
                System.Threading.Thread.Sleep(1000);
                scope.Clear();
                System.Threading.Thread.Sleep(1000);
                AppFrameWork.DebugConsole.FWDebug.Print("single" + "\n");
                scope.WriteCmd(":ACQuire:INTerpolate OFF");

                scope.WriteCmd(":SINGLE");
                System.Threading.Thread.Sleep(2000);
                // The target count is read back from the scope rather than taken from intAverage.
                int iCount = int.Parse(scope.Query(":ACQuire:COUNt?"));
                int iCountRec = 0;
                // The loop waits until the waveform count reaches the configured acquisition
                // count or the test is stopped. There is no timeout.
                while (iCountRec < iCount)
                {
                    FWAppObj.SetCheckCancelPoint();
                    System.Threading.Thread.Sleep(1000);
                    iCountRec = int.Parse(scope.Query(":WAV:COUNT?"));
                }                
            }
        }
        /// <summary>
        /// Perform Embedding of a PCIE step response to the environment defined
        /// </summary>
        public String ApplyStepResponseEmbedding(String strInputfile)
        {
            if (EmbedPackage)
            {
                return strInputfile;
            }
            return strInputfile;
        }
        public void ApplyStepResponseEmbeddingScope()
        {
            // Acts only when ApplyEmbedding is "True" and the scope library is AgilentScope, and
            // then loads a reference package transfer function on CHAN1. DeviceType "Add In Card"
            // picks the NRC file; any other value picks the RC file.
            if (FWAppObj.GetProperty("ApplyEmbedding") == "True")
            {

                if (PCIECEMStandardCalMethod.GetScopeLib() == "AgilentScope")
                {

                    String SystemEmbeddingFile = TestEquipmentObj.Equipment.GetEquipment(ScopeID).GetSavedFilePath() + "TransferFunction\\";
                    if (AppFrameWork.FWAppObj.GetProperty("DeviceType") == "Add In Card")
                    {
                        SystemEmbeddingFile =  SystemEmbeddingFile + @"NRC_reference_package_PCIE6.tf4";
                    }
                    else
                    {
                        SystemEmbeddingFile = SystemEmbeddingFile + @"RC_reference_package_PCIE6.tf4";
                    }
                    IOscilloscope io = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    io.Wait();
                    System.Threading.Thread.Sleep(2000);
                    String color1 = "CHAN1";
                    String SystemEmbeddingFile2 = SystemEmbeddingFile;
                    bool bIsTF2 = false;
                    // A .tf2 file uses PORT2, and any other file has PORT41 written. A name that
                    // does not end in .tf4 gets that extension added before the path is combined.
                    if (SystemEmbeddingFile.ToUpper().EndsWith(".TF2"))
                    {
                        bIsTF2 = true;
                    }
                    else if (!SystemEmbeddingFile.ToUpper().EndsWith(".TF4"))
                        SystemEmbeddingFile2 = SystemEmbeddingFile + ".tf4";
                    String EmbedFile = System.IO.Path.Combine(System.IO.Path.Combine(((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath(), "TransferFunction"), SystemEmbeddingFile2);
                    if (SystemEmbeddingFile.Contains(":"))
                    {
                        EmbedFile = SystemEmbeddingFile;
                    }
                    // Each command is followed by a system error query and a 1 s pause. The error
                    // replies are not examined.
                    io.WriteCmd(":" + color1 + ":ISIM:DEL ON");
                    io.Query(":SYSTEM:ERR? STR");
                    System.Threading.Thread.Sleep(1000);                    
                    if (bIsTF2)
                    {
                        io.WriteCmd(":" + color1 + ":ISIM:STAT PORT2");
                    }
                    else
                    {
                        io.WriteCmd(":" + color1 + ":ISIM:STAT PORT41");
                    }
                    io.Query(":SYSTEM:ERR? STR");
                    System.Threading.Thread.Sleep(1000);
                    io.WriteCmd(":" + color1 + ":ISIM:APPL '" + EmbedFile + "'");
                    io.Query(":SYSTEM:ERR? STR");
                    System.Threading.Thread.Sleep(1000);
                    io.Wait();
                }
            }
        }
        /// <summary>
        /// Enable EQUAD Embeeding
        /// </summary>
        public void ApplyPCIECableEmbed()
        {
            // Sets up fixture embedding on the scope. The property holding the embedding file name
            // depends on DeviceType: AIC_EmbbedFile for "Add In Card", System_EmbbedFile
            // otherwise.
            String enableBT = AppFrameWork.FWAppObj.GetProperty("EnableBT");
            IOscilloscope io = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                      
                String deEmbeddingPP = "System_EmbbedFile";
                if (AppFrameWork.FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    deEmbeddingPP = "AIC_EmbbedFile";
                }
                // When embedding is off or set to DoNothing, the user is asked once, tracked by
                // the EmbeddingAlreadyPrompted variable. Answering No sets the flag and stops the
                // test with AppFrameworkUserStopException.
                if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") == "False" || AppFrameWork.FWAppObj.GetProperty(deEmbeddingPP) == "DoNothing")
                {
                    if (AppFrameWork.FWAppObj.GetVar("EmbeddingAlreadyPrompted") != "True")
                    {
                        if (AppFrameWork.FWAppObj.ShowMessage("You have configured not to apply Fixture DeEmbedding. Are you sure you want to continue?", "DeEmbed", "YesNo") == "No")
                        {
                            AppFrameWork.FWAppObj.SetVar("EmbeddingAlreadyPrompted", "True");
                            throw new AppFrameWork.AppFrameworkUserStopException("User has cancelled the test.");
                        }
                        AppFrameWork.FWAppObj.SetVar("EmbeddingAlreadyPrompted", "True");
                    }
                }
            // For AgilentScope, the file named in the property is applied to CHAN1 through
            // ApplyEmbedding, and only when ApplyEmbedding is "True".
            if (PCIECEMStandardCalMethod.GetScopeLib() == SeasimStandardCalMethod.AgilentScope)
            {
                
                if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") != "True")
                {
                    return;
                }
                String SystemEmbeddingFile = AppFrameWork.FWAppObj.GetProperty(deEmbeddingPP);

                List<String> lDeEmbedChannel = new List<string>();
                lDeEmbedChannel.Add("CHAN1");
                ApplyEmbedding(lDeEmbedChannel, SystemEmbeddingFile);

            }
            else if (PCIECEMStandardCalMethod.GetScopeLib() == SeasimStandardCalMethod.BeltaraScope)
            {
                String SystemEmbeddingFile = AppFrameWork.FWAppObj.GetProperty(deEmbeddingPP);

                // For BeltaraScope, SParam\<name>.flt is loaded as arbflt1 regardless of
                // ApplyEmbedding, and Math1 is then defined from the math filters. arbflt4 holds
                // the fixed besselThompson4th_33GHz_200GSs.flt file and wraps the result when
                // EnableBT is "True".
                io.WriteCmd("MATHArbflt1:FILepath \"" + ((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath() + "SParam\\" + SystemEmbeddingFile + ".flt\"");

                // In the Dual ATI setup, Math2 and Math3 pass ch1 and ch2 through the plus and
                // minus filters in arbflt2 and arbflt3. When ChannelPlusDeembedding is 6dB, 3dB or
                // 0dB, they take the raw channels instead; 6dB and 3dB also set that value as
                // external attenuation on both channels.
                if (AppFrameWork.FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    ApplyBeltaraATIDeembedding();
                    io.WriteCmd("MATHArbflt4:FILepath \"" + ((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath() + "SParam\\" + "besselThompson4th_33GHz_200GSs.flt\"");
                    if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "6dB")
                    {
                        io.WriteCmd("Math2:Define \"(ch1)\"");
                        io.WriteCmd("Math3:Define \"(ch2)\"");
                        io.WriteCmd("CH1:PROBEFunc:EXTDBatten 6");
                        io.WriteCmd("CH2:PROBEFunc:EXTDBatten 6");
                    }
                    else if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "3dB")
                    {
                        io.WriteCmd("Math2:Define \"(ch1)\"");
                        io.WriteCmd("Math3:Define \"(ch2)\"");
                        io.WriteCmd("CH1:PROBEFunc:EXTDBatten 3");
                        io.WriteCmd("CH2:PROBEFunc:EXTDBatten 3");
                    }
                    else if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "0dB")
                    {
                        io.WriteCmd("Math2:Define \"(ch1)\"");
                        io.WriteCmd("Math3:Define \"(ch2)\"");
                    }
                    else
                    {
                        io.WriteCmd("Math2:Define \"arbflt2(ch1)\"");
                        io.WriteCmd("Math3:Define \"arbflt3(ch2)\"");
                    }
                    // CMCalibration sums the two legs, and the embedded case halves the sum
                    // through arbflt1. The non-embedded CMCalibration case applies arbflt4
                    // regardless of EnableBT. Other tests take the difference unless
                    // ChannelPlusDeembedding is sdlaTp1DIFFSrc1, which uses the sum. There,
                    // arbflt1 wraps the result when ApplyEmbedding is "True", and arbflt4 wraps
                    // outermost when EnableBT is "True".
                    if (AppFrameWork.FWAppObj.GetCurrentTestTag() == "CMCalibration")
                    {
                        if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") != "True")
                        {
                            io.WriteCmd("Math1:Define \"arbflt4(Math2+Math3)\"");
                        }
                        else
                            io.WriteCmd("Math1:Define \"arbflt1(Math2+Math3)/2\"");
                    }
                    else
                    {
                        if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") != "True")
                        {
                            if (enableBT == "True")
                                if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                {
                                    io.WriteCmd("Math1:Define \"arbflt4(Math2+Math3)\"");
                                }
                                else
                                {
                                    io.WriteCmd("Math1:Define \"arbflt4(Math2-Math3)\"");
                                }
                            else
                            {
                                if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                {
                                    io.WriteCmd("Math1:Define \"(Math2+Math3)\"");
                                }
                                else
                                {
                                    io.WriteCmd("Math1:Define \"(Math2-Math3)\"");
                                }
                            }
                        }
                        else
                        {
                            if (enableBT == "True")
                                if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                {
                                    io.WriteCmd("Math1:Define \"arbflt4(arbflt1(Math2+Math3))\"");
                                }
                                else
                                {
                                    io.WriteCmd("Math1:Define \"arbflt4(arbflt1(Math2-Math3))\"");
                                }
                            else
                            {
                                if (AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                {
                                    io.WriteCmd("Math1:Define \"(arbflt1(Math2+Math3))\"");
                                }
                                else
                                {
                                    io.WriteCmd("Math1:Define \"(arbflt1(Math2-Math3))\"");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The single-scope setup works on Ch1 and Ch3 directly. It follows the same
                    // CMCalibration, arbflt1 and arbflt4 rules but has no sdlaTp1DIFFSrc1 case.
                    io.WriteCmd("MATHArbflt4:FILepath \"" + ((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath() + "SParam\\" + "besselThompson4th_33GHz_200GSs.flt\"");
                    if (AppFrameWork.FWAppObj.GetCurrentTestTag() == "CMCalibration")
                    {
                        if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") != "True")
                        {
                            io.WriteCmd("Math1:Define \"arbflt4(Ch1+Ch3)\"");
                        }
                        else
                            io.WriteCmd("Math1:Define \"arbflt1(Ch1+Ch3)/2\"");
                    }
                    else
                    {
                        if (AppFrameWork.FWAppObj.GetProperty("ApplyEmbedding") != "True")
                        {
                            if (enableBT == "True")
                                io.WriteCmd("Math1:Define \"arbflt4(Ch1-Ch3)\"");
                            else
                                io.WriteCmd("Math1:Define \"(Ch1-Ch3)\"");
                        }
                        else
                        {
                            if (enableBT == "True")
                                io.WriteCmd("Math1:Define \"arbflt4(arbflt1(Ch1-Ch3))\"");
                            else
                                io.WriteCmd("Math1:Define \"(arbflt1(Ch1-Ch3))\"");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Apply Embedding
        /// </summary>
        /// <param name="Channel">e.g. CHAN1, CHAN2, CHAN3, CHAN4</param>
        /// <param name="strFile">Transfer Function file</param>
        public void ApplyEmbedding(List<String> Channel, string strFile)
        {

            try
            {
                // Only AgilentScope is handled. Each listed channel gets the transfer function,
                // using PORT2 for .tf2 and PORT4 otherwise; a name without .tf2 or .tf4 gets
                // ".tf4" added. A path containing ':' is used as given; otherwise it is resolved
                // under the scope's TransferFunction folder. Any exception is swallowed, so the
                // caller sees no failure.
                if (PCIECEMStandardCalMethod.GetScopeLib() == SeasimStandardCalMethod.AgilentScope)
                {
                    // Apply V embedding
                    IOscilloscope io = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    io.Wait();
                    System.Threading.Thread.Sleep(2000);
                    for (int idx = 0; idx < Channel.Count; idx++)
                    {

                        String thiColor = Channel[idx];
                        String SystemEmbeddingFile2 = strFile;
                        bool bIsTF2 = false;
                        if (strFile.ToUpper().EndsWith(".TF2"))
                        {
                            bIsTF2 = true;
                        }
                        else if (!strFile.ToUpper().EndsWith(".TF4"))
                            SystemEmbeddingFile2 = strFile + ".tf4";
                        String EmbedFile = System.IO.Path.Combine(System.IO.Path.Combine(((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath(), "TransferFunction"), SystemEmbeddingFile2);
                        if (strFile.Contains(":"))
                        {
                            EmbedFile = strFile;
                        }
                        io.WriteCmd(":" + thiColor + ":ISIM:DEL ON");
                        io.Query(":SYSTEM:ERR? STR");
                        System.Threading.Thread.Sleep(1000);
                        if (bIsTF2)
                        {
                            io.WriteCmd(":" + thiColor + ":ISIM:STAT PORT2");
                        }
                        else
                        {
                            io.WriteCmd(":" + thiColor + ":ISIM:STAT PORT4");
                        }
                        io.Query(":SYSTEM:ERR? STR");
                        System.Threading.Thread.Sleep(1000);
                        // The apply command is written only after the port mode, and each step is
                        // followed by an error query, a 1 s pause and a final wait.
                        io.WriteCmd(":" + thiColor + ":ISIM:APPL '" + EmbedFile + "'");
                        io.Query(":SYSTEM:ERR? STR");
                        System.Threading.Thread.Sleep(1000);
                        io.Wait();

                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// EQUAD file name getter
        /// </summary>
        /// <returns>File Name</returns>
        public static String GetATIPlusDeembeddingFile()
        {
            String strPlusFile = "TP1ChannelDeEmbedSingPlus.flt";
            try
            {
                // An empty ChannelPlusDeembedding keeps the default file. The extension test is
                // case-insensitive on the final letters, so "myfilter" becomes "myfilter.flt" and
                // "A.FLT" stays as it is. ApplyPCIECableEmbed also compares this property with
                // 6dB, 3dB, 0dB and sdlaTp1DIFFSrc1, so such values would also become file names
                // here, for example "6dB.flt".
                if (FWAppObj.GetProperty("ChannelPlusDeembedding") != "")
                {
                    String strTemp = AppFrameWork.FWAppObj.GetProperty("ChannelPlusDeembedding");
                    if (!strTemp.ToUpper().EndsWith("FLT"))
                    {
                        strTemp = strTemp + ".flt";
                    }
                    strPlusFile = strTemp;
                }
            }
            catch (Exception) { }
            return strPlusFile;
        }
        /// <summary>
        /// EQUAD file name getter
        /// </summary>
        /// <returns>File Name</returns>
        public static String GetATIMinusDeembeddingFile()
        {
            String strMinusFile = "TP1ChannelDeEmbedSingMinus.flt";
            try
            {
                // Same rule as the plus file, using ChannelMinusDeembedding and its own default
                // name.
                if (FWAppObj.GetProperty("ChannelMinusDeembedding") != "")
                {
                    String strTemp = AppFrameWork.FWAppObj.GetProperty("ChannelMinusDeembedding");
                    if (!strTemp.ToUpper().EndsWith("FLT"))
                    {
                        strTemp = strTemp + ".flt";
                    }
                    strMinusFile = strTemp;
                }
            }
            catch (Exception) { }
            return strMinusFile;
        }
        /// <summary>
        /// Beltara ATI EQUAD embedding
        /// </summary>
        public static void ApplyBeltaraATIDeembedding()
        {
            // Being static, the method looks up the fixed equipment id "Scope" rather than
            // ScopeID. It loads the plus filter into arbflt2 and the minus filter into arbflt3
            // under the scope's SParam folder.
            IOscilloscope io = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");
            io.WriteCmd("MATHArbflt2:FILepath \"" + ((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath() + "SParam\\" + GetATIPlusDeembeddingFile() + "\"");
            io.WriteCmd("MATHArbflt3:FILepath \"" + ((AppFrameWork.TestEquipmentObj.Equipment)io).GetSavedFilePath() + "SParam\\" + GetATIMinusDeembeddingFile() + "\"");
        }
        /// <summary>
        /// Capture Step Waveform to File
        /// </summary>
        /// <returns>Returns filepath copied</returns>
        public String CaptureStepWaveform(String savedFileAbsLocation)
        {
            // A path without ':' is treated as a file name under AppData\Waveform\StepResponse.
            if (!savedFileAbsLocation.Contains(":"))
                savedFileAbsLocation = AppFrameWork.FWAppObj.GetAppAppDataPath() + @"\Waveform\StepResponse\" + savedFileAbsLocation;
            // Any failure in the block, including the length check below, is caught and returns an
            // empty path, so callers must test for "".
            try
            {

                IOscilloscope scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;

                // Save Waveform
                if (System.IO.File.Exists(savedFileAbsLocation))
                {
                    System.IO.File.Delete(savedFileAbsLocation);
                }
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(savedFileAbsLocation)))
                {
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(savedFileAbsLocation));
                }
                // The processed channel is saved on the scope and loaded into a signal processor.
                // A failed load is retried once after 1 s; if that also fails, a message box
                // appears and processing continues.
                String strSavedFile = scope.SaveWaveformToLocal(lProcessChannel[0], "StepWaveform");
                System.Threading.Thread.Sleep(1000);

                // Post-Process
                BRIVATRASignalProcessor sp = BRIVATRASignalProcessor.LaunchSignalProcessor("Process 1");
                String strChannel = "Channel1";
                int Flag;
                
                Flag =  sp.LoadSignalFromFile(strChannel, strSavedFile);
                if (Flag == -1)
                {
                    System.Threading.Thread.Sleep(1000);
                    Flag = sp.LoadSignalFromFile(strChannel, strSavedFile);
                    if (Flag == -1)
                    {
                        FWAppObj.ShowMessage("Error Getting Waveform", "", "OK");
                    }
                }

                double[] vData = sp.GetSignalData(strChannel);
                FenvoDex.BRIVATRASignal vSig = sp.GetBRIVATRASignal(strChannel);
                // The sample interval is forced to 1 over the scope's sample rate. It also becomes
                // the time step of the output file.
                vSig.WaveInfo.Interval = 1 / scope.GetSampleRate();
                Double strInterval = vSig.WaveInfo.Interval;
                FWAppObj.UpdateRunStats("Scope Interval " + strInterval.ToString() + "\n");
                Int64 iTotalPoints = vSig.WaveInfo.RecordLength;
                FWAppObj.UpdateRunStats("Scope Waveform saved" + "\n");

                StreamWriter sw = new StreamWriter(savedFileAbsLocation);

                // Algorithm to reduce data points
                double dPos = 0;
                int iStart = 0;
                long iEnd = iTotalPoints;
                // For BeltaraScope the record is cut to a window near its middle: start = total/2
                // − 7250/12 and end = start + 7250 − 7250/16. Example: 100,000 points give start
                // 49,396, end 56,193 and 6,797 rows. Other scope libraries write every point.
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    int iMaxLength = 1300;
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        if (FWAppObj.GetProperty("ApplyEmbedding") == "True")
                        {
                            iMaxLength = 7250;
                            iStart = (int)(iTotalPoints / 2) - iMaxLength / 12;
                        }
                        else
                        {
                            iMaxLength = 7250;
                            iStart = (int)(iTotalPoints / 2) - iMaxLength / 12;
                        }
                            
                        iEnd = iStart + iMaxLength - iMaxLength / 16;
                        // A record too short for the window throws. For example, 1,000 points give
                        // start −104 and end 6,693, which is more than 1,000.
                        if (iEnd > iTotalPoints)
                        {
                            throw new AppFrameWork.AppFrameworkException("insufficient Waveform length.");
                        }
                    }
                    else
                    {
                        if (FWAppObj.GetProperty("ApplyEmbedding") == "True")
                        {
                            iMaxLength = 7250;
                            iStart = (int)(iTotalPoints / 2) - iMaxLength / 12;
                        }
                        else
                        {
                            iMaxLength = 7250;
                            iStart = (int)(iTotalPoints / 2) - iMaxLength / 12;
                        }
                        iEnd = iStart + iMaxLength - iMaxLength / 16;
                        if (iEnd > iTotalPoints)
                        {
                            throw new AppFrameWork.AppFrameworkException("insufficient Waveform length.");
                        }
                    }
                }

                // Writes one "time value" pair per line, with time starting at 0 and stepping by
                // the sample interval.
                for (long idx = (long)iStart; idx < iEnd; idx++)
                {
                    sw.WriteLine(dPos.ToString() + " " + vData[idx].ToString());
                    dPos = dPos + strInterval;
                }
                sw.Close();
                sw.Dispose();
                FWAppObj.UpdateRunStats("Step response file : " + savedFileAbsLocation + " created" + "\n");
            }
            catch (Exception)
            {
                savedFileAbsLocation = "";
            }


            return savedFileAbsLocation;
        }
    }
}
