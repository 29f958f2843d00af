/*
 * Drives a text display over the inherited Communication channel and a separate UDP command
 * socket. SendLines normalizes each row to Settings.Columns characters, joins the rows and encodes
 * them with the configured encoding. It then sends the bytes in framed chunks through the
 * inherited Send. ChangeBrightness and ChangeList build six-byte commands that go out on the UDP
 * client opened by Connect, which exists only when Layer is UdpSender. Clear pushes Rows blank
 * rows through SendLines.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using evdaro.Communication.Serial;
using System.Net.Sockets;
using System.Net;
using evdaro.Extensions;

namespace evdaro.Communication.Rtnm
{
    public class Rtnm : Communication
    {
        private readonly RtnmSettings _settings;
        private Encoding _encoding;
        private UdpClient _udpClient;
        /// <summary>
        /// Maximum payload bytes per framed block; each block adds four header bytes and one
        /// trailing zero.
        /// </summary>
        private const int packetLength = 104;
        private string[] _lastSentLines;

        public RtnmSettings Settings
        {
            get
            {
                return _settings;
            }
        }

        public Rtnm(RtnmSettings settings) : base(settings, null)
        {
            _settings = settings;
            _encoding = SerializableCommunicationBase.GetEncoding(settings.Encoding);
        }

        public override void Connect()
        {
            // The inherited connection is opened first; the command socket below is set up
            // separately, and its failures never reach the caller.
            base.Connect();
            try
            {
                if (Settings.Layer == Layer.UdpSender)
                {
                    _udpClient = new UdpClient();
                    // RemoteHost must be a literal IP address, because IPAddress.Parse rejects
                    // host names; the command client connects to port 51700 whatever
                    // UdpSender.RemotePort holds.
                    _udpClient.Connect(new IPEndPoint(IPAddress.Parse(Settings.UdpSender.RemoteHost), 51700));
                }
                else
                {
                    _udpClient = null;
                }
            }
            catch (Exception)
            {
                // A failed setup leaves no command client, so later SendUdp calls are dropped.
                _udpClient = null;
            }
        }

        /// <summary>
        /// Modifies the caller's array in place (null becomes empty, rows padded or cut) and keeps
        /// that same array as LastSentLines. With Columns 16, "Hello" gains 11 spaces and a
        /// 20-character row keeps its first 16.
        /// </summary>
        public void SendLines(string[] lines)
        {
            string dataText = "";
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] == null) lines[i] = "";
                if (lines[i].Length < Settings.Columns)
                {
                    // Die aktuelle Länge der Zeichenkette ist kleiner als die gewünschte Länge
                    lines[i] = lines[i].PadRight(Settings.Columns);
                }
                else if (lines[i].Length > Settings.Columns)
                {
                    // Die aktuelle Länge der Zeichenkette ist größer als die gewünschte Länge
                    lines[i] = lines[i].Substring(0, Settings.Columns);
                }
                dataText += lines[i];
            }
            // The byte count depends on the encoding: a single-byte encoding with 16 columns and 3
            // rows gives 48 bytes, a multi-byte encoding can give more.
            byte[] data = _encoding.GetBytes(dataText);
            // Chunks hold up to 104 bytes: 240 bytes go out at offsets 0, 104 and 208 with lengths
            // 104, 104 and 32.
            for (int i = 0; i < data.Length; i += packetLength)
            {
                int length = Math.Min(data.Length - i, packetLength);
                // Only the two low bytes of the offset are used; on a little-endian host index 1
                // is the high byte, so the offset is written high byte first.
                byte[] dataToSend = BitConverter.GetBytes(i);
                byte[] dataBlock = new byte[5 + length];
                int j = 0;
                // Frame layout: two fixed marker bytes, the two offset bytes, the payload, then
                // one zero byte in the last slot.
                dataBlock[j++] = 0x4a;
                dataBlock[j++] = 0x57;
                dataBlock[j++] = dataToSend[1];
                dataBlock[j++] = dataToSend[0];
                Array.Copy(data, i, dataBlock, j, length);
                dataBlock[dataBlock.Length - 1] = 0;
                Send(dataBlock);
                // Packets are spaced 50 ms apart, so a call that sends n packets blocks its caller
                // for about n × 50 ms.
                Thread.Sleep(50);
            }
            LastSentLines = lines;
        }

        public string[] LastSentLines
        {
            get
            {
                return _lastSentLines;
            }
            set
            {
                _lastSentLines = value;
            }
        }


        /// <summary>
        /// Only the low eight bits of value are sent, so 256 goes out as 0.
        /// </summary>
        public void ChangeBrightness(int value)
        {
            byte[] data = new byte[6];
            int i = 0;
            data[i++] = 0x30;
            data[i++] = 0x01;
            data[i++] = 0x08;
            data[i++] = 0x15;
            data[i++] = 0x00;
            data[i++] = (byte)value;

            SendUdp(data);
        }

        public void ChangeList(int listNr)
        {
            byte[] data = new byte[6];
            int i = 0;
            data[i++] = 0x30;
            data[i++] = 0x01;
            data[i++] = 0x08;
            data[i++] = 0x0D;
            data[i++] = 0x00;
            // List numbers are sent zero-based: list 1 goes out as 0, and list 0 wraps to 255.
            data[i++] = (byte)(listNr - 1);

            SendUdp(data);
        }

        /// <summary>
        /// Without a command client the Send call throws and the exception is swallowed, so the
        /// command is silently dropped; transmission errors are dropped the same way.
        /// </summary>
        private void SendUdp(byte[] dataBytes)
        {
            try
            {
                _udpClient.Send(dataBytes, dataBytes.Length);
            }
            catch (Exception)
            {
            }
        }

        public void Clear()
        {
            string[] lines = new string[_settings.Rows];
            for (int i = 0; i < lines.Length; i++)
            {
                // SendLines pads or cuts every row to Columns anyway, so each row reaches the
                // display as Columns characters.
                lines[i] = "".TrimPad(Settings.Columns, TextAlignment.Left, ' ');
            }
            SendLines(lines);
        }
    }
}
