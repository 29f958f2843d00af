/*
 * An empty class with no members; only its type carries meaning.
 */
using System;
using Microsoft.CSharp.RuntimeBinder;

namespace Screens.Packets
{
    [Serializable]
    public class RenderLayoutsOnDiskChangedPacket
    {
    }
}
