/*
 * Drives a pattern generator instrument with SCPI-style text commands sent through the base
 * Equipment class's WriteCmd and Query, and implements the IBertScope and IGenericIO contracts.
 * Most setters write one command to a fixed module port ('M1.DataOut1', 'M1.ClkGen' or
 * 'M3.DataOut1'). They then either call Wait or read *OPC? and the :SYST:ERR? queue, discarding
 * both replies. Getters query the same path and parse the reply as a double. Unit-converting
 * wrappers for thousandths of a UI, millivolts and ppm sit on top of the raw setters and getters.
 * Several steps add fixed Thread.Sleep pauses of 10 to 20 seconds, and many interface members
 * throw NotImplementedException.
 */
using System;

using AppFrameWork.TestEquipmentObj;


namespace EquipmentLib
{
    /// <summary>
    /// The class holds no fields, so every getter reports what the instrument returns at the time
    /// of the query, not a cached value.
    /// </summary>
    public class BertJEquipment : AppFrameWork.TestEquipmentObj.Equipment,AppFrameWork.IBertScope, AppFrameWork.IGenericIO
    {
        public override string GetEquipmentTypeName()
        {
            return "BertjEquipment";
        }

        public override void DefaultSetup()
        {
            // Resets the instrument, then pauses 20 s before Wait, so DefaultSetup blocks the
            // caller for at least that long.
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(20000);
            Wait();
        }

        public void LoadPatternFile(string strFile)
        {
            try
            {
                bool bPatternSet = false;
                string strPath = strFile;

                // A name with neither kind of slash is treated as bare and placed under the
                // application's user-pattern folder. Only bare names are checked for the PRBS and
                // PRTS keywords. A name with a slash is used unchanged as the file path.
                if (!strFile.Contains("\\") && !strFile.Contains("/"))
                {
                    strPath = "C:\\\\UserPatterns\\\\" + AppFrameWork.FWAppObj.GetAppName() + "\\\\" + strFile;

                    if (strFile.ToUpper().StartsWith("PRBS"))
                    {
                        bool bIsNumber = true;
                        try
                        {
                            // The parse only tests that the text after PRBS, with all spaces
                            // removed, is an integer. "PRBS 31" gives "31" and succeeds, while
                            // "PRBS7.txt" fails and falls through to a recall of a file with that
                            // name.
                            int.Parse(strFile.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                        }
                        catch (Exception)
                        {
                            bIsNumber = false;
                        }
                        if (bIsNumber)
                        {
                            // For "prbs15" the command carries '2^15-1' as the sequence for
                            // M1.DataOut1.
                            string strOrder = strFile.ToUpper().Replace("PRBS", "").Trim();
                            WriteCmd(":DATA:SEQ:SET 'M1.DataOut1',PRBS,'2^" + strOrder + "-1'\r\n");
                            Wait();
                            bPatternSet = true;
                        }
                    }
                    else if (strFile.ToUpper().StartsWith("PRTS"))
                    {
                        bool bIsNumber = true;
                        try
                        {
                            int.Parse(strFile.ToUpper().Replace("PRTS", "").Replace(" ", ""));
                        }
                        catch (Exception)
                        {
                            bIsNumber = false;
                        }
                        if (bIsNumber)
                        {
                            // For "PRTS5" the pattern type becomes PRTS with positive logic and a
                            // PAM3 PRTS length of 5.
                            string strLength = strFile.ToUpper().Replace("PRTS", "").Trim();
                            WriteCmd(":SOURce:PATTern:TYPE PRTS");
                            WriteCmd(":SOURce:PATTern:LOGic POS");
                            WriteCmd(":SOURce:PATTern:PAM3:PRTS:LENGth " + strLength);
                            bPatternSet = true;
                        }
                    }
                }

                // Reached for any name that did not select a PRBS or PRTS pattern, including every
                // path with a slash; the file is then recalled as TXT from strPath.
                if (!bPatternSet)
                {
                    WriteCmd(":SOURce:PATTern:TYPE DATA");
                    WriteCmd(":SYSTem:MMEMory:PATTern:RECall \"" + strPath + "\", TXT");
                }

                // The error-queue reply is read and discarded, and the data output is then
                // switched on whichever pattern was chosen.
                Query("SYST:ERR?");
                TurnOnData(true);
            }
            catch (AppFrameWork.AppFrameworkException ae)
            {
                // Framework exceptions are rethrown as a new AppFrameworkException carrying only
                // the message, so the original stack trace does not travel with it; other
                // exceptions are rethrown unchanged.
                throw new AppFrameWork.AppFrameworkException(ae.Message);
            }
            catch (Exception)
            {
                throw;
            }
        }



        public void SetSjFrequency(double dSjFrequency)
        {
           // Sets the frequency of high-frequency periodic jitter tone 1 on M1.DataOut1; tone 2
           // and the low-frequency path below follow the same command pattern.
           WriteCmd(":SOURce:JITTer:HFRequency:PERiodic1:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
 
        }

        public void SetSj2Frequency(double dSjFrequency)
        {
            WriteCmd(":SOURce:JITTer:HFRequency:PERiodic2:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
        }
        public void SetLFSjFrequency(double dSjFrequency) 
        {
            WriteCmd(":SOURce:JITTer:LFRequency:PERiodic1:FREQuency 'M1.DataOut1'," + dSjFrequency.ToString());
            Wait();
        }

        public double GetCurrentSjFrequency()
        {
            string strValue = Query(":SOURce:JITTer:HFRequency:PERiodic1:FREQuency? 'M1.DataOut1'");
            // double.Parse throws if the reply is not numeric; unlike GetCurrentOutputLevel, no
            // fallback value is returned here.
            return double.Parse(strValue);
        }

        public double GetCurrentSj2Frequency()
        {
            string strValue = Query(":SOURce:JITTer:HFRequency:PERiodic2:FREQuency? 'M1.DataOut1'");
            return double.Parse(strValue);
        }
        public double GetCurrentLFSjFrequency()
        {
            string strValue = Query(":SOURce:JITTer:LFRequency:PERiodic1:FREQuency? 'M1.DataOut1'");
            return double.Parse(strValue);
        }
        public void SetPMSjFrequency(double dSjFrequency) 
        {
            // This member and the phase-modulation, external-jitter, interference and other
            // members below that contain only a throw raise NotImplementedException on every call.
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

        public void EnableSj(bool bEnable) 
        {
            // State 1 enables and state 0 disables tone 1 of the high-frequency periodic jitter.
            if (bEnable) WriteCmd(":SOURce:JITTer:HFRequency:PERiodic1:STATe 'M1.DataOut1',1");
            else WriteCmd(":SOURce:JITTer:HFRequency:PERiodic1:STATe 'M1.DataOut1',0");
            Wait();
        }

        public void SetSj(double dSj)
        {
            // The argument is in thousandths of a UI, so 150 becomes 0.15 UI. GetCurrentSj
            // multiplies back, so a reading of 0.15 UI is returned as 150.
            SetSjInUI(dSj / 1000.0);
        }

        public double GetCurrentSj()
        {
            return GetCurrentSjInUI() * 1000.0;
        }
        public void SetSjInUI(double dSj) 
        {
            // Writing an amplitude enables the tone first, so a later EnableSj(false) is needed to
            // switch it off again.
            EnableSj(true);
            WriteCmd(":SOURce:JITTer:HFRequency:PERiodic1:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();

        }

        public double GetCurrentSjInUI() 
        {
            string strValue = Query(":SOURce:JITTer:HFRequency:PERiodic1:AMPLitude? 'M1.DataOut1'");
            return double.Parse(strValue);
        }

        public void EnableSj2(bool bEnable) 
        {
            if (bEnable) WriteCmd(":SOURce:JITTer:HFRequency:PERiodic2:STATe 'M1.DataOut1',1");
            else WriteCmd(":SOURce:JITTer:HFRequency:PERiodic2:STATe 'M1.DataOut1',0");
            Wait();

        }

        public void SetSj2(double dSj)
        {
            // Uses the same thousandths-of-UI conversion as SetSj, applied to tone 2, and
            // SetSj2InUI enables tone 2 before writing.
            SetSj2InUI(dSj / 1000.0);
        }

        public double GetCurrentSj2()
        {
            return GetCurrentSj2InUI() * 1000.0;
        }
        public void SetSj2InUI(double dSj) 
        {
            EnableSj2(true);
            WriteCmd(":SOURce:JITTer:HFRequency:PERiodic2:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();
        }

        public double GetCurrentSj2InUI() 
        {
            string strValue = Query(":SOURce:JITTer:HFRequency:PERiodic2:AMPLitude? 'M1.DataOut1'");
            return double.Parse(strValue);

        }
        public void EnableLFSj(bool bEnable) 
        {
            if (bEnable) WriteCmd(":SOURce:JITTer:LFRequency:PERiodic1:STATe 'M1.DataOut1',1");
            else WriteCmd(":SOURce:JITTer:LFRequency:PERiodic1:STATe 'M1.DataOut1',0");
            Wait();

        }
        public void SetLFSj(double dSj)
        {
            // Uses the same conversion for low-frequency periodic jitter: 50 becomes 0.05 UI, and
            // the path is enabled before the amplitude is written.
            SetLFSjInUI(dSj / 1000.0);
        }


        public double GetCurrentLFSj()
        {
            return GetCurrentLFSjInUI() * 1000.0;
        }
        public void SetLFSjInUI(double dSj)
        {
            EnableLFSj(true);
            WriteCmd(":SOURce:JITTer:LFRequency:PERiodic1:AMPLitude 'M1.DataOut1'," + dSj.ToString());
            Wait();
        }

        public double GetCurrentLFSjInUI()
        {
            string strValue = Query(":SOURce:JITTer:LFRequency:PERiodic1:AMPLitude? 'M1.DataOut1'");
            return double.Parse(strValue);
        }
        public void EnableRj(bool bEnable) 
        {
            if (bEnable) WriteCmd(":SOURce:JITTer:HFRequency:RANDom:STATe 'M1.DataOut1',1");
            else WriteCmd(":SOURce:JITTer:HFRequency:RANDom:STATe 'M1.DataOut1',0");
            Wait();

        }

        public void SetRj(double dRj)
        {
            // Random jitter uses the same scaling: 10 becomes 0.01 UI, and SetRjInUI enables
            // random jitter before writing the amplitude.
            SetRjInUI(dRj / 1000.0);
        }

        public double GetCurrentRj()
        {
            return GetCurrentRjInUI() * 1000.0;
        }
        public void SetRjInUI(double dRj)
        {
            EnableRj(true);
            WriteCmd(":SOURce:JITTer:HFRequency:RANDom:AMPLitude 'M1.DataOut1'," + dRj.ToString());
            Wait();
        }


        public double GetCurrentRjInUI() 
        {
            string strValue = Query(":SOURce:JITTer:HFRequency:RANDom:AMPLitude? 'M1.DataOut1'");
            return double.Parse(strValue);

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
        /// The level is given in millivolts. Any failure in setting it is passed on to the caller.
        /// </summary>
        public void SetOutputLevel(double dLevel) 
        {
            try
            {
                // Converts millivolts to volts, so 800 becomes 0.8.
                SetOutputLevelInVolt(dLevel / 1000.0);
            }
            catch (Exception ae)
            {
                throw;

            }
        }
        public double GetCurrentOutputLevel()
        {
            try
            {
                // Any failure, including a reply that does not parse, returns 9E36 instead of
                // throwing, so callers must check for that value rather than catch an exception.
                return GetCurrentOutputLevelInVolt() * 1000.0;
            }
            catch (Exception ae)
            {
                return 9E36;
            }

        }
        public void SetOutputLevelInVolt(double dLevel) 
        {
            // InvariantCulture keeps '.' as the decimal separator whatever the host locale, and
            // the getter parses with the same culture.
            WriteCmd(":SOURce:VOLTage:AMPLitude 'M1.DataOut1'," + dLevel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Wait();

        }

        public double GetCurrentOutputLevelInVolt() 
        {

            string strValue = Query(":SOURce:VOLTage:AMPLitude? 'M1.DataOut1'");
            return double.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture);

        }
        public void SetClockOutputLevel(double dLevel) 
        {
            throw new NotImplementedException();

        }
        public double GetCurrentClockOutputLevel() 
        {
            throw new NotImplementedException();
        }

        public void SetDataRate(double dDataRate) 
        {
            // The data rate is written as the frequency of the M1.ClkGen module.
            WriteCmd(":SOURce:FREQuency 'M1.ClkGen'," + dDataRate.ToString());
            Wait();
        }

        public double GetDataRate() 
        {
            string strValue = Query(":SOURce:FREQuency? 'M1.ClkGen'");
            return double.Parse(strValue);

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
        /// The method is empty, so calling it sends nothing to the instrument.
        /// </summary>
        public void FinalizeSetting() 
        {
        }
        public void EnableSSC(bool bEnable) 
        {
            if (bEnable) WriteCmd(":SOURce:SSCLocking:STATe 'M1.ClkGen',1");
            else WriteCmd(":SOURce:SSCLocking:STATe 'M1.ClkGen',0");
            // A fixed 10 s pause follows each SSC state change, before Wait.
            System.Threading.Thread.Sleep(10000);
            Wait();

        }
        public void SetSSCFrequency(double dFrequency) 
        {
            WriteCmd(":SOURce:SSCLocking:FREQuency 'M1.ClkGen'," + dFrequency.ToString());
            Wait();
        }

   
        //Using ppm unit to set SSC deviation
        public void SetSSCDeviation(double dPPM) 
        {
            dPPM = Math.Abs(dPPM);
            // The sign is dropped first. Values above 1.0 are read as ppm and converted to
            // percent: 5000 ppm gives 5000*100/1e6 = 0.5. Values of 1.0 or less are sent
            // unchanged, as if already in percent.
            if (dPPM > 1.0) dPPM = dPPM*100/1000000.0;
            WriteCmd(":SOURce:SSCLocking:DEViation:VALue 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        public double GetSSCDeviation() 
        {
            // Converts the percent reply back to ppm, so 0.5 reads as 0.5*1e6/100 = 5000.
            return double.Parse(Query(":SOURce:SSCLocking:DEViation:VALue? 'M1.ClkGen'"))*1000000.0/100.0;
        }
        public void SetSSCUpDeviation(double dPPM) 
        {
            dPPM = Math.Abs(dPPM);
            // The threshold here is 0.705, not 1.0: 3000 ppm becomes 0.3, while 0.5 is sent
            // unchanged.
            if(dPPM>0.705) dPPM = dPPM * 100 / 1000000.0;
            WriteCmd(":SOURce:SSCLocking:DEViation:UP 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        public double GetSSCUpDeviation() 
        {
            return double.Parse(Query(":SOURce:SSCLocking:DEViation:UP? 'M1.ClkGen'")) * 1000000.0 / 100.0;
        }
        public void SetSSCDownDeviation(double dPPM) 
        {
            dPPM = Math.Abs(dPPM);
            // After Math.Abs the converted value is negated, so both 3000 and -3000 become -0.3.
            // Values at or below 0.705 are sent unchanged and positive.
            if (dPPM > 0.705) dPPM = -dPPM * 100 / 1000000.0;
            WriteCmd(":SOURce:SSCLocking:DEViation:DOWN 'M1.ClkGen'," + dPPM.ToString());
            Wait();
        }
        public double GetSSCDownDeviation() 
        {
            // Uses the same percent-to-ppm scaling as the other SSC getters, so a reply of -0.3
            // reads as -3000.
            return double.Parse(Query(":SOURce:SSCLocking:DEViation:DOWN? 'M1.ClkGen'")) * 1000000.0 / 100.0;
        }
        public void SetSSCOffset(double dOffsetPPM, double dDeviationPPM) 
        {
            // Switches to asymmetric SSC, then writes up = offset and down = offset - deviation.
            // With offset 1000 and deviation 5000, up 1000 becomes 0.1 and down -4000 becomes
            // -0.4.
            SetSSCType("ASYMmetric");
            double dUp = dOffsetPPM;
            double dDown = dOffsetPPM - dDeviationPPM;
            SetSSCUpDeviation(dUp);
            SetSSCDownDeviation(dDown);
        }

        public double GetSSCOffset() 
        {
            // Reading the offset also writes the SSC type as asymmetric, so this getter changes
            // instrument state.
            SetSSCType("ASYMmetric");
            return GetSSCUpDeviation();
        }
        public void SetSSCShape(string strShape) 
        {
            // Only the exact string "TRI" loads the factory triangular shape file first; the
            // profile command follows in every case, with strShape sent as given.
            if (strShape == "TRI")
            {
                WriteCmd(":SOURce:SSCLocking:SHAPe 'M1.ClkGen','Factory/Triangular.txt'");
                Query(":SYST:ERR?");
            }            
            WriteCmd(":SOURce:SSCLocking:PROFile 'M1.ClkGen'," + strShape);
            Wait(); 
        }
        public void SetArbitrarySSCShapeFile(string strFilename) 
        {
            SetSSCShape("ARB");
            // Every ".txt" is removed from the name and one is appended, so "ssc" and "ssc.txt"
            // both load Shared/ssc.txt.
            WriteCmd(":SOURce:SSCLocking:SHAPe 'M1.ClkGen','Shared/" + strFilename.Replace(".txt","") + ".txt'");
            Wait();
        }
        public void SetSSCType(string strType) 
        {
            WriteCmd(":SOURce:SSCLocking:TYPE 'M1.ClkGen'," + strType);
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
        /// <summary>
        /// Pre-Shoot in % of full swing range
        /// </summary>
        /// <param name="dPreshootInPercent"></param>
        public void SetPreShoot(double dPreshootInPercent) 
        {
            throw new NotImplementedException(); 
        }
        public double GetCurrentDeEmphasis() 
        {
            throw new NotImplementedException();

        }
        /// <summary>
        /// De-Emphasis level in % of full swing range
        /// </summary>
        /// <param name="deEmpinPercent"></param>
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
        public void TurnOnClock(bool bOn) 
        {
            // Writes the SSC locking state of M1.ClkGen, the same command EnableSSC sends, but
            // without its 10 s pause.
            if (bOn) WriteCmd(":SOURce:SSCLocking:STATe 'M1.ClkGen',1");
            else WriteCmd(":SOURce:SSCLocking:STATe 'M1.ClkGen',0");
            Wait();
        }
        /// <summary>
        /// Turn on or off the data output
        /// </summary>
        /// <param name="bOn"></param>
        public void TurnOnData(bool bOn) 
        {
            if (bOn)
            {
                WriteCmd(":OUTPut:STATe 'M1.DataOut1',1");
            }
            else 
            {
                WriteCmd(":OUTPut:STATe 'M1.DataOut1',0");
            }
            Wait();
        }

        public bool GetDataOutputState() 
        {
            string strValue = Query(":OUTPut:STATe? 'M1.DataOut1'");
            // Any reply that contains the character 1 counts as on.
            if (strValue.Contains("1")) return true;
            return false;
        }

        public void TurnOnGlobal(bool bOn) 
        {
            if (bOn) WriteCmd(":OUTP:GLOB 'M1.System', ON");
            else WriteCmd(":OUTP:GLOB 'M1.System', OFF");
            Wait();
        }

        public void TurnOnOuputAll(bool bOn) 
        {
            // The order is clock, then data, then global output, whether turning on or off.
            TurnOnClock( bOn);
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

        public void bEnableACCoupling(bool bEnable)
        {
            // Coupling changes only while the data output is off; if the output is on, the call
            // returns without writing anything.
            if (!GetDataOutputState()) 
            {
                if (bEnable) WriteCmd(":OUTPut:COUPling 'M1.DataOut1',AC");
                else WriteCmd(":OUTPut:COUPling 'M1.DataOut1',DC");
                Wait();
            }         

        }


        #region AWG
        public void ConfigAWGToInterferenceMode() 
        {
            string strValue = Query(":MEMory:CONFigure? 'M3'");
            // The comparison is exact and case-sensitive. Only when the reply differs is the mode
            // written, followed by a 10 s pause and an error-queue read.
            if (strValue != "INT") 
            {
                WriteCmd(":MEMory:CONFigure 'M3', INTerference");
                System.Threading.Thread.Sleep(10000);
                Query(":SYST:ERR?");
            }
        }

        public void ConfigAWGToModulatedandInterferenceMode() 
        {
            string strValue = Query(":MEMory:CONFigure? 'M3'");
            // Same check-then-write as the interference mode, compared against the reply "MOD".
            if (strValue != "MOD")
            {
                WriteCmd(":MEMory:CONFigure 'M3', MOD");
                System.Threading.Thread.Sleep(10000);
                
                Query(":SYST:ERR?");
            }
        }


        public void EnableACCM(string strIdentifier, string strChannel, bool bEnable) 
        {
            if (bEnable)
            {
                // The target is built as '<identifier>.DataOut<channel>', so "M3" and "2" give
                // 'M3.DataOut2'.
                WriteCmd(":SOURce:INTerference:SINusoidal:STATe2 '" + strIdentifier + ".DataOut" + strChannel + "',1");
            }
            else WriteCmd(":SOURce:INTerference:SINusoidal:STATe2 '" + strIdentifier + ".DataOut" + strChannel + "',0");
            // *OPC? waits until the instrument reports pending operations complete, and the error
            // queue is read afterwards; both replies are discarded.
            Query("*OPC?");
            Query(":SYST:ERR?");
            // Tone mode COMMon is written on both enable and disable.
            WriteCmd(":SOURce:INTerference:SINusoidal:TONemode2 '" + strIdentifier + ".DataOut" + strChannel + "',COMMon");
            Query("*OPC?");
            Query(":SYST:ERR?");

        }

        public void SetAWGChannelCoupling(string strIdentifier, string strChannel, string strCoupledChannels) 
        {
            // strCoupledChannels is appended unquoted, so it must already be in the instrument's
            // syntax.
            WriteCmd(":SOUR:MEM:CONF:COUP '" + strIdentifier + ".DataOut" + strChannel + "'," + strCoupledChannels);
            Query("*OPC?");
            Query(":SYST:ERR?");

        }

        public void TurnOnAWGChannelOuput(string strIdentifier, string strChannel, bool bEnable) 
        {
            if (bEnable)
            {
                WriteCmd(":OUTPut:STATe '" + strIdentifier + ".DataOut" + strChannel + "',1");
            }
            else
            {
                WriteCmd(":OUTPut:STATe '" + strIdentifier + ".DataOut" + strChannel + "',0");
            }
            Query("*OPC?");
            Query(":SYST:ERR?");

        }

        public void SetAWGACCMFrequency(string strIdentifier, string strChannel, double dFrequency) 
        {
            WriteCmd(":SOURce:INTerference:SINusoidal:FREQuency2 '" + strIdentifier + ".DataOut" + strChannel + "'," + dFrequency.ToString());
            Query("*OPC?");
            Query(":SYST:ERR?");

        }

        public void SetAWGACCMAmplitude(string strIdentifier, string strChannel, double dSjpp) 
        {

            WriteCmd(":SOURce:INTerference:SINusoidal:AMPLitude2 '" + strIdentifier + ".DataOut" + strChannel + "'," + dSjpp.ToString());
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public double GetAWGACCMAmplitude(string strIdentifier, string strChannel)
        {
            string strValue = Query(":SOURce:INTerference:SINusoidal:AMPLitude2? '" + strIdentifier + ".DataOut" + strChannel + "'");
            return double.Parse(strValue);
        }



        public void EnableModulatedClock(bool bEnable) 
        {
            if (bEnable) WriteCmd(":SOURce:MODulated:CLOCk:STATe 'M3.DataOut1',1");
            else WriteCmd(":SOURce:MODulated:CLOCk:STATe 'M3.DataOut1',0");
            // Pauses 15 s after switching the modulated clock, before reading *OPC?.
            System.Threading.Thread.Sleep(15000);
            Query("*OPC?");
            Query(":SYST:ERR?");
        }
        public void SetModulatedClockShape(string strShape) 
        {
            // The shape text is sent as given, and GetModulatedClockShape returns the raw reply.
            WriteCmd(":SOURce:MODulated:CLOCk:SHAPe 'M3.DataOut1'," + strShape);
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public string GetModulatedClockShape()
        {
            return Query(":SOURce:MODulated:CLOCk:SHAPe? 'M3.DataOut1'");
        }


        public void SetModulatedClockSSCFrequency(double dFrequency) 
        {
            WriteCmd(":SOURce:MODulated:CLOCk:SSCFrequency 'M3.DataOut1'," + dFrequency.ToString());
            // Unlike the deviation setter, this reads no *OPC?, only the error queue.
            Query(":SYST:ERR?");

        }

        public double GetModulatedClockSSCFrequency()
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:SSCFrequency? 'M3.DataOut1'");
            return double.Parse(strValue);
        }

        public void SetModulatedClockSSCDeviation(double dppm)
        {
            WriteCmd(":SOURce:MODulated:CLOCk:DEViation 'M3.DataOut1'," + dppm.ToString());
            
            Query("*OPC?");
            Query(":SYST:ERR?");
            
        }

        public double GetModulatedClockSSCDeviation()
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:DEViation? 'M3.DataOut1'");
            return double.Parse(strValue);

        }

        public void SetModulatedClockMinSSCDeviation(double dppm)
        {
            WriteCmd(":SOURce:MODulated:CLOCk:MINDeviation 'M3.DataOut1'," + dppm.ToString());
            Query(":SYST:ERR?");
        }

        public double GetModulatedClockMinSSCDeviation() 
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:MINDeviation? 'M3.DataOut1'");
            return double.Parse(strValue);        
        }

        public void SetModulatedClockInitialSSCDeviation(double dppm)
        {
            WriteCmd(":SOURce:MODulated:CLOCk:INTDeviation 'M3.DataOut1'," + dppm.ToString());
            // Several modulated-clock setters pause a fixed 10 or 15 s after writing instead of
            // reading *OPC?.
            System.Threading.Thread.Sleep(10000);
            Query(":SYST:ERR?");
        }
        public double GetModulatedClockInitialSSCDeviation() 
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:INTDeviation? 'M3.DataOut1'");
            return double.Parse(strValue); 
        }

        public void SetModulatedClockOvershoot(double dppm) 
        {
            WriteCmd(":SOURce:MODulated:CLOCk:OVERshoot 'M3.DataOut1'," + dppm.ToString());
            System.Threading.Thread.Sleep(15000);
            Query(":SYST:ERR?");
        }
        public double GetModulatedClockOvershoot() 
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:OVERshoot? 'M3.DataOut1'"); 
            return double.Parse(strValue);
        }

        public void SetModulatedClock200ns(double dppm) 
        {
            // Writes DELTa1 on M3.DataOut1; the 1000ns variant writes DELTa2 with the same pause.
            WriteCmd(":SOURce:MODulated:CLOCk:DELTa1 'M3.DataOut1'," + dppm.ToString());
            System.Threading.Thread.Sleep(10000);
            Query(":SYST:ERR?");

        }

        public double GetModulatedClock200ns()
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:DELTa1? 'M3.DataOut1'");
            return double.Parse(strValue);

        }
        public void SetModulatedClock1000ns(double dppm) 
        {
            WriteCmd(":SOURce:MODulated:CLOCk:DELTa2 'M3.DataOut1'," + dppm.ToString());
            System.Threading.Thread.Sleep(10000);
            Query(":SYST:ERR?");

        }
        public double GetModulatedClock1000ns() 
        {
            string strValue = Query(":SOURce:MODulated:CLOCk:DELTa2? 'M3.DataOut1'");
            return double.Parse(strValue);
        }

        public void SetSynthesizerSource(string strSource)
        {
            // Sets the trigger source of M1.ClkGen, with the text sent as given.
            WriteCmd(":TRIGger:SOURce 'M1.ClkGen'," + strSource);
            Query(":SYST:ERR?");
        }

        public string GetSynthesizerSourceType()
        {
            return Query(":TRIGger:SOURce? 'M1.ClkGen'");
        }

        public void SetSynthesizerBandwidth(string strMHz)
        {
            // The bandwidth string is sent without conversion, and GetSynthesizerBandwidth returns
            // the raw reply text.
            WriteCmd(":TRIGger:CMULtiplier:LBWidth 'M1.ClkGen'," + strMHz);
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public string GetSynthesizerBandwidth()
        {
            return Query(":TRIGger:CMULtiplier:LBWidth? 'M1.ClkGen'");
        }

        public void SetSynthesizerMultiplier(double dValue)
        {
            WriteCmd(":TRIGger:CMULtiplier:FREQuency:MULTiplier 'M1.ClkGen'," + dValue.ToString());
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public double GetSynthesizerMultiplier()
        {
            string strValue = Query(":TRIGger:CMULtiplier:FREQuency:MULTiplier? 'M1.ClkGen'");
            return double.Parse(strValue);
        }

        public void SetSynthesizerReferenceFrequency(double dValue)
        {
            WriteCmd(":TRIGger:CMULtiplier:FREQuency 'M1.ClkGen'," + dValue.ToString());
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public double GetSynthesizerReferenceFrequency()
        {
            string strValue = Query(":TRIGger:CMULtiplier:FREQuency? 'M1.ClkGen'");
            return double.Parse(strValue);
        }

        public string GetModulatedSegmentNumber()
        {
            // Returns the raw reply without parsing.
            return Query(":SOURce:MODulated:CLOCk:SEGMent? 'M3.DataOut1'");
        }

        public void SetModulatedForceEvent()
        {
            // Only *OPC? follows; the error queue is not read.
            WriteCmd(":SOURce:MODulated:CLOCk:EVENt:ADVance 'M3.DataOut1'");
            Query("*OPC?");
        }


        public void EnableAWGOutputOn(int channelNo, bool bEnable)
        {
            if (bEnable)
            {
                // channelNo 2 targets 'M3.DataOut2'; a 10 s pause follows in either state.
                WriteCmd(":OUTPut:STATe 'M3.DataOut" + channelNo.ToString() + "',1");
            }
            else
            {
                WriteCmd(":OUTPut:STATe 'M3.DataOut" + channelNo.ToString() + "',0");
            }
            System.Threading.Thread.Sleep(10000);
            Query(":SYST:ERR?");

        }


        public void SetCarrierFreqOfModulatedRefClock(double dFreq)
        {
            WriteCmd(":SOURce:MODulated:CLOCk:CFRequency 'M3.DataOut1'," + dFreq.ToString());
            Query("*OPC?");
            Query(":SYST:ERR?");
        }

        public double GetCarrierFreqOfModulatedRefClock()
        {
            // This query targets 'M3.DataOut1', the same port the matching setter writes to.
            string strValue = Query(":SOURce:MODulated:CLOCk:CFRequency? 'M3.DataOut1'");
            return double.Parse(strValue);
        }
        #endregion
        #region CustomError
        public void EnableErrorInsertion(bool bEnable) 
        {
            // Works on error insertion for M1.DataOut1; ErrorInsertionMode and
            // InsertSingleBitError act on the same port.
            if (bEnable) WriteCmd(":OUTPut:EINSertion:STATe 'M1.DataOut1',1");
            else WriteCmd(":OUTPut:EINSertion:STATe 'M1.DataOut1',0");
            Query("*OPC?");
            Query(":SYST:ERR?");
        }
        public void ErrorInsertionMode(string strMode) 
        {
            WriteCmd(":OUTPut:EINSertion:MODE 'M1.DataOut1'," + strMode);
            Query("*OPC?");
            Query(":SYST:ERR?");
        }
        public void InsertSingleBitError() 
        {
            // Inserts one error on each call, and only *OPC? is read afterwards.
            WriteCmd(":OUTPut:EINSertion:ONCE 'M1.DataOut1'");
            Query("*OPC?");
        }
        #endregion

    }
}
