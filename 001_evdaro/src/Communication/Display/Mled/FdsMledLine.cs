/*
 * Encodes FDS MLED lines and the inline caret tags for colors and signals, and parses tagged text
 * back into parts. A frame is STX, line number, brightness digit, text and then LF, with tags
 * embedded in the text.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace evdaro.Communication.Display.Mled;

public class FdsMledLine
{
    /// <summary>
    /// Each match holds at most one tag and may be empty, so every character that is not a tag gives a zero-length
    /// match at its index; GetPartsFromText relies on this to collect text one character at a time.
    /// </summary>
    private static Regex regex = new Regex(
        @"(?:(?<endcolor>\^ce\^)|(?<startcolor>\^cs (?<color>[0-9]{1,2})\^)|(?<fillcolor>\^fi (?<color>[0-9]{1,2})\^)|(?<signal>\^t[f|b] (?<position>[0-9]{1,2}) (?<color>[0-9]{1,2})\^))?",
        RegexOptions.Compiled);
    /// <summary>
    /// STX and LF as single-character strings, matching the settings' line markers.
    /// </summary>
    private static string Stx = Encoding.ASCII.GetString(new byte[] { 0x02 });
    private static string Etx = Encoding.ASCII.GetString(new byte[] { 0x0A });

    private IFdsSettings mledDisplaySettings;
    


 
    public int LineNr { get; set; }
    public string Text { get; set; }

    public MledBrightness Brightness => mledDisplaySettings.Brightness;

    public FdsMledLine(IFdsSettings mledDisplaySettings)
    {
        this.mledDisplaySettings = mledDisplaySettings;
    }

    public FdsMledLine(IFdsSettings mledDisplaySettings, int lineNr, string text)
    {
        this.mledDisplaySettings = mledDisplaySettings;
        this.LineNr = lineNr;
        this.Text = text;
    }

    public static string GetEncapsuledLine(int lineNr, MledBrightness brightness, string text)
    {
      
        var lineNumber = lineNr <= 9 ? $"{lineNr}" : ((char)('A' + (lineNr - 10))).ToString();
        return $"{Stx}{lineNumber}{(int)brightness}{text}{Etx}";
    }
    
    public string GetEncapsuledLine()
    {
        // Unlike the static overload, this writes LineNr in decimal. When DefaultColor is set, a
        // start-color tag for it comes before the text.
        return $"{Stx}{this.LineNr}{(int)this.mledDisplaySettings.Brightness}{StartColor(this.mledDisplaySettings.DefaultColor)}{Text}{Etx}";
    }

    public string GetPlainLine()
    {
        return $"{LineNr}{(int)this.mledDisplaySettings.Brightness}{Text}";
    }

    public string GetInformationLine()
    {
        return $"{Text} @ Line {LineNr} ({this.mledDisplaySettings.Brightness})";
    }

    public static string StartColor(MledColor? color)
    {
        // No color gives an empty string, so no tag is added.
        if (!color.HasValue) return "";
        return $"^cs {(int)color.Value}^";
    }

    public static string ShowSignal(int position, MledColor color, bool filled = true)
    {
       // Color 3 at position 4, filled, gives ^tf 4 3^; unfilled uses tb instead.
       return $"^t{(filled? "f" : "b")} {position} {(int)color}^";
    }

    public static string EndColor()
    {
       return "^ce^";
    }

    public static string FillColor(MledColor color)
    {
        return $"^fi {(int)color}^";
    }

    /// <summary>
    /// Walks the matches in order. Tags update the running start or fill color and close the
    /// current text part. Each zero-length match inside the text appends that one character to the
    /// open text part, creating one with the current colors if none is open. For example, ^cs
    /// 2^AB^ce^C gives start color 2, text AB in color 2, an end color, then text C still in color
    /// 2, because an end tag does not clear the tracked color.
    /// </summary>
    public static IEnumerable<MledLinePart> GetPartsFromText(string text)
    {
        var parts = new List<MledLinePart>();
        var matches = regex.Matches(text);

        MledLineStartColorPart? currentStartColorPart = null ;
        MledLineFillColorPart?  currentFillColorPart = null ;
        MledLineTextPart? currentTextPart = null ;
        foreach (Match match in matches)
        {
            if (match.Length > 0)
            {
                if (currentTextPart != null)
                {
                    // Any tag closes the text run, including signal tags that add no part, so
                    // later characters start a new part.
                    currentTextPart = null;
                }
                if (match.Value.Contains("^cs"))
                {
                    if (match.Groups.TryGetValue("color", out var matchGroup) &&
                        int.TryParse(matchGroup.Value, out int colorNr))
                    {
                        var part = new MledLineStartColorPart() {Color = (MledColor)colorNr};
                        parts.Add(part);
                        currentStartColorPart = part;
                    }
                }
                else if (match.Value.Contains("^ce"))
                {
                    parts.Add(new MledLineEndColorPart());
                }
                else if (match.Value.Contains("^fi"))
                {
                    if (match.Groups.TryGetValue("color", out var matchGroup) &&
                        int.TryParse(matchGroup.Value, out int colorNr))
                    {
                        var part = new MledLineFillColorPart() {Color = (MledColor)colorNr};
                        parts.Add(part);
                        currentFillColorPart = part;
                    }
                }
            }
            else
            {
                // The final empty match sits at text.Length and has no character under it, so it
                // is skipped.
                if (text.Length > match.Index)
                {
                    if (currentTextPart == null)
                    {
                        currentTextPart = new MledLineTextPart();
                        // Colors are captured when the part is created; tags after it apply only
                        // to later parts.
                        currentTextPart.Color = currentStartColorPart?.Color;
                        currentTextPart.BackgroundColor = currentFillColorPart?.Color;
                        parts.Add(currentTextPart);
                    }
                    
                    currentTextPart.Text += text.Substring(match.Index, 1);
                }
            }
        }

        return parts;
    }
}

/// <summary>
/// Common base for parsed pieces, which are told apart by their concrete type.
/// </summary>
public abstract class MledLinePart
{
}

public class MledLineFillColorPart : MledLinePart
{
    public MledColor Color { get; set; }
}

public class MledLineStartColorPart : MledLinePart
{
    public MledColor Color { get; set;}

}

public class MledLineEndColorPart : MledLinePart
{
    public MledColor Color { get; set; }
}

public class MledLineTextPart : MledLinePart
{
    public MledColor? Color { get; set; }
    public string Text { get; set; } = "";
    public MledColor? BackgroundColor { get; set; }
}
