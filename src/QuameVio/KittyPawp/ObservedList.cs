/*
 * Wraps a List<T> and forwards every IList<T> member to it. The members that change the list raise
 * ChangedEvent after the change, and the members that only read it do not.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A list that raises ChangedEvent whenever an item is added, removed or replaced.
    /// </summary>
    [Serializable]
    public class ObservedList<T> : IList<T>
    {
        public event Action ChangedEvent;

        /// <summary>
        /// Kept private, so the list can be changed only through the members that raise the event.
        /// </summary>
        List<T> m_list = new List<T>();

        void Changed()
        {
            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public T this[int index]
        {
            get { return m_list[index]; }
            // Raised even when the new value equals the old one.
            set { m_list[index] = value; Changed(); }
        }

        public int Count { get { return m_list.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(T item) { m_list.Add(item); Changed(); }
        public void Insert(int index, T item) { m_list.Insert(index, item); Changed(); }
        public void RemoveAt(int index) { m_list.RemoveAt(index); Changed(); }
        /// <summary>
        /// Raises the event even on an empty list, whereas Remove raises it only when an item was
        /// actually removed.
        /// </summary>
        public void Clear() { m_list.Clear(); Changed(); }

        public bool Remove(T item)
        {
            bool removed = m_list.Remove(item);
            if (removed)
            {
                Changed();
            }
            return removed;
        }

        public int IndexOf(T item) { return m_list.IndexOf(item); }
        public bool Contains(T item) { return m_list.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { m_list.CopyTo(array, arrayIndex); }
        /// <summary>
        /// Hands out the inner list's enumerator, so changing the list during enumeration throws,
        /// as it does with List&lt;T&gt;.
        /// </summary>
        public IEnumerator<T> GetEnumerator() { return m_list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
    }
}
