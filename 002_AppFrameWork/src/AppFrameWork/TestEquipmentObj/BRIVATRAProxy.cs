/*
 * Forwards instrument commands to a remote server as JSON over TCP/IP and turns the replies into
 * typed results. InitBRIVATRAProxy reads the server endpoint and the equipment address from a
 * resource name. Until it succeeds, the field defaults are used. SendCommand packs the proxy's own
 * serialized state together with a command name and its arguments, then returns the reply's list.
 * Send converts the first element of that list to a requested type. WriteCmd, Connect and Query
 * wrap Send for specific commands.
 */
using System;
using AppFrameWork;
using AppFrameWork.TCPIPServer;
using AppFrameWork.DebugConsole;
using System.Collections.Generic;

namespace AppFrameWork.TestEquipmentObj
{
    public class BRIVATRAProxy
    {
        public string strIPAddress = "127.0.0.1";			//e.g. 127.0.0.1
        public string strPort = "53397";					//e.g. 53397
        public string strEquipAddress = "127.0.0.1";		//e.g. 127.0.0.1
        public string EquipmentName = "";					//e.g. FJ5701
        public string EquipmentVendor = "";
        public string EquipmentLib = "";
        public string EquipmentType = "";					//e.g. Power Supply

        public BRIVATRAProxy()
        {
        }

        public bool WriteCmd(string command)
        {
            try
            {
                FWDebug.Print("command:"+command+"\n");
                return (bool)Send(typeof(bool), "WriteCmd", new List<object> { command });
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Connect()
        {
            try
            {
                return (bool)Send(typeof(bool), "Connect", null);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool InitBRIVATRAProxy(Equipment oEquipment)
        {
            if (oEquipment.ResourceName.ToUpper().StartsWith("PROXY:"))
            {
                string[] strPara = oEquipment.ResourceName.Substring("PROXY:".Length).Split(new string[] { ":ADDRESS:" }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    strIPAddress = strPara[0].Split(':')[0].Trim();
                    // The parse results are discarded. These calls only validate, and a bad value
                    // throws. A missing port or equipment part also throws, through an index
                    // error, so every such case surfaces as AppFrameworkException.
                    System.Net.IPAddress.Parse(strIPAddress);
                    strPort = strPara[0].Split(':')[1].Trim();
                    long.Parse(strPort);
                    strEquipAddress = strPara[1];

                    EquipmentName = oEquipment.EquipmentName;
                    EquipmentVendor = FWAppObj.GetProperty(EquipmentName + "Vendor");
                    EquipmentLib = FWAppObj.GetProperty(EquipmentName + "Lib");
                    EquipmentType = FWAppObj.GetProperty(EquipmentName + "Type");
                    return true;
                }
                catch (Exception)
                {
                    throw new AppFrameworkException("Error: Proxy address format is incorrect!");
                }
            }
            // Resource names without the prefix leave the fields untouched.
            return false;
        }

        public List<object> SendCommand(string strCommand, List<object> Params)
        {
            try
            {
                var oTCPIPCommand = new TCPIPCommand();
                List<object> Command = new List<object> { strCommand };
                if (Params != null)
                {
                    for (int i = 0; i < Params.Count; i++)
                    {
                        Command.Add(Params[i]);
                    }
                }

                // Serializing this sends the current address and equipment fields, so the remote
                // side can act for this instance.
                oTCPIPCommand.Command = new List<object> { "BRIVATRAProxy", "STATIC", JSONSerializer.Serialize(this) };
                oTCPIPCommand.Command.AddRange(Command);
                string strRet = FWAppObj.SendJSONCommandToRemoteServer(strIPAddress, strPort, oTCPIPCommand);
                // A void reply maps to null. The catch below also yields null on any failure, so
                // callers cannot tell the two apart.
                if (strRet == "VoidDataType")
                {
                    return null;
                }
                var oRet = JSONSerializer.Deserialize(typeof(TCPIPCommand), strRet) as TCPIPCommand;
                return oRet.Command;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object Send(Type oType, string strCommand, List<object> Params)
        {
            var ret = SendCommand(strCommand, Params);
            if (ret != null)
            {
                if (ret[0] != null)
                {
                    if (oType.IsPrimitive || oType == typeof(decimal))
                    {
                        // Calls the type's static Parse(string). For example, bool.Parse("True")
                        // gives true.
                        return oType.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(null, new object[] { ret[0] });
                    }
                    else
                        if (oType == typeof(string))
                    {
                        return ret[0].ToString();
                    }
                    else
                    {
                        var strJSon = ret[0].ToString();
                        return JSONSerializer.Deserialize(oType, strJSon);
                    }
                }
            }
            // With no result, Send returns "". WriteCmd's bool cast of "" then throws and is
            // caught as false, while Query gets an empty string.
            return "";
        }

        public string Query(string strGetComand)
        {
            FWDebug.Print("Query:" + strGetComand+"\n");
            string strRet =  (string)Send(typeof(string), "Query", new List<object> { strGetComand });
            FWDebug.Print("Result:"+strRet + "\n");
            return strRet;
        }
    }
}
