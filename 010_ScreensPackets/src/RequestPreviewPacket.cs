/*
 * Carries only a layout name, as a standalone class outside BaseLayoutPacket.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class RequestPreviewPacket
    {
        public string LayoutName { get; set; }
    }
}
