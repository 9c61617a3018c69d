/*
 * Raw command channel: WriteCmd and ReadCmd report success as bool, ReadCmd fills its ref string,
 * and Query returns the reply.
 */
namespace AppFrameWork
{
    public interface IGenericIO
    {
        [RunScriptAttribute(true)]
        bool WriteCmd(string command);
        [RunScriptAttribute(true)]
        bool ReadCmd(ref string response);
        [RunScriptAttribute(true)]
        string Query(string strQuery);
        [RunScriptAttribute(true)]
        bool Wait();

    }
}
