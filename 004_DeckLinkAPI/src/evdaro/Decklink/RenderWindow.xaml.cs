/*
 * Shows a supplied render control inside a window and displays the WPF rendering rate in the
 * title, counted on every CompositionTarget.Rendering tick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Decklink
{
    /// <summary>
    /// Interaction logic for RenderWindow.xaml
    /// </summary>
    public partial class RenderWindow : Window
    {
        private int FpsRendering;
        private DateTime FpsMeasurement;

        public RenderWindow()
        {
            InitializeComponent();
        }

        private void Root_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            CompositionTarget.Rendering += CompositionTarget_Rendering;
        }

        public void SetRenderControl(FrameworkElement renderControl)
        {
            RenderParent.Child = renderControl;
        }


        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            FpsRendering++;
            // FpsMeasurement starts at DateTime.MinValue, so the first tick already exceeds one
            // second and sets the title to "1 FPS". After that, each title shows the frames
            // counted over at least one second.
            if (DateTime.Now.Subtract(FpsMeasurement).TotalSeconds >= 1)
            {
                Title = $"{FpsRendering} FPS";
                FpsRendering = 0;
                FpsMeasurement = DateTime.Now;
            }
        }

    }
}
