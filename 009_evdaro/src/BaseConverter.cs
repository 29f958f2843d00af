using System;
using System.Text;

/// <summary>
/// Writes and reads integers in a positional base, where the base is the length of the digit
/// string.
/// </summary>
internal static class BaseConverter
{
    /// <summary>
    /// Write a 32-bit signed integer using the given digits
    /// </summary>
    public static string ConvertToBase(Int32 value, string digits)
    {
        // A negative Int32 is sign-extended to UInt64, so -1 is written as 2^64 - 1 rather than
        // with a minus sign.
        return ConvertToBaseCore((UInt64)value, digits);
    }

    /// <summary>
    /// Write an unsigned 64-bit integer using the given digits
    /// </summary>
    public static string ConvertToBaseCore(UInt64 value, string digits)
    {
        // Needs at least two digits. An empty string divides by zero, and a single digit never
        // lets value shrink.
        ulong decimalValue = (UInt64)digits.Length;
        // Create string builder for building result
        StringBuilder sb = new StringBuilder();
        // Calculate each digit character
        do
        {
            UInt64 digit = value % decimalValue;
            sb.Insert(0, digits[(int)digit]);
            value = (value - digit) / decimalValue;
        } while (value > 0);
        // Return result
        return sb.ToString();
    }

    public static bool TryParseFromBase(String text, String digits, out Int32 value)
    {
        value = 0;
        UInt64 val;
        if (TryParseFromBaseCore(text, digits, out val))
        {
            // Unchecked cast: values above Int32.MaxValue wrap. This makes round trips of negative
            // numbers from ConvertToBase work.
            value = (Int32)val;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empty text succeeds with 0. Characters are matched case-sensitively. A value that overflows
    /// UInt64 fails instead of wrapping.
    /// </summary>
    public static bool TryParseFromBaseCore(string text, string digits, out UInt64 value)
    {
        value = 0;
        // Decode string
        ulong decimalValue = (UInt64)digits.Length;
        for (int i = 0; i < text.Length; ++i)
        {
            // Get index of character in the array of digits
            int index = digits.IndexOf(text[i]);
            // If the character is invalid, fail out
            if (index < 0)
                return false;
            // Convert the result into an unsigned 64-bit integer
            try
            {
                value = checked(value * decimalValue);
                value = checked(value + (uint)index);
            }
            catch (OverflowException)
            {
                return false;
            }
        }
        return true;
    }
}
