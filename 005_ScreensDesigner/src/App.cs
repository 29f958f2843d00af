namespace ScreensDesigner;

using System;
using System.Windows;

using evdaro.Logging;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    /// <summary>
    ///  Helper class for application settings and configs
    /// </summary>
    private ApplicationHelper<Settings, Config>? _Helper;
    /// <summary>
    /// Backed by a nullable field and returned with the null-forgiving operator, so reading it
    /// before OnStartup has assigned it yields null instead of failing early.
    /// </summary>
    public ApplicationHelper<Settings, Config> Helper
    {
        get => _Helper!;
        set => _Helper = value;
    }

    /// <summary>
    /// Log hleper
    /// </summary>
    private Logging? _Log;


    /// <summary>
    /// Like Helper, this is only set in OnStartup, and any read before that returns null.
    /// </summary>
    public Logging Log
    {
        get => _Log!;
        set => _Log = value;
    }

    /// <summary>
    /// Application startup
    /// </summary>
    /// <param name="e"> Events args <see cref="StartupEventArgs"/></param>
    protected override void OnStartup(StartupEventArgs e)
    {
        // The handler is attached before anything else so that failures during helper, theme or
        // window setup are also caught.
        this.AttachExceptionHandler();
        Helper = new("ScreensPro Designer", "ScreensProDesigner", e.Args);
        Log = Helper.GetLogging();

        // This handler returns null for every request, which leaves an unresolved assembly to fail
        // as it would with no handler attached.
        AppDomain.CurrentDomain.AssemblyResolve += (a, b) => 
        {
            return null;
        };


        // Theme and language are applied before MainWindow is created, so the window is built with
        // them already in place.
        this.SetTheme(Helper.Settings.Value.Theme);
        this.SetLanguage(Helper.Settings.Value.Locale);

        // MainWindow reads these arguments in its Loaded handler, so they must be stored before
        // the window is shown.
        this.args = e.Args;

        MainWindow = new MainWindow();

        MainWindow.Show();

        base.OnStartup(e);
    }

    public string[] args = [];

    /// <summary>
    /// Application exit
    /// </summary>
    /// <param name="e"> Events args <see cref="ExitEventArgs"/></param>
    protected override void OnExit(ExitEventArgs e)
    {
        // Called on every exit, including the exit that follows when an update dialog closes the
        // main window.
        Helper.Close();

        base.OnExit(e);
    }
}
