using evdaro.Settings;
using evdaro.Wpf.Application;
using System.Windows.Controls;

namespace evdaro.Wpf.Extensions;

/// <summary>
/// Provides extensions for <see cref="Settings"/> class
/// </summary>
public static class SettingsExtensions
{
    /// <summary>
    /// Provides the filename in the first command-line argument
    /// </summary>
    /// <typeparam name="T">The type of the settings class</typeparam>
    public static Task<JsonSettingsProvider<T>> LoadAsync<T>(this JsonSettingsProvider<T> settingsProvider, 
        ApplicationHelper helper) where T:new()
    {
        //take the settings filename from the first command line argument
        var settingsFilename = helper.DefaultSettingsFilename;               
        // Index 0 is the executable path, so the first user argument is args[1].
        var args = System.Environment.GetCommandLineArgs();
        // Only a first argument ending in ".json" (case-insensitive) overrides the default file;
        // anything else is ignored.
        if (args.Length >= 2 && args[1].EndsWith(".json", StringComparison.CurrentCultureIgnoreCase))
        {
            settingsFilename = args[1];
        }
        return settingsProvider.LoadAsync(settingsFilename);        

    }
    /// <summary>
    /// Shows a settings window where the user is able to change
    /// the settings
    /// </summary>
    /// <param name="settings">The associated settings object</param>
    /// <param name="title">The title of the settings window.
    /// Can be null to use the default title</param>
    /// <param name="saveAfterClosing">Whether to save the settings after
    /// closing or not.</param>
    /// <typeparam name="T">The type of the settings object.</typeparam>
    /// <returns>A task that can be awaited</returns>
    public static async Task ShowWindowAsync<T>(this JsonSettingsProvider<T> settings, 
        string? title = null, bool saveAfterClosing = true) where T : ISettings, new()
    {
        title ??= Wpf.Localization.Strings.Settings;
        // Blocks until the dialog closes. Settings are saved even if the user cancels, whenever
        // saveAfterClosing is true.
        ObjectExtensions.GetSettingsWindow(settings.Value!, title, null)
        .ShowDialog();
        
        if (saveAfterClosing)
        {
            await settings.SerializeAsync();
        }
    }
}
