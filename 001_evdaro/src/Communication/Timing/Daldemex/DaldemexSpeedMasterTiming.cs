/*
 * Reads speed values from fixed-column lines of a Daldemex speed device and raises a speed event
 * for each one. The static parser uses a culture created once in the static constructor, so any
 * timing can call it with itself as sender. The default settings read lines over serial at 2400
 * baud.
 */
using System;
using System.Globalization;

namespace evdaro.Communication.Timing.Daldemex
{
    public class DaldemexSpeedMasterTiming : evdaro.Communication.Timing.Timing
    {
        DaldemexSpeedMasterTimingSettings settings;
        /// <summary>
        /// Fixed en-US culture, so the decimal separator is '.' whatever the machine locale is.
        /// </summary>
        private static CultureInfo enUs;

        public DaldemexSpeedMasterTimingSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
        public override bool SupportsFlanke
        {
            get
            {
                return false;
            }
        }

        static DaldemexSpeedMasterTiming()
        {
            enUs = new CultureInfo("en-US");
        }
        
        public DaldemexSpeedMasterTiming(DaldemexSpeedMasterTimingSettings settings) : base(settings, null)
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
        public override bool ParseLine(string line)
        {
            return ParseLine(this, line);
        }
        public static bool ParseLine(ITiming sender, string line)
        {
            // The speed sits in columns 12-18, so shorter lines are rejected.
            if (line.Length < 19)
                return false;

           
                decimal speed;
            // Spaces are removed inside the field as well, so " 1 23.4" parses as 123.4.
            // NumberStyles.Number allows a sign, a decimal point and thousands separators.
            if (decimal.TryParse(
                line.Substring(12, 7).Replace(" ", "").Trim(),
                System.Globalization.NumberStyles.Number, enUs, out speed))
            {
                // No bib is known for a speed, so it is reported with an empty one.
                sender.OnSpeedReceived(new SpeedEventArgs("", speed));

                return true;
            }
            return false;
        }
    }

    [Serializable()]
    public class DaldemexSpeedMasterTimingSettings : TimingSettings
    {
        public static TimingSettings GetDefaultSettings()
        {
            return new DaldemexSpeedMasterTimingSettings
            {

                Serialization = Serialization.Lines,
                Layer = Layer.Serial,
                Serial = new evdaro.Communication.Serial.SerialPortSettings
                {
                    Baudrate = 2400
                }
            };
        }
    }
}
