/*
 * Shows the RenderManager's layouts in a WPF window and keeps that window in step with the
 * manager's settings. The constructor and load handlers apply the cursor, activity indicator,
 * title, size-limit hook and transition from those settings. SetPositionAndSize sizes the layout
 * areas from the NDI or Decklink frame size, or from the window itself. Dragging the window writes
 * its position back into the settings and raises change notices, and a user close is refused
 * unless CloseFromApplication asked for it. GetRenderLayoutsOverview lists every hosted layout
 * with the name of its area, using RenderLayoutControlContainer to pair the two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Screens.Controls;
using Screens.Controls.Transitions;
using evdaro.Extensions;
using ScreensInternals;
using Syncfusion.Windows.Shared;
using Transitionals;
using Transitionals.Transitions;

namespace ScreensServer.Presentation
{
    /// <summary>
    /// Interaction logic for RenderWindow.xaml
    /// </summary>
    public partial class RenderWindow
    {
        /// <summary>
        /// Mirrors the Win32 MINMAXINFO structure field for field, since Marshal copies it by
        /// sequential layout; reordering or dropping a field would read and write the wrong
        /// offsets.
        /// </summary>
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        /// <summary>
        /// Windows sends this message to ask a window for its size limits; ProcessMessage only sees
        /// it when the hook from LayoutRoot_Loaded is installed.
        /// </summary>
        const int WM_GETMINMAXINFO = 0x0024;

        private RenderManager _renderManager;
        /// <summary>
        /// Set only by CloseFromApplication; while it is false, LayoutRoot_Closing cancels every
        /// close request.
        /// </summary>
        private bool _isCloseFromApplication;
        /// <summary>
        /// Becomes true only after DragMove returns without throwing, and MouseUp clears it;
        /// position is saved only while it is set.
        /// </summary>
        private bool _isDragging;

        public RenderWindow(RenderManager renderManager)
        {
            _renderManager = renderManager;

            InitializeComponent();

            // Each Finished event raises the FinishedCount of whichever layout is current at that
            // moment.
            Finished += RenderWindow_Finished;
            if (renderManager.Settings.HideMouseCursor)
                Cursor = Cursors.None;

            if (_renderManager.GlobalSettings.ShowActivityIndicator)
                ((Storyboard)FindResource("ActivityStoryboard")).Begin();
            else
            {
                ActivityIndicator.Visibility = Visibility.Collapsed;
            }
        }

        #region Methods

        /// <summary>
        /// When a description is set, it is put in front of the title, so "Hall A" and "Render"
        /// become "Hall A - Render".
        /// </summary>
        private void RenderWindow_Initialized(object sender, EventArgs e)
        {
            if(!_renderManager.Settings.Description.IsNullOrEmpty())
                Title = _renderManager.Settings.Description + " - " + Title;
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            var tier = RenderCapability.Tier;
            var source = PresentationSource.FromVisual(this) as HwndSource;
            var renderMode = source.CompositionTarget.RenderMode; // Can only be done after the LayoutRoot has been loaded

            // The hook is installed only when AllowWindowsBiggerThanScreen is set, so by default
            // Windows keeps the window within its normal limits.
            if (_renderManager.Settings.AllowWindowsBiggerThanScreen)
                source.AddHook(ProcessMessage);
            
            ConfigureTransition();
        }

        private IntPtr ProcessMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    // Only when Windows reports a positive maximum width are both the maximum size
                    // and the maximum tracking size raised to 60000, and the struct is then
                    // written back into lParam. Handled stays false, so the message still reaches
                    // other handlers.
                    if (mmi.ptMaxSize.x > 0)
                    {
                        mmi.ptMaxSize.x = 60000;
                        mmi.ptMaxSize.y = 60000;
                        mmi.ptMaxTrackSize.x = 60000;
                        mmi.ptMaxTrackSize.y = 60000;
                        Marshal.StructureToPtr(mmi, lParam, true);
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        private void RenderWindow_Finished(object sender, FinishedRoutedEventArgs e)
        {
            // When no layout is current, the event is ignored.
            var control = _renderManager.CurrentLayout;
            if (control != null)
                control.FinishedCount++;
        }

        public void SetDemoMode(bool isCorrectDongleAttached)
        {
            // Dispatcher.Invoke marshals the call to the UI thread, so this can be called from any
            // thread and waits until the demo element is updated. The element is visible only when
            // the correct dongle is missing.
            Dispatcher.Invoke(() =>
            {
                DemoElement.Visibility = isCorrectDongleAttached ? Visibility.Collapsed : Visibility.Visible;
            });
        }

        public void CloseFromApplication()
        {
            // The flag has to be set before Close, because Close raises Closing, which reads it.
            _isCloseFromApplication = true;
            Close();
        }

        private void LayoutRoot_Closing(object? sender, CancelEventArgs e)
        {
            if (!_isCloseFromApplication)
                e.Cancel = true;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The cursor shows a hand during the drag. When DragMove throws, for example because the
        /// left button is not pressed, the cursor falls back to what the settings ask for and no
        /// drag is recorded.
        /// </summary>
        private void LayoutRoot_MouseDown(object? sender, MouseButtonEventArgs e)
        {
            Cursor = Cursors.Hand;

            try
            {
                DragMove(); 
                _isDragging = true;
            }
            catch (Exception)
            {
                if(_renderManager.Settings.HideMouseCursor)
                    Cursor = Cursors.None;
                else
                    Cursor = Cursors.Arrow;
            }
        }

        private void LayoutRoot_MouseUp(object? sender, MouseButtonEventArgs e)
        {
            // One last save captures the final position before the flag is cleared.
            if (_isDragging)
                UpdateSettings();
            _isDragging = false;
        }

        private void LayoutRoot_MouseMove(object? sender, MouseEventArgs e)
        {
            if (_isDragging)
                UpdateSettings(); 
        }

        /// <summary>
        /// Left and Top are cut to whole numbers toward zero, so 100.7 becomes 100 and -3.5 becomes
        /// -3. PropertyChanged is raised by name because these two setters do not raise it
        /// themselves.
        /// </summary>
        private void UpdateSettings()
        {
            if (_renderManager.Settings.HideMouseCursor)
                Cursor = Cursors.None;

            var roundedLeft = (int)Left;
            var roundedTop = (int)Top;

            _renderManager.Settings.RenderScreensLeft = roundedLeft;
            _renderManager.Settings.OnPropertyChanged("RenderScreensLeft");

            _renderManager.Settings.RenderScreensTop = roundedTop;
            _renderManager.Settings.OnPropertyChanged("RenderScreensTop");
        }

        #endregion

        #region Implementation

        public void SetPositionAndSize()
        {
            Left = _renderManager.Settings.RenderScreensLeft;
            Top = _renderManager.Settings.RenderScreensTop;

            // A width or height of zero or less falls back on its own, so 0 by 80 becomes 1280 by
            // 80.
            Width = _renderManager.Settings.RenderScreenWidth > 0 
                ? _renderManager.Settings.RenderScreenWidth 
                : 1280;
            Height = _renderManager.Settings.RenderScreenHeight > 0 
                ? _renderManager.Settings.RenderScreenHeight 
                : 720;

            // The layout area takes the NDI frame size first. If NDI is missing or reports a zero
            // dimension, it takes the Decklink frame size, and only then the window size. Layouts
            // are therefore sized to the output resolution even when the window is smaller.
            if (_renderManager.NdiOutput != null && _renderManager.NdiOutput.FrameWidth > 0 && _renderManager.NdiOutput.FrameHeight > 0)
            {
                LayoutRootArea.Width = _renderManager.NdiOutput.FrameWidth;
                LayoutRootArea.Height = _renderManager.NdiOutput.FrameHeight;
            }
            else if(_renderManager.DecklinkOutput != null && _renderManager.DecklinkOutput.FrameWidth > 0 && _renderManager.DecklinkOutput.FrameHeight > 0)
            {
                LayoutRootArea.Width = _renderManager.DecklinkOutput.FrameWidth;
                LayoutRootArea.Height = _renderManager.DecklinkOutput.FrameHeight;
            }
            else
            {
                LayoutRootArea.Width = Width;
                LayoutRootArea.Height = Height;
            }

            // The content and preview areas copy the root area's size, so all three stay the same
            // size.
            LayoutContentArea.Width = LayoutRootArea.Width;
            LayoutContentArea.Height = LayoutRootArea.Height;

            PreviewLayoutArea.Width = LayoutRootArea.Width;
            PreviewLayoutArea.Height = LayoutRootArea.Height;
        }

        private void ConfigureTransition()
        {
            // Transitions are switched on or off before the switch statement. With None, the
            // method returns early and leaves any Transition already set in place, and modes not
            // listed here also leave it unchanged.
            TransitionElement.TransitionsEnabled = _renderManager.Settings.TransitionMode != TransitionModes.None;

            switch (_renderManager.Settings.TransitionMode)
            {
                case TransitionModes.None:
                    return;
                case TransitionModes.FadeAndGrow:
                    TransitionElement.Transition = new FadeAndGrowTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                    };
                    break;
                case TransitionModes.Fade:
                    TransitionElement.Transition = new FadeTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                    };
                    break;
                case TransitionModes.FadeInOutGrow:
                    TransitionElement.Transition = new FadeInOutGrowTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration                        
                    };
                    break;
                case TransitionModes.FadeInOut:
                    TransitionElement.Transition = new FadeInOutTransition(_renderManager.Settings.TransitionDuration);
                    break;
                case TransitionModes.Down:
                    // Down slides the content from TransitionStartPoint to TransitionEndPoint,
                    // which by default is from (0,0) to (0,64).
                    TransitionElement.Transition = new TranslateTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                        EndPoint = _renderManager.Settings.TransitionEndPoint,
                        StartPoint = _renderManager.Settings.TransitionStartPoint
                    };
                    break;
                case TransitionModes.TopBottomFade:
                    TransitionElement.Transition = new TopBottomFadeTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                        Height = _renderManager.Settings.TransitionHeight
                    };
                    break;
                case TransitionModes.BottomTopFade:
                    TransitionElement.Transition = new BottomTopFadeTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                        Height = _renderManager.Settings.TransitionHeight
                    };
                    break;
                case TransitionModes.LeftRightFade:
                    TransitionElement.Transition = new LeftRightFadeTransition()
                    {
                        Duration = _renderManager.Settings.TransitionDuration,
                        Width = _renderManager.Settings.TransitionWidth
                    };
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Layouts are listed in a fixed order: Preview, Background, OnAir from the overlay area,
        /// Foreground, then the transition's content. Every child of the four panels must be a
        /// RenderLayoutControl, or Cast throws InvalidCastException. The transition's content is
        /// added only when it is a RenderLayoutControl.
        /// </summary>
        public List<RenderLayoutControlContainer> GetRenderLayoutsOverview()
        {
            List<RenderLayoutControlContainer> result = new ();

            foreach (var child in PreviewLayoutArea.Children.Cast<RenderLayoutControl>())
                result.Add(new () { ContainerName = "Preview", RenderLayout = child });

            foreach (var child in BackgroundLayoutArea.Children.Cast<RenderLayoutControl>())
                result.Add(new() { ContainerName = "Background", RenderLayout = child });

            foreach (var child in OverlayLayoutArea.Children.Cast<RenderLayoutControl>())
                result.Add(new() { ContainerName = "OnAir", RenderLayout = child });

            foreach (var child in ForegroundLayoutArea.Children.Cast<RenderLayoutControl>())
                result.Add(new() { ContainerName = "Foreground", RenderLayout = child });

            if(TransitionElement?.Content is RenderLayoutControl control)
                result.Add(new() { ContainerName = "Transition", RenderLayout = control });

            return result;
        }
    }

    /// <summary>
    /// Labels a RenderLayoutControl with the name of the area that hosts it, so
    /// GetRenderLayoutsOverview can show both together.
    /// </summary>
    public class RenderLayoutControlContainer
    {
        private string _containerName;
        private RenderLayoutControl _renderLayout;

        public string ContainerName
        {
            get => _containerName;
            set => _containerName = value;
        }

        public RenderLayoutControl RenderLayout
        {
            get => _renderLayout;
            set => _renderLayout = value;
        }

        public override string ToString()
        {
            // Formats as "Preview - name @ file". RenderLayout must be set before this is called,
            // or the call throws NullReferenceException.
            return $"{ContainerName} - {RenderLayout.Name} @ {RenderLayout.XamlFilename}";
        }
    }
}
