/*
 * Carries a list of arbitrary packet objects as one batch. ToString reports the count and then
 * each entry's own ToString, joined with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Screens.Packets
{
    [Serializable]
    public class BatchPacket : BaseLayoutPacket
    {
        public List<object> Packets { get; set; } = new List<object>();

        public override string ToString()
        {
            return string.Format("BatchPacket: {0} packets ({1})", Packets.Count, string.Join(", ", Packets.Select(p => p.ToString())));
        }
    }
}
