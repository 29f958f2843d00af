using evdaro.Communication.Tcp;

namespace evdaro.Communication;

/// <summary>
/// The <see cref="CommunicationBase.BytesReceived"/> event arguments.
/// </summary>
public class BytesReceivedEventArgs : EventArgs
{
    /// <summary>
    /// The array is stored as given, not copied; a handler that changes it changes the caller's
    /// buffer.
    /// </summary>
    private readonly byte[] _Bytes;
    /// <summary>
    /// The received bytes.
    /// </summary>
    public byte[] Bytes => _Bytes;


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
    /// Only code inside this assembly can set this. It stays null for data that did not arrive from
    /// a server-side client.
    /// </summary>
    private TcpServerClient? _TcpServerClient;

    /// <summary>
    /// Set to not null, if the data was received from a remote partner.
    /// </summary>
    public TcpServerClient? TcpServerClient
    {
        get {return _TcpServerClient;}
        internal set { _TcpServerClient = value; }
    }

    public BytesReceivedEventArgs(byte[] bytes)
    {
        _Bytes = bytes;
    }
}
