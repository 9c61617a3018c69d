using System.Windows.Forms;

namespace RunScript
{
    /// <summary>
    /// Panel of the script canvas. Besides the Panel members it records the scroll position and
    /// range the steps take from pnlProcess after a drag, and the scroll bar settings.
    /// </summary>
    public class ScrollablePanel : Panel
    {
        public Main MYParent { get; set; }

        public int AutoScrollHPos { get; set; }
        public int AutoScrollVPos { get; set; }
        public int AutoScrollHorizontalMinimum { get; set; }
        public int AutoScrollHorizontalMaximum { get; set; } = 100;
        public int AutoScrollVerticalMinimum { get; set; }
        public int AutoScrollVerticalMaximum { get; set; } = 100;

        public bool EnableAutoScrollHorizontal { get; set; } = true;
        public bool EnableAutoScrollVertical { get; set; } = true;
        public bool VisibleAutoScrollHorizontal { get; set; }
        public bool VisibleAutoScrollVertical { get; set; }
    }
}
