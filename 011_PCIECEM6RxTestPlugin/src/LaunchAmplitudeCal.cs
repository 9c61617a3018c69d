/*
 * Calibrates the BERT launch amplitude, a setting in single-ended millivolts, until the scope
 * reads about 0.8 V differential. RunTest fills in the shared calibration properties and hands
 * control to base.RunTest. The overrides here supply the steps that calibration uses: setting and
 * reading back the amplitude, taking a measurement, and adjusting the scope after setup recall and
 * autoscale. Initialization zeroes BERT jitter once per shared init flag and requires an earlier
 * preset calibration. A measurement of 9e36 marks an unusable reading, which
 * CheckIfResultValidFunc rejects.
 */
namespace PCIECEM6RxTestPlugin
{
    using System;
    using System.Threading;
    using System.IO.Ports;
    using AppFrameWork;
    using AppFrameWork.DebugConsole;
    using AppFrameWork.TestEquipmentObj;
    using System.Windows.Forms.DataVisualization.Charting;
    using EquipmentLib;
    using System.Collections.Generic;
    
    public class LaunchAmplitudeCal: PCIECEMStandardCalMethod
    {
        
        /// <summary>
        /// Waits one second after every amplitude change, so each setting step costs at least that
        /// long.
        /// </summary>
        public override void SetBertParam(double dSetting)  { SetAmplitude(dSetting); System.Threading.Thread.Sleep(1000); }
        public override double GetBertParam() { return GetAmplitude(); }
        
        
        public override void ActionBeforeMeasurement()
        {
            base.ActionBeforeMeasurement();
           
        }
        
        /// <summary>
        /// Returns the launch amplitude once averaging completes; a zero reading and any exception
        /// both end in 9e36.
        /// </summary>
        public override double GetMeasurement()
        {
            try
            {
                WaitTillAveragingFinish();
                double dAmp = GetLaunchAmplitude();
                // A reading above 0.8, the target set in RunTest, stores the current amplitude
                // setting as Calibration.EndValue, replacing the 550 from RunTest; e.g. a 0.82
                // reading at setting 480 makes 480 the end value.
                if(dAmp > 0.8)
                {
                    double dCurrentAmp = GetAmplitude();
                    Calibration.EndValue = dCurrentAmp;
                } 
                
                // A zero reading becomes 9e36, so CheckIfResultValidFunc, which rejects anything
                // above 9.0E+35, marks it invalid.
                if(dAmp == 0)
                {
                    return 9e36;
                }
                return dAmp;
                
            }
            catch(Exception e)
            {
            }
            return 9e36;
        }
        
        public override bool Initialization()
        {
            // Runs only when the shared variable is exactly "False". The flag is set to "True"
            // right after base initialization, so later calls skip the BERT init and the SJ/RJ
            // zeroing (SJ frequency 100000000) until something resets it.
            if(FWAppObj.GetVar("TP3BertInitDone") == "False")
            {
                base.Initialization();
                FWAppObj.SetVar("TP3BertInitDone", "True"); 
                ((IBertScope) Equipment.GetEquipment( BertID )).SetSj(0);
                ((IBertScope) Equipment.GetEquipment( BertID )).SetSjFrequency(100000000);
                ((IBertScope) Equipment.GetEquipment( BertID )).SetRj(0);
                
                
            }
            
            try
            {
                
                // A failure to load the InitialQ0 preset is rethrown as an AppFrameworkException
                // asking for preset calibration first, so this calibration cannot start without
                // it.
                SetPreset("InitialQ0", false); 
            }
            catch(Exception e)
            {
                throw new AppFrameworkException("Unable to fetch Preset DeEmphasis/Preshoot setting. Please conplete Preset calibration before continueing");
            }

            return true;
        }
        
        public override void ActionAfterAutoScale()
        {
            base.ActionAfterAutoScale();
            Scope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
            IOscilloscope localScope = Equipment.GetEquipment("Scope") as IOscilloscope;
            // For Gen3_8G the record length covers 40 ns: 40e-9 divided by the sample period, e.g.
            // 80e9 samples/s gives 3200 points, with any fraction truncated by the cast.
            if(FWAppObj.GetProperty("DataRate") == "Gen3_8G")
            {
                int iRecordLength = (int)(40.0E-9/(1/localScope.GetSampleRate()));
                localScope.SetRecordLength(iRecordLength);
            }
            // With TP3FastAutoScale exactly "True" the extra AutoSet on the processed channel is
            // skipped; any other value, including empty, runs it.
            if(FWAppObj.GetProperty("TP3FastAutoScale") == "True")
            {
            }
            else
            {
                
                localScope.AutoSet(lProcessChannel[0]);
            }
    
            // Trigger and averaging setup run after any AutoSet, so they are the last settings
            // written to the scope.
            SetPresetCalTriggering();
            
            SetupScopeAverageAcquisition();
            
        }
        public override void ActionAfterScopeSetupFile()
        {
            IOscilloscope localScope = (IOscilloscope)Equipment.GetEquipment( ScopeID );

            
            // Edge mode, trigger level and bandwidth are applied for every scope library; only the
            // library checked below gets the extra commands.
            PCIECEMStandardCalMethod.SetRealEdge();
            localScope.SetTriggerLevel(lRawChannel[0], TriggerLevel());
            
            
            localScope.SetBandwidth(ScopeBandwidth);

            if(PCIECEMStandardCalMethod.GetScopeLib() == "BeltaraDPOJETScope")
            {
                // Unless the scope type is "Dual ATI", zoom is turned off; otherwise the skew
                // setup is applied instead. Both branches write the pulse timeout polarity as
                // STAYSHigh, then after Wait and 500 ms as STAYSLow, leaving STAYSLow in place.
                if(FWAppObj.GetProperty("TektronixScopeType") != "Dual ATI")
                {
                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).WriteCmd(@"ZOOm:MODe 0");
                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).Wait();

                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).Wait();

                    System.Threading.Thread.Sleep(500);

                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");
                }
                else
                {
                    PCIECEMStandardCalMethod.ApplyATISetupPresetCalSkew();
                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).Wait();

                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSHigh");
                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).Wait();

                    System.Threading.Thread.Sleep(500);

                    ((IOscilloscope)Equipment.GetEquipment( ScopeID )).WriteCmd(@"TRIGger:A:PULse:TIMEOut:POLarity STAYSLow");

                }
                
            }
        }

        public override bool CheckIfResultValidFunc(double dResult)
        {
            // Covers the 9e36 that GetMeasurement returns for zero or failed readings.
            if (dResult > 9.0E+35)
            {
                return false;
            }
            return true;
        }
        
        public override bool RunTest()
        {
            BertID = "BERT";
            ScopeID = "Scope";
            
            TestEquipmentObj.Equipment.GetEquipment("Scope").SetEquipmentProperty("AutoScaleMemoryLength","100000");
            // Offline mode only logs the start and writes a "True" result; the memory-length
            // property above is still set, but base.RunTest is not called.
            if (OffLineTest == true)
            {
                FWAppObj.UpdateRunStats("Starting " + FWAppObj.GetCurrentTestName() + ".\n");

                ReportModuleObj.ResultReport.WriteResult("True");

                return true;
            }

            ScopeSetupFile = "PresetCalibration";
            BertPatternFile = "PCICEM_64x1_64x0_128x10";
            CalTag = FWAppObj.GetCurrentTestTag();
            CalParam = "LaunchAmplitude";

            OutCalCondition = "DataRate"; //DataRate

            lRawChannel = PCIECEMStandardCalMethod.GetRawChannel();
            lProcessChannel = new List<string> { "MATH1" };

            CalSettingName = "Amplitude";
            MeasUnit = "V (Differential)";
            CalSettingUnit = "mV (Single-Ended)";
            SearchMethod = "BINARY_LINEAR";

            CalParamOverride = true;

            CalInitialSetting = "500";

            String strMinLimit = FWAppObj.GetProperty("LaunchAmplitudeCalMinLimit");
            // An empty or null LaunchAmplitudeCalMinLimit falls back to 0.78, giving a pass window
            // from that value up to 0.80 around the 0.8 target.
            if(strMinLimit == "" || strMinLimit == null) { strMinLimit = "0.78"; }
            
            CalMinLimit = strMinLimit;
            CalMaxLimit = "0.80";
            CalPIDGain = "200";
            CalTarget = "0.8";

            // The sweep starts at 300 mV, or 400 for Gen5_32G and Gen6_64G, and ends at 550, which
            // GetMeasurement may replace once a reading exceeds 0.8.
            Calibration.StartValue = 300;
            if(FWAppObj.GetProperty("DataRate") == "Gen5_32G" || FWAppObj.GetProperty("DataRate") == "Gen6_64G") { Calibration.StartValue = 400; } 
            Calibration.EndValue = 550;
            Calibration.Steps = 3;
            CreateLookUpTable = true;

            AutoScale=true;
            PlotData = true;

            if(FWAppObj.GetProperty("TP3FastAutoScale") == "True") { FastAutoScale = true; }

            // The result of base.RunTest is not used; this method returns true whenever it gets
            // here.
            base.RunTest();
            
            return true;
        }
        
        
        
        
    }
    
    
    
    
    
}
