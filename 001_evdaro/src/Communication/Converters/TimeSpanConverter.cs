/*
 * Writes a TimeSpan in its default text form, such as "00:01:30" for ninety seconds, and reads it
 * back with TimeSpan.Parse. Parse throws on a JSON null or on text it cannot parse.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Communication.Converters
{
    public class TimeSpanConverter : JsonConverter<TimeSpan>
    {
        public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return TimeSpan.Parse(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }
}
