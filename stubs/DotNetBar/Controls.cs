// Stand-in for DevComponents DotNetBar (not available here): the plain controls and forms, each built
// on the matching Windows Forms control. Style settings are kept; the look is the WinForms one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Button with colour table, shape and icon-font symbol settings.</summary>
    public class ButtonX : Button
    {
        private ToolTip m_ToolTip;
        private string m_Tooltip;

        public eButtonColor ColorTable { get; set; }
        public int ImageTextSpacing { get; set; }
        public ShapeDescriptor Shape { get; set; }
        public eDotNetBarStyle Style { get; set; }
        /// <summary>Icon-font code point; no icon font is at hand, so a button without text shows its tooltip instead.</summary>
        public string Symbol { get; set; }
        public Color SymbolColor { get; set; }
        public float SymbolSize { get; set; }
        public Color TextColor { get { return ForeColor; } set { ForeColor = value; } }

        public string Tooltip
        {
            get { return m_Tooltip; }
            set
            {
                m_Tooltip = value;
                if (m_ToolTip == null) m_ToolTip = new ToolTip();
                m_ToolTip.SetToolTip(this, value);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(Symbol) && !string.IsNullOrEmpty(m_Tooltip))
                TextRenderer.DrawText(e.Graphics, m_Tooltip, Font, ClientRectangle,
                    SymbolColor.IsEmpty ? ForeColor : SymbolColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_ToolTip?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Label with a background style.</summary>
    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    /// <summary>Panel with a title bar in the original; a plain panel here (its expand button is never shown by the program).</summary>
    public class ExpandablePanel : Panel
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Color CanvasColor { get; set; }
        public ColorScheme ColorScheme { get; } = new ColorScheme();
        public bool ExpandButtonVisible { get; set; }
        public PanelStyle Style { get; } = new PanelStyle();
    }

    /// <summary>Form with the Office 2007 look; a plain Form here.</summary>
    public class Office2007Form : Form { }

    /// <summary>Form with the Office look; a plain Form here.</summary>
    public class OfficeForm : Form { }

    /// <summary>Panel that lists items (the grid's filter popup).</summary>
    public class ItemPanel : Control
    {
        public ItemPanel() { Items = new SubItemsCollection(null, this); }
        public SubItemsCollection Items { get; }

        /// <summary>The first checked button of the panel, or null.</summary>
        public ButtonItem GetChecked()
        {
            foreach (BaseItem item in Items)
                if (item is ButtonItem b && b.Checked) return b;
            return null;
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        public bool PreventEnterBeep { get; set; }
        public string WatermarkText { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (PreventEnterBeep && e.KeyChar == '\r') e.Handled = true;
            base.OnKeyPress(e);
        }
    }

    public class CheckBoxX : CheckBox
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Image CheckBoxImageChecked { get; set; }
        public Image CheckBoxImageIndeterminate { get; set; }
        public Image CheckBoxImageUnChecked { get; set; }
        public bool FocusCuesEnabled { get; set; }
        public Color TextColor { get { return ForeColor; } set { ForeColor = value; } }

        /// <summary>The value for the check state: "Y" (or true) is checked, anything else unchecked.</summary>
        public object CheckValue
        {
            get { return Checked ? "Y" : "N"; }
            set { Checked = value is bool b ? b : string.Equals(Convert.ToString(value), "Y", StringComparison.OrdinalIgnoreCase); }
        }
    }

    /// <summary>Combo box that draws its own items when owner-drawn, as the real control does.</summary>
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        public string WatermarkText { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class RichTextBoxEx : RichTextBox
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    /// <summary>A round progress indicator: a pie of Value percent, or a turning wedge while IsRunning.</summary>
    public class CircularProgress : Control
    {
        private readonly Timer m_Timer = new Timer { Interval = 100 };
        private int m_Angle;
        private int m_Value;
        private bool m_IsRunning;
        private string m_ProgressText;

        public CircularProgress()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            m_Timer.Tick += (s, e) => { m_Angle = (m_Angle + 30) % 360; Invalidate(); };
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool FocusCuesEnabled { get; set; }
        public Color PieBorderDark { get; set; }
        public Color PieBorderLight { get; set; }
        public Color SpokeBorderDark { get; set; }
        public Color SpokeBorderLight { get; set; }
        public eCircularProgressType ProgressBarType { get; set; }
        public Color ProgressColor { get; set; } = Color.DarkSlateGray;
        public Color ProgressTextColor { get; set; } = Color.Black;
        public string ProgressTextFormat { get; set; } = "{0}%";
        public bool ProgressTextVisible { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public string ProgressText { get { return m_ProgressText; } set { m_ProgressText = value; Invalidate(); } }
        public int Value { get { return m_Value; } set { m_Value = Math.Max(0, Math.Min(100, value)); Invalidate(); } }

        public bool IsRunning
        {
            get { return m_IsRunning; }
            set { m_IsRunning = value; m_Timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int d = Math.Min(Width, Height) - 2;
            if (d <= 0) return;
            var r = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var brush = new SolidBrush(ProgressColor))
            {
                if (m_IsRunning) e.Graphics.FillPie(brush, r, m_Angle, 45);
                else if (m_Value > 0) e.Graphics.FillPie(brush, r, -90, 360f * m_Value / 100f);
            }
            if (ProgressTextVisible)
            {
                string text = string.IsNullOrEmpty(m_ProgressText) ? string.Format(ProgressTextFormat ?? "{0}", m_Value) : m_ProgressText;
                TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ProgressTextColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_Timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A horizontal or vertical line in the fore colour.</summary>
    public class Line : Control
    {
        private bool m_VerticalLine;

        public Line() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true); }

        public bool VerticalLine { get { return m_VerticalLine; } set { m_VerticalLine = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(ForeColor))
            {
                if (m_VerticalLine) e.Graphics.DrawLine(pen, Width / 2, 0, Width / 2, Height);
                else e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
            }
        }
    }

    /// <summary>A panel with a caption and a border around its controls.</summary>
    public class GroupPanel : Panel
    {
        private const int CaptionHeight = 18;

        public GroupPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Padding = new Padding(3, CaptionHeight + 2, 3, 3);
        }

        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color DisabledBackColor { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();

        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var border = Style.BorderColor.IsEmpty ? SystemColors.ControlDark : Style.BorderColor;
            using (var pen = new Pen(border))
                e.Graphics.DrawRectangle(pen, 0, CaptionHeight / 2, Width - 1, Height - CaptionHeight / 2 - 1);
            if (!string.IsNullOrEmpty(Text))
            {
                var size = TextRenderer.MeasureText(Text, Font);
                var rc = new Rectangle(8, 0, size.Width + 4, CaptionHeight);
                using (var back = new SolidBrush(BackColor)) e.Graphics.FillRectangle(back, rc);
                TextRenderer.DrawText(e.Graphics, Text, Font, rc, Style.TextColor.IsEmpty ? ForeColor : Style.TextColor, TextFormatFlags.VerticalCenter);
            }
        }
    }
}
