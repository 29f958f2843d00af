/*
 * Reads and writes an ITimingSettings value as a wrapper object that names the concrete class, so
 * a value declared only by its interface can round-trip. The wrapper has the form
 * {"TypeDiscriminator": full type name, "TypeValue": {...}}. The inner object is handled by the
 * regular serializer for the concrete type found in the supplied list.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using evdaro.Settings;

namespace evdaro.Communication.Timing;

public class JsonTimingSettingsConverter : JsonConverter<ITimingSettings>
{
    /// <summary>
    /// These are the concrete settings types the converter may read or write; a type outside the
    /// list cannot be restored.
    /// </summary>
    private readonly List<Type> supportedTimingSettings;

    public JsonTimingSettingsConverter(List<Type> supportedTimingSettings)
    {
        this.supportedTimingSettings = supportedTimingSettings;
    }

    public override bool CanConvert(Type type)
    {
        // Only the interface type itself is claimed, so the inner Deserialize and Serialize calls
        // on concrete types do not come back into this converter.
        return typeof(ITimingSettings).IsAssignableFrom(type) && type.IsInterface;
    }

    public override ITimingSettings Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        ITimingSettings timingSettings = null;

        // Properties are matched by position: TypeDiscriminator must come first and TypeValue
        // second, otherwise a JsonException is thrown.
        if (!reader.Read() || reader.TokenType != JsonTokenType.PropertyName ||
            reader.GetString() != "TypeDiscriminator")
        {
            throw new JsonException();
        }

        if (!reader.Read() || reader.TokenType != JsonTokenType.String)
        {
            throw new JsonException();
        }

        var typeDiscriminator = reader.GetString();

        if (!reader.Read() || reader.GetString() != "TypeValue")
        {
            throw new JsonException();
        }

        if (!reader.Read() || reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        // Compares against Type.FullName, the same string that Write emits.
        foreach (var supportedTimingSetting in supportedTimingSettings)
        {
            if (supportedTimingSetting.FullName == typeDiscriminator)
            {
                // Uses the shared standard options rather than the options passed in.
                var settings = JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
                timingSettings = (ITimingSettings)JsonSerializer.Deserialize(ref reader, supportedTimingSetting, settings);
                break;
            }
        }

        if (timingSettings == null)
        {
            throw new NotSupportedException("Json implementation not found");
        }

        // After the inner Deserialize, the reader rests on the inner object's end token, so the
        // next token must close the wrapper.
        if (!reader.Read() || reader.TokenType != JsonTokenType.EndObject)
        {
            throw new JsonException();
        }

        return timingSettings;
    }

    public override void Write(Utf8JsonWriter writer, ITimingSettings value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        // Matching is by exact runtime type. A value whose type is not listed produces an empty
        // object, which Read rejects.
        foreach (var timingSettingsType in supportedTimingSettings)
        {
            if (value.GetType() == timingSettingsType)
            {
                var typeDiscriminator = timingSettingsType.FullName;
                writer.WriteString("TypeDiscriminator", typeDiscriminator);
                writer.WritePropertyName("TypeValue");
                // Serializing as object makes the serializer use the runtime type, so every
                // property of the concrete settings class is written, using default options.
                JsonSerializer.Serialize<object>(writer, value);
                break;
            }
        }

        writer.WriteEndObject();
    }
}
