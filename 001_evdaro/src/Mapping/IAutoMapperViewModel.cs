using AutoMapper;

namespace evdaro.Mapping;

/// <summary>
/// Each implementing view model registers its own map on the profile through a static abstract
/// member.
/// </summary>
public interface IAutoMapperViewModel
{
    static abstract void CreateMap(Profile profile);
}
