/*
 * Sends text commands to a remote TCP server and returns its replies, either as raw bytes or as
 * ASCII text. Each request opens a new connection, writes the command, and reads until the server
 * closes the stream, so one call maps to one connection. The higher-level helpers serialize a
 * command list through TCPIPCommand and send it through SendCommand. File copy chains a size
 * lookup, an optional remote gzip, chunked buffer requests and local decompression. The
 * remote-process helpers start runs and query task status and results by task id, and the class
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
using System.Text;
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TCPIPServer;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace PCIECEM6RxTestPlugin
{
    public class RemoteClient
    {
        /// <summary>
        /// Returns the reply decoded as ASCII, or an empty string when anything fails, including
        /// connection errors and read timeouts, because the exception from the byte-level call is
        /// swallowed here. Callers must treat an empty reply as failure; long.Parse or bool.Parse
        /// on it throws, and those callers fall back to their own defaults.
        /// </summary>
        public static string SendCommand(string strIP, string strPort, string strRemoteCommand)
        {
            try
            {
                byte[] bytBuffer = SendCommandRemoteServerByBuffer(strIP, strPort, strRemoteCommand).ToArray();
                string s = System.Text.Encoding.ASCII.GetString(bytBuffer);
                if (s != null)
                {
                    return s;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception) { }

            return "";
        }

        /// <summary>
        /// There is no length prefix: the reply ends only when the server closes its side. Any
        /// failure is rethrown as AppFrameworkException, and read errors are wrapped twice, so
        /// their message also gains the outer prefix.
        /// </summary>
        public static List<byte> SendCommandRemoteServerByBuffer(string strIP, string strPort, string strRemoteCommand)
        {
            try
            {
                TcpClient tcpclnt = new TcpClient();
                tcpclnt.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                tcpclnt.Connect(strIP, Int32.Parse(strPort));
                Thread.Sleep(10);
                if (tcpclnt.Connected)
                {
                    NetworkStream stm = tcpclnt.GetStream();
                    ASCIIEncoding asen = new ASCIIEncoding();
                    byte[] ba = asen.GetBytes(strRemoteCommand);
                    stm.Write(ba, 0, ba.Length);

                    // Reads take up to 400,000 bytes each, so a 1,000,000-byte reply needs at
                    // least three reads, appended in arrival order.
                    int bufferSize = 400000;
                    byte[] bytesReceived = new byte[bufferSize];
                    List<byte> listBuffer = new List<byte>();
                    // Each Read waits at most 20 s, so a silent server raises an exception that is
                    // wrapped below instead of blocking forever.
                    stm.ReadTimeout = 20000;
                    try
                    {
                        while (true)
                        {
                            // The framework cancel check runs once per chunk, just before each
                            // blocking read.
                            FWAppObj.SetCheckCancelPoint();
                            int bytes = stm.Read(bytesReceived, 0, bufferSize);
                            // A zero-byte read means the server has closed the connection, which
                            // ends the reply.
                            if (bytes != 0)
                            {
                                listBuffer.AddRange(bytesReceived.Take(bytes).ToArray());
                            }
                            if (bytes == 0)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new AppFrameworkException(ex.Message);
                    }
                    finally
                    {
                        tcpclnt.Close();
                    }
                    return listBuffer;
                }
            }
            catch (Exception exp)
            {
                throw new AppFrameworkException("Error in loading remote process. " + exp.Message);
            }

            return null;
        }

        /// <summary>
        /// Any failure, including the empty reply SendCommand gives on a network error, is logged
        /// and yields 0, which CopyRemoteFile treats as an unusable file.
        /// </summary>
        public long GetRemoteFileSize(string strIP, string strPort, string FileName)
        {
            long lRet = 0;
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "BRIVATRAFileCommand", "GetFileSize", FileName };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                FWDebug.PrintLine("strCommand: " + SerializedCommand);
                string strResp = SendCommand(strIP, strPort, SerializedCommand);
                FWDebug.PrintLine("strReturn: " + strResp);
                lRet = long.Parse(strResp);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Getting Remote File Size." + ex.Message);
            }
            return lRet;
        }

        /// <summary>
        /// Inflates in 64 MiB blocks until the decompressor returns 0 bytes. It has no handler, so
        /// open, read or write errors reach the caller.
        /// </summary>
        public static bool DeCompress(string strInput, string strOutput)
        {
            // Output is written with Create, which truncates an existing longer file.
            using (GZipStream inputStream = new GZipStream(File.OpenRead(strInput), CompressionMode.Decompress))
            {
                using (FileStream outputFileStream = File.Create(strOutput))
                {
                    int bufferLength = 0;
                    byte[] buffer = new byte[67108864];
                    while (bufferLength <= buffer.Length)
                    {
                        bufferLength = inputStream.Read(buffer, 0, buffer.Length);
                        if (bufferLength <= 0)
                            break;
                        else
                        {
                            outputFileStream.Write(buffer, 0, bufferLength);
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Any exception, such as a missing input file, returns false instead of propagating.
        /// </summary>
        public static bool Compress(string strInput, string strOutput)
        {
            try
            {
                String raw = strInput;

                int bufferLength = 0;
                byte[] buffer = new byte[67108864];

                using (var writer = new GZipStream(File.Create(strOutput), CompressionMode.Compress))
                using (var bf = File.OpenRead(raw))
                {
                    while (bufferLength <= buffer.Length)
                    {
                        bufferLength = bf.Read(buffer, 0, buffer.Length);
                        if (bufferLength == 0)
                            break;
                        else
                        {
                            writer.Write(buffer, 0, bufferLength);
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the reply parses as true; an empty or non-boolean reply throws in
        /// bool.Parse and is logged as false.
        /// </summary>
        public static bool CompressRemoteFile(string strIP, string strPort, string strInput, string strOutput)
        {
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "BRIVATRAFileCommand", "CompressRemoteFile", strInput, strOutput };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                string strResp = SendCommand(strIP, strPort, SerializedCommand);
                return bool.Parse(strResp);
            }
            catch (Exception)
            {
                FWDebug.PrintLine("Error in Compressing Remote File.");
                return false;
            }
        }

        /// <summary>
        /// With bCompressed, the server first gzips the source to a .gz beside it; if that fails,
        /// the plain file is copied instead. A size of 0 or less, which also covers a failed size
        /// lookup, throws before any local file is touched.
        /// </summary>
        public string CopyRemoteFile(string strIP, string strPort, string srcFileName, string destFileName, bool bCompressed = false)
        {
            FWAppObj.UpdateRunStats("Getting remote file " + srcFileName + " from " + strIP + ":" + strPort + "\n");

            if (bCompressed)
            {
                if(CompressRemoteFile(strIP, strPort, srcFileName, srcFileName+".gz"))
                {
                    srcFileName = srcFileName+".gz";
                }
                else
                {
                    bCompressed = false;
                }
            }

            long lFileSize = GetRemoteFileSize(strIP, strPort, srcFileName);
            if( lFileSize <= 0 )
            {
                throw new AppFrameworkException("Unable to copy remote file " + srcFileName);
            }

            long bufCopy = 5000000;
            if ( lFileSize > 0 )
            {
                // For 12,000,000 bytes: 12,000,000 / 5,000,000 = 2, plus 1 gives 3 requests of
                // 5,000,000, 5,000,000 and 2,000,000 bytes. A file of exactly 5,000,000 bytes
                // would get 2, so it is forced to 1.
                int threadsNum = (int)(lFileSize / bufCopy) + 1;
                if( lFileSize == bufCopy )
                {
                    threadsNum = 1;
                }

                long iStart = 0;
                long iLen = Math.Min(bufCopy, lFileSize);

                var dir = Path.GetDirectoryName(destFileName);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // Create truncates any older file at this path, so only the new data remains.
                BinaryWriter bw = new BinaryWriter(File.Open(destFileName, FileMode.Create));

                try
                {
                    for (int i = 0; i < threadsNum; i++)
                    {
                        TCPIPCommand CommandObj = new TCPIPCommand();
                        // The list boxes the current iStart and iLen, so advancing them on the
                        // next two lines prepares the following request without changing this one.
                        CommandObj.Command = new List<Object> { "BRIVATRAFileCommand", "GetFileBuffer", srcFileName, iStart, iLen };
                        iStart = (i + 1) * bufCopy;
                        iLen = Math.Min(bufCopy, lFileSize - iStart);

                        var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                        List<byte> list = SendCommandRemoteServerByBuffer(strIP, strPort, SerializedCommand);
                        // Chunks are written in request order. A failed request aborts the copy
                        // and leaves whatever was already written.
                        bw.Write(list.ToArray());
                    }
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Unable to get buffer from remote file " + srcFileName);
                }
                finally
                {
                    bw.Close();
                    bw.Dispose();
                }

                
                // A compressed download is renamed to destFileName.gz, inflated back into
                // destFileName, and then the .gz is removed. An existing .gz is deleted first
                // because File.Move throws when the target exists.
                if( File.Exists(destFileName) )
                {
                    if(bCompressed)
                    {
                        if( File.Exists(destFileName + ".gz"))
                        {
                            File.Delete(destFileName + ".gz");
                        }

                        File.Move(destFileName, destFileName + ".gz");
                        Thread.Sleep(100);
                        DeCompress(destFileName + ".gz", destFileName);
                        Thread.Sleep(100);
                        File.Delete(destFileName + ".gz");
                    }
                    return destFileName;
                }
            }
                
            return "";
        }

        /// <summary>
        /// Returns the server's reply unchanged. Network failures already come back from
        /// SendCommand as an empty string, so "0" is returned only when building or serializing the
        /// command throws.
        /// </summary>
        public string RunRemoteSigtestPreset(string strIP, string strPort, string RefWaveform, string TestWaveform, string Preset, string SigtestVersion, string SigtestArg, string PresetMethod)
        {
            try {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "remoteProcess", "PCIE6", "RunSigtest", RefWaveform, TestWaveform, Preset, PresetMethod, SigtestVersion, SigtestArg };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                return SendCommand(strIP, strPort, SerializedCommand);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Run Remote Sigtest." + ex.Message);
            }
            return "0";
        }

        public string RunRemoteSeasim(string strIP, string strPort, string Stepname)
        {
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "remoteProcess", "PCIE6", "RunSeasim", @"C:\BRIVATRA\Rx Test Solution\Applications\PCIECEMGen6_AN_RxTest\Seasim 2.0.103f", Stepname};
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                return SendCommand(strIP, strPort, SerializedCommand);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Run Remote Sigtest." + ex.Message);
            }
            return "0";
        }

        /// <summary>
        /// The task id is sent as text. A null TaskId throws in ToString and yields an empty
        /// string, the same value a failed connection gives; the two result queries below behave
        /// the same way.
        /// </summary>
        public string GetRemoteProcessStatus(string strIP, string strPort, string TaskId)
        {
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "remoteProcess", "PCIE6", "TaskStatus", TaskId.ToString() };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                return SendCommand(strIP, strPort, SerializedCommand);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Run Remote Sigtest." + ex.Message);
            }
            return "";
        }

        public string GetRemoteSigtestResult(string strIP, string strPort, string TaskId)
        {
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "remoteProcess", "PCIE6", "SigtestResult", TaskId.ToString() };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                return SendCommand(strIP, strPort, SerializedCommand);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Run Remote Sigtest." + ex.Message);
            }
            return "";
        }

        public string GetRemoteSeasimResult(string strIP, string strPort, string TaskId)
        {
            try
            {
                TCPIPCommand CommandObj = new TCPIPCommand();
                CommandObj.Command = new List<Object> { "remoteProcess", "PCIE6", "SeasimResult", TaskId.ToString() };
                var SerializedCommand = TCPIPCommand.SerializeCommand(CommandObj);
                return SendCommand(strIP, strPort, SerializedCommand);
            }
            catch (Exception ex)
            {
                FWDebug.PrintLine("Error in Run Remote Sigtest." + ex.Message);
            }
            return "";
        }

        public string GetIPAddressFromResource(string resource)
        {
            try
            {
                if (resource.Trim().ToLower() == "localhost")
                {
                    return resource;
                }

                string pattern = @"\b(?:\d{1,3}\.){3}\d{1,3}\b";
                Match match = Regex.Match(resource, pattern);
                if (match.Success)
                {
                    return match.Value;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

    }
}
