/*
 * Gives a WPF application one place for its per-user file locations, settings and config loading,
 * and start-up logging. Every path is built under LocalApplicationData\evdaro\<ApplicationName>,
 * and each path property or filename helper creates the folder it points into as it is read. The
 * argument-reading loaders share one rule for choosing a file: a command-line argument with the
 * matching extension, else a default name, with relative names placed under DocumentsPath. The
 * helper keeps the last Logging instance it built so that the application's Exit event can write a
 * shutdown line and stop it. It must be constructed while System.Windows.Application.Current is
 * set, since the constructor reads it and subscribes to Exit there.
 */
using evdaro.Extensions;
using Syncfusion.Licensing;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace evdaro.Wpf.Application;
using Settings = evdaro.Settings;

public class ApplicationHelper
{
    public string ApplicationName { get; protected set; }
    public string ApplicationId { get; protected set; }

    /// <summary>
    /// The loaders that read arguments take their own array parameter rather than reading this
    /// field.
    /// </summary>
    protected readonly string[] _commandLineArguments;

    private System.Windows.Application thisApplication;
    /// <summary>
    /// Set by each GetLogging call, replacing any earlier instance, and cleared by StopLogging;
    /// ApplicationExit only logs when it is non-null.
    /// </summary>
    private Logging.Logging _logging;

    public ApplicationHelper(string applicationName, string applicationId, string[] commandLineArguments)
    {
        thisApplication = System.Windows.Application.Current;

        // Subscribed at construction, so a Logging instance created later through GetLogging is
        // still logged to and stopped when the application exits.
        thisApplication.Exit += ApplicationExit;

        ApplicationName = applicationName;
        ApplicationId = applicationId;

        _commandLineArguments = commandLineArguments;

        // Registers the licence key for the Syncfusion controls each time a helper is constructed.
        SyncfusionLicenseProvider.RegisterLicense(Environment.SyncfusionLicenseKey);
    }

    public string DocumentsPath
    {
        // This resolves to LocalApplicationData\evdaro\ApplicationName. The directory is created
        // again on every read of this property and of every path built on it.
        get => GetAndCreatePath(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "evdaro", ApplicationName);
    }
    /// <summary>
    /// Extensions are derived from ApplicationId; for example an id of "Foo" gives ".FooSettings",
    /// ".FooConfig" and ".FooSQLite".
    /// </summary>
    public string SettingsExtension => $".{ApplicationId}Settings";
    /// <summary>
    /// The earlier fixed settings name; the argument-reading loaders move this file to the new name
    /// when the new one does not exist.
    /// </summary>
    public string OldDefaultSettingsFilename => GetFilename(DocumentsPath, "Settings.json");

    /// <summary>
    /// For id "Foo" this is DocumentsPath\Settings.FooSettings.
    /// </summary>
    public string DefaultSettingsFilename => GetFilename(DocumentsPath, "Settings" + SettingsExtension);
    public string ConfigExtension => $".{ApplicationId}Config";

    public string DefaultConfigFilename => GetFilename(DocumentsPath, "DefaultConfig" + ConfigExtension);
    public string SqliteExtension => $".{ApplicationId}SQLite";
    public string LogsPath => GetAndCreatePath(DocumentsPath, "Logs");
    public string CompetitionsPath => GetAndCreatePath(DocumentsPath, "Competitions");
    public string ExportsPath => GetAndCreatePath(DocumentsPath, "Exports");
    public string ReportTemplatesPath => GetAndCreatePath(DocumentsPath, "Report Templates");
    public string KeyboardBindingsFilename => GetFilename(DocumentsPath, "KeyboardBindings.json");

    /// <summary>
    /// Ensures the folder exists through GetAndCreatePath, but not the file; only the combined path
    /// is returned.
    /// </summary>
    public string GetFilename(string path, string filename)
    {
        return System.IO.Path.Combine(GetAndCreatePath(path), filename);
    }

    /// <summary>
    /// Combines any number of segments with Path.Combine; a later rooted segment discards the
    /// segments before it.
    /// </summary>
    public string GetAndCreatePath(params string[] paths)
    {
        string combinedPath = System.IO.Path.Combine(paths);
        try
        {
            // CreateDirectory does nothing if the directory already exists and creates any missing
            // parent folders as well.
            System.IO.Directory.CreateDirectory(combinedPath);
        }
        catch (Exception)
        {
        }
        // Any failure to create the directory is swallowed, so the path is returned even if it
        // does not exist and callers only find out when they open a file there.
        return combinedPath;
    }

    /// <summary>
    /// Null means the default settings file, a relative name is placed under DocumentsPath and a
    /// rooted path is used unchanged; the XML provider then loads it. There is no command-line
    /// lookup, migration or missing-file fallback here.
    /// </summary>
    public async Task<Settings.XmlSettingsProvider<T>> GetXmlSettingsAsync<T>(string filename = null)
        where T : class, Settings.ISettings, new()
    {
        if (filename == null)
        {
            filename = DefaultSettingsFilename;
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        Settings.XmlSettingsProvider<T> settingsProvider = new();
        await settingsProvider.LoadAsync(filename);
        return settingsProvider;
    }

    /// <summary>
    /// Same file resolution as GetXmlSettingsAsync, but with the JSON provider, which receives the
    /// optional converters and the preJsonFix callback.
    /// </summary>
    public async Task<Settings.JsonSettingsProvider<T>> GetSettingsOnlyAsync<T>(string filename = null, List<JsonConverter> converters = null, Action<string> preJsonFix = null)
        where T : Settings.ISettings, new()
    {
        if (filename == null)
        {
            filename = DefaultSettingsFilename;
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        Settings.JsonSettingsProvider<T> settingsProvider = new(converters, preJsonFix);
        await settingsProvider.LoadAsync(filename);
        return settingsProvider;
    }

    public async Task<Settings.JsonSettingsProvider<T>> GetSettingsAsync<T>(string[] commandLineArguments, string filename = null, List<JsonConverter> converters = null, Action<string> preJsonFix = null)
        where T : Settings.ISettingsWithConfig, new()
    {
        if (filename == null)
        {
            // The first argument ending in the settings extension, compared case-insensitively,
            // wins; for example "C:\Data\Club.FooSettings" for id "Foo". Without one the default
            // name is used. The argument is used as given and is not placed under DocumentsPath.
            filename = commandLineArguments.FirstOrDefault(i => i.EndsWith(SettingsExtension, StringComparison.CurrentCultureIgnoreCase)) ?? DefaultSettingsFilename;
            // Migration: if the chosen file is missing but the old Settings.json exists, that file
            // is moved to the chosen name, so the old file is gone afterwards. File.Move throws if
            // the move fails, which ends this call.
            if (!System.IO.File.Exists(filename) && System.IO.File.Exists(OldDefaultSettingsFilename))
            {
                System.IO.File.Move(OldDefaultSettingsFilename, filename);
            }
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        Settings.JsonSettingsProvider<T> settingsProvider = new(converters, preJsonFix);
        await settingsProvider.LoadAsync(filename);
        return settingsProvider;
    }

    /// <summary>
    /// Synchronous form of the resolution in GetSettingsAsync, adding a fallback: a chosen file
    /// that does not exist is reported in a message box and replaced by the default name.
    /// </summary>
    public Settings.JsonSettingsProvider<T> GetSettingsOnly<T>(string[] commandLineArguments, string filename = null, List<JsonConverter> converters = null, Action<string> preJsonFix = null)
        where T : Settings.ISettings, new()
    {
        if (filename == null)
        {
            filename = commandLineArguments.FirstOrDefault(i => i.EndsWith(SettingsExtension, StringComparison.CurrentCultureIgnoreCase)) ?? DefaultSettingsFilename;
            if (!System.IO.File.Exists(filename) && System.IO.File.Exists(OldDefaultSettingsFilename))
            {
                System.IO.File.Move(OldDefaultSettingsFilename, filename);
            }
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        // string.Equals here is ordinal and case-sensitive, so the default path with different
        // casing is treated as another file. The default file itself is never reported, even when
        // missing, and is passed to Load as is.
        if (!System.IO.File.Exists(filename) && !filename.Equals(DefaultSettingsFilename))
        {
            System.Windows.MessageBox.Show($"Settings file does not exist - the default one will be created or loaded.\n\nExpected location:\n{filename}\n\nDefault location:\n{DefaultSettingsFilename}"
                , "Settings File"
                , System.Windows.MessageBoxButton.OK
                , System.Windows.MessageBoxImage.Exclamation);
            filename = DefaultSettingsFilename;
        }

        Settings.JsonSettingsProvider<T> settingsProvider = new(converters, preJsonFix);
        settingsProvider.Load(filename);
        return settingsProvider;
    }

    /// <summary>
    /// Same steps as GetSettingsOnly, limited to settings types that carry a config filename;
    /// MessageBoxImage.Warning and Exclamation share one value, so the box looks the same.
    /// </summary>
    protected Settings.JsonSettingsProvider<T> GetSettings<T>(string[] commandLineArguments, string filename = null, List<JsonConverter> converters = null, Action<string> preJsonFix = null)
        where T : Settings.ISettingsWithConfig, new()
    {
        if (filename == null)
        {
            filename = commandLineArguments.FirstOrDefault(i => i.EndsWith(SettingsExtension, StringComparison.CurrentCultureIgnoreCase)) ?? DefaultSettingsFilename;
            if (!System.IO.File.Exists(filename) && System.IO.File.Exists(OldDefaultSettingsFilename))
            {
                System.IO.File.Move(OldDefaultSettingsFilename, filename);
            }
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        if (!System.IO.File.Exists(filename) && !filename.Equals(DefaultSettingsFilename))
        {
            System.Windows.MessageBox.Show($"Settings file does not exist - the default one will be created or loaded.\n\nExpected location:\n{filename}\n\nDefault location:\n{DefaultSettingsFilename}"
                , "Settings File"
                , System.Windows.MessageBoxButton.OK
                , System.Windows.MessageBoxImage.Warning);
            filename = DefaultSettingsFilename;
        }

        Settings.JsonSettingsProvider<T> settingsProvider = new(converters, preJsonFix);
        settingsProvider.Load(filename);
        return settingsProvider;
    }

    /// <summary>
    /// Picks the config file: a command-line argument ending in the config extension first, then
    /// the filename remembered in the settings, then DefaultConfigFilename.
    /// </summary>
    protected Settings.JsonSettingsProvider<T> GetConfig<T>(Settings.ISettingsWithConfig settings, string[] commandLineArguments, List<JsonConverter> converters = null, Action<string> preJsonFix = null)
        where T : Settings.IConfig, new()
    {
        string filename = commandLineArguments.FirstOrDefault(i => i.EndsWith(ConfigExtension, StringComparison.CurrentCultureIgnoreCase)) ?? settings.LastLoadedConfigFilename;
        if (filename == null)
        {
            filename = DefaultConfigFilename;
            if (System.IO.File.Exists(DefaultConfigFilename) && !DefaultConfigFilename.Equals(filename, StringComparison.CurrentCultureIgnoreCase))
            {
                System.IO.File.Copy(DefaultConfigFilename, filename, true);
            }
            // Only this branch writes the chosen name back into the settings object; this method
            // does not save the settings.
            settings.LastLoadedConfigFilename = filename;
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        // A remembered or command-line file that no longer exists is reported and replaced by the
        // default, but the remembered name in the settings is left unchanged here.
        if (!System.IO.File.Exists(filename) && !filename.Equals(DefaultConfigFilename))
        {
            System.Windows.MessageBox.Show($"Config file does not exist - the default one will be created or loaded.\n\nExpected location:\n{filename}\n\nDefault location:\n{DefaultConfigFilename}"
                , "Config File"
                , System.Windows.MessageBoxButton.OK
                , System.Windows.MessageBoxImage.Warning);
            filename = DefaultConfigFilename;
        }

        Settings.JsonSettingsProvider<T> settingsProvider = new(converters, preJsonFix);
        settingsProvider.Load(filename);
        return settingsProvider;
    }

    /// <summary>
    /// Same resolution as GetXmlSettingsAsync, using the Newtonsoft-based provider; no converters
    /// or preJsonFix are passed.
    /// </summary>
    public async Task<Settings.NewtonsoftJsonSettingsProvider<T>> GetNewtonsoftSettingsAsync<T>(string filename = null)
        where T : Settings.ISettingsWithConfig, new()
    {
        if (filename == null)
        {
            filename = DefaultSettingsFilename;
        }
        else if (!System.IO.Path.IsPathRooted(filename))
        {
            filename = GetFilename(DocumentsPath, filename);
        }

        Settings.NewtonsoftJsonSettingsProvider<T> settingsProvider = new();
        await settingsProvider.LoadAsync(filename);
        return settingsProvider;
    }

    public void OpenSettingsFolder()
    {
        // Reading DocumentsPath tries to create the folder first, so it normally exists before
        // OpenExplorerWithFolder from evdaro.Extensions is called on it.
        DocumentsPath.OpenExplorerWithFolder();
    }

    private void ApplicationExit(object sender, System.Windows.ExitEventArgs e)
    {
        // Nothing is logged if logging was never started or StopLogging has already cleared the
        // field.
        if (_logging != null)
        {
            _logging.Log($"Shutdown\t{e.ApplicationExitCode}");
            _logging.StopLogging();
        }
    }
    public async Task<Logging.Logging> GetLoggingAsync(string logFilename = null)
    {
        // Null falls back to ApplicationName; the work is synchronous, so the returned task is
        // already complete.
        logFilename ??= ApplicationName;
        return GetLogging(logFilename);
    }

    public Logging.Logging GetLogging(string logFilename)
    {
        // Log files go into LogsPath, which is created when read.
        return GetLogging(logFilename, LogsPath);
    }

    public Logging.Logging GetLogging(bool isDebugMode = false)
    {
        return GetLogging(ApplicationName, LogsPath, isDebugMode);
    }

    /// <summary>
    /// Each call creates a new Logging and stores it in _logging, so the Exit handler only reaches
    /// the most recent one. It writes a start line followed by a block of runtime, OS, culture and
    /// machine details.
    /// </summary>
    public Logging.Logging GetLogging(string filename, string path, bool isDebugMode = false)
    {
        _logging = new Logging.Logging(filename, path);
        _logging.IsDebugMode = isDebugMode;
        _logging.Log("Started");
        // GetEntryAssembly is the process's entry assembly, not the assembly holding this helper.
        _logging.Log($"Assembly: {System.Reflection.Assembly.GetEntryAssembly().FullName}");
        _logging.Log($".NET Runtime: {System.Reflection.Assembly.GetEntryAssembly().ImageRuntimeVersion}");
        _logging.Log($"Process Architecture: {System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture}");
        _logging.Log($"OS Version: {System.Environment.OSVersion}");
        _logging.Log($"OS Architecture: {System.Runtime.InteropServices.RuntimeInformation.OSArchitecture}");
        _logging.Log($"Runtime Identifier: {System.Runtime.InteropServices.RuntimeInformation.RuntimeIdentifier}");
        _logging.Log($"Framework Description: {System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription}");
        _logging.Log($"Architecture: {(Environment.IsX64 ? "x64" : "x86")}");
        _logging.Log($"Culture: {System.Threading.Thread.CurrentThread.CurrentCulture.Name}");
        _logging.Log($"UI Culture: {System.Threading.Thread.CurrentThread.CurrentUICulture.Name}");
        _logging.Log($"Machine: {System.Environment.MachineName}");
        return _logging;
    }

    /// <summary>
    /// Writes a closing line and clears the reference, after which ApplicationExit finds null and
    /// neither logs the shutdown nor calls StopLogging on that instance.
    /// </summary>
    public void StopLogging()
    {
        if (_logging != null)
        {
            _logging.Log("Shutting down.");
            _logging = null;
        }
    }

    /// <summary>
    /// The layout name is a prefix: "" gives "WindowLayout.xml" and "Main" gives
    /// "MainWindowLayout.xml", both in DocumentsPath.
    /// </summary>
    public string GetWindowLayoutFilename(string layoutName = "")
    {
        return GetFilename(DocumentsPath, $"{layoutName}WindowLayout.xml");
    }
    /// <summary>
    /// These helpers differ only in their base folder; each creates that folder before returning
    /// the combined path.
    /// </summary>
    public string GetReportFilename(string filename)
    {
        return GetFilename(ReportTemplatesPath, filename);
    }
    public string GetDocumentsFilename(string filename)
    {
        return GetFilename(DocumentsPath, filename);
    }
    public string GetCompetitionsFilename(string filename)
    {
        return GetFilename(CompetitionsPath, filename);
    }

}
