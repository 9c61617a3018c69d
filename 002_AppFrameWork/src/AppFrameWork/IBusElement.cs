/*
 * Describes one bus element by its integer values, start and stop positions, colour index,
 * direction and text data.
 */
using System.Collections;
namespace AppFrameWork
{
    public interface IBusElement
    {
        int Data_10BitValue { get; set; }
        int Data_DeScrambledValue { get; set; }
        byte ColorIndex { get; set; }
        bool IsRightDirected { set; get; }
        ArrayList GetResultTableArray();
        double StartIndex { get; set; }
        double StopIndex { get; set; }
        string Data { get; set; }
    }
}
