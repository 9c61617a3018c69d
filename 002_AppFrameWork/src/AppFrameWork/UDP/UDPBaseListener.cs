/*
 * Wraps a UDPConnection that listens on a given port and republishes each received datagram as a
 * UDPPacket stamped with the local receive time. The constructor opens the socket, starts the
 * receive loop and then hooks the connection's packet event. Subscribers attach to
 * OnUDPPacketReceived, and Dispose detaches them and stops the connection.
 */
using System;
using System.Net.Sockets;

namespace AppFrameWork.UDP
{
    public class UDPBaseListener : IDisposable
    {
        #region Events

        /// <summary>
        /// An event which is activated every time a UDP packet is received
        /// </summary>
        public event EventHandler<UDPPacket> OnUDPPacketReceived = null;

        #endregion Events

        private UDPConnection _UDPClient = null;

        #region Constructors

        public UDPBaseListener(int newListenerPort)
        {
            _UDPClient = new UDPConnection();
            // Setting the port opens the socket through the connection's port-change handler, so
            // this call must come before StartListening, whose loop receives on that socket.
            _UDPClient.Initialize(newListenerPort);
            _UDPClient.StartListening();
            _UDPClient.OnUDPConnectionNewPacketReceived += UDPClient_OnUDPConnectionNewPacketReceived;
        }

        private void UDPClient_OnUDPConnectionNewPacketReceived(object sender, UDPPacketReceivedEventArgs udpPacket)
        {
            UDPPacket newPacket = new UDPPacket
            {
                PacketReceivedDatetime = DateTime.Now,
                PacketData = udpPacket.ReceivedData,
                PacketSenderIP = udpPacket.SenderIPAddress
            };
            OnUDPPacketReceived?.Invoke(this, newPacket);
        }

        #endregion Constructors

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    OnUDPPacketReceived = null;
                    this._UDPClient.StopUDPConnection();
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
