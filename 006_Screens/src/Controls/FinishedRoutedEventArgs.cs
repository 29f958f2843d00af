/*
 * Routed-event data for a completed pass: ListElement fills in its running finish count, its Name
 * and its runtime type, and LayoutName stays null unless it is set afterwards.
 */
using System.Windows;

namespace Screens.Controls;

public class FinishedRoutedEventArgs : RoutedEventArgs
{
    public int FinishCount { get; set; }
    public string ElementName { get; set; }
    public Type ElementType { get; set; }
    public string? LayoutName { get; set; }

    public FinishedRoutedEventArgs(RoutedEvent routedEvent, object source, int finishCount, string elementName, Type elementType) : base(routedEvent, source)
    {
        FinishCount = finishCount;
        ElementName = elementName;
        ElementType = elementType;
    }
}
