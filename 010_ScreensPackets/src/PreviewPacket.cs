/*
 * Carries screenshot bytes in one public field, which starts null.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class PreviewPacket
    {
        public byte[] Screenshot;
    }
}
