/*
 * Captures an eye diagram with the BERT running the passing configuration saved by a margin-search
 * test, then runs SigTest on a saved waveform to get eye height and peak-to-peak jitter for the
 * report. RunTest loads the BERT config, confirms a margin-search result exists, recalls and
 * autoscales the scope, and calls GetSigMeasurement. That method picks the measurement names and
 * Rj handling by data rate and passes them to GetSigTestMultipleMeasurement, which sizes the
 * capture, saves the waveform and runs SigTestLib. The strLastSigTestImage field carries the
 * SigTest screenshot path from the measurement back to RunTest.
 */
namespace PCIECEM6RxTestPlugin
{
    using System;
    using System.IO;
    using System.Threading;
    using AppFrameWork;
    using AppFrameWork.DebugConsole;
    using AppFrameWork.TestEquipmentObj;
    using System.Windows.Forms.DataVisualization.Charting;
    using EquipmentLib;
    using IxraTra;
    using FenvoDex;
    using FenvoDex.MeasurementLib;
    using System.Collections.Generic;

    public class MarginEyeCapture : PCIECEMStandardCalMethod
    {
        /// <summary>
        /// Cleared at the start of each measurement, set right after RunSigTest, and read back
        /// through GetLastSigTestImage by RunTest.
        /// </summary>
        private String strLastSigTestImage = "";

        //////////////////////
        // Start of methods //
        //////////////////////

        public String GetTemplateFile()
        {
            // Only Gen1_5G and Gen2_10G have a template; any other data rate gets an empty path,
            // which is passed to LoadSetup unchanged.
            if (FWAppObj.GetProperty("DataRate") == "Gen1_5G") { return "USB_3_5GB\\USB_3_5gb_CP0_RjIN.dat"; }
            else if (FWAppObj.GetProperty("DataRate") == "Gen2_10G") { return "USB_3_10GB\\USB_3_10Gb_CP9_Rx_CAL_CTLE_N5dB.dat"; }
            else { return ""; }
        }

        public void AutoScale()
        {
            IOscilloscope mScope = (IOscilloscope)Equipment.GetEquipment( ScopeID );

            // Auto Set the channel
            mScope.AutoSet("CHAN1");
            mScope.Wait();

            // Enable Channels
            mScope.SwitchOn("CHAN1");

            // The base post-autoscale step runs only after AutoSet has finished and CHAN1 is on.
            base.ActionAfterAutoScale();

        }

        /// <summary>
        /// Declared without override, so the call in RunTest reaches this empty method rather than
        /// the base class hook.
        /// </summary>
        public void ActionAfterScopeSetupFile()
        {
        }

        /// <summary>
        /// Returns one value per comma-separated measurement name, in the same order. User stop
        /// exceptions pass through unchanged; every other failure is rethrown as an
        /// AppFrameworkException carrying only the original message.
        /// </summary>
        public List<double> GetSigTestMultipleMeasurement(string strMeasurementType, string TemplateFile, bool SpecifyRj, double dRjValue, double dUILength)
        {
            SigTestLib mSigTestLib = null;

            try
            {
                // Clear the previous SigTest screenshot 
                strLastSigTestImage = "";
                FWAppObj.UpdateRunStats("Initializing Sigtest\n");
                //*************
                // Properties
                //*************
                IOscilloscope mScope = (IOscilloscope)Equipment.GetEquipment( ScopeID );

                // The capture spans dUILength unit intervals: e.g. 2,000,000 UI at a data rate of
                // 5e9 gives 0.4 ms, or 40 µs per division over ten divisions.
                double TotaltimeScope = (1/GetDataRate())* dUILength;
                mScope.SetHorizontalScalePerDiv(TotaltimeScope/10);
                
                // Eight times the data rate gives 8 samples per UI; at 5e9 that is 40e9 samples/s.
                double DefaultonSampleRate =  GetDataRate()*8;
                mScope.SetSampleRate(DefaultonSampleRate);
                double sample = mScope.GetSampleRate();
                //*************
                // Actions     
                //*************
                
                mScope.SetBandwidth(25.0E+9);
                // The record holds the whole window: 40e9 × 0.4 ms = 16,000,000 points in the
                // example above.
                mScope.SetRecordLength((long)(DefaultonSampleRate * TotaltimeScope));
                mScope.SetSampleRate(DefaultonSampleRate);
                mScope.SetBandwidth(25.0E+9);//Depending of the BW of the DCA Beltara platform, please reduce the BW
                mScope.RunSingle();
                System.Threading.Thread.Sleep(1000);
                mScope.Wait();

                System.Threading.Thread.Sleep(1000);
                
                // Build the waveform file and path to be saved
                String strWaveformPath = FWAppObj.GetAppPath() + @"\WaveformData\Data";
                String strWaveformName = "TempWaveform";
                String strWaveformFile = "";
                // Every file whose name contains TempWaveform, in any case, is deleted first, so a
                // leftover file cannot satisfy the File.Exists check after the save.
                if(!Directory.Exists(strWaveformPath)) { Directory.CreateDirectory(strWaveformPath); }


                // Remove previously saved waveforms
                string[] strWaveformList = Directory.GetFiles(strWaveformPath);
                for(int iIndex=0; iIndex < strWaveformList.Length; iIndex++)
                {
                    string strTempFile = Path.GetFileName(strWaveformList[iIndex]);
                    if(strTempFile.ToUpper().Contains(strWaveformName.ToUpper()))
                    {
                        File.Delete(strWaveformList[iIndex]);
                    }    
                }

                // Save waveform
                FWAppObj.UpdateRunStats("Saving waveform file.\n");

                // The returned path must point to an existing file; otherwise the measurement
                // fails with an exception.
                strWaveformFile = mScope.SaveWaveformFile(lProcessChannel[0], strWaveformName);

                if(!File.Exists(strWaveformFile))
                {
                    throw new Exception("Error in capturing waveform during Sigtest measurement");
                }

                
                // Initialize SigTestLib
                mSigTestLib = new SigTestLib();
                // Data rates containing 10G use the Gen2 default SigTest version and all others
                // the Gen1 default; a non-empty Gen2SigTestVersion or Gen1SigTestVersion property
                // replaces it, prefixed with "SigTest ".
                if(FWAppObj.GetProperty("DataRate").Contains("10G"))
                {
                    mSigTestLib.SetProperty("SigVersion","SigTest 4.0.19");

                    if(FWAppObj.GetProperty("Gen2SigTestVersion") != "")
                    {

                        mSigTestLib.SetProperty("SigVersion","SigTest " + FWAppObj.GetProperty("Gen2SigTestVersion"));
                    }
                    
                }
                else
                {
                    mSigTestLib.SetProperty("SigVersion","SigTest 3.2.11");
                    if(FWAppObj.GetProperty("Gen1SigTestVersion") != "")
                    {

                        mSigTestLib.SetProperty("SigVersion","SigTest " + FWAppObj.GetProperty("Gen1SigTestVersion"));
                    }
                }

                FWAppObj.UpdateRunStats("Sigtest template:"+TemplateFile +"\n");

                // Setup SigTest
                mSigTestLib.SetWaveformFile(strWaveformFile);
                mSigTestLib.LoadSetup(TemplateFile);
                mSigTestLib.UseFixedRj(SpecifyRj);
                mSigTestLib.FixedRjValue(dRjValue);

                FWAppObj.UpdateRunStats("Running SigTest\n");
                
                mSigTestLib.SetDataRate(GetDataRate());

                // Run SigTest
                mSigTestLib.RunSigTest();

                // Stored before ComputeResult and result parsing, so the screenshot stays
                // available to RunTest even if those later steps throw.
                strLastSigTestImage = mSigTestLib.GetScreenshots();
                if (!String.IsNullOrEmpty(strLastSigTestImage))
                {
                    FWAppObj.LiveUpdateImage("SigTest Screenshots", strLastSigTestImage);
                }
                mSigTestLib.ComputeResult();
                FWAppObj.UpdateRunStats("Sigtest completed\n");

                // Get all the results
                String[] strMeasurementTypeArray = strMeasurementType.Split(',');
                List<double> dMeasurementValueList = new List<double>();
                for(int iIndex=0; iIndex < strMeasurementTypeArray.Length; iIndex++)
                {
                    // Get the result
                    dMeasurementValueList.Add(double.Parse(mSigTestLib.GetResult(strMeasurementTypeArray[iIndex])));
                    DebugConsole.FWDebug.PrintLine("Sigtest result=" + dMeasurementValueList[iIndex].ToString());
                }
                
                
                return dMeasurementValueList;
            }
            catch(AppFrameworkUserStopException)
            {
                throw;
            }
            catch(Exception e)
            {
                throw new AppFrameworkException(e.Message);
            }

    
        }

        /// <summary>
        /// Always requests two values, eye height first and Max Peak-to-Peak Jitter second, over a
        /// 2,000,000 UI capture; RunTest reads them by those positions.
        /// </summary>
        public List<double> GetSigMeasurement()
        {
            try
            {
                // Clear the previous SigTest screenshot 
                strLastSigTestImage = "";
                bool bSpecifiedRj = false;
                double dSpecifiedRj = 0;

                String strEyeHeightMeasurement = "Extrapolated Eye Height";
                String strMeasurements = "";
                // Fetch RJ calibration
                try
                {
                    // Only Gen1_5G uses the composite eye height and a fixed Rj, taken from the
                    // Measured Value of the Gen1RjCalibration result ("Gen1_5G" with "_5G"
                    // removed, plus "RjCalibration"). Other rates keep the extrapolated eye
                    // height, with fixed Rj off and 0.
                    if(FWAppObj.GetProperty("DataRate") == "Gen1_5G") 
                    { 
                        strEyeHeightMeasurement = "Composit Eye Height";
                        bSpecifiedRj = true;
                        string strPlugInName = FWAppObj.GetProperty("DataRate").Replace("_5G", "").Replace("_10G", "") + "RjCalibration";
                        double dRjMeasSetpoint = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strPlugInName, "Settings", "DataRate=" + FWAppObj.GetProperty("DataRate") + ",SjFrequency=" + "Any"));
                        dSpecifiedRj = double.Parse(ReportModuleObj.ResultReport.GetResultValue(strPlugInName, "Measured Value", "DataRate=" + FWAppObj.GetProperty("DataRate") + ",SjFrequency=" + "Any")); 
                    }
                }
                catch(Exception e)
                {
                    // Any lookup or parse failure, such as a missing Rj calibration result, ends
                    // the measurement with this message.
                    throw new AppFrameworkException("Error in Getting Rj Measurement");
                }

                strMeasurements += strEyeHeightMeasurement + ",Max Peak-to-Peak Jitter";
                

                return GetSigTestMultipleMeasurement(strMeasurements, GetTemplateFile(), bSpecifiedRj, dSpecifiedRj, 2000000);
            }
            catch(AppFrameworkUserStopException)
            {
                throw;
            }
            catch(Exception e)
            {
                // Any failure is passed on to the caller.
                throw new AppFrameworkException(e.Message);
            }
        }

        public String GetLastSigTestImage()
        {
            return strLastSigTestImage;
        }

        /// <summary>
        /// Returns false without writing any result when no margin-search result can be found;
        /// otherwise writes the image, result and measurements and returns true.
        /// </summary>
        public override bool RunTest()
        {
            BertID = "BERT";
            ScopeID = "Scope";


            FWAppObj.UpdateRunStats("Running " + FWAppObj.GetCurrentTestName() + "\n");

            // CP0 is the default pattern; any data rate containing Gen2 switches to CP9 and to the
            // Gen2 margin-search plugin name.
            BertPatternFile = "CP0";

            ScopeSetupFile = "SetupChannel";

            
            if(FWAppObj.GetProperty("DataRate").Contains("Gen2"))
            {
                
                BertPatternFile = "CP9";
            }

            IBertScope mBert = (IBertScope) Equipment.GetEquipment( BertID );
            IOscilloscope mScope = (IOscilloscope)Equipment.GetEquipment( ScopeID );

            // Commas become double underscores and any "__Any" part is dropped, e.g. "A,B,Any"
            // becomes "A__B"; the config name is the plugin name, "_", that string and
            // "_PassingConfig".
            string strPattern = FWAppObj.GetCurrentTestCondition().Replace(",", "__").Replace("__Any", "");
            string strBertPlugin = "";
                
            if(FWAppObj.GetProperty("DataRate").Contains("Gen2"))
            {
                    strBertPlugin = "USB_3_1_Gen2_RxSjMarginSearchTest";
            }
            else
            {
                strBertPlugin = "USB_3_1_Gen1_RxSjMarginSearchTest";
            }      
            string strConfig = strBertPlugin + "_"+strPattern+"_PassingConfig";        
            mBert.LoadPreset(strConfig);

            // Fetch Margin Search result
            string strPreset = "";
            try
            {
                // The margin-search result is keyed by the DataRate and SjFrequency properties; an
                // exception or an empty result stops the test before the scope is used.
                strPreset = ReportModuleObj.ResultReport.GetResult(strBertPlugin, "DataRate=" + FWAppObj.GetProperty("DataRate") + ",SjFrequency=" + FWAppObj.GetProperty("SjFrequency"));
            }
            catch(Exception e)
            {
                return false;
            }



            if(strPreset == "") { return false; }
                    
            FWAppObj.UpdateRunStats("Loading BERT config file: "+strConfig+"\n");
            FWAppObj.SetCheckCancelPoint();
            mBert.LoadPreset(strConfig);
            mBert.LoadPatternFile(BertPatternFile);

            
            FWAppObj.UpdateRunStats("Recalling scope setup file: "+ScopeSetupFile+"\n");
            FWAppObj.SetCheckCancelPoint();

            // The empty ActionAfterScopeSetupFile of this class runs between the recall and Wait;
            // AutoScale and a single acquisition with a 20 s pause follow before the SigTest
            // capture.
            mScope.RecallSetup(ScopeSetupFile);
            ActionAfterScopeSetupFile();
            mScope.Wait();
            mScope.Clear();

            FWAppObj.UpdateRunStats("Autoscaling waveform.\n");
            AutoScale();
            mScope.Clear();
            mScope.Wait();
            
            mScope.RunSingle();
            System.Threading.Thread.Sleep(20000);
            mScope.Wait();

            // Fetch the sig measurements        
            double dSigMeasValue = 0.0;
            double dTj = 0;
            // Only records that SigTest returned values; no limit is checked. Any failure other
            // than a user stop leaves both values at 0 and the result False.
            bool bSigMeasPassed = false;
            try
            {
               List<double> lMeasurementValues = GetSigMeasurement();
               if(lMeasurementValues != null)
               {
                   dSigMeasValue = lMeasurementValues[0];
                    // Jitter is turned into UI by multiplying by 1e-12 and the data rate: e.g. 50
                    // at 5e9 gives 0.25 UI.
                    dTj =  lMeasurementValues[1] * 1E-12/(1/PCIECEMStandardCalMethod.GetDataRate());
                    bSigMeasPassed = true;
               }

            }
            catch(AppFrameworkUserStopException)
            {
                throw;
            }
            catch(Exception e)
            {
                dSigMeasValue = 0;
                dTj = 0;
            }
            
            


            // The image is written whenever a path exists, even if the measurement failed after
            // SigTest produced the screenshot.
            String strCaptureImage = GetLastSigTestImage();
            DebugConsole.FWDebug.PrintLine("image file " + strCaptureImage + "\n");

            // Write image into report
            if(!String.IsNullOrEmpty(strCaptureImage))
            {
                DebugConsole.FWDebug.PrintLine("Writing image file " + strCaptureImage + "\n");
                ReportModuleObj.ResultReport.WriteImage("Eye Diagram", strCaptureImage);
            }
            ReportModuleObj.ResultReport.WriteResult(bSigMeasPassed ? "True" : "False");
            ReportModuleObj.ResultReport.WriteMeasValue("Eye Height", dSigMeasValue, "V", 0.001);
            ReportModuleObj.ResultReport.WriteMeasValue("Tj", dTj, "UI(p-p)", 0.0001);
            FWAppObj.UpdateRunStats("Eye Diagram Captured.\n");
 

            return true;
        }
    }
}
