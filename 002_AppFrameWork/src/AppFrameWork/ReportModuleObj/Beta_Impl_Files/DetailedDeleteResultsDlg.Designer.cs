using System;

namespace AppFrameWork.ReportModuleObj.Beta_Impl_Files
{
    partial class DetailedDeleteResultsDlg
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.pnlFilterSelection = new System.Windows.Forms.Panel();
            this.pnlFilterCondition = new System.Windows.Forms.Panel();
            this.cbox_SelectAll = new System.Windows.Forms.CheckBox();
            this.cbox_SelectPass = new System.Windows.Forms.CheckBox();
            this.cbox_SelectFail = new System.Windows.Forms.CheckBox();
            this.lblConditions = new System.Windows.Forms.Label();
            this.clistbox_Conditions = new System.Windows.Forms.CheckedListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlFilterSelection.SuspendLayout();
            this.pnlFilterCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.30769F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.69231F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 158F));
            this.tableLayoutPanel1.Controls.Add(this.btnRemove, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.listViewResults, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlFilterSelection, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlFilterCondition, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35.78947F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 64.21053F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(574, 325);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnRemove
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.btnRemove, 2);
            this.btnRemove.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRemove.Location = new System.Drawing.Point(3, 288);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(234, 34);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "Remove Selected";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnCancel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.btnCancel, 2);
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(243, 288);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(328, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // listViewResults
            // 
            this.listViewResults.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listViewResults.CheckBoxes = true;
            this.tableLayoutPanel1.SetColumnSpan(this.listViewResults, 2);
            this.listViewResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewResults.Location = new System.Drawing.Point(243, 3);
            this.listViewResults.Name = "listViewResults";
            this.tableLayoutPanel1.SetRowSpan(this.listViewResults, 2);
            this.listViewResults.Size = new System.Drawing.Size(328, 279);
            this.listViewResults.TabIndex = 3;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.List;
            // 
            // pnlFilterSelection
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.pnlFilterSelection, 2);
            this.pnlFilterSelection.Controls.Add(this.cbox_SelectFail);
            this.pnlFilterSelection.Controls.Add(this.cbox_SelectPass);
            this.pnlFilterSelection.Controls.Add(this.cbox_SelectAll);
            this.pnlFilterSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilterSelection.Location = new System.Drawing.Point(3, 3);
            this.pnlFilterSelection.Name = "pnlFilterSelection";
            this.pnlFilterSelection.Size = new System.Drawing.Size(234, 96);
            this.pnlFilterSelection.TabIndex = 4;
            // 
            // pnlFilterCondition
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.pnlFilterCondition, 2);
            this.pnlFilterCondition.Controls.Add(this.clistbox_Conditions);
            this.pnlFilterCondition.Controls.Add(this.lblConditions);
            this.pnlFilterCondition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilterCondition.Location = new System.Drawing.Point(3, 105);
            this.pnlFilterCondition.Name = "pnlFilterCondition";
            this.pnlFilterCondition.Size = new System.Drawing.Size(234, 177);
            this.pnlFilterCondition.TabIndex = 5;
            // 
            // cbox_SelectAll
            // 
            this.cbox_SelectAll.AutoSize = true;
            this.cbox_SelectAll.Location = new System.Drawing.Point(31, 20);
            this.cbox_SelectAll.Name = "cbox_SelectAll";
            this.cbox_SelectAll.Size = new System.Drawing.Size(70, 17);
            this.cbox_SelectAll.TabIndex = 0;
            this.cbox_SelectAll.Text = "Select All";
            this.cbox_SelectAll.UseVisualStyleBackColor = true;
            this.cbox_SelectAll.CheckedChanged += new System.EventHandler(this.cbox_SelectAll_CheckedChanged);
            // 
            // cbox_SelectPass
            // 
            this.cbox_SelectPass.AutoSize = true;
            this.cbox_SelectPass.Location = new System.Drawing.Point(48, 43);
            this.cbox_SelectPass.Name = "cbox_SelectPass";
            this.cbox_SelectPass.Size = new System.Drawing.Size(106, 17);
            this.cbox_SelectPass.TabIndex = 1;
            this.cbox_SelectPass.Text = "All Passing Tests";
            this.cbox_SelectPass.UseVisualStyleBackColor = true;
            this.cbox_SelectPass.CheckedChanged += new System.EventHandler(this.cbox_SelectPass_CheckedChanged);
            // 
            // cbox_SelectFail
            // 
            this.cbox_SelectFail.AutoSize = true;
            this.cbox_SelectFail.Location = new System.Drawing.Point(48, 66);
            this.cbox_SelectFail.Name = "cbox_SelectFail";
            this.cbox_SelectFail.Size = new System.Drawing.Size(104, 17);
            this.cbox_SelectFail.TabIndex = 2;
            this.cbox_SelectFail.Text = "All Failing Nodes";
            this.cbox_SelectFail.UseVisualStyleBackColor = true;
            this.cbox_SelectFail.CheckedChanged += new System.EventHandler(this.cbox_SelectFail_CheckedChanged);
            // 
            // lblConditions
            // 
            this.lblConditions.AutoSize = true;
            this.lblConditions.Location = new System.Drawing.Point(31, 13);
            this.lblConditions.Name = "lblConditions";
            this.lblConditions.Size = new System.Drawing.Size(56, 13);
            this.lblConditions.TabIndex = 0;
            this.lblConditions.Text = "Conditions";
            // 
            // clistbox_Conditions
            // 
            this.clistbox_Conditions.CheckOnClick = true;
            this.clistbox_Conditions.FormattingEnabled = true;
            this.clistbox_Conditions.Location = new System.Drawing.Point(10, 30);
            this.clistbox_Conditions.Name = "clistbox_Conditions";
            this.clistbox_Conditions.Size = new System.Drawing.Size(214, 139);
            this.clistbox_Conditions.TabIndex = 1;
            this.clistbox_Conditions.SelectedIndexChanged += new System.EventHandler(this.clistbox_Conditions_SelectedIndexChanged);
            // 
            // DetailedDeleteResultsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 325);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DetailedDeleteResultsDlg";
            this.ShowIcon = false;
            this.Text = "Delete Result";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlFilterSelection.ResumeLayout(false);
            this.pnlFilterSelection.PerformLayout();
            this.pnlFilterCondition.ResumeLayout(false);
            this.pnlFilterCondition.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListView listViewResults;
        private System.Windows.Forms.Panel pnlFilterSelection;
        private System.Windows.Forms.CheckBox cbox_SelectFail;
        private System.Windows.Forms.CheckBox cbox_SelectPass;
        private System.Windows.Forms.CheckBox cbox_SelectAll;
        private System.Windows.Forms.Panel pnlFilterCondition;
        private System.Windows.Forms.CheckedListBox clistbox_Conditions;
        private System.Windows.Forms.Label lblConditions;
    }
}
