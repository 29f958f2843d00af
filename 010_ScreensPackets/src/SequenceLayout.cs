/*
 * A LayoutPacket with two optional counters: seconds defaulting to 10 and a finished count
 * defaulting to null.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class SequenceLayout : LayoutPacket
    {
        public int? SecondsElapsed { get; set; } = 10;
        
        public int? CountFinished { get; set; } = null;
    }
}
