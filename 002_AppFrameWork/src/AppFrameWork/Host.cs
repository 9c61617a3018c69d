/*
 * Holds the application's shared state and services (property bag, module manager, results keeper,
 * signal and instrument factories, dock manager, license manager) and passes status, log, result
 * and thumbnail updates to the UI through public delegates. The constructor sets defaults, creates
 * the working folders, starts a fresh debug log and builds the services. It then tries to create
 * the WPF signal plot and builds the screen-capture panel. A capture starts from the plot's
 * capture button: CaptureScreen saves a JPEG of the named dock bar and the panel is shown, and its
 * Update and Reject buttons hide and clear it again. Debug log writes are filtered by DebugMode
 * and reopen the log file for each message, and the dock helpers apply suspend, z-order and resume
 * steps to all nine dock sites.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using AppFrameWork;
using Color = System.Drawing.Color;
using MessageBox = System.Windows.Forms.MessageBox;
using Point = System.Drawing.Point;
using SystemColors = System.Windows.SystemColors;
using System.Linq;









namespace AppFrameWork
{


    /// <summary>
    /// AppHost class to interface the application workspace
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Callbacks assigned by the UI side; several property setters and UpdateThumbNail invoke
        /// them without a null check, so the matching delegate must be set before those members are
        /// used.
        /// </summary>
        public DelegateOnRunButtonClick DelegateRunButtonClick;
        public DelegateOnFormatChange DelegateWFPlotFormatChange;
        public DelegateStatusMessage DelegateStatus;
        public DelegateResultLogger DelegateTestResultLogger;
        public DelegateThumbNailViewer DelegateThumbNailLocation;
        public DelegateStatusLogger DelegateLogger;
        public DelegateHostEvents DelegateHostEvents;
        public DelegateHostMessage DelegateHostMessage;
        public DelegateLoadModule DelegateLoadModule;

        public Panel DockPanel;             // main docking window
        public FrameworkStyle FrameworkStyle = AppFrameWork.FrameworkStyle.FormStyle;
        public bool FrameworkStypeOverride = false;
        /// <summary>
        /// Name of the dock bar that is captured, selected and brought to front; every capture step
        /// looks it up again through DockManager.GetBar.
        /// </summary>
        public string ScreenCaptureBarName = "";
        /// <summary>
        /// Number put into the capture file name, e.g. 3 gives SignalScreen3.jpg; this class never
        /// changes it, so repeated captures overwrite the same file until the caller changes it.
        /// </summary>
        public int ScreenCaptureCount = 0;
        /// <summary>
        /// Full path of the last JPEG that CaptureScreen saved; a failed capture leaves the
        /// previous value.
        /// </summary>
        public string ScreenCaptureLocation = "";
        bool m_ShowPointsInPlot=false;
        bool m_EnableRunWithoutAuq=false;
        

        /// <summary>
        /// Replaced by a new writer for every log entry and closed right after, so the log file is
        /// not held open between writes.
        /// </summary>
        private StreamWriter m_DebugLogWriter;
        private DockManager m_DockManager = new DockManager();
        /// <summary>
        /// Flag that the exception overload of WriteToDebugLogger waits on while another write is
        /// under way; the plain overload ignores it.
        /// </summary>
        private bool m_LogWritingInProgress = false;

        public bool IsAppLoaded
        {
            get
            {
                return m_IsAppLoaded;
            }
            set
            {
                m_IsAppLoaded = value;
            }
        }

        public bool EnableRunWithoutAuq
        {
            get => m_EnableRunWithoutAuq;
            set => m_EnableRunWithoutAuq = value;
        }
        public bool ShowPointDetailsInPlot
        {
            get => m_ShowPointsInPlot;
            set => m_ShowPointsInPlot = value;
        } 

        /// <summary>
        /// Casts the stored object back to the plot type; the value is null when the plot could not
        /// be created in the constructor.
        /// </summary>
        public WPFUC_SignalPlot PlotControl 
        {
            get
            {
                return (WPFUC_SignalPlot)m_PlotControl;
            }
            set
            {
                m_PlotControl = value;
            }
        }

        public BRIVATRALicenseManager LicenseManager             // handles license
        {
            get
            {
                return m_LicenseManager;
            }
            set
            {
                m_LicenseManager = value;
            }
        }      

        public DebugModeType DebugMode                      // debug mode
        {
            get
            {
                return m_DebugMode;
            }
            set
            {
                m_DebugMode = value;
            }
        }        

        public HostState HostState                          // host state
        {
            get
            {
                return m_HostState;
            }
            set
            {
                m_HostState = value;
            }
        }     		

        public bool StopRunSequence                       // to check if we have stopped the sequence
        {
            get
            {
                return m_StopRunSequence;
            }
            set
            {
                m_StopRunSequence = value;
            }
        }		

        public SequenceState SequenceState                 // to store sequence state - single or multiple
        {
            get
            {
                return m_SequenceState;
            }
            set
            {
                m_SequenceState = value;
            }
        }			

        public string StatusMessage                         // status message to communicate with the user
        {
            get
            {
                return m_StatusMessage;
            }
            set
            {
                m_StatusMessage = value;
                // The delegate gets only the flag true, not the text itself.
                DelegateStatus(true);
            }
        }

        public string TestResultsLogger                         // test results message to log
        {
            get
            {
                return m_TestResultsLogger;
            }
            set
            {
                m_TestResultsLogger = value;
                // Each new value goes straight to DelegateTestResultLogger, which must already be
                // assigned.
                DelegateTestResultLogger(m_TestResultsLogger);
            }
        }

        public string ThumbNailLocation
        {
            get
            {
                return m_Location;
            }
            set
            {
                // Setting the thumbnail properties only stores values; nothing is shown until
                // UpdateThumbNail is called.
                m_Location = value;
                
            }
        }
        public TestResult ThumbNailTestResult
        {
            get
            {
                return m_TestResult;
            }
            set { 
                m_TestResult = value; 
            }
        }
        public string ThumbNailTestInformation
        {
            get => m_TestInformation;
            set => m_TestInformation = value;
        }
        public string ThumbNailThumbDescription
        {
            get => m_ThumbDescription;
            set => m_ThumbDescription = value;
        }
        public void UpdateThumbNail()
        {
            // Sends all four stored thumbnail values in one call, so location, result, information
            // and description should be set first; strings never set go out as null.
            DelegateThumbNailLocation(true, m_Location, m_TestResult, m_TestInformation, m_ThumbDescription);
        }

               
        public string StatusLogger                      // to log status of execution
        {
            get
            {
                return m_StatusLogger;
            }
            set
            {
                m_StatusLogger = value;
                // Each assignment is forwarded, so setting the same text twice logs it twice.
                DelegateLogger(true,m_StatusLogger);
            }
        }		
        public int ProgressValue                        // to communicate progress
        {
            get
            {
                return m_ProgressValue;
            }
            set
            {
                // Only stored: unlike StatusMessage no callback fires, so a change is seen only by
                // code that reads the property.
                m_ProgressValue = value;
            }
        }

        public DockManager DockManager                  // To Store the Dock Manager
        {
            get
            {
                // Read-only, so every dock helper below works on the same manager instance.
                return m_DockManager;
            }
        }
        public DisplayInfo DisplayInfo                  // Display Setting
        {
            get
            {
                return m_DisplayInfo;
            }
            set
            {
                m_DisplayInfo = value;
            }
        }

        public PropertyBag PropertyBag                 //  Property Bag
        {
            get
            {
                return m_PropertyBag;
            }
            set
            {
                m_PropertyBag = value;
            }
        } 		

        public ModuleManager ModuleManager             //  Module Manager
        {
            get
            {
                return m_ModuleManager;
            }
            set
            {
                m_ModuleManager = value;
            }
        }		

        public SignalClassFactory SignalClassFactory   // Signal Generation 
        {
            get
            {
                return m_SignalClassFactory;
            }
            set
            {
                m_SignalClassFactory = value;
            }
        }		

        public InstrumentClassFactory InstrumentClassFactory //  Instrument Abstraction
        {
            get
            {
                return m_InstrumentClassFactory;
            }
            set
            {
                m_InstrumentClassFactory = value;
            }
        }		

        public ResultsKeeper ResultsKeeper             //  Results Keeper
        {
            get
            {
                return m_ResultsKeeper;
            }
            set
            {
                m_ResultsKeeper = value;
            }
        }		

        public string TempFilePath                      // To Store the location of temp location
        {
            get
            {
                return m_TempFilePath;
            }
            set
            {
                m_TempFilePath = value;
            }
        }

        /// <summary>
        /// Host Constructor() - Empty Constructor
        /// </summary>
        //  ---------------------------------------
        public Host()
        {
            try
            {
                // Defaults for a new host: nothing loaded, single sequence, not stopped, READY,
                // and a DebugMode that writes only STATUS messages to the debug log.
                m_IsAppLoaded = false;
                m_DockManager = new DockManager();
                m_StatusMessage = "";
                m_ProgressValue = 0;
                m_SequenceState = SequenceState.SINGLE; // SINGLE by default	
                m_StopRunSequence = false;              // don't stop by default
                m_HostState = HostState.READY;
                m_DebugMode = DebugModeType.STATUS;
                m_EnableRunWithoutAuq = false;

                // HOMEDRIVE is read and checked for a two-character drive like "C:", but the next
                // assignment always replaces it, so the temp root is always C:\BRIVATRA\ whatever
                // the environment holds.
                string strTempLocation = Environment.GetEnvironmentVariable("HOMEDRIVE");
                if (strTempLocation == null || strTempLocation.Length != 2)
                {
                    strTempLocation = "C:";
                }
                strTempLocation = "C:";
                // All paths below are built by plain string concatenation, so this value must keep
                // its trailing backslash; "C:" + @"\BRIVATRA\" gives C:\BRIVATRA\, and
                // C:\BRIVATRA\AppData\DebugLogger.log follows from it.
                m_TempFilePath = strTempLocation + @"\BRIVATRA\";

                // create temp directory if it does not exist already
                if (!Directory.Exists(m_TempFilePath))
                {
                    // Each folder level is created separately; the Exists checks only skip the
                    // call when the folder is already there.
                    Directory.CreateDirectory(m_TempFilePath);
                }
                if (!Directory.Exists(m_TempFilePath + @"AppData\"))
                {
                    Directory.CreateDirectory(m_TempFilePath + @"AppData\");
                }
                if (!Directory.Exists(m_TempFilePath + @"Temp\"))
                {
                    Directory.CreateDirectory(m_TempFilePath + @"Temp\");
                }

                // assign name for the file
                m_DebugFileName = m_TempFilePath + @"AppData\" + "DebugLogger.log";

                // create other objects
                m_PropertyBag = new PropertyBag();
                // ModuleManager and ResultsKeeper receive this host, so they are built after the
                // paths and the debug file name are set.
                m_ModuleManager = new ModuleManager(this);
                m_DisplayInfo = new DisplayInfo();
                m_SignalClassFactory = new SignalClassFactory();
                m_InstrumentClassFactory = new InstrumentClassFactory();
                m_ResultsKeeper = new ResultsKeeper(this);
                m_LicenseManager = new BRIVATRALicenseManager();

                // open the debug file
                m_DebugLogWriter = new StreamWriter(m_DebugFileName);
                // The writer is opened without append, so each new Host empties DebugLogger.log
                // and starts it with this line.
                m_DebugLogWriter.WriteLine("Instance started at " + DateTime.Now.ToString());
                m_DebugLogWriter.Close();

                // The plot control gets the screen-capture handler here, and again each time
                // GetElementHostForPlotControl replaces it with a new one.
                // The WPF plot is created in its own method: where WPF can't be loaded (Mono) the
                // call fails on its own and the host works without the plot.
                try
                {
                    // Runs after the debug file name is set, so the catch below can log a failure.
                    CreatePlotControl();
                }
                catch (Exception exp)
                {
                    WriteToDebugLogger(DebugModeType.STATUS, "Host : signal plot not available -> " + exp.Message);
                }
                // The capture panel is built even when the plot is missing, and its two buttons
                // are wired once here for the host's lifetime.
                objScreemCapture = new ScreenCapture();
                objScreemCapture.BtnUpdate.Click+=BtnUpdate_Click;
                objScreemCapture.BtnReject.Click+=BtnReject_Click;
            }
            catch (Exception exp)
            {
                // Any failure outside plot creation reaches the caller, and no Host is produced.
                throw (exp);
            }
        }
        private void CreatePlotControl()
        {
            // Each call builds a new plot, wires its capture button to the WPF click handler and
            // replaces the previous plot.
            WPFUC_SignalPlot plotControl = new WPFUC_SignalPlot(this);
            plotControl.BtnScreenCapture.Click += BtnScreenCapture_Click;
            m_PlotControl = plotControl;
        }

        private void ResetScreenCaptureButton()
        {
            // Restores the capture button's transparent background after the panel closes; does
            // nothing when no plot exists.
            if (m_PlotControl != null)
                PlotControl.BtnScreenCapture.Background = System.Windows.Media.Brushes.Transparent;
        }
        public void BtnScreenCapture_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The image is written first; the panel is shown only if hidden, so a click with
                // the panel already open just saves the file again.
                CaptureScreen();
                if (!objScreemCapture.Visible)
                {
                    DockManager.GetBar(ScreenCaptureBarName).Select();
                    objScreemCapture.Visible = true;
                    objScreemCapture.txtHeader.Focus();
                    Point mousePos = Control.MousePosition; // location of the cursor when the button was clicked.
                    Point barLocation = DockManager.GetBar(ScreenCaptureBarName).PointToScreen(Point.Empty); // location of the bar control that contains the panel.
                    objScreemCapture.BringToFront();
                }
            }
            catch (Exception exp)
            {
                // Logged as STATUS, so it is written whatever DebugMode is; a bar name that
                // DockManager does not know ends here.
                WriteToDebugLogger(DebugModeType.STATUS, exp.ToString());
            }
        }
        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            // Update differs from Reject only in also invalidating the bar so it repaints; both
            // reset the button and empty the panel for the next capture.
            objScreemCapture.Visible=false;
            DockManager.GetBar(ScreenCaptureBarName).BringToFront();
            DockManager.GetBar(ScreenCaptureBarName).Invalidate();
            ResetScreenCaptureButton();
            objScreemCapture.picScreenPanel.BackgroundImage = null;
            objScreemCapture.txtHeader.Text= string.Empty;
            objScreemCapture.txtNote.Text= string.Empty;
        }
        private void BtnReject_Click(object sender, EventArgs e)
        {
            objScreemCapture.Visible=false;
            ResetScreenCaptureButton();
            DockManager.GetBar(ScreenCaptureBarName).BringToFront();
            objScreemCapture.picScreenPanel.BackgroundImage= null;
            objScreemCapture.txtHeader.Text = string.Empty;
            objScreemCapture.txtNote.Text = string.Empty;
        }
        private void CaptureScreen()
        {
            try
            {
                // The bar's top-left corner in screen coordinates is the copy origin and its size
                // sets both bitmap and copied area, e.g. an 800x600 bar at screen (100,50) copies
                // that rectangle into an 800x600 image.
                Point barLocation = DockManager.GetBar(ScreenCaptureBarName).PointToScreen(Point.Empty); // location of the bar control that contains the panel.
                int width = DockManager.GetBar(ScreenCaptureBarName).Width;
                int height = DockManager.GetBar(ScreenCaptureBarName).Height;
                // Parts are joined as plain strings, so AppDataFolder must end with a separator; a
                // null active module sends the call to the catch.
                string strFilepath = ModuleManager.ActiveModule.AppDataFolder + @"Images\"; 
                using (Bitmap bmp = new Bitmap(width, height))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                    {
                        g.CopyFromScreen(barLocation.X, barLocation.Y, 0, 0, new System.Drawing.Size(width, height));
                    }
                
                    // Both branches save the same file; the else branch only creates the folder
                    // first.
                    if (Directory.Exists(strFilepath))
                    {
                        bmp.Save(strFilepath + "SignalScreen" + ScreenCaptureCount.ToString() + ".jpg", ImageFormat.Jpeg);
                    }
                    else
                    {
                        Directory.CreateDirectory(strFilepath);
                        bmp.Save(strFilepath + "SignalScreen" + ScreenCaptureCount.ToString() + ".jpg", ImageFormat.Jpeg);
                    }
                
                }
                // Reached only after a successful save; an exception skips it and keeps the
                // earlier path.
                ScreenCaptureLocation = strFilepath + "SignalScreen" + ScreenCaptureCount.ToString() + ".jpg";
            }
            catch (Exception exp)
            {
                // Logged in DEBUG mode, so a failed capture leaves a trace only when DebugMode is
                // DEBUG.
                WriteToDebugLogger(DebugModeType.DEBUG, "CaptureScreen() -> ", exp);
            }

        }
        /// <summary>
        /// GetElementHostForPlotControl
        /// </summary>
        /// <returns></returns>
        public ElementHost GetElementHostForPlotControl()
        {
            // A new ElementHost and a new plot are made on every call, and PlotControl then refers
            // to the newest plot.
            ElementHost nostForPlotControl = new ElementHost();
            try
            {
                nostForPlotControl.Dock = DockStyle.Fill;
                nostForPlotControl.Location = new Point(10, 25);
                nostForPlotControl.BackColor = System.Drawing.Color.Black;
                nostForPlotControl.AutoSize = true;
                System.Windows.Media.SolidColorBrush solid = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                // Black at 10% opacity gives the plot a faint dark background.
                solid.Opacity = 0.1;
                // Gives the returned host its own plot, wired to the capture handler like the one
                // made in the constructor.
                CreatePlotControl();
                // InstantiateObject(400, 200) runs before the plot is placed in the host.
                PlotControl.InstantiateObject(400, 200);
                PlotControl.Background = solid;

                nostForPlotControl.Child = PlotControl;
            }
            catch (Exception exp)
            {
                WriteToDebugLogger(DebugModeType.STATUS, exp.ToString());
            }

            // On failure the host is still returned, possibly without a child plot, and the error
            // is in the debug log.
            return nostForPlotControl;

        }

        public void WriteToDebugLogger(DebugModeType objMode, string str)
        {
            try
            {

                bool bReturn = false;
                // In DEBUG mode every message is written, otherwise only messages passed as
                // STATUS; e.g. DebugMode STATUS with objMode DEBUG writes nothing.
                if (DebugMode == DebugModeType.DEBUG)
                {
                    bReturn = true;
                }
                else if (objMode == DebugModeType.STATUS)
                {
                    bReturn = true;
                }

                if (bReturn)
                {
                    // Appends to the file the constructor started, opening and closing it per
                    // message; any I/O failure is swallowed so logging never throws to the caller.
                    m_DebugLogWriter = new StreamWriter(m_DebugFileName, true);
                    m_DebugLogWriter.WriteLine(str);
                    m_DebugLogWriter.Close();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// WriteToDebugLogger - Based on the mode , writes data into the Log Window and Debug file.
        /// </summary>
        public void WriteToDebugLogger(DebugModeType objMode, string str, Exception exp)
        {
            // If a write is under way, waits in 2 ms steps; after 101 steps, about 200 ms, the
            // message is dropped unwritten.
            if (m_LogWritingInProgress)
            {
                int iCount = 0;
                while(m_LogWritingInProgress)
                {
                    Thread.Sleep(2);
                    iCount++;
                    if(iCount > 100)
                    {
                        return;
                    }
                }
            }
            m_LogWritingInProgress = true;
            try
            {
                bool bReturn = false;
                if (DebugMode == DebugModeType.DEBUG)
                {
                    bReturn = true;
                }
                else if (objMode == DebugModeType.STATUS)
                {
                    bReturn = true;
                }

                if (bReturn)
                {
                    m_DebugLogWriter = new StreamWriter(m_DebugFileName, true);
                    // One entry holds the message, exception message, stack trace, source, target
                    // method and full ToString; exp must not be null.
                    m_DebugLogWriter.WriteLine(str + "\n" + exp.Message + " \n" + exp.StackTrace + " \n" + exp.Source + " \n" + exp.TargetSite.ToString() + "\n" + exp.ToString());
                    m_DebugLogWriter.Close();
                }
            }
            catch (Exception)
            {
                m_LogWritingInProgress = false;
            }
            // Cleared after both success and failure so later calls are not kept waiting.
            m_LogWritingInProgress = false;

        }

        /// <summary>
        /// HandleError - handle all type of message box and logging
        /// </summary>
        public void HandleError(ErrorHandler errHandler)
        {
            try
            {
                // Each of the four levels maps to one icon and any other level shows no box; every
                // box has only OK, QUESTION included, and a missing active module for the caption
                // sends the call to the catch.
                if (errHandler.ErrorLevel == ErrorLevel.INFORMATION)
                {
                    MessageBox.Show(errHandler.ErrorString, ModuleManager.ActiveModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                 if (errHandler.ErrorLevel == ErrorLevel.FATAL_ERROR)
                {
                    MessageBox.Show(errHandler.ErrorString, ModuleManager.ActiveModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (errHandler.ErrorLevel == ErrorLevel.WARNING)
                {
                    MessageBox.Show(errHandler.ErrorString, ModuleManager.ActiveModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (errHandler.ErrorLevel == ErrorLevel.QUESTION)
                {
                    MessageBox.Show(errHandler.ErrorString, ModuleManager.ActiveModule.AppDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Question);
                }
            }
            catch (Exception exp)
            {
                WriteToDebugLogger(DebugModeType.STATUS, "Host : HandleError() - ", exp);
            }
        }

        /// <summary>
        /// ResumeDockLayout() - 
        /// </summary>
        public void ResumeDockLayout()
        {
            // Resumes layout on all nine dock sites, the counterpart of SuspendDockLayout.
            m_DockManager.BarManager.BottomDockSite.ResumeLayout();
            m_DockManager.BarManager.TopDockSite.ResumeLayout();
            m_DockManager.BarManager.FillDockSite.ResumeLayout();
            m_DockManager.BarManager.LeftDockSite.ResumeLayout();
            m_DockManager.BarManager.RightDockSite.ResumeLayout();
            m_DockManager.BarManager.ToolbarBottomDockSite.ResumeLayout();
            m_DockManager.BarManager.ToolbarRightDockSite.ResumeLayout();
            m_DockManager.BarManager.ToolbarLeftDockSite.ResumeLayout();
            m_DockManager.BarManager.ToolbarTopDockSite.ResumeLayout();
        }

        /// <summary>
        ///  RefreshDockLayout() - 
        /// </summary>
        private void RefreshDockLayout()
        {
            // Makes each of the nine dock sites recompute its layout.
            m_DockManager.BarManager.BottomDockSite.RecalcLayout();
            m_DockManager.BarManager.TopDockSite.RecalcLayout();
            m_DockManager.BarManager.FillDockSite.RecalcLayout();
            m_DockManager.BarManager.LeftDockSite.RecalcLayout();
            m_DockManager.BarManager.RightDockSite.RecalcLayout();
            m_DockManager.BarManager.ToolbarBottomDockSite.RecalcLayout();
            m_DockManager.BarManager.ToolbarRightDockSite.RecalcLayout();
            m_DockManager.BarManager.ToolbarLeftDockSite.RecalcLayout();
            m_DockManager.BarManager.ToolbarTopDockSite.RecalcLayout();
        }

        /// <summary>
        ///  SuspendDockLayout() - 
        /// </summary>
        private void SuspendDockLayout()
        {
            // Pauses layout on the same nine sites that ResumeDockLayout resumes.
            m_DockManager.BarManager.BottomDockSite.SuspendLayout();
            m_DockManager.BarManager.TopDockSite.SuspendLayout();
            m_DockManager.BarManager.FillDockSite.SuspendLayout();
            m_DockManager.BarManager.LeftDockSite.SuspendLayout();
            m_DockManager.BarManager.RightDockSite.SuspendLayout();
            m_DockManager.BarManager.ToolbarBottomDockSite.SuspendLayout();
            m_DockManager.BarManager.ToolbarRightDockSite.SuspendLayout();
            m_DockManager.BarManager.ToolbarLeftDockSite.SuspendLayout();
            m_DockManager.BarManager.ToolbarTopDockSite.SuspendLayout();
        }

        /// <summary>
        /// BringtoFrontDockLayout() - move all dock layout forward
        /// </summary>
        private void BringtoFrontDockLayout()
        {
            // Raises the nine dock sites in z-order one after another.
            m_DockManager.BarManager.BottomDockSite.BringToFront();
            m_DockManager.BarManager.TopDockSite.BringToFront();
            m_DockManager.BarManager.FillDockSite.BringToFront();
            m_DockManager.BarManager.LeftDockSite.BringToFront();
            m_DockManager.BarManager.RightDockSite.BringToFront();
            m_DockManager.BarManager.ToolbarBottomDockSite.BringToFront();
            m_DockManager.BarManager.ToolbarRightDockSite.BringToFront();
            m_DockManager.BarManager.ToolbarLeftDockSite.BringToFront();
            m_DockManager.BarManager.ToolbarTopDockSite.BringToFront();
        }

        /// <summary>
        ///  SendtoBackDockLayout() - Move the docklayout to back
        /// </summary>
        private void SendtoBackDockLayout()
        {
            // Lowers the nine dock sites in z-order one after another.
            m_DockManager.BarManager.BottomDockSite.SendToBack();
            m_DockManager.BarManager.TopDockSite.SendToBack();
            m_DockManager.BarManager.FillDockSite.SendToBack();
            m_DockManager.BarManager.LeftDockSite.SendToBack();
            m_DockManager.BarManager.RightDockSite.SendToBack();
            m_DockManager.BarManager.ToolbarBottomDockSite.SendToBack();
            m_DockManager.BarManager.ToolbarRightDockSite.SendToBack();
            m_DockManager.BarManager.ToolbarLeftDockSite.SendToBack();
            m_DockManager.BarManager.ToolbarTopDockSite.SendToBack();
        }

        /// <summary>
        /// ShowDock() - Show Dock Layout
        /// </summary>
        public void ShowDock()
        {
            // Layout is paused while the z-order of all sites changes, then resumed once so they
            // are laid out after the move.
            SuspendDockLayout();
            BringtoFrontDockLayout();
            ResumeDockLayout();
        }

        /// <summary>
        /// HideDock() - Hide Dock Layout
        /// </summary>
        public void HideDock()
        {
            // Same pause and resume as ShowDock, but sends the sites to the back.
            SuspendDockLayout();
            SendtoBackDockLayout();
            ResumeDockLayout();
        }

        #region EDITABLE_REGION - DECLARATIVES

        /// <summary>
        /// Full path of the debug log, set once in the constructor and reopened by each
        /// WriteToDebugLogger call.
        /// </summary>
        private string m_DebugFileName;
        private string m_TempFilePath;
        private string m_StatusMessage;
        private string m_StatusLogger;
        private string m_Location;
        private string m_TestInformation;
        private string m_ThumbDescription;
        private string m_TestResultsLogger;

        TestResult m_TestResult;
        int m_ProgressValue;
        SequenceState m_SequenceState;
        bool m_StopRunSequence;
        HostState m_HostState;
        DebugModeType m_DebugMode;
        BRIVATRALicenseManager m_LicenseManager;
        object m_PlotControl;               // WPFUC_SignalPlot; typed object so Host loads without WPF

        bool m_IsAppLoaded;
        PropertyBag m_PropertyBag;
        ModuleManager m_ModuleManager;
        DisplayInfo m_DisplayInfo;
        SignalClassFactory m_SignalClassFactory;
        InstrumentClassFactory m_InstrumentClassFactory;
        ResultsKeeper m_ResultsKeeper;
        LicenseValidator m_LicenseValidator;

        /// <summary>
        /// Capture panel used by both capture click handlers and cleared by BtnUpdate_Click and
        /// BtnReject_Click.
        /// </summary>
        public ScreenCapture objScreemCapture;
        #endregion EDITABLE_REGION - DECLARATIVES
        #region UTILITY FUNCTIONS

        /// <summary>
        /// Name of the screen shot results table, the key used for both the table and its column
        /// metadata.
        /// </summary>
        public string m_TableScreen = "ScreenShot";
        /// <summary>
        /// WinForms form of the capture click handler, with the same steps as the WPF one, for
        /// buttons that raise EventArgs.
        /// </summary>
        internal void BtnScreenCapture_Click(object sender, EventArgs e)
        {
            try
            {
                CaptureScreen();
                if (!objScreemCapture.Visible)
                {
                    DockManager.GetBar(ScreenCaptureBarName).Select();
                    objScreemCapture.Visible = true;
                    objScreemCapture.txtHeader.Focus();
                    Point mousePos = Control.MousePosition; // location of the cursor when the button was clicked.
                    Point barLocation = DockManager.GetBar(ScreenCaptureBarName).PointToScreen(Point.Empty); // location of the bar control that contains the panel.
                    objScreemCapture.BringToFront();
                }
            }
            catch (Exception exp)
            {
                WriteToDebugLogger(DebugModeType.STATUS, exp.ToString());
            }
        }


        public void Create_ScreenShot_Resutls_Table()
        {
            try
            {
                // Works on the host reached through FWAppObj.FWHost, not necessarily this
                // instance, and adds four columns: Index as INT, then HEADER, DESC and PATH as
                // strings.
                FWAppObj.FWHost.ResultsKeeper.AddTable(new ResultsTable(m_TableScreen, "Screen Shot", FWAppObj.FWHost));

                // add the column
                FWAppObj.FWHost.ResultsKeeper.AddTableColumnMetaData(m_TableScreen, new ResultsColumnMetaData("Index", "Ind", false, false, ResultsTableField.INT, 0));
                FWAppObj.FWHost.ResultsKeeper.AddTableColumnMetaData(m_TableScreen, new ResultsColumnMetaData("HEADER", "HEADER", false, false, ResultsTableField.STRING));
                FWAppObj.FWHost.ResultsKeeper.AddTableColumnMetaData(m_TableScreen, new ResultsColumnMetaData("DESC", "DESC", false, false, ResultsTableField.STRING));
                FWAppObj.FWHost.ResultsKeeper.AddTableColumnMetaData(m_TableScreen, new ResultsColumnMetaData("PATH", "PATH", false, false, ResultsTableField.STRING));
            }
            catch (Exception exp)
            {
                // Logged as STATUS; a failure partway may leave the table with only some of its
                // columns.
                FWAppObj.FWHost.WriteToDebugLogger(DebugModeType.STATUS, "UHSEngine : Create_ScreenShot_Resutls_Table() -> ", exp);
            }
        }
        #endregion UTILITY FUNCTIONS
    }
}
