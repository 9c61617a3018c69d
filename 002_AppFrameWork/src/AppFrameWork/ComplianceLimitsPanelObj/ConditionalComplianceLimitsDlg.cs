using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppFrameWork.TestConditionsObj;
using AppFrameWork.TestListObj;

namespace AppFrameWork.ComplianceLimitsPanelObj
{
    /// <summary>
    /// Chooses the condition combinations of TestNode that get limits of their own. The left list
    /// holds every combination of one to four values, at most one per condition; the chosen ones
    /// sit in the right list. Unless overlapping is allowed, choosing a combination takes its sub-
    /// and supersets out of the left list, so one result never matches two of them. Set TestNode
    /// before showing it, and read the result with GetSelectedNode. (IxraTra's ConditionalMarginDlg
    /// is the same dialog for margin settings.)
    /// </summary>
    public class ConditionalComplianceLimitsDlg : Form
    {
        /// <summary>
        /// While this is null, Load returns early and both lists stay empty.
        /// </summary>
        public TestNode TestNode = null;

        /// <summary>
        /// Generation order, which SortListBoxes restores.
        /// </summary>
        private List<ConditionIteration> listCondIter = new List<ConditionIteration>();

        /// <summary>
        /// For each combination, the combinations it is a sub- or superset of.
        /// </summary>
        private Dictionary<ConditionIteration, List<ConditionIteration>> DicMapSubset = new Dictionary<ConditionIteration, List<ConditionIteration>>();

        public ConditionalComplianceLimitsDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen combinations, in generation order.
        /// </summary>
        public List<ConditionIteration> GetSelectedNode()
        {
            List<ConditionIteration> oRet = new List<ConditionIteration>();
            foreach (var oItem in listBoxRemove.Items)
            {
                oRet.Add(oItem as ConditionIteration);
            }
            return oRet;
        }

        private void ConditionalComplianceLimitsDlg_Load(object sender, EventArgs e)
        {
            if (TestNode == null)
            {
                return;
            }
            Text = "Conditional Limits - " + TestNode.TestNodeName;

            AppendPossibleCondition(ref listCondIter, 4);

            DicMapSubset.Clear();
            foreach (var item1 in listCondIter)
            {
                List<ConditionIteration> oListSubSuperSet = new List<ConditionIteration>();
                foreach (var item2 in listCondIter)
                {
                    if (item1.IsParentSet(item2) == true)
                    {
                        oListSubSuperSet.Add(item2);
                    }
                    else if (item1.IsChildSet(item2) == true)
                    {
                        oListSubSuperSet.Add(item2);
                    }
                }
                DicMapSubset.Add(item1, oListSubSuperSet);
                listBoxAdd.Items.Add(item1);
            }

            // The combinations that already have limits are chosen again, matched by text.
            if (TestNode.ConditionalLimits != null && TestNode.ConditionalLimits.lConditionalItems != null)
            {
                listBoxAdd.SelectedIndices.Clear();
                List<int> iListIndex = new List<int>();
                foreach (ConditionIteration oCondIterSubset in TestNode.ConditionalLimits.lConditionalItems)
                {
                    if (oCondIterSubset == null)
                        continue;
                    foreach (ConditionIteration itemCondSet in listBoxAdd.Items)
                    {
                        if (itemCondSet.ToString() == oCondIterSubset.ToString())
                        {
                            iListIndex.Add(listBoxAdd.Items.IndexOf(itemCondSet));
                        }
                    }
                }
                foreach (int i in iListIndex)
                {
                    listBoxAdd.SelectedIndices.Add(i);
                }
                AddItemFromSelectedIndexes();
                listBoxAdd.SelectedIndices.Clear();
            }
        }

        /// <summary>
        /// Fills listCondIter with the combinations of one value per condition for any set of
        /// conditions, at most iLastCount values long. It starts with one entry per value and
        /// extends each entry with values of the conditions before its first one, so each set is
        /// built once: with A(a1,a2), B(b1) and C(c1) it gives a1 a2 b1 c1 a1,b1 a2,b1 a1,c1 a2,c1
        /// b1,c1 a1,b1,c1 a2,b1,c1.
        /// </summary>
        private void AppendPossibleCondition(ref List<ConditionIteration> listCondIter, int iLastCount)
        {
            if (listCondIter == null)
            {
                listCondIter = new List<ConditionIteration>();
            }
            if (FWAppObj.TestConditionContainer == null || FWAppObj.TestConditionContainer.lTestConditon == null)
            {
                return;
            }
            List<TestCondition> lConditions = FWAppObj.TestConditionContainer.lTestConditon;

            if (listCondIter.Count == 0)
            {
                foreach (TestCondition theCond in lConditions)
                {
                    if (theCond == null || theCond.lTestVars == null)
                        continue;
                    foreach (TestVar oVar in theCond.lTestVars)
                    {
                        ConditionIteration cond = new ConditionIteration();
                        cond.lTestVars = new List<TestVar>();
                        cond.lTestVars.Add(oVar);
                        listCondIter.Add(cond);
                    }
                }
            }

            for (int iIndex = 0; iIndex < listCondIter.Count; iIndex++)
            {
                foreach (TestCondition theCond in lConditions)
                {
                    if (theCond == null || theCond.lTestVars == null)
                        continue;

                    bool bContainParent = false;
                    foreach (TestVar oVar in listCondIter[iIndex].lTestVars)
                    {
                        if (theCond.ConditionTag == oVar.ParentVar)
                        {
                            bContainParent = true;
                            break;
                        }
                    }
                    if (bContainParent == true)
                    {
                        break;
                    }

                    bool bChildTestCondFound = false;
                    foreach (TestVar oNewVar in theCond.lTestVars)
                    {
                        ConditionIteration existingCond = listCondIter[iIndex];
                        foreach (var item in existingCond.lTestVars)
                        {
                            if (item.Variable == oNewVar.Variable)
                            {
                                bChildTestCondFound = true;
                                break;
                            }
                        }
                        if (bChildTestCondFound == true)
                        {
                            break;
                        }

                        ConditionIteration cond = new ConditionIteration();
                        cond.lTestVars = new List<TestVar>();
                        cond.lTestVars.Add(oNewVar);
                        cond.lTestVars.AddRange(existingCond.lTestVars);
                        if (cond.lTestVars.Count > iLastCount)
                        {
                            continue;
                        }
                        listCondIter.Add(cond);
                    }
                    if (bChildTestCondFound == true)
                    {
                        break;
                    }
                }
            }
        }

        private void AddItemFromSelectedIndexes()
        {
            if (listBoxAdd.SelectedIndex == -1)
            {
                return;
            }
            List<ConditionIteration> lSelectedItems = new List<ConditionIteration>();
            foreach (int iIndex in this.listBoxAdd.SelectedIndices)
            {
                lSelectedItems.Add((ConditionIteration)this.listBoxAdd.Items[iIndex]);
            }

            // Without overlap only one item of each related pair moves right.
            List<ConditionIteration> oListToRemoveDueToSuperSetSelection = new List<ConditionIteration>();
            if (checkBoxAllowOverlap.Checked == false)
            {
                foreach (ConditionIteration oCondItem in lSelectedItems)
                {
                    foreach (ConditionIteration oSubsetCond in DicMapSubset[oCondItem])
                    {
                        if (lSelectedItems.Contains(oSubsetCond) && oSubsetCond.IsChildSet(oCondItem))
                        {
                            oListToRemoveDueToSuperSetSelection.Add(oSubsetCond);
                        }
                    }
                }
            }
            foreach (ConditionIteration oCondItem in oListToRemoveDueToSuperSetSelection)
            {
                lSelectedItems.Remove(oCondItem);
            }

            foreach (ConditionIteration oCondItem in lSelectedItems)
            {
                this.listBoxAdd.Items.Remove(oCondItem);
                if (checkBoxAllowOverlap.Checked == false)
                {
                    foreach (ConditionIteration oCondSubset in DicMapSubset[oCondItem])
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

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listBoxRemove.SelectedIndex == -1)
            {
                return;
            }
            List<ConditionIteration> lSelectedItems = new List<ConditionIteration>();
            foreach (int iIndex in this.listBoxRemove.SelectedIndices)
            {
                lSelectedItems.Add((ConditionIteration)listBoxRemove.Items[iIndex]);
            }
            foreach (ConditionIteration oCondItem in lSelectedItems)
            {
                if (listBoxAdd.Items.Contains(oCondItem) == false)
                {
                    listBoxAdd.Items.Add(oCondItem);
                }

                // A related combination returns left only if it is related to no other chosen one.
                foreach (ConditionIteration oSubsetCond in DicMapSubset[oCondItem])
                {
                    bool bFoundAsConflictingSelection = false;
                    foreach (ConditionIteration oCondSelected in this.listBoxRemove.Items)
                    {
                        if (oCondSelected == oCondItem)
                        {
                            continue;
                        }
                        if (oSubsetCond == oCondSelected || oSubsetCond.IsParentSet(oCondSelected) == true || oSubsetCond.IsChildSet(oCondSelected) == true)
                        {
                            bFoundAsConflictingSelection = true;
                        }
                    }
                    if (bFoundAsConflictingSelection == false && listBoxAdd.Items.Contains(oSubsetCond) == false)
                    {
                        listBoxAdd.Items.Add(oSubsetCond);
                    }
                }
                this.listBoxRemove.Items.Remove(oCondItem);
            }
            SortListBoxes(this.listBoxAdd);
        }

        /// <summary>
        /// Reorders listBox to follow listCondIter by pairwise swaps.
        /// </summary>
        private void SortListBoxes(ListBox listBox)
        {
            int iOrder = 0;
            foreach (ConditionIteration oItem in listCondIter)
            {
                if (listBox.Items.Contains(oItem))
                {
                    int iLoc = listBox.Items.IndexOf(oItem);
                    if (iLoc != iOrder)
                    {
                        ConditionIteration item1 = (ConditionIteration)listBox.Items[iOrder];
                        ConditionIteration item2 = (ConditionIteration)listBox.Items[iLoc];
                        listBox.Items.Remove(item1);
                        listBox.Items.Remove(item2);
                        listBox.Items.Insert(iOrder, item2);
                        listBox.Items.Insert(iLoc, item1);
                    }
                    iOrder++;
                }
            }
        }

        /// <summary>
        /// Reapplies the overlap setting: everything chosen goes back left and is chosen again by
        /// text under the new setting.
        /// </summary>
        private void checkBoxAllowOverlap_CheckedChanged(object sender, EventArgs e)
        {
            listBoxRemove.SelectedIndices.Clear();
            List<string> oListItemToRemove = new List<string>();
            for (int i = 0; i < this.listBoxRemove.Items.Count; i++)
            {
                oListItemToRemove.Add(listBoxRemove.Items[i].ToString());
                listBoxRemove.SelectedIndices.Add(i);
            }
            btnRemove_Click(sender, e);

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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ListBox listBoxAdd;
        private ListBox listBoxRemove;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;
        private CheckBox checkBoxAllowOverlap;
        private IContainer components = null;

        private void InitializeComponent()
        {
            this.listBoxAdd = new ListBox();
            this.listBoxRemove = new ListBox();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.checkBoxAllowOverlap = new CheckBox();
            this.SuspendLayout();
            // 
            // listBoxAdd
            // 
            this.listBoxAdd.FormattingEnabled = true;
            this.listBoxAdd.Location = new Point(12, 12);
            this.listBoxAdd.Name = "listBoxAdd";
            this.listBoxAdd.SelectionMode = SelectionMode.MultiExtended;
            this.listBoxAdd.Size = new Size(330, 290);
            this.listBoxAdd.TabIndex = 0;
            this.listBoxAdd.HorizontalExtent = 500;
            this.listBoxAdd.HorizontalScrollbar = true;
            // 
            // listBoxRemove
            // 
            this.listBoxRemove.FormattingEnabled = true;
            this.listBoxRemove.Location = new Point(520, 12);
            this.listBoxRemove.Name = "listBoxRemove";
            this.listBoxRemove.SelectionMode = SelectionMode.MultiExtended;
            this.listBoxRemove.Size = new Size(330, 290);
            this.listBoxRemove.TabIndex = 1;
            this.listBoxRemove.HorizontalExtent = 500;
            this.listBoxRemove.HorizontalScrollbar = true;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(385, 46);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(90, 25);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add >>";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new Point(385, 103);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(90, 25);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "<< Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(152, 340);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(190, 40);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(520, 340);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(190, 40);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllowOverlap
            // 
            this.checkBoxAllowOverlap.AutoSize = true;
            this.checkBoxAllowOverlap.Location = new Point(368, 179);
            this.checkBoxAllowOverlap.Name = "checkBoxAllowOverlap";
            this.checkBoxAllowOverlap.Size = new Size(120, 17);
            this.checkBoxAllowOverlap.TabIndex = 6;
            this.checkBoxAllowOverlap.Text = "Allow Overlapping";
            this.checkBoxAllowOverlap.UseVisualStyleBackColor = true;
            this.checkBoxAllowOverlap.CheckedChanged += new EventHandler(this.checkBoxAllowOverlap_CheckedChanged);
            // 
            // ConditionalComplianceLimitsDlg
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(864, 392);
            this.Controls.Add(this.checkBoxAllowOverlap);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listBoxRemove);
            this.Controls.Add(this.listBoxAdd);
            this.Name = "ConditionalComplianceLimitsDlg";
            this.ShowIcon = false;
            this.Text = "Conditional Limits";
            this.Load += new EventHandler(this.ConditionalComplianceLimitsDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
