namespace evdaro.Communication.Udp;

[Serializable]
public class UdpSenderSettings
{
    public string RemoteHost { get; set; } = "127.0.0.1";
    public int RemotePort { get; set; } = 51702;

    public override string ToString()
    {
        return $"{RemoteHost}:{RemotePort}";
    }
}
