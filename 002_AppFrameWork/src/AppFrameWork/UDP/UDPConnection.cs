using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace AppFrameWork.UDP
{
    /// <summary>
    /// One UdpClient bound to Port. It receives datagrams and can also send each registered data
    /// item to its endpoint at BroadcastEndpointPort on a fixed interval.
    /// </summary>
    public class UDPConnection : IDisposable
    {
        #region Event

        /// <summary>
        /// Whenever there is a port change, this event is invoked
        /// </summary>
        private event EventHandler OnUDPConnectionSocketPortUpdated = null;

        /// <summary>
        /// Event handler to set broadcast data
        /// </summary>
        public event EventHandler OnUDPConnectionSetBroadcastData = null;

        /// <summary>
        /// Event handler to enforce broadcast enabled settings across the class
        /// </summary>
        public event EventHandler OnUDPConnectionBroadcastEnabledStateChange = null;

        /// <summary>
        /// Event handler to receive new packet
        /// </summary>
        public event EventHandler<UDPPacketReceivedEventArgs> OnUDPConnectionNewPacketReceived = null;

        /// <summary>
        /// Event handler
        /// </summary>
        public event EventHandler<UDPLoggingInformation> OnUDPNewInformation = null;

        #endregion Event

        private UdpClient udpClient = null;

        private System.Threading.CancellationTokenSource _cancellationTokenSource;

        private bool _IsUDPConnectionAlive = false;

        private int _UDPConnectionBroadcastInterval = 1000;

        #region Properties

        /// <summary>
        /// Gets or sets the UDP connection socket Port number
        /// </summary>
        private int _Port;
        public int Port
        {
            get
            {
                return this._Port;
            }
            private set
            {
                // Raises OnUDPConnectionSocketPortUpdated, which closes any current socket and
                // binds a new one. A port already in use makes UdpClient throw back to the caller.
                this._Port = value;
                //Invoke an event which updates the socket
                OnUDPConnectionSocketPortUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the UDP connection interval (in ms) for broadcast
        /// </summary>
        public int UDPConnectionBroadcastInterval
        {
            get
            {
                return this._UDPConnectionBroadcastInterval;
            }
            // Read before each delay, so a change applies from the next pass of a running
            // broadcast.
            set
            {
                this._UDPConnectionBroadcastInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the broadcast enabled boolean value
        /// </summary>
        private bool _IsBroadcastEnabled = false;
        public bool IsBroadcastEnabled
        {
            get
            {
                return this._IsBroadcastEnabled;
            }
            private set
            {
                this._IsBroadcastEnabled = value;
                // Raised on every assignment, even when the value is unchanged.
                OnUDPConnectionBroadcastEnabledStateChange?.Invoke(this, EventArgs.Empty);
            }
        }

        //Broadcast endpoint
        private int _BroadcastEndpointPort = 60000;
        public int BroadcastEndpointPort
        {
            get
            {
                return this._BroadcastEndpointPort;
            }
            set
            {
                this._BroadcastEndpointPort = value;
            }
        }

        private List<EndpointAddressAndBroadcastDataPair> _EndpointBroadcastDataPair = null;
        /// <summary>
        /// A list containing the IPendpoint container and the UDP data
        /// </summary>
        public List<EndpointAddressAndBroadcastDataPair> EndpointBroadcastDataPair
        {
            get
            {
                return this._EndpointBroadcastDataPair;
            }
            private set
            {
                this._EndpointBroadcastDataPair = value;
            }
        }

        /// <summary>
        /// The structure of the data stored in the broadcast method
        /// </summary>
        public struct EndpointAddressAndBroadcastDataPair
        {
            /// <summary>
            /// The IP broadcast endpoint
            /// </summary>
            public IPAddress EndpointAddress;
            /// <summary>
            /// The broadcast data
            /// </summary>
            public UDPData BroadcastData;
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Port and broadcast-flag changes are routed through these events, so assigning those
        /// properties alone opens sockets and starts or stops broadcasting.
        /// </summary>
        public UDPConnection()
        {
            OnUDPConnectionSocketPortUpdated += StartUDPConnection;
            OnUDPConnectionBroadcastEnabledStateChange += UDPConnectionBroadcastStateChanged;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Set the port number, which opens the UDP connection at that port
        /// </summary>
        /// <param name="PortNumber">The UDP connection socket port number</param>
        public void Initialize(int PortNumber)
        {
            // Call this before StartListening and StartBroadcast. Rebinding also resets
            // IsBroadcastEnabled to false through StopUDPConnection.
            Port = PortNumber;
        }

        /// <summary>
        /// Add port and broadcast data to the class
        /// </summary>
        /// <param name="newBroadcastData">The new broadcast data</param>
        /// <param name="newBroadcastEndpoint">The new broadcast IP endpoint</param>
        public void AddBroadcastCredentials(UDPData newBroadcastData, IPAddress newBroadcastEndpoint)
        {
            if (EndpointBroadcastDataPair == null)
            {
                EndpointBroadcastDataPair = new List<EndpointAddressAndBroadcastDataPair>();
            }
            // Duplicate endpoints are kept and each is sent every pass, but
            // UpdateBroadcastCredentials changes only the first.
            EndpointBroadcastDataPair.Add(new EndpointAddressAndBroadcastDataPair { BroadcastData = newBroadcastData, EndpointAddress = newBroadcastEndpoint });
        }

        /// <summary>
        /// Update the broadcast credentials to the class
        /// </summary>
        /// <param name="newBroadcastData">The new broadcast data</param>
        /// <param name="existingBroadcastEndpoint">The new broadcast IP endpoint</param>
        /// <returns>The bool value to indicate whether the broadcast has been successfully updated</returns>
        public bool UpdateBroadcastCredentials(UDPData newBroadcastData, IPAddress existingBroadcastEndpoint)
        {
            bool isUpdated = false;           
            if (this.EndpointBroadcastDataPair != null)
            {
                for (int i = 0; i < EndpointBroadcastDataPair.Count; i++)
                {
                    // IPAddress compares by address value, so a separately created but equal
                    // address matches.
                    if (object.Equals(this.EndpointBroadcastDataPair[i].EndpointAddress, existingBroadcastEndpoint))
                    {
                        // The pair is a struct copy, but BroadcastData is a class, so the stored
                        // item changes in place. DataType is kept, so the new value must convert
                        // to it. Null data is sent as an empty string, zero or false.
                        this.EndpointBroadcastDataPair[i].BroadcastData.Data = newBroadcastData?.Data;
                        isUpdated = true;
                        break;
                    }
                }
                return isUpdated;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clear all broadcast endpoint and data
        /// </summary>
        public void ClearBroadcastCredentials()
        {

            this.EndpointBroadcastDataPair?.Clear();
            // A running broadcast keeps looping but sends nothing until credentials are added
            // again.
            this.EndpointBroadcastDataPair = null;
        }

        public void StartBroadcast()
        {
            // Starts the send loop only when a socket is open. Call it after Initialize, since
            // binding resets the flag.
            this.IsBroadcastEnabled = true;
        }

        public void StopBroadcast()
        {
            this.IsBroadcastEnabled = false;
        }

        public void StartListening()
        {
            // The receive loop runs until its first await and then continues asynchronously. Its
            // task is not observed, so errors reach callers only through OnUDPNewInformation.
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            ContinuousListenForPackets();
        }

        public void StopListening()
        {
            // ReceiveAsync takes no token, so cancellation alone is noticed only after the next
            // datagram arrives. StopUDPConnection also closes the socket to end a pending receive.
            _cancellationTokenSource?.Cancel();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Private method to create a UDP connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartUDPConnection(object sender, EventArgs e)
        {
            // The old socket is closed first to free the port, which matters when the same port is
            // set again.
            StopUDPConnection();
            OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Information", logInformation: "Starting UDP Connection at port " + this.Port.ToString(), exception: null));
            udpClient = new UdpClient(this.Port);
            this._IsUDPConnectionAlive = true;
        }

        /// <summary>
        /// Private method where scenarios such as
        /// UDP connection alive => start/stop broadcasting,
        /// UDP connection terminated => full stop all broadcasting
        /// </summary>
        private void UDPConnectionBroadcastStateChanged(object sender, EventArgs e)
        {
            //When it is first initialized, a UDP connection would
            //have already been established
            if (this._IsUDPConnectionAlive)
            {
                // The socket needs EnableBroadcast set before it can send to a broadcast address.
                udpClient.EnableBroadcast = this.IsBroadcastEnabled;
                //Are we starting or stopping the broadcast
                if (this.IsBroadcastEnabled)
                {
                    ContinuousBroadcast();
                }
            }
        }

        public void StopUDPConnection()
        {
            if (udpClient != null)
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Information", logInformation: "Stopping UDP Connection at port " + this.Port.ToString(), exception: null));
            }
            //Invoke this method so that it would also stop any ongoing
            //broadcast operation as well
            _IsUDPConnectionAlive = false;
            // _IsUDPConnectionAlive is cleared first, so the handler this raises leaves the
            // closing socket alone. The send loop sees the flag and exits within one interval.
            IsBroadcastEnabled = false;

            StopListening();

            udpClient?.Close();
            // Nulling the client means a repeat call neither logs nor closes twice.
            udpClient = null;
        }

        /// <summary>
        /// This is the main method which executes the asynchoronous
        /// broadcasting of UDP connection
        /// </summary>
        /// <returns></returns>
        private async Task ContinuousBroadcast()
        {
            try
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Information", logInformation: "Current UDP connection socket port is " + Port.ToString() + " and broadcast IPv4 port is " + BroadcastEndpointPort.ToString(), exception: null));

                // Both flags are rechecked once per pass. Each pass sends from a copy of the list,
                // so adding or clearing credentials mid-pass does not disturb it, and a null list
                // sends nothing.
                while (this._IsUDPConnectionAlive && this.IsBroadcastEnabled)
                {
                    //Go through the endpoint and data pair
                    foreach (var endpointAndBroadcastData in EndpointBroadcastDataPair?.ToList() ?? new List<EndpointAddressAndBroadcastDataPair>())
                    {
                        Byte[] data = ProcessUDPDataToByte(endpointAndBroadcastData.BroadcastData);
                        // Null means there is no data or the DataType is unsupported. That pair is
                        // skipped and logged on every pass.
                        if (data != null)
                        {
                            IPEndPoint broadcastEndpoint = new IPEndPoint(endpointAndBroadcastData.EndpointAddress, BroadcastEndpointPort);
                            // The send is not awaited; passes are paced only by the delay.
                            udpClient.SendAsync(data, data.Length, broadcastEndpoint);
                        }
                        else
                        {
                            OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Error", logInformation: "Current broadcast data from port " + BroadcastEndpointPort.ToString() + " is unable to be determined.", exception: null));
                        }
                    }
                    //Pause the program briefly before next UDP connection broadcast
                    await Task.Delay(UDPConnectionBroadcastInterval);
                }
            }
            catch (SocketException socketException)
            {
                // Closing the socket during a send or a delay ends the loop through one of these
                // two catches.
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Error", logInformation: "Socket Exception Hit at UDP Broadcast", exception: socketException));
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Error", logInformation: "Object Disposed Exception Hit at UDP Broadcast", exception: objectDisposedException));
            }
            finally
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Information", logInformation: "Broadcast at port " + BroadcastEndpointPort.ToString() + " has been stopped", exception: null));
            }
        }

        /// <summary>
        /// This is the main method which executes the asynchoronous
        /// listening of UDP connection
        /// </summary>
        /// <returns></returns>
        private async Task ContinuousListenForPackets()
        {
            try
            {
                var cancellationToken = _cancellationTokenSource.Token;
                while (!cancellationToken.IsCancellationRequested)
                {
                    // Throws ObjectDisposedException once StopUDPConnection closes the socket,
                    // which ends the loop through the general catch. A null client before
                    // Initialize ends it the same way.
                    var receivedResult = await udpClient.ReceiveAsync();
                    // A datagram that arrives after StopListening is dropped rather than raised.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    byte[] receivedBytes = receivedResult.Buffer;
                    IPEndPoint remoteEndPoint = receivedResult.RemoteEndPoint;

                    // Datagrams are decoded as UTF-8, whatever encoding the sender used.
                    string receivedMessage = Encoding.UTF8.GetString(receivedBytes);

                    OnUDPConnectionNewPacketReceived?.Invoke(this, new UDPPacketReceivedEventArgs { SenderIPAddress = remoteEndPoint, ReceivedData = receivedMessage });
                }
            }
            catch (OperationCanceledException operationCancelledException)
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Error", logInformation: "Operation Cancelled Exception Hit at UDP Listen", exception: operationCancelledException));
            }
            catch (Exception exception)
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Error", logInformation: "Exception Hit at UDP Listen", exception: exception));
            }
            finally
            {
                OnUDPNewInformation?.Invoke(this, new UDPLoggingInformation(logType: "Information", logInformation: "Listening at port " + Port.ToString() + " has been stopped", exception: null));
            }
        }

        /// <summary>
        /// Encodes by DataType. Strings use ASCII, so characters above 127 are sent as '?'. Numbers
        /// and bool use BitConverter in the machine's byte order: int and float take 4 bytes,
        /// double 8 and bool 1. Any other type gives null.
        /// </summary>
        private Byte[] ProcessUDPDataToByte(UDPData data)
        {
            if (data != null)
            {
                if (data.DataType == typeof(String))
                {
                    return System.Text.Encoding.ASCII.GetBytes(Convert.ToString(data.Data));
                }
                else if (data.DataType == typeof(int))
                {
                    return BitConverter.GetBytes(Convert.ToInt32(data.Data));
                }
                else if (data.DataType == typeof(float))
                {
                    return BitConverter.GetBytes(Convert.ToSingle(data.Data));
                }
                else if (data.DataType == typeof(double))
                {
                    return BitConverter.GetBytes(Convert.ToDouble(data.Data));
                }
                else if (data.DataType == typeof(bool))
                {
                    return BitConverter.GetBytes(Convert.ToBoolean(data.Data));
                }
                else
                {
                    return null;
                }
            }
            else return null;
        }

        #endregion Private Methods

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stopping before OnUDPNewInformation is cleared lets the stop message reach
                    // listeners.
                    this.StopUDPConnection();
                    OnUDPConnectionBroadcastEnabledStateChange = null;
                    OnUDPConnectionSetBroadcastData = null;
                    OnUDPConnectionSocketPortUpdated = null;
                    OnUDPNewInformation = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
