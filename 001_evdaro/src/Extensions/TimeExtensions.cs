/*
 * Helpers for the Time type: conversion from common .NET values, null-aware checks and
 * comparisons, tolerance tests and two template formatters. The comparers return a negative value
 * when only x is present, so an ascending sort puts missing results last, and for runtimes it also
 * puts non-positive ones last. ToFormattedString walks its format one token at a time and tracks
 * whether a zero field is hiding the text after it and whether a larger field was already written.
 * ToFormattedRaceResultString first scans the whole format with regexes to learn which units
 * appear, folds absent units into smaller ones, then walks the format the same way. Both
 * formatters read runs of letters with GetTokenString.
 */
using System.Text.RegularExpressions;
using evdaro.Competition;

namespace evdaro.Extensions;

public static class TimeExtensions
{
    /// <summary>
    /// DateTime and DateTimeOffset map to their time of day and TimeSpan maps directly. Strings go
    /// through Time.ParseRuntime, and int, long and double are read as a number of seconds. Any
    /// other type, including null, gives null.
    /// </summary>
    public static Time ToTime(this object obj)
    {
        return obj switch
        {
            DateTime dateTime => Time.FromTimeSpan(dateTime.TimeOfDay),
            DateTimeOffset dateTimeOffset => Time.FromTimeSpan(dateTimeOffset.TimeOfDay),
            TimeSpan timeSpan => Time.FromTimeSpan(timeSpan),
            string str => Time.ParseRuntime(str),
            int integer => Time.FromSeconds(integer),
            long longInt => Time.FromSeconds(longInt),
            double db => Time.FromSeconds(db),
            _ => null
        };
    }

    /// <summary>
    /// Returns a NEW Time, trimmed to the indicated precision.
    /// </summary>
    public static Time Trim(this Time time, Precision precision)
    {
        // A null time stays null instead of throwing, so callers can trim optional values without
        // checking first.
        if (time == null)
            return null;
        return new Time(time.GetValue(precision));
    }

    /// <summary>
    /// Returns true if the time has a value.
    /// </summary>
    public static bool HasDifftime(this Time time)
    {
        // Any non-null time counts here, including zero or negative ones, unlike HasRuntime and
        // HasTimeOfDay below.
        return time != null;
    }

    public static bool HasRuntime(this Time time)
    {
        // The lifted comparison is false when time is null, so null and values of zero or below
        // both report no runtime.
        return time?.Value > 0;
    }

    public static bool HasTimeOfDay(this Time time)
    {
        return time?.Value > 0;
    }

    public static int CompareRuntimeTo(this Time x, Time y)
    {
        // Same as the normal compareto, but null or <=0 runtimes don't count as first/last
        if (x is not null && y is not null)
        {
            if (x.Value > 0 && y.Value > 0)
            {
                // When both are positive, the result is the raw difference cast to int, so it
                // carries the size of the gap as well as its sign.
                return (int)(x.Value - y.Value);
            }

            // When exactly one is positive, that one sorts first: x = 50 and y = 0 give -1, and x
            // = 0 and y = 50 give 1.
            if (x.Value > 0)
            {
                return -1;
            }

            if (y.Value > 0)
            {
                return 1;
            }
        }
        else
        {
            // When exactly one is null, the non-null side sorts first whatever its value, so a
            // zero runtime still comes before a missing one.
            if (x is not null)
            {
                return -1;
            }

            if (y is not null)
            {
                return 1;
            }
        }

        // Reached when both are null or both are zero or below; such pairs are treated as equal.
        return 0;
    }

    public static int CompareTo(this Time x, Time y)
    {
        // Plain ordering by Value. Null sorts after every non-null time, and two nulls are equal.
        if (x is not null && y is not null)
        {
            return (int)(x.Value - y.Value);
        }

        if (x is not null)
        {
            return -1;
        }

        if (y is not null)
        {
            return 1;
        }

        return 0;
    }

    public static int CompareTo(this Time x, TimeSpan y)
    {
        if (x is not null)
        {
            // Uses Time's subtraction with a TimeSpan and returns the resulting Value as the sign
            // and size. A null time compares as greater than any span.
            return (int)(x - y).Value;
        }

        return 1;
    }

    public static bool FallsWithin(this Time x, Time y, Time interval)
    {
        // True only when both times exist and their Values differ by strictly less than
        // interval.Value, so a gap exactly equal to the interval does not count.
        return x is not null && y is not null ? Math.Abs((int)(x.Value - y.Value)) < interval.Value : false;
    }

    public static bool FallsWithin(this Time x, Time y, double interval)
    {
        // The interval is given in seconds and is scaled by Time.SmallestValuePerSecond before it
        // is compared with the gap between Values.
        return x is not null && y is not null ? Math.Abs((int)(x.Value - y.Value)) < interval * Time.SmallestValuePerSecond : false;
    }

    public static bool FallsWithin(this Time x, Time y, TimeSpan interval)
    {
        // The interval is converted with GetTenthousands from TimeSpanExtensions before it is
        // compared with the gap between Values.
        return x is not null && y is not null ? Math.Abs((int)(x.Value - y.Value)) < interval.GetTenthousands() : false;
    }

    public static int CompareTo(this IEnumerable<Time> x, IEnumerable<Time> y)
    {
        if (x is not null && y is not null)
        {
            // Compares element by element up to the longer length and returns the first non-zero
            // result. Sequences that are equal everywhere give 0.
            for (var i = 0; i < Math.Max(x.Count(), y.Count()); i++)
            {
                // Past the end of the shorter sequence FirstOrDefault yields null, and null sorts
                // last. So with equal prefixes the longer sequence comes first: [10, 20] against
                // [10] gives -1 at index 1.
                var one = x.Skip(i).FirstOrDefault();
                var two = y.Skip(i).FirstOrDefault();
                var result = CompareTo(one, two);

                if (result != 0)
                {
                    return result;
                }
            }
        }
        else
        {
            // When only one sequence is null, the non-null one sorts first.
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

    public static string ToFormattedString(this Time time, string evdaroFormat)
    {
        // Passes the Time's hour, minute, second and tenthousands components to the shared
        // formatter below.
        return ToFormattedString(time.Hours, time.Minutes, time.Seconds, time.Tenthousands, evdaroFormat);
    }

    public static string ToFormattedString(int hours, int minutes, int seconds, int tenthousands, string evdaroFormat)
    {
        // skipping hides literal and escaped characters after a zero hour, minute or second field
        // that was allowed to vanish, so its separator vanishes too. optionals records that a
        // larger field has been written, after which mm and mM are zero-padded. Trace "h:mm:ss"
        // with 0 h 5 m 7 s: h is zero, so skipping starts and the first ':' is dropped. mm prints
        // "5" and sets optionals, the second ':' is kept, and ss prints "07", giving "5:07". With
        // 1 h the result is "1:05:07".
        var resultString = new System.Text.StringBuilder();
        var skipping = false;
        var optionals = false;
        var currentToken = string.Empty;
        // Twelve-hour value: 12 stays 12 and other hours wrap modulo 12, so 13 gives 1 and 0 gives
        // 0.
        var hoursForAmPm = hours == 12 ? 12 : hours % 12;

        var i = 0;
        while (i < evdaroFormat.Length)
        {
            var c = evdaroFormat[i];
            switch (c)
            {
                // A backslash copies the next character literally and consumes both characters,
                // unless an earlier zero field is hiding output.
                case '\\':
                    i += 2;
                    if (!skipping)
                    {
                        c = evdaroFormat[i - 1];
                        resultString.Append(c);
                    }

                    break;
                ///
                /// Hours
                ///     hh/h - outputs hours if there is a value; subsequent values included as optional
                ///     HH - outputs hours always before this and all following values
                ///     hH - outputs single digit hours if present otherwise zero (0:00:00)
                ///
                case 'H':
                case 'h':
                    // GetTokenString gathers the run of h and H starting here, so "hH" is read as
                    // one token. A run that matches none of the cases below prints nothing but is
                    // still consumed.
                    currentToken = GetTokenString(evdaroFormat, i, c, 'h', 'H');
                    if (currentToken == "HH")
                    {
                        resultString.Append($"{hours:00}");
                        skipping = false;
                        optionals = true;
                    }
                    else if (currentToken == "hh" || currentToken == "h")
                    {
                        // hh and h print the hours without padding only when they are non-zero.
                        // Otherwise the following literal text is hidden until the next field that
                        // prints.
                        if (hours > 0)
                        {
                            resultString.Append($"{hours:##}");
                            skipping = false;
                            optionals = true;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "hH")
                    {
                        resultString.Append($"{hours:#0}");
                        skipping = false;
                        optionals = true;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// AM/PM Hours
                ///     gg/g - outputs AM/PM hours if there is a value; subsequent values included as optional
                ///     GG - outputs AM/PM hours always before this and all following values
                ///     gG - outputs single digit AM/PM hours if present otherwise zero (0:00:00)
                ///
                case 'G':
                case 'g':
                    currentToken = GetTokenString(evdaroFormat, i, c, 'g', 'G');
                    if (currentToken == "GG")
                    {
                        resultString.Append($"{hoursForAmPm: 00}");
                        skipping = false;
                        optionals = true;
                    }
                    else if (currentToken == "gg")
                    {
                        // gg works like hh on the twelve-hour value, so it hides itself and the
                        // following text whenever hoursForAmPm is 0.
                        if (hoursForAmPm > 0)
                        {
                            resultString.Append($"{hoursForAmPm:##}");
                            skipping = false;
                            optionals = true;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "gG")
                    {
                        resultString.Append($"{hoursForAmPm:#0}");
                        skipping = false;
                        optionals = true;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Minutes
                ///     mm/m - outputs minutes if there is a value; subsequent values included as optional
                ///     MM - outputs minutes always before this and all following values
                ///     mM - outputs single digit minutes if present otherwise zero (12:123:12)
                ///
                case 'M':
                case 'm':
                    currentToken = GetTokenString(evdaroFormat, i, c, 'm', 'M');
                    if (currentToken == "MM")
                    {
                        resultString.Append($"{minutes:00}");
                        skipping = false;
                        optionals = true;
                    }
                    else if (currentToken == "mm")
                    {
                        // Once a larger field has been written, mm always prints two digits, even
                        // for zero, so "1:00:07" keeps its middle field. Without a larger field it
                        // prints unpadded when non-zero and hides itself when zero.
                        if (optionals)
                        {
                            resultString.Append($"{minutes:00}");
                            skipping = false;
                            optionals = true;
                        }
                        else if (minutes > 0)
                        {
                            resultString.Append($"{minutes:##}");
                            skipping = false;
                            optionals = true;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "mM")
                    {
                        // mM never hides. It prints two digits after a larger field and otherwise
                        // at least one digit, so zero minutes on their own print "0".
                        if (optionals)
                        {
                            resultString.Append($"{minutes:00}");
                        }
                        else
                        {
                            resultString.Append($"{minutes:#0}");
                        }
                        optionals = true;
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Seconds
                ///     ss/s - outputs seconds if there is a value subsequent values included as optional
                ///     SS - outputs seconds always before this and all following values
                ///     sS - outputs single digit seconds if present otherwise zero (12:123:12)
                /// 
                case 'S':
                case 's':
                    currentToken = GetTokenString(evdaroFormat, i, c, 's', 'S');
                    // SS always prints two digits and, unlike the hour and minute tokens, leaves
                    // optionals unchanged.
                    if (currentToken == "SS")
                    {
                        resultString.Append($"{seconds:00}");
                        skipping = false;
                    }
                    else if (currentToken == "ss")
                    {
                        if (optionals)
                        {
                            resultString.Append($"{seconds:00}");
                            skipping = false;
                        }
                        else if (seconds > 0)
                        {
                            resultString.Append($"{seconds:##}");
                            skipping = false;
                            optionals = true;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "sS")
                    {
                        // sS decides padding by whether anything at all has been written, literal
                        // text included, rather than by optionals. So the format "x sS" pads 7 to
                        // "07".
                        if (resultString.Length > 0)
                        {
                            resultString.Append($"{seconds:00}");
                        }
                        else
                        {
                            resultString.Append($"{seconds:#0}");
                        }
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Hundredths
                ///
                case 'f':
                case 'k':
                    currentToken = GetTokenString(evdaroFormat, i, c, c);
                    // Fraction digits are printed even while skipping. The tenthousands are padded
                    // to four digits and the first N are kept, so 2345 with "kk" gives "23" and 50
                    // with "kkk" gives "005".
                    resultString.Append(tenthousands.ToString("0000").Substring(0, currentToken.Length));
                    i += currentToken.Length;
                    break;
                case 'a':
                    // Uses the 24-hour value passed in, so hours of 12 or more give pm.
                    resultString.Append(hours >= 12 ? "pm" : "am");
                    i++;
                    break;
                case 'A':
                    resultString.Append(hours >= 12 ? "PM" : "AM");
                    i++;
                    break;
                default:
                    i++;
                    // Any other character is literal text and is dropped while a zero field is
                    // hiding output.
                    if (!skipping)
                        resultString.Append(c);
                    break;
            }
        }

        return resultString.ToString();
    }

    /// <summary>
    /// Each pattern finds a format character that is not preceded by a backslash. IgnoreCase lets d
    /// and D, h and H, and so on count alike.
    /// </summary>
    static readonly Regex NegativeRegex = new(
        "(?<!\\\\)-", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly Regex SkipIfZeroRegex = new(
        @"\%", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    /// <summary>
    /// Because of the *, these patterns also match the empty string at every position, which is why
    /// IsMatchTo counts only non-empty matches.
    /// </summary>
    static readonly Regex DaysRegex = new(
       @"(?<!\\)d*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly Regex HoursRegex = new(
        @"(?<!\\)h*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly Regex MinutesRegex = new(
        @"(?<!\\)m*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly Regex SecondsRegex = new(
        @"(?<!\\)s*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    static readonly Regex TenthousandsRegex = new(
        @"(?<!\\)k*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    /// <summary>
    /// Formats a TimeSpan with a second token set in which case decides behaviour. Lowercase tokens
    /// always print, with a doubled letter padding to two digits. Uppercase tokens print only when
    /// their unit is non-zero, and otherwise hide the literal text after them. Mixed pairs such as
    /// Dd print at least one digit.
    /// </summary>
    public static string ToFormattedRaceResultString(TimeSpan time, string raceResultFormat)
    {
        var resultString = new System.Text.StringBuilder();
        var skipping = false;
        var currentToken = "";
        var hasNegative = IsMatchTo(raceResultFormat, NegativeRegex);
        var hasSkipIfZero = IsMatchTo(raceResultFormat, SkipIfZeroRegex);
        var hasDays = IsMatchTo(raceResultFormat, DaysRegex);
        var hasHours = IsMatchTo(raceResultFormat, HoursRegex);
        var hasMinutes = IsMatchTo(raceResultFormat, MinutesRegex);
        var hasSeconds = IsMatchTo(raceResultFormat, SecondsRegex);
        var hasTenthousands = IsMatchTo(raceResultFormat, TenthousandsRegex);
        // A negative time prints as an empty string unless the format has an unescaped '-'. The
        // sign is printed by '-' or '+', so the parts are taken from the absolute value.
        var isNegative = time.Ticks < 0;
        time = time.Duration();
        var days = time.Days;
        var hours = time.Hours;
        var minutes = time.Minutes;
        var seconds = time.Seconds;
        var milliseconds = time.Milliseconds;

        // Don't output anything if these are the rules
        if (isNegative && !hasNegative)
        {
            return "";
        }

        // Convert the values to their proper place
        if (!hasDays)
            hours += days * 24;
        // Each missing unit folds into the next smaller one along days, hours, minutes, seconds.
        // For 1 d 2 h 3 m 4 s, "h:mm:ss" gets hours 26 and prints "26:03:04". With "m:ss", minutes
        // become 3 + 26 × 60 = 1563.
        if (!hasHours)
            minutes += hours * 60;
        if (!hasMinutes)
            seconds += minutes * 60;

        // Don't zero out leading tokens with skipifzero as false, necessary to output days, hours consistently
        if (hasSkipIfZero)
        {
            // When '%' is present, the largest unit in the format wraps instead of holding
            // everything folded into it. With "%h:mm", 1 d 2 h 3 m gives hours 26, which become 2,
            // printing "2:03".
            if (!hasDays && hasHours)
                hours %= 24;
            if (!hasDays && !hasHours && hasMinutes)
                minutes %= 60;
            if (!hasDays && !hasHours && !hasMinutes && hasSeconds)
                seconds %= 60;
        }

        // When the hour of the day is 12 the value is 12; otherwise it is the hour component of
        // the absolute time modulo 12, so 13:00 gives 1 and 00:00 gives 0.
        var hoursForAmPm = hours % 24 == 12 ? 12 : time.Hours % 12;

        var i = 0;
        while (i < raceResultFormat.Length)
        {
            var c = raceResultFormat[i];
            switch (c)
            {
                case '\\':
                    i += 2;
                    if (!skipping)
                    {
                        c = raceResultFormat[i - 1];
                        resultString.Append(c);
                    }

                    break;
                // '-' prints a minus only for negative times and nothing otherwise.
                case '-':
                    i++;
                    if (isNegative)
                    {
                        resultString.Append("-");
                    }

                    break;
                // '+' always prints a sign, using '+' for zero and positive times.
                case '+':
                    i++;
                    if (isNegative)
                    {
                        resultString.Append("-");
                    }
                    else
                    {
                        resultString.Append("+");
                    }

                    break;
                ///
                /// Days
                ///
                case 'D':
                case 'd':
                    // d prints at least one digit and dd two, while Dd also prints at least one. D
                    // and DD print only when days are non-zero, and otherwise hide the literal
                    // text that follows.
                    currentToken = GetTokenString(raceResultFormat, i, c, 'd', 'D');
                    if (currentToken == "d")
                    {
                        resultString.Append($"{days:#0}");
                        skipping = false;
                    }
                    else if (currentToken == "D")
                    {
                        if (days > 0)
                        {
                            resultString.Append($"{days:#0}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "dd")
                    {
                        resultString.Append($"{days:00}");
                        skipping = false;
                    }
                    else if (currentToken == "DD")
                    {
                        if (days > 0)
                        {
                            resultString.Append($"{days:##}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "Dd")
                    {
                        resultString.Append($"{days:#0}");
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Hours
                ///     hh/h - outputs hours if there is a value; subsequent values included as optional
                ///     HH - outputs hours always before this and all following values
                ///     hH - outputs single digit hours if present otherwise zero (0:00:00)
                ///
                case 'H':
                case 'h':
                    // Hours use the same scheme as days. After folding they can exceed 23, so 26
                    // with hh prints "26".
                    currentToken = GetTokenString(raceResultFormat, i, c, 'h', 'H');
                    if (currentToken == "h")
                    {
                        resultString.Append($"{hours:#0}");
                        skipping = false;
                    }
                    else if (currentToken == "H")
                    {
                        if (hours > 0)
                        {
                            resultString.Append($"{hours:#0}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "hh")
                    {
                        resultString.Append($"{hours:00}");
                        skipping = false;
                    }
                    else if (currentToken == "HH")
                    {
                        if (hours > 0)
                        {
                            resultString.Append($"{hours:##}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "Hh")
                    {
                        resultString.Append($"{hours:#0}");
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Minutes
                ///     mm/m - outputs minutes if there is a value; subsequent values included as optional
                ///     MM - outputs minutes always before this and all following values
                ///     mM - outputs single digit minutes if present otherwise zero (12:123:12)
                ///
                case 'M':
                case 'm':
                    currentToken = GetTokenString(raceResultFormat, i, c, 'm', 'M');
                    if (currentToken == "mm")
                    {
                        resultString.Append($"{minutes:00}");
                        skipping = false;
                    }
                    else if (currentToken == "MM")
                    {
                        // MM pads to two digits when a larger unit is non-zero, prints unpadded
                        // when only minutes are non-zero, and hides itself otherwise.
                        if (days > 0 || hours > 0)
                        {
                            resultString.Append($"{minutes:00}");
                            skipping = false;
                        }
                        else if (minutes > 0)
                        {
                            resultString.Append($"{minutes:##}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "Mm" || currentToken == "m" || currentToken == "M")
                    {
                        // m, M and Mm never hide. They are zero-padded after a non-zero larger
                        // unit and otherwise print at least one digit, so 0 m 5 s with "m:ss"
                        // gives "0:05".
                        if (days > 0 || hours > 0)
                        {
                            resultString.Append($"{minutes:00}");
                        }
                        else
                        {
                            resultString.Append($"{minutes:#0}");
                        }
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Seconds
                ///     ss/s - outputs seconds if there is a value subsequent values included as optional
                ///     SS - outputs seconds always before this and all following values
                ///     sS - outputs single digit seconds if present otherwise zero (12:123:12)
                /// 
                case 'S':
                case 's':
                    currentToken = GetTokenString(raceResultFormat, i, c, 's', 'S');
                    if (currentToken == "ss")
                    {
                        resultString.Append($"{seconds:00}");
                        skipping = false;
                    }
                    else if (currentToken == "SS")
                    {
                        // Seconds follow the minute rules, with minutes joining days and hours as
                        // the larger units that trigger padding.
                        if (days > 0 || hours > 0 || minutes > 0)
                        {
                            resultString.Append($"{seconds:00}");
                            skipping = false;
                        }
                        else if (seconds > 0)
                        {
                            resultString.Append($"{seconds:##}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "Ss" || currentToken == "s" || currentToken == "S")
                    {
                        if (days > 0 || hours > 0 || minutes > 0)
                        {
                            resultString.Append($"{seconds:00}");
                        }
                        else
                        {
                            resultString.Append($"{seconds:#0}");
                        }
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                ///
                /// Hundredths
                ///
                case 'k':
                    currentToken = GetTokenString(raceResultFormat, i, c, c);
                    // Fractions come from milliseconds padded to three digits and cut to the token
                    // length: 45 ms gives "045", so "kk" prints "04".
                    resultString.Append(milliseconds.ToString("000").Substring(0, currentToken.Length));
                    i += currentToken.Length;
                    break;
                case 'a':
                    // Based on the hour of the day after folding, so a 26-hour value counts as 2
                    // and prints am.
                    resultString.Append(hours % 24 >= 12 ? "pm" : "am");
                    i++;
                    break;
                case 'A':
                    resultString.Append(hours % 24 >= 12 ? "PM" : "AM");
                    i++;
                    break;
                // '%' only switches on the wrapping above and prints nothing itself.
                case '%':
                    i++;
                    break;
                case 'G':
                case 'g':
                    // gg pads, GG hides itself and the following text when the twelve-hour value
                    // is 0, and Gg prints at least one digit.
                    currentToken = GetTokenString(raceResultFormat, i, c, 'g', 'G');
                    if (currentToken == "gg")
                    {
                        resultString.Append($"{hoursForAmPm: 00}");
                        skipping = false;
                    }
                    else if (currentToken == "GG")
                    {
                        if (hoursForAmPm > 0)
                        {
                            resultString.Append($"{hoursForAmPm:##}");
                            skipping = false;
                        }
                        else
                        {
                            skipping = true;
                        }
                    }
                    else if (currentToken == "Gg")
                    {
                        resultString.Append($"{hoursForAmPm:#0}");
                        skipping = false;
                    }

                    i += currentToken.Length;
                    break;
                default:
                    i++;
                    if (!skipping)
                        resultString.Append(c);
                    break;
            }
        }

        return resultString.ToString();
    }

    /// <summary>
    /// True when the regex has at least one non-empty match in the format string; empty matches are
    /// ignored.
    /// </summary>
    static bool IsMatchTo(string time, Regex regex)
    {
        foreach (Match match in regex.Matches(time))
        {
            if (match.Success && match.Value != null && match.Value != "")
                return true;
        }
        return false;
    }

    internal static string GetTokenString(string raceResultFormat, int index, char c, params char[] possibleOthers)
    {
        // Start from the current position, get the run of characters for that token
        int max = raceResultFormat.Length;
        // The character at index is always part of the token, and the run then grows while the
        // following characters are in possibleOthers. Reading "hH:mm" from 0 gives "hH", and a
        // lone "h" gives "h".
        int i = index + 1;
        while ((i < max) && (possibleOthers.Contains(raceResultFormat[i])))
        {
            i++;
        }

        return raceResultFormat.Substring(index, i - index);
    }

}
