/*
 * Defaults a relay connection to a TCP client on remote port 9500; the other settings keep their
 * base defaults.
 */
using evdaro.Communication;

namespace evdaro.Communication.Brainboxes
{
    [Serializable]
    public class BrainboxesRelaySettings : CommunicationSettings
    {
        public BrainboxesRelaySettings()
        {
            Layer = Layer.TcpClient;
            TcpClient.RemotePort = 9500;
        }
    }
}
