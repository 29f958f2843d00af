using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using Program.Tests.Core;
using Xunit;

namespace Program.Tests.Timing;

/// <summary>
/// A device's far end on a loopback port: the device under test connects to it as a TCP client,
/// and the test reads and writes the raw bytes on the wire.
/// </summary>
internal sealed class Peer : IDisposable
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private Socket? _socket;

    public Peer() => _listener.Start();

    /// <summary>
    /// Points the settings at this peer, connects the device and accepts it.
    /// </summary>
    public T Connect<T>(T device) where T : Communication
    {
        device.Settings.Layer = Layer.TcpClient;
        device.Settings.TcpClient.RemoteHost = "127.0.0.1";
        device.Settings.TcpClient.RemotePort = ((IPEndPoint)_listener.LocalEndpoint).Port;
        var states = Transport.States(device);
        device.Connect();
        Transport.WaitFor(states, ConnectionState.Connected);
        var accept = _listener.AcceptSocketAsync();
        Assert.True(accept.Wait(5000), "the device did not connect");
        _socket = accept.Result;
        _socket.ReceiveTimeout = 5000;
        return device;
    }

    public byte[] Read(int count)
    {
        var buffer = new byte[count];
        for (var read = 0; read < count;)
            read += _socket!.Receive(buffer, read, count - read, SocketFlags.None);
        return buffer;
    }

    public string ReadText(string text) => Encoding.Latin1.GetString(Read(Encoding.Latin1.GetByteCount(text)));

    public void Write(string text) => _socket!.Send(Encoding.Latin1.GetBytes(text));

    public void Dispose()
    {
        _socket?.Dispose();
        _listener.Stop();
    }
}
