/*
 * Finds every concrete display and display-settings type by reflection, and builds a display from
 * a settings object. The Display static constructor caches the concrete Display subclasses of the
 * running assembly once. Create then picks the one whose first constructor takes the settings
 * object's exact runtime type, so each settings class is tied to its display by that constructor
 * signature. The two interface helpers scan the given assemblies, or the running one when none are
 * given, for concrete implementers; they list types and create none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using evdaro.Competition;

namespace evdaro.Communication.Display
{
    public abstract class Display : Communication, IDisplay, IDisplayParser
    {
        /// <summary>
        /// Filled once by the static constructor and sorted by namespace, then name. That order
        /// decides which display Create picks when two constructors take the same settings type.
        /// </summary>
        private static List<System.Type> _displayTypes;
        private readonly DisplaySettings _settings;

        public DisplaySettings Settings => _settings;
        public abstract string GetString(string line);

        public abstract string GetString(int? rank, int? bib, Time time,
            Precision precision);

        public abstract void SendWhenNeeded(string line);

        public abstract string GetSpeedString(float? speed, int decimals, string decimalSeparator);

        public abstract Precision RunningTimePrecision { get; }

        static Display()
        {
            var displayType = typeof(Display);
            try
            {
                _displayTypes = Assembly.GetExecutingAssembly()
                    .GetTypes()
                    .ToList();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the exception still carries the ones that did,
                // with null in place of each failed one. Those nulls are dropped so the scan can
                // go on.
                _displayTypes = e.Types.Where(t => t != null)
                    .ToList();
            }

            // Keeps only types that can be instantiated and derive from Display, directly or
            // further down the hierarchy.
            _displayTypes = _displayTypes
                .Where(p => !p.IsAbstract && displayType.IsAssignableFrom(p))
                .OrderBy(o => o.Namespace)
                .ThenBy(o => o.Name).ToList();
        }

        public static Display Create(IDisplaySettings displaySettings)
        {
            // The match is on the exact runtime type, not a base type, so a settings subclass
            // needs its own display whose first constructor parameter is that subclass. If no type
            // matches, FirstOrDefault yields null and Activator.CreateInstance throws.
            var display = (Display) System.Activator.CreateInstance(_displayTypes
                .FirstOrDefault(type => type.GetConstructors()[0].GetParameters()[0].ParameterType ==
                                        displaySettings.GetType()), displaySettings)!;
            return display;
        }

        /// <summary>
        /// The settings are kept here as well as passed to the base class, so Settings can return
        /// them typed as DisplaySettings.
        /// </summary>
        public Display(DisplaySettings settings,
            ISynchronizeInvoke dispatcher = null) : base(settings, dispatcher)
        {
            _settings = settings;
        }
    }

    public interface IDisplaySettings
    {
        string DisplayName { get; }

        /// <summary>
        /// Unlike GetAllDisplayTypes, this sorts once over all assemblies together, so types from
        /// several assemblies are interleaved by namespace and name.
        /// </summary>
        public static List<System.Type> GetAllDisplaySettingsTypes(params Assembly[] assemblies)
        {
            if (assemblies.Length == 0)
            {
                // With no arguments, only the running assembly is searched.
                assemblies = new[] {Assembly.GetExecutingAssembly()};
            }

            var types = new List<Type>();
            foreach (var assembly in assemblies)
            {
                List<Type> assemblyTypes;
                try
                {
                    assemblyTypes = assembly
                        .GetTypes()
                        .ToList();
                }
                catch (ReflectionTypeLoadException e)
                {
                    assemblyTypes = e.Types.Where(t => t != null)
                        .ToList();
                }

                var displaySettingsTypes =
                    assemblyTypes.Where(p => !p.IsAbstract && typeof(IDisplaySettings).IsAssignableFrom(p));
                types.AddRange(displaySettingsTypes);
            }

            types = types
                .OrderBy(o => o.Namespace)
                .ThenBy(o => o.Name).ToList();
            return types;
        }
    }

    public interface IDisplay
    {
        Precision RunningTimePrecision { get; }

        void SendWhenNeeded(string line);

        public static List<System.Type> GetAllDisplayTypes(params Assembly[] assemblies)
        {
            if (assemblies.Length == 0)
            {
                assemblies = new[] {Assembly.GetExecutingAssembly()};
            }

            var types = new List<Type>();
            foreach (var assembly in assemblies)
            {
                List<Type> assemblyTypes;
                try
                {
                    assemblyTypes = assembly
                        .GetTypes()
                        .ToList();
                }
                catch (ReflectionTypeLoadException e)
                {
                    assemblyTypes = e.Types.Where(t => t != null)
                        .ToList();
                }

                // Sorting happens per assembly before appending. The result is therefore grouped
                // in the order the assemblies were passed, and each group is sorted by namespace,
                // then name.
                var displayTypes = assemblyTypes
                    .Where(p => !p.IsAbstract && typeof(IDisplay).IsAssignableFrom(p))
                    .OrderBy(o => o.Namespace)
                    .ThenBy(o => o.Name).ToList();
                types.AddRange(displayTypes);
            }

            return types;
        }
    }
}
