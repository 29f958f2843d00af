/*
 * Carries a log message for the LogOccured routed event together with its severity and, in the
 * exception form, the exception itself. The message-only constructor marks the entry Information
 * and the exception constructor marks it Exception. Type and Exception are fixed once constructed,
 * while Log can still be changed.
 */
using System.Windows;

namespace Screens.Controls;

public class LogOccuredRoutedEventArgs : RoutedEventArgs
{
    public LogTypes Type { get; }
    public Exception? Exception { get; }
    public string Log { get; set; }

    public LogOccuredRoutedEventArgs(RoutedEvent routedEvent, object source, string log) : base(routedEvent, source)
    {
        Type = LogTypes.Information;
        Log = log;
    }

    public LogOccuredRoutedEventArgs(RoutedEvent routedEvent, object source, LogTypes logType, string log) : base(routedEvent, source)
    {
        Type = logType;
        Log = log;
    }

    public LogOccuredRoutedEventArgs(RoutedEvent routedEvent, object source, Exception ex, string log) : base(routedEvent, source)
    {
        Type = LogTypes.Exception;
        Exception = ex;
        Log = log;
    }

    public enum LogTypes
    {
        Information, Success, Warning, Error, Exception, Raw
    }
}
