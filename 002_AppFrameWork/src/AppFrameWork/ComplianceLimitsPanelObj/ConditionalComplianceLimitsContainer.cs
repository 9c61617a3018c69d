using System;
using System.Collections.Generic;
using AppFrameWork.TestConditionsObj;

namespace AppFrameWork.ComplianceLimitsPanelObj
{
    /// <summary>
    /// The condition combinations of a test that have limits of their own: each item's
    /// ComplianceLimit replaces the test's limit when a result is recorded in that combination.
    /// </summary>
    [Serializable]
    public class ConditionalComplianceLimitsContainer
    {
        public List<ConditionIteration> lConditionalItems = new List<ConditionIteration>();
    }
}
