// Stand-in for Syncfusion's GridColumnChooserController: joins a grid to its column chooser window.
namespace Syncfusion.UI.Xaml.Grid;

public class GridColumnChooserController
{
    public GridColumnChooserController(SfDataGrid dataGrid, ColumnChooser columnChooser)
    {
    }
}
