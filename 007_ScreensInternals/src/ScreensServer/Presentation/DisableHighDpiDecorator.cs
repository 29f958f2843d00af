using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScreensServer.Presentation
{
    /// <summary>
    /// Inverses high DPI scale to overlay a low DPI app/viewer onto a high DPI monitor.
    /// </summary>
    public class DisableHighDpiDecorator : Decorator
    {
        public DisableHighDpiDecorator()
        {
            // The presentation source and parent exist only once the decorator is in a loaded
            // visual tree.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // TransformToDevice = scale for specific monitor
            Matrix matrix = PresentationSource.FromVisual((Parent as FrameworkElement)).CompositionTarget.TransformToDevice;
            ScaleTransform dpiTransform = new ScaleTransform(1 / matrix.M11, 1 / matrix.M22);

            // Add transform
            if (dpiTransform.CanFreeze)
            {
                dpiTransform.Freeze();
            }

            LayoutTransform = dpiTransform;
        }
    }
}
