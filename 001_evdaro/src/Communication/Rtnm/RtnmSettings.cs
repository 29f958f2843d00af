/*
 * Defaults for the display link are 16 columns by 3 rows, so each SendLines call carries 48
 * characters. The constructor also selects the UDP sender layer with line serialization and remote
 * port 51702; callers can change any of these afterwards.
 */
namespace evdaro.Communication.Rtnm
{
    public class RtnmSettings : CommunicationSettings
    {
        private int _columns = 16;
        public int Columns
        {
            get
            {
                return _columns;
            }
            set
            {
                _columns = value;
            }
        }
        private int _rows = 3;
        public int Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }

        public RtnmSettings()
        {
            Layer = Layer.UdpSender;
            Serialization = Serialization.Lines;
            UdpSender.RemotePort = 51702;
        }
    }
}
