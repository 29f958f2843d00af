using System;

namespace Screens.Packets
{
    /// <summary>
    /// Loads a layout and shows it in one step.
    /// </summary>
    [Serializable]
    public class LoadAndShowLayoutPacket : LoadLayoutPacket
    {
        // Should we hide all layouts other than the one we are about to show?
        public bool ShouldBeOnlyLayout { get; set; } = true;

        public override string ToString()
        {
            return string.Format("LoadAndShowLayoutPacket: LayoutName={0}, Filename={1}, Properties={2}, Methods={3}, IsForegroundLayout={4}, IsBackgroundLayout={5}, ShouldBeOnlyLayout={6}", LayoutName, Filename, Properties.Count, Methods.Count, IsForegroundLayout, IsBackgroundLayout, ShouldBeOnlyLayout);
        }
    }
}
