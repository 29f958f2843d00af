/*
 * Pairs a key with a value; Value goes through the string-wrapping JSON converter, while Values is
 * a plain list of ExpandoObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Screens.Packets
{
    [Serializable]
    public class SetGlobalPacket
    {
        public string Key { get; set; }

        [Newtonsoft.Json.JsonConverter(typeof(SerializeExpandoObjectConverter))]
        public object Value { get; set; }
        
        public List<ExpandoObject> Values { get; set; }
    }
}
