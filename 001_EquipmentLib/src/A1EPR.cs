/*
 * Connect looks for the device through WMI. It scans every Win32_PnPEntity for a fixed caption,
 * and it succeeds when the third backslash-separated part of that entry's DeviceID equals
 * ResourceName. No port or session is opened, so true means only that the device is present. Both
 * CheckDevice overloads accept any device.
 */
using AppFrameWork;
using AppFrameWork.DebugConsole;
using AppFrameWork.TestEquipmentObj;
using System.Management;

namespace EquipmentLib
{
    public class A1EPR : Equipment
    {       
        public override bool Connect()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"Select * From Win32_PnPEntity"))
            {
                using (ManagementObjectCollection devices = searcher.Get())
                {
                    foreach (ManagementObject d in devices)
                    {
                        if ((d.GetPropertyValue("Caption") as string) == "PD Watt Miru C")
                        {
                            string[] deviceIds = (d.GetPropertyValue("DeviceID") as string).Split(new [] { '\\' });
                            // A DeviceID of the form A\B\C splits into three parts and only the
                            // last is compared, so ResourceName must hold that part, not the whole
                            // ID.
                            if ((deviceIds.Length == 3) && (deviceIds[2] == this.ResourceName))
                            {
                                FWDebug.PrintLine("A1EPR " + this.ResourceName + " connected");
                                return true;
                            }
                        }
                    }
                }
            }

            FWDebug.PrintLine("A1EPR " + this.ResourceName + " not found");
            return false;
        }

        public override string GetVendorName()
        {
            return "A1EPR";
        }

        public override string GetEquipmentTypeName()
        {
            return "A1EPR";
        }

        public override bool CheckDevice()
        {
            return true;
        }

        public override bool CheckDevice(string VendorName)
        {
            return true;
        }
    }
}
