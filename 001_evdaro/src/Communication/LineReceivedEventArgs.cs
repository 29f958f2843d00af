using evdaro.Communication.Tcp;

namespace evdaro.Communication;

/// <summary>
/// The <see cref="CommunicationBase.LineReceived"/> event args.
/// </summary>
public class LineReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Stays null when the parameterless constructor is used, even though the property is declared
    /// non-nullable.
    /// </summary>
    private readonly byte[] _Bytes;
    /// <summary>
    /// The received bytes before decoding.
    /// </summary>
    public byte[] Bytes => _Bytes;

    /// <summary>
    /// Settable, so it can be filled in after the raw bytes are known.
    /// </summary>
    private string? _Line;
    /// <summary>
    /// The decoded line.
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
    /// Only set inside this assembly, for lines received from a server-side client.
    /// </summary>
    private TcpServerClient? _TcpServerClient;

    /// <summary>
    /// Set to not null, if the data was received from a remote partner.
    /// </summary>
    public TcpServerClient? TcpServerClient {
        get {return _TcpServerClient;}
        internal set { _TcpServerClient = value; }
    }

    public LineReceivedEventArgs()
    {

    }

    public LineReceivedEventArgs(byte[] bytes, string line)
    {
        _Bytes = bytes;
        Line = line;
    }
}
