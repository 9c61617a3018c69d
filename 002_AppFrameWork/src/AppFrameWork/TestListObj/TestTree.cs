/*
 * Models a test list as a tree of TestNode objects rooted at TestTree.Node, where group nodes hold
 * children in ListTreeNode and test nodes hold run settings, conditions and limits. TestTree's
 * helpers walk the tree recursively, parent before children, to flatten it into group or test
 * lists, search it, insert below the node named by a new node's GroupTag, delete a child and
 * assign generated tags. A node is identified by TestNodeName and Tag together, while parents are
 * found by Tag alone. Condition add and remove events are pushed into every test node's condition
 * iterations.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppFrameWork.TestConditionsObj;
using System.Xml.Serialization;
using AppFrameWork.ComplianceLimitsPanelObj;

namespace AppFrameWork.TestListObj
{
    [Serializable]
    public class TestNode
    {
        public bool IsStressTestItem = false;
        public bool IsInformative = false;
        public bool ReportTrueFalse = false; // if IsInformative, report as True. If result is false, withdraw the report.
        /// <summary>
        /// New nodes start at Developer, so a tree whose tests keep the default reports
        /// DeveloperOnly from GetMaxUserRights.
        /// </summary>
        public LockState LockState = LockState.Developer;
        public bool Hide = false;
        public int GroupPrecedance = 0;
        /// <summary>
        /// When false, GetTestConditions returns null; when true and TestConditions is empty, it
        /// offers every possible condition instead.
        /// </summary>
        public bool IsConditional = true;
        public bool IsPreConditionalTest = true;
        public List<ConditionIteration> TestConditions = new List<ConditionIteration>();
        public List<TestCondition> SupportedCondition = new List<TestCondition>();
        public AppFrameWork.ComplianceLimitsPanelObj.ConditionalComplianceLimitsContainer ConditionalLimits;
        public string TestEntity { get; set; }//name
        public string TestNodeName { get; set; } //tag
        public string GroupName { get; set; }//test tag
        public string GroupTag { get; set; }

        public string CustomModuleName = "";

        public string TestParam { get; set; }
        public string ConnectionTag { get; set; }
        public bool IsGroup { get; set; }
        public TestType TestType { get; set; }
        /// <summary>
        /// Backing field of RunCommad, which turns null into an empty string on read.
        /// </summary>
        string strCommand;

        public string RunCommad
        {
            get {
            if(strCommand == null)
                    return "";
            else
                return strCommand;
            }
            set { strCommand = value; }
        }
        public string Tag { get; set; }// this is the tag that is refer to the test and is persistent when save and load file
        /// <summary>
        /// Selection state is kept out of XML, so it starts false after loading.
        /// </summary>
        [XmlIgnore]
        public bool TestSelected { get; set; }
        /// <summary>
        /// Child nodes; this stays null for a node that never had a child added, and every walker
        /// checks for null before iterating.
        /// </summary>
        public List<TestNode> ListTreeNode;

        public AppFrameWork.TestListObj.ComplianceLimit ComplianceLimit;
        public TestNode() { }

        /// <summary>
        /// Shows name and tag, e.g. TestNodeName "Voltage" with Tag "TestTag3" gives
        /// "Voltage(TestTag3)"; without a tag only the name is shown.
        /// </summary>
        public override string ToString()
        {
            if (Tag == "" || Tag == null)
                return TestNodeName;
            else
                return TestNodeName + "(" + Tag + ")";
        }

        /// <summary>
        /// Returns null for a non-conditional node and the stored list when it has entries.
        /// Otherwise it returns a copy of all possible conditions from
        /// FWAppObj.TestConditionContainer, which is not stored on the node.
        /// </summary>
        public List<ConditionIteration> GetTestConditions()
        {
            if (IsConditional)
            {
                if (TestConditions == null || TestConditions.Count == 0)
                {
                    List<ConditionIteration> lConditionIterations = FWAppObj.TestConditionContainer.GetAllPossibleConditions();
                    // The copy has new ConditionIteration objects and lists but holds the same
                    // TestVar objects as the source. Changing a TestVar's members through the copy
                    // therefore also changes the container's entries, while adding or removing
                    // entries does not.
                    List<ConditionIteration> lClone = new List<ConditionIteration>();
                    foreach (ConditionIteration oItem in lConditionIterations)
                    {
                        List<TestVar> lTV = oItem.lTestVars;
                        ConditionIteration oCloneCI = new ConditionIteration();
                        foreach (TestVar oTV in lTV)
                        {
                            // The clone's list is created here only when the source has at least
                            // one variable.
                            if (oCloneCI.lTestVars == null)
                                oCloneCI.lTestVars = new List<TestVar>();
                            oCloneCI.lTestVars.Add(oTV);
                        }
                        lClone.Add(oCloneCI);
                    }
                    return lClone;
                }
            }
            else
                return null;
            return TestConditions;
        }

        /// <summary>
        /// Copies each member by assignment, so lists, limits and the ListTreeNode children are
        /// shared with TN rather than duplicated; adding a child to one node's list shows up in the
        /// other.
        /// </summary>
        public void CopyNodeProperties(TestNode TN)
        {
            
            this.ComplianceLimit= TN.ComplianceLimit ;
            this.ConditionalLimits = TN.ConditionalLimits;
            this.ConnectionTag = TN.ConnectionTag;
            this.CustomModuleName = TN.CustomModuleName;
            this.GroupName = TN.GroupName;
            this.GroupPrecedance = TN.GroupPrecedance;
            this.GroupTag = TN.GroupTag;
            this.Hide = TN.Hide;
            this.IsConditional = TN.IsConditional;
            this.IsGroup = TN.IsGroup;
            this.IsInformative = TN.IsInformative;
            this.ReportTrueFalse = TN.ReportTrueFalse;
            this.IsPreConditionalTest = TN.IsPreConditionalTest;
            this.IsStressTestItem = TN.IsStressTestItem;
            this.ListTreeNode = TN.ListTreeNode;
            this.LockState = TN.LockState;
            // The property read turns a null command into "", so the direct field copy that
            // follows restores null.
            this.RunCommad = TN.RunCommad;
            this.strCommand = TN.strCommand;
            this.SupportedCondition = TN.SupportedCondition;
            this.Tag = TN.Tag;
            this.TestConditions = TN.TestConditions;
            this.TestEntity = TN.TestEntity;
            this.TestNodeName = TN.TestNodeName;//name
            this.TestParam = TN.TestParam;
            this.TestSelected = TN.TestSelected;
            this.TestType = TN.TestType;

        }

    }

    [Serializable]
    public class TestTree
    {
        /// <summary>
        /// Root of the tree; AddNodeToTree only accepts a group node as root, and DeleteNode
        /// refuses to remove it.
        /// </summary>
        public TestNode Node;
        public string AppName;
        public string AppLicenseName;
        /// <summary>
        /// Counters for generated tags in ForceAssignTagIfTagNotFound; they start at 0 for each
        /// tree instance and only increase.
        /// </summary>
        int iTagCount = 0;
        int iTestGroupTagCount = 0;

        /// <summary>
        /// Checks the lock states of test nodes only, not groups. Any SuperDeveloper test returns
        /// "SuperDeveloper" at once, else any Developer test gives "DeveloperOnly", else
        /// "UserOnly", which is also the result for an empty tree. For example, three tests with
        /// only one Developer and no SuperDeveloper give "DeveloperOnly".
        /// </summary>
        public string GetMaxUserRights()
        {
            bool bDeveloperMode = false;

            if(Node != null)
            {
                List<TestNode> lTestNode = GetAllTestName(Node);
                if(lTestNode != null)
                {
                    foreach(TestNode oTestNode in lTestNode)
                    {
                        try
                        {
                            if (oTestNode.LockState == LockState.SuperDeveloper)
                                return "SuperDeveloper";
                            else if (oTestNode.LockState == LockState.Developer)
                                bDeveloperMode = true;
                        }
                        catch(Exception e)
                        {

                        }
                    }
                }
                if (bDeveloperMode)
                    return "DeveloperOnly";
            }
            return "UserOnly";
        }

        /// <summary>
        /// Removes from every condition iteration of every test node the variables whose ParentVar
        /// is the removed condition's tag; null nodes, iterations and variable lists are skipped.
        /// </summary>
        public void AdjustTreeNodeWhenConditionRemoved(TestCondition oCondition)
        {
            if (Node == null)
                return;

            List<TestNode> lOutputData = GetAllTestName(Node);
            foreach(TestNode oTestNode in lOutputData)
            {
                if (oTestNode == null)
                    continue;
                if (oTestNode.TestConditions == null)
                    continue;
                for(int iCount =0; iCount < oTestNode.TestConditions.Count; iCount ++)
                {
                    if (oTestNode.TestConditions[iCount] == null)
                        continue;
                    
                    if (oTestNode.TestConditions[iCount].lTestVars == null)
                        continue;

                    // Matches are collected first and removed afterwards, because removing inside
                    // the index loop would shift later entries and skip the one right after each
                    // removal.
                    List<TestVar> lTestVar = new List<TestVar>();

                    for(int jCount =0; jCount < oTestNode.TestConditions[iCount].lTestVars.Count; jCount ++)
                    {
                        TestVar oTestVar = oTestNode.TestConditions[iCount].lTestVars[jCount];
                        if (oTestVar == null)
                            continue;

                        if(oTestVar.ParentVar == oCondition.ConditionTag)
                        {
                            lTestVar.Add(oTestVar);
                        }
                    }

                    if(lTestVar != null)
                    {
                        if (lTestVar.Count != 0)
                        {
                            for (int kCount = 0; kCount < lTestVar.Count; kCount++)
                            {
                                // Remove deletes the first entry equal to each collected variable.
                                oTestNode.TestConditions[iCount].lTestVars.Remove(lTestVar[kCount]);
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Appends to every condition iteration of every test node a variable under the new
        /// condition's tag with value "All", so existing iterations cover all values of the new
        /// condition. Iterations with a null variable list are skipped, and no existing entry for
        /// the tag is looked for.
        /// </summary>
        public void AdjustTreeNodeWhenConditionAdd(TestCondition oCondition)
        {
            if (Node == null)
                return;

            List<TestNode> lOutputData = GetAllTestName(Node);
            foreach (TestNode oTestNode in lOutputData)
            {
                if (oTestNode == null)
                    continue;
                if (oTestNode.TestConditions == null)
                    continue;
                for (int iCount = 0; iCount < oTestNode.TestConditions.Count; iCount++)
                {
                    if (oTestNode.TestConditions[iCount] == null)
                        continue;
                    if (oTestNode.TestConditions[iCount].lTestVars == null)
                        continue;

                    TestVar oTestVar = new TestVar();
                    oTestVar.ParentVar = oCondition.ConditionTag;
                    oTestVar.Variable = "All";
                    oTestNode.TestConditions[iCount].lTestVars.Add(oTestVar);
                }

            }

        }
        /// <summary>
        /// An empty tree takes the node as root only if it is a group; otherwise a message box is
        /// shown and the node is dropped. In a non-empty tree, oNode.GroupTag must equal the Tag of
        /// a node already in the tree, since the node is appended to the first such node found.
        /// </summary>
        public void AddNodeToTree(TestNode oNode)
        {
            if (Node == null)
            {
                if (oNode.IsGroup)
                {
                    Node = oNode;
                }
                else
                    MessageBox.Show("Error: You must add a test group node before adding a test.");
            }
            else
            {
                // SearchGroupNode matches on Tag alone, so the parent can be any node with that
                // tag, not only a group.
                TestNode oTreeNode = SearchGroupNode(Node, oNode.GroupTag);
                if (oTreeNode.ListTreeNode == null)
                    oTreeNode.ListTreeNode = new List<TestNode>();
                oTreeNode.ListTreeNode.Add(oNode);
            }
        }

        /// <summary>
        /// Finds the group whose direct children include a node with the same name and tag as
        /// oNode, returning the first in depth-first order, or null. It reads Node, so the tree
        /// must not be empty.
        /// </summary>
        public TestNode GetGroupNode(TestNode oNode)
        {
            List<TestNode> lGroupNode = GetAllGroupsName(Node);
            foreach (TestNode oTreeNode in lGroupNode)
            {
                if (oTreeNode.ListTreeNode != null)
                {
                    foreach (TestNode ooTreeNode in oTreeNode.ListTreeNode)
                    {
                        if (ooTreeNode.TestNodeName == oNode.TestNodeName)
                        {
                            if (ooTreeNode.Tag == oNode.Tag)
                            {
                                return oTreeNode;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Flattens the subtree into its group nodes, parent before children; e.g. root group G
        /// with children T1 and group G2 holding T2 gives [G, G2]. A null argument returns null.
        /// </summary>
        public List<TestNode> GetAllGroupsName(TestNode oNode)
        {
            if (oNode == null)
                return null;
            List<TestNode> lNode = new List<TestNode>();
            if (oNode != null)
            {
                if (true == oNode.IsGroup)
                {
                    lNode.Add(oNode);
                }
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {
                        lNode.AddRange(GetAllGroupsName(tNode));
                    }
                }
            }
            return lNode;

        }
        /// <summary>
        /// Same walk as GetAllGroupsName but keeps the non-group nodes, so the example there gives
        /// [T1, T2].
        /// </summary>
        public List<TestNode> GetAllTestName(TestNode oNode)
        {
            if (oNode == null)
                return null;
            List<TestNode> lNode = new List<TestNode>();
            if (oNode != null)
            {
                if (false == oNode.IsGroup)
                {
                    lNode.Add(oNode);
                }
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {
                        lNode.AddRange(GetAllTestName(tNode));
                    }
                }
            }
            return lNode;
        }

        /// <summary>
        /// Searches below oNode for a child with the same name and tag as oDeleteNode and removes
        /// the first one found; the root Node itself is refused with a message. Direct children are
        /// checked before any deeper level, so a match one level down wins over a deeper one in the
        /// same subtree.
        /// </summary>
        public bool DeleteNode(TestNode oNode, TestNode oDeleteNode)
        {
            if (oNode == null)
                return false;
            if (oDeleteNode == Node)
            {
                MessageBox.Show("You cannot delete root Node");
                return false;
            }
            if (oNode.ListTreeNode == null)
                return false;
            foreach (TestNode oiTestNode in oNode.ListTreeNode)
            {
                if (oiTestNode.TestNodeName == oDeleteNode.TestNodeName)
                {
                    if (oiTestNode.Tag == oDeleteNode.Tag)
                    {
                        // Returning right after Remove keeps the foreach from continuing over the
                        // changed list.
                        oNode.ListTreeNode.Remove(oiTestNode);
                        return true;
                    }
                }
            }

            foreach (TestNode oiTestNode in oNode.ListTreeNode)
            {
                if(DeleteNode(oiTestNode, oDeleteNode) == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every node with TestSelected set, groups included, parent before children; a
        /// null node gives an empty list rather than null.
        /// </summary>
        public List<TestNode> GetSelectedTests(TestNode oNode)
        {
            List<TestNode> lNode = new List<TestNode>();
            if (oNode == null)
                return lNode;
            if (oNode != null)
            {
                if (true == oNode.TestSelected)
                {
                    lNode.Add(oNode);
                }
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {
                        lNode.AddRange(GetSelectedTests(tNode));
                    }
                }
            }
            return lNode;
        }

        /// <summary>
        /// Returns the first node, parent before children, whose name and tag both equal those of
        /// oNodeTag, or null when none matches.
        /// </summary>
        public TestNode GetNode(TestNode oNode, TestNode oNodeTag)
        {
            TestNode oOutputNode = null;
            if (oNode == null)
                return null;
            if (oNode.TestNodeName == oNodeTag.TestNodeName)
            {
                if (oNode.Tag == oNodeTag.Tag)
                {
                    return oNode;
                }
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {

                        oOutputNode = GetNode(tNode, oNodeTag);
                        if (oOutputNode != null)
                            break;
                    }
                }
            }
            return oOutputNode;
        }

        /// <summary>
        /// Same search keyed by reflection: strPropertyName must name a public string property of
        /// TestNode such as Tag or GroupName, since public fields like CustomModuleName are not
        /// found by GetProperty. A node whose value is null never matches, even when strMatchString
        /// is null.
        /// </summary>
        public TestNode GetNode(TestNode oNode, string strMatchString, string strPropertyName)
        {
            TestNode oOutputNode = null;
            if (oNode == null)
                return null;

            if((string)oNode.GetType().GetProperty(strPropertyName).GetValue(oNode, null) != null)
            if ((string)oNode.GetType().GetProperty(strPropertyName).GetValue(oNode, null) == strMatchString)
            {
                return oNode;
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {
                        oOutputNode = GetNode(tNode, strMatchString, strPropertyName);
                        if (oOutputNode != null)
                            break;
                    }
                }
            }
            return oOutputNode;
        }

        /// <summary>
        /// Gives each child below oNode whose Tag is empty or null a generated tag,
        /// "TestGroupTag&lt;n&gt;" for groups and "TestTag&lt;n&gt;" for tests, and sets its
        /// GroupTag to its parent's Tag; oNode's own tag is not touched. For example, under a root
        /// tagged "R", an untagged group then an untagged test become "TestGroupTag0" and
        /// "TestTag0", both with GroupTag "R". Returns true when any tag was assigned in the
        /// subtree.
        /// </summary>
        public bool ForceAssignTagIfTagNotFound(TestNode oNode)
        {
            bool bfound= true;
            bool bIsAssigned = false;
            if (oNode == null)
                return false;
            if (oNode.ListTreeNode == null)
                return false;
            if (oNode.ListTreeNode.Count == 0)
                return false;

            foreach(TestNode tNode in oNode.ListTreeNode)
            {
                if (tNode.Tag == "" || tNode.Tag == null)
                {
                    // bfound is always true, so this only records that an assignment happened.
                    bIsAssigned = bfound | bIsAssigned;
                    
                    if (tNode.IsGroup == true)
                    {
                        tNode.Tag = "TestGroupTag" + iTestGroupTagCount.ToString();
                        iTestGroupTagCount++;
                    }
                    else
                    {
                        tNode.Tag = "TestTag" + iTagCount.ToString();
                        iTagCount++;
                    }
                    tNode.GroupTag = oNode.Tag;
                }
                // The non-short-circuit | makes the recursion run even when bIsAssigned is already
                // true. Each child is visited after its own tag is set, so its children's GroupTag
                // picks up a newly generated tag.
                bIsAssigned = bIsAssigned | ForceAssignTagIfTagNotFound(tNode);
            }
            return bIsAssigned;
        }

        /// <summary>
        /// Returns the first node, parent before children, whose Tag equals strGroupTag whatever
        /// its IsGroup value, or null when none matches.
        /// </summary>
        public TestNode SearchGroupNode(TestNode oNode, string strGroupTag)
        {
            TestNode oOutputNode = null;
            if (oNode == null)
                return null;

            if (oNode.Tag == strGroupTag)
            {
                return oNode;
            }
            if (oNode.ListTreeNode != null)
            {
                if (oNode.ListTreeNode.Count != 0)
                {
                    foreach (TestNode tNode in oNode.ListTreeNode)
                    {
                        oOutputNode = SearchGroupNode(tNode, strGroupTag);
                        if (oOutputNode != null)
                            break;
                    }
                }
            }
            return oOutputNode;
        }
    }
}
