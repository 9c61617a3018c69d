/*
 * Drives a bit error rate tester through text commands, choosing between two command sets by the
 * BERTLib application property, where a value of "anritsu1900bert" (ignoring case and surrounding
 * spaces) selects the 1900 command set in most methods. Callers reach one shared GeneralBert
 * through Instance and pass it the instrument object for each call. Most methods first write unit,
 * module and port ID commands, because later setting commands apply to whichever module the
 * instrument has selected. The auto search methods start a measurement function, poll its state,
 * and turn the function off again. SetPGDelay applies a value that an earlier PG delay calibration
 * stored in the result report.
 */
using System;
using System.Linq;
using System.Threading;
using AppFrameWork;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using EquipmentLib;

namespace PCIECEM6RxTestPlugin
{
    public class GeneralBert
    {
        /// <summary>
        /// Created on first use of Instance and then reused for every later call.
        /// </summary>
        private static GeneralBert instance;

        /// <summary>
        /// Slot number of the error detector used in module and slot commands. Under the 1900
        /// library it comes from the ErrorDetectorSlot property: "5" gives 5, while an empty,
        /// missing or non-numeric value makes the parse throw, logs a message and gives 6. Any
        /// other library gives 4.
        /// </summary>
        public static int iED_ID
        {
            get
            {
                if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
                {
                    int iEDID = 6;
                    try
                    {
                        // Any parse exception is caught below, so a bad property value never
                        // escapes this getter.
                        iEDID = int.Parse(FWAppObj.GetProperty("ErrorDetectorSlot"));
                    }
                    catch (Exception)
                    {
                        DebugConsole.FWDebug.PrintLine(string.Format("error in selecting Error detector slot. Default to 6"));
                    }
                    return iEDID;
                }
                else
                {
                    return 4;
                }
            }
        }

        /// <summary>
        /// Creates the instance the first time it is read and returns that same object afterwards.
        /// </summary>
        public static GeneralBert Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GeneralBert();
                }
                return instance;
            }
        }

        string BertID = "BertScope";
        /// <summary>
        /// Sets up modulation, noise, clock inputs, data rate and calibration for the chosen
        /// library. On the 1900 path the order matters: modulation is chosen first, noise is
        /// cleared, clock inputs are selected, and only then are the data rate and output
        /// calibration applied. The other path uses an external clock on module 3 and an internal
        /// clock on the iED_ID module, pausing between the two.
        /// </summary>
        public void InitClockSource(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                // This selection must come before the SOURce command below, because that command
                // applies to the selected module.
                bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7");

                // Only the exact string "Gen6_64G" selects PAM4. Any other value, including one
                // that differs only in case, gets NRZ.
                if (FWAppObj.GetProperty("DataRate") != "Gen6_64G")
                {
                    bert.WriteCmd(":SOURce:MODulation:TYPE NRZ");
                }
                else
                {
                    // The error detector slot is switched to PAM4 sensing first, and then module 7
                    // is reselected so that the following source commands go to it rather than to
                    // the detector.
                    bert.WriteCmd(":UENTry:ID 1;:MODule:ID " + iED_ID + ";:SENSe:MODulation:TYPE PAM4");
                    bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7");
                    bert.WriteCmd(":SOURce:MODulation:TYPE PAM4");
                    bert.WriteCmd(":SOURce:PATTern:PAM4:GRAYcode OFF");
                }

                // Turns off both DM and CM noise on module 8, so that SetBERTDM and SetBERTCM
                // later start from a disabled state.
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 8");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:DMNoise:ENABle 0");
                bert.WriteCmd(":SOURce:CMNoise:ENABle 0");

                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 4");
                bert.WriteCmd(":SYSTem:INPut:CSELect INT1");
                bert.WriteCmd(":MODule:ID 7");
                bert.WriteCmd(":SYSTem:INPut:CSELect INT1");
                bert.WriteCmd(":SYSTem:INPut:CSELect INT2");
                // This is a substring test on the current test tag. Any tag that contains either
                // long stress voltage name keeps the PR clock output on, and every other test
                // turns it off.
                if (!FWAppObj.GetCurrentTestTag().Contains("Downstream_RxStressVoltageTest_long") && !FWAppObj.GetCurrentTestTag().Contains("RxStressVoltageMarginTest_long"))
                {
                    bert.WriteCmd(":MODule:ID 7;:OUTPut:PRCLock:SELect OFF");
                }

                // The data rate is set after the clock inputs are selected, and output calibration
                // runs after the rate is set.
                bert.SetDataRate(PCIECEMStandardCalMethod.GetDataRate());
                bert.WriteCmd(":OUTPut:DATA:PCALibration");

                // Emphasis is configured only for Gen5 or Gen6. ISI is enabled only when
                // EnableChannelISI is exactly "True"; any other value disables the S-parameter.
                if (PCIECEMStandardCalMethod.IsGen5Gen6())
                {
                    if (FWAppObj.GetProperty("EnableChannelISI") == "True")
                    {
                        // Reselects the unit, module and port before loading the S-parameter file,
                        // so that the file and enable commands go to module 7 port 1.
                        bert.WriteCmd(":UENTry:ID 1;:MODule:ID 7;:PORT:ID 1");
                        string sparm = @":SYSTem:MMEMory:EMPHasis:SPRecall ""C:\Anritsu\MP1900A\AppServers\bin\SysFile\Preset\Sparameter\MU195050A_NOISE.s2p""";
                        bert.WriteCmd(sparm);
                        bert.WriteCmd(":SOURce:SPARameter:ENABle 1");
                        bert.WriteCmd(":SOURce:SPARameter:RESPonse INVerse");
                    }
                    else
                    {
                        // No new selection is made here, so this command goes to the module most
                        // recently selected above, which is module 7.
                        bert.WriteCmd(":SOURce:SPARameter:ENABle 0");
                    }
                }
            }
            else
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 3");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SYSTem:INPut:CSELect EXT");
                // Waits one second after changing the clock source before the next module is
                // selected. The wait below likewise comes before the data rate is applied.
                Thread.Sleep(1000);

                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID " + iED_ID);
                bert.WriteCmd(":SYSTem:INPut:CSELect INT1");
                System.Threading.Thread.Sleep(1000);

                bert.SetDataRate(PCIECEMStandardCalMethod.GetDataRate());
            }
        }
        /// <summary>
        /// Turns on jitter input at the clock input of the detector module and at the data output
        /// module. The 1900 path uses iED_ID and module 7, and the other path uses modules 4 and 3.
        /// The 1900 path also enables the amplitude offset, and adds the PAM4 offset at Gen6_64G.
        /// </summary>
        public void InitJitterInput(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                // The port is selected before the module here. Each following INPut or OUTPut
                // command applies to the module selected just before it.
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":MODule:ID " + iED_ID);
                bert.WriteCmd(":INPut:CLOCk:JINPut ON");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":MODule:ID 7");
                bert.WriteCmd(":OUTPut:DATA:JINPut ON");
                bert.WriteCmd(":OUTPut:DATA:AOFFset ON");
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    bert.WriteCmd(":OUTPut:PAM4:AOFFset ON");
                }
            }
            else
            {
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":MODule:ID 4");
                bert.WriteCmd(":INPut:CLOCk:JINPut ON");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":MODule:ID 3");
                bert.WriteCmd(":OUTPut:DATA:JINPut ON");
            }
        }
        /// <summary>
        /// Uses a HALF output clock rate only for the 1900 library at exactly "Gen6_64G". Every
        /// other case writes FULL, on module 7 for the 1900 library or module 3 otherwise.
        /// </summary>
        public void SetClockRate(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 7");
                bert.WriteCmd(":PORT:ID 1");
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    bert.WriteCmd(":SYSTem:OUTPut:CRATe HALF");
                }
                else
                {
                    bert.WriteCmd(":SYSTem:OUTPut:CRATe FULL");
                }
            }
            else
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 3");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SYSTem:OUTPut:CRATe FULL");
            }
        }
        /// <summary>
        /// Under the 1900 library this writes nothing. Otherwise it selects module 1 through USB ID
        /// 5, enables the amplitude offset and sets the data input select to INT.
        /// </summary>
        public void SetDPPOffset_Input(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                // ignore since it is only done at Input calibration where it does not need this enabled.
            }
            else
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 1");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":USB:ID 5");
                bert.WriteCmd(":OUTPut:DATA:AOFFset ON");
                bert.WriteCmd(":SYSTem:INPut:DSELect INT");
            }
        }
        /// <summary>
        /// Disables SJ2 and sets its amplitude to 0, on module 4 for the 1900 library or module 6
        /// otherwise. Any exception is swallowed, so a failed write skips the remaining commands
        /// without telling the caller.
        /// </summary>
        public void DisableSJ2(IBertScope bert)
        {
            try
            {
                if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 4");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":SOURce:JITTer:SJ2:ENABle OFF");
                    bert.WriteCmd(":SOURce:JITTer:SJ2:AMPLitude 0");
                }
                else
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 6");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":SOURce:JITTer:SJ2:ENABle OFF");
                    bert.WriteCmd(":SOURce:JITTer:SJ2:AMPLitude 0");
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same pattern as DisableSJ2 for BUJ: it disables BUJ, sets its amplitude to 0, and
        /// swallows any exception.
        /// </summary>
        public void DisableBUJ(IBertScope bert)
        {
            try
            {
                if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 4");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":SOURce:JITTer:BUJ:ENABle OFF");
                    bert.WriteCmd(":SOURce:JITTer:BUJ:AMPLitude 0");
                }
                else
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 6");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":SOURce:JITTer:BUJ:ENABle OFF");
                    bert.WriteCmd(":SOURce:JITTer:BUJ:AMPLitude 0");
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Only the 1900 library is handled; any other library writes nothing. The amplitude is
        /// truncated toward zero, so 12.7 sends 12 and -3.9 sends -3.
        /// </summary>
        public void SetBERTDM(IBertScope bert, double dSetting)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 8");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:DMNoise:Enable 1");
                // Parsed and formatted with the current culture: "2.1" is sent as "2.10". A
                // missing or non-numeric txtDMFreq throws out of this method after DM noise has
                // already been enabled.
                double frequency = double.Parse(FWAppObj.GetProperty("txtDMFreq"));
                bert.WriteCmd(":SOURce:DMNoise:Frequency " + frequency.ToString("F2"));
                bert.WriteCmd(":SOURce:DMNoise:AMPLitude " + ((int)dSetting).ToString());
            }
        }
        /// <summary>
        /// Only the 1900 library is handled. The txtCMFreq frequency is truncated to an integer
        /// ("2.9" sends 2), and the amplitude is truncated the same way as in SetBERTDM.
        /// </summary>
        public void SetBERTCM(IBertScope bert, double dSetting)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 8");
                bert.WriteCmd(":PORT:ID 1");
                int frequency = (int)double.Parse(FWAppObj.GetProperty("txtCMFreq"));
                bert.WriteCmd(":SOURce:CMNoise:Enable 1");
                // The amplitude is set to 0 before the new frequency is written, and the requested
                // amplitude is applied only after that.
                bert.WriteCmd(":SOURce:CMNoise:AMPLitude 0");
                bert.WriteCmd(":SOURce:CMNoise:Frequency " + frequency.ToString());
                bert.WriteCmd(":SOURce:CMNoise:AMPLitude " + ((int)dSetting).ToString());
            }
        }
        /// <summary>
        /// Disables DM noise on module 8 under the 1900 library. Any other library writes nothing.
        /// </summary>
        public void InitializeDM(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 8");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:DMNoise:Enable 0");
            }
        }
        /// <summary>
        /// Disables CM noise on module 8 under the 1900 library. Any other library writes nothing.
        /// </summary>
        public void InitializeCM(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 8");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:CMNoise:Enable 0");
            }
        }
        /// <summary>
        /// Sets positive pattern logic on the output module: module 7 for the 1900 library, module
        /// 3 otherwise.
        /// </summary>
        public void OuputLogic(IBertScope bert)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 7");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:PATTern:LOGic POS");
            }
            else
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 3");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:PATTern:LOGic POS");
            }
        }

        /// <summary>
        /// Same as the overload above, but Polarity is appended to the command exactly as given,
        /// with no check of its value.
        /// </summary>
        public void OuputLogic(IBertScope bert, string Polarity)
        {
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 7");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:PATTern:LOGic " + Polarity);
            }
            else
            {
                bert.WriteCmd(":UENTry:ID 1");
                bert.WriteCmd(":MODule:ID 3");
                bert.WriteCmd(":PORT:ID 1");
                bert.WriteCmd(":SOURce:PATTern:LOGic " + Polarity);
            }
        }

        /// <summary>
        /// The query differs by library. The raw reply is returned untrimmed, so callers compare it
        /// after Trim.
        /// </summary>
        public string GetAutoSearchState(IBertScope bert)
        {
            string state = "";
            if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
            {
                state = bert.Query(":SENSe:MEASure:ASTate?");
            }
            else
            {
                state = bert.Query(":SENSe:MEASure:ASEarch:STATe?");
            }
            return state;
        }

        /// <summary>
        /// Unlike most methods, this one compares BERTLib exactly and is case-sensitive.
        /// "AnritsuBert" runs AnritsuAutoSearch, "Anritsu1900Bert" runs the 1900 search or
        /// adjustment, and any other value, including other casing, returns false with no command
        /// sent.
        /// </summary>
        public bool SetAutoSearh(IBertScope bert)
        {
            bool rstate = false;
            if (FWAppObj.GetProperty("BERTLib") == "AnritsuBert")
            {
                rstate = AnritsuAutoSearch(bert);
            }

            if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
            {
                if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
                {
                    // Requires bert to be the 1900 type. Otherwise the cast yields null and the
                    // Connect call throws.
                    Anritsu1900BERT bert1900 = bert as Anritsu1900BERT;

                    ((Equipment)bert1900).Connect();
                    
                    // Up to 3 search attempts. An attempt ends early on success, on Ignore, or on
                    // Retry. After three Retry answers, or three polling timeouts, the method
                    // returns false below.
                    for (int i = 0; i < 3; i++)
                    {
                        // Configures the search on slot iED_ID, channel 1 (for example "SLOT6,1"),
                        // with fine threshold and phase search, equalizer search off and CTLE
                        // search on, then starts it. ASE32 is reselected before each setting.
                        bert1900.WriteString(":SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:ASELslot SLOT" + iED_ID + ",1;:SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:VTHSearch FINE;:SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:PHSearch FINE;:SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:EQSearch OFF;:SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:CTLesearch ON;:SYSTem:CFUNction ASE32;:SENSe:MEASure:AASearch:STARt");
                        bool searchpass = false;
                        // Polls at 5-second intervals up to 30 times, so one attempt waits at most
                        // about 150 seconds and three attempts about 450 seconds, not counting
                        // time spent in prompts.
                        for(int j = 0; j < 30; j++)
                        {
                            Thread.Sleep(5000); //5 second intervals
                            // The state is read with a separate write and read on the 1900 object
                            // rather than through Query.
                            bert1900.WriteString(":SENSe:MEASure:ASEarch:STATe?");
                            string readcmd = "";
                            ((Equipment)bert1900).ReadCmd(ref readcmd);
                            FWDebug.PrintLine("Read Cmd:" + readcmd + "\n");
                            // The "-1" check is needed because "-1" also contains "1". A reply
                            // such as "0" ends polling as a success.
                            if ((readcmd.Contains("1")) && (!readcmd.Contains("-1"))) //auto search still running
                            {
                                continue;
                            }
                            else
                            {
                                // The search function is turned off before the result is acted on,
                                // whether it succeeded or failed.
                                bert.WriteCmd(":SYSTEM:CFUNCTION OFF");
                                if (readcmd.Contains("-1")) //failure search; report error and give option to retry
                                {
                                    string retval = FWAppObj.ShowMessage("Auto search is not able to find optimal setting. Would you like to retry?", "Auto Search", "AbortRetryIgnore");
                                    if (retval == "Retry")
                                    {
                                        break; //retries
                                    }
                                    else if (retval == "Ignore")
                                    {
                                        searchpass = true;
                                        break; //break to main
                                    }
                                    else
                                    {
                                        // Abort, or any answer other than Retry or Ignore, ends
                                        // the test with this exception.
                                        throw new AppFrameworkException("User has cancelled the test");
                                    }
                                }
                                else
                                {
                                    searchpass = true;
                                    break;
                                }
                            }
                        }

                        // If all 30 polls still read running, searchpass stays false and the next
                        // attempt starts a new search without turning the function off first.
                        if (searchpass)
                        {
                            rstate = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Below 64G, this starts a PTHR auto adjustment on slot iED_ID and checks its
                    // state once after 5 seconds. If the state still reads "1" the adjustment is
                    // stopped; otherwise the function is turned off.
                    bert.WriteCmd(":SYSTem:CFUNction AADJ32;:SENSe:MEASure:AADJust32:ITEM PTHR;:SENSe:MEASure:AADJust32:SELSlot SLOT" + iED_ID + ",1,ON;:SENSe:MEASure:AADJust32:STARt");
                    Thread.Sleep(5000);
                    string readcmd = bert.Query(":SENSe:MEASure:AADJust32:STATe?");
                    rstate = true;
                    if (readcmd.Contains("1"))
                    {
                        bert.WriteCmd(":SENSe:MEASure:AADJust32:STOP");
                    }
                    else
                    {
                        bert.WriteCmd(":SYSTEM:CFUNCTION OFF");
                    }
                }

                // One-second pause before returning on the 1900 path.
                System.Threading.Thread.Sleep(1000);
                // On the 1900 path the method returns false only when the 64G auto search did
                // not succeed; the adjustment below 64G returns true.
                return rstate;
            }
            // Reached only when BERTLib is not exactly "Anritsu1900Bert". It returns the
            // AnritsuAutoSearch result, or false when neither name matched.
            return rstate;
        }

        /// <summary>
        /// Returns true only when the polled state reads "0". It returns false on "-1", on timeout,
        /// or on any exception. Every return path first writes CFUNction OFF; if that write fails
        /// inside the catch, the exception escapes.
        /// </summary>
        public bool AnritsuAutoSearch(IBertScope bert)
        {
            try
            {
                string Mode = "ASEarch"; //Wide, Normal, Fine, ASEarch
                // When this method is reached from SetAutoSearh, BERTLib equals "AnritsuBert", so
                // this block is skipped on that path.
                if (FWAppObj.GetProperty("BERTLib") == "Anritsu1900Bert")
                {
                    //Setup required
                    bert.WriteCmd(":INPut:CLOCk:JINPut 1");
                    System.Threading.Thread.Sleep(1500);
                }
                FWDebug.Print("Start Auto Search.\n");
                string readresult = bert.Query(":SYSTem:CFUNction?");
                // Starts a fine, phase-mode auto search in one combined command.
                bert.WriteCmd(":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:SMODe FINE;:SENSe:MEASure:ASEarch:MODE PHASE;:SENSe:MEASure:ASEarch:STARt");
                string astate = GetAutoSearchState(bert);
                FWDebug.Print("Auto Search State: " + astate + ".\n");
                // Up to 10 polls at 2-second intervals (about 20 seconds), followed by one last
                // poll 2 seconds later.
                int n_timeout = 10;
                int n_checkcounter = 0;
                bool foundidle = false;
                while (n_checkcounter < n_timeout)
                {
                    System.Threading.Thread.Sleep(2000);
                    astate = GetAutoSearchState(bert);
                    FWDebug.Print("Auto Search State: " + astate + ".\n");

                    // Replies are compared after trimming. "0" means finished, "-1" means failed,
                    // and anything else, including an empty reply, counts toward the timeout.
                    if (astate.Trim() == "0")
                    {
                        System.Threading.Thread.Sleep(1000);
                        bert.WriteCmd(":SYSTem:CFUNction OFF");
                        return true;
                    }
                    else if (astate.Trim() == "-1")
                    {
                        System.Threading.Thread.Sleep(1000);
                        bert.WriteCmd(":SYSTem:CFUNction OFF");
                        return false;
                    }
                    else
                    {
                        n_checkcounter++;
                    }
                }//timetout check
                System.Threading.Thread.Sleep(2000); //extra wait 2 seconds before forcing an exit. (since polling interval is 2s)
                astate = GetAutoSearchState(bert);
                FWDebug.Print("Auto Search State: " + astate + ".\n");
                // At this final check, a search that still reads as running is treated as a
                // failure, just like "-1".
                if (astate.Trim() == "-1")
                {
                    System.Threading.Thread.Sleep(1000);
                    bert.WriteCmd(":SYSTem:CFUNction OFF");
                    return false;
                }
                else if (astate.Trim() == "0")
                {
                    System.Threading.Thread.Sleep(1000);
                    bert.WriteCmd(":SYSTem:CFUNction OFF");
                    return true;
                }
                else
                {
                    System.Threading.Thread.Sleep(1000);
                    bert.WriteCmd(":SYSTem:CFUNction OFF");
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Threading.Thread.Sleep(1000);
                bert.WriteCmd(":SYSTem:CFUNction OFF");
                return false;
            }
        }//Anritsu Auto Search

        /// <summary>
        /// Writes the commands to whatever module is currently selected and does not check the
        /// library. It starts the phase adjustment and returns without waiting for it to finish.
        /// Any exception is swallowed.
        /// </summary>
        public void SetAutoPhase(IBertScope bert)
        {
            try
            {
                bert.WriteCmd(":SYSTem:CFUNction AADJ32");
                bert.WriteCmd(":SYSTem:CFUNction AADJ32"); //Adding extra in response to auto phase causing bert driver to hang. I believe this is due to the autophase function not being ready. (without this, typically the speed is faster than the IO only when voltage is set/changed.
                bert.WriteCmd(":SENSe:MEASure:AADJust32:ITEM PHASe");
                bert.WriteCmd(":SENSe:MEASure:AADJust32:SLASet");
                bert.WriteCmd(":SENSe:MEASure:AADJust32:STARt");
            }
            catch (Exception e) { }
        }
        
        /// <summary>
        /// Under the 1900 library this only selects module 7 port 1. Otherwise it selects module 1
        /// and waits, polling once per second for up to 10 tries, until bit 0x10 of the emphasis
        /// condition clears. If the bit is still set after 10 tries, it returns silently.
        /// </summary>
        public void CheckOutputCondition(IBertScope bert)
        {
            try
            {
                if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 7");
                    bert.WriteCmd(":PORT:ID 1");
                }
                else
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":USB:ID 5");
                    bert.WriteCmd(":MODule:ID 1");
                
                    int retries = 0;
                    while (retries < 10)
                    {
                        System.Threading.Thread.Sleep(1000);
                        string retvalue = bert.Query(":INSTrument:EMPHasis:CONDition?"); //To make sure, it is not Pri 1 with DPP4.
                        // A reply of "18" gives 0x12, and 0x12 & 0x10 is nonzero, so polling
                        // continues. A reply of "2" gives 0 and polling stops. A reply above 255,
                        // or a non-numeric one, throws; the outer catch swallows it and the method
                        // returns.
                        byte condition = Convert.ToByte(int.Parse(retvalue));
                        int outputCondition = condition & 0x10;
                        if (outputCondition == 0)
                        {
                            break;
                        }
                        retries++;
                    }
                }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Under the 1900 library this does nothing. Otherwise it switches the data input to manual
        /// delay adjustment and applies the "PG Delay" value stored under the PGDelayCal result
        /// tag.
        /// </summary>
        public void SetPGDelay(IBertScope bert)
        {
            try
            {
                if (FWAppObj.GetProperty("BERTLib").Trim().ToLower() == "anritsu1900bert")
                {
                    //Do nothing
                }
                else
                {
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":PORT:ID 1");
                    bert.WriteCmd(":USB:ID 5");
                    bert.WriteCmd(":MODule:ID 1");
                    Thread.Sleep(1000);
                    bert.WriteCmd(":SYSTem:INPut:DSELect INT1");
                    bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect MANual");

                    #region Reading PG Delay from previous test

                    // -1 marks "not found", so a stored delay of exactly -1 is treated as missing.
                    // If several items are named "PG Delay", the last one wins.
                    double delayvalue = -1;
                    try
                    {
                        ResultsContainer resultsContainer = ResultReport.GetResultContainerByTag("PGDelayCal");
                        if (resultsContainer == null)
                        {
                            // The stop exception thrown next is caught by the inner catch below,
                            // so the user still gets the OK or Cancel choice.
                            FWAppObj.ShowMessage("Error in applying PG Delay. Please run PG Delay Calibration before running the test", "PG Delay Calibration Error", "OK");
                            throw new AppFrameworkUserStopException("User has stopped the tests!");
                        }
                        foreach (ResultItem result in resultsContainer.listResultItem)
                        {
                            if (result != null)
                            {
                                if (result.Description.Trim() == "PG Delay")
                                {
                                    // A value that cannot be parsed throws into the inner catch,
                                    // which asks whether to continue.
                                    delayvalue = double.Parse(result.Value);
                                }
                            }
                        }

                        if (delayvalue == -1)
                        {
                            throw new AppFrameworkException("Error in applying PG Delay. Please run PG Delay Calibration before running the test");
                        }
                        FWAppObj.UpdateRunStats("Setting PG Delay:" + delayvalue + "ps.\n");
                        // The delay is written in picoseconds, using the default string form of
                        // the double.
                        bert.WriteCmd(":SYSTem:INPut:DCADjust:MANual " + delayvalue);
                    }
                    catch (Exception e)
                    {
                        // Any answer other than "Cancel" continues without a delay being applied.
                        if (FWAppObj.ShowMessage("would you like to continue calibration without PG Delay calibration", "PG Delay", "OKCancel") == "Cancel")
                        {
                            throw new AppFrameworkException(e.Message);
                        }
                    }

                    #endregion PG Delay
                }
            }
            catch (Exception e)
            {
                // Every exception, including a Cancel from the prompt above or a failed selection
                // write, ends up here and is replaced by this single message, so the original
                // message text is lost.
                throw new AppFrameworkException("Error in applying PG Delay. Please run PG Delay Calibration before running the test");
            }
        }
    }
}
