/*
 * Holds a signed duration or time of day as one long count of ten-thousandths of a second: 10000
 * units per second and 864000000 per day. The parsers turn text into that count, reading fields
 * from the right for runtimes and from the left for times of day. The component properties split
 * the absolute value back into days, hours, minutes, seconds and ten-thousandths, and the string
 * builders print those after a sign. TimeSpan conversions divide or multiply ticks by 1000,
 * because a tick is 100 ns. The operators treat a null operand as zero.
 */
using System;
using System.Linq;
using System.Text;
using evdaro.Communication.Display.Daldemex;
using evdaro.Communication.Timing.Daldemex;
using evdaro.Extensions;

namespace evdaro.Competition;

[Serializable]
/// <summary>
/// Class that stores time in tenthousands
/// </summary>
public class Time : IComparable, IComparable<Time>, IComparable<TimeSpan>
{
    /// <summary>
    /// A single shared instance; since Value has a public setter, a change made through Time.Zero
    /// is seen by every holder of it.
    /// </summary>
    public static Time Zero { get; } = new Time(0);
    public static int SmallestValuePerSecond = 10000;
    public long Value { get; set; }

    public Time() : this(0)
    {
    }

    /// <summary>
    /// Days are the largest unit. For example, 0 days, 1 hour, 2 minutes, 3 seconds and 4
    /// ten-thousandths gives 36000000 + 1200000 + 30000 + 4 = 37230004.
    /// </summary>
    public Time(int days, int hours, int minutes, int seconds, int tenthousands)
    {
        Value = tenthousands
                + seconds * 10000
                + minutes * 10000 * 60
                + hours * 10000 * 60 * 60
                + days * 10000 * 60 * 60 * 24;
    }

    public Time(Time? time)
    {
        // A null source gives zero rather than throwing.
        this.Value = time?.Value ?? 0;
    }

    public Time(long value)
    {
        this.Value = value;
    }

    public static Time? FromTimeSpan(TimeSpan? timeSpan)
    {
        if (timeSpan.HasValue == false)
            return null;

        // One ten-thousandth of a second is 1000 ticks, so 1.5 s (15000000 ticks) becomes 15000.
        // Any remainder below 1000 ticks is dropped.
        return new Time(timeSpan.Value.Ticks / 1000);
    }

    public DateTime ToDateTime()
    {
        // Today's local date is the base. Hours here excludes days, but the added TimeSpan
        // includes them.
        var now = DateTime.Now;
        var date = now.Date;

        if (Hours == 0)
        {
            // Near midnight the date is shifted. A 00:xx time read during the 23rd hour belongs to
            // tomorrow, and a time of hour 23 or later read during hour 0 belongs to yesterday.
            if (now.Hour == 23)
                date = date.AddDays(1);
        }
        else if (Hours >= 23)
        {
            if (now.Hour == 0)
                date = date.AddDays(-1);
        }

        return date + ToTimeSpan();
    }

    /// <summary>
    /// Parses a time string that consists of days, hours, minutes, seconds and fractions of a second seperated by spaces, commas, period, colons in hh:mm:ss.tttt order
    /// 1.04:23:34,0000 or 23:34,0000 or 23:34 are all valid, numbers are always right adjusted
    /// </summary>
    /// <param name="timeString">Time string</param>
    /// <param name="isTimeOfDay">Is time string representing the time of day</param>
    /// <returns>Time</returns>
    public static Time Parse(string timeString, bool isTimeOfDay = false)
    {
        if (isTimeOfDay)
            return ParseTimeOfDay(timeString);
        return ParseRuntime(timeString);
    }

    /// <summary>
    /// Parses a runtime string that consists of days, hours, minutes, seconds and fractions of a second seperated by spaces, commas, period, colons in hh:mm:ss.tttt order
    /// 1.04:23:34,0000 or 23:34,0000 or 23:34 are all valid, numbers are always right adjusted
    /// </summary>
    /// <param name="timeString">Time string</param>
    /// <returns>Time</returns>
    public static Time ParseRuntime(string? timeString)
    {
        // Null or empty input gives zero.
        if (timeString.IsNullOrEmpty())
            return new Time();

        timeString = timeString.Trim();
        // Spaces become colons, so "1 23.45" splits the same way as "1:23.45".
        timeString = timeString.Replace(" ", ":");

        // Decides whether the last field is a fraction. Only a comma or period counts as a
        // fraction separator; a colon does not.
        bool isFraction = timeString.Contains(',') || timeString.Contains('.');

        var stringArray = timeString.Split([" ", ",", ":", "."], StringSplitOptions.None);


        // Only the first field can carry the minus sign. It is stripped before parsing, and the
        // sign is applied to the total at the end.
        var isNegative = stringArray[0].StartsWith("-");
        if (isNegative)
            stringArray[0] = stringArray[0].Substring(1);

        int value = 0;
        int tenthousands = 0;
        int seconds = 0;
        int minutes = 0;
        int hours = 0;
        int days = 0;

        // Fields are filled from the right. A field that fails to parse, or is not present, stays
        // 0.
        if (isFraction)
        {
            if (stringArray.Length == 2)
            {
                // The fraction is padded on the right to four digits, so ".5" means 5000 (0.5 s)
                // and ".45" means 4500. For "1:23.45" the parts are ["1","23","45"], giving 4500 +
                // 23*10000 + 1*600000 = 834500.
                int.TryParse(stringArray[1].PadRight(4, '0'), out tenthousands);
                int.TryParse(stringArray[0], out seconds);
            }
            else
            {
                int.TryParse(stringArray[stringArray.Length - 1].PadRight(4, '0'), out tenthousands);
                int.TryParse(stringArray[stringArray.Length - 2], out seconds);
                if (stringArray.Length >= 3)
                    int.TryParse(stringArray[stringArray.Length - 3], out minutes);
                if (stringArray.Length >= 4)
                    int.TryParse(stringArray[stringArray.Length - 4], out hours);
                if (stringArray.Length >= 5)
                    int.TryParse(stringArray[stringArray.Length - 5], out days);
            }
        }
        else
        {
            // A single field without a separator is read as packed digits, two per unit from the
            // right. "123456" gives 12 hours, 34 minutes and 56 seconds.
            if (stringArray.Length == 1)
            {
                int.TryParse(stringArray[0].TrySubstring(stringArray[0].Length - 2, 2), out seconds);
                int.TryParse(stringArray[0].TrySubstring(stringArray[0].Length - 4, 2), out minutes);
                int.TryParse(stringArray[0].TrySubstring(stringArray[0].Length - 6, 2), out hours);
            }
            else
            {
                // Without a fraction the last field is seconds, so "7:05" is 7 minutes 5 seconds
                // here.
                int.TryParse(stringArray[stringArray.Length - 1], out seconds);
                if (stringArray.Length >= 2)
                    int.TryParse(stringArray[stringArray.Length - 2], out minutes);
                if (stringArray.Length >= 3)
                    int.TryParse(stringArray[stringArray.Length - 3], out hours);
                if (stringArray.Length >= 4)
                    int.TryParse(stringArray[stringArray.Length - 4], out days);
            }
        }

        value = tenthousands
                + seconds * 10000
                + minutes * 10000 * 60
                + hours * 10000 * 60 * 60
                + days * 10000 * 60 * 60 * 24;
        if (isNegative)
            value *= -1;

        return new Time((long)value);
    }

    public static Time ParseTimeOfDay(string? timeString)
    {
        if (timeString.IsNullOrEmpty())
            return new Time();

        timeString = timeString.Trim();
        timeString = timeString.Replace(" ", ":");
        string[] stringArray = timeString.Split([" ", ",", ":", "."], StringSplitOptions.None);

        var isNegative = stringArray[0].StartsWith("-");
        if (isNegative)
            stringArray[0] = stringArray[0].Substring(1);
        var isFraction = timeString.Contains(',') || timeString.Contains('.');

        int value = 0;
        int tenthousands = 0;
        int seconds = 0;
        int minutes = 0;
        int hours = 0;
        int days = 0;

        // Unlike ParseRuntime, fields are read from the left, so "7:05" is 7 hours 5 minutes.
        int i = 0;
        // Days are read only when the field count is exactly one more than hh:mm:ss plus an
        // optional fraction: 5 with a fraction, 4 without.
        if (stringArray.Length == (isFraction ? 5 : 4))
            int.TryParse(stringArray[i++], out days);
        if (stringArray.Length >= i + 1)
            int.TryParse(stringArray[i++], out hours);
        if (stringArray.Length >= i + 1)
            int.TryParse(stringArray[i++], out minutes);
        if (stringArray.Length >= i + 1)
            int.TryParse(stringArray[i++], out seconds);
        // The fraction is padded to four digits, as in ParseRuntime.
        if (stringArray.Length >= i + 1)
            int.TryParse(stringArray[i++].PadRight(4, '0'), out tenthousands);

        value = tenthousands
                + seconds * 10000
                + minutes * 10000 * 60
                + hours * 10000 * 60 * 60
                + days * 10000 * 60 * 60 * 24;
        if (isNegative)
            value *= -1;

        return new Time((long)value);
    }

    public static int GetTenthousands(TimeSpan timespan)
    {
        // Ticks divided by 1000 gives ten-thousandths, narrowed to int.
        return (int)(timespan.Ticks / 1000);
    }

    public Time AddSeconds(decimal offset)
    {
        // Decimal seconds are scaled and truncated toward zero: 1.23456 s adds 12345.
        int tenthousands = (int)(offset * 10000);
        return new Time(this.Value + tenthousands);
    }

    public Time SubtractSeconds(decimal offset)
    {
        int tenthousands = (int)(-1 * offset * 10000);
        return new Time(this.Value + tenthousands);
    }

    /// <summary>
    /// A null input gives a zero Time rather than null.
    /// </summary>
    public static Time? FromDateTime(DateTime? dateTime)
    {
        if (dateTime == null)
            return new Time();

        // Only the time of day is used; the date part is discarded. Milliseconds times 10 gives
        // ten-thousandths.
        return new Time((int)(dateTime.Value.TimeOfDay.TotalMilliseconds * 10));
    }

    public static Time FromTicks(long ticks)
    {
        return new Time(ticks / 1000);
    }

    public TimeSpan ToTimeSpan()
    {
        return new TimeSpan(this.Value * 1000);
    }

    public DateTimeOffset ToDateTimeOffset()
    {
        var tempTimespan = new TimeSpan(this.Value * 1000);
        DateTimeOffset now = DateTimeOffset.Now;
        DateTime localDateTime = now.LocalDateTime;
        // Puts the value on today's local date. The offset follows from that local DateTime.
        return new DateTimeOffset(localDateTime.Date.Add(tempTimespan));
    }

    public string ToString(Precision precision, bool isTimeOfDay)
    {
        if (isTimeOfDay)
            return ToTimeOfDayString(precision);
        return ToRuntimeString(precision);
    }

    public string ToRuntimeString(Precision precision)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The sign is printed once, because every component below is taken from the absolute
        // value.
        if (IsNegative)
            stringBuilder.Append("-");

        // Leading zero units are left out, and a unit is zero-padded only after a higher unit.
        // 834500 at two digits prints "1:23.45", and 53000 prints "5.30". Days are not printed;
        // only the hours within the day appear.
        if (Hours > 0)
        {
            stringBuilder.Append($"{Hours:#0}:");
        }
        if (Hours > 0 || Minutes > 0)
        {
            if (Hours > 0)
                stringBuilder.Append($"{Minutes:00}:");
            else
                stringBuilder.Append($"{Minutes:#0}:");
        }

        if (Hours > 0 || Minutes > 0)
            stringBuilder.Append($"{Seconds:00}");
        else
            stringBuilder.Append($"{Seconds:#0}");

        if (precision > Precision.Seconds)
        {
            // (int)precision is used as the number of fraction digits. Ten-thousandths are divided
            // by 10^(4 - digits), which truncates, and the result is zero-padded to that width.
            // For example, 4567 at two digits becomes 45, printed "45".
            stringBuilder.Append($".{(Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
        }

        return stringBuilder.ToString();
    }

    public string ToRuntimeWithMinutesString(Precision precision)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsNegative)
            stringBuilder.Append("-");

        if (Hours > 0)
        {
            stringBuilder.Append($"{Hours:#0}:");
        }

        // Minutes always appear and seconds are always two digits, so 5.3 s prints "0:05.3".
        if (Hours > 0)
            stringBuilder.Append($"{Minutes:00}:");
        else
            stringBuilder.Append($"{Minutes:#0}:");

        stringBuilder.Append($"{Seconds:00}");

        if (precision > Precision.Seconds)
        {
            stringBuilder.Append($".{(Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Time of day at full precision, as ToString gives it.
    /// </summary>
    public string ToTimeOfDayString()
    {
        return ToTimeOfDayString(Precision.Tenthousandths);
    }

    public string ToTimeOfDayString(Precision precision)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsNegative)
            stringBuilder.Append("-");

        // Hours, minutes and seconds always appear, with minutes and seconds zero-padded.
        stringBuilder.Append($"{Hours:#0}:{Minutes:00}:{Seconds:00}");

        if (precision > Precision.Seconds)
        {
            stringBuilder.Append($".{(Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
        }

        return stringBuilder.ToString();
    }

    public bool IsNegative
    {
        get { return Value < 0; }
    }

    /// <summary>
    /// Adds back the days that Hours leaves out, so 25 hours gives 1 + 24 = 25.
    /// </summary>
    public int HoursWithDays
    {
        get { return (Hours + (Days * 24)); }
    }

    public int Days
    {
        // Each component is taken from the absolute value, so a negative time gives the same
        // components as the positive one; only IsNegative shows the sign.
        get { return (int)(Math.Abs(Value) / 864000000); }
    }

    public int Hours
    {
        get { return (int)(Math.Abs(Value) % 864000000 / 36000000); }
    }

    public int Minutes
    {
        get { return (int)(Math.Abs(Value) % 864000000 % 36000000 / 600000); }
    }

    public int Seconds
    {
        get { return (int)(Math.Abs(Value) % 864000000 % 36000000 % 600000 / 10000); }
    }

    public int Tenthousands
    {
        get { return (int)(Math.Abs(Value) % 864000000 % 36000000 % 600000 % 10000); }
    }

    /// <summary>
    /// The totals drop the sign as well, and TotalMilliseconds truncates any part below a
    /// millisecond.
    /// </summary>
    public decimal TotalSeconds
    {
        get { return (decimal)Math.Abs(Value) / 10000; }
    }

    public decimal TotalHours
    {
        get { return (decimal)Math.Abs(Value) / (3600 * 10000); }
    }

    public long TotalMilliseconds
    {
        get { return (long)((decimal)Math.Abs(Value) / 10); }
    }

    public static Time FromSeconds(double seconds)
    {
        return new Time((long)(seconds * 10000));
    }

    public static Time FromSeconds(long seconds)
    {
        return new Time(seconds * 10000);
    }

    public static Time FromSeconds(decimal seconds)
    {
        return new Time((long)(seconds * 10000));
    }

    public static Time FromSeconds(float seconds)
    {
        // The float product is narrowed to int before widening to long.
        return new Time((long)(int)(seconds * 10000));
    }

    public static Time FromMilliseconds(int milliseconds)
    {
        return new Time((long)(milliseconds * 10));
    }

    /// <summary>
    /// Gets Daldemex formatted string (hh:mm:ss:ddd OR h.mm.ss.dd OR hh:mm:ss . ddd etc...)
    /// </summary>
    /// <param name="precision">Precision</param>
    /// <returns></returns>
    public string ToDaldemexString(Precision precision)
    {
        return evdaro.Communication.Timing.Daldemex.Daldemex.GetTimeString(this, precision);
    }

    /// <summary>
    /// Gets DaldemexDisplay formatted int string (hh:mm:ss:ddd OR h.mm.ss.dd OR hh:mm:ss . ddd etc...)
    /// </summary>
    /// <param name="precision">Precision</param>
    /// <returns></returns>
    public string ToDaldemexDisplayString(Precision precision, bool showLeadingZeros = false)
    {
        return DaldemexGazDlineLine.GetTimeString(this, precision, showLeadingZeros);
    }

    /// <summary>
    /// Gets Seconds and fractions of a second in string (142.023)
    /// </summary>
    /// <param name="precision">Precision</param>
    /// <returns></returns>
    public string ToSecondsString(Precision precision)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsNegative)
            stringBuilder.Append("-");
        // All whole seconds go before the point, with no minute or hour split. 1420230 at three
        // digits prints "142.023".
        stringBuilder.Append($"{(int)TotalSeconds:#####0}");

        if (precision > Precision.Seconds)
        {
            stringBuilder.Append($".{(Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
        }

        return stringBuilder.ToString();
    }

    public string ToDifferenceString(Precision precision = Precision.Tenthousandths)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsNegative)
            stringBuilder.Append("-");
        else if (Value > 0)
            stringBuilder.Append("+");

        if (Hours > 0)
        {
            stringBuilder.Append($"{Hours:#0}:");
        }
        if (Hours > 0 || Minutes > 0)
        {
            if (Hours > 0)
                stringBuilder.Append($"{Minutes:00}:");
            else
                stringBuilder.Append($"{Minutes:#0}:");
        }

        if (Hours > 0 || Minutes > 0)
            stringBuilder.Append($"{Seconds:00}");
        else
            stringBuilder.Append($"{Seconds:#0}");

        if (precision > Precision.Seconds)
        {
            stringBuilder.Append($".{(Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
        }

        return stringBuilder.ToString();
    }

    public static Precision GetPrecisionFromString(string timeString)
    {
        // Returns the number of digits after the first '.', or after ',' if there is no '.'.
        // "12.345" gives 3. No separator gives Seconds, and null, empty or more than four digits
        // give Hundredths.
        Precision result = Precision.Hundredths;
        if (timeString == null || timeString == "")
            return result;
        var i = timeString.IndexOf(".");
        if (i == -1)
            i = timeString.IndexOf(",");

        if (i == -1)
            return Precision.Seconds;

        var tempPrecision = timeString.Substring(i + 1).Length;

        if (tempPrecision <= 4)
            return (Precision)tempPrecision;

        return result;
    }

    public override string ToString()
    {
        return ToTimeOfDayString(Precision.Tenthousandths);
    }

    public int CompareTo(object obj)
    {
        if ((obj as Time) is { } other)
        {
            return CompareTo(other);
        }
        // A null or non-Time argument compares as equal.
        return 0;
    }

    public int CompareTo(Time? other)
    {
        return TimeExtensions.CompareTo(this, other);
    }

    public int CompareTo(TimeSpan other)
    {
        return TimeExtensions.CompareTo(this, other);
    }

    /// <summary>
    /// GetHashCode is overridden alongside this, so equal times hash the same in dictionaries
    /// and sets.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if ((obj as Time) is { } other)
        {
            return other.Value == Value;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public static Time operator +(Time? a, Time? b)
    {
        // A null operand counts as zero, and the result is always a new instance.
        return new Time((a?.Value ?? 0) + (b?.Value ?? 0));
    }

    public static Time GetRandomTime(Time time, int secondsDeviation)
    {
        // The range is TotalSeconds minus and plus the deviation. TotalSeconds is absolute, so a
        // negative time is centred on its magnitude.
        return RandomExtensions.GetRuntime((int)(time.TotalSeconds - secondsDeviation), (int)(time.TotalSeconds + secondsDeviation));
    }

    public static Time operator -(Time? a, Time? b)
    {
        return new Time((a?.Value ?? 0) - (b?.Value ?? 0));
    }

    public static bool operator >(Time? a, Time? b)
    {
        return (a?.Value ?? 0) > (b?.Value ?? 0);
    }

    public static bool operator >=(Time? a, Time? b)
    {
        return (a?.Value ?? 0) >= (b?.Value ?? 0L);
    }

    public static bool operator <(Time? a, Time? b)
    {
        return (a?.Value ?? 0) < (b?.Value ?? 0);
    }

    public static bool operator <=(Time? a, Time? b)
    {
        return (a?.Value ?? 0) <= (b?.Value ?? 0);
    }

    /// <summary>
    /// The TimeSpan is converted to ten-thousandths (ticks / 1000) before it is compared or
    /// subtracted.
    /// </summary>
    public static Time operator -(Time? a, TimeSpan b)
    {
        return new Time((a?.Value ?? 0) - b.Ticks / 1000);
    }

    public static bool operator >(Time? a, TimeSpan b)
    {
        return (a?.Value ?? 0) > b.Ticks / 1000;
    }

    public static bool operator >=(Time? a, TimeSpan b)
    {
        return (a?.Value ?? 0) >= b.Ticks / 1000;
    }

    public static bool operator <(Time? a, TimeSpan b)
    {
        return (a?.Value ?? 0) < b.Ticks / 1000;
    }

    public static bool operator <=(Time? a, TimeSpan b)
    {
        return (a?.Value ?? 0) <= b.Ticks / 1000;
    }

    public Time Subtract(Time? time, Precision precision = Precision.Tenthousandths)
    {
        // A null argument returns this same instance, not a copy.
        if (time == null)
            return this;
        return new Time(Trim(Value - time.Value, precision));
    }

    private static long Trim(long value, Precision precision)
    {
        // Truncates toward zero to the given number of fraction digits. At two digits, 12345
        // becomes 123.45, then 123, then 12300, and -12345 becomes -12300.
        return (long)((long)(value / Math.Pow(10, (4 - (int)precision))) * Math.Pow(10, (4 - (int)precision)));
    }

    public long GetValue(Precision precision)
    {
        return Trim(Value, precision);
    }

    public string ToLabelString()
    {
        // Uses only the largest non-zero units: 3723 s gives "1h02m03s" and 65 s gives "1m05s".
        // Days and fractions are not shown.
        if (Hours > 0)
            return Hours.ToString("#0") + "h" + Minutes.ToString("00") + "m" + Seconds.ToString("00") + "s";
        if (Minutes > 0)
            return Minutes.ToString("#0") + "m" + Seconds.ToString("00") + "s";
        return Seconds.ToString("#0") + "s";
    }

    public Time Add(TimeSpan time)
    {
        return new Time(Value + time.ToTime().Value);
    }

    public Time Abs()
    {
        // Positive values return this instance; zero and negative values return a new one.
        return Value > 0 ? this : new Time(-1 * Value);
    }

    public static Time Create(int hours, int minutes, int seconds, int tenthousands)
    {
        // Has no days argument; hours beyond 23 still add up correctly into Value.
        return new Time(hours * 60 * 60 * 10000 + minutes * 60 * 10000 + seconds * 10000 + tenthousands);
    }
}
