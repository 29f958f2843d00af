namespace evdaro.Communication.Display.TagHeuer;

/// <summary>
/// Same 1 to 3 scale as MledBrightness; there is no zero.
/// </summary>
public enum Hl980Intensity
{
    Dark = 1,
    Medium = 2,
    Bright = 3
}
