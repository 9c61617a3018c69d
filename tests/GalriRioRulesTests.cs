using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AppFrameWork;
using AppFrameWork.TCPIPServer;
using GalriRio;
using Xunit;

namespace Tests
{
    /// <summary>The proxy server's (008) command rules, its server started in this process on a free port, called as the framework calls it.</summary>
    public class GalriRioRulesTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "rioreq-" + Guid.NewGuid().ToString("N"));
        private readonly FWTCPIPServer server = new FWTCPIPServer();

        public GalriRioRulesTests()
        {
            Directory.CreateDirectory(work);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            server.ServerPort = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            server.StartServer();
        }

        public void Dispose()
        {
            server.CloseServerThread();
            Directory.Delete(work, true);
        }

        private string Send(params object[] command)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", int.Parse(server.ServerPort)))
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                byte[] request = Encoding.UTF8.GetBytes(TCPIPCommand.SerializeCommand(new TCPIPCommand { Command = new List<object>(command) }));
                stream.Write(request, 0, request.Length);
                MemoryStream reply = new MemoryStream();
                stream.CopyTo(reply);
                return Encoding.UTF8.GetString(reply.ToArray());
            }
        }

        [Fact]
        public void UnknownCommandsAndMissingFilesGetTheEmptyAnswers()
        {
            Assert.Equal("VoidDataType", Send("Nobody", "Anything"));
            Assert.Equal("0", Send("BRIVATRAFileCommand", "GetFileSize", Path.Combine(work, "none.bin")));
            Assert.Throws<AppFrameworkException>(() => FWAppObj.CopyRemoteFile("127.0.0.1", server.ServerPort, Path.Combine(work, "none.bin"), Path.Combine(work, "copy.bin")));
        }

        [Fact]
        public void RemoteFileIsCopiedInChunks()
        {
            // Two chunks of the 5 000 000 the framework asks for; start and length go as JSON
            // numbers and the server unboxes them with (int).
            byte[] data = new byte[5000100];
            new Random(7).NextBytes(data);
            string source = Path.Combine(work, "wave.bin");
            File.WriteAllBytes(source, data);

            string copy = FWAppObj.CopyRemoteFile("127.0.0.1", server.ServerPort, source, Path.Combine(work, "copy.bin"));
            Assert.True(data.SequenceEqual(File.ReadAllBytes(copy)));
        }
    }
}
