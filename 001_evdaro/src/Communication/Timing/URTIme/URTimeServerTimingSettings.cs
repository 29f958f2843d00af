/*
 * Default settings for URTimeServerTiming: a line-based TCP client on port 6546, with lines ending
 * in LF (10).
 */
using evdaro.Communication.Tcp;

namespace evdaro.Communication.Timing.URTIme;

[Serializable]
public class URTimeServerTimingSettings : TimingSettings
{
    /// <summary>
    /// Invoked by name from TimingSettings.CreateTimingSettings, so it must stay public, static and
    /// parameterless.
    /// </summary>
    public static TimingSettings GetDefaultSettings()
    {
        return new URTimeServerTimingSettings
        {
            LineEnd = new List<byte>
            {
                10
            },
            Serialization = Serialization.Lines,
            Layer = Layer.TcpClient,
            TcpClient = new TcpClientSettings
            {
                RemoteHost = "IPOfDecoder",
                RemotePort = 6546
            }
        };
    }
}
