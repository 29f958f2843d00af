// Stand-in for Syncfusion's CustomEditorCollection.
using System.Collections.ObjectModel;

namespace Syncfusion.Windows.PropertyGrid;

public class CustomEditorCollection : Collection<CustomEditor>
{
}
