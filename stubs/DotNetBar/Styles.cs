// Stand-in for DevComponents DotNetBar (not available here): style objects and style managers.
// They keep what the program sets on them; the stand-in's controls draw with plain WinForms looks.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Border, background and text settings of a control or tree node.</summary>
    public class ElementStyle
    {
        public string Name { get; set; }
        public string Class { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color BorderColor { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public eCornerType CornerType { get; set; }
        public eCornerType CornerTypeTopLeft { get; set; }
        public eCornerType CornerTypeTopRight { get; set; }
        public eCornerType CornerTypeBottomLeft { get; set; }
        public eCornerType CornerTypeBottomRight { get; set; }
        public int CornerDiameter { get; set; }
        public int MarginBottom { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; }
        public Color TextColor { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eColorSchemePart TextShadowColorSchemePart { get; set; }
    }

    /// <summary>Colours of a bar and of the panels that take their colours from it.</summary>
    public class ColorScheme
    {
        public Color BarBackground { get; set; }
        public Color BarBackground2 { get; set; }
        public Color BarCaptionBackground { get; set; } = SystemColors.ActiveCaption;
        public Color BarCaptionBackground2 { get; set; }
        public Color BarCaptionInactiveBackground { get; set; } = SystemColors.InactiveCaption;
        public Color BarCaptionInactiveBackground2 { get; set; }
        public Color BarCaptionInactiveText { get; set; } = SystemColors.InactiveCaptionText;
        public Color BarCaptionText { get; set; } = SystemColors.ActiveCaptionText;
        public Color BarDockedBorder { get; set; }
        public Color BarFloatingBorder { get; set; }
        public Color DockSiteBackColor { get; set; }
        public Color DockSiteBackColor2 { get; set; }
        public eExpandablePanelColorSchemeStatus Export2007Enabled { get; set; }
    }

    /// <summary>Look of an expandable panel.</summary>
    public class PanelStyle
    {
        public StringAlignment Alignment { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color ForeColor { get; set; }
        public Color GradientFromColor { get; set; }
        public Color GradientToColor { get; set; }
        public StringTrimming Trimming { get; set; }
        public bool WordWrap { get; set; }
    }

    /// <summary>A colour slot of an ItemStyle.</summary>
    public class ColorEx
    {
        public Color Color { get; set; }
    }

    /// <summary>Look of a tab panel.</summary>
    public class ItemStyle
    {
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; }
        public int GradientAngle { get; set; }
    }

    /// <summary>Shape of a button.</summary>
    public abstract class ShapeDescriptor { }

    public class RoundRectangleShapeDescriptor : ShapeDescriptor
    {
        public RoundRectangleShapeDescriptor(int cornerSize) { CornerSize = cornerSize; }
        public int CornerSize { get; set; }
    }

    /// <summary>Application-wide style; the stand-in keeps the settings.</summary>
    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public eStyle ManagerStyle { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }

    /// <summary>Per-control opt-out of the ambient style; the stand-in records the choice.</summary>
    public class StyleManagerAmbient : Component
    {
        private readonly System.Collections.Generic.Dictionary<Control, eAmbientSettings> m_Settings = new System.Collections.Generic.Dictionary<Control, eAmbientSettings>();
        public StyleManagerAmbient() { }
        public StyleManagerAmbient(IContainer container) { container?.Add(this); }
        public void SetEnableAmbientSettings(Control control, eAmbientSettings settings) { m_Settings[control] = settings; }
    }
}

namespace DevComponents.DotNetBar.Metro
{
    /// <summary>Form with the Metro look; a plain Form here.</summary>
    public class MetroForm : Form { }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    /// <summary>The two base colours a Metro colour table is made from.</summary>
    public class MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor) { CanvasColor = canvasColor; BaseColor = baseColor; }
        public Color CanvasColor { get; }
        public Color BaseColor { get; }
    }
}
