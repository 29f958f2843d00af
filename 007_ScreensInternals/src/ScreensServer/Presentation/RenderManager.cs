/*
 * Hosts the render side of the server: it owns the render window, loads XAML layouts into its
 * areas, and applies commands from connected clients and data sources to those layouts. StartAsync
 * must run first. It resolves the working directory, then builds the window, the optional NDI and
 * Decklink outputs, the styles and the file watcher. After that it loads the configured
 * background, overlay and startup layouts, opens the client ports and starts the sources. Packet
 * handlers then find a layout by its sanitized unique name among the children of the window's
 * areas and forward the request, or broadcast it when no layout is named. Stop undoes startup: it
 * stops the sources, resets the shared Globals and SourceGlobals, closes the ports and outputs,
 * closes the window and disposes the watcher.
 */
using evdaro.Decklink;
using evdaro.Extensions;
using StringExtensions = evdaro.Extensions.StringExtensions;
using evdaro.Logging;
using evdaro.Ndi;
using evdaro.Wpf.Extensions;
using Microsoft.Web.WebView2.Core;
using Screens.Controls;
using Screens.Packets;
using ScreensInternals.Localization;
using ScreensInternals.Sources;
using ScreensServer.Communication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Transitionals.Controls;
using TransitionEventArgs = Transitionals.Controls.TransitionEventArgs;
using Drawing = System.Drawing;
using Color = System.Windows.Media.Color;
using evdaro.Wpf;

namespace ScreensServer.Presentation
{
    /// <summary>
    /// Instances are built around a UI dispatcher; the WPF objects of the render window belong to
    /// that dispatcher's thread, which is why the file watcher handler and the disk listing marshal
    /// onto uiThread.
    /// </summary>
    public class RenderManager : NotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Settings; handlers hooked in StartAsync stay on the settings object
        /// that was current at that moment, even if the property is replaced later.
        /// </summary>
        private RenderManagerConfigSettings settings;
        #region Core properties
        //============================================================

        public RenderManagerConfigSettings Settings { get => settings; set => settings = value; }
        public Logging Log { get => log; set => log = value; }
        public RenderLayoutControl CurrentLayout { get => currentLayout; set => currentLayout = value; }
        public SequenceDispatcher SequenceDispatcher { get => sequenceDispatcher; set => sequenceDispatcher = value; }
        public RenderManagerGlobalSettings GlobalSettings => globalSettings;
        public ClientsCommunication ClientsCommunication { get => clientsCommunication; set => clientsCommunication = value; }
        public TextClientsCommunication TextClientsCommunication { get => textClientsCommunication; set => textClientsCommunication = value; }
        /// <summary>
        /// Static and true by default; any RenderManager constructor sets it to false, so it reads
        /// true only in a process that has not built one.
        /// </summary>
        public static bool IsDesignMode { get => isDesignMode; set => isDesignMode = value; }

        /// <summary>
        /// Both dictionaries are ExpandoObject instances, so keys written here are also readable as
        /// dynamic members. Stop replaces both with new, empty objects, so references taken before
        /// a Stop no longer see new values.
        /// </summary>
        public IDictionary<string, object> Globals { get => globals; set => globals = value; }
        public IDictionary<string, object> SourceGlobals { get => sourceGlobals; set => sourceGlobals = value; }
        public ObservableCollection<SourceBase> Sources { get => sources; set => sources = value; }

        private IDictionary<string, object> globals = new ExpandoObject();
        private IDictionary<string, object> sourceGlobals = new ExpandoObject();
        private ObservableCollection<SourceBase> sources = new ObservableCollection<SourceBase>();
        /// <summary>
        /// MinValue makes the very first rendered frame close a one-second window at once, see
        /// OnFrameUpdating.
        /// </summary>
        private DateTime fpsLastTime = DateTime.MinValue;

        /// <summary>
        /// Queue of layouts recorded at transition starts, unloaded oldest first as later
        /// transitions end.
        /// </summary>
        private List<RenderLayoutControl> removeAfterTransitionList = new List<RenderLayoutControl>();
        /// <summary>
        /// Resolved paths of the configured style files, kept so OnFileChange can tell whether a
        /// changed file is a style.
        /// </summary>
        private List<string> styleFilenames = new List<string>();

        /// <summary>
        /// Main windows for which ApplyHighDpiFix has already scaled the render window, so the
        /// division happens once per window.
        /// </summary>
        private List<Window> dpiFixedWindows = new List<Window>();
        internal Dispatcher uiThread;
        private readonly RenderManagerGlobalSettings globalSettings;
        private ClientsCommunication clientsCommunication;
        private TextClientsCommunication textClientsCommunication;
        private Logging log;
        private RenderLayoutControl currentLayout;
        private SequenceDispatcher sequenceDispatcher;
        private static bool isDesignMode = true;
        private string initialConfigFilename;
        /// <summary>
        /// Layout that was the transition content when the latest transition began; it moves into
        /// removeAfterTransitionList when the next one begins.
        /// </summary>
        private RenderLayoutControl layoutToRemove;
        private int fps;
        private int frameCount;
        /// <summary>
        /// Set at the end of StartAsync and cleared in Stop.
        /// </summary>
        internal bool IsRenderManagerRunning;
        #endregion
        public RenderManager(Dispatcher dispatcher, RenderManagerGlobalSettings globalSettings, RenderManagerConfigSettings settings, Logging log = null)
        {
            // Static flag, shared by every instance.
            IsDesignMode = false;
            this.uiThread = dispatcher;
            this.globalSettings = globalSettings;
            Settings = settings;
            Log = log ?? Logging.Default;
            // The communication objects get the port settings here and again in StartAsync just
            // before Connect, so the ports used are those of the Settings current at start time.
            ClientsCommunication = new ClientsCommunication(this, dispatcher, settings.ScreensClientPort);
            TextClientsCommunication = new TextClientsCommunication(this, dispatcher, settings.TextClientPort);
            this.SequenceDispatcher = new SequenceDispatcher(this);
        }

        /// <summary>
        /// Watches for saved or renamed .xaml files so OnFileChange can unload layouts and reload
        /// styles; a failure, such as a directory that does not exist, is only logged and leaves
        /// the watcher created but not raising events.
        /// </summary>
        private void StartLayoutWatcher()
        {
            try
            {
                watcher = new FileSystemWatcher();
                // The watched path is Path.GetDirectoryName of the resolved working directory,
                // with subdirectories included.
                watcher.Path = Path.GetDirectoryName(WorkingDirectory);
                watcher.IncludeSubdirectories = true;
                watcher.Filter = "*.xaml";
                // Changes to name, attributes, size or last write time raise Changed or Renamed;
                // one save can raise several events, and each is handled separately.
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite;
                watcher.Changed += OnFileChange;
                watcher.Renamed += OnFileChange;
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                Log.Log(ex, "Unable to start file change watcher in " + WorkingDirectory);
            }
        }

        /// <summary>
        /// Resolves the configured directory. Null stays null, and a rooted path is used as is. A
        /// relative one is combined with the folder of the config file given to StartAsync, so a
        /// config file in C:\Cfg with the setting Layouts yields C:\Cfg\Layouts. The relative case
        /// needs StartAsync to have stored that filename first.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                if (Settings.WorkingDirectory == null)
                {
                    return null;
                }
                
                if (Path.IsPathRooted(Settings.WorkingDirectory))
                {
                    return Settings.WorkingDirectory;
                }

                return Path.Combine(Path.GetDirectoryName(initialConfigFilename), Settings.WorkingDirectory);
            }
        }
        /// <summary>
        /// Watcher events arrive on a thread-pool thread, so the whole handler runs through
        /// uiThread, where the layout controls and the style dictionaries live.
        /// </summary>
        private async void OnFileChange(object sender, FileSystemEventArgs e)
        {
            // Check if layout is affected, in that case unload and send update packet
            await uiThread.Invoke(async () =>
            {
                Log.Log(StringExtensions.Format(Strings.ProjectFileChanged, e.Name));
                var isAnyLayoutAffected = false;
                // Matches by full path, ignoring case, against the transition content and the four
                // areas, so a file shown under several unique names unloads each of them.
                var affectedLayouts = GetActiveAndPreviewRenderLayoutControls().Where(t => string.Equals(t.XamlFilename, e.FullPath, StringComparison.InvariantCultureIgnoreCase));
               
                foreach (var layout in affectedLayouts)
                {
                    isAnyLayoutAffected = true;
                    Log.Log(StringExtensions.Format(Strings.LayoutAffected, e.Name));
                    // Affected layouts are only unloaded here; nothing in this handler loads them
                    // again.
                    await layout.UnloadLayoutAsync();
                }
                        
                
                if (isAnyLayoutAffected)
                {
                    // Sent once per event, however many layouts matched.
                    ClientsCommunication.Send(new RenderLayoutsOnDiskChangedPacket());
                }

                var styleAffected = false;
                // Compares against the paths stored by LoadStyles, ignoring case; one changed
                // style file reloads all styles, not only that one.
                foreach (var filename in styleFilenames.Where(t => string.Equals(t, e.FullPath, StringComparison.InvariantCultureIgnoreCase)))
                {
                    styleAffected = true;
                    Log.Log(StringExtensions.Format(Strings.StyleAffected, e.Name));
                }

                if (styleAffected)
                {
                    LoadStyles();
                }
            });
        }
        /// <summary>
        /// Created by StartLayoutWatcher and null until StartAsync reaches that call, which is why
        /// Stop checks it.
        /// </summary>
        FileSystemWatcher watcher;
        #region Initialization and shutdown
        //============================================================
        public RenderWindow RenderWindow { get; set; }
        /// <summary>
        /// Start rendering
        /// </summary>
        public async Task StartAsync(string configFilename, string defaultWorkingDirectory, Window mainWindow)
        {
            // Needed by the WorkingDirectory property to resolve a relative setting, so it must be
            // stored before anything below reads WorkingDirectory.
            initialConfigFilename = configFilename;

            if (globalSettings.FfmpegPath.IsNotNullOrEmpty())
            {
                // FFmpeg is optional: with no path configured it is skipped, and a failed load is
                // only logged, so startup continues without it.
                Unosquare.FFME.Library.FFmpegDirectory = globalSettings.FfmpegPath;
                try
                {
                    if (Unosquare.FFME.Library.LoadFFmpeg())
                    {
                        var ffmpegVersion = Unosquare.FFME.Library.FFmpegVersionInfo;
                        Log.Log(LogTypes.Information, $"FFMPEG loaded ({ffmpegVersion})");
                    }
                    else
                    {
                        Log.Log(LogTypes.Error, $"Unable to load FFMPEG");
                    }
                } catch (Exception ex)
                {
                    Log.Log(ex, $"Error loading FFMPEG libraries: {ex.Message}");
                }
            }

            try
            {
                // Queried only to log the WebView2 runtime version; a failure is logged and
                // startup continues.
                var environment = await WebbrowserElement.GetEnvironmentAsync();
                Log.Log(LogTypes.Information, $"WebView2 loaded ({environment.BrowserVersionString})");

            } catch (Exception ex)
            {
                Log.Log(ex, $"Unable to load WebView2, please start setup again and enable WebView2 installation: {ex.Message}");
            }

            // Hooked before the defaults below are written, so later WorkingDirectory changes are
            // relayed as this object's own WorkingDirectory change.
            Settings.PropertyChanged += Settings_PropertyChanged;
            // Non-positive sizes fall back to 320 by 240.
            if (Settings.RenderScreenWidth <= 0)
            {
                Settings.RenderScreenWidth = 320;
            }

            if (Settings.RenderScreenHeight <= 0)
            {
                Settings.RenderScreenHeight = 240;
            }

            // With no working directory configured, the startup layout and a 240 by 80 window
            // replace the values set above. This check must run before the next block assigns the
            // default directory, or it would never match.
            if (Settings.WorkingDirectory == null)
            {
                Settings.StartupLayoutFileName = "Startup.xaml";
                Settings.RenderScreenHeight = 80;
                Settings.RenderScreenWidth = 240;
            }

            if (Settings.WorkingDirectory == null)
            {
                // Check default working directory in this case
                Settings.WorkingDirectory = defaultWorkingDirectory;
                Log.Log(LogTypes.Warning, Strings.NoWorkingDirectory);
            }

            // WorkingDirectory here is the resolved path; if it does not exist the setting is
            // replaced by the default directory, which is then used without a further check.
            if (Directory.Exists(WorkingDirectory))
            {
                Log.Log(LogTypes.Information, StringExtensions.Format(Strings.WorkingDirectorySet, Settings.WorkingDirectory));
            } else
            {
                Settings.WorkingDirectory = defaultWorkingDirectory;
                Log.Log(LogTypes.Warning, Strings.WorkingDirectoryDoesNotExist);
            }

            // WorkingDirectory is computed, so bindings to it are told to refresh once the setting
            // has been settled.
            OnPropertyChanged("WorkingDirectory");


            // Makes the resolved working directory the process current directory, so relative
            // paths used elsewhere in the process resolve against it.
            Directory.SetCurrentDirectory(WorkingDirectory);

            // Create window
            RenderWindow = new RenderWindow(this) { Topmost = Settings.RenderScreenIsTopMost };

            // Set position and size
            RenderWindow.SetPositionAndSize();

            // Transition handlers are hooked only when a transition mode is set; with
            // TransitionModes.None, OnTransitionBeginning and OnTransitionEnded never run and
            // removeAfterTransitionList stays empty.
            if (Settings.TransitionMode != TransitionModes.None)
            {
                RenderWindow.TransitionElement.TransitionBeginning += OnTransitionBeginning;
                RenderWindow.TransitionElement.TransitionEnded += OnTransitionEnded;
            }
            
            // mainWindow must already have a presentation source, since ApplyHighDpiFix reads its
            // device transform.
            if (Settings.DisableHighDpiScaling)
            {
                ApplyHighDpiFix(mainWindow);
            }

            // Apply settings
            if (Settings.BackgroundColor.IsNotNullOrEmpty() && !Settings.BackgroundColor.Equals("Transparent", StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    // ColorConverter accepts color names and hex forms such as #FF000000; an
                    // unknown value is logged and the previous background stays.
                    SolidColorBrush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Settings.BackgroundColor));
                    RenderWindow.Background = brush;
                }
                catch (Exception ex)
                {
                    Log.Log(ex, $"Unable to set background color to {Settings.BackgroundColor}: {ex.Message}");
                }
            }

            // Quotes are stripped so a path pasted with surrounding quotes still works; the image
            // replaces any background color set above, and a missing file is skipped without a log
            // entry.
            var backgroundImagePath = Settings.BackgroundImage?.Replace("\"", "");
            if (backgroundImagePath.IsNotNullOrEmpty() && File.Exists(backgroundImagePath))
            {
                try
                {
                    RenderWindow.Background = new ImageBrush(new BitmapImage(new Uri(backgroundImagePath)));
                } catch (Exception ex)
                {
                    Log.Log(ex, $"Unable to set background image to {backgroundImagePath}: {ex.Message}");
                }
            }

            // Applied last, so transparency overrides both color and image; AllowsTransparency can
            // only be changed before the window is shown, which happens further below.
            if (Settings.TransparentBackground)
            {
                RenderWindow.AllowsTransparency = true;
                RenderWindow.Background = Brushes.Transparent;
            }

            Log.Log(LogTypes.Information, StringExtensions.Format(Strings.RenderScreenSet, Settings.RenderScreensLeft, Settings.RenderScreensTop, Settings.RenderScreenWidth, Settings.RenderScreenHeight));

            // Init styles
            LoadStyles();

            RenderWindow.Finished += RenderWindow_Finished;
            RenderWindow.LogOccured += RenderWindow_LogOccured;

            // Show it
            RenderWindow.Show();

            // NDI frames are taken from LayoutRootArea; the NDI width and height default to the
            // render screen size when not set.
            if (Settings.IsNdi)
            {

                // Create NDI output
                int frameWidth = Settings.NdiWidth ?? Settings.RenderScreenWidth;
                int frameHeight = Settings.NdiHeight ?? Settings.RenderScreenHeight;
                try
                {
                    NdiOutput = new NdiOutput(Settings.NdiFramerate, Settings.NdiName, frameWidth, frameHeight, RenderWindow.LayoutRootArea);
                    RenderWindow.SetPositionAndSize();

                    // Used only in the log line: PAL reports 25, any other NdiFramerates value
                    // reports 50.
                    int framerate = Settings.NdiFramerate == NdiFramerates.PAL ? 25 : 50;
                    NdiOutput.Start();

                    // Reads the file version of the NDI runtime DLL next to the entry assembly; if
                    // that file is missing this throws after the output has started, and the catch
                    // logs it as an NDI start error.
                    var ndiVersion = FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Processing.NDI.Lib.x64.dll"));
                    Log.Log(LogTypes.Information, $"NDI output started: {Settings.NdiName}@{Environment.MachineName} ({frameWidth}x{frameHeight} @ {framerate} fps), NDI version {ndiVersion.FileVersion}");
                }
                catch (Exception ex)
                {
                    Logging.Default.Log(ex, "Error starting NDI: " + ex.Message);
                }
            }

            if (Settings.IsDecklink)
            {
                try
                {
                    // Device listing is informational; its failure does not prevent the attempt to
                    // start the output below.
                    var availableDevices = DecklinkHelper.GetDevicesDecklinkOutput();
                    if (availableDevices.Any())
                    {
                        Logging.Default.Log(LogTypes.Information, "Decklink devices: " + string.Join(", ", availableDevices.Select(k => $"{k.CardIndex}: {k.DeviceName} ({k.DeviceModel})")));
                    } else
                    {
                        Logging.Default.Log(LogTypes.Information, "No Decklink devices found.");
                    }
                } catch (Exception ex)
                {
                    Logging.Default.Log(ex, "Unable querying for decklink devices...");
                }

                try
                {
                    // DecklinkCardIndex.Value throws when no index is set; that, like any other
                    // start failure, is only logged.
                    DecklinkOutput = new DecklinkOutput(Settings.DecklinkCardIndex.Value, Settings.DecklinkFormat, RenderWindow.LayoutRootArea);
                    DecklinkOutput.Start();
                    RenderWindow.SetPositionAndSize();
                } catch (Exception ex)
                {
                    Logging.Default.Log(ex, "Error starting Blackmagic Design Decklink output");
                }
            }

            // Overrides the default DesiredFrameRate of every Timeline in the process, so
            // animations that set no rate of their own aim for this value.
            if (Settings.ForceFramerate > 0)
            {
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                        typeof(Timeline),
                        new FrameworkPropertyMetadata { DefaultValue = Settings.ForceFramerate.Value });
            }

            // Init file change detection
            StartLayoutWatcher();

            // Create default layout
            int layoutIndex = 0;
            // Each entry is either a file or file/name. For Clock/MainClock the file is Clock and
            // the unique name MainClock; without a slash the names are BackgroundLayout0,
            // BackgroundLayout1 and so on by position.
            foreach (var layout in Settings.BackgroundLayoutFilenames)
            {
                var path = layout;
                var uniqueName = $"BackgroundLayout{layoutIndex}";
                if (layout.Contains("/"))
                {
                    path = path.Substring(0, layout.IndexOf("/"));
                    uniqueName = layout.Substring(layout.IndexOf("/") + 1);
                }

                // Loaded and shown one after another in list order; if the unique name is already
                // loaded, LoadLayoutAsync returns that layout and it is shown again.
                await (await LoadLayoutAsync(path, uniqueName, true)).ShowLayoutAsync();
                layoutIndex++;
            }

            layoutIndex = 0;
            // Same parsing as above, with ForegroundLayout0 and upward as default names; these are
            // flagged as foreground, not background.
            foreach (var layout in Settings.OverlayLayoutFilenames)
            {
                var path = layout;
                var uniqueName = $"ForegroundLayout{layoutIndex}";
                if (layout.Contains("/"))
                {
                    path = path.Substring(0, layout.IndexOf("/"));
                    uniqueName = layout.Substring(layout.IndexOf("/") + 1);
                }

                await (await LoadLayoutAsync(path, uniqueName, isForegroundLayout: true)).ShowLayoutAsync();
                layoutIndex++;
            }

            // The startup layout is loaded and awaited, but showing it is not awaited; ShowLayout
            // with its default argument also unloads the overlay and transition layouts other than
            // this one.
            if (!string.IsNullOrEmpty(Settings.StartupLayoutFileName))
            {
                await LoadLayoutAsync(Settings.StartupLayoutFileName, "StartupLayout");
                _ = ShowLayout("StartupLayout");
            }

            // Start servers
            ClientsCommunication.Settings = Settings.ScreensClientPort;
            // Servers start only after the layouts above are loaded, so the first client commands
            // already find the configured layouts.
            ClientsCommunication.Connect();
            TextClientsCommunication.Settings = Settings.TextClientPort;
            TextClientsCommunication.Connect();

            // Start sources
            foreach (var sourceSettings in Settings.Sources)
            {
                // Settings of any other type are skipped without a log entry.
                if (sourceSettings is HttpSourceSettings httpSettings)
                {
                    Sources.Add(new HttpSource(httpSettings, this));
                }
                else if (sourceSettings is PortSourceSettings portSettings)
                {
                    Sources.Add(new PortSource(portSettings, this));
                }
                else if (sourceSettings is FileSourceSettings fileSettings)
                {
                    Sources.Add(new FileSource(fileSettings, this));
                }
            }

            // Every source is created before any is started.
            Sources.ForEach(t => t.Start());

            // Hooked last; from here on OnFrameUpdating counts rendered frames.
            CompositionTargetEx.FrameUpdating += OnFrameUpdating;
            IsRenderManagerRunning = true;
        }

        public int FPS { get => fps; set => fps = value; }

        /// <summary>
        /// Counts frames and publishes the count once at least one second has passed since the last
        /// publish. The first frame publishes at once because fpsLastTime starts at MinValue, so
        /// FPS reads 1 then. After that, 50 frames within a window of just over a second give FPS
        /// 50. FPS has a plain setter, so no change notification is raised.
        /// </summary>
        private void OnFrameUpdating(object sender, RenderingEventArgs e)
        {
            frameCount++;
            var now = DateTime.Now;
            if (now.Subtract(fpsLastTime).TotalSeconds >= 1)
            {
                FPS = frameCount;
                fpsLastTime = now;
                frameCount = 0;
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relays the settings change for the derived WorkingDirectory property; other setting
            // changes are ignored here.
            if (e.PropertyName == "WorkingDirectory")
            {
                OnPropertyChanged("WorkingDirectory");
            }
        }

        public int FramesPerSecond => 0;

        private void OnTransitionBeginning(object sender, TransitionEventArgs e)
        {
            // Transitions raised by SlideshowElement controls inside layouts arrive here too and
            // are ignored, so only layout transitions are counted.
            if (e.OriginalSource is SlideshowElement)
            {
                return;
            }

            // The layout noted at the previous transition start is queued, and the current content
            // is noted for the next one. With transitions A then B, the first start queues nothing
            // and notes A. The second start queues A and notes B, and the second end unloads A.
            if (layoutToRemove != null)
            {
                removeAfterTransitionList.Add(layoutToRemove);
            }

            layoutToRemove = RenderWindow.TransitionElement.Content as RenderLayoutControl;
        }

        private async void OnTransitionEnded(object sender, TransitionEventArgs e)
        {
            // Slideshow transitions are skipped here as well, so they never drain the queue.
            if (e.OriginalSource is SlideshowElement)
            {
                return;
            }



            // Only the oldest queued layout is unloaded per ended transition, and it leaves the
            // queue after its unload completes.
            var firstLayout = removeAfterTransitionList.FirstOrDefault();
            if (firstLayout != null)
            {
                await firstLayout.UnloadLayoutAsync();
                removeAfterTransitionList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Rebuilds the window's merged resource dictionaries from Settings.StyleFilenames in list
        /// order, so later files win for duplicate keys. Clearing first removes every merged
        /// dictionary of RenderWindow.Resources. A file that fails to parse is logged and skipped,
        /// but its path stays tracked, so saving a corrected version reloads it.
        /// </summary>
        private void LoadStyles()
        {
            styleFilenames.Clear();
            RenderWindow.Resources.MergedDictionaries.Clear();

            foreach (var s in Settings.StyleFilenames)
            {
                // Resolved like layouts: relative to the working directory, with .xaml added when
                // there is no extension.
                string filepath = GetFilename(s);
                styleFilenames.Add(filepath);

                try
                {
                    // The file's root must be a ResourceDictionary; any other root fails the cast
                    // and is logged.
                    var resourceDictionary = (ResourceDictionary)XamlReader.Parse(File.ReadAllText(filepath));
                    RenderWindow.Resources.MergedDictionaries.Add(resourceDictionary);
                    Log.Log($"Loaded style {s}");
                } catch (Exception ex)
                {
                    Log.Log(ex, $"Error loading style {s}");
                }
            }
        }

        /// <summary>
        /// Resets only Left and Top from settings; width and height are left as they are.
        /// </summary>
        public void RepositionWindow(Window mainWindow)
        {
            RenderWindow.Left = Settings.RenderScreensLeft;
            RenderWindow.Top = Settings.RenderScreensTop;

            if (Settings.DisableHighDpiScaling)
            {
                ApplyHighDpiFix(mainWindow);
            }
        }

        /// <summary>
        /// Divides the render window's position and size by the display scale of mainWindow,
        /// turning device pixels into WPF units. At 150 % scaling M11 is 1.5, so Left 1920 becomes
        /// 1280 and Width 1920 becomes 1280. Only the horizontal factor is tested. A window is
        /// recorded only when it was scaled, so at 100 % nothing is recorded and later calls check
        /// again.
        /// </summary>
        public void ApplyHighDpiFix(Window mainWindow)
        {
            if (dpiFixedWindows.Contains(mainWindow))
            {
                return;
            }

            // PresentationSource.FromVisual returns null for a window that has not been shown,
            // which makes this line throw.
            var compositionTarget = PresentationSource.FromVisual(mainWindow).CompositionTarget;
            var matrix = compositionTarget.TransformToDevice;

            if (matrix.M11 != 1)
            {
                RenderWindow.Left = RenderWindow.Left / matrix.M11;
                RenderWindow.Top = RenderWindow.Top / matrix.M22;


                RenderWindow.Width = RenderWindow.Width / matrix.M11;
                RenderWindow.Height = RenderWindow.Height / matrix.M22;

                dpiFixedWindows.Add(mainWindow);
            }
        }

        private void RenderWindow_LogOccured(object sender, LogOccuredRoutedEventArgs e)
        {
            // Null text is logged as an empty string; the numeric type is cast directly to
            // LogTypes.
            Log.Log((LogTypes)e.Type, e.Log ?? "");
        }

        /// <summary>
        /// Logs the element name, or the bracketed type name when it has none, then forwards the
        /// finish with its count to all clients.
        /// </summary>
        private void RenderWindow_Finished(object sender, FinishedRoutedEventArgs e)
        {
            // Send message to all connected clients
            Log.Log(LogTypes.Information, StringExtensions.Format(Strings.ElementFinished, e.ElementName.IsNotNullOrEmpty() ? e.ElementName : $"[{e.ElementType.Name}]", e.FinishCount));
            ClientsCommunication.Send(new ElementFinishedPacket() { LayoutName = e.LayoutName, ElementName = e.ElementName, Count = e.FinishCount });
        }

        /// <summary>
        /// Stops render service
        /// </summary>
        public void Stop()
        {
            // Sources are stopped before the globals they write are replaced.
            foreach (var source in Sources)
            {
                source.Stop();
            }
            Sources.Clear();
            SourceGlobals = new ExpandoObject();
            Globals = new ExpandoObject();

            // Close server sockets
            ClientsCommunication.Disconnect(false);
            TextClientsCommunication.Disconnect(false);

            IsRenderManagerRunning = false;

            // Stop the video outputs; StartAsync creates them anew
            NdiOutput?.Stop();
            NdiOutput = null;
            DecklinkOutput?.Stop();
            DecklinkOutput = null;

            // The window is closed only after the outputs that capture it have stopped.
            RenderWindow.CloseFromApplication();




            // Stop file watcher
            if (watcher != null)
            {
                // Events are disabled and handlers removed before disposal; the field keeps the
                // disposed watcher, and StartAsync assigns a new one.
                watcher.EnableRaisingEvents = false;
                watcher.Changed -= OnFileChange;
                watcher.Renamed -= OnFileChange;
                watcher.Dispose();
            }
        }
        #endregion
        #region Layout loading unloading

        /// <param name="xamlFilename">XAML filename, absolute or relative to the working directory</param>
        /// <param name="uniqueName">A unique name which can be used to identify the layout</param>
        public async Task<RenderLayoutControl> LoadLayoutAsync(string xamlFilename, string uniqueName, bool isBackgroundLayout = false, bool isForegroundLayout = false)
        {
            // A null filename is treated as empty. The unique name is sanitized first so lookups
            // match the names stored on layouts. If a layout with that name is already in the
            // window, it is returned as is, even when it came from a different file.
            xamlFilename ??= "";
            uniqueName = SanitizeXamlElementName(uniqueName);
            var layout = GetRenderLayoutControlForUniqueName(uniqueName);
            if (layout != null)
            {
                return layout;
            }

            xamlFilename = GetFilename(xamlFilename);
            
            // The flags pass through to the control; StartAsync sets at most one of them per call.
            layout = new RenderLayoutControl(this, xamlFilename, uniqueName, isBackgroundLayout, isForegroundLayout);
            // The new control is returned loaded but not shown; ShowLayoutAsync or ShowLayout does
            // that.
            await layout.LoadLayoutAsync();

            return layout;
        }



        /// <summary>
        /// Reduces a name to letters and digits after the ToLatin conversion, so spaces, hyphens,
        /// dots and underscores are dropped; null or empty becomes null. Every lookup by unique
        /// name passes through here, so two names that differ only in such characters address the
        /// same layout.
        /// </summary>
        internal static string SanitizeXamlElementName(string name)
        {
            if (name.IsNullOrEmpty())
            {
                return null;
            }

            return new string(name.ToLatin().Where(c => char.IsLetterOrDigit(c)).ToArray());
        }

        /// <summary>
        /// Strips quotes, roots a relative path in the working directory and adds .xaml when there
        /// is no extension. News becomes the working directory plus News.xaml, and a quoted
        /// D:\Shows\Intro.xaml loses its quotes and is otherwise kept.
        /// </summary>
        private string GetFilename(string filenameOrRelativePath)
        {
            filenameOrRelativePath = filenameOrRelativePath.Replace("\"", "");
            if (!Path.IsPathRooted(filenameOrRelativePath))
            {
                filenameOrRelativePath = Path.Combine(WorkingDirectory, filenameOrRelativePath);
            }

            if (string.IsNullOrEmpty(Path.GetExtension(filenameOrRelativePath)))
            {
                filenameOrRelativePath += ".xaml";
            }

            return filenameOrRelativePath;
        }

        /// <summary>
        /// Shows a loaded RenderLayout in the RenderWindow
        /// </summary>
        public async Task ShowLayout(string uniqueName, bool shouldBeOnlyLayout = true)
        {
            // A name not currently in the window is logged and ignored; the layout must have been
            // loaded with LoadLayoutAsync first.
            uniqueName = SanitizeXamlElementName(uniqueName);
            var layout = GetRenderLayoutControlForUniqueName(uniqueName);
            if (layout == null)
            {
                Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.UnableToShowLayoutAsNotLoaded, uniqueName));
                return;
            }

            await layout.ShowLayoutAsync();

            // With the default true, every other overlay layout and the transition content are
            // unloaded once this one is shown; background, foreground and preview layouts are
            // kept.
            if (shouldBeOnlyLayout)
            {
                // Unload all other layouts
                await UnloadAllLayoutsAsync(layout);
            }


        }

        /// <summary>
        /// Collects layouts in a fixed order: transition content, then the preview, overlay,
        /// background and foreground areas. Name lookups take the first match in this order.
        /// </summary>
        internal List<RenderLayoutControl> GetActiveAndPreviewRenderLayoutControls()
        {
            var layouts = new List<RenderLayoutControl>();
            if (RenderWindow.TransitionElement.Content is RenderLayoutControl current)
            {
                // In case there is an active transition
                layouts.Add(current);
            }

            layouts.AddRange(GetRenderLayoutControlChildren(RenderWindow.PreviewLayoutArea));
            layouts.AddRange(GetRenderLayoutControlChildren(RenderWindow.OverlayLayoutArea));
            layouts.AddRange(GetRenderLayoutControlChildren(RenderWindow.BackgroundLayoutArea));
            layouts.AddRange(GetRenderLayoutControlChildren(RenderWindow.ForegroundLayoutArea));

            return layouts;
        }

        /// <summary>
        /// Returns only direct children that are RenderLayoutControl; other children, and layouts
        /// nested deeper, are not included.
        /// </summary>
        internal List<RenderLayoutControl> GetRenderLayoutControlChildren(Panel panel)
        {
            // Get all currently loaded layouts
            List<RenderLayoutControl> layouts = new List<RenderLayoutControl>();
            foreach (var child in panel.Children)
            {
                if (child is RenderLayoutControl layout)
                {
                    layouts.Add(layout);
                }
            }

            return layouts;
        }

        internal RenderLayoutControl GetRenderLayoutControlForUniqueName(string uniqueName)
        {
            // Compares against each control's Name ignoring case; a null uniqueName never matches,
            // so a name that sanitizes to nothing finds no layout.
            return GetActiveAndPreviewRenderLayoutControls().FirstOrDefault(t => t.Name.Equals(uniqueName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the unique layout name from a location, given as "file/name" (as in the layout settings) or as the name alone.
        /// </summary>
        internal static string GetLayoutNameFromLocation(string location)
        {
            // Uses the same first-slash split as StartAsync: Clock/Main Clock gives Main Clock,
            // sanitized to MainClock; a value without a slash is sanitized whole.
            if (location != null && location.Contains("/"))
            {
                location = location.Substring(location.IndexOf("/") + 1);
            }

            return SanitizeXamlElementName(location);
        }
        #endregion
        #region Brightness
        //============================================================
        /// <summary>
        /// Gets the current brightness (0 - 100%)
        /// </summary>
        public int Brightness => (int)((1 - RenderWindow.BrightnessElement.Opacity) * 100);

        #endregion
        #region Preview and other renderings
        /// <summary>
        /// Set by StartAsync only when the output is enabled, and set back to null by Stop.
        /// </summary>
        public INdiOutput NdiOutput { get; private set; }
        public DecklinkOutput DecklinkOutput { get; private set; }

        /// <summary>
        /// Raised by ChangeBrightness with null event args.
        /// </summary>
        public event EventHandler BrightnessChanged;

        /// <summary>
        /// Changes the brightness of the output
        /// </summary>
        /// <param name="brightness">Percent of brightness (0 - 100)</param>
        public void ChangeBrightness(int brightness)
        {
            // Values outside 0 to 100 are treated as 100, full brightness.
            if (brightness < 0 || brightness > 100)
            {
                brightness = 100;
            }

            // BrightnessElement is darkened by opacity, the inverse of brightness: 40 gives an
            // opacity of about 0.6.
            RenderWindow.BrightnessElement.Opacity = 1 - (brightness / 100F);
            // Stored in Settings as the corrected value.
            Settings.Brightness = brightness;
            Log.Log(LogTypes.Information, StringExtensions.Format(Strings.ChangedBrightness, brightness));

            BrightnessChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Unloads all elements in this control.
        /// </summary>
        /// <param name="layoutToRemain">RenderLayout which shouldn't be unloaded</param>
        public async Task UnloadAllLayoutsAsync(RenderLayoutControl layoutToRemain = null)
        {
            // Only overlay area layouts and the transition content are candidates; layoutToRemain,
            // compared by reference, is kept.
            var layouts = GetRenderLayoutControlChildren(RenderWindow.OverlayLayoutArea);
            RenderLayoutControl currentLayout = RenderWindow.TransitionElement?.Content as RenderLayoutControl;
            if (currentLayout != null)
            {
                layouts.Add(currentLayout);
            }

            var layoutsToRemove = layouts.Where(t => t != layoutToRemain).ToList();

            if (layoutsToRemove.Any())
            {

                // Unloads run concurrently, and all must finish before the count is logged.
                await Task.WhenAll(layoutsToRemove.Select(t => t.UnloadLayoutAsync()));

                Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.LayoutsUnloaded, layoutsToRemove.Count));
            }

        }

        public PreviewPacket GetPreviewScreenshotPacket()
        {
            PreviewPacket packet = new PreviewPacket();
            // Any failure is swallowed and the packet goes out without a screenshot.
            try
            {
                var bitmap = RenderWindow.PreviewLayoutArea.CopyAsBitmap();
                if (bitmap != null)
                {
                    packet.Screenshot = bitmap.ToBytes().ToArray();
                }
            }
            catch (Exception) { }

            return packet;
        }

        public OnAirPacket GetOnAirScreenshotPacket()
        {
            OnAirPacket packet = new OnAirPacket();
            try
            {
                // Captures by the screen rectangle taken from the render settings rather than from
                // a visual, encoded as PNG; failures leave Screenshot unset.
                var bitmap = BitmapExtensions.GetScreenshot(new Drawing.Rectangle(Settings.RenderScreensLeft, Settings.RenderScreensTop, Settings.RenderScreenWidth, Settings.RenderScreenHeight));
                packet.Screenshot = bitmap.ToBytes(System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception) { }

            return packet;
        }

        public RenderLayoutsOnDiskPacket GetAvailableRenderLayoutsOnDisk()
        {
            RenderLayoutsOnDiskPacket packet = null;
            // Runs synchronously on the UI thread because listing loads each file into WPF
            // elements; the caller blocks until the whole tree is scanned.
            uiThread.Invoke(() =>
            {
                // The packet carries the setting as configured, which may be relative, while
                // scanning uses the resolved path.
                packet = new RenderLayoutsOnDiskPacket() { WorkingDirectory = Settings.WorkingDirectory };
                GetAvailableRenderLayoutsOnDisk(packet, WorkingDirectory);
            });


            return packet;
        }

        /// <summary>
        /// Recurses through every subdirectory; each .xaml file is recorded relative to the
        /// resolved working directory, so C:\Show\Sub\A.xaml becomes Sub\A.xaml.
        /// </summary>
        private void GetAvailableRenderLayoutsOnDisk(RenderLayoutsOnDiskPacket packet, string workingDirectory)
        {
            var files = Directory.GetFiles(workingDirectory, "*.xaml");
            foreach (var file in files)
            {
                // Relies on every scanned path starting with WorkingDirectory followed by one
                // separator.
                var filename = file.Substring(WorkingDirectory.Length + 1);
                AddAvailableRenderLayoutsOnDisk(packet, filename, file);
            }

            var directories = Directory.GetDirectories(workingDirectory);
            foreach (var directory in directories)
            {
                GetAvailableRenderLayoutsOnDisk(packet, directory);
            }
        }

        /// <summary>
        /// A file is listed even when it cannot be parsed; it then has no elements and a warning is
        /// logged.
        /// </summary>
        private void AddAvailableRenderLayoutsOnDisk(RenderLayoutsOnDiskPacket packet, string filename, string absolutePath)
        {
            var layout = new RenderLayoutOnDisk() { Filename = filename };
            try
            {
                AddAvailableRenderLayoutsOnDisk(layout, RenderLayoutControl.LoadFromFile(absolutePath));
            }
            catch (Exception ex)
            {
                Log.Log(LogTypes.Warning, $"Unable to list the elements of {filename}: {ex.Message}");
            }

            packet.Layouts.Add(layout);
        }

        /// <summary>
        /// Walks visual children, recording each named FrameworkElement with those public
        /// properties whose names appear in SetPropertyPacket.PropertyNames. It descends only into
        /// Panel children, so named elements inside other kinds of container are not reached.
        /// </summary>
        private void AddAvailableRenderLayoutsOnDisk(RenderLayoutOnDisk packet, FrameworkElement element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); ++i)
            {
                var visualChild = VisualTreeHelper.GetChild(element, i);
                if (visualChild is FrameworkElement fe)
                {
                    if (!string.IsNullOrEmpty(fe.Name))
                    {
                        // ElementType is the runtime type name without its namespace.
                        var packetElement = new RenderLayoutOnDiskElement() { ElementName = fe.Name, ElementType = visualChild.GetType().Name };
                        foreach (var property in fe.GetType().GetProperties())
                        {
                            if (SetPropertyPacket.PropertyNames.Contains(property.Name))
                            {
                                var packetProperty = new RenderLayoutOnDiskProperty() { PropertyName = property.Name, PropertyType = property.PropertyType.Name };
                                packetElement.Properties.Add(packetProperty);
                            }
                        }
                        packet.Elements.Add(packetElement);
                    }
                }

                // Recursion happens whether or not the panel itself is named.
                if (visualChild is Panel panel)
                {
                    AddAvailableRenderLayoutsOnDisk(packet, panel);
                }
            }
        }

        internal void SetDataContextProperty(SetDataContextPropertyPacket packet)
        {
            // A named layout gets the packet, or a warning is logged if it is not loaded; without
            // a name the packet goes to every layout from GetActiveAndPreviewRenderLayoutControls.
            if (!string.IsNullOrEmpty(packet.LayoutName))
            {
                var name = SanitizeXamlElementName(packet.LayoutName);
                var layout = GetRenderLayoutControlForUniqueName(name);
                if (layout != null)
                {
                    layout.SetDataContextProperty(packet);
                }
                else
                {
                    Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.UnableToSetDataContextProperty, packet.LayoutName));
                }
            }
            else
            {
                var layouts = GetActiveAndPreviewRenderLayoutControls();
                foreach (var layout in layouts)
                {
                    layout?.SetDataContextProperty(packet);
                }
            }
        }

        internal void SetProperty(string layoutName, string elementName, string propertyName, object value)
        {
            // Wraps the arguments in a SetPropertyPacket so internal callers go through the same
            // routing as client packets.
            SetPropertyPacket packet = new SetPropertyPacket();
            packet.LayoutName = layoutName;
            packet.ElementName = elementName;
            packet.PropertyName = propertyName;
            packet.Value = value;
            SetProperty(packet);
        }

        public void SetProperty(SetPropertyPacket packet)
        {
            // Same routing as SetDataContextProperty: a sanitized layout name targets one layout,
            // an empty one broadcasts.
            if (!string.IsNullOrEmpty(packet.LayoutName))
            {
                var name = SanitizeXamlElementName(packet.LayoutName);
                var layout = GetRenderLayoutControlForUniqueName(name);
                if (layout != null)
                {
                    layout.SetProperty(packet);
                }
                else
                {
                    Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.UnableToSetPropertyLayoutNotLoaded, packet.LayoutName, packet.ElementName, packet.PropertyName, packet.Value));
                }
            }
            else
            {
                var layouts = GetActiveAndPreviewRenderLayoutControls();
                foreach (var layout in layouts)
                {
                    layout?.SetProperty(packet);
                }
            }
        }

        internal void AnimateStoryboard(AnimateStoryboardPacket packet)
        {
            // Routed like SetProperty, with the storyboard name in the warning.
            if (!string.IsNullOrEmpty(packet.LayoutName))
            {
                var name = SanitizeXamlElementName(packet.LayoutName);
                var layout = GetRenderLayoutControlForUniqueName(name);
                if (layout != null)
                {
                    layout.AnimateStoryboard(packet);

                }
                else
                {
                    Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.UnableToAnimateStoryboardLayoutNotLoaded, packet.LayoutName, packet.StoryboardName));
                }
            }
            else
            {
                var layouts = GetActiveAndPreviewRenderLayoutControls();
                foreach (var layout in layouts)
                {
                    layout?.AnimateStoryboard(packet);
                }
            }
        }

        internal void CallMethod(string layoutName, string elementName, string methodName, string[] values)
        {
            // Wraps the arguments in a CallMethodPacket, as SetProperty does for properties.
            var packet = new CallMethodPacket()
            {
                LayoutName = layoutName,
                ElementName = elementName,
                MethodName = methodName,
                Values = values,
            };

            CallMethod(packet);
        }

        public void CallMethod(CallMethodPacket packet)
        {
            // Unlike the other handlers, the broadcast case reaches only overlay area layouts, not
            // preview, background, foreground or transition content.
            if (!string.IsNullOrEmpty(packet.LayoutName))
            {
                var name = SanitizeXamlElementName(packet.LayoutName);
                var layout = GetRenderLayoutControlForUniqueName(name);
                if (layout != null)
                {
                    layout.CallMethod(packet);

                }
                else
                {
                    // Null Values appear as an empty list in the warning.
                    Log.Log(LogTypes.Warning, StringExtensions.Format(Strings.UnableToCallMethod, packet.LayoutName, packet.ElementName, packet.MethodName, string.Join(", ", packet.Values ?? new object[0])));
                }
            }
            else
            {
                foreach (var layout in RenderWindow.OverlayLayoutArea.Children)
                {
                    (layout as RenderLayoutControl)?.CallMethod(packet);
                }
            }
        }

        internal void SetGlobal(SetGlobalPacket packet)
        {
            // Value takes precedence over Values; with both null the key keeps its previous value.
            if (packet.Value != null)
            {
                Globals[packet.Key] = packet.Value;
            }
            else if (packet.Values != null)
            {
                Globals[packet.Key] = packet.Values;
            }
        }

        internal void SaveSourceResultInGlobals(SourceBase sourceBase)
        {
            // Keyed by the source's configured name, so each new result replaces the last, and two
            // sources with the same name overwrite each other.
            SourceGlobals[sourceBase.BaseSettings.Name] = sourceBase.ResultBase;
        }

        internal void SaveSourceInGlobal(string name, object values)
        {
            Globals[name] = values;
        }

        public void SaveOnAirScreenshot(string filename)
        {
            try
            {
                // Copies LayoutRootArea, the same element the NDI and Decklink outputs read, and
                // encodes it as PNG; any error is shown in a modal message box on the calling
                // thread.
                var bitmap = RenderWindow.LayoutRootArea.CopyAsBitmap();
                bitmap.Save(filename, new PngBitmapEncoder());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

    }
}
#endregion
