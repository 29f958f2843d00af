/*
 * Hosts the preview control as a docking view. On opening it takes the shared ScreensClient, hides
 * the on-air half when the settings say so, and starts polling. On closing it stops the control.
 */
using evdaro.Wpf.Docking;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Screens.Wpf
{
    public partial class PreviewView : UserControl, IDockingView
    {
        ScreensClient? screens;

        public PreviewView()
        {
            InitializeComponent();
        }

        public string Title => "Screens Preview";

        public System.Windows.Media.ImageSource? Icon => null;

        public void OnOpened()
        {
            screens = ScreensClient.Instance;
            if (screens == null)
            {
                // With no client, Start never runs, and the later Stop finds nothing to cancel.
                return;
            }

            if (!screens.Settings.ShowOnAirInPreviewControl)
            {
                PreviewUserControl.OnAirElement.Visibility = Visibility.Collapsed;
                // A default GridLength is Auto, so the column shrinks to nothing once its content
                // is collapsed.
                PreviewUserControl.OnAirColumn.Width = new GridLength();
            }

            PreviewUserControl.Start(screens);
        }

        public void OnClosed()
        {
            PreviewUserControl.Stop();
        }
    }
}
