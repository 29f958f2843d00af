using evdaro.Communication;
using System;

namespace evdaro.Screens
{
    [Serializable]
    public class ScreensPortSettings : CommunicationSettings
    {
        public ScreensPortSettings()
        {
            this.Layer = Layer.TCPClient;
            this.TcpClient.RemotePort = 6610;
            this.Serialization = Serialization.BinaryFormatter;
        }

        public string Tag { get; set; } = "";
    }
}
