using DevComponents.DotNetBar;

namespace AppFrameWork
{
    /// <summary>
    /// One docked window of the dock manager: its bar, where it docks (side, reference bar, order)
    /// and its size and visibility at start.
    /// </summary>
    public class BRIVATRADockingWindow
    {
        public Bar WindowHandel = null;
        public eDockSide WindowDockSide = eDockSide.Left;
        public int Width = 0;
        public int Height = 0;
        public int BarIndex = 0;
        public bool IsVisible = true;
        public bool IsReferenceBar = false;
        public Bar ReferenceWindowForDocking = null;
    }
}
