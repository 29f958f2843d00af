/*
 * Extension methods that turn on TCP keep-alive for a socket, or for a TcpClient's underlying
 * socket, setting idle time, probe interval and retry count.
 */
using System;
using System.Net.Sockets;

namespace evdaro.Communication;

public static class SocketExtensions
{
    public static void SetKeepAlive(this TcpClient tcpClient, int timeSeconds = 20, int intervalSeconds = 5, int retryCount = 2)
    {
        SetKeepAlive(tcpClient.Client, timeSeconds, intervalSeconds, retryCount);
    }
    public static void SetKeepAlive(this Socket socket, int timeSeconds = 20, int intervalSeconds = 5, int retryCount = 2)
    {
        // A zero time or interval leaves the socket untouched; values below 20 and 5 are raised to
        // those floors, so a time of 3 becomes 20.
        if (timeSeconds == 0 || intervalSeconds == 0)
        {
            return;
        }

        if (timeSeconds < 20)
        {
            timeSeconds = 20;
        }

        if (intervalSeconds < 5)
        {
            intervalSeconds = 5;
        }

        try
        {
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, timeSeconds);
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, intervalSeconds);
            socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveRetryCount, retryCount);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
        }
        catch (SocketException e)
        {
            // A failed option is written to the console and swallowed, so callers get no
            // exception, and options after the failing one are not set.
            Console.WriteLine("Failed to set keep-alive: {0} {1}", e.ErrorCode, e);
            return;
        }
    }
}
