using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace AppFrameWork
{
    /// <summary>
    /// One screenshot tile of ScreenShotReportList: a numbered group box with a selection check
    /// box, the picture, and the header and note that go into the report.
    /// </summary>
    public class ScreenShotCheckUp : UserControl
    {
        public GroupPanel grouper;
        public CheckBoxX checkBoxX1;
        public TableLayoutPanel tblp2;
        public Panel picScreenPanel;
        public Panel picZoom;
        public TextBox txtHeader;
        public TextBox txtNote;

        /// <summary>
        /// True when picScreenPanel shows a saved screenshot.
        /// </summary>
        public bool ImageAvailable = false;

        /// <summary>
        /// The image file the tile shows.
        /// </summary>
        public string Path = "";

        public ScreenShotCheckUp()
        {
            grouper = new GroupPanel();
            checkBoxX1 = new CheckBoxX();
            tblp2 = new TableLayoutPanel();
            picScreenPanel = new Panel();
            picZoom = new Panel();
            txtHeader = new TextBox();
            txtNote = new TextBox();

            SuspendLayout();
            tblp2.Dock = DockStyle.Fill;
            tblp2.ColumnCount = 1;
            tblp2.RowCount = 4;
            tblp2.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            tblp2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblp2.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tblp2.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));

            checkBoxX1.Text = "Select";
            checkBoxX1.Dock = DockStyle.Fill;
            picScreenPanel.Dock = DockStyle.Fill;
            picScreenPanel.BackgroundImageLayout = ImageLayout.Stretch;
            picZoom.Visible = false;
            txtHeader.Dock = DockStyle.Fill;
            txtNote.Dock = DockStyle.Fill;

            tblp2.Controls.Add(checkBoxX1, 0, 0);
            tblp2.Controls.Add(picScreenPanel, 0, 1);
            tblp2.Controls.Add(txtHeader, 0, 2);
            tblp2.Controls.Add(txtNote, 0, 3);

            grouper.Dock = DockStyle.Fill;
            grouper.Style.BorderColor = Color.Maroon;
            grouper.Controls.Add(tblp2);
            grouper.Controls.Add(picZoom);

            Controls.Add(grouper);
            Size = new Size(381, 230);
            ResumeLayout(false);
        }
    }
}
