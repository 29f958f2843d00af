// Stand-in for Syncfusion's CollectionEditorOpeningEventArgs.
using System.Windows;

namespace Syncfusion.Windows.PropertyGrid;

public class CollectionEditorOpeningEventArgs : EventArgs
{
    public CollectionEditorOpeningEventArgs(DependencyObject collectionEditor)
    {
        CollectionEditor = collectionEditor;
    }

    public DependencyObject CollectionEditor { get; }
}
