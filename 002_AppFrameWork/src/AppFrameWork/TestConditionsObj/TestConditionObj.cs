/*
 * Builds a dialog for choosing, per test condition, which variables to iterate, then expands those
 * choices into every cross-condition combination that the user sorts into accepted and rejected
 * lists. InitializeControls must run after construction; it creates one CustTestConditionTabPage
 * per TestCondition in FWAppObj.TestConditionContainer, each with four special boxes plus one
 * checkbox per variable. GetConditionSelected turns each page's checks into a ConditionIteration,
 * and GenerateConditionList takes the cross product of those lists in tab order.
 * UpdateConditionIteration restores a TestNode's stored combinations by ticking their boxes,
 * regenerating, and moving every generated combination that matches none of them to the rejected
 * list. GetConditionIterationList reads back the accepted list, and TestVar and ConditionIteration
 * are the serializable data passed between the dialog and test nodes.
 */
using AppFrameWork.TestListObj;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace AppFrameWork.TestConditionsObj
{
    /// <summary>
    /// A tab page for one test condition; it owns its checkbox list and keeps a special box
    /// exclusive of every other box.
    /// </summary>
    public class CustTestConditionTabPage : TabPage
    {
        /// <summary>
        /// Every checkbox added through AddCheckBoxes, in insertion order; ReArrangeCheckBox lays
        /// them out in this order and the selection logic scans it the same way.
        /// </summary>
        List<CheckBox> listCheckBox = new List<CheckBox>();

        /// <summary>
        /// Names that mark the special selection modes; a checkbox whose Name matches one is
        /// treated as a mode rather than as a variable.
        /// </summary>
        List<string> listStandardName = new List<string>() { "All", "Any", "Highest", "Lowest" };

        /// <summary>
        /// Creates a checkbox whose Name and Text are both strConditionVar, so lookups by name and
        /// the Description later copied from Text both see the variable name; the box has no
        /// position until ReArrangeCheckBox runs.
        /// </summary>
        public void AddCheckBoxes(string strConditionVar, string strConditionDescription)
        {
            CheckBox oCheckBox = new CheckBox();

            // Subscribed before the box is stored, so every box, special or not, takes part in the
            // mutual exclusion below.
            oCheckBox.CheckStateChanged += oCheckBox_CheckStateChanged;

            oCheckBox.Name = strConditionVar;
            oCheckBox.Text = strConditionVar;
            listCheckBox.Add(oCheckBox);
            this.Controls.Add(oCheckBox);
        }

        /// <summary>
        /// Keeps special modes exclusive: checking a special box clears every other box, and
        /// checking a variable box clears the four special ones, e.g. ticking Any clears All,
        /// Highest, Lowest and all variables. Unchecking does nothing here, so the Checked = false
        /// assignments, which raise this event again on those boxes, do not cascade.
        /// </summary>
        void oCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            CheckBox oc = (CheckBox)sender;
            bool bIsSpecial = false;

            if (listStandardName.Contains(oc.Name))
            {
                bIsSpecial = true;
            }
            if (oc.Checked)
            {
                if (bIsSpecial)
                {
                    foreach (CheckBox objcheckbox in listCheckBox)
                    {
                        if (objcheckbox.Name != oc.Name)
                        {
                            objcheckbox.Checked = false;
                        }
                    }
                }
                else
                {
                    foreach (CheckBox objcheckbox in listCheckBox)
                    {
                        if (listStandardName.Contains(objcheckbox.Name))
                        {
                            objcheckbox.Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by Name, returning the first match or null when no box has that name.
        /// </summary>
        public CheckBox GetChecBoxByConditionTag(string strConditionTag)
        {
            foreach (CheckBox oCheckBox in listCheckBox)
            {
                if (oCheckBox.Name== strConditionTag)
                {
                    return oCheckBox;
                }
            }
            return null;
        }

        /// <summary>
        /// Places boxes on a four-column grid starting at (10, 20) with 80 by 20 pixel cells; for
        /// example the sixth box, i = 5, lands in column 5 % 4 = 1, row 5 / 4 = 1, at (90, 40).
        /// </summary>
        public void ReArrangeCheckBox()
        {
            int iX, iY;
            int iGridWidth, iGridHeight;
            int i = 0;

            iX = 10;
            iY = 20;
            iGridWidth = 80;
            iGridHeight = 20;

            foreach (CheckBox oCheckBox in listCheckBox)
            {
                oCheckBox.Location = new Point(iX + (i % 4) * iGridWidth, iY + (i / 4) * iGridHeight);
                oCheckBox.BringToFront();
                i++;
            }
        }

        /// <summary>
        /// Back reference to the owning dialog, set by InitializeControls.
        /// </summary>
        public TestConditionComputationDlg m_dlg=null;
        public CustTestConditionTabPage()
        {

        }

        /// <summary>
        /// Converts the page's checks into one ConditionIteration whose TestVars carry this page's
        /// Name as ParentVar. The first checked special box decides the result: All yields every
        /// variable box whether checked or not, while Any, Highest or Lowest yields a single
        /// TestVar named after that mode. With no special box checked, every checked box is
        /// returned, and with nothing checked the iteration is empty.
        /// </summary>
        public ConditionIteration GetConditionSelected()
        {
            ConditionIteration oIter = new ConditionIteration();
            foreach (CheckBox oCheckBox in listCheckBox)
            {
                if (listStandardName.Contains(oCheckBox.Name))
                {
                    if (oCheckBox.Checked)
                    {
                        if (oCheckBox.Name == "All")
                        {
                            foreach (CheckBox oCheckBox1 in listCheckBox)
                            {
                                if (!listStandardName.Contains(oCheckBox1.Name))
                                {
                                    TestVar oTestVar = new TestVar();
                                    oTestVar.ParentVar = this.Name;

                                    oTestVar.Variable = oCheckBox1.Name;
                                    oTestVar.Description = oCheckBox1.Text;
                                    oIter.lTestVars.Add(oTestVar);
                                }
                            }
                            return oIter;
                        }
                        else
                        {
                            TestVar oTestVar = new TestVar();
                            oTestVar.ParentVar = this.Name;

                            oTestVar.Variable = oCheckBox.Name;
                            oTestVar.Description = oCheckBox.Text;
                            oIter.lTestVars.Add(oTestVar);
                            return oIter;
                        }
                    }
                }
            }
            // Reached only when no special box is checked, so this loop collects just variable
            // boxes.
            foreach (CheckBox oCheckBox in listCheckBox)
            {
                if (oCheckBox.Checked)
                {
                    TestVar oTestVar = new TestVar();
                    oTestVar.ParentVar = this.Name;

                    oTestVar.Variable = oCheckBox.Name;
                    oTestVar.Description = oCheckBox.Text;
                    oIter.lTestVars.Add(oTestVar);
                }
            }
            return oIter;
        }
    }
    /// <summary>
    /// Dialog hosting the per-condition pages and the accepted and rejected combination lists;
    /// every method after the constructor reads oRootTabControl, which stays null until
    /// InitializeControls has run.
    /// </summary>
    public class TestConditionComputationDlg : Form
    {
        /// <summary>
        /// Runtime tab control holding one CustTestConditionTabPage per condition;
        /// tabControlReference from the designer is hidden and only lends its size.
        /// </summary>
        TabControl oRootTabControl;
        CheckBox AllCombination;
        TabControl tabControlReference;
        TabPage tabPage1;
        TabPage tabPage2;
        Button btnOK;
        ListBox listBoxAccepted;
        ListBox listBoxRejected;
        Button btnGenerate;
        Button btnAdd;
        Button btnRemove;
        Button btnCancel;
        Button btnFilter;
        TextBox txtFilterList;

        public TestConditionComputationDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds a page per TestCondition: the tab Name is the ConditionTag, which becomes the
        /// ParentVar of every TestVar the page yields, and the tab Text is the Description. The
        /// four special boxes are added first, then one box per variable, so the special boxes fill
        /// the first grid row. Condition.lTestVars is enumerated directly and must not be null.
        /// </summary>
        public void InitializeControls()
        {
            int iX = 0;

            oRootTabControl = new TabControl();
            oRootTabControl.Size = this.tabControlReference.Size;
            this.Controls.Add(oRootTabControl);
            oRootTabControl.Location = new Point(10,35);


            foreach (TestCondition Condition in FWAppObj.TestConditionContainer.lTestConditon)
            {
                CustTestConditionTabPage oTabPage = new CustTestConditionTabPage();

                oTabPage.Name = Condition.ConditionTag;
                oTabPage.Text = Condition.Description;
                oRootTabControl.TabPages.Add(oTabPage);
                oTabPage.BringToFront();
                oTabPage.m_dlg = this;

                List<string> listStandardName = new List<string>() { "All", "Any", "Highest", "Lowest" };
                
                foreach (string strStandardName in listStandardName)
                {
                    oTabPage.AddCheckBoxes(strStandardName, strStandardName);
                }

                foreach (TestVar oTestVar in Condition.lTestVars)
                {
                    oTabPage.AddCheckBoxes(oTestVar.Variable, oTestVar.Description);
                }

                oTabPage.ReArrangeCheckBox();
                // All exists because it was added just above; ticking it makes every variable on
                // the page the default selection.
                oTabPage.GetChecBoxByConditionTag("All").Checked = true;
            }
        }



        private void TestConditionComputationDlg_Load(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// One ConditionIteration per page, in tab order; the position in this list is the index
        /// GenerateConditionList recurses on.
        /// </summary>
        public List<ConditionIteration> GetConditionsFromTabPages()
        {
            List<ConditionIteration> lCondition = new List<ConditionIteration>();
            foreach (CustTestConditionTabPage oTabPage in oRootTabControl.TabPages)
            {
                ConditionIteration oIter = oTabPage.GetConditionSelected();
                lCondition.Add(oIter);
            }
            return lCondition;
        }

        

        /// <summary>
        /// Starts the recursion at the first page with no partial combination; the result holds one
        /// ConditionIteration per element of the cross product, e.g. pages selecting {a1, a2} and
        /// {b1} give a1,b1 and a2,b1.
        /// </summary>
        public List<ConditionIteration> GetAllPossibleConditions()
        {
            List<ConditionIteration> AllCombinations = new List<ConditionIteration>();

            GenerateConditionList( AllCombinations,0, null);
            return AllCombinations;
        }

        /// <summary>
        /// Recursive cross product: each level walks the selected variables of page iIndex, appends
        /// one to listVar, and recurses to the next page. A return of 0 means iIndex ran past the
        /// last page, so the caller copies listVar as a finished combination; any other level
        /// returns 1. If any page selects nothing, its level loops zero times and returns 1, so no
        /// combination is produced at all. Both list boxes are cleared and the pages re-read on
        /// every call.
        /// </summary>
        public int GenerateConditionList(List<ConditionIteration> AllCombinations, int iIndex,List<TestVar> listVar)
        {
            listBoxAccepted.Items.Clear();
            listBoxRejected.Items.Clear();
            List<ConditionIteration> lCondition = GetConditionsFromTabPages();
            if (lCondition == null)
                return 0;

            if (lCondition.Count <= iIndex)
                return 0;

            foreach (TestVar oVar in lCondition[iIndex].lTestVars)
            {
                // A fresh partial list per top-level choice, since the first call receives null.
                if (iIndex == 0)
                {
                    listVar = new List<TestVar>();
                }
                listVar.Add(oVar);
                int iRet = GenerateConditionList(AllCombinations, iIndex + 1, listVar);

                if (iRet == 0)
                {
                    ConditionIteration oIter = new ConditionIteration();
                    // Copies the items, because listVar keeps changing as the recursion
                    // backtracks.
                    oIter.lTestVars.AddRange(listVar);

                    AllCombinations.Add(oIter);
                }

                // Backtracks by removing the variable added at this level; TestVar does not
                // override Equals, so this removes by reference, and each level's TestVars are
                // fresh objects from its own GetConditionsFromTabPages call.
                listVar.Remove(oVar);
            }
            return 1;
        }

        /// <summary>
        /// Joins the Variable names with commas and drops the trailing comma, e.g. a1 and b1 give
        /// a1,b1; an empty list gives an empty string.
        /// </summary>
        private string ConditionToString(List<TestVar> lConditions)
        {
            string sStr = "";
            foreach (TestVar oVar in lConditions)
            {
                sStr +=oVar.Variable+",";
            }
            if(sStr!="")
             sStr=sStr.Remove(sStr.Length-1);
            return sStr;
        }

        /// <summary>
        /// Replaces the accepted list with every current combination; the rejected list is emptied
        /// as well, because GenerateConditionList clears it.
        /// </summary>
        private void GeneratePossibleConditionsToAddList()
        {
            List<ConditionIteration> l=GetAllPossibleConditions();
            listBoxAccepted.Items.Clear();
            foreach (ConditionIteration t in l)
            {
                this.listBoxAccepted.Items.Add(t);
            }
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {

            GeneratePossibleConditionsToAddList();
        }

        /// <summary>
        /// Moves the selected accepted combinations to the rejected list. Items are gathered first
        /// because removing them changes SelectedIndices while it is being enumerated.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.listBoxAccepted.SelectedIndices.Count <= 0)
            {
                return;
            }
            List<object> oRemoveList = new List<object>();
            foreach (int i in listBoxAccepted.SelectedIndices)
            {
                oRemoveList.Add(listBoxAccepted.Items[i]);
            }
            foreach(object o in oRemoveList)
            {
                listBoxRejected.Items.Add(o);
                listBoxAccepted.Items.Remove(o);
            }
            this.listBoxAccepted.SelectedIndex = -1;
            listBoxRejected.SelectedIndex = -1;
        }

        /// <summary>
        /// Mirror of btnRemove_Click, moving selected rejected combinations back to the accepted
        /// list.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (listBoxRejected.SelectedIndices.Count<=0)
            {
                return;
            }
            List<object> oRemoveList = new List<object>();
            foreach (int i in listBoxRejected.SelectedIndices)
            {
                oRemoveList.Add(listBoxRejected.Items[i]);
            }
            foreach (object o in oRemoveList)
            {
                listBoxAccepted.Items.Add(o);
                listBoxRejected.Items.Remove(o);
            }
            
            this.listBoxAccepted.SelectedIndex = -1;
            listBoxRejected.SelectedIndex = -1;
        }
        /// <summary>
        /// Finds the page whose Name equals the condition tag, or null when none does.
        /// </summary>
        public CustTestConditionTabPage GetTabPage(string strConditionTag)
        {
           

            foreach (CustTestConditionTabPage oTabPage in oRootTabControl.TabPages)
            {
                
                if (oTabPage.Name==strConditionTag)
                {
                    return oTabPage;
                }
            }
            return null;
        }

        /// <summary>
        /// Restores a TestNode's stored combinations into the dialog, or seeds the node with all
        /// combinations when it has none.
        /// </summary>
        public void UpdateConditionIteration(TestListObj.TestNode oNode)
        {
            if (oNode == null)
                return;
            if (oNode.IsConditional)
            {
                if (oNode.TestConditions != null)
                {
                    if ( oNode.TestConditions.Count>0)
                    {//conditonlist has changed
                        // Each combination holds one TestVar per condition, so a size that differs
                        // from the current number of conditions means the stored list no longer
                        // fits and is discarded.
                        if (oNode.TestConditions[0].lTestVars.Count != FWAppObj.TestConditionContainer.lTestConditon.Count)
                        {
                            oNode.TestConditions = new List<ConditionIteration>();
                        }
                    }

                }

            }
            // Ticks every stored variable's box before generating, because generation reads
            // checkbox states; ticking runs the page's handler, so a variable box clears the
            // default All box.
            if (oNode.TestConditions != null)
            {
                foreach (ConditionIteration Iter in oNode.TestConditions)
                {
                    foreach (TestVar oTestVar in Iter.lTestVars)
                    {
                        if(GetTabPage(oTestVar.ParentVar)==null)
                            continue;
                        if (GetTabPage(oTestVar.ParentVar).Controls == null)
                            continue;
                        foreach (Control oControl in GetTabPage(oTestVar.ParentVar).Controls)
                        {
                            // Exact type match, so only plain CheckBox controls are considered.
                            if (oControl.GetType() == typeof(CheckBox))
                            {
                                if(oControl.Name==oTestVar.Variable)
                                {
                                    if(!((CheckBox)oControl).Checked)
                                    {
                                        ((CheckBox)oControl).Checked = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Generation now reflects the restored checks.
            GeneratePossibleConditionsToAddList();

            // A node without combinations takes the whole generated list, so none are moved to
            // rejected below.
            if (oNode.TestConditions == null || oNode.TestConditions.Count == 0)
            {
                oNode.TestConditions = GetConditionIterationList();
            }

            List<ConditionIteration> AcceptedConds = new List<ConditionIteration>();

            if (oNode.TestConditions != null)
            {

                // Collects the generated combinations that match a stored one under Compare, which
                // ignores order.
                foreach (ConditionIteration oIter in oNode.TestConditions)
                {
                    foreach (ConditionIteration oIter1 in listBoxAccepted.Items)
                    {
                        if (oIter.Compare(oIter1))
                        {
                            AcceptedConds.Add(oIter1);
                        }
                    }
                }
            }

            // Every generated combination matching no stored one is moved to the rejected list;
            // removal happens in a second loop because the accepted collection cannot change while
            // it is being enumerated.
            List<ConditionIteration> lRemove = new List<ConditionIteration>();
            foreach (ConditionIteration lAcceptedCond in listBoxAccepted.Items)
            {
                if (!AcceptedConds.Contains(lAcceptedCond))
                {
                    listBoxRejected.Items.Add(lAcceptedCond);
                    lRemove.Add(lAcceptedCond);
                }
            }

            foreach (ConditionIteration lRemoveOb in lRemove)
            {
                listBoxAccepted.Items.Remove(lRemoveOb);
            }

        }

        /// <summary>
        /// Returns the accepted combinations in list order as a new list; these are the objects
        /// held by the list box, not copies.
        /// </summary>
        public List<ConditionIteration> GetConditionIterationList()
        {
            List<ConditionIteration> lret = new List<ConditionIteration>();
            foreach (ConditionIteration oIter in listBoxAccepted.Items)
            {
                lret.Add(oIter);
            }
            return lret;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each non-empty line of txtFilterList is a filter of comma-separated variable names. An
        /// accepted combination moves to the rejected list when it contains every non-blank name on
        /// some line; for example the line a1,b1 rejects a1,b1 but keeps a2,b1. Names are compared
        /// untrimmed, and a line holding only blanks and commas matches every combination.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            if (listBoxAccepted.Items == null)
                return;

            if (listBoxAccepted.Items.Count == 0)
                return;

            // Snapshot of the items, since matching ones are removed from the list box inside the
            // loop.
            List<object> oRemoveList = new List<object>();
            for (int i=0;i<listBoxAccepted.Items.Count;i++)
            {
                oRemoveList.Add(listBoxAccepted.Items[i]);
            }



            foreach (object oCondition in oRemoveList)
            {
                string[] arrFilter = txtFilterList.Text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                if (arrFilter != null)
                {
                    foreach (string FilterCondition in arrFilter)
                    {
                        string[] arrColFilter = FilterCondition.Split(new char[] { ',' });
                        bool bIsRemove = true;
                        
                        if (arrColFilter != null)
                        {
                            string[] arrConditions = arrColFilter;
                            foreach (string strCondition in arrConditions)
                            {
                                if (!string.IsNullOrEmpty(strCondition.Trim()))
                                {
                                    if (oCondition != null)
                                    {
                                        if (((ConditionIteration)oCondition).lTestVars != null)
                                        {
                                            var arrCol = from s in ((ConditionIteration)oCondition).lTestVars where s.Variable == strCondition select s;

                                            if (arrCol.ToList().Count == 0)
                                            {
                                                bIsRemove = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                            

                        if (bIsRemove)
                        {
                            listBoxRejected.Items.Add(oCondition);
                            listBoxAccepted.Items.Remove(oCondition);
                            // Stops checking further lines once the combination has moved, so it
                            // is added to the rejected list only once.
                            break;
                        }
                    }
                }
            }
            
                    this.listBoxAccepted.SelectedIndex = -1;
            listBoxRejected.SelectedIndex = -1;

        }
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
            AllCombination = new CheckBox();
            tabControlReference = new TabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            btnOK = new Button();
            listBoxAccepted = new ListBox();
            listBoxRejected = new ListBox();
            btnGenerate = new Button();
            btnAdd = new Button();
            btnRemove = new Button();
            btnCancel = new Button();
            btnFilter = new Button();
            txtFilterList = new TextBox();
            tabControlReference.SuspendLayout();
            SuspendLayout();
            // 
            // AllCombination
            // 
            AllCombination.AutoSize = true;
            AllCombination.Checked = true;
            AllCombination.CheckState = CheckState.Checked;
            AllCombination.Location = new Point(24, 12);
            AllCombination.Name = "AllCombination";
            AllCombination.Size = new Size(98, 17);
            AllCombination.TabIndex = 0;
            AllCombination.Text = "All Combination";
            AllCombination.UseVisualStyleBackColor = true;
            // 
            // tabControlReference
            // 
            tabControlReference.Controls.Add(tabPage1);
            tabControlReference.Controls.Add(tabPage2);
            tabControlReference.Location = new Point(24, 35);
            tabControlReference.Name = "tabControlReference";
            tabControlReference.SelectedIndex = 0;
            tabControlReference.Size = new Size(566, 166);
            tabControlReference.TabIndex = 1;
            tabControlReference.Visible = false;
            // 
            // tabPage1
            // 
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(558, 140);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "tabPage1";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(558, 140);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "tabPage2";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(103, 403);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(151, 46);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // listBoxAccepted
            // 
            listBoxAccepted.FormattingEnabled = true;
            listBoxAccepted.HorizontalScrollbar = true;
            listBoxAccepted.Location = new Point(28, 226);
            listBoxAccepted.Name = "listBoxAccepted";
            listBoxAccepted.SelectionMode = SelectionMode.MultiExtended;
            listBoxAccepted.Size = new Size(226, 134);
            listBoxAccepted.TabIndex = 3;
            // 
            // listBoxRejected
            // 
            listBoxRejected.FormattingEnabled = true;
            listBoxRejected.HorizontalScrollbar = true;
            listBoxRejected.Location = new Point(369, 226);
            listBoxRejected.Name = "listBoxRejected";
            listBoxRejected.SelectionMode = SelectionMode.MultiExtended;
            listBoxRejected.Size = new Size(221, 134);
            listBoxRejected.TabIndex = 4;
            // 
            // btnGenerate
            // 
            btnGenerate.Location = new Point(278, 226);
            btnGenerate.Name = "btnGenerate";
            btnGenerate.Size = new Size(75, 42);
            btnGenerate.TabIndex = 5;
            btnGenerate.Text = "Generate Conditions";
            btnGenerate.UseVisualStyleBackColor = true;
            btnGenerate.Click += new EventHandler(btnGenerate_Click);
            // 
            // btnAdd
            // 
            btnAdd.Location = new Point(278, 297);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(75, 23);
            btnAdd.TabIndex = 6;
            btnAdd.Text = "<< Add";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new EventHandler(btnAdd_Click);
            // 
            // btnRemove
            // 
            btnRemove.Location = new Point(278, 326);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(75, 23);
            btnRemove.TabIndex = 7;
            btnRemove.Text = "Remove >>";
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new EventHandler(btnRemove_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(369, 403);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(137, 46);
            btnCancel.TabIndex = 8;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnFilter
            // 
            btnFilter.Location = new Point(612, 326);
            btnFilter.Name = "btnFilter";
            btnFilter.Size = new Size(112, 32);
            btnFilter.TabIndex = 9;
            btnFilter.Text = "Filter";
            btnFilter.UseVisualStyleBackColor = true;
            btnFilter.Click += new EventHandler(btnFilter_Click);
            // 
            // txtFilterList
            // 
            txtFilterList.Location = new Point(612, 226);
            txtFilterList.Multiline = true;
            txtFilterList.Name = "txtFilterList";
            txtFilterList.Size = new Size(149, 94);
            txtFilterList.TabIndex = 10;
            // 
            // TestConditionComputationDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(787, 461);
            Controls.Add(txtFilterList);
            Controls.Add(btnFilter);
            Controls.Add(btnCancel);
            Controls.Add(btnRemove);
            Controls.Add(btnAdd);
            Controls.Add(btnGenerate);
            Controls.Add(listBoxRejected);
            Controls.Add(listBoxAccepted);
            Controls.Add(btnOK);
            Controls.Add(tabControlReference);
            Controls.Add(AllCombination);
            Name = "TestConditionComputationDlg";
            ShowIcon = false;
            Text = "Test Condition Permutation";
            Load += new EventHandler(TestConditionComputationDlg_Load);
            tabControlReference.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;

        #endregion
    }


    /// <summary>
    /// One variable choice of one condition: Variable is the value name and ParentVar the
    /// ConditionTag of the page it came from.
    /// </summary>
    [Serializable]
    public class TestVar
    {
        public string Description;
        public string Variable;
        public string ParentVar;
        public string MappedValue = "";
        public string ReportField = "";
        public bool Selected=true;



        /// <summary>
        /// Copies Description, Variable, ParentVar and ReportField; Selected is forced to true, and
        /// MappedValue keeps its initial value instead of the source's.
        /// </summary>
        public TestVar Clone()
        {
            TestVar oVar = new TestVar();
            oVar.Description = this.Description;
            oVar.Variable = this.Variable;
            oVar.ParentVar = this.ParentVar;
            
            oVar.Selected = true;
            oVar.ReportField = this.ReportField;
            return oVar;
        }
        /// <summary>
        /// Returns the variable name alone.
        /// </summary>
        public override string ToString()
        {
            return Variable;
        }
    }
    /// <summary>
    /// A condition definition read by InitializeControls: ConditionTag names its page, Description
    /// is the tab caption, and lTestVars lists the variables offered as checkboxes.
    /// </summary>
    [Serializable]
    public class TestCondition
    {
        public string Description { get; set; }
        public string ConditionTag { get; set; }
        /// <summary>
        /// No initializer, so it stays null until assigned.
        /// </summary>
        public List<TestVar> lTestVars;

        public string NoteDescription { get; set; }
        
        
    }
    /// <summary>
    /// One combination: a list of TestVars, one per condition when produced by
    /// GenerateConditionList, plus an optional compliance limit that Clone copies.
    /// </summary>
    [Serializable]
    public class ConditionIteration
    {
        public List<TestVar> lTestVars = new List<TestVar>();

        public ComplianceLimit ComplianceLimit;

        /// <summary>
        /// True when oIter is judged a parent of this combination. For a smaller oIter, it holds
        /// when the count of Variable matches over all pairs equals oIter's size, or when no pair
        /// shares a ParentVar; e.g. A=a1,B=b1 against A=a1,B=b1,C=c1 gives 2 matches for 2 items.
        /// For equal sizes it holds when the pairs sharing a ParentVar number one less than the
        /// size; e.g. A=a1,C=c1 against A=a1,B=b1 shares only A, giving 1 for size 2. A larger
        /// oIter gives false.
        /// </summary>
        public bool IsParentSet(ConditionIteration oIter)
        {
            bool isParentSet = false;
            if (oIter.lTestVars.Count < this.lTestVars.Count)
            {
                int count = 0;
                int iParentCount = 0;
                foreach (TestVar vari in oIter.lTestVars)
                {
                    foreach (TestVar var in this.lTestVars)
                    {
                        if (vari.Variable == var.Variable)
                            count++;

                        if (vari.ParentVar == var.ParentVar)
                            iParentCount++;
                    }
                }
                if (count == oIter.lTestVars.Count)
                {
                    return true;
                }else if (iParentCount==0)
                {
                    return true;
                }
            }
            if (oIter.lTestVars.Count == this.lTestVars.Count)
            {
                int iParentCount = 0;
                int iChildCount = 0;

                foreach (TestVar varParent in oIter.lTestVars)
                {
                    foreach (TestVar varChild in this.lTestVars)
                    {
                        if (varParent.ParentVar == varChild.ParentVar)
                            iParentCount++;

                        if (varParent.Variable == varChild.Variable)
                            iChildCount++;
                    }
                }
                if(iParentCount== this.lTestVars.Count - 1)
                {
                    return true;
                }
            }
            return isParentSet;
        }

        /// <summary>
        /// Counterpart for a larger oIter: true when the Variable matches counted over all pairs
        /// equal this combination's size, or when no pair shares a ParentVar; an equal or smaller
        /// oIter gives false.
        /// </summary>
        public bool IsChildSet(ConditionIteration oIter)
        {
            bool isChildSet = false;

            if (oIter.lTestVars.Count > this.lTestVars.Count)
            {
                int count = 0;
                int iChildCount = 0;
                foreach (TestVar vari in oIter.lTestVars)
                {
                    foreach (TestVar var in this.lTestVars)
                    {
                        if (vari.Variable == var.Variable)
                            count++;

                        if (vari.ParentVar == var.ParentVar)
                            iChildCount++;
                    }
                }
                if (count == this.lTestVars.Count)
                {
                    return true;
                }
                else if (iChildCount == 0)
                {
                    return true;
                }
            }
            return isChildSet;
        }

        /// <summary>
        /// Order-independent equality: the sizes must match and each TestVar here must find one in
        /// obj with the same ParentVar and Variable, counted at most once thanks to the break; e.g.
        /// A=a1,B=b1 equals B=b1,A=a1 but not A=a1,B=b2. Null gives false.
        /// </summary>
        public bool Compare(ConditionIteration obj)
        {
            if (obj == null)
                return false;
            else
            {
                ConditionIteration iter = (ConditionIteration)obj;
                if ( iter.lTestVars.Count !=this.lTestVars.Count)
                {
                    return false;
                }
                else
                {
                    int count = 0;
                    
                    foreach (TestVar var in this.lTestVars)
                    {
                        foreach (TestVar varCompare in iter.lTestVars)
                        {
                            if (var.ParentVar == varCompare.ParentVar)
                            {
                                if (var.Variable == varCompare.Variable)
                                {
                                    count++;
                                    break;
                                }
                            }
                        }
                    }
                    if (count == this.lTestVars.Count)
                    {
                        return true;
                    }
                    else
                       return false;
                }
            }
        }
        /// <summary>
        /// Comma-joined Variable names, e.g. a1,b1; the list boxes display combinations through
        /// this text.
        /// </summary>
        public override string ToString()
        {
            if (lTestVars == null)
                return "";

            string sStr = "";
            foreach (TestVar oVar in lTestVars)
            {
                sStr += oVar.Variable + ",";
            }
            if (sStr != "")
                sStr = sStr.Remove(sStr.Length - 1);
            return sStr;
        }

        /// <summary>
        /// Like ToString but pairs each variable with its condition tag, e.g. A=a1,B=b1.
        /// </summary>
        public string ToDescriptiveString()
        {
            if (lTestVars == null)
                return "";

            string sStr = "";
            foreach (TestVar oVar in lTestVars)
            {
                string strField = oVar.Variable;
                try
                {
                    if (oVar.ReportField != "")
                    {
                        strField = oVar.ReportField;
                    }

               
                }
                catch (Exception) { }
                sStr += oVar.ParentVar + "=" + oVar.Variable + ",";
            }
            if (sStr != "")
                sStr = sStr.Remove(sStr.Length - 1);
            return sStr;
        }
        /// <summary>
        /// Deep copy: each non-null TestVar is cloned through TestVar.Clone, so null entries are
        /// dropped, and the compliance limit is cloned only when present.
        /// </summary>
        public ConditionIteration Clone()
        {
            ConditionIteration oIter = new ConditionIteration();

            oIter.lTestVars = new List<TestVar>();
            foreach (TestVar oVar in lTestVars)
            {
                if (oVar != null)
                {
                    oIter.lTestVars.Add(oVar.Clone());
                }
            }
            if(ComplianceLimit!=null)
            {
                oIter.ComplianceLimit = ComplianceLimit.Clone();

            }

            return oIter;
        }
    }



}
