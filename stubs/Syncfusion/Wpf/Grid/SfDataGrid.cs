// Stand-in for Syncfusion's SfDataGrid: a WPF DataGrid that raises ItemsSourceChanged and saves or restores its columns' order, width and visibility as XML.
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Syncfusion.UI.Xaml.Grid;

public class SfDataGrid : DataGrid
{
    internal VisualContainer? VisualContainer { get; set; }

    public GridColumnChooserController? GridColumnDragDropController { get; set; }

    public event EventHandler<GridItemsSourceChangedEventArgs>? ItemsSourceChanged;

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs());
    }

    public void Serialize(Stream stream)
    {
        new XElement("Columns", Columns.Select((c, i) => new XElement("Column",
            new XAttribute("Index", i),
            new XAttribute("DisplayIndex", c.DisplayIndex),
            new XAttribute("Width", c.ActualWidth),
            new XAttribute("Visible", c.Visibility == Visibility.Visible)))).Save(stream);
    }

    /// <summary>
    /// Columns are matched by their position in Columns; entries for columns that no longer exist are skipped.
    /// </summary>
    public void Deserialize(Stream stream)
    {
        foreach (var element in XElement.Load(stream).Elements("Column"))
        {
            int index = (int)element.Attribute("Index")!;
            if (index >= Columns.Count)
                continue;
            var column = Columns[index];
            column.DisplayIndex = System.Math.Min((int)element.Attribute("DisplayIndex")!, Columns.Count - 1);
            column.Width = new DataGridLength((double)element.Attribute("Width")!);
            column.Visibility = (bool)element.Attribute("Visible")! ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
