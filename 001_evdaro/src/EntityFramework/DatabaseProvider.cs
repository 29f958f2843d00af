using System;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using evdaro.Wpf;
using Microsoft.EntityFrameworkCore;
using SQLitePCL;

namespace evdaro.EntityFramework;

/// <summary>
/// Loads a SQLite database context, applies pending migrations and keeps it as the current value.
/// </summary>
public class DatabaseProvider<T> : NotifyPropertyChanged
    where T : DatabaseContext
{
    private string filename;
    private T context;

    public string Filename
    {
        get => filename; 
                            private set
        {
            filename = value;
            OnPropertyChanged(nameof(Filename));
        }
    }

    /// <summary>
    /// The EF Context for the selected Competition Database
    /// </summary>
    public T Value
    {
        get => context;
        set
        {
            context = value;
            OnPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    /// Event after a Database has successfully been loaded
    /// </summary>
    public event EventHandler<DatabaseLoadedEventArgs> Loaded;

    /// <summary>
    /// Load a Database for the given T environment
    /// </summary>
    public async Task<DatabaseProvider<T>> LoadAsync(string filename)
    {
        // An open context is saved and disposed before the new one is created, so only one context
        // is held at a time.
        if (Value != null)
            await CloseContextAsync();

        Filename = filename;
        // T needs a public constructor that takes the filename as its only argument, or
        // CreateInstance throws here.
        var ret = (T)Activator.CreateInstance(typeof(T), filename);

        // The SQLite native provider is set up before the first database access, which happens in
        // MigrateAsync.
        Batteries.Init();
        // Migrations run before any set is loaded, so every query sees the current schema.
        await ret.Database.MigrateAsync();

        // Rows are loaded before Initialize, so Initialize works on data already tracked.
        LoadAll(ret);

        ret.Initialize();

        Value = ret;

        // Value is assigned first because SaveChangesAsync does nothing while Value is null. This
        // save persists whatever Initialize changed.
        await SaveChangesAsync();

        // Raised only after every step above succeeded. An exception in any step means no event.
        Loaded?.Invoke(this, new() { Filename = filename, Context = ret });

        return this;
    }

    public async Task<DatabaseProvider<T>> LoadAsync<U>(string filename) where U: T
    {
        if (Value != null)
            await CloseContextAsync();

        Filename = filename;
        // U needs the same constructor taking the filename.
        var ret = (U)Activator.CreateInstance(typeof(U), filename);

        Batteries.Init();
        await ret.Database.MigrateAsync();

        LoadAll(ret);

        ret.Initialize();

        Value = (T)(object)ret;

        await SaveChangesAsync();

        Loaded?.Invoke(this, new() { Filename = filename, Context = ret });

        return this;
    }

    private void LoadAll(DatabaseContext ret)
    {
        // setup all DBSets to be lazyloaded
        var allSets = ret.GetType().GetProperties();
        // Every public property is read. Only values whose type implements IQueryable<> are loaded
        // into the change tracker.
        foreach (var property in allSets)
        {
            var types = property.PropertyType;
            var set = property.GetValue(ret);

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

    /// <summary>
    /// Wrapper for <see cref="DbContext.SaveChanges()"/>
    /// </summary>
    public int SaveChanges() => Value == null ? 0 : Value.SaveChanges();

    /// <summary>
    /// Wrapper for <see cref="DbContext.SaveChangesAsync()"/>
    /// </summary>
    public async Task<int> SaveChangesAsync() =>
        Value == null ? 0 : await Value.SaveChangesAsync();

    /// <summary>
    /// Closes the current loaded Competition Database
    /// </summary>
    private async Task CloseContextAsync()
    {
        if (Value == null)
            return;

        await SaveChangesAsync();
        await Value.DisposeAsync();

        // Cleared after disposing, so later SaveChanges calls return 0 instead of using the
        // disposed context.
        Value = default(T);
    }
}
