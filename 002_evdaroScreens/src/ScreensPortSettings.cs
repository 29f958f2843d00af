/*
 * Port settings that default to a TCP client on remote port 6610 with JSON serialization, plus a
 * Tag string that defaults to empty.
 */
using evdaro.Communication;
using System;

namespace evdaro.Screens
{
    [Serializable]
    public class ScreensPortSettings : CommunicationSettings
    {
        public ScreensPortSettings()
        {
            this.Layer = Layer.TcpClient;
            this.TcpClient.RemotePort = 6610;
            this.Serialization = Serialization.Json;
        }

        public string Tag { get; set; } = "";
    }
}
