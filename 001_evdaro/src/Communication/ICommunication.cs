using System.ComponentModel;

namespace evdaro.Communication;

/// <summary>
/// A class that is able to receive <strong>and</strong> send
/// <list type="bullet">
/// <item>
/// <paramref name="byte[]"/> via <see cref="Send(byte[])"/> and <see cref="BytesReceived"/>
/// </item>
/// <item>
/// <strong><paramref name="string"/> - <paramref name="object"/> pairs</strong>
/// </item>
/// </list>
/// This enables, to (properly) encapsulate transport layer classes (Tcp, Udp, USB),
/// that can communicate <strong>ONLY</strong> via bytes, via inheritance
/// with a class, that is able to communicate higher level objects instead,
/// e.g. a specific <see cref="Timing.Courses"/>, which is some other type of object than
/// <strong><paramref name="string"/> or <paramref name="byte[]"/></strong>.
/// </summary>
public interface ICommunication : IDisposable, ICommunicationControl, INotifyPropertyChanged
{
    /// <summary>
    /// Raw bytes as they arrive from the transport layer.
    /// </summary>
    event EventHandler<BytesReceivedEventArgs>? BytesReceived;

    /// <summary>
    /// A complete text line, once the transport has split input into lines.
    /// </summary>
    event EventHandler<LineReceivedEventArgs>? LineReceived;

    /// <summary>
    /// A higher level object decoded from the received data.
    /// </summary>
    event EventHandler<ObjectReceivedEventArgs>? ObjectReceived;

    event EventHandler<BytesSentEventArgs>? BytesSent;

    event EventHandler<ObjectSentEventArgs>? ObjectSent;

    event EventHandler<LineSentEventArgs>? LineSent;

    /// <summary>
    /// Encapsulates (for eg. Ascii code or F1.3 protocol) and sends a line
    /// via low level communication.
    /// </summary>
    void SendEncapsulated(string line);

    void Send(byte[] bytes);

    void Send(byte[] bytes, int startIndex, int length);

    /// <summary>
    /// Sends a higher level object instead of raw bytes or a line.
    /// </summary>
    void Send(object obj);

    /// <summary>
    /// Sends the line as given, with no encapsulation, unlike SendEncapsulated.
    /// </summary>
    void SendPlain(string line);

    /// <summary>
    /// Human readable summary of the connection for display.
    /// </summary>
    string InfoString { get; }
}
