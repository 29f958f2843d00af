/*
 * Decodes fixed-column Daldemex backup records into stage and impulse events, tagging each event
 * with a caller-supplied object. It uses the same column layout and record types as the Mt1
 * decoder: 's' and 'n' give stages, and the impulse types give impulses carrying bib, channel,
 * edge and time. The static three-argument ParseLine holds the logic, and the instance overloads
 * call it with this timing and a null tag.
 */
using System;

namespace evdaro.Communication.Timing.Daldemex
{
    public class DaldemexTimyBackupTiming : evdaro.Communication.Timing.Timing
    {
        DaldemexTimyBackupTimingSettings settings;

        public override bool SupportsFlanke
        {
            get
            {
                return true;
            }
        }

        public DaldemexTimyBackupTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public DaldemexTimyBackupTiming(DaldemexTimyBackupTimingSettings settings) : base(settings, null)
        {
            this.Settings = settings;
        }

        public override void OnLineReceived(evdaro.Communication.LineReceivedEventArgs e)
        {
            this.ParseLine(e.Line);
            base.OnLineReceived(e);
        }

        

        /// <summary>
        /// tries to parse the line
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public override bool ParseLine(string line)
        {
            return this.ParseLine(this, line);
        }
        public bool ParseLine(ITiming sender, string line)
        {
            // Passes this instance rather than the given sender, together with a null tag.
            return ParseLine(this, line, null);
        }

        /// <summary>
        /// The tag is set on every event raised from the line.
        /// </summary>
        public static bool ParseLine(ITiming sender, string line, object tag)
        {
            // When sender is not an DaldemexTimyBackupTiming, ExpectStarForBib counts as true.
            DaldemexTimyBackupTiming thisTiming = sender as DaldemexTimyBackupTiming;
            // Lines under five characters lack a complete bib field.
            if (line.Length < 5)
                return false;

            // Columns: 0 type, 1-4 bib, 6-7 channel, 8 edge marker, 10-22 time.
            String bibNumberS = line.Substring(1, 4).Trim();
            switch (line.Substring(0, 1))
            {
                case "s":
                case "n":
                    // 'n' is a finish and 's' a start; the bib text is passed on without numeric
                    // conversion.
                    sender.OnStageReceived(
                        new evdaro.Communication.Timing.StageEventArgs(bibNumberS.ToString(),
                        line.Substring(0, 1) == "n" ? StageTypes.Finish : StageTypes.Start) { Tag = tag });

                    break;
                // All these types fall through to one impulse branch; the type affects only the
                // bib, never the channel type.
                case "*":
                case "i":
                case "x":
                case "m":
                case " ":

                case "?":

                case "t":
                    if (line.Length < 10)
                        return false;

                    // A blank type under ExpectStarForBib, or the memory type 'm', gives bib 0.
                    if (((thisTiming?.Settings.ExpectStarForBib ?? true) && line.Substring(0, 1) == " ")
                        || line.Substring(0, 1) == "m")
                        bibNumberS = "0";
                    int bibNumber;
                    // A failed parse leaves 0, so a non-numeric bib is reported as 0, and 0042
                    // becomes 42.
                    int.TryParse(bibNumberS, out bibNumber);

                    if (line.Length < 8)
                        return false;
                    string channel = line.Substring(6, 2).Trim();

                    // The 13-character time field ends at column 22, so shorter lines raise
                    // nothing.
                    if (line.Length < 23)
                        return false;
                    string flankeStr = line.Substring(8, 1).ToString();
                    // A '/' in column 8 marks a released edge.
                    Boolean isRelease = flankeStr == "/";
                    Competition.Time time = Competition.Time.ParseTimeOfDay(
                        line.Substring(2 + 8, 13).TrimEnd());
                    evdaro.Communication.Timing.ImpulseEventArgs impulse = new ImpulseEventArgs(bibNumber.ToString(), time)
                    {
                        Channel = channel,
                        ChannelType = ChannelTypes.Regular,
                        FlankeIsReleased = isRelease,
                        Tag = tag
                    };

                    sender.OnImpulseReceived(impulse);
                    break;
                // Unknown types return false without raising events.
                default:
                    return false;
            }
            return true;
        }

      
        public override void PrintLine(string line)
        {
            SendEncapsulated(Daldemex.GetPrintLineString(line));
        }
    }

    [Serializable()]
    public class DaldemexTimyBackupTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            return new DaldemexTimyBackupTimingSettings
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
        /// True by default, and ignored when the sender is another timing type.
        /// </summary>
        public Boolean ExpectStarForBib { get; set; } = true;

    }
}
