/*
 * Renders text, running times and speeds as graphic-board frames through MicroTabGraphLine. Unless
 * GetLine supplies them, it uses the default font, left alignment and position 1,1. Frames are
 * only built here; SendWhenNeeded decides when an already built frame reaches the port.
 */
using evdaro.Extensions;

namespace evdaro.Communication.Display.Microgate;

public class MicroTabGraphDisplay : Display
{
    private readonly MicroTabGraphDisplaySettings settings;
    public MicroTabGraphDisplaySettings Settings => this.settings;
    private string _lastText;
    private DateTime _lastDate;

    public override Competition.Precision RunningTimePrecision => Competition.Precision.Tenths;

    public MicroTabGraphDisplay(MicroTabGraphDisplaySettings settings):base(settings)
    {
        this.settings = settings;
    }

    public string GetLine(int row, int col, MicroTabGraphFonts font, MicroTabGraphAlignments alignment, string line)
    {
        // The row argument becomes the line's X and the column its Y, following the constructor's
        // parameter order.
        var @string = new MicroTabGraphLine(this.Settings, row, col, line, font, alignment);
        
        return @string.GetEncapsuledLine();
    }

    public override string GetString(string line)
    {
        var @string = new MicroTabGraphLine(this.Settings, 1, 1, line, MicroTabGraphFonts.Default, MicroTabGraphAlignments.Left);
        
        return @string.GetEncapsuledLine();
    }
    
    public override string GetString(int? rank, int? bib, Competition.Time time, Competition.Precision precision)
    {
        var line = new MicroTabGraphLine(this.Settings, 1, 1,
            time.ToRuntimeString(precision), MicroTabGraphFonts.Default, MicroTabGraphAlignments.Left);
        
        return line.GetEncapsuledLine();
    }


    /// <summary>
    /// Null is ignored. A frame is sent when it differs from the previous one or when one second
    /// has passed since the last send, which repeats unchanged content roughly once per second.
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
        // A null speed renders as an empty text.
        var @string = new MicroTabGraphLine(this.Settings, 1, 1, speed?.ToString(StringExtensions.GetFormatString(0, decimals, ".")) ?? "", MicroTabGraphFonts.Default, MicroTabGraphAlignments.Left);
        
        return @string.GetEncapsuledLine();
    }
}
