// Stand-in for Syncfusion's AutoGeneratingPropertyGridItemEventArgs: lets a handler change a property's category and expand mode.
namespace Syncfusion.Windows.PropertyGrid;

public class AutoGeneratingPropertyGridItemEventArgs : EventArgs
{
    public AutoGeneratingPropertyGridItemEventArgs(PropertyItem item)
    {
        OriginalSource = item;
    }

    public object OriginalSource { get; }

    public string? Category { get; set; }

    public PropertyExpandModes ExpandMode { get; set; }
}
