using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AppFrameWork.DebugConsole;

namespace AppFrameWork.TCPIPServer
{
    /// <summary>
    /// The framework's own TCP/IP server: a Master framework, GalriRio and the Python step scripts
    /// send it one JSON TCPIPCommand per connection. Command[0] names the class whose static
    /// SendCommand(TCPIPCommand) answers it (FWAppObj, ResultReport, Equipment, a module's
    /// classes); the reply is that answer, "VoidDataType" when it is empty, and the connection is
    /// closed after it. It listens on the port appSettings "FrameworkPort" gives (53356, the port
    /// GalriRio's settings send to) and sets FWAppObj.CurrentTCPServerIP/Port.
    /// </summary>
    public static class FrameworkTCPIPServer
    {
        public static string ServerPort = ConfigurationManager.AppSettings["FrameworkPort"] ?? "53356";
        public static bool ServerStarted = false;
        private static TcpListener tcpListener = null;

        /// <summary>
        /// Starts listening once per process. A port already in use (another framework on this
        /// machine) leaves the server stopped and the program running.
        /// </summary>
        public static void StartServer()
        {
            if (ServerStarted)
                return;
            try
            {
                tcpListener = new TcpListener(IPAddress.Any, int.Parse(ServerPort));
                tcpListener.Start();
                ServerStarted = true;
                FWAppObj.CurrentTCPServerPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
                Thread oThread = new Thread(AcceptClients);
                oThread.IsBackground = true;
                oThread.Start();
                FWDebug.PrintLine("TCP/IP Server started, PortNo: " + FWAppObj.CurrentTCPServerPort);
                // The address other stations reach this one at: its first IPv4 address.
                IPAddress oAddress = Array.Find(Dns.GetHostAddresses(Dns.GetHostName()), a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                FWAppObj.CurrentTCPServerIP = (oAddress ?? IPAddress.Loopback).ToString();
            }
            catch (Exception exp)
            {
                FWDebug.PrintErrLine("TCP/IP Server on port " + ServerPort + ": " + exp.Message);
            }
        }

        private static void AcceptClients()
        {
            while (true)
            {
                TcpClient oClient;
                try
                {
                    oClient = tcpListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Thread oThread = new Thread(() => ProcessClient(oClient));
                oThread.IsBackground = true;
                oThread.Start();
            }
        }

        /// <summary>
        /// Reads until the bytes received form a whole command, answers it and closes.
        /// </summary>
        private static void ProcessClient(TcpClient oClient)
        {
            using (oClient)
            {
                try
                {
                    NetworkStream oStream = oClient.GetStream();
                    MemoryStream oRequest = new MemoryStream();
                    byte[] buffer = new byte[64 * 1024];
                    TCPIPCommand oCommand = null;
                    while (oCommand == null)
                    {
                        int iRead = oStream.Read(buffer, 0, buffer.Length);
                        if (iRead == 0)
                            return;
                        oRequest.Write(buffer, 0, iRead);
                        try
                        {
                            oCommand = TCPIPCommand.Deserialize(Encoding.UTF8.GetString(oRequest.ToArray()));
                        }
                        catch (Exception)
                        {
                        }
                    }
                    string strResult = Dispatch(oCommand);
                    byte[] reply = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(strResult) ? "VoidDataType" : strResult);
                    oStream.Write(reply, 0, reply.Length);
                }
                catch (Exception exp)
                {
                    FWDebug.PrintErrLine("TCP/IP Server: " + exp.Message);
                }
            }
        }

        /// <summary>
        /// Hands the command to the static SendCommand(TCPIPCommand) of the loaded class that
        /// Command[0] names; "" when no such class is loaded.
        /// </summary>
        private static string Dispatch(TCPIPCommand oCommand)
        {
            if (oCommand.Command == null || oCommand.Command.Count == 0 || oCommand.Command[0] == null)
                return "";
            string strClass = oCommand.Command[0].ToString();
            FWDebug.PrintLine("TCP/IP Server command: " + string.Join(";", oCommand.Command.Take(2)));
            foreach (Assembly oAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = oAssembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exp)
                {
                    types = exp.Types;
                }
                foreach (Type oType in types)
                {
                    if (oType == null || oType.Name != strClass)
                        continue;
                    MethodInfo oMethod = oType.GetMethod("SendCommand", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(TCPIPCommand) }, null);
                    if (oMethod != null)
                        return (string)oMethod.Invoke(null, new object[] { oCommand });
                }
            }
            return "";
        }
    }
}
