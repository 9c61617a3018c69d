/*
 * Drives one instrument model over SCPI by overriding the parent driver class with this model's
 * command forms, mostly CALCulate<ch>:MEASure<n> where the parent uses TRACe<n>. WriteCmd and
 * Query each add their own 100 ms pause on top of the parent's 100 ms pause, so every command here
 * costs two pauses. Most setters follow their write with :SYST:ERR?. File output shares one route:
 * a command makes the instrument write a fixed temporary file on its own disk.
 * CopyRemoteFileToLocal then pulls that file across with :MMEM:TRAN? and ReadBinary and writes it
 * to a local path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using EquipmentLib;

namespace EquipmentLib
{
    public class KeysightE5080BENA : KeysightENA
    {

        public KeysightE5080BENA()
        {
            // Newline ends replies and Timeout starts at 20000. These repeat what the parent
            // constructor has already set, because the parent constructor runs first.
            TerminationChar = '\n';

            this.Timeout = 20000;
        }
         
        public override void SetTimeout(int iTimeOut)
        {
            // The parent override stores the value in Timeout and does not call further up.
            base.SetTimeout(iTimeOut);
        }
         
        public override bool WriteCmd(string command)
        {
            bool bReturn = base.WriteCmd(command);

            // This sleep stacks with the 100 ms sleep inside the parent WriteCmd, so back-to-back
            // writes are at least 200 ms apart.
            Thread.Sleep(100);

            return bReturn;
        }

        public override string Query(string query)
        {
            string strRet = base.Query(query); 

            // The same stacking applies as in WriteCmd: the parent Query has already slept 100 ms
            // before this extra 100 ms.
            Thread.Sleep(100);
             
            return strRet;
        }
         
        public override string GetEquipmentTypeName()
        {
            return "KeysightE5080BENA";
        }

        public override string GetSavedFilePath()
        {
            // When no default save path is set, the folder is built from the application name with
            // spaces turned into underscores; an app called "RF Test" gives a folder ending in
            // RF_Test\. The trailing backslash lets callers append a bare file name directly.
            if (m_strDefaultSavePath == "") return ("C:\\BRIVATRA\\keysightENA\\Setup\\" + FWAppObj.GetAppName().Replace(" ", "_")) + "\\";
             
            return m_strDefaultSavePath;
        }



        public override void PresetSetup()
        {

            WriteCmd(":SYSTem:PRESet");

          
            // :SYST:ERR? reads and removes the oldest entry from the SCPI error queue. Its reply
            // is not inspected, here or in the methods below that issue it after a command.
            Query(":SYST:ERR?");

        }

        public override void NARunStop(string strChannel)
        {
            // Turns continuous triggering off for the given channel number.
            WriteCmd(":INIT" + strChannel + ":CONT 0");
        }

        public override void SetChannelDisplayMax(string strChannel, bool bMax)
        {

            // The window number comes from strChannel: MAX enlarges that window and NORM restores
            // it.
            if (bMax)
            {
                WriteCmd("DISP:WIND" + strChannel + ":SIZE MAX");
            }
            else
            {
                WriteCmd("DISP:WIND" + strChannel + ":SIZE NORM");
            }
          
            Query(":SYST:ERR?");
        }

        public override void SetTraceDisplayMax(string strChannel, string strTrace, bool bMax)
        {

            // The maximize command names neither channel nor trace, so SetActiveTrace runs first
            // to choose its target.
            SetActiveTrace(strChannel, strTrace);
            if (bMax)
            {
                WriteCmd("DISP:TMAX 1");
            }
            else
            {
                WriteCmd("DISP:TMAX 0");
            }
          
        }

        public override void SetSweepDelay(string strChannel, double dTime)
        {
            WriteCmd(":SENSe" + strChannel + ":SWEep:DELay " + dTime.ToString());

            // The parent SetSweepDelay sends the same delay command again before calling its own
            // base, so the instrument receives it twice.
            base.SetSweepDelay(strChannel, dTime);
        }

        /// <summary>
        /// Returns the local path that was written, or "" when the instrument sent no bytes or any
        /// step threw. The transfer query goes out first. Its binary reply is only read by
        /// ReadBinary after the local folder exists, so folder creation happens between the request
        /// and the read.
        /// </summary>
        public string CopyRemoteFileToLocal(string strSourceFileName, string strDestinationFile)
        {
            try
            {
                string strDestinationPath = strDestinationFile;
                // The source name is wrapped in single quotes here, while the parent version uses
                // double quotes.
                WriteCmd(":MMEM:TRAN? '" + strSourceFileName + "'");
                // A destination without ':' has no drive letter and is placed under the app-data
                // path's ENA subfolder. "scan\a.png" lands in <app-data>\ENA\scan\a.png, while
                // "D:\out\a.png" is kept as given.
                if(strDestinationFile.Contains(":") == false)
                {
                    strDestinationPath = FWAppObj.GetAppAppDataPath() + "\\ENA\\" + strDestinationFile;
                }

                if(Directory.Exists(Path.GetDirectoryName(strDestinationPath)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strDestinationPath));
                }

                List<byte> bsBytes = ReadBinary();

                // A null or zero-length reply counts as failure and returns "" before any existing
                // local file is touched.
                if (bsBytes == null)
                {
                    return "";

                }

                if (bsBytes.Count == 0)
                {
                    return "";
                }

                FWDebug.Print("Copying file " + strDestinationPath + "\n");

                // Any existing file is deleted and then created again, so the result holds only
                // the newly received bytes.
                if (File.Exists(strDestinationPath) == true) File.Delete(strDestinationPath);

                FileStream fstreamPicture = new FileStream(strDestinationPath, FileMode.Create);

                FWDebug.Print("Opening Binary Stream\n");

                BinaryWriter binaryWriter = new BinaryWriter(fstreamPicture);

                binaryWriter.Write(bsBytes.ToArray());

                FWDebug.Print("Done Writing Stream\n");

                binaryWriter.Close();
                fstreamPicture.Close();
                 
                binaryWriter.Dispose();
                fstreamPicture.Dispose();

                return strDestinationPath;

            }
            catch (Exception ex)
            {
                // Any exception, including local I/O errors such as a bad path, is reported with
                // this same not-available message and ends in the "" return below.
                FWAppObj.ShowMessage("Error: File " + strSourceFileName + " is not available in ENA.", "Copy File Error", "OK");
            }
            return "";
        }
         

        public override void LoadPreset(string strFile)
        {
            string strPresetName = strFile;

            // A name without ':' is resolved against GetSavedFilePath(), and .sta is added unless
            // the name already ends with it in any letter case. "Band1" becomes <setup
            // folder>Band1.sta, and "Band1.STA" keeps its extension.
            if (strFile.Contains(":") == false)
            {
                strPresetName = GetSavedFilePath() + strFile;
            }

            if(strPresetName.ToUpper().EndsWith(".STA") == false)
            {
                strPresetName += ".sta";
            }

            WriteCmd(":MMEM:LOAD \"" + strPresetName + "\"");
            Query(":SYST:ERR?");

            // Blocks one more second after the load and its error read, on top of the per-command
            // pauses.
            Thread.Sleep(1000);
        }


        public override void SavePreset(string strFile)
        {
            string strPresetName = strFile;

            // This resolves names the same way LoadPreset does, so a state saved under a bare name
            // loads back with that same name.
            if (strFile.Contains(":") == false)
            {
                strPresetName = GetSavedFilePath() + strFile;
            }

            if (strPresetName.ToUpper().EndsWith(".STA") == false)
            {
                strPresetName += ".sta";
            }

            WriteCmd(":MMEM:STOR \"" + strPresetName + "\"");
               
            Query(":SYST:ERR?");
        }



        public string GetSavedTracePath()
        {
            // This is the report path's Data\CSV folder, the same folder SaveTraceData uses for
            // bare names.
            return FWAppObj.GetAppReportPath() + "\\Data\\CSV\\";
        }

        public override string SaveTraceData(string strFile)
        {
            // saveFile keeps the caller's text unchanged, while strFile gets .csv added and feeds
            // the relative branch below. "run1" ends as <report>\Data\CSV\run1.csv, and
            // "E:\r\run1" stays as given until the later check adds .csv.
            string saveFile = strFile;

            if (strFile.ToUpper().EndsWith(".CSV") == false)
            {
                strFile += ".csv";
            }

            string strEnaFile = "C:/Temp/ENATempCSV.csv";

            // The displayed trace data is written as CSV to a fixed temporary file on the
            // instrument. That file is copied to the local path at the end.
            WriteCmd("MMEMory:STORe:DATA:EXTended '" + strEnaFile + "',\"CSV Trace\",\"Channel\",\"Displayed\",-1");
            
            
            Query(":SYST:ERR?");

            // The sleeps total 1.5 s between the store command and the copy, plus the per-command
            // pauses.
            Thread.Sleep(500);
            if (strFile.Contains(":") == false)
            {
                 saveFile = FWAppObj.GetAppReportPath() + "\\Data\\CSV\\" + strFile;
             }

            if (saveFile.ToUpper().EndsWith(".CSV") == false)
            {
                saveFile += ".csv";
            }

           
            Query(":SYST:ERR?");

            Thread.Sleep(1000);

            // Returns the local CSV path, or "" when the copy fails.
            return CopyRemoteFileToLocal("C:\\Temp\\ENATempCSV.csv", saveFile);

        }


        public override string CaptureScreenshot(string strFileName)
        {
            try
            {
                string strEnaFile = "C:\\Temp\\ENATempImage.png";
                 
                FWDebug.Print("Capturing screen shots: " + strFileName + "\n");


                string strTempFile = strFileName;


                // The previous temporary image is deleted before HCOPY:FILE writes a new one. If
                // the capture then fails, the copy finds no file instead of the stale image.
                WriteCmd(":MMEM:DELETE \"" + strEnaFile + "\"");
                Query(":SYST:ERR?");

                Thread.Sleep(500);

                WriteCmd("HCOPY:FILE \"" + strEnaFile + "\"");

                // A name without ':' goes to the report path's Image folder, and .png is added
                // unless already present in any letter case. "shot1" becomes
                // <report>\Image\shot1.png.
                if (strFileName.Contains(":") == false)
                {
                    strTempFile = FWAppObj.GetAppReportPath() + "\\Image\\" + strFileName;
                }

                if (strTempFile.ToUpper().EndsWith(".PNG") == false)
                {
                    strTempFile += ".png";
                }


                Query(":SYST:ERR?");

                Thread.Sleep(1000);

                return CopyRemoteFileToLocal(strEnaFile, strTempFile);



            }
            catch (Exception ex)
            {
                // Copy failures are handled inside CopyRemoteFileToLocal, so this catch only sees
                // errors raised before the copy. It shows the exception text and falls through to
                // return "".
                FWAppObj.ShowMessage("Error: Screenshot cannot be captured.\n" + ex.Message, "Screen shots Errors", "OK");
            }
            return "";
        }

        
        public override string GetInfo()
        {
            // *IDN? is the standard SCPI identification query; the raw reply string is returned
            // unparsed.
            return Query("*idn?");
        }

        public override void SetBalanceOn(string strChannel, string strTrace, string strValue)
        {
            WriteCmd(":CALCulate" + strChannel + ":FSIMulator:BALun:PARameter" + strTrace + ":STATe " + strValue);
            Query(":SYST:ERR?");
        }

        public override void SetTrace2PairDifferentialParameter(string strChannel, string strTrace, string strDifferentialParameter)
        {
            // This model takes the :BAL keyword where the parent uses :BBAL.
            WriteCmd(":CALC" + strChannel + ":FSIM:BAL:PAR" + strTrace + ":BAL " + strDifferentialParameter);
            Query(":SYST:ERR?");
        }

        public override void SetPortZConvert(string strChannel, string strPort, double dValue)
        {
            WriteCmd(":CALC" + strChannel + ":FSIM:SEND:ZCON:PORT" + strPort + ":Z0 " + dValue.ToString());
            Query(":SYST:ERR?");
        }

        public override void EnableLimitLine(string strChannel, string strTrace, string strState)
        {
            WriteCmd("CALCulate:MEASure" + strTrace + ":LIMit:STATe " + strState);

        }

        public override void SetLimitLineDisplayState(string strChannel, string strTrace, string strState)
        {
            WriteCmd(":CALCulate" + strChannel + ":TRACe" + strTrace + ":LIMit:DISPlay " + strState);
            // After writing, the parent override runs; it sends its own display command before
            // reaching the base class.
            base.SetLimitLineDisplayState(strChannel, strTrace, strState);
        }

        public override void SetTraceFormat(string strChanel, string strTrace, string strFormat)
        {
            WriteCmd(":CALCulate" + strChanel + ":TRACe" + strTrace + ":FORMat " + strFormat);
            Query(":SYST:ERR?");
        }

        public override double GetMarkerY(string strChannel, string strMarker)
        {
            // The first comma-separated field of the reply is parsed with the invariant culture,
            // so "-3.25,0" gives -3.25 regardless of system locale. A non-numeric first field
            // makes Double.Parse throw.
            return Double.Parse(Query(":CALC" + strChannel + ":MARK" + strMarker + ":Y?").Split(new char[]{ ',' })[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string GetLimitTestFail(string strChannel, string strTrace)
        {
            // The raw fail reply is returned as text and not converted to a bool.
            return Query(":CALCulate" + strChannel + ":MEASure" + strTrace + ":LIMit:FAIL?");
        }



        public override void AbortCalibration(string strChannel)
        {
            WriteCmd(":SENS" + strChannel + ":CORR:COLL:CLE");
            // The parent override sends the same clear command again before calling its own base.
            base.AbortCalibration(strChannel);
        }




        /// <summary>
        /// Blocks until one sweep completes. Continuous triggering is turned on and the sweep is
        /// put on hold; after 500 ms a single sweep is started. SWE:MODE? is then polled once per
        /// second, and the loop ends only when the reply is anything other than the exact text GRO,
        /// so the method returns no sooner than about 1.5 s after the hold.
        /// </summary>
        public override void NARunSingle(string strChannel)
        {
            WriteCmd(":INITiate" + strChannel + ":CONTinuous 1");
            WriteCmd("SENS" + strChannel + ":SWE:MODE HOLD");
            Thread.Sleep(500);
            WriteCmd("SENS" + strChannel + ":SWE:MODE SINGle");
            string strSweepMode = "GRO";
            while (strSweepMode == "GRO")
            {
                    Thread.Sleep(1000);
                    strSweepMode = Query("SENS" + strChannel + ":SWE:MODE?");
            }
        }



        public override void SetActiveChannel(string strChannel)
        {
            // A channel is made active by selecting trace 1 in that channel's window.
            WriteCmd(":DISPlay:WINDow" + strChannel + ":TRACe1:SELect");
            Query(":SYST:ERR?");
        }


        public override void SetActiveTrace(string strChannel, string strTrace)
        {
            WriteCmd(":DISPlay:WINDow" + strChannel + ":TRACe" + strTrace + ":SELect");
            Query(":SYST:ERR?");
        }

        public override void SetActiveMarker(string strChannel, string strMarker, string strState)
        {
            // This method and the search start/stop setters below always address measurement 1,
            // whatever trace is passed or active.
            WriteCmd("CALCulate" + strChannel + ":MEASure1:MARKer"+strMarker+" " + strState);
            Query(":SYST:ERR?");
        }

        public override void E5080BSetMarkToSearchUserSetting(string strChannel, string strTrace, string strMarker, string strUserNo)
        {
            // strUserNo is sent as the user-defined search domain number for that marker on the
            // given measurement.
            WriteCmd("CALCulate" + strChannel + ":MEASure"+strTrace+":MARKer"+strMarker+":FUNCtion:DOMain:USER " + strUserNo);
            Query(":SYST:ERR?");
        }

        public override void SetMarkerSearchStart(string strChannel, string strMarker, double dValue)
        {
            WriteCmd("CALCulate" + strChannel + ":MEASure1:MARKer" + strMarker + ":FUNCtion:DOMain:USER:STARt " + dValue.ToString());
            Query(":SYST:ERR?");
        }

        public override void SetMarkerSearchStop(string strChannel, string strMarker, double dValue)
        {
            WriteCmd("CALCulate" + strChannel + ":MEASure1:MARKer" + strMarker + ":FUNCtion:DOMain:USER:STOP " + dValue.ToString());
            Query(":SYST:ERR?");
        }

        public override void E5080BEnableMarkerSearch(string strChannel, string strTrace, string strMarkerNo, string strMode)
        {
            // strMode is sent verbatim as the marker's tracking setting on the given measurement.
            WriteCmd("CALCulate" + strChannel + ":MEASure" + strTrace + ":MARKer" + strMarkerNo + ":FUNCtion:TRACking " + strMode);
            Query(":SYST:ERR?");
        }

        public override void E5080BExcuteMarkerSearch(string strChannel, string strMarker, string strMode)
        {
            // This execute command names channel and marker but no measurement number.
            WriteCmd("CALCulate" + strChannel + ":MARKer" + strMarker + ":FUNCtion:EXECute " + strMode);
            Query(":SYST:ERR?");
        }

        public override void EnableGatingFunction(string strChannel, string strTrace, string strStatus)
        {
            WriteCmd("CALCulate" + strChannel + ":MEASure" + strTrace + ":FILTer:TIME:STATe "+strStatus);
            Query(":SYST:ERR?");
        }


        public override void SetGatingStartTime(string strChannel, string strTrace, string strStartTime)
        {
            WriteCmd(":CALCulate" + strChannel + ":MEASure" + strTrace + ":FILTer:GATE:TIME:STARt "+strStartTime);
            Query(":SYST:ERR?");
        }

        public override void SetGatingStopTime(string strChannel, string strTrace, string strStopTime)
        {
            WriteCmd(":CALCulate" + strChannel + ":MEASure" + strTrace + ":FILTer:GATE:TIME:STOP " + strStopTime);
            Query(":SYST:ERR?");
        }

        //To See Measure Trace Data
        public override void TurnOnTraceDataDisplay(string strChannel, string strTrace, string strStatus)
        {
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":STAT " + strStatus);
            Query(":SYST:ERR?");
        }

        //current trace to memory
        public override void SetTraceDataToMemory(string strChannel, string strTrace)
        {
            // The trace is made active first, and the memorize command also names it through
            // MEASure<trace>.
            SetActiveTrace(strChannel, strTrace);
            WriteCmd(":CALCulate" + strChannel + ":MEASure" + strTrace + ":MATH:MEMorize");
            Query(":SYST:ERR?");
        }

        //To See Memory Trace
        public override void TurnOnTraceMemoryDisplay(string strChannel, string strTrace, string strStatus)
        {
            WriteCmd(":DISPlay:WINDow" + strChannel + ":TRACe" + strTrace + ":MEMory "+strStatus);
            Query(":SYST:ERR?");
        }

        public override void SetGatingType(string strChannel, string strTrace, string strType)
        {
            WriteCmd(":CALCulate" + strChannel + ":MEAS" + strTrace + ":FILTer:GATE:TIME:TYPE " + strType); 
            Query(":SYST:ERR?");
        }

        public override void SetGatingShape(string strChannel, string strTrace, string strType)
        {
            // Unlike SetGatingType above, this method makes the trace active before writing.
            SetActiveTrace(strChannel, strTrace);
            WriteCmd(":CALCulate" + strChannel + ":MEASure" + strTrace + ":FILTer:GATE:TIME:SHAPe " + strType);
            Query(":SYST:ERR?");
        }




        public override bool IsCalSetExist(string CalSetName)
        {
            string strResult = Query("CSET:EXISts? \"" + CalSetName + "\"");
            // Any reply containing a 1 anywhere, such as "1" or "+1", counts as existing; every
            // other reply gives false.
            if (strResult.Contains("1")) return true;
            else return false;
        }

        public override void ApplyCalSetToChannel(string Channel, string CalSetName)
        {
            // The cal set name is wrapped in double quotes so names with spaces are sent as one
            // argument.
            WriteCmd("SENS" + Channel + ":CORR:CSET:ACT \"" + CalSetName + "\",1");
            Query(":SYST:ERR?");
        }

        public override void SaveSNP(string strPath, string strFilename)
        {

            // An empty path falls back to the report path's Data\SNP folder, which is created if
            // missing.
            if (strPath == "")
            {
                strPath = FWAppObj.GetAppReportPath() + "\\Data\\SNP\\";
            }

            if(Directory.Exists(strPath) == false)
            {
                Directory.CreateDirectory(strPath);
            }

            // Only .s1p to .s4p, in any letter case, are kept. Any other name gets .s4p appended,
            // so "dut" becomes "dut.s4p".
            if (
                    strFilename.ToUpper().EndsWith(".S4P") == false &&
                    strFilename.ToUpper().EndsWith(".S3P") == false &&
                    strFilename.ToUpper().EndsWith(".S2P") == false &&
                    strFilename.ToUpper().EndsWith(".S1P") == false)
            {
                strFilename += ".s4p";
            }


            // The instrument's temporary file takes the same extension as the target, so "dut.S2P"
            // is stored as a .S2P temporary file.
            string strEnaFile = "C:/Temp/ENATempSNP" + Path.GetExtension( strFilename);

            if(strPath.EndsWith("\\") == false)
            {
                strPath += "\\";
            }

            // The old temporary file is deleted and a fresh one stored before the copy. The copy
            // result is not returned, so a failure only surfaces through the message inside
            // CopyRemoteFileToLocal.
            WriteCmd(":MMEM:DELETE '" + strEnaFile + "'");
            Query(":SYST:ERR?");
            WriteCmd("MMEM:STOR '" + strEnaFile + "'"); 
            Query(":SYST:ERR?");

            string saveFile = strPath + strFilename;

            CopyRemoteFileToLocal(strEnaFile, saveFile);
        }

    }
}
