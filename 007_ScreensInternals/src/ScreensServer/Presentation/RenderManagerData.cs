using System;
using System.ComponentModel;
using System.Collections.Generic;
using evdaro.Communication;
using ScreensInternals.Sources;
using Screens.Controls;
using System.Runtime.CompilerServices;
using System.Windows;
using evdaro.Ndi;
using evdaro.Decklink;
using Microsoft.Win32;
using ScreensInternals;
using Screens.Exchange.Annotations;

namespace ScreensServer.Presentation
{
    /// <summary>
    /// Contains the settings for the RenderManager.
    /// </summary>
    [Serializable]
    public class RenderManagerConfigSettings : INotifyPropertyChanged
    {
        private string _workingDirectory;

        /// <summary>
        /// The width at which to render the render screen. 
        /// </summary>
        public int RenderScreenWidth { get; set; } = 240;
        /// <summary>
        /// The height at which to render the render screen.
        /// </summary>
        public int RenderScreenHeight { get; set; } = 80;
        /// <summary>
        /// Force every layout file at rendering time to use a specific frame rate.
        /// </summary>
        public int? ForceFramerate { get; set; }
        /// <summary>
        /// Saved window position in screen units. The render window writes these back, truncated to
        /// whole units, while it is being dragged.
        /// </summary>
        public int RenderScreensTop { get; set; }
        public int RenderScreensLeft { get; set; }
        public bool RenderScreenIsTopMost { get; set; }
        /// <summary>
        /// Startup layout file name. Its use is not visible in the window code shown here.
        /// </summary>
        public string StartupLayoutFileName { get; set; }
        /// <summary>
        /// Only this property raises PropertyChanged from its own setter. The position properties
        /// rely on the render window calling OnPropertyChanged by name after it sets them.
        /// </summary>
        public string WorkingDirectory 
        {
            get => _workingDirectory; 
            set
            {
                _workingDirectory = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// When not null or empty, this is put in front of the render window title as "Description
        /// - Render Window".
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Derived each time from the width and height, so it is never serialized as separate
        /// state. Hidden from property grids.
        /// </summary>
        [Browsable(false)]
        public Size RenderScreenSize => new(RenderScreenWidth, RenderScreenHeight);
        /// <summary>
        /// Built from Left and Top in that order, for example Left 100 and Top 50 give the point
        /// (100,50).
        /// </summary>
        [Browsable(false)]
        public Point RenderScreenLocation => new Point(RenderScreensLeft, RenderScreensTop);

        /// <summary>
        /// The settings for the SourceController.
        /// </summary>

        public List<SourceBaseSettings> Sources { get; set; } = new();
        /// <summary>
        /// The list of background layout filenames.
        /// </summary>

        public List<string> BackgroundLayoutFilenames { get; set; } = new();
        /// <summary>
        /// The list of overlay layout filenames.
        /// </summary>
        public List<string> OverlayLayoutFilenames { get; set; } = new();
        /// <summary>
        /// The list of style filenames.
        /// </summary>
        public List<string> StyleFilenames { get; set; } = new();
        /// <summary>
        /// The background image.
        /// </summary>
        public string BackgroundImage { get; set; } = "";
        /// <summary>
        /// Whether to turn off high DPI scaling for the render output. The window wraps its content
        /// in a DisableHighDpiDecorator.
        /// </summary>
        public bool DisableHighDpiScaling { get; set; } = true;
        /// <summary>
        /// When true, the render window shows no cursor. It shows a hand only while a drag is under
        /// way.
        /// </summary>
        public bool HideMouseCursor { get; set; } = true;

        /// <summary>
        /// The brightness that will be applied to the rendered image.
        /// </summary>
        public int Brightness { get; set; } = 100;
        /// <summary>
        /// Whether to scale the layout when rendering at different resolutions.
        /// </summary>
        public bool ScaleLayouts { get; set; } = true;
        /// <summary>
        /// The settings that will be used for the ClientConnectionManager
        /// </summary>
        public CommunicationSettings ScreensClientPort { get; set; } = CommunicationSettings.CreateTcpServer(6610, Serialization.Json);
        /// <summary>
        /// The settings that will be used for the TextClientConnectionManager
        /// </summary>
        public CommunicationSettings TextClientPort { get; set; } = CommunicationSettings.CreateTcpServer(6611, Serialization.Lines);
        /// <summary>
        /// NDI output is enabled by a non-empty name alone. A null or empty NdiName turns it off,
        /// whatever the frame rate is set to.
        /// </summary>
        public bool IsNdi => !string.IsNullOrEmpty(NdiName);
        public string NdiName { get; set; }
        public NdiFramerates NdiFramerate { get; set; } = NdiFramerates.Fps25;
        /// <summary>
        /// Whether to export the render window to a Decklink card.
        /// </summary>
        public bool IsDecklink => DecklinkCardIndex != null;
        /// <summary>
        /// The index of the card to use. Don't set this unless you know what you are doing.
        /// </summary>
        public int? DecklinkCardIndex { get; set; }
        /// <summary>
        /// The output resolution to be used when playing out on Decklink.
        /// </summary>
        public DecklinkOutputFormats DecklinkFormat { get; set; } = DecklinkOutputFormats.Format1080i50;
        /// <summary>
        /// The height of the frames to be rendered to NDI.
        /// </summary>
        public int? NdiHeight { get; set; }
        /// <summary>
        /// The width of the frames to be rendered to NDI.
        /// </summary>
        public int? NdiWidth { get; set; }
        /// <summary>
        /// Whether to render an alpha channel to NDI.
        /// </summary>
        public bool TransparentBackground { get; set; }
        /// <summary>
        /// The transition mode to be used when replacing layouts.
        /// </summary>

        public TransitionModes TransitionMode { get; set; }
        /// <summary>
        /// The duration of transitions.
        /// </summary>
        public TimeSpan TransitionDuration { get; set; } = new TimeSpan(0,0,0,0,300);
        /// <summary>
        /// The transition animation start point.
        /// </summary>
        public Point TransitionStartPoint { get; set; } = new Point(0,0);
        /// <summary>
        /// The transition animation end point.
        /// </summary>
        public Point TransitionEndPoint { get; set; } = new Point(0, 64);
        /// <summary>
        /// The height of the TopBottomFade transition.
        /// </summary>
        public double TransitionHeight { get; set; } = 128;
        /// <summary>
        /// The width of the LeftRight transition.
        /// </summary>
        public double TransitionWidth { get; set; } = 1920;
        /// <summary>
        /// When true, the render window hooks WM_GETMINMAXINFO and raises its maximum size to 60000
        /// in each direction, so it can be larger than the monitor.
        /// </summary>
        public bool AllowWindowsBiggerThanScreen { get; set; }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        [NotifyPropertyChangedInvocator]
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raised with the caller's member name unless an explicit name is passed, as the
            // render window does for the position fields.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Forced layout dimensions. Null means no override.
        /// </summary>
        public int? ForceLayoutHeight { get; set; }
        public int? ForceLayoutWidth { get; set; }
        /// <summary>
        /// Background colour given as a colour name string, for example "Black".
        /// </summary>
        public string BackgroundColor { get; set; } = "Black";
    }

    /// <summary>
    /// Global settings shared by the application, kept apart from the per-render-window
    /// configuration.
    /// </summary>
    [Serializable]
    public class RenderManagerGlobalSettings
    {
        /// <summary>
        /// The folder to check for included FFMpeg.exe.
        /// </summary>

        public string FfmpegPath { get; set; }
        /// <summary>
        /// Whether to process preview requests.
        /// </summary>
        public bool ProcessPreviewRequests { get; set; } = true;
        /// <summary>
        /// Whether to process on air requests.
        /// </summary>
        public bool ProcessOnAirPreviewRequests { get; set; } = true;

        /// <summary>
        /// When true, the red square in the top-right corner of the render window blinks forever.
        /// When false, it is collapsed.
        /// </summary>
        public bool ShowActivityIndicator { get; set; }
    }
}
