// Instrument stand-in (no device is rebuilt): a small SCPI responder on 127.0.0.1 for the VISA drivers.
// It answers *IDN? with the identity it is given, keeps the values written as "HEADER value" and
// returns them to "HEADER?" ("HEADER param,value" to "HEADER? param"; VBS 'name=value' to
// VBS? 'Return = name'); a query of a header never written answers 0. Messages end with '\n';
// several commands in one message are separated by ';'.
// Start: ScpiInstrument.exe [port] [identity]   e.g. mono ScpiInstrument.exe 5025 "TEKTRONIX,DPO70804C,B000000,CF:91.1CT FV:10.0"
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScpiInstrument
{
    public class ScpiResponder : IDisposable
    {
        readonly TcpListener listener;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        volatile bool running;

        public string Identity { get; private set; }
        public int Port { get; private set; }

        /// <param name="identity">the *IDN? answer, e.g. "TEKTRONIX,DPO70804C,B000000,CF:91.1CT FV:10.0"</param>
        /// <param name="port">TCP port on 127.0.0.1; 0 takes a free one (see Port)</param>
        public ScpiResponder(string identity, int port = 0)
        {
            Identity = identity;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public ScpiResponder Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "ScpiResponder" }.Start();
            return this;
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>The value last written under a header, or null.</summary>
        public string GetValue(string header)
        {
            lock (values)
            {
                string v;
                return values.TryGetValue(Normalize(header), out v) ? v : null;
            }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string line;
                    while (running && (line = reader.ReadLine()) != null)
                    {
                        string reply = Handle(line);
                        if (reply != null)
                        {
                            byte[] bytes = Encoding.ASCII.GetBytes(reply + "\n");
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        static string Normalize(string header)
        {
            return header.Trim().TrimStart(':').ToUpperInvariant();
        }

        /// <summary>Runs one message; returns the reply (queries' answers joined by ';') or null.</summary>
        public string Handle(string message)
        {
            List<string> replies = new List<string>();
            foreach (string part in message.Trim().Split(';'))
            {
                string cmd = part.Trim();
                if (cmd == "")
                    continue;
                int space = cmd.IndexOfAny(new[] { ' ', '\t' });
                string header = space < 0 ? cmd : cmd.Substring(0, space);
                string arg = space < 0 ? "" : cmd.Substring(space + 1).Trim();
                string key = Normalize(header);
                if (key.TrimEnd('?') == "VBS")
                {
                    // VBS 'app.X=0.25' keeps app.X; VBS? 'Return = app.X' reads it back.
                    string[] assign = arg.Trim('\'', ' ').Split(new[] { '=' }, 2);
                    bool query = key.EndsWith("?");
                    string name = query && assign.Length == 2 ? assign[1] : assign[0];
                    arg = !query && assign.Length == 2 ? assign[1].Trim().Trim('"') : "";
                    key = "VBS " + Normalize(name) + (query ? "?" : "");
                }
                if (key.EndsWith("?"))
                {
                    // A query's parameter names what is read: "FREQ? 'M1.ClkGen'" reads what
                    // "FREQ 'M1.ClkGen',8E9" set.
                    key = key.TrimEnd('?') + (arg == "" ? "" : " " + Normalize(arg));
                    switch (key)
                    {
                        case "*IDN": replies.Add(Identity); break;
                        case "*OPC": replies.Add("1"); break;
                        case "*ESR":
                        case "*STB": replies.Add("0"); break;
                        case "SYST:ERR":
                        case "SYSTEM:ERROR":
                        case "SYST:ERR:NEXT":
                        case "SYSTEM:ERROR:NEXT": replies.Add("0,\"No error\""); break;
                        default:
                            string v;
                            lock (values)
                                replies.Add(values.TryGetValue(key, out v) ? v : "0");
                            break;
                    }
                }
                else if (key == "*RST")
                {
                    lock (values)
                        values.Clear();
                }
                else if (arg != "")
                {
                    int comma = arg.IndexOf(',');
                    lock (values)
                    {
                        values[key] = arg;
                        if (comma > 0)
                            values[key + " " + Normalize(arg.Substring(0, comma))] = arg.Substring(comma + 1).Trim();
                    }
                }
            }
            return replies.Count > 0 ? string.Join(";", replies) : null;
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port = 5025;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ScpiInstrument [port] [identity]");
                return 1;
            }
            string identity = args.Length > 1 ? args[1] : "TEKTRONIX,DPO70804C,B000000,CF:91.1CT FV:10.0";
            using (ScpiResponder responder = new ScpiResponder(identity, port).Start())
            {
                Console.WriteLine("SCPI instrument stand-in on 127.0.0.1:" + responder.Port + " answering *IDN? with \"" + identity + "\"; Enter or Ctrl-C ends it.");
                Console.ReadLine();
                // With no console input (started in the background), keep serving until killed.
                if (Console.IsInputRedirected)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
