using evdaro.Competition;
using evdaro.Settings;
using Xunit;

namespace Program.Tests.Misc;

public class AppSettings
{
    public string Name { get; set; } = "default";
    public Precision Precision { get; set; }
    public TimeSpan Interval { get; set; }
    public Time? Best { get; set; }
    public List<string> Hosts { get; set; } = [];
    public AppSettings? Next { get; set; }
}

public class SettingsTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    private static AppSettings Sample() => new()
    {
        Name = "finish", Precision = Precision.Hundredths, Interval = TimeSpan.FromSeconds(90),
        Best = Time.FromSeconds(61.25m), Hosts = ["a", "b"]
    };

    [Fact]
    public async Task JsonProviderSavesLoadsAndFallsBack()
    {
        var file = Path.Combine(_dir, "s.json");
        var provider = new JsonSettingsProvider<AppSettings>().New(file);
        provider.Value = Sample();
        SettingsSerializedEventArgs<AppSettings>? saved = null;
        provider.SettingsSerialized += (_, e) => saved = e;
        provider.Serialize();
        Assert.Null(provider.ExceptionOnSerializing);
        Assert.Equal(("default", "finish"), (saved!.OldSettings!.Name, saved.NewSettings!.Name));

        var loaded = new JsonSettingsProvider<AppSettings>().Load(file).Value!;
        Assert.Equal(("finish", Precision.Hundredths, TimeSpan.FromSeconds(90), 612500L, "a,b"),
            (loaded.Name, loaded.Precision, loaded.Interval, loaded.Best!.Value, string.Join(",", loaded.Hosts)));

        var missing = await new JsonSettingsProvider<AppSettings>().LoadAsync(Path.Combine(_dir, "none.json"));
        Assert.Equal(("default", null), (missing.Value!.Name, missing.ExceptionOnLoading));

        File.WriteAllText(file, "{ broken");
        var broken = new JsonSettingsProvider<AppSettings>().Load(file);
        Assert.Equal("default", broken.Value!.Name);
        Assert.NotNull(broken.ExceptionOnLoading);

        var fixedUp = await new JsonSettingsProvider<AppSettings>(preJsonFix: f => File.WriteAllText(f, "{\"Name\":\"fixed\"}")).LoadAsync(file);
        Assert.Equal(("fixed", null), (fixedUp.Value!.Name, fixedUp.ExceptionOnLoading));
    }

    [Fact]
    public async Task NewtonsoftProviderSavesLoadsAndFallsBack()
    {
        var file = Path.Combine(_dir, "n.json");
        var provider = await new NewtonsoftJsonSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal(("default", null), (provider.Value.Name, provider.ExceptionOnLoading));
        provider.Value.Name = "finish";
        provider.Value.Hosts.Add("a");
        await provider.SerializeAsync();
        Assert.Null(provider.ExceptionOnSerializing);

        var loaded = await new NewtonsoftJsonSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal(("finish", "a"), (loaded.Value.Name, loaded.Value.Hosts.Single()));

        // A value that can't be written (a reference loop) leaves the saved file as it was.
        loaded.Value.Name = "lost";
        loaded.Value.Next = loaded.Value;
        await loaded.SerializeAsync();
        Assert.NotNull(loaded.ExceptionOnSerializing);
        Assert.Equal("finish", (await new NewtonsoftJsonSettingsProvider<AppSettings>().LoadAsync(file)).Value.Name);

        File.WriteAllText(file, "{ broken");
        var broken = await new NewtonsoftJsonSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal("default", broken.Value.Name);
        Assert.NotNull(broken.ExceptionOnLoading);
    }

    [Fact]
    public async Task XmlProviderSavesLoadsAndFallsBack()
    {
        var file = Path.Combine(_dir, "s.xml");
        var provider = await new XmlSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal("default", provider.Value.Name);
        provider.Value = new AppSettings { Name = "finish", Precision = Precision.Tenths, Hosts = ["a"] };
        SettingsSerializedEventArgs<AppSettings>? saved = null;
        provider.SettingsSerialized += (_, e) => saved = e;
        provider.Serialize();
        Assert.Null(provider.ExceptionOnSerializing);
        Assert.Equal(("default", "finish"), (saved!.OldSettings!.Name, saved.NewSettings!.Name));

        var loaded = await new XmlSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal(("finish", Precision.Tenths, "a"), (loaded.Value.Name, loaded.Value.Precision, loaded.Value.Hosts.Single()));

        File.WriteAllText(file, "<broken");
        var broken = await new XmlSettingsProvider<AppSettings>().LoadAsync(file);
        Assert.Equal("default", broken.Value.Name);
        Assert.NotNull(broken.ExceptionOnLoading);
    }
}
