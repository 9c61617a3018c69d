/*
 * Calibrates the amplitude of a common-mode noise source against a scope measurement by setting up
 * and extending the shared PCIECEMStandardCalMethod flow. RunTest fills the base-class settings
 * (instrument IDs, search range, limits, units and the ISI trace to use) and then hands control to
 * base.RunTest. The overrides route each setting to the noise generator chosen by the BERTLib
 * property, read it back, and turn the scope's RMS reading into peak-to-peak volts. BertID and
 * ScopeID are assigned in RunTest before the base run, and every equipment lookup in this class
 * depends on them. Read failures are reported as the 9e+36 value rather than as exceptions.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace PCIECEM6RxTestPlugin
{
    public class PCIECMCalibration: PCIECEMStandardCalMethod
    {
        private string m_breakoutType = "";
        private string m_streamType = "";
        /// <summary>
        /// Holds the optimized preset that Initialization reads from the SeasimEQOptimization
        /// results and applies.
        /// </summary>
        private string strOptimizedPreset = "";

        /// <summary>
        /// dACCM is in millivolts, matching CalSettingUnit. The BERTLib property decides which
        /// generator gets it; the GetBERTACCM branches mirror these branches one for one.
        /// </summary>
        public void SetBERTACCM(double dACCM)
        {
            if (FWAppObj.GetProperty("BERTLib") == "BeltaraBertScope")
	        {
                Equipment asg1 = Equipment.GetEquipment("ASG1");
                asg1.WriteCmd("SOURCE1:VOLTAGE:LEVEL:IMMediate:AMPLitude " + dACCM.ToString());
            }
            else if (FWAppObj.GetProperty("BERTLib") == "BeltaraBSXBertScope")
            {
                // This generator takes the amplitude in millivolts, the same unit as the setting,
                // so the value is sent unscaled.
                double dACCM_BSX = dACCM;
                ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd("view stressedeye");
                ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd("GSM:" + FWAppObj.GetProperty("cmbCM") + ":ENABle 1");
                ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd("GSM:" + FWAppObj.GetProperty("cmbCM") + ":AMPLitude " + dACCM_BSX.ToString());
            }
            else
	        {
                // The last branch converts millivolts to volts, then to dBm into 50 ohms as
                // 10*log10(V²/50/0.001). For example, 200 mV becomes 0.2 V, then 0.04/50 = 0.0008
                // W, then 0.8 mW, which is about -0.97 dBm.
                dACCM /= 1000;
                double dAWG_Vpp = 10 * Math.Log10((Math.Pow(dACCM, 2) / 50) / 0.001);
                Equipment asg2 = Equipment.GetEquipment("ASG2");
                // Both outputs of ASG2 are given the same power level.
                asg2.WriteCmd(":SOURCE1:POWER " + dAWG_Vpp.ToString());
                asg2.WriteCmd(":SOURCE2:POWER " + dAWG_Vpp.ToString());
	        }
        }
		
		
		/// <summary>
		/// Returns millivolts in every branch. The first two branches turn any query or parse
		/// failure into 9e+36. The ASG2 branch has no catch, so its failures reach the catch in
		/// GetBertParam.
		/// </summary>
		public double GetBERTACCM()
        {
            if (FWAppObj.GetProperty("BERTLib") == "BeltaraBertScope")
            {
                try
                {
                    String strASG1Vol = "";
                    Equipment asg1 = Equipment.GetEquipment("ASG1");
                    strASG1Vol = asg1.Query("SOURCE1:VOLTAGE:LEVEL:IMMediate:AMPLitude?");
                    
                    // The reply carries a trailing newline, which is stripped before parsing.
                    double dBERTVoltage = double.Parse(strASG1Vol.Replace("\n",""));
                    return dBERTVoltage;
                }
                catch (Exception)
                {
                    return 9e+36;
                }
            }
            else if (FWAppObj.GetProperty("BERTLib") == "BeltaraBSXBertScope")
            {
                try
                {
                    String strBSX_ACCM_Vol = ""; ;
                    // The reply is split on spaces and only the first token is parsed, so anything
                    // after the number is dropped.
                    strBSX_ACCM_Vol = ((IBertScope)Equipment.GetEquipment(BertID)).Query("GSM:" + FWAppObj.GetProperty("cmbCM") + ":AMPLitude?").Split(' ')[0];
                    // The generator reports millivolts, the unit of the setting, so the value is
                    // returned unscaled, as the power-based branch below returns millivolts.
                    double dBSX_ACCM = double.Parse(strBSX_ACCM_Vol);
                    return dBSX_ACCM;
                }
                catch (Exception)
                {
                    return 9e+36;
                }
            }
            else
            {
                Equipment asg2 = Equipment.GetEquipment("ASG2");

                String strASG2Vol = asg2.Query(":SOURCE1:POWER?");

                double dBERTVoltage = double.Parse(strASG2Vol);

                // Inverts the power formula in SetBERTACCM. For example, -0.97 dBm gives 10^-0.097
                // ≈ 0.8, then 0.8*0.001*50 = 0.04, whose square root is 0.2 V, or 200 mV after the
                // next line.
                double dBERTVpp = Math.Sqrt(0.001 * (Math.Pow(10, dBERTVoltage / 10)) * 50);
                dBERTVpp *= 1000;
                // The read-back returns only after a one-second pause.
                System.Threading.Thread.Sleep(1000);
                return dBERTVpp;
            }
        }
        

        /// <summary>
        /// On the Anritsu BERT, port 1 of module 8 is selected first, and then the amplitude is
        /// sent truncated to an integer, so 123.7 is sent as 123.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if (GetBERTLib() == AnritsuBERT)
            {
                ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:AMPLitude " + ((int)dSetting).ToString());
            }
            else
            {
                SetBERTACCM(dSetting);
            }
            // Every new setting also resets the Agilent acquisition to a single average and a
            // count of one.
            if (GetScopeLib() == AgilentScope)
            {
                this.Scope.WriteCmd(":ACQuire:AVERage 1");
                this.Scope.WriteCmd(":ACQuire:COUNt 1");
            }
            
        }

        /// <summary>
        /// Any exception from either path, including the unguarded ASG2 read, is returned as 9e+36.
        /// The Anritsu read also waits one second before returning.
        /// </summary>
        public override double GetBertParam()
        {
            try
            {
                if (GetBERTLib() == AnritsuBERT)
                {
                    ((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
                    double dBert = double.Parse(((IBertScope)Equipment.GetEquipment(BertID)).Query(":SOURce:CMNoise:AMPLitude?"));
                    Thread.Sleep(1000);
                    return dBert;
                }
                else
                {
                    return GetBERTACCM();
                }
            }
            catch (Exception)
            {
                return 9e+36;
            }
        }

        /// <summary>
        /// On the DPOJET scope, a trigger is forced before the base pre-measurement step runs.
        /// </summary>
        public override void ActionBeforeMeasurement()
        {
            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                BeltaraDPOJETScope pScope = ((BeltaraDPOJETScope)Equipment.GetEquipment(ScopeID));
                pScope.WriteCmd("TRIGGER FORCE");

            }

            base.ActionBeforeMeasurement();
        }
		

        /// <summary>
        /// Reads the RMS value (the measurement name depends on the scope library) and converts it
        /// as for a sine wave: divide by 0.707 for peak, then double for peak-to-peak. For example,
        /// 70.7 mV RMS gives 100 mV peak and 200 mV peak-to-peak.
        /// </summary>
        public double GetVRMS()
        {
            IOscilloscope pScope = (IOscilloscope)Equipment.GetEquipment(ScopeID);
            double dVal = 9e+36;
            if (GetScopeLib() == BeltaraScope)
            {            
                dVal = pScope.GetMeasurement("RMS");
            }
            else
            {
                dVal = pScope.GetMeasurement("ACVrms");
            }
            return 2 * (dVal / 0.707);
        }

        /// <summary>
        /// Any exception from the scope read becomes 9e+36, the same failure value the read-back
        /// methods use.
        /// </summary>
        public override double GetMeasurement()
        {
            try
            {
                FWDebug.PrintLine("Getting measurement");
                return GetVRMS();
            }
            catch (Exception)
            {
                
            }
            return 9e+36;
        }
        
        /// <summary>
        /// On the DPOJET scope, this forces a trigger and takes one single acquisition, forcing a
        /// second trigger after one second on the "Dual ATI" type. Other scopes have each raw
        /// channel rescaled from its measured swing.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            IOscilloscope pScope = (IOscilloscope)Equipment.GetEquipment(ScopeID);

            if (GetScopeLib() == "BeltaraDPOJETScope")
            {
                BeltaraDPOJETScope pDPOJETScope = (BeltaraDPOJETScope)Equipment.GetEquipment(ScopeID);
                pDPOJETScope.WriteCmd("TRIGGER FORCE");
                pDPOJETScope.RunSingle();
                if (FWAppObj.GetProperty("TektronixScopeType") == "Dual ATI")
                {
                    System.Threading.Thread.Sleep(1000);
                    pDPOJETScope.WriteCmd("TRIGGER FORCE");
                }
            }
            else
            {
                IOscilloscope pScope1 = Equipment.GetEquipment(ScopeID) as IOscilloscope;
                // The current record length is saved here and restored at the end, even if the
                // rescaling loop fails.
                double dRecordLength = pScope1.GetRecordLength();
               
                try
                {
                    pScope1.SetRecordLength(100000);
                    
                    // Every raw channel gets up to three single acquisitions.
                    for (int j = 0; j < lRawChannel.Count; j++)
                    {
                        string strCh = "CHAN" + lRawChannel[j].ToString();
                        pScope1.SwitchOn(strCh);
                        
                        // Re-run max number of times until we get true data
                        for (int i = 0; i < 3; i++)
                        {
                            pScope1.RunSingle();
                            pScope1.Wait();
                            double dMax = double.Parse(pScope1.Query("MEAS:VMAX? " + strCh));
                            double dMin = double.Parse(pScope1.Query("MEAS:VMIN? " + strCh));                            
                            // A reading of 9e+36 or more counts as no valid measurement, so the
                            // loop retries after the fallback 0.2 V/div.
                            if (dMax < 9e+36 && dMin < 9e+36)
                            {
                                // Spreads the swing plus 40% margin across 8 divisions. For
                                // example, a max of 0.3 V and a min of -0.3 V give 0.6*1.4/8 =
                                // 0.105 V/div.
                                double _dVoltageScale = ((dMax - dMin) * 1.4) / 8;
                                pScope1.SetVerticalScalePerDiv(lRawChannel[j], _dVoltageScale);
                                break;
                            }

                            pScope1.SetVerticalScalePerDiv(lRawChannel[j], 0.2);
                        }
                    }
                    
                }
                catch (System.Exception)
                {
                    
                }
                
                // apply function to the Math Block
                double dChScale = pScope1.GetVerticalScalePerDiv(lRawChannel[0]);
                // The math function's scale follows the first raw channel at 2.2 times its V/div,
                // so lRawChannel must not be empty here.
                pScope1.SetVerticalScalePerDiv("FUNC1", dChScale * 2.2);
                pScope1.SetRecordLength((long)dRecordLength);
                return ;
            }
        }

        /// <summary>
        /// SetRealEdge runs first. In "RMS to Vpp" mode, bandwidth and sample rate are set, and the
        /// record length is then computed from the rate the scope reports back rather than the rate
        /// requested.
        /// </summary>
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope pScope = (IOscilloscope)Equipment.GetEquipment(ScopeID);
            SetRealEdge();


            if (FWAppObj.GetProperty("DMMeasurement") == "RMS to Vpp")
            {
                pScope.SetBandwidth(8e9);
                pScope.SetSampleRate(50e9);
                double dSR = pScope.GetSampleRate();
                double dWFMSize = 2e6 / GetDataRate();
                // Dividing by the sample interval 1/dSR is the same as multiplying by dSR, so the
                // record holds dWFMSize times the actual sample rate in points.
                double dRecordLength = dWFMSize / (1 / dSR);

                //Add Cable dE to function
                if (FWAppObj.GetProperty("DeEmbedDMCM") == "True")
                {
                    ApplyCableDeEmbed();
                }

                // Cable de-embedding is applied before the record length is set.
                pScope.SetRecordLength((long)dRecordLength);
            }
            else
            {
                pScope.SetBandwidth(8e9);

                //Add Cable dE to function
                if (FWAppObj.GetProperty("DeEmbedDMCM") == "True")
                {
                    ApplyCableDeEmbed();
                }
            }
        }

        /// <summary>
        /// The block guarded by the TP2Init variable runs only while that variable is not "Done".
        /// TP2Init is set to "Done" even when loading the preset or setting up the BERT fails,
        /// because those failures are swallowed.
        /// </summary>
        public override bool Initialization()
        {
            if (FWAppObj.GetVar("TP2Init") != "Done")
            {
                base.Initialization();
     
                try
                {
                    string strPreValueFileTag = "SeasimEQOptimization";
                    // An empty result string or a failed lookup leaves the preset unapplied
                    // without stopping initialization.
                    strOptimizedPreset = ReportModuleObj.ResultReport.GetResultValue(strPreValueFileTag, "Optimized Preset", "");
                    
                    SetPreset(strOptimizedPreset, true);
                }
                catch (Exception)
                {

                }

                try
                {
					// On the Anritsu BERT, port 1 of module 4 is given a sinusoidal-jitter
					// frequency of 100000000 and zero random-jitter amplitude.
					if (GetBERTLib() == AnritsuBERT)
					{
						((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 4;:PORT:ID 1");
						((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:SJ:FREQuency 100000000");
						((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:JITTer:RJ:AMPLitude 0");
					}
				}
                catch (Exception)
                {
					
                }				
						
							
							
                FWAppObj.SetVar("TP2Init", "Done");
            }

			// This part runs on every call. Module 8 is set to common-mode noise at frequency 120
			// and amplitude 200, and differential-mode noise is enabled at frequency 2.1 with zero
			// amplitude.
			if (GetBERTLib() == AnritsuBERT)
			{
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":UENTry:ID 1;:MODule:ID 8;:PORT:ID 1");
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:ENABle 1");
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:Frequency 120");
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:CMNoise:AMPLitude 200");
				//Enable DM Noise for S21 Source.
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:DMNoise:ENABle 1");
				double a = 2.1;
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:DMNoise:FREQuency " + a.ToString());
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:DMNoise:AMPLitude 0");
				((IBertScope)Equipment.GetEquipment(BertID)).WriteCmd(":SOURce:DMNoise:Enable 1");
			}			  
			
			return true;
        }
		

        public override bool RunTest()
        {
            //Initialization
            BertID = "BERT";
            // These IDs are read by every Equipment.GetEquipment call in the overrides, so they
            // must be set before base.RunTest.
            ScopeID = "Scope";

            ScopeSetupFile = "CMCal";
            BertPatternFile = "ALLZERO";

            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "CM";
            CalCondition = "";
            OutCalCondition = "DataRate";

            lRawChannel = GetRawChannel();
            lProcessChannel = new List<String>() { "MATH1" };
            MeasUnit = "Vpp";
            CalSettingUnit = "mV";
            SearchMethod = "BINARY_LINEAR";

            CalParamOverride = true;
            Calibration.Steps = 2;
            // The search range is 50 to 250, in the millivolt setting unit declared below.
            Calibration.StartValue = 50;
            Calibration.EndValue = 250;

            // Initial setting, limits, target and gain come from properties as strings, one set
            // per CMCalibration_ key.
            CalInitialSetting = FWAppObj.GetProperty("CMCalibration_CalSettingInt");
            CalMinLimit = FWAppObj.GetProperty("CMCalibration_MinLimit");
            CalMaxLimit = FWAppObj.GetProperty("CMCalibration_MaxLimit");
            CalTarget = FWAppObj.GetProperty("CMCalibration_Target");
            CalPIDGain = FWAppObj.GetProperty("CMCalibration_Gain");
            CalSettingName = "CM";
            Calibration.Steps = 3;
            AutoScale = true;
            CreateLookUpTable = true;
            PlotData = true;

            // The ISI loss is 28 dB by default and 36 dB for Gen5_32G. For Gen6_64G it is taken
            // from the final eye calibration's "Final ISI Trace" result with "dB" removed; if that
            // result is missing, a message is shown and the test stops.
            string strCMISI = "28";
            if (FWAppObj.GetProperty("DataRate") == "Gen5_32G")
            {
                strCMISI = "36";
            }
            if (FWAppObj.GetProperty("DataRate") == "Gen6_64G")
            {
                string f = "";
                try
                {
                    f = ReportModuleObj.ResultReport.GetResultValue(FinalEyeCalibrationTestTag(), "Final ISI Trace", "").Replace("dB", "");
                }
                catch (Exception)
                {
                    f = "";
                }
                if (f == "")
                {
                    FWAppObj.ShowMessage("Final ISI Trace information cannot be found. Please ensure Final Eye Calibration completed", "Invalid ISI", "OK");
                    throw new AppFrameworkUserStopException("Final ISI Trace Not found.");
                }
                strCMISI = f;
            }
            // For Gen4 and for Gen5/Gen6, the operator is prompted to set the ISI trace unless a
            // custom final trace is configured. The prompt appears only when no previous trace is
            // recorded or the recorded one differs numerically, and Cancel stops the test.
            if (FWAppObj.GetProperty("DataRate") == "Gen4_16G" || IsGen5Gen6())
            {
                //for Gen4 & Gen5 DM and CM need to set same ISI
                if (FWAppObj.GetProperty("CustomFinalISITrace") == "True")
                {

                }
                else
                {
                    String strPreviousISIBoardTrace = FWAppObj.GetVar("PreviousISIBoardTrace");
                    if (strPreviousISIBoardTrace != null && strPreviousISIBoardTrace != "")
                    {
                        // Both values must parse as numbers, otherwise double.Parse throws here.
                        if(double.Parse(strPreviousISIBoardTrace)!=double.Parse(strCMISI))
                        {
                            if (PromptISIChange("Please change variable ISI trace that sum up total channel loss to " + strCMISI + " dB", "ISI Load Board", "OKCancel") == "Cancel")
                            {
                                throw new AppFrameworkUserStopException("User has cancelled the test.");
                            }
                        }
                    }
                    else
                    {
                        if (PromptISIChange("Please change variable ISI trace that sum up total channel loss to " + strCMISI + " dB", "ISI Load Board", "OKCancel") == "Cancel")
                        {
                            throw new AppFrameworkUserStopException("User has cancelled the test.");
                        }
                    }
                    // DMISISet is set once the trace check passes; PreviousISIBoardTrace is not
                    // changed here.
                    FWAppObj.SetVar("DMISISet", "True");
                }
            }

            if (FWAppObj.GetProperty("TP3FastAutoScale") == "True")
            {
                this.FastAutoScale = true;
            }

            // The base run is started with all the settings above. RunTest returns true whatever
            // the outcome of that run.
            base.RunTest();
            return true;
        }
    }
}
