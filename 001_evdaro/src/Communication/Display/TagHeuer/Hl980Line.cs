/*
 * Formats one HL980 line from its number, the intensity setting as an integer and the text. It
 * offers three forms: framed for sending, unframed, and readable.
 */
using System.Text;

namespace evdaro.Communication.Display.TagHeuer;

public class Hl980Line
{
    private Hl980DisplaySettings _settings;
    public int LineNr { get;  set; }
    public string Text { get; set; }
    private string _startChar = Encoding.ASCII.GetString(new byte[] {0x02});
    private string _endChar = Encoding.ASCII.GetString(new byte[] {0x0a});

    public Hl980Intensity Intensity
    {
        // Read from the settings on each call, so a later change to the settings affects every
        // line formatted after it.
        get { return _settings.Intensity; }
    }

    public Hl980Line(Hl980DisplaySettings hl980DisplaySettings)
    {
        this._settings = hl980DisplaySettings;
    }

    public Hl980Line(Hl980DisplaySettings hl980DisplaySettings, int lineNr, string text)
    {
        this._settings = hl980DisplaySettings;
        LineNr = lineNr;
        Text = text;
    }

    public string GetEncapsuledLine()
    {
        var line = $"{_startChar}{LineNr}{((int)_settings.Intensity)}{Text}{_endChar}";
        return line;
    }

    public string GetPlainLine()
    {
        var line =$"{LineNr}{((int)_settings.Intensity)}{Text}";
        return line;
    }

    public string GetInformationLine()
    {
        // Shows the intensity by its enum name rather than its number.
        var line = $"{Text} @ Line {LineNr} ({_settings.Intensity})";
        return line;
    }
}
