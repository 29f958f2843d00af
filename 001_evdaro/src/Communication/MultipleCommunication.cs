/*
 * Fans one connection out over a set of ICommunication ports and presents them as a single
 * CommunicationBase. Adding a port subscribes four handlers: three re-raise its line, object and
 * byte events as this object's own, tagged with the sending port, and one recomputes a combined
 * connection state. Connect, Disconnect and Reconnect call through to the ports and then publish
 * that combined state, while each send goes only to ports that are Connected at that moment.
 * Changing Ports directly instead of through AddPort and RemovePort leaves handlers detached or
 * still attached.
 */
using evdaro.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace evdaro.Communication;

public class MultipleCommunication : CommunicationBase
{
    public ObservableCollection<ICommunication> Ports { get; set; }

    #region Constructors
    public MultipleCommunication()
        : base(true)
    {
        Ports = [];
    }

    public MultipleCommunication(IEnumerable<ICommunication> multiplePorts)
        : this()
    {
        Ports = [];
        foreach (var item in multiplePorts)
        {
            AddPort(item);
        }
    }

    /// <summary>
    /// Without portType each settings object builds a plain Communication; with it, Activator needs
    /// a constructor taking the settings and this aggregate, and the instance must cast to
    /// Communication or an InvalidCastException follows.
    /// </summary>
    public MultipleCommunication(IEnumerable<CommunicationSettings> multipleSettings, Type portType = null)
       : this()
    {
        Ports = [];
        foreach (var i in multipleSettings)
        {
            var port = portType == null ? (Communication)Activator.CreateInstance(typeof(Communication), i) : (Communication)Activator.CreateInstance(portType, i, this);
            AddPort(port);
        }

    }

    #endregion

    #region Virtual Methods

    #region Routed Event Handlers

    /// <summary>
    /// The event's own state is ignored; the combined state is rebuilt from all ports, and a sender
    /// that is not a Communication is passed on as null.
    /// </summary>
    private void Port_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
    {
        var port = sender as Communication;
        OnConnectionStateChanged(port);
    }


    /// <summary>
    /// Tags the args with the sender so aggregate listeners know which port the bytes came from; a
    /// sender of another type gives null.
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
    /// Duplicates are ignored, so one port's events are not relayed twice.
    /// </summary>
    public virtual void AddPort(ICommunication port)
    {
        if (Ports.Contains(port))
        {
            return;
        }

        Ports.Add(port);

        port.LineReceived += Port_LineReceived;
        port.ObjectReceived += Port_ObjectReceived;
        port.BytesReceived += Port_BytesReceived;
        port.ConnectionStateChanged += Port_ConnectionStateChanged;
    }

    public virtual void RemovePort(ICommunication port)
    {
        if (!Ports.Contains(port))
        {
            return;
        }

        // Handlers are detached before Disconnect, so the port's own state event is not relayed;
        // the combined state is raised explicitly instead, while the port is still counted in
        // Ports.
        port.LineReceived -= Port_LineReceived;
        port.ObjectReceived -= Port_ObjectReceived;
        port.BytesReceived -= Port_BytesReceived;
        port.ConnectionStateChanged -= Port_ConnectionStateChanged;

        port.Disconnect();
        OnConnectionStateChanged(port);
        Ports.Remove(port);
    }

    #endregion

    public override void Connect()
    {
        Ports.ForEach(p => p.Connect());
        OnConnectionStateChanged();
        base.Connect();
    }

    public override void Disconnect(bool isReconnect = false)
    {
        Ports.ForEach(p => p.Disconnect(isReconnect));
        OnConnectionStateChanged();
        base.Disconnect();
    }

    public override void Reconnect()
    {
        Ports.ForEach(p => p.Reconnect());
        OnConnectionStateChanged();
        base.Reconnect();

    }
    #endregion

    #region Abstract Method Implementation

    /// <summary>
    /// All Connected gives Connected, all Disconnected gives Disconnected, anything else
    /// Connecting; one Connected and one Disconnected port yield Connecting. With no ports All is
    /// true, so an empty set reports Connected.
    /// </summary>
    private void OnConnectionStateChanged(ICommunication port = null)
    {
        var e = new ConnectionStateChangedEventArgs() { Port = port };

        if (Ports.All(p => p.ConnectionState == ConnectionState.Connected))
        {
            e.ConnectionState = ConnectionState.Connected;
        }
        else if (Ports.All(p => p.ConnectionState == ConnectionState.Disconnected))
        {
            e.ConnectionState = ConnectionState.Disconnected;
        }
        else
        {
            e.ConnectionState = ConnectionState.Connecting;
        }

        OnConnectionStateChanged(e);
    }

    public override void Send(object serializableObject)
    {
        // Ports not Connected are skipped silently; with none connected nothing is sent and no
        // error is raised.
        Ports.Where(p => p.ConnectionState == ConnectionState.Connected)
            .ForEach(p => p.Send(serializableObject));
    }

    public override void Send(byte[] bytes)
    {
        Ports.Where(p => p.ConnectionState == ConnectionState.Connected)
           .ForEach(p => p.Send(bytes));
    }

    public override void Send(byte[] bytes, int offset, int length)
    {
        Ports.Where(p => p.ConnectionState == ConnectionState.Connected)
          .ForEach(p => p.Send(bytes, offset, length));
    }

    public override void SendPlain(string line)
    {
        Ports.Where(p => p.ConnectionState == ConnectionState.Connected)
          .ForEach(p => p.SendPlain(line));
    }

    public override void SendEncapsulated(string line)
    {
        Ports.Where(p => p.ConnectionState == ConnectionState.Connected)
         .ForEach(p => p.SendEncapsulated(line));
    }

    public override object GetSettings()
    {
       // Only ports that are Communication instances contribute; the result is a list of their
       // Settings objects.
       return Ports.OfType<Communication>().Select(p => p.Settings).ToList();
    }
    #endregion
}
