// Stand-in for the SoftwareUpdate service: its update server can't be had, so every check finds no newer version.
using System.Windows;

namespace SoftwareUpdate;

public class SoftwareUpdateServiceSettings
{
    public static SoftwareUpdateServiceSettings ForEvdaroAppService(string servicePrefix)
    {
        return new SoftwareUpdateServiceSettings();
    }
}

public class SoftwareUpdateService
{
    public SoftwareUpdateService(SoftwareUpdateServiceSettings settings)
    {
    }

    /// <summary>
    /// True asks the caller to close for an update; with no newer version no dialog is shown and the answer is false.
    /// </summary>
    public bool? AutomaticallyCheckForUpdatesAndShowDialog(Action<Window> setTheme, bool includePrereleases = false)
    {
        return false;
    }

    public bool? CheckForUpdatesAndShowDialog(Action<Window> setTheme, bool includePrereleases = false)
    {
        return false;
    }
}
