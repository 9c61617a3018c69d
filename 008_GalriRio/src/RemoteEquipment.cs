using System;
using System.Linq;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork.TCPIPServer;
using System.Collections.Generic;


namespace GalriRio
{
    public class RemoteEquipment : Equipment
    {
        public static Dictionary<string, Equipment> DicEquipment = new Dictionary<string, Equipment>();
        public static string ProcessCommand(TCPIPCommand oCommand)
        {
            try
            {
                FWRPIObj.Print("Command Received from proxy: " + oCommand.Command[2].ToString() + "\n");
                BRIVATRAProxy lBRIVATRAProxy = (BRIVATRAProxy)AppFrameWork.JSONSerializer.Deserialize(typeof(BRIVATRAProxy), oCommand.Command[2].ToString());
                if (!DicEquipment.ContainsKey(lBRIVATRAProxy.EquipmentName))
                {
                    DicEquipment.Add(lBRIVATRAProxy.EquipmentName, Equipment.CreateEquipment(lBRIVATRAProxy));

                }
                
                TCPIPCommand lCommand = new TCPIPCommand();
                lCommand.Command = new List<object>() { "Equipment", "public",lBRIVATRAProxy.EquipmentName};
                for (int i = 3; i < oCommand.Command.Count; i++)
                {
                    FWRPIObj.Print(oCommand.Command[i] + ",");
                    lCommand.Command.Add(oCommand.Command[i]);
                }
                FWRPIObj.Print("\n");
                string str = SendCommand(lCommand);
                FWRPIObj.Print("Result: " + str);
                return str;
            }
            catch (Exception)

            {
                return "";

            }
            
        }
       
    }
}
