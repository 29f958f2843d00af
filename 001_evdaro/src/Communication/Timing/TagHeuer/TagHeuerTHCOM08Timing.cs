/*
 * Decodes fixed-column text lines into impulse events and writes the same layout for output. Each
 * received line is parsed before the base line handling runs. A parsed line raises ImpulseReceived
 * with bib, channel, time of day and a channel type taken from the second character. GetTimingLine
 * writes the columns ParseLine reads, so its output can be parsed back.
 */
using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Communication.Timing.TagHeuer;

public class TagHeuerTHCOM08Timing : Timing
{
    private TagHeuerTHCOM08TimingSettings settings;

    public TagHeuerTHCOM08Timing(TagHeuerTHCOM08TimingSettings settings)
        : base(settings)
    {
        Settings = settings;
    }

    public override bool SupportsFlanke => false;

    public TagHeuerTHCOM08TimingSettings Settings
    {
        get => settings;
        set => settings = value;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ParseLine(e.Line);
        base.OnLineReceived(e);
    }

    public override void PrintLine(string line)
    {
        // Sends "#PL " followed by the text fitted to 24 characters, left aligned and padded with
        // spaces.
        SendEncapsulated("#PL " + line.TrimPad(24, TextAlignment.Left, ' '));
    }

    public override bool ParseLine(string line)
    {
        // 29 characters are needed to reach the last column read, the 13-character time at offsets
        // 16 to 28.
        if (line.Length < 29)
        {
            return false;
        }

        if (line[0] != 'T')
        {
            return false;
        }

        ChannelTypes channelType;
        // N, -, * and + all count as regular, = as duplicated and C as deleted; any other marker
        // rejects the line.
        switch (line[1])
        {
            case 'N':
                channelType = ChannelTypes.Regular;
                break;
            case '-':
                channelType = ChannelTypes.Regular;
                break;
            case '*':
                channelType = ChannelTypes.Regular;
                break;
            case '+':
                channelType = ChannelTypes.Regular;
                break;
            case '=':
                channelType = ChannelTypes.Duplicated;
                break;
            case 'C':
                channelType = ChannelTypes.Deleted;
                break;

            default:
                return false;
        }

        // Columns are bib 3-6, policy 8-11 and channel 13-14. A non-numeric bib leaves 0, so the
        // impulse then carries bib "0".
        int.TryParse(line.Substring(3, 4), out var bib);
        int.TryParse(line.Substring(8, 4), out var policy);
        var channel = line.Substring(13, 2).Trim();
        var timestamp = Time.ParseTimeOfDay(line.Substring(16, 13));
        OnImpulseReceived(new ImpulseEventArgs
        {
            Bib = bib.ToString(),
            BibInteger = bib,
            Timestamp = timestamp,
            Channel = channel,
            ChannelType = channelType
        });
        // Returns false even after raising the impulse.
        return false;
    }

    /// <summary>
    /// Blocked is written as "=", so it reads back as Duplicated. Flanke and Totzeit keep "N" and
    /// read back as Regular.
    /// </summary>
    public static string GetTimingLine(int bib, string channel, Time time, ChannelTypes channelType)
    {
        var state = "N";
        switch (channelType)
        {
            case ChannelTypes.Regular:
                state = "N";
                break;
            case ChannelTypes.Duplicated:
                state = "=";
                break;
            case ChannelTypes.Deleted:
                state = "C";
                break;
            case ChannelTypes.Blocked:
                state = "=";
                break;
            case ChannelTypes.Flanke:
                break;
            case ChannelTypes.Totzeit:
                break;
        }

        var helper = 0;
        var policy = 0;

        // For bib 12 on channel "1", the line starts "TN   12    0  1 ": the bib sits at offsets
        // 3-6, the helper 0 at 8-11 (where ParseLine reads policy) and the channel at 13-14. These
        // are followed by the time, a trailing 0 and the policy right-aligned in five characters.
        var result =
            $"T{state} {bib.ToString().TrimPad(4, TextAlignment.Right, ' ')} {helper.ToString().TrimPad(4, TextAlignment.Right, ' ')} {channel.TrimPad(2, TextAlignment.Right, ' ')} {time.ToDaldemexString(Precision.Tenthousandths)}0 {policy.ToString().TrimPad(5, TextAlignment.Right, ' ')}";
        return result;
    }
}
