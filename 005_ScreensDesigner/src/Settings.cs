namespace ScreensDesigner;

using System.Collections.Generic;

using evdaro.Settings;
using evdaro.Wpf.Settings;
using evdaro.Wpf.Themes;

/// <summary>
/// Settings for the application
/// </summary>
public class Settings : ISettingsWithConfig
{
    /// <summary>
    /// Window persistance settings
    /// </summary>
    WindowPersistanceSettings _WindowPosition = new();
    /// <summary>
    /// Stores the position of the main window and is passed to WindowPersistance when the window
    /// loads.
    /// </summary>
    public WindowPersistanceSettings WindowPosition
    {
        get => _WindowPosition;
        set => _WindowPosition = value;
    }

    /// <summary>
    /// Window persistance settings for the design Window
    /// </summary>
    WindowPersistanceSettings _DesignerWindowPosition = new();
    /// <summary>
    /// Kept apart from WindowPosition, and every DesignWindow receives this same instance.
    /// </summary>
    public WindowPersistanceSettings DesignerWindowPosition
    {
        get => _DesignerWindowPosition;
        set => _DesignerWindowPosition = value;
    }

    /// <summary>
    /// Last loaded config filename
    /// </summary>
    string? _LastLoadedConfigFilename;
    public string? LastLoadedConfigFilename
    {
        get => _LastLoadedConfigFilename;
        set => _LastLoadedConfigFilename = value;
    }

    /// <summary>
    /// Last loaded config filenames
    /// </summary>
    List<string> _LastLoadedConfigFilenames = [];
    /// <summary>
    /// Initialized to an empty list so that reading it never returns null unless a null value is
    /// assigned.
    /// </summary>
    public List<string> LastLoadedConfigFilenames
    {
        get => _LastLoadedConfigFilenames;
        set => _LastLoadedConfigFilenames = value;
    }

    /// <summary>
    /// Theme settings
    /// </summary>
    ThemeSettings _Theme = new();
    public ThemeSettings Theme
    {
        get => _Theme;
        set => _Theme = value;
    }

    /// <summary>
    /// Locale
    /// </summary>
    string? _Locale;
    /// <summary>
    /// Null is allowed here and is passed unchanged to SetLanguage at startup.
    /// </summary>
    public string? Locale
    {
        get => _Locale;
        set => _Locale = value;
    }
}
