using System;
using System.Collections.Generic;
using AppFrameWork.TestConditionsObj;

namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// The stress test plan: the PVT conditions the PVT panel edits and the state of a stress
    /// run. A stress run repeats the selected stress tests once for every combination of the
    /// selected PVT values (GetAllPossibleConditions); CurrStressTestCondition is the
    /// combination being run.
    /// </summary>
    public static class PVTStressTestPlan
    {
        public static bool IsRunStressTest = false;

        public static ConditionIteration CurrStressTestCondition = null;

        public static PVTContainers PVTConditionCollection = null;

        /// <summary>
        /// Every combination of the selected values, one value per PVT condition, conditions in
        /// list order. A condition with no selected value is left out of the combinations.
        /// ParentVar of each value is its condition's name.
        /// </summary>
        public static List<ConditionIteration> GetAllPossibleConditions()
        {
            List<ConditionIteration> lAll = new List<ConditionIteration>();
            if (PVTConditionCollection == null || PVTConditionCollection.lPVTConditions == null)
                return lAll;

            List<List<TestVar>> lGroups = new List<List<TestVar>>();
            foreach (PVTCondition oCondition in PVTConditionCollection.lPVTConditions)
            {
                if (oCondition == null || oCondition.lPVTVar == null)
                    continue;

                List<TestVar> lSelected = new List<TestVar>();
                foreach (TestVar oVar in oCondition.lPVTVar)
                {
                    if (oVar == null || !oVar.Selected)
                        continue;
                    oVar.ParentVar = oCondition.ConditionName;
                    lSelected.Add(oVar);
                }
                if (lSelected.Count > 0)
                    lGroups.Add(lSelected);
            }
            if (lGroups.Count == 0)
                return lAll;

            TestConditionContainer.GenerateConditionList(lAll, lGroups, 0, new List<TestVar>(), true);
            return lAll;
        }

        /// <summary>
        /// True when lVars is one of the combinations of the current plan (order does not
        /// matter). Stress results of combinations outside the plan are not shown.
        /// </summary>
        public static bool IsConditionIterWithinPVTPlan(List<TestVar> lVars)
        {
            if (lVars == null)
                return false;

            ConditionIteration oIter = new ConditionIteration();
            oIter.lTestVars = lVars;
            foreach (ConditionIteration oPlanned in GetAllPossibleConditions())
            {
                if (oPlanned.Compare(oIter))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The PVT condition that holds the value named strVariable, or null.
        /// </summary>
        public static PVTCondition GetParent(string strVariable)
        {
            if (PVTConditionCollection == null || PVTConditionCollection.lPVTConditions == null)
                return null;

            foreach (PVTCondition oCondition in PVTConditionCollection.lPVTConditions)
            {
                if (oCondition == null || oCondition.lPVTVar == null)
                    continue;
                foreach (TestVar oVar in oCondition.lPVTVar)
                {
                    if (oVar != null && oVar.Variable == strVariable)
                        return oCondition;
                }
            }
            return null;
        }
    }
}
