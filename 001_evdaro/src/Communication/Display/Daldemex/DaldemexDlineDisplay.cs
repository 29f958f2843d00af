/*
 * Formats rank, bib, time and speed for the board through the static DaldemexGazDlineLine helpers,
 * and throttles what is sent. A line goes out when it differs from the last one sent, or when at
 * least a second has passed since the last send.
 */
using evdaro.Competition;
using System.Text;

namespace evdaro.Communication.Display.Daldemex
{
    /// <summary>
    /// Display driver for DALDEMEX D-line boards. A running time shows tenths.
    /// </summary>
    public class DaldemexDlineDisplay : Display
    {
        #region Props
        private DaldemexDlineDisplaySettings _Settings;
        public DaldemexDlineDisplaySettings Settings { get { return _Settings; } set { _Settings = value; } }

        public override Precision RunningTimePrecision
        {
            get { return Precision.Tenths; }
        }
        #endregion

        #region Construct

        public DaldemexDlineDisplay(DaldemexDlineDisplaySettings settings)
            : base(settings, null)
        {
            this.Settings = settings;

        }
        #endregion

        #region Send

        /// <summary>
        /// These start values make the first call send at once, because the time elapsed since
        /// DateTime.MinValue is always more than a second.
        /// </summary>
        private DateTime _LastSend = DateTime.MinValue;
        private string _LastLine = "";
        public override void SendWhenNeeded(string line)
        {
            if (line != null)
            {
                // An unchanged line is resent at most about once a second, and only when this
                // method is called again. A null line neither sends nor resets the timer.
                if (_LastLine != line || DateTime.Now.Subtract(_LastSend).TotalSeconds >= 1.0)
                {
                    SendEncapsulated(line);
                    _LastSend = DateTime.Now;
                    _LastLine = line;
                }
            }
        }

        #endregion

        public override string GetString(string line)
        {
            // Casting the nulls to int? picks the overload that right-aligns the free text in the
            // time field and leaves bib and rank blank.
            return DaldemexGazDlineLine.GetString(null, (int?)null, (int?)null, line);
        }

        public override string GetString(int? rank, int? bib, Time time, Precision precision)
        {
            return DaldemexGazDlineLine.GetString(null, rank, bib, time, precision);
        }

        public override string GetSpeedString(float? speed, int decimals, string decimalSeparator)
        {
            // The decimalSeparator argument is not used; the seconds layout supplies its own
            // point.
            return DaldemexGazDlineLine.GetSecondsString(speed, decimals);
        }
    }
}
