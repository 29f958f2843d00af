/*
 * Sets one named property on one element of a layout to a single object value. PropertyNames lists
 * nine property names, but nothing here checks PropertyName against it.
 */
using System;
using System.Dynamic;

namespace Screens.Packets
{
    [Serializable]
    public class SetPropertyPacket : BaseLayoutPacket
    {
        public static string[] PropertyNames = {
            "Text",
            "Visibility",
            "Foreground",
            "Background",
            "Fill",
            "TargetTime",
            "ChangeInterval",
            "Path",
            "Source"

        };

        /// <summary>
        /// Together with the inherited LayoutName, this identifies the target element.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        /// Value has no converter attribute, unlike the data context in
        /// SetDataContextPropertyPacket.
        /// </summary>
        public string PropertyName { get; set; }
        
        // different from SetDataContextPropertyPacket, this packet is a single value (for a single property)
        public object Value { get; set; }

        public override string ToString()
        {
            return string.Format("SetPropertyPacket: ElementName={0}, PropertyName={1}, Value={2}", ElementName, PropertyName, Value);
        }
    }
}
