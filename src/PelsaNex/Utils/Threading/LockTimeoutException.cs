using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Principal;

namespace PelsaNex.Utils.Threading
{
    /// <summary>
    /// Exception for lock operations that time out. It derives from BelrorelException, so handlers for
    /// that base type also catch it.
    /// </summary>
    public class LockTimeoutException : PelsaNex.Utils.Debugging.BelrorelException
    {
        /// <summary>
        /// NoInlining keeps each constructor as a separate frame in stack traces.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public LockTimeoutException()
            : base()
        {

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public LockTimeoutException(String message) 
            : base(message)
        {

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public LockTimeoutException(String message, 
                                    Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
