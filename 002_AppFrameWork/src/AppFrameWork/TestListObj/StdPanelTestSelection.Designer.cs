namespace AppFrameWork.TestListObj
{
    partial class StdPanelTestSelection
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TestListTreeView = new AppFrameWork.ControlObjects.CustTreeView();
            this.btnLoad = new System.Windows.Forms.Button();
            this.UserRunMode = new AppFrameWork.ControlObjects.CustFWCheckBox();
            this.btnAddGroup = new System.Windows.Forms.Button();
            this.btnAddTest = new System.Windows.Forms.Button();
            this.btnEditTest = new System.Windows.Forms.Button();
            this.btnRemoveTest = new System.Windows.Forms.Button();
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(28, 278);
            this.checkBoxIncludePanel.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(400, 30);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // TestListTreeView
            // 
            this.TestListTreeView.ForeColor = System.Drawing.SystemColors.ControlText;
            this.TestListTreeView.FullRowSelect = true;
            this.TestListTreeView.Location = new System.Drawing.Point(19, 4);
            this.TestListTreeView.Margin = new System.Windows.Forms.Padding(4);
            this.TestListTreeView.Name = "TestListTreeView";
            this.TestListTreeView.Size = new System.Drawing.Size(752, 214);
            this.TestListTreeView.TabIndex = 0;
            this.TestListTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.TestListTreeView_BeforeCheck);
            this.TestListTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TestListTreeView_AfterCheck);
            this.TestListTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TestListTreeView_AfterSelect);
            this.TestListTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TestListTreeView_NodeMouseClick);
            this.TestListTreeView.DoubleClick += new System.EventHandler(this.TestListTreeView_DoubleClick);
            this.TestListTreeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TestListTreeView_MouseClick);
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.Color.White;
            this.btnLoad.Location = new System.Drawing.Point(531, 222);
            this.btnLoad.Margin = new System.Windows.Forms.Padding(4);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(142, 31);
            this.btnLoad.TabIndex = 5;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = false;
            this.btnLoad.Visible = false;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // UserRunMode
            // 
            this.UserRunMode.AppMode = AppFrameWork.AppMode.User;
            this.UserRunMode.AutoSize = true;
            this.UserRunMode.DebugOnly = false;
            this.UserRunMode.HintDescription = "";
            this.UserRunMode.HintLabel = "";
            this.UserRunMode.Location = new System.Drawing.Point(19, 231);
            this.UserRunMode.Margin = new System.Windows.Forms.Padding(4);
            this.UserRunMode.Name = "UserRunMode";
            this.UserRunMode.PropertyName = "";
            this.UserRunMode.RaiseControlChangedEvent = true;
            this.UserRunMode.Size = new System.Drawing.Size(139, 21);
            this.UserRunMode.TabIndex = 9;
            this.UserRunMode.Text = "Force User Mode";
            this.UserRunMode.UseVisualStyleBackColor = true;
            this.UserRunMode.CheckedChanged += new System.EventHandler(this.UserRunMode_CheckedChanged);
            // 
            // btnAddGroup
            // 
            this.btnAddGroup.BackColor = System.Drawing.Color.White;
            this.btnAddGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddGroup.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAddGroup.Location = new System.Drawing.Point(849, 13);
            this.btnAddGroup.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddGroup.Name = "btnAddGroup";
            this.btnAddGroup.Size = new System.Drawing.Size(142, 31);
            this.btnAddGroup.TabIndex = 17;
            this.btnAddGroup.Text = "Add Group";
            this.btnAddGroup.UseVisualStyleBackColor = false;
            this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
            // 
            // btnAddTest
            // 
            this.btnAddTest.BackColor = System.Drawing.Color.White;
            this.btnAddTest.Location = new System.Drawing.Point(849, 45);
            this.btnAddTest.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddTest.Name = "btnAddTest";
            this.btnAddTest.Size = new System.Drawing.Size(142, 31);
            this.btnAddTest.TabIndex = 18;
            this.btnAddTest.Text = "Add Test";
            this.btnAddTest.UseVisualStyleBackColor = false;
            this.btnAddTest.Click += new System.EventHandler(this.btnAddTest_Click);
            // 
            // btnEditTest
            // 
            this.btnEditTest.BackColor = System.Drawing.Color.White;
            this.btnEditTest.Location = new System.Drawing.Point(849, 77);
            this.btnEditTest.Margin = new System.Windows.Forms.Padding(4);
            this.btnEditTest.Name = "btnEditTest";
            this.btnEditTest.Size = new System.Drawing.Size(142, 32);
            this.btnEditTest.TabIndex = 19;
            this.btnEditTest.Text = "Edit Test";
            this.btnEditTest.UseVisualStyleBackColor = false;
            this.btnEditTest.Click += new System.EventHandler(this.btnEditTest_Click);
            // 
            // btnRemoveTest
            // 
            this.btnRemoveTest.BackColor = System.Drawing.Color.White;
            this.btnRemoveTest.Location = new System.Drawing.Point(849, 109);
            this.btnRemoveTest.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveTest.Name = "btnRemoveTest";
            this.btnRemoveTest.Size = new System.Drawing.Size(142, 32);
            this.btnRemoveTest.TabIndex = 20;
            this.btnRemoveTest.Text = "Remove Test";
            this.btnRemoveTest.UseVisualStyleBackColor = false;
            this.btnRemoveTest.Click += new System.EventHandler(this.btnRemoveTest_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.BackColor = System.Drawing.Color.White;
            this.btnMoveUp.Location = new System.Drawing.Point(849, 139);
            this.btnMoveUp.Margin = new System.Windows.Forms.Padding(4);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(142, 32);
            this.btnMoveUp.TabIndex = 21;
            this.btnMoveUp.Text = "Move Up";
            this.btnMoveUp.UseVisualStyleBackColor = false;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.BackColor = System.Drawing.Color.White;
            this.btnMoveDown.Location = new System.Drawing.Point(850, 170);
            this.btnMoveDown.Margin = new System.Windows.Forms.Padding(4);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(142, 32);
            this.btnMoveDown.TabIndex = 22;
            this.btnMoveDown.Text = "Move Down";
            this.btnMoveDown.UseVisualStyleBackColor = false;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(850, 201);
            this.btnSave.Margin = new System.Windows.Forms.Padding(4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(142, 32);
            this.btnSave.TabIndex = 23;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // StdPanelTestSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnMoveDown);
            this.Controls.Add(this.btnMoveUp);
            this.Controls.Add(this.btnRemoveTest);
            this.Controls.Add(this.btnEditTest);
            this.Controls.Add(this.btnAddTest);
            this.Controls.Add(this.btnAddGroup);
            this.Controls.Add(this.UserRunMode);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.TestListTreeView);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "StdPanelTestSelection";
            this.Size = new System.Drawing.Size(1064, 256);
            this.Load += new System.EventHandler(this.StdPanelTestSelection_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.StdPanelTestSelection_MouseClick);
            this.Controls.SetChildIndex(this.TestListTreeView, 0);
            this.Controls.SetChildIndex(this.btnLoad, 0);
            this.Controls.SetChildIndex(this.UserRunMode, 0);
            this.Controls.SetChildIndex(this.btnAddGroup, 0);
            this.Controls.SetChildIndex(this.btnAddTest, 0);
            this.Controls.SetChildIndex(this.btnEditTest, 0);
            this.Controls.SetChildIndex(this.btnRemoveTest, 0);
            this.Controls.SetChildIndex(this.btnMoveUp, 0);
            this.Controls.SetChildIndex(this.btnMoveDown, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ControlObjects.CustTreeView TestListTreeView;
        private System.Windows.Forms.Button btnLoad;
        private ControlObjects.CustFWCheckBox UserRunMode;
        private System.Windows.Forms.Button btnAddGroup;
        private System.Windows.Forms.Button btnAddTest;
        private System.Windows.Forms.Button btnEditTest;
        private System.Windows.Forms.Button btnRemoveTest;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnSave;
    }
}
