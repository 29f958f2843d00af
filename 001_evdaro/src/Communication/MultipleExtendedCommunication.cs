/*
 * Combines several ExtendedCommunication wrappers into one CommunicationBase by subscribing to the
 * ICommunication each holds in its Port property. Line, object and byte events from those inner
 * ports are re-raised here tagged with the sender, and any inner state change triggers a recount
 * of a combined state that leaves out ports whose settings mark them disabled. Connect, Disconnect
 * and Reconnect are passed to each inner port before that recount, and sends reach only inner
 * ports that are Connected. Each wrapper's Port must be set before it is added, because AddPort
 * and RemovePort dereference it.
 */
using evdaro.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace evdaro.Communication
{
    public class MultipleExtendedCommunication : CommunicationBase
    {
        public ObservableCollection<ExtendedCommunication> Ports { get; set; }

        #region Constructors
        public MultipleExtendedCommunication()
            : base(true)
        {
            Ports = [];
        }

        public MultipleExtendedCommunication(IEnumerable<ExtendedCommunication> multiplePorts)
            : this()
        {
            Ports = [];
            foreach (var item in multiplePorts)
            {
                AddPort(item);
            }
        }

        #endregion

        #region Virtual Methods

        #region Routed Event Handlers

        /// <summary>
        /// Ignores the event args and recomputes the combined state from the enabled ports.
        /// </summary>
        private void Port_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            OnConnectionState();
        }

        /// <summary>
        /// The sender is the inner port, not the wrapper, so the args get that ICommunication cast
        /// to Communication, or null for other types.
        /// </summary>
        private void Port_BytesReceived(object sender, BytesReceivedEventArgs e)
        {
            e.Port = sender as Communication;
            OnBytesReceived(e);
        }

        private void Port_ObjectReceived(object sender, ObjectReceivedEventArgs e)
        {
            e.Port = sender as Communication;
            OnObjectReceived(e);
        }

        private void Port_LineReceived(object sender, LineReceivedEventArgs e)
        {
            e.Port = sender as Communication;
            OnLineReceived(e);
        }

        #endregion

        #region Ports

        /// <summary>
        /// Duplicates are ignored via Contains; a wrapper with a null Port throws on the first
        /// subscription after it has already been added to Ports.
        /// </summary>
        public virtual void AddPort(ExtendedCommunication port)
        {
            if (Ports.Contains(port))
            {
                return;
            }

            Ports.Add(port);

            port.Port.LineReceived += Port_LineReceived;
            port.Port.ObjectReceived += Port_ObjectReceived;
            port.Port.BytesReceived += Port_BytesReceived;
            port.Port.ConnectionStateChanged += Port_ConnectionStateChanged;
        }

        public virtual void RemovePort(ExtendedCommunication port)
        {
            if (!Ports.Contains(port))
            {
                return;
            }

            // Disconnect runs before the handlers are detached, so a state change raised during
            // that call still reaches the recount.
            port.Port.Disconnect();

            port.Port.LineReceived -= Port_LineReceived;
            port.Port.ObjectReceived -= Port_ObjectReceived;
            port.Port.BytesReceived -= Port_BytesReceived;
            port.Port.ConnectionStateChanged -= Port_ConnectionStateChanged;

            Ports.Remove(port);
        }

        public virtual void RemoveAllPorts()
        {
            // Iterates a ToList snapshot because removing from Ports while enumerating it directly
            // would throw.
            foreach (var port in Ports.ToList())
            {
                port.Port.Disconnect();

                port.Port.LineReceived -= Port_LineReceived;
                port.Port.ObjectReceived -= Port_ObjectReceived;
                port.Port.BytesReceived -= Port_BytesReceived;
                port.Port.ConnectionStateChanged -= Port_ConnectionStateChanged;

                Ports.Remove(port);
            }
        }

        #endregion

        public override void Connect()
        {
            Ports.ForEach(p => p.Port.Connect());
            OnConnectionState();
        }

        public override void Disconnect(bool isReconnect = false)
        {
            Ports.ForEach(p => p.Port.Disconnect(isReconnect));
            OnConnectionState();
        }

        public override void Reconnect()
        {
            Ports.ForEach(p => p.Port.Reconnect());
            OnConnectionState();
        }

        #endregion

        #region Abstract Method Implementation

        private void OnConnectionState() 
        {
            // Settings that are not ICommunicationSettings, or null, count as enabled, and the
            // lazy query runs again for each All check. Three ports, one disabled and Disconnected
            // and two Connected, give Connected; with no enabled ports All is true, also
            // Connected.
            var ports = Ports.Where(p => (p.Port.GetSettings() as ICommunicationSettings)?.Enabled??true);
            if (ports.All(p => p.Port.ConnectionState == ConnectionState.Connected))
            {
                OnConnectionStateChanged(ConnectionState.Connected);
            }
            else if (ports.All(p => p.Port.ConnectionState == ConnectionState.Disconnected))
            {
                OnConnectionStateChanged(ConnectionState.Disconnected);
            }
            else
            {
                OnConnectionStateChanged(ConnectionState.Connecting);
            }
        }

        public override void Send(object serializableObject)
        {
            // Only the inner port's state is checked, so a disabled but connected port still
            // receives.
            Ports.Where(p => p.Port.ConnectionState == ConnectionState.Connected)
                .ForEach(p => p.Port.Send(serializableObject));
        }

        public override void Send(byte[] bytes)
        {
            Ports.Where(p => p.Port.ConnectionState == ConnectionState.Connected)
               .ForEach(p => p.Port.Send(bytes));
        }

        public override void Send(byte[] bytes, int offset, int length)
        {
            Ports.Where(p => p.Port.ConnectionState == ConnectionState.Connected)
              .ForEach(p => p.Port.Send(bytes, offset, length));
        }

        public override void SendPlain(string line)
        {
            Ports.Where(p => p.Port.ConnectionState == ConnectionState.Connected)
              .ForEach(p => p.Port.SendPlain(line));
        }

        public override void SendEncapsulated(string line)
        {
            Ports.Where(p => p.Port.ConnectionState == ConnectionState.Connected)
                .ForEach(p => p.Port.SendEncapsulated(line));
        }

        public override object GetSettings()
        {
            // Only entries whose runtime type also implements ICommunication contribute their
            // settings; other wrappers are skipped.
            return Ports.OfType<ICommunication>().Select(p => p.GetSettings()).ToList();
        }
        #endregion
    }
}
