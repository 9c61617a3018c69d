namespace AppFrameWork.TestEquipmentObj
{
    partial class DlgAddEquipment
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
            this.btnOK = new System.Windows.Forms.Button();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtEquipmentName = new System.Windows.Forms.TextBox();
            this.txtEquipmentID = new System.Windows.Forms.TextBox();
            this.listBoxAdded = new System.Windows.Forms.ListBox();
            this.listBoxEquipmentSelection = new System.Windows.Forms.ListBox();
            this.btnAddEquipment = new System.Windows.Forms.Button();
            this.btnRemoveEquipment = new System.Windows.Forms.Button();
            this.txtOtherVendor = new System.Windows.Forms.TextBox();
            this.txtCustomType = new System.Windows.Forms.TextBox();
            this.listBoxAddLib = new System.Windows.Forms.ListBox();
            this.listBoxSupportedLib = new System.Windows.Forms.ListBox();
            this.btnAddLib = new System.Windows.Forms.Button();
            this.btnRemoveLib = new System.Windows.Forms.Button();
            this.cbVendor = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.comboTypeInstallation = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(142, 600);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(154, 48);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(279, 122);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(454, 26);
            this.txtAddress.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(99, 126);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "Default Address:";
            // 
            // comboType
            // 
            this.comboType.FormattingEnabled = true;
            this.comboType.Items.AddRange(new object[] {
            "Oscilloscope",
            "BERT",
            "JitterInjector",
            "Other"});
            this.comboType.Location = new System.Drawing.Point(279, 169);
            this.comboType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboType.Name = "comboType";
            this.comboType.Size = new System.Drawing.Size(180, 28);
            this.comboType.TabIndex = 4;
            this.comboType.SelectedIndexChanged += new System.EventHandler(this.comboType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(99, 182);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Equipment Type:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(99, 278);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(144, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "Supported Vendor:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(502, 600);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(159, 48);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(99, 35);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 20);
            this.label4.TabIndex = 8;
            this.label4.Text = "Equipment Name:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(99, 74);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 20);
            this.label5.TabIndex = 9;
            this.label5.Text = "Equipment ID:";
            // 
            // txtEquipmentName
            // 
            this.txtEquipmentName.Location = new System.Drawing.Point(279, 35);
            this.txtEquipmentName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtEquipmentName.Name = "txtEquipmentName";
            this.txtEquipmentName.Size = new System.Drawing.Size(232, 26);
            this.txtEquipmentName.TabIndex = 1;
            // 
            // txtEquipmentID
            // 
            this.txtEquipmentID.Location = new System.Drawing.Point(279, 74);
            this.txtEquipmentID.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtEquipmentID.Name = "txtEquipmentID";
            this.txtEquipmentID.Size = new System.Drawing.Size(232, 26);
            this.txtEquipmentID.TabIndex = 2;
            // 
            // listBoxAdded
            // 
            this.listBoxAdded.FormattingEnabled = true;
            this.listBoxAdded.ItemHeight = 20;
            this.listBoxAdded.Location = new System.Drawing.Point(279, 260);
            this.listBoxAdded.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listBoxAdded.Name = "listBoxAdded";
            this.listBoxAdded.Size = new System.Drawing.Size(193, 84);
            this.listBoxAdded.TabIndex = 6;
            this.listBoxAdded.SelectedIndexChanged += new System.EventHandler(this.listBoxAdded_SelectedIndexChanged);
            // 
            // listBoxEquipmentSelection
            // 
            this.listBoxEquipmentSelection.FormattingEnabled = true;
            this.listBoxEquipmentSelection.ImeMode = System.Windows.Forms.ImeMode.On;
            this.listBoxEquipmentSelection.ItemHeight = 20;
            this.listBoxEquipmentSelection.Items.AddRange(new object[] {
            "Tektronix",
            "Agilent",
            "Keysight",
            "Talterio",
            "Artek",
            "Other"});
            this.listBoxEquipmentSelection.Location = new System.Drawing.Point(578, 260);
            this.listBoxEquipmentSelection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listBoxEquipmentSelection.Name = "listBoxEquipmentSelection";
            this.listBoxEquipmentSelection.Size = new System.Drawing.Size(178, 104);
            this.listBoxEquipmentSelection.TabIndex = 9;
            // 
            // btnAddEquipment
            // 
            this.btnAddEquipment.Location = new System.Drawing.Point(478, 271);
            this.btnAddEquipment.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAddEquipment.Name = "btnAddEquipment";
            this.btnAddEquipment.Size = new System.Drawing.Size(90, 35);
            this.btnAddEquipment.TabIndex = 7;
            this.btnAddEquipment.Text = "<";
            this.btnAddEquipment.UseVisualStyleBackColor = true;
            this.btnAddEquipment.Click += new System.EventHandler(this.btnAddEquipment_Click);
            // 
            // btnRemoveEquipment
            // 
            this.btnRemoveEquipment.Location = new System.Drawing.Point(478, 315);
            this.btnRemoveEquipment.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnRemoveEquipment.Name = "btnRemoveEquipment";
            this.btnRemoveEquipment.Size = new System.Drawing.Size(90, 35);
            this.btnRemoveEquipment.TabIndex = 8;
            this.btnRemoveEquipment.Text = ">";
            this.btnRemoveEquipment.UseVisualStyleBackColor = true;
            this.btnRemoveEquipment.Click += new System.EventHandler(this.btnRemoveEquipment_Click);
            // 
            // txtOtherVendor
            // 
            this.txtOtherVendor.Location = new System.Drawing.Point(578, 394);
            this.txtOtherVendor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtOtherVendor.Name = "txtOtherVendor";
            this.txtOtherVendor.Size = new System.Drawing.Size(178, 26);
            this.txtOtherVendor.TabIndex = 10;
            // 
            // txtCustomType
            // 
            this.txtCustomType.Location = new System.Drawing.Point(578, 169);
            this.txtCustomType.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtCustomType.Name = "txtCustomType";
            this.txtCustomType.Size = new System.Drawing.Size(178, 26);
            this.txtCustomType.TabIndex = 5;
            // 
            // listBoxAddLib
            // 
            this.listBoxAddLib.FormattingEnabled = true;
            this.listBoxAddLib.ItemHeight = 20;
            this.listBoxAddLib.Location = new System.Drawing.Point(279, 448);
            this.listBoxAddLib.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listBoxAddLib.Name = "listBoxAddLib";
            this.listBoxAddLib.Size = new System.Drawing.Size(193, 84);
            this.listBoxAddLib.TabIndex = 14;
            // 
            // listBoxSupportedLib
            // 
            this.listBoxSupportedLib.FormattingEnabled = true;
            this.listBoxSupportedLib.ItemHeight = 20;
            this.listBoxSupportedLib.Location = new System.Drawing.Point(578, 448);
            this.listBoxSupportedLib.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listBoxSupportedLib.Name = "listBoxSupportedLib";
            this.listBoxSupportedLib.Size = new System.Drawing.Size(193, 84);
            this.listBoxSupportedLib.TabIndex = 15;
            // 
            // btnAddLib
            // 
            this.btnAddLib.Location = new System.Drawing.Point(483, 448);
            this.btnAddLib.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAddLib.Name = "btnAddLib";
            this.btnAddLib.Size = new System.Drawing.Size(90, 35);
            this.btnAddLib.TabIndex = 16;
            this.btnAddLib.Text = "<";
            this.btnAddLib.UseVisualStyleBackColor = true;
            this.btnAddLib.Click += new System.EventHandler(this.btnAddLib_Click);
            // 
            // btnRemoveLib
            // 
            this.btnRemoveLib.Location = new System.Drawing.Point(483, 492);
            this.btnRemoveLib.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnRemoveLib.Name = "btnRemoveLib";
            this.btnRemoveLib.Size = new System.Drawing.Size(90, 35);
            this.btnRemoveLib.TabIndex = 17;
            this.btnRemoveLib.Text = ">";
            this.btnRemoveLib.UseVisualStyleBackColor = true;
            this.btnRemoveLib.Click += new System.EventHandler(this.btnRemoveLib_Click);
            // 
            // cbVendor
            // 
            this.cbVendor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVendor.FormattingEnabled = true;
            this.cbVendor.Location = new System.Drawing.Point(62, 451);
            this.cbVendor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbVendor.Name = "cbVendor";
            this.cbVendor.Size = new System.Drawing.Size(180, 28);
            this.cbVendor.TabIndex = 18;
            this.cbVendor.SelectedIndexChanged += new System.EventHandler(this.cbVendor_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(460, 394);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(111, 20);
            this.label6.TabIndex = 19;
            this.label6.Text = "Vendor Name:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(99, 220);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(146, 20);
            this.label7.TabIndex = 20;
            this.label7.Text = "Require Installation";
            // 
            // comboTypeInstallation
            // 
            this.comboTypeInstallation.FormattingEnabled = true;
            this.comboTypeInstallation.Items.AddRange(new object[] {
            "False",
            "True"});
            this.comboTypeInstallation.Location = new System.Drawing.Point(279, 207);
            this.comboTypeInstallation.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboTypeInstallation.Name = "comboTypeInstallation";
            this.comboTypeInstallation.Size = new System.Drawing.Size(180, 28);
            this.comboTypeInstallation.TabIndex = 21;
            // 
            // DlgAddEquipment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 666);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.comboTypeInstallation);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbVendor);
            this.Controls.Add(this.btnRemoveLib);
            this.Controls.Add(this.btnAddLib);
            this.Controls.Add(this.listBoxSupportedLib);
            this.Controls.Add(this.listBoxAddLib);
            this.Controls.Add(this.txtCustomType);
            this.Controls.Add(this.txtOtherVendor);
            this.Controls.Add(this.btnRemoveEquipment);
            this.Controls.Add(this.btnAddEquipment);
            this.Controls.Add(this.listBoxEquipmentSelection);
            this.Controls.Add(this.listBoxAdded);
            this.Controls.Add(this.txtEquipmentID);
            this.Controls.Add(this.txtEquipmentName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.btnOK);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "DlgAddEquipment";
            this.ShowIcon = false;
            this.Text = "Add Equipment";
            this.Load += new System.EventHandler(this.DlgAddEquipment_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtEquipmentName;
        private System.Windows.Forms.TextBox txtEquipmentID;
        private System.Windows.Forms.ListBox listBoxAdded;
        private System.Windows.Forms.ListBox listBoxEquipmentSelection;
        private System.Windows.Forms.Button btnAddEquipment;
        private System.Windows.Forms.Button btnRemoveEquipment;
        private System.Windows.Forms.TextBox txtOtherVendor;
        private System.Windows.Forms.TextBox txtCustomType;
        private System.Windows.Forms.ListBox listBoxAddLib;
        private System.Windows.Forms.ListBox listBoxSupportedLib;
        private System.Windows.Forms.Button btnAddLib;
        private System.Windows.Forms.Button btnRemoveLib;
        private System.Windows.Forms.ComboBox cbVendor;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboTypeInstallation;
    }
}
