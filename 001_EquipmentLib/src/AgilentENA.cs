/*
 * Controls a network analyzer by SCPI commands and copies files from its disk to the PC. Presets
 * are loaded and saved under GetSavedFilePath. SaveTrace and CaptureScreenshot first write their
 * data to a fixed temporary file on the instrument, after deleting the old copy. They then call
 * CopyRemoteFileToLocal, which requests that file with :MMEM:TRAN? and writes the returned bytes
 * to a local path. Instrument commands are followed by a :SYST:ERR? query whose reply is not
 * checked, and fixed sleeps give the instrument time to finish.
 */
using System;
using System.IO;
using System.Threading;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;

namespace EquipmentLib
{
    public class AgilentENA : Equipment
    {
        public override string GetEquipmentTypeName()
        {
            return "AgilentENA";
        }

        /// <summary>
        /// An empty m_strDefaultSavePath selects a folder on the instrument named after the
        /// application, with spaces turned into underscores.
        /// </summary>
        public override string GetSavedFilePath()
        {
            if (m_strDefaultSavePath == "")
                return "D:/BRIVATRA/Setups/ENA/" + FWAppObj.GetAppName().Replace(" ", "_") + @"/";

            return m_strDefaultSavePath;
        }

        /// <summary>
        /// Returns the local path written. It returns an empty string when the reply is null or
        /// empty, or when any step throws, and a throw also shows a message box. An existing
        /// destination file is deleted and replaced.
        /// </summary>
        public string CopyRemoteFileToLocal(string strSourceFileName, string strDestinationFile)
        {
            try
            {
                string strReturnDestinationFile = strDestinationFile;
  
                WriteCmd(":MMEM:TRAN? \"" + strSourceFileName + "\"");
                // A destination without a drive colon goes under the ENA subfolder of the
                // application data folder.
                if (!strDestinationFile.Contains(":"))
                    strReturnDestinationFile = FWAppObj.GetAppAppDataPath() + @"\ENA\" + strDestinationFile;

                if (!Directory.Exists(Path.GetDirectoryName(strReturnDestinationFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(strReturnDestinationFile));

                var lstResponse = ReadBinary();

                // If there is no response or there are any errors, return immediately
                if (lstResponse == null)
                    return "";

                if (lstResponse.Count == 0)
                    return "";

                FWDebug.Print("Copying file " + strReturnDestinationFile + "\n");
                if (File.Exists(strReturnDestinationFile))
                {
                    File.Delete(strReturnDestinationFile);
                }
            
                FileStream FS = new FileStream(strReturnDestinationFile, FileMode.Create);
                FWDebug.Print("Opening Binary Stream\n");
                BinaryWriter BW = new BinaryWriter(FS);
                BW.Write(lstResponse.ToArray());
                FWDebug.Print("Done Writing Stream\n");
                BW.Close();
                FS.Close();
                BW.Dispose();
                FS.Dispose();

                return strReturnDestinationFile;
            }
            catch (Exception)
            {
                FWAppObj.ShowMessage("Error: File " + strSourceFileName + " is not available in ENA.", "Copy File Error", "OK");
            }

            return "";
        }

        public override void LoadPreset(string strFile)
        {
            string destinationFile = strFile;

            if (!strFile.Contains(":"))
                destinationFile = GetSavedFilePath() + strFile;

            // The check ignores case, so "Setup.STA" is kept as it is and "Setup" becomes
            // "Setup.sta".
            if (!destinationFile.ToUpper().EndsWith(".STA"))
                destinationFile += ".sta";

            WriteCmd(":MMEM:LOAD \"" + destinationFile + "\"");

            Query(":SYST:ERR?");

            Thread.Sleep(1000);
        }

        public override void SavePreset(string strFile)
        {
            string destinationFile = strFile;

            if (!strFile.Contains(":"))
                destinationFile = GetSavedFilePath() + strFile;

            if (!destinationFile.ToUpper().EndsWith(".STA"))
                destinationFile += ".sta";

            WriteCmd(":MMEM:SAVE \"" + destinationFile + "\"");

            Query(":SYST:ERR?");
        }

        public string GetSavedTracePath()
        {
            return @"D:\BRIVATRA\AppData\ENA\TraceFile\" + FWAppObj.GetAppName() + @"\";
        }

        /// <summary>
        /// For "run", both destinationFile and strFile become "run.csv", so the copy lands in the
        /// report path's Trace folder as run.csv. A name containing ':' is copied to that name as
        /// given.
        /// </summary>
        public string SaveTrace(string strFile)
        {
            string destinationFile = strFile.ToUpper().EndsWith(".CSV") ? strFile : strFile + ".csv";

            if (!strFile.ToUpper().EndsWith(".CSV"))
                strFile = strFile + ".csv";

            string internalENAPath = @"C:\Temp\ENATempCSV.csv";
        
            WriteCmd(":MMEM:DELETE \"" + internalENAPath + "\"");
            Query(":SYST:ERR?");
            Thread.Sleep(500);

            WriteCmd(":MMEM:STOR:FDAT \"" + internalENAPath + "\"");
            Query(":SYST:ERR?");
            // Waits 3 s after the store command before the file is requested with :MMEM:TRAN?.
            Thread.Sleep(3000);

            if (!strFile.Contains(":"))
                destinationFile = FWAppObj.GetAppReportPath() + @"\Trace\" + strFile;

            if (!strFile.ToUpper().EndsWith(".CSV"))
                destinationFile = destinationFile + ".csv";

            Query(":SYST:ERR?");
    
            Thread.Sleep(1000);

            return CopyRemoteFileToLocal(internalENAPath, destinationFile);
        }

        public string CaptureScreenshot(string strFileName)
        {
            try
            {
                string internalENAPath = @"C:\Temp\ENATempImage.png";
                FWDebug.Print("Capturing screen shots: " + strFileName + "\n");

                string destinationFile = strFileName;

                WriteCmd(":MMEM:DELETE \"" + internalENAPath + "\"");
                Query(":SYST:ERR?");
                Thread.Sleep(500);

                WriteCmd(":MMEM:STOR:IMAG \"" + internalENAPath + "\"");

                // Here the extension check runs on the final path, which adds ".png" unless the
                // path already ends in .png in any case.
                if (!strFileName.Contains(":"))
                    destinationFile = FWAppObj.GetAppReportPath() + @"\Image\" + strFileName;

                if (!destinationFile.ToUpper().EndsWith(".PNG"))
                    destinationFile += ".png";

                Query(":SYST:ERR?");
                Thread.Sleep(1000);

                return CopyRemoteFileToLocal(internalENAPath, destinationFile);
            }
            catch (Exception ex)
            {
                FWAppObj.ShowMessage("Error: Screenshot cannot be captured.\n" + ex.Message, "Screen shots Errors", "OK");
            }

            return "";
        }

        public override string GetInfo()
        {
            return Query("*idn?");
        }
    }
}
