using System;
using System.Collections.Generic;
using System.IO;

namespace evdaro.Extensions;

public static class ArrayExtensions
{
    private static readonly int[] EmptyArray = [];

    /// <summary>
    /// Locate an array of T within a parent T array, and return the index/position
    /// where the child array was found.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="candidate"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static int[] Locate<T>(this T[] self, T[] candidate)
    {
        if (IsEmptyLocate(self, candidate))
        {
            return [];
        }

        var list = new List<int>();

        for (var i = 0; i < self.Length; i++)
        {
            if (self.IsMatch(i, candidate))
            {
                list.Add(i);
            }
        }

        // A shared empty array is returned when nothing matches, so callers must not depend on
        // getting a distinct instance.
        return list.Count == 0 ? EmptyArray : list.ToArray();
    }

    /// <summary>
    /// Locates a match
    /// </summary>
    /// <param name="array"></param>
    /// <param name="position"></param>
    /// <param name="candidate"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns>Returns true or false depending on whether a match was found</returns>
    private static bool IsMatch<T>(this T[] array, int position, T[] candidate)
    {
        // This guard keeps position + i inside the array near its end. For example, length 5 at
        // position 4 leaves room for only one element.
        if (candidate.Length > (array.Length - position))
            return false;

        for (var i = 0;
             i < candidate.Length;
             i++)
            if (!Equals(array[position + i], candidate[i]))
                return false;

        return true;
    }

    private static bool IsEmptyLocate<T>(this T[] array, T[] candidate)
    {
        return array == null
               || candidate == null
               || array.Length == 0
               || candidate.Length == 0
               || candidate.Length > (array.Length);
    }


    /// <summary>
    /// Locate an array of T within a parent T array, and return the index/position
    /// where the child array was found.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="candidate"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static int[] Locate<T>(this T[] self, List<T> candidate)
    {
        if (IsEmptyLocate(self, candidate))
        {
            return new int[0];
        }

        var list = new List<int>();

        for (var i = 0; i < self.Length; i++)
        {
            if (self.IsMatch(i, candidate))
            {
                list.Add(i);
            }
        }

        return list.Count == 0 ? EmptyArray : list.ToArray();
    }

    /// <summary>
    /// Locates a match
    /// </summary>
    /// <param name="array"></param>
    /// <param name="position"></param>
    /// <param name="candidate"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns>Returns true or false depending on whether a match was found</returns>
    private static bool IsMatch<T>(this T[] array, int position, List<T> candidate)
    {
        if (candidate.Count > (array.Length - position))
            return false;

        for (var i = 0;
             i < candidate.Count;
             i++)
            if (!Equals(array[position + i], candidate[i]))
                return false;

        return true;
    }

    /// <summary>
    /// Determine if a locate operation is empty
    /// </summary>
    /// <param name="array"></param>
    /// <param name="candidate"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private static bool IsEmptyLocate<T>(this T[] array, List<T> candidate)
    {
        return array == null
               || candidate == null
               || array.Length == 0
               || candidate.Count == 0
               || candidate.Count > (array.Length);
    }


    public static T[] Concat<T>(this T[] a, T[] b) =>
        a.Concat(b, b.Length);

    /// <summary>
    /// Copies all of a and then only the first count elements of b. For example, [1,2] and [3,4,5]
    /// with count 2 give [1,2,3,4]. Array.Copy throws when count exceeds b.Length.
    /// </summary>
    public static T[] Concat<T>(this T[] a, T[] b, int count)
    {
        var c = new T[a.Length + count];
        Array.Copy(a, 0, c, 0, a.Length);
        Array.Copy(b, 0, c, a.Length, count);
        return c;
    }

    /// <summary>
    /// Get Elements from End
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="startIndex"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] GetElementsFromEnd<T>(this T[] buffer, int startIndex)
    {
        var result = buffer.Length - startIndex;

        if (result < 0)
        {
            result = 0;
        }

        var output = new T[result];

        if (output.Length > 0)
        {
            Array.Copy(buffer, startIndex, output, 0, output.Length);
        }

        return output;
    }


    /// <summary>
    /// Extract Data
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    /// <param name="length"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] Extract<T>(this T[] buffer, int offset, int length)
    {
        var output = new T[length];

        if (output.Length > 0)
        {
            Array.Copy(buffer, offset, output, 0, output.Length);
        }

        return output;
    }

    /// <summary>
    /// Trim
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="length"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] Trim<T>(this T[] buffer, int length) => buffer.Extract(0, length);

    /// <summary>
    /// Enumerator based Take method.
    /// </summary>
    /// <param name="sequence"></param>
    /// <param name="count"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<T> Take<T>(this IEnumerable<T> sequence, int count, Func<T, int> tieSelector) where T : class
    {
        var list = new List<T>();

        T previous = null;
        var n = 0;

        foreach (var e in sequence)
        {
            if (n >= count && tieSelector(e) != tieSelector(previous))
            {
                break;
            }

            list.Add(e);
            n++;
            previous = e;
        }

        return list;
    }

    /// <summary>
    /// Creates the file or overwrites an existing one.
    /// </summary>
    public static void Save(this byte[] bytes, string filename)
    {
        File.WriteAllBytes(filename, bytes);
    }
}
