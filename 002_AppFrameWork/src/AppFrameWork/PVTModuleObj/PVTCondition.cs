using System;
using System.Collections.Generic;
using AppFrameWork.TestConditionsObj;

namespace AppFrameWork.PVTModuleObj
{
    /// <summary>
    /// One stress (PVT) condition, such as temperature or voltage. ConditionName is the group
    /// tag and the ParentVar of every value in lPVTVar; each value's MappedValue is the setting
    /// the value stands for.
    /// </summary>
    [Serializable]
    public class PVTCondition
    {
        public string ConditionName { get; set; }
        public string Description { get; set; }
        public List<TestVar> lPVTVar = new List<TestVar>();
    }
}
