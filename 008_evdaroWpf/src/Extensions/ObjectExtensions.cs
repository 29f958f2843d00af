using System.Windows;
using evdaro.Wpf.Windows;
namespace evdaro.Wpf.Extensions;

/// <summary>
/// Provides extensions for all types of objects
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Returns a settings window instance
    /// </summary>
    /// <param name="obj">The object to see in the window</param>
    /// <param name="title">The title of the settings window</param>
    /// <param name="parentWindow">
    /// The parent window to be used
    /// or if it's not provided .<see cref="System.Windows.Application.MainWindow"/>
    /// </param>
    /// <returns>The settings window instance associated with the object</returns>
    public static Window GetSettingsWindow(this object obj, string? title = null, 
        Window? parentWindow = null)
    {
        // The window gets a theme but is not shown; the caller picks Show or ShowDialog.
        var window = new SettingsWindow(obj, null!)
        {
            Title = title ?? Wpf.Localization.Strings.Settings,
            Owner = parentWindow ?? System.Windows.Application.Current.MainWindow
        };
        window.SetTheme();
        return window;
    }


    /// <summary>
    /// Shows a settings window for the current object
    /// </summary>
    /// <param name="obj">The object to see in the window</param>
    /// <param name="title">The title of the settings window</param>
    /// <param name="modal">Whether the window should be modal or not
    /// or in other words <see cref="Window.Show"/> or 
    /// <see cref="Window.ShowDialog"/></param>
    public static void ShowSettingsWindow(this object obj, string? title = null, 
        bool modal = true,
        Window? parentWindow = null)
    {
        // When modal, this returns only after the user closes the window.
        var window = GetSettingsWindow(obj, title, parentWindow);
        if (modal)
        {
            window.ShowDialog();
            return;
        }
        window.Show();
    }
}
