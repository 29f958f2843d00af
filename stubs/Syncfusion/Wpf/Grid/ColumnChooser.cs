// Stand-in for Syncfusion's ColumnChooser: a window with a check box per grid column that shows or hides it.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Grid;

public class ColumnChooser : Window
{
    public ColumnChooser(SfDataGrid dataGrid)
    {
        Title = "Columns";
        var panel = new StackPanel { Margin = new Thickness(6) };
        foreach (var column in dataGrid.Columns)
        {
            var checkBox = new CheckBox { Content = column.Header?.ToString(), Margin = new Thickness(2), IsChecked = column.Visibility == Visibility.Visible };
            checkBox.Checked += (_, _) => column.Visibility = Visibility.Visible;
            checkBox.Unchecked += (_, _) => column.Visibility = Visibility.Collapsed;
            panel.Children.Add(checkBox);
        }
        Content = new ScrollViewer { Content = panel };
    }
}
