using System.Globalization;

namespace Screens.Controls.Extensions;

/// <summary>
/// The text rules of the text elements that need no measuring: casing, the shortened first name
/// and where a text starts in its box.
/// </summary>
public static class TextExtensions
{
    public static string ApplyCasing(this string text, Casings casing)
    {
        return casing switch
        {
            Casings.Uppercase => text.ToUpper(CultureInfo.CurrentCulture),
            Casings.Lowercase => text.ToLower(CultureInfo.CurrentCulture),
            _ => text
        };
    }

    /// <summary>
    /// Cuts the first word to its initial: "John Smith" gives "J. Smith". A single word stays as
    /// it is.
    /// </summary>
    public static string TrimFirstname(this string text)
    {
        var trimmed = text.Trim();
        var space = trimmed.IndexOf(' ');
        if (space <= 0)
            return text;
        return trimmed[0] + ". " + trimmed.Substring(space + 1).TrimStart();
    }

    /// <summary>
    /// Position of the last decimal separator ('.' or ','); the text's length when it has none, so
    /// the whole text counts as the part before the point.
    /// </summary>
    public static int DecimalPointIndex(this string text)
    {
        var index = text.LastIndexOfAny(['.', ',']);
        return index < 0 ? text.Length : index;
    }

    /// <summary>
    /// Left edge of the text in a box of boxWidth. DecimalPoint puts the decimal separator at the
    /// box's centre, so values shown one below the other line up at their points.
    /// </summary>
    public static double GetTextOffset(this TextAlignments alignment, double boxWidth, double textWidth, double widthBeforeDecimalPoint)
    {
        return alignment switch
        {
            TextAlignments.Right => boxWidth - textWidth,
            TextAlignments.Center => (boxWidth - textWidth) / 2,
            TextAlignments.DecimalPoint => boxWidth / 2 - widthBeforeDecimalPoint,
            _ => 0
        };
    }
}
