/*
 * Wraps a List<T> and a lock object of its own, named after the list, so that adding, clearing,
 * counting and running an action over the items each happen while that lock is held. Each of these
 * takes the lock through Lock(), which asks the lock object for an AutoLock with the default
 * timeout and the list name, and lets it go when the using block ends. Enumerating hands out a
 * copy taken under the lock. The indexer reads and writes the list without taking the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelsaNex.Utils.Threading;

namespace PelsaNex.Utils.Collections
{
    public class SynchroList<T> : ISyncLock, IEnumerable<T>
    {
        private ILockable iSyncLock;
        private List<T> iDotNetList;
        /// <summary>
        /// Passed as the context of every AutoLock this list asks for.
        /// </summary>
        private string iListObjectName;

        // ACCESSORS
        public ILockable SyncLock { get { return iSyncLock; } }

        // PUBLIC FUNCTIONS
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
            iSyncLock.LinkToParentISyncLock(parentSyncLock);
        }
        /// <summary>
        /// Enumerates a copy taken under the lock, so other threads may change the list meanwhile.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            using (Lock())
                return new List<T>(iDotNetList).GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public SynchroList(string listObjectName)
        {
            iListObjectName = listObjectName;
            iDotNetList = new List<T>();
            iSyncLock = new LockableDefaultImplementation(listObjectName);
        }
        public SynchroList(int capacity, string listObjectName)
        {
            iListObjectName = listObjectName;
            iDotNetList = new List<T>(capacity);
            iSyncLock = new LockableDefaultImplementation(listObjectName);
        }
        /// <summary>
        /// Every locked member goes through here, so they all share the same timeout and context.
        /// </summary>
        private AutoLock Lock()
        {
            return iSyncLock.AutoLock(LockExtensions.DefaultTimeoutSeconds, iListObjectName);
        }
        public void SynchroAdd(T item)
        {
            using (Lock())
                iDotNetList.Add(item);
        }
        public void SynchroClear()
        {
            using (Lock())
                iDotNetList.Clear();
        }
        public int SynchroCount { get { using (Lock()) return iDotNetList.Count; } }
        /// <summary>
        /// The action runs for each item while the lock is held.
        /// </summary>
        public void SynchroForEach(Action<T> action)
        {
            // Other threads calling SynchroAdd, SynchroClear or SynchroCount wait until every
            // action has returned, so a slow action holds them up.
            using (Lock())
                iDotNetList.ForEach(action);
        }
        public T this[int index]
        {
            get { return iDotNetList[index]; }
            set { iDotNetList[index] = value; }
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
