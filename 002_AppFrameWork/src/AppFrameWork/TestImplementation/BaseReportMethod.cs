using AppFrameWork.ReportModuleObj;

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

        /// <summary>
        /// Adds this method's part to the report of FWReporter through IReportImpl, which a report
        /// method that names the interface again maps to its own GenerateReport; a plain report
        /// method adds nothing.
        /// </summary>
        public void GenerateReport()
        {
            ((IReportImpl)this).GenerateReport();
        }

        void IReportImpl.GenerateReport()
        {
        }
    }
}
