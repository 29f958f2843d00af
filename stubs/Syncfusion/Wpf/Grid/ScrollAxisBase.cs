// Stand-in for Syncfusion's ScrollAxisBase: the vertical scroll axis of a grid, over a WPF ScrollViewer.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.ScrollAxis;

public class ScrollAxisBase
{
    public ScrollAxisBase(ScrollViewer scrollViewer)
    {
        ScrollBar = new ScrollViewerScrollBar(scrollViewer);
        scrollViewer.ScrollChanged += (_, _) => Changed?.Invoke(this, EventArgs.Empty);
    }

    public ScrollViewerScrollBar ScrollBar { get; }

    public event EventHandler? Changed;
}
