// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is an empty shell): the
// enumerations the project's charts set (chart type, marker, dash style, palette, sort order, text
// anti-aliasing), with the values the project uses.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Point draws markers only; Line joins the points in their order.</summary>
    public enum SeriesChartType { Point, Line }

    public enum MarkerStyle { None, Square, Circle, Cross }

    public enum ChartDashStyle { NotSet, Dash, DashDot, Dot, Solid }

    public enum ChartColorPalette { None, Bright }

    public enum PointSortOrder { Ascending, Descending }

    public enum TextAntiAliasingQuality { High, Normal, SystemDefault }
}
