/*
 * Delegate signature for handlers of finished routed events with their arguments.
 */
namespace Screens.Controls;

public delegate void FinishedRoutedEventHandler(object sender, FinishedRoutedEventArgs e);
