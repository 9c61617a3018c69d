using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.RunTestObj
{
    /// <summary>
    /// Shows a manual test sequence while it runs: the primary sequence in lstTestList1 and, in a
    /// distributed run, the secondary one in lstTestList2. Each row holds the number, the test,
    /// the condition tag and the status the run panel writes ("[Wait..]", "[Running..]", "[Done]",
    /// "[Skip]").
    /// </summary>
    public class TestSequences : Form
    {
        public ListView lstTestList1;
        public ListView lstTestList2;
        private Label lblList1;
        private Label lblList2;

        public TestSequences()
        {
            InitializeComponent();
        }

        private static ListView CreateList(string strName)
        {
            ListView oList = new ListView();
            oList.Name = strName;
            oList.View = View.Details;
            oList.FullRowSelect = true;
            oList.GridLines = true;
            oList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            oList.Columns.Add("No", 40);
            oList.Columns.Add("Test", 200);
            oList.Columns.Add("Condition", 120);
            oList.Columns.Add("Status", 80);
            return oList;
        }

        private void InitializeComponent()
        {
            lblList1 = new Label();
            lblList2 = new Label();
            lstTestList1 = CreateList("lstTestList1");
            lstTestList2 = CreateList("lstTestList2");
            SuspendLayout();

            lblList1.Location = new Point(10, 8);
            lblList1.Size = new Size(300, 18);
            lblList1.Text = "Primary sequence";
            lstTestList1.Location = new Point(10, 28);
            lstTestList1.Size = new Size(460, 200);
            lstTestList1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            lblList2.Location = new Point(10, 236);
            lblList2.Size = new Size(300, 18);
            lblList2.Text = "Secondary sequence";
            lstTestList2.Location = new Point(10, 256);
            lstTestList2.Size = new Size(460, 200);
            lstTestList2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            ClientSize = new Size(480, 466);
            Controls.Add(lblList1);
            Controls.Add(lstTestList1);
            Controls.Add(lblList2);
            Controls.Add(lstTestList2);
            ControlBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "TestSequences";
            Text = "Test Sequences";
            ResumeLayout(false);
        }
    }
}
