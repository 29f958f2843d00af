/*
 * Decodes Daldemex stopwatch records into stage, impulse, runtime and total time events, each
 * tagged with a caller-supplied object. Stage lines starting with 'n' or 's' are handled first.
 * Other lines need 22 characters and a known type character, which picks the channel type. Every
 * impulse raises an impulse event, and the channels RT, LZ and TT additionally raise runtime or
 * total time events.
 */
using System;
using System.Linq;

namespace evdaro.Communication.Timing.Daldemex
{
    public class DaldemexTimyStopwatchTiming : evdaro.Communication.Timing.Timing
    {
        DaldemexTimyStopwatchTimingSettings settings;

        public override bool SupportsFlanke
        {
            get
            {
                return false;
            }
        }

        public DaldemexTimyStopwatchTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }


        public DaldemexTimyStopwatchTiming(DaldemexTimyStopwatchTimingSettings settings) : base(settings, null)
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
            // Passes this instance as sender, with no tag.
            return ParseLine(this, line, null);
        }

        public static bool ParseLine(ITiming sender, string line, object tag)
        {
            // Shorter lines lack a complete bib field.
            if (line.Length < 5)
                return false;

            String bibNumberS = line.Substring(1, 4).Trim();
            // Stage lines are recognised by their prefix before the length check, so five
            // characters are enough for them.
            if (line.StartsWith("n"))
            {
                sender.OnStageReceived(
                    new evdaro.Communication.Timing.StageEventArgs(bibNumberS,
                    StageTypes.Finish)
                { Tag = tag });
                return true;
            }
            else if (line.StartsWith("s"))
            {
                sender.OnStageReceived(
                      new evdaro.Communication.Timing.StageEventArgs(bibNumberS,
                    StageTypes.Start)
                { Tag = tag });
                return true;
            }
            else if (line.Length < 22)
                return false;

            // Lines reaching here have at least 22 characters; the channel is in columns 6-7.
            string channelS = line.Substring(6, 2)
                .Trim();
            switch (line.Substring(0, 1))
            {
                case "?":
                case "i":
                case "x":
                case "t":
                case "m":
                case " ":
                case "c":
                case "n":
                    // Memory records carry no bib, so they are reported as 0.
                    if (line.Substring(0, 1) == "m")
                        bibNumberS = "0";

                    // Mapping: blank, t and x are regular; m is memory; i is manual; c is deleted;
                    // ? is duplicated.
                    ChannelTypes ct = ChannelTypes.Regular;
                    string channelType = line.Substring(0, 1);
                    if (channelType == " " || channelType == "t" || channelType == "x")
                        ct = ChannelTypes.Regular;
                    else if (channelType == "m")
                        ct = ChannelTypes.Memory;
                    else if (channelType == "i")
                        ct = ChannelTypes.Manually;
                    else if (channelType == "c")
                        ct = ChannelTypes.Deleted;
                    else if (channelType == "?")
                        ct = ChannelTypes.Duplicated;
                    // The time is read from column 10, at most 13 characters; a 22-character line
                    // gives 12.
                    sender.OnImpulseReceived(
                        new evdaro.Communication.Timing.ImpulseEventArgs(
                        bibNumberS, Competition.Time.ParseTimeOfDay(
                            line.Substring(10, Math.Min(13, line.Length - 10)))
                        )
                    {
                        Channel = channelS,
                        ChannelType = ct,
                        Tag = tag
                    });
                    //Runtime
                    if (channelS == "RT" || channelS == "LZ")
                    {
                        // Duplicated runtimes raise no runtime event, although their impulse was
                        // still reported above.
                        if (ct != ChannelTypes.Duplicated)
                        {
                            // The same text is parsed as a runtime rather than as a time of day.
                            sender.OnRuntimeReceived(
                                new evdaro.Communication.Timing.RuntimeEventArgs(
                                bibNumberS, Competition.Time.ParseRuntime(
                                        line.Substring(10, Math.Min(13, line.Length - 10)))
                                , ct)
                            {
                                Tag = tag
                            });
                        }
                    }
                    //TotalTime
                    if (channelS == "TT" && ct != ChannelTypes.Duplicated)
                        sender.OnTotaltimeReceived(new evdaro.Communication.Timing.TotaltimeEventArgs(
                            bibNumberS, Competition.Time.ParseRuntime(
                                line.Substring(10, Math.Min(13, line.Length - 10)))
                        , ct)
                        {
                            Tag = tag
                        });
                    break;
                default:
                    return false;
            }
            // Impulse lines return false as well; only stage lines return true.
            return false;
        }
    }

    [Serializable()]
    public class DaldemexTimyStopwatchTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            // Reads lines over serial at 9600 baud.
            return new DaldemexTimyStopwatchTimingSettings
            {
                Serialization = Serialization.Lines,
                Layer = Layer.Serial,
                Serial = new evdaro.Communication.Serial.SerialPortSettings
                {

                    Baudrate = 9600
                }
            };
        }
    }
}
