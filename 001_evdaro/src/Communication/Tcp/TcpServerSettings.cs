/*
 * Serializable listener options: port 4001 and TCP keep-alive by default; ToString shows only the
 * port.
 */
namespace evdaro.Communication.Tcp
{
    [System.Serializable]
    public class TcpServerSettings
    {
        public int LocalPort { get; set; } = 4001;

        public bool UseKeepAlive { get; set; } = true;

        public override string ToString()
        {
            return $"{LocalPort}";
        }
    }
}
