namespace ScreensDesigner;

using evdaro.Settings;

/// <summary>
/// Settings for the App
/// </summary>
public class Config : IConfig
{
    /// <summary>
    /// Name of the Config
    /// </summary>
    string? _Name;
    public string? Name
    {
        get => _Name;
        set => _Name = value;
    }

    /// <summary>
    /// Default width of the layout
    /// </summary>
    int _DefaultLayoutWidth = 240;

    /// <summary>
    /// Replaced by the width of each newly created layout, so 240 is only the starting value.
    /// </summary>
    public int DefaultLayoutWidth
    {
        get => _DefaultLayoutWidth;
        set => _DefaultLayoutWidth = value;
    }

    /// <summary>
    /// Default height of the layout
    /// </summary>
    int _DefaultLayoutHeight = 80;
    /// <summary>
    /// Replaced together with the width when a new layout is created; 80 is only the starting
    /// value.
    /// </summary>
    public int DefaultLayouHeight
    {
        get => _DefaultLayoutHeight;
        set => _DefaultLayoutHeight = value;
    }
}
