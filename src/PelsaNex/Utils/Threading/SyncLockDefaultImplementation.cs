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
        public ILockable SyncLock { get { return null; } }

        // PUBLIC FUNCTIONS
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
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
