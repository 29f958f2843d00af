// Stand-in for the SoftwareUpdate update service: its update server can't be had, so every check finds no newer version.
using System;
using System.Windows;

namespace SoftwareUpdate;

/// <summary>
/// Which application's updates the service looks for.
/// </summary>
public class SoftwareUpdateServiceSettings
{
    private SoftwareUpdateServiceSettings(string serviceName)
    {
        ServiceName = serviceName;
    }

    public string ServiceName { get; }

    public static SoftwareUpdateServiceSettings ForEvdaroAppService(string serviceName) => new(serviceName);
}

/// <summary>
/// Checks for a newer version. The result is true only when an update is being installed and the
/// caller should close; with no update server there is never a newer version, no dialog is shown
/// and the result is false.
/// </summary>
public class SoftwareUpdateService
{
    public SoftwareUpdateService(SoftwareUpdateServiceSettings settings)
    {
        Settings = settings;
    }

    public SoftwareUpdateServiceSettings Settings { get; }

    public bool? AutomaticallyCheckForUpdatesAndShowDialog(Action<Window> prepareWindow, bool option = false) => false;

    public bool? CheckForUpdatesAndShowDialog(Action<Window> prepareWindow, bool option = false) => false;
}
