/*
 * Test step that creates a new ValiFrameRPI, calls GetXmlResult on it, then returns the base
 * TestWrapper result.
 */
namespace FenvoDex.KeysightRxImport
{
    using AppFrameWork.TestImplementation;

    public class ReportResultSampleStep : TestWrapper
    {
        public override bool RunTest()
        {
            ValiFrameRPI oremoteate = new ValiFrameRPI();
            oremoteate.GetXmlResult();

            return base.RunTest();
        }
    }    
}
