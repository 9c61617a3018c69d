/*
 * Pairs a test node with a condition tag and condition iteration, plus two flags, ForceRun and
 * DeleteResultIfExist, which default to false and true.
 */
using System.Windows.Forms;
using AppFrameWork;
using AppFrameWork.TestListObj;

namespace AppFrameWork.RunTestObj{
    public class TestNodePair{
        public TestNode t = null;
        public string ConditionTag = "";
        public AppFrameWork.TestConditionsObj.ConditionIteration conditionIteration = null;
        public bool ForceRun = false;
        public bool DeleteResultIfExist = true;
    }
}
