/*
 * Declares a click handler contract whose single method returns a string.
 */
using System;

namespace AppFrameWork.ControlObjects
{
    public interface IFWControlImpl
    {
        String RunOnClick( );
    }
}
