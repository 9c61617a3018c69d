/*
 * Acts as a bit-error-rate tester with no device behind it: it accepts every connection and
 * command, answers queries with fixed strings, and keeps only a few settings. The settings it
 * keeps sit in static fields, so every DummyBERT instance shares one output level, one injected
 * error count and one set of PM jitter values, while the screenshot counter is per instance.
 * Sinusoidal jitter is kept in the base equipment property store under SJUI, which SetSj,
 * GetCurrentSj and the InUI wrappers all go through. Error counts are not simulated: the ERR query
 * and EDGetErrorCount both take their answer from FWAppObj.Ask. Several members are also
 * implemented explicitly for IBertScope and behave differently from the public ones, so results
 * depend on the reference type the caller holds.
 */
namespace EquipmentLib
{
    using AppFrameWork;
    using System;
    using DebugConsole = AppFrameWork.DebugConsole;

    /// <summary>
    /// Where a member is implemented both publicly and explicitly for IBertScope, a caller holding
    /// an IBertScope reference reaches the explicit version further down, not the public method of
    /// the same name.
    /// </summary>
    public class DummyBERT : global::AppFrameWork.TestEquipmentObj.Equipment, IBertScope, IGenericIO, IErrorDector
    {
        private static double dCurrentSj = 0;
        private static double inc = 0;
        private static int icount = 0;
        /// <summary>
        /// Static, so a level set through one instance is seen by every other DummyBERT; starts at
        /// 1.0 until SetOutputLevel is called.
        /// </summary>
        private static double m_dOutputLevel = 1.0;
        /// <summary>
        /// Written both by WriteCmd when it sees an EIET command and by InjectError; whichever ran
        /// last wins.
        /// </summary>
        private static int InjectedErrorCount = 0;
        /// <summary>
        /// Returned by the public GetCurrentPMSjFrequency until SetPMSjFrequency replaces it; the
        /// IBertScope getter does not read it.
        /// </summary>
        private static double dPMFreq = 9E+36;
        private static double dCurrentPMSj = 0;
        private string strERR = "0";
        /// <summary>
        /// Per-instance counter for CaptureAllScreenShots; starting at 5 means the first call
        /// returns four paths.
        /// </summary>
        private int iCount = 5;

        public DummyBERT()
        {
            // The only setup done at construction; Connect opens nothing and simply reports
            // success.
            base.TerminationChar = '\n';
        }

        public override bool IsScreenshotSupported()
        {
            return true;
        }

        public override string GetEquipmentTypeName()
        {
            return "DummyBertScope";
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool WriteCmd(string command)
        {
            try
            {
                // Case-insensitive match anywhere in the command text; every other command is
                // accepted, has no effect and still returns true.
                if (command.ToUpper().Contains("EIET"))
                {
                    //EIET 1 BIT
                    this.strERR = command.Split(' ')[1].Replace("\n", "").ToUpper().Replace("BIT", "");
                    // Uses the second space-separated token with newlines and the BIT suffix
                    // removed: 'EIET 5BIT\n' gives '5BIT', then '5', then 5, and 'EIET 1 BIT'
                    // gives token '1', then 1. A missing second token or non-numeric text throws
                    // here.
                    InjectedErrorCount = int.Parse(strERR);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as AppFrameworkException carrying the inner message
                // text, not the inner exception itself.
                throw new AppFrameworkException("WriteCmd Command Error: " + ex.Message);
            }
        }

        public override string Query(string query)
        {
            // Checks run in this order on the upper-cased query and the first match wins, so a
            // query containing both DET:DCS and ERR answers "1" and never reaches the ERR branch.
            if (query.ToUpper().Contains("DET:DCS"))
            {
                return "1";
            }
            if (query.ToUpper().Contains("DET:ISYNC"))
            {
                return "1";
            }
            if (query.ToUpper().Contains("DET") && query.ToUpper().Contains("ERR"))
            {
                InjectedErrorCount.ToString();
                // The reply is whatever FWAppObj.Ask returns for this prompt and key, so the
                // caller can receive non-numeric text and has to parse it defensively.
                return FWAppObj.Ask("No Error Injected","ErrorInjected");
            }
            if (query.ToUpper().Contains("DET") && query.ToUpper().Contains("ETIME"))
            {
                return "10";
            }
            if (query.ToUpper().Contains("DET") && query.ToUpper().Contains("BITS"))
            {
                return "100000000000000";
            }
            // Reached only when none of the DET checks above matched; any query containing LOCK
            // then answers LOCKED.
            if (query.ToUpper().Contains("LOCK"))
            {
                return "LOCKED";
            }
            if (query.ToUpper().Contains("ATTACHDEVCOUNT"))
            {
                return "1";
            }
            // Default reply for every query that matched nothing above.
            return "OK";
        }

        public override void SetResourceName(string strEquipmentAddress)
        {
        }

        public void SetSj(double dSj)
        {
            dCurrentSj = dSj;
            // Stores the value as text in the base property store; GetCurrentSj parses it back
            // from there rather than from the static field.
            SetEquipmentProperty("SJUI", dSj.ToString());
        }

        public double GetCurrentSj()
        {
            try
            {
                // Any exception from reading or parsing SJUI is swallowed and yields 0.0.
                return double.Parse(GetEquipmentProperty("SJUI"));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        public void SetSj2(double dSj)
        {
        }

        public double GetCurrentSj2()
        {
            return 1.0;
        }

        public void SetRj(double dRj)
        {
        }

        public double GetCurrentRj()
        {
            return 1.0;
        }

        public void SetOutputLevel(double dLevel)
        {
            // Kept in a static field, so GetCurrentOutputLevel returns the last level set through
            // any instance.
            m_dOutputLevel = dLevel;
            DebugConsole.FWDebug.Print("Level = " + dLevel.ToString() + "\n");
        }
        public void SetISI(double dISI)
        {
            DebugConsole.FWDebug.Print("ISI = " + dISI.ToString() + "\n");
            return;
        }
        public double GetISI()
        {
            return 1.0;
        }
        public double GetCurrentOutputLevel()
        {
            return m_dOutputLevel;
        }

        public override void LoadPreset(string strFile)
        {

        }

        public override void SavePreset(string strFile)
        {
        }

        public override void DefaultSetup()
        {
        }

        public override string GetSavedFilePath()
        {
            return "";
        }

        public void SetSjFrequency(double dSjFrequency)
        {
            DebugConsole.FWDebug.Print("SjFrequency = " + dSjFrequency.ToString() + "\n");
        }

        public double GetCurrentSjFrequency()
        {
            return 1.0;
        }

        public void SetClockOutputLevel(double dLevel)
        {
            DebugConsole.FWDebug.Print("Clock level = " + dLevel.ToString() + "\n");
        }

        public double GetCurrentClockOutputLevel()
        {
            return 1.0;
        }

        public void LoadPatternFile(string strFile)
        {
        }

        public void EnableSSC(bool bEnable)
        {
        }

        /// <summary>
        /// Overwrites the same shared count that an EIET command sets through WriteCmd.
        /// </summary>
        public void InjectError(int iErrorCount)
        {
            InjectedErrorCount = iErrorCount;
        }

        public void SetDataRate(double dDataRate)
        {
            DebugConsole.FWDebug.Print("DataRate = " + dDataRate.ToString() + "\n");
        }

        public double GetDataRate()
        {
            return 1.0;
        }

        public void SetExtSj(double dSjExtAmp)
        {
            DebugConsole.FWDebug.Print("extsj = " + dSjExtAmp.ToString() + "\n");
        }

        public double GetCurrentExtSj()
        {
            return 1.0;
        }

        public void SetSjInterference(double dInterference)
        {
            DebugConsole.FWDebug.Print("Sj SI = " + dInterference.ToString() + "\n");
        }

        public double GetCurrentSjInterference()
        {
            return 1.0;
        }

        public void SetCommonModeOffset(double dOffset)
        {
            DebugConsole.FWDebug.Print("Common Mode = " + dOffset.ToString() + "\n");
        }

        public double GetCurrentCommonModeOffset()
        {
            return 1.0;
        }

        public void SetPMSjFrequency(double dSjFrequency)
        {
            // Shared static; the public getter returns it, while
            // IBertScope.GetCurrentPMSjFrequency returns a fixed 100000.0.
            dPMFreq = dSjFrequency;
            DebugConsole.FWDebug.Print("PMFreque = " + dSjFrequency.ToString() + "\n");
        }

        public double GetCurrentPMSjFrequency()
        {
            return dPMFreq;
        }

        public void SetPMSj(double dSjUI)
        {
            // Only the public GetCurrentPMSj reads this back; through IBertScope, SetPMSj stores
            // nothing and GetCurrentPMSj returns 1.0.
            dCurrentPMSj = dSjUI;
            DebugConsole.FWDebug.Print("PMSJ = " + dSjUI.ToString() + "\n");
        }

        public double GetCurrentPMSj()
        {
            return dCurrentPMSj;
        }

        public double GetCurrentPreShoot()
        {
            return 1.0;
        }

        public void SetPreShoot(double dPreshootInPercent)
        {
        }

        public double GetCurrentDeEmphasis()
        {
            return 1.0;
        }

        public void SetDeEmphasis(double deEmpinPercent)
        {
        }

        public override string GetInfo()
        {
            try
            {
                return "Dummy Scope";
            }
            catch (Exception)
            {
            }
            return "";
        }

        public void SetSSCFrequency(double dFrequency)
        {
        }

        public void SetSSCDeviation(double dPPM)
        {
        }

        public void SetSSCShape(string strShape)
        {
        }

        public void SetPPM(double dPPM)
        {
            DebugConsole.FWDebug.Print("PPM = " + dPPM.ToString() + "\n");
        }

        public void FinalizeSetting()
        {
        }

        public void SetClockCommonModeOffset(double dLevel)
        {
        }

        public double GetCurrentClockCommonModeOffset(double dLevel)
        {
            return 0.0;
        }

        public override string CaptureScreenshot(string strFileName)
        {
            // Returns the same fixed path whatever file name is requested; no file is written.
            return @"C:\Temp\TalterioMask.png";
        }

        public void SetSj2Frequency(double dFrequency)
        {
        }

        public override string[] CaptureAllScreenShots(string strFilePreFix)
        {
            // Decrement then clamp: with iCount starting at 5, successive calls return 4, 3, 2, 1,
            // 1, ... copies of the fixed path, so the array never comes back empty.
            iCount -= 1;
            if (iCount <= 1) iCount = 1;
            string[] strAllScreenshotsFiles = new string[iCount];
            for(int i =0; i < strAllScreenshotsFiles.Length; ++i)
            {
                strAllScreenshotsFiles[i] = @"C:\Temp\TalterioMask.png";
            }

            return strAllScreenshotsFiles;
        }

        public double GetCurrentPreShootInDB()
        {
            return 1.0;
        }

        public void SetPreShootInDB(double dPreshootInDB)
        {
        }

        public double GetCurrentDeEmphasisInDB()
        {
            return 1.0;
        }

        public void SetDeEmphasisInDB(double deEmpinInDB)
        {
        }

        public void SetSjInterferenceFrequency(double dFrequency)
        {
        }

        public void TrackEDPattern(bool bTrack)
        {
            return;
        }

        public void EDLoadPattern(string strPattern)
        {
            return;
        }

        public void EDSetClockMultiplier(int i)
        {
            return ;
        }

        public void EDReset()
        {
            return ;
        }

        public void EDClearResults()
        {
            return ;
        }

        public int EDGetNumberOfBits()
        {
            return 0;
        }

        public void EDDelayCal()
        {
            return ;
        }

        public bool EDAutoAligh()
        {
            return true;
        }

        public bool EDIsInSync()
        {
            return true;
        }

        public long EDGetErrorCount()
        {
            // The count comes from FWAppObj.Ask; long.Parse throws FormatException if the reply is
            // not an integer and OverflowException if it falls outside the long range.
            return long.Parse(FWAppObj.Ask("Please key in number of error count", "ErrorCount"));
        }

        public double EDGetNumberOfBitsInDouble()
        {
            return 0;
        }

        public double EDGetBER()
        {
            return 0;
        }

        public void EDRun(bool bRun)
        {
            return ;
        }

        public void EDAttenuateInDB(double dAttenInDB)
        {
            return ;
        }

        public void EDAttenuateInRatio(double dAttenInRatio)
        {
            return ;
        }

        public void SetEDRunTime(double dTime)
        {
            return ;
        }

        public string EDAutoSearch(int timeout, string strMode)
        {
            throw new NotImplementedException();
            
        }

       

        public void SetOutputLevelInVolt(double dLevel)
        {
        }

        public double GetCurrentOutputLevelInVolt()
        {
            return 1.0;
        }

        /// <summary>
        /// Explicit IBertScope members start here; they are reachable only through an IBertScope
        /// reference and replace the public methods above for that interface.
        /// </summary>
        void IBertScope.EnableSSC(bool bEnable)
        {
            throw new NotImplementedException();
        }

        

        void IBertScope.FinalizeSetting()
        {
            
        }

        void IBertScope.InjectError(int iErrorCount)
        {
            throw new NotImplementedException();
        }

        void IBertScope.LoadGPIBCommandFromFile(string strFile)
        {
        }

        void IBertScope.LoadPatternFile(string strFile)
        {
        }
        string IBertScope.QueryStatus()
        {
            return "NO ERROR";
        }

        void IBertScope.SetClockOutputLevel(double dLevel)
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentClockOutputLevel()
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetCommonModeOffset(double dOffset)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetDataRate(double dDataRate)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetDeEmphasis(double deEmpinPercent)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetDeEmphasisInDB(double deEmpinInDB)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetExtSj(double dSj)
        {
        }

        void IBertScope.SetPPM(double dPPM)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetPMSjFrequency(double dSjFrequency)
        {
        }

        void IBertScope.SetPMSj(double dSjUI)
        {
        }

        void IBertScope.SetPreShoot(double dPreshootInPercent)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetPreShootInDB(double dPreshootInDB)
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetRj(double dRj)
        {
        }

        void IBertScope.SetSavedFilePath(string strPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Through IBertScope, SetSj stores nothing and GetCurrentSj returns 1.0, unlike the public
        /// pair, which round-trips through SJUI.
        /// </summary>
        void IBertScope.SetSj(double dSj)
        {
        }

        void IBertScope.SetSj2(double dSj)
        {
        }

        void IBertScope.SetSjFrequency(double dSjFrequency)
        {
        }

        void IBertScope.SetSj2Frequency(double dSjFrequency)
        {
        }
        void IBertScope.SetClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentClockCommonModeOffset(double dLevel)
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentOutputLevelInVolt()
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetSSCDeviation(double dPPM)
        {
        }

        void IBertScope.SetSSCFrequency(double dFrequency)
        {
        }

        void IBertScope.SetSSCShape(string strShape)
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentCommonModeOffset()
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentDeEmphasis()
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentDeEmphasisInDB()
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentExtSj()
        {
            return 1.0;
        }

        double IBertScope.GetCurrentPMSj()
        {
            return 1.0;
        }

        double IBertScope.GetCurrentPMSjFrequency()
        {
            // Fixed, whatever was stored through the public SetPMSjFrequency.
            return 100000.0;
        }

        double IBertScope.GetCurrentPreShoot()
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentPreShootInDB()
        {
            throw new NotImplementedException();
        }

        double IBertScope.GetCurrentRj()
        {
            return 1.0;
        }

        double IBertScope.GetCurrentSj()
        {
            return 1.0;
        }

        double IBertScope.GetCurrentSj2()
        {
            return 1.0;
        }

        double IBertScope.GetCurrentSjFrequency()
        {
            return 1000000.0;
        }

        double IBertScope.GetCurrentSjInterference()
        {
            return 100000000.0;
        }

        double IBertScope.GetDataRate()
        {
            throw new NotImplementedException();
        }

        void IBertScope.SetSjInterference(double dInterference)
        {
        }

        void IBertScope.SetSjInterferenceFrequency(double dFrequency)
        {
        }

        void IBertScope.LoadPreset(string strFile)
        {
            throw new NotImplementedException();
        }

        void IBertScope.DefaultSetup()
        {
            // The unqualified call binds to the public DefaultSetup override, not back to this
            // explicit member, so it does not recurse.
            DefaultSetup();
        }

        string IBertScope.GetSavedFilePath()
        {
            throw new NotImplementedException();
        }

        void IBertScope.TrackEDPattern(bool bTrack)
        {
            throw new NotImplementedException();
        }
        public void TurnOnClock(bool bOn)
        {
            return;
        }
        public void TurnOnData(bool bOn)
        {
            return;
        }
        public void SetSjInUI(double dSj)
        {
            // Scales by 100 before storing through SetSj: 0.25 is stored in SJUI as 25, and
            // GetCurrentSjInUI divides by 100 to return 0.25.
            this.SetSj(dSj * 100.0);
        }
        public double GetCurrentSjInUI()
        {
            // Inherits GetCurrentSj's fallback, so a failed read gives 0.0 here too.
            return GetCurrentSj() / 100.0;
        }

        public void SetSj2InUI(double dSj)
        {
            // SetSj2 discards the value and GetCurrentSj2 returns 1.0, so GetCurrentSj2InUI
            // reports 0.01 whatever was set.
            this.SetSj2(dSj * 100.0);
        }

        public double GetCurrentSj2InUI()
        {
            return GetCurrentSj2() / 100.0;
        }

        public void SetRjInUI(double dRj)
        {
            // SetRj discards the value and GetCurrentRj returns 1.0, so GetCurrentRjInUI always
            // reports 0.01.
            SetRj(dRj * 100.0);
        }

        public double GetCurrentRjInUI()
        {
            return GetCurrentRj() / 100.0;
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
    }
}
