// Stand-in for DevComponents DotNetBar (not available here): the enumerations the program names,
// with only the values it uses. Nothing reads them for drawing; settings that carry them are kept.
using System;

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { OfficeXP, Office2003, VS2005, Office2007, Office2010, Windows7, Metro, StyleManagerControlled }
    public enum eButtonColor { BlueOrb, BlueWithBackground, OrangeWithBackground }
    public enum eCornerType { Square, Rounded }
    public enum eStyleBorderType { None, Solid }
    public enum eTabStripStyle { SimulatedTheme }
    public enum eColorSchemePart { None, BarCaptionInactiveBackground2, ItemPressedText, PanelText }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox, MultiLine }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eOrientation { Horizontal, Vertical }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }
    public enum eBorderType { None, SingleLine }
    [Flags]
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8 }
    public enum eTabStripAlignment { Top, Far }
    public enum eStyle { Metro }
    public enum eGrabHandleStyle { None, Caption, Hashes, ResizeHandle }
    public enum eExpandablePanelColorSchemeStatus { Enabled, Disabled }
    public enum eCircularProgressType { Line, Dot, Wedge }
    public enum eAmbientSettings { None, All }
    public enum eBarType { Toolbar, DockWindow }
    public enum eDoubleClickBarBehavior { Default, None }
    public enum eLayoutType { Toolbar, DockContainer }
    /// <summary>Keyboard shortcuts; each value maps to the WinForms Keys it names (see ButtonItem).</summary>
    public enum eShortcut
    {
        None = 0,
        F1 = (int)System.Windows.Forms.Keys.F1,
        F5 = (int)System.Windows.Forms.Keys.F5,
        Del = (int)System.Windows.Forms.Keys.Delete,
        Ins = (int)System.Windows.Forms.Keys.Insert,
        CtrlA = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A),
        CtrlC = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C),
        CtrlR = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R),
        CtrlV = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V),
        CtrlX = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X),
        CtrlY = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y),
        CtrlZ = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z),
    }
}

namespace DevComponents.DotNetBar.SuperGrid
{
    public enum SelectionGranularity { Cell, Row, RowWithCellHighlight }
    public enum RelativeSelection { None, Primary }
    public enum FilterMatchType { None, Wildcards }
    public enum ColumnHeaderClickBehavior { None, Select, SortAndReorder }
    public enum ColumnAutoSizeMode { NotSet, None, AllCells, Fill }
    public enum ColumnDragBehavior { None, DragAndDrop }
    public enum SortLevel { None, Root, All }
}

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    public enum Alignment { NotSet, MiddleLeft, MiddleCenter, MiddleRight }
}

// Namespaces the program imports without naming a type from them.
namespace DevComponents.Editors { internal static class NamespaceMarker { } }
namespace DevComponents.Editors.DateTimeAdv { internal static class NamespaceMarker { } }
