/*
 * Helpers for DateTimeOffset: cutting time to a decimal precision, turning loosely typed values
 * into an offset time, and writing elapsed time as English text.
 */
using evdaro.Competition;

namespace evdaro.Extensions;

public static class DateTimeOffsetExtensions
{
    public static DateTimeOffset? Trim(this DateTimeOffset? time, Precision precision)
    {
        if (time == null) return null;
        return time.Value.Trim(precision);
    }
    public static DateTimeOffset Trim(this DateTimeOffset time, Precision precision)
    {
        // The precision value is used as a count of fractional-second digits: 3 gives a factor of
        // 10^4, so ticks drop to whole milliseconds and the offset is kept.
        int factor = (int) Math.Pow(10, 7 - (int) precision);
        long newTicks = time.Ticks / factor * factor;
        return new DateTimeOffset(newTicks, time.Offset);
    }
    public static DateTimeOffset? ToDateTimeOffset(this object? obj)
    {
        switch (obj)
        {
            case DateTime dt:
                return (DateTimeOffset)dt;
            case DateTimeOffset dto:
                return dto;
            // A TimeSpan becomes that time of day on today's local date, and the conversion
            // applies the local offset.
            case TimeSpan ts:
                DateTimeOffset now = DateTimeOffset.Now;
                DateTime date = now.Date;
                return (DateTimeOffset)date.Add(ts);
        }
        
        TimeSpan? timeSpan = obj.ToTimeSpan();
        
        if (timeSpan != null)
        {
            return timeSpan.ToDateTimeOffset();
        }
        return null;
    }

    public static string ElapsedSinceString(this DateTimeOffset? referenceTime, DateTimeOffset now)
    {
        if (referenceTime == null) return "";
        TimeSpan elapsed = now - referenceTime.Value;

        // The checks run from the smallest unit up, so a negative gap also reads as seconds;
        // larger values round, so 100 minutes gives "2 hours ago".
        if (elapsed.TotalSeconds < 10) return "couple of seconds ago";
        if (elapsed.TotalMinutes < 1) return "under a minute ago";
        if (elapsed.TotalMinutes < 60) return $"{elapsed.TotalMinutes:##0} minutes ago";
        if (elapsed.TotalHours < 24) return $"{elapsed.TotalHours:##0} hours ago";
        return $"{elapsed.TotalDays:##0} days ago";
    }
}
