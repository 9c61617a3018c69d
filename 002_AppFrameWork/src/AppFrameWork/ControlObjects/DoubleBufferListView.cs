/*
 * A ListView with double buffering turned on in its constructor, to reduce flicker while it
 * redraws.
 */
using System.Windows.Forms;

namespace AppFrameWork.ControlObjects
{
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            // Activate double buffering
            this.DoubleBuffered = true;
        }
    }
}
