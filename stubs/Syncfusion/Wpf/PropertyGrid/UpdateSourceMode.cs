// Stand-in for Syncfusion's UpdateSourceMode: when an edited value is written to the object.
namespace Syncfusion.Windows.PropertyGrid;

public enum UpdateSourceMode
{
    PropertyChanged,
    LostFocus,
}
