/*
 * Extension methods that link extended communication objects, single or multiple, to a
 * ContentControl by constructing a wrapper that is not kept.
 */
using System.Windows.Controls;
using evdaro.Wpf.Communication.Extensions;

namespace evdaro.Communication.Extensions;

public static class ExtendedCommunicationExtensions
{
    public static void AddElement(this MultipleExtendedCommunication communication, ContentControl element)
    {
        new MultipleExtendedCommunicationWithContentControl(communication, element);
    }

    public static void AddElement(this ExtendedCommunication communication, ContentControl element)
    {
        new ExtendedCommunicationWithContentControl(communication, element);
    }
}
