/*
 * Holds a set of instrument settings as public string fields, each set to a default text value
 * such as "0", "5", "1000", "ON" or "OFF". The class has no methods, so nothing here checks or
 * converts these values.
 */
using AppFrameWork.TestEquipmentObj;
using System.Collections.Concurrent;
using System.Windows.Forms;
using me = AppFrameWork.EquipmentLib.ArtekInjectorParam;
using AppFrameWork.DebugConsole;
using DataTable = System.Data.DataTable;

namespace AppFrameWork.EquipmentLib
{
    public class ArtekInjectorParam
    {
        /// <summary>
        /// Numeric defaults are stored as text, so any arithmetic on them needs parsing first.
        /// </summary>
        public string SA1 = "0";
        public string SA2 = "0";
        public string RA0 = "5";
        public string RA1 = "5";
        public string RAG = "5";
        public string OLV = "1000";
        public string PRS = "0";
        public string DEH = "0";
        public string SKW = "0";
        public string SC1 = "10";
        public string SC2 = "10";
        public string SO1 = "OFF";
        public string SO2 = "OFF";
        public string PAS = "ON";
        public string BTR = "5";
        public string RBW = "100";
        public string RON = "OFF";
        public string DCD = "0";
    }
}
