/*
 * A default test implementation for subclasses to override. RunTest returns true, and RunTestNew
 * changes testStatus from its initial Wait to Completed and returns Completed.
 */
using System.Windows.Forms;
using AppFrameWork.TestListObj;
using AppFrameWork.TestEquipmentObj;
using AppFrameWork; 

namespace AppFrameWork.TestImplementation
{
    public class TestWrapper: ITestImpl
    {
        public string Arguments { get; set; }

        public virtual bool RunTest()
        {
            return true;
        }
        public virtual TestStatus RunTestNew()
        {
            testStatus = TestStatus.Completed;
            return TestStatus.Completed;
        }

        public TestStatus testStatus { get; set; } = TestStatus.Wait;
    }
}
