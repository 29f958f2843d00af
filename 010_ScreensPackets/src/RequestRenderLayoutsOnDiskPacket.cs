/*
 * An empty class with no members; only its type carries meaning.
 */
using System;

namespace Screens.Packets
{
    [Serializable]
    public class RequestRenderLayoutsOnDiskPacket
    {
    }
}
