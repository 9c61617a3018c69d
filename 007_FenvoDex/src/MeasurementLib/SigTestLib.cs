/*
 * Drives an external SigTest executable against one waveform file and turns its output into named
 * results. Settings are held in public fields and a string key/value bag. ApplySettings writes or
 * rewrites a template at templates\SigTemplate\Template.dat under the application path. RunSigTest
 * or Capture then launches the executable with command-line switches, and ComputeResult parses the
 * tab-separated .out file into parallel name/value lists that GetResult and GetInternalResult
 * search. SigTestResults is shared state: it is set from the waveform file name when the tool runs
 * and read when results are parsed, so WaveformFile must not change between those steps.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using FenvoDex;
using Response = System.Collections.Generic.Dictionary<string, string>;
using System.Collections.Generic;
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;

using System.Runtime.InteropServices;


namespace FenvoDex.MeasurementLib
{
    /// <summary>
    /// Class to handle all SigTest measurement related activities
    /// </summary>
    public class SigTestLib
    {
        #region Properties
        /// <summary>
        /// All the measurement proprties are stored in this property
        /// </summary>
        public Dictionary<string,string> Property=new Dictionary<string,string>();

        /// <summary>
        /// Flag to enable CTEL
        /// </summary>
        public bool CTLE = false;

        //Template and waveform files
        public string WaveformFile;
        /// <summary>
        /// Default result file name; RunSigTest and Capture overwrite it with "&lt;waveform file
        /// name&gt;.out" (e.g. "run1.bin" gives "run1.bin.out"), and ComputeResult reads that name
        /// from the report folder.
        /// </summary>
        private string SigTestResults = "SigTestResults.out";

        /// <summary>
        /// For avoiding hang
        /// </summary>
        public bool bKillSigtestWhenResultObtain=true;
        #region CTLE CF settings

        //CTLE Settings
        /// <summary>
        /// Data rate when CTLE is invoked
        /// </summary>
        public double dDataRate = 5e9;

        /// <summary>
        /// CTLE Gain Index used in Sigtest
        /// </summary>
        public int CTLEGainIndex = 1;

        /// <summary>
        /// CTLE gain ratio
        /// </summary>
        public double CTLEGain = 1.0;

        /// <summary>
        /// THe number of poles
        /// </summary>
        public int CTLEPoleNumber = 1;

        /// <summary>
        /// First CTLE pole
        /// </summary>
        public double CTLEPole1 = 1e9;

        /// <summary>
        /// Second CTLE pole
        /// </summary>
        public double CTLEPole2 = 1e9;
        /// <summary>
        /// SetCTLE changes this only when the pole count is at least 3, but ApplySettings writes
        /// all three poles whatever CTLEPoleNumber holds.
        /// </summary>
        public double CTLEPole3 = 1e9;
        /// <summary>
        /// Written to the template as CTLEFilter1Fz in both branches of ApplySettings.
        /// </summary>
        public double CTLEZero = 100e6;

        /// <summary>
        /// Number of UI
        /// </summary>
        public int MinUIForTesting = 1000000;

        /// <summary>
        /// Flag to enable DFE
        /// </summary>
        public bool DFE = false;
        #endregion
        #region Eye template Settings
        /// <summary>
        /// Eye diagram in sigtest is drawn according to the points draw
        /// </summary>

        public double EyeUpper = 1.0;
        public double EyeLower = -1.0;
        /// <summary>
        /// These two lists are paired by index: ApplySettings writes point i from lEyeX[i] and
        /// lEyeY[i], so lEyeY needs at least as many entries as lEyeX. The template section is
        /// written only when lEyeX is non-empty.
        /// </summary>
        public List<double> lEyeX=new List<double>();
        public List<double> lEyeY=new List<double>();

        #endregion
        #region Result
        /// <summary>
        /// Parallel lists rebuilt by ComputeResult, where lResultValue[i] is the value of
        /// lResultItem[i]; the lookup methods depend on the two staying the same length.
        /// </summary>
        public List<string> lResultItem=new List<string>();
        public List<string> lResultValue=new List<string>();
        #endregion

        /// <summary>
        /// Methods to recover clock
        /// </summary>
        public int ClockRecoveryMethod = 0;

        /// <summary>
        /// Sigtest clock loop bandwidth
        /// </summary>
        public double ClockLoopBandwidth = 7.5e06;

        /// <summary>
        /// Sigtest clock damping factor
        /// </summary>
        public double ClockDampingFactor = 0.707;

        /// <summary>
        /// The template file currently in use
        /// </summary>
        public string TemplateFile = "";

        /// <summary>
        /// Flag to enable fixed Rj setup
        /// </summary>
        public bool SpecifyRj = false;

        /// <summary>
        /// The Fixed Rj value
        /// </summary>
        public double RjFixedValue = 0;

        /// <summary>
        /// Indicate local install
        /// <para>Local install indicates the the SigTest is a portable version and no need install error </para>
        /// </summary>
        public bool LocalRun = false;

        /// <summary>
        /// Variable to enable Sigtest to use embedded filter when update CTLE setting
        /// </summary>
        public bool Embedding = false;

        /// <summary>
        /// Error Mode used to catch sigtest error and prevent it from crashing
        /// </summary>
        [System.Flags]
        public enum ErrorModes : uint
        {
            /// <summary>
            /// Bit flags for the Windows SetErrorMode call, combined with bitwise OR; RunSigTest
            /// passes the GP-fault and open-file flags together.
            /// </summary>
            SYSTEM_DEFAULT = 0x0,
            SEM_FAILCRITICALERRORS = 0x0001,
            SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
            SEM_NOGPFAULTERRORBOX = 0x0002,
            SEM_NOOPENFILEERRORBOX = 0x8000

        }
        /// <summary>
        /// Windows SetErrorMode sets the error mode of the calling process, and by default a child
        /// process inherits it. That is why RunSigTest calls it before starting SigTest.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern ErrorModes SetErrorMode(ErrorModes uMode);
        #endregion
        #region Set measurement property
        /// <summary>
        /// Set Key and Value pair which appeared in testflow
        /// </summary>
        /// <param name="strName">Key</param>
        /// <param name="strValue">Value</param>
        public void SetProperty(string strName, string strValue)
        {
            // Adds the key or overwrites it, so the last value set for a name wins. Lookups use
            // the dictionary's default case-sensitive comparer.
            if (!Property.ContainsKey(strName)) Property.Add(strName,strValue);
            else Property[strName] = strValue;
        }

        /// <summary>
        /// Get property value from Key in multi-key/value structure, if key is not found an empty string is returned
        /// </summary>
        /// <param name="strName">Key Value / measurement property</param>
        /// <returns></returns>
        public string GetProperty(string strName)
        {
            // A missing key yields an empty string rather than null. RunSigTest and Capture rely
            // on this when they test "SigVersion" with IsNullOrEmpty to decide whether to use the
            // default install path.
            if (Property.ContainsKey(strName))
                return Property[strName];
            return "";
        }

        /// <summary>
        /// Set waveform for measurement
        /// </summary>
        /// <param name="strFile">Full file path to waveform</param>
        public void SetWaveformFile(string strFile)
        {
            // Only stores the path. RunSigTest, Capture, GetScreenshots and ComputeResult all
            // derive output names from it, and each of them needs the file name to contain a dot.
            WaveformFile = strFile;
        }

        /// <summary>
        /// MinUIForTesting reaches the tool only through the MinUIForTest line of a newly generated
        /// template; the rewrite branch of ApplySettings does not touch that key.
        /// </summary>
        public void SetUItoRun(int iUI)
        {
            MinUIForTesting = iUI;
        }
        #endregion

        #region Apply Settings - Template, CTLE etc

        /// <summary>
        /// Set the data rate used for the Sigtest template
        /// </summary>
        /// <param name="dDataRate"></param>
        public void SetDataRate(double dDataRate)
        {
            // Used only when ApplySettings generates a new template, for NominalRate and the unit
            // interval 1/rate. For example, 5e9 gives UI = 2e-10 s.
            this.dDataRate = dDataRate;
        }

        /// <summary>
        /// These three values are written as JitterFilterOrder, JitterCornerFreq and
        /// JitterFilterDamp by both branches of ApplySettings.
        /// </summary>
        public void SetClockRecovery(int iClockMethod, double dLoopBandwidth, double dDamplingFactor)
        {
            ClockRecoveryMethod = iClockMethod;
            ClockLoopBandwidth = dLoopBandwidth;
            ClockDampingFactor = dDamplingFactor;
        }
        /// <summary>
        /// The lists are stored by reference, so changes the caller makes to them afterwards show
        /// up in the next generated template.
        /// </summary>
        public void SetEyeDiagram(double dUpper, double dLower, List<double> lXPoints, List<double> lYPoints)
        {
            EyeUpper = dUpper;
            EyeLower = dLower;
            lEyeX = lXPoints;
            lEyeY = lYPoints;
        }

        /// <summary>
        /// Poles beyond iPoleNum keep their earlier values. For example, iPoleNum = 1 updates only
        /// Pole1, while Pole2 and Pole3 stay at 1e9 or whatever was set before. CTLEGain and
        /// CTLEGainIndex are not set here.
        /// </summary>
        public void SetCTLE(bool bEnable, int iPoleNum, double dZero, double Pole1, double Pole2, double Pole3)
        {
            CTLE = bEnable;
            CTLEPoleNumber = iPoleNum;
            CTLEZero = dZero;
            if (iPoleNum >= 1)
                CTLEPole1 = Pole1;
            if (iPoleNum >= 2)
                CTLEPole2 = Pole2;
            if (iPoleNum >= 3)
                CTLEPole3 = Pole3;
        }

        /// <summary>
        /// Apply settings from SigTest GUI or BRIVATRA TestFlow
        /// </summary>
        /// <param name="bEyeDiagram">
        /// <remarks>
        /// true - eye diagram 
        /// <para>false - Jitter seperation </para>
        /// </remarks>
        /// </param>
        public void ApplySettings(bool bEyeDiagram)
        {

            // There are two paths. If TemplateFile does not exist (as with its "" default), a full
            // template is built from the fields. Otherwise the given template is copied with
            // selected lines refreshed. Both paths write Template.dat and point TemplateFile at
            // it, so a later call refreshes that generated copy.
            if(!System.IO.File.Exists(TemplateFile))
            {
                // The folder is created first so that the StreamWriter below can open the file; a
                // missing directory would make it throw.
                if(!System.IO.Directory.Exists(FWAppObj.GetAppPath()+"\\templates\\SigTemplate"))
                    System.IO.Directory.CreateDirectory(FWAppObj.GetAppPath()+"\\templates\\SigTemplate");

                // The StreamWriter overwrites any existing Template.dat.
                System.IO.StreamWriter swWriter=new System.IO.StreamWriter(FWAppObj.GetAppPath()+"\\templates\\SigTemplate\\Template.dat");
                swWriter.WriteLine("[common]");
                swWriter.WriteLine("");
                swWriter.WriteLine(";Nominal Signaling Rate");
                // double.ToString() formats with the current culture, so the decimal separator
                // written to the template follows the machine's culture settings.
                swWriter.WriteLine("NominalRate = "+dDataRate.ToString());
                // For example, dDataRate = 5e9 gives dUI = 2e-10 s. A zero rate would give an
                // infinite UI.
                double dUI = 1.0 / dDataRate;
                swWriter.WriteLine("TargetUnitInterval = "+dUI.ToString());
                swWriter.WriteLine("");
                //CTLE parmeters settings                
                swWriter.WriteLine("; Apply all seven CTLE filters to");
                swWriter.WriteLine("; input waveform, keep the best one");                
                // The CTLE flag switches only DoCTLEFilter; the filter 1 coefficients below are
                // written whether or not CTLE is on.
                if(CTLE)
                {
                    swWriter.WriteLine("DoCTLEFilter = 1");
                    swWriter.WriteLine("CTLEFilterCount = 1");
                    //CTLE filter applied before sigtest perform the measruement
                }
                else
                {
                    swWriter.WriteLine("DoCTLEFilter = 0");
                }
                swWriter.WriteLine("");
                swWriter.WriteLine("; set the number of UI to check in waveform");
                swWriter.WriteLine("CTLEUICount = 87381");
                swWriter.WriteLine("");                
                //User input value is used instead of hardcoded parameters                
                swWriter.WriteLine("CTLEFilter1Adc = "+CTLEGain.ToString());
                swWriter.WriteLine("CTLEFilter1Fz = "+CTLEZero.ToString());
                swWriter.WriteLine("CTLEFilter1Fp1 = "+CTLEPole1.ToString());
                swWriter.WriteLine("CTLEFilter1Fp2 = "+CTLEPole2.ToString());
                swWriter.WriteLine("CTLEFilter1Fp3 = "+CTLEPole3.ToString());
                swWriter.WriteLine("; Set start and stop points of sample window");
                swWriter.WriteLine("CTLESampleWindowStart = 0.4");
                swWriter.WriteLine("CTLESampleWindowStop = 0.6");
                swWriter.WriteLine("");
                swWriter.WriteLine("; Optimization criterion:");
                swWriter.WriteLine(";  OPT_EYE_WIDTH = 0");
                swWriter.WriteLine(";  OPT_EYE_HEIGHT = 1");
                swWriter.WriteLine(";  OPT_EYE_AREA = 2");
                swWriter.WriteLine("CTLEFilterOpt = 1");

                // The DFE flag toggles DoDFEFilter, while the tap limits below are fixed.
                if(DFE)
                    swWriter.WriteLine("DoDFEFilter = 1");
                else
                    swWriter.WriteLine("DoDFEFilter = 0");
                swWriter.WriteLine("DFEUICount = 87381");
                swWriter.WriteLine("DFEFilterOpt = 1");
                swWriter.WriteLine("DFEFilterTap1Min = 0.0");
                swWriter.WriteLine("DFEFilterTap1Max =  0.05");
                swWriter.WriteLine("DFEFilterTap2Min =  0");
                swWriter.WriteLine("DFEFilterTap2Max =  0");
                swWriter.WriteLine("");                
                swWriter.WriteLine("; Passing range for recovered unit interval");
                // The allowed unit interval is the nominal UI ±20%. At 5e9 this is 1.6e-10 to
                // 2.4e-10 s.
                swWriter.WriteLine("MinAllowedUnitInterval = " +(dUI*0.8).ToString());
                swWriter.WriteLine("MaxAllowedUnitInterval = "+(dUI*1.2).ToString());
                swWriter.WriteLine("RjDjMaxRjRMS = 18.4e-12");
                swWriter.WriteLine("MinTimeBetweenCrossovers = 0");
                swWriter.WriteLine("PeakPeakJitterLimit=97.0e-12");
                swWriter.WriteLine("; Minimum number of unit intervals required for an official test");
                // The UI count comes from MinUIForTesting, which defaults to 1000000 or is set
                // through SetUItoRun.
                swWriter.WriteLine("MinUIForTest="+MinUIForTesting.ToString());
                swWriter.WriteLine("AmbiguousIntervalMethod=0");
                swWriter.WriteLine("JitterNormMethod=0");
                swWriter.WriteLine("InterpMethod = 3");
                // ClockRecovery is fixed at 0 here. The clock recovery fields go to the Jitter*
                // keys in the [RjDjSeparation] section instead.
                swWriter.WriteLine("ClockRecovery=0");
                swWriter.WriteLine("EyeDrawCount=250");
                swWriter.WriteLine("HasTransitionEye = 0");

                //Eye template, User input value is used instead of hardcoded parameters
                if(lEyeX.Count>0)
                {
                    // PointsInTemplates takes its count from lEyeX and opens the [template]
                    // section only when eye points exist.
                    swWriter.WriteLine("PointsInTemplates = " + lEyeX.Count.ToString());
                    swWriter.WriteLine("[template]");
                    // Upper is written only when below 50 and Lower only when above -50, so values
                    // outside that range leave the line out.
                    if(EyeUpper<50.0)
                        swWriter.WriteLine("Upper = "+ EyeUpper.ToString());
                    if(EyeLower >-50.0)
                        swWriter.WriteLine("Lower = "+ EyeLower.ToString());
                    for(int i=0;i<lEyeX.Count;i++)
                    {
                        // Points are numbered from 1 and each is quoted as "x y". For example,
                        // lEyeX {0.3} and lEyeY {0.1} give Point1="0.3 0.1".
                        swWriter.WriteLine("Point"+(i+1).ToString() + "=\""+lEyeX[i].ToString()+" "+lEyeY[i].ToString()+"\"");
                    }
                }
                
                // Eye diagram mode (true) writes OfferRjDjSeparationOption = 0, and jitter
                // separation mode (false) writes 1.
                swWriter.WriteLine("[RjDjSeparation]");
                if(bEyeDiagram)
                    swWriter.WriteLine("OfferRjDjSeparationOption = 0");
                else
                    swWriter.WriteLine("OfferRjDjSeparationOption = 1");
                swWriter.WriteLine("PhaseIntervalType = 0");
                //Clock recovery settings
                swWriter.WriteLine("JitterFilterOrder = "+ClockRecoveryMethod.ToString());
                swWriter.WriteLine("JitterCornerFreq = "+ClockLoopBandwidth.ToString());
                swWriter.WriteLine("JitterFilterDamp = "+ClockDampingFactor.ToString());
                swWriter.WriteLine("JitterFilterExtraPoleFreq  = 0");
                swWriter.WriteLine("JitterFilterDelay = 0");

                // Close flushes the buffered lines to disk before SigTest reads the file.
                swWriter.Close();
                swWriter.Dispose();

                //Point the sigtest template to the generated template
                TemplateFile=FWAppObj.GetAppPath()+"\\templates\\SigTemplate\\Template.dat";
            }
            else
            {                
                //Read the given template into buffer
                System.IO.StreamReader srReader=new StreamReader(TemplateFile);
                // The whole template is read, then split on '\n' with empty entries removed. Blank
                // lines are dropped, and lines from a "\r\n" file keep a trailing '\r' unless they
                // are replaced below.
                string strBuffer=srReader.ReadToEnd();

                //Split the read test from the template
                string []strSetups=strBuffer.Split(new char[]{'\n'},StringSplitOptions.RemoveEmptyEntries);

                // Each line is matched with Contains, so any line that mentions a key, including a
                // ';' comment, is replaced by the key = value line. Keys missing from the source
                // template are not added.
                for(int i=0;i<strSetups.Length;i++)
                {
                    //refreshing Clock recovery settings
                    if(strSetups[i].Contains("JitterFilterOrder"))
                        strSetups[i]="JitterFilterOrder = "+ClockRecoveryMethod.ToString();
                    if(strSetups[i].Contains("JitterCornerFreq"))
                        strSetups[i]="JitterCornerFreq = "+ClockLoopBandwidth.ToString();
                    if(strSetups[i].Contains("JitterFilterDamp"))
                        strSetups[i]="JitterFilterDamp = "+ClockDampingFactor.ToString();
                    //refreshing CTLE setting
                    if(CTLE)
                    {
                        // DoCTLEFilter follows the current CTLE flag in either direction.
                        if(strSetups[i].Contains("DoCTLEFilter"))
                            strSetups[i]="DoCTLEFilter = 1";
                    }
                    else
                    {
                        if(strSetups[i].Contains("DoCTLEFilter"))
                            strSetups[i]="DoCTLEFilter = 0";
                    }

                    if(strSetups[i].Contains("CTLEFilter1Adc"))
                        strSetups[i]="CTLEFilter1Adc = "+CTLEGain.ToString();
                    if(strSetups[i].Contains("CTLEFilter1Fz"))
                        strSetups[i]="CTLEFilter1Fz = "+CTLEZero.ToString();
                    if(strSetups[i].Contains("CTLEFilter1Fp1"))
                        strSetups[i]="CTLEFilter1Fp1 = "+CTLEPole1.ToString();
                    if(strSetups[i].Contains("CTLEFilter1Fp2"))
                        strSetups[i]="CTLEFilter1Fp2 = "+CTLEPole2.ToString();
                    if(strSetups[i].Contains("CTLEFilter1Fp3"))
                        strSetups[i]="CTLEFilter1Fp3 = "+CTLEPole3.ToString();

                    // All text was already taken by ReadToEnd, so later passes only repeat the
                    // close on the same reader. If the template has no non-empty lines, the loop
                    // never runs, nothing is written, and TemplateFile keeps its old path.
                    srReader.Close();
                    srReader.Dispose();

                    // The whole array is written on every pass, so the file holds every
                    // replacement made so far; after the last pass it holds them all, joined by
                    // "\n".
                    string strFile=FWAppObj.GetAppPath()+"\\templates\\SigTemplate\\Template.dat";

                    System.IO.StreamWriter swWritter=new StreamWriter(strFile);
                    swWritter.WriteLine(string.Join("\n", strSetups));
                    swWritter.Close();
                    swWritter.Dispose();

                    //Point the sigtest template to the generated template in the templates folder
                    //Note: All sigtst templates are untouched
                    TemplateFile=strFile;
                }

            }

        }

        /// <summary>
        /// To load a exist Sigtest template
        /// </summary>
        /// <param name="strTemplate">path to template file</param>
        public void LoadSetup(string strTemplate)
        {
            // Only the path is stored. If the file exists, the next ApplySettings takes the
            // refresh branch and redirects TemplateFile to Template.dat.
            TemplateFile = strTemplate;
        }
        #endregion


        #region Sigtest process execution & Screen Capture
        /// <summary>
        /// To Run/Start a sigtest measurement, The sigtest process will generated screen capture and result report after it finish its job
        /// </summary>
        public void RunSigTest()
        {
            // Runs SigTest on WaveformFile with TemplateFile, so ApplySettings or LoadSetup should
            // have set the template first. Every failure inside is rethrown with one generic
            // message.
            String strSigtestpath;
            try
            {
                // Suppresses the general-protection-fault and file-open error dialogs for this
                // process, so a crashing child fails without waiting on a dialog.
                SetErrorMode(ErrorModes.SEM_NOGPFAULTERRORBOX | ErrorModes.SEM_NOOPENFILEERRORBOX);

                // GetFileName and GetDirectoryName split the waveform path; the screenshot and
                // report names below are built from the file name.
                string strFilename = Path.GetFileName(WaveformFile);
                string strFolder = Path.GetDirectoryName(WaveformFile);

                //Generateing the report path here to avoid Sigtest crashing
                SigTestResults = strFilename + ".out";                
                // Everything from the first dot onward is replaced. For example, "run1.bin" gives
                // "run1eye.png", "run1Transitioneye.png" and "run1.html". A name without a dot
                // makes IndexOf return -1 and Substring throw, which ends in the generic error
                // below.
                string strScreenshot = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png");
                string strTransEyeshot = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "Transitioneye.png");
                string strReport = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), ".html");

                // The report folder must exist because the /o argument writes the result file
                // there.
                if (!Directory.Exists(FWAppObj.GetAppReportPath()))
                    Directory.CreateDirectory(FWAppObj.GetAppReportPath());

                // Old outputs are deleted so that WaitForSigtestProcesstoFinish can treat the
                // result file's appearance as a sign that this run finished, not an earlier one.
                if (File.Exists(strReport))
                    File.Delete(strReport);
                if (File.Exists(strScreenshot))
                    File.Delete(strScreenshot);
                if (File.Exists(strTransEyeshot))
                    File.Delete(strTransEyeshot);

                // Both the default result name and the per-waveform name are removed from the
                // report folder.
                if (File.Exists(FWAppObj.GetAppReportPath() + "\\SigTestResults.out"))
                    File.Delete(FWAppObj.GetAppReportPath()+"\\SigTestResults.out");
                if (File.Exists(FWAppObj.GetAppReportPath() + "\\" + SigTestResults))
                    File.Delete(FWAppObj.GetAppReportPath() + "\\" + SigTestResults);

                //Debug
                FWDebug.PrintLine("starting sigtest process");
                FWDebug.PrintLine("Waveform = " + WaveformFile);

                System.Diagnostics.ProcessStartInfo sigstart = new System.Diagnostics.ProcessStartInfo();

                //Sigtest installed path

                if(LocalRun)
                    sigstart.FileName = FWAppObj.GetAppPath()+"\\SigTest 3.2.11\\SigTest.exe";
                else
                {
                    // Without LocalRun, the Program Files (x86) location is tried first and
                    // Program Files second.
                    sigstart.FileName = "C:\\Program Files (x86)\\SigTest 3.2.11\\SigTest.exe";
                    if(!File.Exists(sigstart.FileName))
                        sigstart.FileName = "C:\\Program Files\\SigTest 3.2.11\\SigTest.exe";
                }

                //Extra support to SigTest 4 people
                string strSilientMode="";
                // A non-empty "SigVersion" property replaces the default path with a folder of
                // that name. It tries x86, then Program Files, then both again with spaces turned
                // into underscores, so a value of the form "SigTest N" can also match a folder
                // "SigTest_N".
                if(!string.IsNullOrEmpty(GetProperty("SigVersion")))
                {
                    if (LocalRun)
                        sigstart.FileName = FWAppObj.GetAppPath() + "\\" + GetProperty("SigVersion") + "\\SigTest.exe";
                    else
                    {
                        sigstart.FileName = "C:\\Program Files (x86)\\" + GetProperty("SigVersion") + "\\SigTest.exe";
                        if(!File.Exists(sigstart.FileName))
                        {
                            sigstart.FileName = "C:\\Program Files\\" + GetProperty("SigVersion") + "\\SigTest.exe";
                            if(!File.Exists(sigstart.FileName))
                            {
                                sigstart.FileName = "C:\\Program Files\\" + GetProperty("SigVersion").Replace(" ", "_") + "\\SigTest.exe";
                                if (!File.Exists(sigstart.FileName))
                                {
                                    sigstart.FileName = "C:\\Program Files (x86)\\" + GetProperty("SigVersion").Replace(" ", "_") + "\\SigTest.exe";                                    
                                }
                            }                            
                        }
                    }

                    // "/SM " is added only when "SigTestSilentMode" is exactly "True"
                    // (case-sensitive) and the version, after "SigTest " is removed, starts with
                    // "4".
                    if(GetProperty("SigTestSilentMode")=="True")
                    {
                        if (GetProperty("SigVersion").Replace("SigTest ","").StartsWith("4") )                        
                            strSilientMode = "/SM ";                                                    
                    }
                }

                // This exception is inside the try, so the catch below replaces it with the
                // generic "Error in running sigtest" message.
                if (!File.Exists(sigstart.FileName))
                    throw new AppFrameWork.AppFrameworkException(sigstart.FileName + " is not found.\nPlease installed the required Sigtest components\n");
                FWDebug.PrintLine("Sigtest run time path:" + sigstart.FileName);


                //Generate the parameter to the "command" line (commad = path to program+parameters)
                if (SpecifyRj)
                {                    
                    // With a fixed Rj, "/Rj <value>" comes first, using default double formatting.
                    // /s gives the waveform, /t the template, and /o the result path in the report
                    // folder, each quoted.
                    sigstart.Arguments = "/Rj " + RjFixedValue  + " /f  /s \"" + WaveformFile + "\" /t \"" + TemplateFile + "\" /o \""+FWAppObj.GetAppReportPath()+"\\" +  SigTestResults + "\"";
                }
                else
                {
                    // This is the same command line without the fixed Rj switch.
                    sigstart.Arguments = "/f  /s \"" + WaveformFile + "\" /t \"" + TemplateFile + "\" /o \"" + FWAppObj.GetAppReportPath()+"\\" + SigTestResults + "\"";
                }

                //Silent mode for SigTest 4
                sigstart.Arguments = strSilientMode + sigstart.Arguments;


                // Each switch is prefixed in turn, so the final order is reversed. For example,
                // with Embedding, CTLE, silent mode and fixed Rj the line becomes "/e /C 1 /SM /Rj
                // ... /f  /s ...".
                if (CTLE)
                {
                    sigstart.Arguments = "/C " + CTLEGainIndex.ToString() + " " + sigstart.Arguments ;
                }
                
                if (Embedding)
                {
                    // "/e" is passed only from RunSigTest; Capture never adds it.
                    sigstart.Arguments = "/e " + sigstart.Arguments;
                }
                FWDebug.PrintLine("Sigtest Command arguments:" + sigstart.Arguments);


                //CLI Implementation for Sigtest

                if (System.IO.File.Exists(sigstart.FileName))
                {
                    FWDebug.PrintLine("Executing sigtest\n");

                    // With bKillSigtestWhenResultObtain set, the call returns after the result
                    // appears or after about 200 s. Otherwise it blocks until SigTest exits on its
                    // own.
                    Process p = Process.Start(sigstart);
                    if (bKillSigtestWhenResultObtain)
                        WaitForSigtestProcesstoFinish(p, FWAppObj.GetAppReportPath() + "\\" + SigTestResults);
                    else
                        p.WaitForExit();

                }
                else
                {
                    throw new AppFrameworkException(sigstart.FileName + " cannot be found. Please ensure that sigtest is present.");
                }
            }
            catch (Exception strError)
            {
                // Any exception in the block, including the missing-executable ones above, is
                // replaced by this message, and the original is not included.
                throw new AppFrameworkException("Error in running sigtest");
            }

        }

        /// <summary>
        /// Prefers the transition eye image, then the eye image. If neither exists, it still
        /// returns the eye image path, so callers must check whether the file exists.
        /// </summary>
        public string GetScreenshots()
        {
            string strFilename = Path.GetFileName(WaveformFile);
            string strFolder = Path.GetDirectoryName(WaveformFile);
            if (File.Exists(strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "Transitioneye.png")))
                return strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "Transitioneye.png");
            else if (File.Exists(strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png")))
                return strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png");
            return strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png");
        }

        /// <summary>
        /// Compute and report all measument item from the result
        /// </summary>
        public void ComputeResultAndReportAllItem()
        {
            // ComputeResult throws if the result file is missing, so nothing is reported in that
            // case.
            ComputeResult();
            if (lResultItem != null)
            {
                for (int i = 0; i < lResultItem.Count; i++)
                {
                    // lResultValue is indexed with the item's index, which relies on ComputeResult
                    // having filled both lists to the same length.
                    FWDebug.PrintLine(lResultItem[i].ToString() + ":" + lResultValue[i]);
                    try
                    {
                        // Values that double.Parse cannot read throw and are skipped by the empty
                        // catch, so only numeric items reach the report.
                        AppFrameWork.ReportModuleObj.ResultReport.WriteMeasValue(lResultItem[i].ToString(), double.Parse(lResultValue[i]), "",1E-12);
                    }
                    catch (Exception ex) { }                                     
                }
            }
        }

        public void ComputeResult()
        {
            string strFilename = Path.GetFileName(WaveformFile);
            string strFolder = Path.GetDirectoryName(WaveformFile);
            string strScreenshot = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png");
            string strReport = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), ".html");
            string strResult = FWAppObj.GetAppReportPath() + "\\" + SigTestResults;
            // The file must exist, which is why RunSigTest and Capture have to run first with the
            // same WaveformFile.
            if (!File.Exists(strResult))
                throw new AppFrameWork.AppFrameworkException("Sigtest result file : " + strResult + " does not exist.");
            System.IO.StreamReader swResultFile = new System.IO.StreamReader(strResult);
            string[] strResultItemName=null;
            string[] strResultValue=null;
            int iIndex = 0;
                       

            // Peek returns -1 at the end of the stream. An empty file leaves both arrays null, and
            // a header-only file leaves strResultValue null, so the Length comparison below then
            // throws.
            while (swResultFile.Peek() != -1)
            {
                string strBuffer = swResultFile.ReadLine();
                if (iIndex == 0)
                    strResultItemName = strBuffer.Split('\t');
                else
                    strResultValue = strBuffer.Split('\t');
                iIndex++;
            }

            swResultFile.Close();
            swResultFile.Dispose();     

            // With more names than values, the "Min Time Between Crossovers" column is dropped to
            // realign them. For example, 10 names and 9 values with that name at index 4 shift
            // names 5–9 down one place. If that name is absent, the lists from the previous call
            // are left unchanged.
            if (strResultItemName.Length > strResultValue.Length)
            {
                if (strResultItemName.Contains("Min Time Between Crossovers"))
                {
                    int iRemoveIndex = Array.IndexOf(strResultItemName, "Min Time Between Crossovers");
                    if (iRemoveIndex >= 0)
                    {
                        var list = strResultItemName.ToList();
                        list.RemoveAt(iRemoveIndex);
                        strResultItemName = list.ToArray();
                    }

                    lResultItem = new List<string>();
                    lResultValue = new List<string>();
                    // This works only when removing one name evens the counts; a larger gap makes
                    // strResultValue[i] go out of range.
                    for (Int32 i = 0; i < strResultItemName.Length; i++)
                    {
                        lResultItem.Add(strResultItemName[i]);                        
                        lResultValue.Add(strResultValue[i]);
                    }
                }
            }
            else
            {
                // With as many or fewer names than values, pairing runs over the names, and any
                // extra values are ignored.
                lResultItem = new List<string>();
                lResultValue = new List<string>();
                for (Int32 i = 0; i < strResultItemName.Length; i++)
                {
                    lResultItem.Add(strResultItemName[i]);                    
                    lResultValue.Add(strResultValue[i]);
                }
            }
            
        }
        /// <summary>
        /// The stored item is trimmed and both sides are upper-cased, but the query is not trimmed.
        /// For example, "rj (rms)" matches a stored "Rj (RMS) ". The first match wins, and no match
        /// returns "".
        /// </summary>
        public string GetInternalResult(string strItem)
        {
            //To Add debug message
            FWDebug.PrintLine("Item:" + strItem);
            if (lResultItem != null)
            {
                for (int i = 0; i < lResultItem.Count; i++)
                {
                    if (lResultItem[i].Trim().ToUpper() == strItem.ToUpper())
                    {                        
                        FWDebug.PrintLine(lResultItem[i].ToString()+":"+lResultValue[i]);                        
                        return lResultValue[i];
                    }                    
                }
            }
            return "";
        }

        /// <summary>
        /// Get a measurement result by item name, converting jitter values to seconds or UI where requested
        /// </summary>
        /// <param name="strItem">Result item name</param>
        /// <returns>Result value as string</returns>
        public string GetResult(string strItem)
        {            
            // The two violation counts are summed. If either item is missing, the "" it returns
            // makes int.Parse throw.
            if (strItem.ToUpper() == "EYEVIOLATION")
            {
                int iTransitionEye = int.Parse(GetInternalResult("Transition Eye Violations"));
                int iNonTransitionEye = int.Parse(GetInternalResult("Non Transition Eye Violations"));
                return (iTransitionEye + iNonTransitionEye).ToString();
            }

            // "Average Data Rate" is parsed and scaled by 1e9 before any other branch is chosen,
            // so when it is missing every item except EYEVIOLATION throws, including plain
            // pass-through items.
            double dAverageDataRate =double.Parse(GetInternalResult("Average Data Rate")) * 1e9;
            if (strItem.ToUpper() == "RJ(S)")
            {
                // The value is scaled by 1e-12. For example, 2.0 gives 2e-12 s.
                double dRj = double.Parse(GetInternalResult("Rj (RMS)"))*1e-12;
                FWDebug.PrintLine("RjRMS(s)=" + dRj.ToString());
                return dRj.ToString();
            }
            else if (strItem.ToUpper() == "RJ")
            {
                // Seconds are multiplied by the scaled data rate to give UI. For example, Rj 2.0
                // with Average Data Rate 5.0 gives 2e-12 × 5e9 = 0.01.
                double dRj = double.Parse(GetInternalResult("Rj (RMS)"))*1e-12 * dAverageDataRate;
                FWDebug.PrintLine("RjRMS(UI)=" + dRj.ToString());
                return dRj.ToString();
            }
            else if (strItem.ToUpper() == "TJ(S)")
            {
                // Tj@E-12 is scaled to seconds in the same way as Rj.
                double dTj = double.Parse(GetInternalResult("Tj@E-12")) * 1e-12;
                FWDebug.PrintLine("Tj(s)=" + dTj.ToString());
                return dTj.ToString();
            }
            else if (strItem.ToUpper() == "TJ")
            {
                // For example, Tj 40 with Average Data Rate 5.0 gives 40e-12 × 5e9 = 0.2.
                double dTj = double.Parse(GetInternalResult("Tj@E-12")) * 1e-12 * dAverageDataRate;
                FWDebug.PrintLine("Tj(UI)=" + dTj.ToString());
                return dTj.ToString();
            }
            else if (strItem.ToUpper() == "DJ")
                return (double.Parse(GetInternalResult("Dj_dd")) * 1e-12 * dAverageDataRate).ToString();
            // Other names return the raw string from the result lists. Because only strItem is
            // upper-cased, matching of these keywords ignores case, so "tj(s)" also matches.
            return GetInternalResult(strItem);
        }
        #endregion
        #region Additional functions

        /// <summary>
        /// To Run/Start a sigtest measurement in Eyediagram mode, enable in testflow
        /// </summary>
        public void EyeDiagram()
        {
            // ApplySettings must run first, because Capture reads Template.dat at a fixed path
            // rather than TemplateFile.
            ApplySettings(true);
            // Capture always uses the generated Template.dat and passes "/C <index>" without "/e".
            // This differs from RunSigTest, which uses TemplateFile and also passes "/e".
            Capture();
            ComputeResult();
        }

        /// <summary>
        /// To Run/Start a sigtest measurement in Jitter Seperation mode
        /// </summary>
        public void JitterSeperation()
        {
            // Same sequence as EyeDiagram, with OfferRjDjSeparationOption = 1 written when a new
            // template is generated.
            ApplySettings(false);
            Capture();
            ComputeResult();
        }

        /// <summary>
        /// To force kill the sigtest process in case the sigtest process hangs after it has completed reporting/capture 
        /// </summary>
        /// <param name="p"></param>
        /// <param name="strResult"></param>
        public void WaitForSigtestProcesstoFinish(Process p,string strResult)
        {
            // Polls every 2 s for up to 100 rounds, about 200 s in all. If the result never
            // appears, it returns without waiting for or stopping the process.
            FWDebug.PrintLine("Waiting for sigtest to finish");
            for (int i = 0; i < 100; i++)
            {    
                System.Threading.Thread.Sleep(2000);
                
                if (File.Exists(strResult))
                {
                    // The extra 2 s gives SigTest time after the result file appears, presumably
                    // to finish its other outputs, before it is stopped.
                    System.Threading.Thread.Sleep(2000);
                    FWDebug.PrintLine("Attempt to force killing sigtest");

                    // HasExited avoids killing a process that already ended. Kill can still throw
                    // if the process exits between the check and the call, so that case is caught
                    // and logged.
                    if (!p.HasExited)
                    {
                        try
                        {
                            FWDebug.PrintLine("kill sigtest");
                            p.Kill();
                            FWDebug.PrintLine("sigtest killed");
                        }
                        catch (Exception ex)
                        {
                            FWDebug.PrintLine("Error in Killing sigtest");
                        }
                    }
                    return;
                }
            }            
        }

        /// <summary>
        /// Like RunSigTest, but it ignores LocalRun, SpecifyRj, Embedding and the underscore folder
        /// fallback. It does not call SetErrorMode or create the report folder, and it always uses
        /// the generated Template.dat.
        /// </summary>
        public void Capture()
        {
            try
            {
                string strFilename = Path.GetFileName(WaveformFile);
                string strFolder = Path.GetDirectoryName(WaveformFile);
                string strScreenshot = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "eye.png");
                // Sets the shared result name that ComputeResult reads afterwards.
                SigTestResults = strFilename + ".out";
                string strTransEyeshot = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), "Transitioneye.png");
                string strReport = strFolder + "\\" + strFilename.Replace(strFilename.Substring(strFilename.IndexOf(".")), ".html");

                if (File.Exists(strReport))
                    File.Delete(strReport);
                if (File.Exists(strScreenshot))
                    File.Delete(strScreenshot);
                if (File.Exists(strTransEyeshot))
                    File.Delete(strTransEyeshot);
                // Removes both result names, as RunSigTest does, so the wait loop sees only this
                // run's output.
                if (File.Exists(FWAppObj.GetAppReportPath() + "\\SigTestResults.out"))
                    File.Delete(FWAppObj.GetAppReportPath()+"\\SigTestResults.out");
                if (File.Exists(FWAppObj.GetAppReportPath() + "\\" + SigTestResults))
                    File.Delete(FWAppObj.GetAppReportPath() + "\\" + SigTestResults);

                System.Diagnostics.ProcessStartInfo sigstart = new System.Diagnostics.ProcessStartInfo();
                sigstart.FileName = "C:\\Program Files (x86)\\SigTest 3.2.11\\SigTest.exe";
                string strSilientMode = "";
                if (!File.Exists(sigstart.FileName))
                    sigstart.FileName = "C:\\Program Files\\SigTest 3.2.11\\SigTest.exe";
                // With "SigVersion" set, only the x86 folder and then the Program Files folder of
                // that name are tried.
                if (!string.IsNullOrEmpty(GetProperty("SigVersion")))
                {
                    sigstart.FileName = "C:\\Program Files (x86)\\" + GetProperty("SigVersion") + "\\SigTest.exe";
                    if (!File.Exists(sigstart.FileName))                    
                        sigstart.FileName = "C:\\Program Files\\" + GetProperty("SigVersion") + "\\SigTest.exe";
                    if(GetProperty("SigTestSilentMode")=="True")
                    {
                        if (GetProperty("SigVersion").Replace("SigTest ","").StartsWith("4") )                        
                            strSilientMode = "/SM ";                                                    
                    }

                }
                // This is inside the try, so the message is replaced by the generic one in the
                // catch.
                if (!File.Exists(sigstart.FileName))
                    throw new AppFrameWork.AppFrameworkException(sigstart.FileName + " is not found.\nPlease installed the required Sigtest components\n");


                // The template path is fixed to Template.dat, so that file must already exist from
                // ApplySettings.
                sigstart.Arguments = strSilientMode+"/f  /s \"" + WaveformFile + "\" /t \"" + FWAppObj.GetAppPath() + "\\templates\\SigTemplate\\Template.dat\" /o \"" + FWAppObj.GetAppReportPath()+"\\" + SigTestResults + "\"";
                if (CTLE)
                {
                    sigstart.Arguments = "/C " + CTLEGainIndex.ToString() + " " + sigstart.Arguments;
                }


                FWDebug.PrintLine("Sigtest Command arguments:" + sigstart.Arguments);

                if (System.IO.File.Exists(sigstart.FileName))                
                {                    
                    // Waiting follows the same two modes as RunSigTest: a result-triggered kill or
                    // an unbounded WaitForExit.
                    Process p=Process.Start(sigstart);                    
                    if(bKillSigtestWhenResultObtain)
                        WaitForSigtestProcesstoFinish(p,FWAppObj.GetAppReportPath()+"\\"+SigTestResults);
                    else
                        p.WaitForExit();
                }
            }
            catch (Exception strError)
            {
                throw new AppFrameWork.AppFrameworkException("Error in running Sigtest");
            }

        }
        
        /// <summary>
        /// Only RunSigTest reads SpecifyRj to add the "/Rj" switch; Capture ignores it.
        /// </summary>
        public void UseFixedRj(bool bSpecifyRj)
        {
            SpecifyRj = bSpecifyRj;
        }

        /// <summary>
        /// This value is formatted with default double formatting after "/Rj" when SpecifyRj is on.
        /// </summary>
        public void FixedRjValue(double dRjValue)
        {
            RjFixedValue = dRjValue;
        }
        #endregion


    }
}
