using System;
using System.Linq;
using AppFrameWork;
using IxraTra.TestImplementation;
using System.Diagnostics;
using AppFrameWork.DebugConsole;
using System.Threading;
using System.Reflection;
using AppFrameWork.EquipmentLib;
using System.IO;

namespace PCIECEM6RxTestPlugin
{
#if false // out of the build: LoopBackStatus is built from PCIECEM6RxTestPlugin.cs
    /// <summary>
    /// Outcome of one loopback attempt. GetErrorCount uses it to pick return, retry or prompt, and
    /// RunTest uses it to choose between the measured rate and the failing value 1.
    /// </summary>
    public enum LoopBackStatus { Null, BERCompleted, LinkTrainingFail, LinktTrainingSuccess, SyncLoss, AutoSearchFail, Manual }
#endif

    /// <summary>
    /// Receiver compliance test. It loads calibrated stresses into the BERT and drives the
    /// link-training sequencer so the device enters loopback. It then measures the frame error rate
    /// and reports pass/fail with the final transmitter presets. Link state carries across tests
    /// through framework variables whose keys are built from the test tag, data rate and Sj
    /// frequency.
    /// </summary>
    public class PCIECEMComplianceTest : PCIECEMStandardCalMethod
    {
        public string BERTID = "BERT";

        public bool LoopbackSimulationMode = false;
        public bool bShortDuration = false;

        /// <summary>
        /// Most sequencer waits are written as N / SleepDivider in integer milliseconds. At 4,
        /// 12000 becomes 3000 ms and 1500 becomes 375 ms. Waits written without the divider are not
        /// scaled.
        /// </summary>
        public static int SleepDivider = 4;

        public bool IsMarginTest = false;
        public bool IsTxInitialEQ = false;
        public bool IsTxResponseEQ = false;

        public int MarginTestIteration = 0;

        public string PresetHint = "P7";
        public string FinalPPGPreset = "";
        public string FinalPPGUsePreset = "";
        public string FinalPPGPRECursor = "";
        public string FinalPPGCURSor = "";
        public string FinalPPGPOSTcursor = "";
        public string PresetChange = "P7";

        /// <summary>
        /// Pushed to the sequencer as its "SleepTime" equipment property each time the sequencer is
        /// fetched for a link-state sequence.
        /// </summary>
        public static int iQuerySleepTime = 100;


        /// <summary>
        /// "RXLeq" selects the Rx RPO file and lets DUTFinalPreset override PresetChange. Any value
        /// containing "TXINIT" (case-insensitive) sends the shorter LEQTest form that carries no
        /// change preset.
        /// </summary>
        public string TestMode = "RXLeq";

        public bool UsePowerSwitch = false;


        /// <summary>
        /// Keeps the "P7" default when DUTInitialPreset is empty.
        /// </summary>
        public void InitializePresetHint()
        {
            if (FWAppObj.GetProperty("DUTInitialPreset") != "")
            {
                PresetHint = FWAppObj.GetProperty("DUTInitialPreset");
            }
        }

        /// <summary>
        /// PPGStartPreset, or "P7" when the property is empty.
        /// </summary>
        public string PresetStart
        {
            get
            {
                if (FWAppObj.GetProperty("PPGStartPreset") != "")
                {
                    return FWAppObj.GetProperty("PPGStartPreset");
                }
                else { return "P7"; }
            }
        }

        /// <summary>
        /// True for both sequencer-driven reset modes. Those resets are done by the sequencer
        /// itself through its AUTO:RESet setting, so the external reset branches do nothing for
        /// them and the post-reset wait is skipped.
        /// </summary>
        public bool IsMP1900InternalPowerCycleUsed
        {
            get
            {
                return (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Cycle" || FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Reset");
            }
        }


        /// <summary>
        /// Loads the RPO file and programs the LEQ test sequence for the current data rate. The
        /// sequence is emitted once per equalizer revision up to the target. Gen5 writes REV3, REV4
        /// and then REV5. Gen4 and any unlisted rate write REV3 and then REV4. Gen3 writes only
        /// REV3. Gen6 writes only REV6.
        /// </summary>
        public void SetTestMode(string strTestMode)
        {
            TestMode = strTestMode;
            // Any data rate other than Gen3, Gen5 and Gen6 falls through to REV4.
            string equalizerType = "REV4";
            if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                equalizerType = "REV3";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                equalizerType = "REV5";
            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                equalizerType = "REV6";
            }


            IGenericIO oLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
            

            if (strTestMode == "RXLeq")
            {
                string strRPO = FWAppObj.GetProperty("RxRPOFile");
                if (strRPO != "")
                {
                    // The RPO file is recalled only when ".xml" appears after the first character,
                    // compared case-insensitively. An empty property or any other name leaves the
                    // sequencer's current RPO in place.
                    if (strRPO.ToLower().IndexOf(".xml") > 0)
                    {
                        oLinkSequencer.WriteCmd(":LTRaining:SEQuence:RPO:RECall \"" + strRPO + "\"");
                    }
                }
            }
            else
            {
                string strRPO = FWAppObj.GetProperty("TxEqRPOFile");
                if (strRPO != "")
                {
                    if (strRPO.ToLower().IndexOf(".xml") > 0)
                    {
                        oLinkSequencer.WriteCmd(":LTRaining:SEQuence:RPO:RECall \"" + strRPO + "\"");
                    }
                }
            }
            // The Tx-initial form sends start and hint only. Every other mode also sends the
            // change preset.
            if (!strTestMode.ToUpper().Contains("TXINIT"))
            {
                if (strTestMode == "RXLeq")
                {
                    string strDUTFinalPreset = FWAppObj.GetProperty("DUTFinalPreset");
                    if (!string.IsNullOrEmpty(strDUTFinalPreset))
                    {
                        PresetChange = strDUTFinalPreset;
                    }
                }


                // Test tags containing "Cursor" append ",SCUR" to every LEQTest command in this
                // branch.
                if (FWAppObj.GetCurrentTestTag().Contains("Cursor"))
                {
                    if (equalizerType == "REV6")
                    {
                        // REV6 takes Q-named presets, so every 'P' is replaced, for example "P7"
                        // becomes "Q7". The start preset keeps its P here, unlike the TXINIT
                        // branch.
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint.Replace("P", "Q") + "," + PresetChange.Replace("P", "Q") + ",SCUR");
                    }
                    else if (equalizerType == "REV5")
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV4 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                    }
                    else if (equalizerType == "REV4")
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                    }
                    else
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange + ",SCUR");
                    }
                }
                else
                {
                    if (equalizerType == "REV6")
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint.Replace("P", "Q") + "," + PresetChange.Replace("P", "Q"));
                    }
                    else if (equalizerType == "REV5")
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange );
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV4 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange);
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange );
                    }
                    else if (equalizerType == "REV4")
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange );
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange);
                    }
                    else
                    {
                        oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint + "," + PresetChange );
                    }
                }

            }
            else
            {
                if (equalizerType == "REV6")
                {
                    // In the TXINIT form, the start preset is converted to Q as well for REV6.
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart.Replace("P","Q") + "," + PresetHint.Replace("P","Q"));
                }
                else if (equalizerType == "REV5")
                {
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint);
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV4 " + strTestMode + "," + this.PresetStart + "," + PresetHint);
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint);
                }
                else if (equalizerType == "REV4")
                {
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:REV3 " + strTestMode + "," + this.PresetStart + "," + PresetHint );
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint);
                }
                else
                {
                    oLinkSequencer.WriteCmd(":LTR:SEQ:LEQTest:" + equalizerType + " " + strTestMode + "," + this.PresetStart + "," + PresetHint );
                }
            }
            // Records the programmed mode, for example "Gen_REV4_RXLeq_P7Start_P7Hint_P7Change".
            // The LTSSM log export uses this value as its file-name prefix.
            FWAppObj.SetVar("CurrentPCIELinkTrainingTestMode", "Gen_" + equalizerType + "_" + strTestMode + "_" + this.PresetStart + "Start_" + PresetHint + "Hint_" + PresetChange + "Change");


        }


        /// <summary>
        /// Brings the link sequencer to a stopped, disconnected state, then loads calibrated
        /// stresses into the BERT. The calibrated values are read from earlier calibration results,
        /// and a missing result throws with a message naming the calibration to run.
        /// </summary>
        public override bool Initialization()
        {


            if (EnableCharacterizationMode)
                FWAppObj.UpdateRunStats("Running: Set ISI Trace\n");
            SetFinalISITrace();

            // Link-state key, for example "Rx_Gen4_16G_SJ_100Mhz_LinkTraining". With
            // SkipLinkTrainingInitSequence "Yes" and RetrainOnSjFreqChange "False" it becomes per
            // data rate only, such as "PCIe_Gen4_16G_LinkTraining" or
            // "Tx_Link_EQ_Gen4_16G_LinkTraining". ApplyParameter, GetLoopbackCounter and RunTest
            // build the same key, so all four derivations must stay identical.
            string strLinkVar = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";

            
            string strHeader;

            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strHeader = "PCIe";
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        strLinkVar = "Tx_Link_EQ_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                    else
                    {
                        strLinkVar = strHeader + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                }
            }

            if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
            {
                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                {
                    string strInitHeader = "PCIE_Compliance";
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        strInitHeader = "PCIE_LEQ";

                    }
                    string strInitLinkParam = strInitHeader + "_LinkTraining_Init";
                    // The init prompt is shown only once per header, because the
                    // "_LinkTraining_Init" variable is set to "Done" afterwards whatever the
                    // answer.
                    if (FWAppObj.GetVar(strInitLinkParam) != "Done")
                    {
                        // Answering No marks the link as trained and returns before any BERT
                        // setup. Later calls then treat the link as ready.
                        if (FWAppObj.ShowMessage("Would you like to initialize Bert to calibrated stresses and initialize link training?", "Default Link Training", "YesNo") == "No")
                        {
                            FWAppObj.SetVar(strLinkVar, "Done");
                            return true;
                        }

                        TestEquipmentObj.Equipment oAnritsuLinkSequencer = TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                        System.Threading.Thread.Sleep(1500);
                        oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                        System.Threading.Thread.Sleep(6000);
                        System.Threading.Thread.Sleep(3000);
                    }
                    FWAppObj.SetVar(strInitLinkParam, "Done");
                }
                
                // Without the skip option the sequencer is stopped and disconnected on every
                // initialization. With it, this happens only until the link key reads "Done".
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") != "Yes")
                {
                    if (EnableCharacterizationMode)
                        FWAppObj.UpdateRunStats("Running: Init MX183000\n");

                    IGenericIO oLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");

                    oLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                    System.Threading.Thread.Sleep(1500 / SleepDivider);

                    oLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                    System.Threading.Thread.Sleep(12000 / SleepDivider);
                    oLinkSequencer.Query(":SYST:ERR?");
                    System.Threading.Thread.Sleep(200);
                }
                else
                {
                    if (FWAppObj.GetVar(strLinkVar) != "Done")
                    {
                        IGenericIO oLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                        TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                        oLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                        System.Threading.Thread.Sleep(1500);
                        oLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                        System.Threading.Thread.Sleep(12000 / SleepDivider);
                        oLinkSequencer.Query(":SYST:ERR?");
                        System.Threading.Thread.Sleep(200);
                    }
                }
            }


            // The dummy BERT library has no hardware to configure.
            if (GetBERTLib() == "DummyBertScope")
            {
                return true;
            }

            FWAppObj.UpdateRunStats("Initializing BERT settings!\n");
            // Keeps DefaultBERT false until a non-Tx run has set DefaultBERTSetting to "True" near
            // the end of this method.
            if (FWAppObj.GetVar("DefaultBERTSetting") != "True")
            {
                DefaultBERT = false;
            }
            if (EnableCharacterizationMode)
                FWAppObj.UpdateRunStats("Running: Initialize Bert\n");
            base.Initialization();

            if (EnableCharacterizationMode)
                FWAppObj.UpdateRunStats("Running: InitializeAllPresets\n");
            InitializeAllPresets();
            if (EnableCharacterizationMode)
                FWAppObj.UpdateRunStats("Running: InitializeTP1Parameter\n");
            InitializeTP1Parameter();

            if ((FWAppObj.GetProperty("DataRate") == "Gen4_16G") || (FWAppObj.GetProperty("DataRate") == "Gen5_32G") ||
                (FWAppObj.GetProperty("DataRate") == "Gen6_64G"))
            {
                try
                {
                    // The 9E+36 value is a placeholder that every successful path overwrites
                    // before use.
                    double dblDMOutputLevel = 9E+36; ;
                    if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                    {
                        double dblFinalEyeDM = double.Parse(ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "Final DM Value", ""));
                        // For Seasim, the eye-calibration DM value is mapped through the stored DM
                        // calibration before it is applied.
                        double dblCalibratedDM = CalVariableStorage.GetSetting(dblFinalEyeDM, FWAppObj.GetProperty("DataRate") + "_DMCalibration");
                        dblDMOutputLevel = dblCalibratedDM;

                    }
                    else
                    {
                        //NormalEye
                        dblDMOutputLevel = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Optimized DM Setting", ""));

                        // A final-eye DM value, when present, overrides the DMOptimization value.
                        // If it is missing, the optimized value is used.
                        try
                        {
                            dblDMOutputLevel = double.Parse(ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "Final DM Settings", ""));
                        }
                        catch (Exception)
                        {

                        }
                    }

                    FWAppObj.UpdateRunStats("DM Setting:" + dblDMOutputLevel.ToString() + "\n");
                    SetDMOutputLevel(dblDMOutputLevel, false);
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("DM Optmization must be run before this test.");
                }
                if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                {
                    double dblEH = double.Parse(ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "EH Settings", ""));
                    
                    if (EnableCharacterizationMode)
                        FWAppObj.UpdateRunStats("Running: Set Amplitude\n");
                    SetAmplitude(dblEH);

                }
                else
                {

                    //Test if it can read Amplitude from Final Eye Diagram
                    if (ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Final Eye Reached", "") == "False")
                    {
                        try
                        {

                            double dblEH = double.Parse(ReportModuleObj.ResultReport.GetResultValue("FinalEyeCalibration", "EH Settings", ""));
                            double dblSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("FinalEyeCalibration", "EW Settings", ""));

                            Thread.Sleep(500);

                            SetSjInUI_Gen6(dblSj);

                            SetAmplitude(dblEH);
                        }
                        catch (Exception)
                        {

                            throw new AppFrameworkException("Please complete Final Eye Diagram Test before running this test.");
                        }
                    }
                    else
                    {
                        try
                        {

                            double dblEH = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "Amplitude Setting", ""));
                            double dblSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue("DMOptimization", "SJ Setting", ""));

                            Thread.Sleep(500);
                            SetSjInUI_Gen6(dblSj);
                            SetAmplitude(dblEH);
                        }
                        catch (Exception)
                        {

                            throw new AppFrameworkException("Please complete Final Eye Diagram Test before running this test.");
                        }
                    }
                }

            }
            else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                // Gen3 uses the AIC or System final-eye results, chosen by DeviceType, for DM and
                // Rj instead of the Sj/amplitude path.
                AddIntrinsicBUJ();

                double dblFinalEyeDMV = 9E+36;
                double dblFinalEyeRjV = 9E+36;
                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {

                    try
                    {
                        dblFinalEyeDMV = double.Parse(ReportModuleObj.ResultReport.GetResultValue("AICFinalEyeCalibration", "DM Settings", ""));
                        dblFinalEyeRjV = double.Parse(ReportModuleObj.ResultReport.GetResultValue("AICFinalEyeCalibration", "Rj Settings", ""));

                        Thread.Sleep(500);
                    }
                    catch (Exception)
                    {

                        throw new AppFrameworkException("Please complete AIC Final Eye Diagram Test before running this test.");
                    }
                }
                else
                {
                    try
                    {
                        dblFinalEyeDMV = double.Parse(ReportModuleObj.ResultReport.GetResultValue("SystemFinalEyeCalibration", "DM Settings", ""));
                        dblFinalEyeRjV = double.Parse(ReportModuleObj.ResultReport.GetResultValue("SystemFinalEyeCalibration", "Rj Settings", ""));

                        Thread.Sleep(500);
                    }
                    catch (Exception)
                    {

                        throw new AppFrameworkException("Please complete System Final Eye Diagram Test before running this test.");
                    }
                }
                SetDMOutputLevel(dblFinalEyeDMV, false);

                ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetRjInUI(dblFinalEyeRjV);
            }

            // Only Rx runs record DefaultBERTSetting as "True". Tx EQ runs leave it unchanged.
            if ((IsTxInitialEQ || IsTxResponseEQ))
            {

            }
            else
            {
                FWAppObj.SetVar("DefaultBERTSetting", "True");
            }

            FWAppObj.UpdateRunStats("Applying Calibrated Parameters..\n");
            IBertScope oBert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

            if (GetBERTLib() == AnritsuBERT)
            {
                // Common-mode noise is enabled on module 8 port 1 at frequency 120. The calibrated
                // amplitude is applied only when CMCalibration passed. If CMCalibration did not
                // pass, the enable still happens but the instrument's current amplitude stays.
                if (FWAppObj.GetProperty("ApplyCM") == "Yes")
                {
                    if (EnableCharacterizationMode)
                        FWAppObj.UpdateRunStats("Running: Apply CM\n");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:ENABle 1");
                    ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:Frequency 120");

                    try
                    {
                        if (ReportModuleObj.ResultReport.GetResult("CMCalibration") == "True")
                        {
                            // The calibrated setting is truncated to an integer, so 12.9 is sent
                            // as 12.
                            Int32 intCMOut = (Int32)double.Parse(ReportModuleObj.ResultReport.GetResultValue("CMCalibration", "Settings", ""));
                            ((IGenericIO)(IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:AMPLitude " + intCMOut.ToString());
                        }
                    }
                    catch (Exception)
                    {
                        throw new AppFrameworkException("CM has been not calibrated. Please calibrate CM before running this test.");
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Applies the Sj frequency and the calibrated Sj amplitude for the current frequency. When
        /// a link is already held, RF adjust is switched on while Sj is changed and switched off
        /// again at the end, so the retrained link is not disturbed by the change.
        /// </summary>
        public virtual void ApplyParameter()
        {
            FWAppObj.UpdateRunStats("Applying Sj..\n");
            if (GetBERTLib() == "DummyBertScope") return;

            string strLinkVar = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";
            string strHeader;
            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strHeader = "PCIe";
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        strLinkVar = "Tx_Link_EQ_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                    else
                    {
                        strLinkVar = strHeader + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                }
            }

            IBertScope oBert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);

            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetVar(strLinkVar) == "Done")
                {
                    IGenericIO oLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                    TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                    // Turn on AD
                    FWAppObj.UpdateRunStats("Enabling RF Adjust\n");
                    Thread.Sleep(500);
                    oLinkSequencer.Query(":SYST:ERR?");
                    Thread.Sleep(500);
                    oLinkSequencer.Query(":SYSTem:EQUipment:ADJust?");
                    System.Threading.Thread.Sleep(4500 / SleepDivider);
                    // Adjust is enabled and Sj is zeroed before the new frequency is set. The
                    // adjust is turned off again near the end of this method.
                    oLinkSequencer.WriteCmd(":SYSTem:EQUipment:ADJust 1");
                    System.Threading.Thread.Sleep(3000 / SleepDivider);
                    SetSjInUI_Gen6(0);
                    System.Threading.Thread.Sleep(5000 / SleepDivider);
                }
            }

            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                // For Gen6 on the 1900 BERT, the error detector on module 5 is set to PAM4 with a
                // 32 MHz clock reference and its equalizer on.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    if (EnableCharacterizationMode)
                        FWAppObj.UpdateRunStats("Running: Set Redriver\n");
                    ((IGenericIO)oBert).WriteCmd(":UENTry:ID 1;:MODule:ID 5;:PORT:ID 1");
                    ((IGenericIO)oBert).WriteCmd(":SENSe:MODulation:TYPE PAM4");
                    ((IGenericIO)oBert).WriteCmd(":INPut:CLOCk:CRFReq 32.000000");
                    ((IGenericIO)oBert).WriteCmd(":INPut:DATA:EQUalizer:SET ON");          
                }
            }

            FWAppObj.UpdateRunStats("Set Sj Frequency..\n");
            oBert.SetSjFrequency(GetSjFrequency());
            System.Threading.Thread.Sleep(3000);
            FWAppObj.UpdateRunStats("Sj Frequency = " + GetSjFrequency().ToString("F2") + "\n");

            try
            {
                string strSjCalibration = "FinalEyeCalibration"; ;

                if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
                {
                    strSjCalibration = "SeasimFinalEyeCalibration";
                }

                // Gen3 and any Sj frequency other than SJ_100Mhz read the Sj sensitivity results,
                // keyed by "SjFrequency=<value>". Only 100 MHz on Gen4/5/6 reads the "EW Settings"
                // of the final-eye result.
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    strSjCalibration = "PCIECEMSjCalibration";
                }
                else
                {
                    if (FWAppObj.GetProperty("SjFrequency") != "SJ_100Mhz")
                    {
                        //sj setting depends on sj sensitivity test
                        strSjCalibration = "PCIECEMSjCalibration";
                    }
                }

                try
                {
                    if ((FWAppObj.GetProperty("DataRate") == "Gen4_16G") && (FWAppObj.GetProperty("SjFrequency") == "SJ_100Mhz"))
                    {
                        double dblSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strSjCalibration, "EW Settings", ""));
                        FWAppObj.UpdateRunStats("Applying Sj..\n");
                        FWAppObj.UpdateRunStats("Sj = " + dblSj.ToString("F4") + "UI\n");
                        SetSjInUI_Gen6(dblSj);
                    }
                    else if ((FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G") && (FWAppObj.GetProperty("SjFrequency") == "SJ_100Mhz"))
                    {
                        double dblSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strSjCalibration, "EW Settings", ""));
                        FWAppObj.UpdateRunStats("Applying Sj..\n");
                        FWAppObj.UpdateRunStats("Sj = " + dblSj.ToString("F4") + "UI\n");
                        SetSjInUI_Gen6(dblSj);
                    }
                    else
                    {
                        double dblSj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strSjCalibration, "Settings", "SjFrequency=" + FWAppObj.GetProperty("SjFrequency")));
                        FWAppObj.UpdateRunStats("Applying Sj..\n");
                        FWAppObj.UpdateRunStats("Sj = " + dblSj.ToString("F4") + "UI\n");
                        SetSjInUI_Gen6(dblSj);
                    }

                }
                catch (Exception)
                {

                    throw new AppFrameworkException("Sj parameter cannot be found. please complete all calibrations before this running this step/");
                }


            }
            catch (Exception)
            {
                throw new AppFrameworkException("Error in getting sj for " + FWAppObj.GetProperty("SjFrequency") + ". Please Run Sj calibration prior to this.");
            }
            if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
            {
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                {
                    if (FWAppObj.GetVar(strLinkVar) == "Done")
                    {
                        if (EnableCharacterizationMode)
                            FWAppObj.UpdateRunStats("Running: set Adjust 0\n");
                        IGenericIO oAnritsuLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                        TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                        oAnritsuLinkSequencer.Query(":SYST:ERR?");
                        Thread.Sleep(500);
                        oAnritsuLinkSequencer.WriteCmd(":SYSTem:EQUipment:ADJust 0");
                        System.Threading.Thread.Sleep(3000 / SleepDivider);
                        oAnritsuLinkSequencer.Query(":SYST:ERR?");
                    }
                }
            }
            

        }

        public bool InitializeLinkTraining()
        {
            return true;
        }

        public bool EndLinkTraining()
        {
            return true;
        }

        public void SetFinalPPGPreset()
        {
            
        }

        /// <summary>
        /// Trains the link into loopback, then runs a short BER check followed by the full FBER
        /// measurement. Returns the frame error rate with status BERCompleted. Returns -1 with
        /// LinkTrainingFail or SyncLoss. Returns 0 with LinktTrainingSuccess for Tx EQ runs, which
        /// skip the measurement. In simulation mode it returns 0 and BERCompleted immediately.
        /// </summary>
        public double GetLoopbackCounter(ref LoopBackStatus loopBackStatus)
        {

            if (LoopbackSimulationMode)
            {
                loopBackStatus = LoopBackStatus.BERCompleted;
                return 0;
            }
            IGenericIO oAnritsuLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
            TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

            bool bException = false;
            string strLinkVar = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";

            string strHeader;

            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strHeader = "PCIe";
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        strLinkVar = "Tx_Link_EQ_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                    else
                    {
                        strLinkVar = strHeader + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                }
            }


            try
            {
                // The full sequencer bring-up runs on every call unless the skip option is set. It
                // takes over 25 s at SleepDivider 4, mostly the 70000 ms wait after CONNECT.
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") != "Yes")
                {
                    try
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                        System.Threading.Thread.Sleep(1500);
                        System.Threading.Thread.Sleep(1500 / SleepDivider);
                        oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                        System.Threading.Thread.Sleep(12000 / SleepDivider);
                        oAnritsuLinkSequencer.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                        System.Threading.Thread.Sleep(6500 / SleepDivider);
                        oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                        System.Threading.Thread.Sleep(500 / SleepDivider);
                    }
                    catch (Exception)
                    {
                        throw new AppFrameworkException("Error in initializing PCIE Link Sequencer. Please make sure that the Link Sequencer GUI is loaded.");
                    }

                    System.Threading.Thread.Sleep(2000 / SleepDivider);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    oAnritsuLinkSequencer.WriteCmd(":SYSTem:EQUipment:SEARch:STARt");
                    System.Threading.Thread.Sleep(6000 / SleepDivider);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    System.Threading.Thread.Sleep(500 / SleepDivider);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    System.Threading.Thread.Sleep(500 / SleepDivider);
                    oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:CONNECT");
                    System.Threading.Thread.Sleep(70000 / SleepDivider);
                    // An add-in card is trained with the sequencer as the END device. Any other
                    // device type makes it ROOT. SSC is configured only for Rx runs on add-in
                    // cards.
                    if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:DUT END");
                        if ((IsTxInitialEQ || IsTxResponseEQ))
                        {

                        }
                        else
                        {
                            System.Threading.Thread.Sleep(2000 / SleepDivider);
                            if (FWAppObj.GetProperty("EnableSSC") == "True")
                            {                                
                                FWAppObj.UpdateRunStats("Enabling rSSC\n");
                                
                                IBertScope oBertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment("BERT");
                                ((IGenericIO)oBertScope).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
                                ((IGenericIO)oBertScope).WriteCmd(":OUTPut:RCLock:SSC:SET ON");
                                System.Threading.Thread.Sleep(500 / SleepDivider);                                
                                int intDev = int.Parse(FWAppObj.GetProperty("SSCDeviation"));
                                ((IGenericIO)oBertScope).WriteCmd(":OUTPut:RCLock:SSC:DEViation " + intDev.ToString());
                            }
                            else
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:SSC OFF");
                            }
                        }

                    }
                    else
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:DUT ROOT");
                    }

                    System.Threading.Thread.Sleep(2000 / SleepDivider);
                    System.Threading.Thread.Sleep(200);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");

                    System.Threading.Thread.Sleep(3000 / SleepDivider);

                    // ROOT is sent a second time for systems after the settle waits.
                    if (FWAppObj.GetProperty("DeviceType") != "Add In Card")
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:DUT ROOT");
                        System.Threading.Thread.Sleep(5000 / SleepDivider);
                        oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    }

                    // Enter PCIE Link Training
                    System.Threading.Thread.Sleep(2500 / SleepDivider);

                    System.Threading.Thread.Sleep(10000 / SleepDivider);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    System.Threading.Thread.Sleep(1000 / SleepDivider);
                    oAnritsuLinkSequencer.WriteCmd(":DISPlay:MEASure:CHANge SEQUENCE");
                    System.Threading.Thread.Sleep(1500 / SleepDivider);
                }
                else
                {
                    if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") != "No")
                    {
                        if (FWAppObj.GetVar(strLinkVar) != "Done")
                        {
                            oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                            System.Threading.Thread.Sleep(1500);
                            oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                            System.Threading.Thread.Sleep(12000 / SleepDivider);
                            System.Threading.Thread.Sleep(1500 / SleepDivider);
                            oAnritsuLinkSequencer.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                            System.Threading.Thread.Sleep(6500 / SleepDivider);
                            oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                            System.Threading.Thread.Sleep(500);
                            oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                            System.Threading.Thread.Sleep(500 / SleepDivider);
                            oAnritsuLinkSequencer.WriteCmd(":SYSTem:EQUipment:SEARch:STARt");
                            System.Threading.Thread.Sleep(6000 / SleepDivider);
                            oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:CONNECT");
                            // Gen5 and Gen6 add 60000 / SleepDivider ms to the post-CONNECT wait,
                            // 15 s at divider 4.
                            if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                            {
                                System.Threading.Thread.Sleep(60000 / SleepDivider);
                            }
                            System.Threading.Thread.Sleep(70000 / SleepDivider);
                            if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:DUT END");
                                if ((IsTxInitialEQ || IsTxResponseEQ))
                                {

                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(2000 / SleepDivider);
                                    if (FWAppObj.GetProperty("EnableSSC") == "True")
                                    {
                                        FWAppObj.UpdateRunStats("Enabling rSSC\n");
                                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:SSC ON");
                                        System.Threading.Thread.Sleep(500 / SleepDivider);
                                        int intDev = int.Parse(FWAppObj.GetProperty("SSCDeviation"));
                                        IBertScope oBertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment("BERT");
                                        ((IGenericIO)oBertScope).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
                                        ((IGenericIO)oBertScope).WriteCmd(":OUTPut:RCLock:SSC:DEViation " + intDev.ToString());
                                    }
                                    else
                                    {
                                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:SSC OFF");
                                    }
                                }
                            }
                            else
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:DUT ROOT");
                            }
                            System.Threading.Thread.Sleep(2000 / SleepDivider);
                            System.Threading.Thread.Sleep(10000 / SleepDivider);
                            oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                            System.Threading.Thread.Sleep(1000 / SleepDivider);
                            oAnritsuLinkSequencer.WriteCmd(":DISPlay:MEASure:CHANge SEQUENCE");
                            System.Threading.Thread.Sleep(1500 / SleepDivider);
                        }
                    }
                    System.Threading.Thread.Sleep(3000 / SleepDivider);
                }

                string strLinkSpecification = "REV4";
                if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    strLinkSpecification = "REV3";
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    strLinkSpecification = "REV5";
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    strLinkSpecification = "REV6";
                }

                string strLinkTrainingVar = FWAppObj.GetVar(strLinkVar);
                string strLinkScopeInitializeForTXEQResponse = FWAppObj.GetVar("ScopeInitializeForTXEQResponse");
                // Reset mode and timing are sent only when the link will be retrained. AUTO:RESet
                // OFF is written first, so "None" or an external reset mode leaves the sequencer
                // reset disabled.
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") != "Yes" || (FWAppObj.GetVar(strLinkVar) != "Done"))
                {
                    oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:RESet OFF");
                    if (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Cycle")
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:RESet PCYCle");
                        // A missing or unparsable PowerCycleOffTime falls back to 3 s, and the
                        // fallback is logged. The same fallback rule applies to the other reset
                        // and wait times below.
                        double dblOffTime = 3;
                        try
                        {
                            dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerCycleOffTime"));
                        }
                        catch (Exception)
                        {
                            FWAppObj.UpdateRunStats("Error in Setting recycle time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                        }

                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:PCYCle:TIME " + dblOffTime.ToString("F2"));
                        
                    }
                    else if (FWAppObj.GetProperty("AutoDUTReset") == "Internal Power Reset")
                    {
                         double dblOffTime = 3;
                         oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:RESet RESet");
                        try
                        {
                            dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerResetOffTime"));
                        }
                        catch (Exception)
                        {
                            FWAppObj.UpdateRunStats("Error in Setting reset time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                        }

                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:PRESet:TIME " + dblOffTime.ToString("F2"));
                        
                    } 

                    double dblWaitTime = 2;
                    try
                    {
                        dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                    }
                    catch (Exception)
                    {
                        FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                    }
                    oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:AUTO:AWAit:TIME " + dblWaitTime.ToString("F2"));
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                }

                // With a non-default sequencer, the first call for a key clears its "Done" state,
                // so the link trains at least once. The finally block then sets
                // "FirstDefault<key>", so later calls keep the state.
                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                {
                    if (FWAppObj.GetVar("FirstDefault" + strLinkVar) == "")
                    {
                        FWAppObj.SetVar(strLinkVar, "");
                    }
                }

                // Tx EQ runs always reprogram the test mode, and Rx runs reprogram it only when
                // the link is untrained. The specification itself is rewritten only when
                // untrained.
                if ((FWAppObj.GetVar(strLinkVar) != "Done" || IsTxInitialEQ) || IsTxResponseEQ)
                {
                    if (FWAppObj.GetVar(strLinkVar) != "Done")
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:SPECification " + strLinkSpecification);
                        System.Threading.Thread.Sleep(15000 / SleepDivider);
                        oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    }

                    //Set Test Mode 
                    if (FWAppObj.GetVar("LinkTrainingRetrials") == "0")
                    {
                        SetTestMode(TestMode);
                    }
                }


                // Unskipped and Tx EQ runs reset the DUT and START training here. The skipped-init
                // path below restarts only what is needed, with margin iterations after the first
                // reusing the trained link.
                if ((FWAppObj.GetProperty("SkipLinkTrainingInitSequence") != "Yes" || IsTxInitialEQ) || IsTxResponseEQ)
                {
                    if (!UsePowerSwitch)
                    {
                        if (FWAppObj.GetProperty("LinkSimuation") == "True")
                        {
                            string strMP1900SimipaddrVar = FWAppObj.GetProperty("LinkSimulationMP1900IPAddress");
                            GenericVISA oMP1900LinkSim = new GenericVISA();
                            oMP1900LinkSim.EquipmentName = "SIM1900";
                            oMP1900LinkSim.SetResourceName(strMP1900SimipaddrVar);

                            oMP1900LinkSim.WriteCmd(":LTRaining:SEQuence:STOP");
                            System.Threading.Thread.Sleep(3000);
                            oMP1900LinkSim.WriteCmd(":LTRaining:SEQuence:START");
                            System.Threading.Thread.Sleep(3000);

                            
                        }
                        else
                        {
                            if (FWAppObj.GetProperty("PromptBeforeEQTraining") == "True" && FWAppObj.GetProperty("AutoDUTReset") =="None" )
                            {
                                if (FWAppObj.ShowMessage("Please reset the DUT and ensure that the DUT is ready for Link Training and then Click Yes to continue or No to quit test immediately", "Link Training", "YesNo") == "No")
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test");
                                }
                            }
                        }
                    }
                    else
                    {
                        if (IsMP1900InternalPowerCycleUsed)
                        {
                        }
                        else if (FWAppObj.GetProperty("AutoDUTReset") == "IP Power Switch")
                        {
                            string strOFFLink = "http://192.168.0.94/outlet?1=OFF";
                            string strONLink = "http://192.168.0.94/outlet?1=ON";

                            Process.Start(strOFFLink);
                            System.Threading.Thread.Sleep(3000);
                            Process.Start(strONLink);
                            System.Threading.Thread.Sleep(3000);
                        }
                        else if (FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1 Cycle")
                        {
                            TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POff");
                            double dblOffTime = 3;
                            try
                            {
                                dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerCycleOffTime"));
                            }
                            catch (Exception)
                            {
                                FWAppObj.UpdateRunStats("Error in Setting recycle time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                            }
                            // The value is converted from seconds to milliseconds with truncation,
                            // so 2.5 s gives 2500 ms.
                            System.Threading.Thread.Sleep((int)(dblOffTime * 1000));
                            TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POn");
                            double dblWaitTime = 3;
                            try
                            {
                                dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                            }
                            catch (Exception)
                            {
                                FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                            }
                            System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                        }
                        else if (FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1 Reset")
                        {
                            // Reset mode powers on, waits the off time, then pulses PReset. This
                            // is unlike cycle mode, which powers off first.
                            TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POn");
                            double dblOffTime = 3;
                            try
                            {
                                dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerCycleOffTime"));
                            }
                            catch (Exception)
                            {
                                FWAppObj.UpdateRunStats("Error in Setting recycle time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                            }
                            System.Threading.Thread.Sleep((int)(dblOffTime * 1000));
                            TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("PReset");
                            double dblWaitTime = 3;
                            try
                            {
                                dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                            }
                            catch (Exception)
                            {
                                FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                            }
                            System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                        }
                        else if (FWAppObj.GetProperty("AutoDUTReset") == "Custom Executable")
                        {
                            string strFieldCommand = FWAppObj.GetProperty("AutoResetField");
                            // A nonexistent path skips the executable silently, but the
                            // link-training wait still runs. The call blocks until the executable
                            // exits.
                            if (File.Exists(strFieldCommand))
                            {
                                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                                start.FileName = strFieldCommand;          // Specify exe name.
                                Process oProcess = System.Diagnostics.Process.Start(start);
                                oProcess.WaitForExit();
                            }

                            
                            double dblWaitTime = 3;
                            try
                            {
                                dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                            }
                            catch (Exception)
                            {
                                FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                            }
                            System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                        }

                    }
                    double dblPostWaitTime = 2;
                    try
                    {
                        dblPostWaitTime = Double.Parse(FWAppObj.GetProperty("PostResetWaitTime"));
                    }
                    catch (Exception)
                    {

                        FWAppObj.UpdateRunStats("Default Post Reset Wait time  to " + dblPostWaitTime.ToString("F2") + " s\n");
                    }
                    // In this branch the post-reset wait applies only to external reset methods.
                    // The skipped-init branch below always waits.
                    if (UsePowerSwitch && !IsMP1900InternalPowerCycleUsed)
                    {
                        System.Threading.Thread.Sleep((int)(dblPostWaitTime * 1000));
                    }

                    // For Tx response EQ, the scope is armed for a single acquisition before START
                    // so it captures the training exchange.
                    if (IsTxResponseEQ)
                    {
                        IOscilloscope oScope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope");
                        oScope.RunSingleWithoutWait();
                        System.Threading.Thread.Sleep(1000);
                    }

                    // Previous final presets are cleared before START, so a failed training cannot
                    // report stale values.
                    FinalPPGPreset = "";
                    FinalPPGUsePreset = "";
                    FinalPPGPRECursor = "";
                    FinalPPGCURSor = "";
                    FinalPPGPOSTcursor = "";

                    oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:START");
                    System.Threading.Thread.Sleep(2000);
                }
                else
                {
                    if ((FWAppObj.GetVar(strLinkVar) != "Done" || IsTxInitialEQ) || IsTxResponseEQ)
                    {
                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                        System.Threading.Thread.Sleep(2000);

                        if (!UsePowerSwitch)
                        {
                            if (FWAppObj.GetProperty("PromptBeforeEQTraining") == "True" && FWAppObj.GetProperty("AutoDUTReset") =="None" )
                            {
                                if (FWAppObj.ShowMessage("Please reset the DUT and ensure that the DUT is ready for Link Training.\nVerify that 100 MHz is output from the DUT if the DUT is system and then Click Yes to continue or No to quit test immediately", "Link Training", "YesNo") == "No")
                                {
                                    throw new AppFrameworkUserStopException("User has cancelled the test");
                                }
                            }
                        }
                        else
                        {
                            if (IsMP1900InternalPowerCycleUsed)
                            {
                            }
                            else if (FWAppObj.GetProperty("AutoDUTReset") == "IP Power Switch")
                            {
                                string strOFFLink = "http://192.168.0.94/outlet?1=OFF";
                                string strONLink = "http://192.168.0.94/outlet?1=ON";
                                Process.Start(strOFFLink);
                                System.Threading.Thread.Sleep(3000);
                                Process.Start(strONLink);
                                System.Threading.Thread.Sleep(2000);
                            }
                            else if (FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1 Cycle")
                            {
                                TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POff");
                                double dblOffTime = 3;
                                try
                                {
                                    dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerCycleOffTime"));
                                }
                                catch (Exception)
                                {
                                    FWAppObj.UpdateRunStats("Error in Setting recycle time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                                }
                                System.Threading.Thread.Sleep((int)(dblOffTime * 1000));
                                TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POn");
                                double dblWaitTime = 3;
                                try
                                {
                                    dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                                }
                                catch (Exception)
                                {
                                    FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                                }
                                System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                            }
                            else if (FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1 Reset")
                            {
                                TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("POn");
                                double dblOffTime = 3;
                                try
                                {
                                    dblOffTime = Double.Parse(FWAppObj.GetProperty("PowerCycleOffTime"));
                                }
                                catch (Exception)
                                {
                                    FWAppObj.UpdateRunStats("Error in Setting recycle time. Default to " + dblOffTime.ToString("F2") + " seconds.\n");
                                }
                                System.Threading.Thread.Sleep((int)(dblOffTime * 1000));
                                TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("PReset");
                                double dblWaitTime = 3;
                                try
                                {
                                    dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                                }
                                catch (Exception)
                                {
                                    FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                                }
                                System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                            }
                            else if (FWAppObj.GetProperty("AutoDUTReset") == "Custom Executable")
                            {
                                string strFieldCommand = FWAppObj.GetProperty("AutoResetField");
                                if (File.Exists(strFieldCommand))
                                {
                                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                                    start.FileName = strFieldCommand;          // Specify exe name.
                                    Process oProcess = System.Diagnostics.Process.Start(start);
                                    oProcess.WaitForExit();
                                }
                                double dblWaitTime = 3;
                                try
                                {
                                    dblWaitTime = Double.Parse(FWAppObj.GetProperty("LinkTrainingWaitTime"));
                                }
                                catch (Exception)
                                {
                                    FWAppObj.UpdateRunStats("Default Link Training Wait time to " + dblWaitTime.ToString("F2") + " seconds.\n");
                                }
                                System.Threading.Thread.Sleep((int)(dblWaitTime * 1000));
                            }
                        }
                        double dblPostWaitTime = 2;
                        try
                        {
                            dblPostWaitTime = Double.Parse(FWAppObj.GetProperty("PostResetWaitTime"));
                        }
                        catch (Exception)
                        {

                            FWAppObj.UpdateRunStats("Default Post Reset Wait time  to " + dblPostWaitTime.ToString("F2") + " s\n");
                        }
                        System.Threading.Thread.Sleep((int)(dblPostWaitTime * 1000));

                        FinalPPGPreset = "";
                        FinalPPGUsePreset = "";
                        FinalPPGPRECursor = "";
                        FinalPPGCURSor = "";
                        FinalPPGPOSTcursor = "";

                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:START");
                        System.Threading.Thread.Sleep(2000);
                    }
                    else
                    {
                        // A margin test sends START only on its first iteration and keeps the link
                        // for later iterations. A non-margin test sends START twice in a row.
                        if (!IsMarginTest || IsMarginTest && MarginTestIteration == 1)
                        {
                            FinalPPGPreset = "";
                            FinalPPGUsePreset = "";
                            FinalPPGPRECursor = "";
                            FinalPPGCURSor = "";
                            FinalPPGPOSTcursor = "";

                            oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:START");
                        }
                        if(!IsMarginTest)
                             oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:START");
                        System.Threading.Thread.Sleep(2000);

                    }


                }
                DebugConsole.FWDebug.PrintLine("Checking LinK Training Sequencer State");
                string strQuery = oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:STATe?");

                // The polling interval is 2.5 s, and the timeout comes from
                // LinkNegotiationTimeWait. A missing, invalid or non-positive timeout becomes 20
                // s. At the default, state is read about 9 times before giving up. The loop is
                // capped at 60 polls, or 150 s.
                double dblTime = 0;
                double dblLinkNegotiationTimeMax = 0;

                try
                {
                    dblLinkNegotiationTimeMax = double.Parse(FWAppObj.GetProperty("LinkNegotiationTimeWait"));
                }
                catch (Exception)
                {
                }

                if (dblLinkNegotiationTimeMax <= 0)
                {
                    dblLinkNegotiationTimeMax = 20;
                }

                DebugConsole.FWDebug.PrintLine("Link Negotiation Time Wait: " + dblLinkNegotiationTimeMax.ToString() + "s");
                for (int intCount = 0; intCount < 60; intCount++)
                {
                    if (dblTime >= dblLinkNegotiationTimeMax)
                    {
                        break;
                    }

                    // State "2" is treated as trained, and the final presets are read once at that
                    // point. They are not read for Tx EQ runs or margin iterations after the
                    // first, so those keep earlier values.
                    if (strQuery.ToUpper().Trim() == "2")
                    {
                        if (!(IsMarginTest || IsTxInitialEQ || IsTxResponseEQ) || IsMarginTest && MarginTestIteration == 1)
                        {
                           FinalPPGUsePreset =   oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:Result? UPReset");
                           FinalPPGPreset =  oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:Result? TXPReset");
                           FinalPPGPRECursor =   oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:Result? PRECursor");
                           FinalPPGCURSor = oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:Result? CURSor");
                           FinalPPGPOSTcursor =   oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:Result? POSTcursor");
                        }

                        if (FWAppObj.GetProperty("LogLinkTraining") == "True")
                        {
                            oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:LTSSm:LOG:STARt");
                            System.Threading.Thread.Sleep(5000);
                            String strTagnow = FWAppObj.GetVar("CurrentPCIELinkTrainingTestMode");
                            // The format uses a 12-hour clock. Colons become dashes and the space
                            // an underscore so the value can be part of a file name.
                            String strDateTimeNow = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss").Replace(":", "-").Replace(" ", "_");
                            oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:LTSSm:LOG:EXPort \"C:\\PCIe_LTSSM_LOG\\" + strTagnow + "_" + strDateTimeNow + "\"");
                        }

                        break;
                    }

                    System.Threading.Thread.Sleep(2500);
                    strQuery = oAnritsuLinkSequencer.Query(":LTRaining:SEQuence:STATe?");
                    dblTime = dblTime + 2.5;
                }

                // Tx EQ runs end at training. They skip the BER measurement entirely.
                if (IsTxInitialEQ || IsTxResponseEQ)
                {
                    if (strQuery.ToUpper().Trim() == "2")
                    {
                        DebugConsole.FWDebug.PrintLine("Preset request completed");
                        loopBackStatus = LoopBackStatus.LinktTrainingSuccess;
                        return 0.0;
                    }

                    loopBackStatus = LoopBackStatus.LinkTrainingFail;
                    return -1;
                }


                System.Threading.Thread.Sleep(500);

                if (strQuery.ToUpper().Trim() != "2")
                {
                    loopBackStatus = LoopBackStatus.LinkTrainingFail;
                    return -1;
                }

                // Get the number of seconds for accumulating the error count
                double dblAccumSecs = 63;
                try
                {
                    // A margin-search tag sets IsMarginTest permanently for this object, which
                    // also changes START and preset handling on later calls.
                    if (FWAppObj.GetCurrentTestTag().Contains("SjMarginSearchTest"))
                    {
                        IsMarginTest = true;
                    }
                    if (!IsMarginTest)
                    {
                        dblAccumSecs = double.Parse(FWAppObj.GetProperty("ComplianceBERMeasurementTime"));
                    }
                    else
                    {
                        dblAccumSecs = double.Parse(FWAppObj.GetProperty("MarginTestMeasurementTime"));
                    }

                    // Tx EQ runs use 5 s. They return before measuring, so this value only matters
                    // if that return is removed.
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        dblAccumSecs = 5;
                    }

                }
                catch (Exception)
                {
                    // Any parse failure of the time properties lands here, including a non-numeric
                    // margin time.
                    throw new AppFrameworkException("Error: user has key in invalid input for Compliance/Margin BER Measurement Time. Example format should be 1E-12");
                }

                if (bShortDuration)
                {
                    dblAccumSecs = double.Parse(FWAppObj.GetProperty("ShortMarginTestDuration"));
                }
                // The time is truncated to whole seconds with a minimum of 1, so 0.4 gives 1 and
                // 63.9 gives 63.
                int intAccumSecs = (int)dblAccumSecs;
                if (intAccumSecs < 1)
                {
                    intAccumSecs = 1;
                }

                // Reset the error counter and wait a little bit
                oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:MODE SING");
                System.Threading.Thread.Sleep(1500 / SleepDivider);

                int intRetry = 1;
                try
                {
                    intRetry = (int.Parse(FWAppObj.GetVar("PCIEMarginIter")));
                }
                catch (Exception)
                {
                }





                // The short validation run is skipped when failed trainings are ignored, and on
                // margin retries after the first (PCIEMarginIter > 1). A missing or invalid
                // PCIEMarginIter counts as 1.
                if (FWAppObj.GetProperty("IgnoreFailedLinkTraining") == "False")
                {
                    if (IsMarginTest && intRetry > 1)
                    {
                    }
                    else
                    {
                        // A 5 s validation run checks that the error counter reads a number. On
                        // the first pass an unreadable count retries silently. Later failures ask
                        // Retry, Ignore or Abort, and the fifth failure throws.
                        for (int intErrors = 0; intErrors < 5; intErrors++)
                        {
                            // Reset the error counter and wait a little bit
                            oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:TIMe 5");
                            System.Threading.Thread.Sleep(1500 / SleepDivider);
                            oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                            System.Threading.Thread.Sleep(1500 / SleepDivider);
                            // Auto search runs once per test condition. The flag is set even after
                            // a manual prompt, so the search is not repeated.
                            if (FWAppObj.GetVar("RxTest" + FWAppObj.GetCurrentTestCondition() + "AutoSearchDone") != "True")
                            {
                                if (FWAppObj.GetProperty("BERAutoSearch") == "Auto")
                                {
                                    if (!SetAutoSearh(oAnritsuLinkSequencer))
                                    {
                                        FWAppObj.ShowMessage("Error Perform Auto Search. Please check connection and try again", "Error Auto Search", "OK");
                                        throw new AppFrameworkUserStopException("User has stopped the test");
                                    }
                                }
                                else if (FWAppObj.GetProperty("BERAutoSearch") == "Manual")
                                {
                                    FWAppObj.ShowMessage("Please perform Auto Search Delay, CTLE, Vth from MP1900/MX18300, Click OK after complete to continue BER Test.", "Auto Search", "OK");
                                }
                                FWAppObj.SetVar("RxTest" + FWAppObj.GetCurrentTestCondition() + "AutoSearchDone", "True");
                            }



                            FWAppObj.UpdateRunStats("Running short test to validate if Loopback is working...\n");
                            System.Threading.Thread.Sleep(500);
                            oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:STARt");
                            System.Threading.Thread.Sleep(2500 / SleepDivider);
                            oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                            System.Threading.Thread.Sleep(1000 / SleepDivider);
                            System.Threading.Thread.Sleep(1500);

                            // Wait till the dual measurement is done
                            for (int intCount = 0; intCount < (7); intCount++)
                            {
                                string strState = oAnritsuLinkSequencer.Query(":SENSe:MEASure:BER:STATe?");
                                System.Threading.Thread.Sleep(2000);
                                if (strState.Trim().Replace("\"", "") == "0")
                                {
                                    break;
                                }
                            }
                            System.Threading.Thread.Sleep(2000);
                            string strErrorMeas = oAnritsuLinkSequencer.Query(":CALCulate:DATA:EALarm? \"BITS\"").Replace("\"", "");
                            bool bOk = true;
                            try
                            {
                                double dblTest = double.Parse(strErrorMeas);
                            }
                            catch (Exception)
                            {
                                if (intErrors == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    bOk = false;
                                }
                            }
                            if (bOk)
                            {
                                break;  // The measurement was successful
                            }

                            if (intErrors >= 4)
                            {
                                throw new AppFrameworkUserStopException("Error counter is not able to read loopback data after 4 trials. Test will exit now");
                            }
                            else
                            {
                                string strInputVar = FWAppObj.ShowMessage("Sync Loss / Clock Loss occurred. These may be caused by stress conditions.\nPlease click Ignore to continue the test. If you want to try BER measurement again, please click Retry or Abort to quit test immediately\n", "Enable Loopback", "AbortRetryIgnore");

                                if (strInputVar == "Retry")
                                {
                                    // Just continue
                                }
                                else if (strInputVar == "Ignore")
                                {
                                    // Ignore counter... just break the loop
                                    break;
                                }
                                else
                                {
                                    throw new AppFrameworkUserStopException("Test is cancelled.");
                                }
                            }
                        }
                    }
                }

                // With the skip option on margin retries, the previous measurement time stays
                // programmed.
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes" && (IsMarginTest && intRetry > 1))
                {
                }
                else
                {
                    System.Threading.Thread.Sleep(500);
                    oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:TIMe " + intAccumSecs.ToString());
                    System.Threading.Thread.Sleep(1500 / SleepDivider);
                    oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                    System.Threading.Thread.Sleep(1500);
                }

                FWAppObj.UpdateRunStats("Running BER: " + intAccumSecs.ToString("F2") + "s\n");

                oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:STARt");
                System.Threading.Thread.Sleep(2500 / SleepDivider);
                oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                System.Threading.Thread.Sleep(1000);

                if (intAccumSecs < 1)
                {
                    intAccumSecs = 1;
                }

                // Polls every 2 s for up to intAccumSecs + 4 polls. For example, 63 s allows up to
                // 134 s before reading the result regardless of state.
                for (int intCount = 0; intCount < (intAccumSecs + 4); intCount++)
                {
                    string strState = oAnritsuLinkSequencer.Query(":SENSe:MEASure:BER:STATe?");
                    System.Threading.Thread.Sleep(2000);
                    if (strState.Trim().Replace("\"", "") == "0")
                    {
                        break;
                    }
                }

                FWAppObj.UpdateRunStats("BER completed\n");

                double dblFrameError = -1;
                try
                {
                    // "---" means the detector has no valid rate, which is reported as SyncLoss. A
                    // non-numeric result otherwise keeps -1 and is also reported as SyncLoss.
                    if (oAnritsuLinkSequencer.Query(":CALCulate:DATA:EALarm? \"FBER\"").Replace("\"", "").Trim().Contains("---"))
                    {
                        loopBackStatus = LoopBackStatus.SyncLoss;
                        return dblFrameError;
                    }

                    dblFrameError = double.Parse(oAnritsuLinkSequencer.Query(":CALCulate:DATA:EALarm? \"FBER\"").Replace("\"", "").Trim());


                }
                catch (Exception)
                {
                    loopBackStatus = LoopBackStatus.SyncLoss;
                    return dblFrameError;
                }
                loopBackStatus = LoopBackStatus.BERCompleted;
                return dblFrameError;

            }
            catch (AppFrameworkUserStopException ex)
            {
                DebugConsole.FWDebug.PrintLine("User has cancelled test");
                bException = true;
                throw ex;
            }
            catch (Exception ex)
            {
                // Exceptions whose message contains "Simulation" are swallowed, and execution
                // falls through to the final -1 return with BERCompleted.
                bException = true;
                if (ex.Message.Contains("Simulation"))
                {
                }
                else
                {
                    DebugConsole.FWDebug.PrintLine("error in entering loopback.\n" + ex.Message);
                    throw new AppFrameworkException(ex.Message);
                }
            }
            finally
            {
                // This runs on success, failure and cancel alike. With the skip option the key is
                // marked "Done" even after a failed training, so later calls reuse the link
                // instead of reinitializing.
                DebugConsole.FWDebug.PrintLine("Error Counter Done");
                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                {
                    FWAppObj.SetVar(strLinkVar, "Done");
                }

                FWAppObj.SetVar("FirstDefault" + strLinkVar, "Done");

                if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") != "No")
                {
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                    }
                    else
                    {
                        // For Rx runs the sequencer is torn down after each call when init is not
                        // skipped, or after any exception.
                        if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") != "Yes" | bException)
                        {
                            if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                                System.Threading.Thread.Sleep(1500);
                                oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                                System.Threading.Thread.Sleep(12000 / SleepDivider);
                                oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                                System.Threading.Thread.Sleep(1500 / SleepDivider);
                                System.Threading.Thread.Sleep(1500 / SleepDivider);

                                System.Threading.Thread.Sleep(1500);
                                oAnritsuLinkSequencer.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                                System.Threading.Thread.Sleep(6500 / SleepDivider);
                                oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }
            }

            loopBackStatus = LoopBackStatus.BERCompleted;
            return -1.0;
        }

        /// <summary>
        /// Picks the CTLE value for a preset from a comma list of exactly 10 entries, with "P7"
        /// selecting index 7. A single value without commas is returned unchanged. Any other count
        /// returns "0" after a message. A bad preset name or an index past 9 returns "0" through
        /// the catch.
        /// </summary>
        public string ProcessLinkTrainingCTLE(string CTLE, string CurrentPreset)
        {
            try
            {
                if (CTLE.IndexOf(",") == -1)
                {
                    return CTLE;
                }
                string[] strCTLEValues = CTLE.Split(new char[] { ',' });
                if (strCTLEValues.Length == 10)
                {
                    int intPr = int.Parse(CurrentPreset.Replace("P", ""));
                    return strCTLEValues[intPr];
                }
                else
                {
                    FWAppObj.ShowMessage("You need to set 10 CTLE for each preset", "Error CTLE", "OK");
                    return "0";

                }
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Runs the detector's auto search on Gen6 with the 1900 BERT, trying up to 3 times. State
        /// is polled every 5 s. "0" is checked first, so any reply containing 0 counts as done. A
        /// reply with "-1" prompts Retry (next attempt), Ignore (stop) or Abort (throw). Any reply
        /// with neither 0 nor 1 stops searching. For the 1900 library it returns false after three
        /// Retry answers and true otherwise. Other libraries get false, which makes the caller stop
        /// the test.
        /// </summary>
        public bool SetAutoSearh(IGenericIO oAnritsuLinkSequencer)
        {
            bool bRes = false;
            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    FWAppObj.UpdateRunStats("Start Autosearch...\n");
                    bool bBreak = false;
                    for (int intCount = 0; intCount < 3; intCount++)
                    {
                        oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:AASearch:CVTH ON");
                        System.Threading.Thread.Sleep(1500 / SleepDivider);
                        oAnritsuLinkSequencer.WriteCmd(":SENSe:MEASure:BER:AASearch:STARt");
                        System.Threading.Thread.Sleep(1500 / SleepDivider);
                        // This loop has no timeout of its own. It ends only on a state change, a
                        // user choice, or cancellation.
                        while (true)
                        {
                            if (FWAppObj.SetCheckCancelPoint())
                            {
                                throw new AppFrameworkException("User has cancelled the test");
                            }
                            System.Threading.Thread.Sleep(5000);
                            string strRead = oAnritsuLinkSequencer.Query(":SENSe:MEASure:BER:AASearch:STATe?");
                            DebugConsole.FWDebug.PrintLine("Read Cmd:" + strRead + "\n");
                            if (strRead.Contains("0"))
                            {
                                FWAppObj.UpdateRunStats("Autosearch Completed.\n");
                                return true;
                            }
                            else if (strRead.Contains("1"))
                            {
                                if (strRead.Contains("-1"))
                                {
                                    string strIn = FWAppObj.ShowMessage("Auto search is not able to find optimal setting. Would you like to retry?", "Auto Search", "AbortRetryIgnore");
                                    if (strIn == "Retry")
                                    {
                                        break;
                                    }
                                    else if (strIn == "Ignore")
                                    {
                                        bBreak = true;
                                        break;
                                    }
                                    else
                                    {
                                        throw new AppFrameworkException("User has cancelled the test");
                                    }
                                }
                            }
                            else
                            {
                                bBreak = true;
                                break;
                            }

                        }
                        if (bBreak)
                        {
                            break;
                        }
                    }
                    if (!bBreak)
                    {
                        return false;
                    }
                }
                System.Threading.Thread.Sleep(1000);
                return true;
            }

            else

                return bRes;
        }


        /// <summary>
        /// Returns the error figure by the configured automation. Manual mode asks the operator up
        /// to 3 times and returns -1 if none of the answers parses. Link-training mode retries
        /// GetLoopbackCounter until it gives a final status or the user cancels. Any other type
        /// returns -1.
        /// </summary>
        public double GetErrorCount(ref LoopBackStatus loopBackStatus)
        {


            if (FWAppObj.GetProperty("BERAutomationType") == "Manual")
            {
                string strInput = "";
                for (int intCount = 0; intCount < 3; intCount++)  // Give full freedom for retrying
                {
                    strInput = FWAppObj.Ask("Please key in the number of DUT errors have been observed? or key in a negative value to indicate unexpected DUT behavior", "DUT Error Counts");

                    try
                    {
                        // The count is parsed as a whole number, so "1.5" or "1E-12" is rejected.
                        // A negative entry is accepted as a flag for unexpected DUT behaviour.
                        long dblErrCount = long.Parse(strInput);
                        loopBackStatus = LoopBackStatus.Manual;
                        return dblErrCount;
                    }
                    catch (Exception)
                    {
                        string strIn = FWAppObj.ShowMessage("Input must be numeric value.\nOK to try again, Cancel to quit.", "Error", "OKCancel");
                        if (strIn == "OK")
                        {
                            continue;
                        }
                        else
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }
                    }
                }
            }
            else if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
            {
                DebugConsole.FWDebug.PrintLine("Performing Error Count using PCIE Link Sequencer");
                FWAppObj.SetVar("LinkTrainingRetrials", "0");
                double dblErrCount = -1;
                IGenericIO oAnritsuLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                // Clears the sequencer's error queue before the first attempt.
                oAnritsuLinkSequencer.WriteCmd("*CLS");
                Thread.Sleep(1000);
                int iPrior = 0;

                while (true)
                {
                    FWAppObj.SetCheckCancelPoint();
                    FWAppObj.SetVar("LinkTrainingRetrials", iPrior.ToString());

                    dblErrCount = GetLoopbackCounter(ref loopBackStatus);

                    switch (loopBackStatus)
                    {

                        case LoopBackStatus.BERCompleted:
                            return dblErrCount;
                        case LoopBackStatus.LinkTrainingFail:

                            // With failed trainings ignored, -1 is returned with LinkTrainingFail.
                            // RunTest then scores the run as error 1.
                            if (FWAppObj.GetProperty("IgnoreFailedLinkTraining") == "True")
                            {
                                return -1.0;
                            }
                            else
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                                // Simulated links retry after 4 s without asking. Real links ask,
                                // and a retry sets LinkEQCTLERetry.
                                if (FWAppObj.GetProperty("LinkSimuation") == "True")
                                {
                                    System.Threading.Thread.Sleep(4000);
                                }
                                else
                                {
                                    if (FWAppObj.ShowMessage("Link negotiation has failed. Would you like to retry?", "Link Training", "YesNo") == "No")
                                    {
                                        throw new AppFrameworkUserStopException("User has cancelled the test.");
                                    }


                                    FWAppObj.SetVar("LinkEQCTLERetry", "True");
                                }
                            }
                            break;
                        case LoopBackStatus.LinktTrainingSuccess:
                            return dblErrCount;
                        case LoopBackStatus.SyncLoss:
                            // Margin iterations after the first return sync loss at once instead
                            // of prompting.
                            if(IsMarginTest)
                            {
                                if(MarginTestIteration>1)
                                {
                                    return dblErrCount;
                                }
                            }
                            if (FWAppObj.ShowMessage("Sync Loss. Would you like to retry?", "Link Training", "YesNo") == "No")
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }


                            FWAppObj.SetVar("LinkEQCTLERetry", "True");
                            break;

                        default:
                            return dblErrCount;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Top-level sequence: reset setup, Initialization (skipped when a held link is "Done"),
        /// ApplyParameter, error count, then pass/fail and the report. The run passes when the
        /// error figure is at most MaxComplianceError.
        /// </summary>
        public override bool RunTest()
        {
            FWAppObj.SetVar("RunningRXLEQ", "Yes");

            if (EnableCharacterizationMode)
                FWAppObj.UpdateRunStats("Running: InitializePresetHint\n");
            InitializePresetHint();
            MarginTestIteration = 0;
            // Any external or sequencer reset method turns on the reset branch in
            // GetLoopbackCounter. The P1 controller is sent "cchk" first.
            if ((FWAppObj.GetProperty("UsePowerSwitch") == "True") || FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1") || (FWAppObj.GetProperty("AutoDUTReset") == "IP Power Switch") || (FWAppObj.GetProperty("AutoDUTReset") == "BRIVATRA PCIE P1") || (FWAppObj.GetProperty("AutoDUTReset") == "Custom Executable") || IsMP1900InternalPowerCycleUsed)
            {
                if (FWAppObj.GetProperty("AutoDUTReset").Contains("BRIVATRA PCIE P1"))
                {
                    TestEquipmentObj.Equipment.GetEquipment("PCIeController").WriteCmd("cchk");
                }
                UsePowerSwitch = true;
            }

            bool bCancel = false;

            string strLinkVar = FWAppObj.GetCurrentTestTag() + "_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_LinkTraining";

            string strHeader;

            if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
            {
                if (FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                {
                    strHeader = "PCIe";
                    if (IsTxInitialEQ || IsTxResponseEQ)
                    {
                        strLinkVar = "Tx_Link_EQ_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                    else
                    {
                        strLinkVar = strHeader + "_" + FWAppObj.GetProperty("DataRate") + "_LinkTraining";
                    }
                }
            }

            try
            {
                FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");



                BertID = "BERT";
                ScopeID = "Scope";
                BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);

                bool bInitialize = true;

                if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes")
                {

                    if (FWAppObj.GetVar(strLinkVar) == "Done")
                    {
                        bInitialize = false;
                    }
                }



                if (bInitialize)
                {
                    FWAppObj.SetCheckCancelPoint();
                    if (EnableCharacterizationMode)
                        FWAppObj.UpdateRunStats("Running: Initialization\n");
                    Initialization();
                }



                AppFrameWork.FWAppObj.SetCheckCancelPoint();
                if (EnableCharacterizationMode)
                    FWAppObj.UpdateRunStats("Running: ApplyParameter\n");
                ApplyParameter();

                FWAppObj.SetCheckCancelPoint();

                // With SaveBERTSetupOnly, the configured BERT is saved as a preset and the run
                // ends without measuring or writing a result.
                if (FWAppObj.GetProperty("SaveBERTSetupOnly") == "True")
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SavePreset("Final_Setting_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("TestPoint") + "_" + FWAppObj.GetProperty("SjFrequency"));
                    return true;
                }



                double dblErrCount = -1;
                FWAppObj.UpdateRunStats("Done configuring BERT!\n");
                FWAppObj.SetCheckCancelPoint();
                LoopBackStatus loopBackStatus = LoopBackStatus.Null;
                dblErrCount = GetErrorCount(ref loopBackStatus);

                // Failure statuses score as 1, so they fail as long as MaxComplianceError is below
                // 1.
                double dblError = 1;

                switch (loopBackStatus)
                {
                    case LoopBackStatus.BERCompleted:
                    case LoopBackStatus.LinktTrainingSuccess:
                    case LoopBackStatus.Manual:
                        FWAppObj.UpdateRunStats("FBER: " + dblErrCount.ToString() + "\n");
                        dblError = dblErrCount;
                        break;
                    case LoopBackStatus.LinkTrainingFail:
                        FWAppObj.UpdateRunStats("FBER: Link Training Failed\n");
                        dblError = 1;
                        break;
                    case LoopBackStatus.SyncLoss:
                        FWAppObj.UpdateRunStats("FBER: Sync Loss\n");
                        dblError = 1;
                        break;
                    case LoopBackStatus.AutoSearchFail:
                        FWAppObj.UpdateRunStats("FBER: AutoSearch Fail\n");
                        dblError = 1;
                        break;
                }

                // The comparison is strict, so a rate equal to the limit passes.
                if (dblError > double.Parse(FWAppObj.GetProperty("MaxComplianceError")))
                {
                    ReportModuleObj.ResultReport.WriteResult("False");
                    FWAppObj.UpdateRunStats("Test Failed!\n");
                }
                else
                {
                    ReportModuleObj.ResultReport.WriteResult("True");
                    FWAppObj.UpdateRunStats("Test Passed!\n");
                }

                try
                {
                    double dblSj = GetSjFrequency();
                    ReportModuleObj.ResultReport.WriteMeasValue("Sj Frequency", dblSj, "Hz", 0.01);
                    ReportModuleObj.ResultReport.WriteText("PPG Preset", FWAppObj.GetProperty("PPGStartPreset"));
                    ReportModuleObj.ResultReport.WriteText("DUT Initial Preset", FWAppObj.GetProperty("DUTInitialPreset"));
                    ReportModuleObj.ResultReport.WriteText("Use Preset", FinalPPGUsePreset);
                    // When the sequencer reports "PRESET", only the preset is recorded. Otherwise
                    // the cursor values are recorded as well.
                    if (FinalPPGUsePreset.Trim().ToUpper() == "PRESET")
                    {
                        ReportModuleObj.ResultReport.WriteText("PPG Final Preset", FinalPPGPreset);
                    }
                    else
                    {
                        ReportModuleObj.ResultReport.WriteText("PPG Final Preset", FinalPPGPreset);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Pre-Cursor", FinalPPGPRECursor);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Cursor", FinalPPGCURSor);
                        ReportModuleObj.ResultReport.WriteText("PPG Final Post-Cursor", FinalPPGPOSTcursor);
                    }
                    ReportModuleObj.ResultReport.WriteText("Max Error Rate Allowed", FWAppObj.GetProperty("MaxComplianceError").ToString());
                    ReportModuleObj.ResultReport.WriteText("Frame Error Rate", dblError.ToString());
                    ReportModuleObj.ResultReport.WriteText("FBER Measurement Time", FWAppObj.GetProperty("ComplianceBERMeasurementTime") + "s");

                    // Completion is flagged for long-channel runs only, keyed by data rate and Sj
                    // frequency.
                    if (!FWAppObj.GetCurrentTestTag().ToUpper().Contains("SHORTCHANNEL"))
                    {
                        FWAppObj.SetVar("LongChannel_" + FWAppObj.GetProperty("DataRate") + "_" + FWAppObj.GetProperty("SjFrequency") + "_ComplianceComplete", "Done");
                    }
                }
                catch (Exception)
                {
                }


                return true;
            }
            catch (AppFrameworkUserStopException ex)
            {
                // On a user stop the sequencer is torn down here. bCancel stops the finally block
                // from doing it again.
                bCancel = true;
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {
                    if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                    {
                    }
                    else
                    {

                        IGenericIO oAnritsuLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                        TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                        oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                        System.Threading.Thread.Sleep(1500);
                        oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                        System.Threading.Thread.Sleep(12000 / SleepDivider);
                        oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                        System.Threading.Thread.Sleep(1500 / SleepDivider);
                        System.Threading.Thread.Sleep(500 / SleepDivider);
                    }
                }
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (FWAppObj.GetProperty("BERAutomationType") == "PCIe Link Training")
                {

                    IGenericIO oAnritsuLinkSequencer = (IGenericIO)TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer");
                    TestEquipmentObj.Equipment.GetEquipment("AnritsuLinkSequencer").SetEquipmentProperty("SleepTime", iQuerySleepTime.ToString());

                    // The link is kept up between tests when init is skipped and Sj changes do not
                    // retrain. Otherwise a non-default sequencer is stopped and reset to the PCIT
                    // measurement after every run.
                    if (FWAppObj.GetProperty("SkipLinkTrainingInitSequence") == "Yes" && FWAppObj.GetProperty("RetrainOnSjFreqChange") == "False")
                    {
                    }
                    else
                    {
                        if (!bCancel)
                        {
                            if (FWAppObj.GetProperty("DefaultLinkTrainingSequencer") == "No")
                            {
                            }
                            else
                            {
                                oAnritsuLinkSequencer.WriteCmd(":LTRaining:SEQuence:STOP");
                                System.Threading.Thread.Sleep(1500);
                                oAnritsuLinkSequencer.WriteCmd(":SYST:EQUIPMENT:DCONNECT");
                                System.Threading.Thread.Sleep(12000 / SleepDivider);
                                oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                                System.Threading.Thread.Sleep(1500 / SleepDivider);
                                System.Threading.Thread.Sleep(1500 / SleepDivider);
                                oAnritsuLinkSequencer.WriteCmd(":SYSTEM:MEASURE:SELECT PCIT");
                                System.Threading.Thread.Sleep(6500 / SleepDivider);
                                oAnritsuLinkSequencer.Query(":SYSTEM:ERR?");
                                System.Threading.Thread.Sleep(500 / SleepDivider);
                                System.Threading.Thread.Sleep(500 / SleepDivider);
                            }
                        }
                    }

                }
            }

        }


    }

}
