/*
 * Draws sampled waveforms in a WPF user control, one lane per signal, with a grid, time labels,
 * bus rows and annotation text, and handles pan, zoom, undo, reset and two time markers.
 * InstantiateObject builds each lane's panels and a canvas three plot widths wide whose middle
 * third is on screen. ConstructInvisibleRegion sets a lane's visible sample range, widens it by
 * one span on each side, maps indices to pixels and calls PlotSignalRegion, which renders into the
 * canvas background. Mouse handlers shift the canvases and turn pixel offsets back into sample
 * ranges. Most methods act on CURRENT_LANE and objSignal, which callers set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace AppFrameWork
{
    /// <summary>
    /// Interaction logic for WPFUC_SignalPlot.xaml
    /// </summary>
    public partial class WPFUC_SignalPlot : System.Windows.Controls.UserControl
    { 
        #region Variable declarations
        //WPF Time Axis units.
        Units m_AxisX = Units.SECONDS;

        //WPF Volt Axis units.
        Units m_AxisY = Units.VOLTS;

        /// <summary>
        /// Supplies the signal list, bus and annotation segments, display settings and the debug
        /// logger that every catch block in this class writes to.
        /// </summary>
        private Host m_Host = null;
        /// <summary>
        /// Signal drawn by the next rendering call; UpdateObjects and InstantiateObject set it, and
        /// ResizeScales, PlotSignalRegion and the marker updates read its trigger position, record
        /// length, sample rate, colour and name from it rather than from a lane index.
        /// </summary>
        private SignalElement objSignal = null;
        /// <summary>
        /// Annotation segment that UpdateObjects picks for the same index as objSignal.
        /// </summary>
        private AnnotationSegment objAnnoSegment = null;

        private int SIGNAL_WIDTH = 510; //MAKE NOTE - While adjusting this field, include the space for Markers also.- See InstantiateObject,ResizePlotCtrl.
        /// <summary>
        /// Plot height in pixels; InstantiateObject and ResizePlotCtrl derive it from the grid
        /// height, the legend rows and the lane or group count, and every reference line
        /// (m_dRefHigh and the others) is a fraction of it, so they must be recomputed whenever it
        /// changes.
        /// </summary>
        private int SIGNAL_HEIGHT = 150;
        /// <summary>
        /// Width of each lane's outer container and of the legend panel; unlike SIGNAL_WIDTH it is
        /// not reduced to make room for overlay axes.
        /// </summary>
        private int CONTAINER_WIDTH = 510;
        /// <summary>
        /// Outer container height, computed with the same formula as SIGNAL_HEIGHT each time that
        /// one is set.
        /// </summary>
        private int CONTAINER_HEIGHT = 150;

        /// <summary>
        /// One zoom-selection rectangle per lane, kept as a child of that lane's canvas;
        /// ConstructInvisibleRegion re-adds it each time it clears the canvas.
        /// </summary>
        private System.Windows.Shapes.Rectangle[] rectZoom = null;

        /// <summary>
        /// Pointer offset inside the floating time panel at mouse down, subtracted on every move so
        /// the panel keeps the point where it was grabbed under the pointer.
        /// </summary>
        private double m_rectTimePosX = 0;
        private double m_rectTimePosY = 0;
        /// <summary>
        /// True from mouse down on the floating time panel until its mouse up or mouse leave.
        /// </summary>
        private bool m_IsRectTimeMovable = false;

        /// <summary>
        /// Sample range of the raw chunk last loaded through ReadWaveform; PlotSignalRegion reuses
        /// that chunk when the same lane's new drawn range lies inside it, and InstantiateObject
        /// sets both ends back to zero so the reuse test fails for the next draw.
        /// </summary>
        private long m_PrevStart = 0;
        private long m_PrevEnd = 0;
        /// <summary>
        /// Lane the loaded chunk belongs to; starting at -1 means the first partial-data draw
        /// always loads a chunk, since lane numbers start at 0.
        /// </summary>
        private int m_PrevLane = -1;

        /// <summary>
        /// Per-lane outer panel that holds the overlay axis panel, if any, and the signal panel;
        /// its top margin decides where the lane sits in the grid.
        /// </summary>
        private System.Windows.Controls.StackPanel[] m_objPlotContainer = null;
        /// <summary>
        /// Per-lane panel sized to the plot; its first child is the border from
        /// DrawVerticalAndHorizontalScales, its background is the grid bitmap from ResizeScales,
        /// and it also holds the lane's canvas.
        /// </summary>
        private System.Windows.Controls.StackPanel[] m_objSignalContainer = null;
        /// <summary>
        /// Per-lane drawing canvas, three plot widths wide with a resting left margin of
        /// -SIGNAL_WIDTH, so canvas x from SIGNAL_WIDTH to 2 * SIGNAL_WIDTH is the on-screen part
        /// and the outer thirds hold data that slides into view while panning.
        /// </summary>
        private System.Windows.Controls.Canvas[] m_objCanvasPlot = null;
        /// <summary>
        /// Per-lane side axis panels, created only by ModifyPlotWidthAndHeight in overlay mode;
        /// EnableDisablePlotBorders and ResizePlot_ForOverlayMode read them and are called from
        /// overlay branches in this class.
        /// </summary>
        private System.Windows.Controls.StackPanel[] m_objAxisContainer = null;
        /// <summary>
        /// Panel along the bottom of the grid that shows every signal's legend entries as one
        /// bitmap painted by DrawAnnotations(int).
        /// </summary>
        private System.Windows.Controls.StackPanel m_objAnnotationContainer = null;
        private Canvas canvasMarkers;

        /// <summary>
        /// Per-lane hover label showing the pointer's time and, on the hovered lane, its voltage;
        /// it lives inside the canvas and stays hidden until the pointer enters one.
        /// </summary>
        private System.Windows.Controls.Label[] m_objMarkerTimeScale = null;
        /// <summary>
        /// Per-lane draggable marker thumbs; the drag handler tells them apart by the digit in
        /// their Name, so the names must keep their 1 and 2.
        /// </summary>
        private System.Windows.Controls.Primitives.Thumb[] objMarkerThumb1 = null;
        private System.Windows.Controls.Primitives.Thumb[] objMarkerThumb2 = null;
        /// <summary>
        /// Per-lane coloured title tab placed in PanContainer; pressing it selects the lane and
        /// dragging it moves that lane's container up or down.
        /// </summary>
        private System.Windows.Controls.StackPanel[] objStkPnlMove = null;
        /// <summary>
        /// Bus fill colours indexed by a bus element's ColorIndex; Update_ColorOnBusdiagram fills
        /// it with at least 20 entries.
        /// </summary>
        List<System.Windows.Media.Brush> BUS_COLOR;

        /// <summary>
        /// Lane count taken from the host's signal list when InstantiateObject last ran; every
        /// per-lane array is created with this length.
        /// </summary>
        private int NO_OF_LANES = 0;
        /// <summary>
        /// Valid sample index range per lane, 0 to RecordLength - 1; ConstructInvisibleRegion
        /// clamps visible and drawn ranges to it.
        /// </summary>
        private long[] m_SignalMaxIndex;
        private long[] m_SignalMinIndex;
        /// <summary>
        /// Drawn range per lane: the visible range widened by one visible span on each side and
        /// clamped to the record, so it covers the whole canvas width unless a record end cuts it.
        /// </summary>
        private long[] m_SignalStartIndex;
        private long[] m_SignalEndIndex;
        /// <summary>
        /// Visible range per lane, the samples shown between canvas x SIGNAL_WIDTH and 2 *
        /// SIGNAL_WIDTH; pan, zoom, undo and every redraw start from it.
        /// </summary>
        private long[] m_VisibleStartIndex;
        private long[] m_VisibleEndIndex;
        /// <summary>
        /// Canvas x of the first and last drawn samples; they are 0 and 3 * SIGNAL_WIDTH unless the
        /// drawn range was clamped at a record end.
        /// </summary>
        private long[] m_StartPixel;
        private long[] m_EndPixel;
        /// <summary>
        /// Bus reference that a finished pan sets from BusLoffset or BusRoffset depending on the
        /// pan direction; InstantiateObject resets all three to zero.
        /// </summary>
        public int BusStartRef = 0;
        public int BusLoffset = 0;
        public int BusRoffset = 0;
        /// <summary>
        /// Lane the next drawing or mouse action applies to; loops that redraw all lanes assign it
        /// before each ConstructInvisibleRegion call, so afterwards it holds the last lane they
        /// touched.
        /// </summary>
        public int CURRENT_LANE = 0;
        private bool m_IsUndoActive = false;
        /// <summary>
        /// Pointer y inside the title tab at mouse down, used to keep the grab point steady while
        /// the lane is dragged.
        /// </summary>
        private double m_Canvas1Position = 0;
        private bool m_IsCanvasMovable = false;
        /// <summary>
        /// Canvas-relative pointer position at left mouse down; the zoom rectangle and the pan
        /// offset are both measured from it.
        /// </summary>
        private int m_MouseDownX = 0;
        private int m_MouseDownY = 0;
        private int m_CursorDownY = 0;
        private int m_CursorDownX = 0;
        private int m_ZoomLeftLimit = 0;
        private int m_ZoomRightLimit = 0;
        /// <summary>
        /// Margin bounds from UpdatePanBounds that stop the canvas being dragged past its first or
        /// last drawn sample.
        /// </summary>
        private int m_PanLeftLimit = 0;
        private int m_PanRightLimit = 0;
        /// <summary>
        /// Space kept beside the plot for tabs and markers; ResizePlotCtrl subtracts it from the
        /// control width to get SIGNAL_WIDTH.
        /// </summary>
        private int m_BORDER_GAP = 25;
        /// <summary>
        /// Left offset of the signal panel inside its lane: m_AxisY_Width in overlay mode, leaving
        /// room for the first side axis, and 0 otherwise.
        /// </summary>
        private int m_PlotPosition = 0;
        /// <summary>
        /// Height of one legend row in the bottom legend panel, also the per-legend space taken off
        /// the plot heights.
        /// </summary>
        private int m_AnnoElementHeight = 10;
        private int m_AxisY_Width = 50;
        /// <summary>
        /// Total legend entries over all signals, recounted from zero by InstantiateObject and used
        /// to reserve space under the plots.
        /// </summary>
        private int m_annotationCount = 0;
        /// <summary>
        /// Marker positions as fractional sample indices shared by all lanes, so each lane maps the
        /// same index into its own pixels.
        /// </summary>
        private double m_Marker1 = 0;
        private double m_Marker2 = 0;
        /// <summary>
        /// Reference y positions inside a plot as fractions of SIGNAL_HEIGHT: the waveform is drawn
        /// between m_dRefHigh (signal maximum) and m_dRefLow (signal minimum), m_dRefMid is the
        /// gray centre line, and the bus and annotation rows start at the other values.
        /// </summary>
        private double m_dRefHigh = 0;
        private double m_dRefMid = 0;
        private double m_dRefLow = 0;
        private double m_dRefAnnoStartPt = 0;
        private double m_dRefBusStartRef = 0;
        private double m_dRefBusStartPt = 0;
        /// <summary>
        /// Set on left mouse down in pan or zoom-in mode and cleared at the end of every canvas
        /// mouse up, so pointer moves only drag or stretch while a button is held.
        /// </summary>
        private bool m_PanActivated = false;
        private bool m_ZoomActivated = false;
        /// <summary>
        /// Tool chosen in the toolbar; the canvas mouse-up handler reads it to decide which action
        /// to run.
        /// </summary>
        private SignalActivity m_CurrentActivity;
        /// <summary>
        /// Top of the hover label, m_dRefLow minus m_TimeScaleMkrPosOffset; it stays 0 until
        /// ResizePlotCtrl or a check-box handler computes it.
        /// </summary>
        private double m_TimeScaleMkrPosition = 0;
        private double m_TimeScaleMkrPosOffset = 10;
        /// <summary>
        /// Cursor put back on the grid after each redraw; SetCursor loads it for the current tool.
        /// </summary>
        private System.Windows.Input.Cursor m_DefaultCursor = null;
        private System.Windows.Input.Cursor objCursor;
        /// <summary>
        /// Set by a right mouse down so the matching mouse up only clears it and runs no tool
        /// action.
        /// </summary>
        private bool m_ContextMenuSelected = false;
        /// <summary>
        /// Canvas x where a marker is to be placed: the last right-click point, a drag position, or
        /// the default 30% and 70% positions.
        /// </summary>
        private double m_MouseRightPos = 0;

        /// <summary>
        /// True when each lane pans and zooms alone; false makes every pan, zoom, undo and fit
        /// apply to all lanes.
        /// </summary>
        public bool IsPlotIndividual;
        /// <summary>
        /// Flags for drawing the waveform, the bus rows and the markers; the check-box handlers set
        /// them and they decide which reference line fractions are used.
        /// </summary>
        public bool IsSignalReq;
        public bool IsBusReq;
        public bool IsMarkerReq;
        /// <summary>
        /// Overlay mode stacks the lanes of each OverlayList group at the same top; the common axis
        /// gives every lane of a group the range from UpdateCommonAxis.
        /// </summary>
        public bool IsOverlayEnabled = false;
        public bool IsCommonAxisEnabled = false;
        public bool IsAnnotationEnabled = false;
        /// <summary>
        /// Number format handed to each bus segment before it is drawn; the Numeric Format menu
        /// items change it.
        /// </summary>
        private BusDisplayFormat m_DisplayFormat;

        /// <summary>
        /// Per-lane list of UndoInfo ranges; ConstructInvisibleRegion appends the clamped visible
        /// range when asked, undo goes back to the second-last entry and removes the last, and fit
        /// returns to the first entry.
        /// </summary>
        public ArrayList[] UndoHistory;
        private System.Windows.Controls.TextBlock[] objTxtBlkTime;
        
        //Variables introduced for combining bus
        private int m_BusHeight = 20;
        /// <summary>
        /// Vertical gap between bus rows; each further bus of the same signal starts m_BusHeight +
        /// m_BusGap, 25 pixels, below the previous one.
        /// </summary>
        private int m_BusGap = 5;
        /// <summary>
        /// Bus elements at most this many pixels wide are candidates for merging with their narrow
        /// neighbours in DrawBusDiagram.
        /// </summary>
        private int m_OffsetToCombineBus = 5;

        //Variables introduced for overlaying signals
        List<int> m_OverlayList;

        //Stores the common axis level for an overlay structure
        private double[] m_CommonAxisMin = null;
        /// <summary>
        /// Indexed by overlay group, not by lane.
        /// </summary>
        private double[] m_CommonAxisMax = null;

        //stores normalized axis for tthe PLOT
        private double[] m_NormY_Max = null;
        /// <summary>
        /// Per-lane axis range chosen by DrawOverlayModeAxis; in overlay mode PlotSignalRegion
        /// scales samples to it instead of the signal's own minimum and maximum.
        /// </summary>
        private double[] m_NormY_Min = null;

        #endregion

        #region Properties
        public Units AxisX
        {
            get { return m_AxisX; }
            set { m_AxisX = value; }
        }

        public Units AxisY
        {
            get { return m_AxisY; }
            set { m_AxisY = value; }
        }

        /// <summary>
        /// Sizes of the overlay groups in lane order; {2, 1} puts lanes 0 and 1 in the first row
        /// and lane 2 in the second, and the group loops read one signal per counted lane, so the
        /// sizes are meant to add up to the lane count.
        /// </summary>
        public List<int> OverlayList
        {
            get { return m_OverlayList; }
            set { m_OverlayList = value; }
        }
        #endregion region

        #region Function definitions
        /// <summary>
        /// Sets the default number format and modes, builds the bus colours, wires the toolbar
        /// buttons and puts an icon on each; the wait cursor is shown meanwhile and put back after
        /// the catch, so a failing step still restores it.
        /// </summary>
        public WPFUC_SignalPlot(Host host)
        {
            System.Windows.Input.Cursor cursor = Cursor;
            Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The host is stored first because the colour lookup and every catch block use it.
                m_Host = host;

                InitializeComponent();

                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
                IsOverlayEnabled = false;
                IsAnnotationEnabled = false;
                IsCommonAxisEnabled = false;
                m_OverlayList = new List<int>();

                Update_ColorOnBusdiagram();

 
                // Each click handler selects a tool; FIT, UNDO and ZOOM_OUT also act at once by
                // calling the canvas mouse-up handler directly.
                BtnPan.Click += new RoutedEventHandler(BtnPan_Click);
                BtnZoomIn.Click += new RoutedEventHandler(BtnZoomIn_Click);
                BtnZoomOut.Click += new RoutedEventHandler(BtnZoomOut_Click);
                BtnUndo.Click += new RoutedEventHandler(BtnUndo_Click);
                BtnFTS.Click += new RoutedEventHandler(BtnFTS_Click);
                BtnMove.Click += new RoutedEventHandler(BtnMove_Click);
                BtnScreenCapture.Click += new RoutedEventHandler(BtnScrnCap_Click);

                m_IsCanvasMovable = false;
                m_CurrentActivity = SignalActivity.PAN;

                #region Load the images
                // Each icon is a System.Drawing bitmap resource written into a memory stream as
                // PNG and decoded into a WPF BitmapImage that becomes the button content; the same
                // five steps repeat for every button below.
                MemoryStream memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_icon_hand.Save(memoryStream, ImageFormat.Png);
                BitmapImage ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnPan.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_zoom.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnZoomIn.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_zoom_out.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnZoomOut.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_undo.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnUndo.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_fts.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnFTS.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.WPF_move.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnMove.Content = image;

                memoryStream = new MemoryStream();
                AppFrameWork.Properties.Resources.Camera.Save(memoryStream, ImageFormat.Png);
                ig = new BitmapImage();
                ig.BeginInit();
                ig.StreamSource = memoryStream;
                ig.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                ig.EndInit();
                image = new System.Windows.Controls.Image();
                image.Source = ig;
                BtnScreenCapture.Content = image;

                memoryStream = new MemoryStream();
                #endregion

                m_DefaultCursor = System.Windows.Input.Cursors.Hand;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot() : ", ex);
            }
            Cursor = cursor;
        }

        /// <summary>
        /// Fills BUS_COLOR from the active module's colour list, keeping gray for any index the
        /// module does not supply.
        /// </summary>
        private void Update_ColorOnBusdiagram()
        {
            try
            {
                BUS_COLOR = new System.Collections.Generic.List<System.Windows.Media.Brush>();
                System.Collections.Generic.List<System.Drawing.Color> colorList;
                int colorCnt;

                // Twenty gray entries come first, so ColorIndex values 0 to 19 always find a brush
                // even without a host or with a short module list.
                for (int i = 0; i < 20; i++)
                {
                    BUS_COLOR.Add(System.Windows.Media.Brushes.Gray);
                }

                if (m_Host == null) { return; }
                colorList = m_Host.ModuleManager.ActiveModule.UpdateBusdiagramColor();
                colorCnt = colorList.Count;

                // Extends the list when the module supplies more than 20 colours, so the copy loop
                // below never indexes past the end.
                for (int i = 20; i < colorCnt; i++)
                {
                    BUS_COLOR.Add(System.Windows.Media.Brushes.Gray);
                }

                for (int i = 0; i < colorList.Count; i++)
                {
                    // Each System.Drawing colour becomes a WPF brush channel by channel, alpha
                    // included.
                    BUS_COLOR[i] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(colorList[i].A, colorList[i].R, colorList[i].G, colorList[i].B));
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "HostApplication : Update_ColorOnBusdiagram()->", ex);
            }
        }

        #region Plot construction
        /// <summary>
        /// Returns the margin of the plot container for the given plot in overlay mode.
        /// </summary>
        /// <param name="plotIndex">Index of the plot.</param>
        public System.Windows.Thickness GetPlotContainerThickness(int plotIndex)
        {
            // Stays at zero when plotIndex lies beyond the sum of the group sizes.
            System.Windows.Thickness thickness = new System.Windows.Thickness(0, 0, 0, 0);
            try
            {
                // Walks the group sizes, adding each to a running lane count until plotIndex falls
                // below it; groupIndex stops growing from then on, so later groups only set the
                // same margin again. With OverlayList {2, 1} and SIGNAL_HEIGHT 100, lane 2 passes
                // group 0 and gets a top margin of 1 * 100 + 5 = 105.
                int groupIndex = 0;
                int plotCount = 0;
                for (int i = 0; i < OverlayList.Count; i++)
                {
                    plotCount += OverlayList[i];
                    if (plotIndex < plotCount)
                    {
                        thickness = new System.Windows.Thickness(0, groupIndex * SIGNAL_HEIGHT + 5, 0, 0);
                    }
                    else
                    {
                        groupIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "GetPlotContainerThickness() -> ", ex);
            }
            return thickness;
        }

        /// <summary>
        /// Resizes the plots and the axis containers in overlay mode.
        /// </summary>
        /// <returns>Returns true if resizing is successful else false.</returns>
        public bool ResizePlot_ForOverlayMode()
        {
            bool returnValue = true;
            try
            {
                // SIGNAL_WIDTH is reduced by one axis width for each lane of the largest group, so
                // this must run after SIGNAL_WIDTH has been reset from the control width, as
                // ResizePlotCtrl does before calling it.
                int maxOverlay = OverlayList.Max();
                m_PlotPosition = m_AxisY_Width;
                int axisIndex = 0;

                SIGNAL_WIDTH -= m_AxisY_Width * maxOverlay;
                // Height is divided by groups, not lanes, because the lanes of a group share one
                // row; legend rows are taken off first. A 400 pixel grid with no legends and two
                // groups gives 400 / 2 - 10 = 190.
                SIGNAL_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * m_AnnoElementHeight) / OverlayList.Count) - 10;
                CONTAINER_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * m_AnnoElementHeight) / OverlayList.Count) - 10;

                for (int i = 0; i < OverlayList.Count; i++)
                {
                    for (int k = 0; k < OverlayList[i]; k++)
                    {
                        // Even members of a group get an axis on the left, stepping one axis width
                        // outward, and odd members go right of the plot. With m_AxisY_Width 50 and
                        // SIGNAL_WIDTH 400, members 0 to 3 get left margins 0, 450, 50 and 500.
                        if ((k % 2) == 0)
                            m_objAxisContainer[axisIndex].Margin = new System.Windows.Thickness(m_AxisY_Width * k / 2, 0, 0, 0);
                        else
                            m_objAxisContainer[axisIndex].Margin = new System.Windows.Thickness(m_AxisY_Width + SIGNAL_WIDTH + m_AxisY_Width * (k / 2), 0, 0, 0);

                        m_objAxisContainer[axisIndex].Width = m_AxisY_Width;
                        m_objAxisContainer[axisIndex].Height = SIGNAL_HEIGHT;

                        // Only the first Border child is resized, the one ModifyPlotWidthAndHeight
                        // added.
                        for (int j = 0; j < m_objAxisContainer[axisIndex].Children.Count; j++)
                        {
                            if (m_objAxisContainer[axisIndex].Children[j].GetType().Name.ToUpper().Contains("BORDER"))
                            {
                                ((System.Windows.Controls.Border)m_objAxisContainer[axisIndex].Children[j]).Width = m_AxisY_Width;
                                ((System.Windows.Controls.Border)m_objAxisContainer[axisIndex].Children[j]).Height = SIGNAL_HEIGHT;
                                break;
                            }
                        }
                        // axisIndex counts across groups, so axis panels line up with lane numbers
                        // in group order.
                        axisIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ResizePlot_ForOverlayMode() -> ", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Calculates the plot size and creates the axis containers in overlay mode.
        /// </summary>
        /// <returns>Returns true if successful else false.</returns>
        public bool ModifyPlotWidthAndHeight()
        {
            bool returnValue = true;
            try
            {
                // Outside overlay mode nothing changes and true is returned.
                if (IsOverlayEnabled)
                {
                    int maxOverlay = OverlayList.Max();
                    m_PlotPosition = m_AxisY_Width;
                    // The plot narrows by one axis width per lane of the largest group; a 600
                    // pixel plot with 50 pixel axes and a largest group of 2 becomes 500 wide.
                    SIGNAL_WIDTH -= m_AxisY_Width * maxOverlay;
                    // This height divides the whole grid by the number of groups and does not
                    // subtract legend rows.
                    SIGNAL_HEIGHT = (int)(SignalGrid.Height / OverlayList.Count) - 10;
                    CONTAINER_HEIGHT = (int)(SignalGrid.Height / OverlayList.Count) - 10;

                    int axisIndex = 0;
                    // Panels are indexed by lane; the nested loops reach every lane in order when
                    // the group sizes add up to NO_OF_LANES.
                    m_objAxisContainer = new System.Windows.Controls.StackPanel[NO_OF_LANES];
                    for (int i = 0; i < OverlayList.Count; i++)
                    {
                        for (int k = 0; k < OverlayList[i]; k++)
                        {
                            m_objAxisContainer[axisIndex] = new System.Windows.Controls.StackPanel();
                            if ((k % 2) == 0)
                                m_objAxisContainer[axisIndex].Margin = new System.Windows.Thickness(m_AxisY_Width * k / 2, 0, 0, 0);
                            else
                                m_objAxisContainer[axisIndex].Margin = new System.Windows.Thickness(m_AxisY_Width + SIGNAL_WIDTH + m_AxisY_Width * (k / 2), 0, 0, 0);

                            m_objAxisContainer[axisIndex].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                            m_objAxisContainer[axisIndex].Width = m_AxisY_Width;
                            m_objAxisContainer[axisIndex].Height = SIGNAL_HEIGHT;

                            System.Windows.Controls.Border border = new System.Windows.Controls.Border();
                            border.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                            border.BorderThickness = new System.Windows.Thickness(1);
                            border.Height = SIGNAL_HEIGHT;
                            border.Width = m_AxisY_Width;
                            border.CornerRadius = new System.Windows.CornerRadius(2);
                            // The axis border takes the colour of its own lane, so
                            // InstantiateObject sets the first four ForeColor values before
                            // calling this.
                            border.BorderBrush = m_Host.DisplayInfo.Signals.Signals[axisIndex].ForeColor;
                            m_objAxisContainer[axisIndex].Children.Add(border);

                            axisIndex++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "ModifyPlotWidthAndHeight() -> ", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Draws the vertical axis of every plot in overlay mode.
        /// </summary>
        /// <returns>Returns true if rendering is successful else false.</returns>
        public bool DrawOverlayModeAxis()
        {
            bool returnValue = true;
            int fontSize = 11;
            // Helpers.NO_DECIMAL_DIGITS is shared formatting state; it is 1 for these labels and
            // is set to 3 after the catch, even when drawing fails.
            Helpers.NO_DECIMAL_DIGITS = 1;
            try
            {
                if (IsOverlayEnabled)
                {
                    System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface("Arial");
                    int lane = 0;
                    double axisMax = 0;
                    double axisMin = 0;

                    // Normalized ranges are rebuilt on every call; PlotSignalRegion reads them for
                    // overlay lanes, so they must exist before those lanes are drawn.
                    m_NormY_Min = new double[NO_OF_LANES];
                    m_NormY_Max = new double[NO_OF_LANES];

                    for (int group = 0; group < OverlayList.Count; group++)
                    {
                        for (int k = 0; k < OverlayList[group]; k++)
                        {
                            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                            System.Windows.Media.DrawingContext objGraphicContext = drawingVisual.RenderOpen();

                            // With a common axis every member takes its group's range from
                            // UpdateCommonAxis and only the first member's axis panel stays
                            // visible; otherwise each lane uses its own signal's minimum and
                            // maximum.
                            if (IsCommonAxisEnabled)
                            {
                                axisMax = m_CommonAxisMax[group];
                                axisMin = m_CommonAxisMin[group];

                                if (k == 0)
                                    m_objAxisContainer[lane].Visibility = Visibility.Visible;
                                else
                                    m_objAxisContainer[lane].Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                m_objAxisContainer[lane].Visibility = Visibility.Visible;
                                axisMax = m_Host.DisplayInfo.Signals.Signals[lane].Signal.MaxValue;
                                axisMin = m_Host.DisplayInfo.Signals.Signals[lane].Signal.MinValue;
                            }

                            double step = 1;
                            // Values under 1 are scaled to whole numbers with one exponent digit,
                            // the last character of the minimum written in exponent notation, so
                            // the exponent's sign is not kept. For minimum 0.003 and maximum 0.008
                            // the digit is 3, giving 3 and 8, a difference of 5 and a step of 0.5,
                            // so the axis spans 0.003 to 0.008 in steps of 0.0005.
                            if (axisMin < 1)
                            {
                                string exponentText = axisMin.ToString("#.E+0");
                                int exponent = 0;
                                int.TryParse(exponentText[exponentText.Length - 1].ToString(), out exponent);

                                double scaledMin = axisMin * Math.Pow(10, exponent);
                                int floorMin = (int)Math.Floor(scaledMin);
                                double scaledMax = axisMax * Math.Pow(10, exponent);
                                int ceilMax = (int)Math.Ceiling(scaledMax);

                                double dNormDiff = ceilMax - floorMin;
                                int normDiff = ceilMax - floorMin;
                                double normStep = 1;

                                // Each band picks a step so that ten steps cover the difference,
                                // rounding up to a coarser unit in integer arithmetic; a
                                // difference of 37 gives 37 / 10 + 1 = 4, covering 40. Differences
                                // above 1e9 only log the value and keep a step of 1.
                                if (dNormDiff <= 10)
                                    normStep = normDiff / 1 * 0.1;
                                else if (dNormDiff <= 100)
                                    normStep = normDiff / 10 + 1;
                                else if (dNormDiff <= 1000)
                                    normStep = (int)((normDiff / 100 + 1) * 10.0);
                                else if (dNormDiff <= 10000)
                                    normStep = (int)((normDiff / 1000 + 1) * 100.0);
                                else if (dNormDiff <= 100000)
                                    normStep = (int)((normDiff / 10000 + 1) * 1000.0);
                                else if (dNormDiff <= 1e+06)
                                    normStep = (int)((normDiff / 100000 + 1) * 10000.0);
                                else if (dNormDiff <= 1e+07)
                                    normStep = (int)((normDiff / 1000000 + 1) * 100000.0);
                                else if (dNormDiff <= 1e+08)
                                    normStep = (int)((normDiff / 10000000 + 1) * 1e+06);
                                else if (dNormDiff <= 1e+09)
                                    normStep = (int)((normDiff / 100000000 + 1) * 1e+07);
                                else
                                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "DrawOverlayModeAxis() : 'dNormDiff' valu = " + dNormDiff.ToString());

                                // The axis starts at the rounded-down minimum and ends ten steps
                                // higher; dividing by 10 to the exponent returns the limits and
                                // step to the signal's units.
                                axisMin = floorMin;
                                axisMax = floorMin + normStep * 10;

                                m_NormY_Min[lane] = axisMin * Math.Pow(10, -1 * exponent);
                                m_NormY_Max[lane] = axisMax * Math.Pow(10, -1 * exponent);
                                step = normStep * Math.Pow(10, -1 * exponent);
                            }
                            else
                            {
                                // For minimums of 1 or more, unitStep is one tenth of the next
                                // power of ten at or above the range, and the start is rounded
                                // down to a multiple of unitStep / 10. Minimum 2 and maximum 40
                                // give range 38, unitStep 10 and start 2; since 38 is at most 50
                                // the step halves to 5, so the axis runs from 2 to 52.
                                int range = (int)(axisMax - axisMin);
                                int unitStep = 1;

                                if (range <= 100)
                                    unitStep = 10;
                                else if (range <= 1000)
                                    unitStep = 100;
                                else if (range <= 10000)
                                    unitStep = 1000;
                                else if (range <= 100000)
                                    unitStep = 10000;
                                else if (range <= 1e+06)
                                    unitStep = 100000;
                                else if (range <= 1e+07)
                                    unitStep = 1000000;
                                else if (range <= 1e+08)
                                    unitStep = 10000000;
                                else if (range <= 1e+09)
                                    unitStep = 100000000;
                                else if (range <= 1e+10)
                                    unitStep = 1000000000;

                                // Integer division drops the remainder: a minimum of 1234 with
                                // unitStep 1000 starts the axis at 1200.
                                int axisStart = (int)Math.Floor(axisMin) / (unitStep / 10);
                                axisStart *= unitStep / 10;

                                // Halving after the start is fixed keeps the start on the coarser
                                // grid while doubling the label density for narrow ranges.
                                if (range <= 5 * unitStep)
                                    unitStep /= 2;

                                m_NormY_Min[lane] = axisStart;
                                m_NormY_Max[lane] = axisStart + unitStep * 10;
                                step = unitStep;
                            }

                            fontSize = 9;

                            //Only the first plot of a group shows the common axis.
                            if (IsCommonAxisEnabled && k != 0)
                            {
                                // This lane's normalized range is already stored, so a member
                                // without its own visible axis still draws to the group's scale.
                                lane++;
                                continue;
                            }

                            // Eleven labels run from the axis minimum to minimum + 10 * step,
                            // placed from just above m_dRefLow upwards in tenths of the waveform
                            // band, so each one lines up with a grid line drawn by ResizeScales.
                            for (int n = 0; n < 11; n++)
                            {
                                double value = m_NormY_Min[lane] + step * n;
                                string text = "";
                                double gap = (m_dRefLow - m_dRefHigh) / 10;

                                // The label format follows the signal's y-axis unit; any other
                                // unit leaves the label empty.
                                if (m_Host.DisplayInfo.Signals.Signals[lane].Signal.Unit_AxisY == Units.SECONDS)
                                    text = Helpers.FormatTime(value, Units.BASE_UNIT);
                                else if (m_Host.DisplayInfo.Signals.Signals[lane].Signal.Unit_AxisY == Units.THROUGPUT)
                                    text = Helpers.FormatThroughput(value, Units.BASE_UNIT);
                                else if (m_Host.DisplayInfo.Signals.Signals[lane].Signal.Unit_AxisY == Units.VOLTS)
                                    text = Helpers.FormatVolt(value, Units.BASE_UNIT);

                                System.Windows.Media.Brush brush = m_Host.DisplayInfo.Signals.Signals[lane].ForeColor;
                                System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, brush);
                                objGraphicContext.DrawText(formattedText, new System.Windows.Point(5, m_dRefLow - 5 - gap * n));
                            }

                            objGraphicContext.Close();

                            // The labels are rendered once into a bitmap the width of the axis
                            // panel and the height of the plot, and the bitmap becomes the panel
                            // background.
                            System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)m_objAxisContainer[lane].Width, SIGNAL_HEIGHT, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                            bmp.Render(drawingVisual);
                            System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush();
                            ib.ImageSource = bmp;
                            m_objAxisContainer[lane].Background = ib;

                            lane++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "DrawOverlayModeAxis() -> ", ex);
            }
            Helpers.NO_DECIMAL_DIGITS = 3;
            return returnValue;
        }

        /// <summary>
        /// Calculates the common axis limits for every overlay group.
        /// </summary>
        public void UpdateCommonAxis()
        {
            try
            {
                double groupMax = 0;
                double groupMin = 0;
                int signalIndex = 0;
                double newMin = 0;
                double newMax = 0;

                // Both arrays are sized by group count and indexed by group.
                m_CommonAxisMax = new double[OverlayList.Count];
                m_CommonAxisMin = new double[OverlayList.Count];

                for (int i = 0; i < OverlayList.Count; i++)
                {
                    for (int k = 0; k < OverlayList[i]; k++)
                    {
                        // The first member seeds the group's range and every member, the first
                        // included, widens it; members ranging 0 to 3 and -1 to 2 give the group
                        // -1 to 3.
                        if (k == 0)
                        {
                            groupMax = m_Host.DisplayInfo.Signals.Signals[signalIndex].Signal.MaxValue;
                            groupMin = m_Host.DisplayInfo.Signals.Signals[signalIndex].Signal.MinValue;
                        }

                        newMax = Math.Max(groupMax, m_Host.DisplayInfo.Signals.Signals[signalIndex].Signal.MaxValue);
                        newMin = Math.Min(groupMin, m_Host.DisplayInfo.Signals.Signals[signalIndex].Signal.MinValue);
                        groupMax = newMax;
                        groupMin = newMin;
                        // signalIndex keeps counting across groups, so signals are taken in the
                        // same group order as the lanes.
                        signalIndex++;
                    }
                    m_CommonAxisMax[i] = groupMax;
                    m_CommonAxisMin[i] = groupMin;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "UpdateCommonAxis() -> ", ex);
            }
        }

        /// <summary>
        /// Removes the plot objects from the containers.
        /// </summary>
        /// <returns>Returns true if successful else false.</returns>
        public bool DisposeObjects()
        {
            bool returnValue = true;
            try
            {
                // Title tabs live in PanContainer, not in the grid, so they are removed
                // separately.
                if (objStkPnlMove != null)
                {
                    for (int i = 0; i < objStkPnlMove.Length; i++)
                    {
                        if (PanContainer.Children.Contains(objStkPnlMove[i]))
                        {
                            PanContainer.Children.Remove(objStkPnlMove[i]);
                        }
                    }
                }

                // Every grid child except the fixed grid border is removed; the index steps back
                // after each removal because the following children move down one place.
                for (int i = 0; i < SignalGrid.Children.Count; i++)
                {
                    if (SignalGrid.Children[i] != BorderSignalGrid)
                    {
                        SignalGrid.Children.Remove(SignalGrid.Children[i]);
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "DisposeObjects() -> ", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Creates the containers, canvases, markers and menus for all the signals.
        /// </summary>
        /// <param name="signalWindowWidth">Width of the signal window.</param>
        /// <param name="signalWindowHeight">Height of the signal window.</param>
        /// <returns>Returns true if the objects are created else false.</returns>
        public bool InstantiateObject(int signalWindowWidth, int signalWindowHeight)
        {
            // Builds every lane from scratch for the host's current signals: sizes, panels,
            // canvas, context menu, title tab, zoom rectangle, hover label, markers and undo
            // lists. With no signals it logs and returns false before building anything. It draws
            // no waveform; ConstructInvisibleRegion or ConstructAllInvisibleRegion sets the ranges
            // and draws afterwards.
            System.Windows.Input.Cursor cursor = Cursor;
            Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // Zeroing the chunk range makes the chunk-reuse test in PlotSignalRegion fail, so
                // the next partial-data draw reads fresh data.
                m_PrevStart = 0;
                m_PrevEnd = 0;
                IsSignalReq = true;
                IsBusReq = true;
                IsMarkerReq = true;
                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;

                // Clipping hides the parts of the wide canvases that extend past the grid.
                SignalGrid.ClipToBounds = true;
                PanContainer.Height = signalWindowHeight;
                // The grid takes the window height less the toolbar; plot heights are carved from
                // it below.
                SignalGrid.Height = signalWindowHeight - PanToolBar.Height;
                SIGNAL_WIDTH = signalWindowWidth;
                CONTAINER_WIDTH = signalWindowWidth;
                IsPlotIndividual = false;
                // The outer panel and toolbar are m_BORDER_GAP wider than the plot to leave room
                // for tabs and markers.
                PanContainer.Width = SIGNAL_WIDTH + m_BORDER_GAP;
                PanToolBar.Width = SIGNAL_WIDTH + m_BORDER_GAP;
                SignalGrid.Width = SIGNAL_WIDTH;
                SignalGrid.Margin = new System.Windows.Thickness(5, 0, 0, 0);

                BusStartRef = 0;
                BusLoffset = 0;
                BusRoffset = 0;

                NO_OF_LANES = m_Host.DisplayInfo.Signals.Signals.Count;
                if (NO_OF_LANES <= 0)
                {
                    m_Host.WriteToDebugLogger(DebugModeType.STATUS, "There is no signal information to plot");
                    return false;
                }

                // In overlay mode with no groups given, each lane becomes its own group of one.
                if (IsOverlayEnabled && OverlayList.Count <= 0)
                {
                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        OverlayList.Add(1);
                    }
                }

                m_annotationCount = 0;
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    // Sums the legends of all signals; the count starts from zero on every call.
                    m_annotationCount += m_Host.DisplayInfo.Signals.Signals[i].Signal.LegendList.Count;
                }

                // The first four signals get fixed colours; any further signal keeps the ForeColor
                // it already has.
                if (m_Host.DisplayInfo.Signals.Signals.Count > 0) m_Host.DisplayInfo.Signals.Signals[0].ForeColor = System.Windows.Media.Brushes.Yellow;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 1) m_Host.DisplayInfo.Signals.Signals[1].ForeColor = System.Windows.Media.Brushes.MediumSpringGreen;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 2) m_Host.DisplayInfo.Signals.Signals[2].ForeColor = System.Windows.Media.Brushes.Violet;
                if (m_Host.DisplayInfo.Signals.Signals.Count > 3) m_Host.DisplayInfo.Signals.Signals[3].ForeColor = System.Windows.Media.Brushes.DarkOrange;

                // objSignal starts on lane 0 because ResizeScales, called for each lane while
                // building, reads its trigger settings.
                objSignal = m_Host.DisplayInfo.Signals.Signals[0];

                // A 450 pixel grid with two legends of 10 pixels and three lanes gives (int)(430 /
                // 3) - 10 = 133 pixels per plot.
                SIGNAL_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * m_AnnoElementHeight) / NO_OF_LANES) - 10;
                CONTAINER_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * m_AnnoElementHeight) / NO_OF_LANES) - 10;

                // Overlay mode replaces the height with a per-group height and narrows the plot
                // for side axes before the reference lines are derived from SIGNAL_HEIGHT.
                if (IsOverlayEnabled)
                {
                    IsPlotIndividual = false;
                    ModifyPlotWidthAndHeight();
                    UpdateCommonAxis();
                }
                else
                {
                    m_PlotPosition = 0;
                }

                // The reference lines are fractions of the plot height; with 133 pixels the bus
                // row starts at 6.65 and the waveform band runs from y 66.5 to 119.7.
                m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                m_dRefLow = 0.90 * SIGNAL_HEIGHT;

                m_objPlotContainer = new System.Windows.Controls.StackPanel[NO_OF_LANES];
                m_objSignalContainer = new System.Windows.Controls.StackPanel[NO_OF_LANES];
                m_objCanvasPlot = new System.Windows.Controls.Canvas[NO_OF_LANES];

                #region Annotation container
                m_objAnnotationContainer = new System.Windows.Controls.StackPanel();
                m_objAnnotationContainer.Width = CONTAINER_WIDTH;
                // The panel is one legend row per entry plus 8 pixels high and sits on the bottom
                // edge of the grid through its top margin.
                m_objAnnotationContainer.Height = m_annotationCount * m_AnnoElementHeight + 8;
                m_objAnnotationContainer.Margin = new System.Windows.Thickness(0, SignalGrid.Height - m_objAnnotationContainer.Height, 0, 0);
                m_objAnnotationContainer.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                m_objAnnotationContainer.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                System.Windows.Controls.Border annoBorder = new System.Windows.Controls.Border();
                annoBorder.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                annoBorder.CornerRadius = new System.Windows.CornerRadius(5);
                annoBorder.Width = CONTAINER_WIDTH;
                annoBorder.Height = m_objAnnotationContainer.Height;
                annoBorder.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                annoBorder.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                annoBorder.Background = System.Windows.Media.Brushes.Transparent;
                annoBorder.BorderBrush = System.Windows.Media.Brushes.White;
                m_objAnnotationContainer.Children.Add(annoBorder);

                // Legends are painted here because the panel size is already final.
                DrawAnnotations(m_annotationCount);
                #endregion

                objTxtBlkTime = new System.Windows.Controls.TextBlock[NO_OF_LANES];
                m_objMarkerTimeScale = new System.Windows.Controls.Label[NO_OF_LANES];
                objMarkerThumb1 = new System.Windows.Controls.Primitives.Thumb[NO_OF_LANES];
                objMarkerThumb2 = new System.Windows.Controls.Primitives.Thumb[NO_OF_LANES];
                objStkPnlMove = new System.Windows.Controls.StackPanel[NO_OF_LANES];
                rectZoom = new System.Windows.Shapes.Rectangle[NO_OF_LANES];

                // The index arrays start at zero; only the first ConstructInvisibleRegion call
                // gives a lane real visible and drawn ranges.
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

                for (int lane = 0; lane < NO_OF_LANES; lane++)
                {
                    #region Containers
                    m_objPlotContainer[lane] = new System.Windows.Controls.StackPanel();
                    m_objSignalContainer[lane] = new System.Windows.Controls.StackPanel();

                    // In overlay mode the signal panel is pulled up one plot height so it sits
                    // over the axis panel that precedes it in the same container.
                    if (IsOverlayEnabled)
                        m_objSignalContainer[lane].Margin = new System.Windows.Thickness(m_PlotPosition, -SIGNAL_HEIGHT, 0, 0);
                    else
                        m_objSignalContainer[lane].Margin = new System.Windows.Thickness(m_PlotPosition, 0, 0, 0);

                    m_objSignalContainer[lane].Background = System.Windows.Media.Brushes.Transparent;
                    m_objSignalContainer[lane].Height = SIGNAL_HEIGHT;
                    m_objSignalContainer[lane].Width = SIGNAL_WIDTH;
                    m_objSignalContainer[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    m_objSignalContainer[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    m_objSignalContainer[lane].Name = "SignalContainer" + lane.ToString();
                    m_objSignalContainer[lane].Tag = lane;

                    // Overlay lanes of a group share one top margin and so draw on top of each
                    // other; plain lanes stack with 5 pixel gaps, lane n at n * SIGNAL_HEIGHT + 5
                    // * (n + 1).
                    if (IsOverlayEnabled)
                    {
                        m_objSignalContainer[lane].ClipToBounds = true;
                        m_objPlotContainer[lane].Margin = GetPlotContainerThickness(lane);
                        m_objPlotContainer[lane].ClipToBounds = true;
                    }
                    else
                    {
                        m_objPlotContainer[lane].Margin = new System.Windows.Thickness(0, SIGNAL_HEIGHT * lane + 5 * (lane + 1), 0, 0);
                    }

                    m_objPlotContainer[lane].Background = System.Windows.Media.Brushes.Transparent;
                    m_objPlotContainer[lane].Height = SIGNAL_HEIGHT;
                    m_objPlotContainer[lane].Width = CONTAINER_WIDTH;
                    m_objPlotContainer[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    m_objPlotContainer[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    m_objPlotContainer[lane].Name = "PlotContainer" + lane.ToString();
                    m_objPlotContainer[lane].Tag = lane;

                    // Adds the border as the first child of the empty signal panel and paints the
                    // grid background; the canvas is added later, after the border.
                    DrawVerticalAndHorizontalScales(lane);
                    #endregion

                    #region Canvas
                    m_objCanvasPlot[lane] = new System.Windows.Controls.Canvas();
                    // The canvas starts one plot width to the left and one plot height up, so its
                    // middle third lies over the border and grid in the signal panel.
                    m_objCanvasPlot[lane].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, 0, 0);
                    m_objCanvasPlot[lane].Background = System.Windows.Media.Brushes.Transparent;
                    m_objCanvasPlot[lane].Height = SIGNAL_HEIGHT;
                    m_objCanvasPlot[lane].Width = SIGNAL_WIDTH * 3;
                    m_objCanvasPlot[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    m_objCanvasPlot[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    m_objCanvasPlot[lane].Name = "CanvasPlot" + lane.ToString();
                    m_objCanvasPlot[lane].Tag = lane;
                    #endregion

                    #region Context menu
                    // Every lane builds a full menu, but SignalGrid holds only one, so each pass
                    // replaces the previous one and the last lane's menu is shown; the marker
                    // items act on CURRENT_LANE, which the right mouse down has set.
                    System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

                    System.Windows.Controls.MenuItem menuMarker1 = new System.Windows.Controls.MenuItem();
                    menuMarker1.Header = "Set Marker1";
                    menuMarker1.Tag = lane;
                    menuMarker1.Click += new RoutedEventHandler(objMenuItemM1_Click);

                    System.Windows.Controls.MenuItem menuMarker2 = new System.Windows.Controls.MenuItem();
                    menuMarker2.Header = "Set Marker2";
                    menuMarker2.Tag = lane;
                    menuMarker2.Click += new RoutedEventHandler(objMenuItemM2_Click);

                    System.Windows.Controls.MenuItem menuFormat = new System.Windows.Controls.MenuItem();
                    menuFormat.Header = "Numeric Format";
                    menuFormat.Tag = lane;

                    System.Windows.Controls.MenuItem menuKDWord = new System.Windows.Controls.MenuItem();
                    menuKDWord.Header = "K/D Words";
                    menuKDWord.Tag = lane;
                    menuKDWord.IsCheckable = true;
                    menuKDWord.IsChecked = false;
                    menuKDWord.Click += new RoutedEventHandler(objMI_KDword_Click);
                    menuFormat.Items.Add(menuKDWord);

                    System.Windows.Controls.MenuItem menuHex = new System.Windows.Controls.MenuItem();
                    menuHex.Header = "HEXA-DECIMAL";
                    menuHex.Tag = lane;
                    menuHex.IsCheckable = true;
                    menuHex.IsChecked = true;
                    menuHex.Click += new RoutedEventHandler(objMI_HEX_Click);
                    menuFormat.Items.Add(menuHex);

                    System.Windows.Controls.MenuItem menuDecimal = new System.Windows.Controls.MenuItem();
                    menuDecimal.Header = "DECIMAL";
                    menuDecimal.Tag = lane;
                    menuDecimal.IsCheckable = true;
                    menuDecimal.IsChecked = false;
                    menuDecimal.Click += new RoutedEventHandler(objMI_DECI_Click);
                    menuFormat.Items.Add(menuDecimal);

                    System.Windows.Controls.MenuItem menuBinary = new System.Windows.Controls.MenuItem();
                    menuBinary.Header = "BINARY";
                    menuBinary.Tag = lane;
                    menuBinary.IsCheckable = true;
                    menuBinary.IsChecked = false;
                    menuBinary.Click += new RoutedEventHandler(objMI_BIN_Click);
                    menuFormat.Items.Add(menuBinary);

                    contextMenu.Items.Add(menuMarker1);
                    contextMenu.Items.Add(menuMarker2);
                    contextMenu.Items.Add(menuFormat);
                    SignalGrid.ContextMenu = contextMenu;

                    // Overlay mode disables the marker and format items and adds one that puts the
                    // plots back in their default layout.
                    if (IsOverlayEnabled)
                    {
                        for (int k = 0; k < contextMenu.Items.Count; k++)
                        {
                            ((System.Windows.Controls.MenuItem)contextMenu.Items[k]).IsEnabled = false;
                        }

                        System.Windows.Controls.MenuItem menuAlign = new System.Windows.Controls.MenuItem();
                        menuAlign.Header = "Align Default";
                        menuAlign.Click += new RoutedEventHandler(objMI_Align_Click);
                        contextMenu.Items.Add(menuAlign);
                    }
                    #endregion

                    // All canvases share the same handlers, which find their lane through the
                    // canvas Tag.
                    m_objCanvasPlot[lane].MouseDown += new System.Windows.Input.MouseButtonEventHandler(canvas1_MouseDown);
                    m_objCanvasPlot[lane].MouseMove += new System.Windows.Input.MouseEventHandler(canvas1_MouseMove);
                    m_objCanvasPlot[lane].MouseUp += new System.Windows.Input.MouseButtonEventHandler(canvas1_MouseUp);
                    m_objCanvasPlot[lane].MouseLeave += new System.Windows.Input.MouseEventHandler(canvas1_MouseLeave);
                    m_objCanvasPlot[lane].MouseEnter += new System.Windows.Input.MouseEventHandler(WPFUC_SignalPlot_MouseEnter);

                    #region Move label
                    objStkPnlMove[lane] = new System.Windows.Controls.StackPanel();
                    objStkPnlMove[lane].Background = m_Host.DisplayInfo.Signals.Signals[lane].ForeColor;
                    objStkPnlMove[lane].Height = 12;
                    objStkPnlMove[lane].Width = 15;
                    objStkPnlMove[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    objStkPnlMove[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    // The tab sits near the middle of its plot, height / 2.2 below the container
                    // top, minus the grid height; the move, align and resize code reuse this
                    // formula so the tab follows its plot.
                    objStkPnlMove[lane].Margin = new System.Windows.Thickness(0, m_objPlotContainer[lane].Margin.Top + m_objPlotContainer[lane].Height / 2.2 - SignalGrid.Height, 0, 0);

                    System.Windows.Controls.TextBlock txtTitle = new System.Windows.Controls.TextBlock();
                    txtTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    txtTitle.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    txtTitle.Text = m_Host.DisplayInfo.Signals.Signals[lane].Title;
                    // Overlay tabs show the signal Name instead of its Title.
                    if (IsOverlayEnabled)
                    {
                        txtTitle.Text = m_Host.DisplayInfo.Signals.Signals[lane].Name;
                    }
                    txtTitle.Foreground = System.Windows.Media.Brushes.Black;
                    objStkPnlMove[lane].Children.Add(txtTitle);
                    objStkPnlMove[lane].Tag = lane;

                    objStkPnlMove[lane].MouseDown += new System.Windows.Input.MouseButtonEventHandler(BtnCVMove_MouseDown);
                    objStkPnlMove[lane].MouseMove += new System.Windows.Input.MouseEventHandler(BtnCVMove_MouseMove);
                    objStkPnlMove[lane].MouseUp += new System.Windows.Input.MouseButtonEventHandler(BtnCVMove_MouseUp);
                    objStkPnlMove[lane].MouseLeave += new System.Windows.Input.MouseEventHandler(BtnCVMove_MouseLeave);
                    PanContainer.Children.Add(objStkPnlMove[lane]);
                    #endregion

                    // Nesting: canvas inside the signal panel, signal panel (after the overlay
                    // axis panel) inside the plot container, container inside the grid.
                    m_objSignalContainer[lane].Children.Add(m_objCanvasPlot[lane]);
                    if (IsOverlayEnabled)
                    {
                        m_objPlotContainer[lane].Children.Add(m_objAxisContainer[lane]);
                    }
                    m_objPlotContainer[lane].Children.Add(m_objSignalContainer[lane]);
                    SignalGrid.Children.Add(m_objPlotContainer[lane]);

                    #region Zoom rectangle
                    rectZoom[lane] = new System.Windows.Shapes.Rectangle();
                    rectZoom[lane].Visibility = Visibility.Visible;
                    rectZoom[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    rectZoom[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    System.Windows.Media.SolidColorBrush zoomFill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    zoomFill.Opacity = 0.4;
                    rectZoom[lane].Stroke = System.Windows.Media.Brushes.White;
                    rectZoom[lane].Fill = zoomFill;
                    // This height is replaced at mouse down: plot height in individual mode, full
                    // grid height otherwise.
                    rectZoom[lane].Height = m_objPlotContainer[lane].Height;
                    rectZoom[lane].RadiusX = 10;
                    rectZoom[lane].RadiusY = 10;
                    rectZoom[lane].MouseUp += new System.Windows.Input.MouseButtonEventHandler(rectZoom_MouseUp);
                    m_objCanvasPlot[lane].Children.Add(rectZoom[lane]);
                    #endregion

                    #region Time scale label
                    m_objMarkerTimeScale[lane] = new System.Windows.Controls.Label();
                    m_objMarkerTimeScale[lane].Name = "objMarkerThumbTime1";
                    m_objMarkerTimeScale[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    m_objMarkerTimeScale[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    m_objMarkerTimeScale[lane].VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                    m_objMarkerTimeScale[lane].Padding = new System.Windows.Thickness(0, 0, 0, 0);
                    // The hover label starts in the middle of the visible third at the bottom
                    // reference line.
                    m_objMarkerTimeScale[lane].Margin = new System.Windows.Thickness(1.5 * SIGNAL_WIDTH, m_dRefLow, 0, 0);
                    m_objMarkerTimeScale[lane].BorderBrush = System.Windows.Media.Brushes.White;
                    m_objMarkerTimeScale[lane].BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);

                    System.Windows.Media.SolidColorBrush timeScaleBack = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Maroon);
                    timeScaleBack.Opacity = 0.6;
                    m_objMarkerTimeScale[lane].Foreground = System.Windows.Media.Brushes.White;
                    m_objMarkerTimeScale[lane].Background = timeScaleBack;
                    m_objMarkerTimeScale[lane].Tag = lane;
                    m_objMarkerTimeScale[lane].Visibility = Visibility.Hidden;
                    m_objCanvasPlot[lane].Children.Add(m_objMarkerTimeScale[lane]);
                    #endregion

                    #region Markers
                    objMarkerThumb1[lane] = new System.Windows.Controls.Primitives.Thumb();
                    objMarkerThumb1[lane].Name = "objMarkerThumb1";
                    objMarkerThumb1[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    objMarkerThumb1[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    // Markers start at 25% and 50% across the visible third and stay hidden until
                    // the marker check box is ticked.
                    objMarkerThumb1[lane].Margin = new System.Windows.Thickness(1.25 * SIGNAL_WIDTH, 0, 0, 0);
                    objMarkerThumb1[lane].BorderBrush = System.Windows.Media.Brushes.Transparent;
                    objMarkerThumb1[lane].BorderThickness = new System.Windows.Thickness(4, 2, 2, 4);
                    objMarkerThumb1[lane].Cursor = System.Windows.Input.Cursors.SizeWE;
                    objMarkerThumb1[lane].Width = 8;
                    objMarkerThumb1[lane].Height = SIGNAL_HEIGHT;
                    objMarkerThumb1[lane].Tag = lane;
                    objMarkerThumb1[lane].Visibility = Visibility.Hidden;
                    objMarkerThumb1[lane].DragDelta += new DragDeltaEventHandler(WPFUC_SignalPlot_DragOver);
                    m_objCanvasPlot[lane].Children.Add(objMarkerThumb1[lane]);

                    objMarkerThumb2[lane] = new System.Windows.Controls.Primitives.Thumb();
                    objMarkerThumb2[lane].Name = "objMarkerThumb2";
                    objMarkerThumb2[lane].Background = System.Windows.Media.Brushes.Maroon;
                    objMarkerThumb2[lane].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    objMarkerThumb2[lane].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    objMarkerThumb2[lane].Margin = new System.Windows.Thickness(1.5 * SIGNAL_WIDTH, 0, 0, 0);
                    objMarkerThumb2[lane].BorderBrush = System.Windows.Media.Brushes.Transparent;
                    objMarkerThumb2[lane].BorderThickness = new System.Windows.Thickness(4, 2, 2, 4);
                    objMarkerThumb2[lane].Cursor = System.Windows.Input.Cursors.SizeWE;
                    objMarkerThumb2[lane].Width = 8.5;
                    objMarkerThumb2[lane].Visibility = Visibility.Hidden;
                    objMarkerThumb2[lane].Height = SIGNAL_HEIGHT;
                    objMarkerThumb2[lane].Tag = lane;
                    objMarkerThumb2[lane].DragDelta += new DragDeltaEventHandler(WPFUC_SignalPlot_DragOver);
                    m_objCanvasPlot[lane].Children.Add(objMarkerThumb2[lane]);

                    if (IsOverlayEnabled)
                    {
                        objMarkerThumb1[lane].Visibility = Visibility.Hidden;
                        objMarkerThumb2[lane].Visibility = Visibility.Hidden;
                    }
                    #endregion
                }

                if (IsOverlayEnabled)
                {
                    // Outside overlay mode the legend panel is built and painted but not added to
                    // the grid.
                    SignalGrid.Children.Add(m_objAnnotationContainer);
                }

                // Each lane starts with an empty history; the first ConstructInvisibleRegion call
                // that records history supplies the entry fit returns to.
                UndoHistory = new ArrayList[NO_OF_LANES];
                for (int i = 0; i < UndoHistory.Length; i++)
                {
                    UndoHistory[i] = new ArrayList();
                }

                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    m_SignalMinIndex[i] = 0;
                    // The last valid index is RecordLength - 1, so a 10000 sample record allows 0
                    // to 9999.
                    m_SignalMaxIndex[i] = m_Host.DisplayInfo.Signals.Signals[i].Signal.RecordLength - 1;
                }

                // Border visibility and marker heights depend on IsPlotIndividual, which was set
                // to false above.
                Toggle_Border_Visibility();
                Align_Markers();

                chkBoxMarker.IsChecked = false;
                lblMarker1.Visibility = Visibility.Hidden;
                lblMarker2.Visibility = Visibility.Hidden;
                lblMarkerDiff.Visibility = Visibility.Hidden;

                // Overlay mode hides the bus and marker check boxes, turns the group and signal
                // check boxes into the common-axis and border switches, draws the side axes and
                // starts with borders hidden.
                if (IsOverlayEnabled)
                {
                    chkBoxBus.IsChecked = false;
                    chkBoxBus.Visibility = Visibility.Hidden;
                    chkBoxMarker.IsChecked = false;
                    chkBoxMarker.Visibility = Visibility.Hidden;
                    IsSignalReq = true;
                    IsMarkerReq = false;
                    IsBusReq = false;
                    IsPlotIndividual = false;

                    DrawOverlayModeAxis();
                    chkBoxGroup.Content = "Use Common Axis";
                    chkBoxSignal.Content = "Enable Plot Border";
                    chkBoxSignal.IsChecked = false;
                    EnableDisablePlotBorders(false);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "InstantiateObject() : ", ex);
                return false;
            }
            Cursor = cursor;
            return true;
        }

        /// <summary>
        /// Creates the border of the plot and draws its scales.
        /// </summary>
        /// <param name="index">Index of the plot.</param>
        /// <returns>Returns true if successful else false.</returns>
        public bool DrawVerticalAndHorizontalScales(int index)
        {
            try
            {
                // The border is created before ResizeScales runs and added after it, becoming the
                // first child of the signal panel during construction.
                System.Windows.Controls.Border border = new System.Windows.Controls.Border();
                border.BorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
                border.CornerRadius = new System.Windows.CornerRadius(6);
                border.Width = SIGNAL_WIDTH;
                border.Height = SIGNAL_HEIGHT;
                border.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                border.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                border.Background = System.Windows.Media.Brushes.Transparent;
                border.BorderBrush = m_Host.DisplayInfo.Signals.Signals[index].ForeColor;

                ResizeScales(index);
                m_objSignalContainer[index].Children.Add(border);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "DrawVerticalAndHorizontalScales() : ", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws the grid lines, the voltage limits and the time scale of the plot.
        /// </summary>
        /// <param name="index">Index of the plot.</param>
        public void ResizeScales(int index)
        {
            // Paints the lane's static grid, value limits, caption and time labels into a bitmap
            // used as the signal panel's background; the waveform is drawn on the canvas in front
            // of it. The time labels come from objSignal and CURRENT_LANE, so callers set both
            // first.
            System.Windows.Input.Cursor cursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            int fontSize = 11;
            try
            {
                System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                System.Windows.Media.DrawingContext objGraphicContext = drawingVisual.RenderOpen();

                System.Windows.Media.Pen dotPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 0.5);
                dotPen.DashStyle = System.Windows.Media.DashStyles.DashDotDot;
                System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface("Arial");

                // The waveform band from m_dRefHigh to m_dRefLow is split into ten equal rows.
                double gap = (m_dRefLow - m_dRefHigh) / 10;

                // With the waveform hidden only the bottom axis, its ticks and the time labels are
                // drawn.
                if (IsSignalReq)
                {
                    objGraphicContext.DrawLine(dotPen, new System.Windows.Point(0, m_dRefHigh), new System.Windows.Point(SIGNAL_WIDTH, m_dRefHigh));
                    for (int i = 1; i < 10; i++)
                    {
                        objGraphicContext.DrawLine(dotPen, new System.Windows.Point(0, m_dRefHigh + gap * i), new System.Windows.Point(SIGNAL_WIDTH, m_dRefHigh + gap * i));
                    }
                    objGraphicContext.DrawLine(new System.Windows.Media.Pen(System.Windows.Media.Brushes.Gray, 0.5), new System.Windows.Point(0, m_dRefMid), new System.Windows.Point(SIGNAL_WIDTH, m_dRefMid));

                    if (objSignal != null)
                    {
                        // The limit texts use 4 decimals, the shared digit count is then set to 6,
                        // and the method leaves it at 4.
                        Helpers.NO_DECIMAL_DIGITS = 4;
                        string maxText = "Vmax: " + Helpers.FormatVolt(m_Host.DisplayInfo.Signals.Signals[index].Signal.MaxValue, Units.BASE_UNIT);
                        string minText = "Vmin: " + Helpers.FormatVolt(m_Host.DisplayInfo.Signals.Signals[index].Signal.MinValue, Units.BASE_UNIT);

                        if (!IsOverlayEnabled)
                        {
                            System.Windows.Media.FormattedText maxFormatted = new System.Windows.Media.FormattedText(maxText, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                            objGraphicContext.DrawText(maxFormatted, new System.Windows.Point(10, m_dRefHigh));

                            System.Windows.Media.FormattedText minFormatted = new System.Windows.Media.FormattedText(minText, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                            objGraphicContext.DrawText(minFormatted, new System.Windows.Point(10, m_dRefLow - 12));
                        }

                        // The caption starts a third of the way across, at the top of the waveform
                        // band.
                        if (m_Host.DisplayInfo.Signals.Signals[index].Caption != "")
                        {
                            System.Windows.Media.FormattedText captionFormatted = new System.Windows.Media.FormattedText(m_Host.DisplayInfo.Signals.Signals[index].Caption, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, 11, System.Windows.Media.Brushes.White);
                            objGraphicContext.DrawText(captionFormatted, new System.Windows.Point(m_objSignalContainer[index].Width / 3, m_dRefHigh));
                        }
                        Helpers.NO_DECIMAL_DIGITS = 6;
                    }

                    // Eleven vertical lines split the plot into tenths; dividing by 10.0 keeps
                    // fractional spacing.
                    for (int i = 0; i < 11; i++)
                    {
                        double xPos = SIGNAL_WIDTH / 10.0 * i;
                        objGraphicContext.DrawLine(dotPen, new System.Windows.Point(xPos, m_dRefHigh), new System.Windows.Point(xPos, m_dRefLow));
                    }
                }

                objGraphicContext.DrawLine(new System.Windows.Media.Pen(System.Windows.Media.Brushes.Gray, 1), new System.Windows.Point(0, m_dRefLow), new System.Windows.Point(SIGNAL_WIDTH, m_dRefLow));
                // A 12 pixel tick hangs below the bottom line at each tenth.
                for (int i = 1; i < 11; i++)
                {
                    double xPos = SIGNAL_WIDTH / 10.0 * i;
                    objGraphicContext.DrawLine(new System.Windows.Media.Pen(System.Windows.Media.Brushes.Gray, 1), new System.Windows.Point(xPos, m_dRefLow), new System.Windows.Point(xPos, m_dRefLow + 12));
                }

                // Times are measured from the trigger: the trigger sample is TriggerPosition
                // percent into the record and indices are multiplied by SampleRate. With 10000
                // samples, trigger 50 and SampleRate 1e-6 the trigger time is 0.005, and index
                // 6000 reads 0.001.
                double triggerPosition = objSignal.Signal.TriggerPosition;
                long recLength = objSignal.Signal.RecordLength;
                double sampleRate = objSignal.Signal.SampleRate;
                double triggerTime = recLength * triggerPosition / 100 * sampleRate;
                double startTime = m_VisibleStartIndex[CURRENT_LANE] * sampleRate - triggerTime;
                double endTime = m_VisibleEndIndex[CURRENT_LANE] * sampleRate - triggerTime;
                string startText = Helpers.FormatTime(startTime, Units.BASE_UNIT);
                string endText = Helpers.FormatTime(endTime, Units.BASE_UNIT);

                // Plain mode labels only the first and last visible times, at the left and right
                // edges.
                if (!IsOverlayEnabled)
                {
                    System.Windows.Media.FormattedText startFormatted = new System.Windows.Media.FormattedText(startText, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                    objGraphicContext.DrawText(startFormatted, new System.Windows.Point(10, m_dRefLow));

                    System.Windows.Media.FormattedText endFormatted = new System.Windows.Media.FormattedText(endText, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                    objGraphicContext.DrawText(endFormatted, new System.Windows.Point(m_objSignalContainer[index].Width - endFormatted.Width - 10, m_dRefLow));
                }
                else
                {
                    // Overlay mode prints plain numbers: for a range under 10 only the start and
                    // end as integers, otherwise ten labels a tenth of the range apart, truncated
                    // to a whole step. Times 0 to 99 give range 100 and labels 0, 10 up to 90.
                    double range = endTime - startTime + 1;
                    double stepValue = (int)range / 10.0;
                    if (range >= 10)
                    {
                        Helpers.NO_DECIMAL_DIGITS = 1;
                        stepValue = (int)stepValue;
                    }
                    else
                    {
                        Helpers.NO_DECIMAL_DIGITS = 2;
                    }

                    int divisionWidth = (int)(m_objSignalContainer[index].Width / 10);

                    if (range < 10)
                    {
                        Helpers.NO_DECIMAL_DIGITS = 0;
                        string text = ((int)startTime).ToString();
                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                        objGraphicContext.DrawText(formattedText, new System.Windows.Point(2, m_dRefLow));

                        text = ((int)endTime).ToString();
                        formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                        objGraphicContext.DrawText(formattedText, new System.Windows.Point(divisionWidth * 9 + 2, m_dRefLow));
                    }
                    else
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            string text = Helpers.FormatNumber(startTime + stepValue * i, Units.BASE_UNIT).ToString();
                            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, System.Windows.Media.Brushes.White);
                            objGraphicContext.DrawText(formattedText, new System.Windows.Point(divisionWidth * i + 2, m_dRefLow));
                        }
                    }
                }

                objGraphicContext.Close();

                // The bitmap matches the plot size at 96 dpi, so one drawing unit is one pixel.
                System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap(SIGNAL_WIDTH, SIGNAL_HEIGHT, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bmp.Render(drawingVisual);
                System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush();
                ib.ImageSource = bmp;
                m_objSignalContainer[index].Background = ib;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResizeScales() : ", ex);
            }
            Helpers.NO_DECIMAL_DIGITS = 4;
            this.Cursor = cursor;
        }

        /// <summary>
        /// Draws the legends of all the signals into the annotation container.
        /// </summary>
        /// <param name="annoCount">Number of legends.</param>
        public void DrawAnnotations(int annoCount)
        {
            // Paints every signal's legend entries into one bitmap for the bottom panel, one row
            // per entry in the legend's own colour, adding " : value" when the entry has a value.
            System.Windows.Input.Cursor cursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            int fontSize = 11;
            try
            {
                System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                System.Windows.Media.DrawingContext objGraphicContext = drawingVisual.RenderOpen();
                System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface("Arial");
                int row = 0;

                for (int lane = 0; lane < NO_OF_LANES; lane++)
                {
                    List<Legends> legendList = m_Host.DisplayInfo.Signals.Signals[lane].Signal.LegendList;
                    int maxWidth = 0;
                    int xPos = 5;

                    // The widest legend name decides how far from the right edge the last two
                    // entries are placed.
                    for (int k = 0; k < legendList.Count; k++)
                    {
                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(legendList[k].Name, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(legendList[k].Color.A, legendList[k].Color.R, legendList[k].Color.G, legendList[k].Color.B)));
                        if (maxWidth < formattedText.Width)
                            maxWidth = (int)formattedText.Width;
                    }

                    for (int k = 0; k < legendList.Count; k++)
                    {
                        string text = legendList[k].Name;

                        // All entries but the last two of a signal go at the left; the last two go
                        // maxWidth + 125 pixels in from the right edge and restart at row 0, so
                        // they sit beside the first rows.
                        if (k < legendList.Count - 2)
                        {
                            xPos = 5;
                        }
                        else
                        {
                            xPos = (int)(m_objAnnotationContainer.Width - maxWidth);
                            xPos -= 125;
                        }

                        if (legendList[k].Value != "")
                            text = text + " : " + legendList[k].Value;

                        if (k == legendList.Count - 2)
                        {
                            row = 0;
                        }

                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, fontSize, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(legendList[k].Color.A, legendList[k].Color.R, legendList[k].Color.G, legendList[k].Color.B)));
                        objGraphicContext.DrawText(formattedText, new System.Windows.Point(xPos, row * m_AnnoElementHeight + 5));
                        row++;
                    }
                }

                objGraphicContext.Close();

                System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)m_objAnnotationContainer.Width, (int)m_objAnnotationContainer.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bmp.Render(drawingVisual);
                System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush();
                ib.ImageSource = bmp;
                m_objAnnotationContainer.Background = ib;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "DrawAnnotations() : ", ex);
            }
            this.Cursor = cursor;
        }

        /// <summary>
        /// Selects the signal and the annotation segment of the given plot.
        /// </summary>
        /// <param name="iIndex">Index of the plot.</param>
        /// <returns>Returns true if both objects exist else false.</returns>
        public bool UpdateObjects(int iIndex)
        {
            // Selects the signal and annotation segment of one lane. objSignal is set before the
            // annotation check, so a false return for a missing annotation still leaves the new
            // signal selected; the redraw loops ignore the result and draw with it.
            System.Windows.Input.Cursor cursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                if (m_Host.DisplayInfo.Signals.Signals.Count > iIndex)
                {
                    objSignal = m_Host.DisplayInfo.Signals.Signals[iIndex];
                }
                else
                {
                    this.Cursor = cursor;
                    return false;
                }

                if (m_Host.DisplayInfo.Annotation.AnnotationSegment.Count > iIndex)
                {
                    objAnnoSegment = m_Host.DisplayInfo.Annotation.AnnotationSegment[iIndex];
                }
                else
                {
                    this.Cursor = cursor;
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "UpdateObjects() : ", ex);
                this.Cursor = cursor;
                return false;
            }
            this.Cursor = cursor;
            return true;
        }
        #endregion

        /// <summary>
        /// This function changes the current cursor based on the activity
        /// in the CA chart's tool bar.
        /// </summary>
        public void SetCursor(SignalActivity obj)
        {
            try
            {

                string filePanName = @"WPF_C_hand.cur";
                string fileZoomInName = @"WPF_C_zoom_in.cur";
                string fileZoomOutName = @"WPF_C_zoom_out.cur";
                string fileUndoName = @"WPF_C_undo.cur";
                string fileFitName = @"WPF_C_fts.cur";

                // Activities not listed here leave the name empty, so the path names the Cursors
                // folder itself, File.Exists returns false and the arrow is used.
                string curName = "";
                if (obj == SignalActivity.FIT)
                    curName = fileFitName;
                else if (obj == SignalActivity.PAN)
                    curName = filePanName;
                else if (obj == SignalActivity.UNDO)
                    curName = fileUndoName;
                else if (obj == SignalActivity.ZOOM_IN)
                    curName = fileZoomInName;
                else if (obj == SignalActivity.ZOOM_OUT)
                    curName = fileZoomOutName;

                // Cursor files are looked up in a Cursors folder under the host's temporary path;
                // a missing file falls back to the arrow.
                if (System.IO.File.Exists(m_Host.TempFilePath + @"Cursors\" + curName))
                    m_DefaultCursor = new System.Windows.Input.Cursor(m_Host.TempFilePath + @"Cursors\" + curName);
                else
                    m_DefaultCursor = System.Windows.Input.Cursors.Arrow;
            }
            catch (Exception ex)
            {
                m_DefaultCursor = System.Windows.Input.Cursors.Arrow;
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot : SetCursor() -> ", ex);
            }
        }

        /// <summary>
        /// Handles the mouse up on the zoom rectangle.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void rectZoom_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "rectZoom_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// This function disables the move action on the floating time scale of the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void rectTimeVolt_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                m_IsRectTimeMovable = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "rectTimeVolt_MouseLeave() : ", ex);
            }
        }

        /// <summary>
        /// This function disables the move action on the floating time scale of the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void rectTimeVolt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                m_IsRectTimeMovable = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "rectTimeVolt_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// This function moves the floating time scale on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void rectTimeVolt_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Moves the panel by the pointer's change since mouse down in two steps, so x and
                // y are each clamped to keep the panel inside the grid; in a 500 wide grid a 100
                // wide panel's left margin stays between 0 and 400.
                if (m_IsRectTimeMovable)
                {
                    System.Windows.Controls.Canvas cv = (System.Windows.Controls.Canvas)sender;
                    double position = cv.Margin.Left + e.GetPosition((System.Windows.Controls.Canvas)sender).X - m_rectTimePosX;
                    double balanceWidth = SignalGrid.Width - cv.Width;
                    double balanceHeight = SignalGrid.Height - cv.Height;

                    if (position <= 0)
                    {
                        position = 0;
                    }

                    if (position >= balanceWidth)
                    {
                        position = balanceWidth;
                    }

                    cv.Margin = new System.Windows.Thickness(position, cv.Margin.Top, cv.Margin.Right, cv.Margin.Bottom);

                    position = cv.Margin.Top + e.GetPosition((System.Windows.Controls.Canvas)sender).Y - m_rectTimePosY;

                    if (position <= 0)
                    {
                        position = 0;
                    }

                    if (position >= balanceHeight)
                    {
                        position = balanceHeight;
                    }

                    cv.Margin = new System.Windows.Thickness(cv.Margin.Left, position, cv.Margin.Right, cv.Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "rectTimeVolt_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// This function start the movement of the floating time scale.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void rectTimeVolt_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Stores where inside the panel the pointer went down, so moves keep that point
                // under the pointer.
                m_IsRectTimeMovable = true;
                m_rectTimePosX = e.GetPosition((System.Windows.Controls.Canvas)sender).X;
                m_rectTimePosY = e.GetPosition((System.Windows.Controls.Canvas)sender).Y;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "rectTimeVolt_MouseDown() : ", ex);
            }
        }

        /// <summary>
        /// This function disable the movement of the entire plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void BtnCVMove_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                m_IsCanvasMovable = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot_MouseUp() : ", ex);
            }
        }


        /// <summary>
        /// This function disable the movement of the entire plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void BtnCVMove_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                m_IsCanvasMovable = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot_MouseUp() : ", ex);
            }
        }

        /// <summary>
        /// This function moves the entire plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void BtnCVMove_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (m_IsCanvasMovable)
                {
                    // New top = current top + pointer y in the tab - y at mouse down, clamped
                    // between 0 and the grid height less the container height; the tab is then
                    // placed with the same formula as in InstantiateObject so it stays beside its
                    // plot.
                    double position = m_objPlotContainer[CURRENT_LANE].Margin.Top + e.GetPosition((System.Windows.Controls.StackPanel)sender).Y - m_Canvas1Position;

                    if (position <= 0)
                    {
                        position = 0;
                    }
                    if (position >= SignalGrid.Height - m_objPlotContainer[CURRENT_LANE].Height)
                    {
                        position = SignalGrid.Height - m_objPlotContainer[CURRENT_LANE].Height;
                    }

                    m_objPlotContainer[CURRENT_LANE].Margin = new System.Windows.Thickness(m_objPlotContainer[CURRENT_LANE].Margin.Left, position, m_objPlotContainer[CURRENT_LANE].Margin.Right, m_objPlotContainer[CURRENT_LANE].Margin.Bottom);
                    objStkPnlMove[CURRENT_LANE].Margin = new System.Windows.Thickness(objStkPnlMove[CURRENT_LANE].Margin.Left, m_objPlotContainer[CURRENT_LANE].Margin.Top + m_objPlotContainer[CURRENT_LANE].Height / 2.2 - SignalGrid.Height, objStkPnlMove[CURRENT_LANE].Margin.Right, objStkPnlMove[CURRENT_LANE].Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnMove1_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// This function enables the movement of signal elements menu.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void BtnCVMove_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The tab's Tag holds its lane, which becomes CURRENT_LANE for the move handlers
                // that follow.
                CURRENT_LANE = (int)((System.Windows.Controls.StackPanel)(sender)).Tag;
                HighlightSelectedPlot();
                m_IsCanvasMovable = true;
                m_Canvas1Position = e.GetPosition((System.Windows.Controls.StackPanel)sender).Y;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnMove1_MouseDown() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the move icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnMove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Only highlights this button and shows a cross cursor; m_CurrentActivity keeps
                // the previous tool.
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Maroon;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                SignalGrid.Cursor = System.Windows.Input.Cursors.Cross;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnMove_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the fit to screen icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnFTS_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Maroon;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.FIT;
                SetCursor(m_CurrentActivity);
                SignalGrid.Cursor = m_DefaultCursor;
                // FIT runs at once: the mouse-up handler's FIT branch reads neither sender nor e,
                // so it can be called with nulls.
                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnFTS_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the undo icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnUndo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Maroon;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.UNDO;
                SetCursor(m_CurrentActivity);
                SignalGrid.Cursor = m_DefaultCursor;
                // Each click undoes one step at once through the mouse-up handler's UNDO branch.
                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnUndo_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the zoom in icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnZoomIn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Maroon;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.ZOOM_IN;
                SetCursor(m_CurrentActivity);
                // Zoom-in waits for a drag on a canvas, so the mouse-up handler is not called
                // here.
                SignalGrid.Cursor = m_DefaultCursor;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnZoomIn_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the zoom out icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnZoomOut_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Maroon;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                m_CurrentActivity = SignalActivity.ZOOM_OUT;
                SetCursor(m_CurrentActivity);
                SignalGrid.Cursor = m_DefaultCursor;
                // Zoom-out runs at once, making each affected lane's drawn range its new visible
                // range.
                canvas1_MouseUp(null, null);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnZoomOut_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function highlights the pan icon button on the plot.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void BtnPan_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Maroon;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                
                // Panning starts at the next left mouse down on a canvas.
                m_CurrentActivity = SignalActivity.PAN;
                SetCursor(m_CurrentActivity);
                SignalGrid.Cursor = m_DefaultCursor;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnPan_Click() : ", ex);
            }
        }

        /// <summary>
        /// This function hides the time scale labels and completes the pan operation
        /// if the current activity is pan.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void canvas1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Leaving through the left or right edge keeps y inside the plot and changes
                // nothing; only leaving through the top or bottom hides the hover labels and ends
                // a pan.
                double pos = e.GetPosition((System.Windows.Controls.Canvas)sender).Y;

                if (pos < SIGNAL_HEIGHT && pos > 0) { return; }

                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    m_objMarkerTimeScale[i].Visibility = Visibility.Hidden;
                }

                if (m_CurrentActivity == SignalActivity.PAN && m_PanActivated)
                {
                    // A pan in progress is finished by building a left-button event and running
                    // the normal mouse-up path, so the view is redrawn where the drag stopped.
                    System.Windows.Input.MouseButtonEventArgs mbe = new System.Windows.Input.MouseButtonEventArgs(e.MouseDevice, e.Timestamp, System.Windows.Input.MouseButton.Left);
                    canvas1_MouseUp(sender, mbe);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "canvas1_MouseLeave() : ", ex);
            }
        }

        /// <summary>
        /// This function performs all the following actions based on the current activity.
        /// Actions are:
        ///     1. PAN.
        ///     2. ZOOM.
        ///     3. UNDO.
        ///     4. FIT TO SCREEN.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void canvas1_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Input.Cursor cursor = Cursor;
            Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // A right-click's release only clears the flag set at mouse down; the context menu
                // does the rest.
                if (m_ContextMenuSelected) { 
                    m_ContextMenuSelected = false; 
                    Cursor = cursor;
                    return;
                }

                // A pan ends: the canvas offset from its resting margin -SIGNAL_WIDTH is converted
                // to samples and the visible range shifts by that many. With SIGNAL_WIDTH 500,
                // margin -700 and a 1000 sample view, the range moves 200 * 1000 / 500 = 400
                // samples later.
                if (m_CurrentActivity == SignalActivity.PAN && m_PanActivated)
                {
                    //Left the screen // -1530 -- -4 -- Right Arrow
                    //Right the screen // -1530 -- -1000 -- Left Arrow
                    double width = -SIGNAL_WIDTH - m_objCanvasPlot[CURRENT_LANE].Margin.Left;

                    //Convert the width to time scale.
                    double startTime = width * (m_VisibleEndIndex[CURRENT_LANE] - m_VisibleStartIndex[CURRENT_LANE]) / (SIGNAL_WIDTH);
                    
                    // A later start takes BusRoffset and an earlier one BusLoffset; no movement
                    // leaves BusStartRef as it was.
                    if (startTime > 0)
                    {
                        BusStartRef = BusRoffset;
                    }
                    else if (startTime < 0)
                    {
                        BusStartRef = BusLoffset;
                    }

                    long panActiveStartIndex = m_VisibleStartIndex[CURRENT_LANE] + (long)startTime;
                    long panActiveEndIndex = m_VisibleEndIndex[CURRENT_LANE] + (long)startTime;

                    // After the redraw the canvas returns to -SIGNAL_WIDTH, because the new
                    // drawing is centred on the shifted range.
                    if (IsPlotIndividual)
                    {
                        ConstructInvisibleRegion(panActiveStartIndex, panActiveEndIndex, true);
                        m_objCanvasPlot[CURRENT_LANE].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, m_objCanvasPlot[CURRENT_LANE].Margin.Top, m_objCanvasPlot[CURRENT_LANE].Margin.Right, m_objCanvasPlot[CURRENT_LANE].Margin.Bottom);
                    }
                    else
                    {
                        // In grouped mode every canvas moved by the same margin, so each lane
                        // converts that offset with its own visible span and redraws.
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            UpdateObjects(i);
                            CURRENT_LANE = i;

                            //Left the screen // -1530 -- -4 -- Right Arrow
                            //Right the screen // -1530 -- -1000 -- Left Arrow
                            width = -SIGNAL_WIDTH - m_objCanvasPlot[CURRENT_LANE].Margin.Left;

                            //Convert the width to time scale.
                            startTime = width * (m_VisibleEndIndex[CURRENT_LANE] - m_VisibleStartIndex[CURRENT_LANE]) / (SIGNAL_WIDTH);

                            panActiveStartIndex = m_VisibleStartIndex[CURRENT_LANE] + (long)startTime;
                            panActiveEndIndex = m_VisibleEndIndex[CURRENT_LANE] + (long)startTime;

                            ConstructInvisibleRegion(panActiveStartIndex, panActiveEndIndex, true);
                            m_objCanvasPlot[i].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, m_objCanvasPlot[i].Margin.Top, m_objCanvasPlot[i].Margin.Right, m_objCanvasPlot[i].Margin.Bottom);
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.ZOOM_IN && m_ZoomActivated)
                {
                    // Zoom-in ends: the rectangle's end x (clamped at 0) and start x are turned
                    // into sample indices through the drawn mapping. With drawn samples 0 to 3000
                    // over pixels 0 to 1500, a drag from 600 to 800 selects samples 1200 to 1600.
                    rectZoom[CURRENT_LANE].Visibility = Visibility.Hidden;
                    double effectiveRange = 0;
                    double rectStart = 0;
                    double rectMax = 0;
                    double rectMin = 0;

                    if (e.GetPosition((System.Windows.Controls.Canvas)sender).X < 0)
                    {
                        effectiveRange = 0;
                    }
                    else
                    {
                        effectiveRange = e.GetPosition((System.Windows.Controls.Canvas)sender).X;
                    }

                    rectStart = m_MouseDownX;
                    rectMax = Math.Max(rectStart, effectiveRange);
                    rectMin = Math.Min(rectStart, effectiveRange);
                    effectiveRange = rectMax;

                    double sigStart = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE], rectMin);
                    double sigEnd = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE], effectiveRange);

                    // Selections of 5 samples or fewer are ignored, so a plain click in zoom mode
                    // changes nothing.
                    if (sigEnd - sigStart > 5)
                    {
                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion((long)sigStart, (long)sigEnd, true);
                        }
                        else
                        {
                            // Grouped zoom converts the same pixel selection with each lane's own
                            // mapping, so every lane zooms to the same screen positions.
                            for (int i = 0; i < NO_OF_LANES; i++)
                            {
                                UpdateObjects(i);
                                CURRENT_LANE = i;

                                sigStart = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE], rectMin);
                                sigEnd = FindRatio(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE], m_StartPixel[CURRENT_LANE], m_EndPixel[CURRENT_LANE], effectiveRange);

                                ConstructInvisibleRegion((long)sigStart, (long)sigEnd, true);
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.UNDO)
                {
                    // Undo needs two entries: the last is the current view, the one before it is
                    // redrawn without being recorded again, and the last is then removed.
                    if (UndoHistory[CURRENT_LANE].Count >= 2)
                    {
                        UndoInfo undoInfo = (UndoInfo)UndoHistory[CURRENT_LANE][UndoHistory[CURRENT_LANE].Count - 2];

                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion(undoInfo.StartIndex, undoInfo.EndIndex, false);
                            UndoHistory[CURRENT_LANE].RemoveAt(UndoHistory[CURRENT_LANE].Count - 1);
                        }
                        else
                        {
                            // Lanes with fewer than two entries stay as they are.
                            for (int i = 0; i < NO_OF_LANES; i++)
                            {
                                UpdateObjects(i);
                                CURRENT_LANE = i;
                                m_IsUndoActive = true;

                                if (UndoHistory[CURRENT_LANE].Count >= 2)
                                {
                                    undoInfo = (UndoInfo)UndoHistory[CURRENT_LANE][UndoHistory[CURRENT_LANE].Count - 2];

                                    ConstructInvisibleRegion(undoInfo.StartIndex, undoInfo.EndIndex, false);
                                    UndoHistory[i].RemoveAt(UndoHistory[i].Count - 1);
                                }
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.FIT)
                {
                    // Fit redraws the first recorded range and keeps it as the only history entry.
                    if (UndoHistory[CURRENT_LANE].Count >= 1)
                    {
                        m_IsUndoActive = true;
                        UndoInfo undoInfo = (UndoInfo)UndoHistory[CURRENT_LANE][0];

                        if (IsPlotIndividual)
                        {
                            ConstructInvisibleRegion(undoInfo.StartIndex, undoInfo.EndIndex, false);
                            UndoHistory[CURRENT_LANE].Clear();
                            UndoHistory[CURRENT_LANE].Add(undoInfo);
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
                                    undoInfo = (UndoInfo)UndoHistory[CURRENT_LANE][0];

                                    ConstructInvisibleRegion(undoInfo.StartIndex, undoInfo.EndIndex, false);
                                    UndoHistory[i].Clear();
                                    UndoHistory[i].Add(undoInfo);
                                }
                            }
                        }
                    }
                }
                else if (m_CurrentActivity == SignalActivity.ZOOM_OUT)
                {
                    // Zoom-out makes the current drawn range, up to three visible spans, the new
                    // visible range and records it: a view of 1000 to 2000 becomes 0 to 3000.
                    long sigStart = m_SignalStartIndex[CURRENT_LANE];
                    long sigEnd = m_SignalEndIndex[CURRENT_LANE];

                    if (IsPlotIndividual)
                    {
                        ConstructInvisibleRegion(sigStart, sigEnd, true);
                    }
                    else
                    {
                        for (int i = 0; i < NO_OF_LANES; i++)
                        {
                            // Each lane's drawn range is read before its redraw replaces it.
                            sigStart = m_SignalStartIndex[i];
                            sigEnd = m_SignalEndIndex[i];

                            UpdateObjects(i);
                            CURRENT_LANE = i;
                            m_IsUndoActive = true;
                            ConstructInvisibleRegion(sigStart, sigEnd, true);
                        }
                    }
                }

                // Both drag flags clear after any tool, and the title tabs hidden at the start of
                // a pan are shown again.
                m_PanActivated = false;
                m_ZoomActivated = false;

                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    objStkPnlMove[i].Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "canvas1_MouseUp() : ", ex);
            }
            Cursor = cursor;
        }

        /// <summary>
        /// This function updates the pan position depends on the current activity.
        /// Also updates the time scale to reflect the amount of time the signal has been panned.
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">MouseEventArgs.</param>
        private void canvas1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Without a pan the pointer only updates the hover labels.
                if (!m_PanActivated)
                {
                    double xPos = e.GetPosition((System.Windows.Controls.Canvas)sender).X;
                    double yPos = e.GetPosition((System.Windows.Controls.Canvas)sender).Y;
                    UpdateTimeStamp_MouseMove(xPos, yPos, (int)(((System.Windows.Controls.Canvas)sender).Tag));
                }

                if (m_PanActivated)
                {
                    // New margin = current margin + pointer x on the canvas - x at mouse down,
                    // clamped to the pan bounds; with drawn pixels 0 to 1500 and SIGNAL_WIDTH 500
                    // it stays between -1000 and 0.
                    double diffPixel = m_objCanvasPlot[CURRENT_LANE].Margin.Left + e.GetPosition((System.Windows.Controls.Canvas)sender).X - m_MouseDownX;
                    if (diffPixel <= m_PanLeftLimit)
                    {
                        diffPixel = m_PanLeftLimit;
                    }
                    if (diffPixel >= m_PanRightLimit)
                    {
                        diffPixel = m_PanRightLimit;
                    }

                    if (IsPlotIndividual)
                    {
                        m_objCanvasPlot[CURRENT_LANE].Margin = new System.Windows.Thickness(diffPixel, m_objCanvasPlot[CURRENT_LANE].Margin.Top, m_objCanvasPlot[CURRENT_LANE].Margin.Right, m_objCanvasPlot[CURRENT_LANE].Margin.Bottom);
                    }
                    else
                    {
                        // Grouped mode gives every canvas the same margin so all lanes slide
                        // together.
                        for (int k = 0; k < NO_OF_LANES; k++)
                        {
                            UpdateObjects(k);
                            m_objCanvasPlot[k].Margin = new System.Windows.Thickness(diffPixel, m_objCanvasPlot[k].Margin.Top, m_objCanvasPlot[k].Margin.Right, m_objCanvasPlot[k].Margin.Bottom);
                        }
                    }
                }
                else if (m_ZoomActivated && m_CurrentActivity == SignalActivity.ZOOM_IN)
                {
                    // The rectangle width is the distance from the mouse-down x; on leftward drags
                    // its left edge moves to the pointer so it still covers the selection.
                    double diffPixel = e.GetPosition((System.Windows.Controls.Canvas)sender).X - m_MouseDownX;
                    rectZoom[CURRENT_LANE].Width = Math.Abs(diffPixel);

                    if (diffPixel < 0)
                    {
                        rectZoom[CURRENT_LANE].Margin = new System.Windows.Thickness((m_MouseDownX - Math.Abs(diffPixel)), rectZoom[CURRENT_LANE].Margin.Top, rectZoom[CURRENT_LANE].Margin.Right, rectZoom[CURRENT_LANE].Margin.Bottom);
                    }

                    rectZoom[CURRENT_LANE].BringIntoView();
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "canvas1_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// This function updates the time stamp label with the time index and screen time.
        /// </summary>
        /// <param name="dX">Current X position</param>
        /// <param name="dY">Current Y position</param>
        /// <param name="iIndex">Index of the plot</param>
        private void UpdateTimeStamp_MouseMove(double dX, double dY, int iIndex)
        {
            try
            {
                // Updates the hover label of every lane, or in individual mode only the hovered
                // lane, since the loop breaks after its first pass there; only the hovered lane
                // gets a voltage line.
                for (int k = 0; k < NO_OF_LANES; k++)
                {
                    SignalElement tempSignal = null;
                    int j;

                    if (IsPlotIndividual)
                    {
                        tempSignal = m_Host.DisplayInfo.Signals.Signals[iIndex];
                        j = iIndex;
                    }
                    else
                    {
                        tempSignal = m_Host.DisplayInfo.Signals.Signals[k];
                        j = k;
                    }

                    if (tempSignal == null) return;
                    string strVValue = "";
                    bool bVDisplay = false;

                    if (iIndex == j)
                    {
                        // Voltage is read linearly across the band: MinValue at m_dRefLow,
                        // MinValue plus the full range at m_dRefHigh. With the band from 75 to
                        // 135, limits 0 and 5 and y 105, the label shows 2.5.
                        if (dY >= m_dRefHigh && dY <= m_dRefLow)
                        {
                            double V1 = Math.Abs(tempSignal.Signal.MaxValue - tempSignal.Signal.MinValue);
                            double V2 = (m_dRefLow - dY) / (m_dRefLow - m_dRefHigh);
                            double VValue = tempSignal.Signal.MinValue + V2 * V1;

                            strVValue = "V: " + Helpers.FormatVolt(VValue, Units.BASE_UNIT) + "\n";
                            bVDisplay = true;
                        }
                    }

                    // The label sits 20 pixels right of the pointer, but not past the right edge
                    // of the visible third.
                    double lblXPos = dX + 20;

                    if (lblXPos > 2 * SIGNAL_WIDTH - m_objMarkerTimeScale[j].ActualWidth)
                    {
                        lblXPos = 2 * SIGNAL_WIDTH - m_objMarkerTimeScale[j].ActualWidth;
                    }
                    // A label without a voltage line is placed 10 pixels lower.
                    if (bVDisplay) m_objMarkerTimeScale[j].Margin = new System.Windows.Thickness(lblXPos, m_TimeScaleMkrPosition, 0, 0);
                    else m_objMarkerTimeScale[j].Margin = new System.Windows.Thickness(lblXPos, m_TimeScaleMkrPosition + 10, 0, 0);

                    // Canvas x SIGNAL_WIDTH is the visible start and 2 * SIGNAL_WIDTH the visible
                    // end; x 1.5 * SIGNAL_WIDTH over a view of 1000 to 2000 gives index 1500, then
                    // turned into trigger-relative time as in ResizeScales.
                    double normTime = (dX - SIGNAL_WIDTH) / (SIGNAL_WIDTH);
                    double time = m_VisibleStartIndex[j] + normTime * (m_VisibleEndIndex[j] - m_VisibleStartIndex[j]);

                    double x_time = tempSignal.Signal.RecordLength * tempSignal.Signal.TriggerPosition / 100 * tempSignal.Signal.SampleRate;
                    double effectiveTime = time * tempSignal.Signal.SampleRate - x_time;

                    string strTime = Helpers.FormatTime(effectiveTime, Units.BASE_UNIT);

                    // Overlay labels show the time cut to an integer; with the host's
                    // ShowPointDetailsInPlot set, plain labels show the raw index instead of
                    // voltage and time.
                    if (IsOverlayEnabled)
                    {
                        m_objMarkerTimeScale[j].Content = ((int)effectiveTime) + "";
                    }
                    else
                    {
                        if (m_Host.ShowPointDetailsInPlot)
                        {
                            m_objMarkerTimeScale[j].Content = time + "";
                        }
                        else
                        {
                            m_objMarkerTimeScale[j].Content = strVValue + "T: " + strTime;
                        }
                    }

                    if (IsPlotIndividual)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "UpdateTimeStamp_MouseMove() : ", ex);
            }
        }

        /// <summary>
        /// Shows or hides the borders of the plots and of their axis containers.
        /// </summary>
        /// <param name="enable">True to show the borders in the signal colors.</param>
        public void EnableDisablePlotBorders(bool enable)
        {
            // Colours or hides the first Border in each lane's signal panel and axis panel; it
            // reads m_objAxisContainer, which exists only after overlay setup.
            try
            {
                for (int ind = 0; ind < NO_OF_LANES; ind++)
                {
                    System.Windows.Controls.Border border = null;
                    for (int i = 0; i < m_objSignalContainer[ind].Children.Count; i++)
                    {
                        if (m_objSignalContainer[ind].Children[i].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            border = (System.Windows.Controls.Border)m_objSignalContainer[ind].Children[i];

                            if(enable)
                                border.BorderBrush = m_Host.DisplayInfo.Signals.Signals[ind].ForeColor;
                            else
                                border.BorderBrush = System.Windows.Media.Brushes.Transparent;

                            break;
                        }
                    }

                    for (int i = 0; i < m_objAxisContainer[ind].Children.Count; i++)
                    {
                        if (m_objAxisContainer[ind].Children[i].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            border = (System.Windows.Controls.Border)m_objAxisContainer[ind].Children[i];

                            if (enable)
                                border.BorderBrush = m_Host.DisplayInfo.Signals.Signals[ind].ForeColor;
                            else
                                border.BorderBrush = System.Windows.Media.Brushes.Transparent;

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "EnableDisablePlotBorders()", ex);
            }
        }

        public void HighlightSelectedPlot()
        {
            try
            {
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "HighlightSelectedPlot()", ex);
            }
        }

        /// <summary>
        /// This method performs the following action based on the mouse button.
        /// Left Mouse Button : Selection of the plot and perform the requested operation.
        /// Right Mouse Button: Disable the selection of the plot by the user.
        /// </summary>
        private void canvas1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Right button: select the lane for the context menu, remember x for marker
                // placement, and flag the coming mouse up to be ignored.
                if(e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    m_ContextMenuSelected = true;

                    CURRENT_LANE = (int)(((System.Windows.Controls.Canvas)(sender)).Tag);
                    UpdateObjects(CURRENT_LANE);
                    HighlightSelectedPlot();
                    m_MouseRightPos = e.GetPosition((System.Windows.Controls.Canvas)sender).X;

                    return;
                }
                
                // The lane comes from the canvas Tag in both modes, so zoom and pan work from the
                // pressed lane.
                CURRENT_LANE = (int)(((System.Windows.Controls.Canvas)(sender)).Tag);

                if (IsPlotIndividual)
                {
                    CURRENT_LANE = (int)(((System.Windows.Controls.Canvas)(sender)).Tag);
                    UpdateObjects(CURRENT_LANE);
                    HighlightSelectedPlot();
                }

                // Positions are canvas coordinates, in which the visible third starts at x
                // SIGNAL_WIDTH.
                m_MouseDownX = (int)e.GetPosition((System.Windows.Controls.Canvas)sender).X;
                m_MouseDownY = (int)e.GetPosition((System.Windows.Controls.Canvas)sender).Y;

                m_ZoomLeftLimit = m_MouseDownX - SIGNAL_WIDTH - 1;
                m_ZoomRightLimit = 2 * SIGNAL_WIDTH - m_MouseDownX - 1;

                if (m_CurrentActivity == SignalActivity.ZOOM_IN)
                {
                    m_ZoomActivated = true;
                    rectZoom[CURRENT_LANE].Visibility = Visibility.Visible;
                    // In grouped mode the rectangle is raised by its container's top and made
                    // grid-tall, so the selection shows across every lane.
                    if (IsPlotIndividual)
                    {
                        rectZoom[CURRENT_LANE].Margin = new System.Windows.Thickness(m_MouseDownX, 0, 0, 0);
                        rectZoom[CURRENT_LANE].Height = SIGNAL_HEIGHT;
                    }
                    else
                    {
                        rectZoom[CURRENT_LANE].Margin = new System.Windows.Thickness(m_MouseDownX, -m_objPlotContainer[CURRENT_LANE].Margin.Top, 0, 0);
                        rectZoom[CURRENT_LANE].Height = SignalGrid.Height;
                    }
                    rectZoom[CURRENT_LANE].Width = 0;
                }
                else if (m_CurrentActivity == SignalActivity.PAN)
                {
                    // Title tabs are hidden during a pan and shown again by the mouse-up handler.
                    if (IsPlotIndividual)
                    {
                        objStkPnlMove[CURRENT_LANE].Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        for (int k = 0; k < NO_OF_LANES; k++)
                        {
                            objStkPnlMove[k].Visibility = Visibility.Hidden;
                        }
                    }

                    m_PanActivated = true;
                    // Bounds use the pressed lane's drawn pixels, so in grouped mode that lane
                    // limits how far all canvases move.
                    UpdatePanBounds();
                }
            }

            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "canvas1_MouseDown() : ", ex);
            }
        }

        private void button1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
            }

            catch
            {
            }
        }

        /// <summary>
        /// Draws a sample path on the current plot.
        /// </summary>
        /// 
        /// <returns>Returns true if rendering is successful else false.</returns>
        public bool PlotEntireSignal()
        {
            // Tints the current canvas and adds a fixed red test path; no signal data is read.
            bool returnValue = true;
            try
            {
                SolidColorBrush sb = new SolidColorBrush(System.Windows.Media.Colors.Maroon);
                sb.Opacity = 0.2;
                m_objCanvasPlot[CURRENT_LANE].Background = sb;

                System.Windows.Controls.StackPanel rect = new System.Windows.Controls.StackPanel();
                rect.Width = 3 * SIGNAL_WIDTH;
                rect.Height = 200;
                rect.Margin = new System.Windows.Thickness(-1 * SIGNAL_WIDTH, 0, 0, 0);
                System.Windows.Media.Imaging.BitmapImage bm = new System.Windows.Media.Imaging.BitmapImage();


                Canvas canvas = new Canvas();
                System.Windows.Media.PathFigure pathFigure = new System.Windows.Media.PathFigure();
                pathFigure.StartPoint = new System.Windows.Point(0, 100);

                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(10, 90), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(20, 80), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(30, 70), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(40, 60), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(50, 180), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(60, 80), true));
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(61, 150), true));
                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                System.Windows.Media.PathGeometry tmpPathGeometry = new System.Windows.Media.PathGeometry();
                tmpPathGeometry.Figures.Add(pathFigure);
                path.Data = tmpPathGeometry;
                path.Stroke = System.Windows.Media.Brushes.Red;
                path.StrokeThickness = 0.5;
                path.Margin = new System.Windows.Thickness(0, 0, 0, 0);


                m_objCanvasPlot[CURRENT_LANE].Children.Add(path);
            }
            catch (Exception ex)
            {
                returnValue = false;
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "PlotEntireSignal() : ", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Align the plot to the default position.
        /// This method is called when the user perform any action such as
        /// ZOOM/PAN/
        /// </summary>
        public void AlignPlotsIntoDefaultPosition()
        {
            try
            {
                #region Overlaying
                // Puts overlay axis panels back to their alternating left and right positions, one
                // step per entry of OverlayList.
                int index = 0;
                for (int i = 0; i < OverlayList.Count; i++)
                {
                    for (int k = 0; k < OverlayList[i]; k++)
                    {
                        if ((k % 2) == 0)
                            m_objAxisContainer[index].Margin = new System.Windows.Thickness((m_AxisY_Width) * (k/2), 0, 0, 0);
                        else
                            m_objAxisContainer[index].Margin = new System.Windows.Thickness(m_AxisY_Width + SIGNAL_WIDTH + m_AxisY_Width * (k/2), 0, 0, 0);

                        index++;
                    }
                }
                #endregion

                if (m_objCanvasPlot == null)
                {
                    return;
                }
                
                // Returns the legend panel, plot containers, signal panels, hover labels, canvases
                // and tabs to their default margins, undoing tab drags and unfinished pans without
                // redrawing.
                m_objAnnotationContainer.Margin = new System.Windows.Thickness(0, SignalGrid.Height - m_objAnnotationContainer.Height - 5, 0, 0);
                for (int k = 0; k < m_objCanvasPlot.Length; k++)
                {
                    if (IsOverlayEnabled)
                    {
                        m_objPlotContainer[k].Margin = GetPlotContainerThickness(k);
                        m_objPlotContainer[k].ClipToBounds = true;
                    }
                    else
                    {
                        m_objPlotContainer[k].Margin = new System.Windows.Thickness(0, SIGNAL_HEIGHT * k + 5 * (k + 1), 0, 0);
                    }

                    m_objSignalContainer[k].Margin = new System.Windows.Thickness(m_PlotPosition, -SIGNAL_HEIGHT, 0, 0);
                    m_objMarkerTimeScale[k].Margin = new System.Windows.Thickness(m_objMarkerTimeScale[k].Margin.Left, m_TimeScaleMkrPosition, 0, 0);

                    m_objCanvasPlot[k].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, m_objCanvasPlot[k].Margin.Right, m_objCanvasPlot[k].Margin.Bottom);
                    objStkPnlMove[k].Margin = new System.Windows.Thickness(0, m_objPlotContainer[k].Margin.Top + m_objPlotContainer[k].Height / 2.2 - SignalGrid.Height, 0, 0);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResizePlotCtrl() : ", ex);
            }
        }

        /// <summary>
        /// Align plot according to the new sizes and margins.
        /// </summary>
        /// <param name="iWidth">Width.</param>
        /// <param name="iHeight">Height.</param>
        public void ResizePlotCtrl(int iWidth, int iHeight, bool MouseUp)
        {
            try
            {
                // Recomputes all sizes for a new control size and lays the lanes out again; with
                // MouseUp true each lane is also redrawn at its visible range and its grid
                // repainted, otherwise only sizes and positions change.
                this.Width = iWidth;
                PanToolBar.Width = iWidth;
                PanContainer.Width = iWidth;
                SignalGrid.Width = iWidth - m_BORDER_GAP;
                PanContainer.Height = iHeight;
                SignalGrid.Height = iHeight - PanToolBar.Height;

                // A 525 pixel control with the 25 pixel gap gives a 500 pixel plot; overlay mode
                // then narrows it further for side axes.
                SIGNAL_WIDTH = iWidth - (m_BORDER_GAP);
                CONTAINER_WIDTH = iWidth - (m_BORDER_GAP);
                // Legend rows take 10 pixels each here, the same value as m_AnnoElementHeight.
                SIGNAL_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * 10) / NO_OF_LANES) - 10;
                CONTAINER_HEIGHT = (int)((SignalGrid.Height - m_annotationCount * 10) / NO_OF_LANES) - 10;

                if (IsOverlayEnabled)
                {
                    #region Overlaying
                    ResizePlot_ForOverlayMode();
                    #endregion
                }

                // Reference lines by mode: waveform with bus puts the bus at 5% and the waveform
                // between 50% and 90% of the height; bus alone moves the bus to 25%; waveform
                // alone widens the band to 10% to 90%. m_dRefAnnoStartPt is 60%, or 40% for
                // waveform alone.
                m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                m_dRefLow = 0.90 * SIGNAL_HEIGHT;
                m_dRefAnnoStartPt = 0.60 * SIGNAL_HEIGHT;

                if (IsBusReq)
                {
                    if (IsSignalReq)
                    {
                        m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                        m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    }
                    else
                    {
                        m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                        m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                    }
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;
                }
                else
                {
                    m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                    m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;

                    if (IsSignalReq)
                    {
                        m_dRefHigh = 0.10 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.50 * SIGNAL_HEIGHT;
                        m_dRefAnnoStartPt = 0.40 * SIGNAL_HEIGHT;
                    }
                }

                // The hover label sits 10 pixels above the bottom reference line.
                m_TimeScaleMkrPosition = m_dRefLow - m_TimeScaleMkrPosOffset;


                // Before InstantiateObject has run only the sizes are stored.
                if (m_objCanvasPlot == null)
                {
                    return;
                }

                // The legend panel stays 5 pixels above the bottom edge of the grid.
                m_objAnnotationContainer.Margin = new System.Windows.Thickness(0, SignalGrid.Height - m_objAnnotationContainer.Height - 5, 0, 0);
                for (int i = 0; i < m_objCanvasPlot.Length; i++)
                {
                    #region height and width
                    m_objPlotContainer[i].Width = CONTAINER_WIDTH;
                    m_objPlotContainer[i].Height = CONTAINER_HEIGHT;
                    m_objSignalContainer[i].Width = SIGNAL_WIDTH;
                    m_objSignalContainer[i].Height = SIGNAL_HEIGHT;
                    #endregion

                    #region positions for panels
                    if (IsOverlayEnabled)
                    {
                        m_objPlotContainer[i].Margin = GetPlotContainerThickness(i);
                        m_objPlotContainer[i].ClipToBounds = true;
                    }
                    else
                    {
                        m_objPlotContainer[i].Margin = new System.Windows.Thickness(0, SIGNAL_HEIGHT * i + 5 * (i + 1), 0, 0);
                    }
                    
                    if (IsOverlayEnabled)
                    {
                        m_objSignalContainer[i].Margin = new System.Windows.Thickness(m_PlotPosition, -SIGNAL_HEIGHT, 0, 0);
                    }
                    else
                    {
                        m_objSignalContainer[i].Margin = new System.Windows.Thickness(m_PlotPosition, 0, 0, 0);
                    }

                    #region Child Borders
                    for (int j = 0; j < m_objSignalContainer[i].Children.Count; i++)
                    {
                        if (m_objSignalContainer[i].Children[j].GetType().Name.ToUpper().Contains("BORDER"))
                        {
                            ((System.Windows.Controls.Border)m_objSignalContainer[i].Children[j]).Width = SIGNAL_WIDTH;
                            ((System.Windows.Controls.Border)m_objSignalContainer[i].Children[j]).Height = SIGNAL_HEIGHT;
                            break;
                        }
                    }
                    #endregion
                    #endregion

                    double Yaxis = SIGNAL_HEIGHT - m_dRefLow;
                    Yaxis = 12;    //To find the correct X and Y time scale. (Below X axis)
                    m_objMarkerTimeScale[i].Margin = new System.Windows.Thickness(m_objMarkerTimeScale[i].Margin.Left, m_TimeScaleMkrPosition, 0, 0);
                    
                    // The canvas keeps its three-width layout with the middle third on screen.
                    m_objCanvasPlot[i].Width = SIGNAL_WIDTH * 3;
                    m_objCanvasPlot[i].Height = SIGNAL_HEIGHT;
                    m_objCanvasPlot[i].Margin = new System.Windows.Thickness(-SIGNAL_WIDTH, -SIGNAL_HEIGHT, m_objCanvasPlot[i].Margin.Right, m_objCanvasPlot[i].Margin.Bottom);
                    
                    objStkPnlMove[i].Margin = new System.Windows.Thickness(0, m_objPlotContainer[i].Margin.Top + m_objPlotContainer[i].Height / 2.2 - SignalGrid.Height, 0, 0);

                    // objSignal and CURRENT_LANE are set before ConstructInvisibleRegion and
                    // ResizeScales, which read them.
                    UpdateObjects(i);
                    CURRENT_LANE = i;
                    if (MouseUp)
                    {
                        // The view is redrawn at the same range without adding to undo history.
                        ConstructInvisibleRegion(m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], false);
                        HighlightSelectedPlot();
                        ResizeScales(i);
                    }
                }


                // The legend border keeps the container width.
                for (int l = 0; l < m_objAnnotationContainer.Children.Count; l++)
                {
                    if (m_objAnnotationContainer.Children[l].GetType().Name.ToUpper().Contains("BORDER"))
                    {
                        ((System.Windows.Controls.Border)m_objAnnotationContainer.Children[l]).Width = CONTAINER_WIDTH;
                        break;
                    }
                }

                // Markers are resized for the new grid height and overlay axes repainted for the
                // new plot size.
                Align_Markers();

                if (IsOverlayEnabled)
                {
                    DrawOverlayModeAxis();
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ResizePlotCtrl() : ", ex);
            }
        }

        /// <summary>
        /// This method updates the marker positions of the given plot.
        /// </summary>
        public void UpdateMarkerPosition(int iIndex)
        {
            try
            {
                // Maps the shared marker index into this lane's drawn pixels; a marker outside the
                // drawn range goes to x -1, left of the canvas and off screen. With drawn samples
                // 0 to 3000 over pixels 0 to 1500, marker 1200 lands at x 600.
                if (m_Marker1 >= m_SignalStartIndex[iIndex] && m_Marker1 <= m_SignalEndIndex[iIndex])
                {
                    double normValue = (m_Marker1 - m_SignalStartIndex[iIndex]) / (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);
                    double outputDistance = normValue * (m_EndPixel[iIndex] - m_StartPixel[iIndex]);

                    objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(outputDistance + m_StartPixel[iIndex], objMarkerThumb1[iIndex].Margin.Top, objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
                else
                {
                    objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[iIndex].Margin.Top, objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }

                if (m_Marker2 >= m_SignalStartIndex[iIndex] && m_Marker2 <= m_SignalEndIndex[iIndex])
                {
                    double normValue = (m_Marker2 - m_SignalStartIndex[iIndex]) / (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);
                    double outputDistance = normValue * (m_EndPixel[iIndex] - m_StartPixel[iIndex]);

                    objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(outputDistance + m_StartPixel[iIndex], objMarkerThumb1[iIndex].Margin.Top, objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
                else
                {
                    objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[iIndex].Margin.Top, objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "UpdateMarkerPosition() : ", ex);
            }
        }

        /// <summary>
        /// Plot the signal and bus diagram based on the input given.
        /// </summary>
        /// <param name="sigStart">Plot start range.</param>
        /// <param name="sigEnd">Plot end range.</param>
        /// <param name="addIntoHistory">Add the start and end range to undo history</param>
        public void ConstructInvisibleRegion(long sigStart, long sigEnd, bool addIntoHistory)
        {

            try
            {
                // Sets the visible range of CURRENT_LANE and redraws that lane; the caller picks
                // the lane and objSignal beforehand.
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // The canvas is emptied of old bus shapes and then given back its fixed children:
                // zoom rectangle, both marker thumbs and the hover label.
                m_objCanvasPlot[CURRENT_LANE].Children.Clear();
                m_objCanvasPlot[CURRENT_LANE].Children.Add(rectZoom[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(objMarkerThumb1[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(objMarkerThumb2[CURRENT_LANE]);
                m_objCanvasPlot[CURRENT_LANE].Children.Add(m_objMarkerTimeScale[CURRENT_LANE]);

                // An end of 0 is read as 1000.
                if (sigEnd == 0)
                {
                    sigEnd = 1000;
                }

                m_VisibleStartIndex[CURRENT_LANE] = sigStart;
                m_VisibleEndIndex[CURRENT_LANE] = sigEnd;

                // Ends outside the record are reset to the record's first or last index, not moved
                // inward: 500 to 20000 on a 10000 sample record becomes 500 to 9999.
                if (m_VisibleStartIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE] || m_VisibleStartIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_VisibleStartIndex[CURRENT_LANE] = m_SignalMinIndex[CURRENT_LANE];
                }
                if (m_VisibleEndIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE] || m_VisibleEndIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_VisibleEndIndex[CURRENT_LANE] = m_SignalMaxIndex[CURRENT_LANE];
                }

                UndoInfo undoInfo = new UndoInfo();

                // History stores the clamped range, so undo and fit return exactly what was shown.
                if (addIntoHistory)
                {
                    undoInfo.StartIndex = m_VisibleStartIndex[CURRENT_LANE];
                    undoInfo.EndIndex = m_VisibleEndIndex[CURRENT_LANE];
                    UndoHistory[CURRENT_LANE].Add(undoInfo);
                }

                // The drawn range adds one visible span on each side: visible 1000 to 2000 draws 0
                // to 3000, and visible 0 to 1000 draws -1000 to 2000, clamped to 0 to 2000.
                m_SignalStartIndex[CURRENT_LANE] = 2 * m_VisibleStartIndex[CURRENT_LANE] - m_VisibleEndIndex[CURRENT_LANE];
                m_SignalEndIndex[CURRENT_LANE] = 2 * m_VisibleEndIndex[CURRENT_LANE] - m_VisibleStartIndex[CURRENT_LANE];

                if (m_SignalStartIndex[CURRENT_LANE] < m_SignalMinIndex[CURRENT_LANE])
                {
                    m_SignalStartIndex[CURRENT_LANE] = m_SignalMinIndex[CURRENT_LANE];
                }
                if (m_SignalEndIndex[CURRENT_LANE] > m_SignalMaxIndex[CURRENT_LANE])
                {
                    m_SignalEndIndex[CURRENT_LANE] = m_SignalMaxIndex[CURRENT_LANE];
                }

                // Pixels come from pinning the visible range to canvas x SIGNAL_WIDTH to 2 *
                // SIGNAL_WIDTH. With SIGNAL_WIDTH 500, visible 0 to 1000 and drawn 0 to 2000, the
                // start pixel is 500 and the end pixel 1500, so nothing is drawn left of the
                // visible start.
                m_StartPixel[CURRENT_LANE] = FindRatio(SIGNAL_WIDTH, 2 * SIGNAL_WIDTH, m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], m_SignalStartIndex[CURRENT_LANE]);
                m_EndPixel[CURRENT_LANE] = FindRatio(SIGNAL_WIDTH, 2 * SIGNAL_WIDTH, m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE]);

                // Markers move to the new mapping before the waveform is redrawn.
                UpdateMarkerPosition(CURRENT_LANE);
                PlotSignalRegion(m_SignalStartIndex[CURRENT_LANE], m_SignalEndIndex[CURRENT_LANE]);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "MakeInvisibleRegion() : ", ex);
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            SignalGrid.Cursor = m_DefaultCursor;
        }

        /// <summary>
        /// Plot the signal and bus diagram based on the input given.
        /// </summary>
        /// <param name="sigStart">Plot start range.</param>
        /// <param name="sigEnd">Plot end range.</param>
        /// <param name="addIntoHistory">Add the start and end range to undo history</param>
        public void ConstructAllInvisibleRegion(long sigStart, long sigEnd, bool addIntoHistory)
        {

            try
            {
                // Gives every lane the same requested range and empties its history first, so with
                // addIntoHistory true that range becomes the entry fit returns to.
                for (int k = 0; k < m_objCanvasPlot.Length; k++)
                {
                    CURRENT_LANE = k;
                    UpdateObjects(k);
                    UndoHistory[k].Clear();
                    ConstructInvisibleRegion(sigStart, sigEnd, addIntoHistory);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "MakeInvisibleRegion() : ", ex);
            }
        }

        /// <summary>
        /// Calculates the ratio for the pixel in the range of start and end index.
        /// </summary>
        public long FindRatio(long s1, long e1, long s2, long e2, long m2)
        {
            try
            {
                // Linear map taking m2 from the range s2..e2 to s1..e1: m2 = e2 gives e1 and m2 =
                // s2 gives s1. s1 500, e1 1000, s2 0, e2 1000 and m2 250 give 0.75 * -500 + 1000 =
                // 625; the result is cut to a long.
                double ret = (((double)(e2 - m2) / (double)(e2 - s2)) * (s1 - e1)) + e1;
                return (long)ret;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "FindRatio(long) : ", ex);
                return 0;
            }
        }

        /// <summary>
        /// Calculates the ratio for the pixel in the range of start and end index.
        /// </summary>
        public double FindRatio(double s1, double e1, double s2, double e2, double m2)
        {
            try
            {
                // Same map without truncation; with s1 = m_dRefHigh and e1 = m_dRefLow a signal's
                // MaxValue lands on the upper line and MinValue on the lower.
                return (((e2 - m2) / (e2 - s2)) * (s1 - e1)) + e1;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "FindRatio() : ", ex);
                return 0;
            }
        }

        /// <summary>
        /// Plot the signal and bus diagram based on the input given.
        /// </summary>
        /// <param name="sigStart">Plot start range.</param>
        /// <param name="sigEnd">Plot end range.</param>
        public void PlotSignalRegion(long sigStart, long sigEnd)
        {
            // Draws objSignal over the drawn range of CURRENT_LANE as one path, adds bus and
            // annotation drawing, and bakes both into the canvas background bitmap; only the bus
            // shapes remain as live canvas children.
            System.Windows.Input.Cursor cursor = Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            SignalGrid.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The grid background is repainted first so its time labels match the new range.
                ResizeScales(CURRENT_LANE);
                #region Signal Diagram
                // resFactor is samples per pixel: 3000 drawn samples over 1500 pixels gives 2, so
                // each pixel column shows the minimum and maximum of two samples.
                double resFactor = (double)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) / (double)(m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]);

                int cnt = 0;
                double startPixel = m_StartPixel[CURRENT_LANE];
                double max = double.MinValue;
                double min = double.MaxValue;

                // Samples map between these two lines, the signal maximum at the upper one and the
                // minimum at the lower.
                long yPositionMax = (long)m_dRefHigh;
                long yPositionMin = (long)m_dRefLow;

                System.Windows.Media.PathFigure pathFigure = new System.Windows.Media.PathFigure();
                pathFigure.StartPoint = new System.Windows.Point(0, 0);
                System.Windows.Media.Pen pen = new System.Windows.Media.Pen(objSignal.ForeColor, 0.2);
                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();


                #region ConstructX
                if (IsSignalReq)
                {
                    bool dataExist = false;
                    // When the record is longer than the chunk buffer, data come from
                    // DisplayBuffer, which the code maps over the whole record, or from a chunk
                    // read at the drawn start; otherwise the chunk buffer holds the whole record
                    // and is indexed by absolute sample number.
                    if (objSignal.Signal.RecordLength > objSignal.Signal.DataChunkBuffer.Length)
                    {
                        #region Partial Data Display - Part A
                        //Use DisplayBuffer
                        #region Signal
                        long displayBufferMaxIndex = objSignal.Signal.DisplayBuffer.Length;
                        long signalMaxIndex = m_SignalMaxIndex[CURRENT_LANE];//m_SignalEndIndex
                        // Drawn indices are scaled in proportion into DisplayBuffer positions,
                        // index x becoming x * length / last index; a 10000 entry buffer and a
                        // last index of 999999 put samples 0 to 300000 at entries 0 to 3000.
                        int from = (int)FindRatio(0, displayBufferMaxIndex, 0, signalMaxIndex, m_SignalStartIndex[CURRENT_LANE]);
                        int to = (int)FindRatio(0, displayBufferMaxIndex, 0, signalMaxIndex, m_SignalEndIndex[CURRENT_LANE]);
                        int total = to - from;

                        // Entries per pixel; at 1 or more the reduced buffer is dense enough, for
                        // example 3000 entries over 1500 pixels gives 2 per column.
                        double expectedDisplayCount = (double)(total / (double)(m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]));

                        //Normal flow with the updated file record.
                        if (expectedDisplayCount >= 1)
                        {

                            // Each column takes the minimum and maximum of its entries and adds a
                            // vertical stroke from maximum to minimum, then moves one pixel right.
                            for (double step = from; step < to - 1; step = step + expectedDisplayCount)
                            {
                                max = objSignal.Signal.DisplayBuffer[(int)step];
                                min = objSignal.Signal.DisplayBuffer[(int)step];

                                for (double step1 = step; step1 < step + expectedDisplayCount; step1++)
                                {
                                    max = Math.Max(objSignal.Signal.DisplayBuffer[(int)step1], max);
                                    min = Math.Min(objSignal.Signal.DisplayBuffer[(int)step1], min);
                                }

                                double yRatio = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, max);
                                double yRatio2 = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, min);


                                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio), true));
                                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio2), true));

                                startPixel = startPixel + 1;
                            }
                        }
                        else
                        {
                            // Below one entry per pixel the reduced buffer is too coarse, so raw
                            // samples from the chunk buffer are used.
                            int refnum = 0;
                            // The loaded chunk is reused when this lane loaded it and the new range
                            // lies inside it; refnum is the offset of the drawn start inside the chunk.
                            if (m_PrevLane == CURRENT_LANE && m_SignalStartIndex[CURRENT_LANE] > m_PrevStart && m_SignalEndIndex[CURRENT_LANE] <= m_PrevEnd)
                            {
                                refnum = (int)(m_SignalStartIndex[CURRENT_LANE] - m_PrevStart + 1);
                            }
                            else
                            {
                                refnum = 0;
                                // A new chunk is read from the drawn start, and its sample range,
                                // capped at the record's last index, is kept for the reuse test
                                // above.
                                objSignal.Signal.CreateDisplayBuffer = false;
                                objSignal.Signal.ReadWaveform(m_SignalStartIndex[CURRENT_LANE]);

                                m_PrevStart = m_SignalStartIndex[CURRENT_LANE];
                                m_PrevLane = CURRENT_LANE;
                                m_PrevEnd = m_SignalStartIndex[CURRENT_LANE] + objSignal.Signal.DataChunkBuffer.Length;

                                if (m_PrevEnd >= objSignal.Signal.RecordLength)
                                {
                                    m_PrevEnd = objSignal.Signal.RecordLength - 1;
                                }
                            }

                            // More than one sample per pixel: per-column minimum and maximum
                            // again, skipping reads past the drawn range or the chunk end; a
                            // column without data adds nothing but still moves one pixel on.
                            if (resFactor > 1)
                            {
                                for (double step = 0; step < m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]; step = step + resFactor)
                                {
                                    max = double.MinValue;
                                    min = double.MaxValue;
                                    dataExist = false;

                                    for (double step1 = step; step1 < step + resFactor; step1++)
                                    {
                                        if (step1 <= m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE] && step1 + refnum < objSignal.Signal.DataChunkBuffer.Length)
                                        {
                                            max = Math.Max(objSignal.Signal.DataChunkBuffer[(int)(step1 + refnum)], max);
                                            min = Math.Min(objSignal.Signal.DataChunkBuffer[(int)(step1 + refnum)], min);
                                            dataExist = true;
                                        }
                                    }
                                    if (dataExist)
                                    {
                                        double yRatio = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, max);
                                        double yRatio2 = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, min);

                                        pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio), true));
                                        pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio2), true));
                                    }

                                    startPixel = startPixel + 1;
                                }
                            }
                            else
                            {
                                // One point per sample, pixelRatio pixels apart: 200 samples over
                                // 1000 pixels puts points 5 pixels apart.
                                startPixel = m_StartPixel[CURRENT_LANE];
                                cnt = (int)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) - 1;
                                double pixelRatio = (double)(m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]) / (double)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]);
                                int ind = 0;
                                for (int address = 0; address < m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]; address++, ind++)
                                {
                                    System.Windows.Media.LineSegment lineSeg = new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, objSignal.Signal.DataChunkBuffer[address + refnum])), true);
                                    pathFigure.Segments.Add(lineSeg);
                                    startPixel = startPixel + pixelRatio;
                                }
                            }
                        }
                        #endregion

                        #endregion
                    }
                    else
                    {
                        // Whole record in memory: the same per-column minimum and maximum using
                        // absolute indices, or one point per sample when samples are fewer than
                        // pixels.
                        if (resFactor >= 1)
                        {
                            #region Construct X
                            for (double step = m_SignalStartIndex[CURRENT_LANE]; step < m_SignalEndIndex[CURRENT_LANE]; step = step + resFactor)
                            {
                                max = double.MinValue;
                                min = double.MaxValue;
                                dataExist = false;

                                for (double step1 = step; step1 < step + resFactor; step1++)
                                {
                                    if (step1 <= m_SignalEndIndex[CURRENT_LANE])
                                    {
                                        max = Math.Max(objSignal.Signal.DataChunkBuffer[(int)step1], max);
                                        min = Math.Min(objSignal.Signal.DataChunkBuffer[(int)step1], min);
                                        dataExist = true;
                                    }
                                }
                                if (dataExist)
                                {
                                    double yRatio = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, max);
                                    double yRatio2 = FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, min);


                                    pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio), true));
                                    pathFigure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, yRatio2), true));
                                }

                                startPixel = startPixel + 1;
                            }
                            #endregion
                        }
                        else
                        {
                            cnt = (int)(m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) - 1;
                            float ratio = (m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE]) / ((m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE]) + 0f);
                            // Overlay lanes scale to the axis from DrawOverlayModeAxis, include
                            // the last drawn sample, and stop at the first sample below zero.
                            if (!IsOverlayEnabled)
                            {
                                int ind = 0;
                                for (long address = m_SignalStartIndex[CURRENT_LANE]; address < m_SignalEndIndex[CURRENT_LANE]; address++, ind++)
                                {
                                    System.Windows.Media.LineSegment lineSeg = new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, FindRatio(yPositionMax, yPositionMin, objSignal.Signal.MaxValue, objSignal.Signal.MinValue, objSignal.Signal.DataChunkBuffer[address])), true);
                                    pathFigure.Segments.Add(lineSeg);
                                    startPixel = startPixel + ratio;
                                }
                            }
                            else
                            {
                                int ind = 0;
                                for (long address = m_SignalStartIndex[CURRENT_LANE]; address <= m_SignalEndIndex[CURRENT_LANE]; address++, ind++)
                                {
                                    if (objSignal.Signal.DataChunkBuffer[address] >= 0.0)
                                    {
                                        System.Windows.Media.LineSegment lineSeg = new System.Windows.Media.LineSegment(new System.Windows.Point(startPixel, FindRatio(yPositionMax, yPositionMin, m_NormY_Max[CURRENT_LANE], m_NormY_Min[CURRENT_LANE], objSignal.Signal.DataChunkBuffer[address])), true);
                                        pathFigure.Segments.Add(lineSeg);
                                        startPixel = startPixel + ratio;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The path joins the canvas and is laid out so it can be rendered into the
                    // bitmap below, then removed again.
                    System.Windows.Media.PathGeometry tmpPathGeometry = new System.Windows.Media.PathGeometry();
                    tmpPathGeometry.Figures.Add(pathFigure);
                    path.Data = tmpPathGeometry;
                    path.Stroke = pen.Brush;
                    path.StrokeLineJoin = System.Windows.Media.PenLineJoin.Round;
                    path.Opacity = 0.75;
                    path.StrokeThickness = 1.5;
                    path.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                    path.UpdateLayout();
                    m_objCanvasPlot[CURRENT_LANE].Children.Add(path);
                    m_objCanvasPlot[CURRENT_LANE].UpdateLayout();
                }
                else
                {
                    m_objCanvasPlot[CURRENT_LANE].Background = System.Windows.Media.Brushes.Transparent;
                }
                #endregion

                // Bus lines and annotation text go into a separate DrawingVisual rendered over the
                // waveform.
                System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                System.Windows.Media.DrawingContext objGraphicContext = drawingVisual.RenderOpen();


                #region Add Bus Diagram
                if (IsBusReq)
                {
                    // Only bus segments tied to this signal's name are drawn, each on its own row
                    // 25 pixels below the previous one, starting from m_dRefBusStartRef; each
                    // segment is given the current number format first.
                    List<IBusSegment> busSegment = m_Host.DisplayInfo.Bus.BusSegment;
                    List<int> busToBeDisplayed = new List<int>();
                    for (int i = 0; i < busSegment.Count; i++)
                    {
                        if (busSegment[i].AssociatedWfm == objSignal.Name)
                        {
                            busToBeDisplayed.Add(i);
                        }
                    }

                    m_dRefBusStartPt = m_dRefBusStartRef;
                    for (int k = 0; k < busToBeDisplayed.Count; k++)
                    {
                        busSegment[busToBeDisplayed[k]].DisplayFormat = m_DisplayFormat;
                        DrawBusDiagram(sigStart, sigEnd, pen, ref objGraphicContext, busSegment[busToBeDisplayed[k]]);
                        m_dRefBusStartPt += (m_BusHeight + m_BusGap);
                    }
                }
                #endregion

                // Annotations are drawn on every call because the flag is set just before the
                // test; only the first segment tied to the signal's name is used.
                IsAnnotationEnabled = true;
                if (IsAnnotationEnabled)
                {
                    #region Add Annotation
                    AnnotationInfo annoInfo = m_Host.DisplayInfo.Annotation;
                    List<AnnotationSegment> annotationSegment = annoInfo.AnnotationSegment;
                    for (int k = 0; k < annotationSegment.Count; k++)
                    {
                        if (annotationSegment[k].AssociatedSignal == objSignal.Name)
                        {
                            DrawAnnotations(sigStart, sigEnd, ref objGraphicContext, annotationSegment[k]);
                            break;
                        }
                    }
                    #endregion
                }

                objGraphicContext.Close();

                double distance = m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE];
                if (objAnnoSegment != null)
                {
                    bool Working3 = false;
                    if (sigEnd - sigStart < 10000)
                    {
                        #region Playing with CanvasTest
                        int totalElements = objAnnoSegment.GetTotalElements();
                        int i = 0;
                        int j = totalElements;
                        int prev = totalElements / 2;

                        //storing this to know the count segment in other function
                        bool found = false;
                        for (int k = i; k < objAnnoSegment.GetTotalElements(); k++)
                            break;
                        #endregion
                    }
                }

                m_objCanvasPlot[CURRENT_LANE].UpdateLayout();

                if (IsSignalReq)
                {
                    // A bitmap the size of the canvas gets the path and then the visual, and
                    // becomes the canvas background; the path is then removed so it is not shown
                    // twice.
                    System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)m_objCanvasPlot[CURRENT_LANE].Width, (int)m_objCanvasPlot[CURRENT_LANE].Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                    bmp.Render(path);

                    if (drawingVisual != null)
                    {
                        bmp.Render(drawingVisual);
                    }

                    System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush();
                    ib.ImageSource = bmp;
                    m_objCanvasPlot[CURRENT_LANE].Background = ib;
                    m_objCanvasPlot[CURRENT_LANE].Children.Remove(path);

                }
                else
                {
                    // Without the waveform only bus lines and annotation text go into the
                    // background.
                    System.Windows.Media.Imaging.RenderTargetBitmap bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)m_objCanvasPlot[CURRENT_LANE].Width, (int)m_objCanvasPlot[CURRENT_LANE].Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                    if (drawingVisual != null)
                    {
                        bmp.Render(drawingVisual);
                    }
                    System.Windows.Media.ImageBrush ib = new System.Windows.Media.ImageBrush();
                    ib.ImageSource = bmp;
                    m_objCanvasPlot[CURRENT_LANE].Background = ib;
                }
                #endregion
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "PlotSignalRegion() : ", ex);
            }

            SignalGrid.Cursor = m_DefaultCursor;
            this.Cursor = m_DefaultCursor;
        }

        /// <summary>
        /// Draws the annotation based on the signal.
        /// </summary>
        /// <param name="sigStart">Start range for plot.</param>
        /// <param name="sigEnd">End range for plot.</param>
        /// <param name="objGraphicContext">DrawingContext.</param>
        private void DrawAnnotations(long sigStart, long sigEnd, ref System.Windows.Media.DrawingContext objGraphicContext, AnnotationSegment annoSegment)
        {
            try
            {
                // Writes annotation values at m_dRefAnnoStartPt, starting from the row
                // GetAnnotationRowIndex returns for the drawn start and walking forward.
                double distance = m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE];
                System.Drawing.Color colorCode = annoSegment.ForeColor;
                System.Windows.Media.Brush anotColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(colorCode.A, colorCode.R, colorCode.G, colorCode.B));

                System.Windows.Media.Pen dotPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 0.5);
                dotPen.DashStyle = System.Windows.Media.DashStyles.DashDotDot;

                System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface("Arial");

                if (annoSegment != null)
                {
                    int max = annoSegment.GetTotalElements();

                    if (max > 0)
                    {
                        #region Realtime searching
                        long ind = annoSegment.GetAnnotationRowIndex(sigStart);
                        int i = (int)ind;
                        Annotation ano = annoSegment.GetAnnotation(i);
                        // resFactor is samples per value of the starting annotation and width is
                        // that times SIGNAL_WIDTH; values are drawn only when the drawn range is
                        // shorter, so wide views show none.
                        double resFactor = (ano.StopIndex - ano.StartIndex) / ano.AnnoCount;
                        double width = SIGNAL_WIDTH * resFactor;

                        double displayedTime = sigEnd - sigStart;

                        if (displayedTime < width)//there is a probability that the whole should be displayed
                        {
                            for (int k = i; k < max; k++)
                            {
                                Annotation tempAno = annoSegment.GetAnnotation(k);

                                // Annotations overlapping the drawn range are placed with the same
                                // index-to-pixel formula as the bus elements.
                                if (tempAno.StopIndex >= sigStart && tempAno.StartIndex <= sigEnd)
                                {
                                    // A single-count annotation prints its whole value at its
                                    // start.
                                    if (tempAno.AnnoCount == 1)
                                    {
                                        double x = m_StartPixel[CURRENT_LANE] + ((tempAno.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;

                                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(tempAno.AnnoValue.ToString(), new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, 12, anotColor);
                                        objGraphicContext.DrawText(formattedText, new System.Windows.Point(x, m_dRefAnnoStartPt));
                                    }
                                    else
                                    {
                                        // Otherwise its span splits into AnnoCount equal slots and
                                        // each slot prints one bit of AnnoValue as 0 or 1, highest
                                        // of those bits first; value 5 with count 3 prints 1, 0,
                                        // 1.
                                        double res = (tempAno.StopIndex - tempAno.StartIndex) / tempAno.AnnoCount;
                                        int ind1 = tempAno.AnnoCount - 1;

                                        for (int n = 0; n < tempAno.AnnoCount; n++)
                                        {
                                            double x = tempAno.StartIndex + (n * res);

                                            double xPos = m_StartPixel[CURRENT_LANE] + ((x - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;
                                            ulong ano1 = (tempAno.AnnoValue & ((ulong)(1 << ind1)));

                                            int value = 0;
                                            if ((ano1 & tempAno.AnnoValue) != 0)
                                                value = 1;

                                            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(value.ToString(), new System.Globalization.CultureInfo("en-US"), System.Windows.FlowDirection.LeftToRight, typeface, 12, anotColor);
                                            objGraphicContext.DrawText(formattedText, new System.Windows.Point(xPos, m_dRefAnnoStartPt));
                                            ind1--;
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "DrawAnnotations() -> ", ex);
            }
        }


        /// <summary>
        /// Draws the bus diagram based on the signal.
        /// </summary>
        /// <param name="sigStart">Start range for plot.</param>
        /// <param name="sigEnd">End range for plot.</param>
        /// <param name="signalColor">Signal color.</param>
        /// <param name="objGraphicContext">DrawingContext. </param>
        private void DrawBusDiagram(long sigStart, long sigEnd, System.Windows.Media.Pen signalColor, ref System.Windows.Media.DrawingContext objGraphicContext, IBusSegment objBusSegment)
        {
            // Draws one bus segment's elements across the drawn range on the row starting at
            // m_dRefBusStartPt: a white midline through the gaps, a coloured box or arrow-ended
            // pentagon per element with its data text, and a thin vertical line for elements too
            // narrow for a shape.
            System.Windows.Input.Cursor tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                #region Local Variable Declaration
                double prevEnd = 0;
                System.Windows.Media.Pen dotPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 1);
                double distance = m_EndPixel[CURRENT_LANE] - m_StartPixel[CURRENT_LANE];

                bool combinedFlg = false;

                double lastStopPoint = 0;

                IBusElement bSegment = null;
                IBusElement tempBSegment = null;

                int RawUpdateCount = 0;

                System.Windows.Media.Brush tempColor = signalColor.Brush;

                bool bLocalDisplayed = false;
                bool usedOneRecord = false;
                #endregion

                if (objBusSegment != null)
                {
                    #region Bus Element in object busSegment
                    int max = objBusSegment.GetTotalElements();

                    if (max > 0)
                    {
                        #region Realtime searching
                        // Starts at the row GetRowIndex returns for the drawn start and walks
                        // forward.
                        long ind = objBusSegment.GetRowIndex(sigStart);
                        int i = (int)ind;
                        for (int k = i; k < max; k++)
                        {
                            // An element read ahead by the merge loop and not merged is taken from
                            // tempBSegment instead of being fetched again.
                            if (usedOneRecord)
                            {
                                bSegment = tempBSegment;
                                usedOneRecord = false;
                            }
                            else
                                bSegment = objBusSegment.GetBusElement(k);

                            // Elements whose start lies after their stop are skipped.
                            if (bSegment.StartIndex > bSegment.StopIndex)
                            {
                                continue;
                            }

                            if (bSegment.StopIndex >= sigStart && bSegment.StartIndex <= sigEnd)
                            {
                                bLocalDisplayed = true;
                                // Pixel start and stop: the drawn start pixel plus the element's
                                // offset from the drawn start, divided by the drawn sample span,
                                // times the drawn pixel width.
                                double width_1 = m_StartPixel[CURRENT_LANE] + ((bSegment.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;
                                double StopPoint = m_StartPixel[CURRENT_LANE] + ((bSegment.StopIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;
                                double Twidth_1 = StopPoint - width_1;

                                #region Combine Data Logic
                                combinedFlg = false;//to find if there are any element with in 10 pixel

                                // A narrow element, 5 pixels or less, absorbs following elements
                                // while each is also narrow, has the same ColorIndex and begins
                                // within 10 pixels of this element's stop; the merged block ends
                                // at the last absorbed stop.
                                if (Twidth_1 <= m_OffsetToCombineBus) //if so many small pixels.
                                {
                                    double nWidth_1 = 0;
                                    double norStopPoint = 0;
                                    double ntWidth_1 = 0;

                                    k = k + 1;
                                    while (k < max)
                                    {
                                        IBusElement tBSegment = objBusSegment.GetBusElement(k);

                                        if (bSegment.StartIndex > bSegment.StopIndex)
                                        {
                                            k++;
                                            continue;
                                        }

                                        if (tBSegment.StopIndex >= sigStart && tBSegment.StartIndex <= sigEnd)
                                        {
                                            nWidth_1 = m_StartPixel[CURRENT_LANE] + ((tBSegment.StartIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;
                                            norStopPoint = m_StartPixel[CURRENT_LANE] + ((tBSegment.StopIndex - m_SignalStartIndex[CURRENT_LANE]) / (m_SignalEndIndex[CURRENT_LANE] - m_SignalStartIndex[CURRENT_LANE])) * distance;
                                            ntWidth_1 = norStopPoint - nWidth_1;

                                            #region Checking the prev and post colors
                                            if (nWidth_1 - StopPoint > 10)
                                            {
                                                usedOneRecord = true;
                                                tempBSegment = tBSegment;
                                                // The element that ends the merge is kept for the
                                                // next pass; k steps back so the for loop's
                                                // increment lands on it again.
                                                k--;
                                                break;
                                            }
                                            #endregion

                                            if (ntWidth_1 <= m_OffsetToCombineBus && bSegment.ColorIndex == tBSegment.ColorIndex)
                                            {
                                                combinedFlg = true;
                                                lastStopPoint = norStopPoint;
                                            }
                                            else
                                            {
                                                usedOneRecord = true;
                                                tempBSegment = tBSegment;
                                                k--;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // An element outside the drawn range ends the merge
                                            // without being carried over.
                                            break;
                                        }
                                        k++;
                                    }

                                    if (combinedFlg)
                                    {
                                        StopPoint = lastStopPoint;
                                        Twidth_1 = lastStopPoint - width_1;
                                    }
                                }
                                #endregion

                                #region Draw Lines
                                // A white midline joins the previous element's end to this one's
                                // start when the gap exceeds 2 pixels.
                                if (width_1 - prevEnd > 2)
                                {
                                    objGraphicContext.DrawLine(dotPen, new System.Windows.Point(prevEnd, m_dRefBusStartPt + m_BusHeight / 2), new System.Windows.Point(width_1, (m_dRefBusStartPt + m_BusHeight / 2)));
                                }
                                prevEnd = StopPoint;

                                // Widths under 1 pixel are raised to 1.
                                if (Twidth_1 < 1)
                                {
                                    Twidth_1 = 1;
                                }

                                // The colour comes from BUS_COLOR by ColorIndex; the list has at
                                // least 20 entries.
                                tempColor = BUS_COLOR[(int)bSegment.ColorIndex];

                                if (objBusSegment.Bus_Shape == BusShape.PENTAGON)
                                {
                                    // Elements 3 pixels wide or less become a single vertical line
                                    // in the DrawingVisual instead of a shape.
                                    if (Twidth_1 <= 3)
                                    {
                                        objGraphicContext.DrawLine(new System.Windows.Media.Pen(tempColor, 0.5), new System.Windows.Point(width_1, m_dRefBusStartPt), new System.Windows.Point(width_1, m_dRefBusStartPt + m_BusHeight));
                                    }
                                    else
                                    {

                                        System.Windows.Shapes.Polygon pentagon = new System.Windows.Shapes.Polygon();
                                        pentagon.Height = m_BusHeight;
                                        pentagon.Width = Twidth_1 + 1;

                                        pentagon.Stroke = tempColor;
                                        pentagon.StrokeThickness = 1;
                                        // The brush's text form is parsed back into a Color so the
                                        // fill can be a 40% opaque copy of the outline colour.
                                        System.Windows.Media.ColorConverter cc = new System.Windows.Media.ColorConverter();
                                        System.Windows.Media.SolidColorBrush sb = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)cc.ConvertFrom(tempColor.ToString()));
                                        sb.Opacity = 0.4;
                                        pentagon.Fill = sb;

                                        // Up to 5 pixels wide the shape is a plain box; wider ones
                                        // get a point one fifth of their width deep, at most 5
                                        // pixels, on the right when IsRightDirected and on the
                                        // left otherwise. A 50 pixel element gets a 5 pixel point,
                                        // a 20 pixel one a 4 pixel point.
                                        if (Twidth_1 <= 5)
                                        {
                                            pentagon.Points.Add(new System.Windows.Point(0, 0));
                                            pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1, 0));
                                            pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1, 0 + m_BusHeight));
                                            pentagon.Points.Add(new System.Windows.Point(0, 0 + m_BusHeight));
                                            pentagon.Points.Add(new System.Windows.Point(0, 0));
                                        }
                                        else
                                        {
                                            double pentWidth = Twidth_1 * 0.2;

                                            if (pentWidth > 5)
                                                pentWidth = 5;

                                            if (bSegment.IsRightDirected)
                                            {
                                                pentagon.Points.Add(new System.Windows.Point(0, 0));
                                                pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1 - pentWidth, 0));
                                                pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1, 0 + m_BusHeight / 2));
                                                pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1 - pentWidth, 0 + m_BusHeight));
                                                pentagon.Points.Add(new System.Windows.Point(0, 0 + m_BusHeight));
                                                pentagon.Points.Add(new System.Windows.Point(0, 0));
                                            }
                                            else
                                            {
                                                pentagon.Points.Add(new System.Windows.Point(0, m_BusHeight / 2));
                                                pentagon.Points.Add(new System.Windows.Point(0 + pentWidth, 0));
                                                pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1, 0));
                                                pentagon.Points.Add(new System.Windows.Point(0 + Twidth_1, 0 + m_BusHeight));
                                                pentagon.Points.Add(new System.Windows.Point(0 + pentWidth, 0 + m_BusHeight));
                                                pentagon.Points.Add(new System.Windows.Point(0, m_BusHeight / 2));
                                            }
                                        }
                                        pentagon.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                                        pentagon.UpdateLayout();

                                        // Shape and text share a Grid so one margin places both;
                                        // these grids stay live canvas children, with the data as
                                        // their tooltip.
                                        System.Windows.Controls.Grid tempPentagon = new System.Windows.Controls.Grid();
                                        
                                        tempPentagon.Children.Add(pentagon);
                                        tempPentagon.Width = pentagon.Width;
                                        
                                        string value = bSegment.Data;
                                        int len = value.Length;

                                        if (Twidth_1 > 5)
                                        {
                                            System.Windows.Controls.TextBlock txtBlk = new System.Windows.Controls.TextBlock();
                                            txtBlk.VerticalAlignment= VerticalAlignment.Center;
                                            txtBlk.Foreground = System.Windows.Media.Brushes.White;
                                            txtBlk.Text = value;

                                            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(value, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(txtBlk.FontFamily, txtBlk.FontStyle, txtBlk.FontWeight, txtBlk.FontStretch), txtBlk.FontSize, System.Windows.Media.Brushes.Black);

                                            // The label is kept inside the visible third: an
                                            // element covering all of it centres the text there;
                                            // one entering from the left centres or fits the text
                                            // in its visible part; one leaving to the right does
                                            // the same from its start; others centre or clip to
                                            // the element. With SIGNAL_WIDTH 500, element 400 to
                                            // 700 and text 60 wide, the margin is 100 + (200 - 60)
                                            // / 2 = 170.
                                            if (width_1 < SIGNAL_WIDTH && width_1 + Twidth_1 > 2 * SIGNAL_WIDTH)
                                            {
                                                txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1 + (SIGNAL_WIDTH - formattedText.Width) / 2, 0, 0, 0);
                                            }
                                            else if (width_1 < SIGNAL_WIDTH && width_1 + Twidth_1 > SIGNAL_WIDTH)
                                            {
                                                double remWidth = width_1 + Twidth_1 - SIGNAL_WIDTH;

                                                if (remWidth > formattedText.Width)
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1 + (remWidth - formattedText.Width) / 2, 0, 0, 0);
                                                    txtBlk.Width = formattedText.Width;
                                                }
                                                else
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1, 0, 0, 0);
                                                    txtBlk.Width = remWidth;
                                                }
                                            }
                                            else if (width_1 < 2 * SIGNAL_WIDTH && width_1 + Twidth_1 > 2 * SIGNAL_WIDTH)
                                            {
                                                double remWidth = 2 * SIGNAL_WIDTH - width_1;

                                                if (remWidth > formattedText.Width)
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness((remWidth - formattedText.Width) / 2, 0, 0, 0);
                                                    txtBlk.Width = formattedText.Width;
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                                else
                                                {
                                                    txtBlk.Width = Twidth_1;
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                            }
                                            else
                                            {
                                                if (Twidth_1 > formattedText.Width)
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                                else
                                                {
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    txtBlk.Width = Twidth_1;
                                                }
                                            }

                                            tempPentagon.Children.Add(txtBlk);
                                            tempPentagon.ClipToBounds = true;
                                            tempPentagon.ToolTip = value;
                                        }
                            
                                        tempPentagon.Margin = new System.Windows.Thickness(width_1, m_dRefBusStartPt, 0, 0);
                                        m_objCanvasPlot[CURRENT_LANE].Children.Add(tempPentagon);
                                    }
                                }
                                else
                                {
                                    if (Twidth_1 <= 3)
                                    {
                                        objGraphicContext.DrawLine(new System.Windows.Media.Pen(tempColor, 0.5), new System.Windows.Point(width_1, m_dRefBusStartPt), new System.Windows.Point(width_1, m_dRefBusStartPt + m_BusHeight));
                                    }
                                    else
                                    {
                                        System.Windows.Shapes.Rectangle myRectangle = new System.Windows.Shapes.Rectangle();

                                        myRectangle.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                                        myRectangle.Height = m_BusHeight;
                                        myRectangle.Width = Twidth_1;
                                        myRectangle.Stroke = tempColor;
                                        myRectangle.StrokeThickness = 1;
                                        System.Windows.Media.ColorConverter cc = new System.Windows.Media.ColorConverter();
                                        System.Windows.Media.SolidColorBrush sb = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)cc.ConvertFrom(tempColor.ToString()));
                                        sb.Opacity = 0.4;
                                        myRectangle.Fill = sb;
                                        myRectangle.RadiusX = 2;
                                        myRectangle.RadiusY = 10;



                                        System.Windows.Controls.Grid tempRectangle = new System.Windows.Controls.Grid();
                                        
                                        tempRectangle.Children.Add(myRectangle);

                                        string value = bSegment.Data;
                                        int len = value.Length;

                                        // The box's label is added only when the element is wider
                                        // in pixels than its text has characters and was not
                                        // merged.
                                        if (Twidth_1 > len && !combinedFlg)
                                        {
                                            System.Windows.Controls.TextBlock txtBlk = new System.Windows.Controls.TextBlock();
                                            txtBlk.VerticalAlignment = VerticalAlignment.Center;
                                            txtBlk.Foreground = System.Windows.Media.Brushes.White;
                                            txtBlk.Text = value;

                                            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(value, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(txtBlk.FontFamily, txtBlk.FontStyle, txtBlk.FontWeight, txtBlk.FontStretch), txtBlk.FontSize, System.Windows.Media.Brushes.Black);

                                            if (width_1 < SIGNAL_WIDTH && width_1 + Twidth_1 > 2 * SIGNAL_WIDTH)
                                            {
                                                txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1 + (SIGNAL_WIDTH - formattedText.Width) / 2, 0, 0, 0);
                                            }
                                            else if (width_1 < SIGNAL_WIDTH && width_1 + Twidth_1 > SIGNAL_WIDTH)
                                            {
                                                double remWidth = width_1 + Twidth_1 - SIGNAL_WIDTH;

                                                if (remWidth > formattedText.Width)
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1 + (remWidth - formattedText.Width) / 2, 0, 0, 0);
                                                    txtBlk.Width = formattedText.Width;
                                                }
                                                else
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness(SIGNAL_WIDTH - width_1, 0, 0, 0);
                                                    txtBlk.Width = remWidth;
                                                }
                                            }
                                            else if (width_1 < 2 * SIGNAL_WIDTH && width_1 + Twidth_1 > 2 * SIGNAL_WIDTH)
                                            {
                                                double remWidth = 2 * SIGNAL_WIDTH - width_1;

                                                if (remWidth > formattedText.Width)
                                                {
                                                    txtBlk.Margin = new System.Windows.Thickness((remWidth - formattedText.Width)/2, 0, 0, 0);
                                                    txtBlk.Width = formattedText.Width;
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                                else
                                                {
                                                    txtBlk.Width = Twidth_1;
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                }
                                            }
                                            else
                                            {
                                                if (Twidth_1 > formattedText.Width)
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                                else
                                                {
                                                    txtBlk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    txtBlk.Width = Twidth_1;
                                                }
                                            }

                                            tempRectangle.Children.Add(txtBlk);
                                            tempRectangle.ClipToBounds = true;
                                            tempRectangle.ToolTip = value;
                                        }

                                        tempRectangle.Margin = new System.Windows.Thickness(width_1, m_dRefBusStartPt, 0, 0);
                                        m_objCanvasPlot[CURRENT_LANE].Children.Add(tempRectangle);
                                    }
                                }
                                #endregion

                                RawUpdateCount++;
                            }
                            else
                            {
                                // After something has been drawn, the first element outside the
                                // range ends the walk; before that, only an element starting past
                                // the drawn end does.
                                if (bLocalDisplayed)
                                {
                                    break;
                                }
                                if (bSegment.StartIndex > sigEnd)
                                {
                                    break;
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                // The midline runs on from the last element's end to the right edge of the canvas.
                objGraphicContext.DrawLine(dotPen, new System.Windows.Point(prevEnd, m_dRefBusStartPt + m_BusHeight / 2), new System.Windows.Point(SIGNAL_WIDTH * 3, m_dRefBusStartPt + m_BusHeight / 2));

                RawUpdateCount = 0;
                bLocalDisplayed = false;
                usedOneRecord = false;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "DrawBusDiagram() -> ", ex);
            }

            this.Cursor = tempCursor;
        }

        /// <summary>
        /// This updates the pan lenth for the right and left pan of the plot.
        /// </summary>
        private void UpdatePanBounds()
        {
            try
            {
                // The margin range keeps drawn data across the whole view: the last drawn pixel
                // stays at or past the visible end and the first at or before the visible start.
                // With drawn pixels 500 to 1500 the margin may move from -1000 to -500.
                m_PanLeftLimit = (int)(SIGNAL_WIDTH - m_EndPixel[CURRENT_LANE]);
                m_PanRightLimit = (int)(-m_StartPixel[CURRENT_LANE]);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "UpdatePanBounds() : ", ex);
            }
        }

        /// <summary>
        /// This function blends two given colors and returns the blened color.
        /// </summary>
        /// <param name="color">Color to blend.</param>
        /// <param name="backColor">Background color.</param>
        /// <param name="amount">Density of the color to be blended.</param>
        public System.Windows.Media.Color Blend(System.Windows.Media.Color color, System.Windows.Media.Color backColor, double amount)
        {
            // Mixes each channel linearly, amount 1 giving color and 0 giving backColor; 0.25 of
            // (200, 0, 0) over (0, 0, 100) gives (50, 0, 75). The result is fully opaque.
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));
            return System.Windows.Media.Color.FromRgb(r, g, b);
        }

        private void Toggle_Border_Visibility()
        {
            try
            {
                // Grouped mode shows one border around the grid and hides each plot's border,
                // individual mode the reverse; the plot border is the first Border child of the
                // signal panel.
                System.Windows.Visibility groupYes = System.Windows.Visibility.Visible;
                System.Windows.Visibility groupNo = System.Windows.Visibility.Hidden;

                if (IsPlotIndividual)
                {
                    groupYes = System.Windows.Visibility.Hidden;
                    groupNo = System.Windows.Visibility.Visible;
                }

                BorderSignalGrid.Visibility = groupYes;

                for (int i = 0; i < m_objSignalContainer.Length; i++)
                {
                    for (int k = 0; k < m_objSignalContainer[i].Children.Count; k++)
                    {
                        System.Windows.UIElement tempElement = m_objSignalContainer[i].Children[k];
                        Type t = tempElement.GetType();

                        if (t.Name.ToUpper().Contains("BORDER"))
                        {
                            tempElement.Visibility = groupNo;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : Toggle_Border_Visibility() -> ", ex);
            }
        }

        /// <summary>
        /// Align the left & right time scale markers.
        /// </summary>
        private void Align_Markers()
        {
            try
            {
                #region Marker

                // Individual mode sizes each marker to its plot; grouped mode makes it twice the
                // grid height and lifts it by one grid height, so one lane's marker reaches across
                // all lanes.
                if (IsPlotIndividual)
                {
                    for (int i = 0; i < objMarkerThumb1.Length; i++)
                    {
                        objMarkerThumb1[i].Height = SIGNAL_HEIGHT;
                        objMarkerThumb1[i].Margin = new System.Windows.Thickness(objMarkerThumb1[i].Margin.Left, 0, 0, 0);


                        objMarkerThumb2[i].Height = SIGNAL_HEIGHT;
                        objMarkerThumb2[i].Margin = new System.Windows.Thickness(objMarkerThumb2[i].Margin.Left, 0, 0, 0);
                    }
                }
                else
                {
                    for (int i = 0; i < objMarkerThumb1.Length; i++)
                    {
                        objMarkerThumb1[i].Height = SignalGrid.Height * 2;
                        objMarkerThumb1[i].Margin = new System.Windows.Thickness(objMarkerThumb1[i].Margin.Left, -SignalGrid.Height, 0, 0);

                        objMarkerThumb2[i].Height = SignalGrid.Height * 2;
                        objMarkerThumb2[i].Margin = new System.Windows.Thickness(objMarkerThumb2[i].Margin.Left, -SignalGrid.Height, 0, 0);
                    }
                }
                #endregion Marker
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : Align_Markers() -> ", ex);
            }
        }


        private void ApplyCommonAxis()
        {
            try
            {
                // Axes are recomputed first because overlay drawing scales samples to m_NormY_Min
                // and m_NormY_Max; each lane is then redrawn at its visible range without new
                // history.
                DrawOverlayModeAxis();
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    UpdateObjects(i);
                    CURRENT_LANE = i;
                    ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : CheckBox_Click() -> ", ex);
            }
        }

        /// <summary>
        /// Capture the group check box status and perform the state changes for the label, bus and plot.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">RouteEventArgs.</param>
        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // In overlay mode the group check box switches the common axis instead.
                if (IsOverlayEnabled)
                {
                    IsCommonAxisEnabled = (bool)chkBoxGroup.IsChecked;
                    ApplyCommonAxis();
                    return;
                }

                IsPlotIndividual = (bool)chkBoxGroup.IsChecked;
                Toggle_Border_Visibility();
                Align_Markers();

                // Switching to grouped mode copies the selected lane's visible range to every
                // other lane; after the first copy CURRENT_LANE points at a lane holding the same
                // range, so later reads give the same values.
                if (!IsPlotIndividual)
                {
                    int prevIndex = CURRENT_LANE;

                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        long sigStart = m_VisibleStartIndex[CURRENT_LANE];
                        long sigEnd = m_VisibleEndIndex[CURRENT_LANE];
                        if (i != prevIndex)
                        {
                            CURRENT_LANE = i;
                            UpdateObjects(i);
                            ConstructInvisibleRegion(sigStart, sigEnd, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : CheckBox_Click() -> ", ex);
            }
        }

        /// <summary>
        /// Capture the signal check box status and perform the state changes for the signal diagram.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="args">RouteEventArgs.</param>
        private void CheckBox_Click_Signal(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // In overlay mode this check box shows or hides the plot borders instead.
                if (IsOverlayEnabled)
                {
                    EnableDisablePlotBorders((bool)chkBoxSignal.IsChecked);
                    return;
                }

                IsSignalReq = (bool)chkBoxSignal.IsChecked;


                // The fractions match ResizePlotCtrl: with the waveform shown it spans 50% to 90%
                // beside a bus at 5%, or 10% to 90% with the bus hidden; with the waveform hidden
                // the bus starts at 25%. Every lane is then redrawn so the new lines take effect.
                if (IsSignalReq)
                {
                    m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                    m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;

                    if (!IsBusReq)
                    {
                        m_dRefHigh = 0.10 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.50 * SIGNAL_HEIGHT;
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
                    m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                    m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;
                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        UpdateObjects(i);
                        CURRENT_LANE = i;
                        ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                    }
                }
                // The hover label follows the new bottom line.
                m_TimeScaleMkrPosition = m_dRefLow - m_TimeScaleMkrPosOffset;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : CheckBox_Click_Signal() -> ", ex);
            }
        }

        /// <summary>
        /// Capture the bus check box status and perform the state changes for the bus diagram.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="args">RouteEventArgs.</param>
        private void CheckBox_Click_Bus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                IsBusReq = (bool)chkBoxBus.IsChecked;

                // With the bus shown it starts at 5% when the waveform is also shown and at 25%
                // when it is not; with the bus hidden the waveform band widens to 10% to 90%.
                // Every lane is redrawn afterwards.
                if (IsBusReq)
                {
                    if (IsSignalReq)
                    {
                        m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                        m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    }
                    else
                    {
                        m_dRefBusStartRef = 0.25 * SIGNAL_HEIGHT;
                        m_dRefBusStartPt = 0.25 * SIGNAL_HEIGHT;
                    }
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;

                    for (int i = 0; i < NO_OF_LANES; i++)
                    {
                        UpdateObjects(i);
                        CURRENT_LANE = i;
                        ConstructInvisibleRegion(m_VisibleStartIndex[i], m_VisibleEndIndex[i], false);
                    }
                }
                else
                {

                    m_dRefBusStartRef = 0.05 * SIGNAL_HEIGHT;
                    m_dRefBusStartPt = 0.05 * SIGNAL_HEIGHT;
                    m_dRefHigh = 0.50 * SIGNAL_HEIGHT;
                    m_dRefMid = 0.70 * SIGNAL_HEIGHT;
                    m_dRefLow = 0.90 * SIGNAL_HEIGHT;

                    if (IsSignalReq)
                    {
                        m_dRefHigh = 0.10 * SIGNAL_HEIGHT;
                        m_dRefMid = 0.50 * SIGNAL_HEIGHT;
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
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : CheckBox_Click_Bus() -> ", ex);
            }
        }

        /// <summary>
        /// Capture the marker check box status and perform the state changes for the markers.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="args">RouteEventArgs.</param>
        private void CheckBox_Click_Marker(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                IsMarkerReq = (bool)chkBoxMarker.IsChecked;
                System.Windows.Visibility temp = System.Windows.Visibility.Hidden;
                // Marker thumbs on every lane and the three marker labels are shown or hidden
                // together.
                if (IsMarkerReq)
                {
                    temp = System.Windows.Visibility.Visible;
                }
                lblMarker1.Visibility = temp;
                lblMarker2.Visibility = temp;
                lblMarkerDiff.Visibility = temp;

                for (int i = 0; i < objMarkerThumb1.Length; i++)
                { 
                    objMarkerThumb1[i].Visibility = temp;
                    objMarkerThumb2[i].Visibility = temp;
                }

                if (IsMarkerReq)
                {
                    // Turning markers on places marker 1 at 30% and marker 2 at 70% of lane 0's
                    // visible third, which also updates the labels and the other lanes.
                    m_MouseRightPos = SIGNAL_WIDTH + SIGNAL_WIDTH * 0.3;
                    Update_Marker1(0);

                    m_MouseRightPos = SIGNAL_WIDTH + SIGNAL_WIDTH * 0.7;
                    Update_Marker2(0);
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : CheckBox_Click_Marker() -> ", ex);
            }
        }

        /// <summary>
        /// Handles the SigGrid resize.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">SizeChangedEventArgs.</param>
        private void SignalGrid_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                // The grid border keeps the grid's width and is 5 pixels shorter.
                BorderSignalGrid.Width = SignalGrid.Width;
                BorderSignalGrid.Height = SignalGrid.Height - 5;

            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : SignalGrid_SizeChanged() -> ", ex);
            }
        }

        /// <summary>
        /// Clears the plot content.
        /// </summary>
        public void ClearPlot()
        {
            try
            {
                Action act = new Action(() =>
                {
                });

                // Clears the rendered waveforms by resetting each canvas background; bus shapes
                // and other children stay.
                if (m_objCanvasPlot != null) //for the first time: later optimizey for all signals
                {
                    for (int i = 0; i < m_objCanvasPlot.Length; i++)
                        m_objCanvasPlot[i].Background = System.Windows.Media.Brushes.Transparent;
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "ClearPlot() : ", ex);
            }
        }

        public ScreenCapture objScr;
        private System.Windows.Forms.Integration.WindowsFormsHost host;
        private void BtnScrnCap_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BtnPan.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomIn.Background = System.Windows.Media.Brushes.Transparent;
                BtnZoomOut.Background = System.Windows.Media.Brushes.Transparent;
                BtnUndo.Background = System.Windows.Media.Brushes.Transparent;
                BtnFTS.Background = System.Windows.Media.Brushes.Transparent;
                BtnMove.Background = System.Windows.Media.Brushes.Transparent;
                BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
                SignalGrid.Cursor = System.Windows.Input.Cursors.Arrow;
                m_CurrentActivity = SignalActivity.SCREEN_SHOT;

                m_Host.ScreenCaptureBarName = "Signal/Bus Diagram";

                // The capture panel is created once and hosted in the grid through a
                // WindowsFormsHost; a click while it exists returns at once.
                if (objScr == null)
                {
                    host = new System.Windows.Forms.Integration.WindowsFormsHost();

                    objScr = new ScreenCapture();
                    objScr.BtnUpdate.Click += new EventHandler(BtnUpdate_Click);
                    objScr.BtnReject.Click += new EventHandler(BtnReject_Click);

                    objScr.BackColor = System.Drawing.Color.White;
                    host.Child = objScr;
                    SignalGrid.Children.Add(host);
                }
                else
                {
                    return;
                }

                objScr.SendToBack();
                objScr.Refresh();

                m_Host.objScreemCapture.Visible = false;

                // The host takes the capture and saves it at ScreenCaptureLocation, which is then
                // loaded as the panel's background.
                m_Host.BtnScreenCapture_Click(sender, e);

                // Image.FromStream needs its stream for the image's lifetime, so a copy that does
                // not depend on the stream is shown before the stream is closed.
                FileStream fs1 = new FileStream(m_Host.ScreenCaptureLocation, FileMode.Open, FileAccess.Read);

                objScr.picScreenPanel.BackgroundImage = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(fs1));
                objScr.picScreenPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                objScr.picScreenPanel.Visible = true;

                fs1.Close();
                objScr.BringToFront();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "BtnScrnCap_Click() : ", ex);
            }
        }

        #region Screen Capture Events
        private void BtnReject_Click(object sender, EventArgs e)
        {
            // Both panel buttons close it by sending it back, dropping the reference and removing
            // its host from the grid, so the next capture builds a new one.
            objScr.SendToBack();
            objScr = null; SignalGrid.Children.Remove(host);
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            objScr.SendToBack();
            objScr = null;
            SignalGrid.Children.Remove(host);
        }
        #endregion

        #region Context change in the Plot

        private void objMI_Align_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Restores the default layout without redrawing.
                AlignPlotsIntoDefaultPosition();
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMI_Align_Click() : ", ex);
            }
        }

        /// <summary>
        /// Changes the bus diagram data format to binary.
        /// </summary>
        /// <param name="sender">Menu item.</param>
        /// <param name="e">RoutedEventArgs</param>
        private void objMI_BIN_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Stores the format for this control's bus drawing, checks the item, redraws the
                // lanes and then passes the change to the host; the other format handlers follow
                // the same steps.
                m_DisplayFormat = BusDisplayFormat.BINARY;
                System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
                Update_DisplayFormat_MenuItems(mi);

                m_Host.DelegateWFPlotFormatChange(BusDisplayFormat.BINARY);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMI_BIN_Click() : ", ex);
            }
        }

        /// <summary>
        /// Changes the bus diagram data format to decimal.
        /// </summary>
        /// <param name="sender">Menu item.</param>
        /// <param name="e">RoutedEventArgs</param>
        private void objMI_DECI_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.DECIMAL;
                System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
                Update_DisplayFormat_MenuItems(mi);

                m_Host.DelegateWFPlotFormatChange(BusDisplayFormat.DECIMAL);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMI_BIN_Click() : ", ex);
            }
        }

        /// <summary>
        /// Changes the bus diagram data format to hexa-decimal.
        /// </summary>
        /// <param name="sender">Menu item.</param>
        /// <param name="e">RoutedEventArgs</param>
        private void objMI_HEX_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.HEXA_DECIMAL;
                System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
                Update_DisplayFormat_MenuItems(mi);

                m_Host.DelegateWFPlotFormatChange(BusDisplayFormat.HEXA_DECIMAL);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMI_BIN_Click() : ", ex);
            }
        }

        /// <summary>
        /// Changes the bus diagram data format to K/D words.
        /// </summary>
        /// <param name="sender">Menu item.</param>
        /// <param name="e">RoutedEventArgs</param>
        private void objMI_KDword_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                m_DisplayFormat = BusDisplayFormat.KorD_Words;
                System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
                Update_DisplayFormat_MenuItems(mi);

                m_Host.DelegateWFPlotFormatChange(BusDisplayFormat.KorD_Words);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMI_BIN_Click() : ", ex);
            }
        }

        /// <summary>
        /// Updates check status to the menus and plots the bus diagram.
        /// </summary>
        /// <param name="obj">Menu item.</param>
        private void Update_DisplayFormat_MenuItems(System.Windows.Controls.MenuItem obj)
        {
            System.Windows.Input.Cursor tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                // The items' parent is the Numeric Format item, so only its four format entries
                // are unchecked before the chosen one is checked.
                System.Windows.Controls.ItemCollection lstContextItem = ((System.Windows.Controls.MenuItem)obj.Parent).Items;
                foreach (System.Windows.Controls.MenuItem item in lstContextItem)
                {
                    item.IsChecked = false;
                }

                obj.IsChecked = true;

                // Redrawing applies m_DisplayFormat, which PlotSignalRegion hands to each bus
                // segment.
                if (IsPlotIndividual)
                {
                    ConstructInvisibleRegion(m_VisibleStartIndex[CURRENT_LANE], m_VisibleEndIndex[CURRENT_LANE], false);
                }
                else
                {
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
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : UnCheckDisplayFormatMenuItems()->", ex);
            }
            this.Cursor = tempCursor;
        }

        private void WPFUC_SignalPlot_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Hover labels appear on every lane when the pointer enters any canvas.
                for (int i = 0; i < NO_OF_LANES; i++)
                    m_objMarkerTimeScale[i].Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot_MouseEnter() : ", ex);
            }
        }

        #region Event handlers for Marker
        private void objMenuItemM2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Input.Cursor tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // If markers are off they are switched on first, which moves m_MouseRightPos to
                // the default positions, so the right-click position is saved and restored around
                // that call.
                if (chkBoxMarker.IsChecked == false)
                {
                    double prevPos = m_MouseRightPos;
                    chkBoxMarker.IsChecked = true;
                    CheckBox_Click_Marker(null, null);
                    m_MouseRightPos = prevPos;
                }
                System.Windows.Controls.MenuItem menuItem = (System.Windows.Controls.MenuItem)sender;
                int tag = (int)menuItem.Tag;
                
                // The marker goes on CURRENT_LANE, set by the right mouse down.
                Update_Marker2(CURRENT_LANE);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMenuItemM2_KeyDown() : ", ex);
            }
            this.Cursor = tempCursor;
        }

        private void Update_Marker2(int iIndex)
        {
            System.Windows.Input.Cursor tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;


            try
            {
                // Places marker 2 at m_MouseRightPos on lane iIndex and converts that x into a
                // sample index with the lane's drawn mapping: x 600 over pixels 0 to 1500 and
                // samples 0 to 3000 gives 1200.
                objMarkerThumb2[iIndex].Margin = new System.Windows.Thickness(m_MouseRightPos, objMarkerThumb2[iIndex].Margin.Top, objMarkerThumb2[iIndex].Margin.Right, objMarkerThumb2[iIndex].Margin.Bottom);
                double normValue = (m_MouseRightPos - m_StartPixel[iIndex]) / (m_EndPixel[iIndex] - m_StartPixel[iIndex]);
                m_Marker2 = m_SignalStartIndex[iIndex] + normValue * (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);

                double xPos = objSignal.Signal.TriggerPosition;
                long recLength = objSignal.Signal.RecordLength;
                double SampleRate = objSignal.Signal.SampleRate;

                // Time is trigger-relative: the trigger index is TriggerPosition percent of the
                // record and the difference is scaled by SampleRate, using objSignal's settings.
                double timeM2 = (m_Marker2 - xPos * recLength / 100) * SampleRate;
                string mrkrVal1 = Helpers.FormatTime(timeM2, Units.BASE_UNIT);

                // With ShowPointDetailsInPlot set the raw index is shown instead of the time.
                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarker2.Content = "M2 : " + m_Marker2;//format as time seconds
                }
                else
                {
                    lblMarker2.Content = "M2 : " + mrkrVal1;//format as time seconds
                }

                double timeM1 = (m_Marker1 - xPos * recLength / 100) * SampleRate;
                string Timediff = Helpers.FormatTime((timeM1 - timeM2), Units.BASE_UNIT);

                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarkerDiff.Content = "△M : " + (m_Marker2 - m_Marker1);//format as time seconds
                }
                else
                {
                    lblMarkerDiff.Content = "△M : " + Timediff;//format as time seconds
                }

                // Every other lane places marker 2 at the same index through its own mapping, or
                // at x -1 when the index is outside its drawn range.
                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    if (i != iIndex)
                    {
                        if (m_Marker2 >= m_SignalStartIndex[i] && m_Marker2 <= m_SignalEndIndex[i])
                        {
                            normValue = (m_Marker2 - m_SignalStartIndex[i]) / (m_SignalEndIndex[i] - m_SignalStartIndex[i]);
                            double outputDistance = normValue * (m_EndPixel[i] - m_StartPixel[i]);

                            objMarkerThumb2[i].Margin = new System.Windows.Thickness(outputDistance + m_StartPixel[i], objMarkerThumb1[i].Margin.Top, objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                        }
                        else
                        {
                            objMarkerThumb2[i].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[i].Margin.Top, objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : Update_Marker2() -> ", ex);
            }
            this.Cursor = tempCursor;
        }

        private void objMenuItemM1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Switches markers on first when needed, keeping the right-click position, then
                // sets marker 1 on CURRENT_LANE.
                if (chkBoxMarker.IsChecked == false)
                {
                    double prevPos = m_MouseRightPos;
                    chkBoxMarker.IsChecked = true;
                    CheckBox_Click_Marker(null, null);
                    m_MouseRightPos = prevPos;
                }

                System.Windows.Controls.MenuItem menuItem = (System.Windows.Controls.MenuItem)sender;
                int tag = (int)menuItem.Tag;
                Update_Marker1(CURRENT_LANE);
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "objMenuItemM1_KeyDown() : ", ex);
            }
        }

        private void Update_Marker1(int iIndex)
        {
            try
            {
                // Mirrors Update_Marker2 for marker 1: place the thumb, turn its x into a sample
                // index, update both labels and move the other lanes' marker 1 to that index.
                objMarkerThumb1[iIndex].Margin = new System.Windows.Thickness(m_MouseRightPos, objMarkerThumb1[iIndex].Margin.Top, objMarkerThumb1[iIndex].Margin.Right, objMarkerThumb1[iIndex].Margin.Bottom);

                double normValue = (m_MouseRightPos - m_StartPixel[iIndex]) / (m_EndPixel[iIndex] - m_StartPixel[iIndex]);

                m_Marker1 = m_SignalStartIndex[iIndex] + normValue * (m_SignalEndIndex[iIndex] - m_SignalStartIndex[iIndex]);

                double xPos = objSignal.Signal.TriggerPosition;
                long recLength = objSignal.Signal.RecordLength;
                double SampleRate = objSignal.Signal.SampleRate;

                double timeM1 = (m_Marker1 - xPos * recLength / 100) * SampleRate;
                string mrkrVal1 = Helpers.FormatTime(timeM1, Units.BASE_UNIT);

                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarker1.Content = "M1 : " + m_Marker1;//format as time seconds
                }
                else
                {
                    lblMarker1.Content = "M1 : " + mrkrVal1;//format as time seconds
                }

                double timeM2 = (m_Marker2 - xPos * recLength / 100) * SampleRate;
                string Timediff = Helpers.FormatTime((timeM2 - timeM1), Units.BASE_UNIT);

                if (m_Host.ShowPointDetailsInPlot)
                {
                    lblMarkerDiff.Content = "△M : " + (m_Marker2 - m_Marker1);//format as time seconds
                }
                else
                {
                    lblMarkerDiff.Content = "△M : " + Timediff;//format as time seconds
                }

                for (int i = 0; i < NO_OF_LANES; i++)
                {
                    if (i != iIndex)
                    {
                        if (m_Marker1 >= m_SignalStartIndex[i] && m_Marker1 <= m_SignalEndIndex[i])
                        {
                            normValue = (m_Marker1 - m_SignalStartIndex[i]) / (m_SignalEndIndex[i] - m_SignalStartIndex[i]);
                            double outputDistance = normValue * (m_EndPixel[i] - m_StartPixel[i]);

                            objMarkerThumb1[i].Margin = new System.Windows.Thickness(outputDistance + m_StartPixel[i], objMarkerThumb1[i].Margin.Top, objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                        }
                        else
                        {
                            objMarkerThumb1[i].Margin = new System.Windows.Thickness(-1, objMarkerThumb1[i].Margin.Top, objMarkerThumb1[i].Margin.Right, objMarkerThumb1[i].Margin.Bottom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.STATUS, "WPFUC_SignalPlot : Update_Marker1() -> ", ex);
            }
        }

        /// <summary>
        /// This function is called when the thumb is dragged(used by markers for moving)
        /// </summary>
        /// <param name="sender">Object to which this event is associated.</param>
        /// <param name="e">DragDeltaEventArgs.</param>
        private void WPFUC_SignalPlot_DragOver(object sender, DragDeltaEventArgs e)
        {
            System.Windows.Input.Cursor tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                System.Windows.Controls.Primitives.Thumb tempThumb = (System.Windows.Controls.Primitives.Thumb)sender;
                int index = (int)tempThumb.Tag;
                // The new x is the thumb's current left margin plus the drag change, passed to the
                // marker update through m_MouseRightPos.
                m_MouseRightPos = tempThumb.Margin.Left + e.HorizontalChange;


                // The thumb's Name, objMarkerThumb1 or objMarkerThumb2, decides which marker
                // moves.
                if (tempThumb.Name.Contains("1"))
                {
                    Update_Marker1(index);
                }
                else if (tempThumb.Name.Contains("2"))
                {
                    Update_Marker2(index);
                }
            }
            catch(Exception ex)
            {
                m_Host.WriteToDebugLogger(DebugModeType.DEBUG, "WPFUC_SignalPlot_DragOver() : ", ex);
            }

            this.Cursor = tempCursor;
        }
        #endregion
        #endregion Context change in the Plot
        #endregion Function definitions
    }
}
