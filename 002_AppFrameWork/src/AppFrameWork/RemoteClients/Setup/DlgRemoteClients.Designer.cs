namespace AppFrameWork.RemoteClients.Setup
{
    partial class DlgRemoteClients
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.listBoxRemoteClient = new System.Windows.Forms.ListBox();
            this.btnEdit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(395, 12);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(109, 66);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(395, 183);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(109, 66);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // listBoxRemoteClient
            // 
            this.listBoxRemoteClient.FormattingEnabled = true;
            this.listBoxRemoteClient.Location = new System.Drawing.Point(12, 3);
            this.listBoxRemoteClient.Name = "listBoxRemoteClient";
            this.listBoxRemoteClient.Size = new System.Drawing.Size(366, 251);
            this.listBoxRemoteClient.TabIndex = 2;
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(395, 95);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(109, 66);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // DlgRemoteClients
            // 
            this.ClientSize = new System.Drawing.Size(564, 261);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.listBoxRemoteClient);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.DoubleBuffered = true;
            this.Name = "DlgRemoteClients";
            this.ShowIcon = false;
            this.Text = "Remote Clients";
            this.Load += new System.EventHandler(this.DlgRemoteClients_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ListBox listBoxRemoteClient;
        private System.Windows.Forms.Button btnEdit;
    }
}
