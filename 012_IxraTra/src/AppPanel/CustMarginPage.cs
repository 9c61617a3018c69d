using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using AppFrameWork.TestConditionsObj;
using AppFrameWork.ControlObjects;
using IxraTra.AppPanel;
using AppFrameWork;


namespace IxraTra.AppPanel
{
    /// <summary>
    /// Class for Custom Tab Page to Support Overriding of Compliance Limit Function
    /// </summary>
    public class CustMarginPage : TabPage
    {
        public TabControl oMarginTabControl;
        public Object Owner;

        /// <summary>
        /// Field initializers run before the constructor body, so each page creates its own
        /// DlgMarginTest_Settings even though the constructor is empty.
        /// </summary>
        DlgMarginTest_Settings oDlg = new DlgMarginTest_Settings();
        public MarginConfigDefault oMarginConfigDefault = null;

        /// <summary>
        /// Create Instance of Class
        /// </summary>
        public CustMarginPage()
        {
        }
    }
}
