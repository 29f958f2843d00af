namespace evdaro.Communication.Display.Mled;

/// <summary>
/// Numeric values are kept fixed because modes may be sent as these numbers.
/// </summary>
public enum MledMode
{
    Clear = 0,
    Clock = 1,
    Text = 2,
    Custom = 3,
    Test = 4,
}

/// <summary>
/// Color codes run from 0 to 10; keep existing numbers stable when adding colors.
/// </summary>
public enum MledColor
{
    Black = 0,
    Red = 1,
    Green = 2,
    Blue = 3,
    Yellow = 4,
    Magenta = 5,
    Cyan = 6,
    White = 7,
    Orange = 8,
    DeepPink = 9,
    LightBlue = 10
}

public enum MledBrightness
{
    Dark = 1,
    Medium = 2,
    Bright = 3,
}

public interface IFdsSettings
{
    MledBrightness Brightness { get; set; }

    /// <summary>
    /// Null means no default color is set.
    /// </summary>
    MledColor? DefaultColor { get; set; }

    /// <summary>
    /// {STX}{BSEL}{BLOC}{ROW2}{ROW1}{COL2}{COL1}{COLOR}{MODE}{TYPE}{LID}{BRC}{ETX}
    /// <br/>{02}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{00}<br/>{03}
    /// </summary>
    List<byte> LineBegin { get; set; }

    /// <summary>
    /// Bytes appended after a line, paired with LineBegin.
    /// </summary>
    List<byte> LineEnd { get; set; }
}
