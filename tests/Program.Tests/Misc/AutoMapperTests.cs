using AutoMapper;
using evdaro.Competition;
using evdaro.Mapping;
using Xunit;

namespace Program.Tests.Misc;

public class Runner
{
    public string Name { get; set; } = "";
    public int Bib { get; set; }
    public Time Runtime { get; set; } = new();
}

public class RunnerViewModel : IAutoMapperViewModel
{
    public string Name { get; set; } = "";
    public int Bib { get; set; }
    /// <summary>
    /// Filled from Runtime.Value through AutoMapper's flattening by name (Runtime + Value).
    /// </summary>
    public long RuntimeValue { get; set; }

    public static void CreateMap(Profile profile) => profile.CreateMap<Runner, RunnerViewModel>().ReverseMap();
}

/// <summary>
/// Built over this test assembly; the test expects it to pick up RunnerViewModel's CreateMap.
/// </summary>
public class ViewModelProfile() : AutoMapperProfile(typeof(ViewModelProfile).Assembly);

public class AutoMapperTests
{
    [Fact]
    public void ProfileMapsEveryViewModelOfTheAssembly()
    {
        var configuration = new MapperConfiguration(c => c.AddProfile<ViewModelProfile>());
        // Fails if any destination member is left unmapped.
        configuration.AssertConfigurationIsValid();
        var mapper = configuration.CreateMapper();

        var vm = mapper.Map<RunnerViewModel>(new Runner { Name = "Ann", Bib = 7, Runtime = Time.FromSeconds(61.25m) });
        // 61.25 s gives 612500, since Time counts in ten-thousandths of a second.
        Assert.Equal(("Ann", 7, 612500L), (vm.Name, vm.Bib, vm.RuntimeValue));
        vm.Bib = 8;
        // ReverseMap carries Bib back to a Runner.
        Assert.Equal(8, mapper.Map<Runner>(vm).Bib);
    }
}
