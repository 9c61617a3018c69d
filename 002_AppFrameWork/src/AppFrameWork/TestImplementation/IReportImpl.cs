/*
 * Declares the single-method contract for producing a report.
 */
namespace AppFrameWork.TestImplementation
{
    public interface IReportImpl
    {
        void GenerateReport();
    }
}
