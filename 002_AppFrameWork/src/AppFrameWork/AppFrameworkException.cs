/*
 * Framework error exception that only passes its message to Exception.
 */
using System;

namespace AppFrameWork
{
    public class AppFrameworkException : Exception
    {
        public AppFrameworkException(string strException): base(strException)
        {
        }
    }
}
