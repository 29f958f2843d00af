/*
 * Extension methods that link a communication object to a WPF element by constructing a wrapper
 * object from the pair. The wrapper is not stored or returned, so any effect comes from its
 * constructor.
 */
using System.Windows;
using evdaro.Communication.MainBackup;
using evdaro.Wpf.Communication.Extensions;

namespace evdaro.Communication.Extensions;

public static class CommunicationExtensions
{
    public static void AddElement(this MultipleCommunication communication, FrameworkElement element)
    {
        new MultipleCommunicationWithContentControl(communication, element);
    }

    public static void AddElement(this Communication communication, FrameworkElement element)
    {
        new CommunicationWithContentControl(communication, element);
    }

    public static void AddElement(this ICommunicationControl communication, FrameworkElement element)
    {
        new CommunicationWithContentControl(communication, element);
    }

    public static void AddElement(this MainBackupHandler mainBackupHandler, FrameworkElement element)
    {
        // This overload builds the wrapper type from the MainBackup namespace, not the
        // CommunicationWithContentControl used by the other overloads.
        new evdaro.Wpf.Communication.Extensions.MainBackup.CommunicationWithContentControl(mainBackupHandler, element);
    }
}
