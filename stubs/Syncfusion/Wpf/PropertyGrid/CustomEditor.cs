// Stand-in for Syncfusion's CustomEditor: the editor used for properties of one type.
namespace Syncfusion.Windows.PropertyGrid;

public class CustomEditor
{
    public bool HasPropertyType { get; set; }

    public Type? PropertyType { get; set; }

    public ITypeEditor? Editor { get; set; }
}
