// Stand-in for Syncfusion's grid helpers: GetVisualContainer finds the loaded grid's ScrollViewer.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Grid.Helpers;

public static class GridHelper
{
    public static VisualContainer GetVisualContainer(this SfDataGrid dataGrid)
    {
        return dataGrid.VisualContainer ??= new VisualContainer(dataGrid, FindScrollViewer(dataGrid)
            ?? throw new InvalidOperationException("The grid has no ScrollViewer; it is not loaded yet."));
    }

    private static ScrollViewer? FindScrollViewer(DependencyObject parent)
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if ((child as ScrollViewer ?? FindScrollViewer(child)) is { } found)
                return found;
        }
        return null;
    }
}
