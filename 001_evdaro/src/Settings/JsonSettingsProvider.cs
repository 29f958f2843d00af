using System.Text.Json;
using System.Text.Json.Serialization;

namespace evdaro.Settings;

/// <summary>
/// Wraps a value as {"TypeDiscriminator": full type name, "TypeValue": {...}}. Read expects exactly
/// this property order and no other properties.
/// </summary>
public class CustomJsonConverter<TBase> : JsonConverter<TBase>
{
    private readonly Type[] _supportedTypes;

    public CustomJsonConverter(IEnumerable<Type> supportedTypes)
    {
        _supportedTypes = supportedTypes.ToArray();
    }

    public override bool CanConvert(Type type)
    {
        return type == typeof(TBase) || _supportedTypes.Any(t => t == type);
    }

    public override TBase Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException();

        if (!reader.Read() || reader.TokenType != JsonTokenType.PropertyName || reader.GetString() != "TypeDiscriminator")
            throw new JsonException();

        if (!reader.Read() || reader.TokenType != JsonTokenType.String)
            throw new JsonException();

        var typeDiscriminator = reader.GetString();
        // A full-name match is tried first. Otherwise the first supported type whose short name
        // ends the discriminator is used, so data written under another namespace still loads.
        // First throws when nothing matches.
        var type = _supportedTypes.FirstOrDefault(t => t.FullName == typeDiscriminator);
        if (type == null)
            type = _supportedTypes.First(t => typeDiscriminator.EndsWith(t.Name));

        if (!reader.Read() || reader.GetString() != "TypeValue")
            throw new JsonException();

        if (!reader.Read() || reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException();

        // Fresh standard options leave out this converter, so the concrete type is read without
        // re-entering Read.
        var standardOptionsWoConverter = JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
        var value = (TBase?)JsonSerializer.Deserialize(ref reader, type, standardOptionsWoConverter);
        if (value == null)
            throw new NotSupportedException("Json implementation not found");

        // Deserialize leaves the reader on the inner EndObject. This step must land on the
        // wrapper's EndObject, where a converter has to stop.
        if (!reader.Read() || reader.TokenType != JsonTokenType.EndObject)
        {
            throw new JsonException();
        }

        return value;
    }

    public override void Write(Utf8JsonWriter writer, TBase value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        string typeDiscriminator = value.GetType().FullName;
        writer.WriteString("TypeDiscriminator", typeDiscriminator);

        writer.WritePropertyName("TypeValue");
        var jsonSerializerOptions = JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
        // Casting to object makes the serializer use the runtime type, so derived properties are
        // written. These options lack this converter, so there is no recursion.
        JsonSerializer.Serialize(writer, (object)value, jsonSerializerOptions);
        writer.WriteEndObject();
    }
}

/// <summary>
/// Accepts either a number array or a base64 string, the default form for byte[], and always writes
/// an array. Any other token gives null, and GetByte throws for numbers outside 0 to 255.
/// </summary>
public class ByteListConverter : JsonConverter<List<byte>?>
{
    public override List<byte>? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.StartArray)
        {
            var result = new List<byte>();
            reader.Read();
            while (reader.TokenType != JsonTokenType.EndArray)
            {
                result.Add(reader.GetByte());
                reader.Read();
            }
            
            return result;
        }
        if (reader.TokenType == JsonTokenType.String)
        {
            return reader.GetBytesFromBase64().ToList();
        }
        return null;
    }

    public override void Write(Utf8JsonWriter writer, List<byte>? value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();
        for (int c = 0; c < value.Count; ++c)
        {
            writer.WriteNumberValue(value[c]);
        }
        writer.WriteEndArray();
    }
}

/// <summary>
/// Lets a property grid show a T value as its ToString text.
/// </summary>
public class ExpandableObjectConverter<T> : System.ComponentModel.ExpandableObjectConverter
{
    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext? context, Type? destinationType)
    {
        if (destinationType == typeof(T))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }

    public override object? ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && (value is T))
        {
            return ((T)value).ToString();

        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}



/// <summary>
/// Load and save failures are logged and kept in ExceptionOnLoading or ExceptionOnSerializing.
/// Loading then falls back to new T().
/// </summary>
[Serializable]
public class JsonSettingsProvider<T>
    where T : new()
{
    JsonSerializerOptions? _options;

    JsonWriterOptions _writerOptions;

    public string? Filename { get; private set; }

    public T? Value { get; set; }

    public Exception? ExceptionOnLoading { get; private set; }

    public Exception? ExceptionOnSerializing { get; private set; }

    T? _initialValue;

    private Action<string>? _preJsonFix;

    public JsonSettingsProvider(List<JsonConverter>? converters = null, Action<string>? preJsonFix = null, string? filename = null)
    {
        Filename = filename;
        // Each provider gets its own options instance, so added converters do not reach other
        // providers.
        _options = JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
        converters?.ForEach(c =>
        {
            _options.Converters.Add(c);
        });

        _preJsonFix = preJsonFix;
    }

    /// <summary>
    /// Starts from new T() without touching disk. The filename is kept for a later Serialize().
    /// </summary>
    public JsonSettingsProvider<T> New(string filename)
    {
        var oldValue = Value;
        Filename = filename;
        try
        {
            this.Value = new T();
            ExceptionOnLoading = null;
            this.SettingsLoaded?.Invoke(this, new SettingsLoadedEventArgs()
            {
                NewSettings = this.Value,
                OldSettings = oldValue,
                Filename = filename
            });
        }
        catch (Exception ex)
        {
            evdaro.Logging.Logging.Default?.Log(ex, $"Exception on creating new settings JSON: {ex.Message}");
            ExceptionOnLoading = ex;
            this.Value = new T();
        }

        StoreCopyOfCurrentValue();

        return this;
    }

    public async Task<JsonSettingsProvider<T>> LoadAsync(string filename)
    {
        var oldValue = Value;
        Filename = filename;
        try
        {
            // A missing file is not an error and yields defaults.
            if (!System.IO.File.Exists(filename))
            {
                this.Value = new T();
            }
            else
            {
                var text = System.IO.File.ReadAllText(filename);
                this.Value = System.Text.Json.JsonSerializer.Deserialize<T>(text, _options);
            }

            ExceptionOnLoading = null;
            this.SettingsLoaded?.Invoke(this, new SettingsLoadedEventArgs()
            {
                NewSettings = this.Value,
                OldSettings = oldValue,
                Filename = filename
            });
        }
        catch (Exception ex)
        {
            evdaro.Logging.Logging.Default?.Log(ex, $"Exception on loading settings JSON: {ex.Message}");
            // The fix-up runs only after a failed load, and only once. It is cleared before the
            // retry, so a second failure falls through.
            if (_preJsonFix != null)
            {
                _preJsonFix(filename);
                _preJsonFix = null;
                return await LoadAsync(filename);
            }

            ExceptionOnLoading = ex;
            this.Value = new T();
        }

        StoreCopyOfCurrentValue();

        return this;
    }

    public JsonSettingsProvider<T> Load(string filename)
    {
        var oldValue = Value;
        Filename = filename;
        try
        {
            if (!System.IO.File.Exists(filename))
            {
                this.Value = new T();
            }
            else
            {
                // Unlike LoadAsync, the fix-up runs before the first read of an existing file,
                // whether or not that read would fail. Clearing it lets the recursive call read
                // the file.
                if (_preJsonFix != null) {
                    _preJsonFix(filename);
                    _preJsonFix = null;
                    return Load(filename);
                }

                var text = System.IO.File.ReadAllText(filename);
                this.Value = System.Text.Json.JsonSerializer.Deserialize<T>(text, _options);
            }

            ExceptionOnLoading = null;
            this.SettingsLoaded?.Invoke(this, new SettingsLoadedEventArgs()
            {
                NewSettings = this.Value,
                OldSettings = oldValue,
                Filename = filename
            });
        }
        catch (Exception ex)
        {
            evdaro.Logging.Logging.Default?.Log(ex, $"Exception on loading settings JSON: {ex.Message}");
            ExceptionOnLoading = ex;
            this.Value = new T();
            // SettingsLoaded also fires here with the fallback value, while LoadAsync raises
            // nothing on failure.
            this.SettingsLoaded?.Invoke(this, new SettingsLoadedEventArgs()
            {
                NewSettings = this.Value,
                OldSettings = oldValue,
                Filename = filename
            });
        }

        StoreCopyOfCurrentValue();

        return this;
    }

    /// <summary>
    /// A JSON round trip gives a detached copy, so later edits to Value leave the baseline reported
    /// as OldSettings unchanged. A failed round trip keeps the previous copy.
    /// </summary>
    private void StoreCopyOfCurrentValue()
    {
        try
        {
            var initialState = System.Text.Json.JsonSerializer.Serialize(this.Value, _options);
            this._initialValue = System.Text.Json.JsonSerializer.Deserialize<T>(initialState, _options);
        }
        catch (Exception)
        {
        }
    }

    public async Task SerializeAsync(string? filename = null)
    {
        if (filename == null)
            filename = Filename;
        Filename = filename;

        try
        {
            // Writing to a temp file first leaves the target untouched if serialization fails.
            // Copy then overwrites the target.
            var tempFilename = System.IO.Path.GetTempFileName();
            using (var stream = new System.IO.FileStream(tempFilename, System.IO.FileMode.Create))
            {
                await System.Text.Json.JsonSerializer.SerializeAsync(stream, this.Value, _options);
            }
            System.IO.File.Copy(tempFilename, filename, true);
            ExceptionOnSerializing = null;
        }
        catch (Exception ex)
        {
            evdaro.Logging.Logging.Default?.Log(ex, $"Exception on saving settings JSON: {ex.Message}");
            ExceptionOnSerializing = ex;
        }

        // Raised even when saving failed, so listeners check ExceptionOnSerializing. OldSettings
        // is the baseline from the last load or save, and it is refreshed only afterwards.
        OnSettingsSerialized();

        StoreCopyOfCurrentValue();
    }

    public void Serialize(string? filename = null)
    {
        if (filename == null)
            filename = Filename;
        Filename = filename;

        try
        {
            var tempFilename = System.IO.Path.GetTempFileName();
            using (var stream = new System.IO.FileStream(tempFilename, System.IO.FileMode.Create))
            {
                System.Text.Json.JsonSerializer.Serialize(stream, this.Value, _options);
            }
            System.IO.File.Copy(tempFilename, filename, true);
            ExceptionOnSerializing = null;
        }
        catch (Exception ex)
        {
            evdaro.Logging.Logging.Default?.Log(ex, $"Exception on saving settings JSON: {ex.Message}");
            ExceptionOnSerializing = ex;
        }

        OnSettingsSerialized();

        StoreCopyOfCurrentValue();
    }

    public event EventHandler<SettingsLoadedEventArgs>? SettingsLoaded;

    public event EventHandler<SettingsSerializedEventArgs<T>>? SettingsSerialized;

    public void OnSettingsSerialized(object? tag = null)
    {
        SettingsSerialized?.Invoke(this, new SettingsSerializedEventArgs<T>()
        {
            OldSettings = _initialValue,
            NewSettings = Value,
            Tag = tag,
        });
    }

    public void OnSettingsSerialized(T? oldSettings, T? newSettings, object? tag = null)
    {
        SettingsSerialized?.Invoke(this, new SettingsSerializedEventArgs<T>()
        {
            OldSettings = oldSettings,
            NewSettings = newSettings,
            Tag = tag,
        });
    }

    /// <summary>
    /// The static helpers use only the standard converters. Deserialize gives new T() instead of
    /// throwing when the file cannot be parsed.
    /// </summary>
    public static void Serialize(T value, string filename)
    {
        var provider = new JsonSettingsProvider<T>()
        {
            Filename = filename,
            Value = value
        };
        provider.Serialize();
    }

    public static T? Deserialize(string filename)
    {
        var provider = new JsonSettingsProvider<T>();
        provider.Load(filename);
        return provider.Value;
    }
}

public static class JsonSettingsProviderHelper
{
    /// <summary>
    /// Returns a new instance on every call. Options lock after first use, so this lets callers
    /// still add converters to their own copy.
    /// </summary>
    public static JsonSerializerOptions GetStandardJsonSerializationOptions()
    {
        return new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters =
            {
                new JsonStringEnumConverter(),
                new Communication.Converters.TimeSpanConverter(),
                new ByteListConverter(),
                new Communication.Converters.TimeConverter(),
            }
        };
    }
}

public class SettingsChangedEventArgs<T> : EventArgs
{
    public T Settings { get; set; }
    public object Tag{ get; set; }

}

public class SettingsSerializedEventArgs<T> : EventArgs
{
    public T? OldSettings { get; set; }

    public T? NewSettings { get; set; }

    public object? Tag { get; set; }

}
