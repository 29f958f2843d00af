/*
 * Reads a Time from JSON in three shapes: a time-of-day string, a bare number taken as the raw
 * Value, or an object with a Value property. It always writes the raw Value as a number, so its
 * own output reads back through the number branch.
 */
using evdaro.Competition;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Communication.Converters
{
    public class TimeConverter : JsonConverter<Time>
    {
        public override Time Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                return Time.ParseTimeOfDay(reader.GetString());
            }
            else if (reader.TokenType == JsonTokenType.Number)
            {
                return new Time(reader.GetInt64());
            }
            else if (reader.TokenType == JsonTokenType.StartObject)
            {
                Time time = null;
                // Walks the object token by token until the closing brace and takes the number
                // that follows a "Value" name. Other property names are passed over, and an object
                // with no Value yields null.
                while (reader.TokenType != JsonTokenType.EndObject)
                {
                    reader.Read();
                    if (reader.TokenType == JsonTokenType.PropertyName && reader.GetString()== "Value")
                    {
                        reader.Read();
                        time = new Time(reader.GetInt64());
                    }
                }
                return time;
            }
            else
            {
                throw new JsonException($"Unexpected token {reader.TokenType} when reading a Time.");
            }
        }

        public override void Write(Utf8JsonWriter writer, Time value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}
