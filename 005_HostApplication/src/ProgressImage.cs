/*
 * Shows one film frame as a thumbnail tile: a loading placeholder until an image arrives, a
 * circular indicator and a caption carrying the frame number or a description, and a small
 * test-result icon. Each public property stores its value in a field, calls an Update helper that
 * pushes it onto the child controls, then repaints. The fields are the state and the child
 * controls only mirror them. Z-order is managed by hand because picImage and picLoadImage share
 * the same bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HostApplication
{
    public partial class ProgressImage : UserControl
    {
        /// <summary>
        /// Drives Progess.Value, the indicator's text and the default caption.
        /// </summary>
        private Int32 m_FrameNumber;
        private Point m_ProgressLocation;
        private Size m_ProgressSize;
        private Image m_PicImage;
        private Image m_TestResultImage;
        private String m_FrameDescription;
        /// <summary>
        /// Applied to picImage and picTestResult only when UpdateImageLayout runs, that is, on
        /// setting SetBackgroundImageLayout or a test-result image.
        /// </summary>
        private ImageLayout m_ImageLayout = ImageLayout.Stretch;
        /// <summary>
        /// Order matters here. Setting ProgressSize moves the indicator to ProgressLocation, which
        /// is still (0, 0), so the location is set again afterwards. The stored location is
        /// updated too, so a later ProgressSize assignment keeps the indicator in place.
        /// </summary>
        public ProgressImage()
        {
            InitializeComponent();

            Progess.IsRunning = true;
            this.Size = new System.Drawing.Size(149, 117);
            ProgressSize = new Size(32, 32);
            FrameNumber = 1;
            ProgressLocation = new Point(60, 34);
            this.Margin = new Padding(2, 0, 0, 0);
            // Shifts the caption 8 px right of its designer position (45 to 53) and puts it behind
            // its siblings until UpdateFrameDescription brings it forward.
            this.txtFrameNumber.Location = new Point(this.txtFrameNumber.Location.X + 8, this.txtFrameNumber.Location.Y);
            this.txtFrameNumber.SendToBack();
        }
        /// <summary>
        /// Puts the same waiting message on every child, so an UpdateToolTip call made before Load
        /// fires is replaced by it.
        /// </summary>
        private void ProgressImage_Load(object sender, EventArgs e)
        {
            String Msg = "Loading..Please Wait !!";
            toolTip1.SetToolTip(this.picImage, Msg);
            toolTip1.SetToolTip(this.picLoadImage, Msg);
            toolTip1.SetToolTip(this.picTestResult, Msg);
            toolTip1.SetToolTip(this.picFilmBorder1, Msg);
            toolTip1.SetToolTip(this.picFilmBorder2, Msg);
            toolTip1.SetToolTip(this.txtFrameNumber, Msg);
            toolTip1.SetToolTip(this.Progess, Msg);
        }
        #region Properites
        /// <summary>
        /// Setting this rewrites the caption as "Frame N" (7 gives "Frame 7"), replacing any
        /// FrameDescription text shown.
        /// </summary>
        public Int32 FrameNumber
        {
            set
            {
                m_FrameNumber = value;
                UpdateFrameNumber();
                this.Refresh();
            }
            get
            {
                return m_FrameNumber;
            }
        }
        public Point ProgressLocation
        {
            set
            {
                m_ProgressLocation = value;
                UpdateProgressBar();
                this.Refresh();
            }
            get
            {
                return m_ProgressLocation;
            }
        }
        /// <summary>
        /// A null value is stored but leaves picImage untouched, so whatever image is already shown
        /// stays visible.
        /// </summary>
        public Image SetImage
        {
            set
            {
                m_PicImage = value;
                if (m_PicImage != null)
                {
                    UpdatePicturebox();
                    this.Refresh();
                }
            }
            get
            {
                return m_PicImage;
            }
        }
        public Image SetTestResultImage
        {
            set
            {
                m_TestResultImage = value;
                if (m_TestResultImage != null)
                {
                    UpdateTestResultPicturebox();
                    this.Refresh();
                }
            }
            get
            {
                return m_TestResultImage;
            }
        }
        public String FrameDescription
        {
            set
            {
                m_FrameDescription = value;
                UpdateFrameDescription();
                this.Refresh();
            }
            get
            {
                return m_FrameDescription;
            }
        }
        public ImageLayout SetBackgroundImageLayout
        {
            set
            {
                m_ImageLayout = value;
                UpdateImageLayout();
                this.Refresh();
            }
            get
            {
                return m_ImageLayout;
            }
        }
        public Size ProgressSize
        {
            set
            {
                m_ProgressSize = value;
                UpdateProgressBar();
                this.Refresh();
            }
            get
            {
                return m_ProgressSize;
            }
        }
        #endregion
        /// <summary>
        /// Sending the placeholder back and raising picImage is what hides the loading frame, since
        /// both boxes sit at (0, 16) with size 149x67.
        /// </summary>
        private void UpdatePicturebox()
        {
            if (m_PicImage != null)
            {
                picImage.BackgroundImage = this.SetImage;
                picLoadImage.SendToBack();
                picImage.BringToFront();
            }
            this.Refresh();
        }
        private void UpdateProgressBar()
        {
            this.Progess.Location = ProgressLocation;
            this.Progess.Size = ProgressSize;
        }
        private void UpdateFrameNumber()
        {
            Progess.Value = m_FrameNumber;
            Progess.ProgressText = m_FrameNumber.ToString();
            txtFrameNumber.Text = "Frame " + FrameNumber.ToString();
        }
        /// <summary>
        /// Reapplies m_ImageLayout so a new result icon follows the current layout.
        /// </summary>
        private void UpdateTestResultPicturebox()
        {
            if (m_TestResultImage != null)
            {
                picTestResult.BackgroundImage = this.SetTestResultImage;
                UpdateImageLayout();
                picTestResult.BringToFront();
            }
            this.Refresh();
        }
        private void UpdateImageLayout()
        {
            picImage.BackgroundImageLayout = m_ImageLayout;
            picTestResult.BackgroundImageLayout = m_ImageLayout;
        }
        /// <summary>
        /// Replaces the waiting message on every child, Progess included.
        /// </summary>
        public void UpdateToolTip(String information)
        {
            toolTip1.SetToolTip(this.picImage, information);
            toolTip1.SetToolTip(this.picLoadImage, information);
            toolTip1.SetToolTip(this.picTestResult, information);
            toolTip1.SetToolTip(this.picFilmBorder1, information);
            toolTip1.SetToolTip(this.picFilmBorder2, information);
            toolTip1.SetToolTip(this.txtFrameNumber, information);
            toolTip1.SetToolTip(this.Progess, information);
        }

        /// <summary>
        /// A null or empty description falls back to "Frame N" from the current frame number.
        /// </summary>
        private void UpdateFrameDescription()
        {
            if (!String.IsNullOrEmpty(m_FrameDescription))
            {
                txtFrameNumber.Text = m_FrameDescription;
            }
            else
            {
                txtFrameNumber.Text = "Frame " + FrameNumber.ToString();
            }
            txtFrameNumber.BringToFront();
        }
    }
}
