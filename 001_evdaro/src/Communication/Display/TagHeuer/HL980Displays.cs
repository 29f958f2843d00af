/*
 * Drives an HL980 display over a serial line. Hl980DisplaySettings sets the serial framing and the
 * module layout. HL980Displays turns text, running times and speeds into framed lines through
 * Hl980Line, and resends a line only when it has changed or a second has passed.
 */
using System;
using System.Linq;
using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Communication.Display.TagHeuer
{
    [System.Serializable]
    public class Hl980DisplaySettings : DisplaySettings
    {
        public int ModulesHorizontal { get; set; } = 3;
        public int ModulesVertical { get; set; } = 1;

        public Hl980Intensity Intensity { get; set; } = Hl980Intensity.Bright;

        public int BigRows => ModulesVertical;

        /// <summary>
        /// Each three horizontal modules give eight large columns. For example, 3 modules give 8
        /// and 6 give 16, while 4 give (int)10.67 = 10 because the fraction is cut off.
        /// </summary>
        public int BigColumns => (int) (ModulesHorizontal / 3f * 8);

        public int SmallColumns => BigColumns * 2;

        public Hl980DisplaySettings()
        {
            Layer = Layer.Serial;
            Serialization = Serialization.Lines;
            // These begin and end bytes are the same as the start and end characters Hl980Line
            // adds around an encapsulated line.
            LineBegin = new byte[] {0x02}.ToList();
            LineEnd = new byte[] {0x0A}.ToList();
        }
    }

    public class HL980Displays : Display
    {
        private string _lastLine;
        private DateTime _lastSend;
        private readonly Hl980DisplaySettings _settings;
        /// <summary>
        /// Hides the base Settings so callers get the HL980 type without a cast; both refer to the
        /// same object.
        /// </summary>
        public new Hl980DisplaySettings Settings => _settings;

        public override Precision RunningTimePrecision => Precision.Tenths;

        public HL980Displays(Hl980DisplaySettings settings) : base(settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Unlike GetString, this lets the caller choose the line number.
        /// </summary>
        public string GetLine(int lineNumber, string line)
        {
            var t = new Hl980Line(Settings, lineNumber, line);
            return t.GetEncapsuledLine();
        }

        public override string GetString(string line)
        {
            var t = new Hl980Line(Settings, 1, line);
            return t.GetEncapsuledLine();
        }

        public override string GetString(int? rank, int? bib, Time time, Precision precision)
        {
            var t = new Hl980Line(Settings, 1, time.ToRuntimeString(precision));
            return t.GetEncapsuledLine();
        }

        public override void SendWhenNeeded(string line)
        {
            // A null line is dropped without touching the resend timer. On the first call,
            // _lastSend is DateTime.MinValue, so any line is sent.
            if (line == null) return;
            // A changed line is sent at once; an unchanged one is sent again at most about once
            // per second.
            if (_lastLine != line || DateTime.Now.Subtract(_lastSend).TotalSeconds >= 1)
            {
                SendPlain(line);
                _lastSend = DateTime.Now;
                _lastLine = line;
            }
        }

        public override string GetSpeedString(float? speed, int decimals, string decimalSeparator)
        {
            // No speed gives an empty line. decimalSeparator is not used, so the separator comes
            // from the current culture's formatting.
            var t = new Hl980Line(Settings, 1, speed?.ToString(StringExtensions.GetFormatString(0, decimals)));
            return t.GetEncapsuledLine();
        }
    }
}
