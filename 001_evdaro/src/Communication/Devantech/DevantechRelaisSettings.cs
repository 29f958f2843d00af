/*
 * Defaults a relay connection to a TCP client on remote port 17123, with the other settings left
 * at their base defaults.
 */
using evdaro.Communication;

namespace evdaro.Communication.Devantech
{
    [Serializable]
    public class DevantechRelaisSettings : CommunicationSettings
    {
        public DevantechRelaisSettings()
        {
            Layer = Layer.TcpClient;
            TcpClient.RemotePort = 17123;
        }
    }
}
