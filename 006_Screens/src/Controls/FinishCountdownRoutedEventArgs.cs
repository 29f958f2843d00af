/*
 * Routed-event data that carries a count of seconds remaining, which handlers can still overwrite
 * after construction.
 */
using System.Windows;

namespace Screens.Controls;

public class FinishCountdownRoutedEventArgs : RoutedEventArgs
{
    public int SecondsRemaining { get; set; }

    public FinishCountdownRoutedEventArgs(RoutedEvent routedEvent, object source, int secondsRemaining) : base(routedEvent, source)
    {
        SecondsRemaining = secondsRemaining;
    }
}
