using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.TestEquipmentObj
{
    /// <summary>
    /// Command window of one equipment (opened from its IO button): sends a command with Write or
    /// Query, reads with Read, and logs each exchange. lCommandForm holds the open windows so the
    /// button can find the window of its equipment.
    /// </summary>
    public class FormIOCommand : Form
    {
        public static List<FormIOCommand> lCommandForm = new List<FormIOCommand>();

        private string m_strEquipmentID = "";

        private ComboBox cmbCommand;
        private Button btnWrite;
        private Button btnQuery;
        private Button btnRead;
        private Button btnClear;
        private RichTextBox txtLog;

        public FormIOCommand()
        {
            InitializeComponent();
        }

        public string EquipmentID
        {
            get { return m_strEquipmentID; }
            set
            {
                m_strEquipmentID = value;
                Text = "IO Command - " + value;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (lCommandForm != null)
                lCommandForm.Remove(this);
            base.OnFormClosed(e);
        }

        private Equipment GetEquipment()
        {
            Equipment oEquipment = Equipment.GetEquipment(m_strEquipmentID);
            if (oEquipment == null)
                Log("Equipment " + m_strEquipmentID + " is not defined.", Color.Red);
            return oEquipment;
        }

        /// <summary>
        /// Runs one exchange with the window's equipment; an exception is logged in red.
        /// </summary>
        private void Exchange(Action<Equipment> exchange)
        {
            Equipment oEquipment = GetEquipment();
            if (oEquipment == null)
                return;
            try
            {
                exchange(oEquipment);
            }
            catch (Exception ex)
            {
                Log(ex.Message, Color.Red);
            }
        }

        private void Log(string strText, Color oColor)
        {
            txtLog.SelectionStart = txtLog.TextLength;
            txtLog.SelectionLength = 0;
            txtLog.SelectionColor = oColor;
            txtLog.AppendText(strText + "\n");
            txtLog.SelectionColor = txtLog.ForeColor;
            txtLog.ScrollToCaret();
        }

        private string TakeCommand()
        {
            string strCommand = cmbCommand.Text.Trim();
            if (strCommand != "" && !cmbCommand.Items.Contains(strCommand))
                cmbCommand.Items.Insert(0, strCommand);
            return strCommand;
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            string strCommand = TakeCommand();
            if (strCommand == "")
                return;
            Exchange(oEquipment =>
            {
                Log("> " + strCommand, Color.Blue);
                if (!oEquipment.WriteCmd(strCommand))
                    Log("Write failed.", Color.Red);
            });
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            string strCommand = TakeCommand();
            if (strCommand == "")
                return;
            Exchange(oEquipment =>
            {
                Log("> " + strCommand, Color.Blue);
                Log(oEquipment.Query(strCommand), Color.Black);
            });
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            Exchange(oEquipment =>
            {
                string strResponse = "";
                if (oEquipment.ReadCmd(ref strResponse))
                    Log(strResponse, Color.Black);
                else
                    Log("Read failed.", Color.Red);
            });
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txtLog.Clear();
        }

        private void InitializeComponent()
        {
            cmbCommand = new ComboBox();
            btnWrite = new Button();
            btnQuery = new Button();
            btnRead = new Button();
            btnClear = new Button();
            txtLog = new RichTextBox();
            SuspendLayout();

            cmbCommand.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbCommand.Location = new Point(10, 10);
            cmbCommand.Size = new Size(250, 21);
            cmbCommand.Name = "cmbCommand";

            btnWrite.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnWrite.Location = new Point(266, 9);
            btnWrite.Size = new Size(60, 23);
            btnWrite.Text = "Write";
            btnWrite.Click += new EventHandler(btnWrite_Click);

            btnQuery.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnQuery.Location = new Point(330, 9);
            btnQuery.Size = new Size(60, 23);
            btnQuery.Text = "Query";
            btnQuery.Click += new EventHandler(btnQuery_Click);

            btnRead.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnRead.Location = new Point(394, 9);
            btnRead.Size = new Size(60, 23);
            btnRead.Text = "Read";
            btnRead.Click += new EventHandler(btnRead_Click);

            btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClear.Location = new Point(458, 9);
            btnClear.Size = new Size(60, 23);
            btnClear.Text = "Clear";
            btnClear.Click += new EventHandler(btnClear_Click);

            txtLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtLog.Location = new Point(10, 40);
            txtLog.Size = new Size(508, 260);
            txtLog.ReadOnly = true;
            txtLog.BackColor = Color.White;
            txtLog.Name = "txtLog";

            AcceptButton = btnQuery;
            ClientSize = new Size(528, 310);
            Controls.Add(cmbCommand);
            Controls.Add(btnWrite);
            Controls.Add(btnQuery);
            Controls.Add(btnRead);
            Controls.Add(btnClear);
            Controls.Add(txtLog);
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "FormIOCommand";
            Text = "IO Command";
            ResumeLayout(false);
        }
    }
}
