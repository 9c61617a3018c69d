using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.TCPIPServer;

namespace GalriRio
{
    public class FWTCPIPServer
    {
        public void RunServerThread()
        {
            try
            {
                ThreadMux.WaitOne();

                if (RunThread!=null)
                    RunThread.Abort();
                
                RunThread = new Thread(new ThreadStart(StartServer));
                RunThread.Start();
                
            }

            catch (Exception)
            {
                FWRPIObj.ShowMessage("Error in opening TCPIP Port. You can only run one instance of BRIVATRA Test Application at a time.","Error","OK");
                
                throw new Exception("Error in loading TCPIP Port.");
            }

        }
        public  string ServerIP = "127.0.0.1";
        public string ServerPort = "53320";
        public static GalriRio  RemoteClientDlg= null;
        private static Thread RunThread = null;
        public static bool ServerStarted = false;
        Mutex ThreadMux = new Mutex();
        public  void StartServer()
        {
            try
            {
                IPAddress ip= IPAddress.Parse("0.0.0.0");
                oServer = new FWTCPIPServer(ip, int.Parse(ServerPort));
                oServer.Start();
                oServer.Disposed = false;
                FWRPIObj.Print("TCP/IP Server  started");
                FWRPIObj.Print("PortNo: " + ServerPort);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("Unable to create the socket ", exp);
             
            }
            
        }
        
        private FWTCPIPServer oServer= null;
       
        private bool Disposed =true;
        public void CloseServerThread()
        {
            try
            {
                oServer.Disposed = true;
                oServer.Stop();
                RunThread = null;
            }
            catch (Exception)
            {
                
            }
            
        }

        private TcpListener tcpListener;
        List<Client> clients;
        List<Socket> SocketClients;
        internal class SocketClient
        {
            private Socket TCPSocket = null;
            public SocketClient(Socket s)
            {
                TCPSocket = s;
            }
        }
        internal class Client
        {
            public Client(TcpClient tcpClient, byte[] buffer)
            {
                try
                {
                    if (tcpClient == null) throw new ArgumentNullException("tcpClient");
                    if (buffer == null) throw new ArgumentNullException("buffer");

                    TcpClient = tcpClient;
                    Buffer = buffer;

                }
                catch (Exception exp)
                {
                    FWRPIObj.Print("TCP/IP Client Initialize", exp);
                }
            }

            public TcpClient TcpClient { get;private set; }
            public byte[] Buffer { get;private set; }
            public NetworkStream NetworkStream { get { return this.TcpClient.GetStream(); } }
            
        }

        public Encoding Encoding { get;set; } 
        public IEnumerable<TcpClient> TcpClients
        {
            get
            {

                foreach (var client in this.clients)
                    yield return client.TcpClient;
            }
        }

        public FWTCPIPServer()
        {
            try
            {
                this.Encoding = Encoding.Default;
                this.clients = new List<Client>();
                this.SocketClients= new List<Socket>();
            }

            catch (Exception)
            {

            }
        }
        public FWTCPIPServer(IPAddress localaddr, int port) : this()
        {
            try
            {
                tcpListener = new TcpListener(localaddr, port);
            }
            catch (Exception)
            {
            }
        }
        public FWTCPIPServer(IPEndPoint localEP) : this()
        {
            try
            {
                this.tcpListener = new TcpListener(localEP);
            }
            catch (Exception)
            {
            }
        }
        public void Start()
        {
            try
            {
                FWRPIObj.Print("TCP/IP Server Start");
                this.tcpListener.Start();
                this.tcpListener.BeginAcceptSocket(this.AcceptSocketCallback, this.tcpListener);
                ServerStarted = true;
            }
            catch (Exception)
            {
                FWRPIObj.Print("Error in starting TCP/IP Listener");
            }
        }

        public void Stop()
        {
            FWRPIObj.Print("TCP/IP Server Stop");

            try{
                tcpListener.Stop();
                lock (this.clients)
                {
                    foreach (Socket client in SocketClients)
                    {
                        client.Close();
                    }
                    SocketClients.Clear();
                }
                oServer = null;
                ServerStarted = false;
                
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server Stop- Exception", exp);
            }


            FWRPIObj.Print("TCP/IP Server Exit");
        }

        public void Write(TcpClient tcpClient, string data)
        {
            try
            {
                byte[] bytes = this.Encoding.GetBytes(data);
                this.Write(tcpClient, bytes);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server Write ", exp);
            }
        }

        public void Write(string data)
        {
            try
            {
                foreach (Client client in this.clients)
                    this.Write(client.TcpClient, data);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server Write ", exp);
            }
        }

        public void Write(byte[] bytes)
        {
            try{
            foreach (Client client in this.clients)
                this.Write(client.TcpClient, bytes);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server Write", exp);
            }
        }

        public void Write(TcpClient tcpClient, byte[] bytes)
        {
            try
            {
                var str = tcpClient.GetStream();
                str.BeginWrite(bytes, 0, bytes.Length, this.WriteCallback, tcpClient);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server Write", exp);
            }
        }

        private void WriteCallback(IAsyncResult result)
        {
            try
            {
                var cc = result.AsyncState as TcpClient;

                var str = cc.GetStream();
                str.EndWrite(result);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server WriteCallBack", exp);
            }
        }

        private void AcceptTcpClientCallback(IAsyncResult result)
        {
            try{
            if (result.AsyncState == null)

                return;
            
            TcpClient tcpClient = this.tcpListener.EndAcceptTcpClient(result);

            byte[] buffer = new byte[tcpClient.ReceiveBufferSize];
                Client lClient = new Client(tcpClient, buffer);
            lock(clients)
            {
                clients.Add(lClient);
                FWRPIObj.Print("Client connected.");
                }
                var str = lClient.NetworkStream;
                
                str.BeginRead(lClient.Buffer, 0, lClient.Buffer.Length, this.ReadCallback, lClient);
            tcpListener.BeginAcceptTcpClient(this.AcceptTcpClientCallback, null);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server AcceptTcpClientCallback", exp);
            }
        }
        
        private void AcceptSocketCallback(IAsyncResult result)
        {
            try
            {
                if (Disposed)
                {
                    return;
                }
                Socket socket;
                try
                {
                    socket = tcpListener.EndAcceptSocket(result);
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                }
                finally
                {
                    tcpListener.BeginAcceptSocket(this.AcceptSocketCallback, this.tcpListener);
                    tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                }
                byte[] buffer = new byte[socket.ReceiveBufferSize];

                SocketAsyncEventArgs readEventArgs = new SocketAsyncEventArgs();
                readEventArgs.Completed += ReceiveCompleted;
                readEventArgs.SetBuffer(new byte[64 * 1024], 0, 64 * 1024);
                if (!socket.ReceiveAsync(readEventArgs))
                {
                    this.ReceiveCompleted(socket, readEventArgs);
                }
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server AcceptTcpClientCallback", exp);
            }
        }

        private void ReceiveCompleted(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                Socket s = (System.Net.Sockets.Socket)sender;
                int nBytesReceived = e.BytesTransferred;
                if (nBytesReceived == 0)
                {
                    // Client disconnected gracefully.
                    return;
                }
                byte[] thisBuffer = new byte[nBytesReceived];
                Array.Copy(e.Buffer, thisBuffer, nBytesReceived);
                if (!s.ReceiveAsync(e))
                {
                    ReceiveCompleted(s, e);
                }
                string strRecvData = System.Text.Encoding.Default.GetString(thisBuffer);
                e.Dispose();


                TCPIPCommand command = TCPIPCommand.Deserialize(strRecvData);
                string rpiResult = "";
                if (command.Command.Count > 0)
                {
                    switch (command.Command[0].ToString())
                    {
                        case "BRIVATRAProxy":
                            FWRPIObj.Print("BRIVATRAProxy command received.\n");
                            rpiResult = RemoteEquipment.ProcessCommand(command);
                            break;    
                        case "BRIVATRAFileCommand":
                            if (command.Command[1].ToString() == "GetFileSize")
                            {
                                rpiResult = FWRPIObj.GetFileSize(command.Command[2].ToString()).ToString();
                            }
                            if (command.Command[1].ToString() == "CompressRemoteFile")
                            {
                                rpiResult = FWRPIObj.Compress(command.Command[2].ToString(), command.Command[3].ToString()).ToString();
                            }
                            if (command.Command[1].ToString() == "DeCompressRemoteFile")
                            {
                                rpiResult = FWRPIObj.DeCompress(command.Command[2].ToString(), command.Command[3].ToString()).ToString();
                            }
                            if (command.Command[1].ToString() == "GetFileBuffer")
                            {
                                byte[] lByteArray = null;
                                try
                                {
                                    lByteArray = FWRPIObj.GetFileBuffer(command.Command[2].ToString(), (int)command.Command[3], (int)command.Command[4]);
                                }
                                catch (Exception exp)
                                {
                                    FWRPIObj.PrintDebugLog(exp.Message +   ".Error in reading data, retrying....");
                                    try
                                    {
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }
                                    catch (Exception exp1)
                                    {
                                        FWRPIObj.PrintDebugLog("Error in garbage collection.." + exp1.Message);
                                    }

                                    lByteArray = FWRPIObj.GetFileBuffer(command.Command[2].ToString(), (int)command.Command[3], (int)command.Command[4]);
                                }
                                s.Send(lByteArray, lByteArray.Length, SocketFlags.None);
                                s.Disconnect(true);
                                s.Close();
                                return;
                            }
                            break;
                        case "Testing":
                            FWRPIObj.Testing();
                            break;
                        case "VFrameRPI":
                            rpiResult = VFrameRPI.SendCommand(command);
                            break;

                        case "GalriRio":
                            if (command.Command[2].ToString() == "IsServerAccept")
                            {
                                rpiResult = "True";
                            }
                            if (command.Command[2].ToString() == "AckKnowledgeIP")
                            {
                                if (RemoteClientDlg != null)
                                {
                                    Object lObject = JSONSerializer.Deserialize(typeof(string[]), (string)command.Command[3]);
                                    string[] str = lObject as string[];
                                    RemoteClientDlg.Invoke(new MethodInvoker(() =>
                                    {
                                        RemoteClientDlg.textFWIPAddress.Text = str[0].ToString();
                                    }));

                                    RemoteClientDlg.Invoke(new MethodInvoker(() =>
                                    {
                                        RemoteClientDlg.txtFWPortNo.Text = str[1].ToString();
                                    }));

                                }
                            }
                            break;
                    }


                }
                UTF8Encoding encoding = new UTF8Encoding();

                Console.WriteLine("\nSending Acknowledgement.\n");

                if (rpiResult == "")
                    rpiResult = "VoidDataType";

                try
                {
                    FWRPIObj.PrintDebugLog("command  " + command.Command[1].ToString());
                }
                catch (Exception)
                {
                }

                encoding = new UTF8Encoding();

                byte[] sendBuffer = encoding.GetBytes(rpiResult);
                try
                {
                    FWRPIObj.PrintDebugLog("command done " + command.Command[1].ToString());
                }
                catch (Exception)
                {
                }
                s.Send(sendBuffer, sendBuffer.Length, SocketFlags.None);
                s.Disconnect(true);
                s.Close();
                s.Dispose();

            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server AcceptTcpClientCallback", exp);
            }
        }
        private void SendSync_Completed(object sender, SocketAsyncEventArgs e)
        {
            Socket s = (System.Net.Sockets.Socket)sender;

            if (s != null)
                s.Close();

        }

        private void ReadCallback(IAsyncResult result)
        {
            try
            {
                Client oClient = result.AsyncState as Client;
                if (oClient == null) return;
                var networkStream = oClient.NetworkStream;
                int read = networkStream.EndRead(result);
                if (read == 0)
                {
                    lock (this.clients)
                        this.clients.Remove(oClient);

                    //client disconnected
                    return;
                }

                string data = this.Encoding.GetString(oClient.Buffer, 0, read);
                networkStream.BeginRead(oClient.Buffer, 0, oClient.Buffer.Length, this.ReadCallback, oClient);
            }
            catch (Exception exp)
            {
                FWRPIObj.Print("TCP/IP Server ReadCallBAck", exp);
            }
        }
    }

}
