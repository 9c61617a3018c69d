using System;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork.ControlObjects;
using AppFrameWork.TestListObj;

namespace AppFrameWork.CustomPanelObj
{
    /// <summary>
    /// Edits the click action of a custom button: the kind of code (C# class, Python script or
    /// visual script) and its name.
    /// </summary>
    public class DlgControlEvent : Form
    {
        public CustFWButton oFWButton = null;

        public RadioButton rbCSharp;
        public RadioButton rbPython;
        public RadioButton rbVisualScript;
        public TextBox txtTestCode;
        private Label lblTestCode;
        private GroupBox grpType;
        private Button btnOK;
        private Button btnCancel;

        public DlgControlEvent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the dialog from oFWButton.
        /// </summary>
        public void UpdateFromButton()
        {
            if (oFWButton == null)
                return;

            rbCSharp.Checked = oFWButton.CodeTestType == TestType.CSharp;
            rbPython.Checked = oFWButton.CodeTestType == TestType.Python;
            rbVisualScript.Checked = oFWButton.CodeTestType == TestType.Visual;
            txtTestCode.Text = oFWButton.ClickEventFunctionName;
        }

        /// <summary>
        /// Writes the dialog into oFWButton.
        /// </summary>
        public void DownloadToButton()
        {
            if (oFWButton == null)
                return;

            if (rbCSharp.Checked)
                oFWButton.CodeTestType = TestType.CSharp;
            else if (rbPython.Checked)
                oFWButton.CodeTestType = TestType.Python;
            else if (rbVisualScript.Checked)
                oFWButton.CodeTestType = TestType.Visual;
            oFWButton.ClickEventFunctionName = txtTestCode.Text.Trim();
        }

        private void InitializeComponent()
        {
            grpType = new GroupBox();
            rbCSharp = new RadioButton();
            rbPython = new RadioButton();
            rbVisualScript = new RadioButton();
            lblTestCode = new Label();
            txtTestCode = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            grpType.SuspendLayout();
            SuspendLayout();

            grpType.Location = new Point(12, 8);
            grpType.Size = new Size(330, 50);
            grpType.Text = "Code Type";
            rbCSharp.Location = new Point(12, 20);
            rbCSharp.Size = new Size(90, 20);
            rbCSharp.Text = "C#";
            rbCSharp.Name = "rbCSharp";
            rbCSharp.Checked = true;
            rbPython.Location = new Point(110, 20);
            rbPython.Size = new Size(90, 20);
            rbPython.Text = "Python";
            rbPython.Name = "rbPython";
            rbVisualScript.Location = new Point(208, 20);
            rbVisualScript.Size = new Size(110, 20);
            rbVisualScript.Text = "Visual Script";
            rbVisualScript.Name = "rbVisualScript";
            grpType.Controls.Add(rbCSharp);
            grpType.Controls.Add(rbPython);
            grpType.Controls.Add(rbVisualScript);

            lblTestCode.Location = new Point(12, 70);
            lblTestCode.Size = new Size(100, 20);
            lblTestCode.Text = "Class / Script:";
            txtTestCode.Location = new Point(115, 67);
            txtTestCode.Size = new Size(227, 20);
            txtTestCode.Name = "txtTestCode";

            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(162, 100);
            btnOK.Size = new Size(85, 28);
            btnOK.Text = "OK";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(257, 100);
            btnCancel.Size = new Size(85, 28);
            btnCancel.Text = "Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(354, 140);
            Controls.Add(grpType);
            Controls.Add(lblTestCode);
            Controls.Add(txtTestCode);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DlgControlEvent";
            Text = "Control Click Event";
            grpType.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
