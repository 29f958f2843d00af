/*
 * Abstract base for transports that offers one set of events for connection state, client state,
 * received and sent bytes, lines and objects, logging, deserialization failures and serial pin
 * changes, each raised through a virtual On method that subclasses can override. Subclasses must
 * supply the Send overloads, SendPlain and SendEncapsulated, while Connect, Disconnect and SetDtr
 * default to doing nothing and GetSettings to null. Reconnect disconnects with the reconnect flag
 * set and connects again only when automatic reconnection was requested at construction.
 */
using System.IO.Ports;
using evdaro.Wpf;

namespace evdaro.Communication;

public abstract class CommunicationBase : NotifyPropertyChanged, IDisposable
{
    protected bool _isDisconnecting;


    /// <summary>
    /// Fixed by the constructor; Reconnect reads it to decide whether Connect follows Disconnect.
    /// </summary>
    protected bool _reconnectAutomatically;


    protected CommunicationBase(bool reconnectAutomatically)
    {
        _reconnectAutomatically = reconnectAutomatically;
    }

    private ConnectionState _ConnectionState;


    public ConnectionState ConnectionState
    {
        get => _ConnectionState;
        // Raises a property-change notification on every assignment, even when the value is
        // unchanged.
        set { _ConnectionState = value; OnPropertyChanged(nameof(ConnectionState)); }
    }

    /// <summary>
    /// Takes the current ConnectionState as the previous state, so going from state A to B yields
    /// args (B, previous A); the overload below then stores B.
    /// </summary>
    public void OnConnectionStateChanged(ConnectionState connectionState)
    {
        OnConnectionStateChanged(new ConnectionStateChangedEventArgs(connectionState, ConnectionState));
    }

    public virtual void Connect() { }
    public virtual void Disconnect(bool isReconnect = false) { }



    /// <summary>
    /// With automatic reconnection off this only disconnects; the true argument lets Disconnect
    /// overrides tell a reconnect from a final disconnect.
    /// </summary>
    public virtual void Reconnect()
    {
        Disconnect(true);
        if (_reconnectAutomatically)
            Connect();
    }

    public event EventHandler<ConnectionStateChangedEventArgs>?
        ConnectionStateChanged;
    public virtual void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
    {
        // The state is stored before handlers run, so a handler reading ConnectionState already
        // sees the new value.
        ConnectionState = e.ConnectionState;

        // With no subscribers the null-conditional call does nothing.
        ConnectionStateChanged?.Invoke(this, e);
    }

    public event EventHandler<ClientConnectionStateChangedEventArgs>?
        ClientConnectionStateChanged;
    public virtual void OnClientConnectionStateChanged(
        ClientConnectionStateChangedEventArgs e)
    {
        ClientConnectionStateChanged?.Invoke(this, e);
    }

    public event EventHandler<BytesReceivedEventArgs>? BytesReceived;
    public virtual void OnBytesReceived(BytesReceivedEventArgs e)
    {
        BytesReceived?.Invoke(this, e);
    }

    public event EventHandler<LineReceivedEventArgs>? LineReceived;
    public virtual void OnLineReceived(LineReceivedEventArgs e)
    {
        LineReceived?.Invoke(this, e);
    }

    public event EventHandler<ObjectReceivedEventArgs>? ObjectReceived;
    public virtual void OnObjectReceived(ObjectReceivedEventArgs e)
    { ObjectReceived?.Invoke(this, e); }


    public event EventHandler<DeserializationExceptionEventArgs>? DeserializationException;
    public virtual void OnDeserializationException(DeserializationExceptionEventArgs e)
    {
        DeserializationException?.Invoke(this, e);
    }

    public event EventHandler<LogEventArgs>? Log;
    public virtual void OnLog(LogEventArgs e)
    {
        Log?.Invoke(this, e);
    }


    public event EventHandler<BytesSentEventArgs>? BytesSent;
    public virtual void OnBytesSent(BytesSentEventArgs e)
    {
        BytesSent?.Invoke(this, e);
    }

    public event EventHandler<ObjectSentEventArgs>? ObjectSent;
    public virtual void OnObjectSent(ObjectSentEventArgs e)
    {
        ObjectSent?.Invoke(this, e);
    }

    public event EventHandler<LineSentEventArgs>? LineSent;
    public virtual void OnLineSent(LineSentEventArgs e)
    {
        LineSent?.Invoke(this, e);
    }

    /// <summary>
    /// Every transport must implement these; how objects and lines become bytes is left to the
    /// subclass.
    /// </summary>
    public abstract void Send(object serializableObject);

    public abstract void Send(byte[] bytes);
    public abstract void Send(byte[] bytes, int offset, int length);

    public abstract void SendPlain(string line);

    public abstract void SendEncapsulated(string line);

    public virtual void SetDtr(bool isSet)
    {
    }

    public event EventHandler<SerialPinChangedEventArgs>? SerialPinChanged;
    public virtual void OnSerialPinChanged(SerialPinChangedEventArgs e)
    {
        SerialPinChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Set by the first Dispose call; later calls return at once, and overrides can check it to run
    /// their cleanup once.
    /// </summary>
    internal bool isDisposing;

    public virtual void Dispose()
    {
        if (isDisposing) return;

        isDisposing = true;
    }

    /// <summary>
    /// Returns null unless a subclass overrides it to expose its settings.
    /// </summary>
    public virtual object? GetSettings() => null;

}
