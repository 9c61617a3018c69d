using System.Windows.Forms;

namespace System.Windows
{
    /// <summary>
    /// The two WPF screen figures the screens size their windows by (WPF's SystemParameters is
    /// not on Mono), from WinForms: the primary screen's width, and the client height of a
    /// full-screen window (working area less the caption). Pixels, which equal WPF's units at 96 DPI.
    /// </summary>
    internal static class SystemParameters
    {
        public static double PrimaryScreenWidth { get { return Screen.PrimaryScreen.Bounds.Width; } }

        public static double FullPrimaryScreenHeight { get { return Screen.PrimaryScreen.WorkingArea.Height - SystemInformation.CaptionHeight; } }
    }
}
