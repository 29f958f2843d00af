namespace evdaro.Settings;

/// <summary>
/// Marks a class as an application's settings, as loaded and saved by the settings providers.
/// </summary>
public interface ISettings
{
}
