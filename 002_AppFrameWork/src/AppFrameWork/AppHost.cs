/*
 * Declares the contracts for hosted panels. A report panel only has to generate a report. An app
 * panel exposes callback properties, display metadata, lifecycle calls taking the Host, a toolbar
 * button and its size.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace AppFrameWork
{
    public interface IBaseReportPanel
    {
        void GenerateReport();
    }
    public interface IAppPanel
    {
        /// <summary>
        /// Settable callback properties let whoever holds the panel assign handlers that the panel
        /// invokes with index ranges or stream and frame indices.
        /// </summary>
        DelegateLinkSignal LinkSignal { set; get; }
        DelegateLinkFrame LinkFrame { set; get; }
        DelegateLinkFrame LinkImgToFrame { set; get; }

        PanelType AppPanelType { get; set; }
        System.Drawing.Image Icon { get; set; }
        string PanelName { get; set;}
        string DisplayName { get; set; }

        bool IsBusy();
        bool Initiaize(Host host);
        bool UpdateUI();
        bool UpdateProperties();
        void SavePanel();

        IAppPanel GetUI();
        ToolStripButton MenuButton { set; get; }
        int Width { get; set; }
        int Height {get; set; }
    }
}
