/*
 * Carries the data for the ClientConnectionStateChanged event: the accepted TCP client, its remote
 * endpoint and its new connection state. The client reference is fixed at construction, while the
 * endpoint and state stay settable, and ToString joins endpoint and state for display or logging.
 */
using evdaro.Communication.Tcp;
using System.Net;

namespace evdaro.Communication;

/// <summary>
/// The <see cref="CommunicationBase.ClientConnectionStateChanged"/> event arguments.
/// </summary>
public class ClientConnectionStateChangedEventArgs : EventArgs
{
    /// <summary>
    /// Only the three-argument constructor assigns this; after the parameterless constructor it
    /// stays null.
    /// </summary>
    private readonly TcpServerClient? _TcpServerClient;
    /// <summary>
    /// The <see cref="TcpServerClient"/>.
    /// </summary>
    public TcpServerClient? TcpServerClient => _TcpServerClient;

    private IPEndPoint? _RemoteEndpoint;
    /// <summary>
    /// The client's <see cref="System.Net.IPEndPoint"/>.
    /// </summary>
    public IPEndPoint? RemoteEndpoint
    {
        get { return _RemoteEndpoint; }
        set { _RemoteEndpoint = value; }
    }

    private ConnectionState _ConnectionState;
    /// <summary>
    /// <see cref="evdaro.Communication.ConnectionState"/>.
    /// </summary>
    public ConnectionState ConnectionState
    {
        get=> _ConnectionState;
        set=> _ConnectionState=value;
    }

    /// <summary>
    /// Leaves the client and endpoint null and the state at the enum's default value.
    /// </summary>
    public ClientConnectionStateChangedEventArgs() { }

    public ClientConnectionStateChangedEventArgs(TcpServerClient client,
        IPEndPoint remoteEndpoint, ConnectionState connectionState)
    {
        _TcpServerClient = client;
        RemoteEndpoint = remoteEndpoint;
        ConnectionState = connectionState;
    }

    public override string ToString()
    {
        // A null endpoint interpolates as empty text, so the result is then just ": " followed by
        // the state.
        return $"{RemoteEndpoint}: {ConnectionState}";
    }
}
