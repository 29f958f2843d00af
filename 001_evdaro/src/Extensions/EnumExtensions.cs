/*
 * Turns loose values into enum values and reads localized enum texts from a ResourceManager.
 */
using System.Resources;

namespace evdaro.Extensions;

public static class EnumExtensions
{
    public static T GetEnum<T>(this object? value) where T : struct 
    {
        switch (value)
        {
            case Enum:
                return (T)value;
            // Unboxing works only when T's underlying type is int; a double is first cut to int,
            // so 2.9 becomes 2.
            case int i:
                return (T)(object)i;
            case double d:
                return (T)(object)(int) d;
            // Strings are parsed ignoring case; unmatched input falls through to default(T).
            case string str when Enum.TryParse(str, true, out T result):
                return result;
            default:
                return default;
        }
    }
    
    /// <summary>
    /// Only a value whose type is exactly enumType comes back as that enum; numbers come back as a
    /// plain int, and anything else as null.
    /// </summary>
    public static object? GetEnum(this object? value, Type enumType)
    {
        switch (value)
        {
            case var _ when value?.GetType() == enumType:
                return value;
            case int i:
                return i;
            case double d:
                return (int)d;
            case string str when Enum.TryParse(enumType, str, true, out object? result):
                return result;
            default:
                return null;
        }
    }

    public static List<string>? GetLocalizedValues(this Type type, ResourceManager resourceManager)
    {
        if (type.IsEnum)
        {
            List<string> list = new List<string>();
            foreach (var val in Enum.GetValues(type))
            {
                // The resource key is the member name; a missing entry adds null, and the order
                // follows Enum.GetValues.
                list.Add(resourceManager.GetString(val.ToString())!);
            }
            return list;
        }
        return null;
    }

    public static string ToLocalizedString<T>(this T value, ResourceManager resourceManager)
    {
        var enumType = typeof(T);
        // The key joins type and value, so a value Red of an enum Color looks up "Color_Red" and
        // falls back to "Red".
        string resourceKey = $"{enumType.Name}_{value}";
        return resourceManager.GetString(resourceKey) ?? $"{value}";
    }
}
