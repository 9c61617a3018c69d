/*
 * A test implementation that holds a command, its arguments, a tag and the current test name. Both
 * run methods return success at once and use none of these values.
 */
using System.Windows.Forms;
using AppFrameWork.ReportModuleObj;
using System.Runtime.Serialization.Json;
using AppFrameWork.DebugConsole;

namespace AppFrameWork.TestImplementation
{
    public class RunPythonCode : ITestImpl
    {
        public string CurrTest { get; set; }
        public string Tag { get; set; }
        public string Command { get; set; }
        public string Arguments { get; set; }

        public bool RunTest()
        {
            return true;
        }
        public TestStatus RunTestNew()
        {
            
            return TestStatus.Completed;
        }
    }
}
