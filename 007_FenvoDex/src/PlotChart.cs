/*
 * Builds Windows Forms charts from measurement lists given as numeric strings and writes them as
 * PNG files under the application report path's Image folder, named after TestTag. The constructor
 * creates no chart. GetChartPlotControl, PlotTrendChart and StartNewPlot each run
 * InitializeComponent to build chart1, while PlotMarginChart and SaveImage work on the chart1 left
 * by an earlier StartNewPlot. The public MaxX, MinX, MaxY and MinY bounds only ever widen, so
 * every plotting call on one instance sets its axes from all data that instance has plotted so
 * far. LinearRegression supplies the fitted line for GetChartPlotControl.
 */
using AppFrameWork;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.IO;

namespace FenvoDex
{
    public partial class PlotChart : Form
    {
        /// <summary>
        /// Base name of the saved image: the chart is written to &lt;report
        /// path&gt;\Image\&lt;TestTag&gt;.png, so calls with the same tag overwrite one file.
        /// </summary>
        public string TestTag;
        /// <summary>
        /// Running bounds shared by the plotting methods. They start at opposite extremes (-9e+36
        /// for maxima, 9e+36 for minima) so the first real value replaces them, and after that they
        /// only move outward.
        /// </summary>
        public double MaxX = -9e+36;
        public double MinX = 9e+36;
        public double MaxY = -9e+36;
        public double MinY = 9e+36;

        /// <summary>
        /// Leaves chart1 null, so a method that calls InitializeComponent has to run before
        /// anything touches the chart.
        /// </summary>
        public PlotChart()
        {
        }

        /// <summary>
        /// Plots lListX against lListY pairwise as blue square markers in a series named BigTitle
        /// and returns the chart. It returns null if any step throws, such as a value double.Parse
        /// rejects or an lListY shorter than lListX. With bLinearCurve and at least two points, a
        /// second series draws the least-squares line.
        /// </summary>
        public Chart GetChartPlotControl(string BigTitle, string TitleX, string TitleY, List<String> lListX, List<String> lListY, string Unit, bool bLinearCurve)
        {
            try
            {
                double dMaxX, dMinX, dMaxY, dMinY;

                dMaxX = -9e+36;
                dMinX = 9e+36;
                dMaxY = -9e+36;
                dMinY = 9e+36;

                // Scans both lists separately for their extremes; each string is parsed again
                // later when its point is added.
                foreach (string strVal in lListX)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxX)
                        dMaxX = dTmp;
                    if (dTmp < dMinX)
                        dMinX = dTmp;
                }

                foreach (string strVal in lListY)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxY)
                        dMaxY = dTmp;
                    if (dTmp < dMinY)
                        dMinY = dTmp;
                }

                // A single point would give a zero-width range, so it is padded by 20% each way.
                // Min/Max order the bounds for negatives too: x = -5 gives -6 to -4, and x = 100
                // gives 80 to 120.
                if (lListX.Count == 1)
                {
                    dMinX = Math.Min(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                    dMaxX = Math.Max(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                    dMinY = Math.Min(double.Parse(lListY[0]) * 0.8, double.Parse(lListY[0]) * 1.2);
                    dMaxY = Math.Max(double.Parse(lListY[0]) * 0.8, double.Parse(lListY[0]) * 1.2);
                }

                // All-zero Y data, including a single zero point, would give an empty Y range, so
                // the top is lifted to 1.
                if (dMinY == 0.0 && dMaxY == 0.0)
                {
                    dMaxY = 1.0;
                }

                // Creates chart1 anew, so the designer's default title and series are replaced
                // below.
                InitializeComponent();

                chart1.Titles.Clear();
                chart1.Titles.Add(BigTitle);

                // Merges this call's extremes into the instance bounds. The axes use the merged
                // values, so earlier plots on this instance can keep the range wider than the
                // current data.
                if (dMaxX > MaxX)
                    MaxX = dMaxX;

                if (dMaxY > MaxY)
                    MaxY = dMaxY;

                if (dMinX < MinX)
                    MinX = dMinX;

                if (dMinY < MinY)
                    MinY = dMinY;

                chart1.ChartAreas[0].AxisY.Maximum = MaxY;
                chart1.ChartAreas[0].AxisY.Minimum = MinY;
                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                chart1.ChartAreas[0].AxisX.Minimum = MinX;
                chart1.ChartAreas[0].AxisX.Maximum = MaxX;
                chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";

                chart1.ChartAreas[0].AxisX.Title = TitleX;

                // A non-empty Unit is appended in parentheses: TitleY "Voltage" with Unit "mV"
                // gives "Voltage(mV)".
                if (Unit == "")
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY;
                }
                else
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";
                }

                chart1.Series.Clear();
                chart1.Series.Add(BigTitle);
                chart1.Series[BigTitle].MarkerStyle = MarkerStyle.Square;
                chart1.Series[BigTitle].ChartType = SeriesChartType.Point;
                chart1.Series[BigTitle].YValuesPerPoint = 1;
                chart1.Series[BigTitle].Color = Color.FromArgb(255, Color.Blue);

                // Indexes lListY by lListX positions, so lListY needs at least as many entries;
                // extra Y values still count toward the Y range but are not drawn.
                for (int i = 0; i < lListX.Count; i++)
                {
                    chart1.Series[BigTitle].Points.AddXY(double.Parse(lListX[i]), double.Parse(lListY[i]));
                }
                if (bLinearCurve)
                {
                    // A line needs two points; with fewer, the flag has no effect.
                    if (lListX.Count >= 2)
                    {
                        chart1.Series.Add("Linear Curve");
                        chart1.Series["Linear Curve"].MarkerStyle = MarkerStyle.None;
                        chart1.Series["Linear Curve"].ChartType = SeriesChartType.Line;
                        chart1.Series["Linear Curve"].YValuesPerPoint = 1;
                        chart1.Series["Linear Curve"].Color = Color.FromArgb(255, Color.Brown);

                        List<double> lRegressX = new List<double>();
                        List<double> lRegressY = new List<double>();
                        int iXInd;

                        for (int i = 0; i < lListX.Count; i++)
                        {
                            lRegressX.Add(double.Parse(lListX[i]));
                        }
                        for (int i = 0; i < lListY.Count; i++)
                        {
                            lRegressY.Add(double.Parse(lListY[i]));
                        }

                        // The segment joins the fitted values at the first and last X in list
                        // order, not at the X minimum and maximum.
                        iXInd = lListX.Count - 1;
                        chart1.Series["Linear Curve"].Points.AddXY(lRegressX[0], LinearRegression(lRegressX, lRegressY, lRegressX[0]));
                        chart1.Series["Linear Curve"].Points.AddXY(lRegressX[iXInd], LinearRegression(lRegressX, lRegressY, lRegressX[iXInd]));
                    }
                }

                return chart1;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fits y = a·x + b by ordinary least squares over the paired lists and returns the fitted
        /// y at dTarget. For x {1,2,3} and y {2,4,6}: Σx = 6, Σy = 12, Σxy = 28 and Σx² = 14, so
        /// dDenominator = 3·28 − 72 = 12, dDenominator2 = 3·14 − 36 = 6, the slope is 2, the
        /// intercept is (12 − 12)/3 = 0, and dTarget 3 yields 6.
        /// </summary>
        public double LinearRegression(List<double> lRegressX, List<double> lRegressY, double dTarget)
        {
            double dResult = 9e+36;
            double dSumX = 0;
            double dSumY = 0;
            double dSumXY = 0;

            for (int i = 0; i < lRegressX.Count; i++)
            {
                double dX = lRegressX[i];
                double dY = lRegressY[i];
                dSumX += dX;
                dSumY += dY;
                dSumXY += (dX * dY);
            }

            // dDenominator holds n·Σxy − Σx·Σy; dividing it by dDenominator2 gives the slope.
            double dConst = dSumX * dSumY;
            double dDenominator = (lRegressX.Count * dSumXY) - dConst;
            double dSqrX = dSumX * dSumX;
            double dConst2 = 0;
            for (int i = 0; i < lRegressX.Count; i++)
            {
                dConst2 += (lRegressX[i] * lRegressX[i]);
            }

            // dDenominator2 is n·Σx² − (Σx)², which is 0 when every X is equal; double division
            // then yields infinity or NaN instead of throwing.
            double dDenominator2 = (lRegressX.Count * dConst2) - dSqrX;
            double dGradient = dDenominator / dDenominator2;
            // Intercept b = (Σy − a·Σx)/n, so the fitted line passes through the mean point.
            double dYIntercept = (dSumY - (dGradient * dSumX)) / lRegressX.Count;
            dResult = (dGradient * dTarget) + dYIntercept;
            return dResult;
        }

        /// <summary>
        /// Uses the same scaling and point plotting as GetChartPlotControl, but saves the chart as
        /// a PNG, disposes it and returns the file path. Any exception yields an empty string
        /// instead.
        /// </summary>
        public string PlotTrendChart(string BigTitle, string TitleX, string TitleY, List<String> lListX, List<String> lListY, string Unit, bool bLinearCurve)
        {
            try
            {
                double dMaxX, dMinX, dMaxY, dMinY;

                dMaxX = -9e+36;
                dMinX = 9e+36;
                dMaxY = -9e+36;
                dMinY = 9e+36;

                foreach (string strVal in lListX)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxX)
                        dMaxX = dTmp;
                    if (dTmp < dMinX)
                        dMinX = dTmp;
                }

                foreach (string strVal in lListY)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxY)
                        dMaxY = dTmp;
                    if (dTmp < dMinY)
                        dMinY = dTmp;
                }

                if (lListX.Count == 1)
                {
                    dMinX = Math.Min(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                    dMaxX = Math.Max(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                    dMinY = Math.Min(double.Parse(lListY[0]) * 0.8, double.Parse(lListY[0]) * 1.2);
                    dMaxY = Math.Max(double.Parse(lListY[0]) * 0.8, double.Parse(lListY[0]) * 1.2);
                }

                if (dMinY == 0.0 && dMaxY == 0.0)
                {
                    dMaxY = 1.0;
                }

                InitializeComponent();

                chart1.Titles.Clear();
                chart1.Titles.Add(BigTitle);

                if (dMaxX > MaxX)
                    MaxX = dMaxX;

                if (dMaxY > MaxY)
                    MaxY = dMaxY;

                if (dMinX < MinX)
                    MinX = dMinX;

                if (dMinY < MinY)
                    MinY = dMinY;

                chart1.ChartAreas[0].AxisY.Maximum = MaxY;
                chart1.ChartAreas[0].AxisY.Minimum = MinY;
                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                chart1.ChartAreas[0].AxisX.Minimum = MinX;
                chart1.ChartAreas[0].AxisX.Maximum = MaxX;
                chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";

                chart1.ChartAreas[0].AxisX.Title = TitleX;

                if (Unit == "")
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY;
                }
                else
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";
                }

                chart1.Series.Clear();
                chart1.Series.Add(BigTitle);
                chart1.Series[BigTitle].MarkerStyle = MarkerStyle.Square;
                chart1.Series[BigTitle].ChartType = SeriesChartType.Point;
                chart1.Series[BigTitle].YValuesPerPoint = 1;
                chart1.Series[BigTitle].Color = Color.FromArgb(255, Color.Blue);

                for (int i = 0; i < lListX.Count; i++)
                {
                    chart1.Series[BigTitle].Points.AddXY(double.Parse(lListX[i]), double.Parse(lListY[i]));
                }

                // The path is <report path>\Image\<TestTag>.png, and the folder is created on
                // first use.
                string strReportDir = FWAppObj.GetAppReportPath() + "\\Image\\" + TestTag + ".png";

                if (!Directory.Exists(Path.GetDirectoryName(strReportDir)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strReportDir));
                }
                chart1.SaveImage(strReportDir, System.Drawing.Imaging.ImageFormat.Png);
                // chart1 is disposed after saving, so further plotting on this instance goes
                // through a method that rebuilds it with InitializeComponent.
                chart1.Dispose();
                return strReportDir;
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// Rebuilds chart1 with four empty series that PlotMarginChart looks up by name: grey
        /// Tolerance and blue Compliance Limits lines, green square Pass points and red cross Fail
        /// points. Call it before PlotMarginChart. PlotMarginChart adds to these series without
        /// clearing them, so repeated margin calls after one StartNewPlot build up a single chart.
        /// </summary>
        public void StartNewPlot(string BigTitle)
        {
            InitializeComponent();
            chart1.Titles.Clear();
            chart1.Titles.Add(BigTitle);

            chart1.Series.Clear();
            chart1.Series.Add("Tolerance");
            chart1.Series["Tolerance"].YValuesPerPoint = 1;
            chart1.Series["Tolerance"].Color = Color.FromArgb(255, Color.Gray);
            chart1.Series["Tolerance"].MarkerStyle = MarkerStyle.Circle;
            chart1.Series["Tolerance"].ChartType = SeriesChartType.Line;

            chart1.Series.Add("Compliance Limits");
            chart1.Series["Compliance Limits"].YValuesPerPoint = 1;
            chart1.Series["Compliance Limits"].Color = Color.FromArgb(255, Color.Blue);
            chart1.Series["Compliance Limits"].MarkerStyle = MarkerStyle.Circle;
            chart1.Series["Compliance Limits"].ChartType = SeriesChartType.Line;

            chart1.Series.Add("Pass");
            chart1.Series["Pass"].Color = Color.FromArgb(255, Color.Green);
            chart1.Series["Pass"].MarkerStyle = MarkerStyle.Square;
            chart1.Series["Pass"].ChartType = SeriesChartType.Point;

            chart1.Series.Add("Fail");
            chart1.Series["Fail"].Color = Color.FromArgb(255, Color.Red);
            chart1.Series["Fail"].MarkerStyle = MarkerStyle.Cross;
            chart1.Series["Fail"].ChartType = SeriesChartType.Point;
        }

        /// <summary>
        /// Writes the current chart1 to the same TestTag path as the other methods and disposes it.
        /// It has no catch, so I/O errors or a null chart1 throw to the caller.
        /// </summary>
        public string SaveImage()
        {
            string strReportDir = FWAppObj.GetAppReportPath() + "\\Image\\" + TestTag + ".png";

            if (!Directory.Exists(Path.GetDirectoryName(strReportDir)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strReportDir));
            }
            chart1.SaveImage(strReportDir, System.Drawing.Imaging.ImageFormat.Png);
            chart1.Dispose();
            return strReportDir;
        }

        /// <summary>
        /// Adds one X column to the margin chart set up by StartNewPlot. Every Y in lListY is drawn
        /// at X = strCurrX as a Pass or Fail point according to lResult, which is read by the same
        /// index. Single points at strCurrX extend the Tolerance and Compliance Limits lines. The
        /// chart is saved over the TestTag PNG after each call, and all exceptions are swallowed
        /// silently.
        /// </summary>
        public void PlotMarginChart(string BigTitle, string TitleX, string TitleY, List<String> lListX, string strCurrX, List<String> lListY, List<string> lResult, string Unit, string ComplianceLimit)
        {
            try
            {
                double dMaxX, dMinX, dMaxY, dMinY, dToleranceY;

                dMaxX = -9e+36;
                dMinX = 9e+36;
                dMaxY = -9e+36;
                dMinY = 9e+36;
                dToleranceY = -9e+36;

                foreach (string strVal in lListX)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxX)
                        dMaxX = dTmp;
                    if (dTmp < dMinX)
                        dMinX = dTmp;
                }

                foreach (string strVal in lListY)
                {
                    double dTmp = double.Parse(strVal);
                    if (dTmp > dMaxY)
                        dMaxY = dTmp;
                    if (dTmp < dMinY)
                        dMinY = dTmp;
                }
                // Tolerance is the highest Y whose result is "TRUE" in any case. Y {0.2, 0.4, 0.6}
                // with results {TRUE, TRUE, FALSE} gives 0.4.
                for (int i = 0; i < lListY.Count; i++)
                {
                    if (lResult[i].ToUpper() == "TRUE")
                    {
                        if (double.Parse(lListY[i]) > dToleranceY)
                            dToleranceY = double.Parse(lListY[i]);
                    }
                }

                // A value still at the sentinel means no point passed, so the lowest failing Y is
                // used instead: {0.6 FALSE, 0.8 FALSE} gives 0.6. Results that are neither TRUE
                // nor FALSE take part in neither search, though they are drawn as Pass below.
                if (dToleranceY < -9e30)
                {
                    dToleranceY = 9e+36;
                    for (int i = 0; i < lListY.Count; i++)
                    {
                        if (lResult[i].ToUpper() == "FALSE")
                        {
                            if (double.Parse(lListY[i]) < dToleranceY)
                                dToleranceY = double.Parse(lListY[i]);
                        }
                    }
                }

                // Only X gets the 20% padding here; Y keeps its raw range, widened below by the
                // tolerance and compliance limit.
                if (lListX.Count == 1)
                {
                    dMinX = Math.Min(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                    dMaxX = Math.Max(double.Parse(lListX[0]) * 0.8, double.Parse(lListX[0]) * 1.2);
                }

                if (dMaxX > MaxX)
                    MaxX = dMaxX;

                if (dMaxY > MaxY)
                    MaxY = dMaxY;

                if (dMinX < MinX)
                    MinX = dMinX;

                if (dMinY < MinY)
                    MinY = dMinY;

                // The Y axis spans the data, the tolerance and the compliance limit together, so
                // both reference lines stay in view.
                chart1.ChartAreas[0].AxisY.Maximum = Math.Max(Math.Max(MaxY, dToleranceY), double.Parse(ComplianceLimit));
                chart1.ChartAreas[0].AxisY.Minimum = Math.Min(Math.Min(MinY, dToleranceY), double.Parse(ComplianceLimit));
                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "##.####";

                double dLogMaxX = 0.0;
                double dVal = 0.0;
                double dValMinX = MinX;
                double dValMaxX = MaxX;

                // Rounds the log X range out to powers of ten: dValMinX becomes the largest 10^i
                // below MinX, and dValMaxX the first 10^i above MaxX. For MinX 150 and MaxX 2500,
                // the axis runs from 100 to 10000. If MinX is 1 or less, or MaxX is not below
                // 10^19, the raw bound is kept.
                for (int i = 0; i < 20; i++)
                {
                    dLogMaxX = i;
                    dVal = 1 * Math.Pow(10, dLogMaxX);
                    if (dVal < MinX)
                    {
                        dValMinX = dVal;
                    }

                    if (dVal > MaxX)
                    {
                        dValMaxX = dVal;
                        break;
                    }
                }

                chart1.ChartAreas[0].AxisX.Minimum = dValMinX;
                chart1.ChartAreas[0].AxisX.Maximum = dValMaxX;
                chart1.ChartAreas[0].AxisX.IsLogarithmic = true;
                // On a logarithmic axis, an interval of 1 puts a label and a minor grid line at
                // each decade.
                chart1.ChartAreas[0].AxisX.LabelStyle.Interval = 1;
                chart1.ChartAreas[0].AxisX.MinorGrid.Interval = 1;
                chart1.ChartAreas[0].AxisX.MinorGrid.LineDashStyle = ChartDashStyle.Dash;
                chart1.ChartAreas[0].AxisX.MinorGrid.LineColor = Color.Gray;
                chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = true;
                chart1.ChartAreas[0].AxisX.LabelStyle.Format = "##.###";

                chart1.ChartAreas[0].AxisX.Title = TitleX;

                if (Unit == "")
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY;
                }
                else
                {
                    chart1.ChartAreas[0].AxisY.Title = TitleY + "(" + Unit + ")";
                }

                chart1.Series["Pass"].YValuesPerPoint = lListY.Count;
                chart1.Series["Fail"].YValuesPerPoint = lListY.Count;
                // Every point in this call shares X = strCurrX, so the call draws one vertical
                // column of results.
                for (int i = 0; i < lListY.Count; i++)
                {
                    if (lResult[i].ToUpper() == "FALSE")
                    {
                        chart1.Series["Fail"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                    }
                    else
                    {
                        chart1.Series["Pass"].Points.AddXY(double.Parse(strCurrX), double.Parse(lListY[i]));
                    }
                }

                // One point per call; over calls for successive X values, these points join into
                // the tolerance and limit lines.
                chart1.Series["Tolerance"].Points.AddXY(Double.Parse(strCurrX), dToleranceY);
                chart1.Series["Compliance Limits"].Points.AddXY(Double.Parse(strCurrX), Double.Parse(ComplianceLimit));

                chart1.Visible = true;
                chart1.Update();

                // Saved after each call without disposing chart1, so later calls keep adding to
                // the same chart and overwrite the file.
                string strReportDir = FWAppObj.GetAppReportPath() + "\\Image\\" + TestTag + ".png";

                if (!Directory.Exists(Path.GetDirectoryName(strReportDir)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strReportDir));
                }
                chart1.SaveImage(strReportDir, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception)
            {
            }
        }
    }
}
