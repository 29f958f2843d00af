// Stand-in for Microsoft.Xaml.Behaviors' Behavior<T>: the members a derived behaviour uses; nothing in the project attaches one.
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public abstract class Behavior<T> : DependencyObject where T : DependencyObject
{
    public T AssociatedObject { get; }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }
}
