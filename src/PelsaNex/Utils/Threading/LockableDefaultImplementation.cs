/*
 * A lock built on Monitor over the object held in iSyncRoot. Lock waits without limit, while the
 * timed Lock throws LockTimeoutException naming the context and the owner's name when the wait
 * runs out. Unlock releases the lock.
 */
using System;
using System.Threading;

namespace PelsaNex.Utils.Threading
{
    public class LockableDefaultImplementation : ILockable
    {
        protected object iSyncRoot;
        private string iMasterObjectName;

        // PUBLIC FUNCTIONS
        public void Lock()
        {
            Monitor.Enter(iSyncRoot);
        }
        public void Lock(int seconds, string context)
        {
            // Zero seconds tries once without waiting; a negative count makes TryEnter throw
            // ArgumentOutOfRangeException.
            if (!Monitor.TryEnter(iSyncRoot, TimeSpan.FromSeconds(seconds)))
                throw new LockTimeoutException("Lock timeout '" + context + "' in " + iMasterObjectName);
        }
        public void Unlock()
        {
            // Exits whatever object iSyncRoot holds now, so SetNewSyncRoot must not swap the root
            // while any thread holds it.
            Monitor.Exit(iSyncRoot);
        }
        public AutoLock AutoLock(int seconds, string context)
        {
            return new AutoLock(this, seconds, context);
        }
        public void SetNewSyncRoot(object newSyncRoot)
        {
            iSyncRoot = newSyncRoot ?? new object();
        }

        /// <summary>
        /// The object whose monitor is the lock.
        /// </summary>
        public object SyncRoot { get { return iSyncRoot; } }

        public LockableDefaultImplementation(string masterObjectName)
        {
            iMasterObjectName = masterObjectName;
            iSyncRoot = new object();
        }
    }
}
