/*
 * Holds two JSON providers: settings of type TSettings and a separately stored config of type
 * TConfig, whose filename the settings remember in LastLoadedConfigFilename. The constructor loads
 * the settings first, because GetConfig is given the loaded settings value, and then keeps the
 * remembered filename in step through the config provider's SettingsLoaded event. Three prompt
 * methods switch to or copy the config file through WPF file dialogs. Close persists both
 * providers.
 */
using evdaro.Settings;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;

namespace evdaro.Wpf.Application;

public class ApplicationHelper<TSettings, TConfig> : ApplicationHelper
    where TSettings : ISettingsWithConfig, new()
    where TConfig : IConfig, new()
{
    private readonly JsonSettingsProvider<TSettings> _settings;
    private readonly JsonSettingsProvider<TConfig> _config;

    /// <summary>
    /// The current settings provider
    /// </summary>
    public JsonSettingsProvider<TSettings> Settings => _settings;

    /// <summary>
    /// The configuration provider
    /// </summary>
    public JsonSettingsProvider<TConfig> Config => _config;

    public ApplicationHelper(string applicationName, string applicationId, string[] commandLineArguments, List<JsonConverter> settingsConverters = null, List<JsonConverter> configConverters = null, System.Action<string> settingsPreJsonFix = null, System.Action<string> configPreJsonFix = null)
        : base(applicationName, applicationId, commandLineArguments)
    {
        // Must run before GetConfig, which receives Settings.Value.
        _settings = this.GetSettings<TSettings>(commandLineArguments, converters: settingsConverters, preJsonFix: settingsPreJsonFix);

        _config = this.GetConfig<TConfig>(this.Settings.Value, commandLineArguments, converters: configConverters, preJsonFix: configPreJsonFix);

        // Records the config just opened; later loads are tracked by Config_SettingsLoaded.
        Settings.Value.LastLoadedConfigFilename = Config.Filename;
        Config.SettingsLoaded += Config_SettingsLoaded;
    }

    /// <summary>
    /// Runs on each config load and copies the filename the provider reports into the settings.
    /// </summary>
    private void Config_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
    {
        Settings.Value.LastLoadedConfigFilename = e.Filename;
    }

    /// <summary>
    /// Saves all settings and the config before closing the app.
    /// </summary>
    public virtual void Close()
    {
        // Settings are saved first, then the config, each to its own file.
        Settings.Serialize();
        Config.Serialize();
    }

    /// <summary>
    /// Prompts the user to select a filename for the current config and serializes the current one to that filename
    /// </summary>
    /// <returns>true if a config has been saved</returns>
    public bool PromptForNewConfig()
    {
        SaveFileDialog dlg = new()
        {
            DefaultExt = ConfigExtension,
            Filter = $"Configs|*{ConfigExtension}",
            InitialDirectory = Path.GetDirectoryName(Config.Filename),
            FileName = Config.Filename,
        };
        // If the current config's folder is missing, clearing InitialDirectory lets the dialog
        // fall back to its own default folder.
        if (!Directory.Exists(dlg.InitialDirectory))
        {
            dlg.InitialDirectory = null;
        }

        var result = dlg.ShowDialog();
        // ShowDialog returns bool?, so both null and false count as a cancel.
        if (result != true)
        {
            return false;
        }

        // A new config needs a path that isn't the current file (compared case-insensitively) and
        // doesn't exist yet. Otherwise the method returns false without saving anything.
        if (dlg.FileName.Equals(Config.Filename, System.StringComparison.CurrentCultureIgnoreCase) || File.Exists(dlg.FileName))
        {
            return false;
        }

        // Saves the outgoing config to its current file before switching, so its edits are kept.
        Config.Serialize();
        // The previous value is kept so that OnSettingsSerialized can receive both the old and the
        // new value after Load reads the chosen path.
        var oldConfig = Config.Value;
        Config.Load(dlg.FileName);
        Settings.Value.LastLoadedConfigFilename = dlg.FileName;
        Config.OnSettingsSerialized(oldConfig, Config.Value);
        return true;
    }

    /// <summary>
    /// Displays a dialog to allow the user to select a config
    /// </summary>
    /// <returns></returns>
    public bool PromptForLoadConfig()
    {
        OpenFileDialog dlg = new()
        {
            DefaultExt = ConfigExtension,
            Filter = $"Configs|*{ConfigExtension}",
            InitialDirectory = Path.GetDirectoryName(Config.Filename),
            FileName = Config.Filename,
        };
        if (!Directory.Exists(dlg.InitialDirectory))
        {
            dlg.InitialDirectory = null;
        }

        var result = dlg.ShowDialog();
        if (result != true)
        {
            return false;
        }

        // Unlike PromptForNewConfig, an existing file is accepted here. Only reselecting the
        // current config is refused.
        if (dlg.FileName.Equals(Config.Filename, System.StringComparison.CurrentCultureIgnoreCase))
        {
            return false;
        }

        Config.Serialize();
        var oldConfig = Config.Value;
        Config.Load(dlg.FileName);
        Settings.Value.LastLoadedConfigFilename = dlg.FileName;
        Config.OnSettingsSerialized(oldConfig, Config.Value);
        return true;
    }

    /// <summary>
    /// Prompts for save as
    /// </summary>
    public bool PromptForSaveConfigAs()
    {
        SaveFileDialog dlg = new()
        {
            DefaultExt = ConfigExtension,
            Filter = $"Configs|*{ConfigExtension}",
            InitialDirectory = Path.GetDirectoryName(Config.Filename),
            FileName = Config.Filename,
        };
        if (!Directory.Exists(dlg.InitialDirectory))
        {
            dlg.InitialDirectory = null;
        }

        var result = dlg.ShowDialog();
        if (result != true)
        {
            return false;
        }

        // Writes the current value to the chosen path and then loads from that path, so the
        // provider's Filename moves to the copy. No OnSettingsSerialized call is made in this
        // path.
        Config.Serialize(dlg.FileName);
        Config.Load(dlg.FileName);
        Settings.Value.LastLoadedConfigFilename = dlg.FileName;
        return true;
    }
}
