using evdaro.Extensions;

namespace evdaro.Communication.Display.Mled;

public class FdsMledDisplay : Display
{
    private readonly FdsMledDisplaySettings settings;
    public FdsMledDisplaySettings Settings => this.settings;
    private string _lastText;
    private DateTime _lastDate;

    public override Competition.Precision RunningTimePrecision => Competition.Precision.Tenths;

    public FdsMledDisplay(FdsMledDisplaySettings settings) : base(settings)
    {
        this.settings = settings;
    }

    /// <summary>
    /// Accepts any line number, which the instance encoding writes in decimal.
    /// </summary>
    public string GetLine(int lineNumber, string line)
    {
        FdsMledLine mledLine = new FdsMledLine(this.Settings, lineNumber, line);

        return mledLine.GetEncapsuledLine();
    }

    public override string GetString(string line)
    {
        // GetEncapsuledLine prepends the settings' brightness and, when one is set, the default
        // color tag.
        FdsMledLine mledLine = new FdsMledLine(this.Settings, 1, line);

        return mledLine.GetEncapsuledLine();
    }

    public override string GetString(int? rank, int? bib, Competition.Time time,
        Competition.Precision precision)
    {
        FdsMledLine mledLine = new FdsMledLine(this.Settings, 1, time.ToRuntimeString(precision));

        return mledLine.GetEncapsuledLine();
    }


    /// <summary>
    /// Null is ignored. A frame goes out when it changed or when a second has passed since the
    /// previous send.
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
        // A null speed leaves Text null, which the frame interpolates as empty.
        FdsMledLine mledLine = new FdsMledLine(this.Settings, 1, speed?.ToString(StringExtensions.GetFormatString(0, decimals, ".")));

        return mledLine.GetEncapsuledLine();
    }
}
