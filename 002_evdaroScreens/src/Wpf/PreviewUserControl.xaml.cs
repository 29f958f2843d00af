/*
 * Shows two images taken from a ScreensClient: preview packets fill PreviewImage and on-air
 * packets fill OnAirImage. Start binds the client, subscribes to its received objects and begins a
 * background loop that asks for a live snapshot every five seconds. Stop cancels that loop and
 * unsubscribes. Start must run before Stop or the snapshot button does anything.
 */
using Screens.Packets;
using evdaro.Wpf.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace evdaro.Screens.Wpf
{
    public partial class PreviewUserControl : UserControl
    {
        ScreensClient? screens;
        System.Threading.CancellationTokenSource? cancellation;

        public PreviewUserControl()
        {
            InitializeComponent();
        }
        public void Start(ScreensClient screens)
        {
            this.screens = screens;
            this.DataContext = screens;
            screens.ObjectReceived +=Screens_ObjectReceived;
            cancellation = new System.Threading.CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                // The delay takes no token, so after Stop the loop ends when the current 5000 ms
                // wait finishes, without sending another request.
                while (!cancellation.IsCancellationRequested)
                {
                    screens.RequestLiveSnapshot();

                    await Task.Delay(5000);
                }
            });
        }

        private void Screens_ObjectReceived(object? sender, Communication.ObjectReceivedEventArgs e)
        {
            if (e.Object is PreviewPacket previewPacket && previewPacket.Screenshot != null)
            {
                // WPF elements may only be changed from their owning thread, so the conversion and
                // assignment run through the control's dispatcher.
                Dispatcher.Invoke(() =>
                {
                    PreviewImage.Source = previewPacket.Screenshot.ToImageSource();
                });
            }
            else if (e.Object is OnAirPacket onAirPacket && onAirPacket.Screenshot != null)
            {
                Dispatcher.Invoke(() =>
                {
                    OnAirImage.Source = onAirPacket.Screenshot.ToImageSource();
                });
            }
        }

        public void Stop()
        {
            cancellation?.Cancel();
            // Stop before Start finds no client and no source, and does nothing.
            if (screens != null)
            {
                screens.ObjectReceived -= Screens_ObjectReceived;
            }
        }

        private void SnapshotButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RequestSnapshot();
        }

        void RequestSnapshot()
        {
            // The null-forgiving access assumes Start has already stored the client.
            screens!.RequestPreviewSnapshot(null);
            screens.RequestLiveSnapshot();
        }
    }
}
