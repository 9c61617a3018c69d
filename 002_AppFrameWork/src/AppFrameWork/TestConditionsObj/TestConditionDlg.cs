using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.TestConditionsObj
{
    /// <summary>
    /// Dialog that adds or edits one test condition: its tag, description, note and values. Each
    /// grid row is one value (TestVar): Variable, Description and Report Field. The panel reads
    /// the result with UpdateConditionFromDialog after ShowDialog returns OK.
    /// </summary>
    public class TestConditionDlg : Form
    {
        public bool bEdit = false;

        protected Label lblConditionTag;
        protected TextBox txtConditionTag;
        protected Label lblDescription;
        protected TextBox txtDescription;
        protected Label lblNote;
        protected TextBox txtNote;
        protected Label lblVars;
        protected DataGridView dgvVars;
        protected Button btnOK;
        protected Button btnCancel;

        public TestConditionDlg()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (bEdit)
            {
                Text = Text.Replace("Add", "Edit");
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Fills the dialog from an existing condition.
        /// </summary>
        public void UpdateDialogFromCondition(TestCondition oCondition)
        {
            if (oCondition == null)
                return;

            txtConditionTag.Text = oCondition.ConditionTag;
            txtDescription.Text = oCondition.Description;
            txtNote.Text = oCondition.NoteDescription;
            FillGrid(oCondition.lTestVars);
        }

        /// <summary>
        /// Writes the dialog into oCondition, creating it when null. Values keep their Selected
        /// state when a value of the same name existed before; new values start selected.
        /// </summary>
        public void UpdateConditionFromDialog(ref TestCondition oCondition)
        {
            if (oCondition == null)
                oCondition = new TestCondition();

            oCondition.ConditionTag = txtConditionTag.Text.Trim();
            oCondition.Description = txtDescription.Text.Trim();
            if (oCondition.Description == "")
                oCondition.Description = oCondition.ConditionTag;
            oCondition.NoteDescription = txtNote.Text;
            oCondition.lTestVars = ReadGrid(oCondition.lTestVars, oCondition.ConditionTag);
        }

        protected void FillGrid(List<TestVar> lVars)
        {
            dgvVars.Rows.Clear();
            if (lVars == null)
                return;

            foreach (TestVar oVar in lVars)
            {
                if (oVar == null)
                    continue;
                if (dgvVars.Columns.Count > 3)
                    dgvVars.Rows.Add(oVar.Variable, oVar.Description, oVar.ReportField, oVar.MappedValue);
                else
                    dgvVars.Rows.Add(oVar.Variable, oVar.Description, oVar.ReportField);
            }
        }

        protected List<TestVar> ReadGrid(List<TestVar> lOldVars, string strParentVar)
        {
            List<TestVar> lVars = new List<TestVar>();
            foreach (DataGridViewRow oRow in dgvVars.Rows)
            {
                if (oRow.IsNewRow)
                    continue;

                string strVariable = CellText(oRow, 0);
                if (strVariable == "")
                    continue;

                TestVar oVar = new TestVar();
                oVar.Variable = strVariable;
                oVar.Description = CellText(oRow, 1);
                if (oVar.Description == "")
                    oVar.Description = strVariable;
                oVar.ReportField = CellText(oRow, 2);
                if (dgvVars.Columns.Count > 3)
                    oVar.MappedValue = CellText(oRow, 3);
                oVar.ParentVar = strParentVar;

                if (lOldVars != null)
                {
                    foreach (TestVar oOld in lOldVars)
                    {
                        if (oOld != null && oOld.Variable == strVariable)
                        {
                            oVar.Selected = oOld.Selected;
                            break;
                        }
                    }
                }
                lVars.Add(oVar);
            }
            return lVars;
        }

        private string CellText(DataGridViewRow oRow, int iCol)
        {
            object oValue = oRow.Cells[iCol].Value;
            if (oValue == null)
                return "";
            return oValue.ToString().Trim();
        }

        /// <summary>
        /// OK closes only with a tag and with value names that are given once each.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtConditionTag.Text.Trim() == "")
            {
                MessageBox.Show(lblConditionTag.Text.TrimEnd(':') + " must not be empty.", Text);
                DialogResult = DialogResult.None;
                return;
            }

            List<string> lNames = new List<string>();
            foreach (DataGridViewRow oRow in dgvVars.Rows)
            {
                if (oRow.IsNewRow)
                    continue;
                string strVariable = CellText(oRow, 0);
                if (strVariable == "")
                    continue;
                if (lNames.Contains(strVariable))
                {
                    MessageBox.Show("Variable \"" + strVariable + "\" is defined more than once.", Text);
                    DialogResult = DialogResult.None;
                    return;
                }
                lNames.Add(strVariable);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblConditionTag = new Label();
            txtConditionTag = new TextBox();
            lblDescription = new Label();
            txtDescription = new TextBox();
            lblNote = new Label();
            txtNote = new TextBox();
            lblVars = new Label();
            dgvVars = new DataGridView();
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(dgvVars)).BeginInit();
            SuspendLayout();

            lblConditionTag.Location = new Point(12, 15);
            lblConditionTag.Size = new Size(110, 20);
            lblConditionTag.Text = "Condition Tag:";
            txtConditionTag.Location = new Point(125, 12);
            txtConditionTag.Size = new Size(300, 20);
            txtConditionTag.Name = "txtConditionTag";

            lblDescription.Location = new Point(12, 41);
            lblDescription.Size = new Size(110, 20);
            lblDescription.Text = "Description:";
            txtDescription.Location = new Point(125, 38);
            txtDescription.Size = new Size(300, 20);
            txtDescription.Name = "txtDescription";

            lblNote.Location = new Point(12, 67);
            lblNote.Size = new Size(110, 20);
            lblNote.Text = "Note:";
            txtNote.Location = new Point(125, 64);
            txtNote.Size = new Size(300, 48);
            txtNote.Multiline = true;
            txtNote.ScrollBars = ScrollBars.Vertical;
            txtNote.Name = "txtNote";

            lblVars.Location = new Point(12, 120);
            lblVars.Size = new Size(300, 20);
            lblVars.Text = "Values:";

            dgvVars.Location = new Point(12, 142);
            dgvVars.Size = new Size(560, 210);
            dgvVars.Name = "dgvVars";
            dgvVars.AllowUserToAddRows = true;
            dgvVars.AllowUserToDeleteRows = true;
            dgvVars.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvVars.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvVars.Columns.Add("colVariable", "Variable");
            dgvVars.Columns.Add("colDescription", "Description");
            dgvVars.Columns.Add("colReportField", "Report Field");

            btnOK.Location = new Point(372, 362);
            btnOK.Size = new Size(95, 30);
            btnOK.Text = "OK";
            btnOK.Name = "btnOK";
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(477, 362);
            btnCancel.Size = new Size(95, 30);
            btnCancel.Text = "Cancel";
            btnCancel.Name = "btnCancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(584, 404);
            Controls.Add(lblConditionTag);
            Controls.Add(txtConditionTag);
            Controls.Add(lblDescription);
            Controls.Add(txtDescription);
            Controls.Add(lblNote);
            Controls.Add(txtNote);
            Controls.Add(lblVars);
            Controls.Add(dgvVars);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "TestConditionDlg";
            Text = "Add Test Condition";
            ((System.ComponentModel.ISupportInitialize)(dgvVars)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
