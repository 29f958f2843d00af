using System.Reflection;
using System.Runtime.CompilerServices;
using evdaro.Settings;
using evdaro.Wpf.Application;
using Xunit;

namespace Program.Tests.Wpf;

/// <summary>
/// The smallest settings type the helper accepts.
/// </summary>
public class AppSettings : ISettingsWithConfig
{
    public List<string> LastLoadedConfigFilenames { get; set; } = new();
    public string LastLoadedConfigFilename { get; set; }
    public int Number { get; set; }
}

/// <summary>
/// ApplicationHelper's constructor needs a running WPF Application, which Linux lacks, so the
/// helper is made without it; its per-user folder goes under a temp XDG_DATA_HOME. Only the
/// loaders without a WPF message box run here.
/// </summary>
[Collection("LocalApplicationData")]
public class ApplicationHelperTests : IDisposable
{
    /// <summary>
    /// XDG_DATA_HOME is process-wide, which is why these tests share a collection and never run in
    /// parallel with others that use it.
    /// </summary>
    private readonly DirectoryInfo _home = Directory.CreateTempSubdirectory("apphelper");
    private readonly string? _oldHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    /// <summary>
    /// Made without running the constructor; name and id are set by reflection below.
    /// </summary>
    private readonly ApplicationHelper _helper = (ApplicationHelper)RuntimeHelpers.GetUninitializedObject(typeof(ApplicationHelper));

    public ApplicationHelperTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home.FullName);
        // The name gives the folder evdaro/Timer, and the id the extension .TestSettings.
        typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.ApplicationName))!.SetValue(_helper, "Timer");
        typeof(ApplicationHelper).GetProperty(nameof(ApplicationHelper.ApplicationId))!.SetValue(_helper, "Test");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldHome);
        // Removes the folder recursively, along with all settings and logs written into it.
        _home.Delete(true);
    }

    [Fact]
    public async Task LegacySettingsAreMovedToTheUserFolderLoadedAndSaved()
    {
        var folder = Path.Combine(_home.FullName, "evdaro", "Timer");
        Assert.Equal(folder, _helper.DocumentsPath);
        // A legacy Settings.json must be renamed to Settings.TestSettings on first load.
        File.WriteAllText(Path.Combine(folder, "Settings.json"), """{"Number":5}""");

        var settings = await _helper.GetSettingsAsync<AppSettings>([]);

        Assert.Equal(Path.Combine(folder, "Settings.TestSettings"), settings.Filename);
        Assert.False(File.Exists(Path.Combine(folder, "Settings.json")));
        Assert.Equal(5, settings.Value!.Number);

        settings.Value.Number = 6;
        settings.Serialize();
        var reloaded = await _helper.GetSettingsAsync<AppSettings>([]);
        Assert.Equal(6, reloaded.Value!.Number);
    }

    [Fact]
    public async Task ASettingsFileOnTheCommandLineWinsAndRelativeNamesGoToTheUserFolder()
    {
        // The uppercase extension is still picked up, and "-x" is passed over.
        var other = Path.Combine(_home.FullName, "Other.TESTSETTINGS");
        File.WriteAllText(other, """{"Number":7}""");

        var fromCommandLine = await _helper.GetSettingsAsync<AppSettings>(["-x", other]);
        Assert.Equal(other, fromCommandLine.Filename);
        Assert.Equal(7, fromCommandLine.Value!.Number);

        // A relative name resolves under DocumentsPath; with no file there, the defaults load and
        // Number stays 0.
        var relative = await _helper.GetSettingsOnlyAsync<AppSettings>("Window.json");
        Assert.Equal(Path.Combine(_helper.DocumentsPath, "Window.json"), relative.Filename);
        Assert.Equal(0, relative.Value!.Number);
    }

    [Fact]
    public void LoggingWritesTheStartAndTheShutdownToTheLogsFolder()
    {
        _helper.GetLogging("Run");
        _helper.StopLogging();

        // The pattern matches any prefix before " Run.log".
        var log = File.ReadAllText(Assert.Single(Directory.GetFiles(_helper.LogsPath, "* Run.log")));
        Assert.Contains("Started", log);
        Assert.Contains("Machine: " + Environment.MachineName, log);
        Assert.Contains("Shutting down.", log);
    }
}
