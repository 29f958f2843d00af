// Stand-in for Syncfusion's GridItemsSourceChangedEventArgs.
using System.Collections;

namespace Syncfusion.UI.Xaml.Grid;

public class GridItemsSourceChangedEventArgs : EventArgs
{
    public GridItemsSourceChangedEventArgs(IEnumerable? oldItemsSource, IEnumerable? newItemsSource)
    {
        OldItemsSource = oldItemsSource;
        NewItemsSource = newItemsSource;
    }

    public IEnumerable? OldItemsSource { get; }

    public IEnumerable? NewItemsSource { get; }
}
