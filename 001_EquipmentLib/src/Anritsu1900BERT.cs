/*
 * Drives a slot-based instrument with a pattern generator, jitter source and error detector by
 * sending SCPI text commands over VISA, to an https endpoint, or through a BRIVATRA proxy. Most
 * methods first address a module by sending :UENTry:ID 1, :MODule:ID with a slot number from the
 * i…_ID properties, and :PORT:ID 1; the instrument keeps that selection, so every later command
 * goes to the module addressed last. WriteCmd and Query each open the VISA session, pause for the
 * SleepTime property and close it again in their finally blocks, and WriteCmd follows each command
 * with an error-queue read. When QuickGPIB is "True", the selection commands are joined with
 * semicolons into one write. Public methods come in pairs that convert between percent and UI, mV
 * and V, Hz and GHz, or percent and dB, and then delegate to one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    /// <summary>
    /// Implements the BERT, generic IO, clock recovery and error detector interfaces on top of
    /// Equipment, whose property store, VISA object and connection flag are shared by every method
    /// here.
    /// </summary>
    public class Anritsu1900BERT : Equipment, IBertScope, IGenericIO, IClockRecovery, IErrorDector
    {
        /// <summary>
        /// Slot of the synthesizer module, read from the SynthesizerSlot property on every access;
        /// a missing or non-integer value gives slot 2.
        /// </summary>
        public int iSynthesizer_ID
        {
            get
            {
                int iResult;
                // The property is parsed again on each read, so a new value set by
                // DefaultEquipmentProperty takes effect on the next command without a restart.
                if (int.TryParse(GetEquipmentProperty("SynthesizerSlot"), out iResult))
                {
                    return iResult;
                }

                return 2;
            }
        }

        /// <summary>
        /// Slot of the jitter module, taken from JitterSlot, or 4 when that property does not
        /// parse. SSC, SJ, SJ2, RJ, BUJ and sub-rate clock commands go here.
        /// </summary>
        public int iJitter_ID
        {
            get
            {
                int iResult;
                if (int.TryParse(GetEquipmentProperty("JitterSlot"), out iResult))
                {
                    return iResult;
                }

                return 4;
            }
        }

        /// <summary>
        /// Slot from RedriverSlot, or 5 when the property does not parse as an integer.
        /// </summary>
        public int iRedriver_ID
        {
            get
            {
                int iResult;
                if (int.TryParse(GetEquipmentProperty("RedriverSlot"), out iResult))
                {
                    return iResult;
                }

                return 5;
            }
        }

        /// <summary>
        /// Slot of the error detector, from EDSlot, or 6 by default. All ED methods and the clock
        /// recovery reads select this slot, and its number is also written into the SELSlot
        /// arguments of the auto-adjust and auto-search commands.
        /// </summary>
        public int iED_ID
        {
            get
            {
                int iResult;
                if (int.TryParse(GetEquipmentProperty("EDSlot"), out iResult))
                {
                    return iResult;
                }

                return 6;
            }
        }

        /// <summary>
        /// Slot of the pattern generator, from PPGSlot, or 7 by default. Data rate, amplitude,
        /// offset, emphasis, pattern and error-insertion commands are addressed here.
        /// </summary>
        public int iPPG_ID
        {
            get
            {
                int iResult;
                if (int.TryParse(GetEquipmentProperty("PPGSlot"), out iResult))
                {
                    return iResult;
                }

                return 7;
            }
        }

        /// <summary>
        /// Slot from NoiseSlot, or 8 when the property does not parse as an integer.
        /// </summary>
        public int iNoise_ID
        {
            get
            {
                int iResult;
                if (int.TryParse(GetEquipmentProperty("NoiseSlot"), out iResult))
                {
                    return iResult;
                }

                return 8;
            }
        }

        public Anritsu1900BERT()
        {
            SetEquipmentProperty("Version Number", "1.0.0");

            // Replies are read up to a newline, and every outgoing command is given a trailing
            // newline by WriteString, WriteCmd and Query so that both directions use the same
            // terminator.
            TerminationChar = '\n';
            // This value is passed to the VISA session by mConnect each time it opens, and GetInfo
            // restores it after its own shorter setting.
            Timeout = 50000;
        }

        public bool IsQuickGPIB()
        {
            // The comparison is exact and case-sensitive, so "true" or "TRUE" leaves the slower,
            // one-command-per-write path in use.
            if (GetEquipmentProperty("QuickGPIB") == "True")
            {
                return true;
            }

            return false;
        }

        #region Equipment Methods

        public override string GetEquipmentTypeName()
        {
            return "Anritsu1900Bert";
        }

        public override string GetVendorName()
        {
            return "MP1900A";
        }

        public override string GetSavedFilePath()
        {
            // The path is built for the instrument side and ends with a separator, so a caller can
            // append a file name directly.
            return "C:\\UserPatterns\\" + FWAppObj.GetAppName() + "\\";
        }

        public override string GetInfo()
        {
            // The condition reply is a comma-separated list; only its second field is used, as the
            // firmware version.
            string strReturnInfo = Query(":SYSTem:CONDition?");
            m_VisaObject.SetTimeOut(8000);
            string[] arrInfo = strReturnInfo.Split(',');

            // A reply with no comma leaves one field, so an empty string is returned rather than
            // an index error.
            if (arrInfo.Length > 1)
            {
                m_VisaObject.SetTimeOut(Timeout);

                return "MP1900 Firmware Version: " + arrInfo[1];
            }

            m_VisaObject.SetTimeOut(Timeout);
            return "";
        }

        /// <summary>
        /// Save Bert Preset
        /// </summary>
        /// <param name="strFile"></param>
        public override void SavePreset(string strFile)
        {
            // A null, empty or all-blank name returns before any command is sent; the whitespace
            // check alone would cover all three cases.
            if (string.IsNullOrEmpty(strFile))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(strFile))
            {
                return;
            }

            // The PPG is selected before the save, and the 500 ms pause below gives the selection
            // time to settle before the store command.
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + iPPG_ID + ";:PORT:ID 1");
            }

            System.Threading.Thread.Sleep(500);


            string strTargetFilePath = strFile;
            // A name with no slash or backslash is treated as a bare file name and placed in the
            // application's folder under Configurations; any name with a separator is sent
            // unchanged.
            if ((!strFile.Contains("\\")) && (!strFile.Contains("/")))
            {
                strTargetFilePath = "C:\\Configurations\\" + FWAppObj.GetAppName() + "\\\\" + strFile;
            }

            //Save Setting to a File
            WriteCmd(":SYSTem:MMEMory:QSTore \"" + strTargetFilePath + "\",\"Setup\"");
        }

        public void AutoDetectModules()
        {
            // The hardware organization is queried and the reply is discarded; the round trip is
            // what the call performs.
            Query(":SYSTem:ORGanization:HARDware?");
        }

        public void SetDefaultChannel()
        {
            try
            {
                // A missing or non-numeric DefaultChannel makes int.Parse throw, and the empty
                // catch turns that, and any failure inside SetChannel, into no change at all.
                int iChannel = int.Parse(GetEquipmentProperty("DefaultChannel"));
                SetChannel(iChannel);
            }
            catch (Exception)
            { }
        }

        public void DefaultEquipmentProperty()
        {
            try
            {
                // Reads key=value lines from Anritsu1900BERT.config in the application config
                // folder. Keys and values are trimmed; lines without exactly one '=' are skipped,
                // so a value that itself contains '=' is ignored.
                string strConfigFile = FWAppObj.GetAppConfigPath() + "\\Anritsu1900BERT.config";
                if (System.IO.File.Exists(strConfigFile))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(strConfigFile))
                    {
                        // Peek returns -1 at end of stream, which ends the loop after the last
                        // line.
                        while (sr.Peek() >= 0)
                        {
                            string[] arrData = sr.ReadLine().Split('=');
                            if (arrData.Length == 2)
                            {
                                SetEquipmentProperty(arrData[0].Trim(), arrData[1].Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void DefaultSetup()
        {
            // The memory initialize comes first, with a 1 s pause, and only then is the config
            // file read, so QuickGPIB, the slot numbers and ModulationType used by the rest of
            // this method come from the file, not from earlier values.
            WriteCmd(":SYSTem:MEMory:INITialize");
            System.Threading.Thread.Sleep(1000);
            DefaultEquipmentProperty();

            // On the non-quick path the jitter module is selected whatever the modulation; on the
            // quick path a PAM4 setup sends no selection at all.
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
            }
            else
            {
                if (GetEquipmentProperty("ModulationType") != "PAM4")
                {
                    WriteCmd(":UENTry:ID 1;:MODule:ID " + iJitter_ID);
                }
            }

            // For PAM4 the setup ends after the config load and the optional jitter selection;
            // none of the clock-select, calibration or emphasis commands below are sent.
            if (GetEquipmentProperty("ModulationType") != "PAM4")
            {
                WriteCmd(":SYSTem:INPut:CSELect INT1");
            }


            if (GetEquipmentProperty("ModulationType") != "PAM4")
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iPPG_ID);
                }
                else
                {
                    WriteCmd(":UENTry:ID 1;:MODule:ID " + iPPG_ID);
                }

                // A 500 ms pause after reselecting the PPG, before its clock-select, calibration
                // and full-rate commands.
                System.Threading.Thread.Sleep(500);

                WriteCmd(":SYSTem:INPut:CSELect INT2");
                WriteCmd(":OUTPut:DATA:PCALibration");
                WriteCmd(":SYSTem:OUTPut:CRATe FULLrate");
                // Only the module is reselected here, so the jitter module is addressed with the
                // UENTry and PORT still set above. The full-rate output select goes to the jitter
                // module.
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":SOURce:OUTPut:DATA:SELect FULL");
            }

            // The data output, AC offset and emphasis belong to the PPG, so it is selected again.
            if (GetEquipmentProperty("ModulationType") != "PAM4")
            {
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":OUTPut:DATA:JINPut ON");
                WriteCmd(":OUTPut:DATA:AOFFset ON");
                WriteCmd(":SOURce:EMPHasis:TYPE Coefficient");
            }
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // With a proxy in use the resource name is left unchanged, since all traffic goes
            // through the proxy object.
            if (IsBRIVATRAProxy())
            {
                return;
            }
            bool bIPSocket = false;
            string strPort = "5001";
            string strIP = "127.0.0.1";
            try
            {
                // Only "ip:port" with exactly one colon is a socket candidate. An IPv6 literal
                // splits into more parts and a host name fails IPAddress.Parse, so both fall
                // through to the base class.
                string[] arrData = strEquipmentAddress.Split(':');
                if (arrData != null)
                {
                    if (arrData.Length == 2)
                    {
                        strPort = arrData[1];
                        strIP = arrData[0];

                        System.Net.IPAddress.Parse(strIP);
                        // short.Parse limits the port to 0–32767; a larger port throws, is caught,
                        // and leaves bIPSocket false, so the address goes to the base class as it
                        // is.
                        short.Parse(strPort);

                        bIPSocket = true;
                    }
                }
            }
            catch (Exception)
            { }

            if (bIPSocket)
            {
                // For example, an address with port 5001 becomes "TCPIP0::<ip>::5001::SOCKET", the
                // VISA raw-socket resource form.
                ResourceName = "TCPIP0::" + strIP + "::" + strPort + "::SOCKET";
            }
            else
            {
                base.SetResourceName(strEquipmentAddress);
            }
        }

        #endregion

        #region IO
        /// <summary>
        /// Read Response
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public override bool ReadCmd(ref string response)
        {
            bool bIsSuccess = true;
            try
            {
                // A read with no open session first calls Connect, which itself runs an
                // identification query.
                if (!m_IsConnected)
                {
                    Connect();
                }

                response = m_VisaObject.ReadString();
            }
            catch (Exception)
            {
                // On any failure the session handles are zeroed and the flag cleared, so the next
                // mConnect opens a fresh session; response keeps whatever value the caller passed
                // in.
                bIsSuccess = false;

                if (m_VisaObject.VI != 0 || m_VisaObject.Sesssion != 0)
                {
                    m_VisaObject.Close();
                    m_IsConnected = false;
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                }
            }

            return bIsSuccess;
        }

        /// <summary>
        /// The Timeout argument shadows the Timeout property. The poll loop runs Timeout/5000
        /// passes of 5 s each, at least one, so 60000 gives 12. It stops early when the state
        /// reply contains "0", as EDAutoSearch does, or "-1". CFUNction is always turned off
        /// at the end, whether the search finished or timed out.
        /// </summary>
        public string SetAutoSearch(int Timeout)
        {
            // Unlike most methods here, the commands below go through WriteString and ReadCmd,
            // which neither close the session nor read the error queue after each write, so the
            // state query and its reply travel over one open session.
            Connect();

            // Each subcommand is preceded by CFUNction ASE32 so that every part of the joined
            // write is sent while that function is selected; the last part starts the search.
            WriteString($":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:SMODe PAMFine;" +
                $":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:MODE PTHReshold;" +
                $":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:SELSlot SLOT{this.iED_ID},1,ON;" +
                $":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:STARt");

            string result = "";
            int interval = 5000;

            int count = Math.Max(Timeout / interval, 1);

            for (int i = 0; i < count; i++)
            {
                System.Threading.Thread.Sleep(5000);
                // The state query is written and then read separately, so the reply is whatever
                // ReadCmd returns; on a failed read, result keeps its previous text.
                this.WriteString(":SENSe:MEASure:ASEarch:STATe?");
                this.ReadCmd(ref result);

                FWDebug.PrintLine($"Read Cmd:{result}\n");
                if (result.Contains("0") || result.Contains("-1"))
                {
                    break;
                }
            }
            WriteCmd(":SYSTEM:CFUNCTION OFF");

            return result;
        }

        public override string QueryStatus()
        {
            // Returns the raw reply of the error-queue query, including its terminator.
            return Query("SYST:ERR?");
        }

        /// <summary>
        /// Writew Ascii
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool WriteString(string command)
        {
            // Through the proxy, the call is forwarded by name and its boolean result is returned;
            // otherwise the method returns true once the write call completes.
            if (IsBRIVATRAProxy())
            {
                return (bool)m_BRIVATRAProx.Send(typeof(bool), "WriteString", new List<object> { command });
            }
            // The result of mConnect is not checked; if the session did not open, the write below
            // throws to the caller.
            mConnect();
            FWDebug.Print(command + "\n");
            if (!command.EndsWith("\n"))
            {
                command += "\n";
            }
            // The session is left open here, unlike WriteCmd, so a following ReadCmd can read the
            // reply to this command.
            m_VisaObject.WriteString(command);

            return true;
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                // Commands starting with ":GFUNC" are handled locally by ExecuteBRIVATRAFunction
                // and are never sent to the instrument. This check runs before the proxy check, so
                // it also applies when a proxy is in use.
                if (command.ToUpper().StartsWith(":GFUNC"))
                {
                    ExecuteBRIVATRAFunction(command);
                    return true;
                }
                else
                {
                    if (IsBRIVATRAProxy())
                    {
                        return m_BRIVATRAProx.WriteCmd(command);
                    }
                }
                // Each command opens its own session, and the finally block below closes it, so no
                // VISA session stays open between calls.
                mConnect();
                FWDebug.Print("[Command][" + EquipmentName + "]: " + command + "\n");
                if (!command.EndsWith("\n"))
                {
                    command += "\n";
                }

                m_VisaObject.WriteString(command);

                // Pause after each write, 30 by default. A SleepTime property that does not parse
                // as an integer, such as "12.5", leaves the default because the assignment never
                // runs.
                int iSleepTime = 30;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "")
                    {
                        iSleepTime = int.Parse(GetEquipmentProperty("SleepTime"));
                    }
                }
                catch (Exception)
                {
                }

                System.Threading.Thread.Sleep(iSleepTime);

                // The error-queue read makes each write a round trip: the reply is discarded, but
                // the call returns only after the instrument answers. Query also closes the
                // session in its own finally block.
                Query("SYST:ERR?");

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including a user stop raised inside Query, reaches the caller as
                // an AppFrameworkException with this prefix.
                throw (new AppFrameworkException("WriteCmd Command Error: " + ex.Message));
            }
            finally
            {
                // Runs on success, failure and the :GFUNC path alike; the handle check skips the
                // close when Query already closed the session.
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                }
            }
        }

        public override bool Connect()
        {
            try
            {
                // The proxy decides connection state on its own; no VISA session is opened here.
                if (IsBRIVATRAProxy())
                {
                    return m_BRIVATRAProx.Connect();
                }

                // An https resource is marked connected without any I/O, since Query sends such
                // resources to HttpQuery.
                if (m_ResourceName.StartsWith("https://"))
                {
                    m_IsConnected = true;
                    return true;
                }
                // The identification query opens and then closes a session inside Query, so
                // success here means the instrument answered, not that a session is still open;
                // m_IsConnected is not set on this path.
                string response = Query("*idn?");

                if (response.Trim() != "")
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public bool mConnect()
        {
            try
            {
                // An open session is reused. This flag is cleared by each close in WriteCmd, Query
                // and ReadCmd, so after those calls the session is always reopened.
                if (m_IsConnected)
                {
                    return true;
                }
                // The third argument is the open timeout used by the VISA call; the I/O timeout is
                // set from the Timeout property after a successful open.
                if (m_VisaObject.Open(m_ResourceName, AccessMode.NO_LOCK, 15000) == (int)VISAErrorCode.VI_SUCCESS)
                {
                    m_VisaObject.SetTerminationEnabled(true);
                    m_VisaObject.SetTerminationChar(TerminationChar);
                    m_VisaObject.SetTimeOut(Timeout);
                    m_IsConnected = true;
                }
                else
                {
                    // On a failed open, only a debug line is printed and false is returned;
                    // callers that ignore the result will throw on their next write.
                    FWDebug.Print("Error \n");
                    m_IsConnected = false;
                }

                return m_IsConnected;
            }
            catch (Exception ex)
            {
                FWDebug.Print("Error: " + ex.Message + "\n");

                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG_ERROR, "Equipment Conncet Error " + ex.Message);

                return false;
            }
        }

        public override string Query(string query)
        {
            try
            {
                // The order of checks sets precedence: an https resource wins over :GFUNC
                // commands, and both are handled before the proxy.
                if (m_ResourceName.StartsWith("https://"))
                {
                    return HttpQuery(query);
                }

                if (query.ToUpper().StartsWith(":GFUNC"))
                {
                    return ExecuteBRIVATRAFunction(query);
                }
                else
                {
                    if (IsBRIVATRAProxy())
                    {
                        return m_BRIVATRAProx.Query(query);
                    }
                }
                if (!query.EndsWith("\n"))
                {
                    query += "\n";
                }

                mConnect();

                string response = "";
                FWDebug.Print("[Query][" + EquipmentName + "]: " + query.Trim('\n') + "\n");

                // SleepTime is used both before and after the write. Its default here is 20,
                // against 30 in WriteCmd, and it is parsed as a double, so a value of "0.5" skips
                // the first pause and waits 10 ms after the write.
                double dSleepTime = 20;
                try
                {
                    if (GetEquipmentProperty("SleepTime") != "")
                    {
                        dSleepTime = double.Parse(GetEquipmentProperty("SleepTime"));
                    }
                }
                catch (Exception)
                {

                }
                if (dSleepTime > 1)
                {
                    // The cast drops the fraction, so a SleepTime of 12.7 waits 12.
                    System.Threading.Thread.Sleep((int)dSleepTime);
                }

                m_VisaObject.WriteString(query);
                if (dSleepTime > 1)
                {
                    System.Threading.Thread.Sleep((int)dSleepTime);
                }
                else
                {
                    System.Threading.Thread.Sleep(10);
                }


                response = m_VisaObject.ReadString();


                // The cancel point is checked only after the reply is read, so a user stop is
                // raised with the exchange complete; the catch below rethrows it unchanged, with
                // no retry.
                FWAppObj.SetCheckCancelPoint();
                FWDebug.Print("[Response][" + EquipmentName + "]: " + response.Trim('\n') + "\n");

                return response;
            }
            catch (AppFrameworkUserStopException userexception)
            {
                throw (userexception);
            }
            catch (Exception ex)
            {
                // QueryError marks a retry in progress. The first failure sets it and calls Query
                // once more; if that retry fails too, its catch runs before its finally clears the
                // mark, so it takes the else branch and asks the user.
                if (GetEquipmentProperty("QueryError") != "1")
                {
                    SetEquipmentProperty("QueryError", "1");

                    string strReturn = Query(query);

                    SetEquipmentProperty("QueryError", "");

                    return strReturn;
                }
                else
                {
                    // OK retries again with no limit on the number of rounds; Cancel ends with an
                    // AppFrameworkException.
                    if ("OK" == FWAppObj.ShowMessage("Error: VISA communication is lost.Please Check MP1900A Connection." +
                        "Please Ok to retry, Cancel to exit", "VISA Error", "OKCancel"))
                    {
                        return Query(query);
                    }

                    throw (new AppFrameworkException("WriteCmd Error: " + ex.Message));
                }
            }
            finally
            {
                // Closes the session after every query, success or failure, and clears QueryError
                // so the next call starts with a fresh retry.
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                }
                SetEquipmentProperty("QueryError", "");
            }
        }

        public override bool Wait()
        {
            // Because Query writes and then blocks on the read, this returns only after the
            // instrument answers, after the commands sent before it; the reply is discarded.
            Query("SYST:ERR?");

            return true;
        }

        #endregion

        #region IClockRecovery

        /// <summary>
        /// The empty members of this interface send nothing to the instrument and return at once.
        /// </summary>
        public void CRCloseDevice()
        {
        }
        public void CREnableClockOutput(bool bEnable)
        {
        }
        public void CREnableSubClockOutput(bool bEnable)
        {
        }
        public double CRGetClockRecoveryLoopBandwidth()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");

            // A non-numeric reply makes double.Parse throw to the caller; this getter has no
            // catch, unlike the sub-rate clock getters below.
            return double.Parse(Query(":INPut:CLOCk:LBandwidth?"));
        }
        public double CRGetClockRecoveryRate()
        {
            this.WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            // 500 ms pause after the selection before the rate query.
            System.Threading.Thread.Sleep(500);

            return double.Parse(Query(":INPut:CLOCk:CRFReq?"));
        }
        public int CRGetDeviceCount()
        {
            // Always one device, named by CRGetDeviceNames; CROpenDevice ignores the name it is
            // given.
            return 1;
        }
        public string[] CRGetDeviceNames()
        {
            return new string[] { "AnritsuCR" };
        }
        public int CRGetSubClockDivider()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                // The sub-rate clock divider is read from the jitter module, while
                // CRSetSubClockDivider writes to the ED slot; any failure, including a non-integer
                // reply, returns 1.
                return int.Parse(Query(":OUTPut:AUX:SUBRateclock?"));
            }
            catch (Exception)
            {
                return 1;
            }
        }
        /// <summary>
        /// The amplitude is returned in volts, as the instrument gives it. Any failure returns
        /// 9e36, this driver's "no value" marker for readings.
        /// </summary>
        public double CRGetSubClockOutputAmplitude()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                return double.Parse(Query(":OUTPut:AUX:SUBRateclock:AMPLitude?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }
        public void CRLoadSetup(string strFileName)
        {
        }
        public void CROpenDevice()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            // Configures the ED input for a 100 ohm differential interface with independent data
            // and inverted-data thresholds at 0.
            WriteCmd(":INPut:DATA:INTerface DIF100ohm");
            WriteCmd(":INPut:DATA:DIFFerential INDependent");
            WriteCmd(":INPut:DATA:THReshold DATA, 0.000");
            WriteCmd(":INPut:DATA:THReshold XDATA, 0.000");

            // The count unit is set to CLOCK here and again in EDGetNumberOfBits, since the clock
            // count query depends on it; SetEDRunTime switches the unit to TIME.
            WriteCmd(":SENSe:MEASure:EALarm:MODE SINGle");
            WriteCmd(":SENSe:MEASure:EALarm:UNIT CLOCK");
            System.Threading.Thread.Sleep(500);
        }
        public void CROpenDevice(string strDeviceName)
        {
            CROpenDevice();
        }
        public void CRResetDevice()
        {
        }
        public void CRSaveSetup(string strFileName)
        {
        }
        public void CRSetClockDivider(int iDivider)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            // The divider goes to the jitter module's AUX reference clock output.
            WriteCmd(":OUTPut:AUX:REFClock " + iDivider);
        }
        public void CRSetClockLockPeaking(double dRange)
        {
        }
        public void CRSetClockLockRange(double dRange)
        {
        }
        public void CRSetClockOutputAmplitude(double dAmplitude)
        {

        }
        public void CRSetClockOutputOffset(double dOffset)
        {
        }
        public double CRGetClockDivider()
        {
            // This getter and the four below always throw an AppFrameworkException instead of
            // returning a value, so callers must not rely on them for this instrument.
            throw new AppFrameworkException("CRGetClockDivider is not supported by MP1900A");
        }
        public double CRGetClockLockRange()
        {
            throw new AppFrameworkException("CRGetClockLockRange is not supported by MP1900A");
        }
        public double CRGetClockLockPeaking()
        {
            throw new AppFrameworkException("CRGetClockLockPeaking is not supported by MP1900A");
        }
        public double CRGetClockOutputAmplitude()
        {
            throw new AppFrameworkException("CRGetClockOutputAmplitude is not supported by MP1900A");
        }
        public double CRGetClockOutputOffset()
        {
            throw new AppFrameworkException("CRGetClockOutputOffset is not supported by MP1900A");
        }
        public void CRSetClockRecoveryLoopBandwidth(double LoopBandwidth)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            // Recovered clock with variable recovery is selected, and then tracking and the
            // variable loop-bandwidth mode, before the bandwidth value is sent last.
            WriteCmd(":INPut:CLOCk:SELection RECovered");
            WriteCmd(":INPut:CLOCk:RECovery \"Variable\"");
            WriteCmd(":INPut:CLOCk:PTracking int1");

            WriteCmd(":INPut:CLOCk:LBW VAR");
            WriteCmd(":INPut:CLOCk:LBandwidth " + LoopBandwidth);
        }
        public void CRSetClockRecoveryRate(double dDataRate)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            WriteCmd(":INPut:CLOCk:SELection RECovered");
            WriteCmd(":INPut:CLOCk:RECovery \"Variable\"");

            // The rate is sent as the default string form of the double. The error-queue read
            // after it waits for the instrument to finish processing.
            WriteCmd(":INPut:CLOCk:CRFReq " + dDataRate);
            Query("SYST:ERR?");
        }

        public void CRSetSubClockDivider(int iDivider)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");

            // The divider is sent as the second argument of the ED sync source, after NCL.
            WriteCmd(":OUTPut:SYNC:SOURce NCL," + iDivider);
        }

        public void CRSetSubClockOutputAmplitude(double dOffset)
        {
        }
        #endregion

        #region IED

        public void EDAttenuateInDB(double dAttenInDB)
        {
        }

        public void EDAttenuateInRatio(double dAttenInRatio)
        {
        }

        /// <summary>
        /// Starts a threshold auto-adjust on the detector slot and waits a fixed 3 s in total. It
        /// returns false if clock loss is reported after the wait. The Query reply is trimmed of
        /// its newline before it is compared.
        /// </summary>
        public bool EDAutoAligh()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            // The threshold item is set first, then a 1 s pause, then the slot selection with ON
            // starts the adjust.
            WriteCmd(":SENSe:MEASure:AADJust32:ITEM PTHR");
            System.Threading.Thread.Sleep(1000);
            WriteCmd($":SENSe:MEASure:AADJust32:SELSlot SLOT{this.iED_ID},1,ON");

            System.Threading.Thread.Sleep(2000);

            // for checking if the AADJust works
            Query("SYST:ERR?");

            if ("Occur" == Query(":CALCulate:DATA:MONitor? \"CLoss\"").Trim())
            {
                FWAppObj.SetCheckCancelPoint();

                System.Threading.Thread.Sleep(1000);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the same history-reset command as EDReset.
        /// </summary>
        public void EDClearResults()
        {
            this.WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            WriteCmd(":DISPlay:RESult:EALarm:HRESet");
            this.Query("SYST:ERR?");
        }
        public void EDDelayCal()
        {
            // No module is selected first, so the calibration goes to whichever module was
            // addressed last.
            WriteCmd(":INPut:CLOCk:CALibration");

            System.Threading.Thread.Sleep(2000);

            // for checking if the AADJust works
            this.Query("SYST:ERR?");
        }

        /// <summary>
        /// The error-rate reply is read as a number with its quotes removed, so an exponent-form
        /// rate such as "1.5E-12" is returned as it is.
        /// </summary>
        public double EDGetBER()
        {
            this.WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            string strCmd = ":CALCulate:DATA:EALarm? \"CURRent:ER:TOTal\"";

            // A reply that is not a number after quote removal makes double.Parse throw; the error
            // is not caught.
            double nValue = double.Parse(Query(strCmd).Replace("\"", ""));

            return (nValue);
        }

        public long EDGetErrorCount()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            // Takes the first run of digits, dots and exponent marks that parses as a whole
            // number. For example, "\"123\"" yields 123 and "\"1.2345E+10\"" yields 12345000000.
            // When nothing parses, the result is 9000000.
            string strCmd = ":CALCulate:DATA:EALarm? \"CURRent:EC:TOTal\"";
            string strResponse = Query(strCmd);
            System.Text.RegularExpressions.Regex regExp = new System.Text.RegularExpressions.Regex("[^0-9\\.E\\+]+");
            // The query is lazy: the loop returns on the first element, so later pieces of the
            // reply are never parsed.
            var nmErrorCount = from result in regExp.Split(strResponse) where long.TryParse(result, System.Globalization.NumberStyles.Float, null, out _) select long.Parse(result, System.Globalization.NumberStyles.Float);
            foreach (var item in nmErrorCount)
            {
                return item;
            }

            return 9000000;
        }

        public double EDGetNumberOfBitsInDouble()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            WriteCmd(":SENSe:MEASure:EALarm:UNIT CLOCK");

            // Same count query as EDGetNumberOfBits, returned as a double so counts past the int
            // range are kept.
            return double.Parse(Query(":CALCulate:DATA:EALarm? \"CURRent:CC:TOTal\"").Replace("\"", ""));
        }

        /// <summary>
        /// This requires the count unit to be CLOCK, which the UNIT command above forces. A count
        /// in exponent form, such as 1.2E+08, is read too. A count above int.MaxValue, about 2.1e9
        /// clocks, throws. The double variant avoids that limit.
        /// </summary>
        public int EDGetNumberOfBits()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            WriteCmd(":SENSe:MEASure:EALarm:UNIT CLOCK");

            return int.Parse(Query(":CALCulate:DATA:EALarm? \"CURRent:CC:TOTal\"").Replace("\"", ""), System.Globalization.NumberStyles.Float);
        }

        public bool EDIsInSync()
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");

            // Only the exact text "Occur" after trimming counts as clock loss; any other reply,
            // empty included, reports in sync.
            if ("Occur" == Query(":CALCulate:DATA:MONitor? \"CLoss\"").Trim())
            {
                return false;
            }
            return true;
        }

        public void EDLoadPattern(string strPattern)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            string strTargetFilePath = strPattern;
            // A name with a slash or backslash always loads as a file. A bare name goes to the
            // application's UserPatterns folder unless it is PRBS followed by an integer.
            if ((!strPattern.Contains("\\")) && (!strPattern.Contains("/")))
            {
                strTargetFilePath = "C:\\\\UserPatterns\\\\" + FWAppObj.GetAppName() + "\\\\" + strPattern;
                if (strPattern.ToUpper().StartsWith("PRBS"))
                {
                    bool bPRBSMode = true;
                    try
                    {
                        // Spaces are removed only for this check, so "PRBS 31" and "PRBS31" both
                        // pass and send length "31", while "PRBS7A" fails and is loaded as a file.
                        int.Parse(strPattern.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception)
                    {
                        bPRBSMode = false;
                    }
                    if (bPRBSMode)
                    {
                        string strBitValue = strPattern.ToUpper().Replace("PRBS", "").Trim();

                        // Each pattern setting is followed by an error-queue read, so the
                        // instrument has processed it before the next is sent.
                        WriteCmd(":SENSe:PATTern:TYPE PRBS");
                        this.Query("SYST:ERR?");
                        WriteCmd(":SENSe:PATTern:LOGic POS");
                        this.Query("SYST:ERR?");
                        WriteCmd(":SENSe:PATTern:PRBS:LENGth " + strBitValue);
                        this.Query("SYST:ERR?");

                        return;
                    }
                }
            }

            WriteCmd(":SENSe:PATTern:TYPE DATA");
            WriteCmd(":SYSTem:MMEMory:PATTern:RECall \"" + strTargetFilePath + "\", TXT");

            // After the recall, the operation condition register is polled up to 100 times, 100 ms
            // apart, until this bit clears; that is about 10 s plus query time. If it never
            // clears, the method returns anyway with no error. A non-numeric reply makes
            // uint.Parse throw.
            const uint PATTERN_UPDATE_BIT = 0x00000800;
            for (int i = 0; i < 100; i++)
            {
                System.Threading.Thread.Sleep(100);
                if ((uint.Parse(Query(":STATus:OPERation:CONDition?")) & PATTERN_UPDATE_BIT) == 0)
                {
                    break;
                }
            }
        }
        public void EDReset()
        {
            // Identical command sequence to EDClearResults.
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            WriteCmd(":DISPlay:RESult:EALarm:HRESet");
            Query("SYST:ERR?");
        }
        public void EDRun(bool bRun)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            if (bRun)
            {
                // The error-queue read after either command waits for the instrument to process
                // it.
                WriteCmd(":SENSe:MEASure:STARt");
            }
            else
            {
                WriteCmd(":SENSe:MEASure:STOP");
            }

            Query("SYST:ERR?");
        }

        public void EDSetClockMultiplier(int i)
        {
        }

        #endregion

        #region IBertScope

        public void EnableSSC(bool bEnable)
        {
            // The selection is always sent as one combined write here, whatever IsQuickGPIB
            // returns.
            WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");

            if (bEnable)
            {
                WriteCmd(":SOURce:JITTer:SSC:ENABle ON");
            }
            else
            {
                WriteCmd(":SOURce:JITTer:SSC:ENABle OFF");
            }
        }

        public void FinalizeSetting()
        { }

        public double GetCurrentBuj()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                // The peak-to-peak reading is scaled by 100, so 0.25 returns 25. On any failure
                // the marker 9e36 is returned.
                return double.Parse(Query(":SOURce:JITTer:BUJ:PSAMplitude?")) * 100;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentBujInUI()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + this.iJitter_ID);
                WriteCmd(":PORT:ID 1");

                return double.Parse(Query(":SOURce:JITTer:BUJ:AMPLitude?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            // Always 0; the level argument is not used and nothing is sent.
            return 0; //N/A
        }

        public double GetCurrentClockOutputLevel()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                // Volts from the instrument are scaled by 1000, the inverse of
                // SetClockOutputLevel, which divides by 1000.
                return double.Parse(Query(":OUTPut:AUX:SUBRateclock:AMPLitude?")) * 1000;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentCommonModeOffset()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");

                // Scaled by 1000 like the clock level, matching SetCommonModeOffset, which divides
                // by 1000 before sending.
                return double.Parse(Query(":OUTPut:DATA:OFFSet? DATA")) * 1000;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        /// <summary>
        /// This gives the percent 100·10^(dB/20), the inverse of SetDeEmphasis, which converts
        /// with 20·log10(percent/100). For example, −6.02 dB gives 50.
        /// </summary>
        public double GetCurrentDeEmphasis()
        {
            double dDBValue = GetCurrentDeEmphasisInDB();

            // A failed read gives 9e36 dB, which makes Math.Pow overflow to positive infinity
            // rather than returning the marker.
            return 100 * Math.Pow(10, dDBValue / 20);
        }

        /// <summary>
        /// With the coefficient method, index 0 of the pair is returned, which holds the
        /// de-emphasis.
        /// </summary>
        public double GetCurrentDeEmphasisInDB()
        {
            try
            {
                if (GetEquipmentProperty("EmphasisCoefficientMethod") == "True")
                {
                    return (GetCurrentPreshootAndDeEmphasisfromCoefficient())[0];
                }
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");

                // Setting the emphasis type to DEMPhasis before reading changes the instrument's
                // emphasis mode as a side effect of this getter.
                WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");

                return double.Parse(Query(":SOURce:EMPHasis:POST:CURSor1? "));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentExtSj()
        {
            // Scales the UI reading by 100; a failed read becomes 9e38, not 9e36.
            return GetCurrentSjInUI() * 100;
        }

        public double GetCurrentOutputLevel()
        {
            try
            {
                // GetCurrentOutputLevelInVolt throws on failure, and this wrapper turns that into
                // the 9e36 marker.
                return GetCurrentOutputLevelInVolt() * 1000;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentOutputLevelInVolt()
        {
            // No catch here: a failed write or non-numeric reply reaches the caller.
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            return double.Parse(Query(":OUTPut:DATA:AMPLitude? DATA"));
        }

        public double GetCurrentPMSj()
        {
            // Returns the SJ2 amplitude in UI, unscaled, while GetCurrentSj2 returns it times 100.
            return GetCurrentSj2InUI();
        }

        public double GetCurrentPMSjFrequency()
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                return double.Parse(Query(":SOURce:JITTer:SJ2:FREQuency?"));
            }
            catch (Exception)
            { }
            // A failed read returns 0 here, not the 9e36 marker used by the other jitter getters.
            return 0;
        }

        public double GetCurrentPreShoot()
        {
            double dDBValue = GetCurrentPreShootInDB();

            // Same dB-to-percent conversion as GetCurrentDeEmphasis: 3.52 dB gives about 150.
            return 100 * Math.Pow(10, dDBValue / 20);
        }

        /// <summary>
        /// With the coefficient method, index 1 of the pair is returned, which holds the
        /// preshoot.
        /// </summary>
        public double GetCurrentPreShootInDB()
        {
            try
            {
                if (GetEquipmentProperty("EmphasisCoefficientMethod") == "True")
                {
                    return (GetCurrentPreshootAndDeEmphasisfromCoefficient())[1];
                }

                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iPPG_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
                }
                // As in GetCurrentDeEmphasisInDB, reading switches the emphasis type to DEMPhasis.
                WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");

                return double.Parse(Query(":SOURce:EMPHasis:PRE:CURSor1?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentRj()
        {
            try
            {
                //For fast GPIB communication
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                // Scaled by 100 from the instrument reading, so 0.012 returns 1.2;
                // GetCurrentRjInUI returns the reading unscaled.
                return double.Parse(Query(":SOURce:JITTer:RJ:AMplitude?")) * 100;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentRjInUI()
        {
            try
            {
                //For fast GPIB communication
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                return double.Parse(Query(":SOURce:JITTer:RJ:AMPLitude?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentSj()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                // Same scale rule as GetCurrentRj: the SJ reading times 100.
                return double.Parse(Query(":SOURce:JITTer:SJ:AMplitude?")) * 100;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentSj2()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                return double.Parse(Query(":SOURce:JITTer:SJ2:AMplitude?")) * 100;
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentSj2InUI()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                // Unscaled SJ2 amplitude, the value GetCurrentPMSj also returns.
                return double.Parse(Query(":SOURce:JITTer:SJ2:AMPLitude?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentSjFrequency()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                return double.Parse(Query(":SOURce:JITTer:SJ:FREQuency?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetCurrentSjInterference()
        {
            // Same value as GetCurrentSj; the interference name maps to the plain SJ amplitude.
            return GetCurrentSj();
        }

        public double GetCurrentSjInUI()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iJitter_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iJitter_ID};:PORT:ID 1");
                }

                return double.Parse(Query(":SOURce:JITTer:SJ:AMPLitude?"));
            }
            catch (Exception)
            {
                return 9e36;
            }
        }

        public double GetDataRate()
        {
            try
            {
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iPPG_ID);
                    WriteCmd(":PORT:ID 1");
                }
                else
                {
                    WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
                }

                double dRate = 0;
                // Everything except digits and dots splits the reply, so "\"25.78125\"" yields the
                // piece 25.78125, which is returned as 25.78125e9.
                System.Text.RegularExpressions.Regex regExp = new System.Text.RegularExpressions.Regex("[^0-9\\.]+");
                string strResponse = Query(":OUTPut:DATA:BITRate?");
                // dRate is shared by where and select; each piece is tested and then selected
                // before the next, so select always reads the value just parsed.
                var dRateResult = from result in regExp.Split(strResponse) where double.TryParse(result, out dRate) select dRate;
                foreach (var item in dRateResult)
                {
                    return item * 1e9;
                }
            }
            catch (Exception)
            {
                return 9e36;
            }
            // A reply with no parseable number also gives the marker, which the resolution tables
            // in the SJ and RJ setters then treat as a rate above 60e9.
            return 9e36;
        }

        public void InjectError(int iErrorCount)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");

            // Single-error mode is set and insertion enabled once, then each loop pass inserts one
            // error with an 800 ms gap; zero or a negative count sends only the setup.
            WriteCmd(":SOURce:PATTern:EADDition:VARiation SINGLE");
            WriteCmd(":SOURce:PATTern:EADDition:SET ON");
            System.Threading.Thread.Sleep(500);
            for (int i = 0; i < iErrorCount; i++)
            {
                WriteCmd(":SOURce:PATTern:EADDition:ASINgle");
                System.Threading.Thread.Sleep(800);
            }
        }
        public override void LoadPreset(string strFile)
        {
            // "DefaultSetup" runs DefaultSetup and then carries on, so a file named DefaultSetup
            // in the Configurations folder is also recalled.
            if (strFile == "DefaultSetup")
            {
                this.DefaultSetup();
            }

            if (string.IsNullOrEmpty(strFile))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(strFile))
            {
                return;
            }

            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            string strTargetFileName = strFile;

            if ((!strFile.Contains("\\")) && (!strFile.Contains("/")))
            {
                // A bare file name goes to the application's folder under Configurations with a
                // single separator; a name containing a slash or backslash is used as given.
                strTargetFileName = "C:\\Configurations\\" + FWAppObj.GetAppName() + "\\" + strFile;
            }

            //Recall Setting from a File
            WriteCmd(":SYSTem:MMEMory:QRECall \"" + strTargetFileName + "\"");
            // Wait blocks on an error-queue read so the recall is processed before returning.
            Wait();
        }

        public void LoadPatternFile(string strFile)
        {
            try
            {
                string strFileName = strFile;
                // Always one combined selection write, whatever IsQuickGPIB returns.
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");

                bool bPRBSMode = false;
                string strTargetFileName = strFileName;
                if ((!strFileName.Contains("\\")) && (!strFileName.Contains("/")))
                {
                    strTargetFileName = "C:\\\\UserPatterns\\\\" + FWAppObj.GetAppName() + "\\\\" + strFileName;

                    if (strFileName.ToUpper().StartsWith("PRBS"))
                    {
                        bool bInternalPRBS = true;
                        try
                        {
                            // Same rule as EDLoadPattern: PRBS followed by an integer, spaces
                            // ignored, selects internal PRBS of that length instead of a file.
                            int.Parse(strFileName.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                        }
                        catch (Exception)
                        {
                            bInternalPRBS = false;
                        }

                        if (bInternalPRBS)
                        {
                            string strBitValue = strFileName.ToUpper().Replace("PRBS", "").Trim();

                            WriteCmd(":SOURce:PATTern:TYPE PRBS");
                            WriteCmd(":SOURce:PATTern:LOGic POS");
                            WriteCmd(":SOURce:PATTern:PRBS:LENGth " + strBitValue);

                            bPRBSMode = true;
                        }
                    }
                }

                if (!bPRBSMode)
                {
                    //Load Pattern
                    WriteCmd(":SOURce:PATTern:TYPE DATA");
                    WriteCmd(":SYSTem:MMEMory:PATTern:RECall \"" + strTargetFileName + "\", TXT");
                }

                // The data output, emphasis and ASET are switched on after loading, whether a PRBS
                // or a file was chosen.
                TurnOnData(true);
            }
            catch (AppFrameworkException ex)
            {
                // Errors from WriteCmd come back with the same message in a new exception. Any
                // other exception, such as a null file name, is swallowed and the load silently
                // does nothing.
                throw (new AppFrameworkException(ex.Message));
            }
            catch (Exception)
            {
            }
        }

        public void LoadPatternFiles(string[] strFiles)
        {
            // A null or empty array returns without sending anything.
            if (strFiles == null || strFiles.Count() <= 0)
            {
                return;
            }

            for (int i = 0; i < strFiles.Count(); i++)
            {
                // The edit index is one-based and sent before LoadPatternFile reselects the PPG,
                // so it reaches whichever module was addressed last; from the second file on, that
                // is the PPG.
                WriteCmd(":SOURce:PATTern:DATA:EDIT " + (i + 1));
                LoadPatternFile(strFiles[i]);
            }
        }

        public void SetBuj(double dBuj)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            WriteCmd(":SOURce:JITTer:BUJ:ENABle ON");
            // The percent argument is divided by 100, so 20 sends 0.2; the amplitude field written
            // here is not the PSAMplitude field that GetCurrentBuj reads.
            WriteCmd(":SOURce:JITTer:BUJ:AMPLitude " + (dBuj / 100));
        }

        public void SetBujInUI(double dBuj)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            WriteCmd(":SOURce:JITTer:BUJ:ENABle ON");
            WriteCmd(":SOURce:JITTer:BUJ:AMPLitude " + dBuj);
        }

        public void SetChannel(int channel)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");
            // The same interface ID goes first to the ED and then, after a 500 ms pause, to the
            // PPG, so both ends use the same channel.
            WriteCmd(":INTerface:ID " + channel);
            System.Threading.Thread.Sleep(500);
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");
            WriteCmd(":INTerface:ID " + channel);
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
        }

        public void SetClockOutputLevel(double dLevel)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");
            // Millivolts are sent as volts with four decimals: 400 becomes "0.4000".
            WriteCmd(":OUTPut:AUX:SUBRateclock:AMPLitude " + (dLevel / 1000).ToString("F4"));
        }

        public void SetCommonModeOffset(double dOffset)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");
            // Millivolts to volts with four decimals, so -50 becomes "DATA,-0.0500".
            WriteCmd(":OUTPut:DATA:OFFSet DATA," + (dOffset / 1000).ToString("F4"));
            System.Threading.Thread.Sleep(500);
        }

        public void SetDataRate(double dDataRate)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            WriteCmd(":OUTPut:DATA:STANdard \"Variable\"");

            WriteCmd(":OUTPut:DATA:OUTPut ON");

            // Values below 100 are taken as GHz and larger ones as Hz, so 100 itself is read as
            // 100 Hz. Rates up to 3 GHz select half clock rate; for example 2.5 sends HALF and
            // "2.5", and 28e9 sends FULL and "28".
            if (dDataRate < 100)
            {
                // Unit: GHz
                if (dDataRate <= 3)
                {
                    WriteCmd(":SYSTem:OUTPut:CRATe HALF");
                }
                else
                {
                    WriteCmd(":SYSTem:OUTPut:CRATe FULL");
                }
                WriteCmd(":OUTPut:DATA:BITRate " + dDataRate.ToString());
                return;
            }
            // Unit: HZ
            if (dDataRate <= 3e9)
            {
                WriteCmd(":SYSTem:OUTPut:CRATe HALF");
            }
            else
            {
                WriteCmd(":SYSTem:OUTPut:CRATe FULL");
            }

            WriteCmd(":OUTPut:DATA:BITRate " + (dDataRate / 1e9).ToString());
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
            // Percent to dB: 50 gives 20·log10(0.5) ≈ −6.02 dB and 150 gives about 3.52 dB.
            double dDeEmphasisRatio = deEmpinPercent / 100;
            double db = 20 * Math.Log10(dDeEmphasisRatio);

            SetDeEmphasisInDB(db);
        }

        /// <summary>
        /// Derives the dB values from the C-1, C0 and C1 taps, with Amin = (C0+C1+C-1)/2. For
        /// example, with C-1=−0.1, C0=0.7 and C1=−0.2, Amin is 0.2. De-emphasis is then
        /// 20·log10(1.5) ≈ 3.52 dB, and preshoot is 20·log10(0.2/0.4) ≈ −6.02 dB. Both values are
        /// rounded to 2 decimals. The local names are the other way round from the setters below:
        /// taps they write come back with the de-emphasis at index 0 and the preshoot at index 1.
        /// </summary>
        public List<double> GetCurrentPreshootAndDeEmphasisfromCoefficient()
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            // Reading the taps switches the emphasis type to Coefficient first, so the call leaves
            // the instrument in coefficient mode.
            WriteCmd(":SOURce:EMPHasis:TYPE Coefficient");
            double cm1 = double.Parse(Query(":SOURce:EMPHasis:COEFficient:VALUe? C-1"));
            double c0 = double.Parse(Query(":SOURce:EMPHasis:COEFficient:VALUe? C0"));
            double c1 = double.Parse(Query(":SOURce:EMPHasis:COEFficient:VALUe? C1"));

            double Amin = (c0 + c1 + cm1) / 2.0;

            double deEmphasisRatio = (Amin - cm1) / Amin;

            double deEmphasisDB = double.Parse((20 * Math.Log10(deEmphasisRatio)).ToString("F2"));

            double preShootRatio = Amin / (Amin - c1);

            double preShootDB = double.Parse((20 * Math.Log10(preShootRatio)).ToString("F2"));

            return new List<double> { preShootDB, deEmphasisDB };
        }

        /// <summary>
        /// The current preshoot, result[1] of the helper, is kept.
        /// </summary>
        public void SetDeEmphasisDBByCoefficient(double dDeEmphasis)
        {
            List<double> result = GetCurrentPreshootAndDeEmphasisfromCoefficient();
            double dDE = dDeEmphasis;
            double dPS = result[1];            
            // For example, with dDE 3.52 and dPS −6.02, r1 is about 0.667 and r2 is −0.5, giving
            // B1 0.5, B2 1.167 and B3 0.333. Their sum is 2, so the taps sent are 0.2500, 0.5834
            // and 0.1666; read back, these give 3.52 at index 0 and −6.02 at index 1.
            double r1 = Math.Pow(10, -dDE / 20);
            double r2 = -Math.Pow(10, dPS / 20);

            var A1 = r2;
            var A2 = r1;
            var A3 = 1.0;

            var B1 = A1 - (-A3);
            var B2 = A2 - A1;
            var B3 = A3 - A2;

            // Dividing by this sum scales the taps so that |C-1|+C0+|C1| is 1 whenever B2 is
            // positive.
            var sum = B2 + Math.Abs(B1) + Math.Abs(B3);

            var c_1 = B1 / sum;
            var c0 = B2 / sum;
            var c1 = B3 / sum;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            WriteCmd(":SOURce:EMPHasis:TYPE Coefficient");
            // All three taps are written to four decimals after the type is set to Coefficient.
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C-1, " + c_1.ToString("F4"));
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C0, " + c0.ToString("F4"));
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C1," + c1.ToString("F4"));
        }

        /// <summary>
        /// The current de-emphasis, result[0] of the helper, is kept.
        /// </summary>
        public void SetPreshootDBByCoefficient(double dPreshoot)
        {
            List<double> result = GetCurrentPreshootAndDeEmphasisfromCoefficient();
            double dDE = result[0];
            double dPS = dPreshoot;
            // Same tap calculation as SetDeEmphasisDBByCoefficient, with only the preshoot input
            // changed.
            double r1 = Math.Pow(10, -dDE / 20);
            double r2 = -Math.Pow(10, dPS / 20);
            var A1 = r2;
            var A2 = r1;
            var A3 = 1.0;

            var B1 = A1 - (-A3);
            var B2 = A2 - A1;
            var B3 = A3 - A2;

            var sum = B2 + Math.Abs(B1) + Math.Abs(B3);

            var c_1 = B1 / sum;
            var c0 = B2 / sum;
            var c1 = B3 / sum;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            WriteCmd(":SOURce:EMPHasis:TYPE Coefficient");
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C-1, " + c_1.ToString("F4"));
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C0, " + c0.ToString("F4"));
            WriteCmd(":SOURce:EMPHasis:COEFficient:VALUe C1," + c1.ToString("F4"));
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            try
            {
                if (GetEquipmentProperty("EmphasisCoefficientMethod") == "True")
                {
                    SetDeEmphasisDBByCoefficient(deEmpinInDB);
                    return;
                }

                // Values of 3 dB or more are sent as 3 on this path; the coefficient path above
                // does no clamping.
                if (deEmpinInDB >= 3)
                {
                    deEmpinInDB = 3;
                }

                double dCurrentOutInVolt = 0;
                if (GetEquipmentProperty("ModulationType") != "PAM4")
                {
                    // This holds millivolts from GetCurrentOutputLevel despite its name, and
                    // SetOutputLevel below divides it back to volts.
                    dCurrentOutInVolt = GetCurrentOutputLevel();
                }
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iPPG_ID);
                    WriteCmd(":PORT:ID 1");
                    WriteCmd(":SOURce:EMPHasis:ENABle ON");
                    WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");
                    WriteCmd(":SOURce:EMPHasis:POST:CURSor1 " + deEmpinInDB);
                }
                else
                {
                    // The quick PAM4 form leaves out the TYPE DEMPhasis part that every other path
                    // sends.
                    if (GetEquipmentProperty("ModulationType") == "PAM4")
                    {
                        WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;" +
                            ":SOURce:EMPHasis:POST:CURSor1 " + deEmpinInDB);
                    }
                    else
                    {
                        WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;" +
                            $":SOURce:EMPHasis:TYPE DEMPhasis;:SOURce:EMPHasis:POST:CURSor1 " + deEmpinInDB);
                    }
                }

                //Change Output level will also change the de-emphasis and pre-shoot to 0, So Restore it
                if (GetEquipmentProperty("ModulationType") != "PAM4")
                {
                    SetOutputLevel(dCurrentOutInVolt);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetEDRunTime(double dTime)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iED_ID);
            WriteCmd(":PORT:ID 1");

            // The time is cut to whole seconds and split into days, hours, minutes and seconds;
            // 90061.7 sends 1,1,1,1.
            TimeSpan tsRunTime = new TimeSpan(0, 0, 0, (int)dTime);
            WriteCmd(":SENSe:MEASure:EALarm:UNIT TIME");
            WriteCmd(":SENSe:MEASure:EALarm:PERiod " + tsRunTime.Days + "," + tsRunTime.Hours + "," + tsRunTime.Minutes + "," + tsRunTime.Seconds);
        }

        public void SetExtSj(double dSj)
        {
            // Percent to UI: 25 becomes 0.25 before SetSjInUI rounds it to the step size.
            SetSjInUI(dSj / 100);
        }

        public void SetOutputLevel(double dLevel)
        {
            try
            {
                // Millivolts to volts; errors from the write are swallowed here.
                SetOutputLevelInVolt(dLevel / 1000);
            }
            catch (Exception)
            {
            }
        }

        public void SetOutputLevelInVolt(double dLevel)
        {
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }

            // The level is truncated to whole millivolts and then down to an even count: 0.8057 V
            // gives 805, then 804, sent as "0.804". Negative values truncate toward zero.
            double dLevelInVolt = (double)((int)(dLevel * 1000) / 2 * 2) / 1000;

            WriteCmd(":OUTPut:DATA:AMPLitude DATA," + dLevelInVolt.ToString("F3"));
        }

        public void SetPMSj(double dSjUI)
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");
                // The UI value is sent as it is, with no rounding to a resolution step, and errors
                // are swallowed.
                WriteCmd(":SOURce:JITTer:SJ2:AMPL " + dSjUI);
            }
            catch (Exception)
            { }
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            try
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");
                WriteCmd(":SOURce:JITTer:SJ2:FREQ " + dSjFrequency);
            }
            catch (Exception)
            { }
        }

        public void SetPPM(double dPPM)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");

            // The offset is clamped to ±1000 before sending, so 1500 sends 1000.
            if (dPPM < -1000)
            {
                dPPM = -1000;
            }
            if (dPPM > 1000)
            {
                dPPM = 1000;
            }

            WriteCmd(":OUTPut:CLOCk:OFFSet:PPM " + dPPM);
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
            double dPreShootRatio = dPreshootInPercent / 100;
            // Percent to dB, the inverse of GetCurrentPreShoot; 150 gives about 3.52 dB.
            double db = 20 * Math.Log10(dPreShootRatio);

            SetPreShootInDB(db);
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
            try
            {
                if (GetEquipmentProperty("EmphasisCoefficientMethod") == "True")
                {
                    SetPreshootDBByCoefficient(dPreshootInDB);
                    return;
                }

                // As in SetDeEmphasisInDB, the millivolt level is saved and restored around the
                // change, but no 3 dB clamp is applied to the preshoot.
                double dCurrentOutInVolt = 0;
                if (GetEquipmentProperty("ModulationType") != "PAM4")
                {
                    dCurrentOutInVolt = GetCurrentOutputLevel();
                }
                if (!IsQuickGPIB())
                {
                    WriteCmd(":UENTry:ID 1");
                    WriteCmd(":MODule:ID " + iPPG_ID);
                    WriteCmd(":PORT:ID 1");
                    WriteCmd(":SOURce:EMPHasis:ENABle ON");
                    WriteCmd(":SOURce:EMPHasis:TYPE DEMPhasis");
                    WriteCmd(":SOURce:EMPHasis:PRE:CURSor1 " + dPreshootInDB);
                }
                else
                {
                    if (GetEquipmentProperty("ModulationType") == "PAM4")
                    {
                        WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;" +
                            ":SOURce:EMPHasis:PRE:CURSor1 " + dPreshootInDB);
                    }
                    else
                    {
                        WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1;:SOURce:EMPHasis:ENABle ON;" +
                            ":SOURce:EMPHasis:TYPE DEMPhasis;:SOURce:EMPHasis:PRE:CURSor1 " + dPreshootInDB);
                    }
                }

                //Change Output level will also change the de-emphasis and pre-shoot to 0, So Restore it
                if (GetEquipmentProperty("ModulationType") != "PAM4")
                {
                    SetOutputLevel(dCurrentOutInVolt);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetRj(double dRj)
        {
            SetRjInUI(dRj / 100);
        }

        public void SetRjInUI(double dRj)
        {
            double dataRate = GetDataRate();
            double Resolution = 0.002;
            // The step depends on the data rate: 0.004 up to 3e9, 0.002 between, 0.004 from 20e9,
            // 0.008 above 30e9 and 0.016 above 60e9; later checks override earlier ones.
            if (dataRate <= 3e9)
            {
                Resolution = 0.004;
            }
            if (dataRate >= 20e9)
            {
                Resolution = 0.004;
            }
            if (dataRate > 30e9)
            {
                Resolution = 0.008;
            }
            if (dataRate > 60e9)
            {
                Resolution = 0.016;
            }

            // Rounds to the nearest step: at 25e9, 0.0123/0.004 is 3.075, plus 0.5 truncates to 3,
            // giving 0.012. A negative input rounds to a value at or below zero and is then sent
            // as 0.
            double dRjInUI = (int)((dRj / Resolution) + 0.5) * Resolution;
            if (dRjInUI < 0)
            {
                dRjInUI = 0;
            }


            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + iJitter_ID + ";:PORT:ID 1");
            }

            WriteCmd(":SOURce:JITTer:RJ:ENABle ON;:SOURce:JITTer:RJ:AMPLitude " + dRjInUI);
        }

        public void SetSj(double dSj)
        {
            SetSjInUI(dSj / 100);
        }

        public void SetSj2(double dSj)
        {
            //The SJ2/SJ amplitude will commonly be specified in % UI.  
            double dSjResolution = 0.004;

            if (GetDataRate() > 30e9)
            {
                dSjResolution = 0.002;
            }

            double dSj2 = (int)(dSj / 100 / dSjResolution + 0.5) * dSjResolution;
            // The selection is always three separate writes here, whatever IsQuickGPIB returns.
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            WriteCmd(":SOURce:JITTer:SJ2:ENABle ON");
            WriteCmd(":SOURce:JITTer:SJ2:AMPLitude " + dSj2);
        }

        public void SetSj2Frequency(double dSjFrequency)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            // Enables SJ2 before setting its frequency, so the frequency call also turns SJ2 on.
            WriteCmd(":SOURce:JITTer:SJ2:ENABle ON");
            WriteCmd(":SOURce:JITTer:SJ2:FREQuency " + dSjFrequency);
        }

        public void SetSj2InUI(double dSj)
        {
            double dataRate = GetDataRate();
            // The step is 0.001 by default, 0.004 up to 3e9, 0.002 above 15e9 and 0.004 above
            // 30e9; at 20e9, 0.0513 rounds to 26 steps, 0.052.
            double SjResolution = 0.001;
            if (dataRate <= 3e9)
            {
                SjResolution = 0.004;
            }
            if (dataRate > 15e9)
            {
                SjResolution = 0.002;
            }
            if (dataRate > 30e9)
            {
                SjResolution = 0.004;
            }

            double dSjInUI = (int)(dSj / SjResolution + 0.5) * SjResolution;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");

                WriteCmd(":SOURce:JITTer:SJ2:ENABle ON");
                WriteCmd(":SOURce:JITTer:SJ2:AMPLitude " + dSjInUI);
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + iJitter_ID + ";:PORT:ID 1");
                WriteCmd(":SOURce:JITTer:SJ2:ENABle ON;:SOURce:JITTer:SJ2:AMPLitude " + dSjInUI);
            }
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            //For Fast GPIB communication
            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + iJitter_ID + ";:PORT:ID 1");
            }

            // Enable and frequency go in one joined write after the selection on both paths.
            WriteCmd(":SOURce:JITTer:SJ:ENABle ON;:SOURce:JITTer:SJ:FREQuency " + dSjFrequency);
        }

        public void SetSjInterference(double dInterference)
        {
            SetSj(dInterference);
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            SetSjFrequency(dFrequency);
        }

        public void SetSjInUI(double dSj)
        {
            double dataRate = GetDataRate();
            double SjResolution = 0.001;
            if (dataRate > 15e9)
            {
                SjResolution = 0.002;
            }
            if (dataRate > 30e9)
            {
                SjResolution = 0.004;
            }
            if (dataRate > 60e9)
            {
                SjResolution = 0.008;
            }

            // This check comes after the higher-rate ones on purpose of order: at or below 3e9 the
            // step is 0.002, overriding the 0.001 default. A failed rate read, 9e36, gives 0.008.
            if (dataRate <= 3e9)
            {
                SjResolution = 0.002;
            }
            // At 2.5e9, 0.0013 UI is 0.65 steps, plus 0.5 truncates to 1, so 0.002 is sent.
            double dSjInUI = (int)(dSj / SjResolution + 0.5) * SjResolution;

            if (!IsQuickGPIB())
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iJitter_ID);
                WriteCmd(":PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1;:MODule:ID " + iJitter_ID + ";:PORT:ID 1");
            }

            WriteCmd(":SOURce:JITTer:SJ:ENABle ON;:SOURce:JITTer:SJ:AMPLitude " + dSjInUI);
        }

        public void SetSSCDeviation(double dPPM)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            // The sign picks the direction, DOWN for negative and UP for zero or positive, and the
            // magnitude is sent as the deviation.
            if (dPPM < 0)
            {
                WriteCmd(":SOURce:JITTer:SSC:TYPE DOWN");
            }
            else
            {
                WriteCmd(":SOURce:JITTer:SSC:TYPE UP");
            }
            dPPM = Math.Abs(dPPM);
            WriteCmd(":SOURce:JITTer:SSC:ENABle ON");
            WriteCmd(":SOURce:JITTer:SSC:DEViation " + dPPM);
        }

        public void SetSSCFrequency(double dFrequency)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");
            WriteCmd(":SOURce:JITTer:SSC:ENABle ON");
            WriteCmd(":SOURce:JITTer:SSC:FREQuency " + dFrequency);
        }

        public void SetSSCShape(string strShape)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");
            WriteCmd(":SOURce:JITTer:SSC:ENABle ON");
            // Uses the same TYPE command that SetSSCDeviation sets to UP or DOWN, so whichever of
            // the two runs last decides the type.
            WriteCmd(":SOURce:JITTer:SSC:TYPE " + strShape);
        }

        public void TrackEDPattern(bool bTrack)
        {
        }

        public void TurnOnClock(bool bOn)
        {
            WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");
            if (bOn)
            {
                WriteCmd(":OUTPut:CLOCk:OUTPut ON");
            }
            else
            {
                WriteCmd(":OUTPut:CLOCk:OUTPut OFF");
            }
        }

        public void TurnOnData(bool bOn)
        {
            // Unlike most methods, the quick check is written with the combined form first; the
            // module selected is the PPG either way.
            if (IsQuickGPIB())
            {
                WriteCmd($":UENTry:ID 1;:MODule:ID {iPPG_ID};:PORT:ID 1");
            }
            else
            {
                WriteCmd(":UENTry:ID 1");
                WriteCmd(":MODule:ID " + iPPG_ID);
                WriteCmd(":PORT:ID 1");
            }

            if (bOn)
            {
                // Switching on also enables emphasis and ASET; switching off disables all three,
                // so emphasis is off after TurnOnData(false).
                WriteCmd(":OUTPut:DATA:OUTPut ON");
                WriteCmd(":SOURce:EMPHasis:ENABle ON");
                WriteCmd(":SOURce:OUTPut:ASET ON");
            }
            else
            {
                WriteCmd(":OUTPut:DATA:OUTPut OFF");
                WriteCmd(":SOURce:EMPHasis:ENABle OFF");
                WriteCmd(":SOURce:OUTPut:ASET OFF");
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// The helpers below take an IBertScope but read slot numbers by casting it to this class;
        /// the argument must be an Anritsu1900BERT, or the cast gives null and the slot read throws
        /// after the first command has been sent.
        /// </summary>
        public static void SetACCoupled(IBertScope oBert, bool bOn)
        {
            oBert.WriteCmd(":UENTry:ID 1");
            oBert.WriteCmd(":MODule:ID " + (oBert as Anritsu1900BERT).iPPG_ID);
            oBert.WriteCmd(":PORT:ID 1");

            if (bOn)
            {
                oBert.WriteCmd(":OUTPut:DATA:AOFFset ON");
            }
            else
            {
                oBert.WriteCmd(":OUTPut:DATA:AOFFset OFF");
            }
        }

        public static void SetModulation(IBertScope oBert, string strMode)
        {
            oBert.WriteCmd(":UENTry:ID 1");
            oBert.WriteCmd(":MODule:ID " + (oBert as Anritsu1900BERT).iPPG_ID);
            oBert.WriteCmd(":PORT:ID 1");

            // The mode text is passed through unchanged, for example PAM4 or NRZ as the instrument
            // accepts them.
            oBert.WriteCmd(":SOUR:MOD:TYPE " + strMode);
        }

        public static void SetSJ2Mode(IBertScope oBert, string strMode)
        {
            oBert.WriteCmd(":UENTry:ID 1");
            oBert.WriteCmd(":MODule:ID " + (oBert as Anritsu1900BERT).iJitter_ID);
            oBert.WriteCmd(":PORT:ID 1");

            oBert.WriteCmd(":SOURce:JITTer:SJ2:SELect " + strMode);
        }

        private string GetSJ2Mode()
        {
            this.WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iJitter_ID);
            WriteCmd(":PORT:ID 1");

            // Returns the raw reply text, terminator included.
            return Query(":SOURce:JITTer:SJ2:SELect ?");
        }

        private string GetClockRate()
        {
            this.WriteCmd(":UENTry:ID 1");
            WriteCmd(":MODule:ID " + iPPG_ID);
            WriteCmd(":PORT:ID 1");

            // Returns the raw clock-rate reply, such as the FULL or HALF values that SetDataRate
            // writes.
            return Query(":SYSTem:OUTPut:CRATe?");
        }

        public static void SetClockRate(IBertScope oBert, string strRate)
        {

            oBert.WriteCmd(":UENTry:ID 1");
            oBert.WriteCmd(":MODule:ID " + (oBert as Anritsu1900BERT).iPPG_ID);
            oBert.WriteCmd(":PORT:ID 1");

            oBert.WriteCmd(":SYSTem:OUTPut:CRATe " + strRate);
        }

        public static void TurnOnExtJitter(IBertScope oBert, bool bOn)
        {
            oBert.WriteCmd(":UENTry:ID 1");
            oBert.WriteCmd(":MODule:ID " + (oBert as Anritsu1900BERT).iJitter_ID);
            oBert.WriteCmd(":PORT:ID 1");

            if (bOn)
            {
                oBert.WriteCmd(":SOURce:JITTer:EXTJitter:ENABle ON");
            }
            else
            {
                oBert.WriteCmd(":SOURce:JITTer:EXTJitter:ENABle OFF");
            }
        }

        public string EDAutoSearch(int timeout, string strMode)
        {
            // Unlike SetAutoSearch, this goes through WriteCmd and Query, so each poll opens and
            // closes its own session, the mode is chosen by the caller, and no MODE PTHReshold
            // command is sent.
            WriteCmd($":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:SMODe {strMode};" +
                $":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:SELSlot SLOT{iED_ID},1,ON;" +
                $":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:STARt");

            string result = "";
            int interval = 5000;

            // Same polling scheme as SetAutoSearch: timeout/5000 passes of 5 s, at least one;
            // 12000 gives 2.
            int count = Math.Max(timeout / interval, 1);
            for (int i = 0; i < count; i++)
            {
                System.Threading.Thread.Sleep(5000);
                // The state query is prefixed with CFUNction ASE32 so the state of the search
                // function is read.
                result = Query(":SYSTem:CFUNction ASE32;:SENSe:MEASure:ASEarch:STATe?");

                FWDebug.PrintLine($"BERT AutoSearch Read Cmd:{result}\n");
                // Only a reply containing "0" ends the loop early; a "-1" reply, which ends
                // SetAutoSearch, keeps polling here until the count runs out.
                if (result.Contains("0"))
                {
                    break;
                }
            }
            // The function is turned off whether the search ended early or timed out, and the last
            // state reply is returned.
            WriteCmd(":SYSTEM:CFUNCTION OFF");

            return result;
        }

        #endregion
    }
}
