/*
 * Formats ranked times and speeds for the GAZ board through the DaldemexGazDlineLine helpers. It
 * sends a line only when the line has changed or a second has passed since the last send.
 */
using evdaro.Competition;
using System.Text;

namespace evdaro.Communication.Display.Daldemex
{
    /// <summary>
    /// DALDEMEX GAZ board: uses the same line layout as the D-line display, but free text is not
    /// supported.
    /// </summary>
    public class DaldemexGazDisplay : Display
    {
        #region Props
        private DaldemexGazDisplaySettings _Settings;
        public DaldemexGazDisplaySettings Settings { get { return _Settings; } set { _Settings = value; } }

        public override Precision RunningTimePrecision
        {
            get { return Precision.Tenths; }
        }
        #endregion

        #region Construct

        public DaldemexGazDisplay(DaldemexGazDisplaySettings settings)
            : base(settings, null)
        {
            this.Settings = settings;
        }
        #endregion

        #region Send

        /// <summary>
        /// The first call always sends, because the time since DateTime.MinValue is far above one
        /// second.
        /// </summary>
        private DateTime _LastSend = DateTime.MinValue;
        private string _LastLine = "";
        public override void SendWhenNeeded(string line)
        {
            // Null lines are ignored, so they neither send anything nor reset the one-second
            // timer.
            if (line != null)
            {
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
            // The text is discarded and an empty string is returned.
            return "";
        }

        public override string GetString(int? rank, int? bib, Time time, Precision precision)
        {
            return DaldemexGazDlineLine.GetString(null, rank, bib, time, precision);
        }

        public override string GetSpeedString(float? speed, int decimals, string decimalSeparator)
        {
            // Speed uses the same seconds layout as the other Daldemex boards and ignores
            // decimalSeparator.
            return DaldemexGazDlineLine.GetSecondsString(speed, decimals);
        }
    }
}
