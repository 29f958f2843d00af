namespace evdaro.Extensions;

/// <summary>
/// Implicit values 0 to 2, separate from MicroTabGraphAlignments.
/// </summary>
public enum TextAlignment
{
    Left,

    Center,

    Right
}
