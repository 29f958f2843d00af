/*
 * A LayoutPacket subtype that adds no fields, only a ToString listing names, list counts and both
 * flags.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class LoadLayoutPacket : LayoutPacket
    {
        public override string ToString()
        {
            return string.Format("LoadLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}", LayoutName, Filename, Properties.Count, Methods.Count, IsForegroundLayout, IsBackgroundLayout);
        }
    }
}
