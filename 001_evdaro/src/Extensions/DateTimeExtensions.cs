/*
 * Helpers for DateTime: turning loosely typed values into a date-time, formatting the time of day,
 * comparing with a tolerance, finding calendar period bounds, and computing age. ToDateTime calls
 * itself once after it turns an unknown value into a TimeSpan.
 */
using evdaro.Competition;

namespace evdaro.Extensions;

public static class DateTimeExtensions
{
    public static DateTime? ToDateTime(object? obj)
    {
        switch (obj)
        {
            case DateTime dt:
                return dt;
            case DateTimeOffset dto:
                return dto.DateTime;
            // A bare TimeSpan is read as a time of day on today's local date.
            case TimeSpan ts:
                DateTime now = DateTime.Now;
                return now.Date.Add(ts);
        }
        
        // Any other value goes through ToTimeSpan; a non-null result re-enters this method and
        // lands in the TimeSpan case.
        TimeSpan? timeSpan = obj.ToTimeSpan();
        if (timeSpan != null)
        {
            return ToDateTime(timeSpan);
        }
        return null;
    }
    public static string ToFormattedString(this DateTime time, string evdaroFormat)
    {
        var t = time.TimeOfDay;
        return TimeExtensions.ToFormattedString(t.Hours, t.Minutes, t.Seconds, t.GetTenthousands(), evdaroFormat);
    }

    /// <summary>
    /// Null on either side gives false. The gap must be strictly smaller than the interval, so
    /// 10:00:00 and 10:00:02 with a two-second interval don't match.
    /// </summary>
    public static bool FallsWithin(this DateTime? x, DateTime? y, TimeSpan interval)
    {
        if (x == null || y == null) return false;
        return Math.Abs(x.Value.Ticks - y.Value.Ticks) < interval.Ticks;
    }

    public static bool FallsWithin(this DateTime? x, DateTime? y, double intervalSeconds)
    {
        if (x == null || y == null) return false;
        return Math.Abs(x.Value.Ticks - y.Value.Ticks) < intervalSeconds * TimeSpan.TicksPerSecond;
    }

    public static bool FallsWithin(this DateTime x, DateTime y, double intervalSeconds)
    {
        return Math.Abs(x.Ticks - y.Ticks) < intervalSeconds * TimeSpan.TicksPerSecond;
    }

    public static DateTime StartOfDay(this DateTime dt) => dt.Date;
    /// <summary>
    /// Last tick of the day, 23:59:59.9999999, while EndOfWeek and EndOfMonth stop at the whole
    /// second 23:59:59.
    /// </summary>
    public static DateTime EndOfDay(this DateTime dt) => dt.Date.AddDays(1).AddTicks(-1);

    public static DateTime StartOfYear(this DateTime date) => new DateTime(date.Year, 1, 1);
    public static DateTime EndOfYear(this DateTime date) => new DateTime(date.Year, 12, 31).EndOfDay();
    
    /// <summary>
    /// Steps back one day at a time, at most six steps, and returns midnight; a Wednesday with the
    /// Monday default goes back two days.
    /// </summary>
    public static DateTime StartOfWeek(this DateTime date, DayOfWeek startOfWeekDay = DayOfWeek.Monday)
    {
        while (date.Date.DayOfWeek != startOfWeekDay)
        {
            date = date.AddDays(-1);
        }
        return date.Date;
    }

    public static DateTime EndOfWeek(this DateTime date) => date.Date.StartOfWeek(DayOfWeek.Monday).AddDays(7).AddSeconds(-1);

    public static DateTime StartOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, 1);
    public static DateTime EndOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month),23,59,59);

    /// <summary>
    /// Calculates Age At Given Date
    /// </summary>
    public static int? AgeAtDate(this DateOnly? birthday, DateOnly date)
    {
        if (birthday == null) return null;
        // Subtracts one when this year's anniversary is still ahead: a birthday one day past the
        // target's month and day, 24 years back, gives 24, then 23.
        int age = date.Year - birthday.Value.Year;
        if (birthday > date.AddYears(-age)) age--;
        return age;
    }
}
