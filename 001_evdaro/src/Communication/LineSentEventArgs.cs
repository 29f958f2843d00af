using evdaro.Communication.Tcp;
using System.Net.Sockets;

namespace evdaro.Communication;


/// <summary>
/// The <see cref="CommunicationBase.LineSent"/> event args.
/// </summary>
public class LineSentEventArgs : EventArgs
{
    /// <summary>
    /// Holds the bytes as written, framing included if the sender added it; null after the
    /// parameterless constructor.
    /// </summary>
    private readonly byte[] _Bytes;
    /// <summary>
    /// The sent bytes.
    /// </summary>
    public byte[] Bytes => _Bytes;

    private string? _Line;
    /// <summary>
    /// The sent line.
    /// </summary>
    public string? Line { get { return _Line; } set { _Line = value; } }

    private object? _Port;
    /// <summary>
    /// The port.
    /// </summary>
    public object? Port
    {
        get { return _Port; }
        set { _Port = value; }
    }

    /// <summary>
    /// Only set inside this assembly; null when the line was not sent to a particular server-side
    /// client.
    /// </summary>
    private TcpServerClient? _TcpServerClient;

    /// <summary>
    /// The remote partner, if any.
    /// </summary>
    public TcpServerClient? TcpServerClient
    {
        get { return _TcpServerClient; }
        internal set { _TcpServerClient = value; }
    }

    public LineSentEventArgs()
    {

    }

    public LineSentEventArgs(byte[] bytes, string line)
    {
        _Bytes = bytes;
        Line = line;
    }
}
