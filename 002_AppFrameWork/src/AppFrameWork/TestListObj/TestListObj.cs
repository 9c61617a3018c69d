/*
 * Defines lock levels and limit kinds for test list entries.
 */
using System;

namespace AppFrameWork.TestListObj
{
    public enum LockState { SuperDeveloper, Developer, User };

    public enum LimitType
    {
        Range,
        RangeEqual,
        LessThan,
        LessThanEqual,
        GreaterThan,
        GreaterThanEqual,
        Equal,
        TrueFalse,
        Dynamic,
        CUSTOMTEXT,
        NONE,
        PassFailOnly,
        Constant,
        STRLIST,
        /// <summary>
        /// BOOL and Boolean both equal TrueFalse (7), and None and NoLimit both equal NONE (10).
        /// </summary>
        BOOL = TrueFalse,
        Boolean = TrueFalse,
        None = NONE,
        NoLimit = NONE
    }
}
