using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Converters
{
    /// <summary>
    /// Configuration options for how to handle Enum serialization.
    /// </summary>
    public class JsonStringEnumMemberConverterOptions
    {
        /// <summary>
        /// Constructs a new JsonStringEnumMemberConverterOptions instance.
        /// </summary>
        public JsonStringEnumMemberConverterOptions(
            JsonNamingPolicy namingPolicy = null,
            bool allowIntegerValues = true,
            object deserializationFailureFallbackValue = null)
        {
            NamingPolicy = namingPolicy;
            AllowIntegerValues = allowIntegerValues;
            DeserializationFailureFallbackValue = deserializationFailureFallbackValue;
        }

        /// <summary>
        /// Gets or sets the optional naming policy for writing enum values.
        /// </summary>
        /// <remarks>Defaults to 'null'.</remarks>
        public JsonNamingPolicy NamingPolicy { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether integer values are allowed.
        /// </summary>
        /// <remarks>Defaults to 'true' to mirror the behavior of JsonStringEnumConverter.</remarks>
        public bool AllowIntegerValues { get => allowIntegerValues; set => allowIntegerValues = value; }
        private bool allowIntegerValues = true;

        /// <summary>
        /// Gets or sets a fallback value used in scenarios where deserialization fails to match against the known values.
        /// </summary>
        /// <remarks>Defaults to 'null'.</remarks>
        public object DeserializationFailureFallbackValue
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
                // The numeric form is computed whenever the value is set, so the cache always
                // matches it. An unsupported value throws here, when the options are configured.
                this.DeserializationFailureFallbackValueCache = GetValueAsNumber(value);
            }
        }
        private object Value { get; set; }

        /// <summary>
        /// Gets a numeric representation of <see cref="DeserializationFailureFallbackValue"/>.
        /// This is a small optimization to avoid expensive casting logic in hot paths.
        /// </summary>
        internal ulong? DeserializationFailureFallbackValueCache { get; private set; }

        /// <summary>
        /// Returns null for null. Signed values are sign-extended, so an int of -1 becomes
        /// 18446744073709551615, the same as ulong.MaxValue.
        /// </summary>
        private static ulong? GetValueAsNumber(object value)
        {
            if (value is null)
                return null;

            ulong? numericValue =
                value is int i32 ? (ulong)i32 :
                value is long i64 ? (ulong)i64 :
                value is byte u8 ? (ulong)u8 :
                value is short i16 ? (ulong)i16 :
                value is uint u32 ? (ulong)u32 :
                value is ulong u64 ? (ulong)u64 :
                value is sbyte i8 ? (ulong)i8 :
                value is ushort u16 ? (ulong)u16 :
                null;

            if (numericValue.HasValue)
                return numericValue;

            // For an enum, the type code of its underlying type is passed along, e.g. Int32 for an
            // enum declared without a base type.
            if (value is Enum enumValue)
                return JsonStringEnumMemberConverter.GetEnumValue(Type.GetTypeCode(enumValue.GetType()), value);

            // Any other type, such as a string or a double, is rejected.
            throw new InvalidOperationException("Supplied deserializationFailureFallbackValue parameter is not an enum value.");
        }
    }

    /// <summary>
    /// Provides configuration options for <see cref="JsonStringEnumMemberConverter"/> to be used with <see cref="JsonConverterAttribute"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public sealed class JsonStringEnumMemberConverterOptionsAttribute : Attribute
    {
        private readonly JsonStringEnumMemberConverterOptions _options;

        /// <summary>
        /// Gets the options configured by this attribute instance.
        /// </summary>
        public JsonStringEnumMemberConverterOptions Options => _options;

        /// <summary>
        /// Constructs a new JsonStringEnumMemberConverterOptionsAttribute instance.
        /// </summary>
        /// <param name="namingPolicyType">
        /// The type of the naming policy instance used when writing the enum values.
        /// The type must derived from <see cref="JsonNamingPolicy"/> and expose a public parameterless constructor.
        /// </param>
        /// <param name="allowIntegerValues">
        /// Whether integer values are allowed. <see langword="true" /> by default.
        /// </param>
        /// <param name="deserializationFailureFallbackValue">
        /// The fallback value used when deserialization fails.
        /// </param>
        public JsonStringEnumMemberConverterOptionsAttribute(
            Type namingPolicyType = null,
            bool allowIntegerValues = true,
            object deserializationFailureFallbackValue = null)
        {
            // Set through the initializer, so the fallback passes the property setter and a bad
            // fallback fails when the attribute is constructed.
            _options = new JsonStringEnumMemberConverterOptions()
            {
                AllowIntegerValues = allowIntegerValues,
                DeserializationFailureFallbackValue = deserializationFailureFallbackValue
            };

            if (namingPolicyType != null)
            {
                // Both checks run before CreateInstance, so a bad type fails with a message that
                // names it.
                if (!typeof(JsonNamingPolicy).IsAssignableFrom(namingPolicyType))
                {
                    throw new InvalidOperationException($"Supplied namingPolicyType {namingPolicyType} does not derive from JsonNamingPolicy.");
                }

                if (namingPolicyType.GetConstructor(Type.EmptyTypes) is null)
                {
                    throw new InvalidOperationException($"Supplied namingPolicyType {namingPolicyType} does not expose a public parameterless constructor.");
                }

                // Each attribute instance creates its own policy object.
                Options.NamingPolicy = (JsonNamingPolicy)Activator.CreateInstance(namingPolicyType);
            }
       }
    }
}
