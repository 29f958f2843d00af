using System.ComponentModel;
using System.Runtime.CompilerServices;

using evdaro.Communication.Display.Mled;
using evdaro.Settings;
using evdaro.Wpf;

namespace evdaro.Communication;

public interface ICommunicationControl : IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Raised when a remote client connects or disconnects, separate from this side's own state.
    /// </summary>
    event EventHandler<ClientConnectionStateChangedEventArgs>? ClientConnectionStateChanged;

    event EventHandler<ConnectionStateChangedEventArgs>? ConnectionStateChanged;

    void Connect();

    /// <summary>
    /// isReconnect tells the implementation the disconnect is part of a reconnect, so it can skip
    /// steps meant for a final close.
    /// </summary>
    void Disconnect(bool isReconnect = false);

    /// <summary>
    /// <list type="bullet">
    /// <item>
    /// <strong>Low level of communication</strong>: Closes/stops (if open) and then reopens/restarts the communication
    /// </item>
    /// <item>
    /// <strong>High level of communication</strong>: Reconnects, e.g. to a database, or reregisters at an upstream device etc.
    /// </item>
    /// </list>
    /// </summary>
    void Reconnect();

    /// <summary>
    /// Settable, so implementations usually raise ConnectionStateChanged through
    /// OnConnectionStateChanged when it changes.
    /// </summary>
    ConnectionState ConnectionState { get; set; }

    /// <summary>
    /// Public so callers can raise the state event with the new state.
    /// </summary>
    void OnConnectionStateChanged(ConnectionState newState);

    /// <summary>
    /// Returns object, so callers must cast to the concrete settings type.
    /// </summary>
    object GetSettings();

    /// <summary>
    /// CallerMemberName fills in the calling property's name when none is passed.
    /// </summary>
    void OnPropertyChanged([CallerMemberName] string? propertyName = null);
}

public interface ICommunicationSettings : INotifyPropertyChanged
{
    /// <summary>
    /// Turns this communication on or off in settings.
    /// </summary>
    bool Enabled { get; set; }
}

/// <summary>
/// The type converter shows localized names from the attributes below.
/// </summary>
[TypeConverter(typeof(EnumDisplayTypeConverter))]
public enum ConnectionState
{
    [LocalizedEnumDisplayName(ConnectionState.Disconnected, typeof(evdaro.Localization.Strings))]
    Disconnected = 0,

    [LocalizedEnumDisplayName(ConnectionState.Connecting, typeof(evdaro.Localization.Strings))]
    Connecting = 1,

    [LocalizedEnumDisplayName(ConnectionState.Connected, typeof(evdaro.Localization.Strings))]
    Connected = 2
};

/// <summary>
/// Layers of communication
/// </summary>
[TypeConverter(typeof(EnumDisplayTypeConverter))]
public enum Layer
{
    [LocalizedEnumDisplayName(Layer.Serial, typeof(evdaro.Localization.Strings))]
    Serial,

    [LocalizedEnumDisplayName(Layer.TcpClient, typeof(evdaro.Localization.Strings))]
    TcpClient,

    [LocalizedEnumDisplayName(Layer.TcpServer, typeof(evdaro.Localization.Strings))]
    TcpServer,

    [LocalizedEnumDisplayName(Layer.UdpSender, typeof(evdaro.Localization.Strings))]
    UdpSender,

    [LocalizedEnumDisplayName(Layer.UdpReceiver, typeof(evdaro.Localization.Strings))]
    UdpReceiver
}

[TypeConverter(typeof(EnumDisplayTypeConverter))]
public enum Serialization
{
    [LocalizedEnumDisplayName(Serialization.Bytes, typeof(evdaro.Localization.Strings))]
    Bytes,

    [LocalizedEnumDisplayName(Serialization.Lines, typeof(evdaro.Localization.Strings))]
    Lines,

    [LocalizedEnumDisplayName(Serialization.Json, typeof(evdaro.Localization.Strings))]
    Json,
}
