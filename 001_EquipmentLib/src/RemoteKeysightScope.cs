/*
 * Saves one scope waveform source to a binary file and returns the path it was written to.
 * SaveWaveformFile turns a bare name into a full path and swaps the drive letter, then calls
 * SaveWaveform. SaveWaveform sends the delete, view and save commands through the inherited
 * WriteCmd and polls *OPC? through ReadCmd until the scope reports completion. Fixed sleeps block
 * the calling thread, so one save takes several seconds at least.
 */
using System;
using System.Linq;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using System.IO.Ports;
using System.Windows.Forms;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.EquipmentLib;

namespace EquipmentLib
{
    public class RemoteKeysightScope:AgilentScope, IOscilloscope, IGenericIO
    {
        public override string GetVendorName()
        {
            return "Agilent";
        }
        public override string GetEquipmentTypeName()
        {
            return "RemoteKeysightScope";
        }
        public string SaveWaveformFile(string channel, string strFileName)
        {
            string absLocation = strFileName;
            // A name with no slash or backslash goes to the app data Waveform folder with .bin
            // added, so "ch1" becomes "<appdata>\Waveform\ch1.bin"; a name with either separator
            // is used as given, with no extension added.
            if (!strFileName.Contains("\\") && !strFileName.Contains("/"))
            {
                absLocation = FWAppObj.GetAppAppDataPath() + "\\Waveform\\" + strFileName + ".bin";
            }

            string saveFileLocation = "";
            // The path sent to the scope carries S: in place of C:, so "C:\data\w.bin" is sent as
            // "S:\data\w.bin"; the returned path is mapped back the other way.
            absLocation = absLocation.Replace("C:", "S:");
            this.SaveWaveform(channel, absLocation, out saveFileLocation);
            System.Threading.Thread.Sleep(1000);
            saveFileLocation = saveFileLocation.Replace("S:", "C:");
            return saveFileLocation;

        }

        /// <summary>
        /// Returns false when the save throws or the scope does not report completion in time.
        /// </summary>
        public bool SaveWaveform(string wfmSource, string absLocation, out string savedFileAbsLocation)
        {
            string _tempWfmSource = wfmSource;
            string _reply = "";

            savedFileAbsLocation = absLocation;
            bool bComplete = false;
            string strSource = "";
            // Math and function sources become FUNC plus their last character, and channel sources
            // CHAN plus their last character, so "Math1" gives "FUNC1"; MATH and FUNC are tested
            // before CHAN, and other text passes unchanged.
            if (wfmSource.ToUpper().Contains("MATH") || wfmSource.ToUpper().Contains("FUNC"))
                strSource = "FUNC" + wfmSource.Substring(wfmSource.Length - 1);
            else if (wfmSource.ToUpper().Contains("CHAN"))
                strSource = "CHAN" + wfmSource.Substring(wfmSource.Length - 1);
            else
                strSource = wfmSource;

            WriteCmd(":DISK:DELETE \"" + savedFileAbsLocation + "\"");
            System.Threading.Thread.Sleep(1000);

            try
            {
                try
                {
                    // The folder is created locally with S: mapped back to C:; a failure here is
                    // only logged and the save still goes ahead.
                    string absDirLocation = System.IO.Path.GetDirectoryName(savedFileAbsLocation.Replace("S:", "C:"));
                    if (!System.IO.Directory.Exists(absDirLocation))
                        System.IO.Directory.CreateDirectory(absDirLocation);
                }
                catch (Exception ex)
                {
                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.ErrorMessage, "Could not create directory to save the file :: SaveChannel() ->", ex);
                }

                WriteCmd(":WAVeform:VIEW ALL");
                System.Threading.Thread.Sleep(100);

                FWAppObj.FWHost.StatusMessage = "Writing Channel" + _tempWfmSource + " data to hard disk for analysis";
                WriteCmd(":DISK:SAVE:WAVEFORM " + strSource + ",\"" + absLocation + "\",BIN,ON; *OPC;");

                System.Threading.Thread.Sleep(2000);

                // Each poll takes about 2 s (500 ms before the read, 1500 ms after) and the loop
                // stops after 60 polls, about two minutes beyond the first 2 s wait; any reply
                // containing "1" counts as done.
                int waitCounter = 0;
                while (!(bComplete))
                {
                    WriteCmd("*OPC?");
                    System.Threading.Thread.Sleep(500);
                    ReadCmd(ref _reply);
                    if (_reply.Contains("1"))
                        bComplete = true;
                    System.Threading.Thread.Sleep(1500);
                    waitCounter = waitCounter + 1;
                    if (waitCounter >= 60)
                        break;
                }

                FWAppObj.FWHost.StatusMessage = bComplete ? "Writing Channel" + _tempWfmSource + " data to hard disk is completed" : "Error in writing Channel" + _tempWfmSource + " data";
            }
            catch (Exception Ex)
            {
                FWAppObj.FWHost.StatusMessage = "Error in writing Channel" + _tempWfmSource + " data";
            }

            return bComplete;
        }

    }
}
