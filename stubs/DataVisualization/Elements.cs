// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is an empty shell): the
// chart's elements (chart area, axes, grid, label style, series, data points, titles, legends) and
// their named collections. They hold the settings; Chart.cs draws them.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>An element found by name in its collection.</summary>
    public abstract class ChartNamedElement
    {
        public virtual string Name { get; set; } = "";
        internal Chart Chart;
    }

    /// <summary>A collection whose items can be looked up by name; unnamed items are named on Add
    /// (prefix + number, as "ChartArea1", "Series1").</summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        private readonly string m_Prefix;
        internal Chart Chart;

        internal ChartNamedElementCollection(Chart chart, string prefix)
        {
            Chart = chart;
            m_Prefix = prefix;
        }

        public T this[string name]
        {
            get
            {
                T item = FindByName(name);
                if (item == null)
                    throw new ArgumentException("A chart element with the name '" + name + "' could not be found in the '" + GetType().Name + "'.");
                return item;
            }
        }

        internal T FindByName(string name)
        {
            return this.FirstOrDefault(x => x.Name == name);
        }

        protected override void InsertItem(int index, T item)
        {
            if (string.IsNullOrEmpty(item.Name))
            {
                int i = 1;
                while (FindByName(m_Prefix + i) != null)
                    i++;
                item.Name = m_Prefix + i;
            }
            else if (FindByName(item.Name) != null)
                throw new ArgumentException("A chart element with the name '" + item.Name + "' already exists in the '" + GetType().Name + "'.");
            item.Chart = Chart;
            base.InsertItem(index, item);
            Chart?.Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Chart?.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Chart?.Changed();
        }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        internal ChartAreaCollection(Chart chart) : base(chart, "ChartArea") { }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection(Chart chart) : base(chart, "Series") { }

        public Series Add(string name)
        {
            Series series = new Series(name);
            Add(series);
            return series;
        }
    }

    public class TitleCollection : ChartNamedElementCollection<Title>
    {
        internal TitleCollection(Chart chart) : base(chart, "Title") { }

        public Title Add(string text)
        {
            Title title = new Title(text);
            Add(title);
            return title;
        }
    }

    public class LegendCollection : ChartNamedElementCollection<Legend>
    {
        internal LegendCollection(Chart chart) : base(chart, "Legend") { }
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea()
        {
            AxisX.AutoRange = () => Chart == null ? new[] { double.NaN, double.NaN } : Chart.AutoRange(this, AxisX, true);
            AxisY.AutoRange = () => Chart == null ? new[] { double.NaN, double.NaN } : Chart.AutoRange(this, AxisY, false);
        }

        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        /// <summary>The secondary axes are kept but not drawn.</summary>
        public Axis AxisX2 { get; } = new Axis();
        public Axis AxisY2 { get; } = new Axis();
    }

    public class Axis
    {
        private double m_Minimum = double.NaN;
        private double m_Maximum = double.NaN;
        // Data range of the axis's series, filled in by the chart; read back while Minimum/Maximum
        // are automatic (NaN).
        internal Func<double[]> AutoRange;

        /// <summary>NaN (the default) means automatic: the getter then gives the data's range.</summary>
        public double Minimum
        {
            get { return !double.IsNaN(m_Minimum) || AutoRange == null ? m_Minimum : AutoRange()[0]; }
            set { m_Minimum = value; }
        }

        public double Maximum
        {
            get { return !double.IsNaN(m_Maximum) || AutoRange == null ? m_Maximum : AutoRange()[1]; }
            set { m_Maximum = value; }
        }

        internal double SetMinimum { get { return m_Minimum; } }
        internal double SetMaximum { get { return m_Maximum; } }

        /// <summary>Distance between major grid lines and labels; 0 means automatic. On a logarithmic
        /// axis it counts decades.</summary>
        public double Interval { get; set; }
        public bool IsLogarithmic { get; set; }
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        public Grid MinorGrid { get; set; } = new Grid { LineColor = Color.Black };
    }

    public class LabelStyle
    {
        /// <summary>.NET format string for the axis labels (e.g. "##.###").</summary>
        public string Format { get; set; } = "";
        public double Interval { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; }
        public double Interval { get; set; }
        public Color LineColor { get; set; }
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
    }

    public class DataPoint
    {
        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series m_Series;

        internal DataPointCollection(Series series) { m_Series = series; }

        /// <summary>Adds a point and returns its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            m_Series.Chart?.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            m_Series.Chart?.Changed();
        }
    }

    public class Series : ChartNamedElement
    {
        public Series() { Points = new DataPointCollection(this); }
        public Series(string name) : this() { Name = name; }

        public DataPointCollection Points { get; private set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        /// <summary>Color.Empty takes the next colour of the chart's palette.</summary>
        public Color Color { get; set; } = Color.Empty;
        public MarkerStyle MarkerStyle { get; set; } = MarkerStyle.None;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public int YValuesPerPoint { get; set; } = 1;
        public string Legend { get; set; } = "";
        public string ChartArea { get; set; } = "";

        /// <summary>Sorts the points by "X" or by "Y" (the first Y value).</summary>
        public void Sort(PointSortOrder pointSortOrder, string sortBy)
        {
            Func<DataPoint, double> key;
            if (string.Equals(sortBy, "X", StringComparison.OrdinalIgnoreCase))
                key = p => p.XValue;
            else
                key = p => p.YValues.Length > 0 ? p.YValues[0] : double.NaN;
            List<DataPoint> sorted = pointSortOrder == PointSortOrder.Ascending ? Points.OrderBy(key).ToList() : Points.OrderByDescending(key).ToList();
            Points.Clear();
            foreach (DataPoint p in sorted)
                Points.Add(p);
        }
    }

    public class Title : ChartNamedElement
    {
        public Title() { }
        public Title(string text) { Text = text; }

        public string Text { get; set; } = "";
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 8f);
    }

    public class Legend : ChartNamedElement
    {
        public Font Font { get; set; } = new Font("Microsoft Sans Serif", 8f);
        public bool IsTextAutoFit { get; set; } = true;
    }
}
