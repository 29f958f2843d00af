// Stand-in for Syncfusion's GridItemsSourceChangedEventArgs.
namespace Syncfusion.UI.Xaml.Grid;

public class GridItemsSourceChangedEventArgs : EventArgs
{
}
