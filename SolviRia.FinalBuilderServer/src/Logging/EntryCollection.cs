/*
 * Shared store of log entries. Add, FindAll, IndexOf, Insert, RemoveAt, Remove and Clear take one
 * private lock. Only Add applies the size bound and folds an item into the last entry when it
 * duplicates it. Only adjacent duplicates merge, so A, B, A keeps three entries. FindAll returns a
 * copied array, while enumeration walks the live list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Logging
{
	/// <summary>
	/// Bounded list with duplicate folding in Add; the indexer, Contains, CopyTo and
	/// enumeration read without taking the lock.
	/// </summary>
	[Serializable]
	public class EntryCollection : IList<Entry>
	{	
		#region Fields (3) 

        private List<Entry> _Entries;
        /// <summary>
        /// Upper bound enforced only by Add; Insert and the indexer setter can go beyond it.
        /// </summary>
        private int _MaximumEntryCount;
        private object _Sync = new object();

		#endregion Fields 
		#region Constructors (2) 

        public EntryCollection(int maximumEntryCount)
        {
            _Entries = new List<Entry>();
            _MaximumEntryCount = maximumEntryCount;
        }

        /// <summary>
        /// Defaults to 100 entries, the same capacity that ApplicationLogging passes.
        /// </summary>
        public EntryCollection()
            : this(100)
        {
        }

		#endregion Constructors 

        #region Methods (11) 

        // Public Methods (10) 

        public Entry[] FindAll(Predicate<Entry> match)
        {
            if (match == null) {
                throw new ArgumentNullException("The predicate cannot be null");
            }

            var list = new List<Entry>();

            lock (_Sync)
            {
                for (int i = 0; i < _Entries.Count; i++)
                {
                    if (match(_Entries[i]))
                    {
                        list.Add(_Entries[i]);
                    }
                }
            }
            // The array is a snapshot, so entries added after the lock is released are missing
            // from it. The Entry objects themselves are shared and can still change through later
            // merges.
            return list.ToArray();
        }

        public int IndexOf(Entry item)
        {
            int result;
            lock (_Sync)
            {
                result = _Entries.IndexOf(item);
            }
            return result;
        }

        public void Insert(int index, Entry item)
        {
            lock (_Sync)
            {
                this._Entries.Insert(index, item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (_Sync)
            {
                _Entries.RemoveAt(index);
            }
        }

        public Entry this[int index] {
            get {  return _Entries[index]; }
            set { _Entries[index] = value; }
        }

        public void Add(Entry item)
        {
            lock (_Sync)
            {
                if (_Entries.Count > 0)
                {
                    Entry last = _Entries[_Entries.Count - 1];
                    // Only the most recent entry is checked. The merged item itself is not stored;
                    // the existing entry's count and dates absorb it.
                    if (item.IsDuplicateOf(last))
                    {
                        last.MergeContentsOf(item);
                        return;
                    }
                }

                // The oldest entry goes first: with a maximum of 100 and 100 stored, adding a
                // distinct entry removes index 0 and the count stays 100. With a maximum of zero,
                // the first Add throws because RemoveAt(0) runs on an empty list.
                if (_Entries.Count >= _MaximumEntryCount)
                    _Entries.RemoveAt(0);

                _Entries.Add(item);
            }
        }

        public void Clear()
        {
            lock (_Sync)
            {
                _Entries.Clear();
            }
        }

        public bool Contains(Entry item)
        {
            return _Entries.Contains(item);
        }

        public void CopyTo(Entry[] array, int arrayIndex)
        {
            _Entries.CopyTo(array, arrayIndex);
        }

        public bool Remove(Entry item)
        {
            bool result;
            lock (_Sync)
            {
                result = _Entries.Remove(item);
            }
            return result;
        }

        public IEnumerator<Entry> GetEnumerator()
        {
            return _Entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Entries.GetEnumerator();
        }

        #endregion Methods 

        #region Properties (2) 

        public int Count
        {
            get { return _Entries.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion Properties 
	}
}
