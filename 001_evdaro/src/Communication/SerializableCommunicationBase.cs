/*
 * Turns a byte stream into framed messages and back, for plain lines, JSON or binary-formatted
 * objects. StartCommunication stores the stream and starts an asynchronous read loop. Each
 * completed read raises BytesReceived, is appended to an accumulator, and is cut at every LineEnd
 * marker. Each piece goes to HandlePlainByteLine, which picks its handling from the configured
 * Serialization mode. A failed or empty read calls Reconnect unless a disconnect is under way. On
 * the sending side ToBytes frames objects, while SendEncapsulated, SendPlain and the Send
 * overloads write text or bytes, and the writes are skipped unless the state is Connected.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using evdaro.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace evdaro.Communication;

public abstract class SerializableCommunicationBase : CommunicationBase
{
    /// <summary>
    /// Shared by every instance: the functions run in list order on the received JSON text before
    /// parsing, each getting the previous one's output.
    /// </summary>
    public static List<Func<string, string>> _convertJsonActions = [];
    private readonly CommunicationBase _parent;
    private readonly CommunicationSettings _settings;
    internal Encoding Encoding;
    internal string LineBegin;
    internal string LineEnd;
    /// <summary>
    /// Reused buffer of 102400 bytes, so one read delivers at most that many; longer lines are
    /// joined across reads in _accumulator.
    /// </summary>
    private readonly byte[] _receivingBuffer = new byte[1024 * 100];
    private byte[] _beginBytes;
    private byte[] _endBytes;
    private JsonSerializerSettings _jsonSerializerSettings;
    private BinaryFormatter _binaryFormatter;
    private Stream _stream;
    /// <summary>
    /// Received bytes not yet ended by a LineEnd marker, waiting for the rest of their line.
    /// </summary>
    private byte[] _accumulator = [];

    public SerializableCommunicationBase(CommunicationBase parent, CommunicationSettings settings, bool reconnectAutomatically) : base(reconnectAutomatically)
    {
        _parent = parent;
        _settings = settings;
        Encoding = GetEncoding(settings.Encoding);
        // The markers are kept as bytes for framing and as strings decoded with the chosen
        // encoding for GetEncapsulatedLined.
        _beginBytes = settings.LineBegin.ToArray();
        _endBytes = settings.LineEnd.ToArray();
        LineBegin = Encoding.GetString(_beginBytes);
        LineEnd = Encoding.GetString(_endBytes);
        // TypeNameHandling.Auto writes type names where the runtime type differs from the declared
        // one, so received JSON can rebuild concrete types; StringEnumConverter sends enums by
        // name.
        _jsonSerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Include
        };
        _jsonSerializerSettings.Converters.Add(new StringEnumConverter());
        _binaryFormatter = new BinaryFormatter();
    }

    /// <summary>
    /// Matches names ignoring case, so "UTF8" becomes "utf8" and returns Encoding.UTF8. Other names
    /// go to Encoding.GetEncoding, and a name it rejects, such as "xyz", falls back to UTF-8
    /// instead of throwing.
    /// </summary>
    public static Encoding GetEncoding(string encoding)
    {
        switch (encoding.ToLower())
        {
            case "ascii":
                return Encoding.ASCII;
            case "default":
                return Encoding.Default;
            case "unicode":
                return Encoding.Unicode;
            case "bigendianunicode":
                return Encoding.BigEndianUnicode;
            case "utf32":
                return Encoding.UTF32;
            case "utf8":
                return Encoding.UTF8;
            default:
                try
                {
                    return Encoding.GetEncoding(encoding);
                }
                catch (Exception)
                {
                    return Encoding.UTF8;
                }
        }
    }

    internal void StartCommunication(Stream s)
    {
        _stream = s;
        // Clearing here keeps the tail of an unfinished line from an earlier stream out of the new
        // one; a null stream returns without starting the read loop.
        _accumulator = [];

        if (_stream != null)
        {
            BeginRead();
        }
    }

    /// <summary>
    /// One step of the read loop: EndRead is the callback and calls BeginRead again after handling
    /// the data, so only one read is pending at a time.
    /// </summary>
    private void BeginRead()
    {
        try
        {
            _stream.BeginRead(_receivingBuffer, 0, _receivingBuffer.Length, EndRead, null);
        }
        catch (Exception)
        {
            // A failure to start a read counts as a lost connection unless _isDisconnecting is
            // set.
            if (!_isDisconnecting)
                Reconnect();
        }
    }

    private void EndRead(IAsyncResult ar)
    {
        var readLength = 0;
        try
        {
            // If the stream was set to null meanwhile, the length becomes 0 and is handled below
            // like a closed stream.
            readLength = _stream?.EndRead(ar) ?? 0;
        }
        catch (Exception)
        {
            if (!_isDisconnecting)
                Reconnect();
            return;
        }

        // Zero bytes means the stream was closed; the loop ends here, and only Reconnect can start
        // it again.
        if (readLength == 0)
        {
            if (!_isDisconnecting)
                Reconnect();

            return;
        }

        // Only the first readLength bytes are taken, since the rest of the shared buffer holds
        // data from earlier reads.
        var bytes = _receivingBuffer.Extract(0, readLength);
        DataReceived(bytes);

        BeginRead();
    }

    /// <summary>
    /// Each position from Locate is taken as the start of a LineEnd marker, and a line runs from
    /// the end of the previous marker up to it. With a 2-byte marker found at 5 and 12, the lines
    /// are bytes 0–4 and 7–11, and everything from 14 on stays in the accumulator. LineBegin bytes
    /// are not stripped and arrive inside each line.
    /// </summary>
    private void DataReceived(byte[] bytes)
    {
        OnBytesReceived(new BytesReceivedEventArgs(bytes));

        _accumulator = _accumulator.Concat(bytes);

        var positions = _accumulator.Locate(_settings.LineEnd);

        var lastEndMarkerFoundPosition = -1;

        for (var i = 0; i < positions.Length; i++)
        {
            var plainBytesBeginPosition = 0;
            if (lastEndMarkerFoundPosition >= 0)
                plainBytesBeginPosition = lastEndMarkerFoundPosition + _settings.LineEnd.Count;

            var endMarkerFoundPosition = positions[i];
            lastEndMarkerFoundPosition = endMarkerFoundPosition;

            if (_accumulator.Length == 0) continue;
            var output = _accumulator.Extract(plainBytesBeginPosition, (endMarkerFoundPosition - plainBytesBeginPosition));
            HandlePlainByteLine(output);
        }

        // With no marker found nothing is dropped, so a partial line keeps growing until its
        // LineEnd arrives.
        if (lastEndMarkerFoundPosition >= 0)
            _accumulator = _accumulator.GetElementsFromEnd(lastEndMarkerFoundPosition + _settings.LineEnd.Count);
    }

    private void HandlePlainByteLine(byte[] plainBytes)
    {
        var s = Encoding.GetString(plainBytes);

        switch (_settings.Serialization)
        {
            case Serialization.Lines:
                // Null characters are removed from the text only; the event still gets the raw
                // bytes.
                s = s.Replace("\0", "");
                OnLineReceived(new LineReceivedEventArgs(plainBytes, s));
                break;
            case Serialization.Json:
                HandleReceivedSerializedJsonObject(plainBytes, s);
                break;
            case Serialization.Bytes:
                HandleReceivedSerializedBinaryObject(plainBytes, s);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void HandleReceivedSerializedBinaryObject(byte[] plainBytes, string s)
    {
        object received = null;

        // Position goes back to 0 after writing; otherwise Deserialize would start at the end of
        // the data.
        var memoryStream = new MemoryStream();
        memoryStream.Write(plainBytes, 0, plainBytes.Length);
        memoryStream.Position = 0;

        try
        {
            received = _binaryFormatter.Deserialize(memoryStream);
        }
        catch (Exception ex)
        {
            // A line that fails to deserialize raises DeserializationException and is dropped,
            // while the read loop goes on.
            OnDeserializationException(new DeserializationExceptionEventArgs { Exception = ex });
            return;
        }

        var objectReceivedEventArgs = new ObjectReceivedEventArgs(received);
        OnObjectReceived(objectReceivedEventArgs);
    }

    private void HandleReceivedSerializedJsonObject(byte[] plainBytes, string s)
    {
        // A line containing neither of these two byte values is delivered as a plain line and not
        // parsed, so text can pass through in JSON mode.
        if (!plainBytes.Contains((byte)0x7b) && !plainBytes.Contains((byte)0x7d))
        {
            OnLineReceived(new LineReceivedEventArgs(plainBytes, s));
            return;
        }

        object received = null;
        try
        {
            if (_convertJsonActions.Any())
            {
                foreach (var convertJsonAction in _convertJsonActions)
                {
                    s = convertJsonAction.Invoke(s);
                }
            }

            received = JsonConvert.DeserializeObject(s, _jsonSerializerSettings);
        }
        catch (Exception ex)
        {
            OnDeserializationException(new DeserializationExceptionEventArgs { Exception = ex });
            return;
        }

        var objectReceivedEventArgs = new ObjectReceivedEventArgs(received);
        OnObjectReceived(objectReceivedEventArgs);
    }

    /// <summary>
    /// Starts receiving from the stream, or stops with null.
    /// </summary>
    internal void Receive(Stream s) => StartCommunication(s);

    internal Stream GetStream()
    {
        return _stream;
    }

    internal Stream BaseStream => GetStream();

    /// <summary>
    /// Drops the bytes of an unfinished line and hands back the stream, for the caller to close.
    /// </summary>
    internal Stream ClearCommunicationBuffers()
    {
        _accumulator = [];
        return _stream;
    }

    /// <summary>
    /// Lines mode has no object form, so it yields an empty array.
    /// </summary>
    internal byte[] ToBytes(object serializableObject)
    {
        switch (_settings.Serialization)
        {
            case Serialization.Lines:
                return new byte[0];
            case Serialization.Bytes:
                return GetSerializedBinaryObjectBytes(serializableObject);
            case Serialization.Json:
                return GetSerializedJsonObjectBytes(serializableObject);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Binary frames get only the LineEnd marker, with no LineBegin in front.
    /// </summary>
    private byte[] GetSerializedBinaryObjectBytes(object serializableObject)
    {
        var ms = new MemoryStream();
        _binaryFormatter.Serialize(ms, serializableObject);
        ms.Write(_settings.LineEnd.ToArray(), 0, _settings.LineEnd.Count);
        return ms.ToArray();
    }

    private byte[] GetSerializedJsonObjectBytes(object serializableObject)
    {
        var ms = new MemoryStream();

        if (_settings.LineBegin.Count > 0)
            ms.Write(_beginBytes, 0, _settings.LineBegin.Count);

        // Declaring the type as object lets TypeNameHandling.Auto add the root object's type name,
        // which DeserializeObject on the receiving side uses with the same settings.
        var json = JsonConvert.SerializeObject(serializableObject, typeof(object), _jsonSerializerSettings);
        var bytes = Encoding.UTF8.GetBytes(json);
        ms.Write(bytes, 0, bytes.Length);

        if (_settings.LineEnd.Count > 0)
            ms.Write(_endBytes, 0, _settings.LineEnd.Count);

        return ms.ToArray();
    }

    public override void Send(object serializableObject)
    {
        // Objects are only written while Connected; in Lines mode nothing is written and no event
        // is raised.
        if (ConnectionState != ConnectionState.Connected) return;

        switch (_settings.Serialization)
        {
            case Serialization.Bytes:
            case Serialization.Json:
            {
                var bytes = ToBytes(serializableObject);
                _stream.Write(bytes, 0, bytes.Length);
                OnObjectSent(new ObjectSentEventArgs(serializableObject));
                break;
            }
            case Serialization.Lines:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }


    /// <summary>
    /// Wraps text in the decoded markers; with an empty LineBegin the line only gets LineEnd
    /// appended.
    /// </summary>
    public string GetEncapsulatedLined(string line)
    {
        return LineBegin + line + LineEnd;
    }

    public override void SendEncapsulated(string line)
    {
        if (ConnectionState != ConnectionState.Connected) return;

        var s = GetEncapsulatedLined(line);
        SendPlain(s);
    }

    /// <summary>
    /// Goes through the virtual Send(byte[]), so a subclass override of it does the write; LineSent
    /// is raised afterwards.
    /// </summary>
    public override void SendPlain(string plainText)
    {
        if (ConnectionState != ConnectionState.Connected) return;

        var bytes = Encoding.GetBytes(plainText);
        Send(bytes);
        OnLineSent(new LineSentEventArgs(bytes, plainText));
    }

    /// <summary>
    /// The Connected check happens in the three-argument overload, and BytesSent is raised after it
    /// returns.
    /// </summary>
    public override void Send(byte[] bytes)
    {
        Send(bytes, 0, bytes.Length);
        OnBytesSent(new BytesSentEventArgs(bytes));
    }

    public override void Send(byte[] bytes, int offset, int length)
    {
        if (ConnectionState != ConnectionState.Connected) return;
        try
        {
            // A failed write counts as a lost connection and triggers Reconnect; the bytes are not
            // retried.
            _stream.Write(bytes, offset, length);
        }
        catch (Exception)
        {
            Reconnect();
        }
    }
}
