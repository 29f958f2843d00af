using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace evdaro.Settings;

/// <summary>
/// A JSON settings store with no change event and no snapshot. Load and save errors are kept in
/// properties and never thrown.
/// </summary>
public class NewtonsoftJsonSettingsProvider<T> where T : new()
{
    private T                        _config;
    private System.Exception         _exceptionOnLoading;
    private System.Exception         _exceptionOnSerializing;    
    private string             _filename;
    private JsonSerializerSettings _jsonSerializerSettings;
    
    public T Value
    {
        get { return _config; }
        private set { _config =value ;}
    }


    public System.Exception ExceptionOnLoading
    {
        get { return _exceptionOnLoading; }
        private set { _exceptionOnLoading = value; }
    }


    public System.Exception ExceptionOnSerializing
    {
        get { return _exceptionOnSerializing; }
        private set { _exceptionOnSerializing = value; }
    }


    public NewtonsoftJsonSettingsProvider()
    {
        // With TypeNameHandling.Auto, "$type" is written only where the runtime type differs from
        // the declared one, so polymorphic members come back as their real types. The binder
        // admits only the program's own types, whose assemblies carry no strong name; a framework
        // or library type named in the file is refused, and the file fails to load.
        _jsonSerializerSettings = new JsonSerializerSettings(){TypeNameHandling = TypeNameHandling.Auto, Converters = new List<JsonConverter>(), SerializationBinder = new OwnTypesBinder()};
    }

    private class OwnTypesBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            var type = base.BindToType(assemblyName, typeName);
            if (type.Assembly.GetName().GetPublicKeyToken() is { Length: > 0 })
                throw new JsonSerializationException($"Type '{typeName}' is not allowed in a settings file.");
            return type;
        }
    }


    public async Task<NewtonsoftJsonSettingsProvider<T>> LoadAsync(string filename)
    {
        _filename = filename;

        try
        {
            if (!File.Exists(filename))
            {
                Value = new();
            }
            else
            {
                // Load the value from disc
                using var streamReader = new StreamReader(_filename);
                var json = await streamReader.ReadToEndAsync();

                // A file whose content is the JSON "null" leaves Value null. No exception is
                // recorded for it.
                Value = JsonConvert.DeserializeObject<T>(json, _jsonSerializerSettings);
            }

            ExceptionOnLoading = null;
        }
        catch (System.Exception e)
        {
            // On any read or parse error, the exception is kept and Value is replaced with a
            // default T.
            ExceptionOnLoading = e;

            // Create default value
            Value = new();
        }

        return this;
    }


    /// <summary>
    /// The target is overwritten, not appended to, and only once the JSON is made, so a value that
    /// can't be serialized leaves the file as it was. _filename must have been set by LoadAsync first.
    /// </summary>
    public async Task SerializeAsync()
    {
        try
        {
            var       json         = JsonConvert.SerializeObject(Value, _jsonSerializerSettings);
            using var streamWriter = new StreamWriter(_filename, false);
            await streamWriter.WriteAsync(json);

            ExceptionOnSerializing = null;
        }
        catch (System.Exception ex)
        {
            ExceptionOnSerializing = ex;
        }
    }


    public void Serialize()
    {
        try
        {
            var json = JsonConvert.SerializeObject(Value, _jsonSerializerSettings);
            using var streamWriter = new StreamWriter(_filename, false);
            streamWriter.Write(json);

            ExceptionOnSerializing = null;
        }
        catch (System.Exception ex)
        {
            ExceptionOnSerializing = ex;
        }
    }
}
