/*
 * Routed-event data reporting whether a preload succeeded, with a text detail; both are writable
 * public fields.
 */
using System.Windows;

namespace Screens.Controls;

public class PreloadedRoutedEventArgs : RoutedEventArgs
{
    public bool Success;
    public string Info = "";

    public PreloadedRoutedEventArgs(RoutedEvent routedEvent, object source, bool success, string info)
        : base(routedEvent, source)
    {
        Success = success;
        Info = info;
    }
}
