namespace FenvoDex.AppPanels
{
    partial class ConfigVarPanel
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
            this.AdvTreeConfigNodes = new DevComponents.AdvTree.AdvTree();
            this.node1 = new DevComponents.AdvTree.Node();
            this.cell1 = new DevComponents.AdvTree.Cell();
            this.node2 = new DevComponents.AdvTree.Node();
            this.node3 = new DevComponents.AdvTree.Node();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnAddConfig = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.AdvTreeConfigNodes)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxIncludePanel
            // 
            this.checkBoxIncludePanel.Location = new System.Drawing.Point(28, 278);
            this.checkBoxIncludePanel.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIncludePanel.Size = new System.Drawing.Size(400, 30);
            this.checkBoxIncludePanel.Text = "Include Panel";
            // 
            // AdvTreeConfigNodes
            // 
            this.AdvTreeConfigNodes.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.AdvTreeConfigNodes.AllowDrop = true;
            this.AdvTreeConfigNodes.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.AdvTreeConfigNodes.BackgroundStyle.Class = "TreeBorderKey";
            this.AdvTreeConfigNodes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.AdvTreeConfigNodes.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.AdvTreeConfigNodes.Location = new System.Drawing.Point(21, 18);
            this.AdvTreeConfigNodes.Margin = new System.Windows.Forms.Padding(4);
            this.AdvTreeConfigNodes.Name = "AdvTreeConfigNodes";
            this.AdvTreeConfigNodes.NodeHorizontalSpacing = 100;
            this.AdvTreeConfigNodes.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.AdvTreeConfigNodes.NodesConnector = this.nodeConnector1;
            this.AdvTreeConfigNodes.NodeSpacing = 5;
            this.AdvTreeConfigNodes.NodeStyle = this.elementStyle1;
            this.AdvTreeConfigNodes.PaintDragDropInsertMarker = false;
            this.AdvTreeConfigNodes.PathSeparator = ";";
            this.AdvTreeConfigNodes.Size = new System.Drawing.Size(736, 194);
            this.AdvTreeConfigNodes.Styles.Add(this.elementStyle1);
            this.AdvTreeConfigNodes.TabIndex = 1;
            this.AdvTreeConfigNodes.Text = "advTree1";
            this.AdvTreeConfigNodes.TileSize = new System.Drawing.Size(400, 30);
            this.AdvTreeConfigNodes.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.AdvTreeConfigNodes_NodeClick);
            this.AdvTreeConfigNodes.SelectedIndexChanged += new System.EventHandler(this.AdvTreeConfigNodes_SelectedIndexChanged);
            this.AdvTreeConfigNodes.CellSelected += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.AdvTreeConfigNodes_CellSelected);
            this.AdvTreeConfigNodes.CellUnselected += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.AdvTreeConfigNodes_CellUnselected);
            this.AdvTreeConfigNodes.Click += new System.EventHandler(this.AdvTreeConfigNodes_Click);
            // 
            // node1
            // 
            this.node1.Cells.Add(this.cell1);
            this.node1.CheckBoxThreeState = true;
            this.node1.CheckBoxVisible = true;
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node2,
            this.node3});
            this.node1.Text = "node1";
            // 
            // cell1
            // 
            this.cell1.Name = "cell1";
            this.cell1.StyleMouseOver = null;
            // 
            // node2
            // 
            this.node2.Name = "node2";
            this.node2.Text = "ffrfr";
            // 
            // node3
            // 
            this.node3.Name = "node3";
            this.node3.Text = "ggttgt";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.Color.White;
            this.btnRefresh.Location = new System.Drawing.Point(768, 4);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(128, 42);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnAddConfig
            // 
            this.btnAddConfig.BackColor = System.Drawing.Color.White;
            this.btnAddConfig.Location = new System.Drawing.Point(768, 49);
            this.btnAddConfig.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddConfig.Name = "btnAddConfig";
            this.btnAddConfig.Size = new System.Drawing.Size(128, 42);
            this.btnAddConfig.TabIndex = 8;
            this.btnAddConfig.Text = "Add Config";
            this.btnAddConfig.UseVisualStyleBackColor = false;
            this.btnAddConfig.Click += new System.EventHandler(this.btnAddConfig_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.BackColor = System.Drawing.Color.White;
            this.btnEdit.Location = new System.Drawing.Point(768, 94);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(4);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(128, 42);
            this.btnEdit.TabIndex = 9;
            this.btnEdit.Text = "Edit Config";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.White;
            this.btnDelete.Location = new System.Drawing.Point(768, 138);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(128, 42);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "Delete Config";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(768, 182);
            this.btnSave.Margin = new System.Windows.Forms.Padding(4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(128, 42);
            this.btnSave.TabIndex = 11;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // ConfigVarPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.checkBoxIncludePanel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAddConfig);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.AdvTreeConfigNodes);
            this.styleManagerAmbient1.SetEnableAmbientSettings(this, DevComponents.DotNetBar.eAmbientSettings.None);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ConfigVarPanel";
            this.Size = new System.Drawing.Size(1056, 249);
            this.Load += new System.EventHandler(this.ConfigVarPanel_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ConfigVarPanel_DragDrop);
            this.Controls.SetChildIndex(this.AdvTreeConfigNodes, 0);
            this.Controls.SetChildIndex(this.btnRefresh, 0);
            this.Controls.SetChildIndex(this.btnAddConfig, 0);
            this.Controls.SetChildIndex(this.btnEdit, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludePanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.AdvTreeConfigNodes)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.AdvTree.AdvTree AdvTreeConfigNodes;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.Cell cell1;
        private DevComponents.AdvTree.Node node2;
        private DevComponents.AdvTree.Node node3;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnAddConfig;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSave;
    }
}
