/*
 * Shows the shared test tree as a checkbox tree view, lets a developer add, edit, delete, reorder,
 * move and duplicate test and group nodes, and marks each test with an icon built from its stored
 * results. LoadTree deserializes the model into FWAppObj.TestTree, and UpdateTestTree clears and
 * rebuilds the view from it through AddTreeNode, then paints icons with UpdateResultToTreeNode.
 * Each TreeNode.Tag holds the model TestNode object itself, so handlers go from the view to the
 * model by reference. Each edit handler changes the model first and then calls UpdateTestTree to
 * rebuild the view. Check marks flow back into TestSelected through AfterCheck and
 * UpdateProperties, while the bAddNode and UpdateUI flags shape how check events behave during a
 * rebuild or refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AppFrameWork.ReportModuleObj;
using AppFrameWork.ConnectionDiagramPanelObj;
using AppFrameWork.ReportModuleObj.Beta_Impl_Files;


namespace AppFrameWork.TestListObj
{
    public partial class StdPanelTestSelection : BaseBRIVATRAPanel, IAppPanel
    {
        /// <summary>
        /// Win32 nBar selectors: 0 picks the horizontal scroll bar and 1 the vertical one in
        /// GetScrollPos and SetScrollPos.
        /// </summary>
        private const int SB_HORZ = 0x0;
        private const int SB_VERT = 0x1;

        /// <summary>
        /// Used as the root node's display name in InitializeTestTree and as a folder name in the
        /// path built by IAppPanel.UpdateUI; SetModuleName replaces it.
        /// </summary>
        private string ModuleName = "Display Port Test";
        /// <summary>
        /// One tooltip shared by all right-clicks; NodeMouseClick overwrites its text with the
        /// clicked test's tag.
        /// </summary>
        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Set only by DoUserMode; OnResize reads it to give the tree the width the hidden button
        /// column would have used.
        /// </summary>
        private bool bUserMode = false;
        /// <summary>
        /// Working set of tags already taken while a group is duplicated: MyMenuItemDuplicate_Click
        /// fills it with every existing tag, DuplicateTestNodes checks and extends it, and it is
        /// cleared after the copy is added.
        /// </summary>
        List<string> DuplicationNodeCheckList = new List<string>();

        #region User32.dll
        /// <summary>
        /// Returns the current thumb position of the chosen scroll bar of a window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);

        /// <summary>
        /// Sets the thumb position of the chosen scroll bar; bRedraw true repaints the bar at once.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos,
            bool bRedraw);

        #endregion

        /// <summary>
        /// Returns horizontal position in X and vertical in Y, so SetTreeViewScrollPos can put back
        /// the same pair after a rebuild.
        /// </summary>
        private Point GetTreeViewScrollPos(TreeView treeView)
        {
            // A view without a window has not scrolled; reading Handle would create its window
            // before the panel's, and Mono then never shows it once it is hidden and shown again.
            if (!treeView.IsHandleCreated)
                return Point.Empty;
            return new Point(GetScrollPos(treeView.Handle, SB_HORZ), GetScrollPos(treeView.Handle, SB_VERT));
        }

        /// <summary>
        /// Counterpart of GetTreeViewScrollPos; reading Handle creates the window if none exists,
        /// and UpdateTestTree wraps this call in a try that ignores failures.
        /// </summary>
        private void SetTreeViewScrollPos(TreeView treeView, Point scrollPosition)
        {
            SetScrollPos(treeView.Handle, SB_HORZ, scrollPosition.X, true);
            SetScrollPos(treeView.Handle, SB_VERT, scrollPosition.Y, true);
        }

        /// <summary>
        /// Decides whether the current user may change oNode: outside developer mode the answer is
        /// always false; a developer whose hash key equals SuperDeveloperID may change any node;
        /// any other developer may change every node except one locked at LockState.SuperDeveloper.
        /// oNode is only read in that last case.
        /// </summary>
        private bool IsNodePrecedanceHigher(TestNode oNode)
        {
            if (GetMode() == AppMode.Developer)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    return true;
                }
                else
                {
                    if (oNode.LockState == LockState.SuperDeveloper)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
                return false;

        }



		/// <summary>
		/// Thin wrapper over FWAppObj.TestTree, so this panel and every other reader of
		/// FWAppObj.TestTree see one model; assigning here replaces it for all of them.
		/// </summary>
		public TestTree AllTestTree
        {
            get
            {
                return FWAppObj.TestTree;
            }

            set
            {
                FWAppObj.TestTree = value;
            }
        }

        public void SetModuleName(string strName)
        {
            ModuleName = strName;
        }


        public StdPanelTestSelection()
        {
            InitializeComponent();
            // Constructing the panel sets the shared tree to null, so any model loaded earlier is
            // dropped until Initiaize loads TestTree.xml again.
            if (AllTestTree != null)
            {
                AllTestTree = null;
            }



            // Identity values that the framework uses to recognise and label this panel.
            AppPanelType = PanelType.TEST_SELECTION;
            HostRef = null;
            DisplayName = "Select Tests";
            PanelName = "SELECT";
           
        }

        /// <summary>
        /// Lays out the tree and the button column only once FWAppObj.FWHost exists. Dock style:
        /// tree is 85% of the height; with buttons shown its width is panel width minus 80 minus a
        /// button width, never under 200. Example: panel 1064 wide, buttons 142 wide gives a tree
        /// 842 wide, and with the tree at X 19 the buttons move to X 842 + 19 + 20 = 881. Other
        /// styles shrink buttons to 95 wide, put them 150 px from the right edge and size the tree
        /// to 90% height and width minus 230.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (FWAppObj.FWHost != null)
            {
                // btnLoad and the include-panel checkbox are not in this list, so resizing never
                // moves them sideways.
                List<Button> buttonlist = new List<Button>() {btnAddGroup,btnAddTest,btnEditTest, btnRemoveTest, btnSave, btnMoveUp,btnMoveDown };

                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    TestListTreeView.Scrollable = true;
					int iXmove = 50;
                    // The 0.85 factor leaves the bottom strip free for the checkbox and
                    // UserRunMode, which are pinned near the bottom edge below.
                    TestListTreeView.Height = (int)(0.85 * this.Height);
                    if(bUserMode)
                    {
                            TestListTreeView.Width = this.Size.Width-50;
                    }
                    else
                    {
                        // Reserves 80 px of margin plus one button width to the right of the tree
                        // for the button column.
                        TestListTreeView.Width = this.Size.Width-80 - btnAddTest.Width;
                        if(TestListTreeView.Width < 200)
                        {
                            TestListTreeView.Width = 200;
                        }

                        // Only placed when buttons are shown; 50 px above the bottom keeps it
                        // under the 85%-high tree.
                        checkBoxIncludePanel.Location = new Point(5, this.Height - 50);

                    }

					// Buttons keep their own Y and line up 20 px right of the tree's right edge,
					// so the column follows the tree width computed above.
					for (int i = 0; i < buttonlist.Count; i++)
					{
						buttonlist[i].Location = new System.Drawing.Point(TestListTreeView.Width + TestListTreeView.Location.X + 20, buttonlist[i].Location.Y);
					}
                }
                else
                {
                    // Each button gets a fixed 95 px width and the same X, forming one column 150
                    // px in from the right edge.
                    for (int i = 0; i < buttonlist.Count; i++)
                    {
                        buttonlist[i].Size = new Size(95, buttonlist[i].Height);
                        buttonlist[i].Location = new Point(this.Width - 150, buttonlist[i].Location.Y);
                    }

                    TestListTreeView.Height = (int)(0.9 * this.Height);
                    TestListTreeView.Width = this.Size.Width-230;
                }
            }

            // Runs even when FWHost is null, keeping the checkbox 20 px above the bottom at its
            // designer X.
            UserRunMode.Location = new System.Drawing.Point(UserRunMode.Location.X, this.Height - 20);

        }

        /// <summary>
        /// Hides every editing button, the hidden Load button and the force-user checkbox, and sets
        /// bUserMode so later OnResize calls give the tree the full width minus 50 px.
        /// </summary>
        public override void DoUserMode()
        {
            bUserMode = true;
            btnAddGroup.Visible = false;
            btnAddTest.Visible = false;
            btnEditTest.Visible = false;
            btnLoad.Visible = false;
            btnRemoveTest.Visible = false;
            btnSave.Visible = false;
            UserRunMode.Visible = false;
            btnMoveDown.Visible = false;
            btnMoveUp.Visible = false;
            base.DoUserMode();
        }

        /// <summary>
        /// Copies the image into a new Bitmap and clones the rectangle with the same pixel format;
        /// a rectangle reaching past the bitmap makes Clone throw.
        /// </summary>
        private static Image CropImage(Image image, Rectangle area)
        {
            Bitmap bmp = new Bitmap(image);
            Bitmap cropBmp = bmp.Clone(area, bmp.PixelFormat);

            return cropBmp;
        }

        #region Menu TestTree Management

        /// <summary>
        /// Builds a root group node whose GroupName and Tag are "ROOT" and whose display name is
        /// ModuleName, and adds it as the first node of the shared tree.
        /// </summary>
        private void InitializeTestTree()
        {
            // Now we need to create a Root for the test.
            TestNode oReportNode = new TestNode();

            oReportNode.GroupName = "ROOT";
            oReportNode.TestNodeName = ModuleName;
            oReportNode.Tag = "ROOT";
            oReportNode.IsGroup = true;

            AllTestTree.AddNodeToTree(oReportNode);
        }

        /// <summary>
        /// Loads the model from TestTree.xml in the app config folder, the same path SavePanel
        /// writes.
        /// </summary>
        public void LoadTemplate()
        {
            LoadTree(FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
        }

        /// <summary>
        /// Cuts the resource strip into 17 px wide icons whose index order is what
        /// UpdateResultToTreeNode relies on, installs them as the tree's image list, runs the base
        /// initialisation, then loads and shows the saved tree. Any exception makes it return
        /// false.
        /// </summary>
        public bool Initiaize(Host host)
        {
            try
            {
                List<Image> ImageList = new List<Image>();
                Image image = Properties.Resources.TestStatsImageList;
                // Slice i covers X from i * 17 to i * 17 + 16; for example the fourth icon (i = 3)
                // starts at X 51.
                int piWidth = 17;
                for (int i = 0; i < 7; i++)
                {
                    Image img = CropImage(image, new Rectangle(i * piWidth, 0,
                               piWidth, image.Height));
                    ImageList.Add(img);
                }

                // Add the 8th image
                try
                {
                    // The eighth slice has its own try, so a strip only seven slices wide still
                    // yields seven icons instead of failing the whole method.
                    Image img = CropImage(image, new Rectangle(7 * piWidth, 0,
                               piWidth, image.Height));
                    ImageList.Add(img);
                }
                catch (Exception)
                {

                }

                // Slices are as tall as the strip; the list draws them at 17 by 15 with 32-bit
                // colour.
                TestListTreeView.ImageList = new ImageList();
                TestListTreeView.ImageList.ImageSize = new Size(17, 15);
                TestListTreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;
                TestListTreeView.ImageList.Images.AddRange(ImageList.ToArray());

                // Adds a second BeforeCheck handler next to the designer's
                // TestListTreeView_BeforeCheck; processaAntesCheck has an empty body.
                TestListTreeView.BeforeCheck += new TreeViewCancelEventHandler(processaAntesCheck);

                // Base initialisation runs before loading so the host and FWAppObj paths are in
                // place when LoadTemplate builds the config path.
                base.Initiaize(host);

                // Load the default Template
                LoadTemplate();
                // Rebuilds the view even when no file existed, which shows whatever tree FWAppObj
                // holds or creates an empty one.
                UpdateTestTree(true);
                

            }
            catch (Exception)
            {
                return false;
            }

            return true;


        }


        #endregion


        /// <summary>
        /// Copies check marks back into the model, visiting only the top-level tree nodes; deeper
        /// nodes get their TestSelected through AfterCheck. Any exception returns false.
        /// </summary>
        bool IAppPanel.UpdateProperties()
        {
            bool b = true;

			try
			{
				// Each view node's Tag is looked up in the model by reference, so a node no longer
				// in the model yields null and is skipped.
				foreach (TreeNode node in TestListTreeView.Nodes)
				{
					TestNode tn = AllTestTree.GetNode(AllTestTree.Node, (TestNode)node.Tag);
					if(tn!=null)
                    {
						tn.TestSelected = node.Checked;

					}
				}
			}
			catch (Exception)
			{
				b = false;
			}

            return b;
        }


        /// <summary>
        /// Held by AfterCheck; the C# lock is re-entrant, so the nested AfterCheck events raised by
        /// CheckTreeViewNode on the same thread do not block.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// True only while IAppPanel.UpdateUI runs; AfterCheck then records the check but does not
        /// push it down to child nodes.
        /// </summary>
        bool UpdateUI = false;
       
        /// <summary>
        /// While true, IAppPanel.UpdateUI returns true at once and neither reloads results nor
        /// rebuilds the view.
        /// </summary>
        public bool FreezeUI
        {
            get
            {
                return mFreezeUI;
            }
            set
            {
                mFreezeUI = value;
            }
        }
        bool mFreezeUI = false;


        /// <summary>
        /// Reloads normal and stress results from their XML files, then rebuilds the view on the
        /// control's thread; Invoke is used when called from another thread, and because Invoke
        /// waits, the UpdateUI flag covers the whole rebuild.
        /// </summary>
        bool IAppPanel.UpdateUI()
        {
            if(FreezeUI)
            {
                return true;
            }

            bool bRet = true;

            // Raised before any check marks are reapplied so AfterCheck does not cascade during
            // the refresh.
            UpdateUI = true;
            

            try
            {
                string strPath = FWAppObj.GetAppPath() + @"\" + ModuleName + @"\" + @"TestTree.xml";
                if(File.Exists(strPath))
                {
                }
                // Results must be loaded before the rebuild because UpdateResultToTreeNode reads
                // them to choose icons.
                ResultReport.LoadResultsFromXML();
                ResultReport.LoadStressResultsFromXML();
                

                if (this.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        RebuildTreeInUpdate();
                    });
                }
                else
                {
                    RebuildTreeInUpdate();
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Cleared in finally so a failed reload or rebuild does not leave AfterCheck
                // cascades switched off.
                UpdateUI = false;
            }

            return bRet;
        }


        /// <summary>
        /// Brackets the rebuild with BeginUpdate and EndUpdate so the view is not repainted node by
        /// node; finally ensures EndUpdate runs even if UpdateTestTree throws, or the view would
        /// stay frozen.
        /// </summary>
        private void RebuildTreeInUpdate()
        {
            TestListTreeView.BeginUpdate();
            try
            {
                UpdateTestTree(true);
            }
            finally
            {
                TestListTreeView.EndUpdate();
            }
        }

        /// <summary>
        /// Depth-first search by reference through ListTreeNode; the root itself counts as inside.
        /// Example: A holds B, B holds C, so IsNodeInSubtree(A, C) is true and IsNodeInSubtree(C,
        /// A) is false. The context menu uses it to keep a group from being moved into itself or
        /// its descendants.
        /// </summary>
        private bool IsNodeInSubtree(TestNode oRoot, TestNode oNode)
        {
            if (oRoot == null)
            {
                return false;
            }
            if (oRoot == oNode)
            {
                return true;
            }
            if (oRoot.ListTreeNode != null)
            {
                foreach (TestNode oChild in oRoot.ListTreeNode)
                {
                    if (IsNodeInSubtree(oChild, oNode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only in dock style, and only changes the text colour to black or dark grey; input stays
        /// enabled. Exceptions, such as a missing host, are swallowed.
        /// </summary>
        public void EnableUI(bool bEnable)
        {
            try
            {
                if (FWAppObj.FWHost.FrameworkStyle == FrameworkStyle.DockStyle)
                {
                    if (bEnable)
                    {
                        TestListTreeView.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        TestListTreeView.ForeColor = System.Drawing.Color.DarkGray;
                    }

                }
          
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Adds one test after a dialog. The dialog mode is "User" unless in developer mode, where
        /// it is "SuperDeveloper" for the matching hash key and "Developer" otherwise. A selected
        /// group is handed to the dialog as the preset group. On OK the new tag is checked against
        /// the whole tree before AddNodeToTree.
        /// </summary>
        private void btnAddTest_Click(object sender, EventArgs e)
        {
            // Check test group first
            List<TestNode> lGroup = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);
            // Only a null group list stops the add; an empty list passes.
            if (lGroup == null)
            {
                MessageBox.Show("Error: You must add a test group before adding a test.");
                return;
            }

            DlgTestDefinition oDlg = new DlgTestDefinition();
            string strMode = "User";
            if (GetMode() == AppMode.Developer)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    strMode = "SuperDeveloper";
                }
                else
                {
                    strMode = "Developer";
                }  
            }
            // Same mode rule as every dialog in this panel: "User", "Developer" or
            // "SuperDeveloper".
            oDlg.SetMode(strMode);
            oDlg.bEditPress = false;

            // Only a group is passed as oSelectedNode; with a test selected the dialog receives no
            // preset group.
            if (TestListTreeView.SelectedNode != null)
            {
                if (((TestNode)TestListTreeView.SelectedNode.Tag).IsGroup == true)
                {
                    oDlg.oSelectedNode = (TestNode)TestListTreeView.SelectedNode.Tag;
                }
            }

            // Conditions cannot be edited when a test is first created.
            oDlg.PanelTestConditions.Enabled = false;
            
            if (oDlg.ShowDialog() == DialogResult.OK)
            {
                TestNode oNode = new TestNode();
                oDlg.DownloadInfoToTestNode(ref oNode);
                // Tags must be unique across tests and groups; a clash returns before
                // UpdateTestTree, so the view is left as it was.
                if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != null)
                {
                    MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                    return;
                }
                AllTestTree.AddNodeToTree(oNode);
            }

            // Runs after OK or Cancel alike, rebuilding from the model.
            UpdateTestTree();
        }

        /// <summary>
        /// Same flow as btnAddTest_Click for a group: mode string, dialog, unique-tag check,
        /// AddNodeToTree, rebuild.
        /// </summary>
        private void btnAddGroup_Click(object sender, EventArgs e)
        {
            DlgTestGroupDefiniion oDlg = new DlgTestGroupDefiniion();
            string strMode = "User";
            if (GetMode() == AppMode.Developer)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    strMode = "SuperDeveloper";
                }
                else
                {
                    strMode = "Developer";
                }
            }
            oDlg.SetMode(strMode);

            if (oDlg.ShowDialog() == DialogResult.OK)
            {
                TestNode oNode = new TestNode();
                // Marked as a group before the dialog's values are copied in.
                oNode.IsGroup = true;
                oDlg.DownloadInfoToTestNode(ref oNode);
                // A clash with any existing node tag cancels the add and skips the rebuild.
                if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != null)
                {
                    MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                    return;
                }
                
                AllTestTree.AddNodeToTree(oNode);
            }

            UpdateTestTree();
        }

        #region UpdateTestTree
        /// <summary>
        /// Walks the view recursively, reapplies check marks from TestSelected and picks each
        /// test's icon from three flags: untested, pass and fail. Flags only accumulate, so one
        /// failing iteration among passing ones gives the mixed icon. Group nodes keep icon 0.
        /// </summary>
        private void UpdateResultToTreeNode(TreeNodeCollection oTreeNode)
        {
            if (oTreeNode != null)
            {
                foreach (TreeNode oTempNode in oTreeNode)
                {
                    // Every node starts at icon 0, which is what groups and tests that match no
                    // branch below keep.
                    oTempNode.ImageIndex = 0;
                    oTempNode.SelectedImageIndex = 0;
                    bool bFailTest = false;
                    bool bPassTest = false;
                    bool bUntestedTest = false;

                    TestNode oNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)oTempNode.Tag);

                    // A model node that is not found makes the TestSelected read throw and is
                    // ignored here; the IsGroup read below then throws and ends the pass, which
                    // UpdateTestTree catches. Setting Checked raises BeforeCheck, which cancels it
                    // during a running test, and AfterCheck, which marks children too unless the
                    // UpdateUI flag is set. An unselected model never clears an existing check
                    // here.
                    try
                    {
                        if (oNode.TestSelected == true)
                        {
                            oTempNode.Checked = true;
                        }


                    }
                    catch (Exception)
                    {
                        // Do nothing
                    }


                    // Icons are only computed for tests; group nodes are recursed into but never
                    // assessed.
                    if (oNode.IsGroup == false)
                    {
                        // A conditional test is judged over every iteration the condition
                        // container supports for it, each iteration adding to the flags.
                        if (oNode.IsConditional == true)
                        {
							foreach (TestConditionsObj.ConditionIteration condition in FWAppObj.TestConditionContainer.GetSupportedIterationsbyTestNode(oNode))
							{
								// Works on a clone so the "Any" substitution below does not change
								// the container's own iteration.
								TestConditionsObj.ConditionIteration iOriginalIteration = condition.Clone();
		
								foreach (TestConditionsObj.ConditionIteration item in oNode.TestConditions)
								{
									foreach (TestConditionsObj.TestVar itemtestvar in item.lTestVars)
									{
										// If the test stores "Any" for a variable, the cloned
										// iteration takes "Any" for every variable with the same
										// parent, so the lookup matches results saved under "Any".
										// Example: the test has Lane = "Any" and the iteration has
										// Lane = "2"; the clone becomes Lane = "Any".
										if (itemtestvar.Variable == "Any")
										{
											foreach (TestConditionsObj.TestVar iOriginaltestvar in iOriginalIteration.lTestVars)
											{
												if (iOriginaltestvar.ParentVar == itemtestvar.ParentVar)
												{
													iOriginaltestvar.Variable = "Any";
													iOriginaltestvar.Description = "Any";												
												}
											}
										}
									}
								}
								// Result lookup is by test tag plus the adjusted iteration; a
								// missing container counts as untested. InfoOnly counts as pass,
								// and results other than the four named ones set no flag.
								ResultsContainer rc = ResultReport.GetResultContainerByTagAndCondition(oNode.Tag, iOriginalIteration);
								
								if (rc == null)
								{
									bUntestedTest = true;
								}
								else
								{
									if (rc.Result == ResultValue.Untested)
									{
										bUntestedTest = true;
									}
									else if (rc.Result == ResultValue.Fail)
									{
										bFailTest = true;
									}
									else if (rc.Result == ResultValue.Pass)
									{
										bPassTest = true;
									}
									else if (rc.Result == ResultValue.InfoOnly)
									{
										bPassTest = true;
									}
								}
							}

						}
                        else
                        {
                            // Non-conditional tests are looked up by tag alone; here any result
                            // other than Untested, Pass or InfoOnly counts as fail.
                            ResultsContainer rc = ResultReport.GetResultContainerByTag(oNode.Tag);
                            if (rc == null)
                            {
                                bUntestedTest = true;
                            }
                            else
                            {
                                if (rc.Result == ResultValue.Untested)
                                {
                                    bUntestedTest = true;
                                }
                                else if (rc.Result == ResultValue.Pass)
                                {
                                    bPassTest = true;
                                }
                                else if (rc.Result == ResultValue.InfoOnly)
                                {
                                    bPassTest = true;
                                }
                                else
                                {
                                    bFailTest = true;
                                }
                            }
                        }

                        // Icon mapping: pass only is 1, fail only 3, pass and fail 2, untested
                        // only 0, pass and untested 5, fail and untested 6, all three 4. Example:
                        // iterations pass, fail and missing set all flags, giving icon 4. With no
                        // flag set, for a conditional test with no supported iterations, no branch
                        // matches and the icon stays 0.
                        if (bPassTest && !bFailTest && !bUntestedTest)
                        {
                            oTempNode.ImageIndex = 1;
                            oTempNode.SelectedImageIndex = 1;
                        }
                        else if (!bPassTest && !bUntestedTest && bFailTest)
                        {
                            oTempNode.ImageIndex = 3;
                            oTempNode.SelectedImageIndex = 3;
                        }
                        else if (bPassTest && !bUntestedTest && bFailTest)
                        {
                            oTempNode.ImageIndex = 2;
                            oTempNode.SelectedImageIndex = 2;
                        }
                        else if (!bPassTest && bUntestedTest && !bFailTest)
                        {
                            oTempNode.ImageIndex = 0;
                            oTempNode.SelectedImageIndex = 0;
                        }
                        else if (bPassTest && bUntestedTest && !bFailTest)
                        {
                            oTempNode.ImageIndex = 5;
                            oTempNode.SelectedImageIndex = 5;
                        }
                        else if (!bPassTest && bUntestedTest && bFailTest)
                        {
                            oTempNode.ImageIndex = 6;
                            oTempNode.SelectedImageIndex = 6;
                        }
                        else if (bPassTest && bUntestedTest && bFailTest)
                        {
                            oTempNode.ImageIndex = 4;
                            oTempNode.SelectedImageIndex = 4;
                        }

                        // Repaints just this node's rectangle and flushes it at once, so icons
                        // update while the walk continues.
                        TestListTreeView.Invalidate(oTempNode.Bounds);
                        TestListTreeView.Update();
                    }



                    // Recursion reaches children of groups and tests alike.
                    UpdateResultToTreeNode(oTempNode.Nodes);
                }
            }

        }

        /// <summary>
        /// True while AddTreeNode builds nodes so BeforeCheck lets the check marks it applies
        /// through even while a test is running. Each call sets it true before touching Checked, so
        /// a nested call clearing it on return does not affect the parent.
        /// </summary>
        private bool bAddNode = false;
        /// <summary>
        /// Adds oNode and, in model order, its children to the given collection. A hidden node is
        /// skipped with its whole subtree. Checked is set before the children exist, so the
        /// AfterCheck cascade has nothing to reach and each child gets its own TestSelected value.
        /// </summary>
        private void AddTreeNode(TreeNodeCollection oTreeNode, TestNode oNode)
        {
            bAddNode = true;
            if (oNode != null)
            {
                if(oNode.Hide)
                {
                    bAddNode = false;
                    return;
                }
                

                // Display text is the node name; identity comes from Tag, not the text.
                TreeNode oResultTreeNode = oTreeNode.Add(oNode.TestNodeName);
                
                // The TreeNode keeps a reference to the model object; every later lookup,
                // reselection and menu action compares this reference.
                oResultTreeNode.Tag = oNode;

                // Assigning only on a difference avoids raising check events for nodes already in
                // the right state.
                if (oResultTreeNode.Checked != oNode.TestSelected)
                {
                    oResultTreeNode.Checked = oNode.TestSelected;
                }

                oResultTreeNode.ImageIndex = 0;
                oResultTreeNode.SelectedImageIndex = 0;

                // First icon guess by result name: Pass gives 1 and any other stored result gives
                // 3; UpdateResultToTreeNode later replaces it for tests.
                ResultsContainer oResultContainer = ResultReport.GetResultContainerByName(oNode.TestNodeName);
                if (oResultContainer != null)
                {
                    if (oResultContainer.Result == ResultValue.Pass)
                    {
                        oResultTreeNode.ImageIndex = 1;
                        oResultTreeNode.SelectedImageIndex = 1;
                    }
                    else
                    {
                        oResultTreeNode.ImageIndex = 3;
                        oResultTreeNode.SelectedImageIndex = 3;
                    }
                }

                

                if (oNode.ListTreeNode != null)
                {
                    if (oNode.ListTreeNode.Count != 0)
                    {
                        foreach (TestNode oTempNode in oNode.ListTreeNode)
                        {
                            AddTreeNode(oResultTreeNode.Nodes, oTempNode);
                        }
                    }
                }
            }

            bAddNode = false;
        }

        /// <summary>
        /// Top-down pass that sets each child's GroupName and GroupTag from its parent's name and
        /// tag, so renaming or moving a group carries through to its whole subtree. The node passed
        /// in keeps its own group fields.
        /// </summary>
        private void RenameNodeBasedOnTestGroup(TestNode oNode)
        {
            if (oNode == null)
            {
                return;
            }
            if (oNode.ListTreeNode == null)
            {
                return;
            }
            if (oNode.ListTreeNode.Count == 0)
            {
                return;
            }

            foreach (TestNode oTempNode in oNode.ListTreeNode)
            {
                // Assign a group name to every test
                oTempNode.GroupName=oNode.TestNodeName;
                oTempNode.GroupTag= oNode.Tag;

                RenameNodeBasedOnTestGroup(oTempNode);
            }
        }
        /// <summary>
        /// With the default true it rebuilds the whole view from the model: saves the scroll
        /// position, clears and refills the view, rewrites group fields in the model, expands
        /// everything and restores the scroll. With false it only refreshes check marks and icons
        /// on the existing nodes. Every caller in this panel uses true.
        /// </summary>
        public void UpdateTestTree(bool UpdateRestructureTreeNode = true)
        {


            if (UpdateRestructureTreeNode)
            {
                TestNode oCurrentNode=null;
                // Read before Nodes.Clear, which resets scrolling, so the list can be put back
                // where it was.
                Point scrollPosition = GetTreeViewScrollPos(TestListTreeView);
                try
                {
                    // With nothing selected SelectedNode is null and the resulting exception is
                    // ignored.
                    oCurrentNode = TestListTreeView.SelectedNode.Tag as TestNode;
                }
                catch(Exception)
                {
                    ; // Not to do anything
                }
               
                // The view is hidden while cleared and refilled so the rebuild is not painted step
                // by step; it is shown again at the end.
                TestListTreeView.Visible = false;
                TestListTreeView.Nodes.Clear();
                TestListTreeView.CheckBoxes = true;
                TestListTreeView.FullRowSelect = true;

                // Applies the framework's font scaling to this panel and its controls before new
                // nodes are drawn.
                AppFrameWork.ControlObjects.ControlObjectMethodCollections.ResizeFontSize(this);

                // Guarantees a model object exists, so callers never meet a null shared tree after
                // a rebuild.
                if (AllTestTree == null)
                {
                    AllTestTree = new TestTree();
                }

                TestNode oRoot_Node = AllTestTree.Node;
                // A tree with no root stops the rebuild here, leaving the view empty.
                if (oRoot_Node == null)
                {
                    return;
                }

                // A hidden root gives an empty view, but the model below it is still renamed.
                if (!AllTestTree.Node.Hide)
                {
                    AddTreeNode(TestListTreeView.Nodes, AllTestTree.Node);
                }

                // Now we created the initial Test List
                // We need to check through them again and modify the group information base on parent value
                RenameNodeBasedOnTestGroup(AllTestTree.Node);

                if (TestListTreeView.Nodes != null)
                {
                    if (TestListTreeView.Nodes.Count > 0)
                    {
                    }
                }
                // Expanding before restoring scroll gives the list its full height, so the saved
                // vertical position still falls inside the range.
                TestListTreeView.ExpandAll();
                try
                {
                    try
                    {
                        // Failure to restore the scroll position is ignored; the rebuilt tree
                        // stays usable at the top.
                        SetTreeViewScrollPos(TestListTreeView, scrollPosition);


                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                }
                
            }

            // Any failure while painting icons is ignored so the view is still shown below.
            try
            {
                UpdateResultToTreeNode(TestListTreeView.Nodes);
            }
            catch(Exception)
            {
                // nothing to do
            }
            TestListTreeView.Visible = true;


        }

        #endregion
        #region SaveTreeToXML
        /// <summary>
        /// Stamps the app and license names on the model and serializes the whole tree through
        /// XmlEncription to TestTree.xml in the config folder, the file LoadTemplate and btnLoad
        /// read.
        /// </summary>
        public override void SavePanel()
        {
            XmlEncription oSerializer = new XmlEncription();
            AllTestTree.AppName = FWAppObj.GetAppName();
            AllTestTree.AppLicenseName = FWAppObj.GetAppLicenseName();
            // Reachable from the Save button and as the framework override; LoadTree also calls it
            // after tags are filled in.
            oSerializer.Serialize(AllTestTree, FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            SavePanel();
        }
        #endregion

        #region LoadTreeFromXML
        /// <summary>
        /// Loads when either the plain file or its encrypted sibling with the extra suffix exists.
        /// The deserialized object replaces FWAppObj.TestTree even when it is null; only a non-null
        /// tree is shown and then checked for missing tags.
        /// </summary>
        private void LoadTree(string strPath)
        {

            if (System.IO.File.Exists(strPath) || System.IO.File.Exists(strPath+".BRIVATRACrypt"))
            {
                XmlEncription oSerializer = new XmlEncription();

                // A result of another type becomes null through as, so the shared tree is cleared
                // instead of holding a wrong type.
                FWAppObj.TestTree = oSerializer.DeSerialize(strPath, typeof(TestTree)) as TestTree;
                if (FWAppObj.TestTree != null)
                {

                    // The view is built before tags are filled in; because tree nodes hold the
                    // model objects, tags assigned next are seen by the view without another
                    // rebuild.
                    UpdateTestTree(true);

                    // When the tree reports that it assigned tags, the file is rewritten at once
                    // so the next load reads the same tags.
                    if(FWAppObj.TestTree.ForceAssignTagIfTagNotFound(FWAppObj.TestTree.Node))
                    {
                        SavePanel();
                    }


                }
                
            }

        }
        /// <summary>
        /// Same path as LoadTemplate; the Load button is hidden in the designer and in user mode.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadTree(FWAppObj.GetAppConfigPath() + "\\TestTree.xml");
        }
        #endregion LoadTreeFromXML

        /// <summary>
        /// Deletes the selected node after a permission check. A node with children is deleted only
        /// after a Yes answer; a leaf or a node with a null child list is deleted at once. The view
        /// is rebuilt in every case except a missing selection or denied permission. The context
        /// menu's Delete reaches the same code.
        /// </summary>
        private void btnRemoveTest_Click(object sender, EventArgs e)
        {
            bool bSafeToDelete = false;
            if (TestListTreeView.SelectedNode == null)
            {
                return;
            }

            // Resolves the view's Tag to the model node; the delete below passes the Tag again,
            // which is the same object.
            TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);

            // Denied users see the lock level the node requires.
            if (!IsNodePrecedanceHigher(oTestNode))
            {
                FWAppObj.ShowMessage("You are not allow to modify this test. Permission required: " + oTestNode.LockState.ToString(),
                "Permission Denied", "OK");
                return;
            }

            if (oTestNode.ListTreeNode != null)
            {
                if (oTestNode.ListTreeNode.Count > 0)
                {
                    // Answering No leaves bSafeToDelete false, so nothing is removed but the view
                    // still rebuilds.
                    if (MessageBox.Show("The item you are about to delete contain test items, would you like to delete all test items associated with it?\nPress 'Yes' to force delete, 'No' to cancel.", "Delete Test", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        bSafeToDelete = true;
                    }
                }
                else if (oTestNode.ListTreeNode.Count <= 0)
                {
                    bSafeToDelete = true;
                }
            }
            else
            {
                bSafeToDelete = true;
            }

            if (bSafeToDelete)
            {
                AllTestTree.DeleteNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);
            }

            // Rebuilds even when nothing was deleted, which also resets check marks from the
            // model.
            UpdateTestTree();



        }
        /// <summary>
        /// Edits the selected test or group through its dialog, then re-parents the node when its
        /// group changed and drops conditions from non-conditional tests. The dialog's values first
        /// go into a scratch node to test the new tag; only if the tag is free, or belongs to this
        /// same node, are they copied into the real node.
        /// </summary>
        private void btnEditTest_Click(object sender, EventArgs e)
        {
            if (TestListTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please Select a tree node to edit.");
                return;
            }

            // Get Test from Tree
            TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);
            if (!IsNodePrecedanceHigher(oTestNode))
            {
                FWAppObj.ShowMessage("You are not allow to modify this test. Permission required: " + oTestNode.LockState.ToString(),
                "Permission Denied", "OK");
                return;
            }
            
            // The group tag before editing; compared afterwards to see if the dialog moved the
            // node to another group.
            string strGroupTag = oTestNode.GroupTag;
            string strMode = "User";
            if (GetMode() == AppMode.Developer)
            {
                if (GetDeveloperHashKey() == SuperDeveloperID)
                {
                    strMode = "SuperDeveloper";
                }
                else
                {
                    strMode = "Developer";
                }
               
            }
            // Tests and groups use different dialogs but the same unique-tag rule.
            if (oTestNode.IsGroup == false)
            {
                DlgTestDefinition oDlg = new DlgTestDefinition();
                oDlg.AppMode = strMode;
                oDlg.bEditPress = true;
                oDlg.UploadInfoFromTestNode(ref oTestNode);
                // On Cancel the node is untouched and the checks further down still run.
                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    TestNode oNode = new TestNode();
                    oDlg.DownloadInfoToTestNode(ref oNode);
                    // The scratch node lets the new tag be tested without changing the real node
                    // if it clashes.
                    if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != null)
                    {
                        
                        // Finding the node itself means the tag was kept, which is allowed;
                        // finding any other node aborts without changes or rebuild.
                        if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != oTestNode)
                        {
                            MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                            return;
                        }

                    }
                    // Only now are the dialog's values written into the real model node.
                    oDlg.DownloadInfoToTestNode(ref oTestNode);
                }
            }
            else
            {
                DlgTestGroupDefiniion oDlg = new DlgTestGroupDefiniion();
                oDlg.SetMode(strMode);
                oDlg.UpdateInfoFromTestNode(ref oTestNode);
                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    TestNode oNode = new TestNode();
                    oDlg.DownloadInfoToTestNode(ref oNode);

                    // For a group, a clash with another node aborts; a match with itself also
                    // refreshes the children's group fields.
                    if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != null)
                    {
                        if (AllTestTree.GetNode(AllTestTree.Node, oNode.Tag, "Tag") != oTestNode)
                        {
                            MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                            return;
                        }
						// This loop runs before the download below, so children receive the
						// group's name and tag from before the edit; the
						// RenameNodeBasedOnTestGroup pass inside UpdateTestTree then writes the
						// new values.
						if (oTestNode != null)
						{
							if (oTestNode.ListTreeNode != null)
							{
                                for (int i = 0; i < oTestNode.ListTreeNode.Count; i++)
                                {
									oTestNode.ListTreeNode[i].GroupName = oTestNode.TestNodeName;
									oTestNode.ListTreeNode[i].GroupTag = oTestNode.Tag;
								}
							}
						}
					}

                    // Copies the dialog's values into the real group node.
                    oDlg.DownloadInfoToTestNode(ref oTestNode);
				}
            }
            

            // The rest runs only when a tag lookup resolves back to this same object; otherwise
            // the method ends without rebuilding.
            if (AllTestTree.GetNode(AllTestTree.Node, oTestNode.Tag, "Tag") != oTestNode)
            {
                return;
            }


            // A changed GroupTag means the dialog chose a new parent: the node is removed and
            // added again so AddNodeToTree places it by its new group fields. The root is never
            // re-parented.
            if (strGroupTag != oTestNode.GroupTag)
            {
                // Node is removed from parent's list
                if (oTestNode != AllTestTree.Node)
                {
                    AllTestTree.DeleteNode(AllTestTree.Node, oTestNode);
                    AllTestTree.AddNodeToTree(oTestNode);
                }
            }

            // A test that is not conditional loses any stored iterations and supported conditions,
            // so no condition data stays behind after the switch.
            if(!oTestNode.IsConditional)
            {
                oTestNode.TestConditions.Clear();
                oTestNode.SupportedCondition.Clear();
            }

            UpdateTestTree();




        }

        

     

        /// <summary>
        /// Opens the connection diagram for the selected node. A null, empty or "None" connection
        /// tag ends silently; a tag with no matching diagram shows an error instead. The dialog's
        /// result is not used.
        /// </summary>
        private void myMenuItemConnectionTag_Click(object sender, EventArgs e)
        {
            if (TestListTreeView.SelectedNode == null)
            {
                return;
            }

            // Acts on the selected view node rather than the menu item's Tag; the right-click that
            // opened the menu already selected that node.
            TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);

            if (oTestNode.ConnectionTag == null)
            {
                return;
            }

            if (oTestNode.ConnectionTag == "")
            {
                return;
            }
            if (oTestNode.ConnectionTag == "None")
            {
                return;
            }

            // The diagram is looked up from the test node as a whole.
            ConnectionDescription oConnection = ConnectionDiagramPanel.ConnectionDiagram.GetConnectionDiagram(oTestNode);
            if (oConnection == null)
            {
                FWAppObj.ShowMessage("Connection diagram for the test is not found. Make sure connection tag is correct.",
                    "Connection Diagram Error", "OK");
                return;
            }
            RuntimeConnectionDiagramDlg oDlg = new RuntimeConnectionDiagramDlg();


            if (oDlg.ShowConnection(oConnection) == DialogResult.Cancel)
            {

            }
        }

        private void TestListTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Copies the new check state into the model node and, outside IAppPanel.UpdateUI, pushes
        /// it to every descendant in the view. Each descendant's own AfterCheck then writes its
        /// model node too.
        /// </summary>
        private void TestListTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Check events for one node, and the nested ones its cascade raises, run under this
            // lock.
            lock (thisLock)
            {
                TreeNode oNode = e.Node;
                TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)oNode.Tag);
                if (oTestNode != null)
                {
                        oTestNode.TestSelected = oNode.Checked;
                        // During IAppPanel.UpdateUI only the node's own state is recorded, so
                        // reapplied marks do not overwrite the saved selection of children.
                        if (!UpdateUI)
                        {
                            CheckTreeViewNode(e.Node, e.Node.Checked);
                        }

                }

            }
        }
        /// <summary>
        /// Sets Checked on every descendant, depth first; each assignment raises BeforeCheck and
        /// AfterCheck for that node.
        /// </summary>
        private void CheckTreeViewNode(TreeNode node, bool isChecked)
        {
            foreach (TreeNode item in node.Nodes)
            {
                item.Checked = isChecked;

                if (item.Nodes.Count > 0)
                {
                    this.CheckTreeViewNode(item, isChecked);
                }
            }
        }
        private void TestListTreeView_DoubleClick(object sender, EventArgs e)
        {
            int x = 0;
            x = 1;
        }


        /// <summary>
        /// While a test runs, every check change is cancelled unless AddTreeNode is building nodes,
        /// so users cannot change the selection mid-run. Cascaded changes from CheckTreeViewNode
        /// are cancelled the same way.
        /// </summary>
        private void TestListTreeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (FWAppObj.IsTestRunning() && !bAddNode)
            {
                e.Cancel = true;
            }
            TreeNode oNode = e.Node;
        }

        public void processaAntesCheck(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// On a right click over a test, the shared tooltip shows that test's tag; groups leave the
        /// previous text in place.
        /// </summary>
        private void TestListTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                System.Windows.Forms.TreeNode oTempNode = TestListTreeView.SelectedNode;
                if (oTempNode != null)
                {
                    TestNode oNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)oTempNode.Tag);
                    if (oNode.IsGroup == false)
                    {
                        // Reads the model node found by reference from the selected view node.
                        toolTip.SetToolTip(TestListTreeView, "Test Tag:" + oNode.Tag);
                    }


                }


            }
        }

        private void btnComplianceLimits_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Swaps the selected node with the sibling before it inside its parent's child list, after
        /// a permission check. Example: children [A, B, C] with C selected become [A, C, B]. The
        /// first child cannot move up; for a test a message points to Edit Test, for a group
        /// nothing is shown.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (TestListTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select a node to move.");
                return;
            }
            
            TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);
            // The root has no parent group, so a null result ends the method without a message.
            TestNode oGroup  = AllTestTree.GetGroupNode(oTestNode);
            
            // Checked before permission, so selecting the root never shows the permission message.
            if (oGroup == null)
            {
                return;
            }
            if (!IsNodePrecedanceHigher(oTestNode))
            {
                FWAppObj.ShowMessage("You are not allow to modify this test. Permission required: " + oTestNode.LockState.ToString(),
                "Permission Denied", "OK");
                return;
            }

            if (oGroup.ListTreeNode != null)
            {
                for (int i = 0; i < oGroup.ListTreeNode.Count; i++)
                {
                    // Position is found by reference, not by name or tag.
                    if (oGroup.ListTreeNode[i] == oTestNode)
                    {
                        if (i == 0)
                        {
                            if (!oTestNode.IsGroup)
                            {
                                MessageBox.Show("To move test to a different group. Please use Edit Test.");
                            }
                           

                            TestListTreeView.Focus();
                            return;

                        }

                        // Swapping list entries changes model order, which AddTreeNode follows on
                        // the rebuild.
                        TestNode oTempNode = oGroup.ListTreeNode[i-1];
                        oGroup.ListTreeNode[i - 1] = oGroup.ListTreeNode[i];
                        oGroup.ListTreeNode[i] = oTempNode;
                        break;
                    }
                }

            }
            // After the rebuild the selection is lost, so the moved node is found again by
            // reference and reselected.
            UpdateTestTree();
            if(TestListTreeView.Nodes!=null)
            {
                // The search starts at the first top-level view node and only compares its
                // descendants, so that top-level node itself is never reselected.
                SelectNodeInTreeView(TestListTreeView.Nodes[0], oTestNode);
            }
        }


        /// <summary>
        /// Mirror of btnMoveUp_Click: swaps with the next sibling, and the last child cannot move
        /// down. Example: [A, B, C] with A selected become [B, A, C].
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (TestListTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select a node to move.");
                return;
            }

            TestNode oTestNode = AllTestTree.GetNode(AllTestTree.Node, (TestNode)TestListTreeView.SelectedNode.Tag);
            TestNode oGroup  = AllTestTree.GetGroupNode(oTestNode);
            
            if (oGroup == null)
            {
                return;
            }
            if (!IsNodePrecedanceHigher(oTestNode))
            {
                FWAppObj.ShowMessage("You are not allow to modify this test. Permission required: " + oTestNode.LockState.ToString(),
                "Permission Denied", "OK");
                return;
            }
            if (oGroup.ListTreeNode != null)
            {
                for (int i = 0; i < oGroup.ListTreeNode.Count; i++)
                {
                    if (oGroup.ListTreeNode[i] == oTestNode)
                    {
                        // Count - 1 is the last index; for a single child this is 0, so that child
                        // can move neither up nor down.
                        if (i == oGroup.ListTreeNode.Count-1)
                        {
                            if(!oTestNode.IsGroup)
                            {
                                MessageBox.Show("To move test to a different group. Please use Edit Test.");
                            }
                           
                            TestListTreeView.Focus();
                            return;

                        }

                        // Same three-step swap as moving up, with the following entry.
                        TestNode oTempNode = oGroup.ListTreeNode[i + 1];
                        oGroup.ListTreeNode[i + 1] = oGroup.ListTreeNode[i];
                        oGroup.ListTreeNode[i] = oTempNode;

                        break;
                    }
                }
                
            }


			UpdateTestTree();
            if(TestListTreeView.Nodes!=null)
            {
                // Restores selection of the moved node after the rebuild cleared it.
                SelectNodeInTreeView(TestListTreeView.Nodes[0], oTestNode);
            }




		}

		/// <summary>
		/// Depth-first search below oNode for the view node whose Tag is oSearchNode by reference;
		/// oNode itself is not compared. On a match it selects, focuses and scrolls it into view,
		/// and returns true on the first hit.
		/// </summary>
		public bool SelectNodeInTreeView(TreeNode oNode, TestNode oSearchNode)
		{
			bool bRet = false;
			if (oNode == null)
			{
                return false;
			}

			foreach (TreeNode oChildNode in oNode.Nodes)
			{
				// Reference comparison: a different model object with equal values does not match.
				if (oChildNode.Tag == oSearchNode)
				{
                    TestListTreeView.SelectedNode = oChildNode;
                    TestListTreeView.Focus();
                    try
                    {
                        // EnsureVisible expands collapsed ancestors and scrolls as needed; a
                        // failure there still counts as found.
                        TestListTreeView.SelectedNode.EnsureVisible();
                    }
                    catch(Exception)
                    {

                    }
					
                        bRet = true;
					break;
				}
				else if (SelectNodeInTreeView(oChildNode, oSearchNode) == true)
				{
					// A match deeper in the subtree stops the search at once.
					return true;

				}

			}
			return bRet;
		}

        private void UserRunMode_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void StdPanelTestSelection_Load(object sender, EventArgs e)
        {

        }

        private void StdPanelTestSelection_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Builds a new context menu on each right click. A right click does not select a node in a
        /// TreeView by itself, so the node under the pointer is selected first, and every menu
        /// action then works on that selection. Header and Copy Tag appear for any node; the
        /// connection entry, Move To, Duplicate and Delete Test Results depend on the connection
        /// tag, developer mode and whether the node is the root; Edit and Delete need developer
        /// mode.
        /// </summary>
        private void TestListTreeView_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A fresh menu each time, so entries and their handlers never pile up across
                // clicks.
                ContextMenu cMenu = new ContextMenu();
                // A click on empty space gives null and no menu.
                TestListTreeView.SelectedNode = TestListTreeView.GetNodeAt(e.X, e.Y);
                if (TestListTreeView.SelectedNode == null)
                {
                    return;
                }
                if (FWAppObj.TestTree != null)
                {
                    if (FWAppObj.TestTree.Node != null)
                    {
                        List<TestNode> lTestListGroup = FWAppObj.TestTree.GetAllGroupsName(FWAppObj.TestTree.Node);

                        if (lTestListGroup != null)
                        {
                            TreeNode SelectedTreeNode = sender as TreeNode;
                            if (TestListTreeView.SelectedNode == null)
                            {
                                return;
                            }
                            TestNode SelectedNode = TestListTreeView.SelectedNode.Tag as TestNode;
                            if (SelectedNode!=null)
                            {
                                // The header shows name and tag; it has no click handler, and "-"
                                // entries are separators.
                                cMenu.MenuItems.Add(SelectedNode.TestNodeName +"(" + SelectedNode.Tag + ")");
                                cMenu.MenuItems.Add("-");
                                // The diagram entry appears only for a tag that is neither null,
                                // empty nor "None", the same values myMenuItemConnectionTag_Click
                                // rejects.
                                if (SelectedNode.ConnectionTag!=null && SelectedNode.ConnectionTag!="")
                                {
                                    if (SelectedNode.ConnectionTag!="None")
                                    {
                                        MenuItem myMenuItemConnectionTag = new MenuItem("Show Connection Diagram");
                                        myMenuItemConnectionTag.Tag = SelectedNode;
                                        cMenu.MenuItems.Add(myMenuItemConnectionTag);
                                        myMenuItemConnectionTag.Click += new EventHandler(myMenuItemConnectionTag_Click);

                                        cMenu.MenuItems.Add("-");
                                    }
                                }

                                // Each action item carries the model node in its Tag for the
                                // handler.
                                MenuItem CopyTag = new MenuItem("Copy Tag");
                                CopyTag.Tag = SelectedNode;
                                cMenu.MenuItems.Add(CopyTag);
                                CopyTag.Click += new EventHandler(myMenuItemCopyTag_Click);

                            }

                            // The root node offers no move, duplicate or delete-results entries.
                            // "Move To" lists every group except the node's current parent, the node and
                            // its subgroups.
                            if (SelectedNode != FWAppObj.TestTree.Node)
                            {

                                // The node's current parent, kept out of the Move To list since
                                // moving there would change nothing.
                                TestNode oGroupNode = FWAppObj.TestTree.GetGroupNode(SelectedNode);
                                if (GetMode() == AppMode.Developer)
                                {
									// Submenu of target groups; each entry's Tag is the group, and
									// oTempItem_Click performs the move.
									MenuItem oTempItem = new MenuItem("Move To >");
									cMenu.MenuItems.Add(oTempItem);

									for (int i = 0; i < lTestListGroup.Count; i++)
									{
										if (TestListTreeView.SelectedNode != null)
										{
											if (TestListTreeView.SelectedNode.Tag != null)
											{
												// Example: for group B inside A, with groups A, B, C
												// and B's child D, only C is offered: A is the
												// parent, and B and D lie in B's own subtree.
												if (oGroupNode != lTestListGroup[i] && !IsNodeInSubtree(SelectedNode, lTestListGroup[i]))
												{
													MenuItem oTempSubItem = new MenuItem(lTestListGroup[i].TestNodeName + "(" + lTestListGroup[i].Tag + ")");
													oTempSubItem.Tag = lTestListGroup[i];
													oTempItem.MenuItems.Add(oTempSubItem);
													oTempSubItem.Click += new EventHandler(oTempItem_Click);

												}
											}
										}
									}
									// Duplicate and Delete Test Results appear only for non-root
									// nodes in developer mode, inside this branch.
									if (SelectedNode != null)
									{
										MenuItem oDuplicateItem = new MenuItem("Duplicate");
										oDuplicateItem.Tag = SelectedNode;
										cMenu.MenuItems.Add(oDuplicateItem);
										oDuplicateItem.Click += new EventHandler(MyMenuItemDuplicate_Click);


										// Opens the per-result deletion dialog for this node's
										// stored results.
										MenuItem oDeleteConditionedItem = new MenuItem("Delete Test Results");
										oDeleteConditionedItem.Tag = SelectedNode;
										cMenu.MenuItems.Add(oDeleteConditionedItem);
										oDeleteConditionedItem.Click += new EventHandler(MyMenuItemDeleteConditioned_Click);
									}




								}


                            }
                        }
                    }
                }

                // Edit and Delete reuse the button handlers and are offered in developer mode even
                // when the group list above was null.
                if (GetMode() == AppMode.Developer)
                {

                    MenuItem myMenuItemEdit = new MenuItem("Edit");
                    myMenuItemEdit.Click += new EventHandler(myMenuItemEdit_Click);
                    cMenu.MenuItems.Add(myMenuItemEdit);

                    // Compares the view node's Tag with the root model object, so the root can be
                    // edited but never deleted from here.
                    if (TestListTreeView.SelectedNode.Tag != FWAppObj.TestTree.Node)
                    {
                        MenuItem myMenuItemDelete = new MenuItem("Delete");
                        cMenu.MenuItems.Add(myMenuItemDelete);
                        myMenuItemDelete.Click += new EventHandler(myMenuItemDelete_Click);
                    }
                }

                // Shown at the click point in the tree's coordinates.
                cMenu.Show(TestListTreeView, e.Location);

            }
        }

        

        /// <summary>
        /// Lets the user pick which stored results of the node to remove; only on OK are the chosen
        /// containers deleted. The using block disposes the dialog in both cases.
        /// </summary>
        private void MyMenuItemDeleteConditioned_Click(object sender, EventArgs e)
        {
            TestNode tn = (TestNode)((MenuItem)sender).Tag;
            using (DetailedDeleteResultsDlg DRDlg = new DetailedDeleteResultsDlg(tn))
            {
                if (DRDlg.ShowDialog() == DialogResult.OK)
                {
                    DeleteConditionedTests(DRDlg.RemovalResultContainer);
                }
            }
        }

        /// <summary>
        /// For each chosen result it deletes the files its Data and Image items refer to and its
        /// CSV file, then removes the result from AllResults. Results are saved once at the end and
        /// only icons are refreshed, not the tree structure.
        /// </summary>
        private void DeleteConditionedTests(List<ResultsContainer> lReportToDelete)
        {

            foreach (ResultsContainer oResult in lReportToDelete)
            {
                foreach (ResultItem item in oResult.listResultItem)
                {
                    // Only Data and Image items point at files; other item types are ignored.
                    if (item.ItemType == ReportItemType.Data || item.ItemType == ReportItemType.Image)
                    {
                        // Delete any supporting data
                        String sFile = item.Value;
                        String sDeletion = sFile;
                        sDeletion = sDeletion.Replace("\\\\", "\\");
                        // A value with no colon is taken as relative: images resolve under the
                        // report path's Image folder, data directly under the report path. A value
                        // with a colon is used as a path after doubled backslashes are collapsed.
                        // Example: an Image item "shot.png" becomes the report path plus
                        // \Image\shot.png.
                        if (!sFile.Contains(":"))
                        {
                        
                            if (item.ItemType == ReportItemType.Image)
                            {
                                sDeletion = FWAppObj.GetAppReportPath() + @"\Image\" + sFile;
                            }
                            else
                            {
                                sDeletion = FWAppObj.GetAppReportPath() + @"\"
                                    + sFile;
                            }
                        }
                        else
                        {
                        }

                        // Missing files are skipped, so results whose files were already removed
                        // still delete cleanly.
                        if (File.Exists(sDeletion))
                        {
                            File.Delete(sDeletion);
                        }


                    }
                }

                // The CSV name is the tag, or for a conditional result the condition text with
                // commas replaced by "__", then "_" and the tag. Example: condition "A,B" and tag
                // "T1" give A__B_T1.csv in Data\CSV.
                string strFile = oResult.TestTag;
                if (oResult.IsConditional)
                {
                    if (oResult.Condition != null)
                    {
                        if (oResult.Condition.ToString() != "")
                        {
                            strFile = oResult.Condition.ToString().Replace(",", "__") + "_" + oResult.TestTag;
                        }
                    }
                }

                string sTempCSVDeletion = FWAppObj.GetAppReportPath() + @"\Data\CSV\" + strFile + ".csv";
                if (File.Exists(sTempCSVDeletion))
                {
                    File.Delete(sTempCSVDeletion);
                }

                if (oResult != null)
                {

                }

                // Removal is by reference from the report's list; lReportToDelete is a separate
                // list, so the loop over it is not disturbed.
                ResultReport.AllResults.listResults.Remove(oResult);

            }

            // One save after all deletions writes the reduced result list.
            ResultReport.SaveResultsToXML();
            // The tree's nodes are unchanged, so only icons are recomputed from the remaining
            // results.
            UpdateResultToTreeNode(TestListTreeView.Nodes);
        }


        /// <summary>
        /// Same file clean-up as DeleteConditionedTests for stress results, then saves the stress
        /// results. Here relative Data and Image values both resolve directly under the report
        /// path, and backslashes are not collapsed.
        /// </summary>
        private void DeleteStressedTest(List<ResultsContainer> lReportToDelete)
        {

            foreach (ResultsContainer oResult in lReportToDelete)
            {
                foreach (ResultItem item in oResult.listResultItem)
                {
                    if (item.ItemType == ReportItemType.Data || item.ItemType == ReportItemType.Image)
                    {
                        // Delete any supporting data
                        String sFile = item.Value;
                        // No colon means relative; the value is joined to the report path with a
                        // single backslash.
                        if (!sFile.Contains(":"))
                        {
                           
                            sFile = FWAppObj.GetAppReportPath() + @"\" + sFile;

                        }

                        if (File.Exists(sFile))
                        {
                            File.Delete(sFile);
                        }


                    }
                }

                string strFile = oResult.TestTag;
                if (oResult.IsConditional)
                {
                    if (oResult.Condition != null)
                    {
                        if (oResult.Condition.ToString() != "")
                        {
                            strFile = oResult.Condition.ToString().Replace(",", "__") + "_" + oResult.TestTag;
                        }
                    }
                }

                string sTempCSVDeletion = FWAppObj.GetAppReportPath() + @"\Data\CSV\" + strFile + ".csv";
                if (File.Exists(sTempCSVDeletion))
                {
                    File.Delete(sTempCSVDeletion);
                }

                if (oResult != null)
                {

                }
            }

            // Writes the stress result store after the files are removed.
            ResultReport.SaveStressTestResults();
        }

        /// <summary>
        /// Copies the selected test or group under a new tag derived from the old one, lets the
        /// user adjust it in the edit dialog, and adds it after a unique-tag check. Groups also get
        /// copies of all their descendants with fresh tags. The view is rebuilt unless the tag
        /// clashed.
        /// </summary>
        private void MyMenuItemDuplicate_Click(object sender, EventArgs e)
        {
            MenuItem oCopyItem = sender as MenuItem;
            TestNode DuplicateNode = oCopyItem.Tag as TestNode;
            if (TestListTreeView.SelectedNode != null)
            {
                if (TestListTreeView.SelectedNode.Tag != null)
                {
                    TestNode SelectedNode = new TestNode();
                    // Works on the selected view node's model object; the new TestNode created on
                    // the line before is replaced at once.
                    SelectedNode = TestListTreeView.SelectedNode.Tag as TestNode;

                    if (SelectedNode.IsGroup == false)
                    {
                        DlgTestDefinition oDlg = new DlgTestDefinition();
                        string strMode = "User";
                        if (GetMode() == AppMode.Developer)
                        {
                            if (GetDeveloperHashKey() == SuperDeveloperID)
                            {
                                strMode = "SuperDeveloper";
                            }
                            else
                            {
                                strMode = "Developer";
                            }
                        }
                        oDlg.SetMode(strMode);
                        oDlg.bEditPress = true;

						// New tag rule: when the last "_" segment is an integer and there is more
						// than one segment, it is increased by one, otherwise "_1" is appended.
						// Examples: "PWR_3" gives "PWR_4", "PWR" gives "PWR_1", and "7" gives
						// "7_1" because a single segment is never incremented. The candidate is
						// not checked against the tree before the dialog opens.
						string[] strSplitArr = SelectedNode.Tag.Split(new char[] { '_' });
						string strListTag = "";
							
						if (strSplitArr.Length > 0)
						{
							int num;
							// TryParse accepts only whole integers, so "PWR_3a" gets "_1"
							// appended.
							bool success = int.TryParse(strSplitArr[strSplitArr.Length - 1], out num);
							if (success && strSplitArr.Length > 1)
							{
								num = num + 1;
								int iLastIndex = SelectedNode.Tag.LastIndexOf('_'); // Get the last value of the Tag. ie: (_xx_xx_xx)
								strListTag = SelectedNode.Tag.Remove(iLastIndex);
								strListTag = strListTag + "_" + num.ToString();
							}
							else
							{
								num = 1;
								strListTag =  SelectedNode.Tag + "_" + num.ToString();
							}
						}

						// The dialog edits a copy, so cancelling leaves the original untouched.
						TestNode oTempNode = new TestNode();
                        oTempNode.CopyNodeProperties(SelectedNode);
                        oTempNode.Tag = strListTag;
                        oDlg.oSelectedNode = oTempNode;
                        oDlg.UploadInfoFromTestNode(ref oTempNode);

						if (oDlg.ShowDialog() == DialogResult.OK)
                        {
                            oDlg.DownloadInfoToTestNode(ref oTempNode);
                            // The tag coming out of the dialog must not exist anywhere in the
                            // tree; a clash returns before the rebuild.
                            if (AllTestTree.GetNode(AllTestTree.Node, oTempNode.Tag, "Tag") != null)
                            {
                                MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                                return;
                            }

                            AllTestTree.AddNodeToTree(oTempNode);
                        }
						// Rebuilds after OK or Cancel.
						UpdateTestTree();

                    }
                    else
                    {
                        DlgTestGroupDefiniion oDlg = new DlgTestGroupDefiniion();
                        string strMode = "User";
                        if (GetMode() == AppMode.Developer)
                        {
                            if (GetDeveloperHashKey() == SuperDeveloperID)
                            {
                                strMode = "SuperDeveloper";
                            }
                            else
                            {
                                strMode = "Developer";
                            }
                        }
                        oDlg.SetMode(strMode);

                        // Same tag rule as for a test.
                        string[] strSplitArr = SelectedNode.Tag.Split(new char[] { '_' });
                        string strListTag = "";

                        if (strSplitArr.Length > 0)
                        {
                            int num;
                            bool success = int.TryParse(strSplitArr[strSplitArr.Length-1], out num);
                            if(success && strSplitArr.Length > 1)
                            {
                                num = num + 1;
                                int iLastIndex = SelectedNode.Tag.LastIndexOf('_'); // Get the last value of the Tag. ie: (_xx_xx_xx)
                                strListTag = SelectedNode.Tag.Remove(iLastIndex);
                                strListTag = strListTag + "_" + num.ToString();
                            }
                            else
                            {
                                num = 1;
                                strListTag = SelectedNode.Tag + "_" + num.ToString();
                            }
                        }

                        TestNode oTempNode = new TestNode();
                        oTempNode.CopyNodeProperties(SelectedNode);
                        oTempNode.Tag = strListTag;
                        oDlg.UpdateInfoFromTestNode(ref oTempNode);
                        if (oDlg.ShowDialog() == DialogResult.OK)
                        {
                            // Set before the download so the copy is a group whatever the dialog
                            // holds.
                            oTempNode.IsGroup = true;
                            oDlg.DownloadInfoToTestNode(ref oTempNode);
                            // A clash returns before the checklist is filled, so the list stays
                            // empty for the next duplication.
                            if (AllTestTree.GetNode(AllTestTree.Node, oTempNode.Tag, "Tag") != null)
                            {
                                MessageBox.Show("Node with same Tag name already existed. Tag must be unique.");
                                return;
                            }

                            // Every current test and group tag goes into the checklist so
                            // DuplicateTestNodes can pick child tags that are not in use.
                            List<TestNode> lTestItems = AllTestTree.GetAllTestName(AllTestTree.Node);
                            List<TestNode> lTestGroup = AllTestTree.GetAllGroupsName(AllTestTree.Node);

                            // Verify tags are unique
                            foreach (TestNode item in lTestItems)
                            {
                                DuplicationNodeCheckList.Add(item.Tag);
                            }
                            foreach (TestNode item in lTestGroup)
                            {
                                DuplicationNodeCheckList.Add(item.Tag);
                            }

                            // Recursively duplicate all children nodes
                            List<TestNode> tempList = new List<TestNode>();
                            // Replaces the copy's child list with fresh copies whose tags were
                            // rewritten, so the new group shares no child objects with the
                            // original.
                            tempList = DuplicateTestNodes(oTempNode);
                            oTempNode.ListTreeNode = tempList;

                            AllTestTree.AddNodeToTree(oTempNode);

                            // Clear duplication checklist
                            DuplicationNodeCheckList.Clear();
                        }
						UpdateTestTree();
					}

                }
            }
            
        }


        /// <summary>
        /// Copies the node's tag to the clipboard; any exception, including the one SetText raises
        /// for a null or empty string, is swallowed.
        /// </summary>
        private void myMenuItemCopyTag_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItem m = (MenuItem)sender;
                if (m != null)
                {
                    // The menu item's Tag holds the model node set when the menu was built.
                    Clipboard.SetText(((TestNode)m.Tag).Tag);
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Same code as the Remove button, acting on the node the right click selected.
        /// </summary>
        private void myMenuItemDelete_Click(object sender, EventArgs e)
        {
            btnRemoveTest_Click(sender, e);

        }

        /// <summary>
        /// Same code as the Edit button, acting on the node the right click selected.
        /// </summary>
        private void myMenuItemEdit_Click(object sender, EventArgs e)
        {
            btnEditTest_Click(sender, e);
        }

        /// <summary>
        /// Moves the selected node under the group carried in the menu item's Tag: after a
        /// permission check it is removed from the tree, its group fields are set to the target's
        /// name and tag, and it is added again. The node keeps its own children.
        /// </summary>
        private void oTempItem_Click(object sender, EventArgs e)
        {
            MenuItem oItem = sender as MenuItem;
            TestNode GroupNode = oItem.Tag as TestNode;
            if (TestListTreeView.SelectedNode != null)
            {
                if (TestListTreeView.SelectedNode.Tag != null)
                {
                    TestNode oMovedNode = TestListTreeView.SelectedNode.Tag as TestNode;

                    // The permission check comes before any change, so a denied move leaves the
                    // tree as it was.
                    if (!IsNodePrecedanceHigher(oMovedNode))
                    {
                        FWAppObj.ShowMessage("You are not allow to modify this test. Permission required: " + oMovedNode.LockState.ToString(),
                        "Permission Denied", "OK");
                        return;
                    }

                    // Removal first, so the node sits in only one child list after AddNodeToTree.
                    AllTestTree.DeleteNode(AllTestTree.Node, oMovedNode);

                    // AddNodeToTree is given the target's name and tag as the node's group fields
                    // to place it.
                    oMovedNode.GroupName = GroupNode.TestNodeName;
                    oMovedNode.GroupTag = GroupNode.Tag;

                    // Same object re-added, so view nodes and results that refer to it by
                    // reference stay valid after the rebuild.
                    AllTestTree.AddNodeToTree(oMovedNode);
                   
                    UpdateTestTree();
                }
            }
        }


        /// <summary>
        /// Returns a new list of copies of GroupNode's children, recursing into subgroups. Test
        /// copies get tags not yet in DuplicationNodeCheckList; subgroup copies get a tag built
        /// from their old one plus the new parent's tag. Group fields of the copies are rewritten
        /// later by RenameNodeBasedOnTestGroup during UpdateTestTree.
        /// </summary>
        private List<TestNode> DuplicateTestNodes(TestNode GroupNode)
        {
            List<TestNode> ListTreeNode = GroupNode.ListTreeNode;
            List<TestNode> NewListTreeNode = new List<TestNode>();


            for (int i = 0; i < ListTreeNode.Count; i++)
            {
                TestNode oNode = new TestNode();

                oNode.CopyNodeProperties(ListTreeNode[i]);

                // Subgroups and tests get their tags by different rules.
                if (oNode.IsGroup)
                {

                    // Points the subgroup copy at the new parent, whose tag was already rewritten
                    // by the caller.
                    oNode.GroupTag = GroupNode.Tag;

                    string[] strSplitArr = oNode.Tag.Split(new char[] { '_' });
                    string strListTag = "";

                    if (strSplitArr.Length > 0)
                    {
                        int num;
                        bool success = int.TryParse(strSplitArr[strSplitArr.Length - 1], out num);
                        if (success && strSplitArr.Length > 1)
                        {
                            num = num + 1;
                            int iLastIndex = oNode.Tag.LastIndexOf('_'); // Get the last value of the Tag. ie: (_xx_xx_xx)
                            strListTag = oNode.Tag.Remove(iLastIndex);
                            strListTag = strListTag + "_" + num.ToString();
                        }
                        else
                        {
                            num = 1;
                            strListTag = oNode.Tag + "_" + num.ToString();
                        }
                    }


                    // The parent tag is appended to the incremented tag. Example: child "SUB_2"
                    // under new group "GRP_1" becomes "SUB_3_GRP_1". This tag is not checked
                    // against or added to DuplicationNodeCheckList.
                    oNode.Tag = strListTag + "_" + oNode.GroupTag;

                    // Recursion runs only for non-empty child lists; an empty subgroup keeps the
                    // list it received from CopyNodeProperties.
                    if (oNode.ListTreeNode.Count > 0)
                    {
                        List<TestNode> NewTempList = new List<TestNode>();
                        NewTempList = DuplicateTestNodes(oNode);

                        oNode.ListTreeNode = NewTempList;

                    }

                }
                else
                {
                    // Tries suffixes 1, 2, 3 in turn on the base tag, which is the tag without its
                    // last segment if that segment is a number, until a candidate is not in
                    // DuplicationNodeCheckList. Example: "PWR_1" with "PWR_1" and "PWR_2" taken
                    // tries "PWR_1", "PWR_2", then takes "PWR_3".
                    string[] strSplitArr = oNode.Tag.Split(new char[] { '_' });
                    string strListTag = "";

                    if (strSplitArr.Length > 0)
                    {
                        int num = 0;
                        int truenum;
                        bool success = false;

                        // The list is finite, so an unused suffix is always reached and the loop
                        // ends.
                        while (!success)
                        {
                            bool isnum = int.TryParse(strSplitArr[strSplitArr.Length - 1], out truenum);
                            if (isnum && strSplitArr.Length > 1)
                            {
                                num = num + 1;
                                int iLastIndex = oNode.Tag.LastIndexOf('_'); // Get the last value of the Tag. ie: (_xx_xx_xx)
                                strListTag = oNode.Tag.Remove(iLastIndex);
                                strListTag = strListTag + "_" + num.ToString();
                            }
                            else
                            {
                                num = num + 1;
                                strListTag = oNode.Tag + "_" + num.ToString();
                            }
							
							// A linear scan of the whole checklist for each candidate.
							bool overlap = false;
							
							foreach (string t in DuplicationNodeCheckList)
							{
								if (t == strListTag)
								{
									overlap = true;
								}
							}
							if (overlap)
							{
								success = false;
							}
							else
							{
								success = true;
								// Recording the chosen tag stops a later sibling or cousin from
								// picking the same one.
								DuplicationNodeCheckList.Add(strListTag);
							}
							
                        }
                    }

                    // Only tests get a tag from this loop; subgroups got theirs above.
                    oNode.Tag = strListTag;
                }

                NewListTreeNode.Add(oNode);
            }


            return NewListTreeNode;
        }

        /// <summary>
        /// Interface width maps straight to the control's own Width.
        /// </summary>
        int IAppPanel.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        /// <summary>
        /// Interface height maps straight to the control's own Height.
        /// </summary>
        int IAppPanel.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }



    }
}
