/*
 * Contract for a test that takes a string of arguments and runs either with a bool result or with
 * a TestStatus.
 */
using System;

namespace AppFrameWork.TestImplementation
{
    public interface ITestImpl
    {
        String Arguments { get; set; }
        bool RunTest();
        TestStatus RunTestNew();
    }

    public enum TestStatus
    {
        Completed,
        Incomplete,
        Wait,
        Pass,
        Fail,
        ReRunable,
        INPROGRESS_ON_THREAD,
        NOT_EXECUTED,
        /// <summary>
        /// Aliases share values, so PASS == Pass holds.
        /// </summary>
        Complete = Completed,
        PASS = Pass,
        FAIL = Fail
    }
}
