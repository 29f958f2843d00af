/*
 * Adds one JSON settings provider of type TSettings to the base helper. The constructor loads it
 * through GetSettingsOnly, passing the command-line arguments, any extra JSON converters and an
 * optional callback that runs on the raw JSON text before parsing. Close writes the settings back.
 */
using evdaro.Settings;
using Microsoft.Win32;
using System.Collections.Generic;

namespace evdaro.Wpf.Application;

public class ApplicationHelper<TSettings> : ApplicationHelper
    where TSettings : ISettings, new()
{
    private readonly JsonSettingsProvider<TSettings> _settings;

    /// <summary>
    /// The current settings provider
    /// </summary>
    public JsonSettingsProvider<TSettings> Settings => _settings;

    public ApplicationHelper(string applicationName, string applicationId, string[] commandLineArguments, List<System.Text.Json.Serialization.JsonConverter> settingsConverters = null, System.Action<string> settingsPreJsonFix = null) : base(applicationName, applicationId, commandLineArguments)
    {
        _settings = this.GetSettingsOnly<TSettings>(commandLineArguments, converters: settingsConverters, preJsonFix: settingsPreJsonFix);
    }

    /// <summary>
    /// Saves all settings before closing the app.
    /// </summary>
    public virtual void Close()
    {
        // Nothing else in this class persists the settings, so an override of Close needs to call
        // this to keep changes.
        Settings.Serialize();
    }
}
