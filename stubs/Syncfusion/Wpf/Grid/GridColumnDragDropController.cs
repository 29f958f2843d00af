// Stand-in for Syncfusion's GridColumnDragDropController: what moves columns of a grid.
namespace Syncfusion.UI.Xaml.Grid;

public class GridColumnDragDropController
{
    public GridColumnDragDropController(SfDataGrid dataGrid)
    {
        DataGrid = dataGrid;
    }

    public SfDataGrid DataGrid { get; }
}
