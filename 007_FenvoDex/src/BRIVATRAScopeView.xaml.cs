/*
 * Hosts one plot lane per signal taken from the host's DisplayInfo and draws each lane's waveform,
 * bus segments and annotations into bitmaps. It offers pan, zoom-in, zoom-out, undo and FTS tools
 * plus two shared measurement markers. InstantiateObject builds the per-lane containers and state
 * arrays. ConstructInvisibleRegion then sets a lane's visible sample range, widens it by one
 * window on each side and calls PlotSignalRegion to render it onto a canvas three windows wide, of
 * which only the middle third is on screen. Most methods act on the shared CURRENT_LANE and
 * objSignal, so loops over lanes set both before each redraw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AppFrameWork;
using System.Windows.Input;
using System;

namespace FenvoDex
{
    /// <summary>
    /// Interaction logic for BRIVATRASignalView.xaml
    /// </summary>
    public partial class BRIVATRAScopeView : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Host that supplies the signal, bus and annotation lists, the display options and the
        /// debug logger. Every catch block in the class writes to it, which is why the constructor
        /// assigns it before doing anything else.
        /// </summary>
        private Host m_Host;
        /// <summary>
        /// Signal of the lane being drawn, switched by UpdateObjects. PlotSignalRegion,
        /// ResizeScales and the marker code read its data, trigger position, record length and
        /// SampleRate from here, so it has to name the same lane as CURRENT_LANE before any redraw.
        /// </summary>
        private SignalElement objSignal;
        /// <summary>
        /// Annotation segment at the same index as the current lane, assigned by UpdateObjects
        /// together with objSignal.
        /// </summary>
        private AnnotationSegment objAnnoSegment;

        /// <summary>
        /// One translucent rounded rectangle per lane, shown while a zoom-in drag is in progress.
        /// ConstructInvisibleRegion clears each canvas before a redraw and then puts this rectangle
        /// back.
        /// </summary>
        private Rectangle[] rectZoom = null;
        /// <summary>
        /// Bus fill brushes indexed by a bus element's ColorIndex. Update_ColorOnBusdiagram fills
        /// it with at least 20 entries, which stay gray unless the active module supplies a colour
        /// for that index.
        /// </summary>
        private List<Brush> BUS_COLOR;

        /// <summary>
        /// Chooses the overlay layout, where groups of signals share one horizontal band and each
        /// signal gets its own Y axis column. InstantiateObject reads it, so it is set before that
        /// call.
        /// </summary>
        public bool IsOverlayEnabled = false;
        private Units m_AxisX = Units.time_s;
        private Units m_AxisY = Units.volt_V;

        /// <summary>
        /// Group sizes for overlay mode: entry i is the number of signals sharing band i, taken in
        /// signal order. Signals and axis containers are indexed with a running counter over these
        /// entries, so the entries are expected to add up to the signal count. InstantiateObject
        /// fills the list with ones when it is empty.
        /// </summary>
        private List<int> m_OverlayList;
        /// <summary>
        /// Last valid sample index of each lane (RecordLength - 1), the upper bound that every
        /// visible and extended range is clamped to. m_SignalMinIndex holds the lower bound, which
        /// is always 0.
        /// </summary>
        private long[] m_SignalMaxIndex;
        private long[] m_SignalMinIndex;
        /// <summary>
        /// Extended sample range of each lane: the visible range widened by its own length on both
        /// sides and clamped to the record. PlotSignalRegion draws this whole range across the
        /// three-window canvas.
        /// </summary>
        private long[] m_SignalStartIndex;
        private long[] m_SignalEndIndex;
        /// <summary>
        /// Sample range of each lane that maps onto the on-screen middle third of its canvas, from
        /// canvas x = SIGNAL_WIDTH to x = 2 * SIGNAL_WIDTH.
        /// </summary>
        private long[] m_VisibleStartIndex;
        private long[] m_VisibleEndIndex;
        /// <summary>
        /// Canvas x positions where the extended range starts and ends. They are 0 and 3 *
        /// SIGNAL_WIDTH unless clamping at the record ends shortened the range on one side.
        /// </summary>
        private long[] m_StartPixel;
        private long[] m_EndPixel;

        /// <summary>
        /// SIGNAL_WIDTH is the width in pixels of the visible plot window and one third of each
        /// canvas width; overlay mode subtracts the axis column widths from it. The heights are per
        /// lane or per band and are recomputed from the grid height.
        /// </summary>
        private int SIGNAL_WIDTH = 510;
        private int SIGNAL_HEIGHT = 150;
        private int CONTAINER_WIDTH = 510;
        private int CONTAINER_HEIGHT = 150;

        /// <summary>
        /// Grab point inside the canvas that the rectTimeVolt handlers drag.
        /// </summary>
        private double m_rectTimePosX = 0;
        private double m_rectTimePosY = 0;
        /// <summary>
        /// Draggable marker handles, one pair per lane. Thumb 1 shows m_Marker1 and thumb 2 shows
        /// m_Marker2; the drag handler tells them apart by the digit in their Name.
        /// </summary>
        private Thumb[] objMarkerThumb1 = null;
        private Thumb[] objMarkerThumb2 = null;

        /// <summary>
        /// Pointer y inside a lane's move handle at mouse-down, used as the anchor for vertical
        /// lane dragging while m_IsCanvasMovable is set.
        /// </summary>
        private double m_Canvas1Position = 0;
        /// <summary>
        /// m_IsCanvasMovable is set while a lane is being dragged by its move handle;
        /// m_IsRectTimeMovable is set while a canvas is dragged by the rectTimeVolt handlers.
        /// </summary>
        private bool m_IsCanvasMovable = false;
        private bool m_IsRectTimeMovable = false;
        /// <summary>
        /// Canvas x and y at the last left mouse-down. Panning measures movement from this x and
        /// zoom-in uses it as one edge of the selection.
        /// </summary>
        private int m_MouseDownX = 0;
        private int m_MouseDownY = 0;
        private int m_CursorDownY = 0;
        private int m_CursorDownX = 0;
        private int m_ZoomLeftLimit = 0;
        private int m_ZoomRightLimit = 0;
        /// <summary>
        /// Allowed range for the canvas left margin while panning. UpdatePanBounds computes it so
        /// the canvas can slide only until one end of the drawn range reaches a window edge.
        /// </summary>
        private int m_PanLeftLimit = 0;
        private int m_PanRightLimit = 0;
        /// <summary>
        /// Set on a left mouse-down for the PAN and ZOOM_IN tools and cleared at the end of
        /// canvas1_MouseUp; they decide whether canvas1_MouseMove drags the canvas or stretches the
        /// zoom rectangle.
        /// </summary>
        private bool m_PanActivated = false;
        private bool m_ZoomActivated = false;
        /// <summary>
        /// Sample range and lane of the last waveform chunk read through ReadWaveform.
        /// PlotSignalRegion reuses that chunk when a new range of the same lane lies inside it
        /// instead of reading again; m_PrevLane starts at -1 so the first draw always reads.
        /// </summary>
        private long m_PrevStart = 0;
        private long m_PrevEnd = 0;
        private int m_PrevLane = -1;
        /// <summary>
        /// Per-lane layout: a plot container holds the optional axis container and a signal
        /// container. The signal container's bitmap background shows the grid and scales, and its
        /// canvas child shows the waveform and bus shapes.
        /// </summary>
        private StackPanel[] m_objPlotContainer = null;
        private StackPanel[] m_objSignalContainer = null;
        private StackPanel[] m_objAxisContainer = null;
        private Canvas[] m_objCanvasPlot = null;
        /// <summary>
        /// Number of lanes, equal to the signal count when InstantiateObject ran; every per-lane
        /// array is allocated with this length.
        /// </summary>
        private int NO_OF_LANES = 0;
        /// <summary>
        /// Lane that single-lane operations act on. Mouse handlers set it from the sender's Tag,
        /// and loops over all lanes assign it on every pass, leaving it at the last lane
        /// afterwards.
        /// </summary>
        public int CURRENT_LANE = 0;

        /// <summary>
        /// Tool chosen on the toolbar; canvas1_MouseDown and canvas1_MouseUp branch on it. The
        /// constructor starts with PAN.
        /// </summary>
        private SignalActivity m_CurrentActivity;
        /// <summary>
        /// Per-lane lists of UndoInfo ranges. Each ConstructInvisibleRegion call with
        /// addIntoHistory appends the new visible range, so the last entry is always the current
        /// view, the entry before it is what UNDO returns to, and the first entry is what FTS
        /// restores.
        /// </summary>
        public ArrayList[] UndoHistory;
        private Canvas canvasMarkers;
        private bool m_IsUndoActive = false;
        /// <summary>
        /// BusStartRef is copied from BusRoffset or BusLoffset when a pan ends, depending on its
        /// direction. InstantiateObject sets all three to 0.
        /// </summary>
        public int BusStartRef;
        public int BusLoffset;
        public int BusRoffset;

        /// <summary>
        /// Fixed layout sizes in pixels: the extra width the toolbar and pan container take beside
        /// the grid, the height of one legend row, and the width of one overlay Y axis column.
        /// </summary>
        private int m_BORDER_GAP = 25;
        private int m_PlotPosition = 0;
        private int m_AnnoElementHeight = 10;
        private int m_AxisY_Width = 50;

        /// <summary>
        /// Marker positions as fractional sample indices, shared by all lanes. Each lane places its
        /// thumbs from these values through its own index-to-pixel mapping.
        /// </summary>
        private double m_Marker1 = 0;
        private double m_Marker2 = 0;

        /// <summary>
        /// IsPlotIndividual makes tool actions and format changes apply to one lane only; when
        /// false every lane follows. IsSignalReq and IsBusReq select what PlotSignalRegion draws
        /// and which reference levels are used. IsMarkerReq mirrors the marker checkbox, and
        /// IsCommonAxisEnabled gives all signals of an overlay band one Y axis.
        /// </summary>
        public bool IsPlotIndividual = false;
        public bool IsSignalReq = false;
        public bool IsBusReq = false;
        public bool IsAnnotationEnabled = false;
        public bool IsMarkerReq = false;
        public bool IsCommonAxisEnabled = false;
        /// <summary>
        /// One hover label per lane showing the time, and the amplitude when over the waveform,
        /// next to the pointer.
        /// </summary>
        private Label[] m_objMarkerTimeScale = null;
        private StackPanel m_objAnnotationContainer = null;
        /// <summary>
        /// Total number of legend entries over all signals; each entry reserves m_AnnoElementHeight
        /// pixels at the bottom of the grid.
        /// </summary>
        private int m_annotationCount = 0;
        // levels
        private double m_dRefHigh = 0;
        /// <summary>
        /// Y positions inside a lane as fractions of SIGNAL_HEIGHT: m_dRefHigh is where MaxValue is
        /// drawn, m_dRefLow is where MinValue is drawn and the time axis sits, and m_dRefMid is a
        /// gray guide line. The defaults are 0.5, 0.7 and 0.9; when no bus row is shown the high
        /// level moves up to 0.1.
        /// </summary>
        private double m_dRefMid = 0;
        private double m_dRefLow = 0;
        private TextBlock[] objTxtBlkTime;
        /// <summary>
        /// Per-lane Y range used to scale overlay waveforms. DrawOverlayModeAxis rounds it to the
        /// labelled axis so the curves line up with the labels.
        /// </summary>
        private double[] m_NormY_Max;
        private double[] m_NormY_Min;

        /// <summary>
        /// Y position of annotation text inside a lane; ResizePlotCtrl sets it to 0.6 or 0.4 of
        /// SIGNAL_HEIGHT.
        /// </summary>
        private double m_dRefAnnoStartPt = 0;

        /// <summary>
        /// m_dRefBusStartRef is the top of the first bus row and m_dRefBusStartPt the top of the
        /// row being drawn, advanced by m_BusHeight + m_BusGap for each bus segment in
        /// PlotSignalRegion.
        /// </summary>
        private double m_dRefBusStartRef = 0;
        private double m_dRefBusStartPt = 0;
        /// <summary>
        /// Top of the hover labels, kept m_TimeScaleMkrPosOffset pixels above m_dRefLow whenever
        /// the levels change.
        /// </summary>
        private double m_TimeScaleMkrPosition = 0;
        private double m_TimeScaleMkrPosOffset = 10;

        /// <summary>
        /// Small coloured handle per lane in PanContainer, labelled with the signal title; dragging
        /// it moves the lane vertically.
        /// </summary>
        private StackPanel[] objStkPnlMove = null;

        /// <summary>
        /// Number format applied to every bus segment before drawing. The Numeric Format menu sets
        /// it and InstantiateObject resets it to HEXA_DECIMAL.
        /// </summary>
        private BusDisplayFormat m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
        private Cursor m_DefaultCursor = null;
        private Cursor objCursor;
        /// <summary>
        /// Set by a right-button mouse-down so the matching canvas1_MouseUp returns without running
        /// the current tool. m_MouseRightPos keeps the canvas x of that click for the Set Marker
        /// menu items and also carries the target x while a marker thumb is dragged.
        /// </summary>
        private bool m_ContextMenuSelected = false;
        private double m_MouseRightPos = 0;

        /// <summary>
        /// Bus row height, spacing between rows, and the pixel width at or below which a bus
        /// element counts as narrow and may be merged with narrow neighbours.
        /// </summary>
        private int m_BusHeight = 20;
        private int m_BusGap = 5;
        private int m_OffsetToCombineBus = 5;
        /// <summary>
        /// Screen capture panel and its WinForms host, created on the first capture click and
        /// dropped again by the panel's buttons.
        /// </summary>
        public ScreenCapture objScr = null;
        private System.Windows.Forms.Integration.WindowsFormsHost host;
        /// <summary>
        /// For each overlay band, the largest MaxValue and the smallest MinValue over its signals,
        /// filled by UpdateCommonAxis for common-axis mode.
        /// </summary>
        private double[] m_CommonAxisMin = null;
        private double[] m_CommonAxisMax = null;

        #endregion Private Variables

        #region Private and Public Properties

        public Units AxisX
        {
            get
            {
                return m_AxisX;
            }
            set
            {
                m_AxisX = value;
            }
        }

        public Units AxisY
        {
            get
            {
                return m_AxisY;
            }
            set
            {
                m_AxisY = value;
            }
        }

        /// <summary>
        /// Exposes m_OverlayList so a caller can set the overlay grouping before InstantiateObject.
        /// </summary>
        public List<int> OverlayList
        {
            get { return m_OverlayList; }
            set { m_OverlayList = value; }
        }
        #endregion Private and Public Properties

        #region Overlay functionalities

        /// <summary>
        /// Returns the top margin of a plot container in overlay mode. It finds the band of
        /// plotIndex by summing group sizes until the running total exceeds the index, then returns
        /// band * SIGNAL_HEIGHT + 5. With OverlayList {2, 1} and height 130, plots 0 and 1 get 5
        /// and plot 2 gets 135. An index past the last group gets a zero margin. Later groups
        /// reassign the same value, because colPosition stops growing after the first match.
        /// </summary>
        public Thickness GetPlotContainerThickness(int plotIndex)
        {
            Thickness ret = new Thickness(0, 0, 0, 0);
            try
            {
                int colPosition = 0;
                int iCtr = 0;
                for (int i = 0; i < OverlayList.Count; i++)
                {
                    iCtr += OverlayList[i];
                    if (plotIndex < iCtr)
                    {
                        ret = new Thickness(0, ((colPosition * SIGNAL_HEIGHT) + 5), 0, 0);
                    }
                    else
                    {
                        colPosition++;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "GetPlotContainerThickness() -> ", ex);
            }
            return ret;
        }

        /// <summary>
        /// Re-lays out the existing overlay axis containers after a resize. It subtracts one axis
        /// width per slot of the largest group from SIGNAL_WIDTH, so the caller sets SIGNAL_WIDTH
        /// to the full width first, as ResizePlotCtrl does. Band heights divide the grid, less the
        /// legend rows, among the bands. Returns false when anything throws.
        /// </summary>
        public bool ResizePlot_ForOverlayMode()
        {
            bool ret = true;
            try
            {
                int noVerticalPlot = OverlayList.Max();
                m_PlotPosition = m_AxisY_Width;

                int iCtr = 0;

                SIGNAL_WIDTH -= m_AxisY_Width * noVerticalPlot;
                // Example: a 600 pixel grid with 4 legend rows of 10 pixels and 2 bands gives (600
                // - 40) / 2 - 10 = 270 pixels per band.
                SIGNAL_HEIGHT = (int)((SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / OverlayList.Count) - 10;
                CONTAINER_HEIGHT = (int)((SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / OverlayList.Count) - 10;

                for (int i = 0; i < OverlayList.Count; i++)
                {
                    for (int j = 0; j < OverlayList[i]; j++)
                    {
                        // Axes alternate sides. Even slots stack from the left edge at half an
                        // axis width per step, and odd slots sit right of the plot. With an axis
                        // width of 50, slot 0 is at 0, slot 1 at 50 + SIGNAL_WIDTH, slot 2 at 50
                        // and slot 3 at 100 + SIGNAL_WIDTH.
                        if (j % 2 == 0)
                        {
                            this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width * j) / 2, 0, 0, 0);
                        }
                        else
                        {
                            this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width + SIGNAL_WIDTH + (m_AxisY_Width * (j / 2))), 0, 0, 0);
                        }
                        this.m_objAxisContainer[iCtr].Width = m_AxisY_Width;
                        this.m_objAxisContainer[iCtr].Height = SIGNAL_HEIGHT;

                        for (int k = 0; k < this.m_objAxisContainer[iCtr].Children.Count; k++)
                        {
                            // The first Border child is the outline that ModifyPlotWidthAndHeight
                            // added; it is found by type name and resized to the new band height.
                            if (this.m_objAxisContainer[iCtr].Children[k].GetType().Name.ToUpper().Contains("BORDER"))
                            {
                                ((Border)this.m_objAxisContainer[iCtr].Children[k]).Width = m_AxisY_Width;
                                ((Border)this.m_objAxisContainer[iCtr].Children[k]).Height = SIGNAL_HEIGHT;
                                break;
                            }
                        }
                        iCtr++;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                m_Host.WriteToDebugLogger(DebugModeType.Error, "ResizePlot_ForOverlayMode() -> ", ex);
            }
            return ret;
        }

        /// <summary>
        /// In overlay mode it narrows the plot for the axis columns, splits the grid height among
        /// the bands and creates one axis container with a coloured Border per signal.
        /// InstantiateObject calls it before building the lanes, which then add these containers,
        /// so it has to run first. When overlay is off it changes nothing.
        /// </summary>
        public bool ModifyPlotWidthAndHeight()
        {
            bool ret = true;
            try
            {
                if (IsOverlayEnabled)
                {
                    int noVerticalPlot = OverlayList.Max();
                    m_PlotPosition = m_AxisY_Width;

                    SIGNAL_WIDTH -= m_AxisY_Width * noVerticalPlot;
                    // This height uses the whole grid: a 600 pixel grid with 3 bands gives 600 / 3
                    // - 10 = 190 pixels per band.
                    SIGNAL_HEIGHT = (int)(SignalGrid.Height / OverlayList.Count) - 10;
                    CONTAINER_HEIGHT = (int)(SignalGrid.Height / OverlayList.Count) - 10;

                    int iCtr = 0;
                    // Sized by lane count and filled with a running counter over the groups, so
                    // slot iCtr belongs to signal iCtr.
                    this.m_objAxisContainer = new StackPanel[NO_OF_LANES];
                    for (int i = 0; i < OverlayList.Count; i++)
                    {
                        for (int j = 0; j < OverlayList[i]; j++)
                        {
                            this.m_objAxisContainer[iCtr] = new StackPanel();
                            if (j % 2 == 0)
                            {
                                this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width * j) / 2, 0, 0, 0);
                            }
                            else
                            {
                                this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width + SIGNAL_WIDTH + (m_AxisY_Width * (j / 2))), 0, 0, 0);
                            }

                            this.m_objAxisContainer[iCtr].HorizontalAlignment = HorizontalAlignment.Left;
                            this.m_objAxisContainer[iCtr].Width = m_AxisY_Width;
                            this.m_objAxisContainer[iCtr].Height = SIGNAL_HEIGHT;

                            Border borderAxis = new Border();
                            borderAxis.Margin = new Thickness(0, 0, 0, 0);
                            borderAxis.BorderThickness = new Thickness(1, 1, 1, 1);
                            borderAxis.Height = SIGNAL_HEIGHT;
                            borderAxis.Width = m_AxisY_Width;
                            borderAxis.CornerRadius = new CornerRadius(2);
                            // The outline takes the colour of the signal in the same slot.
                            borderAxis.BorderBrush = this.m_Host.DisplayInfo.Signals.Signals[iCtr].ForeColor;
                            this.m_objAxisContainer[iCtr].Children.Add(borderAxis);

                            iCtr++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                m_Host.WriteToDebugLogger(DebugModeType.Error, "ModifyPlotWidthAndHeight() -> ", ex);
            }
            return ret;
        }

        /// <summary>
        /// Renders the Y axis labels of every overlay signal into its axis container's background
        /// and stores the rounded per-lane range in m_NormY_Min and m_NormY_Max, which
        /// PlotSignalRegion uses to scale overlay curves onto those labels. With a common axis each
        /// band uses its UpdateCommonAxis range, and only the first signal's axis is visible and
        /// labelled. It changes the shared Helpers.NO_DECIMAL_DIGITS setting and sets it to 3 on
        /// exit.
        /// </summary>
        public bool DrawOverlayModeAxis()
        {
            bool ret = true;
            int fontSize = 11;
            // Axis labels are formatted with one decimal digit; the setting is shared with the
            // other formatting in this class.
            Helpers.NO_DECIMAL_DIGITS = 1;
            try
            {
                if (IsOverlayEnabled)
                {
                    Pen overlayPen = new Pen(Brushes.White, 0.5);
                    overlayPen.DashStyle = DashStyles.DashDotDot;
                    Typeface type = new Typeface("Arial");

                    int pos = 0;
                    double AxisY_Max = 0;
                    double AxisY_Min = 0;
                    m_NormY_Min = new double[NO_OF_LANES];
                    m_NormY_Max = new double[NO_OF_LANES];
                    for (int col = 0; col < OverlayList.Count; col++)
                    {
                        for (int row = 0; row < OverlayList[col]; row++)
                        {
                            DrawingVisual overlayAxisVisual = new DrawingVisual();
                            DrawingContext overlayAxisContext = overlayAxisVisual.RenderOpen();

                            // axis Drawing
                            if (IsCommonAxisEnabled)
                            {
                                // Every signal in the band takes the band's merged range; only row
                                // 0 keeps a visible axis so the band shows a single scale.
                                AxisY_Max = m_CommonAxisMax[col];
                                AxisY_Min = m_CommonAxisMin[col];

                                if(row == 0)
                                {
                                    this.m_objAxisContainer[pos].Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.m_objAxisContainer[pos].Visibility = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                this.m_objAxisContainer[pos].Visibility = Visibility.Visible;
                                AxisY_Max = this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.MaxValue;
                                AxisY_Min = this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.MinValue;
                            }

                            double levelStep = 1;
                            // Ranges with a minimum below 1 are rescaled to whole numbers first.
                            // The exponent digit from the minimum's scientific text gives a factor
                            // of 10^exponent, the scaled range is rounded outward to integers, and
                            // an interval is picked so ten intervals cover it. Example: min 0.005
                            // and max 0.05 give factor 1000, integers 5 to 50, span 45, interval
                            // 45 / 10 + 1 = 5, axis 5 to 55, scaled back to 0.005 to 0.055 in
                            // steps of 0.005.
                            if (AxisY_Min < 1)
                            {
                                string sTemp = AxisY_Min.ToString("#.E+0");
                                int iExponent = 0;
                                // Only the final character is parsed as a digit; if that fails the
                                // exponent stays 0 and the factor is 1.
                                int.TryParse(sTemp[sTemp.Length - 1].ToString(), out iExponent);
                                double factor = Math.Pow(10, iExponent);

                                double valMin = AxisY_Min * factor;
                                int valMin_IV = (int)Math.Floor(valMin);
                                double valMax = AxisY_Max * factor;
                                int valMax_IV = (int)Math.Ceiling(valMax);
                                double normDiff = (valMax_IV - valMin_IV);
                                int NormDiff_IV = valMax_IV - valMin_IV;

                                double iInterval = 1;
                                // For spans up to 10 the interval is a tenth of the span, so ten
                                // steps end exactly at the rounded maximum. Larger spans round up
                                // to the next unit of their decade, for example a span of 345
                                // gives (345 / 100 + 1) * 10 = 40.
                                if (normDiff <= 10)
                                {
                                    iInterval = (NormDiff_IV / 1) * 0.1;
                                }
                                else if (normDiff <= 100)
                                {
                                    iInterval = (NormDiff_IV / 10) + 1;
                                }
                                else if (normDiff <= 1000)
                                {
                                    iInterval = ((NormDiff_IV / 100) + 1) * 10;
                                }
                                else if (normDiff <= 10000)
                                {
                                    iInterval = ((NormDiff_IV / 1000) + 1) * 100;
                                }
                                else if (normDiff <= 100000)
                                {
                                    iInterval = ((NormDiff_IV / 10000) + 1) * 1000;
                                }
                                else if (normDiff <= 1000000)
                                {
                                    iInterval = ((NormDiff_IV / 100000) + 1) * 10000;
                                }
                                else if (normDiff <= 10000000)
                                {
                                    iInterval = ((NormDiff_IV / 1000000) + 1) * 100000;
                                }
                                else if (normDiff <= 100000000)
                                {
                                    iInterval = ((NormDiff_IV / 10000000) + 1) * 1000000;
                                }
                                else if (normDiff <= 1000000000)
                                {
                                    iInterval = ((NormDiff_IV / 100000000) + 1) * 10000000;
                                }
                                else
                                {
                                    // Spans above 10^9 keep an interval of 1 and are only logged.
                                    m_Host.WriteToDebugLogger(DebugModeType.Error, "DrawOverlayModeAxis() : 'dNormDiff' valu = " + normDiff.ToString());
                                }

                                // The axis always shows ten intervals from the rounded minimum, so
                                // its top can lie above the data maximum.
                                AxisY_Min = valMin_IV;
                                AxisY_Max = valMin_IV + ((iInterval) * 10);

                                m_NormY_Min[pos] = AxisY_Min * (Math.Pow(10, (-1 * iExponent)));
                                m_NormY_Max[pos] = AxisY_Max * (Math.Pow(10, (-1 * iExponent)));
                                levelStep = iInterval * (Math.Pow(10, (-1 * iExponent)));
                            }
                            else
                            {
                                // Ranges with a minimum of 1 or more use powers of ten. iUnit is
                                // the smallest of 10, 100, ... that is at least the span, the
                                // start is the minimum floored to a multiple of iUnit / 10, and
                                // iUnit is halved when the span is at most five units. Example:
                                // min 3 and max 48 give span 45, iUnit 10, start 3, halved to 5,
                                // so the axis runs from 3 to 53 in steps of 5.
                                int iTemp = (int)(AxisY_Max - AxisY_Min);
                                int iUnit = 1;
                                if (iTemp <= 100)
                                {
                                    iUnit = 10;
                                }
                                else if (iTemp <= 1000)
                                {
                                    iUnit = 100;
                                }
                                else if (iTemp <= 10000)
                                {
                                    iUnit = 1000;
                                }
                                else if (iTemp <= 100000)
                                {
                                    iUnit = 10000;
                                }
                                else if (iTemp <= 1000000)
                                {
                                    iUnit = 100000;
                                }
                                else if (iTemp <= 10000000)
                                {
                                    iUnit = 1000000;
                                }
                                else if (iTemp <= 100000000)
                                {
                                    iUnit = 10000000;
                                }
                                else if (iTemp <= 1000000000)
                                {
                                    iUnit = 100000000;
                                }
                                else if (iTemp <= 10000000000)
                                {
                                    iUnit = 1000000000;
                                }

                                int iG = ((int)Math.Floor(AxisY_Min) / (iUnit / 10)) * (iUnit / 10);
                                if (iTemp <= (5 * iUnit))
                                {
                                    iUnit = iUnit / 2;
                                }

                                m_NormY_Min[pos] = iG;
                                m_NormY_Max[pos] = iG + (iUnit * 10);
                                levelStep = iUnit;
                            }

                            fontSize = 9;

                            // Draw scale of vertical axis
                            if (IsCommonAxisEnabled)
                            {
                                // Hidden rows of a common-axis band share the first row's labels,
                                // so they draw nothing and only advance the signal counter.
                                if (row != 0)
                                {
                                    pos++;
                                    continue;
                                }
                            }

                            // Eleven labels from the bottom level upwards, one per tenth of the
                            // distance between m_dRefLow and m_dRefHigh, formatted according to
                            // the signal's Y unit; any other unit leaves the label empty.
                            for (int i = 0; i < 11; i++)
                            {
                                double iStep = m_NormY_Min[pos] + (levelStep * i);
                                string strY = "";
                                double gridY = (m_dRefLow - m_dRefHigh) / 10;

                                if (this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.Unit_AxisY == Units.time_s)
                                {
                                    strY = Helpers.FormatTime(iStep, Units.time_us);
                                }
                                else if (this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.Unit_AxisY == Units.throughput_Bps)
                                {
                                    strY = Helpers.FormatThroughput(iStep, Units.time_us);
                                }
                                else if (this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.Unit_AxisY == Units.volt_V)
                                {
                                    strY = Helpers.FormatVolt(iStep, Units.time_us);
                                }

                                Brush textColor = this.m_Host.DisplayInfo.Signals.Signals[pos].ForeColor;
                                FormattedText text = new FormattedText(strY,
                                    new System.Globalization.CultureInfo("en-US"),
                                    FlowDirection.LeftToRight, type, fontSize, textColor);

                                overlayAxisContext.DrawText(text, new Point(5, m_dRefLow - 5 - gridY * i));
                            }
                            overlayAxisContext.Close();

                            // The axis image is the container width by SIGNAL_HEIGHT at 96 dpi,
                            // the WPF device-independent unit, so one drawing unit is one pixel.
                            RenderTargetBitmap resizedImage = new RenderTargetBitmap((int)this.m_objAxisContainer[pos].Width, SIGNAL_HEIGHT, 96, 96, PixelFormats.Pbgra32);
                            resizedImage.Render(overlayAxisVisual);
                            ImageBrush brush = new ImageBrush();
                            brush.ImageSource = resizedImage;
                            this.m_objAxisContainer[pos].Background = brush;
                            pos++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                m_Host.WriteToDebugLogger(DebugModeType.Error, "DrawOverlayModeAxis() -> ", ex);
            }
            Helpers.NO_DECIMAL_DIGITS = 3;
            return ret;
        }

        /// <summary>
        /// Merges the ranges of the signals in each overlay band: row 0 seeds the band's max and
        /// min and each further row widens them. Signals are consumed in order by a running
        /// counter, so band 0 takes the first OverlayList[0] signals. Example: bands {2, 1} with
        /// signal ranges 0..5, -1..3 and 2..4 give band ranges -1..5 and 2..4.
        /// </summary>
        public void UpdateCommonAxis()
        {
            try
            {
                double maxVal = 0;
                double minVal = 0;
                int pos = 0;
                double normMin = 0;
                double normMax = 0;
                this.m_CommonAxisMax = new double[OverlayList.Count];
                this.m_CommonAxisMin = new double[OverlayList.Count];
                for (int col = 0; col < OverlayList.Count; col++)
                {
                    for (int row = 0; row < OverlayList[col]; row++)
                    {
                        if (row == 0)
                        {
                            maxVal = this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.MaxValue;
                            minVal = this.m_Host.DisplayInfo.Signals.Signals[pos].Signal.MinValue;
                        }

                        normMax = Math.Max(maxVal, m_Host.DisplayInfo.Signals.Signals[pos].Signal.MaxValue);
                        normMin = Math.Min(minVal, m_Host.DisplayInfo.Signals.Signals[pos].Signal.MinValue);

                        maxVal = normMax;
                        minVal = normMin;
                        pos++;
                    }
                    this.m_CommonAxisMax[col] = maxVal;
                    this.m_CommonAxisMin[col] = minVal;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "UpdateCommonAxis() -> ", ex);
            }
        }

        #endregion Overlay functionalities

        #region Delegates Operations and Notification Events
        #endregion Delegates Operations and Notification Events

        #region Class Instantiation/Disposing of objects

        #region Clear objects

        /// <summary>
        /// Removes the lane move handles from PanContainer and every child of SignalGrid except
        /// BorderSignalGrid, leaving the grid ready for another InstantiateObject. The per-lane
        /// arrays themselves are not reset here. Returns false when a removal throws.
        /// </summary>
        public bool DisposeObjects()
        {
            bool ret = true;
            try
            {
                if (objStkPnlMove != null)
                {
                    for (int i = 0; i < objStkPnlMove.Length; i++)
                    {
                        if (this.PanContainer.Children.Contains(objStkPnlMove[i]))
                        {
                            this.PanContainer.Children.Remove(objStkPnlMove[i]);
                        }
                    }
                }

                for (int i = 0; i < this.SignalGrid.Children.Count; i++)
                {
                    if (this.SignalGrid.Children[i] != this.BorderSignalGrid)
                    {
                        // Stepping the index back after a removal keeps the next child, which
                        // shifts into this slot, from being skipped.
                        this.SignalGrid.Children.Remove(this.SignalGrid.Children[i]);
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                m_Host.WriteToDebugLogger(DebugModeType.Error, "DisposeObjects() -> ", ex);
            }
            return ret;
        }

        #endregion Clear objects

        /// <summary>
        /// Builds the whole view for the current DisplayInfo: sizes, per-lane containers, canvases,
        /// context menu, move handles, zoom rectangles, hover labels, marker thumbs, undo lists and
        /// index bounds. It returns false when there are no signals or when anything throws.
        /// Nothing here draws waveforms; that happens when ConstructInvisibleRegion or
        /// ConstructAllInvisibleRegion runs afterwards, and the first range they record for a lane
        /// becomes what FTS restores. IsOverlayEnabled and OverlayList are read here, so they are
        /// set beforehand.
        /// </summary>
        public bool InstantiateObject(int signalWindowWidth, int signalWindowHeight)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                // Resets the cached chunk range that PlotSignalRegion compares new ranges against.
                m_PrevStart = 0;
                m_PrevEnd = 0;
                IsSignalReq = true;
                IsBusReq = true;
                IsMarkerReq = true;
                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;

                SignalGrid.ClipToBounds = true;
                PanContainer.Height = signalWindowHeight;
                // The grid gets the pan container height minus the toolbar; every lane height
                // below is derived from it.
                SignalGrid.Height = signalWindowHeight - PanToolBar.Height;                

                SIGNAL_WIDTH = signalWindowWidth;
                CONTAINER_WIDTH = signalWindowWidth;
                IsPlotIndividual = false;
                PanContainer.Width = SIGNAL_WIDTH + m_BORDER_GAP;
                PanToolBar.Width = SIGNAL_WIDTH + m_BORDER_GAP;
                SignalGrid.Width = SIGNAL_WIDTH;
                SignalGrid.Margin = new Thickness(5, 0, 0, 0);
                int i;
                BusStartRef = 0;
                BusLoffset = 0;
                BusRoffset = 0;

                // The lane count comes from the signal list, and all per-lane arrays below are
                // sized from it.
                NO_OF_LANES = m_Host.DisplayInfo.Signals.Signals.Count;
                if (NO_OF_LANES <= 0)
                {
                    m_Host.WriteToDebugLogger(DebugModeType.Error, "There is no signal information to plot");
                    return false;
                }

                if (IsOverlayEnabled)
                {
                    // With no grouping given, each signal gets a band of its own.
                    if (OverlayList.Count <= 0)
                    {
                        for (i = 0; i < NO_OF_LANES; i++)
                        {
                            OverlayList.Add(1);
                        }
                    }
                }

                m_annotationCount = 0;
                // Each legend entry of each signal reserves one 10 pixel row at the bottom of the
                // grid.
                for (int annoCtr = 0; annoCtr < NO_OF_LANES; annoCtr++)
                {
                    m_annotationCount += m_Host.DisplayInfo.Signals.Signals[annoCtr].Signal.LegendList.Count;
                }

                // The first four signals get fixed colours, overwriting ForeColor on the host's
                // signal objects; any further signals keep their own.
                if (m_Host.DisplayInfo.Signals.Signals.Count > 0) m_Host.DisplayInfo.Signals.Signals[0].ForeColor = System.Windows.Media.Brushes.Yellow;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 1) m_Host.DisplayInfo.Signals.Signals[1].ForeColor = System.Windows.Media.Brushes.MediumSpringGreen;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 2) m_Host.DisplayInfo.Signals.Signals[2].ForeColor = System.Windows.Media.Brushes.Violet;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 3) m_Host.DisplayInfo.Signals.Signals[3].ForeColor = System.Windows.Media.Brushes.DarkOrange;

                i = 0;
                objSignal = m_Host.DisplayInfo.Signals.Signals[i];
                // Lane height is the grid height minus the legend rows, split among the lanes,
                // minus 10 for spacing. Example: a 600 pixel grid, 4 legend rows and 4 lanes give
                // (600 - 40) / 4 - 10 = 130.
                SIGNAL_HEIGHT = (int)((SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / NO_OF_LANES) - 10;
                CONTAINER_HEIGHT = (int)((SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / NO_OF_LANES) - 10;

                if (IsOverlayEnabled)
                {
                    IsPlotIndividual = false;
                    // In overlay mode these replace the lane height with a band height, narrow the
                    // plot for the axis columns, create the axis containers and compute band
                    // ranges, so they run before anything is sized from SIGNAL_HEIGHT.
                    ModifyPlotWidthAndHeight();
                    UpdateCommonAxis();
                }
                else
                {
                    m_PlotPosition = 0;
                }

                // set default locations for signal and bus display
                m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                // Reference levels as fractions of the lane height: with 130 pixels the bus row
                // starts at 6.5, MaxValue is drawn at 65, the guide line at 91 and MinValue at
                // 117.
                m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                m_dRefLow = 0.9 * SIGNAL_HEIGHT;

                m_objPlotContainer = new StackPanel[NO_OF_LANES];
                m_objSignalContainer = new StackPanel[NO_OF_LANES];
                m_objCanvasPlot = new Canvas[NO_OF_LANES];

                // layout for annotations
                m_objAnnotationContainer = new StackPanel();
                m_objAnnotationContainer.Width = CONTAINER_WIDTH;
                // The legend box holds one 10 pixel row per entry plus 8 pixels, and its top
                // margin puts its bottom on the grid's bottom edge.
                m_objAnnotationContainer.Height = ((m_annotationCount) * m_AnnoElementHeight) + 8;
                m_objAnnotationContainer.Margin = new Thickness(0, SignalGrid.Height - m_objAnnotationContainer.Height, 0, 0);
                m_objAnnotationContainer.HorizontalAlignment = HorizontalAlignment.Left;
                m_objAnnotationContainer.VerticalAlignment = VerticalAlignment.Top;

                var objBorderAnno = new Border();
                objBorderAnno.BorderThickness = new Thickness(1, 1, 1, 1);
                objBorderAnno.CornerRadius = new CornerRadius(5);
                objBorderAnno.Width = CONTAINER_WIDTH;
                objBorderAnno.Height = m_objAnnotationContainer.Height;
                objBorderAnno.VerticalAlignment = VerticalAlignment.Top;
                objBorderAnno.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                objBorderAnno.Background = System.Windows.Media.Brushes.Transparent;
                objBorderAnno.BorderBrush = System.Windows.Media.Brushes.White;
                this.m_objAnnotationContainer.Children.Add(objBorderAnno);

                // Draws the legend text into the box background; it follows the sizing above
                // because the bitmap is created at the box size.
                DrawAnnotations(m_annotationCount);

                objTxtBlkTime = new TextBlock[NO_OF_LANES];
                m_objMarkerTimeScale = new Label[NO_OF_LANES];
                objMarkerThumb1 = new Thumb[NO_OF_LANES];
                objMarkerThumb2 = new Thumb[NO_OF_LANES];
                objStkPnlMove = new StackPanel[NO_OF_LANES];
                rectZoom = new Rectangle[NO_OF_LANES];
                m_SignalMaxIndex = new long[NO_OF_LANES];
                m_SignalMinIndex = new long[NO_OF_LANES];
                m_SignalStartIndex = new long[NO_OF_LANES];
                m_SignalEndIndex = new long[NO_OF_LANES];
                m_VisibleStartIndex = new long[NO_OF_LANES];
                m_VisibleEndIndex = new long[NO_OF_LANES];
                m_StartPixel = new long[NO_OF_LANES];
                m_EndPixel = new long[NO_OF_LANES];
                m_Marker1 = 0;
                m_Marker2 = 0;

                // Builds each lane from the inside out: outline and scale bitmap, canvas, context
                // menu, mouse handlers, move handle, then the zoom rectangle, hover label and
                // marker thumbs on the canvas.
                for (int h = 0; h < NO_OF_LANES; h++)
                {
                    m_objPlotContainer[h] = new StackPanel();
                    m_objSignalContainer[h] = new StackPanel();
                    if (IsOverlayEnabled)
                    {
                        // In overlay mode the axis container comes first in the vertical plot
                        // container, so the signal container is pulled up by one lane height to
                        // share the same band beside it.
                        this.m_objSignalContainer[h].Margin = new Thickness(m_PlotPosition, (-1 * SIGNAL_HEIGHT), 0, 0);
                    }
                    else
                    {
                        this.m_objSignalContainer[h].Margin = new Thickness(m_PlotPosition, 0, 0, 0);
                    }
                    this.m_objSignalContainer[h].Background = System.Windows.Media.Brushes.Transparent;
                    this.m_objSignalContainer[h].Height = SIGNAL_HEIGHT;
                    this.m_objSignalContainer[h].Width = SIGNAL_WIDTH;
                    this.m_objSignalContainer[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    this.m_objSignalContainer[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    this.m_objSignalContainer[h].Name = "SignalContainer" + h.ToString();
                    this.m_objSignalContainer[h].Tag = h;

                    if (IsOverlayEnabled)
                    {
                        this.m_objSignalContainer[h].ClipToBounds = true;
                        this.m_objPlotContainer[h].Margin = GetPlotContainerThickness(h);
                        this.m_objPlotContainer[h].ClipToBounds = true;
                    }
                    else
                    {
                        // Lanes are stacked with a 5 pixel gap: with a height of 130, lane 0
                        // starts at 5, lane 1 at 140 and lane 2 at 275.
                        this.m_objPlotContainer[h].Margin = new System.Windows.Thickness(0, (SIGNAL_HEIGHT * h) + (5 * (h + 1)), 0, 0);
                    }
                    this.m_objPlotContainer[h].Background = System.Windows.Media.Brushes.Transparent;
                    this.m_objPlotContainer[h].Height = SIGNAL_HEIGHT;
                    this.m_objPlotContainer[h].Width = CONTAINER_WIDTH;
                    this.m_objPlotContainer[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    this.m_objPlotContainer[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    this.m_objPlotContainer[h].Name = "PlotContainer" + h.ToString();
                    this.m_objPlotContainer[h].Tag = h;

                    // Adds the outline and renders the grid and scale labels into the signal
                    // container background; the signal container has to exist already.
                    DrawVerticalAndHorizontalScales(h);

                    this.m_objCanvasPlot[h] = new Canvas();
                    // The canvas is three windows wide and shifted left by one window, so its
                    // middle third lies over the signal container and the outer thirds hold the
                    // extended range that panning drags into view. The negative top margin lays it
                    // over the outline Border that precedes it in the stack panel.
                    this.m_objCanvasPlot[h].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, 0, 0);
                    this.m_objCanvasPlot[h].Background = System.Windows.Media.Brushes.Transparent;
                    this.m_objCanvasPlot[h].Height = SIGNAL_HEIGHT;
                    this.m_objCanvasPlot[h].Width = SIGNAL_WIDTH * 3;
                    this.m_objCanvasPlot[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    this.m_objCanvasPlot[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    this.m_objCanvasPlot[h].Name = "CanvasPlot" + h.ToString();
                    this.m_objCanvasPlot[h].Tag = h;

                    // A menu is built for each lane and assigned to SignalGrid on every pass, so
                    // the menu built for the last lane is the one that remains. Its handlers act
                    // on CURRENT_LANE, which a right click sets, rather than on the item Tag.
                    ContextMenu contextmenu = new ContextMenu();
                    MenuItem item = new MenuItem();
                    item.Header = "Set Marker1";
                    item.Tag = h;
                    item.Click += objMenuItemM1_Click;

                    MenuItem item1 = new MenuItem();
                    item1.Header = "Set Marker2";
                    item1.Tag = h;
                    item1.Click += objMenuItemM2_Click;

                    MenuItem item2 = new MenuItem();
                    item2.Header = "Numeric Format";
                    item2.Tag = h;

                    // The four format entries behave as exclusive choices;
                    // Update_DisplayFormat_MenuItems unchecks the siblings whenever one is
                    // clicked.
                    MenuItem item2_1 = new MenuItem();
                    item2_1.Header = "K/D Words";
                    item2_1.Tag = h;
                    item2_1.IsCheckable = true;
                    item2_1.IsChecked = false;
                    item2_1.Click += objMI_KDword_Click;
                    item2.Items.Add(item2_1);

                    MenuItem item2_2 = new MenuItem();
                    item2_2.Header = "HEXA-DECIMAL";
                    item2_2.Tag = h;
                    item2_2.IsCheckable = true;
                    item2_2.IsChecked = true;
                    item2_2.Click += objMI_HEX_Click;
                    item2.Items.Add(item2_2);

                    MenuItem item2_3 = new MenuItem();
                    item2_3.Header = "DECIMAL";
                    item2_3.Tag = h;
                    item2_3.IsCheckable = true;
                    item2_3.IsChecked = false;
                    item2_3.Click += objMI_DECI_Click;
                    item2.Items.Add(item2_3);

                    MenuItem item2_4 = new MenuItem();
                    item2_4.Header = "BINARY";
                    item2_4.Tag = h;
                    item2_4.IsCheckable = true;
                    item2_4.IsChecked = false;
                    item2_4.Click += objMI_BIN_Click;
                    item2.Items.Add(item2_4);

                    contextmenu.Items.Add(item);
                    contextmenu.Items.Add(item1);
                    contextmenu.Items.Add(item2);
                    this.SignalGrid.ContextMenu = contextmenu;

                    if (IsOverlayEnabled)
                    {
                        // Overlay mode disables the marker and format items and adds Align
                        // Default, which resets the layout through AlignPlotsIntoDefaultPosition.
                        foreach (MenuItem c in contextmenu.Items)
                        {
                            c.IsEnabled = false;
                        }

                        MenuItem item3 = new MenuItem();
                        item3.Header = "Align Default";
                        item3.Click += objMI_Align_Click;
                        contextmenu.Items.Add(item3);
                    }

                    #region Mouse events
                    // Canvas mouse events drive the tools: down starts a pan or zoom, move drags
                    // or refreshes the hover label, up applies the tool, and leave hides the
                    // labels and ends a pan.
                    this.m_objCanvasPlot[h].MouseDown += new MouseButtonEventHandler(canvas1_MouseDown);
                    this.m_objCanvasPlot[h].MouseMove += new MouseEventHandler(canvas1_MouseMove);
                    this.m_objCanvasPlot[h].MouseUp += new MouseButtonEventHandler(canvas1_MouseUp);
                    this.m_objCanvasPlot[h].MouseLeave += new MouseEventHandler(canvas1_MouseLeave);
                    this.m_objCanvasPlot[h].MouseEnter += new MouseEventHandler(WPFUC_SignalPlot_MouseEnter);
                    #endregion Mouse events

                    // plot movement
                    this.objStkPnlMove[h] = new StackPanel();
                    this.objStkPnlMove[h].Background = m_Host.DisplayInfo.Signals.Signals[h].ForeColor;
                    this.objStkPnlMove[h].Height = 12;
                    this.objStkPnlMove[h].Width = 15;
                    this.objStkPnlMove[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    this.objStkPnlMove[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    // The handle is placed level with about 45 percent of its lane's height
                    // (Height / 2.2) and offset by the grid height. BtnCVMove_MouseMove,
                    // AlignPlotsIntoDefaultPosition and ResizePlotCtrl repeat the same formula so
                    // the handle stays beside its lane.
                    this.objStkPnlMove[h].Margin = new Thickness(0,
                        this.m_objPlotContainer[h].Margin.Top + (this.m_objPlotContainer[h].Height / 2.2) - this.SignalGrid.Height, 0, 0);

                    TextBlock textBlock = new TextBlock();
                    textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    textBlock.VerticalAlignment = VerticalAlignment.Center;
                    textBlock.Text = m_Host.DisplayInfo.Signals.Signals[h].Title;
                    if (IsOverlayEnabled)
                    {
                        // Overlay handles show the signal Name instead of its Title.
                        textBlock.Text = m_Host.DisplayInfo.Signals.Signals[h].Name;
                    }
                    textBlock.Foreground = System.Windows.Media.Brushes.Black;
                    this.objStkPnlMove[h].Children.Add(textBlock);
                    this.objStkPnlMove[h].Tag = h;
                    this.objStkPnlMove[h].MouseDown += new MouseButtonEventHandler(BtnCVMove_MouseDown);
                    this.objStkPnlMove[h].MouseMove += new MouseEventHandler(BtnCVMove_MouseMove);
                    this.objStkPnlMove[h].MouseUp += new MouseButtonEventHandler(BtnCVMove_MouseUp);
                    this.objStkPnlMove[h].MouseLeave += new MouseEventHandler(BtnCVMove_MouseLeave);
                    this.PanContainer.Children.Add(objStkPnlMove[h]);

                    this.m_objSignalContainer[h].Children.Add(this.m_objCanvasPlot[h]);

                    // Child order matters here: the axis container has to precede the signal
                    // container for the negative top margin set above.
                    if (IsOverlayEnabled)
                    {
                        this.m_objPlotContainer[h].Children.Add(this.m_objAxisContainer[h]);
                    }
                    this.m_objPlotContainer[h].Children.Add(this.m_objSignalContainer[h]);
                    this.SignalGrid.Children.Add(this.m_objPlotContainer[h]);

                    // The zoom rectangle is created visible but with no width, so nothing shows
                    // until a zoom drag sets its width.
                    rectZoom[h] = new Rectangle();
                    rectZoom[h].Visibility = Visibility.Visible;
                    rectZoom[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    rectZoom[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    SolidColorBrush whiteBrush = new SolidColorBrush(Colors.White);
                    whiteBrush.Opacity = 0.4;
                    rectZoom[h].Stroke = Brushes.White;
                    rectZoom[h].Fill = whiteBrush;
                    rectZoom[h].Height = this.m_objPlotContainer[h].Height;
                    rectZoom[h].RadiusX = 10;
                    rectZoom[h].RadiusY = 10;
                    rectZoom[h].MouseUp += new MouseButtonEventHandler(rectZoom_MouseUp);
                    this.m_objCanvasPlot[h].Children.Add(rectZoom[h]);

                    // The hover label starts in the middle of the visible third and stays hidden
                    // until the pointer enters a canvas.
                    this.m_objMarkerTimeScale[h] = new Label();
                    this.m_objMarkerTimeScale[h].Name = "objMarkerThumbTime1";
                    this.m_objMarkerTimeScale[h].HorizontalAlignment = HorizontalAlignment.Left;
                    this.m_objMarkerTimeScale[h].VerticalAlignment = VerticalAlignment.Top;
                    this.m_objMarkerTimeScale[h].VerticalContentAlignment = VerticalAlignment.Center;
                    this.m_objMarkerTimeScale[h].Padding = new Thickness(0, 0, 0, 0);
                    this.m_objMarkerTimeScale[h].Margin = new Thickness(SIGNAL_WIDTH * 1.5, m_dRefLow, 0, 0);
                    this.m_objMarkerTimeScale[h].BorderBrush = Brushes.White;
                    this.m_objMarkerTimeScale[h].BorderThickness = new Thickness(1, 1, 1, 1);
                    SolidColorBrush brushTemp = new SolidColorBrush(Colors.Maroon);
                    brushTemp.Opacity = 0.6;
                    this.m_objMarkerTimeScale[h].Foreground = Brushes.White;
                    this.m_objMarkerTimeScale[h].Background = brushTemp;
                    this.m_objMarkerTimeScale[h].Tag = h;
                    this.m_objMarkerTimeScale[h].Visibility = Visibility.Hidden;
                    this.m_objCanvasPlot[h].Children.Add(this.m_objMarkerTimeScale[h]);

                    // Marker 1 starts a quarter of the way into the visible third and marker 2 in
                    // its middle; both stay hidden until markers are enabled.
                    objMarkerThumb1[h] = new Thumb();
                    objMarkerThumb1[h].Name = "objMarkerThumb1";
                    objMarkerThumb1[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    objMarkerThumb1[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    objMarkerThumb1[h].Margin = new System.Windows.Thickness(SIGNAL_WIDTH * 1.25, 0, 0, 0);
                    objMarkerThumb1[h].BorderBrush = Brushes.Transparent;
                    objMarkerThumb1[h].BorderThickness = new System.Windows.Thickness(4, 2, 2, 4);
                    objMarkerThumb1[h].Cursor = Cursors.SizeWE;
                    objMarkerThumb1[h].Width = 8;
                    objMarkerThumb1[h].Height = SIGNAL_HEIGHT;
                    objMarkerThumb1[h].Tag = h;
                    objMarkerThumb1[h].Visibility = Visibility.Hidden;
                    objMarkerThumb1[h].DragDelta += new DragDeltaEventHandler(WPFUC_SignalPlot_DragOver);
                    this.m_objCanvasPlot[h].Children.Add(objMarkerThumb1[h]);

                    objMarkerThumb2[h] = new Thumb();
                    objMarkerThumb2[h].Name = "objMarkerThumb2";
                    objMarkerThumb2[h].Background = Brushes.Maroon;
                    objMarkerThumb2[h].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    objMarkerThumb2[h].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    objMarkerThumb2[h].Margin = new System.Windows.Thickness(SIGNAL_WIDTH * 1.5, 0, 0, 0);
                    objMarkerThumb2[h].BorderBrush = Brushes.Transparent;
                    objMarkerThumb2[h].BorderThickness = new System.Windows.Thickness(4, 2, 2, 4);
                    objMarkerThumb2[h].Cursor = Cursors.SizeWE;
                    objMarkerThumb2[h].Width = 8.5;
                    objMarkerThumb2[h].Visibility = Visibility.Hidden;
                    objMarkerThumb2[h].Height = SIGNAL_HEIGHT;
                    objMarkerThumb2[h].Tag = h;
                    objMarkerThumb2[h].DragDelta += new DragDeltaEventHandler(WPFUC_SignalPlot_DragOver);
                    this.m_objCanvasPlot[h].Children.Add(objMarkerThumb2[h]);

                    if (IsOverlayEnabled)
                    {
                        objMarkerThumb1[h].Visibility = Visibility.Hidden;
                        objMarkerThumb2[h].Visibility = Visibility.Hidden;
                    }
                }

                if (IsOverlayEnabled)
                {
                    this.SignalGrid.Children.Add(this.m_objAnnotationContainer);
                }

                // One undo list per lane, empty until the first ConstructInvisibleRegion call that
                // records history.
                UndoHistory = new ArrayList[NO_OF_LANES];
                for (int arrUndo = 0; arrUndo < UndoHistory.Length; arrUndo++)
                {
                    UndoHistory[arrUndo] = new ArrayList();
                }

                // Every lane may show samples 0 to RecordLength - 1 of its own signal, and
                // ConstructInvisibleRegion clamps to these bounds.
                for (int k = 0; k < NO_OF_LANES; k++)
                {
                    m_SignalMinIndex[k] = 0;
                    m_SignalMaxIndex[k] = m_Host.DisplayInfo.Signals.Signals[k].Signal.RecordLength - 1;
                }

                // Applies the shared-lane borders and tall marker thumbs, since IsPlotIndividual
                // was cleared above.
                Toggle_Border_Visibility();
                Align_Markers();

                this.chkBoxMarker.IsChecked = false;
                this.lblMarker1.Visibility = Visibility.Hidden;
                this.lblMarker2.Visibility = Visibility.Hidden;
                this.lblMarkerDiff.Visibility = Visibility.Hidden;

                var memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_zoom.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = memoryStream;
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.EndInit();

                // Overlay mode turns off the bus and marker options and reuses the group and
                // signal checkboxes as the common-axis and plot-border toggles; CheckBox_Click and
                // CheckBox_Click_Signal check IsOverlayEnabled to handle them that way.
                if (IsOverlayEnabled)
                {
                    this.chkBoxBus.IsChecked = false;
                    this.chkBoxBus.Visibility = Visibility.Hidden;
                    this.chkBoxMarker.IsChecked = false;
                    this.chkBoxMarker.Visibility = Visibility.Hidden;
                    this.IsSignalReq = true;
                    this.IsMarkerReq = false;
                    this.IsBusReq = false;
                    this.IsPlotIndividual = false;
                }

                if (IsOverlayEnabled)
                {
                    // Needs the axis containers and, for common axes, the band ranges computed
                    // earlier in this method.
                    DrawOverlayModeAxis();
                    chkBoxGroup.Content = "Use Common Axis";
                    chkBoxSignal.Content = "Enable Plot Border";
                    chkBoxSignal.IsChecked = false;
                    EnableDisablePlotBorders(false);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "InstantiateObject() : ", ex);
                return false;
            }
            this.Cursor = tempCursor;
            return true;
        }

        /// <summary>
        /// Menu handler for Align Default, which only overlay mode adds.
        /// </summary>
        private void objMI_Align_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 AlignPlotsIntoDefaultPosition();
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMI_Align_Click() : ", ex);
            }
        }

        /// <summary>
        /// Each format handler stores its format for later bus drawing, updates the menu checks and
        /// redraws, then passes the same format to the host's DelegateWFPlotFormatChange.
        /// </summary>
        private void objMI_BIN_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.BINARY;
                MenuItem temp = (MenuItem)sender;
                Update_DisplayFormat_MenuItems(temp);
                this.m_Host.DelegateWFPlotFormatChange.Invoke(BusDisplayFormat.BINARY);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMI_BIN_Click() : ", ex);
            }
        }

        private void objMI_DECI_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.DECIMAL;
                MenuItem temp = (MenuItem)sender;
                Update_DisplayFormat_MenuItems(temp);
                this.m_Host.DelegateWFPlotFormatChange.Invoke(BusDisplayFormat.DECIMAL);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMI_BIN_Click() : ", ex);
            }
        }

        private void objMI_HEX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
                MenuItem temp = (MenuItem)sender;
                Update_DisplayFormat_MenuItems(temp);
                this.m_Host.DelegateWFPlotFormatChange.Invoke(BusDisplayFormat.HEXA_DECIMAL);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMI_BIN_Click() : ", ex);
            }
        }

        private void objMI_KDword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.KD_WORD;
                MenuItem temp = (MenuItem)sender;
                Update_DisplayFormat_MenuItems(temp);
                this.m_Host.DelegateWFPlotFormatChange.Invoke(BusDisplayFormat.KD_WORD);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMI_BIN_Click() : ", ex);
            }
        }

        /// <summary>
        /// Makes the clicked item the only checked one among its siblings in the Numeric Format
        /// submenu, then redraws so bus text uses m_DisplayFormat: only CURRENT_LANE in individual
        /// mode, every lane otherwise. Redraws use the current visible ranges and record no undo
        /// entries.
        /// </summary>
        private void Update_DisplayFormat_MenuItems(MenuItem obj)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                ItemCollection rootMenu = ((MenuItem)obj.Parent).Items;
                foreach (MenuItem item in rootMenu)
                {
                    item.IsChecked = false;
                }
                obj.IsChecked = true;

                if (IsPlotIndividual)
                {
                    ConstructInvisibleRegion(m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], false);
                }
                else
                {
                    // UpdateObjects and CURRENT_LANE are set together before each redraw, because
                    // ConstructInvisibleRegion and PlotSignalRegion read both.
                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        UpdateObjects(i);
                        CURRENT_LANE = i;
                        ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : UnCheckDisplayFormatMenuItems()->", ex);
            }
            this.Cursor = tempCursor;
            return;
        }

        /// <summary>
        /// Shows the hover label on every lane as soon as the pointer enters any canvas;
        /// canvas1_MouseLeave hides them again.
        /// </summary>
        private void WPFUC_SignalPlot_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    m_objMarkerTimeScale[i].Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot_MouseEnter() : ", ex);
            }
        }

        /// <summary>
        /// Places marker 2 at the x of the right click. If markers are off it turns them on first;
        /// enabling resets both markers and overwrites m_MouseRightPos, so the click position is
        /// saved and restored around that call.
        /// </summary>
        private void objMenuItemM2_Click(object sender, RoutedEventArgs e)
        {
            Cursor tempCusror = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                if (chkBoxMarker.IsChecked == false)
                {
                    double markerpos = m_MouseRightPos;
                    chkBoxMarker.IsChecked = true;
                    CheckBox_Click_Marker(null, null);
                    m_MouseRightPos = markerpos;
                }

                MenuItem menuitem = (MenuItem)sender;
                int tag = (int)menuitem.Tag;
                // The marker goes on CURRENT_LANE, which the right-button mouse-down set.
                Update_Marker2(CURRENT_LANE);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMenuItemM2_KeyDown() : ", ex);
            }
            this.Cursor = tempCusror;
        }

        /// <summary>
        /// Moves thumb 2 of lane iIndex to m_MouseRightPos, converts that x to a sample index
        /// through the lane's pixel span, writes the M2 and difference labels, and places thumb 2
        /// on every other lane at the same sample index.
        /// </summary>
        private void Update_Marker2(int iIndex)
        {
            Cursor tempCusror = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(m_MouseRightPos, objMarkerThumb2[iIndex].Margin.Top,
                   objMarkerThumb2[iIndex].Margin.Right, objMarkerThumb2[iIndex].Margin.Bottom);

                // Pixel to index: the fraction of the way from m_StartPixel to m_EndPixel, applied
                // to the extended sample range. Example: pixels 0..1530 for samples 0..3000 put x
                // = 765 at sample 1500.
                double ratio = (m_MouseRightPos - m_StartPixel[iIndex]) / (m_EndPixel[iIndex] - m_StartPixel[iIndex]);
                m_Marker2 = m_SignalStartIndex[iIndex] + (ratio * (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]));

                double triggerPos = this.objSignal.Signal.TriggerPosition;
                long totalWvfmPts = this.objSignal.Signal.RecordLength;
                double samplingRate = this.objSignal.Signal.SampleRate;
                // Time relative to the trigger: the trigger sample is TriggerPosition percent of
                // RecordLength, and the sample difference is multiplied by SampleRate. Example: a
                // trigger at 50 percent of 10000 samples is sample 5000, so sample 6000 with
                // SampleRate 0.000001 gives 0.001. The trigger data comes from objSignal, the
                // current lane's signal.
                double val_p2 = (m_Marker2 - triggerPos * totalWvfmPts / 100.0) * samplingRate;
                string strUnit = Helpers.FormatTime(val_p2, Units.time_us);
                // ShowPointDetailsInPlot switches the labels from formatted time to raw sample
                // indices.
                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarker2.Content = "M2 : " + m_Marker2.ToString();
                }
                else
                {
                    lblMarker2.Content = "M2 : " + strUnit;
                }

                double val_p1 = (m_Marker1 - triggerPos * totalWvfmPts / 100.0) * samplingRate;
                string strDiff = Helpers.FormatTime(val_p2 - val_p1, Units.time_us);
                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarkerDiff.Content = "△M : " + (m_Marker2 - m_Marker1).ToString();
                }
                else
                {
                    lblMarkerDiff.Content = "△M : " + strDiff;
                }

                // align other markers
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    if (i == iIndex)
                        continue;

                    // A lane whose extended range contains the marker gets the thumb at the mapped
                    // x; otherwise the thumb is parked at x = -1, left of the drawn content. The
                    // other margins are copied from thumb 1, which Align_Markers lays out the same
                    // way as thumb 2.
                    if (m_Marker2 >= m_SignalStartIndex[i] && m_Marker2 <= m_SignalEndIndex[i])
                    {
                        ratio = (m_Marker2 - m_SignalStartIndex[i]) / (m_SignalEndIndex[i] - m_SignalStartIndex[i]);
                        double posX = ratio * (m_EndPixel[i] - m_StartPixel[i]);
                        objMarkerThumb2[i].Margin = new System.Windows.Thickness(posX + m_StartPixel[i], objMarkerThumb1[i].Margin.Top,
                            objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                    }
                    else
                    {
                        objMarkerThumb2[i].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[i].Margin.Top,
                           objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : Update_Marker2() -> ", ex);
            }
            this.Cursor = tempCusror;
        }

        /// <summary>
        /// Same as objMenuItemM2_Click but for marker 1, and without the wait cursor.
        /// </summary>
        private void objMenuItemM1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chkBoxMarker.IsChecked == false)
                {
                    double markerpos = m_MouseRightPos;
                    chkBoxMarker.IsChecked = true;
                    CheckBox_Click_Marker(null, null);
                    m_MouseRightPos = markerpos;
                }

                MenuItem menuitem = (MenuItem)sender;
                int tag = (int)menuitem.Tag;
                Update_Marker1(CURRENT_LANE);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "objMenuItemM1_KeyDown() : ", ex);
            }
        }

        /// <summary>
        /// Mirror of Update_Marker2 for marker 1: moves thumb 1 of lane iIndex, derives m_Marker1
        /// from the x, refreshes the M1 and difference labels, and aligns thumb 1 on the other
        /// lanes. The difference shown is always marker 2 minus marker 1.
        /// </summary>
        private void Update_Marker1(int iIndex)
        {
            try
            {
                objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(m_MouseRightPos, objMarkerThumb1[iIndex].Margin.Top,
                       objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);

                double ratio = (m_MouseRightPos - m_StartPixel[iIndex]) / (m_EndPixel[iIndex] - m_StartPixel[iIndex]);
                m_Marker1 = m_SignalStartIndex[iIndex] + (ratio * (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]));

                double triggerPos = this.objSignal.Signal.TriggerPosition;
                long totalWvfmPts = this.objSignal.Signal.RecordLength;
                double samplingRate = this.objSignal.Signal.SampleRate;

                double val_p1 = (m_Marker1 - triggerPos * totalWvfmPts / 100.0) * samplingRate;
                string strUnit = Helpers.FormatTime(val_p1, Units.time_us);

                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarker1.Content = "M1 : " + m_Marker1.ToString();
                }
                else
                {
                    lblMarker1.Content = "M1 : " + strUnit;
                }

                double val_p2 = (m_Marker2 - triggerPos * totalWvfmPts / 100.0) * samplingRate;
                string strDiff = Helpers.FormatTime(val_p2 - val_p1, Units.time_us);
                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarkerDiff.Content = "△M : " + (m_Marker2 - m_Marker1).ToString();
                }
                else
                {
                    lblMarkerDiff.Content = "△M : " + strDiff;
                }

                // align other markers
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    if (i == iIndex)
                        continue;

                    if (m_Marker1 >= m_SignalStartIndex[i] && m_Marker1 <= m_SignalEndIndex[i])
                    {
                        ratio = (m_Marker1 - m_SignalStartIndex[i]) / (m_SignalEndIndex[i] - m_SignalStartIndex[i]);
                        double posX = ratio * (m_EndPixel[i] - m_StartPixel[i]);
                        objMarkerThumb1[i].Margin = new System.Windows.Thickness(posX + m_StartPixel[i], objMarkerThumb1[i].Margin.Top,
                                objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                    }
                    else
                    {
                        objMarkerThumb1[i].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[i].Margin.Top,
                           objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : Update_Marker1() -> ", ex);
            }
        }

        /// <summary>
        /// Handles a drag of either marker thumb. The new x is the thumb's left margin plus the
        /// drag delta, passed through m_MouseRightPos to the matching Update_Marker method for the
        /// thumb's lane. Names are tested for "1" before "2", and only thumb 1's Name contains a 1.
        /// </summary>
        private void WPFUC_SignalPlot_DragOver(object sender, DragDeltaEventArgs e)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                Thumb draggedThumb = (Thumb)sender;
                int indexCurrPlot = (int)draggedThumb.Tag;

                m_MouseRightPos = draggedThumb.Margin.Left + e.HorizontalChange;
                if (draggedThumb.Name.Contains("1"))
                {
                    Update_Marker1(indexCurrPlot);
                }
                else if (draggedThumb.Name.Contains("2"))
                {
                    Update_Marker2(indexCurrPlot);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot_DragOver() : ", ex);
            }
            this.Cursor = tempCursor;
        }

        /// <summary>
        /// Renders the lane's grid bitmap with ResizeScales and then adds an outline in the
        /// signal's colour to the signal container. Returns false if building the outline throws;
        /// ResizeScales logs its own errors.
        /// </summary>
        public bool DrawVerticalAndHorizontalScales(int index)
        {
            try
            {
                var objBorder = new Border();
                objBorder.BorderThickness = new Thickness(2, 2, 2, 2);
                objBorder.CornerRadius = new CornerRadius(6);
                objBorder.Width = SIGNAL_WIDTH;
                objBorder.Height = SIGNAL_HEIGHT;
                objBorder.VerticalAlignment = VerticalAlignment.Top;
                objBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                objBorder.Background = System.Windows.Media.Brushes.Transparent;
                objBorder.BorderBrush = this.m_Host.DisplayInfo.Signals.Signals[index].ForeColor;
                ResizeScales(index);
                this.m_objSignalContainer[index].Children.Add(objBorder);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "DrawVerticalAndHorizontalScales() : ", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Renders a lane's static background: a dashed grid between m_dRefHigh and m_dRefLow, a
        /// gray guide at m_dRefMid, Vmax/Vmin and caption text, vertical grid lines, a time axis
        /// with ticks at m_dRefLow, and start and end time labels. Time labels use CURRENT_LANE's
        /// visible range and objSignal's trigger data rather than index, so callers select the lane
        /// first. Helpers.NO_DECIMAL_DIGITS is left at 4.
        /// </summary>
        public void ResizeScales(int index)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            int fontSize = 11;
            try
            {
                DrawingVisual objSignalVisual = new DrawingVisual();
                DrawingContext objGraphicContext = objSignalVisual.RenderOpen();
                Pen overlayPen = new Pen(Brushes.White, 0.5);
                overlayPen.DashStyle = DashStyles.DashDotDot;

                Typeface type = new Typeface("Arial");
                // signal horizontal line
                if (IsSignalReq)
                {

                    // The top line plus nine inner lines divide the band from m_dRefHigh to
                    // m_dRefLow into ten steps; the bottom edge is the solid gray axis line drawn
                    // further down.
                    objGraphicContext.DrawLine(overlayPen, new Point(0, m_dRefHigh), new Point(SIGNAL_WIDTH, m_dRefHigh));
                    for (int i = 1; i < 10; i++)
                    {
                        objGraphicContext.DrawLine(overlayPen, new Point(0, m_dRefHigh + (((m_dRefLow - m_dRefHigh) / 10) * i)), new Point(SIGNAL_WIDTH, m_dRefHigh + (((m_dRefLow - m_dRefHigh) / 10) * i)));
                    }

                    objGraphicContext.DrawLine(new Pen(Brushes.Gray, 0.5), new Point(0, m_dRefMid), new Point(SIGNAL_WIDTH, m_dRefMid));

                    // Texts
                    if (objSignal != null)
                    {                        
                        double AxisY_Max = this.m_Host.DisplayInfo.Signals.Signals[index].Signal.MaxValue;
                        double AxisY_Min = this.m_Host.DisplayInfo.Signals.Signals[index].Signal.MinValue;

                        // Voltage labels use four decimal digits; afterwards the setting is raised
                        // to 6, and the method resets it to 4 when it ends.
                        Helpers.NO_DECIMAL_DIGITS = 4;
                        string strMaxVal = "Vmax: " + Helpers.FormatVolt(AxisY_Max, Units.time_us);
                        string strMinVal = "Vmin: " + Helpers.FormatVolt(AxisY_Min, Units.time_us);
                        
                        if (!IsOverlayEnabled)
                        {
                            FormattedText textMax = new FormattedText(strMaxVal,
                                new System.Globalization.CultureInfo("en-US"),
                                FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                            objGraphicContext.DrawText(textMax, new Point(10, m_dRefHigh));

                            FormattedText textMin = new FormattedText(strMinVal,
                                new System.Globalization.CultureInfo("en-US"),
                                FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                            objGraphicContext.DrawText(textMin, new Point(10, m_dRefLow - 12));
                        }

                        // A caption, when the host gives one, is drawn a third of the way across
                        // the lane.
                        if (m_Host.DisplayInfo.Signals.Signals[index].Caption != "")
                        {                            
                            FormattedText text = new FormattedText(m_Host.DisplayInfo.Signals.Signals[index].Caption,
                                new System.Globalization.CultureInfo("en-US"),
                                FlowDirection.LeftToRight, type, 11, Brushes.White);
                            objGraphicContext.DrawText(text, new Point(m_objSignalContainer[index].Width / 3, m_dRefHigh));
                        }
                        Helpers.NO_DECIMAL_DIGITS = 6;
                    }

                    // Eleven vertical grid lines, one at every tenth of the width including both
                    // edges, drawn only when the waveform is shown.
                    for (int i = 0; i < 11; i++)
                    {
                        double gridX = (SIGNAL_WIDTH / 10.0) * i;
                        objGraphicContext.DrawLine(overlayPen,
                            new Point(gridX, m_dRefHigh),
                            new Point(gridX, m_dRefLow));
                    }
                }

                objGraphicContext.DrawLine(new Pen(Brushes.Gray, 1), new Point(0, m_dRefLow), new Point(SIGNAL_WIDTH, m_dRefLow));

                // Tick marks below the time axis at every tenth of the width, drawn even when the
                // waveform is hidden.
                for (int i = 1; i < 11; i++)
                {
                    double gridX = (SIGNAL_WIDTH / 10.0) * i;
                    objGraphicContext.DrawLine(new Pen(Brushes.Gray, 1),
                        new Point(gridX, m_dRefLow),
                        new Point(gridX, m_dRefLow + 12));
                }

                double dTriggerPos = objSignal.Signal.TriggerPosition;
                long lRecordLength = objSignal.Signal.RecordLength;
                double samplingRate = objSignal.Signal.SampleRate;
                // Converts the visible sample range to time relative to the trigger. Example:
                // 10000 samples with the trigger at 50 percent and SampleRate 0.000001 put the
                // trigger at 0.005, so visible samples 4000..6000 span -0.001 to 0.001.
                double valueAtTriggerPosition = lRecordLength * dTriggerPos * (1 / 100.0) * samplingRate;
                double startValue = (m_VisibleStartIndex[CURRENT_LANE] * samplingRate) - valueAtTriggerPosition;
                double endValue = (m_VisibleEndIndex[CURRENT_LANE] * samplingRate) - valueAtTriggerPosition;
                string strStartValue = Helpers.FormatTime(startValue, Units.time_us);
                string strEndValue = Helpers.FormatTime(endValue, Units.time_us);

                if (!IsOverlayEnabled)
                {
                    FormattedText textStart = new FormattedText(strStartValue,
                        new System.Globalization.CultureInfo("en-us"),
                        FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                    objGraphicContext.DrawText(textStart, new Point(10, m_dRefLow));

                    FormattedText textEnd = new FormattedText(strEndValue,
                        new System.Globalization.CultureInfo("en-us"),
                        FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                    objGraphicContext.DrawText(textEnd, new Point(m_objSignalContainer[index].Width - textEnd.Width - 10, m_dRefLow));
                }
                else
                {
                    // Overlay mode labels all ten ticks: the span is rounded down to whole units
                    // and divided by ten, so start 0 and end 999 give a span of 1000 and labels 0,
                    // 100, ..., 900. Spans under 10 get only the start and end labels, as
                    // integers.
                    double dTemp = endValue - startValue + 1;
                    double dInterval = (int)dTemp / 10.0;
                    if (dTemp >= 10)
                    {
                        Helpers.NO_DECIMAL_DIGITS = 1;
                        dInterval = (int)(dInterval);
                    }
                    else
                        Helpers.NO_DECIMAL_DIGITS = 2;

                    int iTickGap = (int)(m_objSignalContainer[index].Width / 10);
                    if (dTemp < 10)
                    {
                        Helpers.NO_DECIMAL_DIGITS = 0;
                        string strText = ((int)startValue).ToString();
                        FormattedText text0 = new FormattedText(strText,
                            new System.Globalization.CultureInfo("en-us"),
                            FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                        objGraphicContext.DrawText(text0, new Point(2, m_dRefLow));

                        strText = ((int)endValue).ToString();
                        FormattedText text9 = new FormattedText(strText,
                            new System.Globalization.CultureInfo("en-us"),
                            FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                        objGraphicContext.DrawText(text9, new Point((iTickGap * 9) + 2, m_dRefLow));
                    }
                    else
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            string strText = Helpers.FormatNumber(startValue + dInterval * i, Units.time_us).ToString();
                            FormattedText text = new FormattedText(strText,
                            new System.Globalization.CultureInfo("en-us"),
                            FlowDirection.LeftToRight, type, fontSize, Brushes.White);
                            objGraphicContext.DrawText(text, new Point(iTickGap * i + 2, m_dRefLow));
                        }
                    }
                }
                objGraphicContext.Close();

                // The bitmap is one lane in size at 96 dpi, so drawing units map one to one onto
                // pixels.
                RenderTargetBitmap resizedImage = new RenderTargetBitmap(SIGNAL_WIDTH, SIGNAL_HEIGHT, 96, 96, PixelFormats.Pbgra32);
                resizedImage.Render(objSignalVisual);
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = resizedImage;
                m_objSignalContainer[index].Background = brush;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "ResizeScales() : ", ex);
            }
            Helpers.NO_DECIMAL_DIGITS = 4;
            this.Cursor = tempCursor;
        }

        /// <summary>
        /// Renders the legend entries of all signals into the legend box background. Each entry
        /// except a signal's last two goes in the left column at x = 5, one 10 pixel row apiece,
        /// with the row counter carried over from signal to signal. A signal's last two entries
        /// restart at row 0 in a right column placed from the widest entry name. Example: four
        /// entries put the first two on rows 0 and 1 on the left and the last two on rows 0 and 1
        /// on the right.
        /// </summary>
        public void DrawAnnotations(int annoCount)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            int  fontSize = 11;
            try
            {
                DrawingVisual objSignalVisual = new DrawingVisual();
                DrawingContext objGraphicContext = objSignalVisual.RenderOpen();
                Pen overlayPen = new Pen(Brushes.White, 0.5);
                overlayPen.DashStyle = DashStyles.DashDotDot;
                Typeface type = new Typeface("Arial");

                // Annotation drawing
                int ctr = 0;
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    List<Legends> legendList = this.m_Host.DisplayInfo.Signals.Signals[i].Signal.LegendList;
                    int widthCtr = 0;
                    int xAxisComponentWidth = 5;
                    // The first pass only measures the widest entry name, which decides where the
                    // right column goes.
                    for (int j = 0; j < legendList.Count; j++)
                    {
                        string strTitle = legendList[j].Name;
                        FormattedText titleText = new FormattedText(strTitle,
                            new System.Globalization.CultureInfo("en-US"),
                            FlowDirection.LeftToRight, type, fontSize,
                            new SolidColorBrush(Color.FromArgb(legendList[j].Color.A, legendList[j].Color.R, legendList[j].Color.G, legendList[j].Color.B)));

                        if (widthCtr < titleText.Width)
                            widthCtr = (int)titleText.Width;
                    }

                    for (int j = 0; j < legendList.Count; j++)
                    {
                        string strValue = legendList[j].Name;
                        if (j < legendList.Count - 2)
                        {
                            xAxisComponentWidth = 5;
                        }
                        else
                        {
                            // Right column x is the box width less the widest name less 125: a 500
                            // pixel box and a 60 pixel name give 315.
                            xAxisComponentWidth = (int)(m_objAnnotationContainer.Width - widthCtr);
                            xAxisComponentWidth -= 125;
                        }

                        // A non-empty value is appended after the name as "name : value".
                        if (legendList[j].Value != "")
                            strValue = strValue + " : " + legendList[j].Value;

                        if (j == legendList.Count - 2)
                        {
                            ctr = 0;
                        }

                        FormattedText text = new FormattedText(strValue,
                            new System.Globalization.CultureInfo("en-US"),
                            FlowDirection.LeftToRight, type, fontSize,
                            new SolidColorBrush(Color.FromArgb(legendList[j].Color.A, legendList[j].Color.R, legendList[j].Color.G, legendList[j].Color.B)));

                        objGraphicContext.DrawText(text, new Point(xAxisComponentWidth, (ctr * m_AnnoElementHeight) + 5));
                        ctr++;
                    }
                }

                objGraphicContext.Close();

                RenderTargetBitmap resizedImage = new RenderTargetBitmap((int)m_objAnnotationContainer.Width, (int)m_objAnnotationContainer.Height, 96, 96, PixelFormats.Pbgra32);
                resizedImage.Render(objSignalVisual);
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = resizedImage;
                m_objAnnotationContainer.Background = brush;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "DrawAnnotations() : ", ex);
            }
            this.Cursor = tempCursor;
        }

        /// <summary>
        /// Selects the signal and annotation segment of lane iIndex into objSignal and
        /// objAnnoSegment. Returns false if either list is too short for the index; when only the
        /// annotation list is short, the signal has already been switched. Callers pair it with
        /// setting CURRENT_LANE to the same index.
        /// </summary>
        public bool UpdateObjects(int iIndex)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                if (m_Host.DisplayInfo.Signals.Signals.Count > iIndex)
                {
                    objSignal = m_Host.DisplayInfo.Signals.Signals[iIndex];
                }
                else
                {
                    this.Cursor = tempCursor;
                    return false;
                }

                if (m_Host.DisplayInfo.Annotation.AnnotationSegment.Count > iIndex)
                {
                    objAnnoSegment = m_Host.DisplayInfo.Annotation.AnnotationSegment[iIndex];
                }
                else
                {
                    this.Cursor = tempCursor;
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "UpdateObjects() : ", ex);
                this.Cursor = tempCursor;
                return false;
            }
            this.Cursor = tempCursor;
            return true;
        }

        #endregion Class Instantiation/Disposing of objects

        #region Overriden Properties
        #endregion Overriden Properties

        #region Constructors

        /// <summary>
        /// Stores the host, loads the XAML layout, sets non-overlay defaults with an empty
        /// OverlayList, builds the bus colour table, wires the toolbar buttons and gives each
        /// button an image. Lanes are not built until InstantiateObject.
        /// </summary>
        public BRIVATRAScopeView(Host host)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                m_Host = host;
                InitializeComponent();

                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
                IsOverlayEnabled = false;
                this.IsAnnotationEnabled = false;
                IsCommonAxisEnabled = false;
                m_OverlayList = new List<int>();
                
                // Needs m_Host to read the module colours, so it follows the assignment above.
                Update_ColorOnBusdiagram();

                BtnPan.Click += new RoutedEventHandler(BtnPan_Click);
                BtnZoomIn.Click += new RoutedEventHandler(BtnZoomIn_Click);
                BtnZoomOut.Click += new RoutedEventHandler(BtnZoomOut_Click);
                BtnUndo.Click += new RoutedEventHandler(BtnUndo_Click);
                BtnFTS.Click += new RoutedEventHandler(BtnFTS_Click);
                BtnMove.Click += new RoutedEventHandler(BtnMove_Click);
                BtnScreenCapture.Click += new RoutedEventHandler(BtnScrnCap_Click);
                m_IsCanvasMovable = false;
                m_CurrentActivity = SignalActivity.PAN;

                // Each toolbar image is a resource bitmap saved as PNG into a memory stream and
                // decoded into a WPF BitmapImage; the same steps repeat for every button.
                var memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_icon_hand.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageHand = new BitmapImage();
                imageHand.BeginInit();
                imageHand.StreamSource = memoryStream;
                imageHand.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageHand.EndInit();
                Image objImgHand = new Image();
                objImgHand.Source = imageHand;
                this.BtnPan.Content = objImgHand;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_zoom.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageZoom = new BitmapImage();
                imageZoom.BeginInit();
                imageZoom.StreamSource = memoryStream;
                imageZoom.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageZoom.EndInit();
                Image objZoom = new Image();
                objZoom.Source = imageZoom;
                this.BtnZoomIn.Content = objZoom;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_zoom_out.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageZoomOut = new BitmapImage();
                imageZoomOut.BeginInit();
                imageZoomOut.StreamSource = memoryStream;
                imageZoomOut.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageZoomOut.EndInit();
                Image objZoomOut = new Image();
                objZoomOut.Source = imageZoomOut;
                this.BtnZoomOut.Content = objZoomOut;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_undo.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageUndo = new BitmapImage();
                imageUndo.BeginInit();
                imageUndo.StreamSource = memoryStream;
                imageUndo.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageUndo.EndInit();
                Image objUndo = new Image();
                objUndo.Source = imageUndo;
                this.BtnUndo.Content = objUndo;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_fts.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageFTS = new BitmapImage();
                imageFTS.BeginInit();
                imageFTS.StreamSource = memoryStream;
                imageFTS.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageFTS.EndInit();
                Image objFts = new Image();
                objFts.Source = imageFTS;
                this.BtnFTS.Content = objFts;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.WPF_move.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageMove = new BitmapImage();
                imageMove.BeginInit();
                imageMove.StreamSource = memoryStream;
                imageMove.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageMove.EndInit();
                Image objMove = new Image();
                objMove.Source = imageMove;
                this.BtnMove.Content = objMove;

                memoryStream = new System.IO.MemoryStream();
                Properties.Resources.Camera.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                var imageCamera = new BitmapImage();
                imageCamera.BeginInit();
                imageCamera.StreamSource = memoryStream;
                imageCamera.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                imageCamera.EndInit();
                Image objCamera = new Image();
                objCamera.Source = imageCamera;
                this.BtnScreenCapture.Content = objCamera;

                memoryStream = new System.IO.MemoryStream();                
                // The hand cursor matches the PAN tool selected above.
                m_DefaultCursor = Cursors.Hand;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot() : ", ex);
            }
            this.Cursor = tempCursor;
        }

        #endregion Constructors

        /// <summary>
        /// Fills BUS_COLOR with 20 grays, extends it with more grays to the length of the active
        /// module's colour list, then replaces the first entries with those colours converted to
        /// WPF brushes. Example: 25 module colours give 25 coloured entries, while 3 give 3
        /// coloured entries followed by 17 grays. Without a host only the grays remain.
        /// </summary>
        private void Update_ColorOnBusdiagram()
        {
            try
            {
                BUS_COLOR = new List<Brush>();
                for (int i = 0; i < 20; i++)
                {
                    BUS_COLOR.Add(Brushes.Gray);
                }
                if(m_Host == null)
                {
                    return;
                }
                List<System.Drawing.Color> busdiagramColor = m_Host.ModuleManager.ActiveModule.UpdateBusdiagramColor();
                int busColorSize = busdiagramColor.Count;
                for (int i = 20; i < busColorSize; i++)
                {
                    BUS_COLOR.Add(Brushes.Gray);
                }

                for (int i = 0; i < busdiagramColor.Count; i++)
                {
                    BUS_COLOR[i] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        busdiagramColor[i].A,
                        busdiagramColor[i].R,
                        busdiagramColor[i].G,
                        busdiagramColor[i].B));
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "HostApplication : Update_ColorOnBusdiagram()->", ex);
            }
        }

        /// <summary>
        /// Loads the cursor file for the given tool from the Cursors folder under the host's
        /// TempFilePath into m_DefaultCursor. It falls back to the arrow when the file is missing,
        /// when the tool has no file name here, or when loading throws. Callers then assign
        /// m_DefaultCursor to SignalGrid.
        /// </summary>
        public void SetCursor(SignalActivity obj)
        {
            try
            {
                string cursorHand = "WPF_C_hand.cur";
                string cursorZoomIn = "WPF_C_zoom_in.cur";
                string cursorZoomOut = "WPF_C_zoom_out.cur";
                string cursorUndo = "WPF_C_undo.cur";
                string cursorFTS = "WPF_C_fts.cur";
                string cursorName = "";
                if (obj == SignalActivity.FTS)
                {
                    cursorName = cursorFTS;
                }
                else if (obj == SignalActivity.PAN)
                {
                    cursorName = cursorHand;
                }
                else if (obj == SignalActivity.UNDO)
                {
                    cursorName = cursorUndo;
                }
                else if (obj == SignalActivity.ZOOM_IN)
                {
                    cursorName = cursorZoomIn;
                }
                else if (obj == SignalActivity.ZOOM_OUT)
                {
                    cursorName = cursorZoomOut;
                }

                if (System.IO.File.Exists(m_Host.TempFilePath + "Cursors\\" + cursorName))
                {
                    m_DefaultCursor = new Cursor(m_Host.TempFilePath + "Cursors\\" + cursorName);
                }
                else
                {
                    m_DefaultCursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                m_DefaultCursor = Cursors.Arrow;
                m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot : SetCursor() -> ", ex);
            }
        }

        #region Event Handlers
        #region Mouse events for rectangle and canvas - user controls
        private void rectZoom_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "rectZoom_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// Leaving or releasing the canvas ends the drag started by rectTimeVolt_MouseDown.
        /// </summary>
        private void rectTimeVolt_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                m_IsRectTimeMovable = false;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "rectTimeVolt_MouseLeave() : ", ex);
            }
        }

        private void rectTimeVolt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                m_IsRectTimeMovable = false;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "rectTimeVolt_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// Drags the sender canvas by the pointer's movement from the point grabbed at mouse-down,
        /// clamping it inside SignalGrid first horizontally and then vertically.
        /// </summary>
        private void rectTimeVolt_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.m_IsRectTimeMovable)
                {
                    Canvas objDrag = (Canvas)sender;
                    // GetPosition is relative to the canvas being moved, so the difference from
                    // the grab point is the movement since the previous update.
                    double newLeft = objDrag.Margin.Left + (e.GetPosition((Canvas)sender).X - this.m_rectTimePosX);
                    double maxLeft = this.SignalGrid.Width - objDrag.Width;
                    double maxTop = this.SignalGrid.Height - objDrag.Height;
                    if (newLeft <= 0)
                    {
                        newLeft = 0;
                    }
                    if (newLeft >= maxLeft)
                    {
                        newLeft = maxLeft;
                    }

                    objDrag.Margin = new System.Windows.Thickness(newLeft, objDrag.Margin.Top, objDrag.Margin.Right, objDrag.Margin.Bottom);

                    double newTop = objDrag.Margin.Top + (e.GetPosition((Canvas)sender).Y - this.m_rectTimePosY);
                    if (newTop <= 0)
                    {
                        newTop = 0;
                    }
                    if (newTop >= maxTop)
                    {
                        newTop = maxTop;
                    }

                    objDrag.Margin = new System.Windows.Thickness(objDrag.Margin.Left, newTop, objDrag.Margin.Right, objDrag.Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "rectTimeVolt_MouseMove() : ", ex);
            }
        }

        private void rectTimeVolt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.m_IsRectTimeMovable = true;
                this.m_rectTimePosX = e.GetPosition((Canvas)sender).X;
                this.m_rectTimePosY = e.GetPosition((Canvas)sender).Y;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "rectTimeVolt_MouseDown() : ", ex);
            }
        }
        #endregion Mouse events for rectangle and canvas - user controls

        #region Pan functionalities
        /// <summary>
        /// Leaving or releasing the handle ends the lane drag.
        /// </summary>
        private void BtnCVMove_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                this.m_IsCanvasMovable = false;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot_MouseUp() : ", ex);
            }
        }

        private void BtnCVMove_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.m_IsCanvasMovable = false;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "WPFUC_SignalPlot_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// Moves CURRENT_LANE's plot container vertically by the pointer's offset from the grab
        /// point, clamped between the grid top and the position where its bottom meets the grid
        /// bottom, and keeps the handle level with it. Example: a 600 pixel grid and a 130 pixel
        /// lane allow tops from 0 to 470.
        /// </summary>
        private void BtnCVMove_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.m_IsCanvasMovable)
                {
                    double newMargin = this.m_objPlotContainer[CURRENT_LANE].Margin.Top + (e.GetPosition((StackPanel)sender).Y - m_Canvas1Position);
                    if (newMargin <= 0)
                    {
                        newMargin = 0;
                    }
                    if (newMargin >= this.SignalGrid.Height - this.m_objPlotContainer[CURRENT_LANE].Height)
                    {
                        newMargin = this.SignalGrid.Height - this.m_objPlotContainer[CURRENT_LANE].Height;
                    }

                    this.m_objPlotContainer[CURRENT_LANE].Margin = new Thickness(this.m_objPlotContainer[CURRENT_LANE].Margin.Left, newMargin,
                        this.m_objPlotContainer[CURRENT_LANE].Margin.Right, this.m_objPlotContainer[CURRENT_LANE].Margin.Bottom);
                    this.objStkPnlMove[CURRENT_LANE].Margin = new Thickness(this.objStkPnlMove[CURRENT_LANE].Margin.Left,
                        this.m_objPlotContainer[CURRENT_LANE].Margin.Top + (this.m_objPlotContainer[CURRENT_LANE].Height / 2.2) - this.SignalGrid.Height,
                        this.objStkPnlMove[CURRENT_LANE].Margin.Right, this.objStkPnlMove[CURRENT_LANE].Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnMove1_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// Selects the handle's lane and records the grab point inside the handle.
        /// </summary>
        private void BtnCVMove_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURRENT_LANE = (int)((StackPanel)sender).Tag;
                HighlightSelectedPlot();
                this.m_IsCanvasMovable = true;
                this.m_Canvas1Position = e.GetPosition((StackPanel)sender).Y;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnMove1_MouseDown() : ", ex);
            }
        }

        /// <summary>
        /// Highlights Move, which has no SignalActivity of its own, so canvas clicks keep using the
        /// previous activity; only the grid cursor changes to a cross.
        /// </summary>
        private void BtnMove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                SignalGrid.Cursor = Cursors.Cross;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnMove_Click() : ", ex);
            }
        }

        /// <summary>
        /// Selects FTS and applies it at once through canvas1_MouseUp with no event data, which the
        /// FTS, UNDO and ZOOM_OUT branches do not read. The view of CURRENT_LANE, or of every lane
        /// in shared mode, returns to its first history entry.
        /// </summary>
        private void BtnFTS_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.FTS;
                SetCursor(m_CurrentActivity);

                SignalGrid.Cursor = m_DefaultCursor;

                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnFTS_Click() : ", ex);
            }
        }

        /// <summary>
        /// Selects UNDO and applies one undo step straight away; later canvas clicks repeat it
        /// through canvas1_MouseUp while UNDO stays selected.
        /// </summary>
        private void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.UNDO;
                SetCursor(m_CurrentActivity);

                SignalGrid.Cursor = m_DefaultCursor;

                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnUndo_Click() : ", ex);
            }
        }

        /// <summary>
        /// Selects ZOOM_IN; nothing changes until a drag on a canvas selects a range.
        /// </summary>
        private void BtnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.ZOOM_IN;
                SetCursor(m_CurrentActivity);

                SignalGrid.Cursor = m_DefaultCursor;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnZoomIn_Click() : ", ex);
            }
        }

        /// <summary>
        /// Selects ZOOM_OUT and zooms out once immediately; each later canvas click zooms out
        /// again.
        /// </summary>
        private void BtnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.ZOOM_OUT;
                SetCursor(m_CurrentActivity);

                SignalGrid.Cursor = m_DefaultCursor;

                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnZoomOut_Click() : ", ex);
            }
        }

        /// <summary>
        /// Selects PAN, so dragging a canvas then moves the view.
        /// </summary>
        private void BtnPan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Maroon;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.PAN;
                SetCursor(m_CurrentActivity);

                SignalGrid.Cursor = m_DefaultCursor;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnPan_Click() : ", ex);
            }
        }
        #endregion Pan functionalities

        #region Zoom functionalities

        /// <summary>
        /// Acts only when the pointer leaves through the left or right side; a y at or beyond the
        /// top or bottom edge returns early. It then hides every hover label and, if a pan drag is
        /// in progress, finishes it with a synthesized left-button MouseUp so the view is redrawn
        /// at the dragged position.
        /// </summary>
        private void canvas1_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                double ptY = e.GetPosition((Canvas)sender).Y;
                if (ptY >= SIGNAL_HEIGHT)
                    return;

                if (ptY <= 0)
                    return;

                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    m_objMarkerTimeScale[i].Visibility = Visibility.Hidden;
                }

                // mouse went out of the canvas even user is trying to pan the signal
                if (m_CurrentActivity == SignalActivity.PAN && m_PanActivated)
                {
                    MouseButtonEventArgs ss = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, System.Windows.Input.MouseButton.Left);
                    canvas1_MouseUp(sender, ss);
                }

            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "canvas1_MouseLeave() : ", ex);
            }
        }

        /// <summary>
        /// Applies the selected tool when a button is released or when a toolbar button calls it
        /// directly. PAN turns the canvas offset into a sample shift, ZOOM_IN turns the selected
        /// pixels into a sample range, UNDO and FTS restore history entries, and ZOOM_OUT makes the
        /// extended range the new view. In shared mode each lane is redrawn in turn, leaving
        /// CURRENT_LANE at the last lane.
        /// </summary>
        private void canvas1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                // Swallows the release that follows a right click, so opening the context menu
                // does not trigger the tool.
                if (m_ContextMenuSelected)
                {
                    m_ContextMenuSelected = false;
                    this.Cursor = tempCursor;
                    return;
                }

                if (m_CurrentActivity == SignalActivity.PAN && m_PanActivated)
                {
                    // The canvas rests at a left margin of -SIGNAL_WIDTH; how far it was dragged
                    // from there, scaled by samples per pixel, is the sample shift. Example:
                    // dragged 100 pixels right with 510 pixels showing 1000 samples gives -100 *
                    // 1000 / 510 = -196, moving the view 196 samples earlier.
                    double diff = -SIGNAL_WIDTH - this.m_objCanvasPlot[CURRENT_LANE].Margin.Left;
                    double timeShift = diff * (m_VisibleEndIndex[CURRENT_LANE] - m_VisibleStartIndex[CURRENT_LANE]) / SIGNAL_WIDTH;

                    long lStart = m_VisibleStartIndex[CURRENT_LANE] + (long)timeShift;
                    long lEnd = m_VisibleEndIndex[CURRENT_LANE] + (long)timeShift;

                    // The bus reference offset follows the pan direction.
                    if (timeShift > 0)
                    {
                        BusStartRef = BusRoffset;
                    }
                    else if (timeShift < 0)
                    {
                        BusStartRef = BusLoffset;
                    }

                    if (IsPlotIndividual)
                    {
                        ConstructInvisibleRegion(lStart, lEnd, true);
                        // After the redraw the canvas snaps back to its resting offset, since the
                        // new bitmap already shows the shifted range.
                        this.m_objCanvasPlot[CURRENT_LANE].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH,
                       this.m_objCanvasPlot[CURRENT_LANE].Margin.Top, this.m_objCanvasPlot[CURRENT_LANE].Margin.Right,
                       this.m_objCanvasPlot[CURRENT_LANE].Margin.Bottom);
                    }
                    else
                    {
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            UpdateObjects(i);
                            CURRENT_LANE = i;
                            // Each lane computes its shift from its own offset and its own samples
                            // per pixel, as all canvases were moved together.
                            diff = -SIGNAL_WIDTH - this.m_objCanvasPlot[CURRENT_LANE].Margin.Left;
                            timeShift = diff * (m_VisibleEndIndex[CURRENT_LANE] - m_VisibleStartIndex[CURRENT_LANE]) / SIGNAL_WIDTH;

                            lStart = m_VisibleStartIndex[CURRENT_LANE] + (long)timeShift;
                            lEnd = m_VisibleEndIndex[CURRENT_LANE] + (long)timeShift;
                            ConstructInvisibleRegion(lStart, lEnd, true);
                            this.m_objCanvasPlot[i].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH,
                            this.m_objCanvasPlot[i].Margin.Top, this.m_objCanvasPlot[i].Margin.Right,
                            this.m_objCanvasPlot[i].Margin.Bottom);
                        }
                    }

                }
                else if (m_CurrentActivity == SignalActivity.ZOOM_IN && m_ZoomActivated)
                {
                    rectZoom[CURRENT_LANE].Visibility = Visibility.Hidden;
                    double dLeftLimit = 0;
                    double dRightLimit = 0;
                    double dTemp = 0;
                    // The release x is floored at 0; press and release x are then ordered so that
                    // dRightLimit holds the smaller and dLeftLimit the larger.
                    if (e.GetPosition((Canvas)sender).X < 0)
                    {
                        dLeftLimit = 0;
                    }
                    else
                    {
                        dLeftLimit = e.GetPosition((Canvas)sender).X;
                    }
                    dRightLimit = m_MouseDownX;

                    dTemp = Math.Max(dRightLimit, dLeftLimit);
                    dRightLimit = Math.Min(dRightLimit, dLeftLimit);
                    dLeftLimit = dTemp;

                    // FindRatio maps each canvas x back to a sample index through the lane's pixel
                    // span. Example: pixels 0..1530 for samples 0..3000 map x 600 and x 900 to
                    // about 1176 and 1765.
                    double dFactor = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE],
                        dRightLimit);
                    double dFactor2 = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE],
                            dLeftLimit);

                    // Selections spanning 5 samples or fewer are ignored, so a plain click with
                    // ZOOM_IN does not zoom.
                    if (dFactor2 - dFactor > 5)
                    {
                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion((long)dFactor, (long)dFactor2, true);
                        }
                        else
                        {
                            // In shared mode the same pixel selection is converted per lane, so
                            // lanes with different extended ranges each zoom to their own matching
                            // samples.
                            for (int i = 0; i < NO_OF_LANES; i++)
                            {
                                UpdateObjects(i);
                                CURRENT_LANE = i;

                                dFactor = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE],
                                    dRightLimit);
                                dFactor2 = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE],
                                        dLeftLimit);
                                ConstructInvisibleRegion((long)dFactor, (long)dFactor2, true);
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.UNDO)
                {
                    // UNDO needs at least two entries: the last one is the current view, the one
                    // before it is redrawn without recording history, and the last is then
                    // dropped. With only the initial entry left nothing happens.
                    if (UndoHistory[CURRENT_LANE].Count >= 2)
                    {
                        UndoInfo obj = (UndoInfo)UndoHistory[CURRENT_LANE][UndoHistory[CURRENT_LANE].Count - 2];

                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion(obj.StartIndex, obj.EndIndex, false);
                            UndoHistory[CURRENT_LANE].RemoveAt(UndoHistory[CURRENT_LANE].Count - 1);
                        }
                        else
                        {
                            // Each lane steps back in its own history, and a lane with fewer than
                            // two entries is left as it is.
                            for (int i = 0; i < NO_OF_LANES; i++)
                            {
                                UpdateObjects(i);
                                CURRENT_LANE = i;
                                m_IsUndoActive = true;

                                if (UndoHistory[CURRENT_LANE].Count >= 2)
                                {
                                    obj = (UndoInfo)UndoHistory[CURRENT_LANE][UndoHistory[CURRENT_LANE].Count - 2];
                                    ConstructInvisibleRegion(obj.StartIndex, obj.EndIndex, false);
                                    UndoHistory[i].RemoveAt(UndoHistory[i].Count - 1);
                                }
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.FTS)
                {
                    // FTS redraws the first history entry and shrinks the list to just that entry,
                    // so UNDO has nothing further to return to.
                    if (UndoHistory[CURRENT_LANE].Count >= 1)
                    {
                        m_IsUndoActive = true;
                        UndoInfo obj = (UndoInfo)UndoHistory[CURRENT_LANE][0];

                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion(obj.StartIndex, obj.EndIndex, false);
                            UndoHistory[CURRENT_LANE].Clear();
                            UndoHistory[CURRENT_LANE].Add(obj);
                        }
                        else
                        {
                            for (int i = 0; i < NO_OF_LANES; i++)
                            {
                                UpdateObjects(i);
                                CURRENT_LANE = i;

                                if (UndoHistory[CURRENT_LANE].Count >= 1)
                                {
                                    m_IsUndoActive = true;
                                    obj = (UndoInfo)UndoHistory[CURRENT_LANE][0];
                                    ConstructInvisibleRegion(obj.StartIndex, obj.EndIndex, false);
                                    UndoHistory[i].Clear();
                                    UndoHistory[i].Add(obj);
                                }
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.ZOOM_OUT)
                {
                    // ZOOM_OUT uses the extended range as the new visible range, tripling the
                    // window unless clamped. Example: visible 1000..2000 extends to 0..3000, which
                    // becomes the new view and is recorded in the history.
                    long start = m_SignalStartIndex[CURRENT_LANE];
                    long end = m_SignalEndIndex[CURRENT_LANE];

                    if (IsPlotIndividual)
                    {
                        ConstructInvisibleRegion(start, end, true);
                    }
                    else
                    {
                        for (int j = 0; j < NO_OF_LANES; j++)
                        {
                            // Each lane reads its own extended range before becoming current.
                            start = m_SignalStartIndex[j];
                            end = m_SignalEndIndex[j];
                            UpdateObjects(j);
                            CURRENT_LANE = j;
                            m_IsUndoActive = true;
                            ConstructInvisibleRegion(start, end, true);
                        }
                    }
                }

                // Both drag flags are cleared whatever the tool, and the move handles hidden at
                // pan start reappear.
                this.m_PanActivated = false;
                this.m_ZoomActivated = false;
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    objStkPnlMove[i].Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "canvas1_MouseUp() : ", ex);
            }
            this.Cursor = tempCursor;
        }

        /// <summary>
        /// When not panning it refreshes the hover labels. While panning it moves the canvas
        /// horizontally within the pan limits, and during a zoom-in drag it stretches the selection
        /// rectangle. In shared mode every canvas gets the same offset.
        /// </summary>
        private void canvas1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // mousemove is called also when we do right button click - pop up menu display activity
                if (!m_PanActivated)
                {
                    double x = e.GetPosition((Canvas)sender).X;
                    double y = e.GetPosition((Canvas)sender).Y;
                    UpdateTimeStamp_MouseMove(x, y, (int)((Canvas)sender).Tag);
                }

                if (m_PanActivated)
                {
                    // GetPosition is relative to the canvas being moved, so the difference from
                    // the press x is the movement since the previous move; adding it keeps the
                    // grabbed point under the pointer.
                    double newMargin = this.m_objCanvasPlot[CURRENT_LANE].Margin.Left + (e.GetPosition((Canvas)sender).X - m_MouseDownX);

                    // The pan limits come from CURRENT_LANE's pixel span and are applied to every
                    // lane in shared mode.
                    if (newMargin <= this.m_PanLeftLimit)
                    {
                        newMargin = this.m_PanLeftLimit;
                    }
                    if (newMargin >= this.m_PanRightLimit)
                    {
                        newMargin = this.m_PanRightLimit;
                    }

                    if (IsPlotIndividual)
                    {
                        this.m_objCanvasPlot[CURRENT_LANE].Margin = new System.Windows.Thickness(newMargin,
                            this.m_objCanvasPlot[CURRENT_LANE].Margin.Top, this.m_objCanvasPlot[CURRENT_LANE].Margin.Right,
                            this.m_objCanvasPlot[CURRENT_LANE].Margin.Bottom);
                    }
                    else
                    {
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            UpdateObjects(i);
                            this.m_objCanvasPlot[i].Margin = new System.Windows.Thickness(newMargin,
                                this.m_objCanvasPlot[i].Margin.Top, this.m_objCanvasPlot[i].Margin.Right,
                                this.m_objCanvasPlot[i].Margin.Bottom);
                        }
                    }
                }
                else if (m_ZoomActivated && m_CurrentActivity == SignalActivity.ZOOM_IN)
                {
                    // A leftward drag gives a negative width, so the rectangle keeps a positive
                    // width and its left edge moves to the pointer instead.
                    double newWidth = (e.GetPosition((Canvas)sender).X - m_MouseDownX);
                    rectZoom[CURRENT_LANE].Width = Math.Abs(newWidth);
                    if (newWidth < 0)
                    {
                        rectZoom[CURRENT_LANE].Margin = new Thickness(m_MouseDownX - Math.Abs(newWidth), rectZoom[CURRENT_LANE].Margin.Top, rectZoom[CURRENT_LANE].Margin.Right, rectZoom[CURRENT_LANE].Margin.Bottom);
                    }
                    rectZoom[CURRENT_LANE].BringIntoView();
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "canvas1_MouseMove() : ", ex);
            }
        }
        #endregion Zoom functionalities

        /// <summary>
        /// Fills the hover label of each lane, or only lane iIndex in individual mode, with the
        /// time under the pointer, adding the amplitude on the hovered lane when y lies between
        /// m_dRefHigh and m_dRefLow. The label sits 20 pixels right of the pointer but never past
        /// the right edge of the visible third.
        /// </summary>
        private void UpdateTimeStamp_MouseMove(double dX, double dY, int iIndex)
        {
            try
            {
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    SignalElement objSignal = null;
                    int curIndex = 0;
                    if (IsPlotIndividual)
                    {
                        objSignal = m_Host.DisplayInfo.Signals.Signals[iIndex];
                        curIndex = iIndex;
                    }
                    else
                    {
                        objSignal = m_Host.DisplayInfo.Signals.Signals[i];
                        curIndex = i;
                    }
                    if (objSignal == null)
                        return;

                    string strValue = "";
                    bool bTemp = false;
                    if (iIndex == curIndex)
                    {
                        if (dY >= m_dRefHigh && dY <= m_dRefLow)
                        {
                            // Amplitude grows linearly from MinValue at m_dRefLow to MaxValue at
                            // m_dRefHigh. Example: levels 65 and 117, range 0..5 and y = 91 give
                            // (117 - 91) / 52 = 0.5, so the amplitude is 2.5.
                            double dDiff = Math.Abs(objSignal.Signal.MaxValue - objSignal.Signal.MinValue);
                            double dTempValue = (m_dRefLow - dY) / (m_dRefLow - m_dRefHigh);
                            double dAmplitude = objSignal.Signal.MinValue + (dTempValue * dDiff);
                            strValue = "V: " + Helpers.FormatVolt(dAmplitude, Units.time_us) + "\n";
                            bTemp = true;
                        }
                    }

                    double dX_Time = dX + 20;
                    // Keeps the label's right edge at or left of x = 2 * SIGNAL_WIDTH, the end of
                    // the visible third.
                    if (dX_Time > 2 * SIGNAL_WIDTH - m_objMarkerTimeScale[curIndex].ActualWidth)
                    {
                        dX_Time = 2 * SIGNAL_WIDTH - m_objMarkerTimeScale[curIndex].ActualWidth;
                    }
                    // Without an amplitude line the label sits 10 pixels lower.
                    if (bTemp)
                        m_objMarkerTimeScale[curIndex].Margin = new Thickness(dX_Time, m_TimeScaleMkrPosition, 0, 0);
                    else
                        m_objMarkerTimeScale[curIndex].Margin = new Thickness(dX_Time, m_TimeScaleMkrPosition + 10, 0, 0);

                    // Canvas x to sample index through the visible third, where x = SIGNAL_WIDTH
                    // is the visible start and 2 * SIGNAL_WIDTH the visible end. Example: a width
                    // of 510 and visible samples 1000..2000 map x = 765 to sample 1500.
                    double ptX = (dX - SIGNAL_WIDTH) / SIGNAL_WIDTH;
                    double xPos = m_VisibleStartIndex[curIndex] + (ptX * (m_VisibleEndIndex[curIndex] - m_VisibleStartIndex[curIndex]));
                    double triggerPos = objSignal.Signal.RecordLength * objSignal.Signal.TriggerPosition / 100;
                    triggerPos = triggerPos * objSignal.Signal.SampleRate;
                    double val = (xPos * objSignal.Signal.SampleRate) - triggerPos;

                    string strT = Helpers.FormatTime(val, Units.time_us);

                    // Overlay labels show the time as a truncated integer; with
                    // ShowPointDetailsInPlot the raw sample index is shown instead of time.
                    if (IsOverlayEnabled)
                    {
                        m_objMarkerTimeScale[curIndex].Content = ((int)val).ToString();
                    }
                    else
                    {
                        if (m_Host.ShowPointDetailsInPlot)
                        {
                            m_objMarkerTimeScale[curIndex].Content = xPos.ToString();
                        }
                        else
                        {
                            m_objMarkerTimeScale[curIndex].Content = strValue + "T: " + strT;
                        }
                    }

                    // Individual mode handles only the hovered lane, so it stops after the first
                    // pass.
                    if (IsPlotIndividual)
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "UpdateTimeStamp_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// Shows or hides the outlines of every lane by setting the first Border in its signal
        /// container and in its axis container to the signal colour or to transparent. It reads
        /// m_objAxisContainer, which only overlay mode creates, and this class calls it only in
        /// overlay mode.
        /// </summary>
        public void EnableDisablePlotBorders(bool enable)
        {
            try
            {
                for(int i=0; i<NO_OF_LANES; i++)
                {
                    Border overlayBorder = null;
                    for (int k = 0; k < m_objSignalContainer[i].Children.Count; k++)
                    {
                        if (m_objSignalContainer[i].Children[k].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            overlayBorder = (Border)m_objSignalContainer[i].Children[k];
                            if (enable)
                                overlayBorder.BorderBrush = m_Host.DisplayInfo.Signals.Signals[i].ForeColor;
                            else
                                overlayBorder.BorderBrush = Brushes.Transparent;
                            break;
                        }
                    }

                    for (int k = 0; k < m_objAxisContainer[i].Children.Count; k++)
                    {
                        if (m_objAxisContainer[i].Children[k].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            overlayBorder = (Border)m_objAxisContainer[i].Children[k];
                            if (enable)
                                overlayBorder.BorderBrush = m_Host.DisplayInfo.Signals.Signals[i].ForeColor;
                            else
                                overlayBorder.BorderBrush = Brushes.Transparent;
                            break;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "EnableDisablePlotBorders()", ex);
            }
        }

        public void HighlightSelectedPlot()
        {
            try
            {
            }
            catch(Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "HighlightSelectedPlot()", ex);
            }
        }

        #region Drag and Drop events
        /// <summary>
        /// Starts a tool action on a canvas. A right press records the lane and x for the Set
        /// Marker menu and flags the coming release to be ignored. A left press records the lane
        /// and press point; ZOOM_IN then shows an empty selection rectangle, and PAN hides the move
        /// handles, flags the pan and computes its limits.
        /// </summary>
        private void canvas1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    m_ContextMenuSelected = true;
                    this.CURRENT_LANE = (int)((Canvas)sender).Tag;
                    UpdateObjects(CURRENT_LANE);
                    HighlightSelectedPlot();
                    m_MouseRightPos = e.GetPosition((Canvas)sender).X;
                    return;
                }
                this.CURRENT_LANE = (int)((Canvas)sender).Tag;

                if(IsPlotIndividual)
                {
                    CURRENT_LANE = (int)((Canvas)sender).Tag;
                    UpdateObjects(CURRENT_LANE);
                    HighlightSelectedPlot();
                }

                // when ever u take the mouse at a different position and press and leave the mouse, the panning should
                // be handled properly
                m_MouseDownX = (int)e.GetPosition((Canvas)sender).X;
                m_MouseDownY = (int)e.GetPosition((Canvas)sender).Y;
                m_ZoomLeftLimit = m_MouseDownX - SIGNAL_WIDTH - 1;
                m_ZoomRightLimit = (2 * SIGNAL_WIDTH) - m_MouseDownX - 1;

                if (m_CurrentActivity == SignalActivity.ZOOM_IN)
                {
                    m_ZoomActivated = true;
                    rectZoom[CURRENT_LANE].Visibility = Visibility.Visible;
                    if (IsPlotIndividual)
                    {
                        rectZoom[CURRENT_LANE].Margin = new Thickness(m_MouseDownX, 0, 0, 0);
                        rectZoom[CURRENT_LANE].Height = SIGNAL_HEIGHT;
                    }
                    else
                    {
                        // In shared mode the rectangle starts at the grid top, offset by the
                        // lane's own top, and spans the full grid height, so the selection is
                        // drawn across every lane.
                        rectZoom[CURRENT_LANE].Margin = new Thickness(m_MouseDownX, -this.m_objPlotContainer[CURRENT_LANE].Margin.Top, 0, 0);
                        rectZoom[CURRENT_LANE].Height = SignalGrid.Height;
                    }
                    rectZoom[CURRENT_LANE].Width = 0;
                }
                else if (m_CurrentActivity == SignalActivity.PAN)
                {
                    if (IsPlotIndividual)
                    {
                        objStkPnlMove[CURRENT_LANE].Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            objStkPnlMove[i].Visibility = Visibility.Hidden;
                        }
                    }
                    m_PanActivated = true;
                    // The limits depend on the lane's current pixel span, so they are recomputed
                    // at every pan start.
                    UpdatePanBounds();
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "canvas1_MouseDown() : ", ex);
            }
        }
        #endregion Drag and Drop events

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Tints the current canvas maroon at 20 percent opacity and adds a red path through eight
        /// fixed points to it; no signal data is read. Returns false when anything throws.
        /// </summary>
        public bool PlotEntireSignal()
        {
            bool ret = true;
            try
            {
                SolidColorBrush maroonBrush = new SolidColorBrush(Colors.Maroon);
                maroonBrush.Opacity = 0.2;
                this.m_objCanvasPlot[CURRENT_LANE].Background = maroonBrush;
                StackPanel st = new StackPanel();
                st.Width = 3 * SIGNAL_WIDTH;
                st.Height = 200;
                st.Margin = new Thickness(-1 * SIGNAL_WIDTH, 0, 0, 0);

                BitmapImage logo = new BitmapImage();

                Canvas canvas1 = new Canvas();
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point(0, 100);
                pathFigure.Segments.Add(new LineSegment(new Point(10, 90), true));
                pathFigure.Segments.Add(new LineSegment(new Point(20, 80), true));
                pathFigure.Segments.Add(new LineSegment(new Point(30, 70), true));
                pathFigure.Segments.Add(new LineSegment(new Point(40, 60), true));
                pathFigure.Segments.Add(new LineSegment(new Point(50, 180), true));
                pathFigure.Segments.Add(new LineSegment(new Point(60, 80), true));
                pathFigure.Segments.Add(new LineSegment(new Point(61, 150), true));

                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(pathFigure);
                path.Data = geometry;
                path.Stroke = System.Windows.Media.Brushes.Red;
                path.StrokeThickness = 0.5;
                path.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                
                this.m_objCanvasPlot[CURRENT_LANE].Children.Add(path);
            }
            catch (Exception ex)
            {
                ret = false;
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "PlotEntireSignal() : ", ex);
            }
            return ret;
            
        }

        /// <summary>
        /// Puts axis containers, the legend box, plot and signal containers, canvases, hover labels
        /// and move handles back at their computed default places, undoing any lane dragging. Sizes
        /// and bitmaps are left as they are.
        /// </summary>
        public void AlignPlotsIntoDefaultPosition()
        {
            try
            {
                int iCtr = 0;
                for (int i = 0; i < OverlayList.Count; i++)
                {
                    for (int j = 0; j < OverlayList[i]; j++)
                    {
                        if (j % 2 == 0)
                            this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width * j) / 2, 0, 0, 0);
                        else
                            this.m_objAxisContainer[iCtr].Margin = new Thickness((m_AxisY_Width + SIGNAL_WIDTH + (m_AxisY_Width * (j / 2))), 0, 0, 0);
                        
                        iCtr++;
                    }
                }

                // Axis containers are repositioned first in any case; the rest only exists after
                // InstantiateObject.
                if (this.m_objCanvasPlot == null)
                {
                    return;
                }

                // move the annotation container too
                this.m_objAnnotationContainer.Margin = new Thickness(0, SignalGrid.Height - this.m_objAnnotationContainer.Height - 5, 0, 0);

                for (int i = 0; i < this.m_objCanvasPlot.Length; i++)
                {
                    if (IsOverlayEnabled)
                    {
                        this.m_objPlotContainer[i].Margin = GetPlotContainerThickness(i);
                        this.m_objPlotContainer[i].ClipToBounds = true;
                    }
                    else
                    {
                        this.m_objPlotContainer[i].Margin = new System.Windows.Thickness(0, (SIGNAL_HEIGHT * i) + (5 * (i + 1)), 0, 0);
                    }

                    // Signal containers get the overlay offset of minus one lane height here in
                    // both modes.
                    this.m_objSignalContainer[i].Margin = new System.Windows.Thickness(m_PlotPosition, (-1 * SIGNAL_HEIGHT), 0, 0);

                    this.m_objMarkerTimeScale[i].Margin = new Thickness(this.m_objMarkerTimeScale[i].Margin.Left, m_TimeScaleMkrPosition, 0, 0);

                    this.m_objCanvasPlot[i].Margin = new Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, this.m_objCanvasPlot[i].Margin.Right, this.m_objCanvasPlot[i].Margin.Bottom);
                    objStkPnlMove[i].Margin = new System.Windows.Thickness(0,
                        this.m_objPlotContainer[i].Margin.Top + (this.m_objPlotContainer[i].Height / 2.2) - this.SignalGrid.Height,
                        0, 0);
                }

            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "ResizePlotCtrl() : ", ex);
            }
        }

        /// <summary>
        /// Resizes the control to iWidth by iHeight, recomputes window width, lane height and
        /// reference levels, then resizes and repositions every lane. Only when MouseUp is true is
        /// each lane also redrawn at its current visible range with a rebuilt scale bitmap; with
        /// false just the layout changes and the existing bitmaps stay. Markers are realigned and
        /// overlay axes redrawn at the end.
        /// </summary>
        public void ResizePlotCtrl(int iWidth, int iHeight, bool MouseUp)
        {
            try
            {
                this.Width = iWidth;
                this.PanToolBar.Width = iWidth;
                this.PanContainer.Width = iWidth;
                this.SignalGrid.Width = iWidth - m_BORDER_GAP;
                this.PanContainer.Height = iHeight;
                this.SignalGrid.Height = iHeight - this.PanToolBar.Height;

                // SIGNAL_WIDTH is reset to the full width before ResizePlot_ForOverlayMode
                // subtracts the axis columns; an 800 pixel control gives 775.
                SIGNAL_WIDTH = (iWidth - m_BORDER_GAP);
                CONTAINER_WIDTH = (iWidth - m_BORDER_GAP);
                SIGNAL_HEIGHT = (int)((this.SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / NO_OF_LANES) - 10;
                CONTAINER_HEIGHT = (int)((this.SignalGrid.Height - (m_annotationCount * m_AnnoElementHeight)) / NO_OF_LANES) - 10;

                if (IsOverlayEnabled)
                {
                    ResizePlot_ForOverlayMode();
                }

                // set default locations for signal and bus display                
                this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                m_dRefAnnoStartPt = 0.6 * SIGNAL_HEIGHT;

                // Levels by what is shown: with a bus row the waveform spans 0.5 to 0.9 of the
                // height and the bus starts at 0.05, or at 0.25 when no waveform is drawn; without
                // a bus but with a waveform the waveform spans 0.1 to 0.9 and annotations sit at
                // 0.4. CheckBox_Click_Signal and CheckBox_Click_Bus set the same levels.
                if (IsBusReq)
                {
                    if (IsSignalReq)
                    {
                        this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    }
                    else
                    {
                        this.m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                    }

                    m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                }
                else
                {
                    // set default locations for signal and bus display     
                    this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                    this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                    
                    if (IsSignalReq)
                    {
                        m_dRefHigh = 0.1 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.5 * SIGNAL_HEIGHT;
                        m_dRefAnnoStartPt = 0.4 * SIGNAL_HEIGHT;
                    }
                }
                // Hover labels sit just above the time axis.
                m_TimeScaleMkrPosition = m_dRefLow - m_TimeScaleMkrPosOffset;

                if (this.m_objCanvasPlot == null)
                {
                    return;
                }

                // move the annotation container too
                this.m_objAnnotationContainer.Margin = new Thickness(0, SignalGrid.Height -this.m_objAnnotationContainer.Height - 5, 0, 0);

                for (int i = 0; i < this.m_objCanvasPlot.Length; i++)
                {
                    this.m_objPlotContainer[i].Width = CONTAINER_WIDTH;
                    this.m_objPlotContainer[i].Height = CONTAINER_HEIGHT;

                    this.m_objSignalContainer[i].Width = SIGNAL_WIDTH;
                    this.m_objSignalContainer[i].Height = SIGNAL_HEIGHT;
                    if (IsOverlayEnabled)
                    {
                        this.m_objPlotContainer[i].Margin = GetPlotContainerThickness(i);
                        this.m_objPlotContainer[i].ClipToBounds = true;
                    }
                    else
                    {
                        this.m_objPlotContainer[i].Margin = new System.Windows.Thickness(0, (SIGNAL_HEIGHT * i) + (5 * (i + 1)), 0, 0);
                    }

                    if (IsOverlayEnabled)
                    {
                        this.m_objSignalContainer[i].Margin = new System.Windows.Thickness(m_PlotPosition, (-1 * SIGNAL_HEIGHT), 0, 0);
                    }
                    else
                    {
                        this.m_objSignalContainer[i].Margin = new System.Windows.Thickness(m_PlotPosition, 0, 0, 0);
                    }

                    for (int j = 0; j < this.m_objSignalContainer[i].Children.Count; i++)
                    {
                        if (this.m_objSignalContainer[i].Children[j].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            ((Border)this.m_objSignalContainer[i].Children[j]).Width = SIGNAL_WIDTH;
                            ((Border)this.m_objSignalContainer[i].Children[j]).Height = SIGNAL_HEIGHT;
                            break;
                        }
                    }

                    this.m_objMarkerTimeScale[i].Margin = new Thickness(this.m_objMarkerTimeScale[i].Margin.Left, m_TimeScaleMkrPosition, 0, 0);

                    this.m_objCanvasPlot[i].Width = SIGNAL_WIDTH * 3;
                    this.m_objCanvasPlot[i].Height = SIGNAL_HEIGHT;
                    this.m_objCanvasPlot[i].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, this.m_objCanvasPlot[i].Margin.Right, this.m_objCanvasPlot[i].Margin.Bottom);
                    objStkPnlMove[i].Margin = new System.Windows.Thickness(0,
                        this.m_objPlotContainer[i].Margin.Top + (this.m_objPlotContainer[i].Height / 2.2) - this.SignalGrid.Height,
                        0, 0);

                    UpdateObjects(i);
                    CURRENT_LANE = i;
                    // Redraws with addIntoHistory false, so resizing records no undo steps.
                    if (MouseUp)
                    {
                        ConstructInvisibleRegion(m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], false);
                        HighlightSelectedPlot();
                        ResizeScales(i);
                    }
                }
                // The legend box outline follows the new width.
                for (int i = 0; i < this.m_objAnnotationContainer.Children.Count; i++)
                {
                    if (this.m_objAnnotationContainer.Children[i].GetType().Name.ToUpper().Contains("BORDER"))
                    {
                        ((Border)this.m_objAnnotationContainer.Children[i]).Width = CONTAINER_WIDTH;
                        break;
                    }
                }

                Align_Markers();
                if (IsOverlayEnabled)
                {
                    DrawOverlayModeAxis();
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "ResizePlotCtrl() : ", ex);
            }
        }

        /// <summary>
        /// Places both marker thumbs of lane iIndex from the shared marker indices through the
        /// lane's current sample-to-pixel mapping, parking a thumb at x = -1 when its marker lies
        /// outside the lane's extended range. ConstructInvisibleRegion calls it after recomputing
        /// the pixel span.
        /// </summary>
        public void UpdateMarkerPosition(int iIndex)
        {
            try
            {
                if (m_Marker1 >= m_SignalStartIndex[iIndex] && m_Marker1 <= m_SignalEndIndex[iIndex])
                {                    
                    double ratio = (m_Marker1 - m_SignalStartIndex[iIndex]) / (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);
                    double posX = ratio * (m_EndPixel[iIndex] - m_StartPixel[iIndex]);
                    objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(posX + m_StartPixel[iIndex], objMarkerThumb1[iIndex].Margin.Top,
                        objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
                else
                {
                    objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[iIndex].Margin.Top,
                       objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }

                if (m_Marker2 >= m_SignalStartIndex[iIndex] && m_Marker2 <= m_SignalEndIndex[iIndex])
                {
                    double ratio = (m_Marker2 - m_SignalStartIndex[iIndex]) / (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);
                    double posX = ratio * (m_EndPixel[iIndex] - m_StartPixel[iIndex]);
                    objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(posX + m_StartPixel[iIndex], objMarkerThumb1[iIndex].Margin.Top,
                        objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
                else
                {
                    objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[iIndex].Margin.Top,
                       objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "UpdateMarkerPosition() : ", ex);
            }
        }

        #region Pan and Zoom features
        
        /// <summary>
        /// Sets CURRENT_LANE's visible range and redraws it. The range is clamped to the record,
        /// optionally recorded for undo, widened by its own length on both sides into the extended
        /// range, and mapped to canvas pixels so that the visible start and end fall at
        /// SIGNAL_WIDTH and 2 * SIGNAL_WIDTH; PlotSignalRegion then draws it. CURRENT_LANE and
        /// objSignal have to name the same lane beforehand.
        /// </summary>
        public void ConstructInvisibleRegion(long sigStart, long sigEnd, bool addIntoHistory)
        {
            try
            {
                this.Cursor = Cursors.Wait;                
                // Clearing drops the bus shapes of the previous draw; the persistent zoom
                // rectangle, marker thumbs and hover label are put back.
                m_objCanvasPlot[CURRENT_LANE].Children.Clear();
                m_objCanvasPlot[CURRENT_LANE].Children.Add(rectZoom[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(objMarkerThumb1[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(objMarkerThumb2[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(m_objMarkerTimeScale[CURRENT_LANE]);

                // A zero end is replaced by 1000 before clamping.
                if (sigEnd == 0)
                {
                    sigEnd = 1000;
                }

                m_VisibleStartIndex[CURRENT_LANE] = sigStart;
                m_VisibleEndIndex[CURRENT_LANE] = sigEnd;

                // A start outside the record is reset to the first sample and an end outside it to
                // the last, whichever side it fell off. Example: -50..2000 in a 10000 sample
                // record becomes 0..2000.
                if (m_VisibleStartIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE] || m_VisibleStartIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_VisibleStartIndex[CURRENT_LANE] = m_SignalMinIndex[CURRENT_LANE];
                }
                if (m_VisibleEndIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE] || m_VisibleEndIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_VisibleEndIndex[CURRENT_LANE] = m_SignalMaxIndex[CURRENT_LANE];
                }

                UndoInfo obj = new UndoInfo();
                // History records the range after clamping, so undo returns exactly to what was
                // shown.
                if (addIntoHistory)
                {
                    obj.StartIndex = m_VisibleStartIndex[CURRENT_LANE];
                    obj.EndIndex = m_VisibleEndIndex[CURRENT_LANE];
                    UndoHistory[CURRENT_LANE].Add(obj);
                }

                // Example: visible 1000..2000 extends to 0..3000, while visible 0..1000 would
                // extend to -1000..2000 and be clamped to 0..2000.
                m_SignalStartIndex[CURRENT_LANE] = (2 * m_VisibleStartIndex[CURRENT_LANE]) - m_VisibleEndIndex[CURRENT_LANE];
                m_SignalEndIndex[CURRENT_LANE] = (2 * m_VisibleEndIndex[CURRENT_LANE]) - m_VisibleStartIndex[CURRENT_LANE];
                if (m_SignalStartIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE])
                {
                    m_SignalStartIndex[CURRENT_LANE] = m_SignalMinIndex[CURRENT_LANE];
                }
                if (m_SignalEndIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_SignalEndIndex[CURRENT_LANE] = m_SignalMaxIndex[CURRENT_LANE];
                }

                // With visible 1000..2000, width 510 and extended 0..3000, the pixels come out as
                // 0 and 1530. With extended 0..2000 from visible 0..1000 the start pixel is 510,
                // so nothing lies left of the visible window.
                m_StartPixel[CURRENT_LANE] = FindRatio(SIGNAL_WIDTH, 2 * SIGNAL_WIDTH, m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], m_SignalStartIndex[CURRENT_LANE]);
                m_EndPixel[CURRENT_LANE] = FindRatio(SIGNAL_WIDTH, 2 * SIGNAL_WIDTH, m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE]);
                UpdateMarkerPosition(CURRENT_LANE);

                PlotSignalRegion(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE]);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "MakeInvisibleRegion() : ", ex);
            }
            // Afterwards the control shows the arrow and the grid shows the tool cursor, whatever
            // cursor was set before.
            this.Cursor = Cursors.Arrow;
            SignalGrid.Cursor = m_DefaultCursor;
        }
        
        /// <summary>
        /// Shows the same sample range on every lane after clearing each lane's history, so with
        /// addIntoHistory true that range becomes each lane's first entry and the FTS target.
        /// CURRENT_LANE is left at the last lane.
        /// </summary>
        public void ConstructAllInvisibleRegion(long sigStart, long sigEnd, bool addIntoHistory)
        {
            try
            {
                for (int i = 0; i < this.m_objCanvasPlot.Length; i++)
                {
                    CURRENT_LANE = i;
                    UpdateObjects(i);
                    UndoHistory[i].Clear();
                    ConstructInvisibleRegion(sigStart, sigEnd, addIntoHistory);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "MakeInvisibleRegion() : ", ex);
            }
        }

        /// <summary>
        /// Linear map of m2 from the range s2..e2 onto s1..e1: m2 = s2 gives s1 and m2 = e2 gives
        /// e1, with extrapolation outside. Example: FindRatio(510, 1020, 1000, 2000, 500) = 1.5 *
        /// -510 + 1020 = 255. This overload truncates the result toward zero.
        /// </summary>
        public long FindRatio(long s1, long e1, long s2, long e2, long m2)
        {
            try
            {
                double ret1 = ((double)(e2 - m2) / ((double)(e2 - s2))) * (s1 - e1) + e1;
                return (long)ret1;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "FindRatio(long) : ", ex);
                return 0;
            }
        }

        /// <summary>
        /// Double version of the same map without truncation. It converts pixels to samples and
        /// scales values to y, where the argument order (maxY, minY, MaxValue, MinValue, v) puts
        /// MaxValue at maxY and MinValue at minY.
        /// </summary>
        public double FindRatio(double s1, double e1, double s2, double e2, double m2)
        {
            try
            {
                return ((e2 - m2) / (e2 - s2)) * (s1 - e1) + e1;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "FindRatio() : ", ex);
                return 0;
            }
        }
        #endregion Pan and Zoom features

        #region Signal Painting
        /// <summary>
        /// Draws CURRENT_LANE over its extended range: rebuilds the scale bitmap, builds the
        /// waveform path, draws bus idle lines and annotations into a DrawingVisual, and renders
        /// path and visual into one bitmap set as the canvas background. Bus element shapes are
        /// added as live canvas children instead. sigStart and sigEnd only select bus elements and
        /// annotations; the waveform uses the stored extended range and pixel span.
        /// </summary>
        public void PlotSignalRegion(long sigStart, long sigEnd)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            SignalGrid.Cursor = Cursors.Wait;
            try
            {
                ResizeScales(CURRENT_LANE);
                // Samples per pixel over the extended range; 3000 samples over 1530 pixels give
                // about 1.96.
                double timeScale = (double)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) / (m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]);

                int j = 0;
                double pos = m_StartPixel[CURRENT_LANE];
                double maxValue = double.MinValue;
                double minValue = double.MaxValue;

                // Y for MaxValue is m_dRefHigh and for MinValue m_dRefLow, truncated to whole
                // pixels.
                long maxY = ((long)m_dRefHigh);
                long minY = ((long)m_dRefLow);

                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point(0, 0);

                Pen signalColor = new Pen(objSignal.ForeColor, 0.2);

                System.Windows.Shapes.Path myPath = new System.Windows.Shapes.Path();

                #region Signal painting
                if (IsSignalReq)
                {
                    bool areDataAvailable = false;
                    // Records longer than DataChunkBuffer are drawn from DisplayBuffer, which the
                    // code maps onto the whole record, when at least one of its entries falls on
                    // each pixel; otherwise from a chunk read at the extended start.
                    if (objSignal.Signal.RecordLength > objSignal.Signal.DataChunkBuffer.Length)
                    {
                        long lsLen = objSignal.Signal.DisplayBuffer.Length;
                        long bwLen = m_SignalMaxIndex[CURRENT_LANE];
                        // Sample indices are mapped onto DisplayBuffer positions in proportion:
                        // 10000 display entries for samples 0..999999 put sample 250000 at about
                        // 2500.
                        int iLeft = (int)FindRatio(0, lsLen, 0, bwLen, m_SignalStartIndex[CURRENT_LANE]);
                        int iRight = (int)FindRatio(0, lsLen, 0, bwLen, m_SignalEndIndex[CURRENT_LANE]);

                        int iCountDisplay = iRight - iLeft;
                        double dTimeScale = (double)iCountDisplay / (m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]);

                        // At one or more entries per pixel, each pixel column gets a vertical
                        // stroke from the largest to the smallest entry in its slice, so peaks
                        // between pixels stay visible.
                        if (dTimeScale >= 1.0)
                        {
                            for (double l = iLeft; l < iRight - 1; l += dTimeScale)
                            {
                                maxValue = objSignal.Signal.DisplayBuffer[(int)l];
                                minValue = objSignal.Signal.DisplayBuffer[(int)l];
                                
                                for (double o = l; o < l + dTimeScale && o < lsLen; o++)
                                {
                                    maxValue = Math.Max(objSignal.Signal.DisplayBuffer[(int)o], maxValue);
                                    minValue = Math.Min(objSignal.Signal.DisplayBuffer[(int)o], minValue);
                                }

                                double diff2 = FindRatio(maxY, minY,
                                       objSignal.Signal.MaxValue,
                                       objSignal.Signal.MinValue, maxValue);

                                double diff3 = FindRatio(maxY, minY,
                                       objSignal.Signal.MaxValue,
                                       objSignal.Signal.MinValue, minValue);

                                pathFigure.Segments.Add(new LineSegment(new Point(pos, diff2), true));
                                pathFigure.Segments.Add(new LineSegment(new Point(pos, diff3), true));
                                pos++;
                            }
                        }
                        else
                        {
                            int dataOffset = 0;
                            // The last chunk is reused when the same lane's new extended range
                            // starts after and ends within the one read before, and the offset
                            // (distance from the cached start plus one) is added to chunk
                            // positions. Otherwise a chunk is read at the extended start and the
                            // code treats DataChunkBuffer[0] as that sample.
                            if (m_PrevLane == CURRENT_LANE && m_SignalStartIndex[CURRENT_LANE] > m_PrevStart && m_SignalEndIndex[CURRENT_LANE] <= m_PrevEnd)
                            {
                                dataOffset = (int)(m_SignalStartIndex[CURRENT_LANE] - m_PrevStart + 1);
                            }
                            else
                            {
                                dataOffset = 0;
                                objSignal.Signal.CreateDisplayBuffer = false;
                                objSignal.Signal.ReadWaveform(m_SignalStartIndex[CURRENT_LANE]);
                                m_PrevStart = m_SignalStartIndex[CURRENT_LANE];
                                m_PrevLane = CURRENT_LANE;
                                m_PrevEnd = m_SignalStartIndex[CURRENT_LANE] + objSignal.Signal.DataChunkBuffer.Length;
                                // The cached end is capped at the last sample of the record.
                                if (m_PrevEnd >= objSignal.Signal.RecordLength)
                                {
                                    m_PrevEnd = objSignal.Signal.RecordLength - 1;
                                }
                            }

                            // More than one sample per pixel: a min/max stroke per pixel column
                            // from the chunk, skipping slices with no sample in range.
                            if (timeScale > 1.0)
                            {
                                for (double l = 0; l < m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]; l += timeScale)
                                {
                                    maxValue = double.MinValue;
                                    minValue = double.MaxValue;
                                    areDataAvailable = false;
                                    for (double o = l; o < l + timeScale; o++)
                                    {
                                        if ((o + dataOffset) <= m_SignalEndIndex[CURRENT_LANE])
                                        {
                                            maxValue = Math.Max(objSignal.Signal.DataChunkBuffer[(int)(o + dataOffset)], maxValue);
                                            minValue = Math.Min(objSignal.Signal.DataChunkBuffer[(int)(o + dataOffset)], minValue);
                                            areDataAvailable = true;
                                        }
                                    }

                                    if (areDataAvailable)
                                    {
                                        double dY1 = FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue, maxValue);
                                        double dY2 = FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue, minValue);
                                        pathFigure.Segments.Add(new LineSegment(new Point(pos, dY1), true));
                                        pathFigure.Segments.Add(new LineSegment(new Point(pos, dY2), true));
                                    }
                                    pos++;
                                }
                            }
                            else
                            {
                                // One sample per pixel or fewer: one point per sample, ptSize
                                // pixels apart, joined into a line.
                                pos = m_StartPixel[CURRENT_LANE];

                                j = (int)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) - 1;
                                double ptSize = (double)(m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]);

                                int xStep = 0;
                                for (int o = 0; o < m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]; o++, xStep++)
                                {
                                    LineSegment seg = new LineSegment(new Point(pos,
                                        FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue,
                                        objSignal.Signal.DataChunkBuffer[o + dataOffset])), true);
                                    pathFigure.Segments.Add(seg);
                                    pos += ptSize;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the whole record is in DataChunkBuffer, samples are indexed
                        // directly by their sample number, with the same choice between min/max
                        // per pixel and one point per sample.
                        if (timeScale >= 1.0)
                        {
                            for (double l = m_SignalStartIndex[CURRENT_LANE]; l < m_SignalEndIndex[CURRENT_LANE]; l += timeScale)
                            {
                                maxValue = double.MinValue;
                                minValue = double.MaxValue;
                                areDataAvailable = false;
                                for (double o = l; o < l + timeScale; o++)
                                {
                                    if (o <= m_SignalEndIndex[CURRENT_LANE])
                                    {
                                        maxValue = Math.Max(objSignal.Signal.DataChunkBuffer[(int)o], maxValue);
                                        minValue = Math.Min(objSignal.Signal.DataChunkBuffer[(int)o], minValue);
                                        areDataAvailable = true;
                                    }
                                }
                                if (areDataAvailable)
                                {
                                    double dY1 = FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue, maxValue);
                                    double dY2 = FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue, minValue);
                                    pathFigure.Segments.Add(new LineSegment(new Point(pos, dY1), true));
                                    pathFigure.Segments.Add(new LineSegment(new Point(pos, dY2), true));
                                }
                                pos++;
                            }
                        }
                        else
                        {
                            j = (int)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) - 1;
                            float ptSize = (float)(m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]) / ((float)m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]);

                            // Overlay curves are scaled to the rounded axis range from
                            // DrawOverlayModeAxis instead of the signal's own MaxValue and
                            // MinValue, include the extended end sample, and stop at the first
                            // negative sample.
                            if (!IsOverlayEnabled)
                            {
                                int xStep = 0;
                                for (long o = m_SignalStartIndex[CURRENT_LANE]; o < m_SignalEndIndex[CURRENT_LANE]; o++, xStep++)
                                {
                                    LineSegment seg = new LineSegment(new Point(pos,
                                        FindRatio(((double)maxY), ((double)minY), objSignal.Signal.MaxValue, objSignal.Signal.MinValue, objSignal.Signal.DataChunkBuffer[o])), true);
                                    pathFigure.Segments.Add(seg);
                                    pos += ptSize;
                                }                                
                            }
                            else
                            {
                                int xStep = 0;
                                for (long o = m_SignalStartIndex[CURRENT_LANE]; o <= m_SignalEndIndex[CURRENT_LANE]; o++, xStep++)
                                {
                                    if (objSignal.Signal.DataChunkBuffer[o] >= 0)
                                    {
                                        LineSegment seg = new LineSegment(new Point(pos,
                                            FindRatio(((double)maxY), ((double)minY),
                                            m_NormY_Max[CURRENT_LANE],
                                            m_NormY_Min[CURRENT_LANE],
                                            objSignal.Signal.DataChunkBuffer[o])), true);
                                        pathFigure.Segments.Add(seg);
                                        pos += ptSize;
                                    }
                                    else
                                    {
                                        break;
                                    }                                    
                                }                                
                            }
                        }
                    }

                    // The path is added to the canvas and laid out only so it can be rendered into
                    // the bitmap below, after which it is removed again.
                    PathGeometry geometry = new PathGeometry();
                    geometry.Figures.Add(pathFigure);
                    myPath.Data = geometry;
                    myPath.Stroke = signalColor.Brush;
                    myPath.StrokeLineJoin = PenLineJoin.Round;
                    myPath.Opacity = 0.75;
                    myPath.StrokeThickness = 1.5;
                    myPath.Margin = new Thickness(0, 0, 0, 0);
                    myPath.UpdateLayout();

                    this.m_objCanvasPlot[CURRENT_LANE].Children.Add(myPath);
                    this.m_objCanvasPlot[CURRENT_LANE].UpdateLayout();
                }
                else
                {
                    // With the waveform off, the canvas background is cleared before bus and
                    // annotation drawing.
                    this.m_objCanvasPlot[CURRENT_LANE].Background = System.Windows.Media.Brushes.Transparent;
                }

                #endregion Signal painting

                DrawingVisual visual = new DrawingVisual();
                DrawingContext graphicContext = visual.RenderOpen();

                #region Bus painting
                if (IsBusReq)
                {
                    // Every bus segment whose AssociatedWfm equals this signal's Name gets its own
                    // row: the first at m_dRefBusStartRef and each next one 25 pixels lower (20
                    // high plus a 5 pixel gap).
                    List<IBusSegment> BusSegment = m_Host.DisplayInfo.Bus.BusSegment;

                    List<int> direction_updown = new List<int>();
                    for (int i = 0; i < BusSegment.Count; i++)
                    {
                        if (BusSegment[i].AssociatedWfm == objSignal.Name)
                        {
                            direction_updown.Add(i);
                        }
                    }

                    m_dRefBusStartPt = m_dRefBusStartRef;
                    for (int i = 0; i < direction_updown.Count; i++)
                    {
                        // The current number format is pushed to each segment before it is drawn.
                        BusSegment[direction_updown[i]].DisplayFormat = m_DisplayFormat;
                        DrawBusDiagram(sigStart, sigEnd, signalColor, ref graphicContext, BusSegment[direction_updown[i]]);
                        m_dRefBusStartPt += m_BusHeight + m_BusGap;
                    }
                }
                #endregion Bus painting

                #region Anno painting
                IsAnnotationEnabled = true; // temperory work around
                if (IsAnnotationEnabled)
                {
                    AnnotationInfo annoInfo = m_Host.DisplayInfo.Annotation;
                    List<AnnotationSegment> annoSegment = annoInfo.AnnotationSegment;
                    // Only the first annotation segment whose AssociatedSignal matches the signal
                    // Name is drawn.
                    for (int i = 0; i < annoSegment.Count; i++)
                    {
                        if (annoSegment[i].AssociatedSignal == objSignal.Name)
                        {
                            DrawAnnotations(sigStart, sigEnd, ref graphicContext, annoSegment[i]);
                            break;
                        }
                    }
                }
                #endregion Anno painting
                graphicContext.Close();

                m_objCanvasPlot[CURRENT_LANE].UpdateLayout();

                #region Render visual objects
                // The bitmap is canvas sized, three windows wide, so the outer thirds are ready
                // for panning; the path is rendered first and the bus and annotation visual on top
                // of it.
                if (IsSignalReq)
                {
                    RenderTargetBitmap signalImage = new RenderTargetBitmap((int)m_objCanvasPlot[CURRENT_LANE].Width, (int)m_objCanvasPlot[CURRENT_LANE].Height, 96, 96, PixelFormats.Pbgra32);
                    signalImage.Render(myPath);
                    if (visual != null)
                    {
                        signalImage.Render(visual);
                    }
                    ImageBrush brush = new ImageBrush();
                    brush.ImageSource = signalImage;
                    this.m_objCanvasPlot[CURRENT_LANE].Background = brush;
                    this.m_objCanvasPlot[CURRENT_LANE].Children.Remove(myPath);
                }
                else
                {
                    RenderTargetBitmap resizedImage = new RenderTargetBitmap((int)m_objCanvasPlot[CURRENT_LANE].Width, (int)m_objCanvasPlot[CURRENT_LANE].Height, 96, 96, PixelFormats.Pbgra32);                
                    if (visual != null)
                    {
                        resizedImage.Render(visual);
                    }
                    ImageBrush brush = new ImageBrush();
                    brush.ImageSource = resizedImage;
                    this.m_objCanvasPlot[CURRENT_LANE].Background = brush;
                }
                #endregion Render visual objects
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "PlotSignalRegion() : ", ex);
            }
            SignalGrid.Cursor = m_DefaultCursor;
            this.Cursor = m_DefaultCursor;
        }

        #region Anno painting
        /// <summary>
        /// Draws the values of one annotation segment into the drawing context at
        /// m_dRefAnnoStartPt. Elements are visited from the row GetAnnotationRowIndex gives for
        /// sigStart, and those overlapping sigStart..sigEnd are drawn. Nothing is drawn unless the
        /// range is shorter than SIGNAL_WIDTH times the sample spacing of the first element's
        /// values; with values 8 samples apart and a width of 510 the range must be under 4080
        /// samples.
        /// </summary>
        private void DrawAnnotations(long sigStart, long sigEnd, ref DrawingContext objGraphicContext, AnnotationSegment annoSegment)
        {
            try
            {
                double ptSiz = m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE];
                System.Drawing.Color tempColor = annoSegment.ForeColor;
                System.Windows.Media.Brush objBrush= new SolidColorBrush(Color.FromArgb(
                   tempColor.A, tempColor.R,
                   tempColor.G, tempColor.B));

                Pen overlayPen = new Pen(Brushes.White, 0.5);
                overlayPen.DashStyle = DashStyles.DashDotDot;
                Typeface type = new Typeface("Arial");

                if (annoSegment != null)
                {
                    int count = annoSegment.GetTotalElements();
                    if (count > 0)
                    {
                        long at = annoSegment.GetAnnotationRowIndex((double)sigStart);
                        int start = (int)at;

                        Annotation tempAnno = annoSegment.GetAnnotation(start);
                        // gap is the number of samples per value in the first visited element: 80
                        // samples holding 10 values give 8.
                        double gap = (tempAnno.StopIndex - tempAnno.StartIndex) / tempAnno.AnnoCount;
                        double temp1 = SIGNAL_WIDTH * gap;
                        double diff = sigEnd - sigStart;

                        if (diff < temp1)
                        {
                            for (int i = start; i < count; i++)
                            {
                                Annotation anno = annoSegment.GetAnnotation(i);
                                if (anno.StopIndex >= sigStart && anno.StartIndex <= sigEnd)
                                {
                                    // A single value is drawn as a number at the element start.
                                    // Otherwise AnnoCount bits of AnnoValue are drawn, most
                                    // significant first, spread evenly across the element.
                                    // Example: AnnoCount 4 and AnnoValue 10 (binary 1010) draw 1,
                                    // 0, 1, 0.
                                    if (anno.AnnoCount == 1)
                                    {
                                        double xIndex = m_StartPixel[CURRENT_LANE] + ((anno.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);
                                        FormattedText gap1 = new FormattedText(anno.AnnoValue.ToString(),
                                            new System.Globalization.CultureInfo("en-US"),
                                            FlowDirection.LeftToRight, type, 12, objBrush);
                                        objGraphicContext.DrawText(gap1, new Point(xIndex, m_dRefAnnoStartPt));
                                    }
                                    else
                                    {
                                        double shift = (anno.StopIndex - anno.StartIndex) / anno.AnnoCount;
                                        int shiftCounter = (anno.AnnoCount - 1);
                                        for (int j = 0; j < anno.AnnoCount; j++)
                                        {
                                            double xIndex = anno.StartIndex + ((j) * shift);
                                            double tempX = m_StartPixel[CURRENT_LANE] + ((xIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);

                                            ulong tempValue = anno.AnnoValue & (ulong)((1) << (shiftCounter));
                                            int bitValue = 0;
                                            if (tempValue != 0)
                                                bitValue = 1;
                                            FormattedText gap1 = new FormattedText(bitValue.ToString(),
                                            new System.Globalization.CultureInfo("en-US"),
                                            FlowDirection.LeftToRight, type, 12, objBrush);
                                            objGraphicContext.DrawText(gap1, new Point(tempX, m_dRefAnnoStartPt));
                                            shiftCounter--;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "DrawAnnotations() -> ", ex);
            }                        
        }
        #endregion Anno painting

        #region Bus painting
        /// <summary>
        /// Draws one bus segment in the row starting at m_dRefBusStartPt. Elements overlapping
        /// sigStart..sigEnd become shapes on the canvas with their Data text, runs of narrow
        /// same-colour elements close together merge into one shape, and white idle lines join the
        /// gaps. Elements whose start lies after their stop are skipped. The walk assumes index
        /// order: it ends at the first element that no longer overlaps after one that did, or that
        /// starts past sigEnd.
        /// </summary>
        private void DrawBusDiagram(long sigStart, long sigEnd, Pen signalColor, ref DrawingContext objGraphicContext, IBusSegment objBusSegment)
        {
            Cursor tempCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                double previousBound = 0;
                Pen pen2 = new Pen(System.Windows.Media.Brushes.White, 1.0);

                double ptSiz = m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE];
                bool bBoundMerge = false;
                double mergeValue = 0;
                IBusElement bustemp = null;
                IBusElement nextBustemp = null;
                int iCounter = 0;
                Brush busColor = signalColor.Brush;
                bool isOverlap = false;
                bool bNextElement = false;

                if (objBusSegment != null)
                {
                    int count = objBusSegment.GetTotalElements();
                    if (count > 0)
                    {
                        long at = objBusSegment.GetRowIndex((double)sigStart);
                        int start = (int)at;
                        for (int i = start; i < count; i++)
                        {
                            if (bNextElement)
                            {
                                bustemp = nextBustemp;
                                bNextElement = false;
                            } 
                            else
                                bustemp = objBusSegment.GetBusElement(i);

                            if (bustemp.StartIndex > bustemp.StopIndex)
                                continue;

                            if (bustemp.StopIndex >= sigStart && bustemp.StartIndex <= sigEnd)
                            {
                                isOverlap = true;
                                // Element ends become canvas x through the pixel span of the
                                // extended range, starting at m_StartPixel.
                                double xIndex = m_StartPixel[CURRENT_LANE] + ((bustemp.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);
                                double xIndex2 = m_StartPixel[CURRENT_LANE] + ((bustemp.StopIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);
                                double gap2 = xIndex2 - xIndex;

                                bBoundMerge = false;
                                // A narrow element (5 pixels or less) absorbs following elements
                                // while they overlap the range, start no more than 10 pixels after
                                // its end, are narrow too and share its colour; the merged shape
                                // ends where the last absorbed element ends. The element that
                                // breaks the run is kept in nextBustemp and i is stepped back, so
                                // the loop's next pass draws it without fetching it again.
                                if (gap2 <= m_OffsetToCombineBus)
                                {
                                    double xIndex3 = 0;
                                    double xIndex4 = 0;
                                    double gap3 = 0;
                                    i++;
                                    while (i < count)
                                    {
                                        IBusElement tempBusElement = objBusSegment.GetBusElement(i);
                                        if (bustemp.StartIndex > bustemp.StopIndex)
                                        {
                                            i++;
                                            continue;
                                        }
                                        if (tempBusElement.StopIndex >= sigStart && tempBusElement.StartIndex <= sigEnd)
                                        {
                                            xIndex3 = m_StartPixel[CURRENT_LANE] + ((tempBusElement.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);
                                            xIndex4 = m_StartPixel[CURRENT_LANE] + ((tempBusElement.StopIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) * ptSiz);
                                            gap3 = xIndex4 - xIndex3;
                                            
                                            if (xIndex3 - xIndex2 > 10)
                                            {
                                                bNextElement = true;
                                                nextBustemp = tempBusElement;
                                                i--;
                                                break;
                                            }
                                            if (gap3 <= m_OffsetToCombineBus && bustemp.ColorIndex == tempBusElement.ColorIndex)
                                            {
                                                bBoundMerge = true;
                                                mergeValue = xIndex4;
                                            }
                                            else
                                            {
                                                bNextElement = true;
                                                nextBustemp = tempBusElement;
                                                i--;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                        i++;
                                    }

                                    if (bBoundMerge)
                                    {
                                        xIndex2 = mergeValue;
                                        gap2 = mergeValue - xIndex;
                                    }
                                }
                                // A gap of more than 2 pixels since the previous shape is bridged
                                // by a white line through the middle of the row.
                                if (xIndex - previousBound > 2)
                                {
                                    objGraphicContext.DrawLine(pen2,
                                       new Point(previousBound, m_dRefBusStartPt + m_BusHeight / 2.0),
                                       new Point(xIndex, m_dRefBusStartPt + m_BusHeight / 2.0));
                                }
                                previousBound = xIndex2;
                                // Shapes are at least 1 pixel wide.
                                if (gap2 < 1.0)
                                {
                                    gap2 = 1;
                                }

                                busColor = BUS_COLOR[(int)bustemp.ColorIndex];
                                // HOURGLASS shapes: 3 pixels or less become a vertical line, up to
                                // 5 a plain box, and wider ones a box with a point on the right
                                // when IsRightDirected or on the left otherwise. The point is 20
                                // percent of the width but at most 5 pixels, so a 40 pixel element
                                // gets 8, capped to 5.
                                if (objBusSegment.Bus_Shape == BusShape.HOURGLASS)
                                {
                                    if (gap2 <= 3)
                                    {
                                        objGraphicContext.DrawLine(new Pen(busColor, 0.5), new Point(xIndex, m_dRefBusStartPt),
                                          new Point(xIndex, m_dRefBusStartPt + m_BusHeight));
                                    }
                                    else
                                    {
                                        Polygon objPoly = new Polygon();
                                        objPoly.Height = m_BusHeight;
                                        objPoly.Width = gap2 + 1;
                                        objPoly.Stroke = busColor;
                                        objPoly.StrokeThickness = 1;
                                        var bc = new ColorConverter();
                                        // A separate brush is built from the colour text so its
                                        // opacity can be lowered without touching the shared
                                        // BUS_COLOR brush, which may be a frozen predefined brush
                                        // such as Brushes.Gray.
                                        SolidColorBrush brush = new SolidColorBrush((Color)bc.ConvertFrom(busColor.ToString()));
                                        brush.Opacity = 0.4;
                                        objPoly.Fill = brush;

                                        if (gap2 <= 5)
                                        {
                                            objPoly.Points.Add(new System.Windows.Point(0, 0));
                                            objPoly.Points.Add(new System.Windows.Point(0 + gap2, 0));
                                            objPoly.Points.Add(new System.Windows.Point(0 + gap2, m_BusHeight));
                                            objPoly.Points.Add(new System.Windows.Point(0, m_BusHeight));
                                            objPoly.Points.Add(new System.Windows.Point(0, 0));
                                        }
                                        else
                                        {
                                            double tempGap2 = gap2 * 0.2;
                                            if (tempGap2 > 5)
                                                tempGap2 = 5;
                                            if (bustemp.IsRightDirected)
                                            {
                                                objPoly.Points.Add(new System.Windows.Point(0, 0));
                                                objPoly.Points.Add(new System.Windows.Point(0 + gap2 - tempGap2, 0));
                                                objPoly.Points.Add(new System.Windows.Point(0 + gap2, m_BusHeight / 2));
                                                objPoly.Points.Add(new System.Windows.Point(0 + gap2 - tempGap2, m_BusHeight));
                                                objPoly.Points.Add(new System.Windows.Point(0, m_BusHeight));
                                                objPoly.Points.Add(new System.Windows.Point(0, 0));
                                            }
                                            else
                                            {
                                                objPoly.Points.Add(new System.Windows.Point(0, m_BusHeight / 2));
                                                objPoly.Points.Add(new System.Windows.Point(0 + tempGap2, 0));
                                                objPoly.Points.Add(new System.Windows.Point(0 + gap2, 0));
                                                objPoly.Points.Add(new System.Windows.Point(0 + gap2, m_BusHeight));
                                                objPoly.Points.Add(new System.Windows.Point(0 + tempGap2, m_BusHeight));
                                                objPoly.Points.Add(new System.Windows.Point(0, m_BusHeight / 2));
                                            }
                                        }

                                        objPoly.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                                        objPoly.UpdateLayout();

                                        Grid stkPnl = new Grid();
                                        stkPnl.Children.Add(objPoly);
                                        stkPnl.Width = objPoly.Width;

                                        // add BusText to bus diagram
                                        string objBusText = bustemp.Data;                                        
                                        int busTextlength = objBusText.Length;
                                        // Text placement keeps the label inside the visible third:
                                        // an element spanning the whole window centres it in the
                                        // window, one entering from the left centres it in its
                                        // visible part, one leaving on the right centres it up to
                                        // the window end, and any other centres it in the shape
                                        // when it fits or clips it to the shape width.
                                        if (gap2 > 5)
                                        {
                                            TextBlock txtBlock = new TextBlock();
                                            txtBlock.VerticalAlignment = VerticalAlignment.Center;
                                            txtBlock.Foreground = Brushes.White;
                                            txtBlock.Text = objBusText;
                                            FormattedText ff = new FormattedText(objBusText, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                                new Typeface(txtBlock.FontFamily, txtBlock.FontStyle, txtBlock.FontWeight, txtBlock.FontStretch),
                                                txtBlock.FontSize, Brushes.Black);
                                            if (xIndex < SIGNAL_WIDTH && xIndex + gap2 > 2 * SIGNAL_WIDTH)
                                            {
                                                txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex + ((SIGNAL_WIDTH - ff.Width) / 2), 0, 0, 0);
                                            }
                                            else if (xIndex < SIGNAL_WIDTH && xIndex + gap2 > 1 * SIGNAL_WIDTH)
                                            {
                                                double temp1 = (xIndex + gap2) - 1 * SIGNAL_WIDTH;
                                                if (temp1 > ff.Width)
                                                {
                                                    txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex + ((temp1 - ff.Width) / 2), 0, 0, 0);
                                                    txtBlock.Width = ff.Width;
                                                }
                                                else
                                                {
                                                    txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex, 0, 0, 0);
                                                    txtBlock.Width = temp1;
                                                }
                                            }
                                            else if (xIndex < 2 * SIGNAL_WIDTH && xIndex + gap2 > 2 * SIGNAL_WIDTH)
                                            {
                                                double temp1 = (2 * SIGNAL_WIDTH) - xIndex;
                                                if (temp1 > ff.Width)
                                                {
                                                    txtBlock.Margin = new Thickness((temp1 - ff.Width) / 2, 0, 0, 0);
                                                    txtBlock.Width = ff.Width;
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                                else
                                                {
                                                    txtBlock.Width = gap2;
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                            }
                                            else
                                            {
                                                if (gap2 > ff.Width)
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                                else
                                                {
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    txtBlock.Width = gap2;
                                                }
                                            }
                                            
                                            stkPnl.Children.Add(txtBlock);
                                            stkPnl.ClipToBounds = true;
                                            stkPnl.ToolTip = objBusText;
                                        }

                                        // The shape is placed on the canvas by margin, at the
                                        // element's x and the row's top.
                                        stkPnl.Margin = new Thickness(xIndex,
                                            m_dRefBusStartPt,
                                            0, 0);
                                        this.m_objCanvasPlot[CURRENT_LANE].Children.Add(stkPnl);
                                    }
                                }
                                else
                                {
                                    if (gap2 <= 3)
                                    {
                                        objGraphicContext.DrawLine(new Pen(busColor, 0.5), new Point(xIndex, m_dRefBusStartPt),
                                          new Point(xIndex, m_dRefBusStartPt + m_BusHeight));
                                    }
                                    else
                                    {
                                        // Other bus shapes are rounded rectangles; 3 pixels or
                                        // less still become a vertical line.
                                        Rectangle objPoly = new Rectangle();
                                        objPoly.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                                        objPoly.Height = m_BusHeight;
                                        objPoly.Width = gap2;
                                        objPoly.Stroke = busColor;
                                        objPoly.StrokeThickness = 1;
                                        var bc = new ColorConverter();
                                        SolidColorBrush brush = new SolidColorBrush((Color)bc.ConvertFrom(busColor.ToString()));
                                        brush.Opacity = 0.4;

                                        objPoly.Fill = brush;
                                        objPoly.RadiusX = 2;
                                        objPoly.RadiusY = 10;
                                        Grid stkPnl = new Grid();

                                        stkPnl.Children.Add(objPoly);

                                        // add BusText to bus diagram
                                        string objBusText = bustemp.Data;
                                        
                                        int busTextlength = objBusText.Length;
                                        
                                        // Text is added only when the shape's width in pixels
                                        // exceeds the text's character count and the shape is not
                                        // a merged run.
                                        if (gap2 > busTextlength && !bBoundMerge)
                                        {
                                            TextBlock txtBlock = new TextBlock();
                                            txtBlock.VerticalAlignment = VerticalAlignment.Center;
                                            txtBlock.Foreground = Brushes.White;
                                            txtBlock.Text = objBusText;
                                            FormattedText ff = new FormattedText(objBusText, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                                new Typeface(txtBlock.FontFamily, txtBlock.FontStyle, txtBlock.FontWeight, txtBlock.FontStretch),
                                                txtBlock.FontSize, Brushes.Black);

                                            if (xIndex < SIGNAL_WIDTH && xIndex + gap2 > 2 * SIGNAL_WIDTH)
                                            {
                                                txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex + ((SIGNAL_WIDTH - ff.Width) / 2), 0, 0, 0);
                                            }
                                            else if (xIndex < SIGNAL_WIDTH && xIndex + gap2 > 1 * SIGNAL_WIDTH)
                                            {
                                                double temp1 = (xIndex + gap2) - 1 * SIGNAL_WIDTH;
                                                if (temp1 > ff.Width)
                                                {
                                                    txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex + ((temp1 - ff.Width) / 2), 0, 0, 0);
                                                    txtBlock.Width = ff.Width;
                                                }
                                                else
                                                {
                                                    txtBlock.Margin = new Thickness(SIGNAL_WIDTH - xIndex, 0, 0, 0);
                                                    txtBlock.Width = temp1;
                                                }
                                            }
                                            else if (xIndex < 2 * SIGNAL_WIDTH && xIndex + gap2 > 2 * SIGNAL_WIDTH)
                                            {
                                                double temp1 = (2 * SIGNAL_WIDTH) - xIndex;
                                                if (temp1 > ff.Width)
                                                {
                                                    txtBlock.Margin = new Thickness((temp1 - ff.Width) / 2, 0, 0, 0);
                                                    txtBlock.Width = ff.Width;
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                                else
                                                {
                                                    txtBlock.Width = gap2;
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                            }
                                            else
                                            {
                                                if (gap2 > ff.Width)
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                                else
                                                {
                                                    txtBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    txtBlock.Width = gap2;
                                                }
                                            }
                                            
                                            stkPnl.Children.Add(txtBlock);
                                            stkPnl.ClipToBounds = true;
                                            stkPnl.ToolTip = objBusText;
                                        }

                                        stkPnl.Margin = new Thickness(xIndex,
                                            m_dRefBusStartPt,
                                            0, 0);
                                        this.m_objCanvasPlot[CURRENT_LANE].Children.Add(stkPnl);
                                    }
                                }                               
                                iCounter++;
                            }
                            else
                            {
                                if (isOverlap)
                                    break;
                                if (bustemp.StartIndex > sigEnd)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // A final idle line runs from the last shape to the right end of the canvas, even
                // when no element overlapped the range.
                objGraphicContext.DrawLine(pen2,
                                   new Point(previousBound, m_dRefBusStartPt + m_BusHeight / 2.0),
                                   new Point(((double)(SIGNAL_WIDTH * 3)), m_dRefBusStartPt + m_BusHeight / 2.0));
                
                iCounter = 0;
                isOverlap = false;
                bNextElement = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.Error, "DrawBusDiagram() -> ", ex);
            }
            this.Cursor = tempCursor;
        }
        #endregion Bus painting

        #endregion Signal Painting

        #region Pan functionality helpers
        /// <summary>
        /// Pan limits for the canvas left margin: the left limit lets the extended end reach the
        /// window's right edge, the right limit lets the extended start reach its left edge.
        /// Example: width 510 and pixels 0..1530 allow -1020 to 0 around the resting -510; with a
        /// start pixel of 510 the right limit is -510, so panning toward earlier samples stops at
        /// the record start.
        /// </summary>
        private void UpdatePanBounds()
        {
            try
            {
                m_PanLeftLimit = (int)(SIGNAL_WIDTH - m_EndPixel[CURRENT_LANE]);
                m_PanRightLimit = (int)(-1 * m_StartPixel[CURRENT_LANE]);
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "UpdatePanBounds() : ", ex);
            }
        }
        #endregion Pan functionality helpers
        #endregion Event Handlers
        #region Public Methods

        /// <summary>
        ///  given two colors, and alpha, return the result of mixing 
        ///  the colors at amount alpha.
        /// </summary>
        public System.Windows.Media.Color Blend(System.Windows.Media.Color color, System.Windows.Media.Color backColor, double amount)
        {
            // Each channel is a weighted average, so amount 0.25 with red 200 over red 0 gives 50.
            // The result is opaque because alpha is not blended.
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));
            return System.Windows.Media.Color.FromRgb(r, g, b);
        }

        /// <summary>
        /// In individual mode each lane shows its own outline and the grid outline is hidden; in
        /// shared mode only the grid outline shows. The first Border child of each signal container
        /// is taken as the lane outline.
        /// </summary>
        private void Toggle_Border_Visibility()
        {
            try
            {
                Visibility CanvasBorderVisibility = Visibility.Visible;
                Visibility SignalBorderVisibility = Visibility.Hidden;

                if (this.IsPlotIndividual)
                {
                    CanvasBorderVisibility = Visibility.Hidden;
                    SignalBorderVisibility = Visibility.Visible;
                }
                this.BorderSignalGrid.Visibility = CanvasBorderVisibility;
                for (int i = 0; i < m_objSignalContainer.Length; i++)
                {
                    for (int j = 0; j < m_objSignalContainer[i].Children.Count; j++)
                    {
                        UIElement obj = m_objSignalContainer[i].Children[j];
                        Type type = obj.GetType();
                        if (type.Name.ToUpper().Contains("BORDER"))
                        {
                            obj.Visibility = SignalBorderVisibility;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : Toggle_Border_Visibility() -> ", ex);
            }
        }

        /// <summary>
        /// Individual mode makes marker thumbs one lane tall. Shared mode makes them twice the grid
        /// height and starts them one grid height above the lane top, which covers the whole grid
        /// from any lane.
        /// </summary>
        private void Align_Markers()
        {
            try
            {
                if (IsPlotIndividual)
                {
                    for (int i = 0; i < objMarkerThumb1.Length; i++)
                    {
                        objMarkerThumb1[i].Height = SIGNAL_HEIGHT;
                        objMarkerThumb1[i].Margin = new Thickness(objMarkerThumb1[i].Margin.Left, 0,
                            objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);

                        objMarkerThumb2[i].Height = SIGNAL_HEIGHT;
                        objMarkerThumb2[i].Margin = new Thickness(objMarkerThumb2[i].Margin.Left, 0,
                           objMarkerThumb2[i].Margin.Right, objMarkerThumb2[i].Margin.Bottom);
                    }
                }
                else
                {
                    for (int i = 0; i < objMarkerThumb1.Length; i++)
                    {
                        objMarkerThumb1[i].Height = SignalGrid.Height * 2;
                        objMarkerThumb1[i].Margin = new Thickness(objMarkerThumb1[i].Margin.Left,
                            -SignalGrid.Height, objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);

                        objMarkerThumb2[i].Height = SignalGrid.Height * 2;
                        objMarkerThumb2[i].Margin = new Thickness(objMarkerThumb2[i].Margin.Left,
                            -SignalGrid.Height,
                            objMarkerThumb2[i].Margin.Right, objMarkerThumb2[i].Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : Align_Markers() -> ", ex);
            }
        }

        /// <summary>
        /// Redraws the overlay axes for the current common-axis setting, then every lane at its
        /// current range so the curves are rescaled to the new m_NormY values.
        /// </summary>
        private void ApplyCommonAxis()
        {
            try
            {
                DrawOverlayModeAxis();
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    UpdateObjects(i);
                    CURRENT_LANE = i;
                    ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                }
            }
            catch(Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : CheckBox_Click() -> ", ex);
            }
        }

        /// <summary>
        /// The group checkbox toggles common axes in overlay mode and individual lanes otherwise.
        /// Leaving individual mode lines every other lane up with the current lane's visible range.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsOverlayEnabled)
                {
                    this.IsCommonAxisEnabled = this.chkBoxGroup.IsChecked.Value;
                    ApplyCommonAxis();
                }
                else
                {
                    this.IsPlotIndividual = this.chkBoxGroup.IsChecked.Value;
                    Toggle_Border_Visibility();
                    Align_Markers();

                    if (!IsPlotIndividual)
                    {
                        // Each pass reads the range of the lane drawn just before, starting with
                        // the current lane; that lane was just set to the same range, so the range
                        // passes on unchanged unless clamping altered it.
                        int tempCurrLane = CURRENT_LANE;
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            long bStart = m_VisibleStartIndex[CURRENT_LANE];
                            long bEnd = m_VisibleEndIndex[CURRENT_LANE];
                            if (i == tempCurrLane)
                                continue;

                            CURRENT_LANE = i;
                            UpdateObjects(i);
                            ConstructInvisibleRegion(bStart, bEnd, false);
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : CheckBox_Click() -> ", ex);
            }
        }

        /// <summary>
        /// In overlay mode this checkbox only toggles plot outlines. Otherwise it switches waveform
        /// drawing, resets the reference levels (the waveform spans 0.1 to 0.9 when no bus is
        /// shown), redraws every lane without recording history and updates the hover label height
        /// for the new axis.
        /// </summary>
        private void CheckBox_Click_Signal(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsOverlayEnabled)
                {
                    EnableDisablePlotBorders(chkBoxSignal.IsChecked.Value);
                }

                else
                {
                    this.IsSignalReq = this.chkBoxSignal.IsChecked.Value;
                    if (IsSignalReq)
                    {
                        this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                        m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                        m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                        if (!IsBusReq)
                        {
                            m_dRefHigh = 0.1 * SIGNAL_HEIGHT;
                            m_dRefMid = 0.5 * SIGNAL_HEIGHT;
                        }

                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            UpdateObjects(i);
                            CURRENT_LANE = i;
                            ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                        }
                    }
                    else
                    {
                        this.m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                        m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                        m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            UpdateObjects(i);
                            CURRENT_LANE = i;
                            ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                        }
                    }
                    m_TimeScaleMkrPosition = m_dRefLow - m_TimeScaleMkrPosOffset;
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : CheckBox_Click_Signal() -> ", ex);
            }
        }

        /// <summary>
        /// Switches bus drawing, resets the reference levels as ResizePlotCtrl does, and redraws
        /// every lane at its current range without recording history.
        /// </summary>
        private void CheckBox_Click_Bus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsBusReq = this.chkBoxBus.IsChecked.Value;
                if (IsBusReq)
                {
                    if (IsSignalReq)
                    {
                        this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    }
                    else
                    {
                        this.m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                        this.m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                    }
                    m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        UpdateObjects(i);
                        CURRENT_LANE = i;
                        ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                    }
                }
                else
                {
                    this.m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                    this.m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.5 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.7 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.9 * SIGNAL_HEIGHT;
                    if (IsSignalReq)
                    {
                        m_dRefHigh = 0.1 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.5 * SIGNAL_HEIGHT;
                    }

                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        UpdateObjects(i);
                        CURRENT_LANE = i;
                        ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                    }
                }
                m_TimeScaleMkrPosition = m_dRefLow - m_TimeScaleMkrPosOffset;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : CheckBox_Click_Bus() -> ", ex);
            }
        }

        /// <summary>
        /// Shows or hides the marker labels and thumbs on every lane. Enabling places marker 1 at
        /// 30 percent and marker 2 at 70 percent of the visible window on lane 0, x 663 and 867 for
        /// a width of 510, and the other lanes follow through the marker updates.
        /// </summary>
        private void CheckBox_Click_Marker(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsMarkerReq = this.chkBoxMarker.IsChecked.Value;
                Visibility visibility = Visibility.Hidden;
                if (IsMarkerReq)
                {
                    visibility = Visibility.Visible;
                }
                this.lblMarker1.Visibility = visibility;
                this.lblMarker2.Visibility = visibility;
                this.lblMarkerDiff.Visibility = visibility;
                for (int i = 0; i < objMarkerThumb1.Length; i++)
                {
                    objMarkerThumb1[i].Visibility = visibility;
                    objMarkerThumb2[i].Visibility = visibility;
                }
                if (IsMarkerReq)
                {
                    m_MouseRightPos = SIGNAL_WIDTH + (SIGNAL_WIDTH * 0.3);
                    Update_Marker1(0);
                    m_MouseRightPos = SIGNAL_WIDTH + (SIGNAL_WIDTH * 0.7);
                    Update_Marker2(0);
                }
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : CheckBox_Click_Marker() -> ", ex);
            }
        }

        /// <summary>
        /// Keeps the grid outline matching the grid, 5 pixels shorter.
        /// </summary>
        private void SignalGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                BorderSignalGrid.Width = SignalGrid.Width;
                BorderSignalGrid.Height = SignalGrid.Height - 5;
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Error, "WPFUC_SignalPlot : SignalGrid_SizeChanged() -> ", ex);
            }
        }

        /// <summary>
        /// Blanks every lane by clearing the canvas background bitmaps; children such as bus shapes
        /// stay until the next redraw.
        /// </summary>
        public void ClearPlot()
        {
            try
            {
                Action EmptyDelegate = delegate () { };
                if(m_objCanvasPlot != null)
                {
                    for (int i = 0; i < m_objCanvasPlot.Length; i++)
                    {
                        m_objCanvasPlot[i].Background = Brushes.Transparent;
                    }
                }
            }
            catch(Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "ClearPlot() : ", ex);
            }
        }
        #endregion Public Methods

        /// <summary>
        /// Opens a screen capture panel over the grid. It clears the tool highlights, creates the
        /// WinForms panel inside a WindowsFormsHost once, calls the host's BtnScreenCapture_Click
        /// and shows the image file at ScreenCaptureLocation stretched in the panel. A click while
        /// a panel already exists does nothing.
        /// </summary>
        private void BtnScrnCap_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                this.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                SignalGrid.Cursor = Cursors.Arrow;

                m_CurrentActivity = SignalActivity.SCREEN_CAP;
                m_Host.ScreenCaptureBarName = "Signal/Bus Diagram";

                if (objScr == null)
                {
                    host = new System.Windows.Forms.Integration.WindowsFormsHost();
                    this.objScr = new ScreenCapture();
                    this.objScr.BtnUpdate.Click += BtnUpdate_Click;
                    this.objScr.BtnReject.Click += BtnReject_Click;
                    this.objScr.BackColor = System.Drawing.Color.White;
                    this.host.Child = this.objScr;
                    this.SignalGrid.Children.Add(this.host);
                }
                else
                {
                    return;
                }
                ((System.Windows.Forms.Control)this.objScr).SendToBack();
                ((System.Windows.Forms.Control)this.objScr).Refresh();
                ((System.Windows.Forms.Control)m_Host.objScreemCapture).Visible = false;
                m_Host.BtnScreenCapture_Click(sender, e);
                // The image is copied into a new Bitmap so the file stream can be closed; an Image
                // created by FromStream needs its stream for as long as it lives.
                System.IO.FileStream fs = new System.IO.FileStream(m_Host.ScreenCaptureLocation, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                objScr.picScreenPanel.BackgroundImage = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(fs));
                objScr.picScreenPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                objScr.picScreenPanel.Visible = true;
                fs.Close();
                ((System.Windows.Forms.Control)this.objScr).BringToFront();
            }
            catch (Exception ex)
            {
                this.m_Host.WriteToDebugLogger(DebugModeType.Exception, "BtnScrnCap_Click() : ", ex);
            }

        }

        /// <summary>
        /// Both panel buttons send it back, drop the reference and remove the host, so the next
        /// capture click builds a fresh panel.
        /// </summary>
        private void BtnReject_Click(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Control)this.objScr).SendToBack();
            this.objScr = null;
            SignalGrid.Children.Remove(this.host);
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Control)this.objScr).SendToBack();
            this.objScr = null;
            SignalGrid.Children.Remove(this.host);
        }

        private void chkBoxGroup_Checked(object sender, RoutedEventArgs e)
        {
                
        }
    }
}
