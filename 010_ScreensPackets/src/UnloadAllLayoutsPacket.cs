/*
 * Carries no data; ToString returns only the fixed class name.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class UnloadAllLayoutsPacket
    {
        public override string ToString()
        {
            return "UnloadAllLayoutsPacket";
        }
    }
}
