using evdaro.Communication.Tcp;
using System.Net.Sockets;

namespace evdaro.Communication;

/// <summary>
/// The <see cref="CommunicationBase.BytesSent"/> event arguments.
/// </summary>
public class BytesSentEventArgs : EventArgs
{
    /// <summary>
    /// The array passed in is stored as is; handlers should not change it.
    /// </summary>
    private readonly byte[] _Bytes;
    /// <summary>
    /// The sent bytes.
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



    public BytesSentEventArgs(byte[] bytes)
    {
        _Bytes = bytes;

    }


}
