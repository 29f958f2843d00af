using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// General utilities 
/// </summary>
internal static class DeepCloner
{
[ThreadStatic] private static Dictionary<object, object> s_clones;

/// <summary> Create a deep-copy of object using reflection.
/// Throws if value is null.
/// </summary>
/// <param name="A_value">data to copy</param>
/// <returns>Deep copy of data</returns>
public static T0 Clone<T0>(T0 A_value)
{
  // The cast to object lets the null check work for any T0, including nullable value types.
  if ((object)A_value == null)
    throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(93174), 61090));

  var saved = s_clones;
  s_clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
  try { return (T0) CloneObject(A_value); }
  finally { s_clones = saved; }
}

private static object CloneObject(object A_value)
{
  if (A_value == null)
    return null;

  Type type = A_value.GetType();

  // Primitives, enums and strings are returned as they are, since they cannot be changed in place.
  if (type.IsPrimitive || type.IsEnum || type == typeof(string))
    return A_value;

  object done;
  if (!type.IsValueType && s_clones.TryGetValue(A_value, out done))
    return done;

  if (type.IsArray)
  {
    // Resolve the element type from the array type name
    var elementType = Type.GetType(type.FullName.Replace(StringDecoder.mdm(StringTable.mds(93000), 59741), string.Empty));

    // Run elements copy
    var dataArray = A_value as Array;
    var result = Array.CreateInstance(elementType, dataArray.Length);
    s_clones[A_value] = result;

    for (var i = 0; i < dataArray.Length; i++)
    {
      result.SetValue(CloneObject(dataArray.GetValue(i)), i);
    }
    return result;
  }

  // Any class or struct gets a new instance and a copy of each instance field, public or not,
  // walking down through nested objects.
  if (type.IsClass || type.IsValueType)
  {
    // The type needs a constructor with no parameters, or creation throws.
    var obj1 = Activator.CreateInstance(A_value.GetType());
    if (!type.IsValueType)
      s_clones[A_value] = obj1;
    var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

    for (var i = 0; i < fields.Length; i++)
    {
      var field = fields[i];
      var value = field.GetValue(A_value);
      // Null fields are skipped because the new instance already holds its defaults.
      if (value != null)
        field.SetValue(obj1, CloneObject(value));
    }
    return obj1;
  }

  return A_value;
}

}
