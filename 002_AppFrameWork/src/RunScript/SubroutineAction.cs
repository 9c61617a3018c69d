/*
 * Names the actions available for a subroutine, from editing and viewing to running and unpacking.
 */
using System.Windows.Forms;

namespace RunScript
{
    public enum SubroutineAction
    {
        EDIT,
        VIEW,
        NEW,
        NONE,
        RUN_SINGESTEP,
        RUN,
        UNPACK
    };
}
