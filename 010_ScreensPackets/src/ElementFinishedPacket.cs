/*
 * Reports that an element on a named layout finished, with a timestamp and a count, standing alone
 * outside BaseLayoutPacket.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class ElementFinishedPacket
    {
        public DateTime Timestamp { get; set; }

        public string LayoutName { get; set; }

        public string ElementName { get; set; }

        public int Count { get; set; }

        public override string ToString()
        {
            // Timestamp uses the current culture's default DateTime format.
            return string.Format("ElementFinishedPacket: Timestamp={0}, LayoutName={1}, ElementName={2}, Count={3}", Timestamp, LayoutName, ElementName, Count);
        }
    }
}
