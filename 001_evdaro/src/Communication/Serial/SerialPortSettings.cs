/*
 * Serializable serial line settings read by SerialPort.Connect. The defaults give 9600 baud, 8
 * data bits and one stop bit, with Parity.None and Handshake.None as the zero values of those
 * enums.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.IO.Ports;
using evdaro.Settings;
using System.Linq;

namespace evdaro.Communication.Serial
{
    [System.Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter<SerialPortSettings>))]
    public class SerialPortSettings
    {
        /// <summary>
        /// Asks the operating system afresh on every access.
        /// </summary>
        public static List<string> AvailablePortNames => System.IO.Ports.SerialPort.GetPortNames().ToList();

        public string PortName { get; set; } = "COMx";

        /// <summary>
        /// Returns a new list of four offered rates on each call; Baudrate itself accepts any
        /// value.
        /// </summary>
        public static List<int> AvailableBaudrates { get { return new List<int>() { 2400, 4800, 9600, 19200 }; } }

        public int Baudrate { get; set; } = 9600;

        public int DataBits { get; set; } = 8;

        public StopBits StopBits { get; set; } = StopBits.One;

        public Parity Parity { get; set; }

        public Handshake Handshake { get; set; }

        /// <summary>
        /// Read only when Handshake is None, where it sets both RTS and DTR.
        /// </summary>
        public bool UseHardwareHandshakeWhenNone { get; set; } = true;

        public override string ToString()
        {
            // Produces text such as "COM3, 9600".
            return $"{PortName}, {Baudrate}";
        }
    }
}
