/*
 * Chooses a transmitter preset, an EQ gain and a channel insertion loss for a receiver test. For
 * each loss in a descending list, and for each PresetChoice entry, it sets the preset through the
 * SetPresetFunc delegate and captures step responses with AutoscaleRunAcquire. It then embeds them
 * through oSeasimObj and gets eye height and width from oSeasimObj.SeasimEQEstimate and Seasim.
 * For each loss, the preset with the largest height-times-width area wins, and the loss scan can
 * stop early once the previous winner meets the limits from the target properties. Evaluation runs
 * either serially over a list of EQ settings or as one Task per capture; in the Task case,
 * captures and results pass through stacks and lists guarded by the static lockSeasim.
 * Initialization must run before the loops because it fills the equipment handles, EQ range
 * strings and oSeasimObj settings they read, and strCurrentPreset must name the active preset
 * before AutoscaleRunAcquire or ProcessSeasimParallel run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxraTra;
using AppFrameWork;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using AppFrameWork.DebugConsole;
using System.Threading.Tasks;
using System.Windows.Forms.DataVisualization.Charting;
using Chart = System.Windows.Forms.DataVisualization.Charting.Chart;

namespace PCIECEM6RxTestPlugin
{
    /// <summary>
    /// One instance carries the configuration for a whole optimization run. Initialization copies
    /// shared settings into its fields and into oSeasimObj, and PresetOptimization,
    /// PresetOptimization_bk and ProcessSeasimParallel read and update them, including PresetChoice
    /// and strCurrentPreset, so successive runs on the same instance see each other's changes.
    /// </summary>
    public class SeasimStandardCalMethod : IxraTra.TestImplementation.CalMethod
    {
        #region Global Param
        /// <summary>
        /// Scope-library names compared against PCIECEMStandardCalMethod.GetScopeLib(). In this
        /// class AgilentScope enables the real-edge property and the .bin waveform extension, and
        /// BeltaraScope enables the record-length setting in AutoscaleRunAcquire.
        /// </summary>
        public static string AgilentScope = "AgilentScope";
        public static string AnritsuBERT = "AnritsuBert";
        public static string BeltaraBertScope = "BeltaraBertScope";
        public static string BeltaraScope = "BeltaraDPOJETScope";
        public static string AgilentJBert = "AgilentJBert";
        public static string RemoteKeysightScope = "RemoteKeysightScope";
        /// <summary>
        /// When true, instrument commands are skipped. PresetOptimization then waits on each
        /// capture and reads fixed step-response file paths, and PresetOptimization_bk uses fixed
        /// paths or, in parallel mode, eye values computed from the preset number and loss.
        /// </summary>
        protected bool isOffline = false;


        /// <summary>
        /// Signature of InitializeBERTFunc, which is invoked before the preset is set whenever a
        /// preset iteration requires initialisation and the run is not offline.
        /// </summary>
        public delegate void InitializeBERT();  // BERT initialization call
        int m_intCount = 0;

        public int Timeout = 40000;
        /// <summary>
        /// Called with the preset name (prefix plus integer) and true in every preset iteration of
        /// an online run. It starts as null, so a caller must assign it before an online
        /// optimization, or the Invoke call throws a NullReferenceException.
        /// </summary>
        public SeasimStandardCalMethod.SetPreset SetPresetFunc = null;
        /// <summary>
        /// Assigned by the caller like SetPresetFunc. It is invoked only in a preset iteration that
        /// requires initialisation, as tracked by bRequireInitialisation in the optimization
        /// methods.
        /// </summary>
        public SeasimStandardCalMethod.InitializeBERT InitializeBERTFunc = null;
        /// <summary>
        /// Presets to scan, each written as PresetPreFix followed by an integer, because the loops
        /// strip the prefix and parse the rest with Int32.Parse. Initialization replaces this
        /// default with PCIECEMStandardCalMethod.PresetChoice, and the loss loop can narrow the
        /// field to a single entry, which then persists for later calls on the same instance.
        /// </summary>
        public List<string> PresetChoice = new List<string>() { PCIECEMStandardCalMethod.PresetPreFix + "0", PCIECEMStandardCalMethod.PresetPreFix + "9" };


        IxraTra.TestImplementation.CalMethod oParentObj = null;
        public Dictionary<string, string> DictResults = new Dictionary<string, string>();

        /// <summary>
        /// Delegate type for SetPresetFunc: the preset name and a flag that every call in this
        /// class passes as true.
        /// </summary>
        public delegate void SetPreset(string strPreset, bool setAmplitude);


        /// <summary>
        /// Measurement helper shared by every method here. Its PCIE_Generation selects targets,
        /// sample rate, bandwidth and DM and RJ values, and the optimization loops overwrite its
        /// iStartEQ and iEndEQ before each estimate or evaluation.
        /// </summary>
        public PCIESeasimMeas oSeasimObj = new PCIESeasimMeas();
        /// <summary>
        /// Replaced in Initialization by PCIECEMStandardCalMethod.NominalISILoss.
        /// </summary>
        public double NominalISILoss = 36;

        /// <summary>
        /// When true on generations other than Gen4, the EQ list becomes whole-dB settings from 5
        /// to 15 dB, clipped to the configured start and end range. When false, the list stays the
        /// single entry "0", which means the gain is searched over the whole range.
        /// </summary>
        public bool DetailedEQScan = false;
        /// <summary>
        /// When true, only one loss iteration runs and SelectISITrace is not called.
        /// insertionLossString therefore stays empty, the report shows " dB" as channel loss, and
        /// OptimizedISI comes back as 0 because parsing the empty string fails.
        /// </summary>
        public bool bCustomTrace = false;
        /// <summary>
        /// When true, AutoscaleRunAcquire returns the fixed Data.rfstep1 path under the application
        /// data folder without touching instruments. The serial EQ loop also looks up earlier
        /// waveform files through GetCachedWaveformPath.
        /// </summary>
        public bool isByPassAcquisition = false;

        /// <summary>
        /// Set in Initialization only when the scope library is AgilentScope and the UseRealEdge
        /// property is "True". Initialization never sets it back to false, so it stays true once
        /// set.
        /// </summary>
        public bool bUseRealEdge = false;

        /// <summary>
        /// EQ range bounds as positive dB magnitudes, optionally ending in " dB"; Initialization
        /// replaces them from CTLEScanStartEQGain and CTLEScanEndEQGain. The loops negate them into
        /// a range string: "5" and "15" give range(-15,-5) with iStartEQ -5 and iEndEQ -15, and an
        /// end of "0" gives range(0,-5). Int32.Parse reads the negated text, so a fractional bound
        /// such as "7.5", or an empty one, throws.
        /// </summary>
        public string strStartEQRange = "5";
        public string strEndEQRange = "15";
        #endregion

        #region Properties
        /// <summary>
        /// Nominal eye-height target in mV: 15, or 6 for Gen6. Like the limits below, it is
        /// recomputed on every read from oSeasimObj.PCIE_Generation.
        /// </summary>
        public double targetEH
        {
            get
            {
                double valEHTarget = 15;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEHTarget = 6;
                }
                return valEHTarget;
            }
        }

        /// <summary>
        /// Lower eye-height limit in mV, used by the loss-scan stop checks. For Gen6 the
        /// EyeHeightMinLimit property is multiplied by 1000, so "0.0055" gives 5.5. If parsing
        /// throws, the assignment never happens, 5.5 is kept and a message is logged. Other
        /// generations use 13 without reading the property.
        /// </summary>
        public double targetEHMin
        {
            get
            {
                double valEHMin = 13;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEHMin = 5.5;
                    try
                    {
                        valEHMin = 1000.0 * double.Parse(FWAppObj.GetProperty("EyeHeightMinLimit"));
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.UpdateRunStats("Invalid Eye Height Min Limit Input" + "\n");
                    }
                }
                return valEHMin;
            }
        }

        /// <summary>
        /// Final-eye height limit in mV: 13, or 6 for Gen6, with no property override.
        /// </summary>
        public double targetFinalEyeEHMin
        {
            get {

                double FinalEyeEHMin = 13;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    FinalEyeEHMin = 6;
                }
                return FinalEyeEHMin;
            }
        }

        /// <summary>
        /// Upper eye-height limit in mV. For Gen6 it reads EyeHeightMaxLimit scaled by 1000, the
        /// same way as targetEHMin, and falls back to 6.5 with a log line when the property does
        /// not parse. Other generations return 16.5.
        /// </summary>
        public double targetEHMax
        {
            get
            {
                double valEHTarget = 16.5;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEHTarget = 6.5;
                    try
                    {
                        valEHTarget = 1000.0 * double.Parse(FWAppObj.GetProperty("EyeHeightMaxLimit"));
                    }
                    catch (Exception ex)
                    {
                        FWAppObj.UpdateRunStats("Invalid Eye Height Max Limit Input" + "\n");
                    }
                }
                return valEHTarget;
            }
        }

        /// <summary>
        /// Nominal eye-width target in UI: 0.30, or 0.1 for Gen6.
        /// </summary>
        public double targetEW
        {
            get
            {
                double valEWTarget = 0.30;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEWTarget = 0.1;
                }
                return valEWTarget;
            }
        }

        /// <summary>
        /// Upper eye-width limit in UI. For Gen6 the EyeWidthMaxLimit property is divided by 31.25
        /// and rounded to two places, so "3.4" gives 0.1088 and then 0.11; a parse failure silently
        /// keeps 0.11. Other generations return 0.308.
        /// </summary>
        public double targetEW_Max
        {
            get
            {
                double valEWTarget = 0.308;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEWTarget = 0.11;
                    try
                    {
                        valEWTarget = double.Parse(FWAppObj.GetProperty("EyeWidthMaxLimit")) / 31.25;
                        valEWTarget = Math.Round(valEWTarget, 2);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                return valEWTarget;
            }
        }

        /// <summary>
        /// Lower eye-width limit in UI, used together with targetEHMin by the stop checks. For Gen6
        /// it is EyeWidthMinLimit divided by 31.25 and rounded to two places, so "2.8" gives 0.0896
        /// and then 0.09, with 0.09 kept when parsing fails. Other generations return 0.292.
        /// </summary>
        public double targetEW_Min
        {
            get
            {
                double valEWTarget = 0.292;
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                {
                    valEWTarget = 0.09;
                    try
                    {
                        valEWTarget = double.Parse(FWAppObj.GetProperty("EyeWidthMinLimit")) / 31.25;
                        valEWTarget = Math.Round(valEWTarget, 2);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                return valEWTarget;
            }
        }

        public double dDMMin
        {
            get
            {
                // PCIe CEM - 2.0 Seasim/Pathwave DM range is greater than 5 ps
                if (((this.oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5) || (this.oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)))
                {
                    return 5;
                }
                // Gen4 and any other generation get 10.
                return 10;
            }
        }

        /// <summary>
        /// Upper DM bound: 30 for Gen5 only; Gen6 and every other generation get 25.
        /// </summary>
        public double dDMMax
        {
            get
            {
                if ((this.oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5))
                {
                    return 30;
                }
                return 25;
            }
        }

        /// <summary>
        /// Scope sample rate in samples per second. The backing field starts at the 9E+36 sentinel,
        /// and any smaller stored value, such as the one Initialization copies in, is returned as
        /// is. Only while the sentinel remains does the generation decide: 160E9 for Gen6, 100E9
        /// for Gen5 and Gen4, otherwise 80E9.
        /// </summary>
        public double SampleRate
        {
            get
            {
                if (dSampleRate < 9E+36) // As set by the ini file.
                {
                    return dSampleRate;
                }
                else
                {
                    try
                    {
                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                        {
                            return 160E9; // 56-64G Protocol Rx test

                        }

                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5) // 32G Protocol Rx Test
                        {
                            return (100E9);
                        }

                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4) // 16G Protocol
                        {
                            return (100E9);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    return 80E9; // Default

                }
            }
            set { dSampleRate = value; }
        }

        /// <summary>
        /// Scope bandwidth in Hz, with the same 9E+36 sentinel rule as SampleRate. Without a stored
        /// value, Gen5 and Gen6 read TP2ScopeBandwidth in GHz, so "59" gives 59E9, with 50E9 when
        /// it does not parse. Gen4 gives 25E9 and everything else 50E9.
        /// </summary>
        public double ScopeBandwidth
        {
            get
            {
                try
                {
                    if (dBandwidth < 9E+36)
                    {
                        // Bandwidth was set by ini file, return it.
                        return dBandwidth;
                    }
                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5 || oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                    {
                        double dbScopeBW = 50E9; // Default
                        try
                        {
                            // Read Scope BW from INI file in GHz units
                            dbScopeBW = double.Parse(FWAppObj.GetProperty("TP2ScopeBandwidth")) * 1E9;
                        }
                        catch (Exception ex)
                        {
                            // Unable to read TP2ScopeBandwidth, use the default.
                        }
                        return dbScopeBW;
                    }
                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4)
                    {
                        return 25E9;
                    }

                }
                catch (Exception ex)
                {

                }
                return 50E9; // Default

            }
            set { dBandwidth = value; }
        }

        /// <summary>
        /// The sentinel 9E+36 marks "not set"; storing this value, or anything larger, through the
        /// setter makes the getter fall back to the generation defaults.
        /// </summary>
        private double dSampleRate = 9E+36;
        private double dBandwidth = 9E+36;

        public bool FinalEyeAmplitudeCalOnFirstPass = true;

        public bool StrictEyeConvergence = true;
        /// <summary>
        /// Name of the preset currently under test (prefix plus integer). The preset loops set it
        /// before acquiring, because AutoscaleRunAcquire puts it into capture file names and
        /// ProcessSeasimParallel passes it to every Seasim call. It still holds the last preset
        /// after a run.
        /// </summary>
        public string strCurrentPreset = "";

        #endregion
        #region Test Override Functions
        /// <summary>
        /// Builds a fresh PCIECEMStandardCalMethod on each call, copies only BertID into it and
        /// lets it set the amplitude; no other state of this instance is passed along.
        /// </summary>
        public void SetAmplitude(double dSetting)
        {
            PCIECEMStandardCalMethod oSeasimCalobj = new PCIECEMStandardCalMethod();
            oSeasimCalobj.BertID = this.BertID;
            oSeasimCalobj.SetAmplitude(dSetting);
            return;
        }

        /// <summary>
        /// Hook run as the last step of Initialization, after oSeasimObj and the bandwidth and
        /// sample-rate values are set; the default does nothing.
        /// </summary>
        public virtual void ActionAfterInitialization()
        {
            return;
        }

        /// <summary>
        /// Fixes the equipment IDs, resolves the instruments, chooses the processing channel and
        /// copies shared settings from PCIECEMStandardCalMethod and the application properties into
        /// this instance and oSeasimObj. It must run before the optimization loops, which read
        /// Scope, BertScope, the EQ range strings and PresetChoice. PresetOptimization calls it
        /// itself until the TP2Init variable reads "Done".
        /// </summary>
        public override bool Initialization()
        {
            BertID = "BERT";
            ScopeID = "Scope";

            // The as casts give null when the equipment registered under the ID does not implement
            // the interface. Nothing here checks for null, so that case shows up at the first
            // instrument call.
            BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;

            Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;

            lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();

            // The literal matches BeltaraScope's value. That library gets MATH1 as processing
            // channel and every other library gets CHAN1; the same list object is handed to
            // oSeasimObj below.
            if (PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
            {
                this.lProcessChannel = new List<string>() { "MATH1" };
            }
            else
            {
                lProcessChannel = new List<string>() { "CHAN1" };
            }
            // Pattern and setup names used by LoadPatternFile1900 and Scope.RecallSetup when a
            // preset iteration requires initialisation.
            BertPatternFile = "Toggle_1024bits_x10add1_x2_PAM4.ptn"; // Default

            ScopeSetupFile = "SetupChannelSeasimNonBT";
            // Replaces the "5"/"15" defaults. An empty or non-numeric property makes double.Parse
            // in the EQ-list filter throw, which keeps that list's default. On Gen5 and Gen6 it
            // also makes Int32.Parse of the negated range string throw out of the whole
            // optimization.
            strStartEQRange = FWAppObj.GetProperty("CTLEScanStartEQGain");
            strEndEQRange = FWAppObj.GetProperty("CTLEScanEndEQGain");

            // Both values come from PCIECEMStandardCalMethod, so any narrowing of PresetChoice in
            // an earlier run is discarded whenever Initialization runs again.
            NominalISILoss = PCIECEMStandardCalMethod.NominalISILoss;
            PresetChoice = PCIECEMStandardCalMethod.PresetChoice;

            if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
            {
            }

            // oSeasimObj shares the same processing-channel list and equipment IDs, and
            // OverWriteMultiplier is switched off.
            oSeasimObj.lProcessChannel = lProcessChannel;
            oSeasimObj.ScopeID = ScopeID;
            oSeasimObj.BERTID = BertID;
            oSeasimObj.OverWriteMultiplier = false;


            // Only the exact text "Add In Card" maps to Upstream; any other DeviceType, including
            // an empty one, maps to Downstream.
            if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
            {
                oSeasimObj.DeviceType = "Upstream";
            }
            else
            {
                oSeasimObj.DeviceType = "Downstream";
            }


            if (PCIECEMStandardCalMethod.GetScopeLib() == AgilentScope)
            {
                if (FWAppObj.GetProperty("UseRealEdge") == "True")
                {
                    bUseRealEdge = true;
                }
            }

            // Both setters store the shared values in the backing fields. If those values are
            // below the 9E+36 sentinel, the getters return them from now on instead of the
            // generation defaults.
            ScopeBandwidth = PCIECEMStandardCalMethod.ScopeBandwidth;
            SampleRate = PCIECEMStandardCalMethod.ScopeSamplingRate;

            ActionAfterInitialization();
            return true;
        }

        /// <summary>
        /// Reports success without doing any work; the calibration itself runs through
        /// PresetOptimization.
        /// </summary>
        public override bool RunTest()
        {
            return true;
        }
        #endregion
        #region BERT Functions
        /// <summary>
        /// Loads a pattern file into the BERT. It selects module 7, port 1, builds the full path
        /// for a bare file name, picks BIN or TXT recall by extension and turns data output on. An
        /// AppFrameworkException is rethrown with its message only; any other exception ends the
        /// method without being rethrown.
        /// </summary>
        public void LoadPatternFile1900(string PatternFile)
        {
            try
            {
                ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                string ptnfile = PatternFile;
                // A name with no slash or backslash is placed in a folder named after the
                // application. The doubled backslashes in the literal become two backslashes in
                // the command text, so "Toggle.ptn" under application "App" becomes
                // C:\\UserPatterns\\App\\Toggle.ptn before the extension is removed.
                if (!PatternFile.Contains("\\") && !PatternFile.Contains("/"))
                {
                    ptnfile = "C:\\\\UserPatterns\\\\" + FWAppObj.GetAppName() + "\\\\" + PatternFile;
                }

                // The extension test reads the original argument, while the replacement edits the
                // built path. A ".ptn" file is recalled as BIN; anything else has ".txt" removed
                // and is recalled as TXT.
                if (PatternFile.IndexOf(".ptn") >= 0)
                {
                    ptnfile = ptnfile.Replace(".ptn", "");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:PATTern:TYPE DATA");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SYSTem:MMEMory:PATTern:RECall \"" + ptnfile + "\", BIN");
                }
                else
                {
                    ptnfile = ptnfile.Replace(".txt", "");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:PATTern:TYPE DATA");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SYSTem:MMEMory:PATTern:RECall \"" + ptnfile + "\", TXT");

                }
                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).TurnOnData(true);
            }
            catch (AppFrameworkException ex)
            {
                throw new AppFrameworkException(ex.Message);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Hook called with each insertion-loss string, such as "33" or "32.5", before the presets
        /// for that loss are scanned; the default does nothing.
        /// </summary>
        public virtual void SelectISITrace(string strInsertionLoss)
        {
            return;
        }
        #endregion
        /// <summary>
        /// Hook taking a DC gain; the default does nothing.
        /// </summary>
        public virtual void SetMultiplier(double dDCGain)
        {
            return;
        }

        #region Cal Helper

        /// <summary>
        /// Test tag under which PresetOptimization writes per-preset parallel results and the final
        /// summary, so an override moves both together.
        /// </summary>
        public string GetOptimizedPresetTestTag()
        {
            string strTestTag = "SeasimEQOptimization";
            return strTestTag;
        }

        /// <summary>
        /// Scan the presets over the channel loss traces, find the best EQ for each preset by seasim and pick the preset with the largest eye area.
        /// </summary>
        /// <param name="OptimizedPreset"></param>
        /// <param name="OptimizedCTLE"></param>
        /// <param name="OptimizedISI"></param>
        /// <param name="startISI"></param>
        /// <param name="requireInit"></param>
        /// <returns></returns>
        public virtual bool PresetOptimization(ref string OptimizedPreset, ref double OptimizedCTLE, ref double OptimizedISI, string startISI = "", bool requireInit = true)
        {
            #region "Assigning variables from project properties"
            string strPresetPreFix = PCIECEMStandardCalMethod.PresetPreFix;
            bool bRunSilent = true;
            // Initialization runs only while the TP2Init application variable is not "Done", so
            // later calls, such as ones made with a start ISI, reuse the setup of the first call.
            if (FWAppObj.GetVar("TP2Init") != "Done")
            {
                this.Initialization();
                FWAppObj.SetVar("TP2Init", "Done");
            }

            FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + "." + "\n");
            double NominalCapacitance = 0;
            bool bShowLog = false;
            bool bPatternCycled = false;
            bool bSeasimPass = false;
            double Gain = 0, Intercept = 0;
            // The level is fixed at 0.8. It is passed as is to the Seasim calls and appears as
            // "800" (0.8 × 1000) in file names, log text and plot tags.
            double dblCurrentLevel = 0.8;

            double dblCurrentLevelStepDown = 0.1;
            List<string> pm_arrCurrentLevel = new List<string>();
            double dblCurveA = 0;
            dblCurrentLevel = 0.8;
            dblCurrentLevelStepDown = 0.1;
            #endregion
            NominalCapacitance = 15;
            string strPreset = "0.8";
            bool bDoFinalEyeAdjustOnly = false;

            CalDataPlot TestCalPlotEH = null; CalDataPlot TestCalPlotEW = null; CalDataPlot TestCalPlotWf = null, TestCalPlot = null;
            int intCountSeasim = 0;
            int intStepResCountSeasim = 0;
            string fileLut = FWAppObj.GetAppAppDataPath() + "\\Waveform\\StepResponse\\Data.rfstep1";
            // SJ is NominalSJInUI divided by GetDataRate(). The cache lookups below multiply it
            // back by oSeasimObj.GetDataRate() to name files in UI, so 0.1 / 64e9 = 1.5625e-12
            // turns back into 0.1.
            double SJ = PCIECEMStandardCalMethod.NominalSJInUI / PCIECEMStandardCalMethod.GetDataRate();

            List<string> lstStrEyeHeight = new List<string>();
            List<string> lstStrEyeWidth = new List<string>();
            List<string> lstStrEyeArea = new List<string>();

            string strStateResponseCapturePath = "";
            string strMeasDMSwingUsed = "";

            // These start far below any real result, so the stop checks cannot fire before a loss
            // has been evaluated. After each loss they hold the values of that loss's winning
            // preset.
            double BestSeasimEH = -9E+36, BestSeasimEW = -9E+36, BestSeasimArea = -9E+36;
            string strOptimizedPreset = "";
            string strOptimizedCTLE = "";
            string firstseasimtraceEQ = "27";

            if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5)
            {
                firstseasimtraceEQ = "34";
            }

            if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
            {
                firstseasimtraceEQ = "33";
            }

            // Losses are scanned in list order, from the highest value down, and the default is 37
            // to 34. Data rate Gen6_64G switches to 33 to 30. A non-empty startISI then forces
            // that single loss; otherwise seasim_start_isi picks a tail of a 33-to-30 list in 0.5
            // steps, for example "31.5" giving 31.5, 31, 30.5, 30. An unmatched seasim_start_isi
            // keeps 33, 32, 31, 30.
            List<string> arrSeasimISI = new List<string>() { "37", "36", "35", "34" };
            if ((FWAppObj.GetProperty("DataRate") == "Gen6_64G"))
            {
                arrSeasimISI = new List<string>() { "33", "32", "31", "30" };

                string seasimStartISI = FWAppObj.GetProperty("seasim_start_isi");
                if (startISI != "")
                {
                    // With a single loss the loop runs once, so the early-stop checks and the
                    // PresetChoice narrowing never apply.
                    arrSeasimISI = new List<string>() { startISI }; // single ISI
                }
                else
                {
                    switch (seasimStartISI)
                    {
                        case "33":
                            arrSeasimISI = new List<string>() { "33", "32.5", "32", "31.5", "31", "30.5", "30" };
                            break;
                        case "32.5":
                            arrSeasimISI = new List<string>() { "32.5", "32", "31.5", "31", "30.5", "30" };
                            break;
                        case "32":
                            arrSeasimISI = new List<string>() { "32", "31.5", "31", "30.5", "30" };
                            break;
                        case "31.5":
                            arrSeasimISI = new List<string>() { "31.5", "31", "30.5", "30" };
                            break;
                        case "31":
                            arrSeasimISI = new List<string>() { "31", "30.5", "30" };
                            break;
                        case "30.5":
                            arrSeasimISI = new List<string>() { "30.5", "30" };
                            break;
                        case "30":
                            arrSeasimISI = new List<string>() { "30" };
                            break;
                    }
                }
            }
            // Every branch above leaves at least one entry, so index 0 exists.
            firstseasimtraceEQ = arrSeasimISI[0];
            bool bResult;

            try
            {
                #region "ISI Loop Calibration"
                int initCapTrace = 0;
                int maxCapTrace = 9;
                int totalNofISItraces = arrSeasimISI.Count;

                // The single entry "0" means no fixed EQ: on Gen5 and Gen6 it is turned into the
                // range string and SeasimEQEstimate searches the gain. Gen4 and DetailedEQScan
                // replace this list with explicit dB entries.
                List<string> seasimTraceList = new List<string>() { "0" };
                List<string> currentPreSetList = new List<string>();
                List<string> BestDCGains = new List<string>();

                // Gen4 ignores the loss list chosen above and scans 30 down to 27. Its EQ entries
                // run from 6 to 12 dB in 0.25-dB steps, clipped to the configured range; for
                // example 8 to 10 gives nine entries. currentPreSetList and BestDCGains get one
                // placeholder per loss ahead of the real results, and the narrowing step reads the
                // last entry, so it still sees the previous loss's winner.
                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4)
                {
                    arrSeasimISI = new List<string>() { "30", "29", "28", "27" };
                    firstseasimtraceEQ = arrSeasimISI[0];
                    totalNofISItraces = arrSeasimISI.Count;

                    List<string> PreserList = new List<string>() { "6 dB", "6.25 dB", "6.5 dB", "6.75 dB", "7 dB", "7.25 dB", "7.5 dB", "7.75 dB", "8 dB",
                                                                     "8.25 dB", "8.5 dB", "8.75 dB", "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB",
                                                                     "10.25 dB","10.5 dB","10.75 dB","11 dB","11.25 dB","11.5 dB","11.75 dB","12 dB" };

                    List<string> preSettoScan = new List<string>() { "8 dB", "8.25 dB", "8.5 dB", "8.75 dB", "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB" };

                    // If either bound does not parse, the exception occurs before preSettoScan is
                    // cleared, so the 8-to-10 dB default list is kept.
                    try
                    {
                        double startEQ = double.Parse(strStartEQRange);
                        double endEQ = double.Parse(strEndEQRange);
                        preSettoScan = new List<string>();

                        for (int i = 0; i < PreserList.Count; i++)
                        {
                            // The " dB" suffix is stripped only for this comparison; the list
                            // keeps the suffixed text. As a result, the later double.Parse of such
                            // an entry throws, and the entry goes through the estimate branch with
                            // its text as the EQ setting.
                            string strEQ = PreserList[i].Replace("dB", "").Replace(" ", "");
                            if ((double.Parse(strEQ) >= startEQ) && (double.Parse(strEQ) <= endEQ))
                            {
                                preSettoScan.Add(PreserList[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    seasimTraceList = preSettoScan;


                    for (int i = 0; i < arrSeasimISI.Count; i++)
                    {
                        currentPreSetList.Add("5.0");
                        BestDCGains.Add("0");
                    }
                }
                else
                {
                    // Loop to select different Channel ISI level (different insertion loss). Each level contains different EQ level traces.
                    if (DetailedEQScan)
                    {
                        // Whole-dB entries from 5 to 15, clipped to the configured range; for
                        // example 7 to 12 leaves six entries. A bound that does not parse keeps
                        // the full list.
                        List<string> PreserList = new List<string>() { "5 dB", "6 dB", "7 dB", "8 dB", "9 dB", "10 dB", "11 dB", "12 dB", "13 dB", "14 dB", "15 dB" };
                        List<string> preSettoScan = new List<string>() { "5 dB", "6 dB", "7 dB", "8 dB", "9 dB", "10 dB", "11 dB", "12 dB", "13 dB", "14 dB", "15 dB" };
                        try
                        {
                            double startEQ = double.Parse(strStartEQRange);
                            double endEQ = double.Parse(strEndEQRange);
                            preSettoScan = new List<string>();

                            for (int i = 0; i < PreserList.Count; i++)
                            {
                                string strEQ = PreserList[i].Replace("dB", "").Replace(" ", "");
                                if ((double.Parse(strEQ) >= startEQ) && (double.Parse(strEQ) <= endEQ))
                                {
                                    preSettoScan.Add(PreserList[i]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        seasimTraceList = preSettoScan;
                    }
                }
                #endregion
                try
                {
                    // Initialize default # of ISI traces to pick a EQ for in the later part of the algorithm
                    initCapTrace = Int32.Parse(PresetChoice[0].Replace(strPresetPreFix, ""));
                    maxCapTrace = Int32.Parse(PresetChoice[PresetChoice.Count - 1].Replace(strPresetPreFix, ""));
                }
                catch (Exception Ex)
                {
                }

                // requireInit only decides whether the first preset iteration of this call runs
                // the full BERT and scope initialisation; the flag is cleared at the end of each
                // completed preset iteration.
                bool bRequireInitialisation = requireInit;
                // True only until the first parallel online acquisition of the call, so
                // AutoscaleRunAcquire applies its first-capture BERT settings once, however many
                // presets and losses follow.
                bool bFirstAcquire = true;
                if (bCustomTrace) { totalNofISItraces = 1; }
                string insertionLossString = "";
                // Outer loop over insertion losses. Each pass appends its winning preset and gain
                // to currentPreSetList and BestDCGains and overwrites the optimized results, so
                // after the loop they describe the last loss actually evaluated.
                for (int intISICapTraceNumber = 0; intISICapTraceNumber < totalNofISItraces; intISICapTraceNumber++)
                {
                    FWAppObj.SetCheckCancelPoint();

                    if (intISICapTraceNumber > 0)
                    {
                        // Stop scanning further channel losses once the eye of the previous loss meets the selected criteria.
                        string eyeCheckMode = FWAppObj.GetProperty("EyeCheckBeforeFinalFile");
                        // "None" evaluates only the first loss. "MinSpecs" stops when both best EH
                        // and EW exceed targetEHMin and targetEW_Min, for example 6.1 mV and 0.10
                        // UI against 5.5 and 0.09. The 10% mode compares with 90% of the limits,
                        // 4.95 and 0.081 in that case. Any other value scans every loss, and a
                        // stop reports the loss just evaluated.
                        if (eyeCheckMode == "None")
                        {
                            break;
                        }
                        if (eyeCheckMode == "MinSpecs")
                        {
                            if (BestSeasimEH > targetEHMin && BestSeasimEW > targetEW_Min)
                            {
                                break;
                            }
                        }
                        else if (eyeCheckMode == "10% Less than MinSpecs" && (BestSeasimEH > targetEHMin * 0.9 && BestSeasimEW > targetEW_Min * 0.9))
                        {
                            break;
                        }
                    }

                    // insertionLossString is updated here, before any preset runs, and it is the
                    // value the report and OptimizedISI use.
                    if (bCustomTrace == false)
                    {
                        SelectISITrace(arrSeasimISI.ElementAt(intISICapTraceNumber));
                        insertionLossString = arrSeasimISI.ElementAt(intISICapTraceNumber);
                    }
                    if (intISICapTraceNumber > 0)
                    {
                        // Unless PresetScanningMethod is "ALL", losses after the first re-test
                        // only the last entry of currentPreSetList. This also
                        // narrows PresetChoice for later calls, because it is a field.
                        if (FWAppObj.GetProperty("PresetScanningMethod").ToUpper() != "ALL")
                        {
                            // The last entry of currentPreSetList is the winner appended at the
                            // end of the previous loss, so only that preset is scanned at this
                            // loss.
                            PresetChoice = new List<string>() { currentPreSetList[currentPreSetList.Count - 1] };
                        }
                    }

                    // Per-loss bests start at -9E+36, so the first preset with any result, even an
                    // area of 0, becomes the candidate. A later preset replaces it only with a
                    // strictly larger area, so ties keep the earlier preset.
                    double currentPresetArea = -9E+36, currentEH = -9E+36, currentEW = -9E+36;
                    string currentPreset = strPresetPreFix + "0", currentDCGain = "0";
                    double dADCGain = 0;
                    // The tasks list and the tuple lists live for the whole loss. Parallel tasks
                    // from every preset add (preset name, value, DC gain) tuples here, and the
                    // step after the preset loop groups them by preset name.
                    List<Task> tasks = new List<Task>();
                    List<Tuple<string, double, double>> lstCalculatedISI_EH = new List<Tuple<string, double, double>>();
                    List<Tuple<string, double, double>> lstCalculatedISI_EW = new List<Tuple<string, double, double>>();
                    string prefix = "";

                    for (int intPresetNumber = 0; intPresetNumber < PresetChoice.Count; intPresetNumber++)
                    {

                        // A PresetChoice entry whose remainder is not an integer throws here, and
                        // the outer catch turns that into an AppFrameworkException.
                        int intPresetTemp = Int32.Parse(PresetChoice[intPresetNumber].Replace(strPresetPreFix, ""));

                        FWAppObj.SetCheckCancelPoint();

                        FWAppObj.UpdateRunStats("Setting Preset " + intPresetTemp.ToString() + "\n");
                        // Set before acquisition because AutoscaleRunAcquire builds file names
                        // from it and the parallel path pushes it with each capture.
                        strCurrentPreset = strPresetPreFix + intPresetTemp.ToString();
                        // Without initialisation only the preset changes. With it, the BERT is
                        // initialised first, then the preset is set, and then module 8 gets its
                        // CMNoise source enabled at 120 MHz and its DMNoise source at 2.1 GHz,
                        // both with amplitude 0.
                        if (!bRequireInitialisation)
                        {
                            if (!isOffline)
                            {
                                SetPresetFunc.Invoke(strPresetPreFix + intPresetTemp.ToString(), true);
                            }
                        }
                        else
                        {
                            if (!isOffline)
                            {
                                InitializeBERTFunc.Invoke();
                                SetPresetFunc.Invoke(strPresetPreFix + intPresetTemp.ToString(), true);

                                ((IGenericIO)BertScope).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:CMNoise:ENABle 1");
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:CMNoise:Frequency 120"); //in MHz
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:CMNoise:AMPLitude 0");

                                double DM_Freq = 2.1; // in GHz
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:DMNoise:FREQuency " + DM_Freq.ToString());
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:DMNoise:AMPLitude 0");
                                ((IGenericIO)BertScope).WriteCmd(":SOURce:DMNoise:Enable 1");
                            }
                            
                        }

                        FWAppObj.SetCheckCancelPoint();
                        FWAppObj.UpdateRunStats("Initializing Scope and Bert setup.\n");
                        // Full initialisation loads the BERT pattern, resets the scope with
                        // DefaultSetup and then recalls ScopeSetupFile, so the recalled setup is
                        // applied over a default state. ActionAfterScopeSetupFile runs for every
                        // online preset, whether or not the setup file was recalled.
                        if (bRequireInitialisation)
                        {
                            FWAppObj.UpdateRunStats("Loading Bert Configuration File.\n");
                            FWAppObj.UpdateRunStats("Loading Bert Pattern File.\n");
                            if (!isOffline)
                            {
                                LoadPatternFile1900(BertPatternFile);
                                FWAppObj.SetCheckCancelPoint();
                                Scope.DefaultSetup();
                                FWAppObj.SetCheckCancelPoint();
                            }
                            
                            FWAppObj.UpdateRunStats("Loading Scope Setup File.\n");
                            if (!isOffline)
                            {
                                Scope.RecallSetup(ScopeSetupFile);
                            }
                        }
                        if (!isOffline)
                        {
                            ActionAfterScopeSetupFile();
                        }

                        // A pressed stop button leaves the preset loop early; the loss iteration
                        // still records whatever candidate it holds.
                        if (FWAppObj.CheckIfStopButtonPressed()) { break; }

                        intCountSeasim = 0;
                        bSeasimPass = false;

                        // 0.8 becomes "800", which appears in the amplitude log line and in plot
                        // tags such as <test tag>_800_EH.
                        var dblCurrentLevelTemp = (dblCurrentLevel * 1000).ToString() ?? "";
                        pm_arrCurrentLevel.Add(dblCurrentLevelTemp);
                        FWAppObj.UpdateRunStats("Running Amplitude Level: " + dblCurrentLevelTemp + ".\n");

                        #region "Plot declarations"
                        TestCalPlotEH = new CalDataPlot();
                        TestCalPlotEH.TestConditionTag = dblCurrentLevelTemp;
                        TestCalPlotEH.TestTag = "" + FWAppObj.GetCurrentTestTag() + "_" + dblCurrentLevelTemp + "_EH";
                        TestCalPlotEH.Description = "";
                        TestCalPlotEH.Value = "";

                        TestCalPlotEW = new CalDataPlot();
                        TestCalPlotEW.TestConditionTag = dblCurrentLevelTemp;
                        TestCalPlotEW.TestTag = "" + FWAppObj.GetCurrentTestTag() + "_" + dblCurrentLevelTemp + "_EW";
                        TestCalPlotEW.Description = "";
                        TestCalPlotEW.Value = "";
                        #endregion

                        #region "Apply Channel Insertion Loss Embed"
                        if (!isOffline)
                        {
                            // The cable embed is applied on every online preset before capturing,
                            // not once per loss.
                            oSeasimObj.ApplyPCIECableEmbed();
                        }
                        #endregion

                        #region "Seasim V2 Measurements"
                        int intAcquireMultiple = 1;
                        // StepResponseAcqCount sets the number of captures per preset; an empty or
                        // non-integer value gives 1. A value of 0 or less yields no parallel
                        // captures and no serial evaluations, so that preset averages 0.
                        string sAcquireMultiple = FWAppObj.GetProperty("StepResponseAcqCount");
                        if (sAcquireMultiple == "")
                        {
                            intAcquireMultiple = 1;
                        }
                        else
                        {
                            try
                            {
                                intAcquireMultiple = Int32.Parse(sAcquireMultiple);
                            }
                            catch (Exception ex)
                            {
                                intAcquireMultiple = 1;
                            }
                        }
                        List<string> stepResponses = new List<string>();
                        int intAcqIndex = 0;
                        string stepResponse = "";
                        string finalWaveFormFile = "";
                        List<double> listMeasuredEH = new List<double>();
                        List<double> listMeasuredEW = new List<double>();
                        double bestEH = 0; double bestEW = 0;
                        double BestDCGain = 0;
                        bool bEstimateEQ = true;
                        double eyeArea = 0;
                        double meansEH = 0;
                        double meansEW = 0;

                        // Parallel path: captures are acquired one by one on this thread, and each
                        // is evaluated in its own Task while the next is acquired. Index, embedded
                        // file and preset are pushed onto three stacks under lockSeasim, and every
                        // task pops one triple under the same lock. A task may take a later
                        // capture than the one pushed just before it started, but the three values
                        // stay together and pushes and pops balance.
                        if (FWAppObj.GetProperty("ParallelSeasimProcess") == "True")
                        {
                            Stack<int> stckAcq = new Stack<int>();
                            Stack<string> stckAcqPreset = new Stack<string>();
                            Stack<string> stckAcqStepResponse = new Stack<string>();
                            while (intAcqIndex < intAcquireMultiple)
                            {
                                string acqStepResponse = "";
                                string acqWaveFormFile = "";
                                if (isOffline)
                                {
                                    // Offline, each capture waits 70 × 500 ms = 35 s and uses a
                                    // fixed file whose numeric suffix is the capture index plus
                                    // one.
                                    for (int waitCount = 0; waitCount < 70; waitCount++)
                                    {
                                        Thread.Sleep(500);
                                    }
                                    acqWaveFormFile = "C:\\BRIVATRA\\BRIVATRASinkTestProjects\\PCIECEMGen6_AN_RxTest\\Seasim 2.0.103f\\step_responses\\AddInCard_SeasimFinalEyeCalibration_LV800mV_Q5_vict.rfstep" + (intAcqIndex + 1).ToString();
                                }
                                else
                                {
                                    // Each call captures one response. AcquisitionNumber is the
                                    // 0-based capture index, so the first capture's file name
                                    // contains _0_vict.rfstep1.
                                    stepResponses = AutoscaleRunAcquire(dblCurrentLevel, isByPassAcquisition, 1, bFirstAcquire, intAcqIndex);
                                    bFirstAcquire = false;
                                    acqStepResponse = stepResponses.ElementAt(0);
                                    acqWaveFormFile = oSeasimObj.ApplyStepResponseEmbedding(acqStepResponse);
                                }
                                lock (lockSeasim)
                                {
                                    stckAcq.Push(intAcqIndex);
                                    stckAcqStepResponse.Push(acqWaveFormFile);
                                    stckAcqPreset.Push(strCurrentPreset);
                                }

                                // DM 5 and RJ 2.5e-13 are fixed on this path for every generation,
                                // unlike the serial path, where they depend on the generation.
                                double dblDMSI = 5;
                                double dRJ = 2.5e-13;
                                string strADCGain = "";
                                // On Gen5 and Gen6 the configured range becomes the EQ argument
                                // and oSeasimObj's limits; on other generations strADCGain stays
                                // empty.
                                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                                {
                                    string strStartGain = "-" + strStartEQRange.Replace(" dB", "");
                                    string strEndGain = "-" + strEndEQRange.Replace(" dB", "");
                                    if (strEndEQRange.Replace(" dB", "") == "0")
                                    {
                                        strEndGain = "0";
                                    }
                                    strADCGain = "range(" + strEndGain + "," + strStartGain + ")";
                                    oSeasimObj.iStartEQ = Int32.Parse(strStartGain);
                                    oSeasimObj.iEndEQ = Int32.Parse(strEndGain);
                                }
                                // The gain is estimated only from the first capture of each
                                // preset. Every task of that preset then uses BestDCGain, which is
                                // assigned before the first task starts.
                                if (intAcqIndex == 0)
                                {
                                    oSeasimObj.SeasimEQEstimate(acqWaveFormFile, dblCurrentLevel, dblDMSI, dRJ, SJ, ref dADCGain, strADCGain, strCurrentPreset);
                                    BestDCGain = dADCGain;
                                    FWAppObj.UpdateRunStats("Optimized LEQ DC Gain=" + BestDCGain.ToString() + "dB\n");
                                }

                                #region Execute each evaluation in a separate thread
                                Task task = Task.Run(() =>
                                {
                                    int captureIndex = 0;
                                    string stepResponsetemp = "";
                                    double EyeHeightTemp = 0;
                                    double EyeWidthTemp = 0;
                                    string presetTemp = "";
                                    lock (lockSeasim)
                                    {
                                        captureIndex = stckAcq.Pop();
                                        stepResponsetemp = stckAcqStepResponse.Pop();
                                        presetTemp = stckAcqPreset.Pop();
                                    }
                                    FWAppObj.UpdateRunStats("Processing #" + captureIndex.ToString() + ".\n");

                                    // If using remote proxy cap, then do the eval at proxy server
                                    bool useRemote = false;
                                    // Each task flips PCIE6AsyncProcess. A task that reads "" or
                                    // "Remote" writes "Local" and evaluates locally; one that
                                    // reads "Local" writes "Remote" and evaluates remotely only if
                                    // RemoteSigtest is "True".
                                    string sigtestStatus = FWAppObj.GetVar("PCIE6AsyncProcess");
                                    if (sigtestStatus == "" || sigtestStatus == "Remote")
                                    {
                                        FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                                        useRemote = false;
                                    }
                                    else
                                    {
                                        FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                                        if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                                        {
                                            FWAppObj.UpdateRunStats("Run remotely\n");
                                            useRemote = true;
                                        }
                                        else
                                        {
                                            useRemote = false;
                                        }
                                    }
                                    oSeasimObj.Seasim(stepResponsetemp, dblCurrentLevel, dblDMSI, dRJ, SJ, ref EyeHeightTemp, ref EyeWidthTemp, strADCGain, BestDCGain, presetTemp, captureIndex, false, useRemote);
                                    FWAppObj.UpdateRunStats("Calculated " + presetTemp + " EH for #" + captureIndex.ToString() + ": " + EyeHeightTemp.ToString() + "mV.\n");
                                    FWAppObj.UpdateRunStats("Calculated " + presetTemp + " EW for #" + captureIndex.ToString() + ": " + EyeWidthTemp.ToString() + "UI.\n");
                                    // Only evaluations with positive EH and EW are kept, so failed
                                    // captures drop out of the averages instead of pulling them
                                    // toward 0.
                                    if (EyeHeightTemp > 0 && EyeWidthTemp > 0)
                                    {
                                        lock (lockSeasim)
                                        {
                                            lstCalculatedISI_EH.Add(new Tuple<string, double, double>(presetTemp, EyeHeightTemp, BestDCGain));
                                            lstCalculatedISI_EW.Add(new Tuple<string, double, double>(presetTemp, EyeWidthTemp, BestDCGain));
                                        }
                                    }
                                }
                                );
                                #endregion

                                tasks.Add(task);
                                intAcqIndex++;
                            }
                            FWAppObj.UpdateRunStats("Wait for all seasim complete for" + strCurrentPreset + "\n");
                            // Waiting here keeps presets from overlapping. The tasks list still
                            // holds this preset's finished tasks when the next preset adds its
                            // own.
                            Task.WaitAll(tasks.ToArray());
                        }
                        else
                        {
                            // Serial path: one call acquires every capture for the preset,
                            // initialising only when this preset requires it, and each capture is
                            // then evaluated over every EQ entry in turn.
                            stepResponses = AutoscaleRunAcquire(dblCurrentLevel, isByPassAcquisition, intAcquireMultiple, bRequireInitialisation, 1);
                            int intStepIndex = 0;
                            int intRemaining = intAcquireMultiple;
                            while (intRemaining > 0)
                            {
                                intRemaining--;
                                stepResponse = stepResponses.ElementAt(intStepIndex);
                                finalWaveFormFile = oSeasimObj.ApplyStepResponseEmbedding(stepResponse);

                                // DM starts at 14. It becomes 10 when IsGen5Gen6() is true, and 5
                                // if oSeasimObj is also Gen6.
                                double dblDMSIInit = 14;
                                FWAppObj.UpdateRunStats("Step Responses captured\n");
                                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                                {
                                    dblDMSIInit = 10;
                                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                                    {
                                        dblDMSIInit = 5;
                                    }
                                }

                                // Hard limts for DM
                                double dblDMMin = 5;
                                double dblDMMax = 30;
                                // DM_Max_Limit must hold a number; double.Parse throws on an empty
                                // or invalid property, which ends the optimization through the
                                // outer catch.
                                dblDMMax = double.Parse(FWAppObj.GetProperty("DM_Max_Limit"));

                                // Stopping leaves the capture loop, and captures already evaluated
                                // still form the average.
                                if (FWAppObj.CheckIfStopButtonPressed()) { break; }

                                #region "Main EQ Loop for ISI Traces"
                                double dblDMSI = dblDMSIInit;
                                // A prefix such as "33 dB " labels the Gen4 per-trace log and
                                // report entries.
                                prefix = arrSeasimISI[intISICapTraceNumber] + " dB ";
                                // bestTraceArea restarts at 0 for each capture, so a trace needs a
                                // positive area to be chosen. bestEH and bestEW are declared per
                                // preset, so a capture with no positive trace keeps the previous
                                // capture's values, and those are then averaged in again.
                                double bestTraceArea = 0;
                                double[] arrEW = new double[seasimTraceList.Count];
                                double[] arrEH = new double[seasimTraceList.Count];

                                for (int intEQIndex = 0; intEQIndex < seasimTraceList.Count; intEQIndex++)
                                {
                                    FWAppObj.SetCheckCancelPoint();
                                    double traceEW = 0;
                                    double traceEH = 0;
                                    double traceArea = 0;
                                    string strEQSetting = seasimTraceList[intEQIndex];
                                    // On Gen5 and Gen6 the "0" entry becomes the configured range,
                                    // for example range(-15,-5).
                                    if (PCIECEMStandardCalMethod.IsGen5Gen6())
                                    {
                                        if (seasimTraceList[intEQIndex] == "0")
                                        {
                                            string strStartGain = "-" + strStartEQRange.Replace(" dB", "");
                                            string strEndGain = "-" + strEndEQRange.Replace(" dB", "");
                                            if (strEndEQRange.Replace(" dB", "") == "0")
                                            {
                                                strEndGain = "0";
                                            }
                                            strEQSetting = "range(" + strEndGain + "," + strStartGain + ")";
                                            oSeasimObj.iStartEQ = Int32.Parse(strStartGain);
                                            oSeasimObj.iEndEQ = Int32.Parse(strEndGain);
                                        }
                                    }

                                    // RJ passed to estimation and evaluation: 1e-12, 5e-13 on
                                    // Gen6, and 2.5e-13 on Gen6 at data rate Gen6_64G.
                                    double rj = 1e-12;
                                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                                    {
                                        rj = 5e-13;
                                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                                        {
                                            rj = 2.5e-13;
                                        }
                                    }

                                    #region "Find the best ADC Gain from the preset"
                                    // A numeric entry fixes the gain: "8" gives dADCGain -8, with
                                    // iStartEQ and iEndEQ both -8, and no estimate runs; a plain
                                    // "0" entry on Gen4-class runs fixes 0 the same way. A range
                                    // string or an entry with a " dB" suffix does not parse, so
                                    // its gain is estimated instead.
                                    bool isADCGainSet = true;
                                    try
                                    {
                                        dADCGain = double.Parse(strEQSetting);
                                        dADCGain = -dADCGain;
                                        oSeasimObj.iStartEQ = (int)dADCGain;
                                        oSeasimObj.iEndEQ = oSeasimObj.iStartEQ;
                                    }
                                    catch (Exception ex)
                                    {
                                        isADCGainSet = false;
                                    }
                                    string strCachedFilePath = null;
                                    if (!isADCGainSet)
                                    {
                                        // With bypassed acquisition, a cached file for this DM,
                                        // level, preset, RJ and SJ with any CTLE value replaces
                                        // the waveform, but only when exactly one such file
                                        // exists.
                                        if (isByPassAcquisition)
                                        {
                                            oSeasimObj.isByPassAcquisition = true;
                                            strCachedFilePath = GetCachedWaveformPath(dblDMSI, (dblCurrentLevel * 1000).ToString() ?? "", strCurrentPreset, "*", rj, SJ / (1.0 / oSeasimObj.GetDataRate()));
                                        }
                                        if (strCachedFilePath != null) { finalWaveFormFile = strCachedFilePath; } //Use Cached File

                                        // Evaluation runs only when CaptureResponseOnly is exactly
                                        // "False". Any other value, including empty, skips
                                        // estimation and Seasim, so traces stay 0 and the preset
                                        // averages 0.
                                        if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                                        {
                                            if (bEstimateEQ)
                                            {
                                                // SeasimEQEstimate writes the estimated gain into
                                                // dADCGain. That value feeds both the second cache
                                                // lookup and the gain passed to Seasim.
                                                bSeasimPass = oSeasimObj.SeasimEQEstimate(finalWaveFormFile, dblCurrentLevel, dblDMSI, rj, SJ, ref dADCGain, strEQSetting, strCurrentPreset);
                                                BestDCGain = dADCGain;
                                                bEstimateEQ = true;
                                            }
                                        }
                                    }

                                    FWAppObj.UpdateRunStats("Optimized LEQ DC Gain=" + dADCGain.ToString() + "dB\n");
                                    #endregion
                                    traceEW = 0;
                                    traceEH = 0;
                                    if (isByPassAcquisition)
                                    {
                                        // The second lookup is keyed by the integer part of the
                                        // gain; the cast truncates toward zero, so -8.6 gives
                                        // "-8". Without bypassed acquisition strCachedFilePath
                                        // stays null and the captured file is used.
                                        strCachedFilePath = GetCachedWaveformPath(dblDMSI, (dblCurrentLevel * 1000).ToString() ?? "", strCurrentPreset, ((int)dADCGain).ToString(), rj, SJ / (1.0 / oSeasimObj.GetDataRate()));
                                    }
                                    if (strCachedFilePath != null) { finalWaveFormFile = strCachedFilePath; } //Use Cached File

                                    if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                                    {
                                        // Seasim writes EH (logged in mV) and EW (logged in UI)
                                        // through the ref arguments and returns whether the
                                        // evaluation passed.
                                        bSeasimPass = oSeasimObj.Seasim(finalWaveFormFile, dblCurrentLevel, dblDMSI, rj, SJ, ref traceEH, ref traceEW, strEQSetting, dADCGain, strCurrentPreset, 1, true, false);
                                        arrEW[intEQIndex] = traceEW;
                                        arrEH[intEQIndex] = traceEH;
                                        FWAppObj.SetCheckCancelPoint();
                                        // intStepResCountSeasim counts consecutive passing
                                        // evaluations and drops to 0 on a failure.
                                        if (bSeasimPass)
                                        {
                                            intStepResCountSeasim++;
                                        }
                                        else
                                        {
                                            intStepResCountSeasim = 0;
                                        }
                                        // Area is EH × EW, for example 6 mV × 0.1 UI = 0.6. The
                                        // largest area over the EQ entries sets this capture's EH,
                                        // EW and gain.
                                        traceArea = traceEH * traceEW;
                                        if (traceArea > bestTraceArea)
                                        {
                                            bestTraceArea = traceArea;
                                            bestEH = traceEH;
                                            bestEW = traceEW;
                                            if (isADCGainSet)
                                            {
                                                // For fixed entries the recorded gain is the entry
                                                // itself, so "8" is stored as 8 although -8 was
                                                // passed to Seasim. For estimated entries BestDCGain
                                                // keeps the estimate.
                                                BestDCGain = double.Parse(seasimTraceList[intEQIndex]);
                                            }
                                        }
                                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4)
                                        {
                                            FWAppObj.UpdateRunStats(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Calculated EH: " + traceEH.ToString() + "mV.\n");
                                            FWAppObj.UpdateRunStats(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Calculated EW: " + traceEW.ToString() + "UI.\n");
                                            // Gen4 logs and reports every trace. EH is divided by
                                            // 1000 for the entry in V, and the area likewise for
                                            // the VUI entry.
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Height", traceEH / 1000, "V", 0.0001);
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Width", traceEW, "UI", 0.001);
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Area", traceArea / 1000, "VUI", 0.001);
                                        }
                                    }
                                }
                                #endregion
                                if (intAcquireMultiple > 1)
                                {
                                    FWAppObj.UpdateRunStats("Calculated EH for #" + (intStepIndex + 1).ToString() + ": " + bestEH.ToString() + "mV.\n");
                                    FWAppObj.UpdateRunStats("Calculated EW for #" + (intStepIndex + 1).ToString() + ": " + bestEW.ToString() + "UI.\n");
                                }
                                // Only captures with positive EH and EW enter the averages.
                                if (bestEH > 0 && bestEW > 0)
                                {
                                    listMeasuredEH.Add(bestEH);
                                    listMeasuredEW.Add(bestEW);
                                }
                                intStepIndex++;
                            }
                            // Calulate the average.
                            meansEH = (listMeasuredEH.Count > 0) ? listMeasuredEH.Average() : 0;
                            meansEW = (listMeasuredEW.Count > 0) ? listMeasuredEW.Average() : 0;
                            // The preset's area is the product of the averages, not the average of
                            // per-capture areas. Captures of 6 mV/0.1 UI and 4 mV/0.2 UI give 5 ×
                            // 0.15 = 0.75, not 0.7.
                            eyeArea = meansEH * meansEW;
                            FWAppObj.UpdateRunStats("Calculated EH: " + meansEH.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("Calculated EW: " + meansEW.ToString() + "UI.\n");
                            lstStrEyeHeight.Add(meansEH.ToString() ?? "");
                            lstStrEyeWidth.Add(meansEW.ToString() ?? "");
                            lstStrEyeArea.Add(eyeArea.ToString());

                            #region "Find the optimized seasim preset-EQ"
                            // The comparison is strict, so a later preset with an equal area does
                            // not replace the earlier one.
                            if (eyeArea > currentPresetArea)
                            {
                                currentPreset = strPresetPreFix + intPresetTemp.ToString();
                                currentDCGain = BestDCGain.ToString();
                                currentPresetArea = eyeArea;
                                currentEH = meansEH;
                                currentEW = meansEW;
                            }
                            #endregion
                        }
                        #endregion

                        // Cleared at the end of each completed preset iteration and never set back
                        // to true in this call, so later presets and losses only change the preset
                        // and skip pattern and setup loading.
                        bRequireInitialisation = false;
                    }

                    #region "Overall results of the parallel seasim run"
                    // After all presets of this loss, the tuples from the parallel tasks are
                    // grouped by preset name, averaged and compared by area. Four values per
                    // preset are written under the optimized-preset test tag.
                    if (FWAppObj.GetProperty("ParallelSeasimProcess") == "True")
                    {
                        // Waits on every task started for this loss before the shared tuple lists
                        // are read.
                        Task.WaitAll(tasks.ToArray());
                        for (int intPresetIdx = 0; intPresetIdx < PresetChoice.Count; intPresetIdx++)
                        {
                            int intPresetVal = Int32.Parse(PresetChoice[intPresetIdx].Replace(strPresetPreFix, ""));
                            string strPresetName = PresetChoice[intPresetIdx];
                            double presetBestEQ = 0;
                            List<double> presetEH = new List<double>();
                            List<double> presetEW = new List<double>();
                            foreach (Tuple<string, double, double> ehResult in lstCalculatedISI_EH)
                            {
                                // Tuples carry strCurrentPreset, which was rebuilt as prefix plus
                                // the parsed integer. An entry written with a leading zero, such
                                // as prefix + "05", therefore would not match and would average 0.
                                if (ehResult.Item1 == strPresetName)
                                {
                                    if (ehResult.Item2 > 0)
                                    {
                                        presetEH.Add(ehResult.Item2);
                                        // The gain comes from the last matching tuple; all tuples
                                        // of one preset carry the same BestDCGain, estimated from
                                        // its first capture.
                                        presetBestEQ = ehResult.Item3;
                                    }
                                }
                            }
                            foreach (Tuple<string, double, double> ewResult in lstCalculatedISI_EW)
                            {
                                if (ewResult.Item1 == strPresetName)
                                {
                                    if (ewResult.Item2 > 0)
                                    {
                                        presetEW.Add(ewResult.Item2);
                                    }
                                }
                            }
                            double avgEH = 0;
                            double avgEW = 0;
                            // Both lists must be non-empty; otherwise the preset's averages and
                            // area are 0. Because the candidate area starts at -9E+36, a preset
                            // whose captures all failed can still become the candidate if no other
                            // preset has a larger area.
                            if (presetEH.Count > 0 && presetEW.Count > 0)
                            {
                                avgEH = presetEH.Average();
                                avgEW = presetEW.Average();
                            }
                            else
                            {
                                avgEH = 0;
                                avgEW = 0;
                            }
                            prefix = arrSeasimISI[intISICapTraceNumber] + " dB ";
                            FWAppObj.UpdateRunStats("Calculated EH for " + strPresetName + ": " + avgEH.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("Calculated EW for " + strPresetName + ": " + avgEW.ToString() + "UI.\n");
                            double presetArea = avgEH * avgEW;
                            if (presetArea > currentPresetArea)
                            {
                                currentPreset = strPresetName;
                                currentDCGain = presetBestEQ.ToString();
                                currentPresetArea = presetArea;
                                currentEH = avgEH;
                                currentEW = avgEW;
                            }
                            string strTestTag = GetOptimizedPresetTestTag();
                            ReportModuleObj.ResultReport.WriteMeasValue(strTestTag, prefix + strPresetPreFix + intPresetVal.ToString() + " Eye Height", avgEH, "mV", 0.0001);
                            ReportModuleObj.ResultReport.WriteMeasValue(strTestTag, prefix + strPresetPreFix + intPresetVal.ToString() + " Eye Width", avgEW, "UI", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue(strTestTag, prefix + strPresetPreFix + intPresetVal.ToString() + " Eye Area", presetArea, "mVUI", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue(strTestTag, prefix + strPresetPreFix + intPresetVal.ToString() + " Best EQ", presetBestEQ, " dB", 0.001);
                        }
                    }
                    #endregion

                    #region "Find the optimized ISI loss"
                    FWDebug.PrintLine("Current ISI trace" + intISICapTraceNumber.ToString());
                    // Records this loss's winner. The next loss's narrowing step reads the entry
                    // just appended, and the stop check reads BestSeasimEH and BestSeasimEW.
                    currentPreSetList.Add(currentPreset); BestDCGains.Add(currentDCGain);
                    BestSeasimArea = currentPresetArea;
                    BestSeasimEH = currentEH;
                    BestSeasimEW = currentEW;
                    strOptimizedPreset = currentPreset;
                    strOptimizedCTLE = currentDCGain;
                    #endregion

                }
                FWAppObj.UpdateRunStats("\nOptimized Preset: " + strOptimizedPreset + "\n");
                FWAppObj.UpdateRunStats("\nOptimized EQ: " + strOptimizedCTLE + "\n");

                #region "Write Over results in the reprot as Selected"                
                string seasimVersion = FWAppObj.GetProperty("SeasimVersion");

                string preScanTestTag = GetOptimizedPresetTestTag();

                // The summary rows go under the same test tag as the per-preset rows. The level is
                // written as 0.8, not in mV.
                ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Optimized Preset", strOptimizedPreset);
                ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Optimized EQ", strOptimizedCTLE + " dB");
                ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Optimized Channel Loss", insertionLossString + " dB");
                ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Level", dblCurrentLevel.ToString() ?? "");
                ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Seasim Version", seasimVersion);

                //Run this only for the first time, if triggered by preset optimization
                if (startISI == "")
                {
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    //No need to WriteResult, else for subsequent ISI presets, seasim will continue
                    //execution, after ExitSEQ is written during the first ISI evaluation
                    DateTime date1 = DateTime.Now;
                    // The completion time is formatted with en-US culture, so the month name and
                    // the AM/PM marker do not depend on the machine's settings.
                    CultureInfo culture = new CultureInfo("en-US");
                    string date = date1.ToString("dd MMMM yyyy H:mm:ss tt", culture);
                    ReportModuleObj.ResultReport.WriteText(preScanTestTag, "Test completed time", date);
                }
                #endregion

                try
                {
                    // OptimizedPreset is assigned before either parse. If the CTLE text does not
                    // parse, OptimizedCTLE keeps the caller's value; if either parse fails,
                    // OptimizedISI becomes 0, which is what an empty insertionLossString produces.
                    OptimizedPreset = strOptimizedPreset;
                    OptimizedCTLE = double.Parse(strOptimizedCTLE);
                    OptimizedISI = double.Parse(insertionLossString);
                }
                catch (Exception ex)
                {
                    OptimizedISI = 0;
                }
                // Reached only when the whole scan completes. Any exception inside the try is
                // rethrown as an AppFrameworkException that carries only the message.
                bResult = true;
            }
            catch (Exception ex) { throw new AppFrameworkException(ex.Message); }
            return bResult;
        }

        /// <summary>
        /// Alternative preset optimization that stops the channel loss scan once the eye meets the minimum limits.
        /// </summary>
        /// <param name="startISI"></param>
        /// <returns></returns>
        public virtual bool PresetOptimization_bk(string startISI = "")
        {
            #region "Assigning variables from project properties"
            string strPresetPreFix = PCIECEMStandardCalMethod.PresetPreFix;
            bool bRunSilent = true;
            // Same one-time Initialization guard as PresetOptimization, sharing the TP2Init
            // variable, so whichever method runs first performs the setup.
            if (FWAppObj.GetVar("TP2Init") != "Done")
            {
                this.Initialization();
                FWAppObj.SetVar("TP2Init", "Done");
            }
           
            FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + "." + "\n");
            double NominalCapacitance = 0;
            bool bShowLog = false;
            bool bPatternCycled = false;
            bool bSeasimPass = false;
            double Gain = 0, Intercept = 0;
            double dblCurrentLevel = 0.8;

            double dblCurrentLevelStepDown = 0.1;
            List<string> pm_arrCurrentLevel = new List<string>();
            double dblCurveA = 0;
            dblCurrentLevel = 0.8;
            dblCurrentLevelStepDown = 0.1;
            #endregion
            NominalCapacitance = 15;
            string strPreset = "0.8";
            bool bDoFinalEyeAdjustOnly = false;

            CalDataPlot TestCalPlotEH = null; CalDataPlot TestCalPlotEW = null; CalDataPlot TestCalPlotWf = null, TestCalPlot = null;
            int intCountSeasim = 0;
            int intStepResCountSeasim = 0;
            string fileLut = FWAppObj.GetAppAppDataPath() + "\\Waveform\\StepResponse\\Data.rfstep1";
            // Unlike PresetOptimization, SJ here starts from MinSJInUI rather than NominalSJInUI.
            double SJ = PCIECEMStandardCalMethod.MinSJInUI / PCIECEMStandardCalMethod.GetDataRate();

            List<string> lstStrEyeHeight = new List<string>();
            List<string> lstStrEyeWidth = new List<string>();
            List<string> lstStrEyeArea = new List<string>();

            string strStateResponseCapturePath = "";
            string strMeasDMSwingUsed = "";

            double BestSeasimEH = -9E+36, BestSeasimEW = -9E+36, BestSeasimArea = -9E+36;
            string strOptimizedPreset = "";
            string strOptimizedCTLE = "";
            string firstseasimtraceEQ = "27";

            if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen5)
            {
                firstseasimtraceEQ = "34";
            }

            if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
            {
                firstseasimtraceEQ = "33";
            }

            List<string> arrSeasimISI = new List<string>() { "37", "36", "35", "34" };
            if ((FWAppObj.GetProperty("DataRate") == "Gen6_64G"))
            {
                arrSeasimISI = new List<string>() { "33", "32", "31", "30" };

                string seasimStartISI = FWAppObj.GetProperty("seasim_start_isi");
                // A non-empty startISI is used as the seasim_start_isi value instead of forcing a
                // single loss. "31" therefore scans 31, 30.5 and 30, and a value not in the switch
                // keeps 33, 32, 31, 30.
                if (startISI != "")
                {
                    seasimStartISI = startISI;
                }
                switch (seasimStartISI)
                {
                    case "33":
                        arrSeasimISI = new List<string>() { "33", "32.5", "32", "31.5", "31", "30.5", "30" };
                        break;
                    case "32.5":
                        arrSeasimISI = new List<string>() { "32.5", "32", "31.5", "31", "30.5", "30" };
                        break;
                    case "32":
                        arrSeasimISI = new List<string>() { "32", "31.5", "31", "30.5", "30" };
                        break;
                    case "31.5":
                        arrSeasimISI = new List<string>() { "31.5", "31", "30.5", "30" };
                        break;
                    case "31":
                        arrSeasimISI = new List<string>() { "31", "30.5", "30" };
                        break;
                    case "30.5":
                        arrSeasimISI = new List<string>() { "30.5", "30" };
                        break;
                    case "30":
                        arrSeasimISI = new List<string>() { "30" };
                        break;
                }
            }
            firstseasimtraceEQ = arrSeasimISI[0];


            try
            {
                #region "ISI Loop Calibration"
                int initCapTrace = 0;
                int maxCapTrace = 9;
                int totalNofISItraces = arrSeasimISI.Count;
                List<string> seasimTraceList = new List<string>() { "0" };
                List<string> currentPreSetList = new List<string>();
                List<string> BestDCGains = new List<string>();

                if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4)
                {
                    // Gen4 overrides the losses and the EQ list exactly as in PresetOptimization,
                    // with placeholders ahead of the real per-loss results.
                    arrSeasimISI = new List<string>() { "30", "29", "28", "27" };
                    firstseasimtraceEQ = arrSeasimISI[0];
                    totalNofISItraces = arrSeasimISI.Count;

                    List<string> PreserList = new List<string>() { "6 dB", "6.25 dB", "6.5 dB", "6.75 dB", "7 dB", "7.25 dB", "7.5 dB", "7.75 dB", "8 dB",
                                                                     "8.25 dB", "8.5 dB", "8.75 dB", "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB",
                                                                     "10.25 dB","10.5 dB","10.75 dB","11 dB","11.25 dB","11.5 dB","11.75 dB","12 dB" };

                    List<string> preSettoScan = new List<string>() { "8 dB", "8.25 dB", "8.5 dB", "8.75 dB", "9 dB", "9.25 dB", "9.5 dB", "9.75 dB", "10 dB" };

                    try
                    {
                        double startEQ = double.Parse(strStartEQRange);
                        double endEQ = double.Parse(strEndEQRange);
                        preSettoScan = new List<string>();

                        for (int i = 0; i < PreserList.Count; i++)
                        {
                            string strEQ = PreserList[i].Replace("dB", "").Replace(" ", "");
                            if ((double.Parse(strEQ) >= startEQ) && (double.Parse(strEQ) <= endEQ))
                            {
                                preSettoScan.Add(PreserList[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    seasimTraceList = preSettoScan;
                    

                    for (int i = 0; i < arrSeasimISI.Count; i++)
                    {
                        currentPreSetList.Add("5.0");
                        BestDCGains.Add("0");
                    }
                }
                else
                {
                    // Loop to select different Channel ISI level (different insertion loss). Each level contains different EQ level traces.
                    if (DetailedEQScan)
                    {
                        // Same 5-to-15 dB clipping as in PresetOptimization.
                        List<string> PreserList = new List<string>() { "5 dB", "6 dB", "7 dB", "8 dB", "9 dB", "10 dB", "11 dB", "12 dB", "13 dB", "14 dB", "15 dB" };
                        List<string> preSettoScan = new List<string>() { "5 dB", "6 dB", "7 dB", "8 dB", "9 dB", "10 dB", "11 dB", "12 dB", "13 dB", "14 dB", "15 dB" };
                        try
                        {
                            double startEQ = double.Parse(strStartEQRange);
                            double endEQ = double.Parse(strEndEQRange);
                            preSettoScan = new List<string>();

                            for (int i = 0; i < PreserList.Count; i++)
                            {
                                string strEQ = PreserList[i].Replace("dB", "").Replace(" ", "");
                                if ((double.Parse(strEQ) >= startEQ) && (double.Parse(strEQ) <= endEQ))
                                {
                                    preSettoScan.Add(PreserList[i]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        seasimTraceList = preSettoScan;
                    }
                }
                #endregion
                try
                {
                    // Initialize default # of ISI traces to pick a EQ for in the later part of the algorithm
                    initCapTrace = Int32.Parse(PresetChoice[0].Replace(strPresetPreFix, ""));
                    maxCapTrace = Int32.Parse(PresetChoice[PresetChoice.Count - 1].Replace(strPresetPreFix, ""));
                }
                catch (Exception Ex)
                {
                }

                // The first preset iteration of every call requests full initialisation; there is
                // no requireInit parameter here.
                bool bRequireInitialisation = true;
                if (bCustomTrace) { totalNofISItraces = 1; }
                string insertionLossString = "";

                for (int intISICapTraceNumber = 0; intISICapTraceNumber < totalNofISItraces; intISICapTraceNumber++)
                {
                    FWAppObj.SetCheckCancelPoint();

                    // Stop once the eye of the previous channel loss meets the minimum limits.
                    if (BestSeasimEH > targetEHMin && BestSeasimEW > targetEW_Min)
                    {
                        break;
                    }

                    if (bCustomTrace == false)
                    {
                        SelectISITrace(arrSeasimISI.ElementAt(intISICapTraceNumber));
                        insertionLossString = arrSeasimISI.ElementAt(intISICapTraceNumber);
                    }
                    if (intISICapTraceNumber > 0)
                    {
                        // Same narrowing as in PresetOptimization: unless PresetScanningMethod is
                        // "ALL", later losses rescan only the previous loss's winner, and the
                        // field keeps that single entry afterwards.
                        if (FWAppObj.GetProperty("PresetScanningMethod").ToUpper() != "ALL")
                        {
                            PresetChoice = new List<string>() { currentPreSetList[currentPreSetList.Count - 1] };
                        }
                    }

                    double currentPresetArea = -9E+36, currentEH = -9E+36, currentEW = -9E+36;
                    string currentPreset = strPresetPreFix + "0", currentDCGain = "0";
                    double dADCGain = 0;

                    for (int intPresetNumber = 0; intPresetNumber < PresetChoice.Count; intPresetNumber++)
                    {

                        int intPresetTemp = Int32.Parse(PresetChoice[intPresetNumber].Replace(strPresetPreFix, ""));

                        FWAppObj.SetCheckCancelPoint();

                        FWAppObj.UpdateRunStats("Setting Preset " + intPresetTemp.ToString() + "\n");
                        strCurrentPreset = strPresetPreFix + intPresetTemp.ToString();
                        // Offline runs skip the whole instrument block, including both delegates
                        // and ActionAfterScopeSetupFile. No noise-source commands are sent on this
                        // path, online or offline.
                        if (!isOffline)
                        {
                            if (!bRequireInitialisation)
                            {
                                SetPresetFunc.Invoke(strPresetPreFix + intPresetTemp.ToString(), true);
                            }
                            else
                            {
                                InitializeBERTFunc.Invoke();
                                SetPresetFunc.Invoke(strPresetPreFix + intPresetTemp.ToString(), true);
                            }

                            FWAppObj.SetCheckCancelPoint();
                            FWAppObj.UpdateRunStats("Initializing Scope and Bert setup.\n");
                            if (bRequireInitialisation)
                            {
                                FWAppObj.UpdateRunStats("Loading Bert Configuration File.\n");
                                FWAppObj.UpdateRunStats("Loading Bert Pattern File.\n");
                                LoadPatternFile1900(BertPatternFile);
                                FWAppObj.SetCheckCancelPoint();
                                Scope.DefaultSetup();
                                FWAppObj.SetCheckCancelPoint();
                                FWAppObj.UpdateRunStats("Loading Scope Setup File.\n");
                                Scope.RecallSetup(ScopeSetupFile);
                            }

                            ActionAfterScopeSetupFile();
                        }

                        if (FWAppObj.CheckIfStopButtonPressed()) { break; }

                        intCountSeasim = 0;
                        bSeasimPass = false;

                        var dblCurrentLevelTemp = (dblCurrentLevel * 1000).ToString() ?? "";
                        pm_arrCurrentLevel.Add(dblCurrentLevelTemp);
                        FWAppObj.UpdateRunStats("Running Amplitude Level: " + dblCurrentLevelTemp + ".\n");

                        #region "Plot declarations"
                        TestCalPlotEH = new CalDataPlot();
                        TestCalPlotEH.TestConditionTag = dblCurrentLevelTemp;
                        TestCalPlotEH.TestTag = "" + FWAppObj.GetCurrentTestTag() + "_" + dblCurrentLevelTemp + "_EH";
                        TestCalPlotEH.Description = "";
                        TestCalPlotEH.Value = "";

                        TestCalPlotEW = new CalDataPlot();
                        TestCalPlotEW.TestConditionTag = dblCurrentLevelTemp;
                        TestCalPlotEW.TestTag = "" + FWAppObj.GetCurrentTestTag() + "_" + dblCurrentLevelTemp + "_EW";
                        TestCalPlotEW.Description = "";
                        TestCalPlotEW.Value = "";
                        #endregion

                        #region "Apply Channel Insertion Loss Embed"
                        // The cable embed is applied here even in offline runs.
                        oSeasimObj.ApplyPCIECableEmbed();
                        #endregion

                        #region "Seasim V2 Measurements"
                        int intAcquireMultiple = 1;
                        string sAcquireMultiple = FWAppObj.GetProperty("StepResponseAcqCount");
                        if (sAcquireMultiple == "")
                        {
                            intAcquireMultiple = 1;
                        }
                        else
                        {
                            try
                            {
                                intAcquireMultiple = Int32.Parse(sAcquireMultiple);
                            }
                            catch (Exception ex)
                            {
                                intAcquireMultiple = 1;
                            }
                        }
                        List<string> stepResponses = new List<string>();
                        // Offline, the step responses are fixed files numbered from 1 up to the
                        // capture count. Online, a single AutoscaleRunAcquire call captures them
                        // all.
                        if (isOffline)
                        {
                            for (int i = 1; i <= intAcquireMultiple; i++)
                            {
                                stepResponses.Add("C:\\BRIVATRA\\BRIVATRASinkTestProjects\\PCIECEMGen6_AN_RxTest\\Seasim 2.0.103f\\step_responses\\AddInCard_SeasimFinalEyeCalibration_LV800mV_Q5_vict.rfstep" + i.ToString());
                            }
                        }
                        else
                        {
                            stepResponses = AutoscaleRunAcquire(dblCurrentLevel, isByPassAcquisition, intAcquireMultiple, bRequireInitialisation, 1);
                        }
                        // Cleared as soon as the first preset has captured, so later presets
                        // neither initialise the BERT again nor recall setups.
                        bRequireInitialisation = false;

                        string stepResponse = stepResponses.ElementAt(0);
                        string finalWaveFormFile = oSeasimObj.ApplyStepResponseEmbedding(stepResponse);

                        List<double> listMeasuredEH = new List<double>();
                        List<double> listMeasuredEW = new List<double>();
                        double bestEH = 0; double bestEW = 0;
                        double BestDCGain = 0;
                        string prefix = "";
                        bool bEstimateEQ = true;
                        double eyeArea = 0;
                        double meansEH = 0;
                        double meansEW = 0;

                        // Parallel path: ProcessSeasimParallel evaluates all captures of this
                        // preset with the default DM and an estimated gain, and the preset is
                        // compared by the area of the averages.
                        if (FWAppObj.GetProperty("ParallelSeasimProcess") == "True")
                        {
                            if (isOffline)
                            {
                                // Offline values are computed: EH = preset × (100 − loss) × 0.009
                                // and EW = preset × (100 − loss) × 0.00143. Preset 5 at loss 33
                                // gives 3.015 mV and 0.47905 UI, so higher presets and lower
                                // losses win, and preset 0 gives 0.
                                meansEH = intPresetTemp * (100 - double.Parse(arrSeasimISI[intISICapTraceNumber])) * 0.009;
                                meansEW = intPresetTemp * (100 - double.Parse(arrSeasimISI[intISICapTraceNumber])) * 0.00143;
                            }
                            else
                            {
                                ProcessSeasimParallel(stepResponses, arrSeasimISI[intISICapTraceNumber], dblCurrentLevel, SJ, ref meansEH, ref meansEW, ref BestDCGain, false, 0, 0);
                            }
                            FWAppObj.UpdateRunStats("Calculated EH: " + meansEH.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("Calculated EW: " + meansEW.ToString() + "UI.\n");
                            prefix = arrSeasimISI[intISICapTraceNumber] + " dB ";
                            eyeArea = meansEH * meansEW;
                            if (eyeArea > currentPresetArea)
                            {
                                currentPreset = strPresetPreFix + intPresetTemp.ToString();
                                currentDCGain = BestDCGain.ToString();
                                currentPresetArea = eyeArea;
                                currentEH = meansEH;
                                currentEW = meansEW;
                            }
                        }
                        else
                        {
                            // Serial path: every capture goes through the same EQ loop, fixed-gain
                            // and estimate branches, and area selection as in PresetOptimization.
                            int intStepIndex = 0;
                            int intRemaining = intAcquireMultiple;
                            while (intRemaining > 0)
                            {
                                intRemaining--;
                                stepResponse = stepResponses.ElementAt(intStepIndex);
                                finalWaveFormFile = oSeasimObj.ApplyStepResponseEmbedding(stepResponse);

                                double dblDMSIInit = 14;
                                FWAppObj.UpdateRunStats("Step Responses captured\n");
                                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                                {
                                    dblDMSIInit = 10;
                                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                                    {
                                        dblDMSIInit = 5;
                                    }
                                }

                                // Hard limts for DM
                                double dblDMMin = 5;
                                double dblDMMax = 30;
                                dblDMMax = double.Parse(FWAppObj.GetProperty("DM_Max_Limit"));

                                if (FWAppObj.CheckIfStopButtonPressed()) { break; }

                                #region "Main EQ Loop for ISI Traces"
                                double dblDMSI = dblDMSIInit;
                                prefix = arrSeasimISI[intISICapTraceNumber] + " dB ";
                                double bestTraceArea = 0;
                                double[] arrEW = new double[seasimTraceList.Count];
                                double[] arrEH = new double[seasimTraceList.Count];

                                for (int intEQIndex = 0; intEQIndex < seasimTraceList.Count; intEQIndex++)
                                {
                                    FWAppObj.SetCheckCancelPoint();
                                    double traceEW = 0;
                                    double traceEH = 0;
                                    double traceArea = 0;
                                    string strEQSetting = seasimTraceList[intEQIndex];
                                    if (PCIECEMStandardCalMethod.IsGen5Gen6())
                                    {
                                        if (seasimTraceList[intEQIndex] == "0")
                                        {
                                            string strStartGain = "-" + strStartEQRange.Replace(" dB", "");
                                            string strEndGain = "-" + strEndEQRange.Replace(" dB", "");
                                            if (strEndEQRange.Replace(" dB", "") == "0")
                                            {
                                                strEndGain = "0";
                                            }
                                            strEQSetting = "range(" + strEndGain + "," + strStartGain + ")";
                                            oSeasimObj.iStartEQ = Int32.Parse(strStartGain);
                                            oSeasimObj.iEndEQ = Int32.Parse(strEndGain);
                                        }
                                    }

                                    double rj = 1e-12;
                                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                                    {
                                        rj = 5e-13;
                                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                                        {
                                            rj = 2.5e-13;
                                        }
                                    }

                                    #region "Find the best ADC Gain from the preset"
                                    bool isADCGainSet = true;
                                    try
                                    {
                                        dADCGain = double.Parse(strEQSetting);
                                        dADCGain = -dADCGain;
                                        oSeasimObj.iStartEQ = (int)dADCGain;
                                        oSeasimObj.iEndEQ = oSeasimObj.iStartEQ;
                                    }
                                    catch (Exception ex)
                                    {
                                        isADCGainSet = false;
                                    }
                                    string strCachedFilePath = null;
                                    if (!isADCGainSet)
                                    {
                                        if (isByPassAcquisition)
                                        {
                                            oSeasimObj.isByPassAcquisition = true;
                                            strCachedFilePath = GetCachedWaveformPath(dblDMSI, (dblCurrentLevel * 1000).ToString() ?? "", strCurrentPreset, "*", rj, SJ / (1.0 / oSeasimObj.GetDataRate()));
                                        }
                                        if (strCachedFilePath != null) { finalWaveFormFile = strCachedFilePath; } //Use Cached File

                                        if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                                        {
                                            if (bEstimateEQ)
                                            {
                                                bSeasimPass = oSeasimObj.SeasimEQEstimate(finalWaveFormFile, dblCurrentLevel, dblDMSI, rj, SJ, ref dADCGain, strEQSetting, strCurrentPreset);
                                                BestDCGain = dADCGain;
                                                bEstimateEQ = true;
                                            }
                                        }
                                    }
                                    FWAppObj.UpdateRunStats("Optimized LEQ DC Gain=" + dADCGain.ToString() + "dB\n");
                                    #endregion
                                    traceEW = 0;
                                    traceEH = 0;
                                    if (isByPassAcquisition)
                                    {
                                        strCachedFilePath = GetCachedWaveformPath(dblDMSI, (dblCurrentLevel * 1000).ToString() ?? "", strCurrentPreset, ((int)dADCGain).ToString(), rj, SJ / (1.0 / oSeasimObj.GetDataRate()));
                                    }
                                    if (strCachedFilePath != null) { finalWaveFormFile = strCachedFilePath; } //Use Cached File

                                    if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                                    {
                                        bSeasimPass = oSeasimObj.Seasim(finalWaveFormFile, dblCurrentLevel, dblDMSI, rj, SJ, ref traceEH, ref traceEW, strEQSetting, dADCGain, strCurrentPreset, 1, true, false);
                                        arrEW[intEQIndex] = traceEW;
                                        arrEH[intEQIndex] = traceEH;
                                        FWAppObj.SetCheckCancelPoint();
                                        if (bSeasimPass)
                                        {
                                            intStepResCountSeasim++;
                                        }
                                        else
                                        {
                                            intStepResCountSeasim = 0;
                                        }
                                        traceArea = traceEH * traceEW;
                                        if (traceArea > bestTraceArea)
                                        {
                                            bestTraceArea = traceArea;
                                            bestEH = traceEH;
                                            bestEW = traceEW;
                                            if (isADCGainSet)
                                            {
                                                BestDCGain = double.Parse(seasimTraceList[intEQIndex]);
                                            }
                                        }
                                        if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen4)
                                        {
                                            FWAppObj.UpdateRunStats(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Calculated EH: " + traceEH.ToString() + "mV.\n");
                                            FWAppObj.UpdateRunStats(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Calculated EW: " + traceEW.ToString() + "UI.\n");
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Height", traceEH / 1000, "V", 0.0001);
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Width", traceEW, "UI", 0.001);
                                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + "P" + intPresetTemp.ToString() + " " + strEQSetting + " dB Eye Area", traceArea / 1000, "VUI", 0.001);
                                        }
                                    }
                                }
                                #endregion
                                if (intAcquireMultiple > 1)
                                {
                                    FWAppObj.UpdateRunStats("Calculated EH for #" + (intStepIndex + 1).ToString() + ": " + bestEH.ToString() + "mV.\n");
                                    FWAppObj.UpdateRunStats("Calculated EW for #" + (intStepIndex + 1).ToString() + ": " + bestEW.ToString() + "UI.\n");
                                }
                                if (bestEH > 0 && bestEW > 0)
                                {
                                    listMeasuredEH.Add(bestEH);
                                    listMeasuredEW.Add(bestEW);
                                }
                                intStepIndex++;
                            }
                            // Calulate the average.
                            meansEH = (listMeasuredEH.Count > 0) ? listMeasuredEH.Average() : 0;
                            meansEW = (listMeasuredEW.Count > 0) ? listMeasuredEW.Average() : 0;
                            eyeArea = meansEH * meansEW;
                            FWAppObj.UpdateRunStats("Calculated EH: " + meansEH.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("Calculated EW: " + meansEW.ToString() + "UI.\n");
                            lstStrEyeHeight.Add(meansEH.ToString() ?? "");
                            lstStrEyeWidth.Add(meansEW.ToString() ?? "");
                            lstStrEyeArea.Add(eyeArea.ToString());

                            #region "Find the optimized seasim preset-EQ"
                            if (eyeArea > currentPresetArea)
                            {
                                currentPreset = strPresetPreFix + intPresetTemp.ToString();
                                currentDCGain = BestDCGain.ToString();
                                currentPresetArea = eyeArea;
                                currentEH = meansEH;
                                currentEW = meansEW;
                            }
                            #endregion
                        }
                        #endregion

                        #region "Separate results for for Gen5/Gen6 preset"
                        // On Gen5 and Gen6 four rows per preset are written without a test tag and
                        // labelled with the loss prefix, for both the parallel and serial paths;
                        // offline parallel runs report a gain of 0.
                        if (PCIECEMStandardCalMethod.IsGen5Gen6())
                        {
                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + strPresetPreFix + intPresetTemp.ToString() + " Eye Height", meansEH, "mV", 0.0001);
                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + strPresetPreFix + intPresetTemp.ToString() + " Eye Width", meansEW, "UI", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + strPresetPreFix + intPresetTemp.ToString() + " Eye Area", eyeArea, "mVUI", 0.001);
                            ReportModuleObj.ResultReport.WriteMeasValue(prefix + strPresetPreFix + intPresetTemp.ToString() + " Best EQ", BestDCGain, " dB", 0.001);
                        }
                        #endregion

                        bRequireInitialisation = false;
                    }

                    #region "Find the optimized ISI loss"
                    FWDebug.PrintLine("Current ISI trace" + intISICapTraceNumber.ToString());
                    currentPreSetList.Add(currentPreset); BestDCGains.Add(currentDCGain);
                    BestSeasimArea = currentPresetArea;
                    BestSeasimEH = currentEH;
                    BestSeasimEW = currentEW;
                    strOptimizedPreset = currentPreset;
                    strOptimizedCTLE = currentDCGain;
                    #endregion

                }
                FWAppObj.UpdateRunStats("\nOptimized Preset: " + strOptimizedPreset + "\n");
                FWAppObj.UpdateRunStats("\nOptimized EQ: " + strOptimizedCTLE + "\n");

                #region "Write Over results in the reprot as Selected"                
                string seasimVersion = FWAppObj.GetProperty("SeasimVersion");
                // The summary rows are written without a test tag here, whereas PresetOptimization
                // writes them under GetOptimizedPresetTestTag(). No ref results are returned.
                ReportModuleObj.ResultReport.WriteText("Optimized Preset", strOptimizedPreset);
                ReportModuleObj.ResultReport.WriteText("Optimized EQ", strOptimizedCTLE + " dB");
                ReportModuleObj.ResultReport.WriteText("Optimized Channel Loss", insertionLossString + " dB");
                ReportModuleObj.ResultReport.WriteText("Level", dblCurrentLevel.ToString() ?? "");
                FWDebug.Print("Writing Result.\n");
                ReportModuleObj.ResultReport.WriteText("Seasim Version", seasimVersion);

                //Run this only for the first time, if triggered by preset optimization
                if (startISI == "")
                {
                    ReportModuleObj.ResultReport.WriteResult("True");
                }
                else
                {
                    //No need to WriteResult, else for subsequent ISI presets, seasim will continue
                    //execution, after ExitSEQ is written during the first ISI evaluation
                }
                #endregion
                
                return true;
            }
            catch (Exception ex) { throw new AppFrameworkException(ex.Message); }
        }
        /// <summary>
        /// Parallel run seasim process for all step responses and average the results.
        /// </summary>
        /// <param name="lstStepResponses"></param>
        /// <param name="ISILoss"></param>
        /// <param name="dblCurrentLevel"></param>
        /// <param name="SJ"></param>
        /// <param name="AverageEH"></param>
        /// <param name="AverageEW"></param>
        /// <param name="MeasuredEQGain"></param>
        /// <param name="SkipEQ"></param>
        /// <param name="dblDMtoUse"></param>
        /// <param name="dEQGainToUse"></param>
        public void ProcessSeasimParallel(List<string> lstStepResponses, string ISILoss, double dblCurrentLevel, double SJ, ref double AverageEH, ref double AverageEW, ref double MeasuredEQGain, bool SkipEQ = false, double dblDMtoUse = 0, double dEQGainToUse = 0)
        {
            bool EyePass = true;
            bool isDetailed = false;
            List<double> lstCalculatedEH = new List<double>();
            List<double> lstCalculatedEW = new List<double>();
            double BestDCGain = 0;
            try
            {
                double SwingExpanded = 0;
                double Spare = 0;

                int intStepResCountSeasim = 0;
                // Number of captures; when evaluation is enabled, one Task is started per capture.
                int noOfSeasimpresentInIniFile = lstStepResponses.Count;
                // An empty list throws here, and the catch rethrows it as an AppFrameworkException.
                string stepResponse = lstStepResponses.ElementAt(intStepResCountSeasim);
                string finalWaveFormFile = oSeasimObj.ApplyStepResponseEmbedding(stepResponse);

                bool trialConverge = false;
                bool overTstatConverge = false;

                // DM starts at 14. It becomes 10 when IsGen5Gen6() is true and 5 if oSeasimObj is
                // Gen6, and a nonzero dblDMtoUse replaces it below.
                double dblDMSIInit = 14;
                FWAppObj.UpdateRunStats("Step Responses captured\n");
                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                {
                    dblDMSIInit = 10;
                    if (oSeasimObj.PCIE_Generation == PCIESeasimMeas.PCIeGen6)
                    {
                        dblDMSIInit = 5;
                    }
                }

                // Hard limts for DM
                double dblDMMin = 5;
                double dblDMMax = 30;
                // DM_Max_Limit must parse, or the catch at the end rethrows.
                dblDMMax = double.Parse(FWAppObj.GetProperty("DM_Max_Limit"));


                #region "Get best DC Gain for all seasim traces."
                // A pressed stop button returns before any evaluation and leaves AverageEH,
                // AverageEW and MeasuredEQGain as the caller passed them.
                if (FWAppObj.CheckIfStopButtonPressed()) { return; }

                double dblDMSI = dblDMSIInit;
                if (dblDMtoUse != 0)
                {
                    dblDMSI = dblDMtoUse;
                }
                FWAppObj.SetCheckCancelPoint();

                string strADCGain = "";
                // On Gen5 and Gen6 the configured range, for example range(-15,-5), becomes the EQ
                // argument for the estimate and for every task; on other generations it stays
                // empty.
                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                {
                    string strStartGain = "-" + strStartEQRange.Replace(" dB", "");
                    string strEndGain = "-" + strEndEQRange.Replace(" dB", "");
                    if (strEndEQRange.Replace(" dB", "") == "0")
                    {
                        strEndGain = "0";
                    }
                    strADCGain = "range(" + strEndGain + "," + strStartGain + ")";
                    oSeasimObj.iStartEQ = Int32.Parse(strStartGain);
                    oSeasimObj.iEndEQ = Int32.Parse(strEndGain);
                }

                double rj = 1e-12;
                // RJ is 2.5e-13 only for Gen6_64G and 1e-12 otherwise, while the serial loops use
                // 5e-13 for other Gen6 rates.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G") { rj = 2.5e-13; }
                double arg = 0;
                bool isADCGainSet = true;
                try
                {
                    arg = double.Parse(strADCGain);
                    arg = -arg;
                    oSeasimObj.iStartEQ = (int)arg;
                    oSeasimObj.iEndEQ = oSeasimObj.iStartEQ;
                }
                catch (Exception ex)
                {
                    isADCGainSet = false;
                }
                if (!isADCGainSet)
                {
                    // With CaptureResponseOnly "False", SkipEQ false estimates the gain from the
                    // first capture and SkipEQ true takes dEQGainToUse. With any other
                    // CaptureResponseOnly value BestDCGain stays 0 and no tasks are started below.
                    if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                    {
                        if (!SkipEQ)
                        {
                            if (EyePass)
                            {
                                //Estimate ADC Gain by seasim
                                EyePass = oSeasimObj.SeasimEQEstimate(finalWaveFormFile, dblCurrentLevel, dblDMSI, rj, SJ, ref arg, strADCGain, strCurrentPreset);
                                BestDCGain = arg;
                                // EyePass is set back to true after the estimate, so the
                                // estimate's result does not stop the evaluation.
                                EyePass = true;
                            }
                        }
                        else
                        {
                            BestDCGain = dEQGainToUse;
                        }
                    }
                }
                else
                {
                    BestDCGain = arg;
                }

                FWAppObj.UpdateRunStats("Optimized LEQ DC Gain=" + BestDCGain.ToString() + "dB\n");

                SwingExpanded = 0;
                Spare = 0;

                List<Task> tasks = new List<Task>();
                Stack<int> stckAcq = new Stack<int>();
                Stack<string> stckAcqStepResponse = new Stack<string>();
                // All captures are embedded and pushed before any task starts. Indices go in as 0,
                // 1, 2, …, so the first pop hands out the highest index, and each task gets a
                // matching index and file because both are popped under one lock.
                for (int i = 0; i < noOfSeasimpresentInIniFile; i++)
                {
                    stckAcq.Push(i);
                    stckAcqStepResponse.Push(oSeasimObj.ApplyStepResponseEmbedding(lstStepResponses.ElementAt(i)));
                }
                // The loop starts one task per capture, and only when CaptureResponseOnly is
                // "False"; otherwise tasks stays empty and the averages come out 0.
                while (noOfSeasimpresentInIniFile > 0)
                {
                    noOfSeasimpresentInIniFile--;

                    if (FWAppObj.GetProperty("CaptureResponseOnly") == "False")
                    {
                        Task task = Task.Run(() =>
                        {

                            int captureIndex = 0;
                            string stepResponsetemp = "";
                            double EyeHeightTemp = 0;
                            double EyeWidthTemp = 0;
                            lock (lockSeasim)
                            {
                                captureIndex = stckAcq.Pop();
                                stepResponsetemp = stckAcqStepResponse.Pop();
                            }

                            FWAppObj.UpdateRunStats("Processing #" + captureIndex.ToString() + ".\n");

                            // If using remote proxy cap, then do the eval at proxy server
                            bool useRemote = false;
                            // Same Local/Remote flip through PCIE6AsyncProcess as in
                            // PresetOptimization's parallel path.
                            string sigtestStatus = FWAppObj.GetVar("PCIE6AsyncProcess");
                            if (sigtestStatus == "" || sigtestStatus == "Remote")
                            {
                                FWAppObj.SetVar("PCIE6AsyncProcess", "Local");
                                useRemote = false;
                            }
                            else
                            {
                                FWAppObj.SetVar("PCIE6AsyncProcess", "Remote");
                                if (FWAppObj.GetProperty("RemoteSigtest") == "True")
                                {
                                    FWAppObj.UpdateRunStats("Run remotely\n");
                                    useRemote = true;
                                }
                                else
                                {
                                    useRemote = false;
                                }
                            }
                            // Every task passes the same gain and range string and reads
                            // strCurrentPreset when it runs, so that field must not change until
                            // WaitAll below returns.
                            oSeasimObj.Seasim(stepResponsetemp, dblCurrentLevel, dblDMSI, rj, SJ, ref EyeHeightTemp, ref EyeWidthTemp, strADCGain, BestDCGain, strCurrentPreset, captureIndex, true, useRemote);

                            FWAppObj.UpdateRunStats("Calculated EH for #" + captureIndex.ToString() + ": " + EyeHeightTemp.ToString() + "mV.\n");
                            FWAppObj.UpdateRunStats("Calculated EW for #" + captureIndex.ToString() + ": " + EyeWidthTemp.ToString() + "UI.\n");
                            // Only positive EH and EW pairs are kept, under lockSeasim because
                            // tasks add concurrently.
                            if (EyeHeightTemp > 0 && EyeWidthTemp > 0) {
                                lock (lockSeasim)
                                {
                                    lstCalculatedEH.Add(EyeHeightTemp);
                                    lstCalculatedEW.Add(EyeWidthTemp);
                                }
                            
                            }
                           
                        }
                        );


                        tasks.Add(task);
                        FWAppObj.SetCheckCancelPoint();
                    }
                    intStepResCountSeasim++;
                }

                Task.WaitAll(tasks.ToArray());
                // Averages of the kept values, or 0 when none were kept. MeasuredEQGain reports
                // the gain used, which is 0 when evaluation was disabled.
                AverageEH = (lstCalculatedEH.Count > 0) ? lstCalculatedEH.Average() : 0;
                AverageEW = (lstCalculatedEW.Count > 0) ? lstCalculatedEW.Average() : 0;
                MeasuredEQGain = BestDCGain;
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure, including an empty capture list, leaves as an AppFrameworkException
                // carrying only the message.
                throw new AppFrameworkException(ex.Message);
            }
        }

        /// <summary>
        /// Returns step-response files for one or more captures. With isByPassAcquisition it
        /// returns only the fixed Data.rfstep1 path whatever AcquisitionCount is, so a serial
        /// caller asking for more than one capture fails when reading the second entry. Otherwise
        /// the first capture takes the Express route or CaptureStepWaveform, and captures 2 to
        /// AcquisitionCount use CaptureStepWaveform.
        /// </summary>
        public List<string> AutoscaleRunAcquire(double dblCurrentLevel, bool isByPassAcquisition, int AcquisitionCount = 1, bool bInitAcquire = true, int AcquisitionNumber = 1)
        {
            List<string> FinalWaveformFiles = new List<string>();

            string fileLut = FWAppObj.GetAppAppDataPath() + "\\Waveform\\StepResponse\\Data.rfstep1";
            // The level in mV as text, so 0.8 gives "800".
            string valueString = (dblCurrentLevel * 1000).ToString() ?? "";
            double valueD = dblCurrentLevel*1000;
            double sjFreq = 0, sjAmp = 0;

            if (!isByPassAcquisition)
            {
                // Only an initialising acquisition sets the BERT's RJ to 0 and its SJ frequency;
                // later captures keep those settings.
                if (bInitAcquire)
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetSjFrequency(1.0e8); //  SJ freq was set high do not contiguous interpolate when CR set to 1.28Tsa
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetRj(0);
                }

                // When IsUXRScope() is true, the sample rate is set to 2.56e11 on every call,
                // followed by a 2-second pause.
                if (PCIECEMStandardCalMethod.IsUXRScope())
                {
                    Scope.SetSampleRate(2.56e11);
                    Thread.Sleep(2000);
                }

                // For the BeltaraScope library the record length is set to 50000 unless the
                // scope-type property holds the dual value checked here.
                if (PCIECEMStandardCalMethod.GetScopeLib() == SeasimStandardCalMethod.BeltaraScope) { if ((FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")) Scope.SetRecordLength(50000); }

                // AcquireStepSignal receives the same initialise flag as the BERT settings above.
                oSeasimObj.AcquireStepSignal(bInitAcquire);

                int intCapCount = 1;
                string vDiv = FWAppObj.GetProperty("DeviceType").Replace(" ", "");
                string dRateSsc = FWAppObj.GetCurrentTestTag();
                // DeviceType "Add In Card" loses its spaces, so with test tag T, level 800 and
                // acquisition number 1 the name is AddInCard_T_LV800mV_<preset>_1_vict.rfstep1.
                string valueFileString = "" + vDiv + "_" + dRateSsc + "_LV" + valueString + "mV_" + strCurrentPreset + "_" + AcquisitionNumber + "" + "_vict.rfstep" + intCapCount.ToString();
                // Express mode saves the waveform on the scope, gets a local copy and converts it
                // with fold.exe into a step response.
                if (FWAppObj.GetProperty("BeltaraATI_Acquisition") == "Express")
                {
                    FWAppObj.UpdateRunStats("Saving waveform file.\n");
                    string finalWaveFormFile = "";
                    try
                    {
                        string tempFileName = "TempWaveform" + intCapCount;
                        tempFileName += ".wfm";
                        string strPath = FWAppObj.GetAppAppDataPath() + "\\WaveformData\\";
                        string fileName = "C:\\Temp\\" + tempFileName;
                        bool remoteRead = false;
                        string srScopeEquipmentAddress = FWAppObj.GetProperty("ScopeEquipmentAddress");
                        if (srScopeEquipmentAddress.ToUpper().Contains("LOCALHOST") || srScopeEquipmentAddress.Contains("127.0.0.1") || (srScopeEquipmentAddress.ToUpper().Contains("GPIB")))
                        {
                            remoteRead = true;
                        }
                        var svdFile = Scope.SaveWaveformFile(lProcessChannel[0], fileName);

                        FWDebug.PrintLine("\n" + svdFile + " saved on Scope\n");
                        var clientObj = new RemoteClient();
                        if (!remoteRead)
                        {
                            string destFile = strPath + tempFileName;
                            FWDebug.PrintLine("Destination: " + destFile + "\n");
                            if (File.Exists(destFile))
                            {
                                try
                                {
                                    File.Delete(destFile);
                                }
                                catch (Exception ex)
                                {

                                }
                            }

                            finalWaveFormFile = clientObj.CopyRemoteFile(FWAppObj.GetProperty("RemoteProxyIP"), FWAppObj.GetProperty("RemoteProxyPort"), svdFile, destFile, false);
                            FWDebug.PrintLine(finalWaveFormFile + " Transfered\n");
                        }
                        else
                        {
                            finalWaveFormFile = svdFile;
                        }


                    }
                    catch (Exception ex)
                    {
                        FWDebug.PrintLine("error: " + ex.Message + "\n" + ex.StackTrace);
                    }
                    // fold.exe runs from the application's fold folder with fixed arguments plus
                    // the saved file. After it exits and a further 3 seconds pass, its output is
                    // expected as WaveformData\TempWaveform1.rfstep1, and it is copied to the
                    // StepResponse folder under valueFileString, overwriting any file of that
                    // name.
                    try
                    {
                        //Processs and translate filre
                        ProcessStartInfo processInfo = new ProcessStartInfo();
                        processInfo.WorkingDirectory = FWAppObj.GetAppPath() + "\\fold";
                        processInfo.FileName = "fold.exe";
                        processInfo.Arguments = "-a 1000 -b 50e9 -l1 600 -l2 6100 -s 4 \"" + finalWaveFormFile + "\"";
                        FWDebug.PrintLine("Arguments: " + processInfo.Arguments + "\n");
                        processInfo.CreateNoWindow = true;
                        processInfo.WindowStyle = ProcessWindowStyle.Hidden;  // Added to get rid of that DOS window look for various external programs. Unless needed for debugging, set hidden.
                        Process processFold = Process.Start(processInfo);
                        processFold.WaitForExit();
                        Thread.Sleep(3000);//To Settle down the process                      

                        string step1File = FWAppObj.GetAppAppDataPath() + "\\WaveformData\\TempWaveform" + intCapCount + ".rfstep1";
                        FWDebug.PrintLine("StepFile: " + step1File + "\n");
                        // A missing output file throws, but the catch below only logs it. The
                        // capture is then absent from the returned list, so a caller reading entry
                        // 0 fails.
                        if (!File.Exists(step1File))
                        {
                            throw new AppFrameworkException("Error Processing Waveform");
                        }
                        string newFileName1 = FWAppObj.GetAppAppDataPath() + "\\Waveform\\StepResponse\\" + valueFileString;
                        FWDebug.PrintLine("NewFileName: " + newFileName1 + "\n");
                        File.Copy(step1File, newFileName1, true);
                        FinalWaveformFiles.Add(newFileName1);

                    }
                    catch (Exception ex)
                    {
                        FWDebug.PrintLine("Error Fold: " + ex.Message);
                    }
                }
                else
                {
                    // CaptureStepWaveform is retried once after 1 second when it returns an empty
                    // name; a second empty name is still added to the list.
                    string finalWaveFormFile = oSeasimObj.CaptureStepWaveform(valueFileString);
                    if (finalWaveFormFile == "")
                    {
                        Thread.Sleep(1000);
                        finalWaveFormFile = oSeasimObj.CaptureStepWaveform(valueFileString);
                    }
                    FinalWaveformFiles.Add(finalWaveFormFile);
                }
                // Extra captures are numbered from 2 and their names omit AcquisitionNumber, for
                // example …_LV800mV_<preset>_vict.rfstep2. They use CaptureStepWaveform even in
                // Express mode.
                if (AcquisitionCount > 1)
                {
                    int loop = AcquisitionCount;
                    while (loop > 1)
                    {
                        intCapCount++;
                        oSeasimObj.AcquireStepSignal(false);
                        valueFileString = vDiv + "_" + dRateSsc + "_LV" + valueString + "mV_" + strCurrentPreset + "_vict.rfstep" + intCapCount;
                        string finalWaveFormFile = oSeasimObj.CaptureStepWaveform(valueFileString);
                        if (finalWaveFormFile == "")
                        {
                            Thread.Sleep(1000);
                            finalWaveFormFile = oSeasimObj.CaptureStepWaveform(valueFileString);
                        }
                        FinalWaveformFiles.Add(finalWaveFormFile);
                        loop--;
                    }
                }
                return FinalWaveformFiles;
            }
            else
            {
                FinalWaveformFiles.Add(fileLut);
                return FinalWaveformFiles;
            }
        }

        /// <summary>
        /// Looks for an earlier step-response file in the step_responses folder of the current test
        /// tag, named from DM, level, preset, CTLE gain, RJ and SJ; null means no usable file.
        /// </summary>
        public string GetCachedWaveformPath(double dm, string strCurrentLevel, string strCurrentPreset, string ctleGain, double rj, double sj)
        {
            string wfmCache = FWAppObj.GetAppAppDataPath() + "\\step_responses\\" + FWAppObj.GetCurrentTestTag() + "\\";
            // Values of dm 5, level "800", gain "-8", rj 2.5e-13 and sj 0.1 give
            // DM5.00mV_LV800mV_<preset>_CTLE-8dB_RJ0.25ps_SJ0.10UI_vict.rfstep1. F2 uses the
            // current culture's decimal separator.
            string cachedFileName = String.Format("DM{0:F2}mV_LV{1}mV_{2}_CTLE{3}dB_RJ{4:F2}ps_SJ{5:F2}UI_vict.rfstep1", dm, strCurrentLevel, strCurrentPreset, ctleGain, rj / 1e-12, sj);
            FWDebug.PrintLine("Cached file: " + wfmCache + cachedFileName);
            // A "*" gain acts as a wildcard: exactly one matching file is returned, while none or
            // several give null. Directory.GetFiles throws when the folder does not exist, and
            // that reaches the optimization's outer catch.
            if (cachedFileName.Contains("*"))
            {
                string[] resStrStepResponse = Directory.GetFiles(wfmCache, cachedFileName);
                if (resStrStepResponse.Length == 1)
                {
                    return resStrStepResponse[0];
                }
            }
            else if (File.Exists(wfmCache + cachedFileName))
            {
                return wfmCache + cachedFileName;
            }
            return null;
        }

        /// <summary>
        /// A single static lock shared by all instances. It guards the capture stacks and result
        /// lists that parallel tasks use in PresetOptimization and ProcessSeasimParallel.
        /// </summary>
        public static object lockSeasim = new object();
        #endregion

        #region Workshop Setup

        /// <summary>
        /// Both settings are private static and only initialised here, so as the class stands the
        /// path and name helpers take the workshop branch with the Preset flow.
        /// </summary>
        private static bool WorkshopMode = true;
        private static AcqTestFlow CurrentTestFlow = AcqTestFlow.Preset;

        /// <summary> 
        /// Get Waveform import path for a given test
        /// </summary> 
        public static string GetWaveformPath(int trialIndex = 0)
        {
            string dutTypeFolder = FWAppObj.GetProperty("DUTSerialNumber");
            //run number
            string runNumber = (trialIndex + 1).ToString();

            // With serial D1, the Preset flow and trialIndex 0, the result is <app
            // data>\Waveforms\D1\Preset_Test\Run1\. SQ and SNDR_RLM insert \SSC_OFF before the run
            // folder, PWJ and TIE keep \SSC_OFF but drop the run folder, other flows throw
            // NotSupportedException, and outside workshop mode the path is empty.
            if (WorkshopMode)
            {
                string testTypeString = "";
                string ssString = "\\SSC_OFF";
                string runNoFolder = "\\Run" + runNumber;
                switch (CurrentTestFlow)
                {
                    case AcqTestFlow.Preset:
                        testTypeString = "Preset_Test";
                        ssString = "";
                        break;
                    case AcqTestFlow.SQ:
                        testTypeString = "Tx_Signal_Quality";
                        break;
                    case AcqTestFlow.SNDR_RLM:
                        testTypeString = "SNDR_RLM";
                        break;
                    case AcqTestFlow.PWJ:
                        testTypeString = "PWJ";
                        runNoFolder = "";
                        break;
                    case AcqTestFlow.TIE:
                        testTypeString = "52UI";
                        runNoFolder = "";
                        break;
                    default:
                        throw new NotSupportedException("Test flow: " + CurrentTestFlow.ToString() + " is not supported");
                }

                return FWAppObj.GetAppAppDataPath() + "\\Waveforms\\" + dutTypeFolder + "\\" + testTypeString + ssString + runNoFolder + "\\";

            }
            else return "";
        }

        /// <summary> 
        /// Get waveform file name for the current test flow
        /// </summary> 
        public static string GetWaveformFileName(AcqTestFlow TestName, string Lane, string Preset, double SamplingRate, string ScopeLib, 
            string DUTType, string vScale_mV, int interpolationCount=0, int captureIndex = 0)
        {
            string dutTypeFolder = FWAppObj.GetProperty("DUTSerialNumber");       
            // useEmbed reads the property named by the DataRate value plus "_ApplyEmbedding", for
            // example Gen6_64G_ApplyEmbedding.
            bool useEmbed = FWAppObj.GetProperty(FWAppObj.GetProperty("DataRate") + "_ApplyEmbedding") == "True";
            // Preset and lane are padded by ParamToFixedLength. The sampling rate is written in
            // whole GS/s, truncated, so 2.56e11 gives 256; the capture index has six digits, so 7
            // gives 000007; and the extension is .bin only for AgilentScope.
            string presetFormatted = ParamToFixedLength(Preset, 3);
            string laneFormatted = ParamToFixedLength(Lane, 6);
            string samplingRateFormatted = ((int)(SamplingRate / 1e9)).ToString();
            string sscFilter = "SSC_OFF"; string uScore = "_"; 
            string interpolation = "Interp" + interpolationCount.ToString();
            string captureIndexStr = captureIndex.ToString().PadLeft(6, '0');
            string extension = ".wfm";
            if (ScopeLib == AgilentScope) extension = ".bin";
            string geName = "Gen6";
            string upEmbFilename;
            if (WorkshopMode)
            {
                if (useEmbed)
                {
                    upEmbFilename = geName + "_System_EmbbedFile";
                    if (DUTType == "Add In Card")
                    {
                        upEmbFilename = geName + "_AIC_EmbbedFile";
                    }
                    

                    if (upEmbFilename.EndsWith("dB"))
                    {
                        if (geName == "Gen6")
                        {
                            upEmbFilename = upEmbFilename.Replace(".", "p");
                        }
                        if (uScore.Contains("_"))
                        {
                            uScore = "_" + upEmbFilename.Substring(upEmbFilename.LastIndexOf("_") + 1) + "_";
                        }
                    }
                }

                // Step_Response, Tx_Initial and Preset names depend on the DUT type. For "Add In
                // Card" they omit SSC_OFF and the extension, so serial D1, preset "P5" and capture
                // 7 end in _Preset_Interp0_d_P05_000007; other types end in
                // _Preset_SSC_OFF_Interp0_d_P05_000007 plus the extension.
                switch (CurrentTestFlow)
                {
                    case AcqTestFlow.Step_Response:

                        if(DUTType == "Add In Card")
                        {
                            return dutTypeFolder + "_BRIVATRA_StepResponse_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr;

                        }
                        else
                        {
                            return dutTypeFolder + "_BRIVATRA_StepResponse_" + sscFilter + "_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr + extension;

                        }
                    case AcqTestFlow.Tx_Initial:
                        if (DUTType == "Add In Card")
                        {
                            return dutTypeFolder + "_BRIVATRA_TxInitial_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr;

                        }
                        else
                        {
                            return dutTypeFolder + "_BRIVATRA_TxInitial_" + sscFilter + "_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr + extension;

                        }
                    case AcqTestFlow.Preset:
                        if (DUTType == "Add In Card")
                        {
                            return dutTypeFolder + "_BRIVATRA_Preset_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr;

                        }
                        else
                        {
                            return dutTypeFolder + "_BRIVATRA_Preset_" + sscFilter + "_" + interpolation + "_d_" + presetFormatted + "_" + captureIndexStr + extension;

                        }
                 
                    case AcqTestFlow.SQ:
                        return dutTypeFolder + "_BRIVATRA_TXS_" + presetFormatted + "_" + laneFormatted + "_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_" + sscFilter + uScore + interpolation + "_" + captureIndexStr + extension;
                    // The noise-waveform flows leave out lane and capture index, and the plain
                    // Noise flow also leaves out the serial number.
                    case AcqTestFlow.SQ_Noise:
                        return dutTypeFolder + "_BRIVATRA_TXS_" + presetFormatted + "_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_EmbedNoise" + extension;
                    case AcqTestFlow.SNDR_RLM:
                        return dutTypeFolder + "_BRIVATRA_SNDR_" + laneFormatted + "_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_" + captureIndexStr + extension;
                    case AcqTestFlow.SNDR_RLM_Noise:
                        return dutTypeFolder + "_BRIVATRA_SNDR_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_NoiseWaveform" + extension;
                    case AcqTestFlow.PWJ:
                        return dutTypeFolder + "_BRIVATRA_PWJ_" + laneFormatted + "_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_" + sscFilter + "_" + captureIndexStr + extension;
                    case AcqTestFlow.PWJ_Noise:
                        return dutTypeFolder + "_BRIVATRA_PWJ_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_NoiseWaveform" + extension;
                    case AcqTestFlow.TIE:
                        return dutTypeFolder + "_BRIVATRA_52UI_" + laneFormatted + "_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_" + sscFilter + "_" + captureIndexStr + extension;
                    case AcqTestFlow.TIE_Noise:
                        return dutTypeFolder + "_BRIVATRA_52UI_" + samplingRateFormatted + "GSs_" + vScale_mV + "mV_NoiseWaveform" + extension;
                    case AcqTestFlow.Noise:
                        return samplingRateFormatted + "GSs_" + vScale_mV + "mV_NoiseWaveform" + extension;
                    default:
                        throw new AppFrameworkException("Test Flow not supported");
                }

            }

            // Reached only outside workshop mode. Names are built from lane, generation and preset
            // with an empty embedding part, and SNDR_RLM is rejected here.
            string embedFileName = "";
            string vScaleSuffix = "_" + vScale_mV + "mV";

            switch (CurrentTestFlow)
            {
                case AcqTestFlow.Single:
                case AcqTestFlow.Preset:
                    return Lane + "_" + geName + "_" + presetFormatted + "_d_" + embedFileName + extension;
                case AcqTestFlow.SQ:
                case AcqTestFlow.PWJ:
                case AcqTestFlow.TIE:
                    return "SQ_" + Lane + "_" + geName + "_" + presetFormatted + vScaleSuffix + "_d_" + embedFileName + extension;
                case AcqTestFlow.SNDR_RLM:
                    throw new NotImplementedException("SNDR Acquisition is run using a seperate test item");
                case AcqTestFlow.SQ_Noise:
                case AcqTestFlow.SNDR_RLM_Noise:
                case AcqTestFlow.PWJ_Noise:
                case AcqTestFlow.TIE_Noise:
                case AcqTestFlow.Noise:
                    return "Scope_Intrinsic_Noise_" + vScale_mV + "mV" + extension;
                default:
                    throw new AppFrameworkException("Test Flow not supported");
            }
        }

        /// <summary> 
        /// Pads a value shorter than the given length with a zero before its last character
        /// </summary> 
        private static string ParamToFixedLength(string value, int length)
        {
            // Values already at or beyond the length are returned unchanged.
            if (value.Length >= length) return value;
            // Only one zero is inserted, whatever the shortfall: "P5" with length 3 gives "P05",
            // and "L1" with length 6 gives "L01", not a six-character value. An empty value makes
            // Substring(0, -1) throw.
            return value.Substring(0, value.Length - 1) + "0" + value.Last().ToString();
        }

        #endregion
    }
}
