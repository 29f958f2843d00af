/*
 * Asks a layout to call a named method on one element with an argument array. MethodNames lists
 * four method names.
 */
using System;
using System.Linq;

namespace Screens.Packets
{
    [Serializable]
    public class CallMethodPacket : BaseLayoutPacket
    {
        /// <summary>
        /// Nothing in this class checks MethodName against this list, and the public static array
        /// can be changed at runtime.
        /// </summary>
        public static string[] MethodNames = {
            "Start",
            "StartWithTime",
            "Stop",
            "Set"
        };

        public string ElementName { get; set; }

        public string MethodName { get; set; }

        /// <summary>
        /// May be null; ToString then prints no values.
        /// </summary>
        public object[] Values { get; set; }

        public override string ToString()
        {
            // Throws when Values holds a null entry.
            return "CallMethodPacket: ElementName=" + ElementName + ", MethodName=" + MethodName + ", Values=" + string.Join(", ", (from v in (Values ?? new object[0])
                select v.ToString()).ToArray());
        }
    }
}
