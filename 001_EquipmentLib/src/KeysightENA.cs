/*
 * Implements a generic instrument driver over SCPI on top of its base class, whose WriteCmd, Query
 * and ReadBinary carry the traffic. Every WriteCmd and Query is followed by a 100 ms pause, and
 * most setters issue :SYST:ERR? afterwards to pop one entry from the error queue. Commands address
 * traces as CALCulate<ch>:TRACe<n>. Several methods make a channel or trace active first because
 * their command names only the window or channel. Saving trace data, screenshots and S-parameter
 * files follows one pattern: delete a fixed temporary file on the instrument, store new content
 * there, then pull it locally through CopyRemoteFileToLocal.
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
    public class KeysightENA : GeneralENA
    {

        public KeysightENA()
        {
            // Newline ends replies and Timeout starts at 20000 for every instance, including
            // subclasses, whose constructors run after this one.
            TerminationChar = '\n';

            this.Timeout = 20000;
        }
         
        public override void SetTimeout(int iTimeOut)
        { 
            // Stores the value directly in Timeout and does not call the base SetTimeout.
            this.Timeout = iTimeOut;
        }
         
        public override bool WriteCmd(string command)
        {
            bool bReturn = base.WriteCmd(command);

            // A fixed 100 ms pause follows every write; a subclass overriding WriteCmd adds its
            // own pause on top.
            Thread.Sleep(100);

            return bReturn;
        }

        public override string Query(string query)
        {
            string strRet = base.Query(query); 

            // The same 100 ms pause follows every query reply.
            Thread.Sleep(100);
             
            return strRet;
        }
         
        public override string GetEquipmentTypeName()
        {
            return "KeysightENA";
        }

        public override string GetSavedFilePath()
        {
            // When no default save path is set, the folder is built from the application name with
            // spaces replaced by underscores and a trailing backslash, so bare file names can be
            // appended.
            if (m_strDefaultSavePath == "") return "C:\\BRIVATRA\\keysightENA\\Setup\\"+ FWAppObj.GetAppName().Replace(" ", "_") + "\\";
             
            return m_strDefaultSavePath;
        }



        public override void PresetSetup()
        { 
            WriteCmd(":SYSTem:PRESet");
             
            Query(":SYST:ERR?");

        }

        public override void NARunStop(string strChannel)
        {
            WriteCmd(":INIT" + strChannel + ":CONT 0");
        }

        public override void SetChannelDisplayMax(string strChannel, bool bMax)
        {
            // The maximize command names no channel, so the channel is made active first to choose
            // its target.
            SetActiveChannel(strChannel);

            if (bMax)
            {
                WriteCmd(":DISP:MAX 1");
            }
            else
            {
                WriteCmd(":DISP:MAX 0");
            }
            Query(":SYST:ERR?");
            base.SetChannelDisplayMax(strChannel, bMax);
        }

        public override void SetTraceDisplayMax(string strChannel, string strTrace, bool bMax)
        {

            // Both the channel and the trace are made active because the window command names
            // neither the trace nor the active item.
            SetActiveChannel(strChannel);
            SetActiveTrace(strChannel, strTrace);
            if (bMax)
            {
                WriteCmd(":DISP:WIND" + strChannel + ":MAX 1");
            }
            else
            {
                WriteCmd(":DISP:WIND" + strChannel + ":MAX 0");
            }
            Query(":SYST:ERR?");
            base.SetTraceDisplayMax(strChannel, strTrace, bMax);
        }

        public override void SetSweepDelay(string strChannel, double dTime)
        {
            WriteCmd(":SENSe" + strChannel + ":SWEep:DELay " + dTime.ToString());

            // Subclasses that call this after their own write cause the delay command to be sent
            // twice.
            base.SetSweepDelay(strChannel, dTime);
        }

        /// <summary>
        /// Returns the local path written, or "" on an empty reply or any exception. The transfer
        /// query is sent first, with the name in double quotes. Its binary reply is read by
        /// ReadBinary only after the local folder has been created.
        /// </summary>
        public string CopyRemoteFileToLocal(string strSourceFileName, string strDestinationFile)
        {
            try
            {
                string strDestinationPath = strDestinationFile;
                WriteCmd(":MMEM:TRAN? \"" + strSourceFileName + "\"");
                // A destination without ':' is relative and goes under the app-data path's ENA
                // subfolder; "a.png" becomes <app-data>\ENA\a.png.
                if(strDestinationFile.Contains(":") == false)
                {
                    strDestinationPath = FWAppObj.GetAppAppDataPath() + "\\ENA\\" + strDestinationFile;
                }

                if(Directory.Exists(Path.GetDirectoryName(strDestinationPath)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strDestinationPath));
                }

                List<byte> bsBytes = ReadBinary();

                // A null or empty read returns "" and leaves any existing local file untouched.
                if (bsBytes == null)
                {
                    return "";

                }

                if (bsBytes.Count == 0)
                {
                    return "";
                }

                FWDebug.Print("Copying file " + strDestinationPath + "\n");

                // Any existing file is removed and then recreated, so only the new bytes remain.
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
                // Local I/O errors reach this catch too and are reported with the same
                // not-available message.
                FWAppObj.ShowMessage("Error: File " + strSourceFileName + " is not available in ENA.", "Copy File Error", "OK");
            }
            return "";
        }
         

        public override void LoadPreset(string strFile)
        {
            string strPresetName = strFile;

            // A bare name is resolved against GetSavedFilePath(), and .sta is added unless already
            // present in any letter case. "Band1" becomes <setup folder>Band1.sta.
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

            // Blocks an extra second after loading, beyond the per-command pauses.
            Thread.Sleep(1000);
        }


        public override void SavePreset(string strFile)
        {
            string strPresetName = strFile;

            // Saving uses the same name resolution as LoadPreset, so both accept the same short
            // names.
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
            // Returns the same per-application setup folder that GetSavedFilePath builds, but
            // without checking m_strDefaultSavePath.
            return "C:\\BRIVATRA\\keysightENA\\Setup\\" + FWAppObj.GetAppName().Replace(" ", "_") + "\\";
        }

        public override string SaveTraceData(string strFile)
        {
            // saveFile keeps the original text, while strFile gains .csv and drives the relative
            // branch. "run1" ends as <report>\Data\CSV\run1.csv, and "E:\r\run1" gets .csv added
            // at the later check.
            string saveFile = strFile;

            if (strFile.ToUpper().EndsWith(".CSV") == false)
            {
                strFile += ".csv";
            }

            string strEnaFile = "C:\\Temp\\ENATempCSV.csv";

            // The old temporary file is removed before :MMEM:STOR:FDAT writes the formatted trace
            // data to the same name.
            WriteCmd(":MMEM:DELETE \"" + strEnaFile + "\"");
            Query(":SYST:ERR?");

            Thread.Sleep(500);

            WriteCmd(":MMEM:STOR:FDAT \"" + strEnaFile + "\"");
            Query(":SYST:ERR?");

            // The sleeps total 4.5 s between the store command and the copy, plus the per-command
            // pauses.
            Thread.Sleep(3000);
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

            return CopyRemoteFileToLocal(strEnaFile, saveFile);

        }



        public override void SaveSNP(string strPath, string strFilename)
        {

            // Only .s4p is recognised here, in any letter case: "dut" becomes "dut.s4p" and
            // "dut.s2p" becomes "dut.s2p.s4p".
            if (strFilename.ToUpper().EndsWith(".S4P") == false)
            {
                strFilename += ".s4p";
            }

            string strEnaFile = "C:\\Temp\\ENATempSNP.s4p";

            WriteCmd(":MMEM:DELETE \"" + strEnaFile + "\"");
            Query(":SYST:ERR?");

            // Ports 1 to 4 are selected for the four-port file and the real/imaginary (RI) data
            // format is set before the store.
            WriteCmd(":MMEM:STOR:SNP:TYPE:S4P 1,2,3,4");
            Query(":SYST:ERR?");

            WriteCmd(":MMEM:STOR:SNP:FORM RI");
            Query(":SYST:ERR?");

            WriteCmd(":MMEM:STOR:SNP \"" + strEnaFile + "\"");
            Query(":SYST:ERR?");

            // With an empty strPath the file goes to the report path's Data\CSV folder. Otherwise
            // strPath and the name are joined with a backslash, so "D:\out" and "dut.s4p" give
            // D:\out\dut.s4p.
            string saveFile = FWAppObj.GetAppReportPath() + "\\Data\\CSV\\" + strFilename;
            if (strPath != "")
            {
                saveFile = strPath + "\\" + strFilename;
            }

            CopyRemoteFileToLocal(strEnaFile, saveFile);


            // The copy result is not checked; the base call receives the name already ending in
            // .s4p.
            base.SaveSNP(strPath,strFilename);

        }

        public override string CaptureScreenshot(string strFileName)
        {
            try
            {
                string strEnaFile = "C:\\Temp\\ENATempImage.png";
                 
                FWDebug.Print("Capturing screen shots: " + strFileName + "\n");


                string strTempFile = strFileName;


                // Deleting the previous image first means a failed store leaves no stale image for
                // the copy to pick up.
                WriteCmd(":MMEM:DELETE \"" + strEnaFile + "\"");
                Query(":SYST:ERR?");

                Thread.Sleep(500);

                WriteCmd(":MMEM:STOR:IMAG \"" + strEnaFile + "\"");
               

                // A bare name goes to the report path's Image folder with .png added, so "shot1"
                // becomes <report>\Image\shot1.png.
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
                // Copy errors are caught inside CopyRemoteFileToLocal, so this catch reports only
                // failures before the copy, with the exception text.
                FWAppObj.ShowMessage("Error: Screenshot cannot be captured.\n" + ex.Message, "Screen shots Errors", "OK");
            }
            return "";
        }


        public override string GetInfo()
        {
            // *IDN? is the standard SCPI identification query; its reply is returned as raw text.
            return Query("*idn?");
        }

        public override void SetBalanceOn(string strChannel, string strTrace, string strValue)
        {
            WriteCmd(":CALCulate" + strChannel + ":FSIMulator:BALun:PARameter" + strTrace + ":STATe " + strValue);
            Query(":SYST:ERR?");
        }

        public override void SetTrace2PairDifferentialParameter(string strChannel, string strTrace, string strDifferentialParameter)
        {
            // Uses the :BBAL keyword; the subclass in this library sends :BAL instead.
            WriteCmd(":CALC" + strChannel + ":FSIM:BAL:PAR" + strTrace + ":BBAL " + strDifferentialParameter);
            Query(":SYST:ERR?");
        }

        public override void SetPortZConvert(string strChannel, string strPort, double dValue)
        {
            WriteCmd(":CALC" + strChannel + ":FSIM:SEND:ZCON:PORT" + strPort + ":Z0 " + dValue.ToString());
            Query(":SYST:ERR?");
        }

        //" ON | OFF "
        public override void EnableLimitLine(string strChannel, string strTrace, string strState)
        {
            WriteCmd(":CALCulate" + strChannel + ":TRACe" + strTrace + ":LIMit " + strState);

            // The base EnableLimitLine runs after the instrument command has been written.
            base.EnableLimitLine(strChannel, strTrace, strState);

        }

        public override void SetLimitLineDisplayState(string strChannel, string strTrace, string strState)
        {
            WriteCmd(":CALCulate" + strChannel + ":TRACe" + strTrace + ":LIMit:DISPlay " + strState);
            base.SetLimitLineDisplayState(strChannel, strTrace, strState);
        }

        public override void SetTraceFormat(string strChanel, string strTrace, string strFormat) 
        {
            WriteCmd(":CALCulate" + strChanel + ":TRACe" + strTrace + ":FORMat " + strFormat);
            Query(":SYST:ERR?");
        }

        public override double GetMarkerY(string strChannel, string strMarker)
        {
            // The first comma-separated field is parsed with the invariant culture, so a "-3.25,0"
            // reply gives -3.25. A non-numeric field makes Double.Parse throw.
            return Double.Parse(Query(":CALC" + strChannel + ":MARK" + strMarker + ":Y?").Split(new char[]{ ',' })[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        public override string GetLimitTestFail(string strChannel, string strTrace)
        {
            // The fail state is returned as raw reply text.
            return Query(":CALCulate" + strChannel + ":TRACe" + strTrace + ":LIMit:FAIL?");
        }





        public override void AbortCalibration(string strChannel)
        {
            // Clears collected calibration data on the channel before handing on to the base
            // override.
            WriteCmd(":SENS"+strChannel+":CORR:COLL:CLE");
            base.AbortCalibration(strChannel);
        }



        public override void SetMarkerSearchStart(string strChannel, double dValue)
        {
            // The search range is per channel; neither marker nor trace number appears in the
            // command.
            WriteCmd(":CALC" + strChannel + ":MARK:FUNC:DOM:STAR " + dValue.ToString());
            base.SetMarkerSearchStart(strChannel, dValue);
        }

        public override void SetMarkerSearchStop(string strChannel, double dValue)
        {
            WriteCmd(":CALC" + strChannel + ":MARK:FUNC:DOM:STOP " + dValue.ToString());
            base.SetMarkerSearchStart(strChannel, dValue);
        }

    

        /// <summary>
        /// Sets one marker's search type; ExcuteMarkerSearch then runs the search for that marker.
        /// </summary>
        public override void SetMarkerSearchMode(string strChannel, string strMarkerNo, string strMode)
        {
            WriteCmd(":CALC" + strChannel + ":MARK" + strMarkerNo + ":FUNC:TYPE " + strMode);
            Query(":SYST:ERR?");
        }

        public override void ExcuteMarkerSearch(string strChannel, string strMarker)
        {
            WriteCmd(":CALC" + strChannel + ":MARK" + strMarker + ":FUNC:EXEC");
            Query(":SYST:ERR?");
        }

        public override void EnableGatingFunction(string strChannel, string strTrace, string strStatus)
        {
            WriteCmd(":CALCulate" + strChannel + ":TRACe" + strTrace + ":FILTer:TIME:STATe "+strStatus);
            Query(":SYST:ERR?");
        }


        public override void SetGatingStartTime(string strChannel,string strTrace, string strStartTime)
        {
            WriteCmd(":CALC" + strChannel + ":TRACe" + strTrace + ":FILTer:GATE:TIME:STAR " + strStartTime);
            Query(":SYST:ERR?");
        }

        public override void SetGatingStopTime(string strChannel, string strTrace, string strStopTime)
        {
            WriteCmd(":CALC" + strChannel + ":TRACe" + strTrace + ":FILTer:GATE:TIME:STOP " + strStopTime);
            Query(":SYST:ERR?");
        }

        //To See Measure Trace Data
        public override void TurnOnTraceDataDisplay(string strChannel, string strTrace, string strStatus)
        {
            // The channel is made active before its trace display state changes.
            SetActiveChannel(strChannel);
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":STAT " + strStatus);
            Query(":SYST:ERR?");
        }

        //current trace to memory
        public override void SetTraceDataToMemory(string strChannel, string strTrace)
        {
            // The memorize command names only the channel, so the trace is made active first to
            // choose which one is copied to memory.
            SetActiveTrace(strChannel, strTrace);
            WriteCmd(":CALC" + strChannel + ":MATH:MEM");
            Query(":SYST:ERR?");
        }

        //To See Memory Trace
        public override void TurnOnTraceMemoryDisplay(string strChannel, string strTrace, string strStatus)
        {
            // The channel is activated first, as in TurnOnTraceDataDisplay.
            SetActiveChannel(strChannel);
            WriteCmd(":DISP:WIND" + strChannel + ":TRAC" + strTrace + ":MEM "+strStatus);
            Query(":SYST:ERR?");
        }

        public override void SetGatingType(string strChannel, string strTrace, string strType)
        {
            // The gating type and shape setters both make the trace active before writing, even
            // though the command also names the trace.
            SetActiveTrace(strChannel, strTrace);
            WriteCmd(":CALC" + strChannel + ":TRACe" + strTrace + ":FILT:TIME " + strType);
            Query(":SYST:ERR?");
        }

        public override void SetGatingShape(string strChannel, string strTrace, string strType)
        {
            SetActiveTrace(strChannel, strTrace);
            WriteCmd(":CALC" + strChannel + ":TRACe" + strTrace + ":FILT:TIME:SHAP " + strType);
            Query(":SYST:ERR?");
        }
    }
}
