/*
 * Reads typed values from Syncfusion spreadsheet cells. Empty cells and unmatched types give a
 * neutral default: zero, empty string, MinValue, or null in the nullable variants. It also
 * converts between column letters and column numbers.
 */
using evdaro.Competition;
using Syncfusion.XlsIO;

namespace evdaro.Extensions;

public static class ExcelRangeExtensions
{
    public static Time GetTime(this IRange range, bool timeOfDay = true)
    {
        if (range.Value2 == null) return Time.Zero;
        
        switch (range.Value2)
        {
            case DateTime d:
                return Time.FromTimeSpan(d.TimeOfDay);
            // The flag picks the parser: clock time when timeOfDay is true, a run time otherwise.
            case string str when timeOfDay:
                return Time.ParseTimeOfDay(str);
            case string str:
                return Time.ParseRuntime(str);
            // Syncfusion sometimes returns double instead of DateTime
            case double d:
                // An OLE Automation date keeps the time in its fraction, so 0.5 gives 12:00.
                return Time.FromTimeSpan(DateTime.FromOADate(d).TimeOfDay);
        }
        return Time.Zero;
    }
    public static DateTime GetDate(this IRange range)
    {
        if (range.Value2 == null) return DateTime.MinValue;
        
        // Values that aren't dates give MinValue rather than an error.
        if (range.HasDateTime)
        {
            return range.DateTime;
        }
        return DateTime.MinValue;
    }
    public static string GetString(this IRange range)
    {
        if (range.Value2 == null) return "";
        // Formula cells return their computed string, not the formula text.
        if (range.HasFormula)
        {
            return range.FormulaStringValue;
        }
        return range.Value.ToString();
    }
    public static decimal GetDecimal(this IRange range)
    {
        if (range.Value2 == null) return 0.0M;
        
        switch (range.Value2)
        {
            case int i:
                return i;
            case double d:
                return (decimal) d;
            case float f:
                return (decimal) f;
            case decimal d:
                return d;
            // Strings are parsed with the current culture; a double outside the decimal range
            // throws on conversion.
            case string str when decimal.TryParse(str, out decimal d):
                return d;
            default:
                return 0.0M;
        }
    }
    public static decimal? GetNullableDecimal(this IRange range)
    {
        if (range.Value2 == null) return null;
        
        switch (range.Value2)
        {
            case int i:
                return i;
            case double d:
                return (decimal) d;
            case float f:
                return (decimal) f;
            case decimal d:
                return d;
            case string str when decimal.TryParse(str, out decimal d):
                return d;
            default:
                return null;
        }
    }
    public static int GetInt(this IRange range)
    {
        object? val = range.Value2;
        
        if (range.Value2 == null) return 0;
        
        // For formula cells the computed number replaces the raw value; the double is cut toward
        // zero, so 3.9 gives 3.
        if (range.HasFormula)
        {
            val = range.FormulaNumberValue;
        }
        
        switch (val)
        {
            case int i:
                return i;
            case double d:
                return (int) d;
            case float f:
                return (int) f;
            case decimal d:
                return (int) d;
            case string str when int.TryParse(str, out int i):
                return i;
            default:
                return 0;
        }
    }
    public static int? GetNullableInt(this IRange range)
    {
        if (range.Value2 == null) return null;
        
        // Unlike GetInt, this reads Value2 as is, with no formula handling.
        switch (range.Value2)
        {
            case int i:
                return i;
            case double d:
                return (int) d;
            case float f:
                return (int) f;
            case decimal d:
                return (int) d;
            case string str when int.TryParse(str, out int i):
                return i;
            default:
                return null;
        }
    }

    /// <summary>
    /// Uses base 26 with no zero digit, and the input must be 1 or more. For 28, the first digit is
    /// 'A'+1='B' and the rest is (28-1)/26=1, which gives 'A', so the result is "AB". For 26, the
    /// result is just "Z".
    /// </summary>
    public static string GetColumnLetter(int columnNumber)
    {
        string columnLetter = "";
        do
        {
            var c = (char) ('A' + (columnNumber - 1) % 26);
            columnLetter = c + columnLetter;
            columnNumber = (columnNumber - (columnNumber - 1) % 26) / 26;
        } while (columnNumber > 0);
        return columnLetter;
    }
    public static int GetColumnNumber(string rowAddress)
    {
        int result = 0;
        int power = rowAddress.Length - 1;
        for(int i=power; i>=0; i--) 
        {
            // Expects uppercase letters only: 'A' is 65, so it counts as 1. "AB" gives 2×1 + 1×26
            // = 28.
            result += ((int)rowAddress[i] - 64) * (int)Math.Pow(26, power - i);
        }
        return result;
    }
    
}
