/*
 * Send-only UDP endpoint built on the serializing base. Connect opens a UdpClient aimed at the
 * configured host and port with broadcast enabled, raising Connecting and then Connected or
 * Disconnected. Disconnect disposes the client and reports Disconnected unless it runs as part of
 * a reconnect.
 */
using System.Net;
using System.Net.Sockets;
using evdaro.Extensions;

namespace evdaro.Communication.Udp;

public class UdpSender : SerializableCommunicationBase
{
    private readonly Communication _communication;
    private UdpClient _client;

    public UdpSender(Communication communication) : base(communication, communication.Settings, true)
    {
        _communication = communication;
    }

    public override void Connect()
    {
        _isDisconnecting = false;

        OnConnectionStateChanged(ConnectionState.Connecting);
        _client = new UdpClient();
        try
        {
            // UdpClient.Connect only sets the default target and exchanges no packet, so Connected
            // does not mean a receiver is listening; a null host becomes localhost.
            _client.Connect(_communication.Settings.UdpSender.RemoteHost?.Trim() ?? "localhost", _communication.Settings.UdpSender.RemotePort); 
            _client.EnableBroadcast = true;
            OnConnectionStateChanged(ConnectionState.Connected);
        }
        catch (Exception)
        {
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }
    }

    public override void Disconnect(bool isReconnect = false)
    {
        _isDisconnecting = true;
        try
        {
            _client.Dispose();
        }
        catch (Exception)
        {
        }
        finally
        {
            _client = null;
        }

        if (!isReconnect)
            OnConnectionStateChanged(ConnectionState.Disconnected);
    }

    /// <summary>
    /// Overrides the base write path, so SendPlain and SendEncapsulated end up here; send errors
    /// are swallowed and no state check is made.
    /// </summary>
    public override void Send(byte[] bytes)
    {
        try
        {
            _client.Send(bytes, bytes.Length);
        }
        catch (Exception)
        {
        }
    }

    public static IPAddress CalculateBroadCastAddress(IPAddress ip, IPAddress mask)
    {
        byte[] ipAdressBytes = ip.GetAddressBytes();
        byte[] subnetMaskBytes = mask.GetAddressBytes();

        var broadcastAddress = new byte[ipAdressBytes.Length];
        for (var i = 0; i < broadcastAddress.Length; i++)
        {
            broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
        }

        return new IPAddress(broadcastAddress);
    }

    public override object GetSettings()
    {
        return _communication.Settings;
    }
}
