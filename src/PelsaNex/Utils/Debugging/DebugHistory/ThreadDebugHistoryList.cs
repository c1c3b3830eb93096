/*
 * A linked list of DebugTrackEntry items that adds no members of its own; its constructor is never
 * inlined.
 */
using System.Diagnostics.Contracts;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging.DebugHistory
{
    internal class ThreadDebugHistoryList : LinkedList<DebugTrackEntry>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreadDebugHistoryList() : base() 
        {

        }
    }
}
