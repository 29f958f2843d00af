/*
 * Decodes the PC-timer output of a Daldemex device. Heartbeat lines carry a time of day and, when
 * long enough, the contact state of ten channels; all other lines are fixed-column records that
 * become stage and impulse events. Line length decides the path: exactly 10 or 25 characters is a
 * heartbeat, and anything else is read as a record. Settings choose two- or three-letter channels,
 * whether blank-type records get bib 0, and whether bibs are kept as text. Channel states live in
 * one static array that each 25-character line rewrites.
 */
using System;
using System.Linq;

namespace evdaro.Communication.Timing.Daldemex
{
    public class DaldemexTimyPcTimerTiming : evdaro.Communication.Timing.Timing
    {
        DaldemexTimyPcTimerTimingSettings settings;

        public override bool SupportsFlanke
        {
            get
            {
                return true;
            }
        }

        public DaldemexTimyPcTimerTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public DaldemexTimyPcTimerTiming(DaldemexTimyPcTimerTimingSettings settings) : base(settings, null)
        {
            this.Settings = settings;
        }

        public override void OnLineReceived(evdaro.Communication.LineReceivedEventArgs e)
        {
            this.ParseLine(e.Line); 
            base.OnLineReceived(e);
        }
        public override void PrintLine(string line)
        {
            SendEncapsulated(Daldemex.GetPrintLineString(line));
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
            return ParseLine(this, line, null);
        }

        /// <summary>
        /// Static, so it is shared by all instances and calls. The same array object is passed in
        /// every ChannelStatesEventArgs and is overwritten by the next status line.
        /// </summary>
        private static bool[] channelStates = new bool[10];
        public static bool ParseLine(ITiming sender, string line, object tag)
        {
            DaldemexTimyPcTimerTiming thisTiming = sender as DaldemexTimyPcTimerTiming;

            // Lengths 10 and 25 are always taken as heartbeats, even if such a line would also fit
            // a record layout.
            if(line.Length == 10 || line.Length == 25 )
            {
                // The first ten characters hold the time of day.
                Competition.Time time = Competition.Time.ParseTimeOfDay(line.Substring(0, 10));
                sender.OnHeartbeatReceived(new HeartbeatEventArgs(time) { Tag = tag });

                if (line.Length == 25)
                {
                    // WARNING!!! This WILL break when extending from 4 to 6 channels!

                    int status1 = line[23] - 64;
                    // Each status character's code minus 64 gives a bit mask; for example, 'E'
                    // (69) gives 5, which sets bits 0 and 2.
                    int status2 = line[24] - 64;

                    //0: kein Kontakt, 1: Kontakt
                    for (int i = 0; i <= 5; i++)
                    {
                        // Bits 0-5 of the first mask set channels 0-5, so in the example channels
                        // 0 and 2 become true and channels 1, 3, 4 and 5 false.
                        int check = (int)Math.Pow(2, i);
                        if ((status1 & check) == check)
                            channelStates[i] = true;
                        else
                            channelStates[i] = false;
                    }
                    // Only bits 0-3 of the second mask are read, for channels 6-9.
                    for (int i = 6; i <= 9; i++)
                    {
                        int check = (int)Math.Pow(2, i - 6);
                        if ((status2 & check) == check)
                            channelStates[i] = true;
                        else
                            channelStates[i] = false;
                    }

                    // The time is parsed again from the same ten characters.
                    sender.OnChannelStatesReceived(
                        new ChannelStatesEventArgs(Competition.Time.ParseTimeOfDay(line.Substring(0, 10)), channelStates)
                        {
                            Tag = tag
                        });

                }

                // Heartbeat lines return false even when they raised events.
                return false;
            }
            if (line.Length < 5)
                return false;

            String bibNumberS = line.Substring(1, 4).Trim();
            switch (line.Substring(0, 1))
            {
                case "s":
                case "n":
                    sender.OnStageReceived(
                        new evdaro.Communication.Timing.StageEventArgs(bibNumberS.ToString(),
                        line.Substring(0, 1) == "n" ? StageTypes.Finish : StageTypes.Start) { Tag = tag });

                    break;
                case "*":
                case "i":
                case "x":
                case "m":
                case " ":

                case "?":

                case "t":
                    // A three-letter channel runs to column 8, so one more character is required.
                    if (line.Length < (thisTiming != null && thisTiming.settings.UseChannelWithThreeLetters ? 9 : 8))
                        return false;

                    // A blank type under ExpectStarForBib, or the memory type 'm', gives bib 0.
                    if (((thisTiming?.Settings.ExpectStarForBib ?? true) && line.Substring(0, 1) == " ")
                        || line.Substring(0, 1) == "m")
                        bibNumberS = "0";
                    // When another timing is the sender, numeric normalization always applies.
                    if ((thisTiming == null || !thisTiming.settings.UseNonNumberBibs))
                    {
                        int bibNumber;
                        // Numeric bibs lose leading zeros, so 0042 becomes 42. Non-numeric bibs
                        // are kept as read, unlike in the other Daldemex decoders here.
                        if (int.TryParse(bibNumberS, out bibNumber))
                        {
                            bibNumberS = bibNumber.ToString();
                        }
                    }
                    // The channel starts at column 6 and is three characters long when
                    // UseChannelWithThreeLetters is set, otherwise two.
                    string channel = line.Substring(6, (thisTiming != null && thisTiming.settings.UseChannelWithThreeLetters ? 3 : 2)).Trim();

                    // The 13-character time field starting at column 10 must be complete.
                    if (line.Length < 23)
                        return false;
                    // A '/' in column 8 marks a released edge; with three-letter channels, column
                    // 8 is also the channel's last character.
                    string flankeStr = line.Substring(8, 1).ToString();
                    Boolean isRelease = flankeStr == "/";
                    Competition.Time time = Competition.Time.ParseTimeOfDay(
                        line.Substring(2 + 8, 13).TrimEnd());
                    evdaro.Communication.Timing.ImpulseEventArgs impulse = new ImpulseEventArgs(bibNumberS, time)
                    {
                        Channel = channel,
                        ChannelType = ChannelTypes.Regular,
                        FlankeIsReleased = isRelease,
                        Tag = tag
                    };

                    sender.OnImpulseReceived(impulse);
                    break;
                // Unknown types return false.
                default:
                    return false;
            }
            return true;
        }

       
       

    }

    [Serializable()]
    public class DaldemexTimyPcTimerTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            return new DaldemexTimyPcTimerTimingSettings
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
        /// Read only when this timing is the sender, like the two settings below.
        /// </summary>
        public Boolean UseChannelWithThreeLetters { get; set; }
        public Boolean ExpectStarForBib { get; set; } = true;
        public Boolean UseNonNumberBibs { get; set; }

    }
}
