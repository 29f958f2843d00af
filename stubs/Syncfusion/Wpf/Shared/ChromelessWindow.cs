// Stand-in for Syncfusion's ChromelessWindow: a WPF Window with the title bar and resize border brushes as properties.
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.Windows.Shared;

public class ChromelessWindow : Window
{
    public Brush TitleBarBackground { get; set; }

    public Brush TitleBarForeground { get; set; }

    /// <summary>
    /// The standard window frame stands in for the chromeless one, so the resize border is the window's border.
    /// </summary>
    public Brush ResizeBorderBrush
    {
        get => BorderBrush;
        set => BorderBrush = value;
    }
}
