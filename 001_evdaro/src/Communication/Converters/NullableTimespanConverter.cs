/*
 * Converts an optional TimeSpan to and from JSON. An absent value is written as null and any other
 * value as TimeSpan's default text, so ninety seconds becomes "00:01:30".
 */
using evdaro.Competition;
using evdaro.Extensions;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Communication.Converters
{
    public class NullableTimeSpanConverter : JsonConverter<TimeSpan?>
    {
        public override TimeSpan? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            string? value = reader.GetString();
            // A JSON null or an empty string both read back as no value. Any other text must parse
            // as a TimeSpan, or Parse throws.
            if (value.IsNullOrEmpty())
            {
                return null;
            }
            else
            {
                return TimeSpan.Parse(value);
            }
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan? value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
