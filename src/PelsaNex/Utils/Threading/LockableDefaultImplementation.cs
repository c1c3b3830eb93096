namespace PelsaNex.Utils.Threading
{
    /// <summary>
    /// ILockable backed by a private sync-root object and the name of its master object.
    /// </summary>
    public class LockableDefaultImplementation : ILockable
    {
        protected object iSyncRoot;
        private string iMasterObjectName;

        // PUBLIC FUNCTIONS
        public void Lock()
        {
        }
        /// <summary>
        /// Overload taking a timeout in seconds and a context text.
        /// </summary>
        public void Lock(int seconds, string context)
        {
        }
        public void Unlock()
        {
        }
        public AutoLock AutoLock(int seconds, string context)
        {
            return default(AutoLock);
        }
        /// <summary>
        /// Replaces the object used as the sync root.
        /// </summary>
        public void SetNewSyncRoot(object newSyncRoot)
        {
        }

        public LockableDefaultImplementation(string masterObjectName)
        {
            iMasterObjectName = masterObjectName;
            // A new object per instance, so no two instances share a root unless SetNewSyncRoot is
            // called.
            iSyncRoot = new object();
        }
    }
}
