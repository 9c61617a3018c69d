using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace HostApplication.ProjectSetup
{
    /// <summary>Asks for a new project: its application name, the folder it goes in and its name.</summary>
    public class DlgNewProjectSource : Form
    {
        private TextBox txtApplicationName;
        private TextBox txtDirectory;
        private TextBox txtProjectName;

        public DlgNewProjectSource()
        {
            Text = "New Project";
            ClientSize = new Size(460, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            txtApplicationName = AddField("Application name", 12);
            txtDirectory = AddField("Location", 42);
            txtDirectory.Width -= 35;
            Button btnBrowse = new Button { Text = "...", Location = new Point(txtDirectory.Right + 5, 41), Size = new Size(30, 22) };
            btnBrowse.Click += delegate
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = txtDirectory.Text })
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        txtDirectory.Text = dlg.SelectedPath;
            };
            Controls.Add(btnBrowse);
            txtProjectName = AddField("Project name", 72);
            Button btnOK = new Button { Text = "OK", Location = new Point(290, 110), Size = new Size(75, 25) };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(372, 110), Size = new Size(75, 25) };
            btnOK.Click += btnOK_Click;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private TextBox AddField(string caption, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(12, top + 3), Size = new Size(110, 20) });
            TextBox box = new TextBox { Location = new Point(125, top), Size = new Size(322, 20) };
            Controls.Add(box);
            return box;
        }

        /// <summary>All three are needed, and the project name must be a valid folder name.</summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (GetApplicationName() == "" || GetDirectoryName() == "" || GetProjectName() == "")
            {
                MessageBox.Show(this, "Enter the application name, the location and the project name.", Text);
                return;
            }
            if (GetProjectName().IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || GetProjectName().Contains("\\"))
            {
                MessageBox.Show(this, "The project name can't be used as a folder name.", Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        public string GetApplicationName() { return txtApplicationName.Text.Trim(); }

        public string GetDirectoryName() { return txtDirectory.Text.Trim(); }

        public string GetProjectName() { return txtProjectName.Text.Trim(); }
    }
}
