using evdaro.Competition;
using evdaro.EntityFramework;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace Program.Tests.Misc;

public class Race
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public virtual List<Lap> Laps { get; set; } = [];
}

public class Lap
{
    public int Id { get; set; }
    public int RaceId { get; set; }
    public Time Runtime { get; set; } = new();
}

/// <summary>
/// Migrating needs this context's own model, so each context is bound to its own copy of the
/// CreateRaces migration.
/// </summary>
public class RaceContext(string filename) : DatabaseContext(filename)
{
    public DbSet<Race> Races { get; set; }
    public DbSet<Lap> Laps { get; set; }
    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        base.OnConfiguring(options);
        // The migration is written by hand with no model snapshot, so EF Core would report pending
        // model changes. EF Core treats that warning as an error when migrating, so migrating
        // would fail without this line.
        options.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));
    }
}

public class SlimRaceContext(string filename) : SlimDatabaseContext(filename)
{
    public DbSet<Race> Races { get; set; }
    public DbSet<Lap> Laps { get; set; }
    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        base.OnConfiguring(options);
        options.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));
    }
}

/// <summary>
/// Both contexts share one schema. The two subclasses below bind it under the same id to each
/// context, because a migration is found through its DbContext attribute.
/// </summary>
public abstract class CreateRaces : Migration
{
    protected override void Up(MigrationBuilder b)
    {
        b.CreateTable("Races", c => new { Id = c.Column<int>().Annotation("Sqlite:Autoincrement", true), Name = c.Column<string>() },
            constraints: t => t.PrimaryKey("PK_Races", x => x.Id));
        // Time is stored as its raw long Value, at 10000 per second. For example, 61.25 s is
        // stored as 612500.
        b.CreateTable("Laps", c => new { Id = c.Column<int>().Annotation("Sqlite:Autoincrement", true), RaceId = c.Column<int>(), Runtime = c.Column<long>() },
            constraints: t =>
            {
                t.PrimaryKey("PK_Laps", x => x.Id);
                t.ForeignKey("FK_Laps_Races_RaceId", x => x.RaceId, "Races", "Id");
            });
    }
}

[DbContext(typeof(RaceContext)), Migration("20260101000000_CreateRaces")]
public class CreateRacesFull : CreateRaces;

[DbContext(typeof(SlimRaceContext)), Migration("20260101000000_CreateRaces")]
public class CreateRacesSlim : CreateRaces;

public class DatabaseTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    public void Dispose()
    {
        // Pooled connections keep the database file open, and the directory could not be deleted
        // while they do.
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private static long StoredRuntime(string file)
    {
        // With pooling off, this check leaves no connection holding the file.
        using var connection = new SqliteConnection($"Data Source={file};Pooling=false");
        connection.Open();
        using var command = new SqliteCommand("SELECT Runtime FROM Laps", connection);
        return (long)command.ExecuteScalar()!;
    }

    [Fact]
    public async Task DatabaseProviderMigratesStoresAndReloadsTimes()
    {
        var file = Path.Combine(_dir, "race.db");
        var provider = new DatabaseProvider<RaceContext>();
        DatabaseLoadedEventArgs? loaded = null;
        provider.Loaded += (_, e) => loaded = e;
        await provider.LoadAsync(file);
        Assert.Same(provider.Value, loaded!.Context);
        provider.Value.Races.Add(new Race { Name = "Sprint", Laps = [new Lap { Runtime = Time.FromSeconds(61.25m) }] });
        // The count is two rows: the race and its one lap.
        Assert.Equal(2, await provider.SaveChangesAsync());

        // Loading again reads the lap back from the file, not from the first context's cache.
        await provider.LoadAsync(file);
        Assert.Equal(612500, provider.Value.Laps.Local.Single().Runtime.Value);
        Assert.Equal(612500, StoredRuntime(file));
        await provider.Value.DisposeAsync();
    }

    [Fact]
    public void SlimLoaderMigratesAndLoadsLazily()
    {
        var file = Path.Combine(_dir, "slim.db");
        var loader = new SlimDatabaseContextLoader<SlimRaceContext>();
        loader.Load(file, loadContext: true);
        loader.Context.Races.Add(new Race { Name = "Sprint", Laps = [new Lap { Runtime = Time.FromSeconds(9.58m) }] });
        // Nothing calls SaveChanges, so CloseContext has to write the pending rows for the next
        // assert to find 95800.
        loader.CloseContext();
        Assert.Null(loader.Context);
        Assert.Equal(95800, StoredRuntime(file));

        // With loadContext false, no context exists until GetContext is called.
        loader.Load(file, loadContext: false);
        var race = loader.GetContext().Races.Single();
        // Laps is never included; the virtual navigation is filled when it is first read.
        Assert.Equal(95800, race.Laps.Single().Runtime.Value);
        loader.CloseContext();
    }
}
