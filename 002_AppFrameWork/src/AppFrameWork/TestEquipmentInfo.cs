/*
 * Holds two public strings, IdnValue and VisaName, both given to its single constructor.
 */
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Net.NetworkInformation;
namespace AppFrameWork
{
    public class TestEquipmentInfo
    {
        public string IdnValue,VisaName;
        public TestEquipmentInfo(string idn, string vName)
        {
            IdnValue = idn;
            VisaName = vName;
        }
    }
}
