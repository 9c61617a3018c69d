/*
 * Drives a bit-error-rate test instrument over VISA. It is an Equipment subclass that implements
 * the pattern generator, jitter, error detector and clock recovery interfaces. Nearly every
 * operation first writes a UENTry/MODule/PORT selection, sometimes with USB:ID, and then the SCPI
 * command itself, so the order of those writes decides which module receives the command.
 * WriteString only writes and leaves the VISA session open. WriteCmd writes, then reads the error
 * queue through Query, whose finally block closes the session; m_IsConnected is the shared flag
 * that lets mConnect reuse an open session or open a new one. Getters return 9e+36 when the query
 * or parse fails, many setters swallow exceptions, and jitter and level setters quantise their
 * inputs to fixed steps before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppFrameWork;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.DebugConsole;
using System.Windows.Forms;

namespace EquipmentLib
{
    /// <summary>
    /// Shared state lives in the inherited m_VisaObject, m_IsConnected, m_ResourceName and
    /// m_BRIVATRAProx. When IsBRIVATRAProxy() is true, WriteString, WriteCmd, Query and Connect
    /// forward to the proxy object instead of opening a VISA session.
    /// </summary>
    public class AnritsuBert : Equipment, IBertScope, IGenericIO, IClockRecovery, IErrorDector
    {
        /// <summary>
        /// TerminationChar and Timeout are applied to each newly opened session by mConnect, so
        /// they take effect from the first command. The newline terminator matches what
        /// WriteString, WriteCmd and Query append to every command.
        /// </summary>
        public AnritsuBert()
        {
            this.TerminationChar = '\n';
            this.Timeout = 20000;
        }
        public void SetChannel(int channel)
        {
            // Selects module 3 on entry 1 and port 1 before the interface write, so INTerface:ID
            // goes to that module. There is no try block, so a WriteCmd failure reaches the caller
            // as AppFrameworkException.
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 3");
            WriteCmd(":" + "PORT:ID 1");
            WriteCmd(":" + "INTerface:ID " + channel.ToString());
        }

        public override string GetEquipmentTypeName()
        {
            return "AnritsuBert";
        }

        public override string GetSavedFilePath()
        {
            // Builds a per-application folder from FWAppObj.GetAppName() and ends it with a
            // backslash, so callers can append a file name directly.
            return @"C:\BRIVATRA\Setup\Anritsu\BERT\" + FWAppObj.GetAppName() + "\\";
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
            // With the proxy active the method returns without setting any resource name.
            if(this.IsBRIVATRAProxy())
            {
                return;
            }

            // The defaults are overwritten only when the address splits into two parts, and
            // bUseTCPIP becomes true only after both the host and the port parse.
            bool bUseTCPIP = false;
            string strPort = "5001";
            string strIP = "127.0.0.1";
            try
            {
                // An address of the form host:port gives two parts. No colon, or more than one
                // colon as in an IPv6 literal, gives another count and falls through to the base
                // class.
                string[] strArr = strEquipmentAddress.Split(":".ToCharArray());
                if (strArr != null && strArr.Length == 2)
                {
                    strPort = strArr[1];
                    strIP = strArr[0];
                    // Both Parse calls serve only as checks. A host name instead of a numeric
                    // address makes IPAddress.Parse throw, and a port above 32767 overflows
                    // short.Parse. Either exception is caught, and the address then goes to
                    // base.SetResourceName unchanged.
                    System.Net.IPAddress addr = System.Net.IPAddress.Parse(strIP);
                    short nPort = short.Parse(strPort);
                    bUseTCPIP = true;
                }
            }
            catch (Exception ex)
            {

            }

            if(bUseTCPIP)
            {
                // Produces a raw-socket VISA resource string: a validated address A with port 5001
                // gives TCPIP0::A::5001::SOCKET.
                this.ResourceName = "TCPIP0::" + strIP + "::" + strPort + "::SOCKET";
            }
            else
            {
                base.SetResourceName(strEquipmentAddress);
            }
        }

        public void LoadPatternFile(string strPattern)
        {
            // Waits for bit value 16 of the module-1 condition reply to clear, then loads either a
            // built-in PRBS or a pattern file on module 3, then waits for the same bit again. Each
            // wait polls once a second for up to 10 tries, about 10 s.
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");

                // The error-queue reply is discarded; the read only adds a round trip before
                // polling starts.
                Query("SYST:ERR?");
                //--Check Timeout - 10s
                int iTimeout = 0;
                for (iTimeout = 0; iTimeout < 10; iTimeout++)
                {
                    System.Threading.Thread.Sleep(1000);
                    string strVal = Query(":INSTrument:EMPHasis:CONDition?");
                    // Convert.ToByte accepts only 0–255 and throws for anything outside that
                    // range; the general catch at the end swallows it. Only bit value 16 is
                    // tested, and the loop stops at the first reading where it is clear.
                    uint nResource = Convert.ToByte(int.Parse(strVal));
                    uint bit = 16;
                    nResource = nResource & bit;
                    if (nResource == 0) break;
                }
                // iTimeout reaches 10 only when every poll saw the bit set. The
                // AppFrameworkException thrown here passes through the outer catch, which rethrows
                // it.
                if (iTimeout >= 10)
                    throw new AppFrameworkException("Operation timeout while waiting to load pattern");

                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 3");
                WriteCmd(":" + "PORT:ID 1");

                Query("SYST:ERR?");
                System.Threading.Thread.Sleep(500);

                bool bSetDefaultPRBS = false;
                string strPatternFile = strPattern;
                // A name with no path separator is resolved into the per-application pattern
                // folder. A name that contains a separator is sent exactly as given.
                if (!strPattern.Contains("\\") && !strPattern.Contains("/"))
                {
                    strPatternFile = "D:\\\\UserPatterns\\\\" + FWAppObj.GetAppName() + "\\\\" + strPattern;
                    // A bare name counts as a built-in sequence only if the text left after
                    // removing PRBS and all spaces parses as int. For example "PRBS 31" leaves 31
                    // and passes, while "PRBS" alone or "PRBS31A" fails and is loaded as a file of
                    // that name.
                    if (strPattern.ToUpper().StartsWith("PRBS"))
                    {
                        bool bParsePass = true;
                        try
                        {
                            //parse pattern to int
                            int temp = int.Parse(strPattern.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                        }
                        catch (Exception ex)
                        {
                            bParsePass = false;
                        }

                        if (bParsePass)
                        {
                            // The length sent is the remainder after removing PRBS and trimming
                            // the ends, so "prbs 31" sends 31.
                            string strLen = strPattern.ToUpper().Replace("PRBS", "").Trim();
                            WriteCmd(":" + "SOURce:PATTern:TYPE PRBS");
                            WriteCmd(":" + "SOURce:PATTern:LOGic POS");
                            WriteCmd(":" + "SOURce:PATTern:PRBS:LENGth " + strLen);
                            bSetDefaultPRBS = true;
                        }
                    }
                }

                // Every name that did not become a built-in PRBS, including full paths, is
                // recalled as a text pattern file with the DATA pattern type.
                if (!bSetDefaultPRBS)
                {
                    WriteCmd(":" + "SOURce:PATTern:TYPE DATA");
                    WriteCmd(":" + "SYSTem:MMEMory:PATTern:RECall \"" + strPatternFile + "\", TXT");
                }
                Query("SYST:ERR?");
                System.Threading.Thread.Sleep(500);

                //--Check Timeout - 10s
                iTimeout = 0;

                // Module 1 under USB 5 is selected again because the pattern commands above went
                // to module 3, and the condition query below must follow this selection.
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");
                // This second wait is identical to the first: it waits for bit value 16 to clear
                // after the load.
                for (iTimeout = 0; iTimeout < 10; iTimeout++)
                {
                    System.Threading.Thread.Sleep(1000);
                    string strVal = Query(":INSTrument:EMPHasis:CONDition?");
                    uint nResource = Convert.ToByte(int.Parse(strVal));
                    uint bit = 16;
                    nResource = nResource & bit;
                    if (nResource == 0) break;
                }
                if (iTimeout >= 10)
                    throw new AppFrameworkException("Operation timeout while waiting to load pattern");
            }
            catch (AppFrameworkException ex)
            {
                // Framework errors, such as the timeouts above, are rethrown with the same
                // message. Every other exception is swallowed, and the method then returns
                // normally.
                throw new AppFrameworkException(ex.Message);
            }
            catch (Exception ex)
            {
            }
        }

        public override string QueryStatus()
        {
            // Returns the raw error-queue reply, terminator included.
            return Query("SYST:ERR?");
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "SOURce:JITTer:SJ:ENABle ON");
                // The frequency is cast to long before formatting, so fractions are dropped:
                // 10000.9 is sent as 10000. SJ is enabled before the frequency is written on
                // module 6.
                WriteCmd(":" + "SOURce:JITTer:SJ:FREQuency " + ((long)dSjFrequency).ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentSjFrequency()
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                return double.Parse(Query(":" + "SOURce:JITTer:SJ:FREQuency?"));
            }
            catch (Exception ex)
            {
            }
            // Any failure in the selection, the query or the parse returns 9e+36 in place of a
            // reading, so callers can tell a failed read by that value.
            return 9e+36;
        }

        /// <summary>
        /// Same sequence as SetSjFrequency, but for the SJ2 source; the frequency is likewise
        /// truncated to a whole number.
        /// </summary>
        public void SetSj2Frequency(double dSjFrequency)
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "SOURce:JITTer:SJ2:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:SJ2:FREQuency " + ((long)dSjFrequency).ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public void SetBuj(double dBuj)
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                WriteCmd(":" + "SOURce:JITTer:BUJ:ENABle ON");
                // The input is in hundredths of the reported unit, so 25 is sent as 0.25;
                // GetCurrentBuj multiplies by 100 to return the same scale. The selection uses
                // WriteString, which skips the error-queue read that WriteCmd performs.
                WriteCmd(":" + "SOURce:JITTer:BUJ:AMPLitude " + (dBuj / 100).ToString());
            }
            catch { }
        }

        public double GetCurrentBuj()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // Scaled by 100 so the reading matches the scale that SetBuj accepts; any failure
                // returns 9e+36.
                return Double.Parse(Query(":" + "SOURce:JITTer:BUJ:AMPLitude?")) * 100;
            }
            catch { }
            return 9e+36;
        }

        public void SetBujInUI(double dBuj)
        {
            try
            {
                // Rounds to the nearest multiple of 0.004. For 0.0135: 0.0135 / 0.004 = 3.375,
                // plus 0.5 gives 3.875, the cast gives 3, and 0.012 is sent. The cast truncates
                // toward zero, so adding 0.5 rounds half up only for positive inputs.
                double temp = ((int)((dBuj / 0.004) + 0.5)) * 0.004;
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // Results below 0.000001, which includes every negative result and floating
                // residue near zero, are sent as 0.
                if (temp < 0.000001)
                {
                    temp = 0;
                }
                WriteCmd(":" + "SOURce:JITTer:BUJ:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:BUJ:AMPLitude " + temp.ToString());
            }
            catch { }
        }

        public double GetCurrentBujInUI()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // Returns the amplitude as reported, without the ×100 scaling used by
                // GetCurrentBuj.
                return Double.Parse(Query(":" + "SOURce:JITTer:BUJ:AMPLitude?"));
            }
            catch { }
            return 9e+36;
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            // The PM members map onto the SJ2 source: the frequency goes here, and the amplitude
            // goes through SetSj2InUI and GetCurrentSj2InUI.
            this.SetSj2Frequency(dSjFrequency);
        }

        public double GetCurrentPMSjFrequency()
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                return double.Parse(Query(":" + "SOURce:JITTer:SJ2:FREQuency?"));
            }
            catch (Exception ex)
            {
            }
            // Unlike the other getters, a failure here returns 0 rather than 9e+36.
            return 0;
        }

        public void SetPMSj(double dSjUI)
        {
            this.SetSj2InUI(dSjUI);
        }

        public double GetCurrentPMSj()
        {
            return GetCurrentSj2InUI();
        }

        public void SetSj(double dSj)
        {
            try
            {
                // The data rate is read first because the amplitude step depends on it: 0.001 up
                // to 15 GHz and 0.002 above. A failed rate read returns 9e+36, which selects the
                // 0.002 step.
                double dDataRate = GetDataRate();
                double dStep = 1.0e-3;
                if (dDataRate > 1.5e10)
                {
                    dStep = 2e-3;
                }
                // The input is in hundredths and is truncated, not rounded, to a step multiple. At
                // 10 GHz, 25.35 gives 0.2535 / 0.001 = 253.5, the cast gives 253, and 0.253 is
                // sent.
                double dTemp = ((int)(dSj / 100 / dStep)) * dStep;

                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                WriteCmd(":" + "SOURce:JITTer:SJ:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:SJ:AMPLitude " + dTemp.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentSj()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                string strSj = Query(":" + "SOURce:JITTer:SJ:AMPLitude?");
                // Multiplied by 100 so the reading is on the same scale that SetSj accepts.
                return Double.Parse(strSj) * 100;
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetSjInUI(double dSj)
        {
            try
            {
                // Logs the requested value here and the quantised value after rounding, so both
                // appear in the debug output.
                FWDebug.Print("SetSJinUI" + dSj.ToString());
                double dDataRate = GetDataRate();
                double dStep = 0.001;
                if (dDataRate > 1.5e10)
                {
                    dStep = 0.002;
                }

                // Rounds to the nearest step. Above 15 GHz, 0.1234 uses step 0.002: 61.7 plus 0.5
                // gives 62.2, the cast gives 62, and 0.124 is sent.
                double temp = ((int)(dSj / dStep + 0.5)) * dStep;
                FWDebug.Print("SetSJinUI" + temp.ToString());
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                WriteCmd(":" + "SOURce:JITTer:SJ:ENABle ON");
                // Zeroing happens after ENABle ON has been written, so SJ stays enabled with
                // amplitude 0.
                if (temp < 0.000001)
                {
                    temp = 0;
                }
                WriteCmd(":" + "SOURce:JITTer:SJ:AMPLitude " + temp.ToString());
            }
            catch (Exception ex)
            {
            }

        }

        public double GetCurrentSjInUI()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // Returns the unscaled reading, the counterpart of SetSjInUI.
                return Double.Parse(Query(":" + "SOURce:JITTer:SJ:AMPLitude?"));
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }


        public void SetSj2(double dSj)
        {
            try
            {
                // Converts hundredths to the reported unit and rounds to the nearest 0.004, with
                // no dependence on the data rate. For 10: 0.1 / 0.004 = 25, plus 0.5 gives 25.5,
                // the cast gives 25, and 0.1 is sent.
                double temp = ((int)((dSj / 100) / 0.004 + 0.5)) * 0.004;
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                string query = Query(":" + "SOURce:JITTer:SJ2:ENABle?");
                // ENABle ON is written only when the reply contains neither 1 nor TRUE, so an
                // already enabled source receives just the amplitude.
                if (!query.ToUpper().Contains("1") && !query.ToUpper().Contains("TRUE"))
                {
                    WriteCmd(":" + "SOURce:JITTer:SJ2:ENABle ON");
                }
                WriteCmd(":" + "SOURce:JITTer:SJ2:AMPLitude " + temp.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentSj2()
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                // The reply is scaled by 100 to match the hundredths that SetSj2 takes; a failure
                // returns 9e+36.
                return Double.Parse(Query(":" + "SOURce:JITTer:SJ2:AMPLitude? ")) * 100;

            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetSj2InUI(double dSj)
        {
            try
            {
                // Truncates to a multiple of 0.004 instead of rounding: 0.011 / 0.004 = 2.75, the
                // cast gives 2, and 0.008 is sent.
                double temp = ((int)(dSj / 0.004)) * 0.004;
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                if (temp < 0.000001)
                {
                    temp = 0;
                }
                WriteCmd(":" + "SOURce:JITTer:SJ2:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:SJ2:AMPLitude " + temp.ToString());
            }
            catch (Exception ex)
            {
            }

        }

        public double GetCurrentSj2InUI()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // Unscaled SJ2 amplitude, which GetCurrentPMSj passes through unchanged.
                return Double.Parse(Query(":" + "SOURce:JITTer:SJ2:AMPLitude? "));
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetRj(double dRj)
        {
            try
            {
                double dDataRate = GetDataRate();
                // The step is 0.002, or 0.004 from 20 GHz upward. This test is inclusive, whereas
                // the 15 GHz test in SetSj is exclusive.
                double dStep = 0.002;
                if (dDataRate >= 20e9)
                {
                    dStep = 4e-3;
                }
                // Hundredths are truncated to a step multiple. At 25 GHz, 7 gives 0.07 / 0.004 =
                // 17.5, the cast gives 17, and 0.068 is sent.
                double temp = ((int)(dRj / 100.0 / dStep)) * dStep;
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                // The zero threshold here is 1e-7, a tenth of the one used by the InUI setters.
                if (temp < 0.0000001)
                {
                    temp = 0;
                }
                WriteCmd(":" + "SOURce:JITTer:RJ:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:RJ:AMPLitude " + temp.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentRj()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                string strRj = Query(":" + "SOURce:JITTer:RJ:AMPLitude?");
                return Double.Parse(strRj) * 100.0;
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetRjInUI(double dRj)
        {
            try
            {
                double dDataRate = GetDataRate();
                double dStep = 0.002;
                if (dDataRate >= 20e9)
                {
                    dStep = 4e-3;
                }
                // Rounds to the nearest step. At 10 GHz, 0.005 gives 2.5 plus 0.5 = 3, and 0.006
                // is sent.
                double temp = ((int)(dRj / dStep + 0.5)) * dStep;
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                if (temp < 0.000001)
                {
                    temp = 0;
                }
                WriteCmd(":" + "SOURce:JITTer:RJ:ENABle ON");
                WriteCmd(":" + "SOURce:JITTer:RJ:AMPLitude " + temp.ToString());
            }
            catch (Exception ex)
            {
            }

        }

        public double GetCurrentRjInUI()
        {
            try
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "MODule:ID 6");
                WriteString(":" + "PORT:ID 1");
                string strRj = Query(":" + "SOURce:JITTer:RJ:AMPLitude?");
                // Returns the unscaled reading, the counterpart of SetRjInUI.
                return Double.Parse(strRj);
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetExtSj(double dSj)
        {
            // The external SJ and interference members throw NotSupportedException instead of
            // returning a sentinel value.
            throw new NotSupportedException();
        }

        public double GetCurrentExtSj()
        {
            throw new NotSupportedException();
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
            throw new NotSupportedException();
        }

        public void SetSjInterference(double dInterference)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentSjInterference()
        {
            throw new NotSupportedException();
        }

        public void SetOutputLevel(double dLevel)
        {
            try
            {
                // Converts millivolts to volts. Errors inside SetOutputLevelInVolt are already
                // swallowed there, so this catch only covers the division and the call itself.
                SetOutputLevelInVolt(dLevel / 1000.00);
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentOutputLevel()
        {

            try
            {
                // Converts volts back to millivolts. A failed read gives 9e+36 × 1000 = 9e+39, not
                // the plain 9e+36 sentinel.
                return GetCurrentOutputLevelInVolt() * 1000;
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetOutputLevelInVolt(double dLevel)
        {
            try
            {

                this.WriteCmd(":" + "USB:ID 5");
                // Queries the module ID under USB 5 and branches on whether the reply contains the
                // character 1 anywhere. That branch drives the emphasis amplitude on module 1; the
                // other branch drives the data amplitude on module 3.
                string strID = Query(":" + "MODule:ID?");
                if (strID.IndexOf("1") > -1)
                {
                    WriteString(":" + "UENTry:ID 1");
                    WriteString(":" + "PORT:ID 1");
                    WriteString(":" + "USB:ID 5");
                    WriteString(":" + "MODule:ID 1");
                    // Integer division truncates to whole millivolts and then to an even number.
                    // For 0.8039 V: 803, then 803 / 2 * 2 = 802, so 0.802 is sent.
                    double temp = ((int)(dLevel * 1000.0)) / 2 * 2 / 1000.0;
                    // Levels below 0.154 V are raised to 0.154 on this branch; the floor on the
                    // other branch is 0.5 V.
                    if (temp < 0.154)
                    {
                        temp = 0.154;
                    }
                    // F3 formats three decimals, which matches the millivolt resolution of the
                    // rounding above.
                    WriteCmd(":" + "SOURce:EMPHasis:EAMPlitude " + temp.ToString("F3"));
                }
                else
                {

                    WriteString(":" + "UENTry:ID 1");
                    WriteString(":" + "MODule:ID 3");
                    WriteString(":" + "PORT:ID 1");
                    WriteCmd(":" + "OUTPut:DATA:LEVel XDATa,NECL");
                    // Same even-millivolt truncation as the emphasis branch, then a 0.5 V floor.
                    double temp = ((int)(dLevel * 1000.0)) / 2 * 2 / 1000.0;
                    if (temp < 0.5)
                    {
                        temp = 0.5;
                    }
                    WriteCmd(":" + "OUTPut:DATA:AMPLitude XDATA," + temp.ToString("F3"));
                }
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentOutputLevelInVolt()
        {
            try
            {

                this.WriteCmd(":" + "USB:ID 5");
                // Uses the same module test as SetOutputLevelInVolt, so the reading comes from
                // whichever amplitude that setter would have written.
                string strID = Query(":" + "MODule:ID?");
                if (strID.IndexOf("1") > -1)
                {
                    WriteString(":" + "UENTry:ID 1");
                    WriteString(":" + "PORT:ID 1");
                    WriteString(":" + "USB:ID 5");
                    WriteString(":" + "MODule:ID 1");
                    return double.Parse(Query(":" + "SOURce:EMPHasis:EAMPlitude? "));
                }
                else
                {
                    WriteString(":" + "UENTry:ID 1");
                    WriteString(":" + "MODule:ID 3");
                    WriteString(":" + "PORT:ID 1");
                    return double.Parse(Query(":" + "OUTPut:DATA:AMPLitude? XDATA"));
                }
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetOffset(double dOffset)
        {
            try
            {
                this.WriteCmd(":" + "USB:ID 5");
                // Both branches switch data output on before sending the offset, and the emphasis
                // branch also enables emphasis. The offset is sent unscaled, in the volts that
                // SetCommonModeOffset supplies.
                string strID = Query(":" + "MODule:ID?");
                if (strID.IndexOf("1") > -1)
                {
                    WriteCmd(":" + "UENTry:ID 1");
                    WriteCmd(":" + "PORT:ID 1");
                    WriteCmd(":" + "USB:ID 5");
                    WriteCmd(":" + "MODule:ID 1");
                    WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
                    WriteCmd(":" + "SOURce:EMPHasis:ENABle ON");
                    WriteCmd(":" + "SOURce:EMPHasis:OFFSet " + dOffset.ToString());

                }
                else
                {
                    WriteCmd(":" + "UENTry:ID 1");
                    WriteCmd(":" + "MODule:ID 3");
                    WriteCmd(":" + "PORT:ID 1");
                    WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
                    WriteCmd(":" + "OUTPut:DATA:OFFSet XDATA," +  dOffset.ToString());
                }
            }
            catch (Exception ex) { }
        }

        public double GetOffset()
        {
            try
            {
                this.WriteCmd(":" + "USB:ID 5");
                // Mirrors the branch choice in SetOffset; a failure returns 9e+36.
                string strID = Query(":" + "MODule:ID?");
                if (strID.IndexOf("1") > -1)
                {
                    WriteCmd(":" + "UENTry:ID 1");
                    WriteCmd(":" + "PORT:ID 1");
                    WriteCmd(":" + "USB:ID 5");
                    WriteCmd(":" + "MODule:ID 1");
                    return Double.Parse(Query(":" + "SOURce:EMPHasis:OFFSet?"));
                }
                else
                {
                    WriteCmd(":" + "UENTry:ID 1");
                    WriteCmd(":" + "MODule:ID 3");
                    WriteCmd(":" + "PORT:ID 1");
                    return Double.Parse(Query(":" + "OUTPut:DATA:OFFSet? XDATA"));
                }
            }
            catch (Exception ex) { }
            return 9e+36;
        }


        public void SetClockOutputLevel(double dLevel)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentClockOutputLevel()
        {
            throw new NotSupportedException();
        }

        public void SetDataRate(double dDataRate)
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 3");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "OUTPut:DATA:STANdard \"Variable\"");
                // Values under 100 are treated as Gb/s already and sent unchanged, so 10 sends 10.
                // Larger values are treated as b/s and divided by 1e9, so 25.78125e9 sends
                // 25.78125. The standard is set to Variable first, and clock and data outputs are
                // switched on afterwards.
                if (dDataRate < 100.0)
                    WriteCmd(":" + "OUTPut:DATA:BITRate " + dDataRate.ToString());
                else
                    WriteCmd(":" + "OUTPut:DATA:BITRate " + (dDataRate / 1.0e9).ToString());

                WriteCmd(":" + "OUTPut:CLOCk:OUTPut ON");
                WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
            }
            catch (Exception ex)
            {
            }
        }

        public double GetDataRate()
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 3");
                WriteCmd(":" + "PORT:ID 1");
                string strBitRate = Query(":" + "OUTPut:DATA:BITRate?");
                // The reply is in Gb/s and is converted to b/s. The jitter setters compare this
                // value against 1.5e10 and 20e9 in b/s.
                return double.Parse(strBitRate) * 1.0e9;
            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetPPM(double dPPM)
        {
            // There is no try block, so failures propagate to the caller; the offset is formatted
            // exactly as passed.
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 3");
            WriteCmd(":" + "PORT:ID 1");
            WriteCmd(":" + "OUTPut:CLOCk:OFFSet:PPM " + dPPM.ToString());
        }

        public void SetCommonModeOffset(double dOffset)
        {
            try
            {
                // Given in millivolts and truncated to a multiple of 4 mV before sending in volts.
                // For example 15.5 mV gives 15 and then 12 mV, so 0.012 is sent.
                double temp = ((int)dOffset) / 4 * 4 / 1000.0;
                SetOffset(temp);
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentCommonModeOffset()
        {
            // Reports millivolts; a failed GetOffset gives 9e+39.
            return GetOffset() * 1000;
        }

        private void FinalizeJitterSetting(bool bIsTurnOn = false)
        {
            // Reapplies data output after jitter changes. It returns early when data is off and
            // the caller is not turning it on. When the data input selection reads EXT, or the DC
            // adjust selection reads MAN, it turns data on and returns. Otherwise, with SSC
            // enabled, it disables SSC, cycles data off and on until the condition bits allow, and
            // re-enables SSC at the end.
            if (IsDataTurnedOff() && !bIsTurnOn)
                return;
            this.WriteString(":" + "UENTry:ID 1");
            this.WriteString(":" + "PORT:ID 1");
            this.WriteString(":" + "USB:ID 5");
            this.WriteString(":" + "MODule:ID 1");
            // The selection above goes through WriteString, so the session is still open for this
            // query, which then closes it.
            string strTemp = Query(":" + "SYSTem:INPut:DSELect?");
            if (strTemp.ToUpper().Contains("EXT"))
            {
                InternalTurnOnData(true);
                return;
            }
            else
            {
                strTemp = Query(":" + "SYSTem:INPut:DCADjust:SELect?");
                if (strTemp.ToUpper().Contains("MAN"))
                {
                    InternalTurnOnData(true);
                    return;
                }
            }
            strTemp = Query("SYST:ERR?");
            WriteString(":" + "UENTry:ID 1");
            WriteString(":" + "MODule:ID 6");
            WriteString(":" + "PORT:ID 1");
            string strSSC = Query(":" + "SOURce:JITTer:SSC:ENABle?");
            // The SSC reply counts as on when it contains ON or 1. With SSC off, the method turns
            // data on only when asked and returns, skipping the cycling below.
            if (strSSC.ToUpper().Contains("ON") || strSSC.ToUpper().Contains("1"))
            {
                // SSC is disabled before the data cycling. strSSC keeps the reply from entry, so
                // the final block can restore SSC.
                EnableSSC(false);
            }
            else
            {
                if (bIsTurnOn)
                    InternalTurnOnData(true);
                return;
            }

            this.WriteCmd(":" + "USB:ID 5");
            string strID = Query(":" + "MODule:ID?");
            // Cycling runs only when the module reply contains 1; otherwise control goes straight
            // to re-enabling SSC.
            if (strID.IndexOf("1") > -1)
            {
                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "PORT:ID 1");
                WriteString(":" + "USB:ID 5");
                WriteString(":" + "MODule:ID 1");
                // Data goes off, then a 300 ms pause, then on.
                InternalTurnOnData(false);
                System.Threading.Thread.Sleep(300);
                InternalTurnOnData(true);

                WriteString(":" + "UENTry:ID 1");
                WriteString(":" + "PORT:ID 1");
                WriteString(":" + "USB:ID 5");
                WriteString(":" + "MODule:ID 1");
                System.Threading.Thread.Sleep(100);
                int iTimeout = 0;
                // Polls up to 60 times with about 100 ms between reads. If the bits never clear,
                // the loop simply ends without an error.
                for (iTimeout = 0; iTimeout < 60; iTimeout++)
                {

                    string stralm = Query(":" + "INSTrument:EMPHasis:CONDition?");
                    int np = int.Parse(stralm);
                    uint t = Convert.ToByte(np);
                    // Masks bit values 8 and 16. A result of 0 means both are clear and ends
                    // polling. Exactly 8 triggers another off/on cycle and reselection. A result
                    // of 16 or 24 just waits for the next poll.
                    uint tvalue = t & (uint)24;
                    if (tvalue == 0)
                        break;
                    else if (tvalue == 8)
                    {
                        InternalTurnOnData(false);
                        System.Threading.Thread.Sleep(300);
                        InternalTurnOnData(true);
                        WriteString(":" + "UENTry:ID 1");
                        WriteString(":" + "PORT:ID 1");
                        WriteString(":" + "USB:ID 5");
                        WriteString(":" + "MODule:ID 1");
                    }
                    System.Threading.Thread.Sleep(100);
                }
                System.Threading.Thread.Sleep(300);
                strTemp = Query(":" + "SYST:ERR?");
            }


            // SSC is restored only when it was on at entry, judged from the reply saved before
            // EnableSSC(false).
            if (strSSC.ToUpper().Contains("ON") || strSSC.ToUpper().Contains("1"))
            {
                this.WriteString(":" + "UENTry:ID 1");
                this.WriteString(":" + "MODule:ID 6");
                this.WriteString(":" + "PORT:ID 1");
                this.WriteCmd(":" + "SOURce:JITTer:SSC:ENABle ON");

            }
        }

        private void FinalizeJitterSettingOld()
        {
            // This sequence triggers a DC adjust on module 1 and then polls the same two bits up
            // to 30 times at 100 ms intervals. It neither cycles data nor touches SSC.
            this.WriteCmd(":" + "USB:ID 5");
            string strID = Query(":" + "MODule:ID?");
            if (strID.IndexOf("1") > -1)
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");

                WriteCmd(":" + "SYSTEM:INPUT:DCADjust");
                System.Threading.Thread.Sleep(100);
                int iTimeout = 0;
                for (iTimeout = 0; iTimeout < 30; iTimeout++)
                {
                    string strVal = Query(":" + "INSTrument:EMPHasis:CONDition?");
                    uint nResource = Convert.ToByte(int.Parse(strVal));
                    uint bit = 24;
                    nResource = nResource & bit;
                    if (nResource == 0) break;
                    System.Threading.Thread.Sleep(100);
                }
                System.Threading.Thread.Sleep(300);
                string strTemp = Query(":" + "SYST:ERR?");

            }
        }

        /// <summary>
        /// Sends nothing to the instrument.
        /// </summary>
        public void FinalizeSetting()
        {
        }

        public override string GetInfo()
        {
            // The query sits outside the try, so communication errors reach the caller; only the
            // parsing below is guarded.
            string strUnit = this.Query(":" + "SYSTem:UNIT? 1");
            try
            {
                if (!String.IsNullOrEmpty(strUnit))
                {
                    // Joins the first three comma-separated fields, each with a leading comma:
                    // a,b,c,d returns ,a,b,c. A reply with fewer than three fields throws
                    // IndexOutOfRangeException, which is caught so an empty string is returned.
                    string[] temp = strUnit.Split(",".ToCharArray());
                    string tempstr = "";
                    for (int i = 0; i < 3; i++)
                    {
                        tempstr += ("," + temp[i]);
                    }
                    return tempstr;
                }
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        public void EnableSSC(bool bEnable)
        {
            try
            {
                // Module 6 is selected first. Enabling then checks module 1 the same way
                // FinalizeJitterSetting does; disabling sends OFF under the module 6 selection and
                // waits 500 ms.
                this.WriteCmd(":" + "UENTry:ID 1");
                this.WriteCmd(":" + "MODule:ID 6");
                this.WriteCmd(":" + "PORT:ID 1");
                if (bEnable)
                {
                    WriteString(":" + "UENTry:ID 1");
                    WriteString(":" + "PORT:ID 1");
                    WriteString(":" + "USB:ID 5");
                    WriteString(":" + "MODule:ID 1");
                    string strTemp = Query(":" + "SYSTem:INPut:DSELect?");
                    // With EXT data input, SSC is enabled and data is turned on at once. With MAN
                    // DC adjust, SSC is enabled without touching data.
                    if (strTemp.ToUpper().Contains("EXT"))
                    {
                        WriteCmd(":" + "UENTry:ID 1");
                        WriteCmd(":" + "MODule:ID 6");
                        WriteCmd(":" + "PORT:ID 1");
                        WriteCmd(":" + "SOURce:JITTer:SSC:ENABle ON");
                        InternalTurnOnData(true);
                        return;
                    }
                    else
                    {
                        strTemp = Query(":" + "SYSTem:INPut:DCADjust:SELect?");
                        if (strTemp.ToUpper().Contains("MAN"))
                        {
                            WriteCmd(":" + "UENTry:ID 1");
                            WriteCmd(":" + "MODule:ID 6");
                            WriteCmd(":" + "PORT:ID 1");
                            WriteCmd(":" + "SOURce:JITTer:SSC:ENABle ON");
                            return;
                        }
                    }
                    WriteCmd(":" + "UENTry:ID 1");
                    WriteCmd(":" + "MODule:ID 6");
                    WriteCmd(":" + "PORT:ID 1");
                    string strSSC = Query(":" + "SOURce:JITTer:SSC:ENABle?");
                    // When SSC is already on, ON is sent again and no cycling takes place.
                    if (strSSC.ToUpper().Contains("ON") || strSSC.ToUpper().Contains("1"))
                    {
                        WriteCmd(":" + "SOURce:JITTer:SSC:ENABle ON");

                    }
                    else
                    {
                        // For the off-to-on path, data is cycled and the condition bits polled, as
                        // in FinalizeJitterSetting, before SSC is enabled.
                        WriteCmd(":" + "USB:ID 5");
                        string strID = Query(":" + "MODule:ID?");
                        if (strID.IndexOf("1") > -1)
                        {
                            WriteCmd(":" + "UENTry:ID 1");
                            WriteCmd(":" + "PORT:ID 1");
                            WriteCmd(":" + "USB:ID 5");
                            WriteCmd(":" + "MODule:ID 1");
                            InternalTurnOnData(false);
                            System.Threading.Thread.Sleep(300);
                            InternalTurnOnData(true);

                            WriteCmd(":" + "UENTry:ID 1");
                            WriteCmd(":" + "PORT:ID 1");
                            WriteCmd(":" + "USB:ID 5");
                            WriteCmd(":" + "MODule:ID 1");
                            System.Threading.Thread.Sleep(100);
                            int iTimeout = 0;
                            for (iTimeout = 0; iTimeout < 60; iTimeout++)
                            {

                                string stralm = Query(":" + "INSTrument:EMPHasis:CONDition?");
                                int np = int.Parse(stralm);
                                uint t = Convert.ToByte(np);
                                uint tvalue = t & (uint)24;
                                if (tvalue == 0)
                                    break;
                                else if (tvalue == 8)
                                {
                                    InternalTurnOnData(false);
                                    System.Threading.Thread.Sleep(300);
                                    InternalTurnOnData(true);

                                    WriteCmd(":" + "UENTry:ID 1");
                                    WriteCmd(":" + "PORT:ID 1");
                                    WriteCmd(":" + "USB:ID 5");
                                    WriteCmd(":" + "MODule:ID 1");
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                            System.Threading.Thread.Sleep(300);
                            string strTemp2 = Query(":" + "SYST:ERR?");
                        }
                        // A 250 ms pause comes before SSC is switched on and the error queue is
                        // read, whether or not the cycling ran.
                        System.Threading.Thread.Sleep(250);
                        WriteCmd(":" + "UENTry:ID 1");
                        WriteCmd(":" + "MODule:ID 6");
                        WriteCmd(":" + "PORT:ID 1");
                        WriteCmd(":" + "SOURce:JITTer:SSC:ENABle ON");
                        Query(":" + "SYST:ERR?");
                    }
                }
                else
                {
                    if (!bEnable)
                    {
                        WriteCmd(":" + "SOURce:JITTer:SSC:ENABle OFF");
                        System.Threading.Thread.Sleep(500);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void SetSSCFrequency(double dFrequency)
        {
            try
            {
                this.WriteCmd(":" + "UENTry:ID 1");
                this.WriteCmd(":" + "MODule:ID 6");
                this.WriteCmd(":" + "PORT:ID 1");
                // The frequency is formatted as given, without the truncation used by the SJ
                // frequency setters.
                this.WriteCmd(":" + "SOURce:JITTer:SSC:Frequency " + dFrequency.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        public void SetSSCDeviation(double dPPM)
        {
            try
            {
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "MODule:ID 6");
                WriteCmd(":" + "PORT:ID 1");
                // The sign picks the modulation type, and only the magnitude is sent. For example
                // -5000 selects DOWN and sends 5000, while 0 or a positive value selects CENTER.
                if (dPPM < 0)
                {
                    WriteCmd(":" + "SOURce:JITTer:SSC:TYPE DOWN");
                }
                else
                {
                    WriteCmd(":" + "SOURce:JITTer:SSC:TYPE CENTER");
                }
                WriteCmd(":" + "SOURce:JITTer:SSC:Deviation " + Math.Abs(dPPM).ToString());
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Accepts a shape and sends nothing.
        /// </summary>
        public void SetSSCShape(string strShape)
        {
        }

        public override void SavePreset(string strFile)
        {
            // Null, empty or whitespace-only names return before any instrument traffic.
            if (String.IsNullOrEmpty(strFile)) 
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(strFile))
            {
                return;
            }
            // Module 4 is selected, then a 500 ms pause comes before the store command.
            this.WriteCmd(":" + "UENTry:ID 1");
            this.WriteCmd(":" + "MODule:ID 4");
            this.WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            string strPreset = strFile;
            // A bare name is placed in the per-application configuration folder; a name with a
            // separator is stored as given.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strPreset = "D:\\Configurations\\" + FWAppObj.GetAppName() + "\\\\" + strFile;
            }
            // Quick-store under the resolved name, with the second argument naming the stored item
            // as a setup.
            this.WriteCmd(":" + "SYSTem:MMEMory:QSTore \"" + strPreset + "\",\"Setup\"");
        }

        public override void LoadPreset(string strFile)
        {
            if (String.IsNullOrEmpty(strFile)) 
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(strFile))
            {
                return;
            }
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            string strPreset = strFile;
            // Same name resolution as SavePreset, but with a single separator after the
            // application folder.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                strPreset = "D:\\Configurations\\" + FWAppObj.GetAppName() + "\\" + strFile;
            }
            WriteCmd(":" + "SYSTem:MMEMory:QRECall \"" + strPreset + "\"");
            // After the recall, Wait reads the error queue and data output is switched on, so a
            // loaded preset leaves data output on.
            Wait();
            InternalTurnOnData(true);

        }

        public override void SetSavedFilePath(string strPath)
        {

        }

        public override void DefaultSetup()
        {
            // Sends a full instrument reset through WriteCmd, which then reads the error queue and
            // closes the session.
            WriteCmd("*RST");
        }


        public void InjectError(int iErrorCount)
        {
            // Error injection is not offered and always throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This reads cursor 2 in dB and returns 100/10^(dB/20), the inverse of SetPreShoot,
        /// which sends 20·log10(100/percent).
        /// </summary>
        public double GetCurrentPreShoot()
        {
            double deinDB = GetCurrentPreShootInDB();

            return (100 / Math.Pow(10, deinDB / 20));
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
            // Converts percent to an amplitude ratio in dB. 50 percent gives 100 / 50 = 2, and
            // 20·log10(2) ≈ 6.02 dB; 100 percent gives 0 dB.
            double dPreShootRatio = 100 / dPreshootInPercent;
            double inDB = 20 * Math.Log10(dPreShootRatio);
            SetPreShootInDB(inDB);
        }

        /// <summary>
        /// This reads cursor 1, the de-emphasis cursor that SetDeEmphasis writes.
        /// </summary>
        public double GetCurrentDeEmphasis()
        {
            double deinDB = GetCurrentDeEmphasisInDB();
            // Inverse of SetDeEmphasis: -6.02 dB gives 100·10^(-0.301) ≈ 50 percent.
            return (100 * Math.Pow(10, deinDB / 20));
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
            // 50 percent gives 0.5, and 20·log10(0.5) ≈ -6.02 dB. Values above 100 percent give
            // positive dB, which SetDeEmphasisInDB clamps to 0.
            double deEmpValue = deEmpinPercent / 100;
            double inDB = 20 * Math.Log10(deEmpValue);
            SetDeEmphasisInDB(inDB);
        }

        public double GetCurrentPreShootInDB()
        {
            try
            {

                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");

                // The unit is set to dB before reading, so the cursor value comes back in dB
                // whichever unit was active.
                WriteCmd(":" + "SOURce:EMPHasis:UNIT DB ");
                String strResult = Query(":" + "SOURce:EMPHasis:CURSor2? ");
                return Double.Parse(strResult);

            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
            try
            {
                // The level is read in millivolts before the emphasis writes and sent back
                // afterwards through SetOutputLevel. The last amplitude write therefore carries
                // the earlier value, rounded to an even millivolt and floored per branch.
                double doutputLvl = GetCurrentOutputLevel();
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");
                WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
                WriteCmd(":" + "SOURce:EMPHasis:ENABle ON");
                // Emphasis is enabled with waveform 3 and type DEMPhasis before the cursor write;
                // SetDeEmphasisInDB sends the same sequence for cursor 1.
                WriteCmd(":" + "SOURce:EMPHasis:WAVeform 3");
                WriteCmd(":" + "SOURce:EMPHasis:TYPE DEMPhasis");
                WriteCmd(":" + "SOURce:EMPHasis:UNIT DB ");
                WriteCmd(":" + "SOURce:EMPHasis:CURSor2 " + dPreshootInDB.ToString());

                SetOutputLevel(doutputLvl);
            }
            catch (Exception ex)
            {
            }
        }

        public double GetCurrentDeEmphasisInDB()
        {
            try
            {

                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");

                WriteCmd(":" + "SOURce:EMPHasis:UNIT DB ");
                String strResult = Query(":" + "SOURce:EMPHasis:CURSor1? ");
                return Double.Parse(strResult);

            }
            catch (Exception ex)
            {
            }
            return 9e+36;
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            try
            {
                // Positive values are clamped to 0 dB, so only zero or negative de-emphasis
                // reaches cursor 1.
                if (deEmpinInDB > 0)
                    deEmpinInDB = 0;

                // Same level save and restore as SetPreShootInDB, around the cursor 1 write.
                double doutputLvl = GetCurrentOutputLevel();
                WriteCmd(":" + "UENTry:ID 1");
                WriteCmd(":" + "PORT:ID 1");
                WriteCmd(":" + "USB:ID 5");
                WriteCmd(":" + "MODule:ID 1");
                WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
                WriteCmd(":" + "SOURce:EMPHasis:ENABle ON");
                WriteCmd(":" + "SOURce:EMPHasis:WAVeform 3");
                WriteCmd(":" + "SOURce:EMPHasis:TYPE DEMPhasis");
                WriteCmd(":" + "SOURce:EMPHasis:UNIT DB ");
                WriteCmd(":" + "SOURce:EMPHasis:CURSor1 " + deEmpinInDB.ToString());

                SetOutputLevel(doutputLvl);
            }
            catch (Exception ex)
            {
            }
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
            throw new NotSupportedException();
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            throw new NotSupportedException();
        }

        #region Anritsu specific functions

        public bool WriteString(string command)
        {
            // Through the proxy, the write goes via the generic Send call and its result is cast
            // to bool. On the VISA route there is no error-queue read and no close, so a run of
            // WriteString selections shares one session until the next WriteCmd or Query closes
            // it. Exceptions are not caught here.
            if (IsBRIVATRAProxy())
            {
                return (bool)m_BRIVATRAProx.Send(typeof(bool), "WriteString", new List<object>() { command });
            }
            mConnect();
            FWDebug.Print(command + "\n");
            // A terminating newline is added if absent, matching the TerminationChar set in the
            // constructor.
            if (!command.EndsWith("\n"))
                command += "\n";
            m_VisaObject.WriteString(command);
            return true;
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                if (IsBRIVATRAProxy())
                {
                    return m_BRIVATRAProx.WriteCmd(command);
                }
                mConnect();
                FWDebug.Print(command + "\n");
                if (!command.EndsWith("\n"))
                    command += "\n";
                m_VisaObject.WriteString(command);

                // The error queue is read after each write and the reply discarded. Query's
                // finally closes the session, so every WriteCmd ends with the connection closed
                // and m_IsConnected false.
                Query("SYST:ERR?");

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from that error read, is rethrown as
                // AppFrameworkException with a WriteCmd Command Error prefix.
                throw new AppFrameworkException("WriteCmd Command Error: " + ex.Message);
            }
            finally
            {
                // Closes the session if it is still open, then resets the handle fields and the
                // flag so the next mConnect opens a fresh one.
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
                if (IsBRIVATRAProxy())
                {
                    return m_BRIVATRAProx.Connect();
                }
                // Counts as connected when the identification reply is non-empty and contains no
                // ERROR; any exception returns false.
                string query = Query("*idn?").Trim();
                if (query != "" && !query.ToUpper().Contains("ERROR"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        public bool mConnect()
        {
            
            try
            {
                // A session left open by earlier WriteString calls is reused rather than opened
                // again.
                if(m_IsConnected)
                {
                    return true;
                }
                // Opens without a lock, passing 15000 as the open timeout argument. It then
                // applies the terminator and the Timeout property before marking the session
                // connected.
                if (m_VisaObject.Open(m_ResourceName, AccessMode.NO_LOCK, 15000) == (int)VISAErrorCode.VI_SUCCESS)
                {
                    int vi = m_VisaObject.VI;
                    m_VisaObject.SetTerminationEnabled(true);
                    m_VisaObject.SetTerminationChar((int)TerminationChar);
                    m_VisaObject.SetTimeOut(Timeout);
                    m_IsConnected = true;
                }
                else
                {
                    FWDebug.Print("Error \n");
                    m_IsConnected = false;
                }
                return m_IsConnected;
            }
            catch (Exception ex)
            {
                // Failures are printed, logged through FWHost and reported as false.
                FWDebug.Print("Error: " + ex.Message + "\n");
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.Log, 
                    "Equipment Conncet Error " + ex.Message);
                return false;
            }

        }

        public override string Query(string query)
        {
            try
            {
                if (IsBRIVATRAProxy())
                {
                    return m_BRIVATRAProx.Query(query);
                }
                // The newline is added before mConnect, so a retry after an error reuses text that
                // is already terminated.
                if (!query.EndsWith("\n"))
                    query += "\n";
                mConnect();
                string strReply = "";
                FWDebug.Print("Query: " + query.Trim(new char[] { '\n' }) + "\n");
                // The sequence is: clear the device, wait 20 ms, write, wait 10 ms, then read the
                // reply.
                m_VisaObject.Clear();
                System.Threading.Thread.Sleep(20);
                m_VisaObject.WriteString(query);
                System.Threading.Thread.Sleep(10);
                strReply = m_VisaObject.ReadString();
                FWDebug.Print("Read:" + strReply);
                // The cancel check runs after each read. An AppFrameworkUserStopException raised
                // in this block is rethrown below without the retry prompt.
                FWAppObj.SetCheckCancelPoint();
                FWDebug.Print("Response: " + strReply.Trim(new char[] { '\n' }) + "\n");
                return strReply;
            }
            catch (AppFrameworkUserStopException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure shows a blocking prompt. OK starts another full query attempt
                // by recursion, and each further OK does the same; Cancel throws
                // AppFrameworkException.
                if (MessageBox.Show("Error: VISA communication is lost. Please Ok to retry, Cancel to exit", "VISA Error", 
                    MessageBoxButtons.OKCancel) == DialogResult.OK)
                    return Query(query);
                throw new AppFrameworkException("WriteCmd Error: " + ex.Message);
            }
            finally
            {
                // Closes the session after every query, including the error reads issued inside
                // WriteCmd.
                if (m_VisaObject.VI != 0)
                {
                    m_VisaObject.Close();
                    m_VisaObject.VI = 0;
                    m_VisaObject.Sesssion = 0;
                    m_IsConnected = false;
                }
            }
        }

        public override bool Wait()
        {
            // Waits only as long as one error-queue round trip takes.
            Query("SYST:ERR?");
            return true;
        }
        #endregion

        #region IErrorDector

        public void EDLoadPattern(string strPattern)
        {
            // Error-detector counterpart of LoadPatternFile: it works on module 4 with SENSe
            // commands and uses the same name resolution, but does no condition polling.
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);

            string strPatternFile = strPattern;
            if (!strPattern.Contains("\\") && !strPattern.Contains("/"))
            {
                strPatternFile = "D:\\\\UserPatterns\\\\" + FWAppObj.GetAppName() + "\\\\" + strPattern;
                if (strPattern.ToUpper().StartsWith("PRBS"))
                {
                    bool bParsePass = true;
                    try
                    {
                        //parse pattern to int
                        int temp = int.Parse(strPattern.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception ex)
                    {
                        bParsePass = false;
                    }

                    // The PRBS path reads the error queue after each command and returns, so only
                    // file patterns reach the DATA recall below.
                    if (bParsePass)
                    {
                        string strLen = strPattern.ToUpper().Replace("PRBS", "").Trim();
                        WriteCmd(":" + "SENSe:PATTern:TYPE PRBS");
                        Query("SYST:ERR?");
                        WriteCmd(":" + "SENSe:PATTern:LOGic POS");
                        Query("SYST:ERR?");
                        WriteCmd(":" + "SENSe:PATTern:PRBS:LENGth " + strLen);
                        Query("SYST:ERR?");
                        return;
                    }

                
                }
            }

            WriteCmd(":" + "SENSe:PATTern:TYPE DATA");
            WriteCmd(":" + "SYSTem:MMEMory:PATTern:RECall \"" + strPatternFile + "\", TXT");
            Query("SYST:ERR?");

        }

        public void EDSetClockMultiplier(int i)
        {

        }

        public void EDReset()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            // Resets the error and alarm results; EDClearResults sends the identical sequence.
            WriteCmd(":" + "DISPlay:RESult:EALarm:HRESet");
            Query("SYST:ERR?");
        }

        public void EDClearResults()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            WriteCmd(":" + "DISPlay:RESult:EALarm:HRESet");
            Query("SYST:ERR?");
        }

        public int EDGetNumberOfBits()
        {
            // Returns 0 without querying; EDGetNumberOfBitsInDouble reads the count from the
            // instrument.
            return 0;
        }

        public void EDDelayCal()
        {

        }

        public bool EDAutoAligh()
        {
            // Reports true without any instrument traffic, as EDIsInSync does.
            return true;
        }

        public bool EDIsInSync()
        {
            return true;
        }

        public long EDGetErrorCount()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            string strCmd = ":" + "CALCulate:DATA:EALarm? \"CURRent:EC:TOTal\"";
            // There is no try block, so a non-numeric reply throws FormatException to the caller.
            // The trailing newline is accepted because the default integer parse allows trailing
            // white space.
            return long.Parse(Query(strCmd));
        }

        public double EDGetNumberOfBitsInDouble()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            string strCmd = ":" + "CALCulate:DATA:EALarm? \"CURRent:CC:TOTal\"";
            // Reads the current total count as a double, so values beyond the int range of
            // EDGetNumberOfBits still fit.
            return double.Parse(Query(strCmd));
        }

        public double EDGetBER()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            string strCmd = ":" + "CALCulate:DATA:EALarm? \"CURRent:ER:TOTal\"";
            // Returns the current total rate exactly as the instrument formats it, parsed to
            // double.
            return double.Parse(Query(strCmd));
        }

        public void EDRun(bool bRun)
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            // Starts or stops the measurement on module 4, then reads the error queue.
            if (bRun)
            {
                WriteCmd(":" + "SENSe:MEASure:STARt");
            }
            else
            {
                WriteCmd(":" + "SENSe:MEASure:STOP");
            }
            Query("SYST:ERR?");
        }

        /// <summary>
        /// The attenuation and run-time members accept their arguments and send nothing.
        /// </summary>
        public void EDAttenuateInDB(double dAttenInDB)
        {
        }

        public void EDAttenuateInRatio(double dAttenInRatio)
        {
        }

        public string EDAutoSearch(int timeout, string strMode)
        {
            throw new NotSupportedException();
        }

        public void SetEDRunTime(double dTime)
        {
        }

        public void TrackEDPattern(bool bTrack)
        {
            // Always throws AppFrameworkException.
            throw new AppFrameworkException("TrackEDPattern is not supported by MP1800A");
        }
        #endregion

        #region IClockRecovery

        public void CRSetClockRecoveryLoopBandwidth(double LoopBandwidth)
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            // Switches the loop bandwidth to variable mode before writing the value.
            WriteCmd(":INPut:CLOCk:LBW VAR");
            WriteCmd(":INPut:CLOCk:LBandwidth " + LoopBandwidth.ToString());
        }

        public double CRGetClockRecoveryLoopBandwidth()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            return double.Parse(Query(":INPut:CLOCk:LBandwidth?"));
        }

        public void CRSetClockRecoveryRate(double dDataRate)
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            // Selects the recovered clock and the variable recovery setting before writing the
            // rate. The rate is sent as given, without the Gb/s conversion that SetDataRate
            // applies.
            WriteCmd(":INPut:CLOCk:SELection RECovered");
            WriteCmd(":INPut:CLOCk:RECovery \"Variable\"");
            WriteCmd(":INPut:CLOCk:CRFReq " + dDataRate.ToString());
            Query("SYST:ERR?");
        }

        public double CRGetClockRecoveryRate()
        {
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
            return double.Parse(Query(":INPut:CLOCk:CRFReq?"));
        }

        public void CRSetClockDivider(int iDivider)
        {
            // Each remaining clock recovery member throws AppFrameworkException, except the
            // parameterless CROpenDevice.
            throw new AppFrameworkException("SetClockDivider is not supported by MP1800A");
        }

        public double CRGetClockDivider()
        {
            throw new AppFrameworkException("CRGetClockDivider is not supported by MP1800A");
        }

        public void CRSetClockLockRange(double dRange)
        {
            throw new AppFrameworkException("CRSetClockLockRange is not supported by MP1800A");
        }

        public double CRGetClockLockRange()
        {
            throw new AppFrameworkException("SetClockDivider is not supported by MP1800A");
        }

        public void CRSetClockLockPeaking(double dRange)
        {
            throw new AppFrameworkException("CRSetClockLockPeaking is not supported by MP1800A");
        }

        public double CRGetClockLockPeaking()
        {
            throw new AppFrameworkException("CRGetClockLockPeaking is not supported by MP1800A");
        }

        public void CREnableClockOutput(bool bEnable)
        {
            throw new AppFrameworkException("CREnableClockOutput is not supported by MP1800A");
        }

        public void CRSetClockOutputAmplitude(double dAmplitude)
        {

            throw new AppFrameworkException("CRSetClockOutputAmplitude is not supported by MP1800A");
        }

        public double CRGetClockOutputAmplitude()
        {
            throw new AppFrameworkException("CRGetClockOutputAmplitude is not supported by MP1800A");
        }

        public void CRSetClockOutputOffset(double dOffset)
        {
            throw new AppFrameworkException("CRSetClockOutputOffset is not supported by MP1800A");
        }

        public double CRGetClockOutputOffset()
        {
            throw new AppFrameworkException("CRGetClockOutputOffset is not supported by MP1800A");
        }

        public void CRSetSubClockOutputAmplitude(double dOffset)
         {
            throw new AppFrameworkException("CRSetSubClockOutputAmplitude is not supported by MP1800A");
        }

        public double CRGetSubClockOutputAmplitude()
        {
            throw new AppFrameworkException("CRGetSubClockOutputAmplitude is not supported by MP1800A");
        }

        public void CREnableSubClockOutput(bool bEnable)
        {
            throw new AppFrameworkException("CREnableSubClockOutput is not supported by MP1800A");
        }

        public void CRSetSubClockDivider(int iDivider)
        {

            throw new AppFrameworkException("CRSetSubClockDivider is not supported by MP1800A");
        }

        public int CRGetSubClockDivider()
        {
            throw new AppFrameworkException("CRGetSubClockDivider is not supported by MP1800A");
        }

        public void CRSaveSetup(string strFileName)
        {
            throw new AppFrameworkException("CRSaveSetup is not supported by MP1800A");
        }

        public void CRLoadSetup(string strFileName)
        {
            throw new AppFrameworkException("CRLoadSetup is not supported by MP1800A");
        }

        public void CRResetDevice()
        {

            throw new AppFrameworkException("CRResetDevice is not supported by MP1800A");
        }

        public int CRGetDeviceCount()
        {
            throw new AppFrameworkException("CRGetDeviceCount is not supported by MP1800A");
        }

        public void CRCloseDevice()
        {
            throw new AppFrameworkException("CRCloseDevice is not supported by MP1800A");
        }

        public void CROpenDevice()
        {
            // Only selects module 4 and waits 500 ms; nothing else is opened.
            WriteCmd(":" + "UENTry:ID 1");
            WriteCmd(":" + "MODule:ID 4");
            WriteCmd(":" + "PORT:ID 1");
            System.Threading.Thread.Sleep(500);
        }

        public void CROpenDevice(string strDeviceName)
        {
            throw new AppFrameworkException("CROpenDevice is not supported by MP1800A");
        }

        public string[] CRGetDeviceNames()
        {
            throw new AppFrameworkException("CRGetDeviceNames is not supported by MP1800A");
        }

        #endregion

        #region Additional Functions
        public void TurnOnClock(bool bOn)
        {
            // Unlike the other setters, it writes no UENTry/MODule/PORT selection first.
            if (bOn)
            {
                WriteCmd(":" + "OUTPut:CLOCk:OUTPut ON");
            }
            else
            {
                WriteCmd(":" + "OUTPut:CLOCk:OUTPut OFF");
            }
        }

        public void InternalTurnOnData(bool bOn)
        {
            // Opens the session and selects module 1 under USB 5 with WriteString. Both directions
            // then write the data output state followed by ASET, 30 ms apart. The first WriteCmd
            // closes the session after its error read.
            mConnect();
            this.WriteString(":" + "UENTry:ID 1");
            this.WriteString(":" + "PORT:ID 1");
            this.WriteString(":" + "USB:ID 5");
            this.WriteString(":" + "MODule:ID 1");
            if (bOn)
            {
                WriteCmd(":" + "OUTPut:DATA:OUTPut ON");
                System.Threading.Thread.Sleep(30);
                WriteCmd(":SOURce:OUTPut:ASET ON");
            }
            else
            {
                WriteCmd(":" + "OUTPut:DATA:OUTPut OFF");
                System.Threading.Thread.Sleep(30);
                WriteCmd(":SOURce:OUTPut:ASET OFF");
            }
        }

        private bool IsDataTurnedOff()
        {
            mConnect();
            this.WriteString(":" + "UENTry:ID 1");
            this.WriteString(":" + "PORT:ID 1");
            this.WriteString(":" + "USB:ID 5");
            this.WriteString(":" + "MODule:ID 1");
            string strOn = Query(":" + "OUTPut:DATA:OUTPut?");
            string strASET = Query(":" + "SOURce:OUTPut:ASET?");
            // Counts as off only when both the data output reply and the ASET reply contain OFF or
            // 0; if either is on, the method returns false.
            if (strOn.ToUpper().Contains("OFF") || strOn.ToUpper().Contains("0"))
            {
                if (strASET.ToUpper().Contains("OFF") || strASET.ToUpper().Contains("0"))
                {
                    return true;
                }
            }
            return false;

        }

        public void TurnOnData(bool bOn)
        {
            // Turning on goes through FinalizeJitterSetting, which handles SSC and the input
            // selections before enabling data. Turning off skips all of that and switches data off
            // directly.
            if (bOn)
            {
                FinalizeJitterSetting(true);
            }
            else
            {
                InternalTurnOnData(false);
            }
        }
        #endregion

    }
}
