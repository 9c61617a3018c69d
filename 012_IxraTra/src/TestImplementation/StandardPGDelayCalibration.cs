/*
 * Runs a PG delay calibration on a BERT pattern generator, using an oscilloscope to check the
 * signal. RunTest calls Initialize, then the ActionAfterInitialize hook, then ValidatePPG.
 * Initialize sets up the BERT with no jitter and the chosen rate and pattern, sets up an optional
 * DPP, and recalls a scope setup. ValidatePPG steps through up to eight trials of added jitter and
 * SSC until the scope gives a jitter measurement under stress. Only after that passes is the delay
 * read back by GetPGDelayCal and reported; 9E+36 serves as the "no value" result between these
 * methods. Which commands run depends on instrument library strings read from application
 * properties.
 */
using System;
using System.Threading;
using AppFrameWork;

namespace IxraTra.TestImplementation
{
    public class StandardPGDelayCalibration:StandardCalibration
    {
        public string Pattern = "PRBS15";
        public string DPPID = "";
        /// <summary>
        /// When true, BERT memory is reinitialized and the external data input is used with manual
        /// delay adjust; when false, the internal input is used with auto adjust.
        /// </summary>
        public bool ManualDelay = false;
        /// <summary>
        /// In bits per second; scope bandwidth, sample rate and record length derive from it. For
        /// example, 10.3125E9 gives a bandwidth of 20.625E9 and a sample rate of 41.25E9.
        /// </summary>
        public double DataRate = 10.3125E9;
        public double SjFrequency = 100.0E6;
        /// <summary>
        /// SjInUI and RjInUI are applied only in ValidatePPG's stressed measurement; the Beltara
        /// scope branch also adds SjInUI into its pass limit.
        /// </summary>
        public double SjInUI = 0.1;
        public double RjInUI = 0.2;
        //---------scope setup
        public string ScopeSetupFile = "TjRjPGDelay";
        /// <summary>
        /// Applied to the scope only around the stressed PJ measurement, then the previous timeout
        /// is restored.
        /// </summary>
        public int TimeOut = 20000; //in ms
        public StandardPGDelayCalibration()
        {
           
        }
       
         public static bool bDownSpreadWorkAround = true;
        #region DEVICE INITIALIZERS
        public string GetBERTLib()
        {
            // Reads the property named BERTID plus "Lib"; callers compare the result against
            // BRIVATRAConstantString values to choose command branches.
            return FWAppObj.GetProperty(BERTID + "Lib");
        }
        public string GetScopeLib()
        {
            return FWAppObj.GetProperty(ScopeID + "Lib");
        }
        /// <summary>
        /// Empty hook that RunTest calls between Initialize and ValidatePPG.
        /// </summary>
        public virtual void ActionAfterInitialize()
        { }
        public void InitializeBERT()
        {
            FWAppObj.UpdateRunStats("Initalizing BERT\n");
            // Reused as the settling pause between successive generator settings.
            int iDelay = 500;//pattern load delay
            IBertScope bert = (IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID);
            //setup for RX calibration
            if (GetBERTLib() == BRIVATRAConstantString.AnritsuBERT)
            {
                {
                    if (ManualDelay)
                        bert.WriteCmd(":SYSTem:MEMory:INITialize");
                    // Each ID command selects which unit or module the following writes address,
                    // so these lines must stay in this order.
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 6");
                    bert.WriteCmd(":SYSTem:INPut:CSELect INT1");
                    bert.WriteCmd(":UENTry:ID 1");
                    bert.WriteCmd(":MODule:ID 3");
                    Thread.Sleep(500);
                    bert.WriteCmd(":SYSTem:INPut:CSELect INT2");
                    Thread.Sleep(200);
                    bert.WriteCmd(":SYSTem:OUTPut:CRATe FULL");
                    Thread.Sleep(500);
                    bert.WriteCmd(":OUTPut:DATA:TRACking ON");
                    Thread.Sleep(500);
                    bert.WriteCmd(":OUTPut:DATA:AMPLitude DATA, 1");
                    bert.WriteCmd(":OUTPut:DATA:JINPut ON");
                    bert.WriteCmd(":USB:ID 5");
                    bert.WriteCmd(":MODule:ID 1");
                    Thread.Sleep(iDelay);
                    if (ManualDelay)
                    {
                        bert.WriteCmd(":SYSTem:INPut:DSELect EXTernal"); //to calibrate EXT
                        bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect MANual");
                    }
                    else
                    {
                        bert.WriteCmd(":SYSTem:INPut:DSELect INT1"); //to calibrate INT -->important
                        bert.WriteCmd(":SYSTem:INPut:DCADjust:SELect Auto");

                    }
                    bert.WriteCmd(":OUTPut:DATA:AOFFset 1");
                    Thread.Sleep(2000);//pattern load delay
                    Thread.Sleep(iDelay);
                    // Reselects USB 5 / module 1 so the JINPut and OON writes go to that module
                    // after the earlier writes.
                    bert.WriteCmd(":USB:ID 5");
                    bert.WriteCmd(":MODule:ID 1");
                    Thread.Sleep(iDelay);//pattern load delay
                    bert.WriteCmd(":OUTPut:DATA:JINPut ON");
                    bert.WriteCmd("OON 1");
                }
            }
            if (GetBERTLib() == BRIVATRAConstantString.BeltaraBertScope)
            {
                // The Beltara library gets only its default setup instead of the command sequence
                // above.
                bert.DefaultSetup();
            }
            // For every library, stress starts cleared with SJ and RJ at zero. SjFrequency is
            // still set so that later SJ amplitude steps use it.
            bert.SetCommonModeOffset(0.0);
            Thread.Sleep(iDelay);
            bert.SetSjInUI(0.0);
            bert.SetSjFrequency(SjFrequency);
            Thread.Sleep(iDelay);
            bert.SetRjInUI(0.0);

            Thread.Sleep(iDelay);
            bert.SetOutputLevel(700);
            Thread.Sleep(iDelay);
            bert.SetDataRate(DataRate);
            bert.LoadPatternFile(Pattern);
            bert.SetPreShootInDB(0.0);
            bert.SetDeEmphasisInDB(0.0);
            // The DPP is configured only when DPPID is non-null and non-empty; it gets the same
            // rate and level as the BERT, with zero pre-shoot and de-emphasis.
            if ((DPPID != null) && (DPPID != ""))
            {
                IEQSignalGenerator dppInst = (IEQSignalGenerator)TestEquipmentObj.Equipment.GetEquipment(DPPID);
                dppInst.SetEQDataRate(DataRate);
                dppInst.SetEQOutputLevel(700);
                dppInst.SetEQPreShootInDB(0.0);
                dppInst.SetEQDeEmphasisInDB(0.0);
            }
        }
        /// <summary>
        /// The BERT is always set up. The scope is set up only for the Agilent library: default
        /// setup, then ScopeSetupFile is recalled, each step followed by Wait and a two-second
        /// pause.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeBERT();
            if (GetScopeLib() == BRIVATRAConstantString.AgilentScope)
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                FWAppObj.UpdateRunStats("Setting up Scope\n");
                scope.DefaultSetup();
                scope.Wait();
                System.Threading.Thread.Sleep(2000);

                scope.RecallSetup(ScopeSetupFile);
                scope.Wait();
                System.Threading.Thread.Sleep(2000);
            }
        }
        #endregion

        /// <summary>
        /// Only the Anritsu library yields a number. It switches delay adjust to manual and parses
        /// the manual delay query. An exception or any other library returns 9E+36, which RunTest
        /// treats as no result. The instrument is left in manual adjust mode afterwards.
        /// </summary>
        public double GetPGDelayCal()
        {
            try
            {
                if (GetBERTLib() == BRIVATRAConstantString.AnritsuBERT)
                {
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).WriteCmd(":USB:ID 5");
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).WriteCmd(":MODule:ID 1");
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).WriteCmd(":SYSTem:INPut:DCADjust:SELect MAN");   //set Manual to read
                    string strRet =
                    ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).Query(":SYSTem:INPut:DCADjust:MANual?");
                    return Double.Parse(strRet);
                }
            }
            catch (Exception)
            {
                return 9E+36;
            }

            return 9E+36;
        }

        /// <summary>
        /// Hook called in every ValidatePPG trial right before triggering. The base version
        /// re-applies bandwidth (2× DataRate) and sample rate (4× DataRate) for the Agilent/Anritsu
        /// pair.
        /// </summary>
        public virtual void ActionBeforeValidation()
        {

            if ((GetScopeLib() == BRIVATRAConstantString.AgilentScope) &&
                (GetBERTLib() == BRIVATRAConstantString.AnritsuBERT))
            {
                IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                scope.SetBandwidth(this.DataRate*2);
                scope.SetSampleRate(this.DataRate*4);
            }
        }

        private void SetPGDelayCal(double dDelay)
        {

        }


        private void BinaryPGDelayCalMethod()
        {
        }

        public bool ValidateBeltaraBERTScopePGDelay()
        {
            return false;
        }

        public virtual bool ValidatePPG()
        {
            // Only the Anritsu BERT with the Agilent scope goes further; any other pair returns
            // false.
            if (GetBERTLib() == BRIVATRAConstantString.AnritsuBERT)
            {
                if (GetScopeLib() == BRIVATRAConstantString.AgilentScope)
                {
                    IOscilloscope scope = (IOscilloscope)TestEquipmentObj.Equipment.GetEquipment(ScopeID);
                    if (GetScopeLib() == BRIVATRAConstantString.AgilentScope)
                    {
                        scope.WriteCmd(":MEASure:CLOCk:METHod:SOURce all");
                        // Clock recovery is configured on all sources using the current DataRate.
                        scope.WriteCmd(":MEASure:CLOCk:METHod:OJTF SOPLL," + DataRate.ToString() + ",5E6,0.71");
                    }

                    double StartSJUIS = 0.0;
                    double StartRJUIS = 0.0;

                    // Trials 1–4 use SJ and RJ of 0; trials 5–8 use 0.08 each. SSC is enabled only
                    // on trials 4 and 8, where (i+1)%4 is 0.
                    for (int i = 0; i < 8; i++)
                    {
                        if (i % 4 == 0 && i != 0)//because i starts at 0
                        {
                            StartSJUIS += 0.08;
                            StartRJUIS += 0.08;
                        }
                        FWAppObj.UpdateRunStats("Trial " + (i + 1).ToString() + " Validating PPG\n");

                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).SetSjInUI(StartSJUIS);
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).SetRjInUI(StartRJUIS);
                        if (((i + 1) % 4 == 0))
                        {
                            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).EnableSSC(true);
                        }
                        else
                        {
                            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).EnableSSC(false);
                        }
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).TurnOnData(false);
                        // Data output is turned off, held off for one second and turned back on
                        // after each stress change.
                        Thread.Sleep(1000);
                        ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).TurnOnData(true);
                        FWAppObj.UpdateRunStats("Auto adjust with No jitter Stress\n");
                        if (i == 0)//only the first trial needs the auto adjust
                        {
                            // Autoset runs only once. Raw channel numbers are addressed as "CHAN"
                            // plus the number, and processed channels are autoset and switched on;
                            // both lists come from the base class.
                            for (int ch = 0; ch < lRawChannels.Count; ch++)
                            {
                                scope.AutoSet("CHAN" + lRawChannels[ch].ToString());
                            }

                            for (int j = 0; j < lProccessChannels.Count; j++)
                            {
                                scope.AutoSet(lProccessChannels[j]);
                                scope.SwitchOn(lProccessChannels[j]);
                            }
                        }

                        // Record length is twice the data rate; at 10.3125E9 this is 20625000000.
                        scope.SetRecordLength((long)(this.DataRate*2));
                        scope.SetBandwidth(this.DataRate*2);
                        scope.SetSampleRate(this.DataRate*4);

                        ActionBeforeValidation();

                        scope.Stop();
                        scope.Clear();
                        scope.RunSingle();
                        Thread.Sleep(500);
                        scope.Wait();
                        scope.GetMeasurement("PJ");
                        // Starts at 9E37, so without an Agilent reading the stressed step below is
                        // skipped. A reading at or above 9E35 is treated as no valid measurement,
                        // and the loop moves to the next trial.
                        double rjdj = 9E37;
                        if (GetScopeLib() == BRIVATRAConstantString.AgilentScope)
                        {
                            rjdj = double.Parse(scope.Query(":MEASure:RJDJ:APLength?"));
                        }
                        if (rjdj < 9E35)
                        {
                            FWAppObj.UpdateRunStats("Validating PG delay with stress\n");
                            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).EnableSSC(true);
                            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).SetSjInUI(SjInUI);
                            ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).SetRjInUI(RjInUI);
                            // The RJ the generator reports back is kept for the Beltara pass limit
                            // below.
                            double dCurrentRj = ((IBertScope)TestEquipmentObj.Equipment.GetEquipment(BERTID)).GetCurrentRjInUI();

                            scope.Stop();
                            scope.Clear();
                            scope.RunSingle();
                            Thread.Sleep(500);
                            scope.Wait();
                            Thread.Sleep(500);

                            // The timeout is raised to TimeOut only for this measurement. The
                            // finally block restores it even if the measurement throws, and the
                            // error is rethrown as an AppFrameworkException carrying the message
                            // only.
                            int iOldTimeout = ((TestEquipmentObj.Equipment)scope).Timeout;
                            ((TestEquipmentObj.Equipment)scope).Timeout = TimeOut;
                            try
                            {
                                scope.GetMeasurement("PJ");
                            }
                            catch (Exception ex)
                            {
                                throw new AppFrameworkException(ex.Message);
                            }
                            finally
                            {
                                ((TestEquipmentObj.Equipment)scope).Timeout = iOldTimeout;
                            }

                            if (GetScopeLib() == BRIVATRAConstantString.AgilentScope)
                            {
                                rjdj = double.Parse(scope.Query(":MEASure:RJDJ:APLength?"));
                                // The first trial whose stressed query gives a value below 9E36
                                // ends validation with true.
                                if (rjdj < 9E36)
                                {
                                    FWAppObj.UpdateRunStats("PPG delay validated successfully\n");
                                    return true;
                                }
                            }
                            else if (GetScopeLib() == BRIVATRAConstantString.BeltaraScope)
                            {
                                rjdj = scope.GetMeasurement("TJ");
                                if (rjdj < 0.8)
                                {
                                    // The limit is current RJ + SjInUI + 0.2; with a current RJ of
                                    // 0.2 and SjInUI of 0.1, TJ must be below 0.5 (and below 0.8).
                                    if (rjdj < (dCurrentRj + SjInUI + 0.2))
                                    {
                                        return true;
                                    }
                                }
                            }

                            // A failed trial only logs; the loop continues with the next stress
                            // setting.
                            FWAppObj.UpdateRunStats("PPG delay validation failed\n");
                        }
                    }
                }
            }
            // Reached after all eight trials fail or when the library pair does not match.
            return false;
        }
        public override bool RunTest()
        {
           
            try
            {
                FWAppObj.UpdateRunStats("Starting PG Delay Calibration Procedure.\n");
                Initialize();
                ActionAfterInitialize();
                if (ValidatePPG())
                {
                    // Read only after validation passes; the sentinel 9E+36 skips reporting and
                    // falls through to the failure prompt.
                    double Delay = GetPGDelayCal();
                    FWAppObj.UpdateRunStats("PG Delay found at " + Delay.ToString("F3")+ "\n");
                    if (Delay < 9E+36)
                    {
                        // The delay is reported in mUI with a resolution argument of 0.001,
                        // followed by a "True" result.
                        ReportModuleObj.ResultReport.WriteMeasValue("PG Delay", Delay, "mUI", 0.001);
                        ReportModuleObj.ResultReport.WriteResult("True");
                        FWAppObj.UpdateRunStats("PG Delay completed\n");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above is rewrapped with this prefix, keeping only
                // its message.
                throw new AppFrameworkException("Error in PG Delay calibration. " + e.Message);
            }
            // Reached on validation failure or when no delay is read. "Yes" stops the session with
            // a user-stop exception; any other answer returns true and the session continues.
            string strRet = FWAppObj.ShowMessage("PG delay calibration has failed. Would you like to exit test session?", "PG Delay Failed", "YesNo");
            if (strRet == "Yes")
            {
                throw new AppFrameworkUserStopException("PG Delay Calibration failed");
            }

            return true;
        }

    }
}
