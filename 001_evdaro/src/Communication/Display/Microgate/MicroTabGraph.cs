namespace evdaro.Communication.Display.Microgate;

/// <summary>
/// Alignment values are 0, 64 and 128, apparently bit flags rather than a sequence.
/// </summary>
public enum MicroTabGraphAlignments
{
    Left = 0,
    Center = 64,
    Right = 128
}

public enum MicroTabGraphFonts
{
    Default = 0,
    SmallNonProportional = 1,
    MediumVariable = 2,
    LargeVariable = 3,
    /// <summary>
    /// There is no font numbered 4 to 6.
    /// </summary>
    RegularVariable = 7
}
