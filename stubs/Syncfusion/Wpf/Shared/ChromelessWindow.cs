// Stand-in for Syncfusion's ChromelessWindow: a WPF Window with the title bar and resize border brushes as properties.
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.Windows.Shared;

public class ChromelessWindow : Window
{
    public static readonly DependencyProperty TitleBarBackgroundProperty =
        DependencyProperty.Register(nameof(TitleBarBackground), typeof(Brush), typeof(ChromelessWindow), new PropertyMetadata(null));

    public static readonly DependencyProperty TitleBarForegroundProperty =
        DependencyProperty.Register(nameof(TitleBarForeground), typeof(Brush), typeof(ChromelessWindow), new PropertyMetadata(null));

    public static readonly DependencyProperty ResizeBorderBrushProperty =
        DependencyProperty.Register(nameof(ResizeBorderBrush), typeof(Brush), typeof(ChromelessWindow), new PropertyMetadata(null, OnResizeBorderBrushChanged));

    public Brush TitleBarBackground
    {
        get => (Brush)GetValue(TitleBarBackgroundProperty);
        set => SetValue(TitleBarBackgroundProperty, value);
    }

    public Brush TitleBarForeground
    {
        get => (Brush)GetValue(TitleBarForegroundProperty);
        set => SetValue(TitleBarForegroundProperty, value);
    }

    public Brush ResizeBorderBrush
    {
        get => (Brush)GetValue(ResizeBorderBrushProperty);
        set => SetValue(ResizeBorderBrushProperty, value);
    }

    /// <summary>
    /// The standard window frame stands in for the chromeless one, so the resize border is the window's border.
    /// </summary>
    private static void OnResizeBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ChromelessWindow)d).BorderBrush = e.NewValue as Brush;
    }
}
