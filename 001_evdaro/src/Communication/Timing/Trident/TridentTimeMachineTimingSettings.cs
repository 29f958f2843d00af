/*
 * Default settings for TimeMachine: a line-based TCP client on port 10001, with lines ending in CR
 * (13).
 */
using evdaro.Communication.Tcp;

namespace evdaro.Communication.Timing.Trident;

[Serializable]
public class TridentTimeMachineTimingSettings : TimingSettings
{
    /// <summary>
    /// Invoked by name from TimingSettings.CreateTimingSettings.
    /// </summary>
    public static TimingSettings GetDefaultSettings()
    {
        return new TridentTimeMachineTimingSettings
        {
            LineEnd = new List<byte>
            {
                13
            },
            Serialization = Serialization.Lines,
            Layer = Layer.TcpClient,
            TcpClient = new TcpClientSettings
            {
                RemoteHost = "IpOfReader",
                RemotePort = 10001
            }
        };
    }
}
