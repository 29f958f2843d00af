/*
 * Carries a data context object for a layout, serialized with Json.NET through a custom converter.
 * On write, the converter turns the value into compact JSON text and writes that text as a single
 * string token. On read, it parses the string back into an ExpandoObject or an ExpandoObject
 * array, depending on its first character. SetGlobalPacket uses the same converter.
 */
using System;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Screens.Packets
{
	class SerializeExpandoObjectConverter : JsonConverter
    {
	    public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Expects a string token holding nested JSON, as WriteJson writes it; a JSON null
            // gives null.
            var json = reader.Value?.ToString();

            if (json == null)
            {
                return null;
            }

            // Sometimes, it's an object!
            if (json != null && json.StartsWith("{"))
            {
                return JsonConvert.DeserializeObject<ExpandoObject>(json);
            }

            // Sometimes, it's an array!
            if (json != null && json.StartsWith("["))
            {
                return JsonConvert.DeserializeObject<ExpandoObject[]>(json);
            }
            
            // A string that starts with neither '{' nor '[', such as plain text or a number, ends
            // in NotSupportedException.
            throw new NotSupportedException();
        }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
		    // Fresh settings on each call: no indentation, no type metadata, and null members
		    // kept.
		    JsonSerializerSettings settings = new JsonSerializerSettings
		    {
		        Formatting = Formatting.None,
		        TypeNameHandling = TypeNameHandling.None,
		        NullValueHandling = NullValueHandling.Include
		    };

		    // Enums are written by name rather than by number.
		    settings.Converters.Add(new StringEnumConverter());
            
            // For example, an object with Name "A" becomes the text {"Name":"A"}, which is then
            // written as a quoted, escaped string.
            var str = JsonConvert.SerializeObject(value, settings);
            writer.WriteValue(str);
		}
	}
	
	[Serializable]
	public class SetDataContextPropertyPacket : BaseLayoutPacket
	{
	    // could be ExpandoObject or ExpandoObject[]
	    [JsonConverter(typeof(SerializeExpandoObjectConverter))]
		public object DataContext { get; set; }

		public override string ToString()
		{
		    return string.Format("SetDataContextPropertyPacket: LayoutName={0}, DataContext={1}", LayoutName, DataContext);
		}
	}
}
