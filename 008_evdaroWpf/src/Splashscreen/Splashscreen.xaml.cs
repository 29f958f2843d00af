/*
 * Shows a splash window sized to its image and centered on the main window. `Show` updates the
 * text on the window's dispatcher and makes it visible, and `Hide` only collapses it. The static
 * `Instance` points at the shown splash and is cleared on hide.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace evdaro.Wpf.Splashscreen
{
    using Application = System.Windows.Application;
    /// <summary>
    /// Interaction logic for Splashscreen.xaml
    /// </summary>
    public partial class Splashscreen : Window
    {
        public static Splashscreen Instance;

        public Splashscreen(BitmapImage bitmapImage)
        {
            InitializeComponent();
            SplashscreenImage.Source = bitmapImage;
            this.Width = bitmapImage.PixelWidth;
            this.Height = bitmapImage.PixelHeight;

            // `Application.Current.MainWindow` becomes the owner, so the splash is centered on
            // whatever main window exists at construction.
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void Show(string text, bool forceUpdateUI = false)
        {
            Instance = this;
            this.Dispatcher.Invoke(() => 
            {
                LoadingTextBlock.Text = text;

                // `Hide` collapses the window rather than closing it, so a later `Show` first
                // restores `Visibility`; `Show()` runs only for a window not yet visible.
                if (IsLoaded && Visibility == Visibility.Collapsed)
                {
                    Visibility = Visibility.Visible;
                }

                if (!IsVisible)
                {
                    Show();
                }

                BringIntoView();
            });

            if (forceUpdateUI)
            {
                AllowUiToUpdate();
            }
        }

        public void Hide()
        {
            Instance = null;
            this.Dispatcher.Invoke(() => 
            { 
                Visibility = Visibility.Collapsed; 
            });
        }

        public void AllowUiToUpdate()
        {
            // A nested frame is pumped until a `Render`-priority callback stops it, so
            // higher-priority layout and render work is processed while the caller stays on the
            // stack. The `Background` invoke afterwards waits for lower-priority work as well.
            var frame = new DispatcherFrame();

            Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                new System.Windows.Threading.DispatcherOperationCallback(delegate (object parameter)
                {
                    frame.Continue = false;
                    return null;
                }), null);

            Dispatcher.PushFrame(frame);
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate{}));
        }
    }
}
