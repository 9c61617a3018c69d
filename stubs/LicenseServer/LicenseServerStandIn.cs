// Licence-server stand-in (the vendor's licence, version and support servers are not rebuilt): a
// small HTTP server on 127.0.0.1 that answers every request, so the screens see a reachable server,
// and refuses each one: JSON {"result": false, "error": "1", "message": ...} with no data. It grants,
// reads, attaches or detaches no licence and accepts no log or support code. The licence screens
// reach it through the appSettings key BRIVATRA.Server.LicenseServerURL (e.g. http://127.0.0.1:8089/).
// Start: LicenseServer.exe [port]   (default 8089; stops on Enter, runs on without a console input)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public class LicenseServerStandIn : IDisposable
    {
        public const string RefusalMessage = "Request refused by the licence server";

        readonly HttpListener listener = new HttpListener();
        readonly List<string> requests = new List<string>();

        /// <summary>Port on 127.0.0.1; 0 takes a free one.</summary>
        public LicenseServerStandIn(int port = 0)
        {
            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            Port = port;
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "LicenseServerStandIn" }.Start();
        }

        public int Port { get; private set; }

        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Every request so far, as "METHOD /path?query".</summary>
        public string[] Requests { get { lock (requests) return requests.ToArray(); } }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                lock (requests)
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                byte[] body = Encoding.UTF8.GetBytes("{\"result\": false, \"error\": \"1\", \"message\": \"" + RefusalMessage + "\", \"data\": null}");
                try
                {
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        static void Main(string[] args)
        {
            using (LicenseServerStandIn server = new LicenseServerStandIn(args.Length > 0 ? int.Parse(args[0]) : 8089))
            {
                Console.WriteLine("Licence-server stand-in on " + server.Url + " refuses every request. Enter stops it.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
