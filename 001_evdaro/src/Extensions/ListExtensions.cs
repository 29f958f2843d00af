/*
 * Extension helpers for lists and sequences. They cover stepping to a neighbouring matching
 * element, shuffling in place, get-or-add, round-robin splitting, sorted insertion, moving an
 * element by one slot, locating sub-sequences and flattening nested sequences. The five
 * Next/Previous wrappers differ only in the flags they pass to NextOrPrevious. AddSortedFromBehind
 * pauses notifications on an ObservableCollectionEx while it inserts, so that collection raises a
 * single Reset afterwards.
 */
using evdaro.Logging;
using System.Collections;
using System.Collections.ObjectModel;

namespace evdaro.Extensions
{
    public static class ListExtensions
    {
        public static T? NextOrNull<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate = null) where T : class
        {
            return NextOrPrevious(enumerable, current, predicate, true, false, false);
        }

        public static T? PreviousOrNull<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate = null) where T : class
        {
            return NextOrPrevious(enumerable, current, predicate, false, false, false);
        }

        public static T? NextOrLast<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate = null) where T : class
        {
            return NextOrPrevious(enumerable, current, predicate, true, false, true);
        }

        public static T? NextOrFirst<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate = null) where T : class
        {
            return NextOrPrevious(enumerable, current, predicate, true, true, false);
        }

        public static T? PreviousOrFirst<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate = null) where T : class
        {
            return NextOrPrevious(enumerable, current, predicate, false, false, true);
        }


        /// <summary>
        /// Finds current with IndexOf, so with duplicates the first occurrence is the reference
        /// point, and a null or absent current yields the first matching element. Forward search
        /// looks only at the elements after current. If such elements exist but none matches, the
        /// result is null without wrapping, because cycleThrough is consulted only when current is
        /// the last element. Example with [a,b,c] and no predicate, starting from c: cycling gives
        /// a; otherwise the result is null when remainOnCurrentElementIfNoOtherElements is false,
        /// else c.
        /// </summary>
        public static T NextOrPrevious<T>(this IEnumerable<T> enumerable, T? current, Func<T, bool> predicate, bool next, bool cycleThrough = false, bool remainOnCurrentElementIfNoOtherElements = true) where T : class
        {
            // Reuses the instance when it already is a List<T>; any other sequence is materialised
            // once, so IndexOf and the later scans do not re-enumerate it.
            var lst = enumerable as List<T> ?? enumerable.ToList();

            predicate ??= x => true;

            if (current == null)
                return lst.FirstOrDefault(predicate);

            var index = lst.IndexOf(current);

            if (index < 0)
                return lst.FirstOrDefault(predicate);

            if (next)
            {
                if (index < lst.Count - 1)
                {
                    return lst.Skip(index + 1).FirstOrDefault(predicate);
                }

                if (cycleThrough)
                {
                    return lst.FirstOrDefault(predicate);
                }

                if (!remainOnCurrentElementIfNoOtherElements)
                    return null;

                return current;
            }

            // Takes the elements before current and picks the last match, which is the nearest
            // preceding one.
            if (index > 0)
            {
                return lst.Take(index).LastOrDefault(predicate);
            }

            if (cycleThrough)
            {
                return lst.LastOrDefault(predicate);
            }

            if (!remainOnCurrentElementIfNoOtherElements)
                return null;

            return current;
        }


        /// <summary>
        /// Fisher–Yates shuffle: walking n down from the end, each slot swaps with a random index
        /// in 0..n. Lists with fewer than two elements stay unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var rnd = new Random();

            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Shuffles only the window starting at index and refills the same list instance from three
        /// copied slices. If index+count runs past the end, Take stops early and after is empty, so
        /// the length is kept: 5 items, index 3, count 4 shuffles only items 3 and 4.
        /// </summary>
        public static void Shuffle<T>(this List<T> list, int index, int count)
        {
            if (count > list.Count)
                count = list.Count;

            var before = list.Take(index).ToList();
            var shuffle = list.Skip(index).Take(count).ToList(); // count can not be longer than list.Count - index
            var after = list.Skip(index + count).ToList();

            var rnd = new Random();

            int n = shuffle.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                T value = shuffle[k];
                shuffle[k] = shuffle[n];
                shuffle[n] = value;
            }

            list.Clear();
            list.AddRange(before);
            list.AddRange(shuffle);
            list.AddRange(after);
        }


        /// <summary>
        /// A match is detected by FirstOrDefault returning non-null, so a matching element that is
        /// itself null counts as missing and a new item from create is appended.
        /// </summary>
        public static T GetOrAdd<T>(this IList<T> lst, Func<T, bool> filter, Func<T> create)
        {
            var item = lst.FirstOrDefault(filter);

            if (item == null)
            {
                item = create.Invoke();
                lst.Add(item);
            }

            return item;
        }


        /// <summary>
        /// Deals items round-robin: 5 items into 3 buckets gives [0,3], [1,4], [2]. A bucketCount
        /// of 0 with any items throws DivideByZeroException from the modulo.
        /// </summary>
        public static List<List<T>> Split<T>(this IList<T> allItems, int bucketCount)
        {
            var result = Enumerable.Range(1, bucketCount).Select(a => new List<T>()).ToList();

            var j = 0;
            for (int i = 0; i < allItems.Count; i++)
            {
                result[j++ % bucketCount].Add(allItems[i]);
            }

            return result;
        }

        /// <summary>
        /// The forward scan inserts before the first element that is not smaller, so the new item
        /// goes ahead of equal ones: 3 into [1,3,3,5] lands at index 1. The list must already be
        /// sorted by the same comparer.
        /// </summary>
        public static void AddSorted<T, U>(this IList<T> list, T item, IComparer<U> comparer = null)
            where T : U
        {
            if (comparer == null)
                comparer = Comparer<U>.Default;

            int i = 0;
            while (i < list.Count && comparer.Compare(list[i], item) < 0)
                i++;
            list.Insert(i, item);
        }

        /// <summary>
        /// Scans from the back and inserts after the last element that is not greater, so equal
        /// items keep arrival order: 3 into [1,3,3,5] lands at index 3.
        /// </summary>
        public static void AddSortedFromBehind<T, U>(this IList<T> list, T item, IComparer<U> comparer = null)
            where T : U
        {
            // dirty for ObservableCollectionEX:
            var obsCollection = list as ObservableCollectionEx<T>;
            if (obsCollection != null)
                obsCollection.SupressNotification = true;

            if (comparer == null)
                comparer = Comparer<U>.Default;

            if (list.Count == 0)
                list.Add(item);
            else
            {
                int i = list.Count;
                while (i > 0 && comparer.Compare(list[i - 1], item) > 0)
                    i--;
                list.Insert(i, item);
            }

            // Turning suppression off raises a Reset if the insert happened while suppressed.
            if (obsCollection != null)
                obsCollection.SupressNotification = false;
        }

        /// <summary>
        /// The cast binds the call to the IList&lt;T&gt; overload instead of recursing into this
        /// one.
        /// </summary>
        public static void Move<T>(this ObservableCollection<T> source, T element, bool moveUp)
        {
            Move((IList<T>)source, element, moveUp);
        }

        public static void Move<T>(this IList<T> source, T element, bool moveUp)
        {
            // Only the first occurrence moves; an element already at the edge in the requested
            // direction leaves the list unchanged.
            if (!source.Contains(element)) return;

            int index = source.IndexOf(element);

            if (moveUp && index > 0)
            {
                if (source.IsReadOnly)
                {
                    // source [x][y]
                    // change [x][y]  to  [y][x]  to swap without changing the collection instance
                    var swap = source[index];
                    source[index] = source[index - 1];
                    source[index - 1] = swap;
                    return;
                }
                source.Remove(element);
                source.Insert(index - 1, element);
            }
            else if (!moveUp && index < source.Count - 1)
            {
                if (source.IsReadOnly)
                {
                    // change [x][y]  to  [y][x]  to swap *without* changing the collection instance
                    var swap = source[index];
                    source[index] = source[index + 1];
                    source[index + 1] = swap;
                    return;
                }

                source.RemoveAt(index);
                source.Insert(index + 1, element);
            }
        }


        /// <summary>
        /// Returns every start index where candidate occurs as a contiguous run, overlapping runs
        /// included: [1,1,1] with [1,1] gives [0,1]. Null or empty inputs, or a candidate longer
        /// than self, give an empty list.
        /// </summary>
        public static List<int> Locate<T>(this List<T> self, List<T> candidate)
        {
            var list = new List<int>();

            if (HasNoMatchPossible(self, candidate))
                return list;

            for (var i = 0; i < self.Count; ++i)
            {
                if (IsMatch(self, i, candidate))
                {
                    list.Add(i);
                }
            }

            return list;
        }

        /// <summary>
        /// Static object.Equals compares null elements without throwing; a candidate that would run
        /// past the end of self is no match.
        /// </summary>
        static bool IsMatch<T>(this List<T> self, int start, List<T> candidate)
        {
            if (candidate.Count > (self.Count - start))
                return false;

            for (var i = 0; i < candidate.Count; ++i)
            {
                if (!Equals(self[start + i], candidate[i]))
                {
                    return false;
                }
            }

            return true;
        }

        static bool HasNoMatchPossible<T>(this List<T> self, List<T> match)
        {
            return self == null || match == null || self.Count == 0 || match.Count == 0 || match.Count > self.Count;
        }

        /// <summary>
        /// Aggregate without a seed throws InvalidOperationException on an empty outer sequence;
        /// otherwise it builds a lazy Concat chain that reads the inner sequences only when
        /// enumerated.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<IEnumerable<T>> lists)
        {
            // concatenate a list of (lists of elements) into a single list of elements
            return lists.Aggregate((a, b) => a.Concat(b));
        }

        public static IEnumerable<U> ConcatBy<T, U>(this IEnumerable<T> objects, Func<T, IEnumerable<U>> func)
        {
            // apply func to every object and concatenate it's result
            return objects.Select(o => func(o)).Concat();
        }
    }

}
