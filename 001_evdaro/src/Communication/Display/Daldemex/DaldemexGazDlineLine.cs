/*
 * Builds and parses the fixed-column lines for the Daldemex boards. A line holds an optional
 * address letter, a 3-character bib, five blanks, a 12-character time field and a 2-character
 * rank. The static GetString overloads fill the time field from a Time, free text, or a decimal
 * seconds value, and the constructors store their inputs and build Line with the matching
 * overload. ParseLine reads the same columns back. GetSecondsString on a float speed builds a
 * separate prefixed layout of its own.
 */
using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Communication.Display.Daldemex
{
    public class DaldemexGazDlineLine
    {
        #region Props

        private string _Line;
        public string Line
        {
            get { return _Line; }
            private set { _Line = value; }
        }

        private readonly char? _Address;
        public char? Address
        {
            get { return _Address; }
        }

        private readonly string _Rank;
        public string Rank
        {
            get { return _Rank; }
        }

        private readonly string _Bib;
        public string Bib
        {
            get { return _Bib; }
        }

        private readonly Time _Time;
        public Time Time
        {
            get { return _Time; }
        }

        private readonly string _TimeString;
        public string TimeString
        {
            get { return _TimeString; }
        }

        #endregion

        #region Construct

        public DaldemexGazDlineLine(char? address, int? rank, int? bib, Time time, Precision precision)
        {
            _Address = address;
            _Rank = rank?.ToString();
            _Bib = bib?.ToString();
            _Time = time;
            // TimeString is taken from Time.ToString, not from the formatter that builds Line. It
            // is empty when there is no time.
            _TimeString = time?.ToString(precision, false) ?? "";

            Line = GetString(Address, rank, bib, time, precision, false);
        }

        public DaldemexGazDlineLine(char? address, int? rank, int? bib, string timeString)
        {
            _Address = address;
            _Rank = rank?.ToString();
            _Bib = bib?.ToString();
            _Time = null;
            _TimeString = (timeString ?? "").TrimPad(12, TextAlignment.Right, ' ');

            Line = GetString(Address, rank, bib, timeString);
        }


        public DaldemexGazDlineLine(char? address, string rankString, string bibString, string timeString)
        {
            _Address = address;
            _Rank = rankString;
            _Bib = bibString;
            _Time = null;
            _TimeString = (timeString ?? "").TrimPad(12, TextAlignment.Right, ' ');

            Line = GetString(Address, rankString, bibString, timeString);
        }

        #endregion

        #region Parsing
        /// <summary>
        /// Column offsets count from after the address: bib is columns 0–2, time is 8–19 and rank
        /// is 20–21. The address is any leading A to G, which is stripped. int.TryParse accepts the
        /// padding blanks, so "  7" gives 7 and all blanks give null. An empty line throws on
        /// line[0], and one shorter than 22 characters after the address throws from Substring.
        /// </summary>
        public static void ParseLine(string line, out char? address, out int? rank, out int? bib, out Time time)
        {
            // Address
            switch (line[0])
            {
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'G':
                    address = line[0];
                    line = line.Substring(1);
                    break;
                default:
                    address = null;
                    break;
            }

            // Bib
            if (int.TryParse(line.Substring(0, 3), out int nBib))
            {
                bib = nBib;
            }
            else
            {
                bib = null;
            }

            // Rank
            if (int.TryParse(line.Substring(20, 2), out int nRank))
                rank = nRank;
            else
                rank = null;

            // Blank time columns mean no time; anything else must be accepted by
            // Time.ParseTimeOfDay.
            string s_Time = line.Substring(8, 12);
            if (s_Time.Trim() == "")
            {
                // No time given
                time = null;
            }
            else
            {
                // We have a time
                time = Time.ParseTimeOfDay(s_Time);
            }
        }
        #endregion

        #region Static

        public static string GetString(char? address, int? rank, int? bib, Time time, Precision precision, bool showLeadingZeros = false)
        {
            string timeString = "";
            // Tenthousandths is lowered to Thousandths before formatting. A null time leaves the
            // 12 time columns blank.
            if (precision == Precision.Tenthousandths)
                precision = Precision.Thousandths;
            if (time != null)
            {
                timeString += time.ToDaldemexDisplayString(precision, showLeadingZeros);
            }
            else
                timeString += "            ";

            string bibString = "";
            // Bib keeps only its last three digits, so 1234 shows as 234. A bib of 0, 1000 or null
            // shows as three blanks, because null % 1000 stays null and null.ToString() is empty.
            // Rank works the same way with two digits, so 105 shows as " 5".
            bib %= 1000;
            if (bib != 0)
                bibString = bib.ToString();
            bibString = bibString.PadLeft(3);

            string rankString = "";
            rank %= 100;
            if (rank != 0)
                rankString = rank.ToString();
            rankString = rankString.PadLeft(2);

            // For example, address 'A', bib 42 and rank 3 give "A 42", five blanks, the time
            // field, then " 3".
            return $"{(address != null ? address.Value.ToString() : "")}{bibString}     {timeString}{rankString}";
        }
        public static string GetString(char? address, int? rank, int? bib, string timeString)
        {
            string bibString = "";
            bib %= 1000;
            if (bib != 0)
                bibString = bib.ToString();
            bibString = bibString.PadLeft(3);

            string rankString = "";
            rank %= 100;
            if (rank != 0)
                rankString = rank.ToString();
            rankString = rankString.PadLeft(2);

            // Free text goes into the time field through TrimPad at width 12, right-aligned. Bib
            // and rank follow the same rules as in the Time overload.
            return $"{(address != null ? address.Value.ToString() : "")}{bibString}     {(timeString ?? "").TrimPad(12, TextAlignment.Right, ' ')}{rankString}";
        }

        /// <summary>
        /// Takes bib and rank as ready-made strings. Each one is left-padded, then passed through
        /// TrimPad with a width of 3 or 2 and centre alignment.
        /// </summary>
        public static string GetString(char? address, string rankString, string bibString, string timeString)
        {
            if (bibString == null)
                bibString = "";
            bibString = bibString.PadLeft(3);

            if (rankString == null)
                rankString = "";
            rankString = rankString.PadLeft(2);



            return $"{(address != null ? address.Value.ToString() : "")}{(bibString ?? "").TrimPad(3, TextAlignment.Center, ' ')}     {(timeString ?? "").TrimPad(12, TextAlignment.Right, ' ')}{(rankString ?? "").TrimPad(2, TextAlignment.Center, ' ')}";
        }

        #endregion

        #region Seconds

        /// <summary>
        /// Builds the speed line from a fixed prefix holding 'S' and a control character, followed
        /// by a 7-character field. The field holds the hundreds digit, a blank, the tens and units,
        /// a point (a blank when decimals is 0) and two fraction places. If the format gives
        /// "5.25", padding makes it "  5.25" and regrouping gives "   5.25"; 123.4 with one decimal
        /// becomes "1 23.4 ".
        /// </summary>
        static internal string GetSecondsString(float? secs, int decimals)
        {

            if (secs != null)
            {
                string s_Time = ((float)(secs)).ToString(StringExtensions.GetFormatString(0, decimals, "."));

                // These blanks right-align values under 100 and under 10 to three integer places,
                // so the regrouping below can read fixed positions.
                if (secs < 100)
                    s_Time = " " + s_Time;
                if (secs < 10)
                    s_Time = " " + s_Time;
                if (decimals == 0)
                    s_Time = s_Time + " ";

                // Fewer than two decimals are filled with trailing blanks, so Substring(4, 2)
                // finds two characters.
                for (int i = 0; i < 2 - decimals; i++)
                    s_Time += " ";

                s_Time = s_Time[0] + " " + s_Time.Substring(1, 2) + (decimals > 0 ? "." : " ") + s_Time.Substring(4, 2);


                return "    " + "S" + "  " + "\u0001" + "    " + s_Time;
            }
            else
            {
                // With no speed, the 7-character field is left blank after the same prefix.
                string s_Time = "       ";
                return "    " + "S" + "  " + "\u0001" + "    " + s_Time;
            }

        }


        public static string GetString(char? address, int? rank, int? bib, float? time, int decimals)
        {
            return GetString(address, rank, bib, (decimal?)time, decimals);
        }
        /// <summary>
        /// decimals is cast straight to Precision, which GetTimeString treats as the number of
        /// fraction digits, so 2 gives hundredths. With no seconds, 17 blanks fill the five-blank
        /// gap and the 12-column time field.
        /// </summary>
        public static string GetString(char? address, int? rank, int? bib, decimal? seconds, int decimals)
        {
            string bibString = "";
            bib %= 1000;
            if (bib != 0)
                bibString = bib.ToString();
            bibString = bibString.PadLeft(3);

            string rankString = "";
            rank %= 100;
            if (rank != 0)
                rankString = rank.ToString();
            rankString = rankString.PadLeft(2);

            string lineString;
            if (seconds == null)
            {
                lineString = $"{(address != null ? address.Value.ToString() : "")}{bibString}                 {rankString}";
            }
            else
            {
                string timeString = GetTimeString(Time.FromSeconds((decimal)seconds), (Precision)decimals, false);
                // Splits the 12-character time into 2+2+6 groups with blanks in place of the
                // separators, e.g. " 1:23:45.67 " becomes " 1 23 45.67 ".
                lineString = $"{(address != null ? address.Value.ToString() : "")}{bibString}     {timeString.Substring(0, 2)} {timeString.Substring(3, 2)} {timeString.Substring(6, 6)}{rankString}";
            }

            return lineString;
        }

        /// <summary>
        /// Shows a whole-seconds count that is not converted to minutes. The count is split into
        /// pairs, so 3725.5 seconds appear as "37 25" followed by the point and fraction. The
        /// integer part is right-aligned to 6 characters and the fraction added as 3 left-aligned
        /// characters, and these 9 characters are then regrouped.
        /// </summary>
        public static string GetSecondsString(char? address, int? rank, int? bib, decimal? seconds, int decimals)
        {
            int decimalFactor = 1000;

            string bibString = "";
            bib %= 1000;
            if (bib != 0)
                bibString = bib.ToString();

            bibString = bibString.PadLeft(3);

            string rankString = "";
            rank %= 100;
            if (rank != 0)
                rankString = rank.ToString();
            rankString = rankString.PadLeft(2);

            string lineString;
            if (seconds == null)
            {
                lineString = $"{(address != null ? address.Value.ToString() : "")}{bibString}                 {rankString}";
            }
            else
            {
                decimal secondsInt = decimal.Truncate((decimal)seconds);
                // Fraction in thousandths divided down to the requested number of decimals, at most
                // three. Going through int truncates the value and does not round it.
                int shownDecimals = Math.Min(decimals, 3);
                int decimalsInt = (int)((seconds - secondsInt) * decimalFactor).Value / (int)Math.Pow(10, 3 - shownDecimals);
                // For 83.456 with 2 decimals, 456 thousandths divided by 10 gives 45. secondsInt
                // becomes "    83" and the fraction "45 ", so the field reads "83.45" with blanks
                // in front.
                string decimalsString = secondsInt.ToString().TrimPad(6, TextAlignment.Right, ' ');
                decimalsString += decimalsInt.ToString("D" + shownDecimals).TrimPad(3, TextAlignment.Left, ' ');
                lineString = $"{(address != null ? address.Value.ToString() : "")}{bibString}     {decimalsString.Substring(0, 2)} {decimalsString.Substring(2, 2)} {decimalsString.Substring(4, 2)}.{decimalsString.Substring(6, 3)} {rankString}";
            }

            return lineString;
        }

        #endregion

        #region Seconds

        /// <summary>
        /// Builds an 8-character whole part followed by 4 characters of fraction or padding, giving
        /// 12 characters for times under 100 hours. Leading places are blanks, or zeros and colons
        /// when showLeadingZeros is set. For example, 5 min 7 s gives "    5:07" or "00:05:07", and
        /// 1 h 23 min 45 s gives " 1:23:45".
        /// </summary>
        public static string GetTimeString(Time time, Precision precision, bool showLeadingZeros)
        {
            string digitSeparate = (showLeadingZeros ? "0" : " ");
            string timeSeparate = (showLeadingZeros ? ":" : " ");

            string timeString = "";
            // Hours include whole days. At 100 hours or more the whole part becomes 9 characters
            // and the string one character longer.
            if ((time.HoursWithDays) > 9)
            {
                timeString = timeString + string.Format("{0}:{1:00}:{2:00}", time.HoursWithDays, time.Minutes, time.Seconds);
            }
            else if (time.HoursWithDays > 0)
            {
                timeString = timeString + string.Format("{0}{1}:{2:00}:{3:00}", digitSeparate, time.HoursWithDays, time.Minutes, time.Seconds);
            }
            else if (time.Minutes > 9)
            {
                timeString = timeString + string.Format("{0}{1}{2}{3}:{4:00}", digitSeparate, digitSeparate, timeSeparate, time.Minutes, time.Seconds);
            }
            else if (time.Minutes > 0)
            {
                timeString = timeString + string.Format("{0}{1}{2}{3}{4}:{5:00}", digitSeparate, digitSeparate, timeSeparate, digitSeparate, time.Minutes, time.Seconds);
            }
            else if (time.Seconds > 9)
            {
                timeString = timeString + string.Format("{0}{1}{2}{3}{4}{5}{6:00}", digitSeparate, digitSeparate, timeSeparate, digitSeparate, digitSeparate, timeSeparate, time.Seconds);
            }
            else
            {
                timeString = timeString + string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", digitSeparate, digitSeparate, timeSeparate, digitSeparate, digitSeparate, timeSeparate, digitSeparate, time.Seconds);
            }

            if (precision > 0)
            {
                // Tenthousands is divided by 10^(4 − precision) and zero-padded to precision
                // digits; integer division truncates. For example, with 4567, Tenths gives ".4"
                // plus two blanks and Hundredths gives ".45" plus one blank, each making 12
                // characters.
                timeString = timeString + "." + (time.Tenthousands / (int)Math.Pow(10, 4 - (int)precision)).ToString("".PadRight((int)precision, '0'));
                if (precision == Precision.Tenths)
                {
                    timeString = timeString + "  ";
                }
                else if (precision == Precision.Hundredths)
                {
                    timeString = timeString + " ";
                }
                else if (precision == Precision.Tenthousandths)
                {
                    // Tenthousandths produces ".4567", one character too many, so the last digit
                    // is dropped and three fraction digits remain.
                    timeString = timeString.Substring(0, timeString.Length - 1);
                }
            }
            else
            {
                // Whole seconds only: four blanks take the place of the point and fraction.
                timeString = timeString + "    ";
            }

            return timeString;
        }
        #endregion

    }
}
