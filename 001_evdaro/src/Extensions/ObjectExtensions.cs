/*
 * Reflection- and JSON-based helpers for objects: fallback creation, property-by-property change
 * detection, deep copying, property dumps into dictionaries or an ExpandoObject, and culture-aware
 * conversion. IsSameAs and HasChangesWith run the recursive GetDifferences in stop-at-first mode.
 * It walks public properties, compares simple values as text and descends into nested classes
 * until the depth budget runs out. The string-dictionary GetDifferences and StringifyDifferences
 * turn two GetProperties dumps into readable change lines.
 */
using evdaro.Extensions;
using evdaro.Logging;
using System.Collections;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace evdaro.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The assignment changes only the parameter, so the caller's variable keeps its null and
        /// only the returned value carries create's result.
        /// </summary>
        public static T GetOrSet<T>(this T item, Func<T> create)
        {
            if (item == null)
                item = create.Invoke();

            return item;
        }


        public static bool IsSameAs<T>(this T? source, T? destination, int maximumDepth = 5)
        {
            return GetDifferences(source, destination, true, maximumDepth).Any() == false;
        }

        public static bool HasChangesWith<T>(this T source, T destination, int maximumDepth = 5)
        {
            return !IsSameAs(source, destination, maximumDepth);
        }

        public static List<SourceValueDifference> GetDifferences<T>(T? source, T? destination, bool stopAfterFirstDifference, int maximumDepth)
        {
            var result = new List<SourceValueDifference>();

            GetDifferences(result, "", source, destination, stopAfterFirstDifference, maximumDepth);

            return result;
        }

        /// <summary>
        /// Properties come from source's runtime type and are read from destination as well.
        /// Exceptions are swallowed per property, so a property that destination lacks, or an
        /// indexer, is skipped. ns holds the dotted path of the current level, such as
        /// Address.City.
        /// </summary>
        public static void GetDifferences<T>(List<SourceValueDifference> lst, string ns, T? source, T? destination, bool stopAfterFirstDifference, int maximumDepth)
        {
            // Once the depth budget is used up, deeper levels count as equal rather than being
            // reported.
            if (maximumDepth == 0)
                return;

            if (source is null && destination is null)
                return;

            // Exactly one null side is a single difference at the current path, with that side
            // shown as null.
            if (source is null || destination is null)
            {
                lst.Add(new(ns, source?.ToString() ?? "null", destination?.ToString() ?? "null"));
                return;
            }

            foreach (var prop in source.GetType().GetProperties())
            {
                try
                {
                    var propertyType = prop.PropertyType;
                    var sourceValue = prop.GetValue(source);
                    var destinationValue = prop.GetValue(destination);
                    var sourceStr = sourceValue?.ToString() ?? "null";
                    var destinationStr = destinationValue?.ToString() ?? "null";

                    // Simple values are compared by their ToString text, not by Equals.
                    if (propertyType.IsPrimitive || propertyType == typeof(string) || propertyType.IsEnum)
                    {
                        if (sourceStr != destinationStr)
                        {
                            lst.Add(new((ns != "" ? ns + "." : "") + prop.Name, sourceStr, destinationStr));
                        }
                    }
                    else if (typeof(IList).IsAssignableFrom(propertyType))
                    {
                        // Lists and arrays are not compared, so changed contents never count as a
                        // difference.
                        continue;
                    }
                    else if (propertyType.IsArray)
                    {
                        continue;
                    }
                    else if (propertyType.IsClass)
                    {
                        // Nested class instances recurse with one less level of depth and the
                        // property name added to the path.
                        GetDifferences<object?>(lst, (ns != "" ? ns + "." : "") + prop.Name, sourceValue, destinationValue, stopAfterFirstDifference, maximumDepth - 1);
                    }
                    else
                    {
                        // Other value types, such as decimal or DateTime, are compared by ToString
                        // as well.
                        if (sourceStr != destinationStr)
                        {
                            lst.Add(new((ns != "" ? ns + "." : "") + prop.Name, sourceStr, destinationStr));
                        }
                    }

                    // lst may already hold entries from outer levels, so once anything is recorded
                    // the loop stops at every level on the way back up.
                    if (stopAfterFirstDifference && lst.Any())
                        break;
                }
                catch (Exception e)
                {
                }
            }
        }




        /// <summary>
        /// Copies by serializing the runtime type with System.Text.Json and reading it back, so
        /// only what the serializer writes survives. On failure the exception is logged, an
        /// attached debugger breaks, and default is returned.
        /// </summary>
        public static T? DeepCopy<T>(this T? source)
        {
            if (source == null)
            {
                return default(T);
            }

            try
            {
                var type = source.GetType();
                var json = JsonSerializer.Serialize(source, type);
                return (T?)JsonSerializer.Deserialize(json, type);
            }
            catch (Exception e)
            {
                Logging.Logging.Default?.Log(e, e.Message);

                if (Debugger.IsAttached)
                    Debugger.Break();
            }

            return default(T);

        }

        public static Dictionary<string, string> GetProperties(this object obj)
        {
            var dict = new Dictionary<string, string>();

            foreach (PropertyInfo propertyInfo in obj.GetType().GetProperties())
            {
                // Values are stored as ToString text, with null for null properties, keyed by
                // property name.
                var value = propertyInfo.GetValue(obj)?.ToString();
                dict[propertyInfo.Name] = value;
            }

            return dict;
        }

        public static Dictionary<string, object> ToDictionary(this object obj)
        {
            var dict = new Dictionary<string, object>();

            foreach (PropertyInfo propertyInfo in obj.GetType().GetProperties())
            {
                var value = propertyInfo.GetValue(obj);
                dict[propertyInfo.Name] = value;
            }

            return dict;
        }

        /// <summary>
        /// Compares two GetProperties dumps, with source as the old side: Name A in source and B in
        /// target gives 'A' =&gt; 'B'. Keys found only in source are ignored, and a target key
        /// missing from source throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> GetDifferences(this Dictionary<string, string> target, Dictionary<string, string> source)
        {
            var result = new Dictionary<string, string>();

            foreach (var kvp in target)
            {
                var matchingValue = source[kvp.Key];

                if (kvp.Value != matchingValue)
                {
                    result[kvp.Key] = $"'{matchingValue}' => '{kvp.Value}'";
                }
            }

            return result;
        }

        public static string StringifyDifferences(this Dictionary<string, string> source, bool asHtml = false)
        {
            var result = "";

            foreach (var kvp in source)
            {
                result += kvp.Key + ": " + kvp.Value + (asHtml ? "<br />" : "\n");
            }

            return result;
        }

        public static ExpandoObject ToExpandoObject(this object obj)
        {
            var result = new ExpandoObject();
            var res = (IDictionary<string, object>)result;

            foreach (PropertyInfo propertyInfo in obj.GetType().GetProperties())
                res.Add(propertyInfo.Name, propertyInfo.GetValue(obj));

            return result;
        }

        public static T? TryParse<T>(this object? obj, CultureInfo? culture = null)
        {
            culture ??= CultureInfo.CurrentCulture;

            try
            {
                // Nullable T converts to its underlying type, so "12" becomes 12 for int?. Any
                // failure returns default, which looks the same as a real default result.
                return (T?)Convert.ChangeType(obj, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), culture);
            }
            catch
            {

            }
            return default;
        }

        /// <summary>
        /// Unlike the other overload, null input and a failed conversion return separate
        /// caller-supplied fallbacks.
        /// </summary>
        public static T TryParse<T>(this object? obj, T defaultIfNull = default, T defaultIfException = default, CultureInfo? culture = null)
        {
            culture ??= CultureInfo.CurrentCulture;

            if (obj is null)
                return defaultIfNull;

            try
            {
                return (T)Convert.ChangeType(obj, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), culture);
            }
            catch
            {

            }
            return defaultIfException;
        }
    }
}
