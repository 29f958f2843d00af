// Stand-in part: the scroll bar of a ScrollAxisBase, its Value being the ScrollViewer's vertical offset.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.ScrollAxis;

public class ScrollViewerScrollBar
{
    private readonly ScrollViewer _scrollViewer;

    public ScrollViewerScrollBar(ScrollViewer scrollViewer)
    {
        _scrollViewer = scrollViewer;
    }

    public double Value
    {
        get => _scrollViewer.VerticalOffset;
        set => _scrollViewer.ScrollToVerticalOffset(value);
    }
}
