/*
 * Settings for TagHeuerTHCOM08Timing, with a factory for defaults: line-based serial at 9600 baud
 * with lines ending in CR LF (13, 10), plus a TCP client preset on port 7000.
 */
using evdaro.Communication.Serial;
using evdaro.Communication.Tcp;

namespace evdaro.Communication.Timing.TagHeuer;

[Serializable]
public class TagHeuerTHCOM08TimingSettings : TimingSettings
{
    /// <summary>
    /// Static, so a change applies to every instance in the process.
    /// </summary>
    public static string DefaultRecordingChannels { get; set; } = "0 1";
    public static string DefaultBibChannels { get; set; } = "0 1";

    /// <summary>
    /// Found by name through TimingSettings.CreateTimingSettings, so it must stay public and static
    /// and take no arguments.
    /// </summary>
    public static TimingSettings GetDefaultSettings()
    {
        return new TagHeuerTHCOM08TimingSettings
        {
            Serialization = Serialization.Lines,
            LineEnd = new List<byte>
            {
                13,
                10
            },
            Layer = Layer.Serial,
            Serial = new SerialPortSettings
            {
                Baudrate = 9600
            },
            TcpClient = new TcpClientSettings
            {
                RemotePort = 7000
            }
        };
    }
}
