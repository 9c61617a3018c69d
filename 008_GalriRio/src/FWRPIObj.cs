using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

namespace GalriRio
{
    public class FWRPIObj
    {
        public static bool DebugMode = false;
        public static RichTextBox oRichTextBox = null;
        public static DlgStatusLog oDlgStatus = new DlgStatusLog();
        public static object lLock = new object();

        // MB_TOPMOST
        private const int MessageBoxTopMost = 0x40000;

        public static void Testing()
        {
            lock (lLock)
            {
                for (int i = 0; i < 10; i++)
                {
                    Thread.Sleep(1000);
                }
            }
        }
        public static void Print(string str, Exception exp)
        {
            try
            {
                oRichTextBox = oDlgStatus.rtbDebugLog;
                if (!oDlgStatus.Visible)
                    return;

                // this code method used to cross thread calls 
                lock (lLock)
                {
                    if (oRichTextBox != null)
                    {
                        if (oRichTextBox.Visible == true)
                        {
                            oRichTextBox.BeginInvoke(new MethodInvoker(() =>
                            {
                                oRichTextBox.AppendText(str + "\n");
                            }));

                            if (exp != null)
                                oRichTextBox.BeginInvoke(new MethodInvoker(() =>
                                {
                                    oRichTextBox.AppendText(exp.Message + "\n");
                                }));
                        }
                    }
                }
            }
            catch (Exception exp1)
            {
                MessageBox.Show("Error in rich text box");
                throw new Exception(exp1.Message);
            }

        }
        public static void Print(string str)
        {
            Print(str, null);

        }

        public static string ShowMessage(string strMessage, string strTitle, string strDialogType)
        {
            Form frmShow = new Form();
            frmShow.TopMost = true;
            frmShow.TopLevel = true;
            return MessageBox.Show(frmShow, strMessage, strTitle, (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), strDialogType), MessageBoxIcon.None, MessageBoxDefaultButton.Button1, (MessageBoxOptions)MessageBoxTopMost).ToString();
                       
        }

        public static long GetFileSize(string strFile)
        {
            try
            {
                PrintDebugLog("File Name: " + strFile);
                if (File.Exists(strFile))
                {
                    FileInfo lFileInfo = new FileInfo(strFile);
                    PrintDebugLog("File Size: " + lFileInfo.Length);
                    return lFileInfo.Length;
                }
            }
            catch (Exception exp)
            {
                PrintDebugLog("Get File size exception. " + exp.Message);
            }
            return 0;
        }
        public static bool DeCompress(string strInput,string strOutput )
        {

            // Decompress the passed InputFile and write the Decompressed File to the OutPutFile
            PrintDebugLog("DeCompressing Data");
            using (GZipStream gzip = new GZipStream(File.OpenRead(strInput), CompressionMode.Decompress))
            {
                using (FileStream outfile = File.Create(strOutput))
                {
                    int nread=0;
                    // buffer 64 mb 
                    byte[] buffer = new byte[512 * 1024 * 128];
                    while (nread <= buffer.Length)
                    {
                        nread = gzip.Read(buffer, 0, buffer.Length);
                        if (nread <= 0)
                            break;
                        outfile.Write(buffer, 0, nread);

                    }
                }
            }

            PrintDebugLog("DeCompressing Done");
            return true;
        }
        public static bool Compress(string strInput, string strOutput)
        {

            // Compress the desired file and write it to the specified output file 

            try
            {
                string FileToCompress = strInput;
                int CompressionBlockSize = 512 * 1024 * 128; // 64mb 
                byte[] Buffer = new byte[CompressionBlockSize];

                using (GZipStream compressedDataStream = new GZipStream(File.Create(strOutput), CompressionMode.Compress))
                {
                    using (FileStream fs = File.OpenRead(FileToCompress))
                    {

                        int nread = 0;
                        while (nread <= Buffer.Length)
                        {
                            nread = fs.Read(Buffer, 0, Buffer.Length);
                            if (nread == 0)
                                break;
                            compressedDataStream.Write(Buffer, 0, nread);
                            Print("Read = " + nread);
                            Print("Size = " + fs.Length);

                        }
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                PrintDebugLog("error: " + exp.Message);
                return false;
            }
        }


        public static void PrintDebugLog(string str)
        {
            if (DebugMode == false)
                return;
            Print(str);
        }
        public static byte[] GetFileBuffer(string strFile,int iStart=0,int iEnd=0)
        {
            try
            {
            if (File.Exists(strFile))
            {
                long lSize = GetFileSize(strFile);
                    PrintDebugLog("File Buffer requested:"+ strFile +", Start Chunck="+iStart+", End Chunck = "+iEnd+",File Size " +lSize);
                BinaryReader file = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    byte[] lByteArray=null;
                    
                    if (iEnd == 0 && iStart == 0)
                    {
                        lByteArray = file.ReadBytes((int)lSize);

                    }
                    else
                    {
                        lByteArray = new byte[iEnd];
                        file.BaseStream.Position = iStart;
                        lByteArray = file.ReadBytes(iEnd);
                    }
                    file.Close();
                    file.Dispose();
                    PrintDebugLog("File transferred Done");
                    return lByteArray;
            }
        }
            catch(Exception exp)
        {
                PrintDebugLog("File transferred failed");
                PrintDebugLog("Exception:" + exp.Message);
                throw exp;
            }
            return null;
        }
    }
}
