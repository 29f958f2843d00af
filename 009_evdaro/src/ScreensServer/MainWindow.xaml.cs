/*
 * Runs the server's main window. On load it starts the licence check and the render manager in a
 * runtime folder named after the render resolution, wires log, brightness and settings-reload
 * events, and starts background loops for licence polling and status refresh. Menu and button
 * handlers edit the shared configuration (working directory, screen position, sources), open
 * designer and inspection windows, or forward to the app bar control's actions. Log entries from
 * any thread are moved to the UI thread, filtered by three checkboxes, shown in the list and sent
 * to connected clients as packets. Brightness is synced both ways between the slider and the
 * render manager, with the opposite handler detached during each update. Nearly every handler
 * reads the App instance captured at load without a null check, so they assume MainWindow_Loaded
 * has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using evdaro.Communication.Extensions;
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Settings;
using evdaro.Wpf.TraceListener;
using evdaro.Wpf.Windows;
using Microsoft.Win32;
using Screens.Designer.Layout;
using Screens.Exchange;
using Screens.Packets;
using ScreensInternals.Sources;
using ScreensServer.Localization;
using ScreensServer.Presentation;
using ScreensServer.Windows;
using SoftwareUpdate;
using Syncfusion.Windows.Shared;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Screen = System.Windows.Forms.Screen;
using StringExtensions = evdaro.Extensions.StringExtensions;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Timers.Timer;

namespace ScreensServer;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : ChromelessWindow
{
    #region Members

    /// <summary>
    /// Set in MainWindow_Loaded from Application.Current; the handlers below use it without null
    /// checks.
    /// </summary>
    private App _app;

    /// <summary>
    /// Last licence result seen by CheckLicense. It stays null until the first check, which lets
    /// the first log message say no dongle is attached rather than that one was detached.
    /// </summary>
    private bool? _dongleAttached;
    /// <summary>
    /// Incremented in Log_LogOccured for each entry of the matching types, whether or not the entry
    /// passes the checkbox filter. Exceptions are counted in none of them.
    /// </summary>
    private int _errorCount;
    private int _warningCount;
    private int _infoCount;
    /// <summary>
    /// Set only if constructing the update service succeeds; CheckForUpdatesMenuItem_Click uses a
    /// null-conditional call, so the menu item does nothing when setup failed.
    /// </summary>
    private SoftwareUpdateService _updateService;
    /// <summary>
    /// Executable paths found at load; the matching edit button is collapsed when the file does not
    /// exist.
    /// </summary>
    private string? _openVsCodePath;
    private string? _openVsPath;
    private BindingErrorListener _bindingErrorListener;
    /// <summary>
    /// Computed once at load from the resolution then configured. LoadConfigAsync reuses it, so a
    /// reload restarts in the same folder even if the resolution has changed since.
    /// </summary>
    private string _workingDirectoryProjectPath;
    /// <summary>
    /// Both counters are sampled every 5 seconds by RenderTimerLoop; for a rate counter the first
    /// NextValue call returns 0, and later calls measure the interval since the previous sample.
    /// </summary>
    private PerformanceCounter _cpuCounter;
    private PerformanceCounter _processCounter;

    #endregion

    #region Events

    public MainWindow()
    {
        // The theme is applied before InitializeComponent builds the XAML tree.
        WindowExtensions.SetTheme(this);
        InitializeComponent();
    }

    /// <summary>
    /// An async void load handler, so every failure is caught and logged here. A failure part-way
    /// leaves the later steps undone, for example no status timer and no licence polling loop.
    /// </summary>
    private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Exchange helpers are initialized before the render manager or communication objects
            // are touched.
            Screens.Exchange.Helper.Initialize();

            _app = Application.Current as App;

            // The licence check starts first and is awaited below, so a start that fails later
            // (render manager, counters) still arms the unlicensed 15-minute exit.
            Task licenseCheck = _app.LicenseController.Initialize();

            // With a description of "Lobby", " | Lobby (Headless)" is appended to the current
            // title.
            if (!_app.Helper.Config.Value.RenderManager.Description.IsNullOrEmpty())
            {
                Title += " | " + _app.Helper.Config.Value.RenderManager.Description + " (Headless)";
            }

            //Window Position
            new WindowPersistance(this, _app.Helper.Settings.Value.WindowPosition);

            //Communication Port
            _app.RenderManager.ClientsCommunication.AddElement(ClientsPortItem);
            // Registers the two port UI items with the client and text-client communication
            // objects so they reflect those ports.
            _app.RenderManager.TextClientsCommunication.AddElement(TextClientsPortItem);

            //Log Events
            _app.Log.LogOccured += Log_LogOccured;

            //Working directory
            string workingDirectory = _workingDirectoryProjectPath = _app.Helper.GetAndCreatePath(
                _app.Helper.DocumentsPath, Constants.Schema.SourceCode,
                $@"Runtime-{_app.Helper.Config.Value.RenderManager.RenderScreenWidth}x{
                    _app.Helper.Config.Value.RenderManager.RenderScreenHeight}");

            //StartConfig
            await _app.RenderManager.StartAsync(_app.Helper.Config.Filename, workingDirectory, this);

            // Attached only after the first StartAsync completes, so a settings reload cannot stop
            // and restart the render manager while the initial start is still running.
            _app.RenderManager.BrightnessChanged += RenderManager_BrightnessChanged;
            _app.Helper.Config.SettingsLoaded += Config_SettingsLoaded;

            // Also called from LoadConfigAsync after each reload.
            PrepareSettings();

            //Binding Errors
            _bindingErrorListener = new BindingErrorListener(LogBindingError);

            //Editors
            try
            {
                // Looks for VS Code in the per-user install location under local application data.
                _openVsCodePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"Programs\Microsoft VS Code\Code.exe");

                // Hiding the button when the executable is missing keeps Editor from being reached
                // with a path that does not exist.
                EditVsCodeButton.Visibility = File.Exists(_openVsCodePath)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception)
            {
            }

            try
            {
                // This path is Code.exe under Program Files, the machine-wide install location. It
                // drives the EditVisualStudioButton.
                _openVsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    @"Microsoft VS Code\Code.exe");

                EditVisualStudioButton.Visibility = File.Exists(_openVsPath)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception)
            {
            }

            //Data Context
            DataContext = _app;

            // Fire-and-forget helpers: after 2 seconds the log filter is reset to errors only, and
            // after 0.5 seconds the render window is shown in the taskbar.
            _ = Task.Run(ResetLogTypesDelay);
            _ = Task.Run(ShowRenderTypeTask);

            //Render
            _cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            // The process counter's instance is selected by process name.
            _processCounter = new PerformanceCounter("Process", "% Processor Time", Process.GetCurrentProcess().ProcessName);

            // Elapsed fires on a thread-pool thread, so RenderTimer_Elapsed marshals the work to
            // the dispatcher.
            Timer renderTimer = new Timer(TimeSpan.FromSeconds(5f));
            renderTimer.Elapsed += RenderTimer_Elapsed;
            renderTimer.Start();

            //Dongle
            await licenseCheck;
            // Polling starts only once the initial licence check has finished, so the first
            // CheckLicense sees a settled state.
            _ = Task.Run(LoopTask);

            //SoftwareUpdate
            try
            {
                // The service is configured with the application's updater prefix. The automatic
                // check may show a dialog themed like this window.
                _updateService = new SoftwareUpdateService(SoftwareUpdateServiceSettings.ForEvdaroAppService(
                    Constants.UpdaterServicePrefix));
                bool? result = _updateService.AutomaticallyCheckForUpdatesAndShowDialog(
                    x => WindowExtensions.SetTheme(x), false);
                // A true result from the update dialog closes the main window.
                if (result == true)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                _app.Log.Log(ex);
            }
        }
        catch (Exception ex)
        {
            _app.Log.Log(ex);
        }
    }

    /// <summary>
    /// Started through Task.Run but itself async void, so the Task.Run returns at the first await.
    /// The loop runs for the life of the process, checking the licence one second after start and
    /// then once a minute.
    /// </summary>
    private async void LoopTask()
    {
        await Task.Delay(1000);

        while (true)
        {
            try
            {
                CheckLicense();
                await Task.Delay(60000);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Invoke blocks the timer thread until the UI update has finished, so the controls are only
    /// touched on the UI thread.
    /// </summary>
    private void RenderTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        Dispatcher.Invoke(RenderTimerLoop);
    }

    /// <summary>
    /// Swaps the title bar brushes for the active look; Deactivated below restores the inactive
    /// pair.
    /// </summary>
    private void MainWindow_Activated(object sender, EventArgs e)
    {
        TitleBarBackground = FindResource("TitleBrushActive") as System.Windows.Media.Brush;
        TitleBarForeground = FindResource("TitleForegroundBrushActive") as System.Windows.Media.Brush;
    }

    private void MainWindow_Deactivated(object sender, EventArgs e)
    {
        TitleBarBackground = FindResource("TitleBrushDeactive") as System.Windows.Media.Brush;
        TitleBarForeground = FindResource("TitleForegroundBrushDeactive") as System.Windows.Media.Brush;
    }

    /// <summary>
    /// A reloaded configuration file stops the render manager and starts it again with the new
    /// settings; errors are logged rather than rethrown from this async void handler.
    /// </summary>
    private async void Config_SettingsLoaded(object? sender, evdaro.Settings.SettingsLoadedEventArgs e)
    {
        try
        {
            StopConfig();
            await LoadConfigAsync();
        }
        catch (Exception ex)
        {
            _app.Log.Log(ex);
        }
    }

    private void StopConfig()
    {
        _app.RenderManager.Stop();
    }

    private async Task LoadConfigAsync()
    {
        // The new render manager section is assigned before StartAsync so the restart reads it
        // instead of the previous settings.
        _app.RenderManager.Settings = _app.Helper.Config.Value.RenderManager;

        await _app.RenderManager.StartAsync(_app.Helper.Config.Filename, _workingDirectoryProjectPath, this);

        PrepareSettings();
    }

    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
        // The render manager is stopped when the window closes.
        StopConfig();
    }

    private void CheckForUpdatesMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // A manual check; true means the update dialog asked to close the application.
        bool? result = _updateService?.CheckForUpdatesAndShowDialog(x => WindowExtensions.SetTheme(x), false);
        if (result == true)
        {
            Close();
        }
    }

    /// <summary>
    /// The slider handler is detached while the value is set so this programmatic change is not
    /// sent back to ChangeBrightness, which would raise BrightnessChanged again.
    /// </summary>
    private async void RenderManager_BrightnessChanged(object? sender, EventArgs e)
    {
        BrightnessSlider.ValueChanged -= BrightnessSlider_ValueChanged;
        BrightnessSlider.Value = _app.RenderManager.Brightness;
        BrightnessSlider.ValueChanged += BrightnessSlider_ValueChanged;
    }

    #endregion

    /// <summary>
    /// Called from the polling loop on a thread-pool thread. The licence state is read there, and
    /// only the logging and render window update run on the UI thread.
    /// </summary>
    internal void CheckLicense()
    {
        // A null licence state falls back to the enum default (Trial). The dongle, a valid licence
        // file and a valid online activation count as licensed.
        LicenseMode state = _app.LicenseController.State.GetValueOrDefault();
        // Example: Dongle, ActivationFileValidLicense or OnlineActivationValidLicensePresent give
        // true; any other state, including the Trial default, gives false.
        bool dongleAttached = state == LicenseMode.Dongle || state == LicenseMode.ActivationFileValidLicense ||
                              state == LicenseMode.OnlineActivationValidLicensePresent;

        Dispatcher.Invoke(() =>
        {
            try
            {
                // Logs only on a change. On the first check (previous null) a licence logs
                // DongleAttached and no licence logs NoDongleAttached as a warning; later, true to
                // false logs DongleDetached and false to true logs DongleAttached.
                if (_dongleAttached != dongleAttached)
                {
                    ((Application.Current as ScreensServer.App)!).Log.Log(
                        dongleAttached ? LogTypes.Information : LogTypes.Warning,
                        dongleAttached
                            ? Strings.DongleAttached
                            : _dongleAttached.HasValue
                                ? Strings.DongleDetached
                                : Strings.NoDongleAttached);
                }

                _dongleAttached = dongleAttached;

                // Called on every poll with the current flag, even when it has not changed.
                _app.RenderManager.RenderWindow.SetDemoMode(dongleAttached);
            }
            catch (Exception e)
            {
                ((Application.Current as ScreensServer.App)!).Log.Log(e, "CheckLicenseInvoke");
                // If the invoked work throws, the render window is given false, the same value as
                // an unlicensed state.
                _app.RenderManager.RenderWindow.SetDemoMode(false);
            }
        });
    }

    private void PrepareSettings()
    {
        //Brightness
        try
        {
            // If reading the brightness setting throws, the slider falls back to its maximum.
            BrightnessSlider.Value = _app.RenderManager.Settings.Brightness;
        }
        catch (Exception ex)
        {
            BrightnessSlider.Value = BrightnessSlider.Maximum;
        }

        //Handle Enter on Textbox
        foreach (UIElement uiElement in DimensionsStackPanel.Children)
        {
            // Only direct TextBox children of the dimensions panel are wired; other elements and
            // nested text boxes are skipped.
            if (uiElement is not TextBox)
            {
                continue;
            }

            TextBox textBox = (TextBox) uiElement;
            textBox.TextChanged += TextBox_TextChanged;

            textBox.KeyDown += TextBox_KeyDown;
        }
    }

    /// <summary>
    /// Pushes the text to its binding source on every edit instead of waiting for the binding's
    /// update trigger, then reapplies the window geometry. Changes whose undo action is Clear are
    /// skipped.
    /// </summary>
    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (e.UndoAction != UndoAction.Clear)
        {
            ((TextBox) sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();

            SettingsChanged();
        }

        return;
    }

    private void SettingsChanged()
    {
        // Reapplies the render window position and size from the current settings; the DPI fix
        // runs only when high-DPI scaling is disabled in the settings.
        _app.RenderManager.RenderWindow.SetPositionAndSize();
        if (_app.RenderManager.Settings.DisableHighDpiScaling)
        {
            _app.RenderManager.ApplyHighDpiFix(this);
        }
    }

    private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // Opens the shared settings window for the Settings section.
        _app.Helper.Settings.Value.ShowSettingsWindow("Settings", true, null);
    }

    private void About_Click(object sender, RoutedEventArgs e)
    {
        AboutWindow.Show("Screens Server", this, true);
    }

    #region File Select

    /// <summary>
    /// Stores the chosen folder relative to the config file's directory when it lies inside it,
    /// otherwise as an absolute path.
    /// </summary>
    private async void FolderSelect_Button(object sender, RoutedEventArgs e)
    {
        _ = Task.Run(new Func<Task>(() => throw new NotSupportedException()));

        using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
        {
            dialog.SelectedPath = _app.RenderManager.WorkingDirectory;

            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Example: with the config in C:\Cfg, choosing C:\Cfg\Layouts stores "Layouts";
                // C:\Other gives "..\Other", and D:\X gives a rooted path (different drive), so
                // both of those store the full selected path.
                string relativePath = Path.GetRelativePath(
                    Path.GetDirectoryName(_app.Helper.Config.Filename), dialog.SelectedPath);

                //Try prevent errors
                if (Path.IsPathRooted(relativePath) ||
                    relativePath.Contains(
                        @"..\")
                    )
                {
                    _app.Helper.Config.Value.RenderManager.WorkingDirectory = dialog.SelectedPath;
                }
                else
                {
                    _app.Helper.Config.Value.RenderManager.WorkingDirectory =
                        relativePath;
                }
            }
        }
    }

    private void OpenWorkingDirectory_Button(object sender, RoutedEventArgs e)
    {
        // Uses the render manager's resolved working directory; any failure to open Explorer is
        // ignored.
        string folder = _app.RenderManager.WorkingDirectory;

        try
        {
            folder.OpenExplorerWithFolder();
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// The save dialog only picks a file name; the designer is opened on that name without creating
    /// the file here.
    /// </summary>
    private async void NewLayout_Button(object sender, RoutedEventArgs e)
    {
        SaveFileDialog fileDialog = new SaveFileDialog();
        fileDialog.Filter = Constants.FileFilters.LayoutFile;
        fileDialog.InitialDirectory = _app.RenderManager.Settings.WorkingDirectory;

        if (fileDialog.ShowDialog() == true)
        {
            OpenDesignWindow(fileDialog.FileName);
        }
    }

    private void LoadExisting_Button(object sender, RoutedEventArgs e)
    {
        OpenFileDialog fileDialog = new OpenFileDialog();
        fileDialog.Filter = Constants.FileFilters.LayoutFile;
        fileDialog.InitialDirectory = _app.RenderManager.Settings.WorkingDirectory;

        if (fileDialog.ShowDialog() == true)
        {
            OpenDesignWindow(fileDialog.FileName);
        }
    }

    /// <summary>
    /// Surrounding double quotes are trimmed from a pasted path. A new layout is opened at the
    /// current render resolution in a non-modal designer, and any construction error is shown in a
    /// message box.
    /// </summary>
    private void OpenDesignWindow(string? filename)
    {
        if (filename != null)
        {
            filename = filename.Trim('\"');
        }

        try
        {
            DesignWindow designWindow = new DesignWindow(
                new DesignLayout(filename, _app.RenderManager.Settings.RenderScreenWidth,
                    _app.RenderManager.Settings.RenderScreenHeight), null);
            designWindow.Owner = this;
            designWindow.Show();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Strings.LayoutRenderingError + ex.Message, Strings.Error, MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Opens the currently shown layout's XAML file modally, using the saved designer window
    /// position; with no current layout nothing happens.
    /// </summary>
    private void EditLayout_Click(object sender, RoutedEventArgs e)
    {
        RenderLayoutControl? layout = _app.RenderManager.CurrentLayout;

        if (layout == null)
        {
            return;
        }

        try
        {
            DesignWindow designWindow = new DesignWindow(layout.XamlFilename,
                _app.Helper.Settings.Value.DesignerWindowPosition);
            designWindow.Owner = this;
            designWindow.ShowDialog();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Strings.LayoutRenderingError + ex.Message, Strings.Error, MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    #endregion

    /// <summary>
    /// The menu is rebuilt on every click so it lists the monitors connected at that moment. A
    /// header reads like "\\.\DISPLAY1 0:0 1920:1080 (Primary)", and the tag keeps the device name
    /// for the click handler.
    /// </summary>
    private void Screen_Button(object sender, RoutedEventArgs e)
    {
        Button button = sender as Button;

        Screen[] screens = Screen.AllScreens;

        ContextMenu menu = new ContextMenu();
        menu.Items.Clear();

        foreach (Screen screen in screens)
        {
            MenuItem item = new MenuItem();
            item.Header =
                $"{screen.DeviceName} {screen.Bounds.Left}:{screen.Bounds.Top} {screen.Bounds.Width}:{
                    screen.Bounds.Height}{(screen.Primary ? " (Primary)" : "")}";
            item.Tag = screen.DeviceName;

            item.Click += ScreenItem_Click;

            menu.Items.Add(item);
        }

        button.ContextMenu = menu;
        menu.IsOpen = true;
    }

    private void ScreenItem_Click(object sender, RoutedEventArgs e)
    {
        MenuItem menuItem = sender as MenuItem;

        string name = menuItem.Tag as string;

        // The screen is looked up again by device name at click time; if it was disconnected
        // meanwhile nothing changes.
        Screen screen = Screen.AllScreens.FirstOrDefault(x => x.DeviceName == name);

        if (screen != null)
        {
            // Only the top-left corner is taken from the chosen screen; the render width and
            // height stay as configured.
            _app.Helper.Config.Value.RenderManager.RenderScreensLeft = screen.Bounds.Left;
            _app.Helper.Config.Value.RenderManager.RenderScreensTop = screen.Bounds.Top;
        }
    }

    private async void AddWebSource_Click(object sender, RoutedEventArgs e)
    {
        // Each add creates default settings with a fixed display name, so repeated adds produce
        // sources with the same name.
        HttpSourceSettings httpSourceSettings = new HttpSourceSettings();
        httpSourceSettings.Name = "Web";
        AddSource(new HttpSource(httpSourceSettings, _app.RenderManager));
    }

    /// <summary>
    /// Adds the live source to the render manager and its settings to the configuration, keeping
    /// the two lists parallel; Source_Delete removes from both.
    /// </summary>
    private async void AddSource(SourceBase source)
    {
        _app.RenderManager.Sources.Add(source);
        _app.Helper.Config.Value.RenderManager.Sources.Add(source.BaseSettings);
    }

    private async void LicenseMenuItem_Click(object sender, RoutedEventArgs e)
    {
        await _app.LicenseController.ShowLicenseInfo();
    }

    private void ConfigAppBarControl_Loaded(object sender, RoutedEventArgs e)
    {
        (sender as ConfigAppBarControl)!.Initialize<Settings, Config>(_app.Helper, null);
    }

    private void MenuItemPort_Click(object sender, RoutedEventArgs e)
    {
        PortSourceSettings portSettings = new PortSourceSettings();
        portSettings.Name = "Port";
        AddSource(new PortSource(portSettings, _app.RenderManager));
    }

    private void MoreSources_Click(object sender, RoutedEventArgs e)
    {
        (sender as Button).ContextMenu.IsOpen = true;
    }

    private void SourcePropertyGrid_Loaded(object sender, RoutedEventArgs e)
    {
        (sender as Syncfusion.Windows.PropertyGrid.PropertyGrid).ApplyDefaults();
    }

    private void AddFileSource_Click(object sender, RoutedEventArgs e)
    {
        FileSourceSettings fileSourceSettings = new FileSourceSettings();
        fileSourceSettings.Name = "FileSource";
        AddSource(new FileSource(fileSourceSettings, _app.RenderManager));
    }

    private async void Source_Restart(object sender, RoutedEventArgs e)
    {
        // Uses the list box selection; with nothing selected nothing happens.
        SourceBase source = SourcesListBox.SelectedItem as SourceBase;

        if (source == null)
        {
            return;
        }

        source.Restart();
    }

    private void Source_Delete(object sender, RoutedEventArgs e)
    {
        SourceBase? source = SourcesListBox.SelectedItem as SourceBase;

        if (source == null)
        {
            return;
        }


        // The source is stopped before being removed from both the runtime list and the
        // configuration.
        source.Stop();
        _app.RenderManager.Sources.Remove(source);
        _app.Helper.Config.Value.RenderManager.Sources.Remove(source.BaseSettings);
    }

    private void Source_Info(object sender, RoutedEventArgs e)
    {
        // Takes the source from the clicked element's data context (its item template), not from
        // the list selection.
        SourceBase? source = (sender as FrameworkElement).DataContext as SourceBase;

        if (source == null)
        {
            return;
        }

        SourceResultWindow window = new SourceResultWindow(source);
        window.Owner = this;
        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        window.Show();
    }

    private void Source_Copy(object sender, RoutedEventArgs e)
    {
        SourceBase source = (sender as FrameworkElement).DataContext as SourceBase;

        if (source == null)
        {
            return;
        }

        // Copies the most recent result as text for the three known source types; any other source
        // type copies nothing.
        string? content = null;

        if (source is HttpSource httpSource)
        {
            content = httpSource.Result.ResponseString;
        }
        else if (source is FileSource fileSource)
        {
            content = fileSource.Result.FileContent;
        }
        else if (source is PortSource portSource)
        {
            content = portSource.Result.Line;
        }
        else
        {
            return;
        }

        content.CopyToClipboard();
    }

    #region Globals

    private void GlobalsTabItem_Header_Click(object sender, RoutedEventArgs e) { }

    private void Source_Details_Click(object sender, RoutedEventArgs? e) { }

    private void RefreshGlobals_Click(object sender, RoutedEventArgs e)
    {
        // Rebinds the list to the render manager's current globals so it shows a fresh snapshot.
        GlobalsListBox.ItemsSource = _app.RenderManager.Globals;
    }

    private void GlobalKeyTextBlock_Loaded(object sender, RoutedEventArgs e)
    {
        TextBlock textBlock = sender as TextBlock;

        // A string value shows as a value prefix plus the text, a list of ExpandoObject shows its
        // item count, and any other value leaves the text block unchanged.
        KeyValuePair<string, object> globalKeyValue = (KeyValuePair<string, object>) textBlock.DataContext;

        if (globalKeyValue.Value is string singleValue)
        {
            textBlock.Text = Strings.Value + singleValue;
        }
        else if (globalKeyValue.Value is IList<ExpandoObject> multiValue)
        {
            textBlock.Text = Strings.NumberOfItems + multiValue.Count + Strings.Items;
        }
    }

    private void CopyGlobalKey_Click(object sender, RoutedEventArgs e)
    {
        KeyValuePair<string, object> globalKeyValue =
            (KeyValuePair<string, object>) (sender as FrameworkElement).DataContext;

        (Constants.Locale.KeyProperty + globalKeyValue.Key).CopyToClipboard();
    }

    private void GlobalValue_Click(object sender, RoutedEventArgs e)
    {
        KeyValuePair<string, object> globalKeyValue =
            (KeyValuePair<string, object>) (sender as FrameworkElement).DataContext;

        // Opens a modal window for inspecting one global key and value.
        GlobalWindow globalWindow = new GlobalWindow(globalKeyValue);

        globalWindow.Owner = this;
        globalWindow.ShowDialog();
    }

    #endregion

    private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged bubbles, so selections in lists inside the tabs also reach this handler
        // and repeat the refresh for the current tab.
        TabControl tabControl = sender as TabControl;

        if (tabControl.SelectedItem == GlobalsTabItem)
        {
            RefreshGlobals_Click(null, null);
        }
        else if (tabControl.SelectedContent == RenderLayoutsControl)
        {
            RefreshRenderLayoutsItemsSource();
        }
    }

    private void RefreshRenderLayoutsItemsSource()
    {
        // Rebuilds the layouts overview from the render window each time, so the tab shows current
        // values.
        RenderLayoutsControl.ItemsSource = _app.RenderManager.RenderWindow.GetRenderLayoutsOverview();
    }

    private void Forum_LinkButton_Click(object sender, RoutedEventArgs e)
    {
        StringExtensions.StartBrowser("https://github.com/vb-consulting/Screens/wiki");
    }

    private void New_File_Click(object sender, RoutedEventArgs e)
    {
        // These menu items call the actions exposed by the app bar control.
        AppBarControl._onNew.Invoke();
    }

    private void Load_File_Click(object sender, RoutedEventArgs e)
    {
        AppBarControl._onQueryLoad.Invoke();
    }

    private void Save_File_Click(object sender, RoutedEventArgs e)
    {
        AppBarControl._onSave.Invoke();
    }

    private void SaveAs_File_Click(object sender, RoutedEventArgs e)
    {
        AppBarControl._onSaveAs.Invoke();
    }

    private void OpenConfig_Click(object sender, RoutedEventArgs e)
    {
        AppBarControl._onSettings.Invoke();
    }

    private async void UnloadLayouts_Click(object sender, RoutedEventArgs e)
    {
        // Unloads every loaded layout; the null argument is passed through unchanged.
        await _app.RenderManager.UnloadAllLayoutsAsync(null);
    }

    private void SaveOnAirScreenshot_Click(object sender, RoutedEventArgs e)
    {
        SaveFileDialog save = new SaveFileDialog();
        save.Filter = Constants.FileFilters.ScreenshotFile;
        // The default name ends with a timestamp formatted yyyy-MM-dd HH-mm-ss, which sorts
        // chronologically and has no colons, which Windows does not allow in file names.
        save.FileName = $"{Strings.Screenshot} {DateTime.Now:yyyy-MM-dd HH-mm-ss}{Constants.FileExtension.Png}";

        if (save.ShowDialog() == true)
        {
            _app.RenderManager.SaveOnAirScreenshot(save.FileName);
        }
    }

    private void ShowLocalValues_Click(object sender, RoutedEventArgs e)
    {
        // Works on the selected layout container; with no selection or no local values nothing
        // opens.
        RenderLayoutControlContainer? container = RenderLayoutsControl.SelectedItem as RenderLayoutControlContainer;

        if (container == null)
        {
            return;
        }

        RenderLayoutControlDataContext? layoutDataContext = container.RenderLayout.DataContext as RenderLayoutControlDataContext;

        if (layoutDataContext.Local == null)
        {
            return;
        }

        LocalWindow localWindow = new LocalWindow(layoutDataContext.Local);
        localWindow.Owner = this;
        localWindow.ShowDialog();
    }

    private void RefreshInfo_Click(object sender, RoutedEventArgs e)
    {
        RefreshRenderLayoutsItemsSource();
    }

    #region Log

    private void ClearLog_Click(object sender, RoutedEventArgs e)
    {
        // Clears the list and the displayed counts; the count fields themselves keep their totals.
        LogListBox.Items.Clear();
        InfoCountTextBlock.Text = Strings.NumberOfItemsEmpty;
        WarningsCountTextBlock.Text = Strings.NumberOfItemsEmpty;
        ErrorsCountTextBlock.Text = Strings.NumberOfItemsEmpty;
    }

    private void Log_LogOccured(object? sender, LoggingEventArgs e)
    {
        // Entries logged on other threads (clients, sources) are handled on the UI thread, which
        // owns the list and the checkboxes.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(() => Log_LogOccured(sender, e));
            return;
        }

        // Exceptions are always shown. Information and Debug follow the info box, Warning follows
        // the warnings box, and Error and Trace follow the errors box. Only entries that pass are
        // added to the list and sent to clients.
        if (e.Type == LogTypes.Exception ||
            (((e.Type == LogTypes.Information || e.Type == LogTypes.Debug) && InfoCheckBox.IsChecked == true) ||
             (e.Type == LogTypes.Warning && WarningsCheckBox.IsChecked == true) ||
             ((e.Type == LogTypes.Error || e.Type == LogTypes.Trace) && ErrorsCheckBox.IsChecked == true)))
        {
            LogListBox.Items.Add(e);

            // The packet carries the entry's time converted to local time and the log type as its
            // enum name.
            ServerLogPacket packet = new ServerLogPacket
            {
                Timestamp = e.Timestamp.ToLocalTime().DateTime,
                LogType = e.Type.ToString(),
                Message = e.Message
            };

            _app.RenderManager.ClientsCommunication.Send(packet);
        }

        // Counting runs for every entry of these types, independent of the checkbox filter above.
        if (e.Type == LogTypes.Error || e.Type == LogTypes.Trace)
        {
            _errorCount++;
            ErrorsCountTextBlock.Text = _errorCount.ToString();
        }

        if (e.Type == LogTypes.Warning)
        {
            _warningCount++;
            WarningsCountTextBlock.Text = _warningCount.ToString();
        }

        if (e.Type == LogTypes.Information || e.Type == LogTypes.Debug)
        {
            _infoCount++;
            InfoCountTextBlock.Text = _infoCount.ToString();
        }
    }

    #endregion

    /// <summary>
    /// After 2 seconds the log filter is reset to show errors only; entries logged earlier were
    /// filtered by whatever states the checkboxes had then.
    /// </summary>
    private async Task ResetLogTypesDelay()
    {
        try
        {
            await Task.Delay(2000);
            Dispatcher.Invoke(ResetLogTypesInvoke);
        }
        catch (Exception ex)
        {
            _app.Log.Log(ex);
        }
    }

    private void ResetLogTypesInvoke()
    {
        ErrorsCheckBox.IsChecked = true;
        WarningsCheckBox.IsChecked = false;
        InfoCheckBox.IsChecked = false;
    }

    private async Task ShowRenderTypeTask()
    {
        try
        {
            // The render window is shown in the taskbar half a second after load.
            await Task.Delay(500);

            Dispatcher.Invoke(() =>
            {
                _app.RenderManager.RenderWindow.ShowInTaskbar = true;
            });
        }
        catch (Exception ex)
        {
            _app.Log.Log(ex);
        }
    }

    /// <summary>
    /// Runs every 5 seconds on the UI thread. The NDI item shows name, machine, frame rate and
    /// render time in milliseconds with two decimals, and is disabled while there is no NDI output.
    /// </summary>
    private void RenderTimerLoop()
    {
        if (_app.RenderManager.NdiOutput != null)
        {
            NdiItem.IsEnabled = true;

            NdiItem.Content =
                $"[{_app.RenderManager.Settings.NdiName}] [{Environment.MachineName}] [{
                    _app.RenderManager.NdiOutput.Fps} FPS] [Render: {_app.RenderManager.NdiOutput.FrameRenderDuration
                    .TotalMilliseconds:0.00}]";
        }
        else
        {
            NdiItem.IsEnabled = false;
        }

        RenderItem.Content =
            $"[CPU Render: {_app.RenderManager.FPS} FPS] [All: {_processCounter.NextValue():0.00}% CPU, {
                _cpuCounter.NextValue():0.00}MB RAM]";

        // The layouts overview is also refreshed by the timer while its tab is selected.
        if (RenderLayoutsTabItem.IsSelected)
        {
            RefreshRenderLayoutsItemsSource();
        }
    }

    private void LogBindingError(string message)
    {
        // Binding failures reported by the listener are logged as warnings.
        _app.Log.Log(LogTypes.Warning, message);
    }

    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter reapplies the geometry even when the text did not change.
        if (e.Key == Key.Enter)
        {
            SettingsChanged();
        }
    }

    /// <summary>
    /// Starts the given editor with the current layout's XAML file as its only argument; with no
    /// current layout nothing is started.
    /// </summary>
    private void Editor(string? editor)
    {
        RenderLayoutControl? layout = _app.RenderManager.CurrentLayout;

        if (layout == null)
        {
            return;
        }

        Process.Start(editor, new[] { layout.XamlFilename });
    }

    private void EditVsCode_Click(object sender, RoutedEventArgs e)
    {
        Editor(_openVsCodePath);
    }

    private void EditVisualStudio_Click(object sender, RoutedEventArgs e)
    {
        Editor(_openVsPath);
    }

    /// <summary>
    /// The mirror of RenderManager_BrightnessChanged. The value is truncated to int (57.8 becomes
    /// 57), and the manager's event is detached meanwhile so it does not set the slider back.
    /// </summary>
    private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        _app.RenderManager.BrightnessChanged -= RenderManager_BrightnessChanged;
        _app.RenderManager.ChangeBrightness((int) e.NewValue);
        _app.RenderManager.BrightnessChanged += RenderManager_BrightnessChanged;
    }
}
