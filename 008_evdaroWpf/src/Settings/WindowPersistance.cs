/*
 * Stores a window's state and normal-state bounds into a `WindowPersistanceSettings` object when
 * the window closes, and restores them when it loads. The constructor applies the settings at once
 * if the window is already loaded, otherwise on `Loaded`. The settings object is changed in place,
 * and this class does not write it anywhere.
 */
using System.ComponentModel;
using System.Windows;

namespace evdaro.Wpf.Settings
{
    public class WindowPersistance
    {
        private Window _window;
        private WindowPersistanceSettings _settings;

        public WindowPersistance(Window window, WindowPersistanceSettings settings)
        {
            _window = window;
            _settings = settings;
            // `Manual` startup location lets the restored `Left` and `Top` take effect.
            _window.WindowStartupLocation = WindowStartupLocation.Manual;
            _window.Closing += _window_Closing;

            if (_window.IsLoaded)
            {
                SetWindowSizeAndPosition();
            }
            else
            {
                _window.Loaded += _window_Loaded;
            }
        }

        private void _window_Closing(object? sender, CancelEventArgs e)
        {
            _window.Loaded -= _window_Loaded;
            _window.Closing -= _window_Closing;
            // A minimized window is stored as `Normal`, so it never reopens minimized.
            _settings.State = _window.WindowState == WindowState.Minimized ? WindowState.Normal : _window.WindowState;
            
            // Bounds are saved only in the `Normal` state; after closing maximized, the earlier
            // normal bounds are kept.
            if (_window.WindowState == WindowState.Normal)
            {
                _settings.Left = (int)_window.Left;
                _settings.Top = (int)_window.Top;
                _settings.Width = (int)_window.Width;
                _settings.Height = (int)_window.Height;
            }
        }

        private void _window_Loaded(object sender, RoutedEventArgs e)
        {
            SetWindowSizeAndPosition();
        }

        private void SetWindowSizeAndPosition()
        {
            if (_settings.PositionPersistanceEnabled)
            {
                // A zero size means nothing was saved yet. The saved rectangle is clipped to the
                // virtual screen: with a screen of 0,0,1920,1080 and a saved 1800,100,400,300, the
                // window gets 1800,100,120,300.
                if (_settings.Height > 0 && _settings.Width > 0)
                {
                    Rect virtualScreen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
                    virtualScreen.Intersect(new Rect(_settings.Left, _settings.Top, _settings.Width, _settings.Height));

                    // With no overlap `Intersect` yields `Rect.Empty`, whose width is negative
                    // infinity, so bounds that lie entirely off-screen, or overlap by 50 pixels or
                    // less, are ignored.
                    if (virtualScreen.Width > 50 && virtualScreen.Height > 50)
                    {
                        _window.Left = virtualScreen.Left;
                        _window.Top = virtualScreen.Top;
                        _window.Width = virtualScreen.Width;
                        _window.Height = virtualScreen.Height;
                    }
                }

                // The saved state is applied even when the bounds were ignored.
                _window.WindowState = _settings.State;
            }
        }
    }

    [Serializable]
    public class WindowPersistanceSettings
    {
        /// <summary>
        /// True by default, set in the constructor; `ToString` shows it as localized Enabled or
        /// Disabled, or an empty string if the resource is null.
        /// </summary>
        public bool PositionPersistanceEnabled { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public WindowState State { get; set; }

        public WindowPersistanceSettings()
        {
            PositionPersistanceEnabled = true;
        }

        public override string ToString()
        {
            return (
                PositionPersistanceEnabled 
                ? Localization.Strings.Enabled 
                : Localization.Strings.Disabled
                ) ?? "";
        }
    }
}
