/*
 * Reports identification text for the listed equipment: each item gets a temporary timeout of
 * 20000 while it connects and is queried, then its previous timeout is put back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FenvoDex;
using SoltaDor;
using AppFrameWork;
using System.Threading;


namespace IxraTra
{
    public class GenericSinkTestPlugin: FrameworkPlugin
    {
        /// <summary>
        /// These IDs are passed to GetEquipment; their order sets the order of the text returned.
        /// </summary>
        public List<string> EquipmentIDs = new List<string>() { "Scope", "BERT" };

        public virtual string GetBERTType()
        {
            return TestEquipmentObj.Equipment.GetEquipment("BERT").GetEquipmentTypeName();
        }

        public override string GetEquipmentInfo()
        {
            try
            {
                string status = "";
                int timeout_orig;
                foreach (string equipment in EquipmentIDs)
                {
                    timeout_orig = TestEquipmentObj.Equipment.GetEquipment(equipment).Timeout; // store the original timeout
                    TestEquipmentObj.Equipment.GetEquipment(equipment).Timeout = 20000; // set the timeout to something more reasonable
                    if (TestEquipmentObj.Equipment.GetEquipment(equipment).Connect())
                    {
                        // Each result is put in front of the text so far, so "BERT" comes out
                        // above "Scope"; items that fail to connect add nothing.
                        status = TestEquipmentObj.Equipment.GetEquipment(equipment).GetInfo() + "\r\n" + status;
                    }
                    TestEquipmentObj.Equipment.GetEquipment(equipment).Timeout = timeout_orig; // replace timeout with the user default
                }
                return status;
            }
            catch (Exception)
            {
            }
            // An exception anywhere discards all collected text and yields an empty string.
            return "";
        }

    }
}
