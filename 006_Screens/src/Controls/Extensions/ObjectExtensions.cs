/*
 * Checks whether two lists differ item by item and returns true at the first mismatch. Each pair
 * of items is compared by runtime type. ExpandoObject items go to the private overload below.
 * Primitives, enums, strings and decimals are compared with Equals. Any other object is compared
 * property by property through TypeDescriptor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;

namespace Screens.Controls.Extensions;

public static class ObjectExtensions
{
    /// <summary>
    /// Two nulls count as equal and one null as different, so the Count comparison is reached only
    /// when both lists exist.
    /// </summary>
    public static bool IsDifferent(this IList? current, IList? next)
    {
        if (current == null && next != null) return true;
        if (current != null && next == null) return true;
        if (current == null && next == null) return false;

        if (current.Count != next.Count) return true;

        for (int i = 0; i < current.Count; i++)
        {
            object ai = current[i];
            object bi = next[i];

            // Two null items match and move on to the next index; a null against a value is a
            // difference.
            if (ai == null || bi == null)
            {
                if (ai != null || bi != null) return true;
                continue;
            }

            Type ty = ai.GetType();
            Type by = bi.GetType();

            if (ty != by) return true;

            if (ty == typeof(ExpandoObject))
            {
                if (((ExpandoObject)ai).IsDifferent((ExpandoObject)bi)) return true;
            }
            else if (ty.IsPrimitive || ty.IsEnum || ty == typeof(string) || ty == typeof(decimal))
            {
                if (!Equals(ai, bi)) return true;
            }
            else
            {
                // Properties are paired by name, not by order, and their values are compared with
                // Equals one level deep, so nested objects match only if their own Equals says so.
                var apd = TypeDescriptor.GetProperties(ai);
                var bpd = TypeDescriptor.GetProperties(bi);

                if (apd.Count != bpd.Count) return true;

                foreach (PropertyDescriptor property in apd)
                {
                    var op = bpd.Find(property.Name, false);
                    if (op == null) return true;

                    var x = property.GetValue(ai);
                    var y = op.GetValue(bi);

                    if (!Equals(x, y))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }


    private static bool IsDifferent(this ExpandoObject a, ExpandoObject b)
    {
        if (a.Count() != b.Count())
        {
            return true;
        }

        foreach (var prop1 in a)
        {
            // A missing key yields the default pair, whose Key is null, and that marks a
            // difference.
            var prop2 = b.FirstOrDefault(kvp => kvp.Key == prop1.Key);

            if (prop2.Key == null)
            {
                return true;
            }

            // Values are compared by their ToString text, so 1 and "1" count as equal, and two
            // null values match.
            if (prop1.Value?.ToString() != prop2.Value?.ToString())
            {
                return true;
            }
        }

        return false;
    }
}
