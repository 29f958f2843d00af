/*
 * Main window that connects the shared ScreensClient from App to the UI. On load it subscribes to
 * connection and packet events, connects, fills the host box and builds the layout list from the
 * config. The layout list is rebuilt on load and again whenever the config is reloaded, by
 * wrapping each stored LayoutPacket in a GenericLayout and resetting the DataContext. Each time a
 * connection comes up, the window asks the server for its on-disk layout information and shows the
 * working directory from each reply; server log packets go to a capped list. Most menu and button
 * handlers turn user input into packets sent through the same client.
 */
using evdaro.Communication;
using evdaro.Communication.Extensions;
using evdaro.Wpf.CommandBindings;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Settings;
using evdaro.Wpf.Windows;
using Screens.Packets;
using ScreensClient.Screens;
using SoftwareUpdate;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
namespace ScreensClient
{
    public partial class MainWindow
    {
        #region Fields
        private ObservableCollection<GenericLayout> layouts = new ObservableCollection<GenericLayout>();
        /// <summary>
        /// This initializer runs when the window is constructed, so App.Helper must already exist;
        /// App.OnStartup creates it before calling new MainWindow(). LoadLayouts later reassigns
        /// this field from the same source.
        /// </summary>
        private Config config = ((App)Application.Current).Helper.Config.Value;
        private App app;
        private SoftwareUpdateService softwareUpdateService;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the layouts.
        /// </summary>
        /// <value>
        /// The layouts.
        /// </value>
        public ObservableCollection<GenericLayout> Layouts { get => layouts; set => layouts = value; }
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public Config Config { get => config; set => config = value; }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            this.SetTheme();

            InitializeComponent();
        }
        #endregion
        #region Methods
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers below use app, so they depend on this assignment having run in
            // Window_Loaded.
            app = Application.Current as App;

            // The debug menu is shown only while a debugger is attached.
            this.DebugMenuItem.Visibility = System.Diagnostics.Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;

            new WindowPersistance(this, app.Helper.Settings.Value.WindowPosition);

            app.ScreensClient.AddElement(this.ServerPortItem);
            // The handlers are attached before Connect, so a state change raised during or after
            // connecting still reaches ScreensClient_ConnectionStateChanged.
            app.ScreensClient.ObjectReceived += this.ScreensClient_ObjectReceived;
            app.ScreensClient.ConnectionStateChanged += this.ScreensClient_ConnectionStateChanged;
            app.ScreensClient.Connect();

            // Ports[0] exists here because App.OnStartup adds a default port when the configured
            // list is empty.
            this.ServerHostTextBox.Text = app.Helper.Config.Value.ScreensClientSettings.Ports[0].TcpClient.RemoteHost;

            // Reloading the config rebuilds the layout list through LoadLayouts.
            app.Helper.Config.SettingsLoaded += this.Config_SettingsLoaded; ;

            this.LoadLayouts();

            // Bindings are read from the helper's keyboard bindings file and started against this
            // window; EditKeyboardBindingsMenuItem_Click later opens this same instance for
            // editing.
            app.KeyBindings = new ScreensKeyboardBindings();
            app.KeyBindings.Start(app.Helper.KeyboardBindingsFilename, this);

            // Any failure in the update check is swallowed so the window still finishes loading;
            // softwareUpdateService may then be null.
            try
            {
                this.softwareUpdateService = new SoftwareUpdateService(SoftwareUpdateServiceSettings.ForEvdaroAppService("ScreensPro"));
                // A result of true closes the window.
                var closeRequested = this.softwareUpdateService.AutomaticallyCheckForUpdatesAndShowDialog(w => w.SetTheme());
                if (closeRequested == true)
                {
                    this.Close();
                }
            }
            catch (Exception) { }

            // This runs after the update check, whether or not the check threw.
            this.PreviewControl.Start(app.ScreensClient);
        }

        private void Config_SettingsLoaded(object? sender, evdaro.Settings.SettingsLoadedEventArgs e)
        {
            this.LoadLayouts();
        }

        private void LoadLayouts()
        {
            foreach (LayoutPacket layout in app.Helper.Config.Value.Layouts)
            {
                foreach (SetPropertyPacket property in layout.Properties)
                {
                    //Encounter old deserialized values from an older version of Config, so the value are not converted into the correct type. Correct them here
                    if (property.Value is JsonElement)
                    {
                        var json = (JsonElement)property.Value;
                        // Only string-kinded elements are converted; numbers, booleans, arrays and
                        // objects stay as JsonElement.
                        if (json.ValueKind == JsonValueKind.String) { property.Value = json.GetString(); }
                    }
                }
            }
            // Each config layout is wrapped in a new GenericLayout together with the shared
            // ScreensClient, and the previous wrappers are discarded.
            this.Layouts = new ObservableCollection<GenericLayout>(app.Helper.Config.Value.Layouts.Select(layout => new GenericLayout(this.app.ScreensClient, layout)));
            this.Config = app.Helper.Config.Value;
            // Layouts and Config raise no change notification, and setting DataContext to the
            // object it already holds does not refresh bindings, so it is cleared first to make
            // every binding re-read.
            this.DataContext = null;
            this.DataContext = this;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // The title bar brushes switch between activated and deactivated resource variants;
            // FindResource throws if a key is missing.
            this.TitleBarBackground = this.FindResource("AppSpecificTitleBarBackgroundBrushActivated") as Brush;
            this.TitleBarForeground = this.FindResource("AppSpecificTitleBarForegroundBrushActivated") as Brush;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.TitleBarBackground = this.FindResource("AppSpecificTitleBarBackgroundBrushDeactivated") as Brush;
            this.TitleBarForeground = this.FindResource("AppSpecificTitleBarForegroundBrushDeactivated") as Brush;
        }

        private void ScreensClient_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // The request is sent only when the connection is up and
            // RequestLayoutInformationFromServer is true, which is its default in Config.
            if (e.ConnectionState == ConnectionState.Connected && app.Helper.Config.Value.RequestLayoutInformationFromServer)
            {
                app.ScreensClient.Send(new RequestRenderLayoutsOnDiskPacket());
            }
        }

        private void ScreensClient_ObjectReceived(object? sender, evdaro.Communication.ObjectReceivedEventArgs e)
        {
            // Packet types other than these three are ignored.
            if (e.Object is RenderLayoutsOnDiskPacket) this.LayoutsOnDiskChanged(e.Object as RenderLayoutsOnDiskPacket);
            else if (e.Object is ServerLogPacket) this.LogReceived(e.Object as ServerLogPacket);
            else if (e.Object is RenderLayoutsOnDiskChangedPacket) this.RenderLayoutsOnDiskChanged();
        }

        private void RenderLayoutsOnDiskChanged()
        {
            // A change notice from the server is answered with a fresh request, and the
            // RenderLayoutsOnDiskPacket reply then updates the working directory text.
            app.ScreensClient.Send(new RequestRenderLayoutsOnDiskPacket());
        }

        private void LogReceived(ServerLogPacket packet)
        {
            // Dispatcher.Invoke runs the update on the window's UI thread whichever thread raises
            // ObjectReceived, and blocks that thread until the update completes.
            this.Dispatcher.Invoke(() =>
            {
                // The list is cleared outright once it holds more than 500 entries: at 500 an
                // insert makes 501, and the next message clears it and leaves 1, so it never
                // exceeds 501. The newest entry goes to index 0 as "HH:mm:ss", a tab, then the
                // message.
                if (this.ServerLogListBox.Items.Count > 500) { this.ServerLogListBox.Items.Clear(); }
                this.ServerLogListBox.Items.Insert(0, packet.Timestamp.ToString("HH:mm:ss") + "\t" + packet.Message);
            });
        }

        private void LayoutsOnDiskChanged(RenderLayoutsOnDiskPacket packet)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Only the working directory from the reply is shown.
                this.ServerWorkingDirectoryTextBlock.Text = packet.WorkingDirectory;
            });
        }

        private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            app.Helper.Settings.Value.ShowSettingsWindow("Settings");
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The four text boxes are sent as typed, so Value is a string here, for example "50"
            // rather than the number 50.
            var packet = new SetPropertyPacket() { LayoutName = this.LayoutNameTextBox.Text, ElementName = this.ElementNameTextBox.Text, PropertyName = this.PropertyNameTextBox.Text, Value = this.ValueTextBox.Text! };
            app.ScreensClient.Send(packet);
        }

        private void AddLayout_Click(object sender, RoutedEventArgs e)
        {
            // The new layout goes both into the displayed list and into the config's Layouts, so a
            // later LoadLayouts rebuild from the config still contains it.
            GenericLayout layout = new GenericLayout(app.ScreensClient, new LayoutPacket());
            this.Layouts.Add(layout);
            app.Helper.Config.Value.Layouts.Add(layout.Layout);
        }

        private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, so a slider value of 57.9 sends 57; a packet is sent
            // on every value change.
            var packet = new ChangeBrightnessPacket() { Brightness = (int)e.NewValue };
            app.ScreensClient.Send(packet);
        }

        private void AddSequence_Click(object sender, RoutedEventArgs e)
        {
            var packet = new SequencePacket();
            // Only the config collection changes; nothing is sent to the server.
            app.Helper.Config.Value.Sequences.Add(packet);
        }

        private void ConnectMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The client is disconnected before the host from ServerHostTextBox is written to the
            // first port, so the following Connect uses the new host.
            app.ScreensClient.Disconnect();
            app.ScreensClient.Settings.Ports[0].TcpClient.RemoteHost = this.ServerHostTextBox.Text;
            app.ScreensClient.Connect();
        }

        private void DisconnectMenuItem_Click(object sender, RoutedEventArgs e)
        {
            app.ScreensClient.Disconnect();
        }

        private void MainWindow_AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow.Show("ScreensPro Client", this);
        }

        private void AddSequenceItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DeleteSequenceItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ApplySequenceButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MainWindow_Closing(object? sender, CancelEventArgs e)
        {
        }

        private void ConfigAppBarControl_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ConfigAppBarControl).Initialize(this.app.Helper, null);
        }

        private void PreviewGroupBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            app.ScreensClient.RequestLiveSnapshot();
        }

        private void CheckForUpdatesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // If the service could not be created in Window_Loaded it is null, so closeRequested
            // is null and nothing happens.
            var closeRequested = this.softwareUpdateService?.CheckForUpdatesAndShowDialog(w => w.SetTheme());
            if (closeRequested == true)
            {
                this.Close();
            }
        }
        private void EditKeyboardBindingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            EditKeyboardBindingsWindow.Show(app.KeyBindings);
        }

        private void PreviewControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void UnloadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each local layout is unloaded first, then a single UnloadAllLayoutsPacket is sent.
            foreach (var layout in this.Layouts)
            {
                layout.Unload();
            }
            app.ScreensClient.Send(new UnloadAllLayoutsPacket());
        }
        #endregion
    }
}
