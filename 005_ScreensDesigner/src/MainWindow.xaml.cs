namespace ScreensDesigner;

using System;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Media;

using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Settings;
using evdaro.Wpf.Windows;

using Microsoft.Win32;

using Screens.Designer.Layout;

using ScreensDesigner.Localization;

using Syncfusion.Windows.Shared;

using SoftwareUpdate;

/// <summary>
/// MainWindow
/// </summary>
public partial class MainWindow : ChromelessWindow
{
    App? _App;

    /// <summary>
    /// Sotware update 
    /// </summary>
    SoftwareUpdateService? UpdateService;

    /// <summary>
    /// Window constructor
    /// </summary>
    public MainWindow()
    {
        this.SetTheme();
        InitializeComponent();
    }

    /// <summary>
    /// Window loaded
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void Window_Loaded(object sender, RoutedEventArgs e)
    {
        Screens.Exchange.Helper.Initialize();
        _App = Application.Current as App;
        // Window placement is restored only here, after the App cast, so the settings from
        // OnStartup are already available.
        new WindowPersistance(this, _App.Helper.Settings.Value.WindowPosition);
        Screens.Controls.StopwatchElement.IsInDesignMode = true;

        // Logging
        _App.Log.LogOccured += (a, b) => LogListBox.Dispatcher.Invoke(() => LogListBox.Items.Insert(0, b.Message));

        // Only a single argument is taken as a layout path; with zero or several arguments no
        // layout is opened.
        if (_App.args.Length == 1) OpenLayout(_App.args[0]);



        // Update
        try
        {
            // Any failure while creating the update service or checking is swallowed, so startup
            // continues without the update check and UpdateService can stay null.
            UpdateService = new SoftwareUpdateService(SoftwareUpdateServiceSettings.ForEvdaroAppService("ScreensPro"));

            // A true result from the dialog closes the main window, which ends the application.
            if (UpdateService.AutomaticallyCheckForUpdatesAndShowDialog(window => window.SetTheme()) == true)
            {
                Close();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Window activated
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="EventArgs"/></param>
    void Window_Activated(object sender, EventArgs e)
    {
        // The brushes are looked up again on every activation, and the as-cast leaves null if a
        // resource is not a Brush.
        this.TitleBarBackground = this.FindResource("AppSpecificTitleBarBackgroundBrushActivated") as Brush;
        this.TitleBarForeground = this.FindResource("AppSpecificTitleBarForegroundBrushActivated") as Brush;
    }

    /// <summary>
    /// Window deactivated
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="EventArgs"/></param>
    void Window_Deactivated(object sender, EventArgs e)
    {
        this.TitleBarBackground = this.FindResource("AppSpecificTitleBarBackgroundBrushDeactivated") as Brush;
        this.TitleBarForeground = this.FindResource("AppSpecificTitleBarForegroundBrushDeactivated") as Brush;
    }

    /// <summary>
    /// Edit config click
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void EditConfig_Click(object sender, RoutedEventArgs e)
    {
        _App!.Helper.Config.Value.ShowSettingsWindow();
    }

    /// <summary>
    /// New Layout click
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void NewLayout_Click(object sender, RoutedEventArgs e)
    {
        // A save dialog is used so the user can name a file that does not exist yet; OpenLayout
        // then creates a new layout for that path.
        SaveFileDialog saveFileDialog = new()
        {
            Filter = "Layout (*.xaml)|*.xaml"
        };

        if (saveFileDialog.ShowDialog() == true)
        {
            OpenLayout(saveFileDialog.FileName);
        }
    }

    /// <summary>
    /// Load click
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void Load_Click(object sender, RoutedEventArgs e)
    {
        OpenFileDialog openFileDialog = new()
        {
            Filter = "Layout (*.xaml)|*.xaml"
        };

        if (openFileDialog.ShowDialog() == true)
        {
            OpenLayout(openFileDialog.FileName);
        }
    }

    /// <summary>
    /// Load filename
    /// </summary>
    /// <param name="filename"></param>
    void OpenLayout(string filename)
    {
        // Quotes are trimmed because a path passed on the command line may still be wrapped in
        // them.
        filename = filename?.Trim('"');

        // Existence is checked before DesignLayout runs, because the result decides whether the
        // new size becomes the default.
        var exists = File.Exists(filename);

        try
        {
            // The configured default size is passed every time; whether an existing file overrides
            // it is left to DesignLayout.
            var layout = new DesignLayout(filename, _App!.Helper.Config.Value.DefaultLayoutWidth, _App!.Helper.Config.Value.DefaultLayouHeight);
            var designWindow = new DesignWindow(layout, _App.Helper.Settings.Value.DesignerWindowPosition)
            {
                Owner = this
            };

            designWindow.Show();

            // Only a newly created layout changes the defaults, so the next new layout starts with
            // the size the user last chose.
            if (!exists)
            {
                _App.Helper.Config.Value.DefaultLayoutWidth = layout.Width;
                _App.Helper.Config.Value.DefaultLayouHeight = layout.Height;
            }
        }
        catch (Exception exception)
        {
            // Any error from opening the layout is shown to the user and not rethrown, so the main
            // window stays open.
            MessageBox.Show(Strings.LayoutLoadErrorMessage.Format(exception.Message), Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    ///  About click
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void About_Click(object sender, RoutedEventArgs e)
    {
        AboutWindow.Show("ScreensPro Designer", this);
    }

    /// <summary>
    /// Check for Updates click
    /// </summary>
    /// <param name="sender"> Object sending the event <see cref="object"/></param>
    /// <param name="e"> Event arguments <see cref="RoutedEventArgs"/></param>
    void CheckForUpdates_Click(object sender, RoutedEventArgs e)
    {
        // A true result closes the main window in the same way as the automatic check at startup.
        if (UpdateService?.CheckForUpdatesAndShowDialog(window => window.SetTheme()) == true) Close();
    }
}
