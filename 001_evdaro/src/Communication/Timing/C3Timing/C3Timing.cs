/*
 * Reads semicolon-separated passing records from a timing device line by line and raises a passing
 * event for each valid one. Each received line goes to ParseLine before the base class sees it.
 * The default settings read lines over a serial port at 9600 baud.
 */
using System;
using evdaro.Competition;
using System.Globalization;
using evdaro.Communication.Serial;

namespace evdaro.Communication.Timing.C3Timing
{
    public class C3TimingReader : evdaro.Communication.Timing.Timing
    {
        C3TimingReaderTimingSettings settings;
        private CultureInfo enUs;
        public override bool SupportsFlanke
        {
            get
            {
                return false;
            }
        }

        public C3TimingReaderTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }


        public C3TimingReader(C3TimingReaderTimingSettings settings) : base(settings, null)
        {
            this.Settings = settings;
            this.enUs = new CultureInfo("en-US");
        }

        public override void OnLineReceived(evdaro.Communication.LineReceivedEventArgs e)
        {
            // The parse result is ignored; every line is passed on to the base handler whether it
            // parsed or not.
            this.ParseLine(e.Line);
            base.OnLineReceived(e);
        }

        /// <summary>
        /// Expects bib;date;time;channel with at least four fields, and ignores any extra fields.
        /// The date must match yyyy-MM-dd exactly or the line is rejected, but only the bib, time
        /// of day and channel reach the event.
        /// </summary>
        public override bool ParseLine(string line)
        {
            string[] s = line.Split(";");
            if (s.Length < 4)
                return false;

            string bib = s[0];
            if (!DateTime.TryParseExact(s[1], "yyyy-MM-dd", null, DateTimeStyles.None, out DateTime date))
                return false;

            Competition.Time time = Time.ParseTimeOfDay(s[2]);
            string channel = s[3];
            PassingEventArgs p = new PassingEventArgs(bib, time);
            // Always reported as a regular channel.
            p.ChannelType = ChannelTypes.Regular;
            p.Channel = channel;

            OnPassingReceived(p);
            return true;

        }

    }

    [Serializable()]
    public class C3TimingReaderTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            return new C3TimingReaderTimingSettings
            {
                Serialization = Serialization.Lines,
                Layer = Layer.Serial,

                Serial = new SerialPortSettings
                {
                    Baudrate=9600                    
                }
            };
        }
    }
}
