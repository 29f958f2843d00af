/*
 * Delegate signature for handlers of finish-countdown routed events.
 */
namespace Screens.Controls;

public delegate void FinishCountdownRoutedEventHandler(object sender, FinishCountdownRoutedEventArgs e);
