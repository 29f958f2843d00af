/*
 * Carries one log entry as a LogTypes value and text, plus optional context: the TCP server
 * client, the port as an untyped object, and an exception, all settable after construction.
 */
using evdaro.Communication.Tcp;
using evdaro.Logging;
using System;

namespace evdaro.Communication;

public class LogEventArgs : EventArgs
{
    private LogTypes type;
    private string text;
    private TcpServerClient tcpServerClient;
    private object port;
    private Exception exception;

    public LogTypes Type { get => type; set => type = value; }

    public string Text { get => text; set => text = value; }

    public TcpServerClient TcpServerClient { get => tcpServerClient; set => tcpServerClient = value; }
    public object Port { get => port; set => port = value; }
    public Exception Exception { get => exception; set => exception = value; }

    public LogEventArgs()
    {
    }

    /// <summary>
    /// Sets only type and text; client, port and exception stay null until assigned.
    /// </summary>
    public LogEventArgs(LogTypes type, string message)
    {
        Type=type;
        Text=message;
    }
}
