/*
 * Builds single-line frames for a Microgate alphanumeric board through MicroTabAlphaLine and
 * throttles how often they are sent. Text, running times and speeds all go to row 1, column 1;
 * only GetLine takes another position. GetEncapsuledLine then adds the framing and the checksum.
 */
using evdaro.Extensions;

namespace evdaro.Communication.Display.Microgate;

public class MicroTabAlphaDisplay : Display
{
    private readonly MicroTabAlphaDisplaySettings settings;
    public MicroTabAlphaDisplaySettings Settings => this.settings;
    private string _lastText;
    private DateTime _lastDate;

    public override Competition.Precision RunningTimePrecision => Competition.Precision.Tenths;

    public MicroTabAlphaDisplay(MicroTabAlphaDisplaySettings settings):base(settings)
    {
        this.settings = settings;
    }

    public string GetLine(int row, int col, string line)
    {
        var @string = MicroTabAlphaLine.CreateString(this.Settings, row, col, line);
        
        return @string.GetEncapsuledLine();
    }

    public override string GetString(string line)
    {
        return MicroTabAlphaLine.CreateString(this.Settings, 1, 1, line).GetEncapsuledLine();
    }
    
    public override string GetString(int? rank, int? bib, Competition.Time time, Competition.Precision precision)
    {
        return MicroTabAlphaLine.CreateString(this.Settings, 1, 1, time.ToRuntimeString(precision)).GetEncapsuledLine();
    }


    /// <summary>
    /// Null is ignored. A line is sent when it differs from the last one sent or when at least one
    /// second has passed, so a frequently repeated call resends unchanged content about once a
    /// second.
    /// </summary>
    public override void SendWhenNeeded(string line)
    {
        if (line == null) return;
        if (_lastText != line || DateTime.Now.Subtract(_lastDate).TotalSeconds >= 1)
        {
            this.SendPlain(line);
            _lastDate = DateTime.Now;
            _lastText = line;
        }
    }

    public override string GetSpeedString(float? speed, int decimals, string decimalSeparator)
    {
        // A null speed sends an empty text after the two column digits.
        return MicroTabAlphaLine.CreateString(this.Settings, 1, 1, speed?.ToString(StringExtensions.GetFormatString(0, decimals, ".")) ?? "").GetEncapsuledLine();
    }
}
