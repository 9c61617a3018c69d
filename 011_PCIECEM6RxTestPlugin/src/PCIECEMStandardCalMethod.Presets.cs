/*
 * Sets up the oscilloscope and BERT for PCIe calibration runs. Static helpers capture waveforms,
 * apply channel deskew and pick the Math1 expression for the active scope library. Instance
 * methods load transmitter equalization presets onto the BERT. Preset values come from a fixed
 * table, from Gen6PresetTable, or from earlier calibration results in the result report, which may
 * be changed by GetReportOverrideValue or mapped through CalVariableStorage. State is shared
 * through FWAppObj properties such as DataRate and ChannelSkew and through variables such as
 * PresetSkewOffsetDone and TXEQSkipTP1Cal. The averaging helpers configure averaged acquisition
 * and poll the scope until it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using IxraTra.TestImplementation;
using FenvoDex;
using AppFrameWork;
using AppFrameWork.DebugConsole;

namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        #region Static methods

        /// <summary>
        /// Saves MATH1 to a fixed path on the scope host and loads that file into a signal
        /// processor under "Channel1". It then writes the sample values as plain text to strFile,
        /// one value per line, with no header and no timing column.
        /// </summary>
        public static void SaveWaveformToMatlabFormat(String strFile)
        {
            IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            // The path returned here is the file the signal processor loads below, so the save
            // must finish before the load.
            string strLowRateWaveform =  Scope.SaveWaveformToLocal("MATH1", @"C:\Temp\Data.wfm");
           
            // Waits one second between saving the waveform and opening the saved file.
            System.Threading.Thread.Sleep(1000);
            BRIVATRASignalProcessor SignalProcessor = BRIVATRASignalProcessor.LaunchSignalProcessor("Process 1");
            SignalProcessor.LoadSignalFromFile("Channel1", strLowRateWaveform);
          
            double[] d = SignalProcessor.GetSignalData("Channel1");
            double sampleInterval = SignalProcessor.GetBRIVATRASignal("Channel1").WaveInfo.Interval;
            long recordLength = SignalProcessor.GetBRIVATRASignal("Channel1").WaveInfo.RecordLength;

            StreamWriter FileWrite = new StreamWriter(strFile);
            // The loop runs recordLength times and indexes d directly, so the sample array must
            // hold at least recordLength values or an IndexOutOfRangeException is thrown.
            for (int j = 0; j < recordLength; j++)
            {
                FileWrite.WriteLine(d[j]);
            }
            FileWrite.Close();
        }

        /// <summary>
        /// Makes up to three attempts to save the channel's waveform to strFile. After each failure
        /// it re-arms a single acquisition and shows the operator a dialog. Cancel aborts the test
        /// with a user-stop exception, and OK retries. For example, if the first save throws, the
        /// operator clicks OK and the second save succeeds, the loop breaks and returns that path.
        /// If all three saves fail after OK, the method returns an empty string and throws nothing.
        /// </summary>
        public String SaveWaveformToLocalLinkTrainingCapture(String strChannel, string strFile)
        {
            IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
            string strDefaultWaveform = "";
            for (int i = 0; i < 3; ++i)
            {
                bool bRetry = false;
                try
                {
                    strDefaultWaveform = Scope.SaveWaveformToLocal(strChannel, strFile);
                }
                catch (Exception e)
                {
                    // Re-arms the scope without blocking, so a new trigger can be captured while
                    // the dialog waits for the operator.
                    Scope.RunSingleWithoutWait();
                    String strMessage = "No waveform is observed on the Scope. Possible causes are as follows:\n" +
                                        "1. Recovery EQ Phase 2 / 3 does not complete successfully. Check the DUT condition. If DUT Tx has large IL, adjust SI ED CTLE value.\n" +
                                        "2. The trigger cable of MP1900A and Scope is not connected properly. Check the trigger connection.\n" +
                                        "3. You might manually perform link training until correct waveform is being captured and then Click OK to continue.";
                    // Only Cancel stops the run. Any other answer falls through to the next
                    // attempt.
                    if (FWAppObj.ShowMessage(strMessage, "Unexpected waveform", "OKCancel") == "Cancel")
                        throw (new AppFrameWork.AppFrameworkUserStopException("User has cancelled the test."));

                    // Skips the break below so the next iteration tries the save again.
                    continue;
                }
                // Reached only after a save succeeds, which ends the retries.
                break;
            }
            // Still the empty initial value when every attempt threw.
            return strDefaultWaveform;
        }

        /// <summary>
        /// Acts only for the BeltaraScope library with the "Dual ATI" scope type. The first call
        /// runs the full sequence: switch both raw channels on, acquire, autoset each channel,
        /// compute the skew and store it. Later calls skip the acquisition and autoset and reapply
        /// the stored skew. PresetSkewOffsetDone is set after either path, so the full sequence
        /// runs once per session of these variables.
        /// </summary>
        public static void ApplyATISetupPresetCalSkew()
        {
            if (GetScopeLib() == BeltaraScope)
            {
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                    // At least two raw channels must be returned. The first one is the deskew
                    // reference and the second carries the skew.
                    List<int> lProcessChannel = PCIECEMStandardCalMethod.GetRawChannel();
                    if (FWAppObj.GetVar("PresetSkewOffsetDone") != "True")
                    {
                        Scope.SwitchOn(lProcessChannel[0].ToString());
                        Scope.SwitchOn(lProcessChannel[1].ToString());
                        // Each command is followed by Wait and a one-second pause, so switching
                        // on, acquiring and autosetting happen strictly in order.
                        Scope.Wait();
                        Thread.Sleep(1000);
                        Scope.RunSingle(); //Start Acquisition
                        Scope.Wait();
                        Thread.Sleep(1000);
                        Scope.AutoSet(lProcessChannel[0].ToString()); //Autoset to find the voltage levels
                        Scope.Wait();
                        Thread.Sleep(1000);
                        Scope.AutoSet(lProcessChannel[1].ToString());
                        Scope.Wait();
                        Thread.Sleep(1000);
                        //Offsetting the skew to accomidate the preset change

                        double dOffsetAdverseEffecyPreset = 0;

                        String NTECSkew = FWAppObj.GetProperty("ChannelSkew");
                        // Scales the ChannelSkew property by 1e-12. For example, "12.5" gives
                        // 1.25e-11. The added offset is 0, so it changes nothing, and a value that
                        // does not parse throws FormatException.
                        double dNTECSkew = (double.Parse(NTECSkew) * 1.0e-12) + dOffsetAdverseEffecyPreset;

                        // The reference channel gets zero deskew, so the second channel holds the
                        // whole skew between the pair.
                        Scope.WriteCmd("CH" + lProcessChannel[0].ToString() + ":DESKEW " + 0);

                        Scope.WriteCmd("CH" + lProcessChannel[1].ToString() + ":DESKEW " + (dNTECSkew.ToString()));
                        // Stored so that later calls can reapply the same value without running
                        // the autoset sequence again.
                        FWAppObj.SetVar("PresetSkewOffsetValue", dNTECSkew.ToString());
                    }
                    else
                    {
                        // Depends on PresetSkewOffsetValue written by the first-time branch. If it
                        // is missing or does not parse, double.Parse throws.
                        double dCalculatedSkew = double.Parse(FWAppObj.GetVar("PresetSkewOffsetValue"));
                        Scope.WriteCmd("CH" + lProcessChannel[0].ToString() + ":DESKEW " + (0).ToString());
                        Scope.WriteCmd("CH" + lProcessChannel[1].ToString() + ":DESKEW " + (dCalculatedSkew.ToString()));
                    }
                    FWAppObj.SetVar("PresetSkewOffsetDone", "True");
                }
            }
        }

        /// <summary>
        /// Applies channel skew and the Math1 definition for the active scope library. For
        /// BeltaraScope, the scope type picks the channel pair (CH1/CH2 for "Dual ATI", otherwise
        /// CH1/CH3), and any failure is rethrown as AppFrameworkException. For AgilentScope, probe
        /// skew is set on the raw channels. Other libraries get no change.
        /// </summary>
        public static void ApplySkewAndAttenuation()
        {
            if (GetScopeLib() == BeltaraScope)
            {
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;

                try
                {
                    // In the "Dual ATI" branch the deskew goes to fixed CH1/CH2, while the
                    // attenuation commands below use the channels from GetRawChannel.
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        string NTECSkew = FWAppObj.GetProperty("ChannelSkew");
                        double dNTECSkew = double.Parse(NTECSkew) * 1.0e-12;

                        Scope.WriteCmd("CH1:DESKEW " + (0).ToString());
                        Scope.WriteCmd("CH2:DESKEW " + dNTECSkew.ToString());

                        PCIECEMStandardCalMethod.ApplyBeltaraATIDeembedding();
                        List<int> lProcessChannel = PCIECEMStandardCalMethod.GetRawChannel();

                        // The current test tag selects Math1. ISICalibration uses the plain
                        // difference. CMCalibration uses the filtered average. The Rj, Sj and
                        // Seasim tags wrap the filtered sum or difference in arbflt4. Every other
                        // tag uses the filtered sum or difference on its own.
                        if (FWAppObj.GetCurrentTestTag() == "ISICalibration")
                        {
                            Scope.WriteCmd("Math1:Define \"Ch1-Ch2\"");
                        }
                        else if (FWAppObj.GetCurrentTestTag() == "CMCalibration")
                            Scope.WriteCmd("Math1:Define \"(arbflt2(Ch1)+arbflt3(Ch2))/2.0\"");
                        else if (FWAppObj.GetCurrentTestTag() == "PCIECEMRjCal" || FWAppObj.GetCurrentTestTag() == "PCIECEMSjCalibration" || FWAppObj.GetCurrentTestTag() == "SeasimEQOptimization" 
                            || FWAppObj.GetCurrentTestTag() == "SeasimFinalEyeCalibration")
                        {
                            // Points arbflt4 at a filter file in the SParam folder under the
                            // equipment's saved-file path. The cast requires the scope object to
                            // be a TestEquipmentObj.Equipment, or it throws InvalidCastException,
                            // which the catch below wraps.
                            Scope.WriteCmd("MATHArbflt4:FILepath \"" + ((TestEquipmentObj.Equipment)Scope).GetSavedFilePath() + @"SParam\besselThompson4th_33GHz_200GSs.flt" + "\"");
                            // Only when ChannelPlusDeembedding equals "sdlaTp1DIFFSrc1" are the
                            // filtered channels added. Any other value subtracts them.
                            if (FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                Scope.WriteCmd("Math1:Define \"arbflt4(arbflt2(Ch1)+arbflt3(Ch2))\"");
                            else
                                Scope.WriteCmd("Math1:Define \"arbflt4(arbflt2(Ch1)-arbflt3(Ch2))\"");
                        }
                        else
                        {
                            if (FWAppObj.GetProperty("ChannelPlusDeembedding") == "sdlaTp1DIFFSrc1")
                                Scope.WriteCmd("Math1:Define \"arbflt2(Ch1)+arbflt3(Ch2)\"");
                            else
                                Scope.WriteCmd("Math1:Define \"arbflt2(Ch1)-arbflt3(Ch2)\"");
                        }
                        // Raises the record length to at least 50000 and never lowers it. For
                        // example, 20000 becomes 50000, while 100000 stays unchanged.
                        long recordLength = Scope.GetRecordLength();
                        if (recordLength < 50000)
                            Scope.SetRecordLength(50000);
                        // Clears the external attenuation on both raw channels.
                        Scope.WriteCmd("CH" + lProcessChannel[0].ToString() + ":PROBEFunc:EXTDBatten 0");
                        Scope.WriteCmd("CH" + lProcessChannel[1].ToString() + ":PROBEFunc:EXTDBatten 0");

                    }
                    else
                    {
                        // Outside "Dual ATI", only the deskew of CH1/CH3 is set, and Math1 is
                        // redefined only for CMCalibration as the plain average of the two
                        // channels.
                        string NTECSkew = FWAppObj.GetProperty("ChannelSkew");
                        double dNTECSkew = double.Parse(NTECSkew) * 1.0e-12;

                        Scope.WriteCmd("CH1:DESKEW " + (0).ToString());
                        Scope.WriteCmd("CH3:DESKEW " + dNTECSkew.ToString());

                        if (FWAppObj.GetCurrentTestTag() == "CMCalibration")
                        {
                            Scope.WriteCmd("Math1:Define \"(Ch1+Ch3)/2.0\"");
                        }
                    }
                }
                catch (Exception err)
                {
                    // Keeps only the inner message in the new exception. This covers a ChannelSkew
                    // value that does not parse as well as scope command failures.
                    throw new AppFrameworkException("Skew and attenuation setup failed: " + err.Message);
                }
            }
            else if (GetScopeLib() == AgilentScope)
            {
                // This branch has no try/catch, so a ChannelSkew parse failure here propagates as
                // the original exception. Math1 is left unchanged.
                String NTECSkew = FWAppObj.GetProperty("ChannelSkew");
                double dNTECSkew = double.Parse(NTECSkew) * 1.0e-12;
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment("Scope") as IOscilloscope;
                List<int> lProcessChannel = PCIECEMStandardCalMethod.GetRawChannel();
                Scope.WriteCmd(":CHANnel" + lProcessChannel[0].ToString() + ":PROBe:SKEW 0");
                Scope.WriteCmd(":CHANnel" + lProcessChannel[1].ToString() + ":PROBe:SKEW " + (dNTECSkew.ToString()));

            }
        }
        #endregion
        /// <summary>
        /// Fixed at 0.5 and read-only.
        /// </summary>
        public double Gen6PresetLimitMin
        {
            get
            {
                return 0.5;
            }
        }
        /// <summary>
        /// Fixed at 0.5 and read-only, the same value as Gen6PresetLimitMin.
        /// </summary>
        public double Gen6PresetLimitMax
        {
            get
            {
                return 0.5;
               
            }
        }
        #region Preset
        /// <summary>
        /// For Gen6_64G it returns Gen6PresetTable as is. For other data rates it builds a new
        /// table of eleven presets, P0 to P10. Each non-Gen6 entry is [preshoot, de-emphasis]:
        /// InitializeAllPresets reads index 0 as preshoot and index 1 as de-emphasis. For example,
        /// P8 gives preshoot 3.5 and de-emphasis -3.5.
        /// </summary>
        public Dictionary<String, List<double>> GetPresetTable()
        {
            Dictionary<String, List<double>> table = new Dictionary<string, List<double>>();
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                return Gen6PresetTable;
            }
            else
            {
                // Entries are looked up by key, so the order in which they are inserted does not
                // matter.
                table.Add("P1", new List<double>() { 0.0, -3.5 });
                table.Add("P0", new List<double>() { 0.0, -6.0 });
                table.Add("P4", new List<double>() { 0.0, 0.0 });
                table.Add("P9", new List<double>() { 3.5, 0.0 });
                table.Add("P8", new List<double>() { 3.5, -3.5 });
                table.Add("P7", new List<double>() { 3.5, -6.0 });
                table.Add("P5", new List<double>() { 1.9, 0.0 });
                table.Add("P6", new List<double>() { 2.5, 0.0 });
                table.Add("P3", new List<double>() { 0.0, -2.5 });
                table.Add("P2", new List<double>() { 0.0, -4.4 });
                table.Add("P10", new List<double>() { 0.0, -9.5 });
                return table;
            }
        }
       

        /// <summary>
        /// Arguments are de-emphasis, preshoot 1 and preshoot 2. When mapping is on, each value
        /// goes through CalVariableStorage with a key made from the data rate plus a suffix, for
        /// example "Gen6_64G_DeEmphasisCalibration". The values are logged, then de-emphasis and
        /// preshoot 1 go to the BERT and preshoot 2 goes to SetPreShoot2InDB.
        /// </summary>
        public void SetGen6Preset(double dDeEmp, double dPreshoot1,double dPreshoot2, bool bMappingMethod = false)
        {
            // When a report override is active, the values are sent as given and not mapped.
            if (NeedReportOverride())
                bMappingMethod = false;
            double dMappedDeEmp = dDeEmp;
            if (bMappingMethod)
                dMappedDeEmp = CalVariableStorage.GetSetting(dDeEmp, FWAppObj.GetProperty("DataRate") + "_DeEmphasisCalibration");

            double dMappedPreShoot1 = dPreshoot1;
            if (bMappingMethod)
                dMappedPreShoot1 = CalVariableStorage.GetSetting(dPreshoot1, FWAppObj.GetProperty("DataRate") + "_PreShootCalibration");

            double dMappedPreShoot2 = dPreshoot2;
            if (bMappingMethod)
                dMappedPreShoot2 = CalVariableStorage.GetSetting(dPreshoot2, FWAppObj.GetProperty("DataRate") + "_PreShoot2Calibration");

            FWDebug.PrintLine("DeEmphasis Setting= " + dMappedDeEmp.ToString());
            FWDebug.PrintLine("Preshoot Setting= " + dMappedPreShoot1.ToString());
            FWDebug.PrintLine("Preshoot2Setting = " + dMappedPreShoot2.ToString());

            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetDeEmphasisInDB(dMappedDeEmp);
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID)).SetPreShootInDB(dMappedPreShoot1);
            // Preshoot 2 goes through this class's helper, not through the IBertScope calls used
            // for the other two values.
            SetPreShoot2InDB(dMappedPreShoot2);
        }

        /// <summary>
        /// Runs the base step first, then SetRealEdge, then sets ScopeBandwidth, so the bandwidth
        /// is the last value this method writes.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            base.ActionAfterScopeSetupFile();
            IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            SetRealEdge();
            Scope.SetBandwidth(ScopeBandwidth);
        }
        /// <summary>
        /// Takes a name such as "InitialQ0", "Q3" or "P5". "Initial" is removed to form the preset
        /// name, and "Q" is also removed to form the result tag. For example, "InitialQ0" gives
        /// "Q0" and "Preset0Calibration", and "Q3" gives "Preset3Calibration". Only Gen6_64G does
        /// any work. Other data rates leave the equipment unchanged.
        /// </summary>
        public void SetPreset(string strPresetName, bool setAmplitude = true)
        {
            try
            {

                Dictionary<String, List<double>> table = this.GetPresetTable();
                String strNewPreset = strPresetName.Replace("Initial", "");
                string strTestTag = "Preset" + strNewPreset.Replace("Q", "") + "Calibration";

                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    FWAppObj.UpdateRunStats("Setting Preset " + strNewPreset + "\n");
                    IBertScope BertScope = TestEquipmentObj.Equipment.GetEquipment(BertID) as IBertScope;

                    // Always true, so the calibrated branch runs whenever the skip condition above
                    // is false.
                    bool bMapGen6 = true;
                    // An unknown preset name throws KeyNotFoundException here. The outer catch
                    // reports it as an invalid preset.
                    List<double> presetValue = this.Gen6PresetTable[strNewPreset];
                    // In the TXEQSkipTP1Cal case for TxInitialLinkEQ or TxEQResponseTime tests,
                    // the raw Gen6PresetTable entry is used and no calibration results are read.
                    if (FWAppObj.GetVar("TXEQSkipTP1Cal") == "True" && (FWAppObj.GetCurrentTestTag().Contains("TxInitialLinkEQ") ||
                        FWAppObj.GetCurrentTestTag().Contains("TxEQResponseTime")))
                    {
                    }
                    else if (bMapGen6 == true)
                    {
                        try
                        {
                            double dPreshootMapped = 0.0;
                            double dDeEmphasisMapped = 0.0;
                            double dPreshoot2Mapped = 0.0;

                            // For InitialQ0, each of the three values is read from
                            // InitialPreset0Calibration on its own. A missing or unparseable value
                            // is swallowed and stays 0.0.
                            if (strPresetName == "InitialQ0")
                            {
                                try
                                {
                                    try
                                    {
                                        dDeEmphasisMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "DeEmphasis Setting", ""));
                                        dDeEmphasisMapped = GetReportOverrideValue("InitialPreset0Calibration_DeEmphasis", dDeEmphasisMapped);
                                    }
                                    catch (Exception)
                                    { }

                                    try
                                    {
                                        dPreshootMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "Preshoot Setting", ""));
                                        dPreshootMapped = GetReportOverrideValue("InitialPreset0Calibration_Preshoot", dPreshootMapped);
                                    }
                                    catch (Exception) { }

                                    try
                                    {
                                        dPreshoot2Mapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("InitialPreset0Calibration", "Preshoot2 Setting", ""));
                                        dPreshoot2Mapped = GetReportOverrideValue("InitialPreset0Calibration_Preshoot2", dPreshoot2Mapped);
                                    }
                                    catch (Exception) { }


                                }
                                catch (Exception)
                                {
                                    throw new AppFrameworkException("Unable to fetch Preset DeEmphasis/Preshoot/Preshoot2 setting. Please complete Initial Q0 calibration before continueing");
                                }
                            }
                            else
                            {
                                // For other presets, all three results must exist and parse. Any
                                // failure goes to the catch below and then to the outer catch, so
                                // the caller sees the "is not valid Preset" message.
                                dPreshootMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strTestTag, "Preshoot Setting", ""));
                                dDeEmphasisMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strTestTag, "DeEmphasis Setting", ""));
                                dPreshoot2Mapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strTestTag, "Preshoot2 Setting", ""));

                                // Q0 reads its values from Preset0Calibration but applies the
                                // override keys of InitialPreset0Calibration.
                                if (strPresetName == "InitialQ0" || strPresetName == "Q0")
                                {
                                    dPreshootMapped = GetReportOverrideValue("InitialPreset0Calibration_Preshoot", dPreshootMapped);
                                    dDeEmphasisMapped = GetReportOverrideValue("InitialPreset0Calibration_DeEmphasis", dDeEmphasisMapped);
                                    dPreshoot2Mapped = GetReportOverrideValue("InitialPreset0Calibration_Preshoot2", dPreshoot2Mapped);
                                }
                                else
                                {
                                    dPreshootMapped = GetReportOverrideValue(strTestTag + "_Preshoot", dPreshootMapped);
                                    dDeEmphasisMapped = GetReportOverrideValue(strTestTag + "_DeEmphasis", dDeEmphasisMapped);
                                    dPreshoot2Mapped = GetReportOverrideValue(strTestTag + "_Preshoot2", dPreshoot2Mapped);
                                }

                            }

                            // Ordered [preshoot2, preshoot, de-emphasis] to match the indexes
                            // passed to SetGen6Preset below. The table entry used in the skip case
                            // is read with the same order.
                            presetValue = new List<double> { dPreshoot2Mapped, dPreshootMapped, dDeEmphasisMapped };
                          
                               

                        }
                        catch (Exception err)
                        {
                            FWDebug.PrintLine("Error 2:  " + err.Message);
                            throw new AppFrameworkException("Please complete Preset Calibration");   
                            
                        }

                    }

                    // The BERT is written only when the BERTLib property contains "1900".
                    // Otherwise the resolved values are not sent.
                    if (FWAppObj.GetProperty("BERTLib").Contains("1900"))
                    {
                        // Selects unit, module and port before the preset command so that it
                        // targets that port.
                        TestEquipmentObj.Equipment.GetEquipment(BertID).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                        // Sends the preset number taken from the name, for example "Q5" becomes
                        // "5", before the tap values below.
                        TestEquipmentObj.Equipment.GetEquipment(BertID).WriteCmd(":SOURce:EMPHasis:PRESet " + strNewPreset.Trim().Replace("Q", ""));

                        // Mapping is off because these values are already calibrated settings, not
                        // nominal dB values.
                        SetGen6Preset(presetValue[2], presetValue[1], presetValue[0], false);
                        if (setAmplitude) SetPresetAmplitude(strTestTag, strNewPreset);

                    }


                }
                else
                {
                }
            }
            catch (Exception err)
            {
                // Every failure in this method is rethrown with this message, including the more
                // specific message from the inner catch.
                FWDebug.PrintLine("Error 3:  " + err.Message);
                throw new AppFrameworkException("Preset " + strPresetName + " is not valid Preset");   
            }
        }

        /// <summary>
        /// On a BERT library other than AnritsuBERT, it calls SetPreset for P0 to P9. On
        /// AnritsuBERT it selects the port and the emphasis standard for the data rate, then walks
        /// every entry of the preset table and writes its taps. Any exception in the Anritsu path
        /// is replaced by a generic "Initializing Preset failed" error.
        /// </summary>
        public void InitializeAllPresets()
        {
            if (PCIECEMStandardCalMethod.GetBERTLib() != AnritsuBERT)
            {
                // These names contain no "Q" or "Initial", so for Gen6_64G they look up "P0" to
                // "P9" directly in Gen6PresetTable.
                for (int i = 0; i < 10; i++)
                    this.SetPreset("P" + i.ToString(), true);
            }
            else
            {
                try
                {
                    IBertScope MP1800BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
                    Dictionary<string, List<double>> p1800Settable = this.GetPresetTable();

                    MP1800BertScope.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                    if (FWAppObj.GetProperty("DataRate") == "Gen3_8G") MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX3");
                    else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G") MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX4");
                    else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G") MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX5");
                    else MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX6");

                    // Names are built from PresetPreFix plus an index up to the table count. They
                    // must match the table keys, for example P0 to P10 for the eleven-entry table,
                    // or the lookup throws and becomes the generic failure.
                    for (int s = 0; s < p1800Settable.Count; s++)
                    {
                        string strName = PCIECEMStandardCalMethod.PresetPreFix + s.ToString();
                        // Gen6_64G delegates to SetPreset for each name, so the branches below
                        // only ever run for other data rates.
                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                        {
                            this.SetPreset(strName,true);
                        }
                        else
                        {
                            double dDeEmp = p1800Settable[strName][1];
                            double dPreshoot = p1800Settable[strName][0];
                            // Upper-cases the name and strips "P" to send the number alone, for
                            // example "P7" becomes "7".
                            MP1800BertScope.WriteCmd(":SOURCE:EMPHASIS:PRESet " + strName.ToUpper().Replace("P", ""));

                            // In the skip case the table values are written unmapped, in the same
                            // post, pre, post cursor order used elsewhere.
                            if (FWAppObj.GetVar("TXEQSkipTP1Cal") == "True" && (FWAppObj.GetCurrentTestTag().Contains("TxInitialLinkEQ") || FWAppObj.GetCurrentTestTag().Contains("TxEQResponseTime")))
                            {
                                MP1800BertScope.WriteCmd(":SOURce:EMPHasis:POST:CURSor1 " + dDeEmp.ToString() + ";:SOURce:EMPHasis:PRE:CURSor1 " + dPreshoot.ToString()
                                    + ";:SOURce:EMPHasis:POST:CURSor1 " + dDeEmp.ToString());
                            }
                            else
                            {
                                // Only P4 takes its taps from the Preset4Calibration results.
                                // Every other preset is mapped from the table through
                                // CalVariableStorage.
                                if (strName == "P4")
                                {
                                    double dDeEmphasisMapped=0.0;
                                    double dPreshootMapped=0.0;
                                    try
                                    {
                                        dDeEmphasisMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Preset4Calibration", "P4 DeEmphasis Setting", ""));
                                        
                                        try
                                        {
                                            dPreshootMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Preset4Calibration", "P4 Preshoot Setting", ""));
                                        }
                                        catch (Exception)
                                        {
                                            // If the first preshoot result cannot be read or
                                            // parsed, it tries the "P4 Peshoot Setting" result
                                            // name. If that also fails, the catch below asks for
                                            // Preset 4 calibration.
                                            dPreshootMapped = double.Parse(ReportModuleObj.ResultReport.GetResultValue("Preset4Calibration", "P4 Peshoot Setting", ""));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        FWDebug.PrintLine("error in Preset 4");
                                        throw new AppFrameworkException("Unable to fetch Preset DeEmphasis/Preshoot setting. Please complete Preset 4 calibration before continueing");
                                    }

                                    // Reselects the port, standard and emphasis type before
                                    // writing P4's taps. Gen6_64G never reaches this point, so
                                    // every rate other than Gen3_8G and Gen4_16G here selects
                                    // PCI_EX5.
                                    MP1800BertScope.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                                    if (FWAppObj.GetProperty("DataRate") == "Gen3_8G") MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX3");
                                    else if (FWAppObj.GetProperty("DataRate") == "Gen4_16G") MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX4");
                                    else MP1800BertScope.WriteCmd(":SOURce:EMPHasis:STANdard PCI_EX5");

                                    MP1800BertScope.WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");
                                    MP1800BertScope.WriteCmd(":SOURce:EMPHasis:POST:CURSor1 " + dDeEmphasisMapped.ToString() + ";:SOURce:EMPHasis:PRE:CURSor1 " + dPreshootMapped.ToString()
                                        + ";:SOURce:EMPHasis:POST:CURSor1 " + dDeEmphasisMapped.ToString());
                                }
                                else
                                {
                                    double dDeEmphasisMapped = 0.0;
                                    double dPreshootMapped = 0.0;
                                    try
                                    {
                                        // Maps the nominal values, then clamps them: de-emphasis
                                        // may not be positive and preshoot may not be negative.
                                        // For example, a mapped de-emphasis of 0.3 becomes 0, a
                                        // mapped preshoot of -0.2 becomes 0, and -3.1 dB
                                        // de-emphasis is kept.
                                        dDeEmphasisMapped = CalVariableStorage.GetSetting(dDeEmp, FWAppObj.GetProperty("DataRate") + "_DeEmphasisCalibration");
                                        dPreshootMapped = CalVariableStorage.GetSetting(dPreshoot, FWAppObj.GetProperty("DataRate") + "_PreShootCalibration");
                                        if (dDeEmphasisMapped >= 0)
                                            dDeEmphasisMapped = 0;
                                        if (dPreshootMapped <= 0)
                                            dPreshootMapped = 0;
                                    }
                                    catch (Exception err)
                                    {
                                        throw new AppFrameworkException("Calibration mapping failed for " + strName + ": " + err.Message);
                                    }
                                    MP1800BertScope.WriteCmd(":SOURce:EMPHasis:POST:CURSor1 " + dDeEmphasisMapped.ToString() + ";:SOURce:EMPHasis:PRE:CURSor1 " + dPreshootMapped.ToString()
                                         + ";:SOURce:EMPHasis:POST:CURSor1 " + dDeEmphasisMapped.ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // This message replaces every earlier message, including the specific P4 and
                    // mapping ones.
                    FWDebug.PrintLine("Initializing Preset failed");
                    throw new AppFrameworkException("Initializing Preset failed");
                }
            }
        }
       
        /// <summary>
        /// If the test tag has no "Amplitude Setting" result, it uses the LaunchAmplitudeCal
        /// "Settings" value after applying any report override. Otherwise it uses the tag's own
        /// amplitude without an override. Every exception is swallowed, so a missing or unparseable
        /// result leaves the amplitude unchanged and logs nothing.
        /// </summary>
        public void SetPresetAmplitude(string TestTag, string strPreset)
        {
            try
            {
                if (ReportModuleObj.ResultReport.GetResultValue(TestTag, "Amplitude Setting", "") == "")
                {
                    double NRZ_Amplitude = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                    NRZ_Amplitude = GetReportOverrideValue("LaunchAmplitudeCal", NRZ_Amplitude);
                    this.SetAmplitude(NRZ_Amplitude);

                    FWAppObj.UpdateRunStats("Setting Calibrated Amplitude: " + NRZ_Amplitude.ToString() + "mV\n");
                }
                else
                {
                    double NRZ_Amplitude = double.Parse(ReportModuleObj.ResultReport.GetResultValue(TestTag, "Amplitude Setting", ""));
                    this.SetAmplitude(NRZ_Amplitude);
                    FWAppObj.UpdateRunStats("Setting Amplitude for " + strPreset + ": " + NRZ_Amplitude.ToString() + "mV\n");
                }



            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Uses the same lookup as SetPresetAmplitude but applies no report override. Any failure
        /// returns -1.0, which callers can test as a value below zero.
        /// </summary>
        public double GetPresetAmplitude(string TestTag, string strPreset)
        {
            try
            {
                double rs;
                if (ReportModuleObj.ResultReport.GetResultValue(TestTag, "Amplitude Setting", "") == "")
                {
                    rs = double.Parse(ReportModuleObj.ResultReport.GetResultValue("LaunchAmplitudeCal", "Settings", ""));
                    return rs;
                }
                else
                {
                    double NRZ_Amplitude = double.Parse(ReportModuleObj.ResultReport.GetResultValue(TestTag, "Amplitude Setting", ""));
                    return NRZ_Amplitude;
                }
            }
            catch (Exception)
            {
                return -1.0;
            }
        }

        /// <summary>
        /// Sets nominal taps on the BERT. In the TXEQSkipTP1Cal case for TxInitialLinkEQ or
        /// TxEQResponseTime tests the values are sent unmapped. Otherwise they are mapped through
        /// CalVariableStorage and clamped so that de-emphasis is not above 0 and preshoot is not
        /// below 0. De-emphasis is written before and after preshoot, and data output is switched
        /// on in both cases.
        /// </summary>
        public void SetPreset(double dDeEmp, double dPreshoot)
        {
            IBertScope BertScope = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BertID);
            FWDebug.PrintLine("DeEmphasis value=" + dDeEmp.ToString());
            FWDebug.PrintLine("Preshoot value=" + dPreshoot.ToString());

            if (FWAppObj.GetVar("TXEQSkipTP1Cal") == "True" && ( FWAppObj.GetCurrentTestTag().Contains("TxInitialLinkEQ") ||
                FWAppObj.GetCurrentTestTag().Contains("TxEQResponseTime")))
            {
                BertScope.SetDeEmphasisInDB(dDeEmp);
                BertScope.SetPreShootInDB(dPreshoot);
                BertScope.SetDeEmphasisInDB(dDeEmp);
            }
            else           
            {
                double dMappedDeEmp = CalVariableStorage.GetSetting(dDeEmp, FWAppObj.GetProperty("DataRate") + "_DeEmphasisCalibration");
                double dMappedPreShoot = CalVariableStorage.GetSetting(dPreshoot, FWAppObj.GetProperty("DataRate") + "_PreShootCalibration");

                if (dMappedDeEmp >= 0)
                    dMappedDeEmp = 0;
                if (dMappedPreShoot <= 0)
                    dMappedPreShoot = 0;
                BertScope.SetDeEmphasisInDB(dMappedDeEmp);
                BertScope.SetPreShootInDB(dMappedPreShoot);
                BertScope.SetDeEmphasisInDB(dMappedDeEmp);

            }
            BertScope.TurnOnData(true);
        }
        #endregion

        #region AverageAcquisition
        /// <summary>
        /// Only the AgilentScope and RemoteKeysightScope libraries get a command. It uses the first
        /// entry of the lProcessChannel field, not a fresh GetRawChannel result, so that field must
        /// already be filled.
        /// </summary>
        public void EnableVppMeasurement()
        {
            IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope ||
                PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.RemoteKeysightScope)
            {
                Scope.WriteCmd(":MEASURE:VAMPLITUDE " + lProcessChannel[0]);
            }
        }

        /// <summary>
        /// Returns at once while a preset calibration is marked in progress for the current tag.
        /// With the two Keysight-type libraries it polls the waveform count against the configured
        /// acquisition count up to ten times, two seconds apart, then waits two seconds more, about
        /// 22 seconds at most. With any other library it polls the acquisition state up to twenty
        /// times, five seconds apart. Neither loop raises an error when it runs out.
        /// </summary>
        public void WaitTillAveragingFinish()
        {
            if (FWAppObj.GetVar(FWAppObj.GetCurrentTestTag() + "PresetCalibrationInProgress") == "True")
            {
                // Empty statement: the wait is skipped for this tag.
                ;
            }
            else if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope ||
                     PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.RemoteKeysightScope)
            {
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
                int iSetAcqCnt = int.Parse(Scope.Query(":ACQuire:COUNt?"));
                for (int i = 0; i < 10; i++)
                {
                    // Once the count reaches the target, it waits half a second and stops polling.
                    // The two-second wait after the loop still follows.
                    if (int.Parse(Scope.Query(":WAV:COUNT?")) >= iSetAcqCnt)
                    {
                        Thread.Sleep(500);
                        break;
                    }
                    Thread.Sleep(2000);
                }
                Thread.Sleep(2000);
            }

            else
            {
                IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
                for (int i = 0; i < 20; i++)
                {
                    // Any reply containing the character "0" ends the wait.
                    if (Scope.Query(":ACQUIRE:STATE?").Contains("0"))
                    {
                        break;
                    }
                    Thread.Sleep(5000);
                }
            }
        }


        /// <summary>
        /// With the Keysight-type libraries it enables averaging and sets the count and trigger
        /// position. For Gen5 or Gen6 it also sets the sample rate, configures the record length
        /// and starts a single acquisition. For other generations only the Keysight-type setup is
        /// done.
        /// </summary>
        public void SetupScopeAverageAcquisition()
        {
            IOscilloscope Scope = TestEquipmentObj.Equipment.GetEquipment(ScopeID) as IOscilloscope;
            if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope ||
                PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.RemoteKeysightScope)
            {
                // Keysight scopes average 512 acquisitions. The Beltara branch below uses 64.
                Scope.WriteCmd(":ACQuire:AVERage 1");
                Scope.WriteCmd(":ACQuire:COUNt 512");
                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                {
                    Scope.SetTriggerPosition(-4.0e-9);
                }
                else
                {
                    Scope.SetTriggerPosition(-4.0e-9);
                }
            }

            // For Gen5/Gen6, the sample rate is set first because the record length in the
            // non-Beltara branch is computed from the rate read back from the scope.
            if (PCIECEMStandardCalMethod.IsGen5Gen6())
            {
                Scope.SetSampleRate(PCIECEMStandardCalMethod.ScopeSamplingRate);
                if (PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    // The Beltara library averages 64 acquisitions and uses a fixed 50000-point
                    // record only for "Dual ATI".
                    Scope.WriteCmd("ACQuire:MODe AVErage");
                    Scope.WriteCmd("ACQuire:NUMAVg 64");
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                        Scope.SetRecordLength(50000);
                }
                else
                {
                    // Scales 5000 points by the sample rate divided by 1.6e11 and truncates the
                    // result. For example, 2.56e11 gives 8000 points and 1.6e11 gives 5000.
                    Scope.SetRecordLength((long)(int)(5000 * (Scope.GetSampleRate() / 1.6e+11)));
                }
                // Starts one averaged acquisition. WaitTillAveragingFinish can then poll until it
                // completes.
                Scope.RunSingle();
            }
        }

       

        #endregion
    }

}
