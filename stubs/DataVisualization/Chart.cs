// Stand-in for System.Windows.Forms.DataVisualization.Charting.Chart (Mono's copy is an empty shell:
// ChartAreas.Add and SaveImage throw there). The control draws its titles, legend, chart areas (axes
// with titles, labels and grid lines, linear or logarithmic) and Line/Point series itself with GDI+,
// on screen in OnPaint and into a bitmap for SaveImage.
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] s_Bright =
        {
            Color.Green, Color.Blue, Color.Purple, Color.Lime, Color.Fuchsia, Color.Teal, Color.Yellow, Color.Gray,
            Color.Aqua, Color.Navy, Color.Maroon, Color.Red, Color.Olive, Color.Silver, Color.Tomato, Color.Moccasin
        };

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Series = new SeriesCollection(this);
            Titles = new TitleCollection(this);
            Legends = new LegendCollection(this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Size = new Size(300, 300);
        }

        public ChartAreaCollection ChartAreas { get; private set; }
        public SeriesCollection Series { get; private set; }
        public TitleCollection Titles { get; private set; }
        public LegendCollection Legends { get; private set; }
        public ChartColorPalette Palette { get; set; } = ChartColorPalette.Bright;
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; } = TextAntiAliasingQuality.High;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>Redraws the chart with its current data now.</summary>
        public new void Update()
        {
            Invalidate();
            base.Update();
        }

        // Called when series, points or elements change: repaint a shown chart.
        internal void Changed()
        {
            if (IsHandleCreated && !IsDisposed && !InvokeRequired)
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        /// <summary>Draws the chart at its current size into an image file of the given format.</summary>
        public void SaveImage(string imageFileName, ImageFormat format)
        {
            using (Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    Draw(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(imageFileName, format);
            }
        }

        // ---- layout and drawing ----

        private void Draw(Graphics g, Rectangle bounds)
        {
            using (SolidBrush back = new SolidBrush(BackColor))
                g.FillRectangle(back, bounds);
            g.TextRenderingHint = TextAntiAliasingQuality == TextAntiAliasingQuality.High ? TextRenderingHint.AntiAlias
                : TextAntiAliasingQuality == TextAntiAliasingQuality.Normal ? TextRenderingHint.SingleBitPerPixelGridFit : TextRenderingHint.SystemDefault;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            RectangleF rest = bounds;
            rest.Inflate(-5, -5);
            foreach (Title title in Titles)
            {
                if (string.IsNullOrEmpty(title.Text))
                    continue;
                SizeF size = g.MeasureString(title.Text, title.Font, (int)Math.Max(1, rest.Width));
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center })
                    g.DrawString(title.Text, title.Font, Brushes.Black, new RectangleF(rest.Left, rest.Top, rest.Width, size.Height), sf);
                rest.Y += size.Height + 2;
                rest.Height -= size.Height + 2;
            }

            if (Legends.Count > 0 && Series.Count > 0)
                rest.Width -= DrawLegend(g, Legends[0], rest);

            if (ChartAreas.Count == 0 || rest.Width < 20 || rest.Height < 20)
                return;
            float areaHeight = rest.Height / ChartAreas.Count;
            for (int i = 0; i < ChartAreas.Count; i++)
                DrawArea(g, ChartAreas[i], new RectangleF(rest.Left, rest.Top + i * areaHeight, rest.Width, areaHeight));
        }

        private Color SeriesColor(Series series)
        {
            if (!series.Color.IsEmpty)
                return series.Color;
            return s_Bright[Math.Max(0, Series.IndexOf(series)) % s_Bright.Length];
        }

        private IEnumerable<Series> SeriesOf(ChartArea area)
        {
            return Series.Where(s => s.ChartArea == area.Name || ((string.IsNullOrEmpty(s.ChartArea) || ChartAreas.FindByName(s.ChartArea) == null) && ChartAreas.IndexOf(area) == 0));
        }

        // Returns the legend's width, drawn at the right edge of the given rectangle.
        private float DrawLegend(Graphics g, Legend legend, RectangleF rest)
        {
            float lineHeight = legend.Font.GetHeight(g) + 4;
            float textWidth = Series.Max(s => g.MeasureString(s.Name, legend.Font).Width);
            float width = Math.Min(textWidth + 34, rest.Width * 0.4f);
            float top = rest.Top + Math.Max(0, (rest.Height - lineHeight * Series.Count) / 2);
            for (int i = 0; i < Series.Count; i++)
            {
                Series series = Series[i];
                float y = top + i * lineHeight + lineHeight / 2;
                float x = rest.Right - width + 4;
                Color color = SeriesColor(series);
                if (series.ChartType == SeriesChartType.Line)
                    using (Pen pen = MakePen(color, series.BorderWidth, series.BorderDashStyle))
                        g.DrawLine(pen, x, y, x + 20, y);
                DrawMarker(g, series, color, new PointF(x + 10, y));
                using (StringFormat sf = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                    g.DrawString(series.Name, legend.Font, Brushes.Black, new RectangleF(x + 26, y - lineHeight / 2, width - 30, lineHeight), sf);
            }
            return width + 5;
        }

        // Data range of the area's series on one axis: {min, max}, NaN when there is no data.
        private double[] DataRange(ChartArea area, bool isX, bool positiveOnly)
        {
            double min = double.NaN, max = double.NaN;
            foreach (Series series in SeriesOf(area))
                foreach (DataPoint p in series.Points)
                {
                    double v = isX ? p.XValue : (p.YValues.Length > 0 ? p.YValues[0] : double.NaN);
                    if (double.IsNaN(v) || double.IsInfinity(v) || (positiveOnly && v <= 0))
                        continue;
                    if (double.IsNaN(min) || v < min) min = v;
                    if (double.IsNaN(max) || v > max) max = v;
                }
            return new[] { min, max };
        }

        // The range an automatic axis shows for its data; NaN while there is none.
        internal double[] AutoRange(ChartArea area, Axis axis, bool isX)
        {
            return double.IsNaN(DataRange(area, isX, axis.IsLogarithmic)[0]) ? new[] { double.NaN, double.NaN } : Scale(area, axis, isX);
        }

        // The axis's shown range and major interval: the set values, else rounded from the data.
        // On a logarithmic axis the range is the values themselves and the interval counts decades.
        private double[] Scale(ChartArea area, Axis axis, bool isX)
        {
            double min = axis.SetMinimum, max = axis.SetMaximum;
            double[] data = DataRange(area, isX, axis.IsLogarithmic);
            if (axis.IsLogarithmic)
            {
                if (double.IsNaN(min) || min <= 0)
                    min = double.IsNaN(data[0]) ? 1 : Math.Pow(10, Math.Floor(Math.Log10(data[0])));
                if (double.IsNaN(max) || max <= min)
                    max = double.IsNaN(data[1]) || data[1] <= min ? min * 10 : Math.Pow(10, Math.Ceiling(Math.Log10(data[1])));
                return new[] { min, max, axis.Interval > 0 ? axis.Interval : Math.Max(1, Math.Ceiling((Math.Log10(max) - Math.Log10(min)) / 10)) };
            }
            double lo = double.IsNaN(min) ? (double.IsNaN(data[0]) ? 0 : data[0]) : min;
            double hi = double.IsNaN(max) ? (double.IsNaN(data[1]) ? 100 : data[1]) : max;
            if (hi <= lo)
            {
                double pad = lo == 0 ? 1 : Math.Abs(lo) * 0.1;
                if (double.IsNaN(min)) lo -= pad;
                if (double.IsNaN(max) || hi <= lo) hi = lo + 2 * pad;
            }
            double interval = axis.Interval > 0 ? axis.Interval : NiceInterval((hi - lo) / 5);
            if (double.IsNaN(min)) lo = Math.Floor(lo / interval) * interval;
            if (double.IsNaN(max)) hi = Math.Ceiling(hi / interval) * interval;
            if (hi <= lo) hi = lo + interval;
            return new[] { lo, hi, interval };
        }

        private static double NiceInterval(double raw)
        {
            if (raw <= 0 || double.IsNaN(raw) || double.IsInfinity(raw))
                return 1;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / mag;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * mag;
        }

        // Positions of the major ticks (and, when minor is true, of the minor grid lines).
        private static List<double> Ticks(Axis axis, double[] scale, double interval, bool minor)
        {
            List<double> ticks = new List<double>();
            double min = scale[0], max = scale[1];
            if (axis.IsLogarithmic)
            {
                double lmin = Math.Log10(min), lmax = Math.Log10(max);
                if (!minor)
                    for (double k = Math.Ceiling(lmin - 1e-9); k <= lmax + 1e-9 && ticks.Count < 500; k += interval)
                        ticks.Add(Math.Pow(10, k));
                else
                    for (double k = Math.Floor(lmin); k <= lmax && ticks.Count < 500; k++)
                        for (int m = 2; m <= 9; m++)
                            if (m * Math.Pow(10, k) >= min && m * Math.Pow(10, k) <= max) ticks.Add(m * Math.Pow(10, k));
                return ticks;
            }
            while ((max - min) / interval > 500)
                interval *= 10;
            double first = Math.Ceiling(min / interval - 1e-9);
            for (int i = 0; first + i <= max / interval + 1e-9; i++)
                ticks.Add((first + i) * interval);
            return ticks;
        }

        private static float ToPixel(Axis axis, double[] scale, double v, float from, float length)
        {
            double t = axis.IsLogarithmic ? (Math.Log10(v) - Math.Log10(scale[0])) / (Math.Log10(scale[1]) - Math.Log10(scale[0]))
                                          : (v - scale[0]) / (scale[1] - scale[0]);
            return (float)Math.Max(-1e6, Math.Min(1e6, from + t * length));
        }

        private static string Label(Axis axis, double v)
        {
            return string.IsNullOrEmpty(axis.LabelStyle.Format) ? v.ToString("G6") : v.ToString(axis.LabelStyle.Format);
        }

        private void DrawArea(Graphics g, ChartArea area, RectangleF rect)
        {
            Axis ax = area.AxisX, ay = area.AxisY;
            double[] sx = Scale(area, ax, true), sy = Scale(area, ay, false);
            List<double> xTicks = Ticks(ax, sx, ax.LabelStyle.Interval > 0 ? ax.LabelStyle.Interval : sx[2], false);
            List<double> yTicks = Ticks(ay, sy, ay.LabelStyle.Interval > 0 ? ay.LabelStyle.Interval : sy[2], false);
            Font labelFont = Font;

            float yLabelWidth = yTicks.Count == 0 ? 0 : yTicks.Max(v => g.MeasureString(Label(ay, v), labelFont).Width);
            float labelHeight = labelFont.GetHeight(g);
            float yTitle = string.IsNullOrEmpty(ay.Title) ? 0 : ay.TitleFont.GetHeight(g) + 4;
            float xTitle = string.IsNullOrEmpty(ax.Title) ? 0 : ax.TitleFont.GetHeight(g) + 4;
            RectangleF plot = RectangleF.FromLTRB(rect.Left + yTitle + yLabelWidth + 6, rect.Top + labelHeight / 2 + 4,
                                                  rect.Right - 10, rect.Bottom - xTitle - labelHeight - 6);
            if (plot.Width < 10 || plot.Height < 10)
                return;

            // Grid lines: minor first, then major ones with their labels.
            DrawMinorGrid(g, ax, sx, plot, true);
            DrawMinorGrid(g, ay, sy, plot, false);
            using (Pen grid = new Pen(Color.Black, 1))
            using (StringFormat below = new StringFormat { Alignment = StringAlignment.Center })
            using (StringFormat left = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                foreach (double v in Ticks(ax, sx, sx[2], false))
                {
                    float x = ToPixel(ax, sx, v, plot.Left, plot.Width);
                    g.DrawLine(grid, x, plot.Top, x, plot.Bottom + 3);
                }
                foreach (double v in Ticks(ay, sy, sy[2], false))
                {
                    float y = ToPixel(ay, sy, v, plot.Bottom, -plot.Height);
                    g.DrawLine(grid, plot.Left - 3, y, plot.Right, y);
                }
                foreach (double v in xTicks)
                    g.DrawString(Label(ax, v), labelFont, Brushes.Black, ToPixel(ax, sx, v, plot.Left, plot.Width), plot.Bottom + 4, below);
                foreach (double v in yTicks)
                    g.DrawString(Label(ay, v), labelFont, Brushes.Black, plot.Left - 4, ToPixel(ay, sy, v, plot.Bottom, -plot.Height), left);
                g.DrawRectangle(grid, plot.X, plot.Y, plot.Width, plot.Height);

                if (xTitle > 0)
                    g.DrawString(ax.Title, ax.TitleFont, Brushes.Black, plot.Left + plot.Width / 2, plot.Bottom + labelHeight + 6, below);
                if (yTitle > 0)
                {
                    GraphicsState state = g.Save();
                    g.TranslateTransform(rect.Left, plot.Top + plot.Height / 2);
                    g.RotateTransform(-90);
                    g.DrawString(ay.Title, ay.TitleFont, Brushes.Black, 0, 0, below);
                    g.Restore(state);
                }
            }

            // Series, clipped to the plot area.
            GraphicsState clip = g.Save();
            g.SetClip(RectangleF.Inflate(plot, 4, 4));
            foreach (Series series in SeriesOf(area))
            {
                Color color = SeriesColor(series);
                List<PointF> points = new List<PointF>();
                foreach (DataPoint p in series.Points)
                {
                    double y = p.YValues.Length > 0 ? p.YValues[0] : double.NaN;
                    if (double.IsNaN(p.XValue) || double.IsInfinity(p.XValue) || double.IsNaN(y) || double.IsInfinity(y)
                        || (ax.IsLogarithmic && p.XValue <= 0) || (ay.IsLogarithmic && y <= 0))
                        continue;
                    points.Add(new PointF(ToPixel(ax, sx, p.XValue, plot.Left, plot.Width), ToPixel(ay, sy, y, plot.Bottom, -plot.Height)));
                }
                if (series.ChartType == SeriesChartType.Line && points.Count > 1)
                    using (Pen pen = MakePen(color, series.BorderWidth, series.BorderDashStyle))
                        g.DrawLines(pen, points.ToArray());
                foreach (PointF pt in points)
                    DrawMarker(g, series, color, pt);
            }
            g.Restore(clip);
        }

        private void DrawMinorGrid(Graphics g, Axis axis, double[] scale, RectangleF plot, bool isX)
        {
            if (!axis.MinorGrid.Enabled)
                return;
            double interval = axis.MinorGrid.Interval > 0 && !axis.IsLogarithmic ? axis.MinorGrid.Interval : scale[2] / 5;
            using (Pen pen = MakePen(axis.MinorGrid.LineColor, 1, axis.MinorGrid.LineDashStyle))
                foreach (double v in Ticks(axis, scale, interval, axis.IsLogarithmic))
                {
                    if (isX)
                    {
                        float x = ToPixel(axis, scale, v, plot.Left, plot.Width);
                        g.DrawLine(pen, x, plot.Top, x, plot.Bottom);
                    }
                    else
                    {
                        float y = ToPixel(axis, scale, v, plot.Bottom, -plot.Height);
                        g.DrawLine(pen, plot.Left, y, plot.Right, y);
                    }
                }
        }

        private static Pen MakePen(Color color, int width, ChartDashStyle dash)
        {
            Pen pen = new Pen(color, Math.Max(1, width));
            pen.DashStyle = dash == ChartDashStyle.Dash ? DashStyle.Dash : dash == ChartDashStyle.DashDot ? DashStyle.DashDot
                          : dash == ChartDashStyle.Dot ? DashStyle.Dot : DashStyle.Solid;
            return pen;
        }

        // A Point series without a marker style is drawn with circles.
        private static void DrawMarker(Graphics g, Series series, Color color, PointF pt)
        {
            MarkerStyle style = series.MarkerStyle == MarkerStyle.None && series.ChartType == SeriesChartType.Point ? MarkerStyle.Circle : series.MarkerStyle;
            const float r = 3f;
            using (SolidBrush brush = new SolidBrush(color))
            using (Pen pen = new Pen(color, 2))
                switch (style)
                {
                    case MarkerStyle.Square:
                        g.FillRectangle(brush, pt.X - r, pt.Y - r, 2 * r, 2 * r);
                        break;
                    case MarkerStyle.Circle:
                        g.FillEllipse(brush, pt.X - r, pt.Y - r, 2 * r, 2 * r);
                        break;
                    case MarkerStyle.Cross:
                        g.DrawLine(pen, pt.X - r - 1, pt.Y - r - 1, pt.X + r + 1, pt.Y + r + 1);
                        g.DrawLine(pen, pt.X - r - 1, pt.Y + r + 1, pt.X + r + 1, pt.Y - r - 1);
                        break;
                }
        }
    }
}
