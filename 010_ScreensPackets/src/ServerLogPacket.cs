/*
 * Carries one log entry: a timestamp, a log type string and a message.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class ServerLogPacket
    {
        public DateTime Timestamp { get; set; }

        public string LogType { get; set; }

        public string Message { get; set; }
    }
}
