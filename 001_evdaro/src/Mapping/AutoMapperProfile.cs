using System.Reflection;
using AutoMapper;
using AutoMapper.Internal;

namespace evdaro.Mapping;

/// <summary>
/// Base class for AutoMapper profiles that automatically creates mappings for view models.
/// This profile scans the specified assemblies for types that implement IAutoMapperViewModel and creates a mapping for each of them whith the corresponding CreateMap method.
/// </summary>
public abstract class AutoMapperProfile : Profile
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AutoMapperProfile"/> class.
    /// </summary>
    /// <param name="assemblies">The assembly to scan for types implementing view models.</param>
    public AutoMapperProfile(params Assembly[] assemblies)
    {
        foreach (var assembly in assemblies)
        {
            // This selects every type implementing IAutoMapperViewModel, abstract ones included,
            // but not the interface itself. GetTypes throws ReflectionTypeLoadException if any
            // type fails to load.
            var types = assembly.GetTypes().Where(a => a != typeof(IAutoMapperViewModel) && a.GetInterfaces().Any(a => a == typeof(IAutoMapperViewModel)));
            foreach (var type in types)
            {
                // Each selected type must expose a static CreateMap that accepts this profile. An
                // assembly passed twice has its maps created twice.
                type.GetStaticMethod("CreateMap").Invoke(type, [this]);
            }
        }
    }
}
