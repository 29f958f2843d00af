/*
 * Parses semicolon-separated PASSING and IMPULSE messages from a transponder tool and raises
 * passing or impulse events. Each received line is parsed before the base class handles it. The
 * default settings connect as a TCP client to port 4445 and read lines.
 */
using System;

namespace evdaro.Communication.Timing.Evdaro
{
    public class EvdaroTransponderToolTiming : evdaro.Communication.Timing.Timing
    {
        EvdaroTransponderToolTimingSettings settings;
        public override bool SupportsFlanke
        {
            get
            {
                return false;
            }
        }

        public EvdaroTransponderToolTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }


        public EvdaroTransponderToolTiming(EvdaroTransponderToolTimingSettings settings) : base(settings, null)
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
            // Field 0 names the message type; a line with fewer than two fields is rejected.
            string[] splits = line.Split(";");
            if (splits.Length < 2)
                return false;

            switch (splits[0])
            {
                case "PASSING":
                    // PASSING;channel;id;time;type needs all five fields.
                    if (splits.Length < 5)
                    {
                        return false;
                    }
                    else
                    {
                        // Field 2 becomes the passing's identifier and field 3 its time of day.
                        PassingEventArgs p = new PassingEventArgs(splits[2], evdaro.Competition.Time.ParseTimeOfDay(splits[3]));
                        p.Channel = splits[1];
                        // int.Parse throws on a non-numeric type field, and the exception
                        // propagates out of ParseLine and OnLineReceived, so the base handler is
                        // skipped for that line. A number outside the listed PassingType values
                        // leaves ChannelType unset here.
                        switch ((PassingType)int.Parse(splits[4]))
                        {
                            case PassingType.New:
                            case PassingType.ManualRetransmission:
                            case PassingType.Manual:
                                p.ChannelType = ChannelTypes.Regular;
                                break;
                            // A retransmission by the decoder is reported as duplicated, while
                            // manual retransmissions stay regular.
                            case PassingType.DecoderRetransmission:
                                p.ChannelType = ChannelTypes.Duplicated;
                                break;
                            case PassingType.Totzeit:
                                p.ChannelType = ChannelTypes.Totzeit;
                                break;
                            // Passings that were not the last contact are reported as deleted.
                            case PassingType.NotLastContact:
                                p.ChannelType = ChannelTypes.Deleted;
                                break;
                        }
                        OnPassingReceived(p);
                    }
                    break;
                case "IMPULSE":
                    ImpulseEventArgs p2;
                    // IMPULSE;channel;id;time, with an optional fifth field.
                    if (splits.Length >= 4)
                    {
                        // The optional fifth field is cast straight to ChannelTypes, so any
                        // integer is accepted and a non-numeric one throws. Without that field,
                        // the impulse is regular.
                        p2 = new ImpulseEventArgs(splits[2], evdaro.Competition.Time.ParseTimeOfDay(splits[3]))
                        {
                            Channel = splits[1],
                            ChannelType = splits.Length >= 5 ? (ChannelTypes)int.Parse(splits[4]) : ChannelTypes.Regular
                        };
                        OnImpulseReceived(p2);
                    }
                    else
                        return false;
                    break;

                default:
                    return false;
            }
            return true;
        }


    }

    [Serializable()]
    public class EvdaroTransponderToolTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            // Uses the TCP client layer with line serialization on port 4445.
            return new EvdaroTransponderToolTimingSettings
            {
                Serialization = Serialization.Lines,
                Layer = Layer.TcpClient,
                TcpClient = new Tcp.TcpClientSettings
                {
                    RemoteHost = "IpOfTransponderTool",
                    RemotePort = 4445
                }

            };
        }
    }
}
