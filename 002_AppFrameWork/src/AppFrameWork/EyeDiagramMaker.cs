/*
 * Builds an eye diagram from a sampled signal. Each unit interval (UI) is cut out with a
 * quarter-UI margin on either side, and all of them are overlaid into one integer hit matrix
 * indexed by column and voltage row, which is then rendered as a bitmap. A constructor fixes the
 * matrix size, signal and voltage range, and InitializeSignalData widens that range so the signal
 * and the mask both fit. PlotEyeDiagram passes every UI window to SetEyeDiagramHitMatrix, which
 * interpolates samples and adds hits; hits keep accumulating until ClearEyeDiagram zeroes the
 * matrix. DrawEyeDiagramBitMap optionally resizes the matrix, paints grid and blue mask polygons,
 * colours hits yellow or red, flips the image vertically and adds labels and a pass/fail icon.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;

namespace AppFrameWork
{
    /// <summary>
    /// This Classes creates an Eye diagram. Its makes a bitmap image of a given height & width. It takes chunks of data equal to avg bit width
    /// and puts them all on a single bitmap starting at origin.
    /// </summary>
    public class EyeDiagramMaker
    {
        /// <summary>
        /// Hit counts indexed [column, row]. The row comes from the voltage, with row 0 at
        /// m_MinVoltageLevel, and the column from the position inside the plotted window; a cell
        /// counts how many traced points fell on it.
        /// </summary>
        int[,] m_EyeDiagramHitMatrix;
        /// <summary>
        /// Same dimensions as the hit matrix; ClearMask zeroes it, FillTheMaskMatrix fills between
        /// marked rows and SaveEyeDiagram writes it out.
        /// </summary>
        int[,] m_MaskMatrix;
        /// <summary>
        /// Measured in sample indices, because SetEyeDiagramHitMatrix adds multiples of it to a
        /// start index and reads the signal at the result.
        /// </summary>
        double m_AvgBitInterval;
        double m_UIStartIndex;
        double m_EndOfBurst;

        /// <summary>
        /// Voltage range mapped onto the rows; InitializeSignalData widens the values passed to the
        /// constructor before any plotting.
        /// </summary>
        double m_MinVoltageLevel;
        double m_MaxVoltageLevel;

        /// <summary>
        /// Only the constructor taking mask voltages sets these; otherwise they stay 0, so the
        /// widening compares the signal range against 0 V plus or minus 0.1.
        /// </summary>
        double m_MaskMinVoltageLevel;
        double m_MaskMaxVoltageLevel;

        /// <summary>
        /// Reset at the start of every DrawEyeDiagramBitMap and set there when any hit lands on a
        /// blue mask pixel.
        /// </summary>
        bool m_MaskViolated = false;
        public bool IsMaskViolated
        {
            get
            {
                return m_MaskViolated;
            }
        }

        /// <summary>
        /// ClearMask empties this list; the polygons actually drawn are built from m_MaskVertexdata
        /// instead.
        /// </summary>
        List<List<double>> m_ListOfMaskVertex;

        Color m_MaskColor;
        Color m_MaskViolationColor;

        Color m_EyeDiagramBackcolor;
        Color m_EyeDiagramGridColor;
        bool m_ShowGrid;

        ISignal m_Signal;

        string m_EyeDiagramName;
        string m_XAxisLable;
        string m_YAxisLable;

        public string EyeDiagramName
        {
            get
            {
                return m_XAxisLable;
            }
            set
            {
                m_XAxisLable = value;
            }
        }
        public string X_AxisName
        {
            get
            {
                return m_EyeDiagramName;
            }
            set
            {
                m_EyeDiagramName = value;
            }
        }
        public string Y_AxisName
        {
            get
            {
                return m_YAxisLable;
            }
            set
            {
                m_YAxisLable = value;
            }
        }

        /// <summary>
        /// Initialize sets this to 2 and PlotEyeDiagram overwrites it with 1.
        /// </summary>
        int m_NumberOfEyeUIPlot;
        public int NumberOfEyeDiagramUI
        {
            get
            {
                return m_NumberOfEyeUIPlot;
            }
            set
            {
                m_NumberOfEyeUIPlot = value;
            }
        }
        int m_MatrixHeightPixels;
        int m_MatrixWidthPixels;
        /// <summary>
        /// Vertex sets filled through AddMaskRegionVertexData; CreatePolygonVertexList reads
        /// XCoordinate as a fraction of one UI and YCoordinate as a voltage.
        /// </summary>
        public EyeDiagramMaskVertexData m_MaskVertexdata = new EyeDiagramMaskVertexData();
        /// <summary>
        /// Refreshed on every DrawEyeDiagramBitMap with the widened voltage range and the bitmap
        /// height in pixels.
        /// </summary>
        public EyeDiagramVoltageLevelData m_VoltageLevelData = new EyeDiagramVoltageLevelData();

        /// <summary>
        /// The size arguments replace the Initialize defaults before the matrices are allocated, so
        /// both matrices are width by height.
        /// </summary>
        public EyeDiagramMaker(int height, int width, ISignal signal, double averageBitInterval, double minVoltage, double maxVoltage)
        {
            Initialize();
            m_MatrixHeightPixels = height;
            m_MatrixWidthPixels = width;
            m_Signal = signal;
            m_AvgBitInterval = averageBitInterval;
            m_MaxVoltageLevel = maxVoltage;
            m_MinVoltageLevel = minVoltage;
            m_EyeDiagramHitMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_MaskMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_UIStartIndex = signal.ChunkStartIndex;
            m_EndOfBurst = signal.ChunkEndIndex;
            InitializeSignalData();
        }

        /// <summary>
        /// Keeps the Initialize default size of 450 by 300 and leaves the mask voltages at 0.
        /// </summary>
        public EyeDiagramMaker(ISignal signal, double averageBitInterval, double minVoltage, double maxVoltage)
        {
            Initialize();
            m_Signal = signal;
            m_AvgBitInterval = averageBitInterval;
            m_MaxVoltageLevel = maxVoltage;
            m_MinVoltageLevel = minVoltage;
            m_EyeDiagramHitMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_MaskMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_UIStartIndex = signal.ChunkStartIndex;
            m_EndOfBurst = signal.ChunkEndIndex;
            InitializeSignalData();
        }

        /// <summary>
        /// Also takes the mask voltage limits, so the widened range covers the mask, and takes the
        /// UI start and burst end explicitly instead of the signal's chunk bounds.
        /// </summary>
        public EyeDiagramMaker(ISignal signal, double averageBitInterval,double bitStatIndex,double bustEndIndex, double minVoltage, double maxVoltage,double maskMinVoltage,double maskMaxVoltage)
        {
            Initialize();
            m_MaskMinVoltageLevel = maskMinVoltage;
            m_MaskMaxVoltageLevel = maskMaxVoltage;
            m_Signal = signal;
            m_AvgBitInterval = averageBitInterval;
            m_MaxVoltageLevel = maxVoltage;
            m_MinVoltageLevel = minVoltage;
            m_EyeDiagramHitMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_MaskMatrix = new int[m_MatrixWidthPixels, m_MatrixHeightPixels];
            m_UIStartIndex = bitStatIndex;
            m_EndOfBurst = bustEndIndex;
            InitializeSignalData();
        }

        /// <summary>
        /// Zeroes every cell in place, using GetLength so any matrix shape works.
        /// </summary>
        private void ClearMatrix(int[,] matrixToClear)
        {
            for (int i = 0; i < matrixToClear.GetLength(0); i++)
            {
                for (int j=0;j < matrixToClear.GetLength(1); j++)
                {
                    matrixToClear[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Must run first in each constructor: it resets size, range, average interval and mask
        /// list to defaults, and the constructor then overwrites what it was given.
        /// </summary>
        bool Initialize()
        {
            bool returnValue = false;
            m_MatrixHeightPixels = 300;
            m_MatrixWidthPixels = 450;
            m_NumberOfEyeUIPlot = 2;
            m_AvgBitInterval = 0;
            m_MinVoltageLevel = 0;
            m_MaxVoltageLevel = 0;
            m_ListOfMaskVertex = new List<List<double>>();
            m_ShowGrid = false;

            return returnValue;
        }
        /// <summary>
        /// Plotted span in UIs: one UI plus a margin on each side, 1 + 2 * 0.25 = 1.5 by default.
        /// </summary>
        double m_TotalUIComponetUsedForPloting=0;
        double m_UIExtensionFactor = 0.25;
        /// <summary>
        /// Pixel columns taken by both margins together, recomputed by PlotEyeDiagram and again by
        /// DrawEyeDiagramBitMap from the bitmap width.
        /// </summary>
        int m_PlotPointsUsedForUIExtenstion = 0;
        /// <summary>
        /// Volts per pixel row.
        /// </summary>
        double m_YAxisIncrementValue = 0;
        /// <summary>
        /// Samples per pixel column.
        /// </summary>
        double m_XAxisIncrementValue = 0;

        /// <summary>
        /// Adds headroom to each end of the voltage range: the larger of 10 % of the signal level
        /// or the mask level plus 0.1 V. Example: max 1.0 with mask max 0.8 gives max(1.1, 0.9) =
        /// 1.1; min -1.0 with mask min -1.5 gives -1.6.
        /// </summary>
        public void InitializeSignalData()
        {
            //xAxis extension 
            m_TotalUIComponetUsedForPloting = (1 + (2 * (m_UIExtensionFactor)));
            double currentMaxVlotage = m_MaxVoltageLevel;
            double currentMinVlotage = m_MinVoltageLevel;
            m_overHead = currentMaxVlotage * 0.1;
            double overHead = 0.1;
            if(currentMaxVlotage + m_overHead < m_MaskMaxVoltageLevel + overHead)
            {
                m_MaxVoltageLevel = m_MaskMaxVoltageLevel + overHead;
            }
            else
            {
                m_MaxVoltageLevel = currentMaxVlotage + m_overHead;
            }

            // For negative minima the 10 % is taken as an absolute value, so the minimum always
            // moves down, for example -1.0 becomes -1.1.
            m_overHead = Math.Abs(currentMinVlotage * 0.1);
            if (currentMinVlotage - m_overHead > m_MaskMinVoltageLevel - overHead)
            {
                m_MinVoltageLevel = m_MaskMinVoltageLevel - overHead;
            }
            else
            {
                m_MinVoltageLevel = currentMinVlotage - m_overHead;
            }
            
        }

        /// <summary>
        /// Adds hits for every UI in uiList to the existing matrix without clearing it first. The
        /// window placed around each UI is UIComponent UIs plus two quarter-UI margins wide; with
        /// the default of 1 that is 1.5 average bit widths.
        /// </summary>
        public void PlotEyeDiagram(List<EyeUI> uiList, double bitWidth ,double UIComponent = 1)
        {
            try
            {
                NumberOfEyeDiagramUI = 1;
                m_TotalUIComponetUsedForPloting = (UIComponent + (2 * (m_UIExtensionFactor)));
                double xAxisMidSpan;
                // A bitWidth of 0 means average the first and last UI widths. An empty list makes
                // First() throw, which is caught and logged, and nothing is plotted.
                if (bitWidth == 0)
                {
                    double firstUIWidth = (uiList.First().EndOfUI - uiList.First().StartOfUI);
                    double lastUIWidth = (uiList.Last().EndOfUI - uiList.Last().StartOfUI);
                    m_AvgBitInterval = (lastUIWidth + firstUIWidth) / 2;
                }
                else
                {
                    m_AvgBitInterval = bitWidth;
                }
                
                // Example: a range of 2.2 V over 300 rows gives about 0.0073 V per row.
                m_YAxisIncrementValue = (m_MaxVoltageLevel - m_MinVoltageLevel) / m_MatrixHeightPixels;
                // we must relate X axis (UI) length to bitmapsize pixel
                m_XAxisIncrementValue = (m_AvgBitInterval * m_TotalUIComponetUsedForPloting) / m_MatrixWidthPixels;
                // With the numbers above: 0.25 * 100 * 2 / 0.333 = 150 columns, leaving 300
                // columns for the UI itself.
                m_PlotPointsUsedForUIExtenstion = (int)(m_UIExtensionFactor * m_AvgBitInterval * 2 * (1 / m_XAxisIncrementValue));

                // Half of the window in samples, 75 in the example, so each window is centred on
                // the UI midpoint whatever that UI's own width is.
                xAxisMidSpan = (m_XAxisIncrementValue * m_MatrixWidthPixels) / 2;
                for (int i = 0; i < uiList.Count; i++)
                {
                    double xIndexMid = (uiList[i].EndOfUI + uiList[i].StartOfUI) / 2;
                    double startIndex = xIndexMid - xAxisMidSpan;
                    double endIndex = xIndexMid + xAxisMidSpan;
                    SetEyeDiagramHitMatrix(startIndex, endIndex);
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "PlotEyeDiagram()" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Draws one 3-pixel white line between two points on the bitmap.
        /// </summary>
        private void DrawLineInt(Bitmap bmp, int x1, int y1, int x2, int y2)
        {
            var pen1 = new Pen(Color.White, 3);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                graphics.DrawLine(pen1, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Writes voltage labels from the bottom edge upward, one every m_YAxisStepSize pixels. The
        /// value moves by m_YAxisIncrementValue * 60 each time, for example about 0.44 V with
        /// 0.0073 V per row.
        /// </summary>
        private void DrawYAxisLables(Bitmap bmp)
        {
            try
            {
                Graphics g = Graphics.FromImage(bmp);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                float topOri = m_BitMapHeight;
                float leftOri = LableOffsetYAxis;
                for (double i = m_MinVoltageLevel + (m_YAxisIncrementValue); i < m_MaxVoltageLevel; i += (m_YAxisIncrementValue * m_YAxisStepSize))
                {
                    g.DrawString(i.ToString("0.##"), new Font("Arial", 8, FontStyle.Bold), Brushes.DarkGray, leftOri, topOri);
                    topOri -= m_YAxisStepSize;
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawYAxisLables()" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Draws dashed, semi-transparent grey lines. Horizontal lines are 60 pixels apart, and
        /// vertical lines are m_XAxisStepSize pixels apart, both starting from m_AxisLinesOffset.
        /// The alpha keeps grid pixels from ever matching the opaque blue used for the mask.
        /// </summary>
        private void DrawGridLines(Bitmap bmp)
        {
            try
            {
                Pen gridPen = new Pen(Color.FromArgb(100, Color.Gray), 0.05f);
                gridPen.DashStyle = DashStyle.Dash;
                float topOri = m_AxisLinesOffset;
                float leftOri = m_AxisLinesOffset;
                // The loop walks the voltage range in 60-row steps, so it draws one line per step
                // while the pixel position advances 60 each time.
                for (double i = m_MinVoltageLevel; i <= m_MaxVoltageLevel; i += (m_YAxisIncrementValue * m_YAxisStepSize))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        leftOri += m_YAxisStepSize;
                        g.DrawLine(gridPen, m_AxisLinesOffset, leftOri, m_BitMapWidth, leftOri);
                    }
                }
                // Needs m_XAxisStepSize above zero, as DrawEyeDiagramBitMap sets it, or the index
                // never advances. Example: a width of 450 and a step of 22 give 21 lines.
                for (double i = 0; i <= (m_AvgBitInterval * m_TotalUIComponetUsedForPloting); i += (m_XAxisIncrementValue * m_XAxisStepSize))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        topOri += m_XAxisStepSize;
                        g.DrawLine(gridPen, topOri, m_AxisLinesOffset, topOri, m_BitMapHeight);
                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawGridLines()" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Pixel offsets for label text; only the Y-axis one is used when drawing.
        /// </summary>
        int LableOffsetXAxis = 5;
        int LableOffsetYAxis = 2;

        public double m_X_Axis_label_MaxValue = 1.25; // 1 UI + extenstion of 25% each side , offsetting
        public double m_X_Axis_labelMinValue = -0.25; // add UI extension also ;

        /// <summary>
        /// Writes seven UI labels evenly across the bitmap, 15 pixels above the bottom edge, from
        /// m_X_Axis_labelMinValue to m_X_Axis_label_MaxValue.
        /// </summary>
        public void DrawXAxisLables(Bitmap bmp)
        {
            Graphics g = Graphics.FromImage(bmp);
            // Draw X axis shower at bottom of Y axis shower
            float topOri = m_BitMapWidth + m_OffsetToStartDrawing + LableOffsetXAxis;
            float leftOri = m_OffsetToStartDrawing;
            double maxValue = m_X_Axis_label_MaxValue;
            double mminValue = m_X_Axis_labelMinValue;
            int addingFactor = m_BitMapWidth / 6;
            // With the defaults: (1.25 - -0.25) / 6 = 0.25, giving -0.25, 0, 0.25, 0.5, 0.75, 1
            // and 1.25 UI.
            double stepSize = (maxValue - mminValue) / 6;
            int fontSize = 8;
            int offsetHeigh = 15;
            string UIName = " UI";
                g.DrawString(mminValue.ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, 0, m_BitMapHeight - offsetHeigh);
                g.DrawString((mminValue + stepSize).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, addingFactor - 5, m_BitMapHeight - offsetHeigh);
                g.DrawString((mminValue + (stepSize * 2)).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, (addingFactor * 2) - 5, m_BitMapHeight - offsetHeigh);
                g.DrawString((mminValue + (stepSize * 3)).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, (addingFactor * 3) - 5, m_BitMapHeight - offsetHeigh);
                g.DrawString((mminValue + (stepSize * 4)).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, (addingFactor * 4) - 5, m_BitMapHeight - offsetHeigh);
                g.DrawString((mminValue + (stepSize * 5)).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, (addingFactor * 5) - 5, m_BitMapHeight - offsetHeigh);
                // The last label is pulled 25 pixels left so its text stays inside the right edge.
                g.DrawString((maxValue).ToString("0.##") + UIName, new Font("Arial", fontSize), Brushes.White, (addingFactor * 6) -25, m_BitMapHeight - offsetHeigh);
        }
        /// <summary>
        /// The X step is set on each draw to the matrix width / 20, for example 450 / 20 = 22; the
        /// Y step is a fixed 60 pixels.
        /// </summary>
        int m_XAxisStepSize = 0;
        int m_YAxisStepSize = 60;

        /// <summary>
        /// Margin added to every drawn coordinate; at 0 the bitmap is the same size as the plotted
        /// matrix.
        /// </summary>
        int m_OffsetToStartDrawing = 0;
        double m_overHead = 0;
        int m_BitMapHeight = 0;
        int m_BitMapWidth = 0;
        int m_AxisLinesOffset = 0;
        public int EyePlotHeightPixels;
        public int EyePlotWidthPixels;
        /// <summary>
        /// The matrix that is actually drawn; in the unscaled case it is the hit matrix array
        /// itself, not a copy.
        /// </summary>
        int[,] eyePlot;
        int[,] MaskPlot;

        /// <summary>
        /// Renders the current hits. A requested size of 0 keeps the matrix size; when both axes
        /// shrink, counts are summed, and when both grow, cells are repeated. Pixels are then
        /// coloured, the image is flipped and labels and an icon are added. Returns null if drawing
        /// fails.
        /// </summary>
        public Bitmap DrawEyeDiagramBitMap(int eyeHeight = 0, int eyeWidth = 0)
        {
            try
            {
                m_MaskViolated = false;
                int eyeHeightLocal = eyeHeight;
                int eyeWidthLocal = eyeWidth;
                if (eyeWidth == 0 || eyeHeight == 0)
                {
                    eyeHeight = m_MatrixHeightPixels;
                    eyeWidth = m_MatrixWidthPixels;
                }
                // in case one needs to resize bitmap
                double xD = (double)(m_MatrixWidthPixels) / (double)eyeWidth;
                double yD = (double)(m_MatrixHeightPixels) / (double)eyeHeight;
                // Scaling applies only when both axes shrink or both grow; mixed or equal ratios
                // fall through to drawing the matrix unscaled.
                if (eyeWidth != 0 && eyeHeight != 0)
                {
                    if (yD > 1 && xD > 1)
                    {
                        eyePlot = new int[eyeWidth, eyeHeight];
                        MaskPlot = new int[eyeWidth, eyeHeight];
                        for (int i = 0; i < m_MatrixWidthPixels; i++)
                        {
                            for (int j = 0; j < m_MatrixHeightPixels; j++)
                            {
                                // Shrinking maps several source cells onto one target cell, and
                                // their hit counts are added together. Example: with
                                // xD = 2, source columns 4 and 5 both land in column 2.
                                int k = (int)Math.Floor(j / yD);
                                // Since i < matrix width and xD = matrix width / eyeWidth, p stays
                                // below eyeWidth, and likewise k for rows.
                                int p = (int)Math.Floor(i / xD);
                                try
                                {
                                    eyePlot[p, k] += m_EyeDiagramHitMatrix[i, j];
                                }
                                catch (Exception ex)
                                {
                                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawEyeDiagramBitMap() - Error while resizing bitmap matrix" + ex.Message.ToString());
                                }
                            }
                        }
                    }
                    else if (yD < 1 && xD < 1)
                    {
                        // Nearest-cell enlargement: with a source width of 450 and a target of
                        // 900, xD = 0.5, so target columns 6 and 7 both copy source column 3.
                        eyePlot = new int[eyeWidth, eyeHeight];
                        MaskPlot = new int[eyeWidth, eyeHeight];
                        for (int i = 0; i < eyeWidth; ++i)
                        {
                            for (int j = 0; j < eyeHeight; j++)
                            {
                                int k = (int)Math.Floor(j * yD);
                                int p = (int)Math.Floor(i * xD);
                                try
                                {
                                    eyePlot[i, j] = m_EyeDiagramHitMatrix[p, k];
                                }
                                catch (Exception ex)
                                {
                                    FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawEyeDiagramBitMap() - Error while resizing bitmap matrix" + ex.Message.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        // The requested size is discarded here, and the bitmap takes the matrix
                        // size.
                        eyePlot = m_EyeDiagramHitMatrix;
                        eyeWidth = m_MatrixWidthPixels;
                        eyeHeight = m_MatrixHeightPixels;
                    }
                }
                else
                {
                    eyePlot = m_EyeDiagramHitMatrix;
                    eyeWidth = m_MatrixWidthPixels;
                    eyeHeight = m_MatrixHeightPixels;
                }
                 
                // With the default offset of 0, grid lines start 5 pixels before the image edge.
                m_AxisLinesOffset = m_OffsetToStartDrawing - 5;
                m_BitMapHeight = eyeHeight + m_OffsetToStartDrawing;
                m_BitMapWidth = eyeWidth + m_OffsetToStartDrawing;
                Bitmap bmp = new Bitmap(m_BitMapWidth,m_BitMapHeight); 
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.Black);
                g.Flush();

                // Overwrites the increments PlotEyeDiagram computed, now scaled to the bitmap
                // size; CreatePolygonVertexList uses these values. PlotEyeDiagram recomputes its
                // own values before adding hits.
                m_YAxisIncrementValue = (m_MaxVoltageLevel - m_MinVoltageLevel) / m_BitMapHeight;
                // we must relate X axis (UI) length to bitmapsize pixel 
                m_XAxisIncrementValue = (m_AvgBitInterval * m_TotalUIComponetUsedForPloting) / m_BitMapWidth;
                m_PlotPointsUsedForUIExtenstion = (int)(m_UIExtensionFactor * m_AvgBitInterval * 2 * (1 / m_XAxisIncrementValue));

                m_VoltageLevelData.m_SignalMaxVoltage =  m_MaxVoltageLevel;
                m_VoltageLevelData.m_SignalMinVoltage = m_MinVoltageLevel;
                m_VoltageLevelData.m_SignalMaxVoltageIndex = m_BitMapHeight;
                m_VoltageLevelData.m_SignalMinVoltageIndex = 0;

                // Integer division, so widths under 20 give a step of 0.
                m_XAxisStepSize = m_MatrixWidthPixels/20;
                DrawGridLines(bmp);

                // Mask polygons are painted before the hits so each hit pixel can be tested
                // against the blue fill.
                if (m_MaskVertexdata.ListOfMaskVertex.Count > 0)
                {
                    // Rebuilt on every draw so polygons from earlier calls do not pile up.
                    MaskVertexList.Clear();
                    SetMaskData(m_BitMapWidth, m_BitMapHeight);
                    // we have mask data
                    g = Graphics.FromImage(bmp);
                    for (int i = 0; i < MaskVertexList.Count; i++)
                    {
                        g.FillPolygon(Brushes.Blue, MaskVertexList[i].ToArray());
                    }
                    g.Flush();
                }

                // we have eyeplot 2d matrix
                for (int i = 0; i < eyePlot.GetLength(0);i++)
                {
                    for (int j = 0; j < eyePlot.GetLength(1); j++)
                    {
                        // a filled matrix cell element is logged as part of violated bitmap. Though coordintes are compared w.r.t original matrix size
                        // matrix orientation changed later
                        if (eyePlot[i, j] != 0) 
                        {
                            // Coordinates are still in matrix orientation, with row 0 at the
                            // minimum voltage, and so are the mask polygons, so the comparison
                            // matches like with like.
                            if (bmp.GetPixel(i + m_OffsetToStartDrawing, j + m_OffsetToStartDrawing).ToArgb() == Color.Blue.ToArgb())
                            {
                                m_MaskViolated = true;
                                //you are in mask area, color it red
                                bmp.SetPixel(i + m_OffsetToStartDrawing, j + m_OffsetToStartDrawing, Color.FromArgb(255, Color.Red));
                            }
                            else
                            {
                                bmp.SetPixel(i + m_OffsetToStartDrawing, j + m_OffsetToStartDrawing, Color.FromArgb(255, Color.Yellow));
                            }
                                
                        }
                    }
                }
                // Rotating 180 degrees and then flipping X amounts to a vertical flip, which moves
                // row 0, the minimum voltage, to the bottom.
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                // Labels are drawn after the flip so their text is not mirrored.
                DrawYAxisLables(bmp);
                DrawXAxisLables(bmp);


                Image img = null;
                int iconWidth = 0;
                int iconHeight = 0;
                if (m_MaskViolated)
                    img = Properties.Resources.ConnectionFail;
                else
                    img = Properties.Resources.ConnectionPass;

                // The icon is 1/15 of the larger bitmap side with a floor of 30 pixels; for
                // example, 450 by 300 gives 30.
                double imgSizeFactor = m_BitMapWidth;
                if (m_BitMapHeight > m_BitMapWidth)
                    imgSizeFactor = m_BitMapHeight;
                iconWidth = (int)(imgSizeFactor / 15);
                iconHeight = iconWidth;
                if(iconWidth < 30)
                {
                    iconWidth = 30;
                    iconHeight = 30;
                }
                // draw test connect status on eye bitmap
                int iconWidthMargin = (int)(2);
                int iconHeightMargin = (int)(2);
                // Placed in the top-right corner with a 2-pixel margin.
                int x = bmp.Width - iconWidth - iconWidthMargin;
                int y = iconHeightMargin;
                using (Graphics g1= Graphics.FromImage(bmp))
                {
                    g1.DrawImage(img, x, y, iconWidth, iconHeight);
                }
                return bmp;
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawEyeDiagramBitMap()" + ex.Message.ToString());
            }
            return null;
        }
        /// <summary>
        /// Mask polygons in bitmap pixels, one list of points per vertex set.
        /// </summary>
        List<List<Point>> MaskVertexList = new List<List<Point>>();
        /// <summary>
        /// Wraps polygon building so an error in the mask data is logged and drawing continues
        /// without that mask.
        /// </summary>
        void SetMaskData(int bitMapWidth, int bitMapHeight)
        {
            try
            {
                CreatePolygonVertexList(bitMapWidth,bitMapHeight);
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "DrawMaskOnBitMap()" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// In each column, after a non-zero cell it marks the following zero cells with 1 until it
        /// meets a non-zero cell or reaches the second-to-last row, filling the space between
        /// boundary rows. It then writes the mask matrix out as CSV; any exception is discarded.
        /// </summary>
        void FillTheMaskMatrix()
        {
            try
            {
                for (int i = 0; i < m_MaskMatrix.GetLength(0); i++)
                {
                    for (int j = 0; j < m_MaskMatrix.GetLength(1); j++)
                    {
                        if (m_MaskMatrix[i, j] != 0)
                        {
                            j++;
                            while ((m_MaskMatrix[i, j] == 0) && (j < m_MaskMatrix.GetLength(1) - 1))
                            {
                                m_MaskMatrix[i, j] = 1;
                                ++j;
                            }
                        }
                    }
                }
                SaveEyeDiagram(@"E:\");
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Turns each vertex set into pixel points: the voltage becomes a fraction of the widened
        /// range scaled to the bitmap height, and the UI fraction is scaled to the columns left
        /// after the margins, then shifted right by one margin. It reads entries 1 through Count of
        /// the vertex data.
        /// </summary>
        void CreatePolygonVertexList(int bitMapWidth,int bitMapHeight)
        {
            int listCounter = m_MaskVertexdata.ListOfMaskVertex.Count;

            for (int i = 1; i <= listCounter; ++i)
            {
                List<Point> voltageValues = new List<Point>();
                for (int j = 0; j < m_MaskVertexdata.ListOfMaskVertex[i].Count; j++)
                {
                    // curr voltage and pos on Y axis
                    
                 // find current voltage level in comparision to min and max voltage level
                    double VoltageLevel = m_MaskVertexdata.ListOfMaskVertex[i][j].YCoordinate;  // 1.00v
                    // Example: 1.0 V in a range of -1.1 to 1.1 gives 2.1 / 2.2, about 0.955, which
                    // is row 286 of 300.
                    double voltageLevelInPercentile = (VoltageLevel - m_MinVoltageLevel) / (m_MaxVoltageLevel - m_MinVoltageLevel); // 3v - -3v → 0.5;
                    // relate relative voltage level w.r.t pixels available
                    int y_PlotValue = (int)(voltageLevelInPercentile * (m_BitMapHeight - m_OffsetToStartDrawing)); //300pixels * 0.5 = 150
                    
                    // find current index of X axis in comparision to UI width
                    int x_PlotValue = (int)(m_MaskVertexdata.ListOfMaskVertex[i][j].XCoordinate * (bitMapWidth - m_PlotPointsUsedForUIExtenstion));
                    // Adjust x plot point using UI extension factor
                    x_PlotValue = x_PlotValue + (int)(m_UIExtensionFactor * m_AvgBitInterval * (1 / m_XAxisIncrementValue));
                    voltageValues.Add(new Point(x_PlotValue + m_OffsetToStartDrawing, y_PlotValue + m_OffsetToStartDrawing));
                }
                MaskVertexList.Add(voltageValues);
            }
        }

        /// <summary>
        /// Traces the signal across one window starting at startIndex, adding a hit for each column
        /// and filling the vertical gap to the previous point so steep edges become continuous.
        /// When there is less than one sample per column it steps by column; otherwise it steps by
        /// two samples.
        /// </summary>
        void SetEyeDiagramHitMatrix(double startIndex, double endIndex)
        {
            try
            {
                if(m_Signal != null)
                {
                    // Display buffering is turned off while samples are read and turned back on
                    // afterward; sampling errors are caught first, so the re-enable still runs.
                    m_Signal.CreateDisplayBuffer = false;
                }
                int prevIndx = -1;
                if (m_XAxisIncrementValue < 1)
                {
                    for (int i = 0; i < m_MatrixWidthPixels; i++)
                    {
                        // The sample position may fall between indices, for example 10.25.
                        double xIndx = startIndex + (i * m_XAxisIncrementValue);

                        long prevXIndx = (long)Math.Floor(xIndx);
                        long nextXIndx = (long)Math.Ceiling(xIndx);
                        double firstLevel = m_Signal.GetSafeData(prevXIndx);
                        double secondLevel = m_Signal.GetSafeData(nextXIndx);
                        // Linear interpolation: with x = 10.25, samples 0.0 at 10 and 1.0 at 11
                        // give 1.0 - 0.75 * 1.0 = 0.25. At a whole index floor equals ceiling and
                        // the sample is used as it is.
                        double weghtedLevel = secondLevel - ((nextXIndx - xIndx) * (secondLevel - firstLevel));
                        int indx = (int)((weghtedLevel - m_MinVoltageLevel) / m_YAxisIncrementValue);
                        // Row 0 and rows outside the matrix are skipped, and prevIndx only changes
                        // on kept points, so a gap fill can bridge skipped columns.
                        if (indx > 0 && indx < m_MatrixHeightPixels)
                        {
                            ++m_EyeDiagramHitMatrix[i, indx];
                            if (prevIndx > 0 && prevIndx < m_MatrixHeightPixels)
                            {
                                // Falling from row 20 to row 10, the half step is 5: rows 15 to 19
                                // go to column i-1 and rows 10 to 14 to column i. Rising from 10
                                // to 20 fills rows 10 to 14 in column i-1, and the second range
                                // runs from 20 to 15, so it adds nothing.
                                int midIndx = Math.Abs(indx - prevIndx) / 2;
                                int sol1Upper = indx + midIndx;
                                int sol1Lower = prevIndx - 1;
                                int sol2Upper = indx + 1;
                                int sol2Lower = sol1Upper;
                                if (prevIndx > indx)
                                {
                                    sol1Upper = indx + midIndx;
                                    sol1Lower = prevIndx;
                                    sol2Upper = indx;
                                    sol2Lower = indx + midIndx;
                                }
                                else if (prevIndx < indx)
                                {
                                    sol1Upper = prevIndx;
                                    sol1Lower = prevIndx + midIndx;
                                    sol2Lower = sol1Lower;
                                    sol2Upper = indx;
                                }
                                if (prevIndx != indx)
                                {
                                    // i-1 is never negative: prevIndx is only above 0 after a
                                    // point was kept at an earlier column.
                                    for (int j = sol1Upper; j < sol1Lower; j++)
                                    {
                                        ++m_EyeDiagramHitMatrix[i - 1, j];
                                    }
                                    for (int j = sol2Upper; j < sol2Lower; j++)
                                    {
                                        ++m_EyeDiagramHitMatrix[i, j];
                                    }
                                }
                            }
                            prevIndx = indx;
                        }
                    }
                }
                else
                {
                    // Columns per sample. Example: an interval of 1000 samples and a span of 1.5
                    // give 450 / 1500 = 0.3, so samples 0, 2, 4 and so on map to columns 0, 0, 1
                    // and so on, up to 449.
                    double inCr = m_MatrixWidthPixels / (m_AvgBitInterval * m_TotalUIComponetUsedForPloting);
                    for (int i = 0; i < (m_AvgBitInterval * m_TotalUIComponetUsedForPloting); i += 2)
                    {
                        double xIndx = startIndex + (i);

                        long prevXIndx = (long)Math.Floor(xIndx);
                        long nextXIndx = (long)Math.Ceiling(xIndx);
                        double firstLevel = m_Signal.GetSafeData(prevXIndx);
                        double secondLevel = m_Signal.GetSafeData(nextXIndx);
                        double weghtedLevel = secondLevel - ((nextXIndx - xIndx) * (secondLevel - firstLevel));
                        int indx = (int)((weghtedLevel - m_MinVoltageLevel) / m_YAxisIncrementValue);
                        if (indx > 0 && indx < m_MatrixHeightPixels)
                        {
                            ++m_EyeDiagramHitMatrix[(int)(i * inCr), indx];
                            if (prevIndx > 0 && prevIndx < m_MatrixHeightPixels)
                            {
                                int midIndx = Math.Abs(indx - prevIndx) / 2;
                                int sol1Upper = indx + midIndx;
                                int sol1Lower = prevIndx - 1;
                                int sol2Upper = indx + 1;
                                int sol2Lower = sol1Upper;
                                if (prevIndx > indx)
                                {
                                    sol1Upper = indx + midIndx;
                                    sol1Lower = prevIndx;
                                    sol2Upper = indx;
                                    sol2Lower = indx + midIndx;
                                }
                                else if (prevIndx < indx)
                                {
                                    sol1Upper = prevIndx;
                                    sol1Lower = prevIndx + midIndx;
                                    sol2Lower = sol1Lower;
                                    sol2Upper = indx;
                                }
                                if (prevIndx != indx)
                                {
                                    for (int j = sol1Upper; j < sol1Lower; j++)
                                    {
                                        // The previous column (int)(i * inCr) - 1 is only used
                                        // once i * inCr is above 1; otherwise the fill stays in
                                        // the current column.
                                        if (i * inCr > 1)
                                        {
                                            ++m_EyeDiagramHitMatrix[(int)(i * inCr) - 1, j];
                                        }
                                        else
                                        {
                                            ++m_EyeDiagramHitMatrix[(int)(i * inCr), j];
                                        }
                                    }
                                    for (int j = sol2Upper; j < sol2Lower; j++)
                                    {
                                        ++m_EyeDiagramHitMatrix[(int)(i * inCr), j];
                                    }
                                }
                            }
                            prevIndx = indx;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "SetHitMatrixCellValues()" + ex.Message.ToString());
            }

            try
            {
                if (m_Signal != null)
                {
                    m_Signal.CreateDisplayBuffer = true;
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "SetHitMatrixCellValues() : Section 2 : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Maps a run of voltages to rows as a fraction of the voltage range times the height,
        /// starting at column 0. Each later point goes to column i plus or minus Xaxis1, and rows
        /// strictly between consecutive points are filled. An index outside the matrix throws,
        /// which is caught and logged, and the rest of the run is skipped.
        /// </summary>
        void SetMatrixCellValues(int [,] matrixToBeUsed,List<double> InterpolatedVoltage,double Xaxis1, double Xaxis2)
        {
            try
            {
                // The absolute value makes a voltage below the minimum map to the same fraction
                // above it.
                double relativevoltage = Math.Abs((InterpolatedVoltage[0] - m_MinVoltageLevel) / (m_MaxVoltageLevel - m_MinVoltageLevel));
                int Yindex;
                Yindex = (int)(relativevoltage * m_MatrixHeightPixels);

                matrixToBeUsed[0, Yindex]++;

                for (int i = 1; i < InterpolatedVoltage.Count; i++)
                {
                    double relativevoltageK = Math.Abs((InterpolatedVoltage[i] - m_MinVoltageLevel) / (m_MaxVoltageLevel - m_MinVoltageLevel));
                    int Yindex1;
                    Yindex1 = (int)(relativevoltageK * m_MatrixHeightPixels);

                    int xIndex = 0;
                    if (Xaxis2 > Xaxis1)
                        xIndex = (int)Math.Abs(i + Xaxis1);
                    else
                        xIndex = (int)Math.Abs(i - Xaxis1);

                    matrixToBeUsed[xIndex, Yindex1]++;

                    int diff = Yindex1 - Yindex;
                    // Example: rows 5 then 9 differ by 4, so rows 6, 7 and 8 also get a hit in
                    // that column.
                    if (diff > 1 || diff < -1)
                    {
                        int prevIndex = Math.Min(Yindex1, Yindex);
                        int currentIndex = Math.Max(Yindex1, Yindex);
                        for (int j = prevIndex + 1; j < currentIndex; j++)
                        {
                            matrixToBeUsed[xIndex, j]++;
                        }
                    }
                    Yindex = Yindex1;
                }
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "SetHitMatrixCellValues()" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns straight-line values starting at voltageV1, one for each whole step from 0 up to
        /// the distance between the two positions. Example: positions 2 and 5 with voltages 0 and 3
        /// give 0, 1, 2 and 3.
        /// </summary>
        List<double> InterpolateValueBtwn(double voltageV1, double Xaxis1, double voltageV2, double Xaxis2)
        {
            try
            {
                List<double> allValues = new List<double>();
                double minIndex = Math.Min(Xaxis1, Xaxis2);
                double maxIndex = Math.Max(Xaxis1, Xaxis2);
                int looper = 0;
                // The loop ends on looper, the integer step count; indx advances but does not
                // affect how many values are produced.
                for (double indx = minIndex + (m_XAxisIncrementValue); looper <= (maxIndex - minIndex); indx += (m_XAxisIncrementValue))
                {
                    // Equal positions divide by zero in floating point, so the single value
                    // returned is NaN rather than an exception.
                    double y = ((looper) * ((voltageV2 - voltageV1) / (maxIndex - minIndex))) + voltageV1;
                    allValues.Add(y);
                    ++looper;
                }
                return allValues;
            }
            catch (Exception ex)
            {
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.DEBUG, "InterpolateValueBtwn()" + ex.Message.ToString());
            }
            return null;
        }

        bool AddUI(int signalStart, double bitDuration)
        {
            return false;
        }
        /// <summary>
        /// To show the Mask Region on eye diagram, the vertex data is needed.
        /// </summary>
        public void AddMaskRegionVertexData(int maskId, double X, double Y)
        {
            // The stored vertices are turned into polygons at the next DrawEyeDiagramBitMap.
            m_MaskVertexdata.AddVertexData(maskId, X, Y);
        }

        /// <summary>
        /// Empties the vertex list and zeroes the mask matrix; returns false.
        /// </summary>
        bool ClearMask()
        {
            bool returnValue = false;

            m_ListOfMaskVertex.Clear();
            ClearMatrix(m_MaskMatrix);

            return returnValue;
        }

        /// <summary>
        /// Zeroes the hit matrix; needed between data sets because PlotEyeDiagram only adds hits.
        /// Returns false.
        /// </summary>
        public bool ClearEyeDiagram()
        {
            bool returnValue = false;

            ClearMatrix(m_EyeDiagramHitMatrix);

            return returnValue;
        }

        /// <summary>
        /// Overwrites EyeDiagram.csv under path with the mask matrix in Windows-1250 encoding. Each
        /// line holds one column index i, and every value is followed by a comma. Returns false.
        /// </summary>
        bool SaveEyeDiagram(string path)
        {
            bool returnValue = false;
            string myPath = path + "\\EyeDiagram.csv";
            using (StreamWriter outputFileStream = new StreamWriter(myPath, false, Encoding.GetEncoding("windows-1250")))
            {
                string rowData = "";
                for (int i = 0; i < m_MaskMatrix.GetLength(0); i++)
                {
                    for (int j = 0; j < m_MaskMatrix.GetLength(1); j++)
                    {
                        rowData = rowData + m_MaskMatrix[i, j].ToString() + ",";
                    }
                    outputFileStream.WriteLine(rowData);
                    rowData = "";
                }
            }
            return returnValue;
        }

    }
    /// <summary>
    /// The fields start at opposite int extremes, so any real value compares above a max field or
    /// below a min field. DrawEyeDiagramBitMap fills only the signal voltage and index fields.
    /// </summary>
    public class EyeDiagramVoltageLevelData
    {
        public int m_SignalMaxVoltageIndex = int.MinValue;
        public int m_SignalMinVoltageIndex = int.MaxValue;
        public int m_MaxVoltageIndex = int.MinValue;
        public int m_MinVoltageIndex = int.MaxValue;

        public double m_SignalMaxVoltage = int.MinValue;
        public double m_SignalMinVoltage = int.MaxValue;
        public double m_MaxVoltage = int.MinValue;
        public double m_MinVoltage = int.MaxValue;
    }
    
}
