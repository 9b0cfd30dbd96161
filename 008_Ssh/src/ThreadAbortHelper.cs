using System;
using System.Threading;

namespace Zalvitec
{
    /// <summary>
    /// Lets a catch-all handler pass a thread abort on instead of keeping it.
    /// </summary>
    public class ThreadAbortHelper
    {
        public static void ThrowIfThreadAbortException(Exception exception)
        {
            if (exception is ThreadAbortException)
            {
                // Only a ThreadAbortException is thrown again. Any other exception returns
                // normally.
                throw exception;
            }
        }
    }
}
