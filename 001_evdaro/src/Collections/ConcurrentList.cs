/*
 * Wraps a List<T> behind a single lock so that each list operation, including the extra
 * RemoveFirst, runs as one locked step. Each call is atomic on its own, but a sequence such as
 * Count followed by an indexer read is not, because another thread may change the list between the
 * calls. Enumeration works on a snapshot copy. RemoveFirst combines the emptiness check with the
 * removal, so callers can take items from the front like a queue.
 */
using System.Collections;
using System.Collections.Generic;

namespace evdaro.Collections
{
    public class ConcurrentList<T> : IList<T>
    {
        private List<T> _List = new List<T>();

        #region Locking
        /// <summary>
        /// This lock guards _List. Each member that reads or changes the list enters it through
        /// EnterScope, and the using block releases it even when the inner call throws.
        /// </summary>
        private Lock _Lock = new Lock();

        #endregion

        #region Interface
        public T this[int index]
        {
            get
            {
                using (_Lock.EnterScope())
                {
                    return _List[index];
                }
            }
            set
            {
                using (_Lock.EnterScope())
                {
                    _List[index] = value;
                }
            }
        }

        public int Count
        {
            get
            {
                using (_Lock.EnterScope())
                {
                    return _List.Count;
                }
            }
        }
        public bool IsReadOnly => false;

        public void Add(T item)
        {
            using (_Lock.EnterScope())
            {
                _List.Add(item);
            }
        }

        public void Clear()
        {
            using (_Lock.EnterScope())
            {
                _List.Clear();
            }
        }

        public bool Contains(T item)
        {
            using (_Lock.EnterScope())
            {
                return _List.Contains(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            using (_Lock.EnterScope())
            {
                _List.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Enumerates a copy taken under the lock, so a concurrent
        /// change does not disturb the iteration.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            using (_Lock.EnterScope())
            {
                // The copy costs time and memory in proportion to Count on each enumeration.
                return new List<T>(_List).GetEnumerator();
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            using (_Lock.EnterScope())
            {
                return _List.IndexOf(item);
            }
        }

        public void Insert(int index, T item)
        {
            using (_Lock.EnterScope())
            {
                _List.Insert(index, item);
            }
        }

        public bool Remove(T item)
        {
            using (_Lock.EnterScope())
            {
                return _List.Remove(item);
            }
        }

        public void RemoveAt(int index)
        {
            using (_Lock.EnterScope())
            {
                _List.RemoveAt(index);
            }
        }
        #endregion


        /// <summary>
        /// Reads and removes the front element under one hold of the lock, so two threads never
        /// receive the same element. On an empty list it returns default(T), which cannot be told
        /// apart from a stored default value.
        /// </summary>
        public T RemoveFirst()
        {
            using (_Lock.EnterScope())
            {
                if (_List.Any())
                {
                    T first = _List.First();
                    _List.RemoveAt(0);
                    return first;
                }
                else
                {
                    return default(T);
                }
            }
        }
    }
}
