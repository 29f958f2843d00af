using evdaro.Settings;
using Screens.Packets;
using ScreensClient.Screens;
using System.Collections.ObjectModel;

namespace ScreensClient
{
    /// <summary>
    /// Per-user state such as window position, theme and recent files, kept separate from Config.
    /// </summary>
    public class Settings : ISettingsWithConfig
    {
        #region Fields
        private evdaro.Wpf.Settings.WindowPersistanceSettings windowPosition = new evdaro.Wpf.Settings.WindowPersistanceSettings();
        private string locale;

        private string lastLoadedConfigFilename;
        private List<string> lastLoadedConfigFilenames = new List<string>();

        private evdaro.Wpf.Themes.ThemeSettings theme = new evdaro.Wpf.Themes.ThemeSettings();
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the window position.
        /// </summary>
        /// <value>
        /// The window position.
        /// </value>
        public evdaro.Wpf.Settings.WindowPersistanceSettings WindowPosition { get => windowPosition; set => windowPosition = value; }
        /// <summary>
        /// Gets or sets the locale.
        /// </summary>
        /// <value>
        /// The locale.
        /// </value>
        public string Locale { get => locale; set => locale = value; }
        /// <summary>
        /// Gets or sets the last loaded configuration filename.
        /// </summary>
        /// <value>
        /// The last loaded configuration filename.
        /// </value>
        public string LastLoadedConfigFilename { get => lastLoadedConfigFilename; set => lastLoadedConfigFilename = value; }
        /// <summary>
        /// Gets or sets the last loaded configuration filenames.
        /// </summary>
        /// <value>
        /// The last loaded configuration filenames.
        /// </value>
        public List<string> LastLoadedConfigFilenames { get => lastLoadedConfigFilenames; set => lastLoadedConfigFilenames = value; }
        /// <summary>
        /// Gets or sets the theme.
        /// </summary>
        /// <value>
        /// The theme.
        /// </value>
        public evdaro.Wpf.Themes.ThemeSettings Theme { get => theme; set => theme = value; }
        #endregion

    }

    /// <summary>
    /// Holds the working data: connection settings, layouts and sequences, and flags read by
    /// MainWindow.
    /// </summary>
    public class Config : IConfig
    {
        #region Fields
        private string name;
        private ScreensClientSettings screensClientSettings = new ScreensClientSettings();
        private ObservableCollection<LayoutPacket> layouts = new ObservableCollection<LayoutPacket>();
        private ObservableCollection<SequencePacket> sequences = new ObservableCollection<SequencePacket>();
        /// <summary>
        /// Defaults to 100; nothing here limits the range.
        /// </summary>
        private int brightness = 100;
        /// <summary>
        /// When true, MainWindow asks for the disk layout list after each connect.
        /// </summary>
        private bool requestLayoutInformationFromServer = true;
        private bool showWithoutLoading = true;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get => name; set => name = value; }
        /// <summary>
        /// Gets or sets the screens client settings.
        /// </summary>
        /// <value>
        /// The screens client settings.
        /// </value>
        public ScreensClientSettings ScreensClientSettings { get => screensClientSettings; set => screensClientSettings = value; }
        /// <summary>
        /// Gets or sets the layouts.
        /// </summary>
        /// <value>
        /// The layouts.
        /// </value>
        public ObservableCollection<LayoutPacket> Layouts { get => layouts; set => layouts = value; }
        /// <summary>
        /// Gets or sets the sequences.
        /// </summary>
        /// <value>
        /// The sequences.
        /// </value>
        public ObservableCollection<SequencePacket> Sequences { get => sequences; set => sequences = value; }
        /// <summary>
        /// Gets or sets the brightness.
        /// </summary>
        /// <value>
        /// The brightness.
        /// </value>
        public int Brightness { get => brightness; set => brightness = value; }
        /// <summary>
        /// Gets or sets a value indicating whether [request layout information from server].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [request layout information from server]; otherwise, <c>false</c>.
        /// </value>
        public bool RequestLayoutInformationFromServer { get => requestLayoutInformationFromServer; set => requestLayoutInformationFromServer = value; }
        /// <summary>
        /// Gets or sets a value indicating whether [show without loading].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show without loading]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWithoutLoading { get => showWithoutLoading; set => showWithoutLoading = value; }
        #endregion
    }
}
