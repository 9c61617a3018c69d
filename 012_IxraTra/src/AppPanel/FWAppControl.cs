using System.Windows.Forms;
using AppFrameWork;

namespace IxraTra.AppPanel
{
    /// <summary>
    /// The framework controls that stand for properties, by property name (the setting text boxes
    /// of the margin and calibration panels): FWAppObj.GetFWControl under the name these panels use.
    /// </summary>
    public static class FWAppControl
    {
        /// <summary>
        /// null for a name that is no framework control.
        /// </summary>
        public static Control GetControl(string strName)
        {
            return FWAppObj.GetFWControl(strName);
        }

        public static void SetEnabled(this Control oControl, bool bEnable)
        {
            oControl.Enabled = bEnable;
        }
    }
}
