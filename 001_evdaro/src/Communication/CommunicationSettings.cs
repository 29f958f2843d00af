/*
 * Describes one communication channel: which transport layer is used, how traffic is serialized,
 * the line start and end bytes, the text encoding, and a nested settings object per layer, of
 * which LayerInformation formats only the one matching Layer. Static factories build presets for
 * serial, TCP client, TCP server and UDP receiver by filling just the matching nested settings.
 * Enabled and Description raise PropertyChanged when assigned; the other properties do not.
 * ToString prefixes the localized layer summary with the description when one is set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using evdaro.Communication.Serial;
using evdaro.Communication.Tcp;
using evdaro.Communication.Udp;
using evdaro.Extensions;
using evdaro.Localization;
using evdaro.Settings;

namespace evdaro.Communication;

[Serializable]
public class CommunicationSettings : ICommunicationSettings, INotifyPropertyChanged
{
    private bool _enabled = true;
    public bool Enabled
    {
        get => _enabled;
        set { _enabled = value; OnPropertyChanged(); }
    }


    private string description = "";

    public string Description
    {
        get => description;
        set { description = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Defaults describe a TCP client using line serialization, with lines ended by byte 13
    /// (carriage return) and no start bytes.
    /// </summary>
    public Layer Layer { get; set; } = Layer.TcpClient;
    public Serialization Serialization { get; set; } = Serialization.Lines;

    /// <summary>
    /// If not empty, the start bytes of a line.
    /// </summary>
    [JsonConverter(typeof(ByteListConverter))]
    public List<byte> LineBegin { get; set; } = new();
    /// <summary>
    /// The end bytes of a line.
    /// </summary>
    [JsonConverter(typeof(ByteListConverter))]
    public List<byte> LineEnd { get; set; } = [13];

    /// <summary>
    /// Settings for a TCP client.
    /// </summary>
    public TcpClientSettings TcpClient { get; set; } = new();
    /// <summary>
    /// Settings for a TCP server.
    /// </summary>
    public TcpServerSettings TcpServer { get; set; } = new();
    /// <summary>
    /// Settings for a serial port.
    /// </summary>
    public SerialPortSettings Serial { get; set; } = new();
    /// <summary>
    /// Settings for an UDP receiver.
    /// </summary>
    public UdpReceiverSettings UdpReceiver { get; set; } = new();
    /// <summary>
    /// Settings for an UDP sender.
    /// </summary>
    public UdpSenderSettings UdpSender { get; set; } = new();
    /// <summary>
    /// Text encoding.
    /// </summary>
    public string Encoding { get; set; } = "UTF8";

    public CommunicationSettings()
    {
    }

    /// <summary>
    /// The nested initializer sets properties on the existing SerialPortSettings instead of
    /// replacing it, so its other defaults remain, as do the delimiters, encoding and the other
    /// layers' settings.
    /// </summary>
    public static CommunicationSettings CreateSerialPort(string portName, int baudrate,
        Serialization serialization)
    {
        return new()
        {
            Layer=Layer.Serial,
            Serialization=serialization,
            Serial = { PortName=portName, Baudrate=baudrate }
        };
    }

    /// <summary>
    /// Only host and port change; for example CreateTcpClient(host, 5000) gives Layer TcpClient,
    /// line serialization and line end byte 13.
    /// </summary>
    public static CommunicationSettings CreateTcpClient(string remoteHost, int remotePort, Serialization serialization=Serialization.Lines)
    {
        return new()
        {
            Layer=Layer.TcpClient,
            Serialization=serialization,
            TcpClient = { RemoteHost=remoteHost, RemotePort=remotePort }
        };
    }

    /// <summary>
    /// Sets only the server's LocalPort; every other server setting keeps its default.
    /// </summary>
    public static CommunicationSettings CreateTcpServer(int localPort, Serialization serialization=Serialization.Lines)
    {
        return new()
        {
            Layer=Layer.TcpServer,
            Serialization=serialization,
            TcpServer={LocalPort=localPort}
        };
    }

    /// <summary>
    /// The given local port goes into the receiver's ListeningPort.
    /// </summary>
    public static CommunicationSettings CreateUdpReceiver(int localPort, Serialization serialization=Serialization.Lines)
    {
        return new()
        {
            Layer=Layer.UdpReceiver,
            Serialization = serialization,
            UdpReceiver = { ListeningPort=localPort }
        };
    }



    public virtual string LayerInformation
    {
        get
        {
            // Picks the nested settings matching Layer and formats it through its ToString; a
            // Layer value outside the five listed throws ArgumentOutOfRangeException, so a new
            // layer needs a case here.
            var result = Layer switch
            {
                Layer.Serial => $"{Serial}",
                Layer.TcpClient => $"{TcpClient}",
                Layer.TcpServer => $"{TcpServer}",
                Layer.UdpSender => $"{UdpSender}",
                Layer.UdpReceiver => $"{UdpReceiver}",
                _ => throw new ArgumentOutOfRangeException(nameof(Layer))
            };
            // Produces "layer (settings), serialization", with both enum names looked up through
            // the Strings resources.
            result = $"{Layer.ToLocalizedString(Strings.ResourceManager)} ({result}), {Serialization.ToLocalizedString(Strings.ResourceManager)}";
            return result;
        }
    }

    public override string ToString()
    {
        // A null or empty Description is left out, giving either "description, layer info" or just
        // the layer info.
        return (Description.IsNullOrEmpty() ? "" : Description + ", ") + LayerInformation;
    }

    /// <summary>
    /// The attribute targets the event's hidden delegate field, so serializers that honour
    /// NonSerialized skip the subscribed handlers.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// CallerMemberName supplies the calling property's name, e.g. "Enabled" when called from that
    /// setter.
    /// </summary>
    public void OnPropertyChanged([CallerMemberName] string propertyName = null!)
    {
        PropertyChanged?.Invoke(this, new(propertyName));
    }
}
