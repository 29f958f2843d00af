// Stand-in for Syncfusion's PropertyExpandModes.
namespace Syncfusion.Windows.PropertyGrid;

public enum PropertyExpandModes
{
    FlatMode,
    NestedMode,
}
