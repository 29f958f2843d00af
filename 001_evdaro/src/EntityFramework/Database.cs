/*
 * An Entity Framework Core context that stores its data in a SQLite file, whose name is given to
 * the constructor and read when the context configures itself. Every property of type Time is
 * mapped through TimeValueConverter by convention, so entity classes need no setup for each
 * property. SaveChanges and SaveChangesAsync each enter a lock held by the context instance before
 * passing the work to the base implementation. A PropertyChanged event is raised through the
 * protected OnPropertyChanged, which uses the caller's member name when none is given.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using evdaro.Competition;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace evdaro.EntityFramework;

#region StandardDatabaseContext
public class DatabaseContext : DbContext, INotifyPropertyChanged
{
    private readonly string _filename;

    System.Threading.Lock _thisLock = new();
    public DatabaseContext() { }
    public DatabaseContext(string filename) : this()
    {
        _filename = filename;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The parameterless constructor leaves _filename null, and in that case the data source
        // becomes an empty string rather than null.
        string connectionString = new SqliteConnectionStringBuilder { DataSource = _filename ?? "" }.ToString();
        optionsBuilder.UseSqlite(connectionString);
        base.OnConfiguring(optionsBuilder);
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        configurationBuilder.Properties<Time>().HaveConversion<TimeValueConverter>();
        base.ConfigureConventions(configurationBuilder);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
    }

    public virtual void Initialize()
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public override Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        using var scope = _thisLock.EnterScope();
        return base.SaveChangesAsync(cancellationToken);
    }

    public override int SaveChanges()
    {
        using var scope = _thisLock.EnterScope();
        return base.SaveChanges();
    }
}

public class DatabaseLoadedEventArgs : EventArgs
{
    public string Filename { get; set; }
    public DbContext Context { get; set; }
}
#endregion
