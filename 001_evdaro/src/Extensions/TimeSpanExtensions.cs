/*
 * Extension methods that print, convert, trim, combine and compare TimeSpan values. Many of them
 * accept nullable spans and return null or an empty string for null. Tenthousandths of a second
 * are derived from ticks through TicksPerTenthousands, and Subtract with a Precision takes the
 * difference first and then truncates it with Trim. The format-string overloads pass hour, minute,
 * second and tenthousands components to TimeExtensions.ToFormattedString, and conversions to Time
 * go through Time.FromTimeSpan.
 */
using evdaro.Competition;

namespace evdaro.Extensions;

public static class TimeSpanExtensions
{
    /// <summary>
    /// A tick is 100 ns, so one tenthousandth of a second is 1000 ticks and one tick is 0.001
    /// tenthousandths.
    /// </summary>
    public const long TicksPerTenthousands = TimeSpan.TicksPerMillisecond / 10;
    public const double TenthousandsPerTick = 1d / TicksPerTenthousands;

    public static string ToString(this TimeSpan timeSpan, Precision precision)
    {
        return Time.FromTimeSpan(timeSpan).ToRuntimeString(precision);
    }

    public static Time ToTime(this TimeSpan? timespan)
    {
        if (timespan == null) return null;
        return Time.FromTimeSpan(new TimeSpan(timespan.Value.Ticks));
    }

    public static Time ToTime(this TimeSpan timespan)
    {
        return Time.FromTimeSpan(new TimeSpan(timespan.Ticks));
    }

    public static int GetTenthousands(this TimeSpan timespan)
    {
        // Returns only the fraction of a second, in tenthousandths: 1.2345678 s is 12,345,678
        // ticks, dividing by 1000 gives 12345, and modulo 10000 leaves 2345.
        return (int)((timespan.Ticks / TicksPerTenthousands) % 10000);
    }

    public static DateTimeOffset ToDateTimeOffset(this TimeSpan timespan, TimeSpan? offset = null)
    {
        // Places the span on today's local date and attaches the given offset, or the current
        // local offset when none is given. Spans longer than a day land on a later date.
        var now = DateTimeOffset.Now;
        offset ??= now.Offset;
        var datetime = new DateTime(now.Year, now.Month, now.Day);
        datetime = datetime.Add(timespan);
        return new DateTimeOffset(datetime, offset.Value);
    }

    public static string ToFormattedString(this TimeSpan timespan, bool showFractions = true)
    {
        var resultString = "";

        // The sign is written once and everything after it is built from the absolute value.
        if (timespan.Ticks < 0)
        {
            resultString += "-";
            timespan = new TimeSpan(-1L * timespan.Ticks);
        }

        // Each unit appears once any larger unit is non-zero, so 1 h 0 m 5 s 20 ms gives
        // "1h0m5s020ms" while 50 ms alone gives "50ms". A zero span gives "0ms", or "" when
        // fractions are off.
        if (timespan.Days > 0)
        {
            resultString += $"{timespan.Days}d";
        }
        if (timespan.Days > 0 || timespan.Hours > 0)
        {
            resultString += $"{timespan.Hours}h";
        }
        if (timespan.Days > 0 || timespan.Hours > 0 || timespan.Minutes > 0)
        {
            resultString += $"{timespan.Minutes}m";
        }
        if (timespan.Days > 0 || timespan.Hours > 0 || timespan.Minutes > 0 || timespan.Seconds > 0)
        {
            resultString += $"{timespan.Seconds}s";
        }
        if (showFractions)
        {
            if (resultString.Length > 0)
            {
                resultString += $"{timespan.Milliseconds:000}ms";
            }
            else
            {
                resultString += $"{timespan.Milliseconds:##0}ms";
            }
        }

        return resultString;
    }

    public static string ToFormattedString(this TimeSpan time, string evdaroFormat)
    {
        // Only the Hours component (0–23) is passed, so whole days do not appear in the result.
        return TimeExtensions.ToFormattedString(time.Hours, time.Minutes, time.Seconds, time.GetTenthousands(), evdaroFormat);
    }

    public static string ToFormattedString(this TimeSpan? time, string evdaroFormat)
    {
        // A null span formats as if every component were zero.
        return TimeExtensions.ToFormattedString(time?.Hours ?? 0, time?.Minutes ?? 0, time?.Seconds ?? 0, time?.GetTenthousands() ?? 0, evdaroFormat);
    }

    public static string ToRuntimeString(this TimeSpan? timespan, Precision precision)
    {
        if (timespan == null)
        {
            return "";
        }
        return ToRuntimeString(timespan.Value, precision);
    }

    public static string ToRuntimeString(this TimeSpan timespan, Precision precision)
    {
        var resultString = "";

        if (timespan.Ticks < 0)
        {
            resultString += "-";
            timespan = new TimeSpan(-1L * timespan.Ticks);
        }

        // Hours absorb whole days and leading zero units are left out, so 1 d 2 h 3 m 4 s gives
        // "26:03:04" and 65 s gives "1:05".
        if (timespan.Days > 0)
        {
            resultString += $"{timespan.Days * 24 + timespan.Hours}:{timespan.Minutes:00}:{timespan.Seconds:00}";
        }
        else if (timespan.Hours > 0)
        {
            resultString += $"{timespan.Hours}:{timespan.Minutes:00}:{timespan.Seconds:00}";
        }
        else if (timespan.Minutes > 0)
        {
            resultString += $"{timespan.Minutes}:{timespan.Seconds:00}";
        }
        else
        {
            resultString += $"{timespan.Seconds}";
        }


        if (precision > 0)
        {
            // The tenthousandths are cut to the number of precision digits: 2345 at precision 2 is
            // 2345 / 100 = 23, printed as ".23".
            var tenthousands = Math.Abs((int)((timespan.Ticks / TicksPerTenthousands) % 10000));
            resultString += "." + (tenthousands / (int)Math.Pow(10, 4 - (int)precision)).ToString("".PadRight((int)precision, '0'));
        }

        return resultString;
    }

    public static string ToDifftimeString(this TimeSpan? difftime, Precision precision)
    {
        if (difftime == null)
        {
            return "";
        }
        return ToDifftimeString(difftime.Value, precision);
    }

    public static string ToDifftimeString(this TimeSpan difftime, Precision precision)
    {
        // Negative differences keep the minus that ToRuntimeString writes. Zero and positive ones
        // get a leading "+", so zero at precision 0 becomes "+0".
        if (difftime.TotalSeconds < 0)
        {
            return difftime.ToRuntimeString(precision) ?? "";
        }
        return $"+" + difftime.ToRuntimeString(precision);
    }

    public static string ToFormattedString(this TimeSpan? timespan)
    {
        if (timespan == null)
        {
            // A missing span prints as "-" rather than an empty string.
            return "-";
        }

        return timespan.Value.ToFormattedString();
    }

    public static TimeSpan? Add(this TimeSpan? timespan, TimeSpan? add)
    {
        // A null start stays null, while a null amount to add counts as zero.
        if (timespan is null)
            return null;
        return timespan.Value.Add(add ?? TimeSpan.Zero);
    }

    public static TimeSpan Add(this TimeSpan timespan, TimeSpan? add)
    {
        return timespan.Add(add ?? TimeSpan.Zero);
    }

    public static TimeSpan? Subtract(this TimeSpan? timespan, TimeSpan? subtract)
    {
        if (timespan is null)
            return null;
        return timespan.Value.Subtract(subtract ?? TimeSpan.Zero);
    }

    public static TimeSpan? Subtract(this TimeSpan? timespan, TimeSpan? subtract, Precision precision)
    {
        if (timespan.HasValue)
        {
            return timespan.Value.Subtract(subtract ?? TimeSpan.Zero, precision);
        }
        return null;
    }

    public static TimeSpan Subtract(this TimeSpan timespan, TimeSpan? subtract, Precision precision)
    {
        if (subtract == null)
            return timespan;
        return timespan.Subtract(subtract.Value, precision);
    }

    public static TimeSpan Subtract(this TimeSpan timespan, TimeSpan subtract, Precision precision)
    {
        // Round off to the precision, then perform the subtraction
        return Trim(timespan - subtract, precision);
    }

    public static TimeSpan? Trim(this TimeSpan? time, Precision precision)
    {
        if (time == null)
            return null;
        return Trim(time.Value, precision);
    }

    public static TimeSpan Trim(this TimeSpan time, Precision precision)
    {
        // Truncates toward zero to steps of 10^(7 − precision) ticks. At precision 2 the step is
        // 100,000 ticks (0.01 s), so 12,345,678 ticks become 12,300,000.
        int multiplier = (int)Math.Pow(10, 7 - (int)precision);
        long ticks = ((time.Ticks / multiplier) * multiplier);
        return new TimeSpan(ticks);
    }

    /// <summary>
    /// Same as the normal compareto, but null or <=0 runtimes don't count as first/last
    /// </summary>
    public static int CompareRuntimeTo(this TimeSpan? x, TimeSpan? y)
    {
        // Nullable form of the runtime ordering: positive spans come first by length, then spans
        // of zero or below, then null.
        if (x is not null && y is not null)
        {
            if (x.Value.Ticks > 0 && y.Value.Ticks > 0)
            {
                return x.Value.Ticks.CompareTo(y.Value.Ticks);
            }

            if (x.Value.Ticks > 0)
            {
                return -1;
            }

            if (y.Value.Ticks > 0)
            {
                return 1;
            }
        }
        else
        {
            if (x is not null)
            {
                return -1;
            }

            if (y is not null)
            {
                return 1;
            }
        }

        return 0;
    }

    public static int CompareRuntimeTo(this TimeSpan x, TimeSpan y)
    {
        // Without nulls only the positive check matters, and two spans of zero or below compare
        // equal.
        if (x.Ticks > 0 && y.Ticks > 0)
        {
            return x.Ticks.CompareTo(y.Ticks);
        }

        if (x.Ticks > 0)
        {
            return -1;
        }

        if (y.Ticks > 0)
        {
            return 1;
        }

        return 0;
    }

    public static TimeSpan? ToTimeSpan(this object obj)
    {
        // Uses the same mapping as ToTime on object: numbers are seconds, strings go through
        // Time.ParseRuntime, and other types give null.
        return obj switch
        {
            DateTime dateTime => dateTime.TimeOfDay,
            DateTimeOffset dateTimeOffset => dateTimeOffset.TimeOfDay,
            TimeSpan timeSpan => timeSpan,
            string str => Time.ParseRuntime(str).ToTimeSpan(),
            int integer => TimeSpan.FromSeconds(integer),
            long longInt => TimeSpan.FromSeconds(longInt),
            double db => TimeSpan.FromSeconds(db),
            _ => null,
        };
    }

    /// <summary>
    /// Days, hours, minutes and seconds that are not zero, e.g. "2 days 3 hours 5 minutes"; a zero
    /// span gives "0 seconds" and a null span "".
    /// </summary>
    public static string ToReadableStringOrDefault(this TimeSpan? timespan)
    {
        if (timespan == null)
        {
            return "";
        }

        // The parts are taken from the absolute value, and the sign is added once in front.
        var value = timespan.Value.Duration();
        var parts = new List<string>();
        if (value.Days > 0) parts.Add($"{value.Days} days");
        if (value.Hours > 0) parts.Add($"{value.Hours} hours");
        if (value.Minutes > 0) parts.Add($"{value.Minutes} minutes");
        if (value.Seconds > 0 || parts.Count == 0) parts.Add($"{value.Seconds} seconds");
        return (timespan.Value.Ticks < 0 ? "-" : "") + string.Join(" ", parts);
    }
}
