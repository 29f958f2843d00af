// Stand-in for Syncfusion's ITypeEditor: a custom editor the property grid creates and attaches for one property.
using System.Reflection;

namespace Syncfusion.Windows.PropertyGrid;

public interface ITypeEditor
{
    object Create(PropertyInfo propertyInfo);

    void Attach(PropertyViewItem property, PropertyItem info);
}
