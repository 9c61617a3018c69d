/*
 * A tab page holding a tab control, an owner object and a default configuration, plus its own
 * settings dialog.
 */
using System.Windows.Forms;
namespace IxraTra.AppPanel
{
    public class CustCalPage : TabPage
    {
        public TabControl oCalTabControl;
        public object Owner;
        /// <summary>
        /// Field initializer, so each page builds its dialog before the empty constructor body
        /// runs.
        /// </summary>
        private DlgCalibration_Settings oDlg = new DlgCalibration_Settings();

        public CalConfigDefault oCalConfigDefault = null;

        public CustCalPage() 
        {
        }
    }

}
