using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SolviRia.FinalBuilderServer.Engine
{
    /// <summary>
    /// A list kept in ascending order; items that compare equal stay in the order they were added.
    /// </summary>
    internal class OrderedList<T> : IEnumerable<T> where T : IComparable<T>
    {
        private List<T> _items = new List<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(T item)
        {
            _items.Insert(_items.FindLastIndex(existing => existing.CompareTo(item) <= 0) + 1, item);
        }

        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public int RemoveAll(Predicate<T> match)
        {
            return _items.RemoveAll(match);
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Restores the order after items' sort keys have changed.
        /// </summary>
        public void Sort()
        {
            _items = _items.OrderBy(item => item).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
