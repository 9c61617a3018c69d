/*
 * Defines an empty internal class with only a parameterless constructor.
 */
using System.Windows.Forms;

namespace AppFrameWork.DebugConsole
{
    class DebugLogViewPanel
    {
        public DebugLogViewPanel()
        {
        }
    }
}
