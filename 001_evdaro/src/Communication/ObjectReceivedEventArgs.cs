/*
 * Event data for a received object: the object is fixed at construction and read-only, while the
 * delivering TCP client and port are set afterwards, as the multi-port relays do with Port.
 */
using evdaro.Communication.Tcp;
using System;

namespace evdaro.Communication;

public class ObjectReceivedEventArgs : EventArgs
{
    private readonly object obj;

    private TcpServerClient tcpServerClient;
    private object port;

    public object Object => obj;

    public TcpServerClient TcpServerClient { get => tcpServerClient; set => tcpServerClient = value; }
    public object Port { get => port; set => port = value; }

    public ObjectReceivedEventArgs(object obj)
    {
        this.obj = obj;
    }
}
