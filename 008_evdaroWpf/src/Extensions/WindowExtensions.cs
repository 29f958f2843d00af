using System.Windows;
using evdaro.Wpf.Themes;

namespace evdaro.Wpf.Extensions;

public static class WindowExtensions
{
    /// <summary>
    /// Gives the window the application's current theme.
    /// </summary>
    public static void SetTheme(this Window window)
    {
        ThemeHelper.SetTheme(window);
    }
}
