// Stand-in for Syncfusion's PropertyViewItem: the row element that holds one property's editor.
using System.Windows.Controls;

namespace Syncfusion.Windows.PropertyGrid;

public class PropertyViewItem : ContentControl
{
}
