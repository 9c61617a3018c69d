using System;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork.ControlObjects;

namespace AppFrameWork
{
    /// <summary>
    /// Session information panel ("SESSION_INFO"): DUT and test details that the module writes
    /// into the report's general information. Each box is a framework control named after its
    /// property (DUTManufacturer, DUTModelNumber, DUTSerialNumber, DUTComments, TestLab,
    /// TestOperator, TestDate, SoftwareRevision), so it is kept in the property bag and saved
    /// with the properties.
    /// </summary>
    public class SessionInfoPanel : BaseBRIVATRAPanel, IAppPanel
    {
        private static readonly string[,] Fields = new string[,]
        {
            { "DUTManufacturer", "DUT Manufacturer:" },
            { "DUTModelNumber", "DUT Model Number:" },
            { "DUTSerialNumber", "DUT Serial Number:" },
            { "DUTComments", "DUT Comments:" },
            { "TestLab", "Test Lab:" },
            { "TestOperator", "Test Operator:" },
            { "TestDate", "Test Date:" },
        };

        private CustFWLabel lblSoftwareRevision;
        private Label lblSoftwareRevisionTitle;

        public SessionInfoPanel()
        {
            InitializeComponent();
            AppPanelType = PanelType.CUSTOM;
            HostRef = null;
            DisplayName = "Session Info";
            PanelName = "SESSION_INFO";
        }

        public bool Initiaize(Host host)
        {
            HostRef = host;
            // A new session starts with today's date unless a date is already set.
            Control oDate = Controls["TestDate"];
            if (oDate != null && oDate.Text == "")
                oDate.Text = DateTime.Now.ToString("dd MMMM yyyy", new System.Globalization.CultureInfo("en-US"));
            return true;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            int iRows = Fields.GetLength(0);
            for (int i = 0; i < iRows; i++)
            {
                int iCol = i / 4;
                int iRow = i % 4;

                Label oLabel = new Label();
                oLabel.Text = Fields[i, 1];
                oLabel.Location = new Point(10 + iCol * 380, 14 + iRow * 30);
                oLabel.Size = new Size(120, 20);
                Controls.Add(oLabel);

                CustFWTextBox oText = new CustFWTextBox();
                oText.Name = Fields[i, 0];
                oText.PropertyName = Fields[i, 0];
                oText.Location = new Point(135 + iCol * 380, 11 + iRow * 30);
                oText.Size = new Size(230, 20);
                Controls.Add(oText);
            }

            lblSoftwareRevisionTitle = new Label();
            lblSoftwareRevisionTitle.Text = "Software Revision:";
            lblSoftwareRevisionTitle.Location = new Point(390, 104);
            lblSoftwareRevisionTitle.Size = new Size(120, 20);
            Controls.Add(lblSoftwareRevisionTitle);

            lblSoftwareRevision = new CustFWLabel();
            lblSoftwareRevision.Name = "SoftwareRevision";
            lblSoftwareRevision.Location = new Point(515, 104);
            lblSoftwareRevision.Size = new Size(230, 20);
            Controls.Add(lblSoftwareRevision);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BorderStyle = BorderStyle.Fixed3D;
            Name = "SessionInfoPanel";
            Size = new Size(790, 206);
            ResumeLayout(false);
        }

        int IAppPanel.Width { get => this.Width; set => this.Width = value; }
        int IAppPanel.Height { get => this.Height; set => this.Height = value; }
    }
}
