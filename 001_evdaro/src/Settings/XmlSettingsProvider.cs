/*
 * Loads and saves a settings object of type T as XML with XmlSerializer and reports each save
 * through the SettingsSerialized event. LoadAsync must run first: it sets Filename, reads the file
 * or falls back to a new T, and takes a snapshot of Value. Serialize and SerializeAsync write to a
 * temporary file, copy it over Filename and store any exception instead of throwing. They then
 * raise the event with the snapshot as old and Value as new, and take a fresh snapshot.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using evdaro.Extensions;
using evdaro.Wpf;

namespace evdaro.Settings;

[Serializable]
public class XmlSettingsProvider<T> : NotifyPropertyChanged where T : class, new()
{
    /// <summary>
    /// Snapshot from the last load or save; it becomes OldSettings in the event.
    /// </summary>
    private           T    _initialValue;
    private           T    _value;
    private           string _filename;

    public string Filename
    {
        get { return _filename; }
        set
        {
            _filename = value;
            OnPropertyChanged();
        }
    }


    public T Value
    {
        get { return _value; }
        set
        {
            _value = value;
            OnPropertyChanged();
        }
    }


    public Exception                          ExceptionOnLoading       { get; private set; }
    public Exception                          ExceptionOnSerializing   { get; private set; }


    public XmlSettingsProvider()
    {
    }


    public static async Task<T > LoadFromXmlAsync(string filename)
    {
        try
        {
            if (File.Exists(filename))
            {
                using var reader = new FileStream(filename, FileMode.Open);
                var       xs     = new XmlSerializer(typeof(T));
                var       value  = xs.Deserialize(reader);

                // A missing file, a null or wrongly typed result, or any exception all yield a new
                // T.
                if (value != null && value is T v)
                {
                    return v;
                }
            }
        }
        catch (Exception)
        {
            ;
        }

        return new T();
    }


    private static T ReadFromXml(string filename)
    {
        using var reader = new FileStream(filename, FileMode.Open);
        var       xs     = new XmlSerializer(typeof(T));
        // (T)null stays null, so ?? turns an empty result into a new T; read or parse errors go to
        // the caller.
        return (T)xs.Deserialize(reader) ?? new T();
    }


    public async  Task<XmlSettingsProvider<T>> LoadAsync(string filename)
    {
        try
        {
            Filename = filename;

            // The statement after else is its body, so the file is read only when it exists.
            if ( !File.Exists(filename))
            {
                Value = new T();
            }
            else


            // Load the value from disc
            Value = ReadFromXml(Filename);

            ExceptionOnLoading = null;
        }
        catch (Exception e)
        {
            ExceptionOnLoading = e;

            // Create default value
            Value              = new T();
        }

        // Runs after both success and failure, so the snapshot matches whatever Value now holds.
        UpdateInitialSettings();
        return this;
    }


    public async Task SerializeAsync()
    {
        try
        {
            await SerializeToXmlAsync(Filename, Value);

            ExceptionOnSerializing = null;
        }
        catch (Exception e)
        {
            ExceptionOnSerializing = e;
        }

        // Raised even when writing failed; ExceptionOnSerializing tells the two cases apart.
        OnSettingsSerialized();

        UpdateInitialSettings();
    }


    public static async Task SerializeToXmlAsync(string filename, T value)
    {
        var tempFilename = Path.GetTempFileName();

        using (var writer = new FileStream(tempFilename, FileMode.Create))
        {
            var xs = new XmlSerializer(typeof(T));
            xs.Serialize(writer, value);
        }

        // The target is overwritten only after serializing into the temporary file succeeded, so a
        // serializer error leaves it unchanged.
        File.Copy(tempFilename, filename, true);
    }


    public void Serialize()
    {
        // Save the value to disc
        try
        {
            var tempFilename = Path.GetTempFileName();

            var settings = new XmlWriterSettings
            {
                Indent = true
            };

            using (var writer = new FileStream(tempFilename, FileMode.Create))
            {
                var xs = new XmlSerializer(typeof(T));

                using (var xw = XmlWriter.Create(writer, settings))
                {
                    // Unlike SerializeToXmlAsync, this output is indented.
                    xs.Serialize(xw, Value);
                }
            }

            File.Copy(tempFilename, Filename, true);

            ExceptionOnSerializing = null;
        }
        catch (Exception e)
        {
            ExceptionOnSerializing = e;
        }

        OnSettingsSerialized();

        UpdateInitialSettings();
    }


    void UpdateInitialSettings()
    {
        _initialValue = Value.DeepCopy();
    }

    public event EventHandler<SettingsSerializedEventArgs<T>> SettingsSerialized;

    public void OnSettingsSerialized(object tag = null)
    {
        var evt = new SettingsSerializedEventArgs<T>
        {
            OldSettings = _initialValue,
            NewSettings = Value,
            Tag         = tag
        };

        SettingsSerialized?.Invoke(this, evt);
    }
}
