/*
 * Holds the remote IP, which defaults to loopback, and a project name, which defaults to the app
 * name.
 */
namespace FenvoDex.KeysightRxImport
{
    using AppFrameWork;

    public class RxAppEntity
    {
        public string ProjectFileName = FWAppObj.GetAppName();
        public string IPAddress = "127.0.0.1";
    }
}
