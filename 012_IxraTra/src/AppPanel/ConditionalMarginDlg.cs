/*
 * Lets the user choose which combinations of test variables get their own margin setting. On load
 * it builds combinations of up to four test variables. For each one it records the others that
 * contain it or are contained by it, and lists them all on the left. Combinations named in the
 * current MarginConfigurationNode are then moved to the right. The Add and Remove buttons move
 * items between the two lists. Unless overlapping is allowed, choosing a combination also hides
 * its related ones, and removing it brings back those that no longer clash with anything still
 * chosen. Both lists are kept in generation order, and the caller reads the chosen set through
 * GetSelectedNode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.TestConditionsObj;



namespace IxraTra.AppPanel
{
    public class ConditionalMarginDlg : Form
    {
        /// <summary>
        /// Configuration whose existing MarginSetting entries are preselected on load; when it is
        /// null the load handler returns at once and both lists stay empty.
        /// </summary>
        public MarginConfiguration MarginConfigurationNode = null;
        /// <summary>
        /// Every generated combination in generation order; it is also the reference order that
        /// SortListBoxes restores in either list.
        /// </summary>
        public List<ConditionIteration> listCondIter = new List<ConditionIteration>();
        /// <summary>
        /// For each generated combination, the other combinations that IsParentSet or IsChildSet
        /// relates to it; filled once on load and read whenever items move in either direction.
        /// </summary>
        private Dictionary<ConditionIteration, List<ConditionIteration>> DicMapSubset = new Dictionary<ConditionIteration, List<ConditionIteration>>();

        public ConditionalMarginDlg()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Get selected conditions from the right ListBox
        /// </summary>
        /// <returns></returns>
        public List<ConditionIteration> GetSelectedNode()
        {
            // Items come back in the right list's displayed order; an item that is not a
            // ConditionIteration would be added as null by the as cast.
            List<ConditionIteration> oRet = new List<ConditionIteration>();
            foreach (var oItem in listBoxRemove.Items)
            {
                oRet.Add(oItem as ConditionIteration);
            }
            return oRet;
        }

        private void ConditionalComplianceLimitsDlg_Load(object sender, EventArgs e)
        {
            // The order below matters: combinations must exist before the relation map is built,
            // and the map must exist before preselection, because AddItemFromSelectedIndexes reads
            // it.
            if (MarginConfigurationNode == null)
            {
                return;
            }

            //1. Popoulat all possible Conditional Inter
            GetAllPossibleConditionToMatch(ref listCondIter, 0);

            //2. Create Dictionary ConditionIteration to Set which it is Super/Sub Set.
            DicMapSubset.Clear();
            foreach (var item1 in listCondIter)
            {
                List<ConditionIteration> oListSubSuperSet = new List<ConditionIteration>();
                foreach (var item2 in listCondIter)
                {
                    // The test runs in both directions, so the list holds both the combinations
                    // inside item1 and those containing it.
                    if (item1.IsParentSet(item2) == true)
                    {
                        //is item2 subset of item1
                        oListSubSuperSet.Add(item2);
                    }
                    else if (item1.IsChildSet(item2) == true)
                    {
                        //is item2 Super of item1
                        oListSubSuperSet.Add(item2);
                    }
                }
                DicMapSubset.Add(item1, oListSubSuperSet);

                listBoxAdd.Items.Add(item1);
            }

            if (MarginConfigurationNode != null)
            {
                if (MarginConfigurationNode.listConfiguration != null)
                {
                    //3. UnSelect All Indexex
                    listBoxAdd.SelectedIndices.Clear();
                    List<int> iListIndex = new List<int>();
                    foreach (MarginSetting oMarginSetting in MarginConfigurationNode.listConfiguration)
                    {
                        var oCondIterSubset = oMarginSetting.MarginCondition;
                        foreach (ConditionIteration itemCondSet in listBoxAdd.Items)
                        {
                            // Saved settings are matched by ToString text, since the saved
                            // MarginCondition objects are separate from the combinations just
                            // generated.
                            if (itemCondSet.ToString() == oCondIterSubset.ToString())
                            {
                                if (listBoxAdd.Items.IndexOf(itemCondSet) != -1)
                                {
                                    iListIndex.Add(listBoxAdd.Items.IndexOf(itemCondSet));
                                }
                            }
                        }
                    }
                    foreach (int i in iListIndex)
                    {
                        listBoxAdd.SelectedIndices.Add(i);
                    }
                    // Moving the preselection goes through the same path as the Add button, so
                    // related combinations leave the left list too; the selection is then cleared
                    // so nothing stays highlighted.
                    AddItemFromSelectedIndexes();
                    listBoxAdd.SelectedIndices.Clear();
                }
            }
        }
        /// <summary>
        /// Grows listCondIter into combinations of at most iLastCount variables. Each entry is
        /// extended by placing one variable from a test condition in front of it. Conditions are
        /// scanned in container order, and the scan stops at the first condition whose ConditionTag
        /// equals the ParentVar of a variable already in the entry, or at the first variable whose
        /// Variable value the entry already holds.
        /// </summary>
        public void AppendPossibleCondition(
            ref List<ConditionIteration> listCondIter,
            int iLastCount)// Eg. Max 10 Conditional in One Test Condition
        {
            // A null list becomes empty and is then seeded below.
            if (listCondIter == null)
            {
                listCondIter = new List<ConditionIteration>();
            }
            // Seeding adds one single-variable entry per variable of each test condition, in
            // container order.
            if (listCondIter.Count == 0)
            { //init
                for (int i = 0; i < FWAppObj.TestConditionContainer.lTestConditon.Count; i++)
                {
                    TestCondition theCond = FWAppObj.TestConditionContainer.lTestConditon[i];
                    for (int j = 0; j < theCond.lTestVars.Count; j++)
                    {
                        ConditionIteration cond = null;
                        cond = new ConditionIteration();
                        cond.lTestVars = new List<TestVar>();
                        cond.lTestVars.Add(theCond.lTestVars[j]);
                        listCondIter.Add(cond);
                    }
                }
            }

            // Count is read on every pass, so entries appended during this walk are themselves
            // extended later.
            for (int iIndex = 0; iIndex < listCondIter.Count; iIndex++)
            {// Check existing Items
                for (int i = 0; i < FWAppObj.TestConditionContainer.lTestConditon.Count; i++)
                {
                    TestCondition theCond = FWAppObj.TestConditionContainer.lTestConditon[i];
                    bool bContainParent = false;
                    for (int j = 0; j < listCondIter[iIndex].lTestVars.Count; j++)
                    {
                        if (theCond.ConditionTag == listCondIter[iIndex].lTestVars[j].ParentVar)
                        {
                            bContainParent = true;
                            break;
                        }
                    }
                    // With conditions A{a1,a2} then B{b1}, each ParentVar holding its condition's
                    // tag, [b1] yields [a1,b1] and [a2,b1], while [a1] and [a2] stop at A and gain
                    // nothing, so each pair is built in one order only.
                    if (bContainParent == true)
                    {
                        //If First TestVar Conition is Parent, then Skip
                        break;
                    }

                    bool bChildTestCondFound = false;
                    for (int j = 0; j < theCond.lTestVars.Count; j++)
                    {
                        ConditionIteration cond = null;
                        cond = new ConditionIteration();
                        cond.lTestVars = new List<TestVar>();
                        cond.lTestVars.Add(theCond.lTestVars[j]);

                        #region 3. Eliminate if it is Duplicate Ordering
                        ConditionIteration existingCond = listCondIter[iIndex];
                        foreach (var item in existingCond.lTestVars)
                        {
                            // A variable whose Variable matches one already in the entry ends all
                            // extension of that entry, for this condition and every later one (see
                            // the break below).
                            if (item.Variable == theCond.lTestVars[j].Variable)
                            {
                                bChildTestCondFound = true;
                                break;
                            }
                        }
                        if (bChildTestCondFound == true)
                        {
                            break;
                        }
                        #endregion
                        // The new variable goes first, followed by the entry's variables in their
                        // existing order.
                        cond.lTestVars.AddRange(existingCond.lTestVars);
                        #region 4. Eliminate if it is Exceeding Max Count
                        bool bExceedMaxCnt = false;
                        if (bExceedMaxCnt == false)
                        {
                            // An over-long combination is skipped, but the condition's remaining
                            // variables are still tried; with iLastCount 4, an entry of four
                            // variables produces nothing.
                            if (cond.lTestVars.Count > iLastCount)
                            {
                                continue;
                            }
                            listCondIter.Add(cond);
                        }
                        #endregion
                    }
                    if (bChildTestCondFound == true)
                    {//Found as Child, So Abort this Loop
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs each variable of every test condition with each entry present when the call
        /// starts, building [variable] followed by the entry. An entry is passed over when any of
        /// its variables shares ParentVar or Variable with the new one. When the list starts empty,
        /// each single variable is added on its own instead.
        /// </summary>
        public void AppendPossibleCondition1(
            ref List<ConditionIteration> listCondIter,
            int iLastCount)// Eg. Max 10 Conditional in One Test Condition
        {
            if (listCondIter == null)
            {
                listCondIter = new List<ConditionIteration>();
            }
            // Snapshot of the starting count, so entries appended during this call are not paired
            // again here.
            int iMaxExistingCond = listCondIter.Count;//assume 0
            for (int i = 0; i < FWAppObj.TestConditionContainer.lTestConditon.Count; i++)
            {
                TestCondition theCond = FWAppObj.TestConditionContainer.lTestConditon[i];
                for (int j = 0; j < theCond.lTestVars.Count; j++)
                {
                    //Init for New Iteration
                    ConditionIteration cond = null;
                    cond = new ConditionIteration();
                    cond.lTestVars = new List<TestVar>();
                    cond.lTestVars.Add(theCond.lTestVars[j]);

                    //continue to Check existing Items
                    for (int k = 0; k < iMaxExistingCond; k++)
                    {
                        bool bChildTestCondFound = false;
                        //Init for New Iteration
                        cond = new ConditionIteration();
                        cond.lTestVars = new List<TestVar>();
                        cond.lTestVars.Add(theCond.lTestVars[j]);

                        //[1] Check if it is Parent
                        bool bParentFound = false;
                        var cur_iCond_sources = listCondIter[k];
                        foreach (var item in cur_iCond_sources.lTestVars)
                        {
                            if (item.ParentVar == cond.lTestVars[0].ParentVar)
                            {
                                bParentFound = true;
                                break;
                            }
                            if (item.Variable == cond.lTestVars[0].Variable)
                            {
                                bParentFound = true;
                                break;
                            }
                        }
                        if (bParentFound == true)
                        {
                            continue;
                        }

                        cond.lTestVars.AddRange(cur_iCond_sources.lTestVars);

                        #region Verify no Duplicates
                        //[2] Verify there are No Duplicate Varible for Same Parent
                        int iCountElements = cur_iCond_sources.lTestVars.Count + 1;
                        bChildTestCondFound = false;
                        // This scan reads the live Count, so it also checks entries appended
                        // earlier in the same call.
                        for (int iTest = 0; iTest < listCondIter.Count; iTest++)
                        {
                            int iMatchingVarParentCount = 0;
                            for (int iVar = 0; iVar < listCondIter[iTest].lTestVars.Count; iVar++)
                            {
                                TestVar iCond_sources = listCondIter[iTest].lTestVars[iVar];
                                foreach (var item in cond.lTestVars)
                                {
                                    if (item.Variable == iCond_sources.Variable)
                                    {
                                        if (item.ParentVar == iCond_sources.ParentVar)
                                        {
                                            iMatchingVarParentCount++;
                                        }
                                    }
                                }
                                if (iMatchingVarParentCount == iCountElements)
                                {
                                    bChildTestCondFound = true;
                                }
                            }
                        }
                        if (bChildTestCondFound == false)
                        {
                            listCondIter.Add(cond);
                        }
                        #endregion
                    }
                    // Only the start-from-empty case adds a single-variable entry, which cond
                    // still holds because the inner loop never ran.
                    if (iMaxExistingCond == 0)
                    {
                        listCondIter.Add(cond);
                    }
                }
            }
        }

        public void GetAllPossibleConditionToMatch(ref List<ConditionIteration> listCondIter, int iIndex)
        {
            // Combinations are capped at four variables.
            AppendPossibleCondition(ref listCondIter, /*iLastCount*/4);
        }

        /// <summary>
        /// Moves the left list's selection to the right list. With overlap disallowed, a selected
        /// item is dropped when IsChildSet relates it to another selected item. Each moved item
        /// also takes its related combinations off the left list, so they cannot be picked while it
        /// is chosen. The right list is then re-sorted into generation order.
        /// </summary>
        private void AddItemFromSelectedIndexes()
        {
            // SelectedIndex is -1 only when nothing is selected, so an empty selection changes
            // nothing.
            if (listBoxAdd.SelectedIndex == -1)
            {
                return;
            }
            //1. Get all Selected Indexes Item into List
            List<ConditionIteration> lSelectedItems = new List<ConditionIteration>();
            foreach (int iIndex in this.listBoxAdd.SelectedIndices)
            {
                ConditionIteration oCond = (ConditionIteration)this.listBoxAdd.Items[iIndex];
                lSelectedItems.Add(oCond);
            }
            //2. For Each Selected Index, Remove its Sub/Super Matching Items
            List<ConditionIteration> oListToRemoveDueToSuperSetSelection = new List<ConditionIteration>();
            if (checkBoxAllowOverlap.Checked == false)
            {
                foreach (ConditionIteration oCondItem in lSelectedItems)
                {
                    if (DicMapSubset[oCondItem] != null)
                    {
                        foreach (ConditionIteration oSubsetCond in DicMapSubset[oCondItem])
                        {
                            if (lSelectedItems.Contains(oSubsetCond))
                            {
                                if (oSubsetCond.IsChildSet(oCondItem))
                                {
                                    oListToRemoveDueToSuperSetSelection.Add(oSubsetCond);
                                }
                            }
                        }
                    }
                }
            }
            // Removal waits until the scan above ends, since changing lSelectedItems while it is
            // enumerated would throw.
            foreach (ConditionIteration oCondItem in oListToRemoveDueToSuperSetSelection)
            {
                lSelectedItems.Remove(oCondItem);
            }
            //3. Move all Selected Items to Right ListBox
            foreach (ConditionIteration oCondItem in lSelectedItems)
            {
                this.listBoxAdd.Items.Remove(oCondItem);
                if (checkBoxAllowOverlap.Checked == false)
                {
                    // Every left-list item came from listCondIter, so it is a key in DicMapSubset.
                    foreach(ConditionIteration oCondSubset in DicMapSubset[oCondItem])
                    {
                        this.listBoxAdd.Items.Remove(oCondSubset);
                    }
                }
            }
            foreach (ConditionIteration oCondItem in lSelectedItems)
            {
                this.listBoxRemove.Items.Add(oCondItem);
            }
            SortListBoxes(this.listBoxRemove);
        }
        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddItemFromSelectedIndexes();
        }

        /// <summary>
        /// Moves the right list's selection back to the left. Each related combination of a moved
        /// item returns as well, unless it equals, or is a parent or child set of, some other item
        /// still on the right. Selected items not yet processed in this loop still count as being
        /// on the right. The left list is then re-sorted into generation order.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listBoxRemove.SelectedIndex == -1)
            {
                return;
            }
            //1. Get all Selected Indexes Item into List
            List<ConditionIteration> lSelectedItems = new List<ConditionIteration>();
            foreach (int iIndex in this.listBoxRemove.SelectedIndices)
            {
                ConditionIteration oCond = (ConditionIteration)listBoxRemove.Items[iIndex];
                lSelectedItems.Add(oCond);
            }
            //2. For Each Selected Index, 
            //  [1] Add Back Sub/Super Matching Items
            //  [2] Add Itself to Left Listbox
            foreach (ConditionIteration oCondItem in lSelectedItems)
            {
                //[2] Add Itself to Left Listbox
                if (listBoxAdd.Items.Contains(oCondItem) == false)
                {
                    listBoxAdd.Items.Add(oCondItem);
                }

                //[1] Add Back Sub/Super Matching Items if Not Found in Selected Side
                foreach (ConditionIteration oSubsetCond in DicMapSubset[oCondItem])
                {
                    bool bFoundAsConflictingSelection = false;
                    foreach(ConditionIteration oCondSelected in this.listBoxRemove.Items)
                    {
                        // The item being removed is still in the right list at this point, so
                        // without this skip it would block its own related combinations.
                        if (oCondSelected == oCondItem)
                        {//Skip, Not Interested - Just Removed, this is Cond Being Deleted
                            continue;
                        }
                        if (oSubsetCond == oCondSelected)
                        {
                            bFoundAsConflictingSelection = true;
                        }
                        if (oSubsetCond.IsParentSet(oCondSelected) == true)
                        {
                            bFoundAsConflictingSelection = true;
                        }
                        if (oSubsetCond.IsChildSet(oCondSelected) == true)
                        {
                            bFoundAsConflictingSelection = true;
                        }
                    }
                    if (bFoundAsConflictingSelection == true)
                    {
                        continue;
                    }
                    if (listBoxAdd.Items.Contains(oSubsetCond) == false)
                    {
                        listBoxAdd.Items.Add(oSubsetCond);
                    }
                }

                // Removal comes after the conflict scan, which is why that scan needs the skip
                // above.
                this.listBoxRemove.Items.Remove(oCondItem);
            }
            SortListBoxes(this.listBoxAdd);
        }

        /// <summary>
        /// Reorders the list box to follow listCondIter. Walking that list, each item present in
        /// the box is swapped into the next free slot iOrder. Earlier slots already hold earlier
        /// items, so the item found lies at iLoc of at least iOrder.
        /// </summary>
        public void SortListBoxes(ListBox listBox)
        {
            int iOrder = 0;
            foreach (ConditionIteration oItem in listCondIter)
            {
                if (listBox.Items.Contains(oItem))
                {
                    int iLoc = listBox.Items.IndexOf(oItem);
                    if (iLoc != iOrder)
                    {
                        //swap
                        ConditionIteration item1 = (ConditionIteration)listBox.Items[iOrder];
                        ConditionIteration item2 = (ConditionIteration)listBox.Items[iLoc];

                        // Removing both items, then inserting at iOrder before iLoc, keeps the
                        // count and swaps them; e.g. [x,y,z] with iOrder 0 and iLoc 2 becomes [y],
                        // then [z,y], then [z,y,x].
                        listBox.Items.Remove(item1);
                        listBox.Items.Remove(item2);
                        listBox.Items.Insert(iOrder, item2);
                        listBox.Items.Insert(iLoc, item1);
                    }
                    iOrder++;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reapplies the current choice under the new overlap rule. Every right-hand item is moved
        /// back through the Remove handler, which restores related combinations. The same items are
        /// then reselected on the left and moved over again through the Add handler, which hides or
        /// keeps related ones according to the new checkbox state.
        /// </summary>
        private void checkBoxAllowOverlap_CheckedChanged(object sender, EventArgs e)
        {
            //Unselect Selected for right List (Stage 2)
            listBoxRemove.SelectedIndices.Clear();
            List<string> oListItemToRemove = new List<string>();
            for (int i = 0; i < this.listBoxRemove.Items.Count; i++)
            {
                // Text is recorded before the move so the items can be found on the left again;
                // any left item with the same text gets selected.
                oListItemToRemove.Add(listBoxRemove.Items[i].ToString());//Match only by Strings
                listBoxRemove.SelectedIndices.Add(i);
            }
            btnRemove_Click(sender, e);

            //De-Select All from Left 
            listBoxAdd.SelectedIndices.Clear();
            foreach (string strItemToRemove in oListItemToRemove)
            {
                for (int i = 0; i < this.listBoxAdd.Items.Count; i++)
                {
                    if (listBoxAdd.Items[i].ToString() == strItemToRemove)
                    {
                        listBoxAdd.SelectedIndices.Add(i);
                    }
                }
            }
            btnAdd_Click(sender, e);
        }

        #region WindowsForms Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Left list: combinations still available to choose.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxAdd;
        /// <summary>
        /// Right list: chosen combinations, returned by GetSelectedNode.
        /// </summary>
        private System.Windows.Forms.ListBox listBoxRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Public so the caller can set the overlap state; changing Checked runs
        /// checkBoxAllowOverlap_CheckedChanged, which rebuilds the right list under the new rule.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBoxAllowOverlap;

        // Required by the Windows Form Designer
        private IContainer components = null;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.listBoxAdd = new System.Windows.Forms.ListBox();
            this.listBoxRemove = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.checkBoxAllowOverlap = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // listBoxAdd
            // 
            this.listBoxAdd.FormattingEnabled = true;
            this.listBoxAdd.ItemHeight = 15;
            this.listBoxAdd.Location = new System.Drawing.Point(13, 14);
            this.listBoxAdd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.listBoxAdd.Name = "listBoxAdd";
            this.listBoxAdd.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxAdd.Size = new System.Drawing.Size(379, 319);
            this.listBoxAdd.TabIndex = 0;
            this.listBoxAdd.HorizontalExtent = 500;
            this.listBoxAdd.HorizontalScrollbar = true;
            // 
            // listBoxRemove
            // 
            this.listBoxRemove.FormattingEnabled = true;
            this.listBoxRemove.ItemHeight = 15;
            this.listBoxRemove.Location = new System.Drawing.Point(603, 14);
            this.listBoxRemove.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.listBoxRemove.Name = "listBoxRemove";
            this.listBoxRemove.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxRemove.Size = new System.Drawing.Size(379, 319);
            this.listBoxRemove.TabIndex = 1;
            this.listBoxRemove.HorizontalExtent = 500;
            this.listBoxRemove.HorizontalScrollbar = true;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(444, 53);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(100, 27);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add >>";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(444, 119);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(100, 27);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "<< Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(175, 393);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(217, 46);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(603, 393);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(217, 46);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllowOverlap
            // 
            this.checkBoxAllowOverlap.AutoSize = true;
            this.checkBoxAllowOverlap.Location = new System.Drawing.Point(420, 206);
            this.checkBoxAllowOverlap.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBoxAllowOverlap.Name = "checkBoxAllowOverlap";
            this.checkBoxAllowOverlap.Size = new System.Drawing.Size(138, 19);
            this.checkBoxAllowOverlap.TabIndex = 6;
            this.checkBoxAllowOverlap.Text = "Allow Overlapping";
            this.checkBoxAllowOverlap.UseVisualStyleBackColor = true;
            this.checkBoxAllowOverlap.CheckedChanged += new System.EventHandler(this.checkBoxAllowOverlap_CheckedChanged);
            // 
            // ConditionalMarginDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(988, 498);
            this.Controls.Add(this.checkBoxAllowOverlap);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listBoxRemove);
            this.Controls.Add(this.listBoxAdd);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ConditionalMarginDlg";
            this.ShowIcon = false;
            this.Text = "Calibration Condition";
            this.Load += new System.EventHandler(this.ConditionalComplianceLimitsDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
