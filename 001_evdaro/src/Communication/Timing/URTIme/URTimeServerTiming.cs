/*
 * Talks to a tag server over a line protocol. On connecting it asks for automatic tag reports,
 * turns each report line into a passing on channel "F" and acknowledges it.
 */
using System.Globalization;
using evdaro.Competition;

namespace evdaro.Communication.Timing.URTIme;

public class URTimeServerTiming : Timing
{
    /// <summary>
    /// Prefix of a report line; the closing brace is removed by length, not checked.
    /// </summary>
    private const string START = "Tag_Report{";
    private URTimeServerTimingSettings settings;

    public URTimeServerTiming(URTimeServerTimingSettings settings)
        : base(settings)
    {
        Settings = settings;
    }

    public override bool SupportsFlanke => false;

    public URTimeServerTimingSettings Settings
    {
        get => settings;
        set => settings = value;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    public override void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
    {
        // The request goes out before the base handler runs, and is sent again each time the state
        // becomes Connected.
        if (e.ConnectionState == ConnectionState.Connected)
        {
            EnableTagReporting();
        }

        base.OnConnectionStateChanged(e);
    }

    private void EnableTagReporting()
    {
        SendEncapsulated("Set_Tag_Report{auto}");
    }

    private void AckTagReport(int transponderNo)
    {
        // Doubled braces are literal and the number is padded to five digits, so 42 gives
        // Tag_Report_ACK{00042}.
        SendEncapsulated($"Tag_Report_ACK{{{transponderNo:00000}}}");
    }

    public override bool ParseLine(string line)
    {
        line = line.Trim();
        if (line.StartsWith(START))
        {
            // Drops the prefix and the last character, which is expected to be the closing brace.
            line = line.Substring(START.Length, line.Length - START.Length - 1);
            var split = line.Split(';');
            // Fields are separated by ';' and at least four are required; field 0 is the
            // transponder number and field 1 the time stamp.
            if (split.Length < 4)
            {
                return false;
            }

            if (!int.TryParse(split[0], out var transponderNo))
            {
                return false;
            }

            // The time must match dd-MM-yyyy HH:mm:ss.fff exactly and is read as local time.
            if (!DateTime.TryParseExact(split[1], "dd-MM-yyyy HH:mm:ss.fff", null, DateTimeStyles.AssumeLocal,
                    out var timeStamp))
            {
                return false;
            }

            var passing = new PassingEventArgs(transponderNo.ToString(), Time.FromDateTime(timeStamp))
            {
                Channel = "F"
            };
            OnPassingReceived(passing);
            // Acknowledged only after listeners have handled the passing. Rejected lines are never
            // acknowledged, and true is returned only here.
            AckTagReport(transponderNo);
            return true;
        }

        return false;
    }
}
