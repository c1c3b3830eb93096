namespace PelsaNex.Utils.Threading
{
    /// <summary>
    /// ISyncLock implementation that owns a LockableDefaultImplementation named after the master
    /// object.
    /// </summary>
    public class SyncLockDefaultImplementation : ISyncLock
    {
        private ILockable iSyncLock;

        // ACCESSORS
        public ILockable SyncLock { get { return iSyncLock; } }

        // PUBLIC FUNCTIONS
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            // From now on this object is guarded by its parent's lock.
            if (parentSyncLock != null && parentSyncLock.SyncLock != null)
                iSyncLock = parentSyncLock.SyncLock;
        }

        /// <summary>
        /// Each instance gets its own lock object unless it is later linked to a parent.
        /// </summary>
        public SyncLockDefaultImplementation(string masterObjectName)
        {
            iSyncLock = new LockableDefaultImplementation(masterObjectName);
        }
    }
}
