// Stand-in for Syncfusion's skin manager (a theme engine, not rebuilt): keeps the application theme; registered settings are not used.
namespace Syncfusion.SfSkinManager;

public static class SfSkinManager
{
    public static bool ApplyThemeAsDefaultStyle { get; set; }

    public static Theme? ApplicationTheme { get; set; }

    public static void RegisterThemeSettings(string themeName, IThemeSetting themeSetting)
    {
    }
}
