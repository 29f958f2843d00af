/*
 * Delegate signature for handlers of preloaded routed events with their arguments.
 */
namespace Screens.Controls;

public delegate void PreloadedRoutedEventHandler(object sender, PreloadedRoutedEventArgs e);
