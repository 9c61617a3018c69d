/*
 * Derives the shared calibration settings from string properties read through
 * FWAppObj.GetProperty. These settings are the raw data channels, trigger level, scope bandwidth
 * and sampling rate, SJ and DM ranges, eye targets and limits, and which sigtest version property
 * applies. The DataRate property chooses most results, tested directly or through IsGen5Gen6, and
 * GetScopeLib folds three scope library names into "AgilentScope" before the scope checks.
 * Instrument methods cast equipment found by BertID, ScopeID or the ids "BERT" and "Scope" and
 * send SCPI strings, repeating the entry, module and port select in each write. Limit getters fall
 * back to fixed defaults when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
using EquipmentLib;
using IxraTra.TestImplementation;
using System.IO;

namespace PCIECEM6RxTestPlugin
{
    public partial class PCIECEMStandardCalMethod : CalMethod
    {
        /// <summary>
        /// Returns the two raw data channels: 1 and 2 for Beltara Dual ATI or the Keysight dual-channel
        /// scope library, otherwise 1 and 3. Each get builds a new list, so a caller may change the
        /// list it receives.
        /// </summary>
        public static List<int> lRawDataChannels
        {
            get
            {
                // The Beltara check uses the normalized scope lib name. The Keysight check reads the
                // raw ScopeLib property, because the normalized name turns every Keysight library
                // into "AgilentScope".
                if (GetScopeLib() == "BeltaraDPOJETScope")
                {
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                        return new List<int>() { 1, 2 };
                }

                else
                {
                    if (FWAppObj.GetProperty("ScopeLib") == "KeysightDualChannelScope")
                        return new List<int>() { 1, 2 };
                }
                // Reached when neither two-channel case matches, so the first entry is 1 in every
                // branch; SetPresetCalTriggering relies on index 0 for its trigger source.
                return new List<int>() { 1, 3 };
            }
        }

        // this is true if we are using both historical compliance and sigtest measurement.
        public bool IsUsingSigTest()
        {
            bool bRetVal = false;
           
            // True only when DataRate is "Gen6_64G", RjSjCalMethod is "System Defined" and
            // GetSjFrequency returns more than 90000000. A frequency of exactly 90000000 gives
            // false and 100000000 gives true. Every other data rate reaches the final return with
            // false.
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                if (FWAppObj.GetProperty("RjSjCalMethod") == "System Defined")
                {
                    if (GetSjFrequency() <= 90000000)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return bRetVal;
        }

        public int CheckSigtest6MinorVersion()
        {
            try
            {
                // The version string comes from whichever property GetSigtestPropertyName picks
                // for the current data rate and test tag, so the result can change with the
                // running test.
                string RevNo = FWAppObj.GetProperty(GetSigtestPropertyName());

                string[] RevParts = RevNo.Split('.');

                // Only a first dotted part of "6" counts, and the third part is returned: "6.0.4"
                // gives 4 and "5.1.2" gives -1. A string with fewer than three parts, such as
                // "6.1", throws on the index. A non-numeric third part fails the parse. The catch
                // turns both into -1.
                if (RevParts[0] == "6")
                {
                    return Int32.Parse(RevParts[2]);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        public void SetAmplitude(double dSetting)
        {
            // Nothing is sent unless the BERTLib property contains the substring tested here;
            // other BERT libraries leave the output untouched.
            if (FWAppObj.GetProperty("BERTLib").Contains("Anritsu"))
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // On the Gen6 path dSetting is taken as millivolts and written as volts, so
                    // SetAmplitude(400) sends 0.4. The entry 1, module 7, port 1 select is written
                    // as its own command before the amplitude command.
                    dSetting = dSetting / 1000;    // Convert mV to V

                    // Set to module 7 port 1
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                    // Set amplitude
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":OUTPut:PAM4:TOTal:AMPLitude " + dSetting);

                }
                else
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).SetOutputLevel(dSetting);
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).TurnOnData(true);
                }
            }
        }

        public double GetAmplitude()
        {
            if (FWAppObj.GetProperty("BERTLib").Contains("Anritsu"))
            {
                // Mirrors SetAmplitude: the same port is selected, then the volt reply is
                // multiplied by 1000, so a reply of 0.4 returns 400. A reply that double.Parse
                // rejects throws to the caller, since this method has no catch.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // Set to module 7 port 1
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");

                    // Get amplitude
                    double dLevel = double.Parse(((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).Query(":OUTPut:PAM4:TOTal:AMPLitude?")) * 1000;    // Convert V to mV

                    return dLevel;
                }
                else
                {
                    return ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).GetCurrentOutputLevel();
                }
            }
            else
            {
                // For BERT libraries without the tested substring nothing is queried and callers
                // receive 9e36 instead of a reading.
                return 9e36;
            }
        }

        /// <summary>
        /// Writes only the select, the enable and the pre-cursor 2 value; unlike the pre-cursor 1
        /// and post-cursor 1 setters it does not send the emphasis standard and type.
        /// </summary>
        public void SetPreShoot2InDB(double dSetting)
        {
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:PRE:CURSor2 " + dSetting);
        }

        public double GetCurrentPreShoot2InDB()
        {
            try
            {
                // The query string re-sends the port select, enable, standard and type before
                // asking for pre-cursor 2, so each read also leaves those settings applied. Any
                // failed query or parse returns 9e36.
                return Double.Parse(((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).Query(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:STANdard PCI_EX6;:SOURce:EMPHasis:TYPE DPCI;:SOURce:EMPHasis:PRE:CURSor2?"));
            }

            catch (Exception e)
            {
                return 9e36;
            }
        }

        /// <summary>
        /// Pre-cursor 1 is written here with the same setup prefix that GetCurrentPreShootInDB
        /// sends before its query, so write and read address the same port and emphasis type.
        /// </summary>
        public void SetPreShootInDB(double dSetting)
        {
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:STANdard PCI_EX6;:SOURce:EMPHasis:TYPE DPCI;:SOURce:EMPHasis:PRE:CURSor1 " + dSetting);
        }

        public double GetCurrentPreShootInDB()
        {
            try
            {
                // Same pattern as the pre-cursor 2 read: setup prefix, then the query, with 9e36
                // on any exception.
                return Double.Parse(((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).Query(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:STANdard PCI_EX6;:SOURce:EMPHasis:TYPE DPCI;:SOURce:EMPHasis:PRE:CURSor1?"));
            }

            catch (Exception e)
            {
                return 9e36;
            }
        }

        public void SetDeEmphasisInDB(double dSetting)
        {
            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:STANdard PCI_EX6;:SOURce:EMPHasis:TYPE DPCI;:SOURce:EMPHasis:POST:CURSor1 " + dSetting);
        }

        public double GetCurrentDeEmphasisInDB()
        {
            try
            {
                return Double.Parse(((IBertScope)TestEquipmentObj.Equipment.GetEquipment(this.BertID)).Query(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;:SOURce:EMPHasis:STANdard PCI_EX6;:SOURce:EMPHasis:TYPE DPCI;:SOURce:EMPHasis:POST:CURSor1?"));
            }

            catch (Exception e)
            {
                return 9e36;
            }
        }

        public static bool IsGen5Gen6()
        {
            // True for "Gen5_32G" and "Gen6_64G" only; Gen3, Gen4 and any unrecognized DataRate
            // give false. Many getters below choose between their Gen5/Gen6 limits and older
            // limits on this result.
            if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                return true;
            else
                return false;
        }

        public static void CopyFinalCalWaveform(int iTotalSigTestCount)
        {
            try
            {
                // The Gold folder is deleted with its contents and created again, so files from an
                // earlier run are gone and each File.Move below targets a folder that starts
                // empty.
                if (Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold"))
                {
                    FWDebug.PrintLine("Deleting Gold Waveform Directory");
                    Directory.Delete(FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold", true);
                }
                FWDebug.PrintLine("Creating Gold Waveform Directory");
                Directory.CreateDirectory(FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold");
                FWDebug.PrintLine("Gold Directory Created");

                // For each index from 0 to iTotalSigTestCount - 1, files named TempWaveform<i>*
                // are moved, not copied, into Gold. The wildcard is a prefix match, so with a
                // count of 12 the pass for i = 1 also moves the TempWaveform10 and TempWaveform11
                // files. The passes for 10 and 11 then find nothing left.
                for (int i = 0; i < iTotalSigTestCount; i++)
                {
                    string[] sWaveformFiles = Directory.GetFiles(FWAppObj.GetAppAppDataPath() + "\\Waveform\\", "TempWaveform" + i + "*");
                    
                    FWDebug.PrintLine("File count" + sWaveformFiles.Length);

                    if (Directory.Exists(FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold"))
                    {
                        for (int j = 0; j < sWaveformFiles.Length; j++)
                        {
                            FWDebug.PrintLine("waveform file" + sWaveformFiles[j]);
                            // Skips a listed path that no longer exists by the time it is reached.
                            if (File.Exists(sWaveformFiles[j]))
                            {
                                FWDebug.PrintLine("Copying files " + sWaveformFiles[j] + " to " + FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold\\" + Path.GetFileName(sWaveformFiles[j]));
                                File.Move(sWaveformFiles[j], FWAppObj.GetAppAppDataPath() + "\\Waveform\\Gold\\" + Path.GetFileName(sWaveformFiles[j]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole transfer after one debug line. Files already moved
                // stay in Gold and the rest stay in the Waveform folder.
                FWDebug.Print("Error in copying final waveform");
            }
        }

        public static string PromptISIChange(string strMessage, string strTitle, string DialogType)
        {
            // Uses the fixed equipment id "BERT". For one specific BERTLib value, data output is
            // switched off while the dialog is shown and switched back on after it returns.
            IBertScope bert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                bert.TurnOnData(false);
            }

            // The dialog result string is returned unchanged; for other BERT libraries the output
            // state is not touched.
            string strDialogResult = FWAppObj.ShowMessage(strMessage,strTitle,DialogType);

            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                bert.TurnOnData(true);
            }
            return strDialogResult;
        }

        public static bool IsUXRScope()
        {
            // Sends *idn? on every call, so each Gen6 read of ScopeSamplingRate and each
            // TriggerLevel check on the preset pattern costs a scope query. The reply is
            // uppercased, so the two substrings match in any letter case.
            string sIdn = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Query("*idn?");
            if (sIdn.ToUpper().Contains("KEYSIGHT") && sIdn.ToUpper().Contains("UXR"))
            {
                return true;
            }
            return false;
        }
		
        public int checkBeltaraMinorVersion()
        {
            try
            {
                // Beltara Dpojet driver returns "Tektronix,DPO75902SX,C020318,FV:7.0.1.12(Patch Initiated On 22 June 2012)"
                string RevNo = ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID)).Query("*IDN?");

                // Takes the text after "FV:", cuts it at the first space and returns the second
                // dotted part, so a reply ending "FV:10.12.3 build" gives 12. If "FV:" is absent,
                // IndexOf returns -1 and the substring starts at index 2 of the reply. Any
                // exception in this chain returns 0.
                string TempRevNo = RevNo.Substring(RevNo.IndexOf("FV:") + 3);
                string strFinalRevNumber = TempRevNo.Split(new char[] { ' ' })[0];
                string[] RevParts = strFinalRevNumber.Split('.');

                int iMinor = Int32.Parse(RevParts[1]);

                return iMinor;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        public void SetPresetCalTriggering()
        {
            IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(this.ScopeID);

            // Runs only when GetScopeLib returns exactly "BeltaraDPOJETScope"; other scopes are
            // left untouched. Trigger A fires on a negative-polarity period longer than 4 ns at 15
            // mV on the first raw data channel, which is channel 1.
            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                scope.WriteCmd("TRIGGER:A:TYPE PUL");
                scope.WriteCmd("TRIGger:A:PULse:CLASS PERIOD");
                scope.WriteCmd("TRIGger:A:PULSE:SOUrce CH" + lRawDataChannels[0].ToString());
                scope.WriteCmd("TRIGger:A:LEVEL 15e-3");
                scope.WriteCmd("TRIGger:A:PULse:PERIOD:POLarity NEGATIVE");
                scope.WriteCmd("TRIGger:A:PULse:PERIOD:WHEN GREATERTHAN");
                scope.WriteCmd("TRIGger:A:PULse:PERIOD:LOWLIMIT 4E-9");

                // Trigger B is configured only when checkBeltaraMinorVersion reports 12 or more,
                // and a failed version read returns 0 and skips this block. B is armed by A and
                // looks for a positive-polarity period with the same level and lower limit.
                if(checkBeltaraMinorVersion() >= 12)
                {
                    // Arm trigger 
                    scope.WriteCmd("TRIGger:B:STATE 1");
                    scope.WriteCmd("TRIGger:B:BY ARMATRIGB");
                    scope.WriteCmd("TRIGGER:B:TYPE PUL");
                    scope.WriteCmd("TRIGger:B:PULse:CLASS PERIOD");
                    scope.WriteCmd("TRIGger:B:PULSE:SOUrce CH" + lRawDataChannels[0].ToString());
                    scope.WriteCmd("TRIGger:B:LEVEL 15e-3");
                    scope.WriteCmd("TRIGger:B:PULse:PERIOD:POLarity POSITIVE");
                    scope.WriteCmd("TRIGger:B:PULse:PERIOD:WHEN GREATERTHAN");
                    scope.WriteCmd("TRIGger:B:PULse:PERIOD:LOWLIMIT 4E-9");

                    if (FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                    {
                        // Logic qualification is added only on single-ATI Beltara scopes. Dual ATI
                        // leaves it off.
                        scope.WriteCmd("TRIGger:B:PULse:PERiod:QUAlify LOGIC");
                    }
                }

                // Written whatever the firmware minor version: auto holdoff, a -4 ns horizontal
                // delay, a 50000-point record and the zoom window position and scale.
                scope.WriteCmd("TRIGger:A:HOLDoff:BY Auto");
                scope.WriteCmd("HORizontal:DELay:TIMe -4E-9");
                scope.SetRecordLength(50000); // This is done internally tool takes care of proper length. This is for cal channels only
                scope.WriteCmd("ZOOm:MODe 1");
                scope.WriteCmd("ZOOm:HORizontal:POSition 50");
                scope.WriteCmd("ZOOm:HORizontal:SCAle 15");
            }
        }

        public double TriggerLevel()
        {
            double vLevel;

            // Any setting other than "Auto" reads PresetAmplitudeTriggerLevel as a number scaled
            // down by 1000, so "20" gives 0.020. A value double.Parse rejects throws to the
            // caller. "Auto" picks from a fixed table by scope library, ATI type, BERT pattern,
            // scope model and test tag.
            if (FWAppObj.GetProperty("PresetAmplitudeTriggerSetting") != "Auto")
            {
                vLevel = Double.Parse(FWAppObj.GetProperty("PresetAmplitudeTriggerLevel")) / 1000;
            }
            else
            {
                if (GetScopeLib() == BeltaraScope)
                {
                    // Under BeltaraScope, "Dual ATI" gives 0.010 and any other scope type 0.05.
                    if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    {
                        try
                        {
                            vLevel = 0.010;
                        }
                        catch (Exception e)
                        {
                            vLevel = 0.080;
                        }
                    }
                    else
                        vLevel = 0.05;
                }
                else if (GetScopeLib() == AgilentScope)
                {
                    // Applies under AgilentScope with the "PCIE_Gen6_Preset_Pattern" pattern. A
                    // scope for which IsUXRScope is true gets 0.025 only during the
                    // "Preset9Calibration" tag and 0.05 otherwise. Any other pattern gets 0.015.
                    // Libraries that are neither BeltaraScope nor AgilentScope fall to 0.05.
                    if (BertPatternFile == "PCIE_Gen6_Preset_Pattern")
                    {
                        if (IsUXRScope())
                        {
                            if (FWAppObj.GetCurrentTestTag() == "Preset9Calibration")
                            {
                                vLevel = 0.025;
                            }
                            else
                            {
                                vLevel = 0.05;
                            }
                        }
                        else
                            vLevel = 0.05;
                    }
                    else
                    {
                        vLevel = 0.015;
                    }
                }
                else
                    vLevel = 0.05;
            }

            return vLevel;
        }

        /// <summary>
        /// Gives the same channel choice as lRawDataChannels, but compares against the BeltaraScope
        /// constant instead of the literal "BeltaraDPOJETScope".
        /// </summary>
        public static List<int> GetRawChannel()
        {
            if (GetScopeLib() == BeltaraScope)
            {
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                    return new List<int>() { 1, 2 };
            }

            else
            {
                if (FWAppObj.GetProperty("ScopeLib") == "KeysightDualChannelScope")
                    return new List<int>() { 1, 2 };
            }

            return new List<int>() { 1, 3 };
        }

        public static double ScopeBandwidth
        {
            get
            {
                // The per-rate value is only a fallback, replaced whenever the property below
                // parses. Gen6 and Gen5 start at 50e9, Gen3 at 12e9 and any other rate at 25e9.
                double dValue = 50.0e9;
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    dValue = 50.0e9;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    dValue = 50.0e9;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    dValue = 12e9;
                }
                else
                {
                    dValue = 25e9;
                }

                try
                {
                    // The properties are scaled by 1e9, so "33" gives 33e9. At Gen5 and Gen6,
                    // TP2ScopeBandwidth is used while the variable TP2CalibrationInProgress is
                    // exactly "True", and ScopeBandwidth is used otherwise. A parse failure keeps
                    // the per-rate value.
                    if (FWAppObj.GetProperty("DataRate") == "Gen5_32G" ||FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                    {
                        if (FWAppObj.GetVar("TP2CalibrationInProgress") == "True")
                        {
                            dValue = double.Parse(FWAppObj.GetProperty("TP2ScopeBandwidth")) * 1.0e9;
                        }
                        else
                        {
                            dValue = double.Parse(FWAppObj.GetProperty("ScopeBandwidth")) * 1.0e9;
                        }
                    }
                    else
                    {
                        dValue = double.Parse(FWAppObj.GetProperty("ScopeBandwidth")) * 1.0e9;
                    }
                }
                catch (Exception) { }
                return dValue;
            }
        }

        public static double ScopeSamplingRate
        {
            get
            {
                // Fixed by data rate with no property override. Gen6 gives 256e9 when IsUXRScope
                // is true and 150e9 otherwise. Gen5 gives 150e9, Gen3 50e9 and any other rate
                // 100e9.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    if (IsUXRScope())
                        return 256.0e9;
                    else
                        return 150.0e9;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                {
                    return 150.0e9;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    return 50.0e9;
                }
                else
                {
                    return 100.0e9;
                }
            }
        }

        public static string SeasimFolder
        {
            get
            {
                string SeasimVersion = FWAppObj.GetProperty("SeasimVersion");

                // An empty SeasimVersion is treated as "1.09", which maps to the "rc3" folder. An
                // unlisted version maps to the 2.0.103f folder, the same as selecting that
                // version.
                if (SeasimVersion == "")
                {
                    SeasimVersion = "1.09";
                }

                switch (SeasimVersion)
                {
                    case "1.08":
                        return "Seasim 1.08";
                    case "1.09":
                        return "Seasim 1.09 rc3";
                    case "2.01":
                        return "Seasim 2.01";
                    case "2.0.101a":
                        return "Seasim 2.0.101a";
                    case "2.0.102":
                        return "Seasim 2.0.102";
                    case "2.0.103f":
                       return "Seasim 2.0.103f";
                    case "2.0.104d":
                        return "Seasim 2.0.104d";
                    default:
                        return "Seasim 2.0.103f";
                }
            }
        }

        public static string FinalEyeCalibrationTestTag()
        {
            // The tag depends only on EyeCalibrationMethod being exactly "Seasim".
            if (FWAppObj.GetProperty("EyeCalibrationMethod") == "Seasim")
            {
                return "SeasimFinalEyeCalibration";
            }
            else
            {
                return "FinalEyeCalibration";
            }
        }

        public static string GetSigtestPropertyName()
        {
            // Check Gen3 Data rate
            if (IsGen5Gen6() == false)
            {
                // For rates other than Gen5 and Gen6, Gen4 and Gen3 both read the Gen4 version
                // property, and any other rate reads the Gen3 one.
                if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                {
                    return "Gen4SigTestVersion";
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                {
                    return "Gen4SigTestVersion";  // Gen3 legacy signal test is no longer supported
                }
                else
                {
                    return "Gen3SigTestVersion";
                }
            }

            // Check Gen5 and Gen6
            else if (IsGen5Gen6() == true)
            {
                // For sj ,rj, Ui or sjinui does not matter what version so return the latest version
                if ((FWAppObj.GetCurrentTestTag() == "PCIECEMRjCal") ||
                    (FWAppObj.GetCurrentTestTag() == "PCIECEMSjCalibration") ||
                    (FWAppObj.GetCurrentTestTag() == "OutputJitterMeasurement"))
                {
                    string sPropertyName = "SJRJSigTestVersion";

                    // if the target sigtest version is not set, do previous behaviour
                    if (String.IsNullOrEmpty(FWAppObj.GetProperty(sPropertyName)))
                    {
                        if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                        {
                            return "Gen6SigTestVersion";
                        }
                        else
                        {
                            sPropertyName = "Gen5SigTestVersion";
                        }
                    }

                    return sPropertyName;
                }
                else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    return "Gen6SigTestVersion";
                }
                else
                {
                    return "Gen5SigTestVersion";
                }
            }
            return "Gen5SigTestVersion";
        }

        public static bool IsSigTest6
        {
            get
            {
                if (IsGen5Gen6() == false)
                {
                    return false;
                }
                // Check Gen5 and Gen6
                else if (IsGen5Gen6() == true)
                {
                    // For the three jitter tags the answer is whether SJRJSigTestVersion starts
                    // with "6". For other tags only a Gen6SigTestVersion starting with "6" gives
                    // true, including at the Gen5 data rate, and any other value gives false.
                    // Rates other than Gen5 and Gen6 give false.
                    if ((FWAppObj.GetCurrentTestTag() == "PCIECEMRjCal") ||
                        (FWAppObj.GetCurrentTestTag() == "PCIECEMSjCalibration") ||
                        (FWAppObj.GetCurrentTestTag() == "OutputJitterMeasurement"))
                    {
                        if (FWAppObj.GetProperty("SJRJSigTestVersion").ToUpper().StartsWith("6"))
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (FWAppObj.GetProperty("Gen6SigTestVersion").ToUpper().StartsWith("6"))
                            return true;
                        else if (FWAppObj.GetProperty("Gen6SigTestVersion").ToUpper().StartsWith("PHOENIX"))
                            return false;
                        else if (FWAppObj.GetProperty(GetSigtestPropertyName()).ToUpper().StartsWith("5"))
                            return false;
                        else
                            return false;
                    }
                }
                return false;
            }
        }

        public static double NominalSJInUI
        {
            get
            {
                // At Gen6 the SJ window runs from 0.032 to 0.096 UI around a 0.050 nominal; every
                // other rate uses 0.1 for the minimum, nominal and maximum alike.
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    return 0.050;
                }
                else
                {
                    return 0.1;
                }
            }
        }

        public static double MinSJInUI
        {
            get
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    return 0.032;
                }
                else
                {
                    return 0.1;
                }
            }
        }

        public static double MaxSJInUI
        {
            get
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    return 0.096;
                }
                else
                {
                    return 0.1;
                }
            }
        }

        public static double SJSweepResolutionInUI
        {
            get
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // The property is scaled by 100, so "0.008" returns 0.8. That equals the
                    // default used when the property is empty or does not parse. Other rates
                    // return 0.1 without reading the property.
                    if (FWAppObj.GetProperty("SJSweepResolutionInUI") != "")
                    {
                        try
                        {
                            double dSJSweepResolution = double.Parse(FWAppObj.GetProperty("SJSweepResolutionInUI")) * 100;
                            return dSJSweepResolution;
                        }
                        catch (Exception e)
                        {
                            return 0.8;
                        }
                    }
                    else
                        return 0.8;
                }
                else
                {
                    return 0.1;
                }
            }
        }

        public static double dMinDM
        {
            get
            {
                if (IsGen5Gen6() == true)
                {
                    double dM = 0.005;
                    try
                    {

                        // At Gen5 and Gen6, DM_Min_Limit is divided by 1000, so "5" gives 0.005,
                        // matching the default kept when parsing fails. Older rates use 0.01 with
                        // no property lookup.
                        dM = double.Parse(FWAppObj.GetProperty("DM_Min_Limit")) / 1000;
                    }
                    catch (Exception e)
                    {
                    }
                    return dM;
                }
                else
                {
                    return 0.01;
                }
            }
        }

        public static double dMaxDM
        {
            get
            {
                if (IsGen5Gen6() == true)
                {
                    double dm = 0.03;
                    try
                    {
                        // Same scheme as dMinDM with DM_Max_Limit: "30" gives 0.03, which is also
                        // the default. Older rates use 0.025.
                        dm = double.Parse(FWAppObj.GetProperty("DM_Max_Limit")) / 1000;
                    }
                    catch (Exception e)
                    {

                    }
                    return dm;
                }
                else
                {
                    return 0.025;
                }
            }
        }

        public static double EyeheightToMatch
        {

            get
            {
                try
                {

                    // Both limits must parse before the target is tried. With both present, a
                    // parsable EyeHeightTarget wins; otherwise the midpoint is used, so limits
                    // 0.012 and 0.018 give 0.015. If either limit fails, 0.015 is returned. This
                    // getter is not gated by data rate.
                    double dMin = double.Parse(FWAppObj.GetProperty("EyeHeightMinLimit"));
                    double dMax = double.Parse(FWAppObj.GetProperty("EyeHeightMaxLimit"));
                    try
                    {
                        double dTarget = double.Parse(FWAppObj.GetProperty("EyeHeightTarget"));
                        return dTarget;
                    }
                    catch (Exception e)
                    {

                    }
                    return (dMin + dMax) / 2;
                }
                catch (Exception e)
                {
                    return 0.015;
                }
            }
        }
        public static double EyeHeightToMatchMin
        {
            get
            {
                // Eye spec for Gen5 Eye Height Min is 13.5mV and Gen3 is 13mV. This was confirmed in 
                // a F2F meeting. June 19 2013, we are going to increase 
                // eye height measured to 15mV to account for calibration noise. Since this is for CEM measurement
                // we are reporting this eye height measurement in the report file.

                double dCEMEyeHeightLimitMin;

                if (IsGen5Gen6())
                {
                    try
                    {
                        // At Gen5 and Gen6 the min limit is compared with EyeheightToMatch. A
                        // limit above it throws inside the try, so the catch logs to run stats and
                        // the getter returns 0.0135: min 0.016 against target 0.015 ends at
                        // 0.0135. Other rates return 0.0135 without reading the property.
                        dCEMEyeHeightLimitMin = double.Parse(FWAppObj.GetProperty("EyeHeightMinLimit"));
                        if (dCEMEyeHeightLimitMin > EyeheightToMatch)
                        {
                            throw new AppFrameworkException("You have defined eye height min limit to be higher than spec value of " + EyeheightToMatch + ". Please change the limit and try again.");
                        }
                        return dCEMEyeHeightLimitMin;
                    }

                    catch (Exception e)
                    {
                        FWAppObj.UpdateRunStats("Error in Parsing Eye Height Min Limit. Reverting to Default");
                    }

                }
                return 0.0135;
            }
        }

        public static double EyeHeightToMatchMax
        {
            // Eye spec for Gen5 Eye Height Min is 13.5mV and Gen3 is 13mV. This was confirmed in 
            // a F2F meeting. June 19 2013, we are going to increase 
            // eye height measured to 15mV to account for calibration noise. Since this is for CEM measurement
            // we are reporting this eye height measurement in the report file.

            get
            {
                double dCEMEyeHeightLimitMax;

                if (IsGen5Gen6())
                {
                    try
                    {
                        // Mirror of the min check: a max limit below EyeheightToMatch, such as
                        // 0.014 against 0.015, or an unparsable value ends in the catch and
                        // returns 0.0165.
                        dCEMEyeHeightLimitMax = double.Parse(FWAppObj.GetProperty("EyeHeightMaxLimit"));
                        if (dCEMEyeHeightLimitMax < EyeheightToMatch)
                        {
                            throw new AppFrameworkException("You have defined eye height min limit to be higher than spec value of " + EyeheightToMatch + ". Please change the limit and try again.");
                        }
                        return dCEMEyeHeightLimitMax;
                    }

                    catch (Exception e)
                    {
                        FWAppObj.UpdateRunStats("Error in Parsing Eye Height Min Limit. Reverting to Default");
                    }

                }
                return 0.0165;
            }
        }

        public static string PCIESeasimConfigFile
        {
            get
            {
                string sConfFile = FWAppObj.GetProperty("SeasimConfigFile");
                // A null or empty SeasimConfigFile falls back to the fixed include file name; any
                // other value is returned as given.
                if (string.IsNullOrEmpty(sConfFile))
                {
                    return "pcie-gen5-long_fineADC.inc";
                }
                return sConfFile;
            }
        }

        public static double EyeWidthToMatch
        {
            get
            {
                if (IsGen5Gen6())
                {
                    try
                    {
                        // Same order as EyeheightToMatch: the target first when both limits parse,
                        // otherwise the midpoint, so limits 8.875 and 9.875 give 9.375, which is
                        // also the parse-failure default. Unlike the height version, rates other
                        // than Gen5 and Gen6 skip the properties and return 18.755.
                        double dMin = double.Parse(FWAppObj.GetProperty("EyeWidthMinLimit"));
                        double dMax = double.Parse(FWAppObj.GetProperty("EyeWidthMaxLimit"));
                        try
                        {
                            double dTarget = double.Parse(FWAppObj.GetProperty("EyeWidthTarget"));
                            return dTarget;
                        }
                        catch (Exception e)
                        {

                        }
                        return (dMax + dMin) / 2;
                    }
                    catch (Exception e)
                    {
                        return 9.375;
                    }
                }
                else
                {
                    return 18.755;
                }

            }
        }

        public static double EyeWidthToMatchMin
        {
            get
            {
                // Eye spec for Gen5 Eye Width Min is 9.375ps and Gen3 is 18.75ps. This was confirmed in 
                // a F2F meeting. June 19 2013, we are going to decrease 
                // eye width measured to 8.875ps to account for calibration noise. Since this is for CEM measurement
                // we are reporting this eye width measurement in the report file.
                double dCEMEyeWidthLimitMin;

                if (IsGen5Gen6())
                {
                    try
                    {
                        // A min limit above EyeWidthToMatch throws inside the try and is caught.
                        // The caller sees 8.875 after a run-stats message rather than an
                        // exception. Rates other than Gen5 and Gen6 return 18.25 directly.
                        dCEMEyeWidthLimitMin = double.Parse(FWAppObj.GetProperty("EyeWidthMinLimit"));
                        if (dCEMEyeWidthLimitMin > EyeWidthToMatch)
                        {
                            throw new AppFrameworkException("You have defined eye Width min limit to be higher than spec value of " + EyeWidthToMatch + ". Please change the limit and try again.");
                        }
                        return dCEMEyeWidthLimitMin;
                    }

                    catch (Exception e)
                    {
                        FWAppObj.UpdateRunStats("Error in Parsing Eye Width Min Limit. Reverting to Default");
                    }

                    return 8.875;
                }
                return 18.25;
            }
        }

        public static double EyeWidthToMatchMax
        {
            // Eye spec for Gen5 Eye Width Max is 9.375ps and Gen3 is 18.75ps. This was confirmed in 
            // a F2F meeting. June 19 2013, we are going to increase 
            // eye width measured to 9.875ps to account for calibration noise. Since this is for CEM measurement
            // we are reporting this eye width measurement in the report file.
            get
            {
                double dCEMEyeWidthLimitMax;

                if (IsGen5Gen6())
                {
                    try
                    {
                        // Mirror of EyeWidthToMatchMin: a max below EyeWidthToMatch or an
                        // unparsable value yields 9.875, and rates other than Gen5 and Gen6 get
                        // 19.25.
                        dCEMEyeWidthLimitMax = double.Parse(FWAppObj.GetProperty("EyeWidthMaxLimit"));
                        if (dCEMEyeWidthLimitMax < EyeWidthToMatch)
                        {
                            throw new AppFrameworkException("You have defined eye Width limit to be higher than specs. Please change the limit and try again");
                        }
                        return dCEMEyeWidthLimitMax;
                    }

                    catch (Exception e)
                    {
                        FWAppObj.UpdateRunStats("Error in Parsing Eye Width Max Limit. Reverting to Default");
                    }

                    return 9.875;
                }
                
                return 19.25;
            }
        }

        public static double EyeheightGen3ToMatch
        {

            get
            {
                 // Adding an if condition for AirCards and by doing this it affects the code where
                 // property "EyeHeightTargetGen3" is used, no code has to change for this enhancement
                 if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                 {
                   return 0.041;
                 }
                    else
                  {
                   return 0.045;
                  }
            }
        }

        public static double EyeWidthGen3ToMatch
        {
            get
            {
                // Adding an if condition for AirCards and by doing this it affects the code where
                // property "EyewidthTargetGen3" is used, no code has to change for this enhancement
                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    return 41.25;
                }
                else
                {
                    return 45;
                }

              }
        }
        public static double EyeWidthGen3ToMatchMin
        {
            get
            {
                // Adding an if condition for AirCards and by doing this it affects the code where
                // property "EyewidthTargetGen3" is used, no code has to change for this enhancement
                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {
                    return 39.25;
                }
                else
                {
                    return 43;
                }

           }
        }
        public static double EyeWidthGen3ToMatchMax
        {
            get
            {
                return EyeWidthGen3ToMatch;
            }
        }
        public static double EyeHeightGen3ToMatchMin
        {
            get
            {
                return EyeheightGen3ToMatch;
            }
        }

        public static double EyeHeightGen3ToMatchMax
        {
            get
            {
                // Adding an if condition for AirCards and by doing this it affects the code where
                // property "EyeHeightTargetGen3" is used, no code has to change for this enhancement
                if (FWAppObj.GetProperty("DeviceType") == "Add In Card")
                {

                    return 0.046;
                }
                else
                {
                    return 0.05;
                }

                 }
        }

        public static void SetRealEdge()
        {
            if (GetScopeLib() == AgilentScope)
            {
                // Real-edge acquisition is enabled, followed by the scope's Wait call, only for
                // AgilentScope with UseRealEdge exactly "True". ApplySkewAndAttenuation runs
                // afterwards for every scope library.
                if (FWAppObj.GetProperty("UseRealEdge") == "True")
                {
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).WriteCmd(":ACQuire:REDGe 1");
                    ((IOscilloscope)TestEquipmentObj.Equipment.GetEquipment("Scope")).Wait();
                }
            }

            // Set Skew Here
            ApplySkewAndAttenuation();
        }

        public static string GetBERTLib()
        {
            // To support future BERT library change into Anritsu only.
            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
                return AnritsuBERT;
            else
                return FWAppObj.GetProperty("BERTLib");
        }

        public static string GetScopeLib()
        {
            // To support future scope lib change into Keysight and Beltara only.
            if (FWAppObj.GetProperty("ScopeLib") == "KeysightDualChannelScope")
                return "AgilentScope";
            else if (FWAppObj.GetProperty("ScopeLib") == "KeysightInfiniiumScope")
                return "AgilentScope";
            else if (FWAppObj.GetProperty("ScopeLib") == "KeysightScope")
                return "AgilentScope";
            else
                return FWAppObj.GetProperty("ScopeLib");
        }

        public static double GetDataRate()
        {
            // Gen6 returns 32e9, the same as Gen5, and an unrecognized DataRate falls back to 16e9
            // like Gen4.
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G")
                return 16.0e9;
            else if (FWAppObj.GetProperty("DataRate") == "Gen3_8G")
                return 8e9;
            else if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
                return 32.0e9;
            else if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                return 32.0e9;
            else
                return 16.0e9;
        }

        public static double GetSjAmplitude()
        {
            try
            {
                // The property name is built from the SjFrequency string as entered, so "100000"
                // reads PCIECEMSjCalibration_100000_Target. Any failure is rethrown as an
                // AppFrameworkException carrying a message about the calibration setting page.
                string strFreq = FWAppObj.GetProperty("SjFrequency");
                return double.Parse(FWAppObj.GetProperty("PCIECEMSjCalibration_" + strFreq + "_Target"));
            }
            catch (Exception e)
            {
                throw new AppFrameworkException("Sj Calibration Target in Calibration setting page must be a numeric value");
            }
        }

        public static void SetRjFilter()
        {
            // Acts only for the AnritsuBERT library. It selects entry 1, module 4, port 1, then
            // sets the RJ filter to USER with high-pass setting M_10. Other BERT libraries are
            // left alone.
            if (GetBERTLib() == AnritsuBERT)
            {
                IBertScope bert = TestEquipmentObj.Equipment.GetEquipment("BERT") as IBertScope;
                bert.WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
                bert.WriteCmd(":SOURce:JITTer:RJ:FILTer USER");
                bert.WriteCmd(":SOURce:JITTer:RJ:HPFilter M_10");
            }
        }
    }
}
