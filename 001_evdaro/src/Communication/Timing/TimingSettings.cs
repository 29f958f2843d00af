/*
 * Base for all timing settings: it derives a localized name from the class name and builds default
 * instances by reflection.
 */
using System.Reflection;
using evdaro.Extensions;
using evdaro.Localization;

namespace evdaro.Communication.Timing;

[Serializable]
public abstract class TimingSettings : CommunicationSettings, ITimingSettings
{
    public TimingSettings()
    {
    }

    /// <summary>
    /// The key is the class name without "TimingSettings", so URTimeServerTimingSettings looks up
    /// "URTimeServer".
    /// </summary>
    public string DisplayName =>
        Strings.ResourceManager.GetStringOrPlaceholder(GetType().Name.Replace("TimingSettings", ""));

    /// <summary>
    /// Same lookup as DisplayName, except that a null result becomes an empty string.
    /// </summary>
    public string DeviceName => Strings.ResourceManager.GetStringOrPlaceholder(GetType().Name.Replace("TimingSettings", "")) ?? "";

    public override string ToString()
    {
        return DeviceName + " @ " + base.ToString();
    }

    /// <summary>
    /// Prefers a public static GetDefaultSettings on the given type and otherwise needs a public
    /// parameterless constructor. The type passed is a settings class, not a timing class.
    /// </summary>
    public static ITimingSettings CreateTimingSettings(Type timingType)
    {
        var method = timingType.GetMethod("GetDefaultSettings", BindingFlags.Static | BindingFlags.Public);
        if (method != null)
        {
            return (ITimingSettings)method.Invoke(null, null);
        }

        return (ITimingSettings)Activator.CreateInstance(timingType);
    }
}
