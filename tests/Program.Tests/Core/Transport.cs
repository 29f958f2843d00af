using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using evdaro.Communication;
using Xunit;

namespace Program.Tests.Core;

/// <summary>
/// Free loopback ports and waiting on a transport's events.
/// </summary>
internal static class Transport
{
    public static int FreeTcpPort()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped so the caller can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static int FreeUdpPort()
    {
        // The socket is disposed on return, which frees the port again.
        using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)socket.LocalEndPoint!).Port;
    }

    /// <summary>
    /// Collects what a communication raises, so a test can wait for the next one.
    /// </summary>
    public sealed class Inbox<T>
    {
        /// <summary>
        /// Event handlers on the transport threads add while the test thread waits to take.
        /// </summary>
        private readonly BlockingCollection<T> _items = new();

        public void Add(T item) => _items.Add(item);

        public T Next(int timeoutMs = 5000)
        {
            // On timeout the test fails with the type in the message instead of hanging.
            Assert.True(_items.TryTake(out var item, timeoutMs), $"no {typeof(T).Name} within {timeoutMs} ms");
            return item!;
        }
    }

    public static Inbox<string> Lines(Communication communication)
    {
        var inbox = new Inbox<string>();
        // Only lines raised after this call are collected.
        communication.LineReceived += (_, e) => inbox.Add(e.Line);
        return inbox;
    }

    public static Inbox<object> Objects(Communication communication)
    {
        var inbox = new Inbox<object>();
        communication.ObjectReceived += (_, e) => inbox.Add(e.Object);
        return inbox;
    }

    public static Inbox<ConnectionState> States(CommunicationBase communication)
    {
        var inbox = new Inbox<ConnectionState>();
        communication.ConnectionStateChanged += (_, e) => inbox.Add(e.ConnectionState);
        return inbox;
    }

    /// <summary>
    /// Drops states until the wanted one. Each wait may last up to 5 s.
    /// </summary>
    public static void WaitFor(Inbox<ConnectionState> states, ConnectionState state)
    {
        while (states.Next() != state) { }
    }
}
