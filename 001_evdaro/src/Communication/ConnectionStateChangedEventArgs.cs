/*
 * Carries a connection state transition for the ConnectionStateChanged event: the new state, the
 * optional previous state and an optional port object. The previous state is nullable, so the args
 * can be built without a known prior state.
 */
using evdaro.Communication.Tcp;

namespace evdaro.Communication;

/// <summary>
/// The <see cref="CommunicationBase.ConnectionStateChanged"/> event arguments.
/// </summary>
public class ConnectionStateChangedEventArgs : EventArgs
{

    private object? _Port;
    /// <summary>
    /// The port.
    /// </summary>
    public object? Port
    {
        get { return _Port; }
        set { _Port = value; }
    }

    private ConnectionState _ConnectionState;
    public ConnectionState ConnectionState
    {
        get => _ConnectionState;
        set => _ConnectionState = value;
    }

    /// <summary>
    /// Null after the parameterless constructor or when the constructor gets no previous state.
    /// </summary>
    private ConnectionState? _PreviousConnectionState;
    public ConnectionState? PreviousConnectionState
    {
        get => _PreviousConnectionState;
        set => _PreviousConnectionState = value;
    }

    public ConnectionStateChangedEventArgs() { }

    public ConnectionStateChangedEventArgs(ConnectionState connectionState,
        ConnectionState?  previousConnectionState=null)
    {
        ConnectionState = connectionState;
        PreviousConnectionState = previousConnectionState;
    }
}
