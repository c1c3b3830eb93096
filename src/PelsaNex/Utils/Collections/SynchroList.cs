using System;
using System.Collections;
using System.Collections.Generic;
using PelsaNex.Utils.Threading;

namespace PelsaNex.Utils.Collections
{
    /// <summary>
    /// Generic list paired with its own lock object, which carries the list's name.
    /// </summary>
    public class SynchroList<T> : ISyncLock, IEnumerable<T>
    {
        private ILockable iSyncLock;
        private List<T> iDotNetList;
        private string iListObjectName;

        // ACCESSORS
        public ILockable SyncLock { get { return null; } }

        // PUBLIC FUNCTIONS
        public void LinkToParentISyncLock(ISyncLock parentSyncLock)
        {
        }
        public IEnumerator<T> GetEnumerator()
        {
            return null;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return null;
        }
        /// <summary>
        /// The list name is also given to the lock, so it identifies this list's lock.
        /// </summary>
        public SynchroList(string listObjectName)
        {
            iListObjectName = listObjectName;
            iDotNetList = new List<T>();
            iSyncLock = new LockableDefaultImplementation(listObjectName);
        }
        /// <summary>
        /// Capacity presizes the inner list. A negative value makes List&lt;T&gt; throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public SynchroList(int capacity, string listObjectName)
        {
            iListObjectName = listObjectName;
            iDotNetList = new List<T>(capacity);
            iSyncLock = new LockableDefaultImplementation(listObjectName);
        }
        public void SynchroAdd(T item)
        {
        }
        public void SynchroClear()
        {
        }
        public int SynchroCount { get { return 0; } }
        public void SynchroForEach(Action<T> action)
        {
        }
        /// <summary>
        /// The indexer reads and writes the inner list directly without taking the lock. An index
        /// outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public T this[int index]
        {
            get { return iDotNetList[index]; }
            set { iDotNetList[index] = value; }
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return null;
        }
    }
}
