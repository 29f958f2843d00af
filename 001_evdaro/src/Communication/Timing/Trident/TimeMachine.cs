/*
 * Parses fixed-position ASCII records into passing events on channel "F", parsing each received
 * line before the base line handling runs.
 */
using System.Globalization;
using evdaro.Competition;

namespace evdaro.Communication.Timing.Trident;

public class TimeMachine : Timing
{
    private CultureInfo cultureInfo;
    private TridentTimeMachineTimingSettings settings;

    public TimeMachine(TridentTimeMachineTimingSettings settings)
        : base(settings)
    {
        Settings = settings;
        cultureInfo = new CultureInfo("en-US");
    }

    public override bool SupportsFlanke => false;

    public TridentTimeMachineTimingSettings Settings
    {
        get => settings;
        set => settings = value;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    public override bool ParseLine(string line)
    {
        // Lines must start with "aa" and hold at least 40 characters; any other line is ignored.
        if (!line.StartsWith("aa") || line.Length < 40)
        {
            return false;
        }

        var i = 0;
        var SerialType = line[i];
        i++;
        var Seriallen = line[i];
        i++;
        // Offsets: 0-1 header, 2-13 transponder id, 14-17 Rom, 18-23 date as yyMMdd, 24-29 time as
        // HHmmss, 30-31 hundredths, 32-33 skipped, 34-35 passing type, 36-37 battery.
        var TransID = line.Substring(i, 12);
        i += 12;
        int.TryParse(line.Substring(i, 4), out var Rom);
        i += 4;
        // ParseExact throws on a malformed date or time, and the exception leaves OnLineReceived
        // before the base call.
        var date = DateTime.ParseExact(line.Substring(i, 6), "yyMMdd", cultureInfo);
        i += 6;
        var time = date.Add(DateTime.ParseExact(line.Substring(i, 6), "HHmmss", cultureInfo).TimeOfDay);
        i += 6;
        // Two hex digits give hundredths of a second: "1E" is 30, so 300 ms are added.
        var millisec = Convert.ToInt32(line.Substring(i, 2), 16) * 10;
        time = time.AddMilliseconds(millisec);
        i += 2;
        i += 2;
        var type = line.Substring(i, 2);
        PassingType passingType;
        switch (type)
        {
            case "FS":
                passingType = PassingType.FirstSeen;
                break;
            case "LS":
                passingType = PassingType.LastSeen;
                break;
            case "BS":
                passingType = PassingType.BestSeen;
                break;
            case "RR":
                passingType = PassingType.RawRecord;
                break;

            default:
                // Any type other than FS, LS, BS or RR throws instead of returning false.
                throw new NotSupportedException();
        }

        i += 2;
        var batterie = Convert.ToInt32(line.Substring(i, 2), 16);
        i += 2;
        // The event receives the transponder id and the combined date and time, with channel "F"
        // as Regular.
        OnPassingReceived(new PassingEventArgs(TransID, Time.FromDateTime(time))
        {
            Channel = "F", ChannelType = ChannelTypes.Regular
        });
        return false;
    }
}
