/*
 * Carries one integer brightness value, with no layout name since it does not derive from
 * BaseLayoutPacket.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class ChangeBrightnessPacket
    {
        public int Brightness { get; set; }

        public override string ToString()
        {
            return string.Format("ChangeBrightnessPacket: Brightness={0}", Brightness);
        }
    }
}
