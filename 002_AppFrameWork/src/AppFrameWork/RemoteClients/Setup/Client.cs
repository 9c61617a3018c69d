using System;

namespace AppFrameWork.RemoteClients.Setup
{
    /// <summary>
    /// One remote client: its ID (Name), TCP/IP address and port, the working folder on the remote
    /// side and whether messages are redirected to it (through RedirectScriptName when set).
    /// </summary>
    [Serializable]
    public class Client
    {
        public string Name = "";
        public string IPAddress = "";
        public string PortNo = "";
        public bool RedirectMessage = false;
        public string WorkingDir = "";
        public string RedirectScriptName = "";

        public Client()
        {
        }

        public Client(string strID, string strIPAddress, string strPortNo)
        {
            Name = strID;
            IPAddress = strIPAddress;
            PortNo = strPortNo;
        }

        /// <summary>
        /// The list box of the set-up dialog shows and finds clients by this text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
