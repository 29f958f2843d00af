using System.Text.Json.Serialization;
using evdaro.Collections;
using evdaro.Communication.Timing;
using evdaro.Wpf;

namespace evdaro.Settings;

/// <summary>
/// Settings that remember which config files were loaded last.
/// </summary>
public interface ISettingsWithConfig : ISettings
{
    List<string> LastLoadedConfigFilenames { get; set; }

    string LastLoadedConfigFilename { get; set; }
}

public interface IConfig
{
    string Name { get; set; }
}
