/*
 * Configures an EF Core context for a SQLite file, with optional lazy-loading proxies and a value
 * conversion for Competition.Time properties. It also gives subclasses a hook that runs after
 * migration, plus a helper that queries every entity set's rows into the context.
 */
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;

namespace evdaro.EntityFramework;

public class SlimDatabaseContext : DbContext
{
    /// <summary>
    /// Static, so every instance shares one filename: each connects to the path most recently
    /// passed to the two-argument constructor, and the parameterless constructor leaves that path
    /// unchanged.
    /// </summary>
    private static string _filename;
    private bool _useLazyLoadingProxies;

    /// <summary>
    /// Leaves lazy-loading proxies off, because the field keeps its default of false.
    /// </summary>
    public SlimDatabaseContext()
    {
    }

    public SlimDatabaseContext(string filename, bool useLazyLoadingProxies = true)
    {
        _filename = filename;
        _useLazyLoadingProxies = useLazyLoadingProxies;
    }

    /// <inheritdoc />
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // register conversion for Time values
        configurationBuilder.Properties<Competition.Time>().HaveConversion<TimeValueConverter>();
        base.ConfigureConventions(configurationBuilder);
    }

    /// <inheritdoc />
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // ReSharper disable once StringLiteralTypo
        optionsBuilder.UseSqlite($"Data Source=\"{_filename}\";Pooling=false;");

        // Proxies are added only when the flag is set, so instances built by the parameterless
        // constructor use plain entities.
        if (_useLazyLoadingProxies)
            optionsBuilder.UseLazyLoadingProxies();

        base.OnConfiguring(optionsBuilder);
    }

    /// <inheritdoc />
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
    }


    /// <summary>
    /// Hook that SlimDatabaseContextLoader calls after migrations. It is empty here so that
    /// subclasses can override it.
    /// </summary>
    public virtual void Initialize()
    {
    }

    /// <summary>
    /// Reads each public property and checks whether its type implements IQueryable&lt;&gt;. If so,
    /// the value is cast to IQueryable&lt;object&gt;, which works for sets of reference-type
    /// entities through covariance, and then loaded. For other values the cast gives null, and the
    /// property is skipped.
    /// </summary>
    protected void LoadSets()
    {
        // setup all DBSets to be lazyloaded
        var allSets = GetType().GetProperties();

        foreach (var property in allSets)
        {
            var types = property.PropertyType;
            var set = property.GetValue(this);

            var interfaces = types.GetInterfaces();
            foreach (var iface in interfaces)
            {
                // DBSet==IQueryable
                if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IQueryable<>))
                {
                    (set as IQueryable<object>)?.Load();
                }
            }
        }
    }
}
