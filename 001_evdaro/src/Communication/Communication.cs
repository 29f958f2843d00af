/*
 * Wraps one transport, picked from Settings.Layer, behind a single ICommunication object, so
 * callers keep the same instance while the serial, TCP or UDP link underneath is rebuilt. Connect
 * tears down any earlier transport, creates a new one, subscribes to its events and re-raises each
 * one through this object's own On... methods. Disconnect removes that same set of subscriptions
 * and disposes the transport. Changing Settings.Enabled calls Connect or Disconnect. The send and
 * DTR calls go to the current transport and do nothing while there is none.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using evdaro.Communication.Tcp;
using System.ComponentModel;

namespace evdaro.Communication;

public class Communication : CommunicationBase, ICommunication
{
    public virtual CommunicationSettings Settings { get; set; }

    /// <summary>
    /// Counts clients only when the current transport is a TcpServer; any other layer, or no
    /// transport at all, gives 0.
    /// </summary>
    public int ConnectedClientCount => (_communicationBase as TcpServer)?.ConnectedClientCount ?? 0;

    /// <summary>
    /// Null unless the current transport is a TcpServer.
    /// </summary>
    public List<TcpServerClient>? ConnectedClients => (_communicationBase as TcpServer)?.ConnectedClients;

    internal ISynchronizeInvoke? _dispatcher;
    /// <summary>
    /// The live transport. It is null before the first Connect, after Disconnect, and when
    /// Settings.Enabled was false at Connect. Every forwarding member checks it for null.
    /// </summary>
    private CommunicationBase? _communicationBase;

    public Communication(CommunicationSettings settings, ISynchronizeInvoke? dispatcher = null) : base(true)
    {
        Settings = settings;
        _dispatcher = dispatcher;
        // Only this settings instance is watched. Assigning another object to Settings later
        // leaves the handler on the first one.
        this.Settings.PropertyChanged += Settings_PropertyChanged;
    }

    public Communication(CommunicationSettings settings) : this(settings, null)
    {
    }

    private void Settings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only changes to Enabled act here; changes to any other property are ignored by this
        // handler.
        if (e.PropertyName == nameof(Settings.Enabled))
        {
            if (this.Settings.Enabled)
                Connect();
            else
                this.Disconnect(false);
        }
    }

    public override void Connect()
    {
        // Any existing transport is torn down first, so calling Connect again restarts the link
        // rather than leaving two transports subscribed.
        if (ConnectionState == ConnectionState.Connected || ConnectionState == ConnectionState.Connecting || _communicationBase != null)
            Disconnect(false);

        // With Enabled false the method ends after the teardown, so neither a transport nor
        // base.Connect runs.
        if (Settings.Enabled == false)
            return;

        switch (this.Settings.Layer)
        {
            case Layer.Serial:
                _communicationBase = new Serial.SerialPort(this);
                break;
            case Layer.TcpClient:
                _communicationBase = new Tcp.TcpClient(this);
                break;
            case Layer.TcpServer:
                _communicationBase = new Tcp.TcpServer(this);
                break;
            case Layer.UdpSender:
                _communicationBase = new Udp.UdpSender(this);
                break;
            case Layer.UdpReceiver:
                _communicationBase = new Udp.UdpReceiver(this);
                break;
            default:
                // An unknown Layer throws after the previous transport has already been
                // disconnected and released.
                throw new ArgumentOutOfRangeException();
        }

        // Subscribing before the transport's Connect lets state changes raised while connecting
        // reach this object's listeners. Disconnect unsubscribes exactly this list, so both lists
        // must be kept in step.
        _communicationBase.ConnectionStateChanged += _communicationBase_ConnectionStateChanged;
        _communicationBase.ClientConnectionStateChanged += _communicationBase_ClientConnectionStateChanged;
        _communicationBase.LineReceived += _communicationBase_LineReceived;
        _communicationBase.BytesReceived += _communicationBase_BytesReceived;
        _communicationBase.ObjectReceived += _communicationBase_ObjectReceived;
        _communicationBase.LineSent += _communicationBase_LineSent;
        _communicationBase.ObjectSent += _communicationBase_ObjectSent;
        _communicationBase.BytesSent += _communicationBase_BytesSent;
        _communicationBase.SerialPinChanged += _communicationBase_PinChanged;
        _communicationBase.DeserializationException += _communicationBase_DeserializationException;
        try
        {
            _communicationBase.Connect();
        }
        catch (Exception)
        {
            // A throwing transport Connect is reported to listeners as Disconnected instead of
            // propagating. The transport stays assigned and base.Connect still runs.
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        base.Connect();
    }

    private void _communicationBase_DeserializationException(object? sender, DeserializationExceptionEventArgs e)
    {
        OnDeserializationException(e);
    }

    private void _communicationBase_PinChanged(object? sender, SerialPinChangedEventArgs e)
    {
        OnSerialPinChanged(e);
    }

    private void _communicationBase_BytesSent(object? sender, BytesSentEventArgs e)
    {
        OnBytesSent(e);
    }

    private void _communicationBase_ObjectSent(object? sender, ObjectSentEventArgs e)
    {
        OnObjectSent(e);
    }

    private void _communicationBase_LineSent(object? sender, LineSentEventArgs e)
    {
        OnLineSent(e);
    }

    private void _communicationBase_ObjectReceived(object? sender, ObjectReceivedEventArgs e)
    {
        OnObjectReceived(e);
    }

    private void _communicationBase_BytesReceived(object? sender, BytesReceivedEventArgs e)
    {
        OnBytesReceived(e);
    }

    private void _communicationBase_LineReceived(object? sender, LineReceivedEventArgs e)
    {
        OnLineReceived(e);
    }

    private void _communicationBase_ClientConnectionStateChanged(object? sender, ClientConnectionStateChangedEventArgs e)
    {
        OnClientConnectionStateChanged(e);
    }

    private void _communicationBase_ConnectionStateChanged(object? sender, ConnectionStateChangedEventArgs e)
    {
        OnConnectionStateChanged(e);
    }

    public override void Disconnect(bool isReconnect = false)
    {
        if (_communicationBase != null)
        {
            // The transport is disconnected before the handlers are removed, so any state change
            // it raises while disconnecting is still forwarded.
            _communicationBase.Disconnect(false);
            _communicationBase.ConnectionStateChanged -= _communicationBase_ConnectionStateChanged;
            _communicationBase.ClientConnectionStateChanged -= _communicationBase_ClientConnectionStateChanged;
            _communicationBase.LineReceived -= _communicationBase_LineReceived;
            _communicationBase.BytesReceived -= _communicationBase_BytesReceived;
            _communicationBase.ObjectReceived -= _communicationBase_ObjectReceived;
            _communicationBase.LineSent -= _communicationBase_LineSent;
            _communicationBase.ObjectSent -= _communicationBase_ObjectSent;
            _communicationBase.BytesSent -= _communicationBase_BytesSent;
            _communicationBase.SerialPinChanged -= _communicationBase_PinChanged;
            _communicationBase.DeserializationException -= _communicationBase_DeserializationException;

            _communicationBase.Dispose();
            // Clearing the field makes every later Send or SetDtr a no-op until the next Connect.
            _communicationBase = null;
        }

        // Runs even when there was no transport, so the base state is reset either way.
        base.Disconnect(false);
    }

    public override void Send(object serializableObject)
    {
        _communicationBase?.Send(serializableObject);
    }

    public override void Send(byte[] bytes)
    {
        _communicationBase?.Send(bytes);
    }

    public override void Send(byte[] bytes, int offset, int length)
    {
        _communicationBase?.Send(bytes, offset, length);
    }

    public override void SendPlain(string line)
    {
        _communicationBase?.SendPlain(line);
    }

    public override void SendEncapsulated(string line)
    {
        _communicationBase?.SendEncapsulated(line);
    }

    public string? GetEncapsulatedLine(string line)
    {
        // Null when there is no transport or when it does not derive from
        // SerializableCommunicationBase.
        return (_communicationBase as SerializableCommunicationBase)?.GetEncapsulatedLined(line);
    }

    public override void SetDtr(bool isSet)
    {
        _communicationBase?.SetDtr(isSet);
    }

    public override string ToString()
    {
        return Settings.ToString();
    }

    public override object? GetSettings()
    {
        return Settings;
    }

    public string InfoString => Settings.ToString();
}
