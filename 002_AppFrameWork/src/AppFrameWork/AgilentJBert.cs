/*
 * Drives a pattern generator with an error detector through text commands, covering jitter, output
 * levels, de-emphasis, spread-spectrum clocking, patterns, presets and error counts for the
 * interfaces it implements. Every setter sends through the overridden WriteCmd, which adds 50 ms
 * and 100 ms pauses around each write. Most setters then call Wait, which reads the error queue
 * and pauses another 300 ms, so one setting takes about half a second or more. Getters query the
 * instrument and rescale the reply to the unit the matching setter takes. Three fields carry state
 * between calls: the cached data rate used by SetPPM, and the clock level and offset saved by
 * TurnOnClock.
 */
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using System;
using System.Threading;

namespace AppFrameWork
{
    /// <summary>
    /// Some interface members have empty bodies or return 0, and others throw
    /// NotSupportedException, so a caller using the interfaces gets no effect, zero or an exception
    /// depending on the member.
    /// </summary>
    public class AgilentJBert:TestEquipmentObj.Equipment,IBertScope,IGenericIO,IErrorDector
    {
        


        #region //////////////////////General Settings /////////////////////

        /// <summary>
        /// Data rate read back by SetDataRate or fetched by the first SetPPM; 0.0 means not known
        /// yet. SetPPM never updates it, so every offset is relative to this base.
        /// </summary>
        private double dCurrentDataRate = 0.0;
        /// <summary>
        /// Clock level and offset captured on the first TurnOnClock(false); both stay null until
        /// then and are cleared again when the clock is turned back on.
        /// </summary>
        private double? dClockLevelBeforeOff = null;
        private double? dClockOffsetBeforeOff = null;

        public override string GetEquipmentTypeName()
        {
            return "AgilentJBert";
        }

        #region /////////////////////////Equipment Common Functions//////////////////////
        public override string GetSavedFilePath()
        {
            // Fixed root plus the application name and a trailing backslash; preset and pattern
            // names without a path are resolved under it.
            return "C:\\BRIVATRA\\Setup\\JBERT\\" + FWAppObj.GetAppName() + "\\";
        }

        public void SetSj(double dSj)
        {

            // Negative amounts are raised to 0, and the value is divided by 100 before sending, so
            // SetSj(20) writes level 0.2; GetCurrentSj multiplies the reply back by 100.
            if (dSj < 0)
            {
                dSj = 0;

            }

            // The periodic source is switched on before its level is set, so any SetSj call
            // enables it, even with 0.
            WriteCmd("SOURce8:PER1:STATE ON");
            Wait();
            WriteCmd("SOUR8:PER1:LEV " + (dSj / (100.0)).ToString());

            Wait();
        }

        public double GetCurrentSj()
        {
            return double.Parse(Query("SOUR8:PER1:LEV?")) * 100.0;

        }

        public void SetRj(double dRj)
        {
            if (dRj < 0)
            {
                dRj = 0;

            }
            WriteCmd("SOUR8:RAND 1");
            Wait();
            // Scaled by 1/14 and then 1/100: SetRj(14) writes level 0.01, and GetCurrentRj
            // reverses it as 0.01 × 100 × 14 = 14.
            WriteCmd("SOUR8:RAND:LEVel " + ((dRj / 14.0) / 100.0).ToString());
            Wait();

        }

        public double GetCurrentRj()
        {
            return double.Parse(Query("SOUR8:RAND:LEVel?")) * 100.0 * 14.0;
        }

        public void SetSjInUI(double dSj)
        {
            // The ×100 here cancels the ÷100 in SetSj, so the UI value reaches the instrument
            // unchanged: 0.2 becomes 20, which is sent as level 0.2.
            this.SetSj(dSj * (100.0));
        }
        public double GetCurrentSjInUI()
        {
            return this.GetCurrentSj() / 100.0;
        }

        public void SetSj2InUI(double dSj)
        {
            this.SetSj2(dSj * (100.0));
        }
        public double GetCurrentSj2InUI()
        {
            return this.GetCurrentSj2() / 100.0;
        }

        public void SetRjInUI(double dRj)
        {
            // SetRjInUI(0.14) becomes SetRj(14), which writes level 0.01.
            this.SetRj(dRj * 100.0);
        }
        public double GetCurrentRjInUI()
        {
            return this.GetCurrentRj() / 100.0;
        }

        public void SetOutputLevel(double dLevel)
        {
            // Negative levels become 0, and the value is divided by 1000, so 800 writes 0.8.
            if (dLevel < 0)
            {
                dLevel = 0;

            }

            WriteCmd("SOUR1:VOLT " + ((dLevel) / (1000.0)).ToString());

            Wait();

        }

        public override bool WriteCmd(string command)
        {
            bool bRet = false;
            // Every write from this class passes through here, including writes in methods that
            // never call Wait, such as TurnOnClock.
            Thread.Sleep(50);
            bRet = base.WriteCmd(command);
            Thread.Sleep(100);
            return bRet;

        }

        public double GetCurrentOutputLevel()
        {
            return double.Parse(Query("SOUR1:VOLT?")) * 1000.0;
        }

        public override bool Wait()
        {
            // The error-queue reply is read and dropped, then 300 ms pass; the result is true
            // whatever the reply says.
            Query(":SYST:ERR?");
            System.Threading.Thread.Sleep(300);
            return true;
        }


        public void SetSj2(double dSj)
        {
            
            // Unlike SetSj, negative amounts are sent unchanged; the second periodic source is
            // enabled and set to the value ÷ 100.
            WriteCmd("SOURce8:PER2:STATE ON");
            Wait();
            WriteCmd("SOUR8:PER2:LEV " + (dSj / (100.0)).ToString());

            Wait();
        }

        public double GetCurrentSj2()
        {

            return double.Parse(Query("SOUR8:PER2:LEV?")) * 100.0;
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            // Frequencies are sent and read back unscaled.
            WriteCmd("SOUR8:PER1:FREQ " + dSjFrequency.ToString());
            Wait();
        }

        public void SetSj2Frequency(double dSjFrequency)
        {
            WriteCmd("SOUR8:PER2:FREQ " + dSjFrequency.ToString());
            Wait();
        }

        public double GetCurrentSjFrequency()
        {
            return double.Parse(Query("SOUR8:PER1:FREQ?"));
        }
        public double GetCurrentSj2Frequency()
        {
            return double.Parse(Query("SOUR8:PER2:FREQ?"));
        }

        public void SetClockOutputLevel(double dLevel)
        {
            if (dLevel < 0)
            {
                dLevel = 0;


            }
            // Negative values become 0 and the value is divided by 1000, so 400 writes 0.4; the
            // getter multiplies the reply by 1000.
            WriteCmd("SOURCE2:VOLTAGE:LEVEL:IMMEDIATE:AMPLITUDE " + ((dLevel) / (1000.0)).ToString());
            Wait();
        }

        public double GetCurrentClockOutputLevel()
        {
            return double.Parse(Query("SOURCE2:VOLTAGE:LEVEL:IMMEDIATE:AMPLITUDE?")) * 1000.0;

        }

        public void LoadPatternFile(string strFile)
        {
            string strNewFile=strFile;

            // A name without path separators is resolved under the Patterns folder. Full paths are
            // selected as given.
            if (!strFile.Contains("\\") && !strFile.Contains("/"))
            {
                //not full path 
                strNewFile = GetSavedFilePath() + "\\Patterns\\" + strFile;
                // "PRBS31" or "prbs 31" selects the built-in sequence because the rest, with
                // spaces removed, parses as an integer; "PRBS31_custom" fails the parse and falls
                // through to the file path below.
                if (strFile.ToUpper().StartsWith("PRBS"))
                {
                    //special pattern begin with standard internal pattern ()
                    bool bIsPRBS = true;
                    try
                    {
                        int k = int.Parse(strFile.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception)
                    {
                        bIsPRBS = false;
                    }

                    if (bIsPRBS)
                    {
                        // The suffix is trimmed but keeps any inner spaces, so "prbs 31" sends
                        // PRBS31.
                        string strPattern = strFile.ToUpper().Replace("PRBS", "").Trim();
                        WriteCmd("SOURce1:PATTern:SELect PRBS" + strPattern);
                        Wait();
                        return;
                    }
                }

                // A bare name containing ALLZERO selects no pattern: the data output level is set
                // to 0 and the method returns. A full path containing ALLZERO is loaded as a file
                // instead.
                if (strFile.ToUpper().Contains("ALLZERO"))
                {
                    SetOutputLevel(0);
                    Wait();
                    return;
                }
                else
                {
                    // The extension is compared without regard to case and added only when
                    // missing, so "a.PTRN" stays as it is.
                    if (!strNewFile.ToUpper().EndsWith(".PTRN"))
                    {
                        strNewFile += ".ptrn";
                    }
                    WriteCmd("SOURce1:PATTern:SELect FILENAME,\"" + strNewFile + "\"");
                    Wait();
                }
                



                
            }
            else
            {
                if (!strNewFile.ToUpper().EndsWith(".PTRN"))
                {
                    strNewFile += ".ptrn";
                }
                WriteCmd("SOURce1:PATTern:SELect FILENAME,\"" + strNewFile + "\"");
                Wait();
            }
        }

        public override void SavePreset(string strFile)
        {
            string strNewFile = strFile;
            
            // A full path is recognised by a colon rather than by a separator, so "sub\x" still
            // lands under the saved-file root.
            if (!strFile.Contains(":"))
            {
                //not full path 
                strNewFile = this.GetSavedFilePath() +  strFile;
            }

            if (!strNewFile.ToUpper().EndsWith(".BTZ"))
            {
                strNewFile += ".btz";
            }

            WriteCmd("SAV \"" + strNewFile + "\"");
            // The 12 s pause comes before the error queue is read; LoadPreset pauses 20 s instead.
            System.Threading.Thread.Sleep(12000);
            Wait();
            
        }

        public override void LoadPreset(string strFile)
        {
            string strNewFile = strFile;

            if (!strFile.Contains(":"))
            {
                //not full path 
                strNewFile = this.GetSavedFilePath() + strFile;
            }

            if (!strNewFile.ToUpper().EndsWith(".BTZ"))
            {
                strNewFile += ".btz";
            }

            WriteCmd("RCL \"" + strNewFile + "\"");

            System.Threading.Thread.Sleep(20000);
            Wait();
        }

        public override void DefaultSetup()
        {

            // After the reset and an 8 s pause, the clock output's offset and then its amplitude
            // are set to 0.
            WriteCmd("*RST");
            System.Threading.Thread.Sleep(8000);
            this.Wait();

            Wait();
            SetClockCommonModeOffset(0);
            this.SetClockOutputLevel(0.0);
        }
        public void EnableSSC(bool bEnable)
        {
            //SOURCe9: SSClocking[: STATe] OFF | ON | 0 | 1
            if (bEnable)
            {
                WriteCmd("SOURCE9:SSCLOCKING 1");
            }
            else
            {
                WriteCmd("SOURCE9:SSCLOCKING 0");
            }
            Wait();

        }

        public void SetDataRate(double dDataRate)
        {
            // The rate is written three times, each followed by Wait, and then read back, so the
            // cache holds the rate the instrument reports rather than the requested value.
            for (int i = 0; i < 3; i++)
            {
                WriteCmd("SOURce9:FREQuency " + dDataRate.ToString());
                Wait();
                
            }

            dCurrentDataRate = GetDataRate();
            FWDebug.Print("JBERT Data Rate = " + dCurrentDataRate.ToString());
        }

        public double GetDataRate()
        {
            return double.Parse(Query("SOURce9:FREQuency?"));
        }

        public void SetSjInterference(double dInterference)
        {
           // The interference source is enabled first, and its voltage is the value ÷ 1000; the
           // getter multiplies the reply by 1000.
           WriteCmd("PLUGin:J20:SINT 1");
            Wait();
            WriteCmd("PLUGin:J20:SINT:VOLTage " + (dInterference / 1000.0).ToString());
            Wait();
            
        }

        public double GetCurrentSjInterference()
        {
            return double.Parse(Query("PLUGin:J20:SINT:VOLTage?")) * 1000.0;
        }

        public void SetCommonModeOffset(double dOffset)
        {
            // Scaled by 100 rather than the 1000 used for the clock offset: 50 writes 0.5, and the
            // getter multiplies the reply by 100.
            WriteCmd("SOUR1:VOLT:OFFS " + (dOffset / 100.0).ToString());
            Wait();
            
        }

        public double GetCurrentCommonModeOffset()
        {
            return double.Parse(Query("SOUR1:VOLT:OFFS?")) * 100.0;
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            WriteCmd("SOURce8:JITTer:SINusoidal:FREQuency " + dSjFrequency.ToString());
            Wait();
        }

        public double GetCurrentPMSjFrequency()
        {
            return double.Parse(Query("SOURce8:JITTer:SINusoidal:FREQuency?"));
        }

        public void SetPMSj(double dSjUI)
        {
            // The level is sent unscaled, unlike the periodic Sj setters.
            WriteCmd("SOURce8:SINusoidal:STATE ON");
            Wait();
            WriteCmd("SOURce8:SINusoidal:LEVel " + dSjUI.ToString());
            Wait();
        }

        public double GetCurrentPMSj()
        {
            Wait();
            return double.Parse(Query("SOURce8:SINusoidal:LEVel?"));
        }
        public double GetCurrentPreShoot()
        {
            // Reading switches de-emphasis to percent mode first, so the getter also changes the
            // instrument's unit; the dB getters switch it to DB.
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE PERCENT");
            Wait();
            return double.Parse(Query("OUTPUT1:DEEMPHASIS:PRECURSOR?"));
        }
        public void SetPreShoot(double dPreshootInPercent)//Unit: percent
        {
            // De-emphasis is enabled and put in percent mode before the value is written; the
            // pre-shoot value is not clamped.
            WriteCmd("OUTPUT1:DEEMPHASIS:ENABLE 1");
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE PERCENT");//Choose: DB or Shoot
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:PRECURSOR " + dPreshootInPercent.ToString());
            Wait();
        }
        public double GetCurrentDeEmphasis()
        {
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE PERCENT");
            Wait();
            return double.Parse(Query("OUTPUT1:DEEMPHASIS:VALUE?"));
        }
        public void SetDeEmphasis(double deEmpinPercent)//Unit: percent
        {
            WriteCmd("OUTPUT1:DEEMPHASIS:ENABLE 1");
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE PERCENT");
            Wait();
            // Values above 100 are capped at 100, and there is no lower bound.
            if (deEmpinPercent > 100)
            {
                deEmpinPercent = 100;
            }
            WriteCmd("OUTPUT1:DEEMPHASIS:VALUE " + deEmpinPercent.ToString());
            Wait();
        }
        public void SetSSCFrequency(double dFrequency)
        {
            WriteCmd("SOURCE9:SSCLOCKING:FREQUENCY " + dFrequency.ToString());
            Wait();
        }
        public void SetSSCDeviation(double dPPM)
        {
            WriteCmd("SOURCE9:SSCLOCKING:DEV " + dPPM.ToString());
            Wait();
     
        }
        public void SetSSCShape(string strShape)
        {
            //SOURce9:SSClocking:DEViation:PROFile TRIangle
            if (strShape.ToUpper().Contains("TRI"))
            {
                // A command is sent only for a name containing TRI in any case; any other string
                // leaves the profile as it is.
                WriteCmd("SOURCE9:SSCLOCKING:DEV:PROF TRI");
                Wait();
            }
        }
        public void SetPPM(double dPPM)
        {
            // Both the base rate and the offset come from the cached rate, read live if none is
            // cached. For example, with 8e9 cached and dPPM of 100, the rate rises by 800000.
            if (dCurrentDataRate == 0.0)
            {
                dCurrentDataRate = this.GetDataRate();
            }
            double dNewDataRate = dCurrentDataRate + dPPM/1E6*dCurrentDataRate;
            // The cache is not updated, so SetPPM(100) followed by SetPPM(-100) returns to the
            // base rate instead of compounding.
            WriteCmd("SOURce9:FREQuency " + dNewDataRate.ToString());
            Wait();
        }
        
        public void FinalizeSetting()
        {
        }
        #endregion

        #endregion

        public override string GetInfo()
        {
            // Returns the *IDN? identification reply as received.
            return this.Query("*idn?");
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
            // Divided by 1000 like the clock amplitude: 200 writes 0.2.
            WriteCmd("SOURCE2:VOLTAGE:LEVEL:IMMEDIATE:OFFSET " + (dLevel / (1000.0)).ToString());
            Wait();
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            return double.Parse(Query("SOURCE2:VOLTAGE:LEVEL:IMMEDIATE:OFFSET?")) * 1000.0;
        }

        public double GetCurrentPreShootInDB()
        {
            // Switches to dB mode before reading, which changes the unit the percent getters also
            // set.
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE DB");
            Wait();
            return double.Parse(Query("OUTPUT1:DEEMPHASIS:PRECURSOR? "));
        }
        public void SetPreShootInDB(double dPreshootInDB)//Unit: dB
        {
            WriteCmd("OUTPUT1:DEEMPHASIS:ENABLE 1");
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE DB");//Choose: DB or Shoot
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:PRECURSOR " + dPreshootInDB.ToString());
            Wait();
        }
        public double GetCurrentDeEmphasisInDB()
        {
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE DB");
            Wait();
            return double.Parse(Query("OUTPUT1:DEEMPHASIS:VALUE? "));
        }
        public void SetDeEmphasisInDB(double deEmpinInDB)//Unit: dB
        {
            WriteCmd("OUTPUT1:DEEMPHASIS:ENABLE 1");
            Wait();
            WriteCmd("OUTPUT1:DEEMPHASIS:MODE DB");
            Wait();
            // Clamped to the range -12 to 0: -15 is sent as -12 and 3 as 0.
            if (deEmpinInDB < -12)
            {
                deEmpinInDB = -12;
            }
            if (deEmpinInDB > 0)
            {
                deEmpinInDB = 0;
            }
            WriteCmd("OUTPUT1:DEEMPHASIS:VALUE " + deEmpinInDB.ToString());
            Wait();
        }
        public void SetSjInterferenceFrequency(double dFrequency)
        {
            WriteCmd("PLUGin:J20:SINT:FREQ " + dFrequency.ToString());
            Wait();
        }

        //CDR control
        public void TrackEDPattern(bool bTrack)
        {
        }

        public void SetOutputLevelInVolt(double dLevel)
        {
            // 0.8 becomes 800, and SetOutputLevel sends it as 0.8 again.
            this.SetOutputLevel(dLevel * 1000.0);
        }

        public double GetCurrentOutputLevelInVolt()
        {
            return this.GetCurrentOutputLevel() / 1000.0;
        }

        public void TurnOnClock(bool bOn)
        {
            // Turning the clock off saves its level and offset; turning it on restores them.
            if (!bOn)
            {
                // Values are captured only on the first off call, so a second off call does not
                // replace them with the zeros written below.
                if (!dClockLevelBeforeOff.HasValue)
                {
                    dClockLevelBeforeOff = double.Parse(Query("SOURce3:TRIGger:VOLTage?"));
                    dClockOffsetBeforeOff = double.Parse(Query("SOURce3:TRIGger:VOLTage:OFFSet?"));
                }
                // No Wait follows these writes; only WriteCmd's own pauses apply.
                WriteCmd("SOURce3:TRIGger:VOLTage 0");
                WriteCmd("SOURce3:TRIGger:VOLTage:OFFSet 0");
            }
            else if (dClockLevelBeforeOff.HasValue)
            {
                // Turning the clock on with nothing saved sends nothing. After a restore both
                // fields are cleared, so the next off captures fresh values.
                WriteCmd("SOURce3:TRIGger:VOLTage " + dClockLevelBeforeOff.Value.ToString());
                WriteCmd("SOURce3:TRIGger:VOLTage:OFFSet " + dClockOffsetBeforeOff.Value.ToString());
                dClockLevelBeforeOff = null;
                dClockOffsetBeforeOff = null;
            }
        }

        public void TurnOnData(bool bOn)
        {
            //I don't have idea how to control J-BERT data output on or off.
            //instead I use connected/disconnected.
            if (bOn)
            {
                WriteCmd("OUTPut1:CENTral CONNected");

            }
            else
            {
                WriteCmd("OUTPut1:CENTral DISC");

            }
        }

        /// <summary>
        /// Mirrors LoadPatternFile, but file patterns go to the SENSe1 (detector) side. The PRBS
        /// branch also selects the SENSe1 pattern. Unlike the generator, the detector loads an
        /// "ALLZERO" name as its pattern file and leaves the output level alone.
        /// </summary>
        public void EDLoadPattern(string strPattern)
        {
            string strNewFile = strPattern;

            if (!strPattern.Contains("\\") && !strPattern.Contains("/"))
            {

                //not full path 
                strNewFile = GetSavedFilePath() + "\\Patterns\\" + strPattern;
                if (strPattern.ToUpper().StartsWith("PRBS"))
                {
                    //special pattern begin with standard internal pattern ()
                    bool bIsPRBS = true;
                    try
                    {
                        int k = int.Parse(strPattern.ToUpper().Replace("PRBS", "").Replace(" ", ""));
                    }
                    catch (Exception)
                    {
                        bIsPRBS = false;
                    }

                    if (bIsPRBS)
                    {
                        string strNewPattern = strPattern.ToUpper().Replace("PRBS", "").Trim();
                        WriteCmd("SENSe1:PATTern:SELect PRBS" + strNewPattern);
                        Wait();
                        return;
                    }
                }

                if (strPattern.ToUpper().Contains("ALLZERO"))
                {
                    // The extension is added inline, which gives the same command as the else
                    // branch, so ALLZERO names reach the detector as ordinary pattern files.
                    WriteCmd("SENSe1:PATTern:SELect FILENAME,\"" + strNewFile + (strNewFile.ToUpper().EndsWith(".PTRN") ? "" : ".ptrn") + "\"");
                    Wait();

                }
                else
                {
                    if (!strNewFile.ToUpper().EndsWith(".PTRN"))
                    {
                        strNewFile += ".ptrn";
                    }
                    WriteCmd("SENSe1:PATTern:SELect FILENAME,\"" + strNewFile + "\"");
                    Wait();
                }





            }
            else
            {
                if (!strNewFile.ToUpper().EndsWith(".PTRN"))
                {
                    strNewFile += ".ptrn";
                }
                WriteCmd("SENSe1:PATTern:SELect FILENAME,\"" + strNewFile + "\"");
                Wait();
            }
        }

        public void EDSetClockMultiplier(int i)
        {
        }

        public void EDReset()
        {
        }

        public void EDClearResults()
        {
        }

        public int EDGetNumberOfBits()
        {
            // Returns 0 without querying the instrument.
            return 0;
        }

        public double EDGetNumberOfBitsInDouble()
        {
            return 0;
        }

        public void EDDelayCal()
        {
        }

        public long EDGetErrorCount()
        {
            // The reply is parsed as a double so exponent-form counts parse; Convert.ToInt64
            // rounds to the nearest integer and throws OverflowException outside the long range.
            double dRet = double.Parse(Query("FETCh:ECOunt?"));
            return Convert.ToInt64(dRet);
        }

        public void EDRun(bool bRun)
        {
            if (bRun)
            {
                WriteCmd("SENSe1:GATE:STATe 1");
            }
            else
            {
                WriteCmd("SENSe1:GATE:STATe 0");
            }

            // The error queue is read without the 300 ms pause that Wait adds.
            this.Query("SYST:ERR?");
        }

        public void EDAttenuateInDB(double dAttenInDB)
        {
        }

        public void EDAttenuateInRatio(double dAttenInRatio)
        {
        }

        public void SetEDRunTime(double dTime)
        {
            // Gating is switched to time mode and the period is written with no Wait; EDRun starts
            // and stops the gate separately.
            WriteCmd("SENSe1:GATE:MANNer TIME");
            WriteCmd("SENSe1:GATE:PERiod:TIME " + dTime.ToString());
        }

        public void SetChannel(int channel)
        {
        }

        // Bounded uncorrelated jitter, the external Sj path, error insertion and the
        // auto search are not driven by this driver (as in KeysightJBERTM8000).
        public void SetBuj(double dBuj)
        {
            throw new NotSupportedException("SetBuj is not supported by AgilentJBert");
        }

        public double GetCurrentBuj()
        {
            throw new NotSupportedException("GetCurrentBuj is not supported by AgilentJBert");
        }

        public void SetBujInUI(double dBuj)
        {
            throw new NotSupportedException("SetBujInUI is not supported by AgilentJBert");
        }

        public double GetCurrentBujInUI()
        {
            throw new NotSupportedException("GetCurrentBujInUI is not supported by AgilentJBert");
        }

        public void SetExtSj(double dSj)
        {
            throw new NotSupportedException("SetExtSj is not supported by AgilentJBert");
        }

        public double GetCurrentExtSj()
        {
            throw new NotSupportedException("GetCurrentExtSj is not supported by AgilentJBert");
        }

        public void InjectError(int iErrorCount)
        {
            throw new NotSupportedException("InjectError is not supported by AgilentJBert");
        }

        public string EDAutoSearch(int timeout, string strMode)
        {
            throw new NotSupportedException("EDAutoSearch is not supported by AgilentJBert");
        }

        /// <summary>
        /// Starts the error detector's auto alignment, waits while the operation status reports it
        /// running (bit 13, up to about 60 s) and returns whether the detector is in sync.
        /// </summary>
        public bool EDAutoAligh()
        {
            WriteCmd("SENSe1:EYE:ALIGn:AUTO 1");
            // There are 120 polls of 500 ms each; if bit 13 is still set after the last poll, the
            // sync check still decides the result and no timeout is reported.
            for (int i = 0; i < 120; i++)
            {
                Thread.Sleep(500);
                // The reply is parsed as a double and cast to int, so "8192" and "8.192E+3" both
                // give 8192, the value of bit 13.
                int iOperation = (int)double.Parse(Query("STATus:OPERation:CONDition?"));
                if ((iOperation & (1 << 13)) == 0)
                {
                    break;
                }
            }
            return EDIsInSync();
        }

        /// <summary>
        /// In sync while the SYNC LOSS bit (10) of the questionable status is clear.
        /// </summary>
        public bool EDIsInSync()
        {
            int iQuestionable = (int)double.Parse(Query("STATus:QUEStionable:CONDition?"));
            // Bit 10 is 1024: a reply of 1024 gives false, and 0 gives true.
            return (iQuestionable & (1 << 10)) == 0;
        }

        public double EDGetBER()
        {
            // The ratio is returned as reported, with no rescaling.
            return double.Parse(Query("FETCh:ERATio?"));
        }
    }
}
