using System;

namespace evdaro.Converters
{
    /// <summary>
    /// The enum-value arithmetic that JsonStringEnumMemberConverterOptions uses.
    /// </summary>
    public class JsonStringEnumMemberConverter
    {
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
    }
}
