/*
 * Lists the options for trimming or scaling text, or leaving it as it is.
 */
namespace Screens.Controls;

public enum Trimmings
{
    NoTrimming,
    TrimLastWord,
    Trim,
    Scale,
    TrimFirstname
}
