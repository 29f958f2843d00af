/*
 * Delegate signature for handlers of log-occurred routed events with their arguments.
 */
namespace Screens.Controls;

public delegate void LogOccuredRoutedEventHandler(object sender, LogOccuredRoutedEventArgs e);
