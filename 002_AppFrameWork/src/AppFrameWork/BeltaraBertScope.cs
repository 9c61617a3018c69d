/*
 * Drives a bit-error-rate tester over a VISA text session, covering the pattern generator,
 * stressed-eye jitter, ISI, clock recovery, the error detector and the DPP equaliser, each as
 * command strings. Apart from the binary screenshot transfer, all command traffic goes through
 * WriteCmd and Query. WriteCmd adds the line terminator, sends the command and then issues
 * SYST:ERR?. Query reconnects, writes, waits, reads, and offers the user a retry when the session
 * fails. Whether the DPP path is used is decided on each call by IsDPPExist, which combines two
 * equipment properties with a live capability query. Preset, pattern and clock-recovery files live
 * on the instrument's own disk, under folders chosen by GetSavedFilePath or GetUserPatternPath.
 */
using System;
using System.IO;

using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets; 
using System.Net;
using System.Windows.Forms;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
namespace AppFrameWork
{
    public class BeltaraBertScope: Equipment,  IBertScope,IGenericIO,IISIGenerator, IClockRecovery,IErrorDector ,IEQSignalGenerator
    {
        // The connected flag is Equipment's.
        private bool m_bConnected { get { return m_IsConnected; } set { m_IsConnected = value; } }
        /// <summary>
        /// Stored as a string equipment property. Only a case-insensitive "FALSE" reads as false;
        /// any other stored text, including an empty value, reads as true. IsDPPExist treats false
        /// here as "no DPP".
        /// </summary>
        private bool DPPBind
        {
            get 
            {
                if (GetEquipmentProperty("DPPBind").ToUpper() == "FALSE")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // bool.ToString() stores "True" or "False", which the getter's upper-cased
                // comparison matches.
                SetEquipmentProperty("DPPBind", value.ToString()); ;
            }

        }
        /// <summary>
        /// Display labels for ISI attenuation steps, from pass-through down to the largest step.
        /// The sign is a dash character rather than an ASCII hyphen, so these entries are text to
        /// show or match, not numbers to parse.
        /// </summary>
        protected List<string> ISISettings = new List<string>() { "PASSTHROUGH", "–3.9dB", "–5.3dB", "–6.6dB", "–8dB", "–9.3dB", "–10.7dB", "–12dB", "–13.4dB", "–14.1dB", "–14.7dB", "–15.4dB", "–16.1dB", "–16.8dB", "–17.4dB", "–18.1dB", "–18.8dB", "–19.5dB", "–20.1dB", "–21.5dB", "–22.8dB", "–24.2dB", "–25.5dB" };
        public BeltaraBertScope() 
        {
            // The field is set as well as the property because Query tests the char field, while
            // WriteCmd and Query both read the property.
            TerminationChar = '\n';
            SetEquipmentProperty("TerminationChar", "\n");
            // This value is handed to m_VisaObject.SetTimeOut on every Connect. It is also
            // restored after CaptureScreenshot shortens the timeout.
            Timeout = 120000;
            // Default to binding the DPP, so IsDPPExist decides from the UseDPP property and the
            // instrument's capability reply alone.
            DPPBind = true;
        }
   
         public override string GetEquipmentTypeName()
        {
            return "BeltaraBertScope";
        }

        public override bool Connect()
        {
            // The timeout is applied after base.Connect, since the VISA session only exists once
            // the base class has opened it. Query calls Connect before every exchange, so this
            // runs on each query too.
            bool ret = base.Connect();
            m_VisaObject.SetTimeOut(Timeout);

            return ret;
        }

        public override string GetEquipmentConnectionHint()
        {
            // User guidance shown when the address is entered. The expected "address:port" form is
            // the one SetResourceName turns into a socket resource.
            string strHINT = "Key in address in following format:\n<IPAddress>:<PortNo>\nEg: 192.168.0.1:10\n\n";
            string str1 = "On BERTScope,\n 1. Launch Remote Client of BERTScope.\n 2. Change Terminator To \"LF\" and check \"TCP\\IP\"";
            return strHINT+str1  ;
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                // Only the exact property text "\n\r" selects the two-character terminator.
                // Otherwise a single "\n" is added, unless the command already ends with one; a
                // command like "SCON ...\n" is therefore not doubled.
                if (GetEquipmentProperty("TerminationChar") =="\n\r")
                {
                    command += "\n\r";
                }
                else
                {
                    if (!command.EndsWith("\n"))
                    {
                        command += "\n";
                    }
                }
                base.WriteCmd(command);

                // Every write is followed by an error-queue read. This costs one round trip per
                // command and drains the instrument's error queue, and the reply is discarded. As
                // a result, any method built from WriteCmd also makes these extra queries.
                Query("SYST:ERR?");
                return true;
            }
            catch (AppFrameworkUserStopException)
            {
                // A user stop passes through unchanged, so the caller's cancel handling still sees
                // its own exception type. Any other failure is rewrapped with the original
                // message.
                throw;
            }
            catch (Exception e)
            {
                throw new AppFrameworkException("WriteCmd Command Error: " + e.Message);
            }
        }

        public override string Query(string query)
        {
            try
            {
                if (GetEquipmentProperty("TerminationChar") == "\n\r")
                {
                    query += "\n\r";
                }
                else
                {
                    // A zero TerminationChar means no terminator is added in the single-character
                    // mode, which lets a query be sent exactly as given.
                    if(TerminationChar !=0)
                    {
                        if (!query.EndsWith("\n"))
                        {
                            query += "\n";
                        }
                    }
                }
                string responseString="";
     
                FWDebug.Print("Query: " + query.Trim('\n')+"\n");
                // The session is (re)opened before every query. This is why the error path below
                // can close the session and rely on the next call to reopen it.
                Connect();
                // The short pauses around the write give the instrument time before the write and
                // before the reply is read. Removing them risks reading before the reply is ready.
                Thread.Sleep(20);
                m_VisaObject.WriteString(query);
                Thread.Sleep(50);
                responseString = m_VisaObject.ReadString();
                FWDebug.Print("Read:" + responseString);
                // Error-queue replies carry a quoted message. If a read returns an opening quote
                // without a closing one, the message was split across reads, so exactly one more
                // read is made. The second read replaces the first rather than being appended to
                // it.
                if(query.ToUpper().Contains("SYST")&& query.ToUpper().Contains("ERR"))
                {
                    if(responseString.Contains("\""))
                    {
                        if(!responseString.Trim().EndsWith("\""))
                        {
                            FWDebug.Print("Incomplete response .read again");
                            responseString = m_VisaObject.ReadString();
                            FWDebug.Print("Read:" + responseString);
                        }
                    }
                }
                // This is the cancellation check point, placed after each successful exchange. A
                // user stop is raised here, which the catch below rethrows as is.
                FWAppObj.SetCheckCancelPoint();
                FWDebug.Print("Response: " + responseString.Trim('\n') + "\n");
                return responseString ;
            }
            catch(AppFrameworkUserStopException err)
            {
                throw err;
            }
            catch (Exception e)
            {
                // On any communication failure, the session is closed and both handles are zeroed,
                // but only if a handle is open. The connected flag is cleared so that Connect will
                // build a fresh session.
                if (m_VisaObject.VI != 0 || m_VisaObject.Sesssion != 0)
                {
                    m_bConnected = false;
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0 ;
                    m_VisaObject.Sesssion = 0;
                }
                // OK retries the same query recursively, with no retry limit, for as long as the
                // user keeps choosing OK. Cancel turns the failure into an AppFrameworkException.
                if (MessageBox.Show("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    return Query(query);
                }
                throw new AppFrameworkException("WriteCmd Error: " + e.Message);
            }
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
           
            bool bIPAddressFormat = false;
            string strIPAddress="" ;
            string strPort="";
            try
            {
                // Only a string with exactly one colon is tried as address and port. Both parts
                // must parse, as an IP address and as an integer, or the flag stays false. Any
                // parse exception is swallowed, and the input is then used unchanged as the
                // resource name.
                string[] strList = strEquipmentAddress.Split(':');
                if (strList.Length == 2)
                {
                    strIPAddress = strList[0];
                    strPort = strList[1];
                    IPAddress address;
                    address = IPAddress.Parse(strIPAddress);
                    int port;
                    port = int.Parse( strPort);
                    bIPAddressFormat = true;
                }
            }
            catch (Exception)
            {

            }
            if (bIPAddressFormat )
            {
                // For an "address:port" input, this builds a VISA raw-socket resource such as
                // TCPIP::<address>::<port>::SOCKET, with both parts trimmed.
                ResourceName = "TCPIP::" + strIPAddress.Trim() + "::" + strPort.Trim() + "::SOCKET";
            }
            else
            {
                ResourceName = strEquipmentAddress;
            }
        }

        #region IBertScope members
        public void SetSj(double dSj)   
        {
            // Each jitter setter first switches the instrument to the stressed-eye view and
            // enables that jitter source, so setting an amplitude also turns the source on.
            WriteCmd("view stressedeye");
            WriteCmd("GSM:SJ:ENAB 1");
            WriteCmd("gsm:sj:ampui " + dSj.ToString());
        }

        public double GetCurrentSj()
        {
            // The reply's first space-separated token is the number. Any trailing unit text is
            // dropped, and the newline is removed before parsing; a reply of "25\n" parses to 25.
            string ret = Query("gsm:sj:ampui?").Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        public void SetSj2(double dSj)   
        {
            WriteCmd("view stressedeye");
            WriteCmd("GSM:BUJ:ENAB 1");
            WriteCmd("gsm:buj:ampui " + dSj.ToString());
        }

        public double GetCurrentSj2()
        {
            string ret = Query("gsm:buj:ampui?").Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        public void SetRj(double dRj)
        {
            WriteCmd("view stressedeye");
            WriteCmd("GSM:RJ:ENAB 1");
            WriteCmd("gsm:rj:ampui " + dRj.ToString());
        }

        public double GetCurrentRj()
        {
            string ret = Query("gsm:rj:ampui?");
            ret = ret.Split(' ')[0];
            return Double.Parse(ret.Replace("\n",""));
        }

        public void SetSjInUI(double dSj)   
        {
            // The UI variants scale by 100 on the way in and out. For example, SetSjInUI(0.3)
            // sends an amplitude of 30, and a reply of 30 reads back through GetCurrentSjInUI as
            // 0.3.
            SetSj(dSj * 100);   
        }

        public double GetCurrentSjInUI()   
        {
            return GetCurrentSj()/100 ;   
        }

        public void SetSj2InUI(double dSj)   
        {
            SetSj2(dSj * 100);   
        }

        public double GetCurrentSj2InUI()   
        {
            return   GetCurrentSj2()/100  ;   
        }

        public void SetRjInUI(double dRj)
        {

            SetRj(dRj * 100);

        }

        public double GetCurrentRjInUI()
        {
            return GetCurrentRj()/100 ;

        }

        public void SetOutputLevel(double dLevel)
        {
            // With a DPP in the path, the generator's data output amplitude is first fixed at 800
            // to drive the DPP. The requested level then goes to DPP:MAXAMPL; without a DPP, it
            // goes to the generator amplitude directly.
            string strQuery="gen:dop:slam";
            if (IsDPPExist())
            {
                WriteCmd("gen:dop:slam 800");    
                strQuery = "DPP:MAXAMPL";
            }

            WriteCmd(strQuery+ " " + dLevel.ToString());

        }
        private bool IsDPPExist()
        {
            // Only the exact, case-sensitive text "False" short-circuits without querying the
            // instrument. Otherwise, each call costs a DPP:CAP? round trip, so every DPP-aware
            // setter or getter queries the instrument again.
            if (GetEquipmentProperty("UseDPP") == "False")
            {
                return false;
            }
            string strResponse = Query("DPP:CAP?");
            string[] allPara = strResponse.Split(',');
            // The first comma-separated field of the capability reply is a count or flag. A value
            // of zero means no DPP is attached. A non-numeric field makes int.Parse throw.
            if (int.Parse(allPara[0])  ==0)
            {
                FWDebug.Print("DPP not attached\n");
                return false ;
            }
            if (DPPBind == false)
            {
                FWDebug.Print("DPP not bind\n");
                return false ;
            }

            return true;
        }
        public bool IsBSAITConnected()
        {
            // int.Parse would tolerate the trailing newline anyway. Any non-zero count of attached
            // devices is treated as connected.
            if (int.Parse(Query("STRCMB:ATTACHDEVCOUNT?").Replace("\n","")) == 0)
            {
                return false;
            }
            return true ;
        }
        public void SetISI(double dISI)
        {
            // When no attached device is reported, the method returns without doing anything and
            // without an error.
            if (IsBSAITConnected())
            {
                WriteCmd("STRCmb:ENABvarisi 1");
                // Inputs above 99.9 percent are clamped to 99.99. This keeps 1 - dISI/100 above
                // zero, because a value of 100 would give log10(0) = negative infinity.
                if(dISI>99.9)
                {
                    dISI = 99.99;
                }
                string strRadSolutions = Query("STRCmb:VARIsi?");

                // This converts a percentage of eye closure to dB. For example, 50 gives
                // 20*log10(0.5) = -6.02 dB, and 90 gives -20 dB. A negative percentage would give
                // a positive dB value.
                double dDBISI =  20 * Math.Log10(1 - dISI / 100);
                WriteCmd("STRCmb:VARIsi " + dDBISI.ToString());
            }
        }

        public double GetISI()
        {
            // Reading also enables the variable ISI, so calling this getter changes instrument
            // state.
            WriteCmd("STRCmb:ENABvarisi 1");
            string strDBISI = Query("STRCmb:VARIsi?").Split(' ')[0];
            double dDBISI = Double.Parse(strDBISI);
            // This is the inverse of SetISI: a reply of -6.02 dB gives (1 - 10^(-0.301))*100 = 50
            // percent.
            double dISI = (1 - Math.Pow(10, dDBISI / 20)) * 100;

            return dISI;
        }
        public double GetCurrentOutputLevel()
        {
            string strQuery = "gen:dop:slam?";
            if (IsDPPExist())
            {
                strQuery = "DPP:MAXAMPL?";
            }
            string ret = Query(strQuery).Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        public bool CheckIfFileExist(string strFile)
        {
            int j = 0;
            // The check is tried up to five times. Each attempt sends FILE:EXISTS? twice and
            // judges only the second reply, then waits 100 ms. A first field of 1 returns true at
            // once. A reply that is not numeric is ignored and retried, and after five misses the
            // method returns false. The worst case is ten queries.
            for (int i = 0; i < 5; i++)
            {
                j = i;
                Query("FILE:EXISTS? " + strFile);

                string strResponse = Query("FILE:EXISTS? " + strFile);
                Thread.Sleep(100);
                try
                {
                    string[] allPara = strResponse.Split(',');
                    if (int.Parse(allPara[0]) == 1)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }

            return false;
        }
        public override void LoadPreset(string strFile)
        {
            string strSetupFile = strFile;
            // A name that is not a full path (no drive, no leading backslash) is resolved to a .cfg
            // file in the saved-file folder. A full path is used as given.
            if (!strFile.Contains(":") && !strFile.StartsWith("\\"))
            {
                // The setup is resolved against GetSavedFilePath, which may itself probe the
                // instrument's D: drive.
                strSetupFile = GetSavedFilePath() + "\\" + strFile + ".cfg";
            }
            // The configuration must exist on the instrument before recall. Otherwise the call
            // fails with an exception rather than loading a partial setup.
            if (!CheckIfFileExist(strSetupFile))
            {
                throw new AppFrameworkException("Setup file " + strSetupFile + " does not exist!");
            }
            WriteCmd("RCON \"" + strSetupFile + "\"");
            // Recalling a configuration takes time. The pause and error read come before the DPP
            // recall, so the DPP file is applied on top of the recalled main setup.
            Thread.Sleep(1500);
            Query("SYST:ERR?");
            if (IsDPPExist())
            {
                // The DPP file name is built from strFile as passed, prefixed with "DPP_", in the
                // saved-file folder. This matches the name SavePreset writes. A missing DPP file
                // is only logged.
                if (!CheckIfFileExist(GetSavedFilePath() + "\\DPP_" + strFile + ".dpp"))
                {
                    FWDebug.PrintLine("DPP Setup file " + GetSavedFilePath() + "\\" + strFile + " does not exist!");
                }
                else
                {
                    WriteCmd("DPP:RDISK \"" + GetSavedFilePath() + "\\DPP_" + strFile + ".dpp\"");
                    Query("SYST:ERR?");
                }
            }
        }

        public override void SavePreset(string strFile)
        {
            Query("SYST:ERR?");
            Thread.Sleep(500);
          
            // The target folder is derived from the full path, so a name such as "Sub\\Name"
            // creates "Sub" under the saved-file folder when that folder is not found.
            string strDirectory = Path.GetDirectoryName(GetSavedFilePath() + "\\" + strFile);
            if (!CheckIfFileExist(strDirectory))
            {
                WriteCmd("FILE:MKDIR " + strDirectory);
                Query("SYST:ERR?");
                Thread.Sleep(100);
            }
            // The configuration is saved as <name>.cfg in the saved-file folder. The explicit "\n"
            // keeps WriteCmd from appending another one.
            WriteCmd("SCON \"" + GetSavedFilePath() + "\\" + strFile + ".cfg\"\n");
            if (IsDPPExist())
            {
                // The companion DPP file is saved only for a bare name without separators.
                // LoadPreset looks for the same DPP_<name>.dpp file.
                if (!strFile.Contains("\\") && !strFile.Contains("/"))
                {
                    WriteCmd("DPP:SDISK \"" + GetSavedFilePath() + "\\DPP_" + strFile + ".dpp\"\n");

                }
            }
            Query("SYST:ERR?");
            // The closing error read and pause give the instrument time to finish writing the
            // files before the next command.
            Thread.Sleep(2000);
        }

        public override void DefaultSetup()
        {
            try
            {
                bool original = false;

                // The local flag is always false here, so the "Default" preset is always loaded
                // before SSC is turned off.
                if (!original)
                {
                    LoadPreset("Default");
                }
                EnableSSC(false);
                if (IsDPPExist())
                {
                    // After the preset, the DPP data rate is set to AUTO, so it follows the
                    // generator until SetDataRate sets it otherwise.
                    WriteCmd("DPP:DATARATE AUTO");        
                }
            }
            catch (Exception e)
            {
                // Any failure, whatever its type, is rethrown as AppFrameworkException carrying
                // only the message.
                throw new AppFrameworkException(e.Message);

            }
        }

        public string GetUserPatternPath()
        {
            // With no configured save path, the folder is chosen on each call by probing the
            // instrument for a D: drive, which can cost up to ten queries. The folder ends in the
            // application's name. A configured path is returned as is, and is the same folder
            // GetSavedFilePath returns.
            if (m_strDefaultSavePath == "")
            {
                if (CheckIfFileExist("D:"))
                {
                    return "D:\\BitAlyzer\\UserPatterns"+"\\"+FWAppObj.GetAppName();
                }
                else
                {
                    return "C:\\BitAlyzer\\UserPatterns" + "\\" + FWAppObj.GetAppName();
                }
            }
            else
                return m_strDefaultSavePath;
        }

        public override string GetSavedFilePath()
        {
            // This follows the same selection as GetUserPatternPath but points at the
            // configurations folder. LoadPreset and SavePreset call it several times, so each call
            // may repeat the drive probe.
            if (m_strDefaultSavePath == "")
            {
                if (CheckIfFileExist("D:"))
                {
                    
                    return "D:\\BitAlyzer\\Configurations"+"\\"+FWAppObj.GetAppName();
                }
                else
                {

                    return "C:\\BitAlyzer\\Configurations" + "\\" + FWAppObj.GetAppName();
                }
            }
            else
                return m_strDefaultSavePath;
        }

        public override string QueryStatus()
        {
            // Status is simply the next entry of the instrument's error queue, as text.
            return Query("SYST:ERR?");
        }

        /// <summary>
        /// Set Sj Frequency
        /// </summary>
        /// <param name="dSjFrequency"></param>
        public void SetSjFrequency(double dSjFrequency)
        {
            WriteCmd("gsm:sj:freq " + dSjFrequency.ToString());
        }

        /// <summary>
        /// Set Sj2Frequency
        /// </summary>
        /// <param name="dSjFrequency"></param>
        public void SetSj2Frequency(double dSjFrequency)
        {
            // The second jitter source is switched to a sine shape before its frequency is set.
            // The shape is set first so that the frequency applies to the sine waveform.
            WriteCmd("GSM:BUJ:TYPE Sine");
            WriteCmd("gsm:buj:freq " + dSjFrequency.ToString());
        }



        /// <summary>
        /// Get current Sj Frequency
        /// </summary>        
        public double GetCurrentSjFrequency()
        {
            string ret = Query("gsm:sj:freq?");
            ret = ret.Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        /// <summary>
        /// Set BELTARA Clock output level.
        /// </summary>
        /// <param name="dLevel"></param>
        public void SetClockOutputLevel(double dLevel)
        {
            WriteCmd("gen:cop:slam " + dLevel.ToString());
        }

        /// <summary>
        /// Get current BELTARA Clock output level
        /// </summary>
        public double GetCurrentClockOutputLevel()
        {
            string ret = Query("gen:cop:slam?");
            ret = ret.Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        /// <summary>
        /// Set Clock common mode offset
        /// </summary>
        /// <param name="dLevel"></param>
        public void SetClockCommonModeOffset(double dLevel)
        {
            // This command writes the clock output's offset. GetCurrentClockCommonModeOffset reads
            // the same setting back.
            WriteCmd("GENerator:COPositive:SLOFfset " + dLevel.ToString());
        }

        /// <summary>
        /// Get current clock common mode offset        
        /// </summary>
        /// <param name="dLevel"></param>
        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            // The value is read from the instrument; the argument takes no part in the result.
            string ret = Query("GENerator:COPositive:SLOFfset?").Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));

        }



        /// <summary>
        /// Load pattern file.        
        /// </summary>
        /// <param name="strFile"></param>
        public void LoadPatternFile(string strFile)
        {
            // The generator view is shown and given 500 ms before the pattern is chosen.
            WriteCmd("view gen");
            Thread.Sleep(500);
            string strPatFile = strFile;
            // Only a bare name is interpreted. A name containing a path separator is always
            // treated as a file on the instrument.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strPatFile = GetUserPatternPath() + "\\" + strFile + ".ram";

                if (strFile.ToUpper().StartsWith("PRBS"))
                {
                    bool IsValidPattern = true;
                    try
                    {
                        // A valid PRBS name needs an integer after "PRBS" is removed and all
                        // spaces are stripped. For example, "PRBS 7" and "prbs31" both qualify,
                        // while "PRBS7A" fails and falls through to the file lookup.
                        int iPattern = int.Parse(strFile.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception )
                    {
                        IsValidPattern = false;

                    }
                    if(IsValidPattern )
                    {    
                        // The order number is sent after "PN", so "PRBS 7" becomes "gen:PATT PN7".
                        // The three error reads keep the queue drained after the pattern change.
                        string strPattern = strFile.ToUpper().Replace("PRBS", "").Trim();
                        WriteCmd("gen:PATT PN" + strPattern);
                        Query("SYST:ERR?");
                        Query("SYST:ERR?");
                        Query("SYST:ERR?");
                        return;
                    }
                }
                // Any bare name containing ALLZERO, in any letter case, selects the built-in
                // all-zeros pattern instead of a file.
                if (strFile.ToUpper().Contains("ALLZERO"))
                {
                    WriteCmd("gen:PATT ALLZERO");
                    Query("SYST:ERR?");
                    Query("SYST:ERR?");
                    Query("SYST:ERR?");
                    return;
                }
            }
            // User patterns resolve to <name>.ram under GetUserPatternPath. A missing file throws
            // before any upload is attempted.
            if (!CheckIfFileExist( strPatFile))
            {
                throw new AppFrameworkException("Setup file " + strPatFile + " does not exist!");
            }
            WriteCmd("gen:upl \"" + strPatFile + "\"");
            Query("SYST:ERR?");
            Query("SYST:ERR?");
            Query("SYST:ERR?");
            Thread.Sleep(500);
            // The extra pause and final error read come after the upload, which takes longer than
            // a built-in pattern change.
            Query("SYST:ERR?");
        }
                

        /// <summary>
        /// Enable SSC        
        /// </summary>
        /// <param name="bEnable"></param>
        public void EnableSSC(bool bEnable)
        {
            if (bEnable)
            {
                WriteCmd("GEN:SSCMOD:ENAB 1");
            }
            else
            {
                WriteCmd("GEN:SSCMOD:ENAB 0");
            }
        }
        public void SetSSCFrequency(double dFrequency)
        {
            WriteCmd("GEN:SSCMOD:FREQ " + dFrequency.ToString());
        }

        /// <summary>
        /// Set SSC deviation        
        /// </summary>
        /// <param name="dPPM"></param>
        public void SetSSCDeviation(double dPPM)
        {
            // Only the magnitude is sent, so -5000 and 5000 give the same deviation.
            dPPM = Math.Abs(dPPM);
            WriteCmd("GEN:SSCMOD:DEV " + dPPM.ToString());
        }

        /// <summary>
        /// Set SSC Shape; 
        /// </summary>
        /// <param name="strShape"></param>
        public void SetSSCShape(string strShape)
        {
            // The two checks are independent and match on substrings. For example, "Sine" or
            // "SINUSOID" selects the sinusoid shape, and a name matching neither sends nothing.
            if (strShape.Trim().ToUpper().Contains("TRIANGLE"))
            {
                WriteCmd("GEN:SSCMOD:SIG TRIANGLE");
            }
            if (strShape.Trim().ToUpper().Contains("SIN"))
            {
                WriteCmd("GEN:SSCMOD:SIG SINUSOID");
            }
        }

        public void InjectError(int iErrorCount)
        {
            WriteCmd("view gen");
            // Error insertion is set to manual mode with single-bit errors before inserting, with
            // pauses between the setup steps.
            WriteCmd("GEN:EIM MAN");
            Thread.Sleep(300);
            WriteCmd("GEN:EIET 1BIT");
            Thread.Sleep(300);
            // Each insertion is followed by a 2 s wait, so 10 errors take at least 20 s. A count
            // of zero or less inserts nothing but still applies the mode settings.
            for (int i = 0; i < iErrorCount; i++)
            {
                WriteCmd("GEN:ISER");
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Set Data Rate
        /// </summary>
        /// <param name="dDataRate"></param>
        public void SetDataRate(double dDataRate)
        {
            WriteCmd("view gen");
            WriteCmd("gen:icl " + dDataRate.ToString());
            if (IsDPPExist())
            {
                // With a DPP, its rate follows the generator automatically only when the
                // DPPAutoDataRate property reads "TRUE" in any case. Otherwise the DPP is given
                // the same rate explicitly.
                if (GetEquipmentProperty("DPPAutoDataRate").ToUpper() == "TRUE")
                {
                    WriteCmd("DPP:DATARATESRC AUTO");
                }
                else
                {
                    WriteCmd("DPP:DATARATE " + dDataRate.ToString());
                }
            }
        } 

        /// <summary>
        /// Get Data Rate
        /// </summary>
        public double GetDataRate()
        {
            string strRate = Query("gen:icl?").Split(' ')[0];
            return Double.Parse(strRate.Replace("\n", ""));
        }
        public void SetExtSj(double dSjExtAmp)
        {
            WriteCmd("view stressedeye");
            WriteCmd("GSM:EXSJ:ENAB 1");
            WriteCmd("GSM:EXSJitter:AMPU  " + dSjExtAmp.ToString());
        }

        public double GetCurrentExtSj()
        {
            string strSJ = Query("GSM:EXSJitter:AMPU?").Split(' ')[0];
            return Double.Parse(strSJ.Replace("\n", ""));
        }

        public void SetSjInterference(double dInterference)
        {
            WriteCmd("view stressedeye");
            WriteCmd("GSM:SInterference:ENAB 1");
            WriteCmd("GSM:SInterference:AMPLitude " + dInterference.ToString());
        }

        public double GetCurrentSjInterference()
        {
            string strSJ = Query("GSM:SInterference:AMPLitude?").Split(' ')[0];
            return Double.Parse(strSJ.Replace("\n", ""));
        }

        public void SetSjInterferenceNChannel(int iChannel, double dInterference)
        {
            // Only channel 1 is accepted. Any other number throws before any command is sent.
            if (iChannel != 1)
            {
                throw new AppFrameworkException("Only 1 Channel of SI is supported");
            }
            SetSjInterference(dInterference);
        }

        public double GetCurrentSjInterferenceNChannel(int iChannel)
        {
            if (iChannel != 1)
            {
                throw new AppFrameworkException("Only 1 Channel of SI is supported");
            }
            return GetCurrentSjInterference();
        }

        public void SetCommonModeOffset(double dOffset)
        {
            WriteCmd("view gen");
            // The offset is always written to the generator first. With a DPP, the same offset
            // moves to both DPP outputs, and the generator offset is then returned to 0, so the
            // offset is not applied twice.
            WriteCmd("GENerator:DOPositive:SLOFfset " + dOffset.ToString());
            if (IsDPPExist())
            {
                WriteCmd("DPP:NEGOFFSet " + dOffset.ToString());
                WriteCmd("DPP:POSOFFSet " + dOffset.ToString());
                WriteCmd("GENerator:DOPositive:SLOFfset 0");
            }
        }

        public double GetCurrentCommonModeOffset()
        {
            // The reading mirrors the setter: with a DPP, its negative-side offset is reported,
            // since both DPP sides were given the same value.
            if (IsDPPExist())
            {
                return Double.Parse(Query("DPP:NEGOFFSet?").Split(' ')[0]);
            }
            string strOffset = Query("GENerator:DOPositive:SLOFfset?").Split(' ')[0];
            return Double.Parse(strOffset.Replace("\n", ""));
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            WriteCmd("view stressedeye");
            WriteCmd("GENerator:PMMOD:ENABle 1");
            WriteCmd("GENerator:PMMOD:FREQ " + dSjFrequency.ToString());
        }

        public double GetCurrentPMSjFrequency()
        {
            string str = Query("GENerator:PMMOD:FREQ?").Split(' ')[0];
            return Double.Parse(str.Replace("\n", ""));
        }

        public void SetPMSj(double dSjUI)
        {
            WriteCmd("view stressedeye");
            WriteCmd("GENerator:PMMOD:DEV " + dSjUI.ToString());
        }

       
        public double GetCurrentPMSj()
        {
            string str = Query("GENerator:PMMOD:DEV?").Split(' ')[0];
            return Double.Parse(str.Replace("\n", ""));
        }


        public virtual double GetCurrentPreShoot()   
        {
            // This reading relies on the percent format and step-response view, so both are set
            // before reading. Calling this getter therefore changes those display settings.
            WriteCmd("DPP:BAFMT PERCENT");
            WriteCmd("DPP:FIRCARTOON STEPRESP");


            double BA0, BA1, BA2, TAP0, TAP1, TAP2;
            BA0 = Double.Parse(Query("DPP:BA0?").Split(',')[0]);
            BA1 = Double.Parse(Query("DPP:BA1?").Split(',')[0]);
            BA2 = Double.Parse(Query("DPP:BA2?").Split(',')[0]);
            TAP0 = Double.Parse(Query("DPP:TAP0?").Split(',')[0]);
            TAP1 = Double.Parse(Query("DPP:TAP1?").Split(',')[0]);
            TAP2 = Double.Parse(Query("DPP:TAP2?").Split(',')[0]);

            // Preshoot is -BA0/BA2 in percent. With BA0 = -80 and BA2 = 66.6667, it gives 120. BA2
            // is a double, so a zero there yields infinity or NaN rather than an exception.
            double dPrehsoot = -BA0 / BA2 ;
            return dPrehsoot * 100;        
        }

        /// <summary>
        /// Set FIR Taps for preshoot
        /// </summary>
        /// <param name="dPreshootInPercent"></param>
        public virtual void SetPreShoot(double dPreshootInPercent)  
        {
            
            WriteCmd("DPP:FIRCARTOON STEPRESP");
            WriteCmd("DPP:BAFMT PERCENT");
            // The current de-emphasis must be read before any tap is rewritten, because the loops
            // below overwrite the BA values it depends on.
            double dCurrentDeEmp = GetCurrentDeEmphasis();
            FWDebug.Print("Current DeEmphasis: " + dCurrentDeEmp.ToString() + "\n");
            // The largest transition, which is at least 100, is scaled to 100 percent, and the
            // base level becomes dMIN = 10000/dMAX. With de-emphasis 150 and preshoot 120, dMAX is
            // 150 and dMIN is 66.6667.
            double dMAX = Math.Max(Math.Max(dCurrentDeEmp, dPreshootInPercent), 100);
            FWDebug.Print("MAX transition: " + dMAX.ToString() + "\n");            
            double dMIN = 100 / dMAX * 100;
            // int.Parse accepts the reply's trailing newline as whitespace.
            int iTaps = int.Parse(Query("DPP:NUMTAPS?"));
          
            // All taps are set to 1.0 and tap 0 to -1.0, and every BA starts at dMIN, before BA0
            // and BA1 carry the ratios. The short sleeps pace the BA writes.
            for (int i = 0; i < iTaps; i++)
            {
                WriteCmd("DPP:TAP" + i.ToString() + " 1.0");
            }
            WriteCmd("DPP:TAP0 -1.0");
            for (int i = 0; i < iTaps; i++)
            {
                Thread.Sleep(50);
                WriteCmd("DPP:BA" + i.ToString() + " " + dMIN.ToString("F4"));
            }
           
            // Each ratio is scaled by dMAX and capped at 100. Continuing the example, BA0 = -80
            // and BA1 = 100, so GetCurrentPreShoot reads 80/66.6667 = 120 and GetCurrentDeEmphasis
            // reads 100/66.6667 = 150.
            double dBA0 = Math.Min(dPreshootInPercent / dMAX * 100, 100);
            double dBA1 = Math.Min(dCurrentDeEmp / dMAX * 100, 100);
            WriteCmd("DPP:BA0 " + (-dBA0).ToString("F4"));
            WriteCmd("DPP:BA1 " + dBA1.ToString("F4"));
           

            int iBitIndx = iTaps - 1;
            Thread.Sleep(100);
            // The last tap is set back to dMIN after BA0 and BA1 have been written; with three or
            // more taps it already holds that value.
            WriteCmd("DPP:BA" + iBitIndx.ToString() + " " + dMIN.ToString("F4"));
            
            FWDebug.Print("Preshoot set.\n");
        }


        public virtual double  GetCurrentDeEmphasis()   
        {
            WriteCmd("DPP:BAFMT PERCENT");
            WriteCmd("DPP:FIRCARTOON STEPRESP");
            double BA0, BA1, BA2, TAP0, TAP1, TAP2;
            BA0 = Double.Parse(Query("DPP:BA0?").Split(',')[0]);
            BA1 = Double.Parse(Query("DPP:BA1?").Split(',')[0]);
            BA2 = Double.Parse(Query("DPP:BA2?").Split(',')[0]);
            TAP0 = Double.Parse(Query("DPP:TAP0?").Split(',')[0]);
            TAP1 = Double.Parse(Query("DPP:TAP1?").Split(',')[0]);
            TAP2 = Double.Parse(Query("DPP:TAP2?").Split(',')[0]);

            // De-emphasis is BA1/BA2 in percent. For example, BA1 = 100 and BA2 = 66.6667 give
            // 150.
            double dDeEmphasis = BA1 / BA2 ;
            return dDeEmphasis * 100;           
        }

        /// <summary>
        /// Set FIR Taps for de-emphasis. 
        /// DeEmphasis will change preshoot value
        /// 
        /// </summary>
        /// <param name="deEmpinPercent"></param>
        public virtual void SetDeEmphasis(double deEmpinPercent)   
        {

            WriteCmd("DPP:BAFMT PERCENT");
            WriteCmd("DPP:FIRCARTOON STEPRESP");

            int iTaps = int.Parse(Query("DPP:NUMTAPS?"));
            // The preshoot is captured before the taps are rewritten, because setting the
            // de-emphasis resets BA0. SetPreShoot restores it at the end.
            double dPreShoot = GetCurrentPreShoot();
            FWDebug.Print("Current Preshoot: " + dPreShoot.ToString() + "\n");
            List<double> BAList = new List<double>(); 
            List<double> TAPList = new List<double>();
            for (int i = 0; i < iTaps; i++)
            {
                BAList.Add(Double.Parse(Query("DPP:BA" + i.ToString() + "?")));
                TAPList.Add(Double.Parse(Query("DPP:TAP" + i.ToString() + "?")));
            }
            double dMIN, dMAX;
            dMIN = 100;
            dMAX = 100;
            // Above 100 percent, the base level drops, so that 200 gives dMIN = 50 with BA1 = 100,
            // a ratio of 2. At or below 100, BA1 takes the value itself, so that 80 gives BA1 = 80
            // over a base of 100.
            if (deEmpinPercent > 100)
            {
                dMIN = 100 / deEmpinPercent * 100;
            }
            else
            {
                dMAX = deEmpinPercent  / 100 * 100;
            }
            for (int i = 0; i < iTaps; i++)
            {
                WriteCmd("DPP:TAP" + i.ToString() + " 1.0");
            }
            WriteCmd("DPP:TAP0 -1.0");
            for (int i = 0; i < iTaps; i++)
                WriteCmd("DPP:BA" + i.ToString() + " " + dMIN.ToString("F4"));
            // BA0 is set equal and opposite to the base level, giving 100 percent preshoot until
            // SetPreShoot below rescales all taps with the captured preshoot and the new
            // de-emphasis.
            WriteCmd("DPP:BA0 " + (-dMIN).ToString("F4"));
            WriteCmd("DPP:BA1 " + dMAX.ToString("F4"));

            
            FWDebug.Print("DeEmp set.\n");
            SetPreShoot(dPreShoot);

        }
        public override string GetInfo()
        {
            string str;
            try
            {
                // The server version reply is prefixed with a label. Any failure, including a
                // retry refused in Query, yields an empty string instead of an exception.
                str = Query("ISST?");
                str = str.Replace("Instrument Server Version ","") ;
                str = "Beltara BERTScope FW: " + str;
                return str;
            }
            catch (Exception)
            {
                
            }
            str = "";
            return str;
        }

        public void SetPPM(double dPPM)
        {

            // Offsets up to 500 ppm in either direction use the generator's frequency offset
            // directly.
            if (Math.Abs(dPPM) <= 500)
            {
                WriteCmd("GEN:OF " + dPPM.ToString());
            }
            else
            {
                // Larger shifts zero the offset and scale the data rate instead. For example, 10e9
                // with 1000 ppm becomes 10e9*(1 + 0.001) = 10.01e9. Going through SetDataRate also
                // updates the DPP rate. A non-positive current rate leaves only the zeroed offset.
                double originalDataRate = this.GetDataRate();
                WriteCmd("GEN:OF 0");
                double newDataRate = 0;
                if(originalDataRate>0)
                {
                    double dValuetoChange = dPPM / 1e6;
                    newDataRate = originalDataRate * (1 + dValuetoChange);
                    SetDataRate(newDataRate);
                }
            }

        }
        public void FinalizeSetting()
        { 
        }

        public override string CaptureScreenshot(string strFileName)
        {
            string strNewFileName = strFileName;
            // The image is first saved to a fixed file on the instrument's own disk, then fetched
            // back over the same session.
            WriteCmd("FILE:MKDIR \"C:\\Temp\"");
            WriteCmd("PTF:FILENAME \"C:\\Temp\\BeltaraBertScope.png\"");
            Query("SYST:ERR?");
            // Termination is turned off so that newline bytes inside the PNG data do not end the
            // read. The timeout is shortened so the read finishes soon after the data stops. The
            // normal timeout is restored right after the read.
            m_VisaObject.SetTerminationEnabled(false);
            m_VisaObject.SetTimeOut(500);
            m_VisaObject.WriteString("FILE:GET <\"C:\\Temp\\BeltaraBertScope.png\">");
            List<Byte> lstData =m_VisaObject.ReadEndOfLine();
            m_VisaObject.SetTimeOut(Timeout);
            // A null or empty transfer returns an empty string, and no local file is created.
            if (lstData == null)
            {
                return "";
            }
            if (lstData.Count == 0)
            {
                return "";
            }
            // A bare name is placed in the report's Image folder. ".png" is added unless the name
            // already ends with exactly ".png", so "shot.PNG" becomes "shot.PNG.png".
            if (!strFileName.Contains(":") && !strFileName.Contains("/") && !strFileName.Contains("\\"))
            {
                if (strNewFileName.EndsWith(".png"))
                {
                    strNewFileName = FWAppObj.GetAppReportPath() + "\\Image\\" + strFileName;
                }
                else
                {
                    strNewFileName = FWAppObj.GetAppReportPath() + "\\Image\\" + strFileName + ".png";
                }                
            }
            if (!Directory.Exists(Path.GetDirectoryName(strNewFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strNewFileName));
            }
            // FileMode.Create overwrites any existing file of that name. The path of the written
            // file is returned.
            FileStream fsStream = new FileStream(strNewFileName, FileMode.Create);
            BinaryWriter bnWriter = new BinaryWriter(fsStream);
            bnWriter.Write(lstData.ToArray());
            bnWriter.Close();
            fsStream.Close();
            return strNewFileName ;
                      
        }
   

        /// <summary>
        /// Get current pre-shoot
        /// </summary>
        /// <returns></returns>
        public double GetCurrentPreShootInDB() 
        {
            // Preshoot percent becomes dB as 20*log10(p/100), so 120 percent gives 1.58 dB.
            // Preshoot at or below zero would have no real logarithm.
            return 20 * Math.Log10(GetCurrentPreShoot() / 100);
        }

        /// <summary>
        /// Set Preshoot
        /// </summary>
        /// <param name="dPreshootInDB"></param>
        public void SetPreShootInDB(double dPreshootInDB)   
        {
            // This is the inverse of the getter: 1.58 dB gives 10^(0.079)*100, about 120 percent,
            // which then goes through SetPreShoot.
            SetPreShoot(Math.Pow(10,dPreshootInDB/20)*100);
        }


        /// <summary>
        /// Get current de-emphasis
        /// </summary>
        /// <returns></returns>
        public double GetCurrentDeEmphasisInDB()   
        {
            // The sign is flipped relative to preshoot, so 50 percent gives +6.02 dB and 150
            // percent gives -3.52 dB.
            return -20 * Math.Log10(GetCurrentDeEmphasis() / 100);
        }

        /// <summary>
        /// Set De Emphasis
        /// </summary>
        /// <param name="deEmpinDB"></param>
        public void SetDeEmphasisInDB(double deEmpinDB)    
        {
            // SetDeEmphasisInDB(6.02) sends 10^(-0.301)*100, about 50 percent. This is below 100,
            // so SetDeEmphasis uses it directly as BA1.
            SetDeEmphasis(Math.Pow(10, -deEmpinDB/20)*100);    
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            WriteCmd("GSM:SI:FREQ " + dFrequency.ToString());
        }

        /// <summary>
        /// Track
        /// </summary>
        /// <param name="bTrack"></param>
        public void TrackEDPattern(bool bTrack)
        {
            if (bTrack)
            {
                WriteCmd("GENerator:UPLTracking 1");
            }
            else
            {
                WriteCmd("GENerator:UPLTracking 0");
            }
        }
        #endregion

        #region IClockRecovery members
        // Use Clock Recovery PPP
        public void CRSetClockRecoveryLoopBandwidth(double LoopBandwidth)
        {
            // The clock-recovery setters add an explicit error read after WriteCmd's own, so these
            // settings each cost two error-queue reads.
            WriteCmd("CRC:LOOPBW " + LoopBandwidth.ToString());
            Query("SYST:ERR?");
        }

        public double CRGetClockRecoveryLoopBandwidth()
        {
            // double.Parse tolerates the reply's trailing newline. A non-numeric reply throws a
            // FormatException.
            return Double.Parse(Query("CRC:LOOPBW?"));
        }

        public void CRSetClockRecoveryRate(double dDataRate)
        {
            WriteCmd("CRC:NOMFREQ " + dDataRate.ToString());
            Query("SYST:ERR?");
        }

        public double CRGetClockRecoveryRate()
        {
            return Double.Parse(Query("CRC:NOMFREQ?"));
        }

        public void CRSetClockDivider(int iDivider)
        {
            // The clock-divider calls map onto the sub-clock divider. The getter returns that int
            // widened to double.
            CRSetSubClockDivider(iDivider);
        }

        public double CRGetClockDivider()
        {
            return CRGetSubClockDivider();
        }

        public void CRSetClockLockRange(double dRange)
        {
            WriteCmd("CRC:RANGE " + dRange.ToString());
            Query("SYST:ERR?");
        }

        public double CRGetClockLockRange()
        {
            return Double.Parse(Query("CRC:RANGE?"));
        }

        public void CRSetClockLockPeaking(double dRange)
        {
            WriteCmd("CRC:PEAKING " + dRange.ToString());
        }

        public double CRGetClockLockPeaking()
        {
            return Double.Parse(Query("CRC:PEAKING?"));
        }

        public void CREnableClockOutput(bool bEnable)
        {
            if (bEnable)
            {
                WriteCmd("CRC:CLOCKOUTPUT 1");
            }
            else
            {
                WriteCmd("CRC:CLOCKOUTPUT 0");
            }
            Query("SYST:ERR?");
        }

        public void CRSetClockOutputAmplitude(double dAmplitude)
        {
            WriteCmd("CRC:CLOCKAMPLITUDE " + dAmplitude.ToString());
            Query("SYST:ERR?");
            
        }

        public double CRGetClockOutputAmplitude()
        {
            return Double.Parse(Query("CRC:CLOCKAMPLITUDE?"));            
        }

        public void CRSetClockOutputOffset(double dOffset)
        {
            // Both offset calls throw unconditionally and send nothing to the instrument.
            throw new AppFrameworkException("SetClockOutputOffset is not supported by BERTscope");
        }

        public double CRGetClockOutputOffset()
        {
            throw new AppFrameworkException("SetClockOutputOffset is not supported by BERTscope");
        }

        public void CRSetSubClockOutputAmplitude(double dOffset)
        {
            WriteCmd("CRC:SUBCLOCKAMPLITUDE " + dOffset.ToString());
            Query("SYST:ERR?");
            
        }

        public double CRGetSubClockOutputAmplitude()
        {
            return Double.Parse(Query("CRC:SUBCLOCKAMPLITUDE?"));            
        }
    
        public void CREnableSubClockOutput(bool bEnable)
        {
            if(bEnable)
            {
                WriteCmd("CRC:SUBCLOCKOUTPUT 1");
            }
            else
            {
                WriteCmd("CRC:SUBCLOCKOUTPUT 0");
            }
            Query("SYST:ERR?");
        }

        public void CRSetSubClockDivider(int iDivider)
        {
            WriteCmd("CRC:SUBCLOCKDIV " + iDivider.ToString());
            Query("SYST:ERR?");
        }

        public int CRGetSubClockDivider()
        {
            return int.Parse(Query("CRC:SUBCLOCKDIV?"));
        }

        public void CRSaveSetup(string strFileName)
        {
            // The check uses the folder with a trailing backslash, while MKDIR is given the folder
            // without one. Setups are saved as <name>.cru inside the CRCSetup folder.
            if (!CheckIfFileExist(GetSavedFilePath() + "\\CRCSetup\\"))
            {
                WriteCmd("FILE:MKDIR "+ GetSavedFilePath() + "\\CRCSetup");
                Query("SYST:ERR?");
                Thread.Sleep(100);
            }
            WriteCmd("CRC:SDISK \"" + GetSavedFilePath() + "\\CRCSetup\\"+strFileName+".cru\"\n");
        }

        public void CRLoadSetup(string strFileName)
        {
            // The status registers are cleared first, so the error read after the recall reflects
            // this load only.
            WriteCmd("*CLS");
            string strSetupFile = strFileName;
            // A bare name resolves to <name>.cru in the CRCSetup folder, the same place
            // CRSaveSetup writes. A missing file throws before the recall is sent.
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                strSetupFile = GetSavedFilePath() + "\\CRCSetup\\" + strFileName + ".cru";
            }
            if (!CheckIfFileExist(strSetupFile))
            {
                throw new AppFrameworkException("CRC Setup file " + strSetupFile + " does not exist!");
            }
            WriteCmd("CRC:RDISK \"" + strSetupFile+ "\"");
            Query("SYST:ERR?");
        }

        public void CRResetDevice()
        {
            WriteCmd("CRControl:RConfigDEVice FACTORY");
            Query("SYST:ERR?");
        }

        public int CRGetDeviceCount()
        {
            return int.Parse(Query("CRService:AttachDevCounT?").Split(' ')[0]);
        }

        public void CRCloseDevice()
        {
            WriteCmd("CRService:CLOSE");
            Query("SYST:ERR?");
        }

        public void CROpenDevice()
        {

             // With at least one attached device, the first name in the device list is opened.
             // With none, the method does nothing.
             if (CRGetDeviceCount() > 0)
             {
                CROpenDevice(CRGetDeviceNames()[0]);
             }
        }

        public void CROpenDevice(string strDeviceName)
        {
            string[] strDeviceNameList = CRGetDeviceNames();
            bool bFound = false;
            if (strDeviceNameList != null)
            {
                for (int i = 0; i < strDeviceNameList.Length; i++)
                {
                    // Entries are trimmed and both sides upper-cased, so the stray newline on the
                    // last entry still matches. The argument itself is not trimmed, and it is sent
                    // exactly as given.
                    if (strDeviceNameList[i].ToUpper().Trim() == strDeviceName.ToUpper())
                    {
                        WriteCmd("CRService:OPEN " + strDeviceName);
                        bFound = true;
                        break;
                    }
                }
            }
            if (!bFound)
            {
                // A name that matches no attached device throws instead of attempting the open.
                throw new AppFrameworkException("CRC Device " + strDeviceName + " cannot be opened");

            }
        }

        public string[] CRGetDeviceNames()
        {
            // String.Split never returns null, so an empty reply yields a single empty entry. The
            // last entry keeps the reply's trailing newline.
            return Query("CRService:attachdevNAMES?").Split(',');
        }
        #endregion

        #region IErrorDecoder Members

        public void EDLoadPattern(string strPattern)
        {
            // This mirrors LoadPatternFile for the detector side: the detector view is shown, then
            // PRBS names and ALLZERO map to built-in patterns, and other bare names map to .ram
            // files in the user pattern folder. Only one error read follows each change.
            WriteCmd("View Det");
            Thread.Sleep(500);
            string strPatFile = strPattern;
            if (!strPattern.Contains("\\") && !strPattern.Contains("/"))
            {
                strPatFile = GetUserPatternPath() + "\\" + strPattern + ".ram";
                if (strPattern.ToUpper().StartsWith("PRBS"))
                {
                    bool IsValidPattern = true;
                    try
                    {
                        int iPattern = int.Parse(strPattern.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception )
                    {
                        IsValidPattern = false;

                    }
                    if(IsValidPattern )
                    {    
                        // For example, "PRBS 31" passes the integer check above and is sent as
                        // "DET:PATT PN31".
                        string strPatString = strPattern.ToUpper().Replace("PRBS", "").Trim();
                        WriteCmd("DET:PATT PN" + strPatString);
                        Query("SYST:ERR?");
                        return;
                    }
                }
                if (strPattern.ToUpper().Contains("ALLZERO"))
                {
                    WriteCmd("DET:PATT ALLZERO");
                    Query("SYST:ERR?");
                    return;
                }
            }
            if (!CheckIfFileExist(strPatFile))
            {
                throw new AppFrameworkException("Setup file " + strPatFile + " does not exist!");
            }
            WriteCmd("DET:upl \"" + strPatFile + "\"");
            Query("SYST:ERR?");
        }

        public void EDSetClockMultiplier(int i)
        {
            // A multiplier of 2 turns full rate off, and 1 turns it on. Any other value sends no
            // setting but still reads the error queue.
            if (i == 2)
            {
                WriteCmd("DET:FULLRATE 0");
            }
            else if (i == 1)
            {
                WriteCmd("DET:FULLRATE 1");
            }
            Query("SYST:ERR?");
        }

        public void EDReset()
        {
            WriteCmd("DET:RESETALL");
            Query("SYST:ERR?");
        }

        public void EDClearResults()
        {
            WriteCmd("DET:RRESULTS");
            Query("SYST:ERR?");
        }

        public int EDGetNumberOfBits()
        {
            // NumberStyles.Float accepts exponent form, such as "1E+06" for 1000000, and
            // surrounding whitespace. Counts above int.MaxValue throw OverflowException, so
            // EDGetNumberOfBitsInDouble is needed for long runs.
            return int.Parse(Query("DET:BITS?"), System.Globalization.NumberStyles.Float);
        }

        public double EDGetNumberOfBitsInDouble()
        {
            return double.Parse(Query("DET:BITS?"));
        }

        /// <summary>
        /// Please call it when Data/Clock is 2 to 1
        /// </summary>
        public void EDDelayCal()
        {
            WriteCmd("DET:PCAL");   //Call Me When Data/Clock is 2 to 1
            Thread.Sleep(500);
            // The run-state query after the pause makes the calibration finish a round trip before
            // the caller continues.
            Query("RSTATE?");
        }

        /// <summary>
        /// Runs data centering and relocks clock recovery if a device is open.
        /// </summary>
        /// <returns></returns>
        public bool EDAutoAligh()
        {
            WriteCmd("View Det");  
            // Data centering is started, and the detector is given 1 s before polling.
            WriteCmd("DET:PDC");            
            Thread.Sleep(1000);
            int iDCS = 0;
            // The status is polled up to ten times with no extra delay, so the polling window is
            // only as long as ten query round trips. A status other than 1 after the last poll
            // returns false.
            for (int i = 0; i < 10; i++)
            {
                iDCS = int.Parse(Query("DET:DCS?"));
                
                if (iDCS == 1)
                {
                    break;
                }                
            }            
            if (iDCS != 1)
            {
                return false;
            }
            else
            {
                string strCRCStatus = Query("CRService:OPEN?");
                // The relock is skipped only when the open-device reply contains "NONE" in any
                // case.
                if (!strCRCStatus.ToUpper().Contains("NONE"))
                {                                            
                    WriteCmd("CRControl:reLOCK");
                }
                Query("SYST:ERR?");
                return true;
            }
        }

        /// <summary>
        /// The BERTScope detector has no auto search of this kind; EDAutoAligh centres the data.
        /// </summary>
        public string EDAutoSearch(int timeout, string strMode)
        {
            throw new NotSupportedException("EDAutoSearch is not supported by BeltaraBertScope");
        }

        public bool EDIsInSync()
        {
            // Only a reply of exactly 1, after int.Parse trims whitespace, counts as synchronised.
            // Any other number means out of sync.
            if (int.Parse(Query("DET:ISYN?")) == 1)
            {
                return true;
            }
            return false;
        }

        public long EDGetErrorCount()
        {
            // long.Parse is used for the error count, which can exceed the int range over long
            // runs.
            return long.Parse(Query("DET:ERR?"));
        }

        public double EDGetBER()
        {
            return double.Parse(Query("DET:BER?"));            
        }

        public void EDRun(bool bRun)
        {
            // The detector view is selected before starting or stopping the run.
            WriteCmd("View Det");
            if (bRun)
            {
                WriteCmd("RSTATE 1");
            }
            else
            {
                WriteCmd("RSTATE 0");
            }
            Query("SYST:ERR?");
        }

        public void EDAttenuateInDB(double dAttenInDB)
        {
            // The attenuation mode is set before the factor, so the same number is read as dB here
            // and as a ratio in EDAttenuateInRatio.
            WriteCmd("DET:ATTENFACTORMODE DECIBEL");
            Query("SYST:ERR?");
            WriteCmd("DET:ATTENFACTOR " + dAttenInDB.ToString());
            Query("SYST:ERR?");
        }

        public void EDAttenuateInRatio(double dAttenInRatio)
        {
            WriteCmd("DET:ATTENFACTORMODE RATIO");
            Query("SYST:ERR?");
            WriteCmd("DET:ATTENFACTOR " + dAttenInRatio.ToString());
            Query("SYST:ERR?");
        }

        public void SetEDRunTime(double dTime)
        {
            // The run duration is written directly, without switching view and without an extra
            // error read beyond WriteCmd's.
            WriteCmd("RDUR " + dTime.ToString());

        }

        #endregion           


        #region IEQSignalGenerator members
        
        public override bool Wait()
        {
            // Waiting is approximated by one error-queue round trip plus 500 ms. The method always
            // returns true.
            Query("SYST:ERR?");
            Thread.Sleep(500);
            return true;
        }
                
        public void SetOutputLevelInVolt(double dLevel)
        {
            // Volts are converted to the unit SetOutputLevel uses by multiplying by 1000, so 0.8 V
            // sends 800. The getter divides by 1000 in the same way.
            SetOutputLevel(dLevel*1000);            
        }

        public double GetCurrentOutputLevelInVolt()
        {
            return GetCurrentOutputLevel()/1000;
        }

        public void TurnOnClock(bool bOn)
        {
            if (bOn)
            {
                WriteCmd("GEN:COP:ENAB 1");
            }
            else
            {
                WriteCmd("GEN:COP:ENAB 0");
            }
            
        }

        public void TurnOnData(bool bOn)
        {
            if (bOn)
            {
                WriteCmd("GEN:DOP:ENAB 1");
            }
            else
            {
                WriteCmd("GEN:DOP:ENAB 0");
            }
        }

        /// <summary>
        /// The EQ wrappers delegate to the percent and dB preshoot and de-emphasis methods, so they
        /// share those methods' tap rewrites and display-setting side effects.
        /// </summary>
        public double GetEQPreShoot()   
        {
            return GetCurrentPreShoot();
        }

        public void SetEQPreShoot(double dPreshootInPercent)   
        {
            SetPreShoot(dPreshootInPercent);
        }

        public double GetEQDeEmphasis()
        {
            return GetCurrentDeEmphasis();
        }

        public void SetEQDeEmphasis(double deEmpinPercent)
        {
            SetDeEmphasis(deEmpinPercent);
        }

        public void FinalizeEQSetting()
        {
        }

        public double GetEQPreShootInDB()
        {
            return GetCurrentPreShootInDB();
        }

        public void SetEQPreShootInDB(double dPreshootInDB)
        {
            SetPreShootInDB(dPreshootInDB);
        }

        public double GetEQDeEmphasisInDB()
        {
            return GetCurrentDeEmphasisInDB();
        }

        public void SetEQDeEmphasisInDB(double deEmpinDB)
        {
            SetDeEmphasisInDB(deEmpinDB);
        }
        public void SetEQOutputLevelInVolt(double dLevel)
        {
            SetEQOutputLevel(dLevel * 1000);
        }

        public double GetEQOutputLevelInVolt()
        {
            return GetEQOutputLevel() / 1000;
        }

        public void SetEQOutputLevel(double dLevel)
        {
            // Unlike SetOutputLevel, this always targets the DPP amplitude, without checking
            // IsDPPExist first.
            string strQuery = "DPP:MAXAMPL";
            WriteCmd(strQuery + " " + dLevel.ToString());
        }

        public double GetEQOutputLevel()
        {
            string strQuery = "DPP:MAXAMPL?";
            string ret = Query(strQuery).Split(' ')[0];
            return Double.Parse(ret.Replace("\n", ""));
        }

        public void SetEQOffset(double dOffset)
        {
            // Both DPP sides get the same offset. The getter reports the negative side only.
            WriteCmd("DPP:NEGOFFSet " + dOffset.ToString());
            WriteCmd("DPP:POSOFFSet " + dOffset.ToString());
        }

        public double GetEQOffset()
        {
            return Double.Parse(Query("DPP:NEGOFFSet?").Split(' ')[0]);
        }

        public void SetEQDataRate(double dDataRate)
        {
            WriteCmd("DPP:DATARATE " + dDataRate.ToString());
        }

        public void LoadEQPreset(string strFile)
        {
            // Unlike LoadPreset's DPP companion file, a bare name here resolves to <name>.dpp
            // without the "DPP_" prefix. A missing file throws.
            WriteCmd("*CLS");
            string strSetupFile = strFile;
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strSetupFile = GetSavedFilePath() + "\\" + strFile + ".dpp";
            }
            if (!CheckIfFileExist(strSetupFile))
            {
                throw new AppFrameworkException("Setup file " + strSetupFile + " does not exist!");
            }
            WriteCmd("DPP:RDISK \"" + strSetupFile + "\"");
            Query("SYST:ERR?");
        }

        public void SaveEQPreset(string strFile)
        {
            Query("SYST:ERR?");
            Thread.Sleep(500);
            // As in SavePreset, the folder taken from the combined path is created on the
            // instrument when it is not found.
            string strDirectory = Path.GetDirectoryName(GetSavedFilePath() + "\\" + strFile);
            if (!CheckIfFileExist(strDirectory))
            {
                WriteCmd("FILE:MKDIR " + strDirectory);
                Query("SYST:ERR?");
                Thread.Sleep(100);
            }
            string strSaveFile = strFile;
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strSaveFile = GetSavedFilePath() + "\\" + strFile + ".dpp";
            }
            // The save command is sent only for a bare name, and the name is resolved to
            // <name>.dpp in the saved-file folder.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                WriteCmd("DPP:SDISK \"" + strSaveFile + "\"\n");
            }
            Query("SYST:ERR?");
            Thread.Sleep(2000);
        }

        public void SetBuj(double dBuj)
        {
            // These calls forward to the second jitter source, so setting BUJ also switches to the
            // stressed-eye view and enables that source.
            SetSj2(dBuj);
        }

        public double GetCurrentBuj()
        {
            return GetCurrentSj2();
        }

        public void SetBujInUI(double dBuj)
        {
            SetSj2InUI(dBuj);
        }

        public double GetCurrentBujInUI()
        {
            return GetCurrentSj2InUI();
        }
        /// <summary>
        /// Has no body, so the channel number changes nothing on this instrument.
        /// </summary>
        public void SetChannel(int channel)
        {

        }
        #endregion
    }
}
