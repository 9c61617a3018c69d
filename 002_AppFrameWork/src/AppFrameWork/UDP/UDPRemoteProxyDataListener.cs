/*
 * Keeps a rolling history of received packets for each sender endpoint, filled by each instance's
 * handler for the base listener's packet event.
 */
using System.Collections.Generic;
using System.Net;

namespace AppFrameWork.UDP
{
    public class UDPRemoteProxyDataListener : UDPBaseListener
    {
        #region Constructors
        private const int MaximumPacketStoredCount = 3;

        public UDPRemoteProxyDataListener(int newListenerPort):base(newListenerPort)
        {
            OnUDPPacketReceived += UDPRemoteProxyDataListener_UDPPacketReceived;
        }

        private void UDPRemoteProxyDataListener_UDPPacketReceived(object sender, UDPPacket e)
        {
            if (!RemoteProxyDataDictionary.ContainsKey(e.PacketSenderIP))
            {
                RemoteProxyDataDictionary.Add(e.PacketSenderIP, new List<UDPPacket>());
            }
            // Caps each sender's list at 100 packets: the 101st packet first drops the oldest at
            // index 0, so the count stays at 100.
            if(RemoteProxyDataDictionary[e.PacketSenderIP].Count >= 100)
            {
                RemoteProxyDataDictionary[e.PacketSenderIP].RemoveAt(0);
            }

            RemoteProxyDataDictionary[e.PacketSenderIP].Add(e);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Static, so every instance on any port shares one history; keys compare both address and
        /// port.
        /// </summary>
        public static Dictionary<IPEndPoint, List<UDPPacket>> RemoteProxyDataDictionary = new Dictionary<IPEndPoint, List<UDPPacket>>();

        #endregion Properties
    }
}
