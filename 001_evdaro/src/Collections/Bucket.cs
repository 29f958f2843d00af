/*
 * Collects items into a list, with a predicate fixed at construction that decides which items
 * belong. TryAdd appends an item only when the predicate accepts it, while Add appends it
 * unconditionally. TotalCost is a plain value that the class never updates itself.
 */
using System;
using System.Collections.Generic;

namespace evdaro.Collections
{
    public class Bucket<T>
    {
        #region Props

        private readonly IList<T> _Items = new List<T>();
        /// <summary>
        /// This is the live backing list, so items added through it skip the predicate.
        /// </summary>
        public IList<T> Items
        {
            get { return _Items; }
        }

        private int _TotalCost;
        public int TotalCost
        {
            get { return _TotalCost; }
            set { _TotalCost = value; }
        }

        #endregion

        #region Fields
        readonly System.Func<T, bool> MatchDelegate;
        #endregion

        #region Construct

        public Bucket(System.Func<T, bool> match)
        {
            MatchDelegate = match;
        }

        #endregion

        public bool Matches(T item)
        {
            return MatchDelegate(item);
        }


        /// <summary>
        /// When the predicate rejects the item, the method returns false and leaves the list
        /// untouched.
        /// </summary>
        public bool TryAdd(T item)
        {
            if (Matches(item))
            {
                Add(item);
                return true;
            }
            return false;
        }

        public void Add(T item)
        {
            Items.Add(item);
        }
    }
}
