using System;
using System.Net;

namespace AppFrameWork.UDP
{
    /// <summary>
    /// A received datagram as relayed by UDPBaseListener. PacketData is the UTF-8 decoding of the
    /// bytes, and PacketReceivedDatetime is local time.
    /// </summary>
    public class UDPPacket : EventArgs
    {
        #region Properties

        /// <summary>
        /// The time which the UDP packet was received
        /// </summary>
        public DateTime PacketReceivedDatetime { get; set; }

        /// <summary>
        /// The UDP packet data
        /// </summary>
        /// <remarks>Converted to string</remarks>
        public String PacketData { get; set; }

        /// <summary>
        /// The IP and port of the sender
        /// </summary>
        public IPEndPoint PacketSenderIP { get; set; }

        #endregion Properties
    }
}
