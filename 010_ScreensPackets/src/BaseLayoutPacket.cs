/*
 * Base for packets aimed at one named layout, plus a history-bypass flag.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class BaseLayoutPacket
    {
        public string LayoutName { get; set; }

        public bool BypassHistory { get; set; }
    }
}
