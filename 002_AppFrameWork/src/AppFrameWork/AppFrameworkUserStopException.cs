/*
 * Separate message-only exception, deriving from Exception, so handlers can catch it apart.
 */
using System;

namespace AppFrameWork
{
    public class AppFrameworkUserStopException : Exception
    {
        public AppFrameworkUserStopException(string strException): base(strException)
        {
        }
    }
}
