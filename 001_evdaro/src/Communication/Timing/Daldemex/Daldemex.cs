/*
 * Builds the command and record strings sent to Daldemex timing devices and formats times for
 * them. Every method is static and keeps no state. The two default channel lists are static as
 * well, so they are shared by every caller in the process.
 */
using evdaro.Competition;
using evdaro.Extensions;
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using evdaro.Communication.Udp;

namespace evdaro.Communication.Timing.Daldemex
{
    public static class Daldemex
    {
        /// <summary>
        /// Stage command: '#', then the bib through TrimPad at width 4 right-aligned, then the
        /// channel with no separator.
        /// </summary>
        public static string GetStageForChannelString(int bib, string channel)
        {
            return "#" + bib.ToString().TrimPad(4, TextAlignment.Right) + channel;

        }
        /// <summary>
        /// Fields are space-separated: SST, the bib through TrimPad to width 4 right-aligned with
        /// '0' fill, the channel to width 3 left-aligned, the time at ten-thousandths, and a fixed
        /// 00.
        /// </summary>
        public static string GetWriteChannelTimeForBibString(int bib, string channel, Time time)
        {
            //SSTGGGGCCCT....[.....]
            return String.Format("SST {0} {1} {2} 00", bib.ToString().TrimPad(4,TextAlignment.Right, '0'), channel.TrimPad(3,TextAlignment.Left), time.ToDaldemexString(Precision.Tenthousandths));
        }

        public static string GetPrintLineString(string printLine)
        {
            return "DTP" + printLine;
        }

        /// <summary>
        /// Static and settable, so assigning it changes the value for every later reader.
        /// </summary>
        static string defaultRecordingChannels = "C0 C1";
        public static string DefaultRecordingChannels
        {
            get { return defaultRecordingChannels; }
            set { defaultRecordingChannels = value; }
        }
        static string defaultBibChannels = "C0 C1";
        public static string DefaultBibChannels
        {
            get { return defaultBibChannels; }
            set { defaultBibChannels = value; }
        }

        public static string GetEnablePrintString(bool enable)
        {
            // Yields PRIIGN1 for true and PRIIGN0 for false.
            return String.Format("PRIIGN{0}", enable ? 1 : 0);
        }



        public static string GetChannelTimeString(int bib, string channel, string modifier, Time time)
        {
            // Any modifier that is not exactly one character becomes a space, which keeps the
            // record's column layout fixed. A null modifier throws on Length.
            if (modifier.Length != 1)
                modifier = " ";
            // Layout: modifier, bib at width 4 right-aligned, space, channel at width 3
            // left-aligned, space, time, then six trailing spaces.
            return modifier +
                bib.ToString().TrimPad(4, TextAlignment.Right) + " " +
                channel.TrimPad(3, TextAlignment.Left) + " " +
                time.ToDaldemexString(Precision.Tenthousandths) +
                "      ";
        }

        /// <summary>
        /// Same layout as the int overload, for a bib already held as text.
        /// </summary>
        public static string GetChannelTimeString(string bib, string channel, string modifier, Time time)
        {
            
            if (modifier.Length != 1)
                modifier = " ";
            return modifier +
                bib.TrimPad(4, TextAlignment.Right) + " " +
                channel.TrimPad(3, TextAlignment.Left) + " " +
                time.ToDaldemexString(Precision.Tenthousandths) +
                "      ";
        }

        public static string GetTimeString(Time time, Precision precision)
        {
            // Negative times are never written; the Daldemex string of a default Time at the
            // requested precision is returned instead.
            if (time.IsNegative)
                return new Time().ToDaldemexString(precision);
            else
            {
                StringBuilder sb = new StringBuilder();
                // Hours include days, so 1 day and 2 hours prints as 26.
                sb.Append($"{time.HoursWithDays:00}:{time.Minutes:00}:{time.Seconds:00}.");
                if ((int)precision > 0)
                {
                    // Keeps the leading precision digits of the ten-thousandths. For a precision
                    // value of 2 and Tenthousands 1234, 1234 / 100 = 12, which the "00" format
                    // writes as 12.
                    sb.Append($"{(time.Tenthousands / (int)Math.Pow(10, (4 - (int)precision))).ToString("".PadRight((int)precision, '0'))}");
                }
                // Fills with zeros up to four fractional digits, so the example ends in .1200 and
                // a precision value of 0 gives .0000.
                if ((int)precision < 4)
                {
                    sb.Append($"{"".PadRight(4 - (int)precision, '0')}");
                }
                return sb.ToString();
            }
        }
    }
}
