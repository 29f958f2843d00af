/*
 * Defines one timing device connection: eight events, each paired with a method that raises it,
 * plus two static helpers. GetAllTimingTypes finds the concrete ITiming classes by reflection.
 * Create turns a settings object into an instance of the class that accepts it. MultipleTiming's
 * constructor passes such a type list to Create for each settings object.
 */
using System.Reflection;

namespace evdaro.Communication.Timing;

public interface ITiming : ICommunication
{
    bool SupportsFlanke { get; }

    event EventHandler<HeartbeatEventArgs> HeartbeatReceived;
    void OnHeartbeatReceived(HeartbeatEventArgs e);

    event EventHandler<ChannelStatesEventArgs> ChannelStatesReceived;
    void OnChannelStatesReceived(ChannelStatesEventArgs e);

    event EventHandler<ImpulseEventArgs> ImpulseReceived;
    void OnImpulseReceived(ImpulseEventArgs e);

    event EventHandler<StageEventArgs> StageReceived;
    void OnStageReceived(StageEventArgs e);

    event EventHandler<PassingEventArgs> PassingReceived;
    void OnPassingReceived(PassingEventArgs e);

    event EventHandler<RuntimeEventArgs> RuntimeReceived;
    void OnRuntimeReceived(RuntimeEventArgs e);

    event EventHandler<TotaltimeEventArgs> TotaltimeReceived;
    void OnTotaltimeReceived(TotaltimeEventArgs e);

    event EventHandler<SpeedEventArgs> SpeedReceived;
    void OnSpeedReceived(SpeedEventArgs e);

    /// <summary>
    /// Scans the assemblies one at a time. The result is sorted by namespace, then by name, within
    /// each assembly, but the assemblies stay in the order given.
    /// </summary>
    static List<Type> GetAllTimingTypes(params Assembly[] assemblies)
    {
        if (assemblies.Length == 0)
        {
            // With no arguments, only the assembly containing this interface is scanned.
            assemblies = new[] { Assembly.GetExecutingAssembly() };
        }

        var list = new List<Type>();
        foreach (var assembly in assemblies)
        {
            List<Type> types;
            try
            {
                types = assembly.GetTypes().ToList();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A partial load still yields the types that did load. The slots that failed are
                // null and are dropped.
                types = ex.Types.Where(t => t != null).ToList();
            }

            types = types
                .Where(t => t != null)
                .Where(t => !t.IsAbstract)
                .Where(t => typeof(ITiming).IsAssignableFrom(t))
                .OrderBy(t => t.Namespace)
                .ThenBy(t => t.Name)
                .ToList();
            list.AddRange(types);
        }

        return list;
    }

    /// <summary>
    /// Picks the first listed type whose first public constructor takes exactly the settings
    /// object's runtime type as its first parameter, then builds it with that settings object. A
    /// settings subclass does not match a constructor declared for its base class.
    /// </summary>
    static ITiming Create(ITimingSettings timingSettings, List<Type> registeredTimingTypes)
    {
        var timingType = registeredTimingTypes
            .FirstOrDefault(t => t.GetConstructors()[0].GetParameters()[0].ParameterType ==
                                 timingSettings.GetType());
        var timing = (ITiming)Activator.CreateInstance(timingType, timingSettings);
        return timing;
    }
}
