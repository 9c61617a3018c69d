using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AppFrameWork.TCPIPServer
{
    /// <summary>
    /// A command sent over TCP/IP between framework stations and the remote proxy server, as
    /// DataContract JSON: {"Command":[...]}. Command[0] names the receiver ("BRIVATRAProxy",
    /// "BRIVATRAFileCommand", "VFrameRPI", "Equipment", ...), the rest are its arguments. Strings
    /// and numbers go as JSON strings and numbers; a whole number that fits comes back as an int,
    /// so a receiver may unbox it with (int). A reply to a call is a TCPIPCommand whose Command[0]
    /// is the result.
    /// </summary>
    [DataContract]
    public class TCPIPCommand
    {
        [DataMember]
        public List<object> Command = new List<object>();

        public static TCPIPCommand Deserialize(string strCommand)
        {
            return (TCPIPCommand)JSONSerializer.Deserialize(typeof(TCPIPCommand), strCommand.Trim('\0', ' ', '\r', '\n'));
        }

        public static string SerializeCommand(TCPIPCommand oCommand)
        {
            return JSONSerializer.Serialize(oCommand);
        }
    }
}
