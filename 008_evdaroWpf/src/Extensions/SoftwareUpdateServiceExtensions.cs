/*
 * Applies the shared theme to a window and copies another window's icon onto it.
 */
using System.Windows;

namespace evdaro.Wpf.Extensions;

public static class SoftwareUpdateServiceExtensions
{
    public static void SetTheme(this Window updateWindow, Window mainWindow)
    {
        updateWindow.SetTheme();
        updateWindow.Icon = mainWindow.Icon;
    }
}
