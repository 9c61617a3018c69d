/*
 * Enumerates report item kinds and report result values; both number from zero in declaration
 * order.
 */
namespace AppFrameWork.ReportModuleObj
{
    public enum ReportItemType
    {
        Image,
        Table,
        Value,
        Text,
        Data,
        HiddenVar,
        HyperLink,
        ImageExternLocation,
        ImageIntern
    }

    public enum ResultValue
    {
        Pass,
        Fail,
        InfoOnly,
        Untested,
        SkipStressTest
    }
}
