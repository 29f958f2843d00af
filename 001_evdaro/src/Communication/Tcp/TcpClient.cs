/*
 * Manages a TCP connection for the communication layer and holds its connection settings. Connect
 * clears the disconnect flag, resolves the endpoint, builds the socket and starts an asynchronous
 * connect. ConnectCallback finishes that connect, hands the network stream to the base class and
 * reports Connected, or on failure waits a second and calls Reconnect. Disconnect sets the shared
 * _isDisconnecting flag before tearing the socket down, so a callback still in flight drops its
 * result instead of retrying or starting communication. TcpClientSettings supplies host, port and
 * keep-alive, and raises PropertyChanged only when the host changes.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Linq;
using evdaro.Extensions;
using evdaro.Communication.Serial;
namespace evdaro.Communication.Tcp
{
    public class TcpClient : SerializableCommunicationBase
    {
        /// <summary>
        /// The owning Communication. Its Settings.TcpClient is read anew on every Connect, so
        /// setting changes apply at the next connect.
        /// </summary>
        readonly Communication parent;

        /// <summary>
        /// Replaced on each Connect and set to null by Disconnect; ConnectCallback treats null as a
        /// torn-down connection.
        /// </summary>
        System.Net.Sockets.TcpClient tcpClient;

        public TcpClient(evdaro.Communication.Communication communication)
           : base(communication, communication.Settings, true)
        {
            parent = communication;
        }

        public override void Connect()
        {
            // Cleared before the connect starts, so the callback does not mistake this attempt for
            // a cancelled one.
            this._isDisconnecting = false;
            OnConnectionStateChanged(ConnectionState.Connecting);
            IPEndPoint endpoint = GetIPFromSettings();
            tcpClient = new System.Net.Sockets.TcpClient
            {
                NoDelay = true,
                LingerState = new LingerOption(false, 0)
            };

            // Keep-alive is applied to the fresh socket before connecting.
            if (this.parent.Settings.TcpClient.UseKeepAlive)
                tcpClient.SetKeepAlive(20, 5, 2);

            try
            {
                // Uses the resolved address but takes the port straight from settings. Exceptions
                // thrown while starting the connect are swallowed, so no further state change is
                // raised and no retry is scheduled from here.
                tcpClient.BeginConnect(endpoint.Address, parent.Settings.TcpClient.RemotePort, new AsyncCallback(ConnectCallback), null);
            }
            catch (Exception)
            {
            }
        }

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // Disconnect may have nulled the client or set the flag while the connect was
                // pending; in both cases the result is dropped.
                if (this.tcpClient == null)
                    return;
                if (this._isDisconnecting)
                    return;

                tcpClient.EndConnect(ar);
                // Communication starts before Connected is raised, so listeners of that state
                // change already see a running stream.
                base
                .StartCommunication(tcpClient.GetStream());
            }
            catch (Exception)
            {
                if (!this._isDisconnecting)
                {
                    // Any failure of EndConnect or StartCommunication lands here. The one-second
                    // pause spaces out retries against a host that refuses or cannot be reached.
                    Thread.Sleep(1000);
                    // A Disconnect during the wait ends the retries.
                    if (!this._isDisconnecting)
                        Reconnect();
                }
                return;
            }
            OnConnectionStateChanged(ConnectionState.Connected);
        }

        public override void Disconnect(Boolean isReconnect = false)
        {
            this._isDisconnecting = true;
            try
            {
                // Buffers are cleared before the socket closes, and whatever
                // ClearCommunicationBuffers returns is disposed when it is not null.
                this.ClearCommunicationBuffers()?.Dispose();
                this.tcpClient?.Close();
                this.tcpClient?.Dispose();
            }
            catch (Exception) { } finally
            {
                // Runs even when closing throws, so the client field always ends up null and the
                // base class is handed null instead of the old stream.
                this.tcpClient = null;
                base.StartCommunication(null);
            }
            // A reconnect passes true, so listeners see no Disconnected between the drop and the
            // next Connecting.
            if (!isReconnect)
                OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        /// <summary>
        /// A host that IsNullOrEmpty reports as empty after trimming means the loopback address;
        /// otherwise DNS is queried. A lookup that fails or returns nothing gives IPAddress.None
        /// rather than throwing.
        /// </summary>
        private IPEndPoint GetIPFromSettings()
        {
            String host = parent.Settings.TcpClient.RemoteHost?.Trim();

            if (!host.IsNullOrEmpty())
            {
                try
                {
                    IPAddress[] addresses = System.Net.Dns.GetHostAddresses(host);
                    if (!addresses.Any())
                    {
                        return new IPEndPoint(IPAddress.None, this.parent.Settings.TcpClient.RemotePort);
                    }
                    else
                    {
                        // The last resolved address is used; for example, a host with three
                        // addresses uses addresses[2].
                        return new IPEndPoint(addresses[addresses.Length - 1], this.parent.Settings.TcpClient.RemotePort);
                    }
                }
                catch (System.Exception)
                {
                    return new IPEndPoint(IPAddress.None, this.parent.Settings.TcpClient.RemotePort);
                }
            }
            else
                return new IPEndPoint(IPAddress.Loopback, this.parent.Settings.TcpClient.RemotePort);
        }

        public override object GetSettings()
        {
            return parent.Settings;
        }
    }

    /// <summary>
    /// Settings for the TCP layer; the defaults are localhost, port 4001 and keep-alive on.
    /// </summary>
    [Serializable]
    public class TcpClientSettings : INotifyPropertyChanged
    {
        public String RemoteHost
        {
            get => _remoteHost;
            set
            {
                _remoteHost = value;
                // Only the host notifies; changing RemotePort or UseKeepAlive raises no
                // PropertyChanged.
                OnPropertyChanged(nameof(RemoteHost));
            }
        }
        public int RemotePort { get; set; } = 4001;
        public Boolean UseKeepAlive { get; set; } = true;


        /// <summary>
        /// The event's backing field is excluded from serialization, so saving the settings does
        /// not carry subscribers along.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _remoteHost = "localhost";

        /// <summary>
        /// Formats host:port, for example localhost:4001 with the defaults.
        /// </summary>
        public override String ToString()
        {
            return $"{RemoteHost}:{RemotePort}";
        }
    }


}
