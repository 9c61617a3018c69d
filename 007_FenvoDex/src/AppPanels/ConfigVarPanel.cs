/*
 * Builds an editable tree of configuration variables hung under the test tree's groups, backed by
 * the static list lConfigVar. Initiaize loads that list from UserConfigVar.xml through
 * XmlEncription, then InitializeConfigTree rebuilds every node from FWAppObj.TestTree groups and
 * lConfigVar, hosting a label and a control created by each ConfigVariable. Add, Edit and tree
 * drag-and-drop change lConfigVar and then rebuild the tree, while Delete removes the entry and
 * its node directly. SavePanel drops variables whose group no longer exists and writes the list
 * back. DoDeveloperMode and DoUserMode set bUserMode, which decides which groups and cells are
 * built and what the Refresh button does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevComponents.AdvTree;
using AppFrameWork;
using AppFrameWork.ControlObjects;
using FenvoDex;
using System.Reflection;
using FenvoDex.Properties;

namespace FenvoDex.AppPanels
{
    public partial class ConfigVarPanel : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// False until DoUserMode runs. InitializeConfigTree reads it to filter groups and choose
        /// cells, and btnRefresh_Click reads it to choose between rebuilding and applying defaults.
        /// </summary>
        bool bUserMode = false;
        /// <summary>
        /// Static, so every panel instance shares one list. LoadTemplate replaces it and SavePanel
        /// serializes it. The button handlers recreate it when it is null.
        /// </summary>
        public static ConfigVarList lConfigVar = new ConfigVarList();
        /// <summary>
        /// Only sets the panel's identity (display name, panel name, PARAMS type and icon). The
        /// tree stays empty until Initiaize loads the template.
        /// </summary>
        public ConfigVarPanel()
        {
            InitializeComponent();
            this.HostRef = null;
            this.DisplayName = "Configurations";
            this.PanelName = "CONFIG";
            this.AppPanelType = PanelType.PARAMS;
            this.Icon = Resources.Settings;
        }
         



        #region IAppPanel Members

        /// <summary>
        /// The host argument is not used. Returns false only when LoadTemplate throws, for example
        /// while checking for or deserializing the file. InitializeConfigTree catches its own
        /// errors, so a failed tree build still returns true.
        /// </summary>
        public bool Initiaize(  Host host)
        {
            try
            {
                LoadTemplate();
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        #endregion


  
        /// <summary>
        /// Repaints the whole panel on every size change before the base class raises SizeChanged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnSizeChanged(e);
        }
        /// <summary>
        /// Rebuilds the tree from scratch on each call. It does nothing when there is no test tree
        /// yet. The panel is hidden while nodes and hosted controls are created, and the finally
        /// block shows it again even when the build fails part way.
        /// </summary>
        public void InitializeConfigTree()
        {
            try
            {
                if (FWAppObj.TestTree == null)
                {
                    return;
                }
                // Each group node is attached under the node found for its GroupTag among the
                // nodes already built. So a parent group must come before its children in this
                // list, or the lookup returns null and the exception ends the rebuild.
                List<TestListObj.TestNode> lTestNode = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);
                AdvTreeConfigNodes.Nodes.Clear();
                AdvTreeConfigNodes.ClearAndDisposeAllNodes();
                // Removing the handler before adding it keeps exactly one AfterNodeDrop
                // subscription, however many times the tree is rebuilt. Otherwise a single drop
                // would run the handler once per rebuild.
                AdvTreeConfigNodes.AfterNodeDrop -= AdvTreeConfigNodes_AfterNodeDrop;
                AdvTreeConfigNodes.AfterNodeDrop += new TreeDragDropEventHandler(AdvTreeConfigNodes_AfterNodeDrop);
                AdvTreeConfigNodes.HScrollBarVisible = true;
                this.Visible = false;
                foreach (TestListObj.TestNode oTestNode in lTestNode)
                {
                    // In user mode a group is kept only if some node returned for its own subtree
                    // has a Tag equal to a variable's ConfigTestTag. The break leaves only the
                    // inner loop, but the flag stays true once set.
                    bool bIsConfigNode = false;
                    if(bUserMode)
                    {
                        // for user mode only display those groups that have config
                        if (FWAppObj.TestTree != null)
                        {
                            List<TestListObj.TestNode> lStandardTestNodes = FWAppObj.TestTree.GetAllGroupsName(oTestNode);
                            // A null or empty subtree list means the group has nothing to show in
                            // user mode, so it is skipped.
                            if (lStandardTestNodes == null)
                            {
                                continue;
                            }
                            if (lStandardTestNodes.Count == 0)
                            {
                                continue;
                            }
                            for (int i = 0; i < lStandardTestNodes.Count; i++)
                            {
                                foreach (var oConfigVal in lConfigVar.lConfigList)
                                {
                                    if (lStandardTestNodes[i].Tag == oConfigVal.ConfigTestTag)
                                    {
                                        bIsConfigNode = true;
                                        break;
                                    }
                                }
                            }
                            if (bIsConfigNode != true)
                            {
                                continue;
                            }
                        }
                    }
                    // Only group entries produce tree nodes. Variables are then attached beneath
                    // them.
                    if (oTestNode.IsGroup)
                    {
                        // The TestNode kept in Tag is how GetTreeNodeByTag, the click handler, Add
                        // and the drop handler recognise group nodes. Group nodes can't be edited
                        // or dragged, so only variable nodes move.
                        Node oGroupNode = new Node();
                        oGroupNode.Tag = oTestNode;
                        oGroupNode.Editable = false;
                    oGroupNode.DragDropEnabled = false;
                    Cell oIconCell = new Cell();
                        oIconCell.Images.Image = Resources.Group;
                        Cell oGroupCell = new Cell(oTestNode.TestNodeName);
                        SelectableLabel oLbl = new SelectableLabel();
                        TextBox tx = new TextBox();
                        tx.Size = new System.Drawing.Size(0, 0);
                        System.Drawing.Font font1 = oLbl.Font;
                        float width = 0.0F;
                        System.Drawing.SizeF sizeOfText = new System.Drawing.SizeF();
                        System.Drawing.Graphics e = this.CreateGraphics();
                        oLbl.Text = oTestNode.TestNodeName;
                        // The width comes from the text plus "x" padded to 20 characters, scaled
                        // by PageScale and truncated to int. With PageScale 1, a measured 140 by h
                        // gives a label 140 pixels wide.
                        sizeOfText = System.Windows.Forms.TextRenderer.MeasureText(oLbl.Text + "x".PadRight(20), font1);
                        width = sizeOfText.Width * e.PageScale;
                        oLbl.Size = new System.Drawing.Size((int)width, oLbl.Size.Height);
                        oLbl.BackColor = System.Drawing.Color.Transparent;
                        oGroupCell.HostedControl = (Control)oLbl;
                        // In developer mode the icon and name cells are always added. In user mode
                        // they are added only when at least one variable exists.
                        if(bUserMode==false)
                        {
                            oGroupNode.Cells.Add(oIconCell);
                            oGroupNode.Cells.Add(oGroupCell);
                        }
                        if (lConfigVar != null)
                        {
                            if (lConfigVar.lConfigList != null)
                            {
                                if (lConfigVar.lConfigList.Count != 0)
                                {
                                    if(bUserMode==true)
                                    {
                                        oGroupNode.Cells.Add(oIconCell);
                                        oGroupNode.Cells.Add(oGroupCell);
                                    }
                                }
                                // Child nodes follow the order of lConfigVar.lConfigList, which is
                                // why reordering the list in the drop handler changes the order
                                // shown.
                                foreach (ConfigVariable CV in lConfigVar.lConfigList)
                                {
                                    if (oTestNode.Tag == CV.ConfigTestTag)
                                    {
                                        Node oConfigNode = new Node();
                                        oConfigNode.Tag = CV;
                                        // Reflection looks for a public property named
                                        // DefaultValue. Only when one exists is the control cast
                                        // to IFWControls and given ConfigDefaultChoice as its
                                        // starting value.
                                        Control cntrl1 = CV.CreateControl();
                                        PropertyInfo[] objprop = cntrl1.GetType().GetProperties();

                                        if (objprop.FirstOrDefault(x => x.Name == "DefaultValue") != null)
                                        {
                                            ((IFWControls)cntrl1).DefaultValue = CV.ConfigDefaultChoice;
                                        }


                                        // The plain name cell is used in developer mode. User mode
                                        // uses the selectable label cell instead.
                                        Cell ConfigNameCell = new Cell(CV.ConfigName + ":");
                                        ConfigNameCell.Images.Image = Resources.ConfigSetting;
                                        Cell ConfigControlLabelCell = new Cell();
                                        SelectableLabel ConfigControlLabel = new SelectableLabel();
                                        ConfigControlLabel.Text = CV.ConfigName + ":";
                                        // Adding the label and, further on, the input control to
                                        // the panel's Controls gives them a parent before the
                                        // cells host them.
                                        this.Controls.Add(ConfigControlLabel);

                                        System.Drawing.Font font2 = ConfigControlLabel.Font;
                                        System.Drawing.SizeF sizeOfConfigName;
                                        sizeOfConfigName = System.Windows.Forms.TextRenderer.MeasureText(ConfigControlLabel.Text + "x".PadRight(20), font2);
                                        var width1 = sizeOfConfigName.Width * e.PageScale;
                                        ConfigControlLabel.Size = new System.Drawing.Size((int)width1, ConfigControlLabel.Size.Height);
                                        ConfigControlLabel.BackColor = System.Drawing.Color.Transparent;
                                        // Links the label to the input control it describes.
                                        ConfigControlLabel.oAttachedControl = cntrl1;
                                        ConfigControlLabelCell.HostedControl = (Control)ConfigControlLabel;


                                        
                                        Cell ConfigControlCell = new Cell();
                                        ConfigControlCell.Name = CV.ConfigName;
                                        // The width is set to ten times the control's height. A
                                        // control 20 pixels high becomes 200 by 20.
                                        cntrl1.Size = new System.Drawing.Size(10 * cntrl1.Size.Height, cntrl1.Size.Height);

                                        this.Controls.Add(cntrl1);
                                        ConfigControlCell.HostedControl = cntrl1;
                                        // Hovering over a variable node shows its ConfigTag.
                                        oConfigNode.Tooltip = CV.ConfigTag;
                                        // In user mode the node's Tag becomes the label instead of
                                        // the ConfigVariable. The click handler, Edit, Delete and
                                        // the drop handler then no longer see the node as a
                                        // variable, so editing is effectively off.
                                        if (bUserMode)
                                        {
                                            this.Controls.Add(cntrl1);
                                            ConfigControlCell.HostedControl = cntrl1;
                                            oConfigNode.Cells.Add(ConfigControlLabelCell);
                                            ConfigControlLabel.SendToBack();
                                            oConfigNode.Tag = ConfigControlLabel;

                                        }
                                        else
                                        {
                                            oConfigNode.Cells.Add(ConfigNameCell);
                                        }
                                        // The control cell is always the last cell, after either
                                        // the name cell or the label cell.
                                        oConfigNode.Cells.Add(ConfigControlCell);
                                        oGroupNode.Nodes.Add(oConfigNode);
                                    }
                                }                            
                            }
                        }
      
                        // The first group built becomes the single root. Every later group is hung
                        // under the node whose TestNode Tag matches its GroupTag.
                        if (AdvTreeConfigNodes.Nodes.Count == 0)
                        {
                            AdvTreeConfigNodes.Nodes.Add(oGroupNode);
                        }
                        else
                        {
                            Node oNode = GetTreeNodeByTag(AdvTreeConfigNodes.Nodes, oTestNode.GroupTag);
                            oNode.Nodes.Add(oGroupNode);
                        }
                        oGroupNode.ExpandAll();
                    }
                }  
            }
            catch (Exception ex)
            {
                // Any exception stops the rebuild and is logged. Nodes already added stay in the
                // tree.
                DebugConsole.FWDebug.PrintLine("Error in updating test tree.");
            }
            finally
            {
                this.Visible = true;
            }
        }

        /// <summary>
        /// Turns the Label stored in the sender's Tag back to black. A sender whose Tag is not a
        /// Label throws inside the try, and the error is ignored.
        /// </summary>
        private void oControl_LostFocus(object sender, EventArgs e)
        {

            try
            {
                ((Label)((Control)sender).Tag).ForeColor = System.Drawing.Color.Black;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Turns the Label stored in the sender's Tag white. Cast failures are ignored.
        /// </summary>
        private void oControl_GotFocus(object sender, EventArgs e)
        {
    
            try
            {
                ((Label)((Control)sender).Tag).ForeColor = System.Drawing.Color.White;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Turns the sender itself, which must be a Label, black. Other senders are ignored through
        /// the swallowed exception.
        /// </summary>
        private void LLbl_LostFocus(object sender, EventArgs e)
        {

            try
            {
                ((Label)sender).ForeColor = System.Drawing.Color.Black;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Turns the sender Label white. Cast failures are ignored.
        /// </summary>
        private void LLbl_GotFocus(object sender, EventArgs e)
        {

            try
            {
                ((Label)sender).ForeColor = System.Drawing.Color.White;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Applies a drag-and-drop in the tree to lConfigVar. It acts only when the old and new
        /// parents both exist and carry tags. The casts below decide between three cases: the
        /// variable was dropped on a group, on a variable of another group, or on a variable of the
        /// same group.
        /// </summary>
        void AdvTreeConfigNodes_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            if (e != null)
            {
                if (e.OldParentNode != null)
                {
                    if (e.NewParentNode != null)
                    {
                        if (e.NewParentNode.Tag != null && e.OldParentNode.Tag != null)
                        {
                            if (lConfigVar != null)
                            {
                                ConfigVariable oDroppedConfig = null;
                                ConfigVariable oNewParentConfig = null;
                                TestListObj.TestNode oDestNode = null;

                                try
                                {
                                    if (lConfigVar.lConfigList != null)
                                    {
                                            // If the dragged node does not hold a ConfigVariable,
                                            // this cast throws and the outer catch leaves all
                                            // three locals null, so nothing changes.
                                            oDroppedConfig = (ConfigVariable)e.Node.Tag;
                                            try
                                            {
                                                // This succeeds when the drop target is a variable
                                                // node. For a group node it throws and leaves
                                                // oNewParentConfig null, and then the TestNode cast
                                                // below succeeds instead. For a variable target that
                                                // second cast throws, so only one of the two ends up
                                                // set.
                                                oNewParentConfig = (ConfigVariable)e.NewParentNode.Tag;
                                            }
                                            catch(Exception ex1)
                                            {                                            
                                            }
                                            oDestNode = (TestListObj.TestNode)e.NewParentNode.Tag;
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                // Dropped on a group: the variable takes the group's Tag and moves
                                // to the end of the list. For example, [A,B,C] with B dropped on
                                // group G gives [A,C,B], and B.ConfigTestTag becomes G's Tag.
                                if(oDestNode != null)
                                {
                                    //if dropping Config node in test node
                                    if(oDestNode.GetType() == typeof(TestListObj.TestNode))
                                    {
                                        //assign tag of test node to dropped config node
                                        oDroppedConfig.ConfigTestTag = oDestNode.Tag;
                                        if (lConfigVar.lConfigList != null)
                                        {
                                            if(lConfigVar.lConfigList.Contains(oDroppedConfig))
                                            {
                                                lConfigVar.lConfigList.Remove(oDroppedConfig);
                                            }
                                            // Both branches append, so a variable moved to a group
                                            // always ends up last in the list.
                                            if (lConfigVar.lConfigList.Count != 0)
                                            {
                                                lConfigVar.lConfigList.Add(oDroppedConfig);
                                            }
                                            else
                                            {
                                                lConfigVar.lConfigList.Add(oDroppedConfig);
                                            }
                                        }

                                    }
                                }
                                else if (oDroppedConfig == null || oNewParentConfig == null)
                                {
                                    // Nothing is moved when either node does not carry a ConfigVariable.
                                }
                                else if (oDroppedConfig.ConfigTestTag != oNewParentConfig.ConfigTestTag)
                                {
                                    // Dropped on a variable of another group: the variable only
                                    // takes that group's tag. Its list position is unchanged, so
                                    // it shows among its new siblings in its old list order.
                                    oDroppedConfig.ConfigTestTag = ((ConfigVariable)e.NewParentNode.Tag).ConfigTestTag;
                                }
                                else //if both nodes belong to the same tests group, just reorder
                                {
                                    // Same group: remove, then insert at the target's index, so
                                    // the dropped variable lands just before the target. [A,B,C]
                                    // with C dropped on A gives [A,B], then index 0, then [C,A,B].
                                    // A dropped on C gives [B,C], then index 1, then [B,A,C].
                                    try
                                    {
                                        lConfigVar.lConfigList.Remove(oDroppedConfig);
                                        int iPosdestination = lConfigVar.lConfigList.IndexOf(oNewParentConfig);
                                        lConfigVar.lConfigList.Insert(iPosdestination, oDroppedConfig);
                                        oDroppedConfig.ConfigTestTag = ((ConfigVariable)e.NewParentNode.Tag).ConfigTestTag;
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                            // BeginInvoke queues the rebuild on the UI thread to run after this
                            // handler returns, so the tree is not cleared while it is still
                            // raising the drop event.
                            this.BeginInvoke((MethodInvoker)delegate() { this.InitializeConfigTree(); });
                        }
                    }
                }
            }
        }

        public void DefaultControls()
        {
        }

        /// <summary>
        /// Depth-first search for the first node whose Tag is a TestNode with a matching Tag
        /// string. Nodes carrying other tags are skipped together with their children. Returns null
        /// for a null collection or when nothing matches. Every node visited needs a non-null Tag
        /// for the type check.
        /// </summary>
        public Node GetTreeNodeByTag(NodeCollection NodesCollection, string TagName)
        {
            Node foundNode = null;
            if (NodesCollection == null)
            {
                return null;
            }
            for (int i = 0; i < NodesCollection.Count; i++)
            {
                if (NodesCollection[i].Tag.GetType() != typeof(TestListObj.TestNode))
                {
                    continue;
                }
                if (((TestListObj.TestNode)NodesCollection[i].Tag).Tag == TagName)
                {
                    foundNode = NodesCollection[i];
                    return foundNode;
                }
                else
                {
                    foundNode = GetTreeNodeByTag(NodesCollection[i].Nodes, TagName);
                    if (foundNode != null)
                        return foundNode;
                }
            }
            return foundNode;
        }

        /// <summary>
        /// Enables buttons by what the selected node holds. A group enables Add. A variable enables
        /// Edit and Delete. No selection, or a user-mode label tag, leaves all three disabled.
        /// </summary>
        private void AdvTreeConfigNodes_Click(object sender, EventArgs e)
        {
            btnAddConfig.Enabled = false;
            btnEdit.Enabled = false;
            btnDelete.Enabled = false;
            if(AdvTreeConfigNodes.SelectedNode != null)
            {
                if (AdvTreeConfigNodes.SelectedNode.Tag.GetType() == typeof(TestListObj.TestNode))
                {
                    btnAddConfig.Enabled = true;
                }
                if (AdvTreeConfigNodes.SelectedNode.Tag.GetType() == typeof(ConfigVariable))
                {
                    btnEdit.Enabled = true;
                    btnDelete.Enabled = true;
                }
            }            
        }

        /// <summary>
        /// Needs a selected group node. The new variable is bound to that group through its Tag.
        /// </summary>
        private void btnAddConfig_Click(object sender, EventArgs e)
        {
            if (AdvTreeConfigNodes.Nodes.Count == 0)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedIndex == -1)
            {
                return;
            }
            if(AdvTreeConfigNodes.SelectedNode == null)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedNode.Tag.GetType() != typeof(TestListObj.TestNode))
            {
                return;
            }
            string sNodeTag = ((TestListObj.TestNode)AdvTreeConfigNodes.SelectedNode.Tag).Tag;

            // oVar starts null, so a fresh ConfigVariable bound to the selected group is created
            // before the dialog opens.
            ConfigVariable oVar = null;

            // The list is recreated when missing, because LoadTemplate's "as" cast can leave it
            // null.
            if (lConfigVar == null)
            {
                lConfigVar = new ConfigVarList();
            }
            if (lConfigVar.lConfigList == null)
            {
                lConfigVar.lConfigList = new List<ConfigVariable>();
            }

            DlgConfigVar dlg = new DlgConfigVar();
            bool bIsNew = false;
            if (oVar == null)
            {
                bIsNew = true;
                oVar = new ConfigVariable();
                oVar.ConfigTestTag = sNodeTag;
            }
            else
            {
                dlg.DownloadInfoFromVar(oVar);
            }

            // Only OK copies the dialog's values into the variable, appends it and rebuilds.
            // Cancel leaves the list unchanged.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                dlg.UploadInfoToVar(oVar);
                if (bIsNew)
                {
                    lConfigVar.lConfigList.Add(oVar);
                }
                InitializeConfigTree();
            }
        }

        /// <summary>
        /// Edits the selected variable. It first looks in the list for an entry with the same
        /// ConfigTag and edits that object if found, the first match winning. Otherwise it edits
        /// the object held by the node.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (AdvTreeConfigNodes.Nodes.Count == 0)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedNode == null)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedNode.Tag.GetType() != typeof(ConfigVariable))
            {
                return;
            }
            ConfigVariable oVar = (ConfigVariable)AdvTreeConfigNodes.SelectedNode.Tag;
            if (lConfigVar == null)
            {
                lConfigVar = new ConfigVarList();
            }
            if (lConfigVar.lConfigList == null)
            {
                lConfigVar.lConfigList = new List<ConfigVariable>();
            }
            foreach (var lvar in lConfigVar.lConfigList)
            {
                if (lvar.ConfigTag == oVar.ConfigTag)
                {
                    oVar = lvar;
                    break;
                }
            }
            DlgConfigVar dlg = new DlgConfigVar();
            dlg.IsEdit = true;

            dlg.DownloadInfoFromVar(oVar);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                dlg.UploadInfoToVar(oVar);
                InitializeConfigTree();
            }
        }

        /// <summary>
        /// Removes the selected variable from the list and its framework property keyed by
        /// ConfigTag, then removes only its node without rebuilding. Nothing is written to disk
        /// until SavePanel.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (AdvTreeConfigNodes.Nodes.Count == 0)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedNode == null)
            {
                return;
            }
            if (AdvTreeConfigNodes.SelectedNode.Tag.GetType() != typeof(ConfigVariable))
            {
                return;
            }
            if (lConfigVar != null)
            {
                if (lConfigVar.lConfigList != null)
                {
                    lConfigVar.lConfigList.Remove((ConfigVariable)AdvTreeConfigNodes.SelectedNode.Tag);
                    FWAppObj.FWHost.PropertyBag.RemoveProperty(((ConfigVariable)AdvTreeConfigNodes.SelectedNode.Tag).ConfigTag);
                    // Variable nodes are only ever added under group nodes, so Parent is set here.
                    AdvTreeConfigNodes.SelectedNode.Parent.Nodes.Remove(AdvTreeConfigNodes.SelectedNode);
                    btnEdit.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Prunes and writes the list to UserConfigVar.xml.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }

        /// <summary>
        /// Shows every editing button and restores the Refresh caption. The new mode applies to the
        /// tree at its next rebuild.
        /// </summary>
        public override void DoDeveloperMode()
        {
            btnEdit.Visible = true;
            btnSave.Visible = true;
            btnDelete.Visible = true;
            btnAddConfig.Visible = true;
            btnRefresh.Visible = true;
            btnRefresh.Text = "Refresh";
            bUserMode = false;
            base.DoDeveloperMode();
        }
        /// <summary>
        /// Hides the editing buttons and turns Refresh into "Set Default", which btnRefresh_Click
        /// sends to DefaultPanel. The tree keeps its current layout until it is next rebuilt.
        /// </summary>
        public override void DoUserMode()
        {
            btnEdit.Visible = false;
            btnSave.Visible = false;
            btnDelete.Visible = false;
            btnAddConfig.Visible = false; 
            btnRefresh.Visible = false;
            btnRefresh.Text = "Set Default";
            btnRefresh.Visible = true;
            bUserMode = true;
            base.DoUserMode();
        }

        /// <summary>
        /// The file is read when either the plain file or the ".BRIVATRACrypt" file exists. If
        /// neither exists, lConfigVar keeps its current contents. A deserialized object that is not
        /// a ConfigVarList leaves lConfigVar null.
        /// </summary>
        private void LoadTemplate()
        {
            string strFileFullPath = FWAppObj.GetAppConfigPath() + @"\" + "UserConfigVar.xml";
            // Loading goes ahead if either the plain file or the ".BRIVATRACrypt" file exists. The
            // base path is passed in both cases and XmlEncription picks the file.
            if (System.IO.File.Exists(strFileFullPath) || System.IO.File.Exists(strFileFullPath + ".BRIVATRACrypt") )
            {
                XmlEncription sxEn = new XmlEncription();
                lConfigVar =
                    sxEn.DeSerialize((FWAppObj.GetAppConfigPath() +
                                      "\\" + "UserConfigVar.xml"), typeof (ConfigVarList)) as ConfigVarList;

            }
            InitializeConfigTree();
            this.AdvTreeConfigNodes.ExpandAll();
        }
        /// <summary>
        /// Drops every variable whose ConfigTestTag matches no group Tag from the test tree, then
        /// serializes the list. With groups {g1,g2} and variables A(g1) and B(gX), only A is saved.
        /// Candidates are collected first and removed afterwards, so the indexes in the scan stay
        /// valid.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription sxEn = new XmlEncription();
            if (lConfigVar != null)
            {
                if (lConfigVar.lConfigList != null)
                {
                    List<ConfigVariable> NodesToRemove = new List<ConfigVariable>();
                    for (int j = 0; j < lConfigVar.lConfigList.Count; j++)
                    {
                        try
                        {
                            // The group list is fetched again for each variable. If that throws,
                            // for example with no test tree, the variable is kept.
                            List<TestListObj.TestNode> lTestNode = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);
                            bool bIsConfigNode = false;
                            for (int i = 0; i < lTestNode.Count; i++)
                            {
                                if (lTestNode[i].Tag == lConfigVar.lConfigList[j].ConfigTestTag)
                                {
                                    bIsConfigNode = true;
                                    break;
                                }
                            }
                            if (bIsConfigNode == false)
                            {
                                NodesToRemove.Add(lConfigVar.lConfigList[j]);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    for (int i = 0; i < NodesToRemove.Count; i++)
                    {
                        lConfigVar.lConfigList.Remove(NodesToRemove[i]);
                    }
                }
            }
            sxEn.Serialize(lConfigVar, FWAppObj.GetAppConfigPath() + @"\" + "UserConfigVar.xml");
        }

        /// <summary>
        /// In user mode it applies the default values. In developer mode it rebuilds the tree from
        /// the list in memory without reloading the file.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (bUserMode)
            {
                DefaultPanel();
                return;
            }
            InitializeConfigTree();
        }

        /// <summary>
        /// Writes each variable's ConfigDefaultChoice to the framework property named by its
        /// ConfigTag. An exception stops the loop, and values already written stay. The controls
        /// shown are not rebuilt.
        /// </summary>
        private void DefaultPanel()
        {
            try
            {
                for (int i = 0; i < lConfigVar.lConfigList.Count; i++)
                {

                    FWAppObj.SetProperty(lConfigVar.lConfigList[i].ConfigTag, lConfigVar.lConfigList[i].ConfigDefaultChoice);
                }
            }
            catch (Exception ex)
            {

            }
        }
        private void ConfigVarPanel_DragDrop(object sender, DragEventArgs e)
        {
            int i = 0;
            i = 1;
        }
        private void ConfigVarPanel_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The tree always fills the height minus 30. In the Right framework style it takes the
        /// width minus 180, the buttons sit 10 pixels to its right, and the height becomes the
        /// panel's minus 60. At 1056 by 249, that is width 876, buttons at x 907 and height 189.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AdvTreeConfigNodes.Height = this.Height - 30;
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.Right)
                {
                    AdvTreeConfigNodes.Width = this.Width - 180;
                    btnRefresh.Location = new System.Drawing.Point(AdvTreeConfigNodes.Location.X + AdvTreeConfigNodes.Width + 10, btnRefresh.Location.Y);
                    btnAddConfig.Location = new System.Drawing.Point(AdvTreeConfigNodes.Location.X + AdvTreeConfigNodes.Width + 10, btnAddConfig.Location.Y);
                    btnDelete.Location = new System.Drawing.Point(AdvTreeConfigNodes.Location.X + AdvTreeConfigNodes.Width + 10, btnDelete.Location.Y);
                    btnEdit.Location = new System.Drawing.Point(AdvTreeConfigNodes.Location.X + AdvTreeConfigNodes.Width + 10, btnEdit.Location.Y);
                    btnSave.Location = new System.Drawing.Point(AdvTreeConfigNodes.Location.X + AdvTreeConfigNodes.Width + 10, btnSave.Location.Y);
                    AdvTreeConfigNodes.Height = this.Height - 60;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// In the Right style, turns the Control stored in the selected cell's Tag white. Cells
        /// without such a Tag throw and are ignored.
        /// </summary>
        private void AdvTreeConfigNodes_CellSelected(object sender, AdvTreeCellEventArgs e)
        {
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.Right)
                {
                    ((Control)(e.Cell.Tag)).ForeColor = System.Drawing.Color.White;
                }
            }
            catch (Exception ex)
            {
            }
        }


        private void AdvTreeConfigNodes_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {

            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        private void AdvTreeConfigNodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Turns the Control stored in the cell's Tag black in any style. Cast failures are
        /// ignored.
        /// </summary>
        private void AdvTreeConfigNodes_CellUnselected(object sender, AdvTreeCellEventArgs e)
        {
            try
            {
                ((Control)(e.Cell.Tag)).ForeColor = System.Drawing.Color.Black;
            }
            catch (Exception ex)
            {
            }
        }


    }
}
