using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AppFrameWork.TCPIPServer;
using Xunit;

namespace Tests
{
    /// <summary>The proxy server, started as users start it, answering a framework client on 127.0.0.1.</summary>
    public class GalriRioTests
    {
        private static string Send(params object[] command)
        {
            using (var client = new TcpClient("127.0.0.1", 53320))
            {
                var stream = client.GetStream();
                byte[] request = Encoding.UTF8.GetBytes(TCPIPCommand.SerializeCommand(new TCPIPCommand { Command = new List<object>(command) }));
                stream.Write(request, 0, request.Length);
                var reply = new MemoryStream();
                stream.CopyTo(reply);
                return Encoding.UTF8.GetString(reply.ToArray());
            }
        }

        [Fact]
        public void ServerAnswersHandshakeAndFileSize()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalriRio.exe");
            using (var server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false }))
            {
                try
                {
                    string accepted = null;
                    for (int i = 0; i < 60 && accepted == null; i++)
                    {
                        try { accepted = Send("GalriRio", "Handshake", "IsServerAccept"); }
                        catch (SocketException) { Thread.Sleep(500); }
                    }
                    Assert.Equal("True", accepted);

                    string file = Path.GetTempFileName();
                    File.WriteAllBytes(file, new byte[1234]);
                    Assert.Equal("1234", Send("BRIVATRAFileCommand", "GetFileSize", file));
                    File.Delete(file);
                }
                finally
                {
                    server.Kill();
                }
            }
        }
    }
}
