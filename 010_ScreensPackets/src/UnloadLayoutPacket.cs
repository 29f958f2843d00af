/*
 * Names one layout through the inherited LayoutName; ToString shows just that name.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class UnloadLayoutPacket : BaseLayoutPacket
    {
        public override string ToString()
        {
            return "UnloadLayoutPacket: LayoutName=" + LayoutName;
        }
    }
}
