/*
 * Accepts TCP connections on a local port and treats all connected peers as one channel. Each
 * accepted socket becomes a TcpServerClient, and the server re-raises that client's events to its
 * own subscribers with the sender attached. A client that reports Disconnected is removed and
 * unsubscribed by CleanupClient. The accept callback, cleanup, the send methods and outside
 * callers all share _connectedClients, and every access goes through _connectedClientsLock. The
 * send methods broadcast to a snapshot of the current clients, and Disconnect stops the listener,
 * which ends the accept loop, then disconnects each client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace evdaro.Communication.Tcp
{
    public class TcpServer : CommunicationBase
    {
        private readonly Communication _communication;
        private TcpListener _listener;
        /// <summary>
        /// Guards _connectedClients; it is held only for list operations, never while sending or
        /// raising events.
        /// </summary>
        private readonly System.Threading.Lock _connectedClientsLock = new System.Threading.Lock();
        private readonly List<TcpServerClient> _connectedClients = [];

        public TcpServer(Communication communication) : base(false)
        {
            _communication = communication;
        }

        public int ConnectedClientCount
        {
            get
            {
                using (_connectedClientsLock.EnterScope())
                {
                    return _connectedClients.Count;
                }
            }
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it while clients come and go; the client
        /// objects themselves are shared.
        /// </summary>
        public List<TcpServerClient> ConnectedClients
        {
            get
            {
                using (_connectedClientsLock.EnterScope())
                {
                    return _connectedClients.ToList();
                }
            }
        }

        public override void Connect()
        {
            OnConnectionStateChanged(ConnectionState.Connecting);

            // Listens on all IPv4 interfaces. If Start fails, for example because the port is
            // taken, the exception reaches the caller after Connecting was raised, and no
            // Connected follows.
            var endpoint = new IPEndPoint(IPAddress.Any, _communication.Settings.TcpServer.LocalPort);
            _listener = new TcpListener(endpoint);
            _listener.Start();
            OnConnectionStateChanged(ConnectionState.Connected);

            StartAccepting();
        }

        /// <summary>
        /// Keeps one pending accept at a time; the callback calls this again, forming a loop that
        /// ends once Disconnect has cleared _listener or BeginAcceptTcpClient throws.
        /// </summary>
        private void StartAccepting()
        {
            try
            {
                if (_listener == null)
                {
                    return;
                }

                _listener.BeginAcceptTcpClient(AcceptTcpClientCallback, null);
            }
            catch (Exception)
            {
            }
        }

        private void AcceptTcpClientCallback(IAsyncResult asyncResult)
        {
            try
            {
                if (_listener != null)
                {
                    System.Net.Sockets.TcpClient client = _listener.EndAcceptTcpClient(asyncResult);

                    if (client != null)
                    {
                        // Every client shares the owning Communication's settings, which lets
                        // Send(object) serialize once for all of them.
                        TcpServerClient newClient = new TcpServerClient(this, _communication.Settings, client);

                        newClient.ConnectionStateChanged += OnClientConnectionStateChanged;
                        newClient.ObjectReceived += OnClientObjectReceived;
                        newClient.BytesReceived += OnClientBytesReceived;
                        newClient.LineReceived += OnClientLineReceived;
                        newClient.LineSent += OnClientLineSent;
                        newClient.ObjectSent += OnClientObjectSent;
                        newClient.DeserializationException += OnClientDeserializationException;

                        // Registered before reading starts, so a client that disconnects during
                        // Receive is found and removed by CleanupClient.
                        using (_connectedClientsLock.EnterScope())
                        {
                            _connectedClients.Add(newClient);
                        }
                        try
                        {
                            // If reading cannot start, the client is cleaned up at once.
                            newClient.Receive();
                        }
                        catch (Exception)
                        {
                            CleanupClient(newClient);
                        }

                        // This is the single-argument overload, not the private handler below; the
                        // client raised its own Connected in its constructor, before these
                        // subscriptions existed, so the server announces it here.
                        OnClientConnectionStateChanged(new ClientConnectionStateChangedEventArgs(newClient, newClient.RemoteEndpoint, ConnectionState.Connected));
                    }
                }
            }
            catch (Exception)
            {
                // An accept failure outside Disconnect waits one second and restarts the server
                // through Reconnect.
                if (!_isDisconnecting)
                {
                    Thread.Sleep(1000);
                    Reconnect();
                }
            }

            // Runs after success or failure so the next connection can be accepted; after
            // Disconnect, _listener is null and the loop stops.
            StartAccepting();
        }

        /// <summary>
        /// These forwarders attach the originating client to the event args before raising them as
        /// the server's own events; deserialization errors pass through without a client attached.
        /// </summary>
        private void OnClientBytesReceived(object sender, BytesReceivedEventArgs e)
        {
            e.TcpServerClient = sender as TcpServerClient;
            OnBytesReceived(e);
        }

        private void OnClientLineSent(object sender, LineSentEventArgs e)
        {
            e.TcpServerClient = sender as TcpServerClient;
            OnLineSent(e);
        }

        private void OnClientObjectSent(object sender, ObjectSentEventArgs e)
        {
            e.TcpServerClient = sender as TcpServerClient;
            OnObjectSent(e);
        }

        private void OnClientLineReceived(object sender, LineReceivedEventArgs e)
        {
            e.TcpServerClient = sender as TcpServerClient;
            OnLineReceived(e);
        }

        private void OnClientObjectReceived(object sender, ObjectReceivedEventArgs e)
        {
            e.TcpServerClient = sender as TcpServerClient;
            OnObjectReceived(e);
        }

        private void OnClientDeserializationException(object sender, DeserializationExceptionEventArgs e)
        {
            OnDeserializationException(e);
        }

        private void OnClientConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Only Disconnected is acted on; each client raises it from its own Disconnect.
            if (e.ConnectionState == ConnectionState.Disconnected)
            {
                TcpServerClient client = sender as TcpServerClient;
                CleanupClient(client);
            }
        }

        /// <summary>
        /// Removing a client that is no longer listed does nothing, so a repeated call only repeats
        /// the Disconnected announcement. Handlers are detached after removal, so the client's
        /// later events no longer reach the server.
        /// </summary>
        private void CleanupClient(TcpServerClient client)
        {
            using (_connectedClientsLock.EnterScope())
            {
                _connectedClients.Remove(client);
            }
            client.ConnectionStateChanged -= OnClientConnectionStateChanged;
            client.ObjectReceived -= OnClientObjectReceived;
            client.BytesReceived -= OnClientBytesReceived;
            client.LineReceived -= OnClientLineReceived;
            client.LineSent -= OnClientLineSent;
            client.ObjectSent -= OnClientObjectSent;
            client.DeserializationException -= OnClientDeserializationException;
            OnClientConnectionStateChanged(new ClientConnectionStateChangedEventArgs(client, client.RemoteEndpoint, ConnectionState.Disconnected));
        }

        public override void Disconnect(bool isReconnect = false)
        {
            // Set first, so a failing accept callback does not start a Reconnect during shutdown.
            _isDisconnecting = true;

            try
            {
                _listener.Stop();
            }
            catch (Exception) { }
            finally
            {
                // Cleared even when Stop throws, which ends the accept loop at its next
                // StartAccepting.
                _listener = null;
            }

            var clientsToDisconnect = new List<TcpServerClient>();
            try
            {
                using (_connectedClientsLock.EnterScope())
                {
                    // Iterates a copy: each client's Disconnect raises Disconnected, whose handler
                    // removes it from _connectedClients, and List.ForEach over the live list would
                    // throw once the list changes.
                    clientsToDisconnect = _connectedClients.ToList();
                }
                clientsToDisconnect.ForEach(c => c.Disconnect());
            }
            catch (Exception)
            {
            }

            // With isReconnect set, the server raises no Disconnected event.
            if (!isReconnect)
            {
                OnConnectionStateChanged(ConnectionState.Disconnected);
            }
        }

        public override void Send(object serializableObject)
        {
            List<TcpServerClient> clients;
            using (_connectedClientsLock.EnterScope())
            {
                clients = _connectedClients.ToList();
            }

            // Serializes once, using the first client; with no clients, nothing is serialized or
            // sent.
            TcpServerClient tcpServerClient = clients.FirstOrDefault();
            if (tcpServerClient == null)
            {
                return;
            }

            byte[] bytes = tcpServerClient.ToBytes(serializableObject);

            clients.ForEach(c => c.Send(bytes));
        }

        public override void Send(byte[] bytes)
        {
            List<TcpServerClient> clients;
            using (_connectedClientsLock.EnterScope())
            {
                clients = _connectedClients.ToList();
            }

            // Sends happen outside the lock on a snapshot, so a slow client does not block
            // accepting or cleanup.
            clients.ForEach(c => c.Send(bytes));
        }

        public override void Send(byte[] bytes, int offset, int length)
        {
            List<TcpServerClient> clients;
            using (_connectedClientsLock.EnterScope())
            {
                clients = _connectedClients.ToList();
            }

            clients.ForEach(c => c.Send(bytes, offset, length));
        }

        public override void SendPlain(string line)
        {
            List<TcpServerClient> clients;
            using (_connectedClientsLock.EnterScope())
            {
                clients = _connectedClients.ToList();
            }

            clients.ForEach(c=>c.SendPlain(line));
        }

        public override void SendEncapsulated(string line)
        {
            List<TcpServerClient> clients;
            using (_connectedClientsLock.EnterScope())
            {
                clients = _connectedClients.ToList();
            }

            clients.ForEach(c => c.SendEncapsulated(line));
        }

        public override object GetSettings()
        {
            return _communication.Settings;
        }
    }

    /// <summary>
    /// Represents one accepted connection that reads and writes through the inherited serializable
    /// base.
    /// </summary>
    public class TcpServerClient : SerializableCommunicationBase
    {
        private readonly TcpServer _tcpServer;
        private readonly System.Net.Sockets.TcpClient _client;
        private IPEndPoint _remoteEndpoint;
        private string _remoteHostname;

        public IPEndPoint RemoteEndpoint
        {
            get { return _remoteEndpoint; }
            set { _remoteEndpoint = value; }
        }

        public string RemoteHostname
        {
            get { return _remoteHostname; }
            set { _remoteHostname = value; }
        }

        public TcpServerClient(TcpServer tcpServer, CommunicationSettings settings, System.Net.Sockets.TcpClient acceptedClient) : base(tcpServer, settings, false)
        {
            _tcpServer = tcpServer;
            _client = acceptedClient;
            if (settings.TcpServer.UseKeepAlive)
            {
                acceptedClient.SetKeepAlive(20, 5, 2);
            }
            // Turns off the base class's automatic reconnect; a dropped client is removed by the
            // server rather than redialed.
            _reconnectAutomatically = false;
            if (acceptedClient?.Client != null)
            {
                RemoteEndpoint = (IPEndPoint)acceptedClient.Client.RemoteEndPoint;
                try
                {
                    // Reverse DNS runs asynchronously; RemoteHostname stays null until the lookup
                    // completes and remains null if it fails.
                    Dns.BeginGetHostEntry(RemoteEndpoint.Address, CallBackEndDnsLookup, null);
                }
                catch (Exception)
                {
                }
            }
            // Raised before the server has subscribed, so the server reports the Connected state
            // itself after registering the client.
            OnConnectionStateChanged(ConnectionState.Connected);
        }

        /// <summary>
        /// Called by the server after registration; starts the inherited reader on the socket's
        /// stream.
        /// </summary>
        internal void Receive()
        {
            NetworkStream stream = _client.GetStream();
            base.Receive(stream);
        }

        private void CallBackEndDnsLookup(IAsyncResult asyncResult)
        {
            try
            {
                IPHostEntry hostEntry = Dns.EndGetHostEntry(asyncResult);
                RemoteHostname = hostEntry.HostName;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises Disconnected even if closing failed, which lets the server's handler remove this
        /// client; isReconnect is ignored.
        /// </summary>
        public override void Disconnect(bool isReconnect = false)
        {
            try
            {
                _client.Close();
                _client.Dispose();
            }
            catch (Exception)
            {
            }
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        public override object GetSettings()
        {
            // Delegates to the server, which returns the owning Communication's settings.
            return _tcpServer.GetSettings();
        }
    }
}
