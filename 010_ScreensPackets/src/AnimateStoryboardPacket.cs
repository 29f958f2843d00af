/*
 * Names a storyboard and the element it targets on the inherited layout; ToString joins both names
 * into one line, with nulls showing empty.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class AnimateStoryboardPacket : BaseLayoutPacket
    {
        public string StoryboardName { get; set; }

        public string ElementName { get; set; }

        public override string ToString()
        {
            return "AnimateStoryboardPacket: StoryboardName=" + StoryboardName + ", ElementName=" + ElementName;
        }
    }
}
