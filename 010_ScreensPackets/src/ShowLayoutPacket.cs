/*
 * A LayoutPacket that also carries ShouldBeOnlyLayout, which defaults to true; ToString lists the
 * names, the list counts and all three flags.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class ShowLayoutPacket : LayoutPacket
    {
        public bool ShouldBeOnlyLayout { get; set; } = true;

        public override string ToString()
        {
            return string.Format("ShowLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}, ShouldBeOnlyLayout={6}", LayoutName, Filename, Properties.Count, Methods.Count, IsForegroundLayout, IsBackgroundLayout, ShouldBeOnlyLayout);
        }
    }
}
