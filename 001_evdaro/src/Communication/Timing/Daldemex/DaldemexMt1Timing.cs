/*
 * Decodes fixed-column records from a Daldemex device into stage and impulse events, and sends
 * print lines back. The static ParseLine lets other timings reuse the decoding with themselves as
 * sender. The ExpectStarForBib setting applies only when the sender is a DaldemexMt1Timing. Each
 * received line is parsed and then forwarded to the base class.
 */
using System;

namespace evdaro.Communication.Timing.Daldemex
{
    public class DaldemexMt1Timing : evdaro.Communication.Timing.Timing
    {
        DaldemexMt1TimingSettings settings;

        public override bool SupportsFlanke
        {
            get
            {
                return true;
            }
        }

        public DaldemexMt1TimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public DaldemexMt1Timing(DaldemexMt1TimingSettings settings)
              : base(settings, null)
        {
            this.Settings = settings;
        }

        public override void OnLineReceived(evdaro.Communication.LineReceivedEventArgs e)
        {
            this.ParseLine(e.Line);
            base.OnLineReceived(e);
        }

        public override bool ParseLine(string line)
        {
            return ParseLine(this, line);
        }


        /// <summary>
        /// Static so that other timings can reuse it. ExpectStarForBib counts as true when sender
        /// is not an DaldemexMt1Timing.
        /// </summary>
        public static bool ParseLine(ITiming sender, string line)
        {
            // Null for other senders, which makes the setting count as true below.
            DaldemexMt1Timing thisTiming = sender as DaldemexMt1Timing;
            if (line.Length < 5)
                return false;

            // Columns: 0 record type, 1-4 bib, 6-7 channel, 8 edge marker, 10-22 time of day.
            String bibNumberS = line.Substring(1, 4).Trim();
            switch (line.Substring(0, 1))
            {
                case "s":
                case "n":
                    // 'n' reports a finish stage and 's' a start, with the bib text as read.
                    sender.OnStageReceived(
                        new evdaro.Communication.Timing.StageEventArgs(bibNumberS.ToString(),
                        line.Substring(0, 1) == "n" ? StageTypes.Finish : StageTypes.Start));
                    break;
                // These record types fall through to share the impulse handling below.
                case "*":
                case "i":
                case "x":
                case "m":
                case " ":

                case "?":

                case "t":
                    if (line.Length < 10)
                        return false;

                    // A blank type, when a star is expected for bibs, or the memory type 'm'
                    // carries no usable bib, so it is reported as 0.
                    if (((thisTiming?.Settings.ExpectStarForBib ?? true) && line.Substring(0, 1) == " ")
                        || line.Substring(0, 1) == "m")
                        bibNumberS = "0";
                    int bibNumber;
                    // The result is not checked: a non-numeric bib stays 0, and numeric bibs lose
                    // leading zeros, so 0042 becomes 42.
                    int.TryParse(bibNumberS, out bibNumber);

                    if (line.Length < 8)
                        return false;
                    string channel = line.Substring(6, 2).Trim();

                    // The full 13-character time field from column 10 is required; shorter lines
                    // are rejected before any event is raised.
                    if (line.Length < 23)
                        return false;
                    string flankeStr = line.Substring(8, 1).ToString();
                    // A '/' in column 8 marks a released edge; anything else counts as not
                    // released.
                    bool isRelease = flankeStr == "/";
                    Competition.Time time = Competition.Time.ParseTimeOfDay(
                        line.Substring(2 + 8, 13).TrimEnd());
                    ImpulseEventArgs impulse = new ImpulseEventArgs(bibNumber.ToString(), time)
                    {
                        Channel = channel,
                        ChannelType = ChannelTypes.Regular,
                        FlankeIsReleased = isRelease
                    };

                        sender.OnImpulseReceived(impulse);
                    break;
                // Unknown record types are rejected without events.
                default:
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Sends the line with the DTP prefix through SendEncapsulated.
        /// </summary>
        public override void PrintLine(string line)
        {
            SendEncapsulated(Daldemex.GetPrintLineString(line));
        }
    }

    [Serializable()]
    public class DaldemexMt1TimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            return new DaldemexMt1TimingSettings
            {

                Serialization = Serialization.Lines,
                Layer = Layer.Serial,
                Serial = new evdaro.Communication.Serial.SerialPortSettings
                {
                    Baudrate = 9600
                }
            };
        }
        /// <summary>
        /// True by default, and read only when this timing itself is the sender.
        /// </summary>
        public Boolean ExpectStarForBib { get; set; } = true;
    }
}
