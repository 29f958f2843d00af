/*
 * Holds the UDP receiving options and raises PropertyChanged from each setter, even when the value
 * is unchanged. Defaults are an empty host filter and port 4444.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace evdaro.Communication.Udp;

[Serializable]
public class UdpReceiverSettings : INotifyPropertyChanged
{
    private string remoteHostOnly = "";
    private int listeningPort = 4444;
    private bool appendLineEndOnNewPacket;

    public string RemoteHostOnly
    {
        get => remoteHostOnly;
        set
        {
            remoteHostOnly = value;
            OnPropertyChanged(nameof(RemoteHostOnly));
        }
    }

    public int ListeningPort
    {
        get => listeningPort;
        set
        {
            listeningPort = value;
            OnPropertyChanged(nameof(ListeningPort));
        }
    }

    public bool AppendLineEndOnNewPacket
    {
        get => appendLineEndOnNewPacket;
        set
        {
            appendLineEndOnNewPacket = value;
            OnPropertyChanged(nameof(AppendLineEndOnNewPacket));
        }
    }

    public override string ToString()
    {
        // An empty or null host prints as "All", as in "All,Port 4444", while ToShortString gives
        // just "4444".
        return $"{(string.IsNullOrEmpty(RemoteHostOnly) ? "All" : RemoteHostOnly)},Port {ListeningPort}";
    }

    public string ToShortString()
    {
        return listeningPort.ToString();
    }

    /// <summary>
    /// The event's backing field is excluded from binary serialization, so subscribers are not
    /// serialized with the settings.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
