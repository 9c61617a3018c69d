/*
 * Builds Windows Forms charts from lists of numeric strings and can write them as PNG images under
 * the application's report folder. The plotting methods parse their inputs with double.Parse,
 * merge the extremes into the shared MaxX/MinX/MaxY/MinY fields, and set axis limits that the
 * PlotMin/PlotMax fields can override. They add point series, and GetChartPlotControl and
 * PlotTrendChart also add a two-point least-squares line from LinearRegression when there are at
 * least two points. GetChartPlotControl, PlotTrendChart, PlotMultiTrendChart and StartNewPlot
 * rebuild chart1 through InitializeComponent. Margin plots are incremental: StartNewPlot creates
 * named series, PlotMarginChart adds one X column per call, and either SaveImage or
 * PlotMarginChart itself saves the image; failures are caught and become null, an empty string or
 * a silent return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;

namespace IxraTra
{
    public partial class PlotChart : Form
    {
        /// <summary>
        /// Running extremes of all data seen by this instance. They start at opposite sentinels so
        /// the first parsed value replaces them, and later calls only push them outward, so
        /// repeated PlotMarginChart calls keep earlier points inside the range.
        /// </summary>
        public double MaxX = -9e+36;
        public double MinX = 9e+36;
        public double MaxY = -9e+36;
        public double MinY = 9e+36;
        /// <summary>
        /// When true, PlotMarginChart takes the smallest passing Y as the tolerance instead of the
        /// largest, and the largest failing Y instead of the smallest when nothing passed.
        /// </summary>
        public bool InverseRelation = false;
        /// <summary>
        /// Read by StartNewPlot to add the Current Pass/Current Fail series and lighter Pass/Fail
        /// colours, and by PlotMarginChart to skip writing the image on each call.
        /// </summary>
        public bool LivePlot = false;
        /// <summary>
        /// Sends PlotMarginChart points into the Current Pass/Current Fail series; those exist only
        /// if StartNewPlot ran with LivePlot true, otherwise the series lookup throws and the catch
        /// ends the call.
        /// </summary>
        public bool IsCurrentNodeLivePlot = false;
        /// <summary>
        /// Manual axis limits. Left at 9e+36 they count as unset; each method applies one only when
        /// it is below its threshold (9e35, or 9E30 for X in PlotTrendChart and for all four in
        /// PlotMultiTrendChart).
        /// </summary>
        public double PlotMaxX = 9e+36;
        public double PlotMinX = 9e+36;
        public double PlotMaxY = 9e+36;
        public double PlotMinY = 9e+36;
        /// <summary>
        /// Log axis switches: GetChartPlotControl and PlotMarginChart read both, while
        /// PlotTrendChart and PlotMultiTrendChart apply only IsXLogPlot.
        /// </summary>
        public bool IsXLogPlot = false;
        public bool IsYLogPlot = false;
        public double dCalTarget = 9e+36;
        public double dCalSetting = 9e+36;
        /// <summary>
        /// Base name of the PNG written under the report path's Image folder; every save for the
        /// same tag targets the same file name.
        /// </summary>
        public string TestTag;

        /// <summary>
        /// Does not call InitializeComponent, so chart1 stays null until GetChartPlotControl,
        /// PlotTrendChart, PlotMultiTrendChart or StartNewPlot builds it; PlotMarginChart and
        /// SaveImage need one of those to have run first.
        /// </summary>
        public PlotChart()
        {
            
        }

        /// <summary>
        /// Builds a chart title in the form's font family at 10 points bold; every caller falls
        /// back to adding the bare text if this throws.
        /// </summary>
        private Title Title(string strTile)
        {
            Title t = new Title();
            t.Font = new System.Drawing.Font(this.Font.FontFamily, 10f, System.Drawing.FontStyle.Bold);
            t.Text = strTile;
            return t;
        }

        /// <summary>
        /// Builds chart1 as a scatter of the parsed points plus a fitted line and returns the
        /// control for the caller to host, without saving an image. Axes are padded by 20% of each
        /// limit's magnitude: MinY 2 and MaxY 10 give an axis of 1.6 to 12, and MinY -5 gives -6.
        /// lListY must have at least as many entries as lListX. Any exception, such as a string
        /// double.Parse rejects, returns null.
        /// </summary>
        public Chart GetChartPlotControl(string BigTitle, string TitleX, string TitleY, List<string> lListX, List<string> lListY, string Unit)
        {
            try
            {
                // Get Plot Minimum and Maximum value
                double maxx = -9e+36;
                // Plain min/max scan: the first value replaces each sentinel, and the sentinels
                // stay in place if a list is empty.
                double minx = 9e+36;
                double maxy = -9e+36;
                double miny = 9e+36;

                foreach (string x in lListX)
                {
                    double valx = double.Parse(x);
                    if (valx > maxx) maxx = valx;
                    if (valx < minx) minx = valx;
                }
                foreach (string y in lListY)
                {
                    double valy = double.Parse(y);
                    if (valy > maxy) maxy = valy;
                    if (valy < miny) miny = valy;
                }

                if (lListX.Count == 1)
                {
                    // With one point the scan gives a zero-width range, so it is widened around
                    // the value: X = 50 gives 40 to 60, and the X tick interval set below becomes
                    // 50 - 40 = 10.
                    minx = double.Parse(lListX[0]) - Math.Abs(double.Parse(lListX[0])) * 0.2;
                    maxx = double.Parse(lListX[0]) + Math.Abs(double.Parse(lListX[0])) * 0.2;
                    miny = double.Parse(lListY[0]) - Math.Abs(double.Parse(lListY[0])) * 0.2;
                    maxy = double.Parse(lListY[0]) + Math.Abs(double.Parse(lListY[0])) * 0.2;
                }

                // A point at zero still leaves a 0..0 range after widening, as do several points
                // all at zero; forcing the maximum to 1 gives the axis a non-zero span.
                if (miny == 0 && maxy == 0) maxy = 1.0;
                if (minx == 0 && maxx == 0) maxx = 1.0;


                // Recreates chart1 from the designer layout; the designer's title and Series1 are
                // cleared and replaced below.
                InitializeComponent();

                chart1.Titles.Clear();
                try
                {
                    chart1.Titles.Add(Title(BigTitle));
                }
                catch (Exception)
                {
                    chart1.Titles.Add(BigTitle);
                }

                // Set initial plot Max/Min value
                if (maxx > this.MaxX) this.MaxX = maxx;
                if (maxy > this.MaxY) this.MaxY = maxy;
                if (minx < this.MinX) this.MinX = minx;
                if (miny < this.MinY) this.MinY = miny;

                // Unlike PlotTrendChart, a set override is written into MinX/MaxX/MinY/MaxY
                // themselves rather than only onto the axis, so it also governs later calls on
                // this instance.
                if (this.PlotMinX < 9e35) MinX = this.PlotMinX;
                if (this.PlotMaxX < 9e35) MaxX = this.PlotMaxX;
                if (this.PlotMinY < 9e35) MinY = this.PlotMinY;
                if (this.PlotMaxY < 9e35) MaxY = this.PlotMaxY;

                if (this.IsXLogPlot)
                    this.chart1.ChartAreas[0].AxisX.IsLogarithmic = IsXLogPlot;

                if (this.IsYLogPlot)
                    this.chart1.ChartAreas[0].AxisY.IsLogarithmic = IsYLogPlot;

                if (lListX.Count == 1)
                    this.chart1.ChartAreas[0].AxisX.Interval = double.Parse(lListX[0]) - minx;

                // Axis limits come from the merged fields, padded outward by 20% of their
                // magnitude; the label formats show up to four decimals on Y and three on X.
                this.chart1.ChartAreas[0].AxisY.Maximum = MaxY + Math.Abs(MaxY) * 0.2;
                this.chart1.ChartAreas[0].AxisY.Minimum = MinY - Math.Abs(MinY) * 0.2;
                this.chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                this.chart1.ChartAreas[0].AxisX.Minimum = MinX - Math.Abs(MinX) * 0.2;
                this.chart1.ChartAreas[0].AxisX.Maximum = MaxX + Math.Abs(MaxX) * 0.2;
                this.chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";

                this.chart1.ChartAreas[0].AxisX.Title = TitleX;

                if (Unit == "")
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY;
                else
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";

                this.chart1.Series.Clear();
                this.chart1.Series.Add(BigTitle);
                this.chart1.Series[BigTitle].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series[BigTitle].ChartType = SeriesChartType.Point;
                this.chart1.Series[BigTitle].YValuesPerPoint = 1;
                this.chart1.Series[BigTitle].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Blue);
                // Each point is logged to the debug console together with the current axis limits
                // before it is added.
                for (int i = 0; i < lListX.Count; i++)
                {
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Points: " + double.Parse(lListX[i]).ToString() + "," + lListY[i]);
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Max = " + chart1.ChartAreas[0].AxisX.Maximum.ToString() + "," + chart1.ChartAreas[0].AxisY.Maximum.ToString());
                    AppFrameWork.DebugConsole.FWDebug.PrintLine("Min = " + chart1.ChartAreas[0].AxisX.Minimum.ToString() + "," + chart1.ChartAreas[0].AxisY.Minimum.ToString());

                    this.chart1.Series[BigTitle].Points.AddXY(double.Parse(lListX[i]), double.Parse(lListY[i]));
                }

                // Plot Liner Curve if Point Number is 2 or more
                if (lListX.Count >= 2)
                {
                    // The fitted line is drawn from only two points, at the smallest and largest
                    // X, each evaluated from the least-squares fit over all points.
                    this.chart1.Series.Add("Linear Curve");
                    this.chart1.Series["Linear Curve"].MarkerStyle = MarkerStyle.None;
                    this.chart1.Series["Linear Curve"].ChartType = SeriesChartType.Line;
                    this.chart1.Series["Linear Curve"].YValuesPerPoint = 1;
                    this.chart1.Series["Linear Curve"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Brown);

                    List<double> lMeasX = new List<double>();
                    List<double> lMeasY = new List<double>();

                    for (int i = 0; i < lListX.Count; i++)
                    {
                        lMeasX.Add(double.Parse(lListX[i]));
                    }
                    for (int i = 0; i < lListY.Count; i++)
                    {
                        lMeasY.Add(double.Parse(lListY[i]));
                    }

                    // IndexOf returns the first match, so duplicate X values at the extremes still
                    // give a valid index.
                    int indexMin = lMeasX.IndexOf(lMeasX.Min());
                    int indexMax = lMeasX.IndexOf(lMeasX.Max());

                    // On a log Y axis the fit is made on log10(y) and mapped back with 10^, so the
                    // two endpoints define a line that appears straight on that axis; every Y must
                    // be positive for Log10 to give a finite value.
                    if (IsYLogPlot)
                    {
                        double dMinMeasX = lMeasX[indexMin];
                        double dMaxMeasX = lMeasX[indexMax];

                        // Get LogMeasY
                        List<double> lLogMeasY = lMeasY.Select(x => Math.Log10(x)).ToList();

                        double dLogFitYAtMinX = LinearRegression(lMeasX, lLogMeasY, dMinMeasX);
                        double dLogFitYAtMaxX = LinearRegression(lMeasX, lLogMeasY, dMaxMeasX);

                        this.chart1.Series["Linear Curve"].Points.AddXY(dMinMeasX, Math.Pow(10, dLogFitYAtMinX));
                        this.chart1.Series["Linear Curve"].Points.AddXY(dMaxMeasX, Math.Pow(10, dLogFitYAtMaxX));
                    }
                    else
                    {
                        // Linear case: the endpoints are read straight off the fit, so points
                        // (1,2), (2,4), (3,6) give endpoints (1,2) and (3,6).
                        this.chart1.Series["Linear Curve"].Points.AddXY(lMeasX[indexMin], LinearRegression(lMeasX, lMeasY, lMeasX[indexMin]));
                        this.chart1.Series["Linear Curve"].Points.AddXY(lMeasX[indexMax], LinearRegression(lMeasX, lMeasY, lMeasX[indexMax]));
                    }
                }

                return this.chart1;
            }
            catch (Exception e1)
            {
                // Callers get null for any failure, including one raised after chart1 was partly
                // filled.
                return null;
            }
        }

        /// <summary>
        /// Least-squares line through the paired points, evaluated at dTarget: slope = (nΣxy −
        /// ΣxΣy) / (nΣx² − (Σx)²) and intercept = (Σy − slope·Σx) / n. For x = 1,2,3 and y = 2,4,6,
        /// Σx=6, Σy=12, Σxy=28 and Σx²=14, so slope = (84−72)/(42−36) = 2, intercept = 0, and
        /// dTarget 3 returns 6. lRegressY must be at least as long as lRegressX. If every x is
        /// equal, the denominator is 0 and the result is not a finite number.
        /// </summary>
        public double LinearRegression(List<double> lRegressX, List<double> lRegressY, double dTarget)
        {
            double yResponse = 9e+36;
            double sum_x = 0;
            double sum_y = 0;
            double sum_xy = 0;

            for (int i = 0; i < lRegressX.Count; i++)
            {
                double x = lRegressX[i];
                double y = lRegressY[i];

                sum_x += x;
                sum_y += y;
                sum_xy += x * y;
            }

            double sum_x_sum_y = sum_x * sum_y;
            double xy_diff = ((double)lRegressX.Count) * sum_xy - sum_x_sum_y;

            double sum_x_squared = sum_x * sum_x;

            double sum_x_sq = 0;
            for (int i = 0; i < lRegressX.Count; i++)
            {
                sum_x_sq += lRegressX[i] * lRegressX[i];
            }

            double diff = ((double) lRegressX.Count) * sum_x_sq - sum_x_squared;
            double slope = xy_diff / diff;

            // This intercept makes the line pass through the mean point (Σx/n, Σy/n).
            double yIntercept = (sum_y - slope * sum_x) / lRegressX.Count;

            yResponse = slope * dTarget + yIntercept;

            return yResponse;
        }

        /// <summary>
        /// Uses the same parsing and fitted line as GetChartPlotControl, but the axes use the
        /// merged extremes without padding, PlotMin/PlotMax set only the axis, and there is no
        /// log-Y handling. The chart is then written to a PNG and disposed. Returns the file path,
        /// or an empty string on any exception.
        /// </summary>
        public string PlotTrendChart(string BigTitle, string TitleX, string TitleY, List<string> lListX, List<string> lListY, string Unit)
        {
            try
            {
                // Get Plot Minimum and Maximum value
                double maxx = -9e+36;
                double minx = 9e+36;
                double maxy = -9e+36;
                double miny = 9e+36;

                foreach (string x in lListX)
                {
                    double valx = double.Parse(x);
                    if (valx > maxx) maxx = valx;
                    if (valx < minx) minx= valx;
                }
                foreach (string y in lListY)
                {
                    double valy = double.Parse(y);
                    if (valy > maxy) maxy = valy;
                    if (valy < miny) miny = valy;
                }

                if (lListX.Count == 1)
                {
                    // A single point gets a range of ±20% of its magnitude. A point at 0 gives
                    // 0..0, which the checks below widen to 0..1.
                    minx = double.Parse(lListX[0]) - Math.Abs(double.Parse(lListX[0])) * 0.2;
                    maxx = double.Parse(lListX[0]) + Math.Abs(double.Parse(lListX[0])) * 0.2;
                    miny = double.Parse(lListY[0]) - Math.Abs(double.Parse(lListY[0])) * 0.2;
                    maxy = double.Parse(lListY[0]) + Math.Abs(double.Parse(lListY[0])) * 0.2;
                }

                // A non-zero single point already gets a non-zero span from the ±20% step; exact
                // zeros, single or many, reach these checks with 0..0.
                if (miny == 0 && maxy == 0) maxy = 1.0;
                if (minx == 0 && maxx == 0) maxx = 1.0;

                InitializeComponent();

                this.chart1.Titles.Clear();
                try
                {
                    this.chart1.Titles.Add(Title(BigTitle));
                }
                catch (Exception)
                {
                    this.chart1.Titles.Add(BigTitle);
                }

                // Set initial plot Max/Min value
                if (maxx > this.MaxX) this.MaxX = maxx;
                if (maxy > this.MaxY) this.MaxY = maxy;
                if (minx < this.MinX) this.MinX = minx;
                if (miny < this.MinY) this.MinY = miny;
                
                // Axes take the merged fields directly, so after several calls on one instance
                // they span every call's data.
                this.chart1.ChartAreas[0].AxisY.Maximum = MaxY;
                this.chart1.ChartAreas[0].AxisY.Minimum = MinY;
                this.chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                this.chart1.ChartAreas[0].AxisX.Minimum = MinX;
                this.chart1.ChartAreas[0].AxisX.Maximum = MaxX;
                this.chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";
                this.chart1.ChartAreas[0].AxisX.Title = TitleX;

                // Overrides are applied to the axis after the data range, so a set PlotMaxX wins,
                // while the MaxX/MinX fields keep the data extremes.
                if (this.PlotMaxX < 9E30)
                    this.chart1.ChartAreas[0].AxisX.Maximum = this.PlotMaxX;

                if (this.PlotMinX < 9E30)
                    this.chart1.ChartAreas[0].AxisX.Minimum = this.PlotMinX;
                if (this.PlotMinY < 9e35) this.chart1.ChartAreas[0].AxisY.Minimum = this.PlotMinY;
                if (this.PlotMaxY < 9e35) this.chart1.ChartAreas[0].AxisY.Maximum = this.PlotMaxY;

                // Same single-point tick spacing as above: X = 50 gives minx 40 and an interval of
                // 10.
                if (lListX.Count == 1)
                    this.chart1.ChartAreas[0].AxisX.Interval = double.Parse(lListX[0]) - minx;

                if (Unit == "")
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY;
                else
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";

                this.chart1.Series.Clear();

                if (this.IsXLogPlot)
                    this.chart1.ChartAreas[0].AxisX.IsLogarithmic = IsXLogPlot;

                this.chart1.Series.Add(BigTitle);
                this.chart1.Series[BigTitle].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series[BigTitle].ChartType = SeriesChartType.Point;
                this.chart1.Series[BigTitle].YValuesPerPoint = 1;
                this.chart1.Series[BigTitle].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Blue);
                for (int i = 0; i < lListX.Count; i++)
                {
                    this.chart1.Series[BigTitle].Points.AddXY(double.Parse(lListX[i]), double.Parse(lListY[i]));
                }

                // Plot Liner Curve if Point Number is 2 or more
                if (lListX.Count >= 2)
                {
                    this.chart1.Series.Add("Linear Curve");
                    this.chart1.Series["Linear Curve"].MarkerStyle = MarkerStyle.None;
                    this.chart1.Series["Linear Curve"].ChartType = SeriesChartType.Line;
                    this.chart1.Series["Linear Curve"].YValuesPerPoint = 1;
                    this.chart1.Series["Linear Curve"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Brown);


                    List<double> lMeasX = new List<double>();
                    List<double> lMeasY = new List<double>();

                    for (int i = 0; i < lListX.Count; i++)
                    {
                        lMeasX.Add(double.Parse(lListX[i]));
                    }
                    for (int i = 0; i < lListY.Count; i++)
                    {
                        lMeasY.Add(double.Parse(lListY[i]));
                    }

                    int indexMin = lMeasX.IndexOf(lMeasX.Min());
                    int indexMax = lMeasX.IndexOf(lMeasX.Max());

                    this.chart1.Series["Linear Curve"].Points.AddXY(lMeasX[indexMin], LinearRegression(lMeasX, lMeasY, lMeasX[indexMin]));
                    this.chart1.Series["Linear Curve"].Points.AddXY(lMeasX[indexMax], LinearRegression(lMeasX, lMeasY, lMeasX[indexMax]));
                }

                // The image goes to the report path's Image folder as TestTag.png, and the folder
                // is created first because writing into a missing directory would throw.
                string outFolder = FWAppObj.GetAppReportPath() + "\\Image";
                string fname = outFolder + "\\" + this.TestTag + ".png";

                FileInfo fInfo = new FileInfo(fname);
                if (!fInfo.Directory.Exists)
                {
                    fInfo.Directory.Create();
                }

                this.chart1.SaveImage(fname, ImageFormat.Png);
                // chart1 is disposed right after saving, so the returned path is the only lasting
                // result, and a later building call must run InitializeComponent again before the
                // chart is drawn.
                this.chart1.Dispose();
                return fname;
            }
            catch (Exception e1)
            {
                return "";
            }
        }

        /// <summary>
        /// Plots several Y series against one shared X list, one point series per entry of
        /// lMultiListY, named by lTitle[j] and coloured by lListColor[j], with no fitted line. Each
        /// inner Y list must be at least as long as lListX, and lTitle and lListColor must cover
        /// every inner list. Saving and disposal follow PlotTrendChart; the return is the PNG path,
        /// or an empty string on failure.
        /// </summary>
        public string PlotMultiTrendChart(string BigTitle, string TitleX, string TitleY, List<string> lTitle, List<System.Drawing.Color> lListColor, List<string> lListX, List<List<string>> lMultiListY, string Unit)
        {
            try
            {
                // Get Plot Minimum and Maximum value
                double maxx = -9e+36;
                double minx = 9e+36;
                double maxy = -9e+36;
                double miny = 9e+36;

                foreach (string x in lListX)
                {
                    double valx = double.Parse(x);
                    if (valx > maxx) maxx = valx;
                    if (valx < minx) minx = valx;
                }
                for (int i = 0; i < lMultiListY.Count; i++)
                {
                    List<string> lListY = lMultiListY[i];
                    foreach (string y in lListY)
                    {
                        double valy = double.Parse(y);

                        // Y values of 9E20 or more are left out of the Y range, while the plotting
                        // loop skips only values of 9E35 or more, so values between the two are
                        // drawn but not counted in the range.
                        if (valy < 9E20)
                        {
                            if (valy > maxy) maxy = valy;
                            if (valy < miny) miny = valy;
                        }
                    }
                }

                // A single X becomes 80% to 120% of its value, so 100 gives 80 to 120; unlike the
                // other methods, this one has no widening for an all-zero range.
                if (lListX.Count == 1)
                {
                    minx = double.Parse(lListX[0]) * 0.8;
                    maxx = double.Parse(lListX[0]) * 1.2;
                }

                InitializeComponent();

                this.chart1.Titles.Clear();
                try
                {
                    this.chart1.Titles.Add(Title(BigTitle));
                }
                catch (Exception)
                {
                    this.chart1.Titles.Add(BigTitle);
                }

                // On a logarithmic X axis these intervals count in powers of ten, so labels and
                // the dashed grey minor grid fall one decade apart.
                if (IsXLogPlot)
                {
                    this.chart1.ChartAreas[0].AxisX.LabelStyle.Interval = 1;
                    this.chart1.ChartAreas[0].AxisX.MinorGrid.Interval = 1;
                    this.chart1.ChartAreas[0].AxisX.MinorGrid.LineDashStyle = ChartDashStyle.Dash;
                    this.chart1.ChartAreas[0].AxisX.MinorGrid.LineColor = System.Drawing.Color.Gray;
                    this.chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = true;
                }

                // Set initial plot Max/Min value
                if (maxx > this.MaxX) this.MaxX = maxx;
                if (maxy > this.MaxY) this.MaxY = maxy;
                if (minx < this.MinX) this.MinX = minx;
                if (miny < this.MinY) this.MinY = miny;

                this.chart1.ChartAreas[0].AxisY.Maximum = MaxY;
                this.chart1.ChartAreas[0].AxisY.Minimum = MinY;
                this.chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                this.chart1.ChartAreas[0].AxisX.Minimum = MinX;
                this.chart1.ChartAreas[0].AxisX.Maximum = MaxX;
                this.chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";
                this.chart1.ChartAreas[0].AxisX.Title = TitleX;

                if (Unit == "")
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY;
                else
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";

                // Overrides go onto the axis after the merged range is applied, and here all four
                // use the 9E30 threshold.
                if (this.PlotMaxX < 9E30)
                    this.chart1.ChartAreas[0].AxisX.Maximum = this.PlotMaxX;

                if (this.PlotMinX < 9E30)
                    this.chart1.ChartAreas[0].AxisX.Minimum = this.PlotMinX;
                if (this.PlotMinY < 9e30) this.chart1.ChartAreas[0].AxisY.Minimum = this.PlotMinY;
                if (this.PlotMaxY < 9e30) this.chart1.ChartAreas[0].AxisY.Maximum = this.PlotMaxY;

                this.chart1.Series.Clear();
                for (int j = 0; j < lMultiListY.Count; j++)
                {
                    List<string> lListY = lMultiListY[j];

                    if (this.IsXLogPlot)
                        this.chart1.ChartAreas[0].AxisX.IsLogarithmic = IsXLogPlot;

                    this.chart1.Series.Add(lTitle[j]);
                    this.chart1.Series[lTitle[j]].MarkerStyle = MarkerStyle.Square;
                    this.chart1.Series[lTitle[j]].ChartType = SeriesChartType.Point;
                    this.chart1.Series[lTitle[j]].YValuesPerPoint = 1;
                    this.chart1.Series[lTitle[j]].Color = lListColor[j];
                    for (int i = 0; i < lListX.Count; i++)
                    {
                        // Each Y is paired with the X at the same index; a Y of 9E35 or more
                        // leaves a gap in that series rather than a point.
                        if (double.Parse(lListY[i]) < 9E35)
                        {
                            this.chart1.Series[lTitle[j]].Points.AddXY(double.Parse(lListX[i]), double.Parse(lListY[i]));
                        }
                    }
                }

                // Save Image
                string outFolder = FWAppObj.GetAppReportPath() + "\\Image";
                string fname = outFolder + "\\" + this.TestTag + ".png";

                FileInfo fInfo = new FileInfo(fname);
                if (!fInfo.Directory.Exists)
                {
                    fInfo.Directory.Create();
                }

                this.chart1.SaveImage(fname, ImageFormat.Png);
                this.chart1.Dispose();
                return fname;
            }
            catch (Exception e1)
            {
                return "";
            }
        }

        // Start plot Margin newly
        public void StartNewPlot(string BigTitle)
        {
            // Starts an incremental plot: rebuilds chart1 and creates the series that
            // PlotMarginChart fills by looking them up by these exact names. Tolerance and
            // Compliance Limits are line series that gain one point per PlotMarginChart call. With
            // LivePlot, the two Current series show the present node in dark colours and Pass/Fail
            // use light ones; otherwise only Pass and Fail exist, in green and red.
            InitializeComponent();

            this.chart1.Titles.Clear();

            try
            {
                this.chart1.Titles.Add(Title(BigTitle));
            }
            catch (Exception)
            {
                this.chart1.Titles.Add(BigTitle);
            }

            // Clearing removes the designer's Series1 so that only the series added below are
            // drawn and listed in the legend.
            this.chart1.Series.Clear();
            // Tolerance Curve
            this.chart1.Series.Add("Tolerance");
            this.chart1.Series["Tolerance"].YValuesPerPoint = 1;
            this.chart1.Series["Tolerance"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Gray);
            this.chart1.Series["Tolerance"].MarkerStyle = MarkerStyle.Circle;
            this.chart1.Series["Tolerance"].ChartType = SeriesChartType.Line;

            // CL Curve
            this.chart1.Series.Add("Compliance Limits");
            this.chart1.Series["Compliance Limits"].YValuesPerPoint = 1;
            this.chart1.Series["Compliance Limits"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Blue);
            this.chart1.Series["Compliance Limits"].MarkerStyle = MarkerStyle.Circle;
            this.chart1.Series["Compliance Limits"].ChartType = SeriesChartType.Line;

            if (this.LivePlot == true)
            {
                this.chart1.Series.Add("Current Pass");
                this.chart1.Series["Current Pass"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.DarkGreen);
                this.chart1.Series["Current Pass"].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series["Current Pass"].ChartType = SeriesChartType.Point;

                this.chart1.Series.Add("Current Fail");
                this.chart1.Series["Current Fail"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Maroon);
                this.chart1.Series["Current Fail"].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series["Current Fail"].ChartType = SeriesChartType.Point;

                this.chart1.Series.Add("Pass");
                this.chart1.Series["Pass"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.LightGreen);
                this.chart1.Series["Pass"].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series["Pass"].ChartType = SeriesChartType.Point;

                this.chart1.Series.Add("Fail");
                this.chart1.Series["Fail"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.LightSalmon);
                this.chart1.Series["Fail"].MarkerStyle = MarkerStyle.Cross;
                this.chart1.Series["Fail"].ChartType = SeriesChartType.Point;
            }
            else
            {
                this.chart1.Series.Add("Pass");
                this.chart1.Series["Pass"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Green);
                this.chart1.Series["Pass"].MarkerStyle = MarkerStyle.Square;
                this.chart1.Series["Pass"].ChartType = SeriesChartType.Point;

                this.chart1.Series.Add("Fail");
                this.chart1.Series["Fail"].Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.Red);
                this.chart1.Series["Fail"].MarkerStyle = MarkerStyle.Cross;
                this.chart1.Series["Fail"].ChartType = SeriesChartType.Point;
            }
        }

        /// <summary>
        /// Writes chart1 to the report path's Image folder as TestTag.png, disposes it and returns
        /// the path. It is the save step for live margin plots, since PlotMarginChart writes the
        /// image itself only when LivePlot is false; afterwards StartNewPlot or another building
        /// method must run before chart1 is used again.
        /// </summary>
        public string SaveImage()
        {
            string fname = FWAppObj.GetAppReportPath()+ "\\Image\\" + TestTag + ".png";

            FileInfo fInfo = new FileInfo(fname);
            if (!fInfo.Directory.Exists)
            {
                fInfo.Directory.Create();
            }

            chart1.SaveImage(fname, ImageFormat.Png);
            chart1.Dispose();
            return fname;
        }

        /// <summary>
        /// Adds one column of results at X = strCurrX to the chart that StartNewPlot prepared. Each
        /// Y in lListY goes into a pass or fail series according to the matching lResult entry, and
        /// the Tolerance and Compliance Limits lines each gain a point at that X. lListX is used
        /// only for the X range, and because extremes merge into the instance fields, later calls
        /// can widen but not shrink that range. lResult must be at least as long as lListY. Any
        /// exception ends the call silently, keeping whatever points were already added.
        /// </summary>
        public void PlotMarginChart(string BigTitle, string TitleX, string TitleY, List<string> lListX, string strCurrX, List<string> lListY, List<string> lResult, string Unit, string ComplianceLimit)
        {
            try
            {
                double maxx = -9e+36;
                double minx = 9e+36;
                double maxy = -9e+36;
                double miny = 9e+36;
                // Tolerance Lime Value
                double tolerance = -9e+36;
                // Tolerance starts at the sentinel on the far side of its search direction, so the
                // first passing value replaces it.
                if (InverseRelation == true)
                {
                    tolerance = 9e+36;
                }
                // Get Plot Minimum and Maximum value
                foreach (string x in lListX)
                {
                    double valx = double.Parse(x);
                    if (valx > maxx) maxx = valx;
                    if (valx < minx) minx = valx;
                }
                foreach (string y in lListY)
                {
                    double valy = double.Parse(y);
                    if (valy > maxy) maxy = valy;
                    if (valy < miny) miny = valy;
                }

                // With one X value, the Y range is forced to include 0 and 1 with a margin of 0.5,
                // so Y = 3 gives 0 to 3.5. The X limits set here are replaced by the 80%..120%
                // rule further down.
                if (lListX.Count == 1)
                {
                    maxx = Math.Max(1, double.Parse(lListX[0]) + 0.5);
                    maxy = Math.Max(1, double.Parse(lListY[0]) + 0.5);
                    minx = Math.Min(0, double.Parse(lListX[0]) - 0.5);
                    miny = Math.Min(0, double.Parse(lListY[0]) - 0.5);
                }

                // Get value closest to Compliance Limit
                for (int i = 0; i < lListY.Count; i++)
                {
                    // Tolerance is the passing Y closest to failing: the largest passing value
                    // normally, the smallest with InverseRelation. Y values 0.2, 0.4, 0.6 with
                    // results TRUE, TRUE, FALSE give 0.4. Here only the text TRUE, in any letter
                    // case, counts as passing.
                    if (lResult[i].ToUpper() == "TRUE")
                    {
                        if (!InverseRelation)
                        {
                            if (double.Parse(lListY[i]) >= tolerance)
                                tolerance = double.Parse(lListY[i]);
                        }
                        else
                        {
                            if (double.Parse(lListY[i]) <= tolerance)
                                tolerance = double.Parse(lListY[i]);
                        }
                    }
                }

                // If no result was TRUE, the sentinel remains and the tolerance falls back to the
                // failing Y nearest the passing side: the smallest failing value normally, the
                // largest with InverseRelation. All FALSE on 0.2, 0.4, 0.6 gives 0.2. With no
                // FALSE entries either, it ends as a sentinel.
                if (tolerance < -9E30 || tolerance > 9E30)
                {
                    if (!InverseRelation)
                    {
                        tolerance = 9e+36;
                    }
                    else
                    {
                        tolerance = -9e+36;
                    }
                    for (int i = 0; i < lListY.Count; i++)
                    {
                        if (lResult[i].ToUpper() == "FALSE")
                        {
                            if (!InverseRelation)
                            {
                                if (double.Parse(lListY[i]) < tolerance)
                                    tolerance = double.Parse(lListY[i]);
                            }
                            else
                            {
                                if (double.Parse(lListY[i]) > tolerance)
                                    tolerance = double.Parse(lListY[i]);
                            }
                        }
                    }
                }

                // A single X becomes 80% to 120% of itself, so 10 gives 8 to 12.
                if (lListX.Count == 1)
                {
                    minx = double.Parse(lListX[0]) * 0.8;
                    maxx = double.Parse(lListX[0]) * 1.2;
                }

                // Set initial plot Max/Min value
                if (maxx > this.MaxX) this.MaxX = maxx;
                if (maxy > this.MaxY) this.MaxY = maxy;
                if (minx < this.MinX) this.MinX = minx;
                if (miny < this.MinY) this.MinY = miny;

                if (!IsYLogPlot)
                {
                    // The Y axis must hold the data seen so far, the tolerance, and the compliance
                    // limit with 20% headroom above and below. MaxY 0.6, tolerance 0.4 and limit
                    // 0.5 give a top of max(0.6, 0.4, 0.6) = 0.6, and MinY 0.2 gives a bottom of
                    // min(0.2, 0.4, 0.4) = 0.2. ComplianceLimit must be a string double.Parse
                    // accepts.
                    double maxChart = Math.Max(Math.Max(MaxY, tolerance), double.Parse(ComplianceLimit) * 1.2);
                    double minChart = Math.Min(Math.Min(MinY, tolerance), double.Parse(ComplianceLimit) * 0.8);

                    this.chart1.ChartAreas[0].AxisY.Maximum = Math.Max(maxChart, this.chart1.ChartAreas[0].AxisY.Maximum);
                    this.chart1.ChartAreas[0].AxisY.Minimum = Math.Min(minChart, this.chart1.ChartAreas[0].AxisY.Minimum);
                    this.chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";
                }

                double a = 0;
                double whichLogMinX = MinX;
                double whichLogMaxX = MaxX;
                // The X range is snapped outward to powers of ten: the largest 10^j strictly below
                // MinX and the first 10^j above MaxX, for j from 0 to 19. MinX 3 and MaxX 250 give
                // 1 to 1000, while a MinX of 1 or less stays as the lower limit. This snapping
                // applies whether or not IsXLogPlot is set.
                for (int j = 0; j < 20; j++)
                {
                    a = j;
                    double calcLog = 1 * Math.Pow(10, a);
                    if (calcLog < MinX) whichLogMinX = calcLog;
                    if (calcLog > MaxX)
                    {
                        whichLogMaxX = calcLog;
                        break;
                    }
                }
                // In case there is "0"
                if (whichLogMaxX == whichLogMinX) whichLogMinX = 0;

                // Set PlotMin/PlotMax values replace the snapped X limits and the Y limits
                // computed above.
                if (this.PlotMinX < 9E35) whichLogMinX = this.PlotMinX;
                if (this.PlotMaxX < 9E35) whichLogMaxX = this.PlotMaxX;

                if (this.PlotMinY < 9e35)
                {
                    this.chart1.ChartAreas[0].AxisY.Minimum = this.PlotMinY;
                }
                if (this.PlotMaxY < 9e35)
                {
                    this.chart1.ChartAreas[0].AxisY.Maximum = this.PlotMaxY;
                }

                this.chart1.ChartAreas[0].AxisX.Minimum = whichLogMinX;
                this.chart1.ChartAreas[0].AxisX.Maximum = whichLogMaxX;


                this.chart1.ChartAreas[0].AxisX.IsLogarithmic = this.IsXLogPlot;
                this.chart1.ChartAreas[0].AxisY.IsLogarithmic = this.IsYLogPlot;


                // X labels and minor grid lines step by 1, which is one decade when the X axis is
                // logarithmic and one unit when it is linear.
                this.chart1.ChartAreas[0].AxisX.LabelStyle.Interval = 1;
                this.chart1.ChartAreas[0].AxisX.MinorGrid.Interval = 1;
                this.chart1.ChartAreas[0].AxisX.MinorGrid.LineDashStyle = ChartDashStyle.Dash;
                this.chart1.ChartAreas[0].AxisX.MinorGrid.LineColor = System.Drawing.Color.Gray;
                this.chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = true;

                if (IsYLogPlot)
                {
                    this.chart1.ChartAreas[0].AxisY.MinorGrid.Interval = 1;
                    this.chart1.ChartAreas[0].AxisY.MinorGrid.LineDashStyle = ChartDashStyle.Solid;
                    this.chart1.ChartAreas[0].AxisY.MinorGrid.LineColor = System.Drawing.Color.Gray;
                    this.chart1.ChartAreas[0].AxisY.MinorGrid.Enabled = true;
                }


                this.chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";
                this.chart1.ChartAreas[0].AxisX.Title = TitleX;

                if (Unit == "")
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY;
                else
                    this.chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";

                if (this.IsCurrentNodeLivePlot)
                {
                    this.chart1.Series["Current Pass"].YValuesPerPoint = lListY.Count;
                    this.chart1.Series["Current Fail"].YValuesPerPoint = lListY.Count;
                    if (IsYLogPlot)
                    {
                        // On a log Y axis, values below a set PlotMinY are raised to it so they
                        // sit on the axis floor instead of falling outside the plotted range; this
                        // writes back into the caller's lListY.
                        if (this.PlotMinY < 9e35)
                        {
                            for (int i = 0; i < lListY.Count; i++)
                            {
                                if (double.Parse(lListY[i]) < this.PlotMinY)
                                {
                                    lListY[i] = this.PlotMinY.ToString();
                                }
                            }
                        }
                    }

                    // Every Y goes at the same X, strCurrX, and anything other than FALSE, in any
                    // letter case, is plotted as a pass, which is broader than the TRUE test used
                    // for the tolerance.
                    for (int i = 0; i < lListY.Count; i++)
                    {
                        if (lResult[i].ToUpper() == "FALSE")
                        {
                            this.chart1.Series["Current Fail"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                        }
                        else
                        {
                            this.chart1.Series["Current Pass"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                        }
                    }
                }
                else
                {
                    // Without the current-node flag, the points go straight into the plain Pass
                    // and Fail series.
                    this.chart1.Series["Pass"].YValuesPerPoint = 1;
                    this.chart1.Series["Fail"].YValuesPerPoint = 1;
                    if (IsYLogPlot)
                    {
                        if (this.PlotMinY < 9e35)
                        {
                            for (int i = 0; i < lListY.Count; i++)
                            {
                                if (double.Parse(lListY[i]) < this.PlotMinY)
                                {
                                    lListY[i] = this.PlotMinY.ToString();
                                }
                            }
                        }
                    }


                    for (int i = 0; i < lListY.Count; i++)
                    {
                        if (lResult[i].ToUpper() == "FALSE")
                        {
                            this.chart1.Series["Fail"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                        }
                        else
                        {
                            this.chart1.Series["Pass"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                        }
                    }
                }


                // The tolerance is clamped to PlotMinY in the same way, so its line stays on the
                // log axis floor.
                if (IsYLogPlot)
                {
                    if (this.PlotMinY < 9e35 && tolerance < this.PlotMinY)
                    {
                        tolerance = this.PlotMinY;
                    }
                }

                // Sorting by X after each addition keeps the Tolerance line running left to right
                // even when calls arrive with X values out of order.
                this.chart1.Series["Tolerance"].Points.AddXY(double.Parse(strCurrX), tolerance);
                this.chart1.Series["Tolerance"].Sort(PointSortOrder.Ascending, "X");

                // The compliance limit gets one point per call at the same X, so across calls it
                // forms its own sorted line.
                this.chart1.Series["Compliance Limits"].Points.AddXY(double.Parse(strCurrX), double.Parse(ComplianceLimit));
                this.chart1.Series["Compliance Limits"].Sort(PointSortOrder.Ascending, "X");

                // Without LivePlot, each call writes the same TestTag PNG and leaves chart1
                // undisposed, so later calls keep adding to it; live plots rely on SaveImage
                // instead.
                if (LivePlot == false)
                {
                    string outFolder = FWAppObj.GetAppReportPath() + "\\Image";
                    string fname = outFolder + "\\" + this.TestTag + ".png";

                    FileInfo fInfo = new FileInfo(fname);
                    if (!fInfo.Directory.Exists)
                    {
                        fInfo.Directory.Create();
                    }

                    chart1.Location = new System.Drawing.Point(50, 50);
                    chart1.Visible = true;
                    chart1.Visible = false;
                    this.chart1.SaveImage(fname, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception e1)
            {
            }
        }
    }
}
