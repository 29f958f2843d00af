using evdaro.Logging;
using evdaro.Screens;
using evdaro.Settings;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using ScreensClient.Screens;
using System.Text.Json.Serialization;
using System.Windows;

namespace ScreensClient
{
    public partial class App : Application
    {
        #region Fields
        private ApplicationHelper<Settings, Config> helper;
        private evdaro.Logging.Logging log;
        private Screens.ScreensClient  screensClient;
        private ScreensKeyboardBindings keyBindings;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the helper.
        /// </summary>
        /// <value>
        /// The helper.
        /// </value>
        public ApplicationHelper<Settings, Config> Helper { get => helper; set => helper = value; }
        /// <summary>
        /// Gets or sets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        public evdaro.Logging.Logging Log { get => log; set => log = value; }
        /// <summary>
        /// Gets or sets the screens client.
        /// </summary>
        /// <value>
        /// The screens client.
        /// </value>
        public Screens.ScreensClient ScreensClient { get => screensClient; set => screensClient = value; }
        /// <summary>
        /// Gets or sets the keyboard bindings.
        /// </summary>
        /// <value>
        /// The keyboard bindings.
        /// </value>
        internal ScreensKeyboardBindings KeyBindings { get => keyBindings; set => keyBindings = value; }
        #endregion

        /// <summary>
        /// Raises the Startup event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.StartupEventArgs" /> that contains the event data.</param>
        protected override async void OnStartup(StartupEventArgs e)
        {
            this.AttachExceptionHandler();

            // The converter list lets CommunicationSettings in the config deserialize as
            // ScreensPortSettings, the concrete port type added further down.
            this.Helper = new ApplicationHelper<Settings, Config>("ScreensPro Client", "ScreensProClient", e.Args, null, new List<JsonConverter> {new CustomJsonConverter<evdaro.Communication.CommunicationSettings>(new []{typeof(ScreensPortSettings)})  });
            // Logging is awaited before anything else uses this.Log; because OnStartup is async
            // void, the window is created only after this await completes.
            this.Log = await this.Helper.GetLoggingAsync("Log");

            // The handler always returns null, so any assembly the runtime cannot resolve still
            // fails to load exactly as it would without it.
            AppDomain.CurrentDomain.AssemblyResolve += (object a, ResolveEventArgs b) => {
                return null;
            };

            this.SetTheme(this.Helper.Settings.Value.Theme);
            this.SetLanguage(this.Helper.Settings.Value.Locale);

            // MainWindow reads Ports[0] unconditionally, so a config with no ports gets one
            // default port here, before the client and window are built.
            if (this.Helper.Config.Value.ScreensClientSettings.Ports.Count == 0)
            {
                this.Helper.Config.Value.ScreensClientSettings.Ports.Add(new ScreensPortSettings());
            }

            // The ScreensClient constructor reads Helper.Config, so it must run after Helper is
            // assigned and the port list is filled.
            this.ScreensClient = new Screens.ScreensClient();

            this.MainWindow = new MainWindow();
            this.MainWindow.Show();

            base.OnStartup(e);
        }

        /// <summary>
        /// Raises the Exit event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.ExitEventArgs" /> that contains the event data.</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Helper is assigned in OnStartup after an await; an exit before that point would find
            // it null here.
            this.Helper.Close();
            base.OnExit(e);
        }
    }
}
