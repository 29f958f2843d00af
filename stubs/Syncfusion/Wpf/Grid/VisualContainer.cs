// Stand-in for Syncfusion's VisualContainer: the grid's scrolled rows panel, reached through the grid's ScrollViewer.
using System.Windows.Controls;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.Grid;

public class VisualContainer
{
    private readonly SfDataGrid _dataGrid;

    public VisualContainer(SfDataGrid dataGrid, ScrollViewer scrollViewer)
    {
        _dataGrid = dataGrid;
        ScrollRows = new ScrollAxisBase(scrollViewer);
    }

    public ScrollAxisBase ScrollRows { get; }

    public void InvalidateMeasureInfo()
    {
        _dataGrid.InvalidateMeasure();
    }
}
