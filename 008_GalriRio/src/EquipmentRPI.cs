using System.Collections.Generic;
using System.Windows.Forms;

namespace GalriRio
{
    public  class EquipmentRPI
    {
        public static string ServerIP = "127.0.0.1";
        public static string ServerPort = "53356";

        public bool Connect(string strIPAddress, string strPortNo)
        {
            return true;
        }

        public List<object> SendCommand(string Command, List<object> Params)
        {
            
            return null;
        }

    }
}
