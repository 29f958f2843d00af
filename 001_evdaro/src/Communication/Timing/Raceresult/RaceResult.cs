/*
 * Shared helpers for reading fields of split reader lines and for naming the channel that a
 * passing or marker is reported on.
 */
using evdaro.Extensions;

namespace evdaro.Communication.Timing.Raceresult;

public static class RaceResult
{
    /// <summary>
    /// True only when the field exists, parses as an integer and equals 1: "1" and "01" give true,
    /// while "0", "x" or a missing field give false.
    /// </summary>
    internal static bool HasValueAndNoText(string[] split, int index)
    {
        return split.Length > index && int.TryParse(split[index], out var heartbeat) && heartbeat == 1;
    }

    /// <summary>
    /// The field at index, or "" when the line is shorter.
    /// </summary>
    internal static string GetPart(string[] split, int index)
    {
        return split.Length > index ? split[index] : "";
    }

    /// <summary>
    /// A default channel that passes IsNotNullOrEmpty wins. Otherwise, if channel and loop are both
    /// present, the result joins them, so "2" and "3" give "2-3". Otherwise the result is "F".
    /// </summary>
    public static string GetPassingsChannel(string channelId, string loopId, string defaultPassingChannel)
    {
        if (defaultPassingChannel.IsNotNullOrEmpty())
        {
            return defaultPassingChannel;
        }

        if (channelId.IsNotNullOrEmpty() &&
            loopId.IsNotNullOrEmpty())
        {
            return $"{channelId}-{loopId}";
        }

        return "F";
    }

    public static string GetPassingsChannel(int? channelId, int? loopId, string defaultPassingChannel)
    {
        if (defaultPassingChannel.IsNotNullOrEmpty())
        {
            return defaultPassingChannel;
        }

        // A null, zero or negative id makes the lifted comparison false, so (null, 3) falls
        // through to "F".
        if (channelId > 0 &&
            loopId > 0)
        {
            return $"{channelId}-{loopId}";
        }

        return "F";
    }

    public static string GetMarkerChannel(string channelId, string loopId, string defaultMarkerChannel)
    {
        if (defaultMarkerChannel.IsNotNullOrEmpty())
        {
            return defaultMarkerChannel;
        }

        if (channelId.IsNotNullOrEmpty() &&
            loopId.IsNotNullOrEmpty())
        {
            // Marker names mirror passing names with an M prefix: "2" and "3" give "M2-3", and the
            // fallback is "M".
            return "M" + channelId + "-" + loopId;
        }

        return "M";
    }

    public static string GetMarkerChannel(int? channelId, int? loopId, string defaultMarkerChannel)
    {
        if (defaultMarkerChannel.IsNotNullOrEmpty())
        {
            return defaultMarkerChannel;
        }

        if (channelId > 0 &&
            loopId > 0)
        {
            return $"M{channelId}-{loopId}";
        }

        return "M";
    }
}
