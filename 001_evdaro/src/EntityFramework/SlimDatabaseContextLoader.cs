/*
 * Keeps one SlimDatabaseContext subclass open for a chosen file and raises change notifications
 * for it. Load closes any open context, records the filename and may create the context at once;
 * otherwise GetContext creates it on first use, applying pending migrations and calling Initialize
 * before returning it.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using evdaro.Logging;
using evdaro.Wpf;
using Microsoft.EntityFrameworkCore;

namespace evdaro.EntityFramework;

public class SlimDatabaseContextLoader<T> :NotifyPropertyChanged
    where T : SlimDatabaseContext
{
    private T _context;

    public T Context
    {
        get => _context;
        set
        {
            _context = value;
            OnPropertyChanged();
        }
    }
    public string Filename { get; set; }

    public event EventHandler<DatabaseLoadedEventArgs> DatabaseLoaded;

    public void Load(string filename, bool loadContext)
    {
        if (_context != null)
            CloseContext();

        Filename = filename;

        if (loadContext)
            GetContext();

        // Raised even when loadContext is false, in which case the event's Context is null.
        DatabaseLoaded?.Invoke(this, new () { Context = _context, Filename = filename });
    }

    public T GetContext()
    {
        if (_context != null)
            return _context;

        // T needs a constructor that accepts the filename as its only argument.
        _context = (T)Activator.CreateInstance(typeof(T), Filename);
        var pending = _context.Database.GetPendingMigrations();
        if (pending.Any())
        {
            Logging.Logging.Default?.Log($"Migrations needed: {string.Join(" + ", pending)}");
            _context.Database.Migrate();
        }
        else
            Logging.Logging.Default?.Log($"No Migrations needed");

        _context.Initialize();

        // Assigns the same instance through the property so that listeners receive
        // PropertyChanged.
        Context = _context;

        return _context;
    }

    public int SaveChanges() => _context == null ? 0 : _context.SaveChanges();

    public async Task<int> SaveChangesAsync() => _context == null ? 0 : await _context.SaveChangesAsync();

    public void CloseContext()
    {
        if (_context == null)
            return;

        // Pending changes are saved before disposal, so loading another file does not drop them.
        SaveChanges();
        _context.Dispose();

        Context = null;
    }
}
