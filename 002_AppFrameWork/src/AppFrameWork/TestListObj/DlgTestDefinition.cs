/*
 * Edits one test step's definition: name, tag, parent group, implementation kind and script,
 * parameters, connection tag, compliance limit, condition tie, pre/post run and lock state. A
 * caller loads an existing TestNode into the controls with UploadInfoFromTestNode, can call
 * SetMode to choose which lock states are offered, shows the form, and after OK copies the
 * controls back with DownloadInfoToTestNode. Limit values and the module name reach that copy
 * through public properties set by the OK click and the limit combo handler, not by reading the
 * controls at copy time. Each tag edit is checked against a pattern and against the other tags in
 * the shared FWAppObj.TestTree, and OK is enabled only while both checks pass. Edit buttons open
 * the condition dialog, a Python script in an external editor, a visual script window, or a custom
 * step module's own GUI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;



namespace AppFrameWork.TestListObj
{
	/// <summary>
	/// Summary description for DlgTestDefinition.
	/// </summary>
    public class DlgTestDefinition : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOK;
        
        /// <summary>
        /// The text typed or picked here is stored as the node's RunCommad and is the script name
        /// that the edit buttons open.
        /// </summary>
        private System.Windows.Forms.ComboBox TextTestImplMethod;
        /// <summary>
        /// Items are TestNode group objects, not strings, so a group is found by reference with
        /// IndexOf and read back by casting in TestGroup.
        /// </summary>
        private System.Windows.Forms.ComboBox ComboBoxAddToGroup;
        private System.Windows.Forms.TextBox TextAddTestName;
        private System.Windows.Forms.TextBox TextTestTag;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboTestLimit;
        private System.Windows.Forms.TextBox txtUpperLimit;
        private System.Windows.Forms.Label lblUpperLimit;
        private System.Windows.Forms.TextBox txtLowerLimit;
        private System.Windows.Forms.Label lblLowerLimit;
        private System.Windows.Forms.TextBox txtUnit;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RadioButton rbCSharp;
        private System.Windows.Forms.RadioButton rbPython;
        private System.Windows.Forms.Button btnEditCondition;
        private System.Windows.Forms.CheckBox IsTieCondition;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox TextParameters;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        internal System.Windows.Forms.Panel PanelTestConditions;
        private System.Windows.Forms.RadioButton PostTest;
        private System.Windows.Forms.RadioButton PreTest;
        private System.Windows.Forms.GroupBox pnlNonCondition;
        private System.Windows.Forms.Button btnEditScript;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox comboConnectionTag;
        private System.Windows.Forms.Panel pnlLockState;
        private System.Windows.Forms.ComboBox comboLockState;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.CheckBox chkboxInformative;
        private System.Windows.Forms.RadioButton rbVisual;
        private Button btnEditVisualScript;
        /// <summary>
        /// The designer fills short module names; DownloadInfoToTestNode replaces them with the
        /// full type names of the registered step modules.
        /// </summary>
        private ComboBox cbBoxModule;
        private RadioButton rbLoadModule;
        private Button btnEditScriptModule;
        /// <summary>
        /// Both providers are created on components, so Dispose releases them along with the form.
        /// </summary>
        private ErrorProvider errorProviderTestTag;
        private ErrorProvider errorProviderTestImpl;
        
        /// <summary>
        /// Outputs for the caller and for DownloadInfoToTestNode; they hold the values the handlers
        /// last stored, not the live control text.
        /// </summary>
        public LimitType TestLimitType{get;set;}
        public string UpperLimit{get;set;}
        public string LowerLimit{get;set;}
        public string Unit{get;set;}
        public string CustomModuleName{get;set;}
        
        /// <summary>
        /// Field initializers run before the constructor body, so the tree is already set when the
        /// constructor calls initializeTestGroupsItem.
        /// </summary>
        private TestTree TestTree = FWAppObj.TestTree;


        /// <summary>
        /// The node being edited, set only by UploadInfoFromTestNode; the condition dialog, the tag
        /// uniqueness check and the module GUI all use it, so upload must come before those
        /// actions.
        /// </summary>
        private TestNode m_oNode = null;

        /// <summary>
        /// While false, both OnLoad and UploadInfoFromTestNode override the group choice with
        /// oSelectedNode.
        /// </summary>
        public bool bEditPress = false;

        /// <summary>
        /// Group node to preselect as the parent when bEditPress is false.
        /// </summary>
        public TestNode oSelectedNode = null;

        public string AppMode = "User";
        /// <summary>
        /// Raised while UploadInfoFromTestNode sets the condition checkbox, so that handler does
        /// not open the condition dialog on load.
        /// </summary>
        bool bIsInitialize = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls, fills the group list, and defaults the form to a C# step with no
        /// condition tie and the "None" connection.
        /// </summary>
        public DlgTestDefinition()
        {
            InitializeComponent();
            initializeTestGroupsItem();
            rbCSharp.Checked = true;
            IsTieCondition.Checked = false;
            btnEditCondition.Enabled = false;

            // add connections that exists to combo box
            comboConnectionTag.Items.Clear();
            // "None" is always item 0, so it is the choice when no diagram connection matches; if
            // left selected, the string "None" is what DownloadInfoToTestNode writes as the
            // connection tag.
            comboConnectionTag.Items.Add("None");
            foreach (ConnectionDiagramPanelObj.ConnectionDescription Connection in ConnectionDiagramPanelObj.ConnectionDiagramPanel.ConnectionDiagram.lConnectionDiagram)
            {
                comboConnectionTag.Items.Add(Connection.Tag);
            }
            comboConnectionTag.SelectedIndex = comboConnectionTag.Items.IndexOf("None");
            // With the designer's list, index 0 is "User"; SetMode may replace the list later.
            comboLockState.SelectedIndex = 0;
        }


        /// <summary>
        /// Rebuilds the lock-state list so a mode offers only its own level and those below it.
        /// Example: "Developer" gives ["Developer", "User"] and index 0 selects "Developer". For
        /// "User" the list is kept but hidden and disabled; any other string leaves list and
        /// visibility as they were.
        /// </summary>
        public void SetMode(string strMode)
        {
            AppMode = strMode;
            if (AppMode == "SuperDeveloper")
            {
                comboLockState.Items.Clear();
                comboLockState.Items.Add("SuperDeveloper");
                comboLockState.Items.Add("Developer");
                comboLockState.Items.Add("User");
                comboLockState.Visible = true;
                pnlLockState.Enabled = true;
            }
            else if (AppMode == "Developer")
            {
                comboLockState.Items.Clear();
                comboLockState.Items.Add("Developer");
                comboLockState.Items.Add("User");
                comboLockState.Visible = true;
                pnlLockState.Enabled = true;
            }
            else if(AppMode =="User")
            {
                comboLockState.Visible = false;
                pnlLockState.Enabled = false;
            }
            // Runs for every mode, so the highest offered level is selected until
            // UploadInfoFromTestNode picks the node's own state.
            comboLockState.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists every group node in the tree as a possible parent and selects the first when there
        /// is one.
        /// </summary>
        public void initializeTestGroupsItem()
        {
            List<TestNode> TestGroupNodes=TestTree.GetAllGroupsName(TestTree.Node);
            ComboBoxAddToGroup.Items.Clear();
            foreach (TestNode oTestNode in TestGroupNodes)
                ComboBoxAddToGroup.Items.Add(oTestNode);
            if (ComboBoxAddToGroup.Items.Count > 0)
                ComboBoxAddToGroup.SelectedIndex = 0;
            // Changing the index from -1 to 0 raises comboTestLimit_SelectedIndexChanged, so
            // TestLimitType starts as TrueFalse with both limit boxes disabled.
            comboTestLimit.SelectedIndex = 0;
            

        }

        

        /// <summary>
        /// Runs just before the form first shows, after any UploadInfoFromTestNode or SetMode
        /// calls, so selections made here override theirs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!bEditPress)
            {
                if (oSelectedNode != null)
                {
                    // If oSelectedNode is not in the list, IndexOf gives -1 and the group
                    // selection is cleared.
                    ComboBoxAddToGroup.SelectedIndex = ComboBoxAddToGroup.Items.IndexOf(oSelectedNode);
                }
            }
            if (rbCSharp.Checked)
            {
                btnEditScript.Enabled = false;
                btnEditScriptModule.Enabled = false;
            }
            else
                btnEditScriptModule.Enabled = true;
            // An upload of a Module step whose name is not in the list leaves -1 here; this falls
            // back to the first module.
            if(cbBoxModule.SelectedIndex < 0)
            {
                cbBoxModule.SelectedIndex = 0;

            }
            if (!(cbBoxModule.SelectedIndex < cbBoxModule.Items.Count))
            {
                cbBoxModule.SelectedIndex = 0;

            }
            // The base call raises Load, whose handler runs validateText only after the
            // adjustments above.
            base.OnLoad (e);
        }


        public string TestNameToAdd
        {
            get
            {
                return TextAddTestName.Text;
            }
        }

        /// <summary>
        /// Needs a selected group; with SelectedIndex at -1 the indexer throws.
        /// </summary>
        public TestNode TestGroup
        {
            get
            {
                return (TestNode)ComboBoxAddToGroup.Items[ComboBoxAddToGroup.SelectedIndex];
            }
        }


        /// <summary>
        /// Module is the fallback whenever none of the other three radio buttons is checked.
        /// </summary>
        public TestType TestMethodType
        {
            get
            {
                if(this.rbCSharp.Checked)
                    return TestType.CSharp;
                else if(this.rbPython.Checked)
                    return TestType.Python;
                else if (this.rbVisual.Checked)
                    return TestType.Visual;
                else
                    return TestType.Module;
            }
        }

        public string TestImplMethod
        {
            get
            {
                return TextTestImplMethod.Text;
            }
        }



        /// <summary>
        /// The button's DialogResult is OK, so the form closes after this handler; it snapshots the
        /// limit text and module name for DownloadInfoToTestNode to copy.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            UpperLimit = txtUpperLimit.Text;
            LowerLimit = txtLowerLimit.Text;
            Unit = txtUnit.Text;
            CustomModuleName = cbBoxModule.Text;


        }

        /// <summary>
        /// Fills every control from the node and keeps a reference to it in m_oNode. A null
        /// connection tag is replaced by "" on the node itself.
        /// </summary>
        public void UploadInfoFromTestNode(ref TestNode oNode)
        {
            m_oNode = oNode;
            TextAddTestName.Text = oNode.TestNodeName;

            if (oNode.ConnectionTag == null)
            {
                oNode.ConnectionTag = "";
            }
            // A known tag is selected; an unknown non-empty tag is appended and shown; an empty
            // tag matches nothing and leaves "None" from the constructor.
            int iIndex = comboConnectionTag.Items.IndexOf(oNode.ConnectionTag);
            if (iIndex != -1)
            {
                comboConnectionTag.Text = comboConnectionTag.Items[iIndex].ToString();
            }
            else
            {
                if (!(oNode.ConnectionTag ==""))
                {
                    comboConnectionTag.Items.Add(oNode.ConnectionTag);
                    comboConnectionTag.Text = oNode.ConnectionTag;
                }
            }

            // A group found in the tree is selected by reference, or the first item if it is not
            // listed; otherwise the node's GroupTag is matched against each listed group's Tag,
            // with item 0 as default.
            TestNode e = TestTree.GetGroupNode(oNode);
            if (e == null)
            {
                ComboBoxAddToGroup.SelectedIndex = 0; // top level
                if (ComboBoxAddToGroup.Items.Count > 0)
                {
                    if (oNode.GroupTag != null)
                    {
                        for (int j = 0; j < ComboBoxAddToGroup.Items.Count; j++)
                        {
                            if (oNode.GroupTag == ((TestNode)(ComboBoxAddToGroup.Items[j])).Tag)
                            {
                                ComboBoxAddToGroup.SelectedIndex = j;
                                break;
                            }
                        }

                    }
                }

            }
            else
                ComboBoxAddToGroup.SelectedIndex = Math.Max(0, ComboBoxAddToGroup.Items.IndexOf(e));

            // Same override as OnLoad: a fresh add places the step under oSelectedNode rather than
            // its stored group.
            if (!bEditPress)
            {
                if (oSelectedNode != null)
                {
                    ComboBoxAddToGroup.SelectedIndex = ComboBoxAddToGroup.Items.IndexOf(oSelectedNode);
                }
            }

            // Set before the limit, because checking Informative forces the limit combo to
            // True/False; the stored limit below then wins.
            chkboxInformative.Checked = oNode.IsInformative;
            TextParameters.Text = oNode.TestParam;

            ComplianceLimit Limit = oNode.ComplianceLimit;

            if (Limit == null)
            {
                txtUpperLimit.Text = "";
                txtLowerLimit.Text = "";
                txtLowerLimit.Text = "";
                comboTestLimit.SelectedIndex = 0;

            }
            else
            {
                // The indexes follow the designer's item order: 0 "True or False", 1 "<", 2 "<=",
                // 3 "< >", 4 "=<>=", 5 ">", 6 ">=", 7 "=", 8 "Dynamic". Reordering those items
                // means changing this mapping too.
                switch (Limit.LimitType)
                {
                    case LimitType.TrueFalse:
                        comboTestLimit.SelectedIndex = 0; break;
                    case LimitType.LessThan:
                        comboTestLimit.SelectedIndex = 1; break;
                    case LimitType.LessThanEqual:
                        comboTestLimit.SelectedIndex = 2; break;
                    case LimitType.Range:
                        comboTestLimit.SelectedIndex = 3; break;
                    case LimitType.RangeEqual:
                        comboTestLimit.SelectedIndex = 4; break;
                    case LimitType.GreaterThan:
                        comboTestLimit.SelectedIndex = 5; break;
                    case LimitType.GreaterThanEqual:
                        comboTestLimit.SelectedIndex = 6; break;
                    case LimitType.Equal:
                        comboTestLimit.SelectedIndex = 7; break;
                    case LimitType.Dynamic:
                        comboTestLimit.SelectedIndex = 8; break;
                }
                txtUpperLimit.Text = Limit.UpperLimit;
                // For Equal the single value shown in the upper box comes from EqualLimit,
                // matching the handler that relabels that box "Equal:".
                if (Limit.LimitType == LimitType.Equal)
                {
                    txtUpperLimit.Text = Limit.EqualLimit;
                }
                txtLowerLimit.Text = Limit.LowerLimit;
                txtUnit.Text = Limit.Unit;


            }


            TextTestTag.Text = oNode.Tag;
            // The flag is set only around this assignment so the checkbox handler still enables
            // the edit button and panel but skips opening the dialog.
            bIsInitialize = true;
            IsTieCondition.Checked = oNode.IsConditional;
            bIsInitialize = false;

            switch (oNode.TestType)
            {
                case TestType.CSharp: rbCSharp.Checked = true; break;
                case TestType.Python: rbPython.Checked = true; break;
                case TestType.Visual: rbVisual.Checked = true; break;
                case TestType.Module:
                    rbLoadModule.Checked = true;
                    // An unlisted module name gives -1 here, which OnLoad later turns into index
                    // 0.
                    cbBoxModule.SelectedIndex = cbBoxModule.Items.IndexOf(oNode.CustomModuleName);
                    break;
            }

            TextTestImplMethod.Text = oNode.RunCommad;
            if (oNode.IsPreConditionalTest)
            {
                PreTest.Checked = true;
            }
            else
            {
                PostTest.Checked = true;
            }
            // If the node's lock state is not offered in the current mode (for example
            // SuperDeveloper while in Developer mode), the index becomes -1 and
            // DownloadInfoToTestNode leaves the node's lock state unchanged.
            comboLockState.SelectedIndex=comboLockState.Items.IndexOf(oNode.LockState.ToString());
            validateText();

        }

        /// <summary>
        /// Writes the controls back onto the node, replacing its ComplianceLimit with a new object.
        /// The module list is rebuilt from FWAppObj.lCustomStepModule first, keeping only
        /// subclasses of CustomTestStepModule, even when oNode is null.
        /// </summary>
        public void DownloadInfoToTestNode(ref TestNode oNode)
        {
            cbBoxModule.Items.Clear();
            if (FWAppObj.lCustomStepModule != null)
            {
                for (int i = 0; i < FWAppObj.lCustomStepModule.Count; i++)
                {
                    Type m = FWAppObj.lCustomStepModule[i];
                    if (m.IsSubclassOf(typeof(TestImplementation.CustomTestStepModule)))
                    {
                        cbBoxModule.Items.Add(m.ToString());
                    }
                }
            }
            if (oNode == null)
                return;

            oNode.IsGroup = false;
            oNode.TestNodeName = TestNameToAdd;
            // Both group fields come from the selected group node, so a group must be selected
            // before this runs.
            oNode.GroupName = TestGroup.TestNodeName;
            oNode.GroupTag = TestGroup.Tag;


            oNode.TestParam = TextParameters.Text;
            oNode.ComplianceLimit = new ComplianceLimit();
            ComplianceLimit NewLimit = oNode.ComplianceLimit;


            // TestLimitType is set by comboTestLimit_SelectedIndexChanged, and UpperLimit,
            // LowerLimit, Unit and CustomModuleName only by btnOK_Click. OK must therefore be
            // pressed before this copy, or the limit fields keep whatever they held before.
            NewLimit.LimitType = TestLimitType;
            NewLimit.UpperLimit = UpperLimit;
            NewLimit.LowerLimit = LowerLimit;
            NewLimit.EqualLimit = UpperLimit;
            NewLimit.Unit = Unit;

            oNode.Tag = TextTestTag.Text;
            oNode.TestType = TestMethodType;
            // The custom module name is only written for Module steps, so other types keep any
            // earlier value. It is the one chosen when OK was pressed, since the rebuild above
            // clears the list's choice.
            if (oNode.TestType == TestType.Module)
                oNode.CustomModuleName = CustomModuleName;
            oNode.RunCommad = TextTestImplMethod.Text;
            oNode.IsConditional = IsTieCondition.Checked;
            // The Post-Test radio is the only other choice, so an unchecked Pre-Test means a
            // post-condition test.
            oNode.IsPreConditionalTest = PreTest.Checked==true?true:false;
            oNode.ConnectionTag = comboConnectionTag.Text;
            // The text is parsed case-insensitively into LockState; a cleared selection skips the
            // write.
            if (comboLockState.SelectedIndex != -1)
                oNode.LockState = (LockState)Enum.Parse(typeof(LockState), comboLockState.Items[comboLockState.SelectedIndex].ToString(), true);
            oNode.IsInformative = chkboxInformative.Checked;

        }


        /// <summary>
        /// Chooses the limit type from the item text and enables only the boxes that type uses; an
        /// index of -1 leaves everything as is.
        /// </summary>
        private void comboTestLimit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (comboTestLimit.SelectedIndex == -1)
            {
                return;
            }

            // Reset on every change so the "Equal:" label set for "=" does not carry over to other
            // types.
            lblUpperLimit.Text = "Upper Limit:";
            // Matching is by text, so a designer item not listed here leaves TestLimitType
            // unchanged.
            switch (comboTestLimit.Items[comboTestLimit.SelectedIndex].ToString())
            {
                case "True or False":
                    TestLimitType = LimitType.TrueFalse;
                    txtLowerLimit.Enabled = false;
                    lblLowerLimit.Enabled = false;
                    txtUpperLimit.Enabled = false;
                    lblUpperLimit.Enabled = false;
                   
                    break;
                case "<":
                    TestLimitType = LimitType.LessThan;
                    txtLowerLimit.Enabled = false;
                    lblLowerLimit.Enabled = false;
                    txtUpperLimit.Enabled = true;
                    lblUpperLimit.Enabled = true;

                    break;
                case "< >":
                    TestLimitType = LimitType.Range;
                    txtLowerLimit.Enabled = true;
                    lblLowerLimit.Enabled = true;
                    txtUpperLimit.Enabled = true;
                    lblUpperLimit.Enabled = true;

                    break;
                case ">":
                    TestLimitType = LimitType.GreaterThan;
                    txtLowerLimit.Enabled = true;
                    lblLowerLimit.Enabled = true;
                    txtUpperLimit.Enabled = false;
                    lblUpperLimit.Enabled = false;
                    break;
                case "<=":
                    TestLimitType = LimitType.LessThanEqual;
                    txtLowerLimit.Enabled = false;
                    lblLowerLimit.Enabled = false;
                    txtUpperLimit.Enabled = true;
                    lblUpperLimit.Enabled = true;
                    break;
                case "=<>=":
                    TestLimitType = LimitType.RangeEqual;
                    txtLowerLimit.Enabled = true;
                    lblLowerLimit.Enabled = true;
                    txtUpperLimit.Enabled = true;
                    lblUpperLimit.Enabled = true;
                    break;
                case ">=":
                    TestLimitType = LimitType.GreaterThanEqual;
                    txtLowerLimit.Enabled = true;
                    lblLowerLimit.Enabled = true;
                    txtUpperLimit.Enabled = false;
                    lblUpperLimit.Enabled = false;
                    break;
                case "=":
                    lblUpperLimit.Text = "Equal:";
                    TestLimitType = LimitType.Equal;
                    txtLowerLimit.Enabled = false;
                    lblLowerLimit.Enabled = false;
                    txtUpperLimit.Enabled = true;
                    lblUpperLimit.Enabled = true;
                    break;
                case "Dynamic":
                    TestLimitType = LimitType.Dynamic;
                    txtLowerLimit.Enabled = false;
                    lblLowerLimit.Enabled = false;
                    txtUpperLimit.Enabled = false;
                    lblUpperLimit.Enabled = false;
                    break;



            }

        }

        /// <summary>
        /// Shows the condition dialog for m_oNode and, on OK, writes the edited list straight onto
        /// that node rather than waiting for DownloadInfoToTestNode.
        /// </summary>
        private void btnEditCondition_Click(object sender, System.EventArgs e)
        {
            AppFrameWork.TestConditionsObj.TestConditionComputationDlg dlg = new AppFrameWork.TestConditionsObj.TestConditionComputationDlg();
            dlg.InitializeControls();
            dlg.UpdateConditionIteration(m_oNode);
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_oNode.TestConditions = dlg.GetConditionIterationList();

            }
        }

        /// <summary>
        /// Checking the tie enables Edit Conditions and disables the pre/post group, since those
        /// choices apply only to non-condition runs.
        /// </summary>
        private void IsTieCondition_CheckedChanged(object sender, EventArgs e)
        {
            if (IsTieCondition.Checked)

                btnEditCondition.Enabled = true;
            else
                btnEditCondition.Enabled = false;
            pnlNonCondition.Enabled = !IsTieCondition.Checked;
            // A user check opens the dialog at once; loading a node sets bIsInitialize to avoid
            // that.
            if (!bIsInitialize)
            {
                if (IsTieCondition.Checked == true)
                    btnEditCondition_Click(sender, e);
            }
        }

        private void PostTest_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Python, Visual and Load Module enable the shared Edit Script button; C# disables it.
        /// </summary>
        private void rbPython_CheckedChanged(object sender, EventArgs e)
        {
            btnEditScriptModule.Enabled = true;
        }

        /// <summary>
        /// Opens the named Python script, creating a starter file first if it does not exist, under
        /// the application's script folder.
        /// </summary>
        private void btnEditScript_Click(object sender, EventArgs e)
        {
            if (TextTestImplMethod.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("You must defined a python script to be able to edit");
                return;
            }
            // First check whether the text has .py.
            string strFile = FWAppObj.GetAppScriptPath() + "\\" + TextTestImplMethod.Text;
            // The check is case-insensitive through ToUpper. Example: "MyTest" becomes
            // "<scripts>\MyTest.py", while "MyTest.PYW" is kept.
            if (!strFile.ToUpper().EndsWith(".PY") && !strFile.ToUpper().EndsWith(".PYW"))
                strFile += ".py";

            // Check whether the file exists. Create one if it doesn't.
            if (!File.Exists(strFile))
            {
                // The starter file imports the framework modules and reports the start of the run
                // with the current test name.
                StreamWriter tw = new StreamWriter(strFile);

                tw.WriteLine("import sys;");
                tw.WriteLine("import FWTCPIPClient;");
                tw.WriteLine("from FWAppObj import *");
                tw.WriteLine("from ResultReport import *");
                tw.WriteLine("from Equipment import *");
                // Extra line for some white space...
                tw.WriteLine();
                tw.WriteLine();

                tw.WriteLine("FWAppObj.UpdateRunStats(\"Start Running Test\\n\")");
                tw.WriteLine("print FWAppObj.GetCurrentTestName()\n");

                tw.Close();
            }

            // The editor runs as a separate process and is not waited on, so the dialog stays
            // usable.
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = "C:\\Python27\\python.exe";
            myProcess.StartInfo.Arguments = "C:\\Python27\\Lib\\idlelib\\idle.pyw \"" + strFile + "\"";
            myProcess.Start();
        }


        private void TextTestTag_TextChanged(object sender, EventArgs e)
        {
            validateText();
        }

        private void DlgTestDefinition_Load(object sender, EventArgs e)
        {
            validateText();
        }

        /// <summary>
        /// An informative test is forced to a True/False limit; unchecking leaves the limit as it
        /// is.
        /// </summary>
        private void chkboxInformative_CheckedChanged(object sender, EventArgs e)
        {
            if (chkboxInformative.Checked)
            {
                comboTestLimit.SelectedIndex = 0;
            }


        }

        private void rbVisual_CheckedChanged(object sender, EventArgs e)
        {
            btnEditScriptModule.Enabled = true;
        }

        private void rbCSharp_CheckedChanged(object sender, EventArgs e)
        {
            btnEditScriptModule.Enabled = false;
        }



        /// <summary>
        /// Opens or starts "&lt;app&gt;\visualscripts\&lt;name&gt;.xml" in a RunScript.Main window,
        /// creating the folder first when it is missing.
        /// </summary>
        private void btnEditVisualScript_Click(object sender, EventArgs e)
        {
            if (TextTestImplMethod.Text == "")
            {
                FWAppObj.ShowMessage("You must defined a visual script name to be able to edit", "Error", "OK");
                return;
            }
            string filepath = FWAppObj.GetAppPath();
            filepath =filepath + "\\visualscripts\\" + TextTestImplMethod.Text;
            filepath = filepath + ".xml";

            if (!Directory.Exists(FWAppObj.GetAppPath() + "\\visualscripts"))
            {
                Directory.CreateDirectory(FWAppObj.GetAppPath() + "\\visualscripts");
            }
            // Show is non-modal, so this returns at once and the dialog stays open.
            RunScript.Main g = new RunScript.Main(filepath, "");
            g.Show();
        }

        /// <summary>
        /// The single visible Edit Script button dispatches on the selected implementation kind.
        /// </summary>
        private void btnEditScriptModule_Click(object sender, EventArgs e)
        {
            if(rbCSharp.Checked)
            {
                System.Windows.Forms.MessageBox.Show("This function is not available for c#.");
            }
            if(rbPython.Checked)
            {
                btnEditScript_Click(sender, e);
            }
            if(rbVisual.Checked)
            {
                btnEditVisualScript_Click(sender, e);
            }
            // A module needs a tag, a script name and a selected module before its GUI is opened.
            if(rbLoadModule.Checked)
            {
                if (string.IsNullOrEmpty(TextTestTag.Text))
                {
                    FWAppObj.ShowMessage("Please define a Test Tag", "Error", "OK");
                    return;
                }
                if (string.IsNullOrEmpty(TextTestImplMethod.Text))
                {
                    FWAppObj.ShowMessage("Please define a Test Script Name", "Error", "OK");
                    return;
                }
                if (cbBoxModule.SelectedIndex == -1)
                {
                   
                    return;

                }
                if (!(cbBoxModule.Text == ""))
                {
                    for (int i = 0; i < FWAppObj.lCustomStepModule.Count; i++)
                    {
                        Type m = FWAppObj.lCustomStepModule[i];
                        if (m.IsSubclassOf(typeof(TestImplementation.CustomTestStepModule)))
                        {
                            // Matching uses Contains, so a short designer name such as
                            // "CalibrationStepModule" also matches the full type name; the first
                            // match in list order is used.
                            if (m.ToString().Contains(cbBoxModule.Text))
                            {


                                // create object
                                TestImplementation.CustomTestStepModule module = (TestImplementation.CustomTestStepModule)Activator.CreateInstance(m);
                                module.CreateObject();
                                module.TestTag = TextTestTag.Text;
                                module.ScriptName = TextTestImplMethod.Text;
                                module.ModuleName = cbBoxModule.Text;
                                module.oTestNode = m_oNode;
                                // The module's GUI loads only after its license check passes;
                                // otherwise an error message is shown and nothing opens.
                                if (module.ValidateLicense())
                                {
                                    module.LoadGUI();
                                }
                                else
                                {
                                    FWAppObj.ShowMessage("Please Installed required License to load the module.", "License Error", "OK");
                                    return;
                                }
                                break;
                            }

                        }
                    }

                }

            }

        }

        private void rbLoadModule_CheckedChanged(object sender, EventArgs e)
        {
            btnEditScriptModule.Enabled = true;
        }

        /// <summary>
        /// Checks the tag on every edit and enables OK only when it matches the pattern and names
        /// no other node in the tree.
        /// </summary>
        private bool validateText()
        {
            bool bPass = true;
            bool bPassTag = true;
            // Accepts a letter followed by letters, digits or single/multiple underscores between
            // them, always ending in a letter or digit. "Temp_1" passes; "1Temp", "Temp_" and an
            // empty tag fail.
            System.Text.RegularExpressions.Regex rex1 = new
                System.Text.RegularExpressions.Regex("((^([a-zA-Z][a-zA-Z0-9]*(_*[a-zA-Z0-9]+)+)$))|(^[a-zA-Z]+[a-zA-Z0-9]*$)");
            if (!rex1.IsMatch(TextTestTag.Text))
            {
                errorProviderTestTag.SetError(TextTestTag, "Test Tag must start with a letter and contain only letters, underscore or numbers. " +
                    "example: Temperature, Temp_1");
                bPass = false;
            }
            else
            {
                errorProviderTestTag.SetError(TextTestTag, "");
                bPass = true;
            }

            // The node being edited may keep its own tag; any other node with that tag blocks OK
            // with a conflict message.
            if (FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, TextTestTag.Text, "Tag") != null)
                if (FWAppObj.TestTree.GetNode(FWAppObj.TestTree.Node, TextTestTag.Text, "Tag") != m_oNode)
                {
                    errorProviderTestTag.SetError(TextTestTag, "Test Tag conflicts with other test tag name. Please choose a different name.");
                    bPass = false;
                }
                else
                    if (bPass)
                    {
                        errorProviderTestTag.SetError(TextTestTag, "");
                        bPass = true;
                    }

            if (bPass && bPassTag)
                btnOK.Enabled = true;
            else
                btnOK.Enabled = false;
       
            return true;
        }

        /// <summary>
        /// Runs the same tag check when a script is picked from the list.
        /// </summary>
        private void TextTestImplMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            validateText();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true for an explicit Dispose; then components, which own the error
            // providers, are released before the base form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtUpperLimit = new System.Windows.Forms.TextBox();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lblLowerLimit = new System.Windows.Forms.Label();
            this.comboTestLimit = new System.Windows.Forms.ComboBox();
            this.txtLowerLimit = new System.Windows.Forms.TextBox();
            this.lblUpperLimit = new System.Windows.Forms.Label();
            this.IsTieCondition = new System.Windows.Forms.CheckBox();
            this.btnEditCondition = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.TextParameters = new System.Windows.Forms.TextBox();
            this.rbPython = new System.Windows.Forms.RadioButton();
            this.rbCSharp = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnEditScriptModule = new System.Windows.Forms.Button();
            this.cbBoxModule = new System.Windows.Forms.ComboBox();
            this.rbLoadModule = new System.Windows.Forms.RadioButton();
            this.btnEditVisualScript = new System.Windows.Forms.Button();
            this.rbVisual = new System.Windows.Forms.RadioButton();
            this.comboConnectionTag = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnEditScript = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.TextTestTag = new System.Windows.Forms.TextBox();
            this.TextAddTestName = new System.Windows.Forms.TextBox();
            this.ComboBoxAddToGroup = new System.Windows.Forms.ComboBox();
            this.TextTestImplMethod = new System.Windows.Forms.ComboBox();
            this.PanelTestConditions = new System.Windows.Forms.Panel();
            this.pnlNonCondition = new System.Windows.Forms.GroupBox();
            this.PreTest = new System.Windows.Forms.RadioButton();
            this.PostTest = new System.Windows.Forms.RadioButton();
            this.label10 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.chkboxInformative = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.pnlLockState = new System.Windows.Forms.Panel();
            this.comboLockState = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.errorProviderTestTag = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderTestImpl = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            this.PanelTestConditions.SuspendLayout();
            this.pnlNonCondition.SuspendLayout();
            this.panel3.SuspendLayout();
            this.pnlLockState.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestTag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestImpl)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(185, 478);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(166, 38);
            this.btnOK.TabIndex = 18;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(83, 257);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(0, 13);
            this.label6.TabIndex = 13;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 145);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 13);
            this.label7.TabIndex = 20;
            this.label7.Text = "Unit:";
            // 
            // txtUpperLimit
            // 
            this.txtUpperLimit.Location = new System.Drawing.Point(84, 90);
            this.txtUpperLimit.Name = "txtUpperLimit";
            this.txtUpperLimit.Size = new System.Drawing.Size(126, 20);
            this.txtUpperLimit.TabIndex = 15;
            // 
            // txtUnit
            // 
            this.txtUnit.Location = new System.Drawing.Point(84, 142);
            this.txtUnit.Name = "txtUnit";
            this.txtUnit.Size = new System.Drawing.Size(126, 20);
            this.txtUnit.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 67);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Test Limits:";
            // 
            // lblLowerLimit
            // 
            this.lblLowerLimit.AutoSize = true;
            this.lblLowerLimit.Location = new System.Drawing.Point(14, 123);
            this.lblLowerLimit.Name = "lblLowerLimit";
            this.lblLowerLimit.Size = new System.Drawing.Size(63, 13);
            this.lblLowerLimit.TabIndex = 18;
            this.lblLowerLimit.Text = "Lower Limit:";
            // 
            // comboTestLimit
            // 
            this.comboTestLimit.FormattingEnabled = true;
            this.comboTestLimit.Items.AddRange(new object[] {
            "True or False",
            "<",
            "<=",
            "< >",
            "=<>=",
            ">",
            ">=",
            "=",
            "Dynamic"});
            this.comboTestLimit.Location = new System.Drawing.Point(84, 64);
            this.comboTestLimit.Name = "comboTestLimit";
            this.comboTestLimit.Size = new System.Drawing.Size(126, 21);
            this.comboTestLimit.TabIndex = 14;
            this.comboTestLimit.SelectedIndexChanged += new System.EventHandler(this.comboTestLimit_SelectedIndexChanged);
            // 
            // txtLowerLimit
            // 
            this.txtLowerLimit.Location = new System.Drawing.Point(84, 116);
            this.txtLowerLimit.Name = "txtLowerLimit";
            this.txtLowerLimit.Size = new System.Drawing.Size(126, 20);
            this.txtLowerLimit.TabIndex = 17;
            // 
            // lblUpperLimit
            // 
            this.lblUpperLimit.AutoSize = true;
            this.lblUpperLimit.Location = new System.Drawing.Point(14, 94);
            this.lblUpperLimit.Name = "lblUpperLimit";
            this.lblUpperLimit.Size = new System.Drawing.Size(63, 13);
            this.lblUpperLimit.TabIndex = 16;
            this.lblUpperLimit.Text = "Upper Limit:";
            // 
            // IsTieCondition
            // 
            this.IsTieCondition.AutoSize = true;
            this.IsTieCondition.Location = new System.Drawing.Point(17, 39);
            this.IsTieCondition.Name = "IsTieCondition";
            this.IsTieCondition.Size = new System.Drawing.Size(104, 17);
            this.IsTieCondition.TabIndex = 9;
            this.IsTieCondition.Text = "Tie to conditions";
            this.IsTieCondition.UseVisualStyleBackColor = true;
            this.IsTieCondition.CheckedChanged += new System.EventHandler(this.IsTieCondition_CheckedChanged);
            // 
            // btnEditCondition
            // 
            this.btnEditCondition.Location = new System.Drawing.Point(148, 26);
            this.btnEditCondition.Name = "btnEditCondition";
            this.btnEditCondition.Size = new System.Drawing.Size(90, 46);
            this.btnEditCondition.TabIndex = 10;
            this.btnEditCondition.Text = "Edit Conditions";
            this.btnEditCondition.UseVisualStyleBackColor = true;
            this.btnEditCondition.Click += new System.EventHandler(this.btnEditCondition_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(19, 337);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(87, 13);
            this.label8.TabIndex = 24;
            this.label8.Text = "Test Parameters:";
            // 
            // TextParameters
            // 
            this.TextParameters.Location = new System.Drawing.Point(19, 357);
            this.TextParameters.Name = "TextParameters";
            this.TextParameters.Size = new System.Drawing.Size(317, 20);
            this.TextParameters.TabIndex = 8;
            // 
            // rbPython
            // 
            this.rbPython.AutoSize = true;
            this.rbPython.Location = new System.Drawing.Point(93, 166);
            this.rbPython.Name = "rbPython";
            this.rbPython.Size = new System.Drawing.Size(58, 17);
            this.rbPython.TabIndex = 5;
            this.rbPython.TabStop = true;
            this.rbPython.Text = "Python";
            this.rbPython.UseVisualStyleBackColor = true;
            this.rbPython.CheckedChanged += new System.EventHandler(this.rbPython_CheckedChanged);
            // 
            // rbCSharp
            // 
            this.rbCSharp.AutoSize = true;
            this.rbCSharp.Location = new System.Drawing.Point(22, 166);
            this.rbCSharp.Name = "rbCSharp";
            this.rbCSharp.Size = new System.Drawing.Size(39, 17);
            this.rbCSharp.TabIndex = 4;
            this.rbCSharp.TabStop = true;
            this.rbCSharp.Text = "C#";
            this.rbCSharp.UseVisualStyleBackColor = true;
            this.rbCSharp.CheckedChanged += new System.EventHandler(this.rbCSharp_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 289);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Test Script:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Test Name:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 123);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Add To:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 82);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Tag:";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnEditScriptModule);
            this.panel1.Controls.Add(this.cbBoxModule);
            this.panel1.Controls.Add(this.rbLoadModule);
            this.panel1.Controls.Add(this.btnEditVisualScript);
            this.panel1.Controls.Add(this.rbVisual);
            this.panel1.Controls.Add(this.comboConnectionTag);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.btnEditScript);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.TextTestTag);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.TextParameters);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.rbPython);
            this.panel1.Controls.Add(this.TextAddTestName);
            this.panel1.Controls.Add(this.ComboBoxAddToGroup);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.rbCSharp);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.TextTestImplMethod);
            this.panel1.Location = new System.Drawing.Point(9, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(368, 429);
            this.panel1.TabIndex = 27;
            // 
            // btnEditScriptModule
            // 
            this.btnEditScriptModule.Location = new System.Drawing.Point(282, 166);
            this.btnEditScriptModule.Name = "btnEditScriptModule";
            this.btnEditScriptModule.Size = new System.Drawing.Size(71, 22);
            this.btnEditScriptModule.TabIndex = 32;
            this.btnEditScriptModule.Text = "Edit Script";
            this.btnEditScriptModule.UseVisualStyleBackColor = true;
            this.btnEditScriptModule.Click += new System.EventHandler(this.btnEditScriptModule_Click);
            // 
            // cbBoxModule
            // 
            this.cbBoxModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBoxModule.FormattingEnabled = true;
            this.cbBoxModule.ItemHeight = 13;
            this.cbBoxModule.Items.AddRange(new object[] {
            "CalibrationStepModule",
            "StandardMeasurementStepModule",
            "SigTestMeasurementStepModule"});
            this.cbBoxModule.Location = new System.Drawing.Point(121, 194);
            this.cbBoxModule.Name = "cbBoxModule";
            this.cbBoxModule.Size = new System.Drawing.Size(215, 21);
            this.cbBoxModule.TabIndex = 31;
            // 
            // rbLoadModule
            // 
            this.rbLoadModule.AutoSize = true;
            this.rbLoadModule.Location = new System.Drawing.Point(19, 198);
            this.rbLoadModule.Name = "rbLoadModule";
            this.rbLoadModule.Size = new System.Drawing.Size(87, 17);
            this.rbLoadModule.TabIndex = 30;
            this.rbLoadModule.TabStop = true;
            this.rbLoadModule.Text = "Load Module";
            this.rbLoadModule.UseVisualStyleBackColor = true;
            this.rbLoadModule.CheckedChanged += new System.EventHandler(this.rbLoadModule_CheckedChanged);
            // 
            // btnEditVisualScript
            // 
            this.btnEditVisualScript.Location = new System.Drawing.Point(242, 260);
            this.btnEditVisualScript.Name = "btnEditVisualScript";
            this.btnEditVisualScript.Size = new System.Drawing.Size(71, 22);
            this.btnEditVisualScript.TabIndex = 29;
            this.btnEditVisualScript.Text = "Edit Script";
            this.btnEditVisualScript.UseVisualStyleBackColor = true;
            this.btnEditVisualScript.Visible = false;
            this.btnEditVisualScript.Click += new System.EventHandler(this.btnEditVisualScript_Click);
            // 
            // rbVisual
            // 
            this.rbVisual.AutoSize = true;
            this.rbVisual.Location = new System.Drawing.Point(175, 166);
            this.rbVisual.Name = "rbVisual";
            this.rbVisual.Size = new System.Drawing.Size(53, 17);
            this.rbVisual.TabIndex = 28;
            this.rbVisual.TabStop = true;
            this.rbVisual.Text = "Visual";
            this.rbVisual.UseVisualStyleBackColor = true;
            this.rbVisual.CheckedChanged += new System.EventHandler(this.rbVisual_CheckedChanged);
            // 
            // comboConnectionTag
            // 
            this.comboConnectionTag.FormattingEnabled = true;
            this.comboConnectionTag.Location = new System.Drawing.Point(22, 396);
            this.comboConnectionTag.Name = "comboConnectionTag";
            this.comboConnectionTag.Size = new System.Drawing.Size(275, 21);
            this.comboConnectionTag.TabIndex = 27;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(20, 379);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(86, 13);
            this.label12.TabIndex = 26;
            this.label12.Text = "Connection Tag:";
            // 
            // btnEditScript
            // 
            this.btnEditScript.Location = new System.Drawing.Point(160, 260);
            this.btnEditScript.Name = "btnEditScript";
            this.btnEditScript.Size = new System.Drawing.Size(71, 22);
            this.btnEditScript.TabIndex = 6;
            this.btnEditScript.Text = "Edit Script";
            this.btnEditScript.UseVisualStyleBackColor = true;
            this.btnEditScript.Visible = false;
            this.btnEditScript.Click += new System.EventHandler(this.btnEditScript_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(3, 9);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(90, 13);
            this.label9.TabIndex = 25;
            this.label9.Text = "Test Definition";
            // 
            // TextTestTag
            // 
            this.TextTestTag.Location = new System.Drawing.Point(25, 101);
            this.TextTestTag.Name = "TextTestTag";
            this.TextTestTag.Size = new System.Drawing.Size(145, 20);
            this.TextTestTag.TabIndex = 2;
            this.TextTestTag.TextChanged += new System.EventHandler(this.TextTestTag_TextChanged);
            // 
            // TextAddTestName
            // 
            this.TextAddTestName.Location = new System.Drawing.Point(22, 59);
            this.TextAddTestName.Name = "TextAddTestName";
            this.TextAddTestName.Size = new System.Drawing.Size(314, 20);
            this.TextAddTestName.TabIndex = 1;
            // 
            // ComboBoxAddToGroup
            // 
            this.ComboBoxAddToGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBoxAddToGroup.FormattingEnabled = true;
            this.ComboBoxAddToGroup.ItemHeight = 13;
            this.ComboBoxAddToGroup.Items.AddRange(new object[] {
            "Root"});
            this.ComboBoxAddToGroup.Location = new System.Drawing.Point(22, 139);
            this.ComboBoxAddToGroup.Name = "ComboBoxAddToGroup";
            this.ComboBoxAddToGroup.Size = new System.Drawing.Size(328, 21);
            this.ComboBoxAddToGroup.TabIndex = 7;
            // 
            // TextTestImplMethod
            // 
            this.TextTestImplMethod.Location = new System.Drawing.Point(22, 313);
            this.TextTestImplMethod.Name = "TextTestImplMethod";
            this.TextTestImplMethod.Size = new System.Drawing.Size(314, 21);
            this.TextTestImplMethod.TabIndex = 7;
            this.TextTestImplMethod.SelectedIndexChanged += new System.EventHandler(this.TextTestImplMethod_SelectedIndexChanged);
            // 
            // PanelTestConditions
            // 
            this.PanelTestConditions.BackColor = System.Drawing.Color.White;
            this.PanelTestConditions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PanelTestConditions.Controls.Add(this.pnlNonCondition);
            this.PanelTestConditions.Controls.Add(this.label10);
            this.PanelTestConditions.Controls.Add(this.IsTieCondition);
            this.PanelTestConditions.Controls.Add(this.btnEditCondition);
            this.PanelTestConditions.Location = new System.Drawing.Point(369, 26);
            this.PanelTestConditions.Name = "PanelTestConditions";
            this.PanelTestConditions.Size = new System.Drawing.Size(243, 141);
            this.PanelTestConditions.TabIndex = 28;
            // 
            // pnlNonCondition
            // 
            this.pnlNonCondition.Controls.Add(this.PreTest);
            this.pnlNonCondition.Controls.Add(this.PostTest);
            this.pnlNonCondition.Location = new System.Drawing.Point(17, 72);
            this.pnlNonCondition.Name = "pnlNonCondition";
            this.pnlNonCondition.Size = new System.Drawing.Size(170, 61);
            this.pnlNonCondition.TabIndex = 28;
            this.pnlNonCondition.TabStop = false;
            this.pnlNonCondition.Text = "Non-condition run";
            // 
            // PreTest
            // 
            this.PreTest.AutoSize = true;
            this.PreTest.Checked = true;
            this.PreTest.Location = new System.Drawing.Point(17, 25);
            this.PreTest.Name = "PreTest";
            this.PreTest.Size = new System.Drawing.Size(65, 17);
            this.PreTest.TabIndex = 11;
            this.PreTest.TabStop = true;
            this.PreTest.Text = "Pre-Test";
            this.PreTest.UseVisualStyleBackColor = true;
            // 
            // PostTest
            // 
            this.PostTest.AutoSize = true;
            this.PostTest.Location = new System.Drawing.Point(17, 43);
            this.PostTest.Name = "PostTest";
            this.PostTest.Size = new System.Drawing.Size(70, 17);
            this.PostTest.TabIndex = 12;
            this.PostTest.Text = "Post-Test";
            this.PostTest.UseVisualStyleBackColor = true;
            this.PostTest.CheckedChanged += new System.EventHandler(this.PostTest_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(3, 9);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(95, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "Test Conditions";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.chkboxInformative);
            this.panel3.Controls.Add(this.label11);
            this.panel3.Controls.Add(this.txtUpperLimit);
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.lblUpperLimit);
            this.panel3.Controls.Add(this.txtLowerLimit);
            this.panel3.Controls.Add(this.txtUnit);
            this.panel3.Controls.Add(this.comboTestLimit);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.lblLowerLimit);
            this.panel3.Location = new System.Drawing.Point(369, 166);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(243, 200);
            this.panel3.TabIndex = 29;
            // 
            // chkboxInformative
            // 
            this.chkboxInformative.AutoSize = true;
            this.chkboxInformative.Location = new System.Drawing.Point(17, 38);
            this.chkboxInformative.Name = "chkboxInformative";
            this.chkboxInformative.Size = new System.Drawing.Size(102, 17);
            this.chkboxInformative.TabIndex = 22;
            this.chkboxInformative.Text = "Informative Test";
            this.chkboxInformative.UseVisualStyleBackColor = true;
            this.chkboxInformative.CheckedChanged += new System.EventHandler(this.chkboxInformative_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(14, 17);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(72, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Test Limits:";
            // 
            // pnlLockState
            // 
            this.pnlLockState.BackColor = System.Drawing.Color.White;
            this.pnlLockState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLockState.Controls.Add(this.comboLockState);
            this.pnlLockState.Controls.Add(this.label13);
            this.pnlLockState.Location = new System.Drawing.Point(369, 345);
            this.pnlLockState.Name = "pnlLockState";
            this.pnlLockState.Size = new System.Drawing.Size(243, 110);
            this.pnlLockState.TabIndex = 22;
            // 
            // comboLockState
            // 
            this.comboLockState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLockState.FormattingEnabled = true;
            this.comboLockState.Items.AddRange(new object[] {
            "User",
            "Developer",
            "SuperDeveloper"});
            this.comboLockState.Location = new System.Drawing.Point(84, 50);
            this.comboLockState.Name = "comboLockState";
            this.comboLockState.Size = new System.Drawing.Size(126, 21);
            this.comboLockState.TabIndex = 15;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(14, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(73, 13);
            this.label13.TabIndex = 0;
            this.label13.Text = "Lock State:";
            // 
            // errorProviderTestTag
            // 
            this.errorProviderTestTag.ContainerControl = this;
            // 
            // errorProviderTestImpl
            // 
            this.errorProviderTestImpl.ContainerControl = this;
            // 
            // DlgTestDefinition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(653, 528);
            this.Controls.Add(this.pnlLockState);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.PanelTestConditions);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel1);
            this.Name = "DlgTestDefinition";
            this.ShowIcon = false;
            this.Text = "Test Definition";
            this.Load += new System.EventHandler(this.DlgTestDefinition_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PanelTestConditions.ResumeLayout(false);
            this.PanelTestConditions.PerformLayout();
            this.pnlNonCondition.ResumeLayout(false);
            this.pnlNonCondition.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.pnlLockState.ResumeLayout(false);
            this.pnlLockState.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestTag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTestImpl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
