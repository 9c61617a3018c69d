using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork.TestListObj;

namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// "Apply To Tests" dialog of the PVT panel: the tests checked here are the stress test items
    /// (TestNode.IsStressTestItem) that a stress run repeats for every PVT combination. OK writes
    /// the check marks back to the test tree; the panel's Save stores them in TestTree.xml.
    /// </summary>
    public class DefinePVTTestPlan : Form
    {
        private Label lblInfo;
        private CheckedListBox chkListTests;
        private Button btnSelectAll;
        private Button btnClearAll;
        private Button btnOK;
        private Button btnCancel;
        private List<TestNode> lTests = new List<TestNode>();

        public DefinePVTTestPlan()
        {
            InitializeComponent();
            LoadTests();
        }

        private void LoadTests()
        {
            chkListTests.Items.Clear();
            lTests.Clear();
            if (FWAppObj.TestTree == null || FWAppObj.TestTree.Node == null)
                return;

            List<TestNode> lAll = FWAppObj.TestTree.GetAllTestName(FWAppObj.TestTree.Node);
            if (lAll == null)
                return;

            foreach (TestNode oNode in lAll)
            {
                lTests.Add(oNode);
                chkListTests.Items.Add(oNode, oNode.IsStressTestItem);
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chkListTests.Items.Count; i++)
                chkListTests.SetItemChecked(i, true);
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < chkListTests.Items.Count; i++)
                chkListTests.SetItemChecked(i, false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lTests.Count; i++)
            {
                lTests[i].IsStressTestItem = chkListTests.GetItemChecked(i);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblInfo = new Label();
            chkListTests = new CheckedListBox();
            btnSelectAll = new Button();
            btnClearAll = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            lblInfo.Location = new Point(12, 9);
            lblInfo.Size = new Size(460, 20);
            lblInfo.Text = "Tests to run under every stress condition:";

            chkListTests.Location = new Point(12, 32);
            chkListTests.Size = new Size(460, 300);
            chkListTests.CheckOnClick = true;
            chkListTests.HorizontalScrollbar = true;
            chkListTests.Name = "chkListTests";

            btnSelectAll.Location = new Point(12, 342);
            btnSelectAll.Size = new Size(90, 28);
            btnSelectAll.Text = "Select All";
            btnSelectAll.Click += new EventHandler(btnSelectAll_Click);

            btnClearAll.Location = new Point(108, 342);
            btnClearAll.Size = new Size(90, 28);
            btnClearAll.Text = "Clear All";
            btnClearAll.Click += new EventHandler(btnClearAll_Click);

            btnOK.Location = new Point(286, 342);
            btnOK.Size = new Size(90, 28);
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(382, 342);
            btnCancel.Size = new Size(90, 28);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(484, 382);
            Controls.Add(lblInfo);
            Controls.Add(chkListTests);
            Controls.Add(btnSelectAll);
            Controls.Add(btnClearAll);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DefinePVTTestPlan";
            Text = "Apply Stress Conditions To Tests";
            ResumeLayout(false);
        }
    }
}
