using System.Windows;

namespace Screens.Controls;

/// <summary>
/// Root window of the render output. The elements share its Finished, LogOccured and
/// FinishCountdown events and its SuppressFinished property through AddOwner; the events bubble,
/// so handlers on the window hear every element inside it.
/// </summary>
public class BaseWindow : Window
{
    public static readonly DependencyProperty SuppressFinishedProperty =
        DependencyProperty.Register("SuppressFinished", typeof(bool), typeof(BaseWindow), new FrameworkPropertyMetadata(false));

    public static readonly RoutedEvent LogOccuredEvent =
        EventManager.RegisterRoutedEvent("LogOccured", RoutingStrategy.Bubble, typeof(LogOccuredRoutedEventHandler), typeof(BaseWindow));

    public static readonly RoutedEvent FinishedEvent =
        EventManager.RegisterRoutedEvent("Finished", RoutingStrategy.Bubble, typeof(FinishedRoutedEventHandler), typeof(BaseWindow));

    public static readonly RoutedEvent FinishCountdownEvent =
        EventManager.RegisterRoutedEvent("FinishCountdown", RoutingStrategy.Bubble, typeof(FinishCountdownRoutedEventHandler), typeof(BaseWindow));

    public event FinishedRoutedEventHandler Finished
    {
        add => AddHandler(FinishedEvent, value);
        remove => RemoveHandler(FinishedEvent, value);
    }

    public event LogOccuredRoutedEventHandler LogOccured
    {
        add => AddHandler(LogOccuredEvent, value);
        remove => RemoveHandler(LogOccuredEvent, value);
    }
}
