/*
 * Provides the base for display settings and moves them to and from JSON in a form that records
 * their concrete type. DisplaySettings caches its concrete subclasses from the running assembly at
 * first use. It gives each one a localized name taken from its type name, and builds default
 * instances through a static GetDefaultSettings method or a parameterless constructor.
 * JsonDisplaySettingsConverter writes a wrapper object: TypeDiscriminator holds the full type name
 * and TypeValue holds the settings. On reading, it looks that name up in the same cached list, so
 * only types in that list round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using evdaro.Extensions;
using evdaro.Localization;

namespace evdaro.Communication.Display
{
    [System.Serializable]
    public abstract class DisplaySettings : CommunicationSettings, IDisplaySettings
    {
        /// <summary>
        /// Filled once by the static constructor and exposed as AllDisplaySettingsTypes; the JSON
        /// converter relies on it to map type names back to types.
        /// </summary>
        private static List<System.Type> _displaySettingsTypes;

        /// <summary>
        /// The resource key is the type name without "DisplaySettings", so Hl980DisplaySettings
        /// looks up "Hl980".
        /// </summary>
        public string DisplayName => Strings.ResourceManager
            .GetStringOrPlaceholder(GetType().Name.Replace("DisplaySettings", ""));

        static DisplaySettings()
        {
            var displayType = typeof(DisplaySettings);
            try
            {
                _displaySettingsTypes = Assembly.GetExecutingAssembly()
                    .GetTypes()
                    .ToList();
            }
            catch (ReflectionTypeLoadException e)
            {
                _displaySettingsTypes = e.Types.Where(t => t != null)
                    .ToList();
            }

            // Only concrete subclasses of DisplaySettings are kept. A type that implements
            // IDisplaySettings without deriving from this class is therefore never found by the
            // converter.
            _displaySettingsTypes = _displaySettingsTypes
                .Where(p => !p.IsAbstract && displayType.IsAssignableFrom(p))
                .OrderBy(o => o.Namespace)
                .ThenBy(o => o.Name).ToList();
        }

        public static List<System.Type> AllDisplaySettingsTypes => _displaySettingsTypes;

        /// <summary>
        /// A public static GetDefaultSettings on the given type takes precedence and is invoked
        /// with no arguments. Otherwise the type needs a public parameterless constructor. Either
        /// way, the result must be castable to IDisplaySettings or the cast throws.
        /// </summary>
        public static IDisplaySettings CreateDisplaySettings(System.Type displayType)
        {
            var method = displayType.GetMethod("GetDefaultSettings",
                BindingFlags.Public | BindingFlags.Static);
            if (method != null)
            {
                var o = method.Invoke(null, null);
                return (IDisplaySettings) o;
            }
            else
            {
                return (IDisplaySettings) Activator.CreateInstance(displayType);
            }
        }

        public override string ToString()
        {
            // Gives the same localized name as DisplayName, followed by " @ " and the base class's
            // text.
            return Strings.ResourceManager.GetStringOrPlaceholder(GetType().Name.Replace("DisplaySettings", ""))
                   + " @ " + base.ToString();
        }
    }

    public class JsonDisplaySettingsConverter : JsonConverter<IDisplaySettings>
    {
        public JsonDisplaySettingsConverter()
        {
        }

        public override bool CanConvert(Type type)
        {
            return typeof(IDisplaySettings).IsAssignableFrom(type);
        }

        /// <summary>
        /// Expects exactly {"TypeDiscriminator": "&lt;full type name&gt;", "TypeValue": {...}},
        /// with the properties in that order. A different order, a missing property or a non-object
        /// value throws JsonException.
        /// </summary>
        public override IDisplaySettings Read(
            ref System.Text.Json.Utf8JsonReader reader,
            System.Type typeToConvert,
            System.Text.Json.JsonSerializerOptions options)
        {
            // Is the first one an object?
            if (reader.TokenType != System.Text.Json.JsonTokenType.StartObject)
            {
                throw new System.Text.Json.JsonException();
            }

            // Is the first property name TypeDiscriminator?
            if (!reader.Read()
                || reader.TokenType != System.Text.Json.JsonTokenType.PropertyName
                || reader.GetString() != "TypeDiscriminator")
            {
                throw new System.Text.Json.JsonException();
            }

            // Then a TypeValue must follow
            if (!reader.Read()
                || reader.TokenType != System.Text.Json.JsonTokenType.String)
            {
                throw new System.Text.Json.JsonException();
            }

            IDisplaySettings displaySettings = null;

            var typeDiscriminator =
                reader.GetString(); // This is BaseClass.TypeNameWithNamespace or SubClass.TypeNameWithNamespace
            // Skip the discriminator property

            if (!reader.Read() || reader.GetString() != "TypeValue")
            {
                throw new System.Text.Json.JsonException();
            }

            // Now have a look which type we need for deserialization and do it
            if (!reader.Read() || reader.TokenType != System.Text.Json.JsonTokenType.StartObject)
            {
                throw new System.Text.Json.JsonException();
            }

            // The lookup compares FullName exactly, so renaming a settings class or moving it to
            // another namespace makes JSON saved earlier fail with NotSupportedException.
            foreach (var type in DisplaySettings.AllDisplaySettingsTypes)
            {
                if (type.FullName == typeDiscriminator)
                {
                    // The options passed in are not used here. If these options held this
                    // converter, whose CanConvert accepts every IDisplaySettings type including
                    // concrete ones, deserializing the concrete type would call back into this
                    // converter.
                    var newOptions = evdaro.Settings.JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
                    // Deserialize consumes the whole TypeValue object and leaves the reader on its
                    // closing brace, so the next Read must reach the wrapper's own end.
                    displaySettings =
                        (IDisplaySettings) System.Text.Json.JsonSerializer.Deserialize(ref reader, type,
                            newOptions);
                    break;
                }
            }

            // Reached when the discriminator names no cached type.
            if (displaySettings == null)
            {
                throw new System.NotSupportedException("Json implementation not found");
            }

            // Is the JsonToken now the EndObject
            if (!reader.Read() || reader.TokenType != System.Text.Json.JsonTokenType.EndObject)
            {
                throw new System.Text.Json.JsonException();
            }

            return displaySettings;
        }

        public override void Write(
            System.Text.Json.Utf8JsonWriter writer,
            IDisplaySettings value,
            System.Text.Json.JsonSerializerOptions options)
        {
            // If the value's exact type is not in the cached list, nothing is written inside,
            // giving an empty object that Read would reject.
            writer.WriteStartObject();

            // Then we need to find right type
            foreach (var type in DisplaySettings.AllDisplaySettingsTypes)
            {
                // This is BaseClass.TypeNameWithNamespace or SubClass.TypeNameWithNamespace
                if (value.GetType() == type)
                {
                    var typeDiscriminator = type.FullName;
                    writer.WriteString("TypeDiscriminator", typeDiscriminator);
                    writer.WritePropertyName("TypeValue");

                    // Uses the same helper options as Read. Serializing as object makes the
                    // serializer use the runtime type, so every property of the subclass is
                    // written.
                    var newOptions = evdaro.Settings.JsonSettingsProviderHelper.GetStandardJsonSerializationOptions();
                    // Serialize by using Subclass
                    System.Text.Json.JsonSerializer.Serialize<object>(writer, value, newOptions);
                    break;
                }
            }

            writer.WriteEndObject();
        }
    }
}
