/*
 * Holds one test's number, name and method name, which the parameterless constructor sets to 0 and
 * empty strings.
 */
namespace AppFrameWork
{
    public class TestDetail
    {
        public string TestName;
        public string MethodName;
        public int TestNum;

        public TestDetail()
        {
            TestName = "";
            TestNum = 0;
            MethodName = "";
        }

        public TestDetail(int iNo, string strNAme,string methodName)
        {
            TestName = strNAme;
            TestNum = iNo;
            MethodName = methodName;    
        }
    }
}
