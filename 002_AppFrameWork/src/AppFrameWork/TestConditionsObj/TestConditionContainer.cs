using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AppFrameWork.TestListObj;

namespace AppFrameWork.TestConditionsObj
{
    /// <summary>
    /// The test conditions of an application (TestConditions.xml). Each TestCondition is one
    /// group (its ConditionTag) with its values (lTestVars); a ConditionIteration holds one value
    /// per group. The run loop sets CurrentConditionInteration to the combination being run.
    /// </summary>
    [Serializable]
    public class TestConditionContainer
    {
        public List<TestCondition> lTestConditon = new List<TestCondition>();

        /// <summary>
        /// Set to the super developer ID by TestConditionPanel.SavePanel when the file is stamped.
        /// </summary>
        public string EncodeKey = "";

        /// <summary>
        /// The combination the run loop is running now; null when no conditional test runs.
        /// </summary>
        [XmlIgnore]
        public static ConditionIteration CurrentConditionInteration = null;

        /// <summary>
        /// The condition group that holds the value strVariable, or null.
        /// </summary>
        public TestCondition GetConditionParentVar(string strVariable)
        {
            if (lTestConditon == null)
                return null;

            foreach (TestCondition oCondition in lTestConditon)
            {
                if (oCondition == null || oCondition.lTestVars == null)
                    continue;

                foreach (TestVar oVar in oCondition.lTestVars)
                {
                    if (oVar != null && oVar.Variable == strVariable)
                    {
                        return oCondition;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The condition group found by its description (as the panel's tab text) or by its tag.
        /// </summary>
        public TestCondition GetCondition(string strName)
        {
            if (lTestConditon == null)
                return null;

            foreach (TestCondition oCondition in lTestConditon)
            {
                if (oCondition != null && oCondition.Description == strName)
                    return oCondition;
            }
            foreach (TestCondition oCondition in lTestConditon)
            {
                if (oCondition != null && oCondition.ConditionTag == strName)
                    return oCondition;
            }
            return null;
        }

        /// <summary>
        /// The values of the group whose tag is strParentVar, or null when there is no such group.
        /// The list is the container's own, so Selected reads the current check state.
        /// </summary>
        public List<TestVar> GetConditionsByParent(string strParentVar)
        {
            TestCondition oCondition = GetConditionByTag(strParentVar);
            if (oCondition == null)
                return null;
            return oCondition.lTestVars;
        }

        private TestCondition GetConditionByTag(string strTag)
        {
            if (lTestConditon == null)
                return null;

            foreach (TestCondition oCondition in lTestConditon)
            {
                if (oCondition != null && oCondition.ConditionTag == strTag)
                    return oCondition;
            }
            return null;
        }

        /// <summary>
        /// The selected values of a group, in list order.
        /// </summary>
        private List<TestVar> GetSelectedVars(TestCondition oCondition)
        {
            List<TestVar> lSelected = new List<TestVar>();
            if (oCondition == null || oCondition.lTestVars == null)
                return lSelected;

            foreach (TestVar oVar in oCondition.lTestVars)
            {
                if (oVar == null)
                    continue;
                if (oVar.ParentVar == null || oVar.ParentVar == "")
                    oVar.ParentVar = oCondition.ConditionTag;
                if (oVar.Selected)
                    lSelected.Add(oVar);
            }
            return lSelected;
        }

        /// <summary>
        /// Every combination of the values, one value per group, groups in list order: with {A,B}
        /// and {X,Y} the order is A,X A,Y B,X B,Y. Unselected values are included; the run loop
        /// runs only the combinations whose values are all selected. The TestVar objects are the
        /// container's own, so Selected reads the current check state. A group with no value gives
        /// no combination at all.
        /// </summary>
        public List<ConditionIteration> GetAllPossibleConditions()
        {
            return GetCombinations(false);
        }

        private List<ConditionIteration> GetCombinations(bool bSelectedOnly)
        {
            List<ConditionIteration> lAll = new List<ConditionIteration>();
            if (lTestConditon == null || lTestConditon.Count == 0)
                return lAll;

            List<List<TestVar>> lGroups = new List<List<TestVar>>();
            foreach (TestCondition oCondition in lTestConditon)
            {
                if (oCondition == null)
                    continue;
                List<TestVar> lVars = new List<TestVar>();
                if (oCondition.lTestVars != null)
                {
                    foreach (TestVar oVar in oCondition.lTestVars)
                    {
                        if (oVar == null)
                            continue;
                        if (oVar.ParentVar == null || oVar.ParentVar == "")
                            oVar.ParentVar = oCondition.ConditionTag;
                        if (oVar.Selected || !bSelectedOnly)
                            lVars.Add(oVar);
                    }
                }
                lGroups.Add(lVars);
            }

            GenerateConditionList(lAll, lGroups, 0, new List<TestVar>(), false);
            return lAll;
        }

        /// <summary>
        /// Adds to lAll one iteration per combination of one value from each group, groups in list
        /// order. With bCopy the iterations hold copies of the values (mapped values kept), else
        /// the values themselves.
        /// </summary>
        internal static void GenerateConditionList(List<ConditionIteration> lAll, List<List<TestVar>> lGroups, int iIndex, List<TestVar> listVar, bool bCopy)
        {
            if (iIndex >= lGroups.Count)
            {
                ConditionIteration oIter = new ConditionIteration();
                foreach (TestVar oVar in listVar)
                {
                    TestVar oItem = oVar;
                    if (bCopy)
                    {
                        oItem = oVar.Clone();
                        oItem.MappedValue = oVar.MappedValue;
                    }
                    oIter.lTestVars.Add(oItem);
                }
                lAll.Add(oIter);
                return;
            }

            foreach (TestVar oVar in lGroups[iIndex])
            {
                listVar.Add(oVar);
                GenerateConditionList(lAll, lGroups, iIndex + 1, listVar, bCopy);
                listVar.RemoveAt(listVar.Count - 1);
            }
        }

        /// <summary>
        /// Turns a combination that may hold the special values into real values of the current
        /// selection: "Lowest" and "Any" become the first selected value of the group, "Highest"
        /// the last. "All" and real values stay. Groups missing from oIteration are not added.
        /// The result holds copies, so the caller may change them.
        /// </summary>
        public ConditionIteration GetPermutationVar(ConditionIteration oIteration)
        {
            ConditionIteration oResult = new ConditionIteration();
            if (oIteration == null || oIteration.lTestVars == null)
                return oResult;

            foreach (TestVar oVar in oIteration.lTestVars)
            {
                if (oVar == null)
                    continue;

                TestVar oNewVar = oVar.Clone();
                oNewVar.MappedValue = oVar.MappedValue;

                if (oVar.Variable == "Highest" || oVar.Variable == "Lowest" || oVar.Variable == "Any")
                {
                    List<TestVar> lSelected = GetSelectedVars(GetConditionByTag(oVar.ParentVar));
                    if (lSelected.Count > 0)
                    {
                        TestVar oPick = (oVar.Variable == "Highest") ? lSelected[lSelected.Count - 1] : lSelected[0];
                        oNewVar = oPick.Clone();
                        oNewVar.MappedValue = oPick.MappedValue;
                        oNewVar.ParentVar = oVar.ParentVar;
                    }
                }
                oResult.lTestVars.Add(oNewVar);
            }

            if (oIteration.ComplianceLimit != null)
            {
                oResult.ComplianceLimit = oIteration.ComplianceLimit.Clone();
            }
            return oResult;
        }

        /// <summary>
        /// The combinations a test runs in, in real values of the current selection. A test with
        /// no combinations of its own runs in every possible one; a non-conditional test gives an
        /// empty list. A combination that names an unselected value, or repeats an earlier one, is
        /// left out, as the run loop never runs it.
        /// </summary>
        public List<ConditionIteration> GetSupportedIterationsbyTestNode(TestNode oNode)
        {
            List<ConditionIteration> lSupported = new List<ConditionIteration>();
            if (oNode == null)
                return lSupported;

            List<ConditionIteration> lNodeConditions = oNode.GetTestConditions();
            if (lNodeConditions == null)
                return lSupported;

            // Only combinations the run loop runs (all values selected) are supported.
            List<ConditionIteration> lPossible = GetCombinations(true);

            foreach (ConditionIteration oIteration in lNodeConditions)
            {
                if (oIteration == null)
                    continue;

                ConditionIteration oResolved = GetPermutationVar(oIteration);

                bool bPossible = false;
                foreach (ConditionIteration oPossible in lPossible)
                {
                    if (oPossible.Compare(oResolved))
                    {
                        bPossible = true;
                        break;
                    }
                }
                if (!bPossible)
                    continue;

                bool bExist = false;
                foreach (ConditionIteration oIter in lSupported)
                {
                    if (oIter.Compare(oResolved))
                    {
                        bExist = true;
                        break;
                    }
                }
                if (!bExist)
                    lSupported.Add(oResolved);
            }
            return lSupported;
        }
    }
}
