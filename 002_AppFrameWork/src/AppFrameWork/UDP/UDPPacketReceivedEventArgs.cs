using System;
using System.Net;

namespace AppFrameWork.UDP
{
    /// <summary>
    /// SenderIPAddress holds the sender's address and port. ReceivedData is the UTF-8 decoded
    /// payload.
    /// </summary>
    public class UDPPacketReceivedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The IP Address of the packed
        /// </summary>
        public IPEndPoint SenderIPAddress { get; set; }

        /// <summary>
        /// The data as string
        /// </summary>
        public String ReceivedData { get; set; }

        #endregion Properties
    }
}
