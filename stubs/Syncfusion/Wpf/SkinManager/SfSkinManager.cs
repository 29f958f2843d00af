// Stand-in for Syncfusion's skin manager (a theme engine, not rebuilt): keeps the registered theme settings and the application theme.
namespace Syncfusion.SfSkinManager;

public static class SfSkinManager
{
    private static readonly Dictionary<string, IThemeSetting> _themeSettings = new();

    public static bool ApplyThemeAsDefaultStyle { get; set; }

    public static Theme? ApplicationTheme { get; set; }

    public static void RegisterThemeSettings(string themeName, IThemeSetting themeSetting)
    {
        _themeSettings[themeName] = themeSetting;
    }

}
