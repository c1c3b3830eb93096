using System;
using System.Threading;

namespace PelsaNex.Utils.Threading
{
    /// <summary>
    /// An object whose state is guarded by a lock that callers take and give back.
    /// </summary>
    public interface ILockable
    {
        void Lock();
        void Lock(int seconds, string context);
        void Unlock();
        AutoLock AutoLock(int seconds, string context);
        void SetNewSyncRoot(object newSyncRoot);
    }

    /// <summary>
    /// An object that hands out its lock and can share the lock of a parent.
    /// </summary>
    public interface ISyncLock
    {
        ILockable SyncLock { get; }
        void LinkToParentISyncLock(ISyncLock parentSyncLock);
    }

    /// <summary>
    /// Lock helpers for any object and for ILockable values.
    /// </summary>
    public static class LockExtensions
    {
        /// <summary>
        /// Seconds a parameterless AutoLock waits before it throws LockTimeoutException.
        /// </summary>
        public const int DefaultTimeoutSeconds = 60;

        public static AutoLock AutoLock(this object o)
        {
            return Threading.AutoLock.Lock(o, DefaultTimeoutSeconds, "AutoLock timeout on " + o.GetType().Name);
        }

        public static void RequestOwnerShip(this ILockable lockable)
        {
            lockable.Lock();
        }

        public static void ReleaseOwnerShip(this ILockable lockable)
        {
            lockable.Unlock();
        }

        /// <summary>
        /// Makes the lock use the sync root of the parent's lock, so both guard the same state.
        /// </summary>
        public static void LinkToParentISyncLock(this ILockable lockable, ISyncLock parentSyncLock)
        {
            LockableDefaultImplementation parent = parentSyncLock == null ? null : parentSyncLock.SyncLock as LockableDefaultImplementation;
            if (parent != null && parent != lockable)
                lockable.SetNewSyncRoot(parent.SyncRoot);
        }

        /// <summary>
        /// Takes the monitor of o within ms milliseconds, else throws LockTimeoutException with the
        /// owner type and message. A null object gives false.
        /// </summary>
        public static bool CSUtil_ObjLockWithTimeoutExceptionThrow(this object o, int ms, Type owner, string message)
        {
            if (o == null)
                return false;
            if (!Monitor.TryEnter(o, ms))
                throw new LockTimeoutException(owner.FullName + ": " + message);
            return true;
        }
    }
}
