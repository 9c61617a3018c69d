using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AppFrameWork
{
    /// <summary>
    /// This class used for display Eye Diagram
    /// </summary>
    public partial class EyeDiagramControl : UserControl
    {
        private Host m_Host;                // This will used for capture eye diagram   
        private string m_EyeDiagramName;    // This will used for save screen 

        private int m_SignalMaxVoltageIndex = 0;    // Y axis index for Signal max voltage
        private int m_SignalMinVoltageIndex = 0;    // Y axis index for Signal min voltage
        private int m_SignalMidVoltageIndex = 0;    // Y axis index for Signal mid voltage

        private int m_MaskMaxVoltageIndex = 0;  // Y axis index for Mask max voltage
        private int m_MaskMinVoltageIndex = 0;  // Y axis index for Mask min voltage
        private int m_MaskMidVoltageIndex = 0;  // Y axis index for Mask mid voltage

        private double m_SignalMaxVoltage = 0; // Y axis max Voltage value for Signal
        private double m_SignalMinVoltage = 0; // Y axis min Voltage value for Signal
        private double m_SignalMidVoltage = 0; // Y axis mid Voltage value for Signal

        private double m_MaskMaxVoltage = 0;      // Y axis max Voltage value for Mask
        private double m_MaskMinVoltage = 0;      // Y axis min Voltage value for Mask
        private double m_MaskMidVoltage = 0;      // Y axis mid Voltage value for Mask

        private double MaxUIValueForXaxis = 0; // X axis point lable max value
        private double MinUIValueForXaxis = 0; // X axis point lable min value

        private int BitMapHeight = 0; // Height of the current eye diagram bitmap


        public string EyeDiagramName   // Get and set the eye diagram name
        {
            get { return m_EyeDiagramName; }
            set { m_EyeDiagramName = value; }
        }

        ToolTip tt = new ToolTip();

        /// <summary>
        /// Set UI Xaxis max value 
        /// </summary>
        public double XaxisMaxValue
        {
            set
            {
                MaxUIValueForXaxis = value;
            }
        }

        public EyeDiagramMaker EyeDiagramMakerInstance { get; set; }

        /// <summary>
        /// Set UI Xaxis min value 
        /// </summary>
        public double XaxisMinValue
        {
            set
            {
                MinUIValueForXaxis = value;
            }
        }

        Point m_PreviousMouseCoordinate = new Point();

        /// <summary>
        /// This constructor have host class reference and half ui eye or not flag
        /// </summary>
        /// <param name="host"></param>
        /// <param name="HalfUIEyeDiagram"></param>
        public EyeDiagramControl(ref Host host, bool HalfUIEyeDiagram = false)
        {
            InitializeComponent();
            m_Host = host;
        }

        /// <summary>
        /// This will return Pciture Box for eye diagram
        /// </summary>
        public PictureBox BitMapPictureBox {
            get {
                return picBoxEyeDiagram;
            }
        }

        /// <summary>
        /// This will return eye diagram picture box size
        /// </summary>
        /// <returns></returns>
        public Size GetPicBoxSize()
        {
            return picBoxEyeDiagram.Size;
        }

        /// <summary>
        /// Set title of a eye diagram
        /// </summary>
        public string SetTitle
        {
            set
            {
                labTitle.Text = value;
            }
        }

        /// <summary>
        /// Set a bit map of a eye diagram
        /// </summary>
        public Image SetEyeDiagramImage
        {
            set
            {
                picBoxEyeDiagram.Image = value;
                // A null image throws here after the picture box has been cleared. BitMapHeight
                // keeps the height of the latest image.
                BitMapHeight = value.Height;
            }
        }

        /// <summary>
        /// Set Eye diagram voltage 
        /// </summary>
        /// <param name="voltageData"> Takes EyeDiagramVoltageLevelData class as a arguments</param>
        /// <param name="XaxisMinValue"> Takes UIs minimum values</param>
        /// <param name="XaxisMaxValue"> Takes UIs maximum values</param>
        public void SetVoltageLevelData(EyeDiagramVoltageLevelData voltageData, double XaxisMinValue, double XaxisMaxValue)
        {
            // Any exception here is swallowed, so the labels set before the failing line keep
            // their new text.
            try
            {
                m_SignalMaxVoltageIndex = voltageData.m_SignalMaxVoltageIndex;
                m_SignalMinVoltageIndex = voltageData.m_SignalMinVoltageIndex;
                // Integer division rounds down. Indices 10 and 15 give 12.
                m_SignalMidVoltageIndex = (m_SignalMaxVoltageIndex + m_SignalMinVoltageIndex) / 2;

                m_MaskMidVoltageIndex = (m_MaskMaxVoltageIndex + m_MaskMinVoltageIndex) / 2;

                m_SignalMaxVoltage = voltageData.m_SignalMaxVoltage;
                m_SignalMinVoltage = voltageData.m_SignalMinVoltage;
                // This is the midpoint of the two levels. A max of 0.4 and a min of -0.4 give 0.
                m_SignalMidVoltage = (m_SignalMaxVoltage + m_SignalMinVoltage) / 2;
                labYaxisMidSignalVoltage.Text = m_SignalMidVoltage.ToString("0.##");

                m_MaskMidVoltage = (Math.Abs(m_MaskMaxVoltage) + Math.Abs(m_MaskMinVoltage)) / 2;

                labYaxisMinSignalVoltage.Text = m_SignalMinVoltage.ToString("0.##");
                labYaxisMaxSignalVoltage.Text = m_SignalMaxVoltage.ToString("0.##");
                labYaxisMaxMaskVoltage.Text = m_MaskMaxVoltage.ToString("0.##");
                labYaxisMinMaskVoltage.Text = m_MaskMinVoltage.ToString("0.##");
                SetXaxisLableValues(XaxisMaxValue, XaxisMinValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set X axsis lable values
        /// </summary>
        /// <param name="XaxisMaxValue"> Takes UIs maximum values</param>
        /// <param name="XaxisMinValue"> Takes UIs minimum values</param>
        public void SetXaxisLableValues(double XaxisMaxValue, double XaxisMinValue)
        {
            MaxUIValueForXaxis = XaxisMaxValue;
            MinUIValueForXaxis = XaxisMinValue;

            // The span is split into six steps for seven labels. For example, -0.75 to 1.25 gives
            // a step of about 0.33.
            double Tperiod = (XaxisMaxValue - XaxisMinValue) / 6;
            labXaxisPoint1.Text = MinUIValueForXaxis.ToString("0.##");
            labXaxisPoint2.Text = (MinUIValueForXaxis + Tperiod).ToString("0.##");
            labXaxisPoint3.Text = (MinUIValueForXaxis + Tperiod * 2).ToString("0.##");
            labXaxisPoint4.Text = (MinUIValueForXaxis + Tperiod * 3).ToString("0.##");
            labXaxisPoint5.Text = (MinUIValueForXaxis + Tperiod * 4).ToString("0.##");
            labXaxisPoint6.Text = (MinUIValueForXaxis + Tperiod * 5).ToString("0.##");
            labXaxisPoint7.Text = MaxUIValueForXaxis.ToString("0.##");

            // The labels auto-size to their new text, so their positions are computed again here.
            // This also moves the Y axis labels.
            panXaxisLables_SizeChanged(null, null);
        }

        /// <summary>
        /// Perform a operation for eye diagram X axis lable values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panXaxisLables_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                int lablestart = panXaxisLables.Width;

                int x = 0;
                labXaxisPoint1.Location = new Point(x, 0);

                x = panXaxisLables.Width / 6;
                // Labels 2, 3 and 7 end at their tick and labels 4 to 6 start at it, so the last
                // label stays inside the panel. With the panel width of 468, the step is 78 and
                // label 7 ends at 468.
                labXaxisPoint2.Location = new Point(x - labXaxisPoint2.Width, 0);

                labXaxisPoint3.Location = new Point((x * 2) - labXaxisPoint3.Width, 0);

                labXaxisPoint4.Location = new Point((x * 3), 0);
                labXaxisPoint5.Location = new Point((x * 4), 0);
                labXaxisPoint6.Location = new Point((x * 5), 0);
                labXaxisPoint7.Location = new Point((x * 6) - labXaxisPoint7.Width, 0);

                int YAxisVoltageLableY = 0;

                // The voltage indices count pixels upward from the bottom of the panel.
                // Subtracting the label height puts the bottom edge of each label on its index.
                labYaxisMinSignalVoltage.Location = new Point(YAxisVoltageLableY, panYaxisLab.Height - m_SignalMinVoltageIndex - labYaxisMinSignalVoltage.Height);
                labYaxisMaxSignalVoltage.Location = new Point(YAxisVoltageLableY, panYaxisLab.Height - m_SignalMaxVoltageIndex - labYaxisMaxSignalVoltage.Height);
                // The mid label is placed at the average of the min and max label tops, not at
                // m_SignalMidVoltageIndex.
                labYaxisMidSignalVoltage.Location = new Point(YAxisVoltageLableY, (labYaxisMinSignalVoltage.Location.Y + labYaxisMaxSignalVoltage.Location.Y) / 2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Perform a mouse move operation for picbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picBoxEyeDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is reset only when the pointer has actually moved, so repeated events at
            // the same spot do not reset it again.
            if (m_PreviousMouseCoordinate.X != e.X || m_PreviousMouseCoordinate.Y != e.Y)
            {
                // Volts per pixel. For example, a max of 0.4 and a min of -0.4 across a height of
                // 224 gives 0.8 / 224. A pointer at Y 0 then reads 0.4, and a pointer at the
                // bottom edge reads -0.4.
                var yPertickValue = (m_SignalMaxVoltage + Math.Abs(m_SignalMinVoltage)) / picBoxEyeDiagram.Height;
                // UI per pixel. For example, a min of -0.75 and a max of 1.25 across a width of
                // 468 gives 2.0 / 468. A pointer at X 234 then reads -0.75 + 1.0 = 0.25.
                var xPertickValue = (MaxUIValueForXaxis + Math.Abs(MinUIValueForXaxis)) / picBoxEyeDiagram.Width;

                var y = m_SignalMaxVoltage - (e.Y * yPertickValue);
                var x = MinUIValueForXaxis + (e.X * xPertickValue);

                tt.SetToolTip(picBoxEyeDiagram, "Voltage: " + y.ToString("0.##") + " UI: " + x.ToString("0.##"));
                tt.ShowAlways = true;
                m_PreviousMouseCoordinate = new Point(e.X, e.Y);
            }
        }

        /// <summary>
        /// To save eye diagram image into local folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScreepopup_Click(object sender, EventArgs e)
        {
            try
            {
                // The bar name is set before the host captures, so the capture is stored under
                // this diagram's name.
                m_Host.ScreenCaptureBarName = EyeDiagramName;
                screenCapture.txtHeader.Text = "";
                screenCapture.txtNote.Text = "";
                // The local overlay is sent behind the diagram and the host's own capture panel is
                // hidden so that the capture shows the diagram rather than a previous picture. Any
                // failure leaves the overlay behind the diagram, because the catch below does
                // nothing.
                screenCapture.SendToBack();
                m_Host.objScreemCapture.Visible = false;
                m_Host.BtnScreenCapture_Click(sender, e);

                // The picture is read only after the host has written it to ScreenCaptureLocation,
                // so this must follow the capture call above.
                FileStream FS = new FileStream(m_Host.ScreenCaptureLocation, FileMode.Open, FileAccess.Read);
                screenCapture.picScreenPanel.BackgroundImage = new Bitmap(Image.FromStream(FS));
                screenCapture.picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;
                screenCapture.picScreenPanel.Visible = true;
                FS.Close();
                screenCapture.BringToFront();          
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// This EyeUI class used for create a UI scrit
    /// </summary>
    public class EyeUI
    {
        public double StartOfUI; // Used for mentaining a start position of UI
        public double EndOfUI;  // Used for mentaining a end position of UI
        public EyeUI(double start, double end)
        {
            StartOfUI = start;
            EndOfUI = end;
        }
    }

}
