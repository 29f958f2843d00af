/*
 * Lists the text alignments, including alignment on the decimal point.
 */
namespace Screens.Controls;

public enum TextAlignments
{
    Left,
    Right,
    Center,
    DecimalPoint,
}
