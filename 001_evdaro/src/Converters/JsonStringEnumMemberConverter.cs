using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Converters
{
    /// <summary>
    /// Writes enum values as strings, a member's [EnumMember] value standing for its name, and reads
    /// them back from that string, the member name or, where allowed, the number. Options on the enum
    /// (JsonStringEnumMemberConverterOptionsAttribute) take the place of the converter's.
    /// </summary>
    public class JsonStringEnumMemberConverter : JsonConverterFactory
    {
        private readonly JsonStringEnumMemberConverterOptions _options;

        public JsonStringEnumMemberConverter() : this(new JsonStringEnumMemberConverterOptions())
        {
        }

        public JsonStringEnumMemberConverter(JsonStringEnumMemberConverterOptions options)
        {
            _options = options ?? new JsonStringEnumMemberConverterOptions();
        }

        public override bool CanConvert(Type typeToConvert) => typeToConvert.IsEnum;

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            var enumOptions = typeToConvert.GetCustomAttribute<JsonStringEnumMemberConverterOptionsAttribute>()?.Options ?? _options;
            return (JsonConverter)Activator.CreateInstance(typeof(EnumMemberConverter<>).MakeGenericType(typeToConvert), enumOptions)!;
        }

        /// <summary>
        /// The enum value as a number of its underlying type; signed values are sign-extended.
        /// </summary>
        internal static ulong GetEnumValue(TypeCode typeCode, object value)
        {
            return typeCode switch
            {
                TypeCode.Int32 => (ulong)(int)value,
                TypeCode.Int64 => (ulong)(long)value,
                TypeCode.Int16 => (ulong)(short)value,
                TypeCode.Byte => (byte)value,
                TypeCode.UInt32 => (uint)value,
                TypeCode.UInt64 => (ulong)value,
                TypeCode.SByte => (ulong)(sbyte)value,
                TypeCode.UInt16 => (ushort)value,
                _ => throw new NotSupportedException($"Enum '{value}' of {typeCode} type is not supported.")
            };
        }

        private class EnumMemberConverter<T> : JsonConverter<T> where T : struct, Enum
        {
            private readonly JsonStringEnumMemberConverterOptions _options;
            private readonly TypeCode _typeCode = Type.GetTypeCode(typeof(T));
            private readonly Dictionary<ulong, string> _names = new();
            private readonly Dictionary<string, T> _values = new(StringComparer.OrdinalIgnoreCase);

            public EnumMemberConverter(JsonStringEnumMemberConverterOptions options)
            {
                _options = options;
                foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var value = (T)field.GetValue(null)!;
                    var name = field.GetCustomAttribute<EnumMemberAttribute>()?.Value
                               ?? options.NamingPolicy?.ConvertName(field.Name) ?? field.Name;
                    _names.TryAdd(GetEnumValue(_typeCode, value), name);
                    _values[name] = value;
                    _values.TryAdd(field.Name, value);
                }
            }

            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                if (reader.TokenType == JsonTokenType.String && _values.TryGetValue(reader.GetString()!, out var value))
                    return value;
                if (reader.TokenType == JsonTokenType.Number && _options.AllowIntegerValues)
                    return (T)Enum.ToObject(typeof(T), _typeCode == TypeCode.UInt64 ? reader.GetUInt64() : (ulong)reader.GetInt64());
                if (_options.DeserializationFailureFallbackValueCache is ulong fallback)
                    return (T)Enum.ToObject(typeof(T), fallback);
                throw new JsonException($"The JSON value could not be converted to {typeof(T)}.");
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                var number = GetEnumValue(_typeCode, value);
                if (_names.TryGetValue(number, out var name))
                    writer.WriteStringValue(name);
                else if (!_options.AllowIntegerValues)
                    throw new JsonException($"Enum value {value} of {typeof(T)} has no name and integer values are not allowed.");
                else if (_typeCode == TypeCode.UInt64)
                    writer.WriteNumberValue(number);
                else
                    writer.WriteNumberValue((long)number);
            }
        }
    }
}
