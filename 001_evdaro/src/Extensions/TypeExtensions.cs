using System.ComponentModel;

namespace evdaro.Extensions;

public static class TypeExtensions
{
    /// <summary>
    /// Adds a TypeConverterAttribute dynamically to ComponentModel.TypeDescriptor
    /// </summary>
    /// <typeparam name="T">Type to add the attribute to</typeparam>
    /// <typeparam name="TC">Converter type, must be inherited from <see cref="TypeConverter"/></typeparam>
    public static void AddTypeConverterAttribute<T, TC>()
    {
        // The attribute is registered only with TypeDescriptor, so lookups such as GetConverter
        // see it but reflection on T does not. TC is unconstrained and should be a TypeConverter
        // subtype.
        TypeDescriptor.AddAttributes(typeof(T),
        [
            new TypeConverterAttribute(typeof(TC)),
        ]);
    }
}
