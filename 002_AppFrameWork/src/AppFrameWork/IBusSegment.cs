/*
 * Describes a titled bus lane holding IBusElement items added one at a time and read back by
 * integer index, with colours, shape, display format, order and an associated waveform name.
 */
using System.Drawing;

namespace AppFrameWork
{
    public interface IBusSegment
    {
        string Title { get; set; }
        long GetRowIndex(double index);
        BusShape Bus_Shape { get; set; }
        void AddBusElement(IBusElement obj);        
        IBusElement GetBusElement(int index);
        IBusElement GetBusElementIndexes(int index);        
        int GetTotalElements();
        bool WriteLastChunck();
        string AssociatedWfm { get; set; }
        Color BackColor { get; set; }
        Color ForeColor { get; set; }
        Color SelectColor { get; set; }
        BusDisplayFormat DisplayFormat { get; set; }
        int Order { get; set; }

    }
}
