/*
 * Listens for UDP datagrams on a configured port and raises byte and line events for each one it
 * accepts. Connect binds the socket and starts an asynchronous receive. Each completion callback
 * copies the datagram out of the shared 4096-byte buffer, filters it by sender address, optionally
 * appends the configured line end, and then starts the next receive. The buffer and the endpoint
 * field are reused for every receive. Disconnect closes the socket, which ends the receive loop.
 */
using System.Net;
using System.Net.Sockets;
using evdaro.Extensions;

namespace evdaro.Communication.Udp;

public class UdpReceiver : SerializableCommunicationBase
{
    private readonly Communication _communication;
    private Socket _socket;
    public EndPoint ReceivedRemoteEndpoint = new IPEndPoint(0, 0);

    private EndPoint _remoteEP = new IPEndPoint(0, 0);
    private readonly MemoryStream _ms = new();
    private byte[] _receiveBuffer = new byte[4096];

    public UdpReceiver(Communication communication) : base(communication, communication.Settings, false)
    {
        _communication = communication;

        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
            { EnableBroadcast = true };
        // ReuseAddress lets this socket bind the port even when another socket is already bound to
        // it.
        _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
    }

    public override void Connect()
    {
        try
        {
            // Binds on all IPv4 interfaces. A bind failure is swallowed and is reported only as
            // Disconnected, through IsBound below.
            _socket.Bind(new IPEndPoint(IPAddress.Any, _communication.Settings.UdpReceiver.ListeningPort));

            _socket.BeginReceiveFrom(_receiveBuffer, 0, _receiveBuffer.Length, SocketFlags.None,
                ref ReceivedRemoteEndpoint, ReceivedUDPData, null);
        }
        catch (Exception)
        {
        }

        OnConnectionStateChanged(
            _socket.IsBound ? ConnectionState.Connected : ConnectionState.Disconnected);

        base.Connect();
    }

    public override void Disconnect(bool isReconnect = false)
    {
        if (_socket.IsBound)
        {
            try
            {
                _socket.Close();
            }
            catch (Exception)
            {
            }

            // During a reconnect no Disconnected state is raised, so listeners see no state
            // change.
            if (!isReconnect)
                OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        base.Disconnect(false);
    }

    public override object GetSettings()
    {
        return _communication.Settings;
    }

    private void ReceivedUDPData(IAsyncResult result)
    {
        var receivedLength = 0;
        try
        {
            // After Close, EndReceiveFrom throws. The length then stays 0, so nothing is raised.
            receivedLength = _socket.EndReceiveFrom(result, ref ReceivedRemoteEndpoint);
        }
        catch (Exception)
        {
        }

        // An empty datagram or a failed receive is skipped, and receiving goes on below.
        if (receivedLength > 0 && _communication.Settings.Serialization == Serialization.Lines)
        {
            // The cast holds because the socket is InterNetwork, so senders are IPEndPoints.
            var ipep = (IPEndPoint)ReceivedRemoteEndpoint;

            var ipAddress = ipep.Address.ToString();


            // An empty RemoteHostOnly accepts any sender. Otherwise the sender's address text must
            // equal it exactly.
            if (_communication.Settings.UdpReceiver.RemoteHostOnly == "" ||
                ipAddress == _communication.Settings.UdpReceiver.RemoteHostOnly)
            {
                byte[] bytes;
                if (_communication.Settings.UdpReceiver.AppendLineEndOnNewPacket)
                {
                    if (_communication.Settings.LineEnd.Count > 0)
                    {
                        // For example, a 5-byte datagram with a 2-byte line end gives a 7-byte
                        // array.
                        bytes = new byte[receivedLength + _communication.Settings.LineEnd.Count];
                        Buffer.BlockCopy(_receiveBuffer, 0, bytes, 0, receivedLength);
                        Buffer.BlockCopy(_communication.Settings.LineEnd.ToArray(), 0, bytes, receivedLength,
                            _communication.Settings.LineEnd.Count);
                        OnBytesReceived(new BytesReceivedEventArgs(bytes) { Port = ipep });
                    }
                    else
                    {
                        bytes = new byte[receivedLength];
                        Buffer.BlockCopy(_receiveBuffer, 0, bytes, 0, receivedLength);
                        OnBytesReceived(new BytesReceivedEventArgs(bytes) { Port = ipep });
                    }
                }
                else
                {
                    bytes = new byte[receivedLength];
                    Buffer.BlockCopy(_receiveBuffer, 0, bytes, 0, receivedLength);
                    OnBytesReceived(new BytesReceivedEventArgs(bytes) { Port = ipep });
                }

                // The text is decoded from the same array, so it includes any appended line end.
                var plainText = GetEncoding(_communication.Settings.Encoding).GetString(bytes);
                OnLineReceived(new LineReceivedEventArgs(bytes, plainText));
            }
        }


        try
        {
            // The next receive is started even for skipped datagrams. Once the socket is closed,
            // this call throws and the loop stops.
            _socket.BeginReceiveFrom(_receiveBuffer, 0, _receiveBuffer.Length, SocketFlags.None,
                ref ReceivedRemoteEndpoint, ReceivedUDPData, null);
        }
        catch (Exception)
        {
        }
    }
}
