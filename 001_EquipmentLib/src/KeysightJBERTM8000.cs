/*
 * Drives a multi-module instrument with jitter, spread-spectrum clocking (SSC) and interference
 * modules by sending SCPI strings through the inherited WriteCmd, Query and Wait. Most setters
 * build one command for a fixed target such as 'M1.DataOut1', 'M1.ClkGen' or 'M3.DataOut1'. They
 * send it, then call Wait or poll *OPC? and :SYST:ERR?, some after a blocking sleep. Numeric
 * getters parse the reply with double.Parse. Unit wrappers convert mUI to UI, mV to V and ppm to
 * percent before calling the base setters. LoadPatternFile handles bare PRBS or PRTS orders
 * itself, passes any other string to LoadPatternFile2, and then turns the data output on.
 */
using System;
using System.Linq;
using System.Threading;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.IO;
using System.Windows.Forms;

namespace EquipmentLib
{
    public class KeysightJBERTM8000 : Equipment, IBertScope, IGenericIO
    {
        /// <summary>
        /// The constructor sets no state; the module and channel properties get their defaults from
        /// their initializers.
        /// </summary>
        public KeysightJBERTM8000()
        {
        }

        /// <summary>
        /// Module and channel names default to M1, M2, M3 and channel 1; AWGSource below combines
        /// two of them into a target string.
        /// </summary>
        public string AWGModule { get; set; } = "M1";
        public string ErrorDetectorModule { get; set; } = "M2";
        public string InterferenceModule { get; set; } = "M3";
        public string AWGChannel { get; set; } = "1";
        public string CMChannel { get; set; } = "1";
        public string DMChannel { get; set; } = "1";
        /// <summary>
        /// Computed on each read from AWGModule and AWGChannel, so "M1" + ".DataOut" + "1" gives
        /// "M1.DataOut1"; LoadPatternFile2 uses it as the target when the pattern string names no
        /// source.
        /// </summary>
        public string AWGSource { get { return AWGModule + ".DataOut" + AWGChannel; }  }


        public override string GetEquipmentTypeName()
        {
            return "KeysightJBERTM8000";
        }
        /// <summary>
        /// Resets the instrument with *RST and then blocks the calling thread for 20 s before Wait,
        /// so every call takes at least 20 s.
        /// </summary>
        public override void DefaultSetup()
        {
            WriteCmd("*RST");
            Thread.Sleep(20000);

            Wait();
        }

        public void LoadPatternFile(string strFile)
        {
            try
            {
                string file = strFile;
                bool bPatternSet = false;
                // Only a bare name with no \ or / is tried as a PRBS or PRTS order; a string
                // containing a path separator goes straight to LoadPatternFile2.
                if (!file.Contains("\\") && !file.Contains("/"))
                {
                    if (file.ToUpper().StartsWith("PRBS"))
                    {
                        bool bValid = true;
                        // The text after PRBS, with all spaces removed, must parse as an int:
                        // "prbs 31" gives "31" and passes, while "PRBS2^7-1" fails, clears bValid
                        // and is left for LoadPatternFile2.
                        try { int.Parse(file.ToUpper().Replace("PRBS", "").Replace(" ", "")); } catch (Exception) { bValid = false; }
                        if (bValid)
                        {
                            string p = file.ToUpper().Replace("PRBS", "").Trim();
                            // p is trimmed but keeps inner text, so "PRBS 31" sends :DATA:SEQ:SET
                            // 'M1.DataOut1',PRBS,'2^31-1'. The target here is written literally
                            // and does not follow AWGSource.
                            WriteCmd(@":DATA:SEQ:SET 'M1.DataOut1',PRBS,'2^" + p + "-1'\r\n");                            
                            Wait();
                            bPatternSet = true;
                        }
                    }
                    else if (file.ToUpper().StartsWith("PRTS"))
                    {
                        bool bValid = true;
                        try { int.Parse(file.ToUpper().Replace("PRTS", "").Replace(" ", "")); } catch (Exception) { bValid = false; }
                        if (bValid)
                        {
                            string p = file.ToUpper().Replace("PRTS", "").Trim();
                            // A PRTS order is set by three separate commands for type, positive
                            // logic and length, so "PRTS7" sends length 7. No Wait follows these
                            // writes.
                            WriteCmd(@":SOURce:PATTern:TYPE PRTS");
                            WriteCmd(@":SOURce:PATTern:LOGic POS");  
                            WriteCmd(@":SOURce:PATTern:PAM3:PRTS:LENGth " + p);
                            bPatternSet = true;
                        }
                    }
                }
                // Any string not handled above is passed unchanged to LoadPatternFile2, including
                // a path or a malformed PRBS or PRTS order. LoadPatternFile2 may print a warning
                // and return instead of throwing.
                if (!bPatternSet)
                {
                    LoadPatternFile2(strFile);
                }

                // The error queue is read after every load, and its reply is not used here. The
                // data output is then switched on, so a load that raises no exception leaves
                // 'M1.DataOut1' enabled.
                Query(@"SYST:ERR?");
                TurnOnData(true);
            }
            catch (AppFrameworkException ex)
            {
                // An AppFrameworkException is rethrown as a new one that carries only the message.
                // Any other exception is rethrown unchanged, including the NullReferenceException
                // raised by file.Contains when strFile is null.
                throw new AppFrameworkException(ex.Message);
            }
            catch (Exception)
            {                
                throw;
            }
        }

        public void LoadPatternFile2(string strFile)
        {
            // Null or empty input returns without sending any command.
            if (string.IsNullOrEmpty(strFile)) return;
            try
            {
                // source and patternType start as AWGSource and MEMORY; the one-token branches
                // replace only the pattern and, for PRBS orders, the type.
                string source = AWGSource;
                string patternType = "MEMORY";
                string pattern = "";
                // The string is split on commas. One token is a PRBS order or a file name, two
                // tokens are type and pattern, and three are source, type and pattern. Four or
                // more tokens return silently.
                string[] toks = strFile.Split(',');
                if (toks.Length > 3) return;
                bool bvalid = false;
                if (toks.Length == 1)
                {
                    if ((strFile.ToUpperInvariant().StartsWith("PRBS")))
                    {
                        string p = strFile.Replace("PRBS", "").Replace(" ", "");

                        // An explicit polynomial such as "PRBS 2^15-1" is kept as "2^15-1". Only a
                        // 2^ or 3^ base with a -1 or -1p suffix passes this test.
                        if ((p.StartsWith("2^") || p.StartsWith("3^")) && (p.EndsWith("-1") || p.EndsWith("-1p")))
                        {
                            patternType = "PRBS";
                            pattern = p;
                            bvalid = true;
                        }
                        else
                        {
                            int pow;
                            // A plain integer becomes a power-of-two order, so "PRBS23" gives
                            // "2^23-1".
                            if (int.TryParse(p, out pow))
                            {
                                patternType = "PRBS";
                                pattern = "2^" + pow.ToString() + "-1";
                                bvalid = true;
                            }
                        }
                    }
                    if (!bvalid)
                    {
                        // Any other single token is treated as a pattern file. A bare name is
                        // looked up under C:\UserPatterns\<app name>\, and ".ptrn" is appended
                        // unless the name already ends with it in any case. For example, "myPat"
                        // becomes C:\UserPatterns\<app name>\myPat.ptrn.
                        string file = strFile;
                        if (!strFile.Contains("\\") && !strFile.Contains("/"))
                        {
                            file = "C:\\UserPatterns\\" + FWAppObj.GetAppName() + "\\" + strFile;
                        }
                        if (!file.ToLowerInvariant().EndsWith(".ptrn")) file += ".ptrn";
                        // A missing file leaves bvalid false, so the method prints a warning and
                        // returns without writing anything.
                        if (File.Exists(file))
                        {
                            pattern = "current:" + Path.GetFileNameWithoutExtension(file);
                            Query("*OPC?");
                            WriteCmd(":DATA:PATT:IMP '" + pattern + "','" + file + "'");
                            Thread.Sleep(1000);
                            Query("*OPC?");
                            Query(":SYST:ERR?");
                            Thread.Sleep(1000);
                            bvalid = true;
                        }
                    }
                }
                else if (toks.Length == 2)
                {
                    // With two tokens the default AWGSource is kept. The type is upper-cased and
                    // quotes are stripped from the pattern, so "prbs,'2^7-1'" gives PRBS and
                    // 2^7-1.
                    patternType = toks[0].ToUpperInvariant();
                    pattern = toks[1].Replace("\"", "").Replace("'","");
                    bvalid = true;
                }
                else if (toks.Length == 3)
                {
                    // With three tokens the first one, with quotes removed, replaces AWGSource as
                    // the target, so a caller can address another module or channel.
                    source = toks[0].Replace("\"", "").Replace("'", "");
                    patternType = toks[1].ToUpperInvariant();
                    pattern = toks[2].Replace("\"", "").Replace("'","");
                    bvalid = true;
                }
                if (!bvalid)
                {
                    FWDebug.PrintLine("Warning: Invalid pattern supplied to BERT (" + strFile + ")");
                    return;
                }
                // With the default properties, "PRBS,2^7-1" sends :DATA:SEQ:SET
                // 'M1.DataOut1',PRBS,'2^7-1'. Type and pattern are passed on without further
                // checks.
                string cmd = @":DATA:SEQ:SET '" + source + "'," + patternType + ",'" + pattern + "'";
                WriteCmd(cmd);
                Query(@":SYST:ERR?");
            }
            catch (AppFrameworkException ex)
            {
                // AppFrameworkException is rethrown as a new one with the same message. Any other
                // exception is only printed to the debug console, and the call then returns
                // normally.
                throw new AppFrameworkException(ex.Message);
            }
            catch (Exception exx)
            {
                FWDebug.PrintErrLine(exx.Message);
            }
        }

        /// <summary>
        /// This and the other periodic and random jitter commands target 'M1.DataOut1'. Values are
        /// formatted with double.ToString under the current culture and followed by Wait.
        /// </summary>
        public void SetSjFrequency(double dSjFrequency)
        {
            WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic1:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
        }
        /// <summary>
        /// Same command as SetSjFrequency, but for the second high-frequency periodic component,
        /// PERiodic2.
        /// </summary>
        public void SetSj2Frequency(double dSjFrequency)
        {
            WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic2:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
        }
        /// <summary>
        /// Sets the frequency of the low-frequency periodic component, which is a separate
        /// subsystem from the two HF components.
        /// </summary>
        public void SetLFSjFrequency(double dSjFrequency)
        {
            WriteCmd(@":SOURce:JITTer:LFRequency:PERiodic1:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
        }
        /// <summary>
        /// The reply is returned as parsed, with no unit conversion; double.Parse throws if the
        /// reply is not a number.
        /// </summary>
        public double GetCurrentSjFrequency()
        {
            return (double.Parse(Query(@":SOURce:JITTer:HFRequency:PERiodic1:FREQuency? 'M1.DataOut1'")));
        }
        public double GetCurrentSj2Frequency()
        {
            return (double.Parse(Query(@":SOURce:JITTer:HFRequency:PERiodic2:FREQuency? 'M1.DataOut1'")));
        }
        public double GetCurrentLFSjFrequency()
        {
            return (double.Parse(Query(@":SOURce:JITTer:LFRequency:PERiodic1:FREQuency? 'M1.DataOut1'")));
        }
        public void SetPMSjFrequency(double dSjFrequency)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentPMSjFrequency()
        {
            throw new NotImplementedException();
        }
        public void SetPMSj(double dSjUI)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentPMSj()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Writes STATe 1 or 0 for periodic component 1, then Wait; SetSjInUI also calls this to
        /// switch the component on.
        /// </summary>
        public void EnableSj(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic1:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic1:STATe 'M1.DataOut1',0");
            Wait();
        }
        public void SetSj(double dSj)
        {
            //dSj is in mUI, here is to convert dSj into standard UI
            SetSjInUI(dSj / 1000);
        }

        /// <summary>
        /// Reads the amplitude in UI and scales it back to mUI, so a reply of 0.25 returns 250.
        /// </summary>
        public double GetCurrentSj()
        {
            return GetCurrentSjInUI() * 1000;
        }
        /// <summary>
        /// The component is enabled before every amplitude write, so setting any amplitude, zero
        /// included, leaves it on. Turning it off needs a separate EnableSj(false) afterwards.
        /// </summary>
        public void SetSjInUI(double dSj)
        {
            EnableSj(true);
            WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic1:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();
        }
        public double GetCurrentSjInUI()
        {
            return (double.Parse(Query(@":SOURce:JITTer:HFRequency:PERiodic1:AMPLitude? 'M1.DataOut1'")));
        }
        public void EnableSj2(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic2:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic2:STATe 'M1.DataOut1',0");
            Wait();
        }
        public void SetSj2(double dSj)
        {
            //dSj is in mUI, here is to convert dSj into standard UI
            SetSj2InUI(dSj / 1000);
        }

        /// <summary>
        /// Scales the UI reading to mUI, so 0.1 returns 100.
        /// </summary>
        public double GetCurrentSj2()
        {
            return GetCurrentSj2InUI() * 1000;
        }
        /// <summary>
        /// Same enable-then-write order as SetSjInUI, for periodic component 2.
        /// </summary>
        public void SetSj2InUI(double dSj)
        {
            EnableSj2(true);
            WriteCmd(@":SOURce:JITTer:HFRequency:PERiodic2:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();
        }
        public double GetCurrentSj2InUI()
        {
            return (double.Parse(Query(@":SOURce:JITTer:HFRequency:PERiodic2:AMPLitude? 'M1.DataOut1'")));
        }
        public void EnableLFSj(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:JITTer:LFRequency:PERiodic1:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":SOURce:JITTer:LFRequency:PERiodic1:STATe 'M1.DataOut1',0");
            Wait();
        }
        public void SetLFSj(double dSj)
        {
            //dSj is in mUI, here is to convert dSj into standard UI
            SetLFSjInUI(dSj / 1000);
        }

        public double GetCurrentLFSj()
        {
            return GetCurrentLFSjInUI() * 1000;
        }
        /// <summary>
        /// Same enable-then-write order for the low-frequency periodic component; for example,
        /// SetLFSj(500) arrives here as 0.5 UI.
        /// </summary>
        public void SetLFSjInUI(double dSj)
        {
            EnableLFSj(true);
            WriteCmd(@":SOURce:JITTer:LFRequency:PERiodic1:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();
        }
        public double GetCurrentLFSjInUI()
        {
            return (double.Parse(Query(@":SOURce:JITTer:LFRequency:PERiodic1:AMPLitude? 'M1.DataOut1'")));
        }
        public void EnableRj(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:JITTer:HFRequency:RANDom:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":SOURce:JITTer:HFRequency:RANDom:STATe 'M1.DataOut1',0");
            Wait();
        }
        /// <summary>
        /// Example: 20 mUI of random jitter is sent as 0.02 UI through SetRjInUI, which first
        /// enables random jitter.
        /// </summary>
        public void SetRj(double dRj)
        {
            //dRj is in mUI, here is to convert dRj into standard UI
            SetRjInUI(dRj / 1000);
        }

        public double GetCurrentRj()
        {
            return GetCurrentRjInUI() * 1000;
        }
        public void SetRjInUI(double dRj)
        {
            EnableRj(true);
            WriteCmd(@":SOURce:JITTer:HFRequency:RANDom:AMPLitude 'M1.DataOut1'," + dRj.ToString());
            Wait();
        }
        public double GetCurrentRjInUI()
        {
            return (double.Parse(Query(@":SOURce:JITTer:HFRequency:RANDom:AMPLitude? 'M1.DataOut1'")));
        }
        public void SetExtSj(double dSj)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentExtSj()
        {
            throw new NotImplementedException();
        }
        public void SetSjInterferenceFrequency(double dFrequency)
        {
            throw new NotImplementedException();
        }
        public void SetSjInterference(double dInterference)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentSjInterference()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The input is in mV. Example: 800 sends 0.8 V. Any failure is passed on to the caller.
        /// </summary>
        public void SetOutputLevel(double dLevel)
        {
            try
            {
                SetOutputLevelInVolt(dLevel / 1000);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Any failure while querying or parsing returns 9E36 instead of throwing. Otherwise a
        /// reply of 0.8 V returns 800 mV.
        /// </summary>
        public double GetCurrentOutputLevel()
        {
            try
            {
                return GetCurrentOutputLevelInVolt() * 1000;
            }
            catch (Exception)
            {
                return 9E36;
            }
        }
        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator whatever the regional settings, so
        /// 0.8 is sent as "0.8". The getter below parses with the same culture.
        /// </summary>
        public void SetOutputLevelInVolt(double dLevel)
        {
            WriteCmd(@":SOURce:VOLTage:AMPLitude 'M1.DataOut1'," + dLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Wait();
        }
        public double GetCurrentOutputLevelInVolt()
        {
            return (double.Parse(Query(@":SOURce:VOLTage:AMPLitude? 'M1.DataOut1'"), System.Globalization.CultureInfo.InvariantCulture));
        }
        public void SetClockOutputLevel(double dLevel)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentClockOutputLevel()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The rate is written as the frequency of the clock generator 'M1.ClkGen', and GetDataRate
        /// reads the same setting back.
        /// </summary>
        public void SetDataRate(double dDataRate)
        {
            WriteCmd(@":SOURce:FREQuency 'M1.ClkGen'," + dDataRate.ToString());
            Wait();
        }
        public double GetDataRate()
        {
            return (double.Parse(Query(@":SOURce:FREQuency? 'M1.ClkGen'")));
        }
        public void SetPPM(double dPPM)
        {
            throw new NotImplementedException();
        }
        public void SetCommonModeOffset(double dOffset)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentCommonModeOffset()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Sends no command and changes no state.
        /// </summary>
        public void FinalizeSetting()
        {
        }
        /// <summary>
        /// Switches SSC locking on 'M1.ClkGen' and then blocks for 10 s before Wait.
        /// </summary>
        public void EnableSSC(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:SSCLocking:STATe 'M1.ClkGen',1");
            else
                WriteCmd(@":SOURce:SSCLocking:STATe 'M1.ClkGen',0");
            Thread.Sleep(10 * 1000);
            Wait();
        }
        public void SetSSCFrequency(double dFrequency)
        {
            WriteCmd(@":SOURce:SSCLocking:FREQuency 'M1.ClkGen'," + dFrequency.ToString());
            Wait();
        }
        /// <summary>
        /// The sign is dropped first. Magnitudes above 1 are taken as ppm and converted to percent
        /// by ×100/1e6, so 5000 ppm sends 0.5. Values of 1 or less are sent as given.
        /// </summary>
        public void SetSSCDeviation(double dPPM)
        {
            dPPM = Math.Abs(dPPM);
            if (dPPM > 1)
            {
                dPPM = dPPM * 100 / 1e6;
            }
            WriteCmd(@":SOURce:SSCLocking:DEViation:VALue 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        /// <summary>
        /// Converts the percent reply back to ppm, so 0.5 returns 5000.
        /// </summary>
        public double GetSSCDeviation()
        {
            return (double.Parse(Query(@":SOURce:SSCLocking:DEViation:VALue? 'M1.ClkGen'")) * 1e6 / 100);
        }
        /// <summary>
        /// Uses a threshold of 0.705 instead of 1: 3000 ppm becomes 0.3, while 0.5 is sent
        /// unchanged as 0.5.
        /// </summary>
        public void SetSSCUpDeviation(double dPPM)
        {
            dPPM = Math.Abs(dPPM);
            if (dPPM > 0.705)
            {
                dPPM = dPPM * 100 / 1e6;
            }
            WriteCmd(@":SOURce:SSCLocking:DEViation:UP 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        public double GetSSCUpDeviation()
        {
            return (double.Parse(Query(@":SOURce:SSCLocking:DEViation:UP? 'M1.ClkGen'")) * 1e6 / 100);
        }
        /// <summary>
        /// Above 0.705 the converted value is negated, so 4000 sends -0.4. A magnitude of 0.705 or
        /// less is sent as its positive absolute value.
        /// </summary>
        public void SetSSCDownDeviation(double dPPM)
        {
            dPPM = Math.Abs(dPPM);
            if (dPPM > 0.705)
            {
                dPPM = -dPPM * 100 / 1e6;
            }
            WriteCmd(@":SOURce:SSCLocking:DEViation:DOWN 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        /// <summary>
        /// Percent to ppm, so a reply of -0.4 returns -4000.
        /// </summary>
        public double GetSSCDownDeviation()
        {
            return (double.Parse(Query(@":SOURce:SSCLocking:DEViation:DOWN? 'M1.ClkGen'")) * 1e6 / 100);
        }
        /// <summary>
        /// Switches SSC to asymmetric first. Up is set to the offset and down to offset minus
        /// deviation: offset 1000 and deviation 5000 send up 0.1 and, from -4000, down -0.4.
        /// </summary>
        public void SetSSCOffset(double dOffsetPPM, double dDeviationPPM)
        {
            SetSSCType("ASYMmetric");
            double dUp = dOffsetPPM;
            double dDown = dOffsetPPM - dDeviationPPM;
            SetSSCUpDeviation(dUp);
            SetSSCDownDeviation(dDown);
        }
        /// <summary>
        /// Reading also writes the SSC type as asymmetric, so calling this getter changes the
        /// instrument state; it returns the up deviation in ppm.
        /// </summary>
        public double GetSSCOffset()
        {
            SetSSCType("ASYMmetric");
            return GetSSCUpDeviation();
        }
        /// <summary>
        /// Only the exact, case-sensitive "TRI" first loads Factory/Triangular.txt as the shape.
        /// Every value, TRI included, is then sent unquoted as the profile.
        /// </summary>
        public void SetSSCShape(string strShape)
        {
            if (strShape == @"TRI")
            {
                WriteCmd(@":SOURce:SSCLocking:SHAPe 'M1.ClkGen','Factory/Triangular.txt'");
                Query(@":SYST:ERR?");
            }
            WriteCmd(@":SOURce:SSCLocking:PROFile 'M1.ClkGen'," + strShape);
            Wait();
        }
        /// <summary>
        /// The profile is set to ARB before the file is chosen. Every ".txt" in the name is removed
        /// and one is appended, so "ssc" and "ssc.txt" both select Shared/ssc.txt.
        /// </summary>
        public void SetArbitrarySSCShapeFile(string strFilename)
        {
            SetSSCShape("ARB");
            WriteCmd(@":SOURce:SSCLocking:SHAPe 'M1.ClkGen','Shared/" + strFilename.Replace(".txt", "") + ".txt'");
            Wait();
        }
        public void SetSSCType(string strType)
        {
            WriteCmd(@":SOURce:SSCLocking:TYPE 'M1.ClkGen'," + strType);
            Wait();
        }
        public void InjectError(int iErrorCount)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentPreShoot()
        {
            throw new NotImplementedException();
        }
        public void SetPreShoot(double dPreshootInPercent)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentDeEmphasis()
        {
            throw new NotImplementedException();
        }
        public void SetDeEmphasis(double deEmpinPercent)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentPreShootInDB()
        {
            throw new NotImplementedException();
        }
        public void SetPreShootInDB(double dPreshootInDB)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentDeEmphasisInDB()
        {
            throw new NotImplementedException();
        }
        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
            throw new NotImplementedException();
        }
        public void SetClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }
        public void TrackEDPattern(bool bTrack)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Writes the same SSC locking STATe command on 'M1.ClkGen' as EnableSSC, but without its
        /// 10 s sleep.
        /// </summary>
        public void TurnOnClock(bool bOn)
        {
            if (bOn)
                WriteCmd(@":SOURce:SSCLocking:STATe 'M1.ClkGen',1");
            else
                WriteCmd(@":SOURce:SSCLocking:STATe 'M1.ClkGen',0");
            Wait();
        }
        public void TurnOnData(bool bOn)
        {
            if (bOn)
                WriteCmd(@":OUTPut:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":OUTPut:STATe 'M1.DataOut1',0");
            Wait();
        }
        /// <summary>
        /// True when the reply contains the character 1 anywhere, so the check is a substring test,
        /// not an exact comparison.
        /// </summary>
        public bool GetDataOutputState()
        {
            if (Query(@":OUTPut:STATe? 'M1.DataOut1'").Contains("1"))
                return (true);
            else return (false);
        }
        public void TurnOnGlobal(bool bOn)
        {
            if (bOn)
                WriteCmd(@":OUTP:GLOB 'M1.System', ON");
            else
                WriteCmd(@":OUTP:GLOB 'M1.System', OFF");
            Wait();
        }
        /// <summary>
        /// Order is clock, then data, then the global output on 'M1.System'; each step ends with
        /// its own Wait.
        /// </summary>
        public void TurnOnOuputAll(bool bOn)
        {
            TurnOnClock(bOn);
            TurnOnData(bOn);
            TurnOnGlobal(bOn);
        }
        public void SetBuj(double dBuj)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentBuj()
        {
            throw new NotImplementedException();
        }
        public void SetBujInUI(double dBuj)
        {
            throw new NotImplementedException();
        }
        public double GetCurrentBujInUI()
        {
            throw new NotImplementedException();
        }
        public void SetChannel(int channel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Coupling changes only while the data output is off. If the output is on, the call writes
        /// nothing and reports nothing.
        /// </summary>
        public void bEnableACCoupling(bool bEnable)
        {
            if (!GetDataOutputState())
            {
                if (bEnable)
                    WriteCmd(@":OUTPut:COUPling 'M1.DataOut1',AC");
                else
                    WriteCmd(@":OUTPut:COUPling 'M1.DataOut1',DC");
                Wait();
            }
        }
        /// <summary>
        /// Module M3 is reconfigured only when its reply is not exactly "INT"; each call re-queries
        /// and, after a change, blocks for 10 s before reading the error queue.
        /// </summary>
        public void ConfigAWGToInterferenceMode()
        {
            if (Query(@":MEMory:CONFigure? 'M3'") != "INT")
            {
                WriteCmd(@":MEMory:CONFigure 'M3', INTerference");
                Thread.Sleep(10 * 1000);
                Query(@":SYST:ERR?");
            }
        }
        /// <summary>
        /// Same check-then-switch as above, comparing with "MOD"; a change also costs a 10 s sleep.
        /// </summary>
        public void ConfigAWGToModulatedandInterferenceMode()
        {
            if (Query(@":MEMory:CONFigure? 'M3'") != "MOD")
            {
                WriteCmd(@":MEMory:CONFigure 'M3', MOD");
                Thread.Sleep(10 * 1000);
                Query(@":SYST:ERR?");
            }
        }
        /// <summary>
        /// The target is built from identifier and channel, so ("M3","2") gives 'M3.DataOut2'. The
        /// state is written before the tone mode is set to COMMon, and each write is followed by
        /// *OPC? and an error query.
        /// </summary>
        public void EnableACCM(string strIdentifier, string strChannel, bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:INTerference:SINusoidal:STATe2 '" + strIdentifier + ".DataOut" + strChannel + "',1");
            else
                WriteCmd(@":SOURce:INTerference:SINusoidal:STATe2 '" + strIdentifier + ".DataOut" + strChannel + "',0");
            Query("*OPC?");
            Query(@":SYST:ERR?");
            WriteCmd(@":SOURce:INTerference:SINusoidal:TONemode2 '" + strIdentifier + ".DataOut" + strChannel + "',COMMon");
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        /// <summary>
        /// "12", "14" and "34" map to the named couplings, null or empty maps to NONe, and any
        /// other value is sent unchanged, such as "NONe".
        /// </summary>
        public void SetAWGChannelCoupling(string strIdentifier, string strChannel, string strCoupledChannels)
        {
            switch (strCoupledChannels)
            {
                case "12":
                    strCoupledChannels = "ONETwo";
                    break;
                case "14":
                    strCoupledChannels = "ONEFour";
                    break;
                case "34":
                    strCoupledChannels = "THReeandfour";
                    break;
                default:
                    if (string.IsNullOrEmpty(strCoupledChannels))
                        strCoupledChannels = "NONe";
                    break;
            }
            WriteCmd(@":SOUR:MEM:CONF:COUP '" + strIdentifier + ".DataOut" + strChannel + "'," + strCoupledChannels);
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public void TurnOnAWGChannelOuput(string strIdentifier, string strChannel, bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":OUTPut:STATe '" + strIdentifier + ".DataOut" + strChannel + "',1");
            else
                WriteCmd(@":OUTPut:STATe '" + strIdentifier + ".DataOut" + strChannel + "',0");
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        /// <summary>
        /// Frequency and amplitude use the same identifier-plus-channel target as EnableACCM, with
        /// the value formatted under the current culture.
        /// </summary>
        public void SetAWGACCMFrequency(string strIdentifier, string strChannel, double dFrequency)
        {
            WriteCmd(@":SOURce:INTerference:SINusoidal:FREQuency2 '" + strIdentifier + ".DataOut" + strChannel + "'," + dFrequency.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public void SetAWGACCMAmplitude(string strIdentifier, string strChannel, double dSjpp)
        {
            WriteCmd(@":SOURce:INTerference:SINusoidal:AMPLitude2 '" + strIdentifier + ".DataOut" + strChannel + "'," + dSjpp.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public double GetAWGACCMAmplitude(string strIdentifier, string strChannel)
        {
            return (double.Parse(Query(@":SOURce:INTerference:SINusoidal:AMPLitude2? '" + strIdentifier + ".DataOut" + strChannel + "'")));
        }
        /// <summary>
        /// Modulated-clock commands all target 'M3.DataOut1', whatever InterferenceModule holds.
        /// Switching the state blocks for 15 s before *OPC?.
        /// </summary>
        public void EnableModulatedClock(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":SOURce:MODulated:CLOCk:STATe 'M3.DataOut1',1");
            else
                WriteCmd(@":SOURce:MODulated:CLOCk:STATe 'M3.DataOut1',0");
            Thread.Sleep(15 * 1000);
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public void SetModulatedClockShape(string strShape)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:SHAPe 'M3.DataOut1'," + strShape);
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public string GetModulatedClockShape()
        {
            return (Query(@":SOURce:MODulated:CLOCk:SHAPe? 'M3.DataOut1'"));
        }
        /// <summary>
        /// This setter reads only the error queue and does not poll *OPC?, unlike the deviation
        /// setter below.
        /// </summary>
        public void SetModulatedClockSSCFrequency(double dFrequency)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:SSCFrequency 'M3.DataOut1'," + dFrequency.ToString());
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClockSSCFrequency()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:SSCFrequency? 'M3.DataOut1'")));
        }
        public void SetModulatedClockSSCDeviation(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:DEViation 'M3.DataOut1'," + dppm.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClockSSCDeviation()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:DEViation? 'M3.DataOut1'")));
        }
        public void SetModulatedClockMinSSCDeviation(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:MINDeviation 'M3.DataOut1'," + dppm.ToString());
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClockMinSSCDeviation()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:MINDeviation? 'M3.DataOut1'")));
        }
        /// <summary>
        /// Blocks 10 s after writing INTDeviation; the overshoot setter blocks 15 s, and the DELTa1
        /// and DELTa2 setters 10 s each.
        /// </summary>
        public void SetModulatedClockInitialSSCDeviation(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:INTDeviation 'M3.DataOut1'," + dppm.ToString());
            Thread.Sleep(10 * 1000);
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClockInitialSSCDeviation()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:INTDeviation? 'M3.DataOut1'")));
        }
        public void SetModulatedClockOvershoot(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:OVERshoot 'M3.DataOut1'," + dppm.ToString());
            Thread.Sleep(15 * 1000);
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClockOvershoot()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:OVERshoot? 'M3.DataOut1'")));
        }
        /// <summary>
        /// Writes DELTa1, while SetModulatedClock1000ns writes DELTa2. Each value is sent as given,
        /// with no unit conversion.
        /// </summary>
        public void SetModulatedClock200ns(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:DELTa1 'M3.DataOut1'," + dppm.ToString());
            Thread.Sleep(10 * 1000);
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClock200ns()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:DELTa1? 'M3.DataOut1'")));
        }
        public void SetModulatedClock1000ns(double dppm)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:DELTa2 'M3.DataOut1'," + dppm.ToString());
            Thread.Sleep(10 * 1000);
            Query(@":SYST:ERR?");
        }
        public double GetModulatedClock1000ns()
        {
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:DELTa2? 'M3.DataOut1'")));
        }
        /// <summary>
        /// Synthesizer settings act on the trigger subsystem of 'M1.ClkGen'; strSource and strMHz
        /// are sent unquoted exactly as given.
        /// </summary>
        public void SetSynthesizerSource(string strSource)
        {
            WriteCmd(@":TRIGger:SOURce 'M1.ClkGen'," + strSource);
            Query(@":SYST:ERR?");
        }
        public string GetSynthesizerSourceType()
        {
            return (Query(@":TRIGger:SOURce? 'M1.ClkGen'"));
        }
        public void SetSynthesizerBandwidth(string strMHz)
        {
            WriteCmd(@":TRIGger:CMULtiplier:LBWidth 'M1.ClkGen'," + strMHz);
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public string GetSynthesizerBandwidth()
        {
            return (Query(@":TRIGger:CMULtiplier:LBWidth? 'M1.ClkGen'"));
        }
        /// <summary>
        /// Multiplier and reference frequency are each followed by *OPC? and an error query; their
        /// getters parse the reply with double.Parse.
        /// </summary>
        public void SetSynthesizerMultiplier(double dValue)
        {
            WriteCmd(@":TRIGger:CMULtiplier:FREQuency:MULTiplier 'M1.ClkGen'," + dValue.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public double GetSynthesizerMultiplier()
        {
            return (double.Parse(Query(@":TRIGger:CMULtiplier:FREQuency:MULTiplier? 'M1.ClkGen'")));
        }
        public void SetSynthesizerReferenceFrequency(double dValue)
        {
            WriteCmd(@":TRIGger:CMULtiplier:FREQuency 'M1.ClkGen'," + dValue.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public double GetSynthesizerReferenceFrequency()
        {
            return (double.Parse(Query(@":TRIGger:CMULtiplier:FREQuency? 'M1.ClkGen'")));
        }
        public string GetModulatedSegmentNumber()
        {
            return (Query(@":SOURce:MODulated:CLOCk:SEGMent? 'M3.DataOut1'"));
        }
        /// <summary>
        /// Advances the modulated-clock segment and waits on *OPC? without reading the error queue.
        /// </summary>
        public void SetModulatedForceEvent()
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:EVENt:ADVance 'M3.DataOut1'");
            Query("*OPC?");
        }
        /// <summary>
        /// channelNo is inserted into the target, so 2 gives 'M3.DataOut2'. The write is followed
        /// by a 10 s sleep and an error query.
        /// </summary>
        public void EnableAWGOutputOn(int channelNo, bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":OUTPut:STATe 'M3.DataOut" + channelNo.ToString() + "'" + ",1");
            else
                WriteCmd(@":OUTPut:STATe 'M3.DataOut" + channelNo.ToString() + "'" + ",0");
            Thread.Sleep(10 * 1000);
            Query(@":SYST:ERR?");
        }
        public void SetCarrierFreqOfModulatedRefClock(double dFreq)
        {
            WriteCmd(@":SOURce:MODulated:CLOCk:CFRequency 'M3.DataOut1'," + dFreq.ToString());
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        public double GetCarrierFreqOfModulatedRefClock()
        {
            // The query reads from 'M3.DataOut1', the same target the setter writes to.
            return (double.Parse(Query(@":SOURce:MODulated:CLOCk:CFRequency? 'M3.DataOut1'")));
        }
        /// <summary>
        /// Error insertion applies to 'M1.DataOut1'; each write is followed by *OPC? and an error
        /// query.
        /// </summary>
        public void EnableErrorInsertion(bool bEnable)
        {
            if (bEnable)
                WriteCmd(@":OUTPut:EINSertion:STATe 'M1.DataOut1',1");
            else
                WriteCmd(@":OUTPut:EINSertion:STATe 'M1.DataOut1',0");
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        /// <summary>
        /// strMode is sent unquoted exactly as given.
        /// </summary>
        public void ErrorInsertionMode(string strMode)
        {
            WriteCmd(@":OUTPut:EINSertion:MODE 'M1.DataOut1'," + strMode);
            Query("*OPC?");
            Query(@":SYST:ERR?");
        }
        /// <summary>
        /// Sends ONCE to insert a single error and then polls *OPC?, without reading the error
        /// queue.
        /// </summary>
        public void InsertSingleBitError()
        {
            WriteCmd(@":OUTPut:EINSertion:ONCE 'M1.DataOut1'");
            Query("*OPC?");
        }
    }

}
