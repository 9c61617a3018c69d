using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppFrameWork.CustomPanelObj
{
    partial class AddCustomControlDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnAddControl = new System.Windows.Forms.Button();
            comboBoxControType = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            txtControlName = new System.Windows.Forms.TextBox();
            txtControlDescription = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            lbItems = new System.Windows.Forms.ListBox();
            btnAddItem = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            btnRemoveItem = new System.Windows.Forms.Button();
            label4 = new System.Windows.Forms.Label();
            textBoxAddItem = new System.Windows.Forms.TextBox();
            errorControlName = new System.Windows.Forms.ErrorProvider(components);
            lblDefaultText = new System.Windows.Forms.Label();
            txtDefaultText = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            numericUpDownSize = new System.Windows.Forms.NumericUpDown();
            checkBoxAutoSize = new System.Windows.Forms.CheckBox();
            btnConfigure = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)errorControlName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownSize).BeginInit();
            SuspendLayout();
            // 
            // btnAddControl
            // 
            btnAddControl.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnAddControl.Location = new System.Drawing.Point(536, 19);
            btnAddControl.Name = "btnAddControl";
            btnAddControl.Size = new System.Drawing.Size(88, 45);
            btnAddControl.TabIndex = 0;
            btnAddControl.Text = "Add Control";
            btnAddControl.UseVisualStyleBackColor = true;
            btnAddControl.Click += new System.EventHandler(btnAddControl_Click);
            // 
            // comboBoxControType
            // 
            comboBoxControType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxControType.FormattingEnabled = true;
            comboBoxControType.Items.AddRange(new object[] { "ComboBox", "TextBox", "CheckBox", "Label", "Button" });
            comboBoxControType.Location = new System.Drawing.Point(143, 32);
            comboBoxControType.Name = "comboBoxControType";
            comboBoxControType.Size = new System.Drawing.Size(121, 21);
            comboBoxControType.TabIndex = 1;
            comboBoxControType.SelectedIndexChanged += comboBoxControType_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(59, 35);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(70, 13);
            label1.TabIndex = 2;
            label1.Text = "Control Type:";
            // 
            // txtControlName
            // 
            txtControlName.Location = new System.Drawing.Point(143, 60);
            txtControlName.Name = "txtControlName";
            txtControlName.Size = new System.Drawing.Size(100, 20);
            txtControlName.TabIndex = 3;
            txtControlName.TextChanged += txtControlName_TextChanged;
            // 
            // txtControlDescription
            // 
            txtControlDescription.Location = new System.Drawing.Point(143, 86);
            txtControlDescription.Name = "txtControlDescription";
            txtControlDescription.Size = new System.Drawing.Size(100, 20);
            txtControlDescription.TabIndex = 4;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(55, 63);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(74, 13);
            label2.TabIndex = 5;
            label2.Text = "Control Name:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(30, 92);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(99, 13);
            label3.TabIndex = 6;
            label3.Text = "Control Description:";
            // 
            // lbItems
            // 
            lbItems.FormattingEnabled = true;
            lbItems.Location = new System.Drawing.Point(237, 18);
            lbItems.Name = "lbItems";
            lbItems.Size = new System.Drawing.Size(167, 95);
            lbItems.TabIndex = 7;
            // 
            // btnAddItem
            // 
            btnAddItem.Location = new System.Drawing.Point(143, 18);
            btnAddItem.Name = "btnAddItem";
            btnAddItem.Size = new System.Drawing.Size(88, 42);
            btnAddItem.TabIndex = 8;
            btnAddItem.Text = "Add Item";
            btnAddItem.UseVisualStyleBackColor = true;
            btnAddItem.Click += btnAddItem_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnRemoveItem);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(textBoxAddItem);
            panel1.Controls.Add(btnAddItem);
            panel1.Controls.Add(lbItems);
            panel1.Location = new System.Drawing.Point(12, 169);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(585, 131);
            panel1.TabIndex = 9;
            // 
            // btnRemoveItem
            // 
            btnRemoveItem.Location = new System.Drawing.Point(143, 66);
            btnRemoveItem.Name = "btnRemoveItem";
            btnRemoveItem.Size = new System.Drawing.Size(88, 47);
            btnRemoveItem.TabIndex = 11;
            btnRemoveItem.Text = "Remove Item";
            btnRemoveItem.UseVisualStyleBackColor = true;
            btnRemoveItem.Click += btnRemoveItem_Click;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(18, 18);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(61, 13);
            label4.TabIndex = 10;
            label4.Text = "Item to Add";
            // 
            // textBoxAddItem
            // 
            textBoxAddItem.Location = new System.Drawing.Point(21, 40);
            textBoxAddItem.Name = "textBoxAddItem";
            textBoxAddItem.Size = new System.Drawing.Size(100, 20);
            textBoxAddItem.TabIndex = 9;
            // 
            // errorControlName
            // 
            errorControlName.ContainerControl = this;
            // 
            // lblDefaultText
            // 
            lblDefaultText.AutoSize = true;
            lblDefaultText.Location = new System.Drawing.Point(303, 63);
            lblDefaultText.Name = "lblDefaultText";
            lblDefaultText.Size = new System.Drawing.Size(68, 13);
            lblDefaultText.TabIndex = 10;
            lblDefaultText.Text = "Default Text:";
            // 
            // txtDefaultText
            // 
            txtDefaultText.Location = new System.Drawing.Point(377, 60);
            txtDefaultText.Name = "txtDefaultText";
            txtDefaultText.Size = new System.Drawing.Size(133, 20);
            txtDefaultText.TabIndex = 11;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(322, 112);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(30, 13);
            label5.TabIndex = 12;
            label5.Text = "Size:";
            // 
            // numericUpDownSize
            // 
            numericUpDownSize.Location = new System.Drawing.Point(377, 110);
            numericUpDownSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownSize.Name = "numericUpDownSize";
            numericUpDownSize.Size = new System.Drawing.Size(120, 20);
            numericUpDownSize.TabIndex = 13;
            numericUpDownSize.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // checkBoxAutoSize
            // 
            checkBoxAutoSize.AutoSize = true;
            checkBoxAutoSize.Checked = true;
            checkBoxAutoSize.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxAutoSize.Location = new System.Drawing.Point(305, 92);
            checkBoxAutoSize.Name = "checkBoxAutoSize";
            checkBoxAutoSize.Size = new System.Drawing.Size(66, 17);
            checkBoxAutoSize.TabIndex = 14;
            checkBoxAutoSize.Text = "Autosize";
            checkBoxAutoSize.UseVisualStyleBackColor = true;
            // 
            // btnConfigure
            // 
            btnConfigure.Location = new System.Drawing.Point(536, 77);
            btnConfigure.Name = "btnConfigure";
            btnConfigure.Size = new System.Drawing.Size(88, 45);
            btnConfigure.TabIndex = 15;
            btnConfigure.Text = "Configure Action";
            btnConfigure.UseVisualStyleBackColor = true;
            btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // AddCustomControlDlg
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(636, 312);
            Controls.Add(btnConfigure);
            Controls.Add(checkBoxAutoSize);
            Controls.Add(numericUpDownSize);
            Controls.Add(label5);
            Controls.Add(txtDefaultText);
            Controls.Add(lblDefaultText);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(txtControlDescription);
            Controls.Add(txtControlName);
            Controls.Add(label1);
            Controls.Add(comboBoxControType);
            Controls.Add(btnAddControl);
            Controls.Add(panel1);
            Name = "AddCustomControlDlg";
            ShowIcon = false;
            Text = "Add Custom Control";
            Load += AddCustomControlDlg_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)errorControlName).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownSize).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
