/*
 * Links a display to a ContentControl by constructing a wrapper, which is then discarded.
 */
using System.Windows.Controls;
using evdaro.Communication.Display;
using evdaro.Wpf.Communication.Extensions;

namespace evdaro.Communication.Extensions;

public static class DisplayExtensions
{
    public static void AddElement(this Display.Display display, ContentControl element)
    {
        new CommunicationWithContentControl(display, element);
    }
}
