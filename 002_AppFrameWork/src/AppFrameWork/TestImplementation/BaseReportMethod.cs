using AppFrameWork.ReportModuleObj;
using AppFrameWork.TestMethod;

namespace AppFrameWork.TestImplementation
{
    /// <summary>
    /// Base for report implementations. The FWReporter field starts null and must be assigned
    /// before use.
    /// </summary>
    public class BaseReportMethod : IReportImpl
    {
        public FWReporter FWReporter = null;

        public BaseReportMethod()
        {
        }
    }
}
