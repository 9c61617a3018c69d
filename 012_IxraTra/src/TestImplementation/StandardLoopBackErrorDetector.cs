/*
 * Runs a loopback bit-error measurement. RunTest calls RunErrorDetector, which checks the error
 * detector ID, then sets up clock recovery, calls the AfterSetupClockRecover hook, configures the
 * error detector, waits for alignment and sync, and finally counts errors for EDRunTime seconds in
 * RunBER. The public fields hold the whole configuration and are read at each step, so they must
 * be set before RunTest. Both instruments are looked up by ID each time they are used.
 * SetCheckCancelPoint calls between hardware steps let a running test be cancelled. The test
 * passes only when the final error count is exactly zero.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using AppFrameWork.TestImplementation;
using AppFrameWork;

namespace IxraTra.TestImplementation
{
    public class StandardLoopBackErrorDetector : TestWrapper
    {
        public delegate void Action();

        /// <summary>
        /// Equipment key for the error detector; RunErrorDetector throws before any hardware step
        /// when it is empty or not registered.
        /// </summary>
        public string EDetectorID = "";
        public string CRID = "";
        /// <summary>
        /// None closes the clock recovery unit, ClockRecovery programs divider, lock range and loop
        /// bandwidth from CRSetting, and any other value loads CRSetupFile instead.
        /// </summary>
        public CRMethod CRMethod = CRMethod.None;
        public ClockRecoverySetting CRSetting = new ClockRecoverySetting();
        /// <summary>
        /// Passed to CRSetClockRecoveryRate in both non-None branches.
        /// </summary>
        public double CRDataRate = 1000000000.0;
        public string CRSetupFile = "";
        public string CRDeviceName = "";
        public string EDPattern = "";
        public int EDMultiplier = 1;
        /// <summary>
        /// Seconds: passed to SetEDRunTime and compared with elapsed TotalSeconds in RunBER.
        /// </summary>
        public double EDRunTime = 1.0;
        /// <summary>
        /// When true, a failed alignment or sync is logged and returns false instead of prompting
        /// the user.
        /// </summary>
        public bool bIgnoreSync = false;

        /// <summary>
        /// Resolved through the equipment registry on every access, so a changed EDetectorID takes
        /// effect on the next call.
        /// </summary>
        public IErrorDector EDetector
        {
            get
            {
                return (IErrorDector)TestEquipmentObj.Equipment.GetEquipment(EDetectorID);
            }
        }
        public IClockRecovery CRUnit
        {
            get
            {
                return (IClockRecovery)TestEquipmentObj.Equipment.GetEquipment(CRID);
            }
        }

        /// <summary>
        /// The ID checks cover only the non-None path; the rate is set and both clock outputs are
        /// enabled after either configuration branch.
        /// </summary>
        public virtual void SetupClockRecovery()
        {
            if (CRMethod == CRMethod.None)
            {
                CRUnit.CRCloseDevice();
            }
            else
            {
                if (CRID == "") throw new AppFrameworkException("Clock Recovery Unit ID not defined");
                if (TestEquipmentObj.Equipment.GetEquipment(CRID) == null) throw new AppFrameworkException("Clock Recovery Unit ID not defined");
                FWAppObj.UpdateRunStats("Setting up clock Recovery\n");

                // An empty name selects the parameterless open overload.
                if (CRDeviceName == "")
                    CRUnit.CROpenDevice();
                else
                    CRUnit.CROpenDevice(CRDeviceName);

                FWAppObj.SetCheckCancelPoint();

                if (CRMethod == CRMethod.ClockRecovery)
                {
                    FWAppObj.SetCheckCancelPoint();
                    CRUnit.CRSetClockDivider(CRSetting.CRDivider);
                    FWAppObj.SetCheckCancelPoint();
                    CRUnit.CRSetClockLockRange(CRSetting.CRRange);
                    FWAppObj.SetCheckCancelPoint();
                    CRUnit.CRSetClockRecoveryLoopBandwidth(CRSetting.CRLoopBandwidth);
                }
                else
                {
                    // A fixed one-second wait follows the setup load before the rate is set.
                    CRUnit.CRLoadSetup(CRSetupFile);
                    System.Threading.Thread.Sleep(1000);
                }

                CRUnit.CRSetClockRecoveryRate(CRDataRate);
                FWAppObj.SetCheckCancelPoint();
                CRUnit.CREnableClockOutput(true);
                CRUnit.CREnableSubClockOutput(true);
            }
        }

        /// <summary>
        /// Empty hook called between clock recovery and error detector setup; override it to add
        /// steps there.
        /// </summary>
        public virtual void AfterSetupClockRecover()
        {
        }

        /// <summary>
        /// Stops and resets the detector before loading a pattern; a null or empty EDPattern skips
        /// the load, so the detector keeps its current pattern. Delay calibration runs before the
        /// clock multiplier is set.
        /// </summary>
        public virtual void SetupErrorDetector()
        {
            FWAppObj.SetCheckCancelPoint();
            EDetector.EDRun(false);
            Thread.Sleep(100);
            EDetector.EDReset();
            Thread.Sleep(100);

            FWAppObj.SetCheckCancelPoint();
            if (EDPattern != null)
                if (EDPattern != "")
                    EDetector.EDLoadPattern(EDPattern);
            Thread.Sleep(2000);
            EDetector.EDDelayCal();
            FWAppObj.SetCheckCancelPoint();

            EDetector.EDSetClockMultiplier(EDMultiplier);

        }

        /// <summary>
        /// Two phases per attempt: auto-align, then poll for sync. On either failure, bIgnoreSync
        /// returns false at once; otherwise the user is prompted, and Retry restarts from
        /// auto-align, Abort throws a user-stop exception, and any other answer returns false. True
        /// is returned only after both phases succeed.
        /// </summary>
        public virtual bool ErrorDectorInSync()
        {
            while (true)
            {
                // A false result from EDAutoAligh means alignment did not succeed.
                bool bErrorAutoAligning = (EDetector.EDAutoAligh() == false);

                if (bErrorAutoAligning)
                {
                    if (bIgnoreSync)
                    {
                        FWAppObj.UpdateRunStats("Bert Detecter and Generator are not in sync.\n");
                        return false;
                    }
                    FWAppObj.SetCheckCancelPoint();

                    Thread.Sleep(1000);
                    string dr = FWAppObj.ShowMessage("BERT fail to auto align test signal. Make sure that DUT is already in Loop back mode.",
                                              "Auto Align", "AbortRetryIgnore");

                    if (dr == "Retry") continue;

                    if (dr == "Abort")
                    {
                        throw new AppFrameworkUserStopException("User has stopped the test");
                    }
                    return false;
                }

                Thread.Sleep(500);

                bool bErrorInSync = false;
                // Polls up to 10 times, one second apart, so sync may take about 10 seconds before
                // it counts as failed.
                for (int i = 0; i < 10; i++)
                {
                    bErrorInSync = EDetector.EDIsInSync();
                    if (bErrorInSync) break;
                    Thread.Sleep(1000);
                }

                if (!bErrorInSync)
                {
                    if (bIgnoreSync)
                    {
                        FWAppObj.UpdateRunStats("Bert Detecter and Generator are not in sync.\n");
                        return false;
                    }
                    FWAppObj.SetCheckCancelPoint();

                    Thread.Sleep(500);
                    string dr = FWAppObj.ShowMessage("BERT fail to auto align test signal. Make sure that DUT is already in Loop back mode.",
                                            "Auto Align", "AbortRetryIgnore");

                    if (dr == "Retry")
                        continue;
                    else
                    {
                        if (dr == "Abort")
                        {
                            throw new AppFrameworkUserStopException("User has stopped the test");
                        }
                        else
                            return false;
                    }

                }
                return true;
            }
        }

        /// <summary>
        /// Stops and clears the detector, sets the run time and restarts it, then polls every 500
        /// ms until EDRunTime has elapsed. Any exception is rethrown as AppFrameworkException
        /// carrying the original message. Returns the count read after the loop.
        /// </summary>
        public virtual long RunBER()
        {
            long errorCount = -1;
            try
            {
                FWAppObj.UpdateRunStats("Preparing BER\n");
                EDetector.EDRun(false);
                Thread.Sleep(100);
                EDetector.EDClearResults();
                EDetector.SetEDRunTime(EDRunTime);
                EDetector.EDRun(true);

                double dElapse = 0;
                DateTime dtStartTime = DateTime.Now;
                int iloopCount = 0;
                while (dElapse < EDRunTime)
                {
                    FWAppObj.SetCheckCancelPoint();
                    // Elapsed time is rounded to milliseconds through formatting, e.g. 1.23456 s
                    // becomes 1.235.
                    dElapse = double.Parse((DateTime.Now - dtStartTime).TotalSeconds.ToString("0.000"));
                    DebugConsole.FWDebug.PrintLine("count =" + dElapse.ToString());
                    Thread.Sleep(500);
                    errorCount = EDetector.EDGetErrorCount();
                    iloopCount++;
                    // Progress is logged on every fifth poll, about every 2.5 seconds.
                    if (iloopCount >= 5)
                    {
                        FWAppObj.UpdateRunStats(dElapse.ToString("F2") + "/" + EDRunTime.ToString("F2") + " seconds...\n");
                        iloopCount = 0;
                    }
                }

                // Logs the target time as completed, e.g. "1.00/1.00 seconds...".
                if (dElapse >= EDRunTime)
                {
                    FWAppObj.UpdateRunStats(EDRunTime.ToString("F2") + "/" + EDRunTime.ToString("F2") + " seconds...\n");
                }

                errorCount = EDetector.EDGetErrorCount();
            }
            catch (Exception e)
            {
                throw new AppFrameworkException("Error in Running BER. Error Message: " + e.Message);
            }

            return errorCount;

        }

        /// <summary>
        /// Returns RunBER's error count, or -1 when the sync check returns false.
        /// </summary>
        public virtual long RunErrorDetector()
        {
            try
            {
                if (EDetectorID == "") throw new AppFrameworkException("Error Detector ID not defined");
                if (TestEquipmentObj.Equipment.GetEquipment(EDetectorID) == null) throw new AppFrameworkException("Error Detector ID not defined");

                SetupClockRecovery();
                AfterSetupClockRecover();

                FWAppObj.UpdateRunStats("Setting up Error Detector..\n");

                SetupErrorDetector();

                Thread.Sleep(1000);

                if (ErrorDectorInSync())
                {
                    return RunBER();
                }
                FWAppObj.SetCheckCancelPoint();
            }
            catch (AppFrameworkException err)
            {
                throw err;
            }
            catch (Exception err)
            {
                throw err;
            }
            return -1;
        }

        public override bool RunTest()
        {
            try
            {
                // -1 from a sync failure and any nonzero count both give false.
                if (RunErrorDetector() == 0) return true;
                return false;
            }
            catch (AppFrameworkException err)
            {
                throw err;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
