using System;
using System.Collections.Generic;

namespace AppFrameWork.RemoteClients.Setup
{
    /// <summary>
    /// The remote clients (other framework stations or proxies) this application talks to,
    /// saved as RemoteClientList.xml.
    /// </summary>
    [Serializable]
    public class RemoteClients
    {
        public List<Client> Clients = new List<Client>();
    }
}
