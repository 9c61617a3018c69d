/*
 * Controls a multi-module bit-error-rate test instrument by sending SCPI command strings through
 * the inherited WriteCmd and Query. Most methods first select a target: unit entry 1, a module ID,
 * and usually port 1. When IsQuickGPIB() is false the selection goes out as separate writes, and
 * when it is true as one semicolon-joined write. The setting or reading that follows acts on
 * whatever was selected last, so every command depends on the selection sent just before it.
 * Module IDs come from the static PAM3BERTID and SIBERTID fields, which all instances share, and
 * from the fixed IDs 4 and 8 used for jitter, sub-rate clock and noise. Millivolt and percent
 * wrappers convert units and delegate; several swallow exceptions, and numeric getters return
 * 9E+36 on failure.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace EquipmentLib
{
    /// <summary>
    /// The base class Anritsu1900BERT supplies WriteCmd, Query and IsQuickGPIB. This class only
    /// builds the command strings and the module selections that come before them.
    /// </summary>
    public class Anritsu1900PAM3BERT : Anritsu1900BERT, IBertScope
    {
        /// <summary>
        /// Static, so every instance and every method that uses the default module reads the same
        /// value. SetPAM3BERTID changes it for all of them at once.
        /// </summary>
        public static string PAM3BERTID = "5";
        /// <summary>
        /// Static module ID used only by DefaultSetup, where that module's clock selection is set
        /// to EXT. SetSIBERTID replaces it for every instance.
        /// </summary>
        public static string SIBERTID = "7";

        /// <summary>
        /// Resets the instrument and sets clock routing: the SIBERTID module to EXT, module 4 to
        /// INT1 and the PAM3BERTID module to INT2. It then sets rate, output, jitter-input, offset,
        /// emphasis and noise defaults, and the order matters because each block acts on the module
        /// selected just before it.
        /// </summary>
        public void DefaultSetup()
        {
            // The 1000 ms pause after the memory initialize comes before DefaultEquipmentProperty
            // and every later command.
            WriteCmd(":SYSTem:MEMory:INITialize");
            Thread.Sleep(1000);
            DefaultEquipmentProperty();
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + SIBERTID);
            WriteCmd(":SYSTem:INPut:CSELect EXT");

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + "4");
            }
            else
            {
                // Quick mode sends unit entry and module selection as one semicolon-joined write;
                // the resulting selection is the same as in the two-write branch.
                WriteCmd(":UENTry:ID 1;:MODule:ID " + "4");
            }
            WriteCmd(":SYSTem:INPut:CSELect INT1");

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID);
            }
            // The 500 ms pause separates selecting the PAM3BERTID module from writing its INT2
            // clock selection.
            Thread.Sleep(500);
            WriteCmd(":SYSTem:INPut:CSELect INT2");
            // If the read-back still contains EXT, the SIBERTID module is set to EXT again and the
            // PAM3BERTID module to INT2 again. This retry happens once and is not checked
            // afterwards.
            if(Query(":SYSTem:INPut:CSELect?").Contains("EXT")==true)
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + SIBERTID);
                WriteCmd(":SYSTem:INPut:CSELect EXT");

                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":SYSTem:INPut:CSELect INT2");
            }
            
            // Both paths above end with the PAM3BERTID module selected, so the calibration and the
            // FULLrate clock rate go to that module.
            WriteCmd(":OUTPut:DATA:PCALibration");
            WriteCmd(":SYSTem:OUTPut:CRATe FULLrate");

            // Only the module changes here; the unit entry and port stay as they were last
            // selected.
            WriteCmd(":MODule:ID 4");
            WriteCmd(":SOURce:OUTPut:DATA:SELect FULL");

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID "+PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                // Reselects the PAM3BERTID module on port 1. The jitter input, AC offset and
                // emphasis type set below apply there.
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            WriteCmd(":OUTPut:DATA:JINPut ON");
            WriteCmd(":OUTPut:DATA:AOFFset ON");

            WriteCmd(":SOURce:EMPHasis:TYPE Coefficient");

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                // Module 8 carries the noise settings; both noise sources are switched off as the
                // last setup step.
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
            }
            WriteCmd(":SOURce:DMNoise:ENABle 0");
            WriteCmd(":SOURce:CMNoise:ENABle 0");
        }

        /// <summary>
        /// No validation is done: the string is pasted verbatim into later MODule:ID commands from
        /// every method that uses the default module.
        /// </summary>
        public void SetPAM3BERTID(string strModuleID)
        {
            PAM3BERTID = strModuleID;
            FWDebug.Print("Set PAM4 PPG ID to " + PAM3BERTID);
        }

        /// <summary>
        /// Only DefaultSetup reads SIBERTID, so the new value takes effect on the next DefaultSetup
        /// call.
        /// </summary>
        public void SetSIBERTID(string strModuleID)
        {
            SIBERTID = strModuleID;
            FWDebug.Print("Set SI PPG ID to " + SIBERTID);
        }

        /// <summary>
        /// Loads the pattern on the default PAM3BERTID module.
        /// </summary>
        public void LoadPatternFile(string strFile)
        {
            LoadPatternFile(PAM3BERTID, strFile);
        }

        /// <summary>
        /// The name chooses the pattern source. A bare name, with no slash or backslash, of PRBS or
        /// PRTS followed by an integer starts the built-in generator. Any other bare name is
        /// recalled as a TXT file from the user pattern folder named after the application. A name
        /// containing a path separator is recalled as given. Example: "PRTS 7" sets PRTS length 7;
        /// "PRBS" alone or "prbs7.txt" fails the integer parse and is recalled as a file.
        /// </summary>
        public void LoadPatternFile(string strModuleID, string strFile)
        {
            try
            {
                string strTmp = strFile;
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModuleID);
                WriteCmd(":PORT:ID 1");

                // Query is used only to read one entry from the instrument error queue; the reply
                // is discarded. It is read again after the pattern command.
                this.Query("SYST:ERR?");
                Thread.Sleep(500);
                bool bPatternSet = false;

                string strFile2 = strTmp;

                if(!strTmp.Contains(@"\")&&!strTmp.Contains("/"))
                {
                    // The verbatim literals keep every backslash as written, so each separator in
                    // this path is doubled.
                    strFile2 = @"C:\\UserPatterns\\" + FWAppObj.GetAppName() + @"\\" + strTmp;
                    if (strTmp.ToUpper().StartsWith("PRBS"))
                    {
                        bool bOk = true;
                        try
                        {
                            // All spaces are removed before parsing, so "PRBS 15" parses as 15. An
                            // empty remainder or any non-digit makes int.Parse throw, which only
                            // clears bOk.
                            int.Parse(strTmp.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                        }
                        catch (Exception x)
                        {
                            bOk = false;
                        }
                        if (bOk)
                        {
                            // Only the outer whitespace is trimmed: "PRBS 15" becomes "15" for the
                            // length command.
                            string strNum = strTmp.ToUpper().Replace("PRBS", "").Trim();
                            WriteCmd(":SOURce:PATTern:TYPE PRBS");
                            WriteCmd(":SOURce:PATTern:PAM4:PRBS:LENGth " + strNum);
                            bPatternSet = true;
                        }
                    }
                    // This is a separate if, not an else; a name cannot start with both prefixes,
                    // so at most one generator branch sets bPatternSet.
                    if(strTmp.ToUpper().StartsWith("PRTS"))
                    {
                        bool bOk = true;
                        try
                        {
                            int.Parse(strTmp.ToUpper().Replace("PRTS", "").Replace(" ", ""));
                        }
                        catch (Exception x)
                        {
                            bOk = false;
                        }
                        if (bOk)
                        {
                            string strNum = strTmp.ToUpper().Replace("PRTS", "").Trim();
                            // The pattern type is written only when the instrument does not
                            // already report PRTS; the length is written every time.
                            if (Query(":SOURce:PATTern:TYPE?").Contains("PRTS") == false)
                            {
                                WriteCmd(":SOURce:PATTern:TYPE PRTS");
                            }
                            WriteCmd(":SOURce:PATTern:PAM3:PRTS:LENGth " + strNum);
                            bPatternSet = true;
                        }
                    }
                }
                // Reached for every path, every non-numeric suffix and every other bare name; all
                // of these are recalled as a DATA pattern file.
                if (bPatternSet == false)
                {
                    WriteCmd(":SOURce:PATTern:TYPE DATA");
                    this.WriteCmd(":SYSTem:MMEMory:PATTern:RECall " + "\"" + strFile2 + "\"" + ", TXT");
                }

                this.Query("SYST:ERR?");

                // TurnOnData selects PAM3BERTID itself, so the output it enables belongs to that
                // module whatever strModuleID was passed.
                TurnOnData(true);
            }
            catch(AppFrameworkException ae)
            {
                throw new AppFrameworkException(ae.Message);
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// Truncates to whole millivolts, then to an even millivolt through integer division, and
        /// clamps to 0.048–0.532 V. Example: 0.3456 V gives 345, then 172, then 344, so 0.344 V is
        /// sent; 0.6 V is clamped to 0.532. The command then depends on the modulation type.
        /// </summary>
        public void SetOutputLevelInVolt(double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }

            double dTmp = ((int)(dLevel * 1000.0) / 2 * 2) / 1000.0;

            if (dTmp < 0.048)
            {
                dTmp = 0.048;
            }
            else if (dTmp > 0.532)
            {
                dTmp = 0.532;
            }
            // The modulation is queried on every call. A reply containing PAM3 is checked first;
            // anything that is neither PAM3 nor PAM4 uses the plain DATA amplitude command.
            string strModulation = Query(":SOURce:MODulation:TYPE?");

            if (strModulation.Contains("PAM3"))
            {
                WriteCmd(":OUTPut:PAM3:TOTal:AMPLitude " + dTmp.ToString("F3"));
            }
            else if(strModulation.Contains("PAM4"))
            {
                WriteCmd(":OUTPut:PAM4:TOTal:AMPLitude " + dTmp.ToString("F3"));
            }
            else
                WriteCmd(":OUTPut:DATA:AMPLitude DATA," + dTmp.ToString("F3"));
        }
        /// <summary>
        /// The argument is in millivolts (e.g. 300 becomes 0.3 V). Any exception from the volt
        /// setter is swallowed.
        /// </summary>
        public void SetOutputLevel(double dLevel)
        {
            try
            {
                SetOutputLevelInVolt(dLevel / 1000.0);
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// Millivolt wrapper for the negative level-1 voltage (e.g. -100 becomes -0.1 V). The
        /// NotSupportedException thrown for non-PAM modulation is swallowed here.
        /// </summary>
        public void SetOutputLevel1(double dLevel)
        {
            try
            {
                SetOutputLevel1InVolt(dLevel / 1000.0);
            }
            catch (Exception x)
            {

            }
        }

        /// <summary>
        /// The percentage is clamped to 20–50 before selecting the module, e.g. 60 is sent as
        /// 50.000. Every exception is swallowed.
        /// </summary>
        public void SetOutputLevel1InPercent(double dPercent)
        {
            try
            {
                if (dPercent>50.0)
                {
                    dPercent = 50.0;
                }
                else if(dPercent<20.0)
                {
                    dPercent = 20.0;
                }
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + PAM3BERTID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
                }

                WriteCmd(":OUTPut:PAM3:LOWer:AMPLitude:PERCent " + dPercent.ToString("F3"));
            }
            catch(Exception x)
            {

            }
           
        }
        /// <summary>
        /// Millivolt wrapper for the level-2 voltage; exceptions from SetOutputLevel2InVolt are
        /// swallowed.
        /// </summary>
        public void SetOutputLevel2(double dLevel)
        {
            try
            {
                SetOutputLevel2InVolt(dLevel / 1000.0);
            }
            catch (Exception x)
            {

            }
        }

        public override string GetEquipmentTypeName()
        {
            return "Anritsu1900PAM3Bert";
        }

        /// <summary>
        /// Selects strModule, not the default module, then sets the rate. After either branch it
        /// always turns the data output on and writes clock rate HALF, which replaces the FULLrate
        /// set in DefaultSetup.
        /// </summary>
        public void SetDataRate(string strModule,double dDataRate)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModule);
                //port=1 for both 1-ch and 2-ch product because PAM4 is single ended output
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + strModule+";:PORT:ID 1");
            }
            // Any rate but an exact 12.8 sets the symbol rate directly. Values below 100 are taken
            // as already in Gbaud, and larger values are taken as Hz and divided by 1e9.
            if(dDataRate!=12.8)
            {
                // Example: 12.8e9 is not exactly 12.8, so it takes the direct path and is divided
                // down to 12.8.
                if (dDataRate < 100.0)
                {
                    WriteCmd(":OUTPut:PAM4:SRATe " + dDataRate.ToString());
                }
                else
                {
                    WriteCmd(":OUTPut:PAM4:SRATe " + (dDataRate/1e9).ToString());
                }
            }
            else
            {
                // Only an exact 12.8 reaches this branch. The named standard is tried first, and
                // the rate is set by hand only when the read-back does not report it.
                WriteCmd(":OUTPut:DATA:STANdard \"USB4_4\"");
                if(Query(":OUTPut:DATA:STANdard?").Contains("USB4_4") == false)
                {
                    WriteCmd(":OUTPut:DATA:STANdard \"Variable\"");
                    if (dDataRate < 100.0)
                    {
                        WriteCmd(":OUTPut:PAM4:SRATe " + dDataRate.ToString());
                    }
                    else
                    {
                        WriteCmd(":OUTPut:PAM4:SRATe " + (dDataRate / 1e9).ToString());
                    }

                }
                
            }
            
            WriteCmd(":OUTPut:DATA:OUTPut ON");
            
            WriteCmd(":SYSTem:OUTPut:CRATe HALF");
        }

        /// <summary>
        /// Converts the volt reading to millivolts. Any failure, including an unparsable reply,
        /// returns 9E+36 instead of throwing.
        /// </summary>
        public double GetCurrentOutputLevel()
        {
            try
            {
                return GetCurrentOutputLevelInVolt() * 1000.0;
            }
            catch (Exception x)
            {
                return 9E+36;
            }
        }

        /// <summary>
        /// Reads the amplitude with the same modulation choice as SetOutputLevelInVolt.
        /// double.Parse throws if the reply is not a plain number.
        /// </summary>
        public double GetCurrentOutputLevelInVolt()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            string strModulation = Query(":SOURce:MODulation:TYPE?");

            if (strModulation.Contains("PAM3"))
                return double.Parse(Query(":OUTPut:PAM3:TOTal:AMPLitude?"));
            else if (strModulation.Contains("PAM4"))
                return double.Parse(Query(":OUTPut:PAM4:TOTal:AMPLitude?"));
            else
                return double.Parse(this.Query(":OUTPut:DATA:AMPLitude? DATA"));
        }

        /// <summary>
        /// Truncates toward zero to whole millivolts and clamps to -0.150 to -0.034 V. Example:
        /// -0.0456 gives -45, sent as -0.045; -0.01 is clamped to -0.034. PAM4 modulation also uses
        /// the PAM3 level-1 command; any other modulation throws NotSupportedException.
        /// </summary>
        public void SetOutputLevel1InVolt(double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }

            double dTmp = ((int)(dLevel * 1000.0)) / 1000.0;
            
            if (dTmp < -0.150)
            {
                dTmp = -0.150;
            }
            else if (dTmp > -0.034)
            {
                dTmp = -0.034;
            }
            string strModulation = Query(":SOURce:MODulation:TYPE?");

            if (strModulation.Contains("PAM3")||strModulation.Contains("PAM4"))
                WriteCmd(":OUTPut:PAM3:LEVel1:VOLTage " + dTmp.ToString("F3"));
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Millivolt view of the level-1 voltage; failures return 9E+36.
        /// </summary>
        public double GetCurrentOutputLevel1()
        {
            try
            {
                return GetCurrentOutputLevel1InVolt() * 1000.0;
            }
            catch (Exception x)
            {
                return 9E+36;
            }
        }

        /// <summary>
        /// No modulation check is made here, unlike the setter; the reply is parsed directly.
        /// </summary>
        public 	double GetCurrentOutputLevel1InVolt()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }

            return double.Parse(Query(":OUTPut:PAM3:LEVel1:VOLTage?"));
        }
        /// <summary>
        /// Returns the lower-amplitude percentage set by SetOutputLevel1InPercent; a non-numeric
        /// reply throws.
        /// </summary>
        public double GetCurrentOutputLevel1InPercent()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }

            return double.Parse(Query(":OUTPut:PAM3:LOWer:AMPLitude:PERCent?"));
        }
        /// <summary>
        /// Truncates to whole millivolts and clamps to 0.034–0.150 V. Example: 0.2 V is sent as
        /// 0.150. PAM4 modulation also uses the PAM3 level-2 command, and other modulations throw
        /// NotSupportedException.
        /// </summary>
        public void SetOutputLevel2InVolt(double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            double dTmp = ((int)(dLevel * 1000.0)) / 1000.0;

            if (dTmp > 0.150)
            {
                dTmp = 0.150;
            }
            else if (dTmp < 0.034)
            {
                dTmp = 0.034;
            }
            string strModulation = Query(":SOURce:MODulation:TYPE?");

            if (strModulation.Contains("PAM3") || strModulation.Contains("PAM4"))
                WriteCmd(":OUTPut:PAM3:LEVel2:VOLTage " + dTmp.ToString("F3"));
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Millivolt view of the level-2 voltage; failures return 9E+36.
        /// </summary>
        public double GetCurrentOutputLevel2()
        {
            try
            {
                return GetCurrentOutputLevel2InVolt() * 1000.0;
            }
            catch (Exception x)
            {
                return 9E+36;
            }
        }

        public double GetCurrentOutputLevel2InVolt()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            return double.Parse(Query(":OUTPut:PAM3:LEVel2:VOLTage?"));

        }

        /// <summary>
        /// Uses fixed module 8. The quick branch sends no port selection, so the port stays as last
        /// selected.
        /// </summary>
        public void EnableDMNoise(bool bValue)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;"); 
            }
            if (bValue)
            {
                WriteCmd(":SOURce:DMNoise:ENABle 1");
            }
            else
            {
                WriteCmd(":SOURce:DMNoise:ENABle 0");
            }

        }

        /// <summary>
        /// The amplitude is sent unvalidated, formatted by the default double.ToString.
        /// </summary>
        public void SetDMNoiseAmplitude(double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;");
            }
            WriteCmd(":SOURce:DMNoise:AMPLitude " + dLevel.ToString());
        }

        public double GetDMNoiseAmplitude()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;");
            }
            return double.Parse(Query(":SOURce:DMNoise:AMPLitude?"));
        }

        /// <summary>
        /// The frequency string is forwarded exactly as given; calling ToString on a string returns
        /// the same text.
        /// </summary>
        public void SetDMNoiseFrequency(string strFreqInGHz)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;");
            }
            WriteCmd(":SOURce:DMNoise:FREQuency " + strFreqInGHz.ToString());
        }

        /// <summary>
        /// Returns the raw reply string without parsing.
        /// </summary>
        public string GetDMNoiseFrequency()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 8");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 8;");
            }
            return Query(":SOURce:DMNoise:FREQuency?");
        }

        /// <summary>
        /// Values outside 8–256 are logged and nothing is sent, not even the module selection.
        /// Valid values go to fixed module 4.
        /// </summary>
        public void SetSubrateClockDividerRate(int iNumber)
        {
            if (iNumber < 8 || iNumber > 256)
            {
                FWDebug.PrintErr("Sub-rate clock division rate out of range: 8 to 256\n");
                return;
            }
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;");
            }
            WriteCmd(":OUTPut:AUX:SUBRateclock " + iNumber.ToString());
        }

        /// <summary>
        /// Returns the raw reply, so no parse error can occur here.
        /// </summary>
        public string GetSubrateClockDividerRate()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;");
            }
            return Query(":OUTPut:AUX:SUBRateclock?");
        }

        /// <summary>
        /// Values outside 0.1–0.7 V are logged and the method returns before selecting module 4.
        /// </summary>
        public void SetSubrateClockAmplitude(double dValueInV)
        {
            if (dValueInV < 0.1 || dValueInV > 0.7)
            {
                FWDebug.PrintErr("Sub-rate clock amplitude out of range: 0.1 to 0.7\n");
                return;
            }
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;");
            }
            WriteCmd(":OUTPut:AUX:SUBRateclock:AMPLitude " + dValueInV.ToString());
        }

        /// <summary>
        /// Parses the module 4 sub-rate clock amplitude; a non-numeric reply throws.
        /// </summary>
        public double GetSubrateClockAmplitude()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;");
            }
            return double.Parse(Query(":OUTPut:AUX:SUBRateclock:AMPLitude?"));
        }

        /// <summary>
        /// Acts on the given module instead of the default; enable sends 1 and disable sends 0.
        /// </summary>
        public void EnableACOffset(string strModuleID, bool bEnable)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModuleID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + strModuleID + ";");
            }
            if (bEnable)
            {
                WriteCmd(":OUTPut:DATA:AOFFset 1");
            }
            else
            {
                WriteCmd(":OUTPut:DATA:AOFFset 0");
            }
        }

        /// <summary>
        /// Same selection pattern as EnableACOffset, switching the jitter input of the given
        /// module.
        /// </summary>
        public void EnableJitterInput(string strModuleID, bool bEnable)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModuleID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID "+ strModuleID + ";");
            }
            if (bEnable)
            {
                WriteCmd(":OUTPut:DATA:JINPut 1");
            }
            else
            {
                WriteCmd(":OUTPut:DATA:JINPut 0");
            }
        }

        /// <summary>
        /// Millivolt wrapper (e.g. 500 becomes 0.5 V); every exception is swallowed.
        /// </summary>
        public void SetAggressorOutputLevel(string strModuleID, double dLevel)
        {
            try
            {
                SetAggressorOutputLevelInVolt(strModuleID, dLevel / 1000.0);
            }
            catch (Exception x)
            {
                
            }
        }

        /// <summary>
        /// Rounds to an even millivolt as SetOutputLevelInVolt does, but clamps to 0.1–2.0 V and
        /// never checks modulation. Example: 1.2345 V gives 1234, then 617, then 1234, so 1.234 is
        /// sent.
        /// </summary>
        public void SetAggressorOutputLevelInVolt(string strModuleID, double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModuleID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + strModuleID + ";:PORT:ID 1");
            }

            double dTmp = ((int)(dLevel * 1000.0) / 2 * 2) / 1000.0;

            if (dTmp < 0.1)
            {
                dTmp = 0.1;
            }
            else if (dTmp > 2.0)
            {
                dTmp = 2.0;
            }
            WriteCmd(":OUTPut:DATA:AMPLitude DATA," + dTmp.ToString("F3"));
        }

        /// <summary>
        /// Millivolt view of the given module's amplitude; failures return 9E+36.
        /// </summary>
        public double GetCurrentAggressorOutputLevel(string strModuleID)
        {
            try
            {
                return GetCurrentAggressorOutputLevelInVolt(strModuleID) * 1000.0;
            }
            catch (Exception x)
            {
                return 9E+36;
            }
        }

        public double GetCurrentAggressorOutputLevelInVolt(string strModuleID)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + strModuleID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + strModuleID + ";:PORT:ID 1");
            }
            return double.Parse(Query(":OUTPut:DATA:AMPLitude? DATA"));
        }

        /// <summary>
        /// Splits the reply on runs of characters other than digits and dots, and takes the first
        /// piece that parses as a number. That value is read as Gbit/s and multiplied by 1e9.
        /// Example: "10.3125" returns 10.3125e9. An empty leading piece fails TryParse and is
        /// skipped. No numeric piece, or any exception, returns 9E+36.
        /// </summary>
        public double GetDataRate()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + PAM3BERTID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
                }

                foreach (string str1 in Regex.Split(this.Query(":OUTPut:DATA:BITRate?"), @"[^0-9\.]+"))
                {
                    double d;
                    if (double.TryParse(str1, out d))
                    {
                        return d * 1e9;
                    }
                }
                return 9E+36;
            }
            catch (Exception ae)
            {
                return 9E+36;
            }

        }

        /// <summary>
        /// Divides the argument by 100 before the UI setter, e.g. 5 becomes 0.05 UI.
        /// </summary>
        public void SetRj(double dRj)
        {
            SetRjInUI(dRj / 100.0);
        }

        /// <summary>
        /// The step depends on the rate: 0.004 at or below 3e9, 0.002 below 20e9, 0.004 from 20e9
        /// to 30e9, and 0.008 above 30e9. A failed rate read (9E+36) therefore uses 0.008. The
        /// value is rounded to the nearest step, e.g. 0.05 UI at 25e9 gives 12.5 + 0.5, so 13
        /// steps, 0.052. GetDataRate changes the selection, so module 4 is selected only after it.
        /// </summary>
        public void SetRjInUI(double dRj)
        {
            double dRate = GetDataRate();
            double dStep = 0.002;
            if (dRate <= 3e9) dStep = 0.004;
            if (dRate >= 20e9) dStep = 0.004;
            if (dRate > 30e9) dStep = 0.008;
            double dValue = ((int)((dRj / dStep) + 0.5)) * dStep;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;" + ":PORT:ID 1");
            }
            WriteCmd(":SOURce:JITTer:RJ:ENABle ON");
            WriteCmd(":SOURce:JITTer:RJ:AMPLitude " + dValue.ToString());
        }

        /// <summary>
        /// Divides the argument by 100 before SetSjInUI, e.g. 10 becomes 0.1 UI.
        /// </summary>
        public void SetSj(double dSj)
        {
            SetSjInUI(dSj / 100.0);
        }

        /// <summary>
        /// The step is 0.002 at or below 3e9, 0.001 up to 15e9, 0.002 up to 30e9, and 0.004 above.
        /// Example: 0.013 UI at 20e9 gives 6.5 + 0.5, so 7 steps, 0.014. As in SetRjInUI, the rate
        /// is read before module 4 is selected because that read reselects the default module.
        /// </summary>
        public void SetSjInUI(double dSj)
        {
            double dRate = GetDataRate();
            double dStep = 0.001;
            if (dRate > 15e9) dStep = 0.002;
            if (dRate > 30e9) dStep = 0.004;
            if (dRate <= 3e9) dStep = 0.002;
            double dValue = ((int)((dSj / dStep) + 0.5)) * dStep;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID 4");
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID 4;" + ":PORT:ID 1");
            }
            WriteCmd(":SOURce:JITTer:SJ:ENABle ON");
            WriteCmd(":SOURce:JITTer:SJ:AMPLitude " + dValue.ToString());
        }

        /// <summary>
        /// Always sends the three selection writes separately, whatever IsQuickGPIB returns.
        /// </summary>
        public void TurnOnClock(bool bOn)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + PAM3BERTID);
            WriteCmd(":PORT:ID 1");

            if (bOn)
            {
                this.WriteCmd(":OUTPut:CLOCk:OUTPut ON");
            }
            else
            {
                this.WriteCmd(":OUTPut:CLOCk:OUTPut OFF");
            }
        } 

        /// <summary>
        /// Data output, emphasis and the ASET setting are switched together, so this method cannot
        /// leave one of them on while turning the others off.
        /// </summary>
        public void TurnOnData(bool bOn)
        {

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID+";:PORT:ID 1");
            }
            if (bOn)
            {
                this.WriteCmd(":OUTPut:DATA:OUTPut ON");
                WriteCmd(":SOURce:EMPHasis:ENABle ON");
                this.WriteCmd(":SOURce:OUTPut:ASET ON");
            }
            else
            {
                this.WriteCmd(":OUTPut:DATA:OUTPut OFF");
                WriteCmd(":SOURce:EMPHasis:ENABle OFF");
                this.WriteCmd(":SOURce:OUTPut:ASET OFF");
            }
        }

        /// <summary>
        /// Switches insertion-loss compensation on the default module.
        /// </summary>
        public void TurnOnInsertionLossCompensation(bool bOn)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID+";:PORT:ID 1");
            }
            if (bOn)
            {
                this.WriteCmd(":SYSTem:ILOSs:CMPensation:ENABle ON");
            }
            else
            {
                this.WriteCmd(":SYSTem:ILOSs:CMPensation:ENABle OFF");
            }
        }

        /// <summary>
        /// Clamps to 0–2 dB, then rounds to 0.1 dB with Math.Round's default round-half-to-even.
        /// Example: 0.25 gives 2.5, then 2, so 0.2 is sent; 0.75 gives 8, so 0.8.
        /// </summary>
        public void SetInsertionLossCompensationIndB(double ddB)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID+";:PORT:ID 1");
            }
            if (ddB < 0.0)
                ddB = 0.0;
            else if (ddB > 2.0)
                ddB = 2.0;

            ddB = Math.Round(ddB * 10.0) / 10.0;

            WriteCmd(":SYSTem:ILOSs:CMPensation " + ddB.ToString());
        }

        /// <summary>
        /// Reads the compensation back; a non-numeric reply makes double.Parse throw.
        /// </summary>
        public double GetInsertionLossCompensationIndB()
        {

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID+";:PORT:ID 1");
            }
            return double.Parse(this.Query(":SYSTem:ILOSs:CMPensation?"));
        }

        /// <summary>
        /// Enabling starts transmission of the training sequence and disabling stops it; neither
        /// command takes a parameter.
        /// </summary>
        public void EnableFVtrainingSequence(bool bEnable)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID+";:PORT:ID 1");
            }
            if (bEnable)
            {
                WriteCmd(":SOURce:PATTern:PAM3:USB4:STRansmit");
            }
            else
            {
                WriteCmd(":SOURce:PATTern:PAM3:USB4:STOP");
            }
        }

        /// <summary>
        /// Out-of-range values are logged and then clamped, not rejected. Example: 10 ns is sent as
        /// 20 and 100 ns as 80.
        /// </summary>
        public void SetLFPStPeriod(double nanosecond)
        {
            if (nanosecond < 20)
            {
                FWDebug.PrintErrLine("Setting value" + nanosecond.ToString() + " < min value 20");
                nanosecond = 20.0;
            }
            else if (nanosecond > 80)
            {
                FWDebug.PrintErrLine("Setting value" + nanosecond.ToString() + " > max value 80");
                nanosecond = 80.0;
            }

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            WriteCmd(":SOURce:PATTern:PAM3:USB4:TPERiod " + nanosecond.ToString());
        }

        /// <summary>
        /// Parses the period reply as a double; a non-numeric reply throws.
        /// </summary>
        public double GetLFPStPeriod()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            return double.Parse(Query(":SOURce:PATTern:PAM3:USB4:TPERiod?"));
        }

        /// <summary>
        /// Maps any integer to one of three settings: below 47 gives D45, above 53 gives D55, and
        /// 47–53 gives D50. Example: 46 gives D45, 50 gives D50, 54 gives D55.
        /// </summary>
        public void SetLFPSDutyCycle(int ipercent)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            if (ipercent < 47)
            {
                WriteCmd(":SOURce:PATTern:PAM3:USB4:DUTY D45");
            }
            else if (ipercent > 53)
            {
                WriteCmd(":SOURce:PATTern:PAM3:USB4:DUTY D55");
            }
            else
            {
                WriteCmd(":SOURce:PATTern:PAM3:USB4:DUTY D50");
            }
        }

        /// <summary>
        /// Returns the raw duty-cycle token as the instrument replies.
        /// </summary>
        public string GetLFPSDutyCycle()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            return Query(":SOURce:PATTern:PAM3:USB4:DUTY?");
        }

        /// <summary>
        /// Same commands as EnableFVtrainingSequence, which it calls directly.
        /// </summary>
        public void EnableLFPSDataTransmit(bool bEnable)
        {
            EnableFVtrainingSequence(bEnable);
        }

        /// <summary>
        /// true sends swing HIGH and false sends LOW.
        /// </summary>
        public void SetLFPSSwingHeigh(bool bEnable)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            if (bEnable)
            {
                this.WriteCmd(":SOURce:PATTern:PAM3:USB4:SWINg HIGH");
            }
            else
            {
                this.WriteCmd(":SOURce:PATTern:PAM3:USB4:SWINg LOW");
            }
        }
        /// <summary>
        /// Sends one manual trigger per iteration with a 200 ms pause after each, so 5 triggers
        /// take about 1 s. Zero or a negative count sends only the selection.
        /// </summary>
        public void TriggerPatternManual(int iTimes)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + PAM3BERTID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + PAM3BERTID + ";:PORT:ID 1");
            }
            for(int i=0;i< iTimes;i++)
            {
                this.WriteCmd(":SOURce:PATTern:PAM3:USB4:MANual");
                Thread.Sleep(200);
            }
        }
    }
}
