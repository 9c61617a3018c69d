/*
 * Sends text commands to a remote TCP server and collects the whole reply, and separately
 * compresses or decompresses files with gzip. SendCommandRemoteServerByBuffer does the network
 * work: it writes the ASCII command and then reads until the server closes the connection.
 * SendCommand turns those bytes back into text, and GetRemoteFileSize builds on SendCommand to ask
 * for a file size. Compress and DeCompress are static and independent of the network methods; each
 * streams one file into another through a 64 MiB buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DisplayPortAUXController
{
    public class RemoteClient
    {
        /// <summary>
        /// Returns the server's whole reply as ASCII text, so any reply byte above 0x7F becomes
        /// '?'. Every failure, including the wrapped errors from the buffer method, is rethrown as
        /// an AppFrameworkException carrying only the message text.
        /// </summary>
        public string SendCommand(string strIP, string strPort, string strRemoteCommand)
        {
            try
            {
                List<byte> lbData = SendCommandRemoteServerByBuffer(strIP, strPort, strRemoteCommand);
                byte[] bData = lbData.ToArray();
                string str2 = ASCIIEncoding.ASCII.GetString(bData);
                if (str2 == null)
                {
                    return "";
                }
                return str2;
            }
            catch (Exception ex)
            {
                throw new AppFrameWork.AppFrameworkException(ex.Message);
            }
        }


        /// <summary>
        /// Opens a new connection for each call, sends the command once and returns all bytes
        /// received in arrival order. Connect and send use 5-second timeouts; each read waits up to
        /// 20 seconds. Errors come out wrapped twice, with the outer message prefixed "Error in
        /// loading remote process.".
        /// </summary>
        public List<byte> SendCommandRemoteServerByBuffer(string strIP, string strPort, string strRemoteCommand)
        {
            try
            {
                TcpClient client = new TcpClient();
                client.ReceiveTimeout = 5000;
                client.SendTimeout = 5000;
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.Connect(strIP, int.Parse(strPort));
                Thread.Sleep(10);
                if (client.Connected)
                {
                    var networkStream = client.GetStream();
                    ASCIIEncoding encoder = new ASCIIEncoding();
                    byte[] buffer = encoder.GetBytes(strRemoteCommand);
                    networkStream.Write(buffer, 0, buffer.Length);
                    int blockSize = 400000;
                    var readBlock = new byte[blockSize];
                    List<byte> lstDecriptor = new List<byte>();
                    networkStream.ReadTimeout = 20000;
                    try
                    {
                        // The reply has no length header, so the loop ends only when Read returns
                        // 0, which happens once the server closes its side. A server that keeps
                        // the connection open makes Read time out after 20 seconds, and that
                        // surfaces as an exception.
                        while (true)
                        {
                            // Runs before every blocking read, so the framework gets a chance to
                            // cancel between chunks of a long transfer.
                            AppFrameWork.FWAppObj.SetCheckCancelPoint();
                            int amountRead = networkStream.Read(readBlock, 0, blockSize);

                            if (amountRead != 0)
                            {
                                byte[] byData = readBlock.Take(amountRead).ToArray();
                                lstDecriptor.AddRange(byData);
                            }

                            if (amountRead == 0)
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new AppFrameWork.AppFrameworkException(ex.Message);
                    }
                    finally
                    {
                        // Runs on success and failure alike, so the socket is closed before the
                        // list is returned or the error propagates.
                        client.Close();
                    }
                    return lstDecriptor;
                }
            }
            catch (Exception ex)
            {
                throw new AppFrameWork.AppFrameworkException("Error in loading remote process. " + ex.Message);
            }
            // Reached only when Connect returned without throwing but the client still reports it
            // is not connected; callers then get null instead of a list.
            return null;
        }
        /// <summary>
        /// Sends the serialized command list ["BRIVATRAFileCommand", "GetFileSize", FileName] and
        /// parses the reply as a decimal long. Any error, including a reply that is not a number,
        /// is logged to the debug console and yields 0. A 0 result therefore means either an empty
        /// file or a failure.
        /// </summary>
        public long GetRemoteFileSize(string strIP, string strPort, string FileName)
        {
            long lSize = 0;
            try
            {
                AppFrameWork.TCPIPServer.TCPIPCommand cmd = new AppFrameWork.TCPIPServer.TCPIPCommand();
                cmd.Command = new List<object>() { "BRIVATRAFileCommand", "GetFileSize", FileName };
                string strCmd = AppFrameWork.TCPIPServer.TCPIPCommand.SerializeCommand(cmd);
                string strResult = SendCommand(strIP, strPort, strCmd);
                lSize = long.Parse(strResult);
            }
            catch (Exception)
            {
                AppFrameWork.DebugConsole.FWDebug.PrintLine("Error in Getting Remote File Size.");
            }
            return lSize;
        }

        /// <summary>
        /// Streams the gzip file strInput into strOutput. It returns true whenever it finishes, and
        /// unlike Compress it lets exceptions such as a missing input file or corrupt gzip data
        /// propagate to the caller.
        /// </summary>
        public static Boolean DeCompress(string strInput, string strOutput)
        {
            using (GZipStream decompress = new GZipStream(File.OpenRead(strInput), CompressionMode.Decompress))
            {
                // Create truncates any existing output file before the decompressed data is
                // written.
                using (FileStream outFile = File.Create(strOutput))
                {
                    int count = 0;
                    byte[] buffer = new byte[67108864];

                    // Read never returns more than buffer.Length, so this condition stays true;
                    // the loop actually ends at the break when Read returns 0.
                    while (count <= buffer.Length)
                    {
                        count = decompress.Read(buffer, 0, buffer.Length);

                        if (count <= 0)
                        {
                            break;
                        }
                        outFile.Write(buffer, 0, count);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gzips strInput into strOutput in 64 MiB chunks. Any exception, such as a missing input
        /// or a locked output, is swallowed and reported only as a false return.
        /// </summary>
        public static Boolean Compress(string strInput, string strOutput)
        {
            try
            {
                string strOldFile = strInput;
                string strCompressed = strOutput;
                byte[] buffer = new byte[67108864];

                // The gzip stream is disposed after the input stream, which flushes the gzip
                // trailer and closes the output file. Create truncates an existing
                // longer file.
                using (GZipStream gzip = new GZipStream(File.Create(strCompressed), CompressionMode.Compress))
                {
                    using (FileStream fs = File.OpenRead(strOldFile))
                    {
                        int count = 0;

                        while (count <= buffer.Length)
                        {
                            count = fs.Read(buffer, 0, buffer.Length);

                            if (count == 0)
                            {
                                break;
                            }
                            gzip.Write(buffer, 0, count);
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

        
    }
}
