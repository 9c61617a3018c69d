using AppFrameWork;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxraTra.AppPanel
{
    public partial class ConditionalCalDlg : Form
    {
        ListBox listBoxAdd;
        ListBox listBoxRemove;
        Button btnAdd;
        Button btnRemove;
        Button btnOK;
        Button btnCancel;

        public CheckBox checkBoxAllowOverlap;

        public CalConfiguration CalConfigurationNode = null;


        public List<AppFrameWork.TestConditionsObj.ConditionIteration> listCondIter = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();
        private Dictionary<AppFrameWork.TestConditionsObj.ConditionIteration, List<AppFrameWork.TestConditionsObj.ConditionIteration>> DicMapSubset = new Dictionary<AppFrameWork.TestConditionsObj.ConditionIteration, List<AppFrameWork.TestConditionsObj.ConditionIteration>>();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ConditionalCalDlg()
        {
            InitializeComponent();
        }

        public List<AppFrameWork.TestConditionsObj.ConditionIteration> GetSelectedNode()
        {
            List<AppFrameWork.TestConditionsObj.ConditionIteration> list = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();
            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in listBoxRemove.Items)
            {
                list.Add(item);
            }           
            return list;
        }

        private void ConditionalComplianceLimitsDlg_Load(object sender, EventArgs e)
        {
            if (CalConfigurationNode == null)
            {
                return;
            }

            GetAllPossibleConditionToMatch(ref listCondIter, 0);

            DicMapSubset.Clear();
            foreach (AppFrameWork.TestConditionsObj.ConditionIteration oCond in listCondIter)
            {
                List<AppFrameWork.TestConditionsObj.ConditionIteration> listParents = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();
                foreach (AppFrameWork.TestConditionsObj.ConditionIteration oSubSet in listCondIter)
                {
                    if (oCond.IsParentSet(oSubSet))
                    {
                        listParents.Add(oSubSet);
                    }
                    else if (oCond.IsChildSet(oSubSet))
                    {
                        listParents.Add(oSubSet);
                    }
                }

                DicMapSubset.Add(oCond, listParents);
                listBoxAdd.Items.Add(oCond);
            }

           

            //Select Items which are also in test configuration
            if (CalConfigurationNode != null)
            {
                if (CalConfigurationNode.listConfiguration != null)
                {
                    listBoxAdd.SelectedIndices.Clear();

                    List<int> iSelectedIndex = new List<int>();
                    foreach (CalSetting oSetting in CalConfigurationNode.listConfiguration)
                    {
                        AppFrameWork.TestConditionsObj.ConditionIteration oCondIter = oSetting.CalCondition;

                        foreach (AppFrameWork.TestConditionsObj.ConditionIteration oCond in listBoxAdd.Items)
                        {
                            if (oCond.ToString() == oCondIter.ToString())
                            {
                                if (listBoxAdd.Items.IndexOf(oCond) != -1)
                                {
                                    iSelectedIndex.Add(listBoxAdd.Items.IndexOf(oCond));
                                }
                            }
                        }
                    }

                    foreach (int value in iSelectedIndex)
                    {
                        listBoxAdd.SelectedIndices.Add(value);
                    }

                    AddItemFromSelectedIndexes();
                    listBoxAdd.SelectedIndices.Clear();
                }
            }
        }

        public void AppendPossibleCondition(ref List<AppFrameWork.TestConditionsObj.ConditionIteration> listCondIter, int iLastCount)
        {
            if (listCondIter == null)
            {
                listCondIter = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();
            }

            //First Add specific test 
            if (listCondIter.Count == 0)
            {
                for (int iIndex = 0; iIndex < FWAppObj.TestConditionContainer.lTestConditon.Count; iIndex++)
                {

                    AppFrameWork.TestConditionsObj.TestCondition oTestCond = FWAppObj.TestConditionContainer.lTestConditon[iIndex];

                    for (int iIndexTestVar = 0; iIndexTestVar < oTestCond.lTestVars.Count; iIndexTestVar++)
                    {
                        AppFrameWork.TestConditionsObj.ConditionIteration oItr = null;

                        oItr = new AppFrameWork.TestConditionsObj.ConditionIteration();
                        oItr.lTestVars = new List<AppFrameWork.TestConditionsObj.TestVar>();
                        oItr.lTestVars.Add(oTestCond.lTestVars[iIndexTestVar]);
                       
                        listCondIter.Add(oItr);
                    }
                }
               
            }

            for (int iCondIndex = 0; iCondIndex < listCondIter.Count; iCondIndex++)
            {
                for (int iIndex = 0; iIndex < FWAppObj.TestConditionContainer.lTestConditon.Count; iIndex++)
                {
                    AppFrameWork.TestConditionsObj.TestCondition oTestCond = FWAppObj.TestConditionContainer.lTestConditon[iIndex];

                    bool bBreak = false;

                    //Make sure Parent Tag is not present in Condition Iteration
                    //Temp.Temp_1 and Settings.Settings_1 cannot be paired
                    for (int iInner = 0; iInner < listCondIter[iCondIndex].lTestVars.Count; iInner++)
                    {
                        if (oTestCond.ConditionTag == listCondIter[iCondIndex].lTestVars[iInner].ParentVar)
                        {
                            bBreak = true;
                            break;
                        }
                    }

                    if (bBreak == true)
                    {
                        break;
                    }

                    bool bBreak2 = false;


                    for (int iIndexTestVar = 0; iIndexTestVar < oTestCond.lTestVars.Count; iIndexTestVar++)
                    {
                        AppFrameWork.TestConditionsObj.ConditionIteration oItr = null;

                        oItr = new AppFrameWork.TestConditionsObj.ConditionIteration();

                        oItr.lTestVars = new List<AppFrameWork.TestConditionsObj.TestVar>();
                        oItr.lTestVars.Add(oTestCond.lTestVars[iIndexTestVar]);


                        AppFrameWork.TestConditionsObj.ConditionIteration oIter1 = listCondIter[iCondIndex];

                        foreach (AppFrameWork.TestConditionsObj.TestVar oTest1 in oIter1.lTestVars)
                        {
                            if (oTest1.Variable == oTestCond.lTestVars[iIndexTestVar].Variable)
                            {
                                bBreak2 = true;
                                break;
                            }
                        }

                        if (bBreak2 == true)
                        {
                            break;
                        }


                        oItr.lTestVars.AddRange(oIter1.lTestVars);

                        // skip combinations with more variables than allowed
                        if (oItr.lTestVars.Count <= iLastCount)
                        {
                            listCondIter.Add(oItr);
                        }
                    }

                    if (bBreak2 == true)
                    {
                        break;
                    }
                }
            }

        }
        public void AppendPossibleCondition1(ref List<AppFrameWork.TestConditionsObj.ConditionIteration> listCondIter, int iLastCount)
        {
            if (listCondIter == null)
            {
                listCondIter = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();
            }

            //First Add specific test 
            int iSizeCond = listCondIter.Count;
            for (int iIndex = 0; iIndex < FWAppObj.TestConditionContainer.lTestConditon.Count; iIndex++)
            {

                AppFrameWork.TestConditionsObj.TestCondition oTestCond = FWAppObj.TestConditionContainer.lTestConditon[iIndex];

                for (int iIndexTestVar = 0; iIndexTestVar < oTestCond.lTestVars.Count; iIndexTestVar++)
                {
                    AppFrameWork.TestConditionsObj.ConditionIteration oItr = null;

                    oItr = new AppFrameWork.TestConditionsObj.ConditionIteration();
                    oItr.lTestVars = new List<AppFrameWork.TestConditionsObj.TestVar>();
                    oItr.lTestVars.Add(oTestCond.lTestVars[iIndexTestVar]);
                        

                    for (int iCond = 0; iCond < iSizeCond; iCond++)
                    {
                        bool bRepeat = false;
                        oItr = new AppFrameWork.TestConditionsObj.ConditionIteration();
                        oItr.lTestVars = new List<AppFrameWork.TestConditionsObj.TestVar>();
                        oItr.lTestVars.Add(oTestCond.lTestVars[iIndexTestVar]);

                        bool bContinue = false;

                        AppFrameWork.TestConditionsObj.ConditionIteration oIterInternal= listCondIter[iCond];
                        foreach (AppFrameWork.TestConditionsObj.TestVar oTestVar in oIterInternal.lTestVars)
                        {
                            if (oTestVar.ParentVar == oTestCond.lTestVars[iIndexTestVar].ParentVar)
                            {
                                bContinue = true;
                                break;
                            }

                            if (oTestVar.Variable == oTestCond.lTestVars[iIndexTestVar].Variable)
                            {
                                bContinue = true;
                                break;
                            }
                        }

                        if (bContinue == true)
                        {
                            continue;
                        }

                        oItr.lTestVars.AddRange(oIterInternal.lTestVars);

                        int iCountVar = oIterInternal.lTestVars.Count + 1;
                        // Check if in list any exact match existing, if exists don't add it
                        bRepeat = false;
                        for (int iCondSet = 0; iCondSet < listCondIter.Count; iCondSet++)
                        {
                            int iMatch = 0;
                            for (int Index = 0; Index < listCondIter[iCondSet].lTestVars.Count; Index++)
                            {
                                AppFrameWork.TestConditionsObj.TestVar oTestVar = listCondIter[iCondSet].lTestVars[Index];

                                foreach (AppFrameWork.TestConditionsObj.TestVar oNewTestVar in oItr.lTestVars)
                                {
                                    if (oNewTestVar.Variable == oTestVar.Variable)
                                    {
                                        if (oNewTestVar.ParentVar == oTestVar.ParentVar)
                                        {
                                            iMatch = iMatch + 1;
                                        }
                                    }
                                }


                                if (iMatch == iCountVar)
                                {
                                    bRepeat = true;
                                }

                            }
                        }

                        if (bRepeat == false)
                        {
                            listCondIter.Add(oItr);
                        }


                    }



                    if (iSizeCond == 0)
                    {
                        listCondIter.Add(oItr);
                    }
                    
                }
            }
        }

        public void GetAllPossibleConditionToMatch(ref List<AppFrameWork.TestConditionsObj.ConditionIteration> listCondIter, int iIndex)
        {
            AppendPossibleCondition(ref listCondIter, 4);
        }

        private void AddItemFromSelectedIndexes()
        {
            if (listBoxAdd.SelectedIndex == -1)
            {
                return;
            }

            List<AppFrameWork.TestConditionsObj.ConditionIteration> ConditionIterationList = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();

            foreach (int Index in listBoxAdd.SelectedIndices)
            {
                AppFrameWork.TestConditionsObj.ConditionIteration oCondIterNode = (AppFrameWork.TestConditionsObj.ConditionIteration)listBoxAdd.Items[Index];

                ConditionIterationList.Add(oCondIterNode);
            }

            // Remove subset from this list
            List<AppFrameWork.TestConditionsObj.ConditionIteration> listRemove = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();

            if (checkBoxAllowOverlap.Checked == false)
            {
                foreach (AppFrameWork.TestConditionsObj.ConditionIteration oIteration in ConditionIterationList)
                {
                    if (DicMapSubset[oIteration] != null)
                    {
                        foreach (AppFrameWork.TestConditionsObj.ConditionIteration oChild in DicMapSubset[oIteration])
                        {
                            if (ConditionIterationList.Contains(oChild))
                            {
                                if (oChild.IsChildSet(oIteration))
                                {
                                    listRemove.Add(oChild);
                                }
                            }
                        }
                    }
                }
            }


            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in listRemove)
            {
                ConditionIterationList.Remove(item);
            }

            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in ConditionIterationList)
            {
                listBoxAdd.Items.Remove(item);

                if (checkBoxAllowOverlap.Checked == false)
                {
                    foreach (AppFrameWork.TestConditionsObj.ConditionIteration child in DicMapSubset[item])
                    {
                        listBoxAdd.Items.Remove(child);
                    }
                }
            }

            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in ConditionIterationList)
            {
                listBoxRemove.Items.Add(item);
            }

            SortListBoxes(listBoxRemove);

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

            List<AppFrameWork.TestConditionsObj.ConditionIteration> ConditionIterationList = new List<AppFrameWork.TestConditionsObj.ConditionIteration>();

            foreach (int Index in listBoxRemove.SelectedIndices)
            {
                AppFrameWork.TestConditionsObj.ConditionIteration oCondIterNode = (AppFrameWork.TestConditionsObj.ConditionIteration)listBoxRemove.Items[Index];

                ConditionIterationList.Add(oCondIterNode);
            }

            // remove from other list all repeat item
            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in ConditionIterationList)
            {
                if (listBoxAdd.Items.Contains(item) == false)
                {
                    listBoxAdd.Items.Add(item);
                }

                // some of its subset not selected ? Readd it -- this might lead to repeat items, take care.
                foreach (AppFrameWork.TestConditionsObj.ConditionIteration oChild in DicMapSubset[item])
                {
                    bool bPresent = false;
                    foreach (AppFrameWork.TestConditionsObj.ConditionIteration oStay in listBoxRemove.Items)
                    {
                        if (oStay == item)
                        {
                            continue;
                        }

                        if (oChild == oStay || oChild.IsParentSet(oStay))
                        {
                            bPresent = true;
                        }

                        if (oChild.IsChildSet(oStay))
                        {
                            bPresent = true;
                        }
                    }

                    if (bPresent == true)
                    {
                        continue;
                    }

                    if (listBoxAdd.Items.Contains(oChild) == false)
                    {
                        listBoxAdd.Items.Add(oChild);
                    }
                }

                listBoxRemove.Items.Remove(item);
            }

            SortListBoxes(listBoxAdd);
        }

        public void SortListBoxes(ListBox listBox)
        {
            int iCountMove = 0;
            foreach (AppFrameWork.TestConditionsObj.ConditionIteration item in listCondIter)
            {
                if (listBox.Items.Contains(item))
                {
                    int iIndex = listBox.Items.IndexOf(item);

                    if (iIndex == iCountMove)
                    {
                        // don't do anything as its a match
                    }
                    else
                    {
                        AppFrameWork.TestConditionsObj.ConditionIteration oIndex1 = (AppFrameWork.TestConditionsObj.ConditionIteration)listBox.Items[iCountMove];
                        AppFrameWork.TestConditionsObj.ConditionIteration oIndex2 = (AppFrameWork.TestConditionsObj.ConditionIteration)listBox.Items[iIndex];


                        listBox.Items.Remove(oIndex1);
                        listBox.Items.Remove(oIndex2);

                        listBox.Items.Insert(iCountMove, oIndex2);
                        listBox.Items.Insert(iIndex, oIndex1);
                    }


                    iCountMove = iCountMove + 1;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {            
        }

        private void checkBoxAllowOverlap_CheckedChanged(object sender, EventArgs e)
        {
            // unselect all items
            listBoxRemove.SelectedIndices.Clear();
            List<string> listString = new List<string>();
            for (int Index = 0; Index < listBoxRemove.Items.Count; Index++)
            {
                listString.Add(listBoxRemove.Items[Index].ToString());
                listBoxRemove.SelectedIndices.Add(Index);
            }

            btnRemove_Click(sender, e);

            //Select new items
            listBoxAdd.SelectedIndices.Clear();

            foreach (string oString in listString)
            {
                for (int Index = 0; Index < listBoxAdd.Items.Count; Index++)
                {
                    if (listBoxAdd.Items[Index].ToString() == oString)
                    {
                        listBoxAdd.SelectedIndices.Add(Index);
                    }
                }
            }


            btnAdd_Click(sender, e);
        }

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
            this.listBoxAdd.Location = new System.Drawing.Point(30, 12);
            this.listBoxAdd.Name = "listBoxAdd";
            this.listBoxAdd.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxAdd.Size = new System.Drawing.Size(169, 225);
            this.listBoxAdd.TabIndex = 0;
            // 
            // listBoxRemove
            // 
            this.listBoxRemove.FormattingEnabled = true;
            this.listBoxRemove.Location = new System.Drawing.Point(336, 12);
            this.listBoxRemove.Name = "listBoxRemove";
            this.listBoxRemove.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxRemove.Size = new System.Drawing.Size(168, 212);
            this.listBoxRemove.TabIndex = 1;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(229, 52);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add >>";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(229, 94);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "<< Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(56, 262);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(163, 40);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(303, 262);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(163, 40);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllowOverlap
            // 
            this.checkBoxAllowOverlap.AutoSize = true;
            this.checkBoxAllowOverlap.Location = new System.Drawing.Point(219, 167);
            this.checkBoxAllowOverlap.Name = "checkBoxAllowOverlap";
            this.checkBoxAllowOverlap.Size = new System.Drawing.Size(111, 17);
            this.checkBoxAllowOverlap.TabIndex = 6;
            this.checkBoxAllowOverlap.Text = "Allow Overlapping";
            this.checkBoxAllowOverlap.UseVisualStyleBackColor = true;
            this.checkBoxAllowOverlap.CheckedChanged += new System.EventHandler(this.checkBoxAllowOverlap_CheckedChanged);
            // 
            // ConditionalCalDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 351);
            this.Controls.Add(this.checkBoxAllowOverlap);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listBoxRemove);
            this.Controls.Add(this.listBoxAdd);
            this.Name = "ConditionalCalDlg";
            this.ShowIcon = false;
            this.Text = "Calibration Condition";
            this.Load += new System.EventHandler(this.ConditionalComplianceLimitsDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
