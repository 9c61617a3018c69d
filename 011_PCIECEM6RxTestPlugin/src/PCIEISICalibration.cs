/*
 * Calibrates the ISI channel setting toward insertion-loss targets of 27 to 30 dB, measured as the
 * difference between averaged scope readings at 1 MHz and at half the data rate. Settings are
 * applied either by an instrument or by the user changing the trace and typing its value,
 * depending on ISIGeneratorChoices. GetBertParam stores the current setting in dCurrentSetting,
 * and GetMeasurement records it against each target the first time a reading falls within 0.3 dB.
 * Typing X at the manual prompt sets bExitCalibration, after which GetMeasurement repeats the last
 * reading. RunTest fills in the calibration properties and runs the base calibration with the
 * CALTABLE search.
 */
namespace PCIECEM6RxTestPlugin
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using AppFrameWork;
    using AppFrameWork.DebugConsole;
    using AppFrameWork.TestEquipmentObj;
    using System.Windows.Forms.DataVisualization.Charting;
    using EquipmentLib;
    using System.Collections.Generic;
    
    public class PCIEISICalibration: PCIECEMStandardCalMethod
    {
        private int iCount = 0;
        /// <summary>
        /// lFound, lMeasValue and lSetting are parallel to this list and must keep its count,
        /// because GetMeasurement indexes all four by the same position.
        /// </summary>
        private List<double> lTargetLoss = new List<double> { 27.0, 28.0, 29.0, 30.0 };
        /// <summary>
        /// Added to each reading only for the logged and reported totals; RunTest switches them to
        /// 8.4 and 4.27 when the data rate is exactly 32E9.
        /// </summary>
        private double dSystemPackageLoss = 5.0;
        private double dAICPackageLoss = 3.0;
        private List<bool> lFound = new List<bool> { false, false, false, false };
        private List<double> lMeasValue = new List<double> { 0.0, 0.0, 0.0, 0.0 };
        private List<double> lSetting = new List<double> { 0.0, 0.0, 0.0, 0.0 };
        /// <summary>
        /// Written by GetBertParam and recorded by GetMeasurement against any target the reading
        /// hits.
        /// </summary>
        private double dCurrentSetting = 0.0;
        private bool bExitCalibration = false;
        /// <summary>
        /// dPreviousSetting holds the last numeric trace length typed at the manual prompt and
        /// labels each report line; dPreviousMeasurement is the last IL measured.
        /// </summary>
        private double dPreviousSetting = 0.0;
        private double dPreviousMeasurement = 0.0;

        
        /// <summary>
        /// "None" (after Trim) and "PCIE ISI Board" send nothing, because the trace is changed by
        /// hand at the GetBertParam prompt; the other two choices are compared untrimmed, so they
        /// must match exactly.
        /// </summary>
        public override void SetBertParam(double dSetting)
        {
            if(FWAppObj.GetProperty("ISIGeneratorChoices").Trim() == "None")
            {     
            }    
            else
            {     
                if(FWAppObj.GetProperty("ISIGeneratorChoices").Trim() == "PCIE ISI Board")
                {   
                    return;
                }
                
                // The ISIGen instrument is put in remote mode and its ISI output switched on, off
                // and on again, with 500 ms before the final switch-on, before the level is
                // written.
                if(FWAppObj.GetProperty("ISIGeneratorChoices") == "Artek")
                {
                       Equipment ISIGen = Equipment.GetEquipment("ISIGen");

                        ISIGen.WriteCmd("SYSTem:RENable");
                        ISIGen.WriteCmd("OUTP:ISI:STAT ON");
                        ISIGen.WriteCmd("OUTP:ISI:STAT OFF");
                        System.Threading.Thread.Sleep(500);
                        ISIGen.WriteCmd("OUTP:ISI:STAT ON");

                        // The level is clamped to 0..100, e.g. 120 is sent as 100 and -5 as 0; a
                        // 500 ms pause follows the write.
                        if(dSetting < 0)
                        {
                            dSetting = 0;
                        }

                        if(dSetting > 100)
                        {
                            dSetting = 100;
                        }
                        ISIGen.WriteCmd(@"OUTP:ISI:LEVEl " + dSetting.ToString() + "\n");

                        System.Threading.Thread.Sleep(500);
                }
                else if (FWAppObj.GetProperty("ISIGeneratorChoices") == "BSAITS")
                {
                    // For BSAITS the BERT applies the ISI itself, and the value is passed
                    // unclamped.
                    BeltaraBertScope myBert = (BeltaraBertScope)Equipment.GetEquipment(BertID);

                    myBert.SetISI(dSetting);
                }
                
            }
        }
        
        
        /// <summary>
        /// Gets the value by prompt for "None" and "PCIE ISI Board" and by query for the ISIGen
        /// instrument; any other choice returns 0.0 and leaves dCurrentSetting unchanged.
        /// </summary>
        public override double GetBertParam()
        {
            if(FWAppObj.GetProperty("ISIGeneratorChoices").Trim() == "None")
            {    
                
                String strPrompt = "Please set/change trace length of ISI board and key in the trace length. X to exit when you gather enough Data.";
                bool bIsNumeric = false;
                double dTraceLength = 0;
                dCurrentSetting = dTraceLength;

                // Loops until a number is typed. X in any case ends the calibration: it sets
                // bExitCalibration and the gold-setting flag and returns the last number typed, or
                // 0 if there was none. A non-number asks to retry, and answering No throws a user
                // stop.
                while(true)
                {
                    String strAnswer = FWAppObj.Ask(strPrompt, "ISI board");

                    if(strAnswer.ToUpper() == "X")
                    {
                        bExitCalibration = true;
                        Calibration.bFoundGoldSetting = true;
                        return dPreviousSetting;
                    }

                    try
                    {
                        dTraceLength = double.Parse(strAnswer);
                        dPreviousSetting = dTraceLength;
                        bIsNumeric = true;
                    }
                    catch(Exception e)
                    {
                    }

                    if(bIsNumeric == false)
                    {
                        if (FWAppObj.ShowMessage("Input must be a numeric value, would like to key in trace length again?", "Trace Length", "YesNo") == "No")
                        {
                            throw new AppFrameworkUserStopException("User has cancelled test"); 
                        }
                    }
                    else
                    {
                        break;
                    }
                } // End of While Loop

                dCurrentSetting = dTraceLength;
                return dTraceLength;
                
            }
           
            
            
            else
            {     
                
                if(FWAppObj.GetProperty("ISIGeneratorChoices").Trim() == "PCIE ISI Board")
                {
                    
                    
                    
                    // Allows three tries. Each parse failure shows an OK/Cancel box where Cancel
                    // throws a user stop, and three failures fall through to return 0.0.
                    for(int iRun=0; iRun < 3; iRun++)
                    {
                        try
                        {
                            string strAnswer = FWAppObj.Ask("Please key in current ISI Trace number", "ISI Trace");
                            dCurrentSetting = double.Parse(strAnswer);
                            return dCurrentSetting;
                        }
                        catch(Exception e)
                        {
                            if(FWAppObj.ShowMessage("You must enter a numeric number", "ISI", "OKCancel") == "Cancel") 
                            { 
                                throw new AppFrameworkUserStopException("User has cancelled the test"); 
                            }
                        }    
                    }
                }
                else if( FWAppObj.GetProperty("ISIGeneratorChoices") == "Artek")
                {
                        Equipment ISIGen = Equipment.GetEquipment("ISIGen");
                        // The queried text is parsed as the setting; a non-numeric reply throws
                        // out of this method.
                        string strGetString = ISIGen.Query(@"OUTP:ISI:LEVEl?");
                    
                        dCurrentSetting = double.Parse(strGetString);
                        return double.Parse(strGetString);

                }

                return 0.0;
            }
        }
        
        public override double GetMeasurement()
        {
            try
            {
                // After the user exits with X the scope is not read again, and the last IL is
                // returned.
                if(bExitCalibration == true)
                {
                    return dPreviousMeasurement;
                }

                double dIL = 9e36;
                iCount = iCount + 1;
                // Loss is compared between 1 MHz and half the data rate, e.g. 16e9 for a data rate
                // of 32e9.
                double dZeroPoint =  PCIECEMStandardCalMethod.GetDataRate()/2;
                double dOnePoint = 1e6;
                
                // Both cursor bars are placed on one frequency of MATH3 and MEAN is read, first at
                // 1 MHz and then at half the data rate; the cursor source goes back to MATH1 and
                // IL is the absolute difference.
                if(PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.BeltaraScope)
                {
                    IOscilloscope localScope = (IOscilloscope)Equipment.GetEquipment( ScopeID );
                    
                    
                    localScope.WriteCmd("CURSOR:SOURCE MATH3");
                    localScope.WriteCmd("CURSOR:SOURCE2 MATH3");
                    localScope.RunSingle();
                    localScope.Wait();
                    WaitTillAveragingFinish();

                    localScope.WriteCmd("CURSor:VBArs:POSITION1 " + dOnePoint.ToString());
                    localScope.Wait();
                    System.Threading.Thread.Sleep(200);
                    localScope.WriteCmd("CURSor:VBArs:POSITION2 " + dOnePoint.ToString());
                    localScope.Wait();
                    double dOneMean = localScope.GetMeasurement("MEAN");

                    
                    System.Threading.Thread.Sleep(500);
                    localScope.WriteCmd("CURSor:VBArs:POSITION1 " + dZeroPoint.ToString());
                    localScope.Wait();
                    System.Threading.Thread.Sleep(200);
                    localScope.WriteCmd("CURSor:VBArs:POSITION2 " + dZeroPoint.ToString());
                    localScope.Wait();
                    double dZeroMean = localScope.GetMeasurement("MEAN");

                    localScope.WriteCmd("CURSOR:SOURCE MATH1");
                    localScope.WriteCmd("CURSOR:SOURCE2 MATH1");
                    
                    
                    
                    dIL = Math.Abs(dZeroMean - dOneMean);

                }
                else
                {
                    // A vertical waveform histogram with a Y window from -1000 to 1000 is narrowed
                    // in X to one frequency at a time; IL is the 1 MHz mean minus the half-rate
                    // mean, and it stays signed.
                    IOscilloscope localScope = (IOscilloscope) Equipment.GetEquipment( ScopeID );
                    localScope.WriteCmd(@":HISTOGRAM:MODE WAVeforms");
                    localScope.WriteCmd(@":HISTOGRAM:AXIS VERT");
                    localScope.WriteCmd(@":VIEW HIST");
                    localScope.Wait();
                    localScope.WriteCmd(@":HIST:WIND:Y2P 1000");
                    localScope.WriteCmd(@":HIST:WIND:Y1P -1000");
                    localScope.WriteCmd(@":HIST:WIND:X2P " + dOnePoint.ToString());
                    localScope.WriteCmd(@":HIST:WIND:X1P " + dOnePoint.ToString());
                    localScope.Wait();
                    System.Threading.Thread.Sleep(500);
                    double dOneHist = double.Parse(localScope.Query(@":MEAS:HIST:MEAN?"));
                    localScope.WriteCmd(@":HIST:WIND:X2P " + dZeroPoint.ToString());
                    localScope.WriteCmd(@":HIST:WIND:X1P " + dZeroPoint.ToString());
                    localScope.Wait();
                    System.Threading.Thread.Sleep(500);
                    double dZeroHist = double.Parse(localScope.Query(@":MEAS:HIST:MEAN?"));
                    dIL = (dOneHist - dZeroHist);
 
                }
                
                // Each target still unfound takes the first reading strictly within 0.3 dB,
                // together with the current setting; e.g. 27.2 matches 27, while 27.3 matches
                // none. With 1 dB spacing the windows cannot overlap, so one reading matches at
                // most one target.
                for(int iTarget=0; iTarget<lTargetLoss.Count; iTarget++)
                {
                    if(lFound[iTarget] == false)
                    {
                        if((dIL > (lTargetLoss[iTarget]-0.3)) && (dIL < (lTargetLoss[iTarget]+0.3)))
                        {
                            lFound[iTarget] = true;
                            lMeasValue[iTarget] = dIL;
                            lSetting[iTarget] = dCurrentSetting;
                            FWAppObj.UpdateRunStats("Found " + lTargetLoss[iTarget].ToString("F2") + " at " + dCurrentSetting.ToString() + "\n");
                        }
                    }
                }
                
                dPreviousMeasurement = dIL;

                // The returned IL excludes package loss. E.g. 27.0 is logged as 30.0 AIC and 32.0
                // System by default, or 31.27 and 35.4 at 32E9.
                double dILWithAICPackageLoss = dIL + dAICPackageLoss;
                double dILWithSystemPackageLoss = dIL + dSystemPackageLoss;
                FWAppObj.UpdateRunStats("IL with AIC package loss = " + dILWithAICPackageLoss.ToString() + " dB\n");
                FWAppObj.UpdateRunStats("IL with System package loss = " + dILWithSystemPackageLoss.ToString() + " dB\n");
                
                // Labelled with dPreviousSetting, which only the manual "None" prompt updates.
                ReportModuleObj.ResultReport.WriteText("Trace " + dPreviousSetting.ToString(), dIL.ToString() + "dB (AIC = " + dILWithAICPackageLoss.ToString()+" dB, System = " + dILWithSystemPackageLoss.ToString() + " dB)");

                return dIL;
            }
            catch (Exception e)
            {
            }

            // Reached when the scope reads or parsing throw.
            return 9e36;
        }

        
        public override void ActionAfterScopeSetupFile()
        {
            base.ActionAfterScopeSetupFile();
            
        }
        /// <summary>
        /// With the scope library compared here, averaging over 1024 acquisitions is enabled; any
        /// other library gets a 2500-point record length instead.
        /// </summary>
        public override void ActionAfterAutoScale()
        {
            base.ActionAfterAutoScale();
            
            if(PCIECEMStandardCalMethod.GetScopeLib() == PCIECEMStandardCalMethod.AgilentScope)
            {
                Scope.WriteCmd(":ACQuire:AVERage 1");
                Scope.WriteCmd(":ACQuire:COUNt 1024");
            }
            else
            {
                Scope.SetRecordLength(2500);
            }
        }
        
        public override void ActionAfterResultMatch()
        {
        }
        
        public override bool Initialization()
        {
            return base.Initialization();
        }
        
        /// <summary>
        /// Runs the base RunTest directly, without the property setup done by the RunTest override
        /// below.
        /// </summary>
        public bool BaseRunTest()
        {
            return base.RunTest();
        }
        public override bool RunTest()
        {  	
            // An exact floating-point match on 32E9 selects the larger package losses.
            if(PCIECEMStandardCalMethod.GetDataRate() == 32E9)
            {
                dSystemPackageLoss = 8.4;
                dAICPackageLoss = 4.27;
            }
            
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength","200000");
            BertID = "BERT";
            ScopeID = "Scope";
            
            ScopeSetupFile = "PCIEISICal";
            BertStartUpFile = "Default";


            CalParam = "ISI";
            CalCondition = "";
            OutCalCondition = "DataRate"; //DataRate
            BertPatternFile = "clkdivide256";
            MeasUnit = "dB";
            // The search aims only at the first target, with limits of ±999, while GetMeasurement
            // records hits for all four targets along the way.
            SearchMethod = "CALTABLE";

            CalTag = FWAppObj.GetCurrentTestTag();


            PlotData = false;

            

            CalParamOverride = true;

            CalInitialSetting = "5";

            
            // Passing through the string form gives CalTarget the value "27".
            double dFirstLoss = double.Parse(lTargetLoss[0].ToString());
            

            CalMinLimit = "-999";
            CalMaxLimit = "999";
            CalPIDGain = "1.0";
            CalTarget = dFirstLoss.ToString();

            lProcessChannel = new List<string> { "MATH1" };
            lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();

            // Manual trace entry allows 30 iterations and any other choice 20; this comparison is
            // untrimmed.
            if(FWAppObj.GetProperty("ISIGeneratorChoices") == "None")
            {
                Calibration.iMaxIteration = 30;
            }
            else
            {
                Calibration.iMaxIteration = 20;
            }

            // PlotData ends up true, replacing the false set earlier; autoscale is off and
            // screenshots are skipped.
            PlotData = true;
            AutoScale = false;

            Calibration.SkipScreenshots = true;
     
            base.RunTest();

            
            

            // A "True" result and the ISI_Cal_Run variable are written after base.RunTest,
            // whatever its outcome.
            ReportModuleObj.ResultReport.WriteResult("True");

            FWAppObj.SetVar("ISI_Cal_Run", "True");

            return true;
        }

    }

}
