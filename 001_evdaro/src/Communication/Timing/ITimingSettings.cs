/*
 * Collects every concrete ITimingSettings class from the given assemblies, defaulting to the
 * assembly containing this interface, so callers can list the available settings kinds.
 */
using System.Reflection;

namespace evdaro.Communication.Timing;

public interface ITimingSettings
{
    string DisplayName { get; }

    static List<Type> GetAllTimingSettingsTypes(params Assembly[] assemblies)
    {
        if (assemblies.Length == 0)
        {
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
                types = ex.Types.Where(t => t != null).ToList();
            }

            types = types
                .Where(t => t != null)
                .Where(t => !t.IsAbstract)
                .Where(t => typeof(ITimingSettings).IsAssignableFrom(t))
                .ToList();
            list.AddRange(types);
        }

        // Unlike GetAllTimingTypes, sorting happens after all assemblies are merged, so the order
        // is by namespace, then name, across assemblies.
        list = list
            .OrderBy(t => t.Namespace)
            .ThenBy(t => t.Name)
            .ToList();

        return list;
    }
}
