/*
 * Carries no data; ToString returns the fixed class name.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class RequestOnAirPacket
    {
        public override string ToString()
        {
            return "RequestOnAirPacket";
        }
    }
}
