/*
 * Resolves a license by trying an ordered list of resolvers until one returns a non-null license,
 * and provides a key-based resolver that can be one entry in that list. The collection walks its
 * entries in insertion order: it awaits the entries that support async lookup and calls the others
 * directly. It records which entry succeeded and saves exceptions, so failures surface only when
 * no entry produced a license. The key-based provider first tries the value already stored in the
 * license source for the type, then a key fetched for the type's assembly, and writes the key that
 * worked back to the source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A mutable, ordered list of resolvers that is itself a resolver; the order of Add calls sets
/// lookup priority.
/// </summary>
class LicenseProviderCollection : IAsyncLicenseResolver, ILicenseResolverBase, ICollection<ILicenseResolverBase>, IEnumerable<ILicenseResolverBase>, System.Collections.IEnumerable
{
    readonly List<ILicenseResolverBase> MyContextList;
    /// <summary>
    /// Each lookup resets this and sets it to the winning entry, so it reflects only the most
    /// recent lookup on this instance.
    /// </summary>
    ILicenseResolverBase licensedProvider;
    public int Count
    {
        get
        {
            return MyContextList.Count;
        }
    }
    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }
    public ILicenseResolverBase LicensedProvider
    {
        get
        {
            return licensedProvider;
        }
    }

    public LicenseProviderCollection()
    {
        MyContextList = new List<ILicenseResolverBase>();
    }

    public void Add(ILicenseResolverBase a)
    {
        // Null entries are rejected, so the lookup loop never dereferences a null resolver.
        if (a == null)
        {
            throw new ArgumentNullException("item");
        }
        MyContextList.Add(a);
    }
    public bool Remove(ILicenseResolverBase a)
    {
        return MyContextList.Remove(a);
    }
    public void Clear()
    {
        MyContextList.Clear();
    }
    public bool Contains(ILicenseResolverBase a)
    {
        return MyContextList.Contains(a);
    }
    public void CopyTo(ILicenseResolverBase[] a, int b)
    {
        MyContextList.CopyTo(a, b);
    }
    public IEnumerator<ILicenseResolverBase> GetEnumerator()
    {
        return MyContextList.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    public Task<ILicense> GetLicenseAsync(ILicenseSource a, Type b, object c, CancellationToken d = default)
    {
        return GetLicenseCoreAsync(a, b, c, d);
    }
    public ILicense GetLicense(ILicenseSource a, Type b, object c)
    {
        // Runs the async core on a thread-pool thread and blocks for its result; it passes a
        // default token, so this path has no cancellation.
        return Task.Run(() => GetLicenseCoreAsync(a, b, c, default)).GetAwaiter().GetResult();
    }
    private async Task<ILicense> GetLicenseCoreAsync(ILicenseSource a, Type b, object c, CancellationToken d)
    {
        // Cleared first so that a lookup with no winner leaves LicensedProvider null instead of
        // the previous winner.
        licensedProvider = null;
        List<Exception> e = new List<Exception>();
        foreach (ILicenseResolverBase g in MyContextList)
        {
            if (d.IsCancellationRequested)
            {
                d.ThrowIfCancellationRequested();
            }
            try
            {
                ILicense f = null;
                // Entries that support async lookup are awaited with the caller's token; all other
                // entries go through the synchronous GetLicense.
                IAsyncLicenseResolver h = g as IAsyncLicenseResolver;
                if (h != null)
                {
                    f = await h.GetLicenseAsync(a, b, c, d);
                }
                else
                {
                    f = g.GetLicense(a, b, c);
                }
                // The first non-null license wins: later entries are not consulted, and exceptions
                // from earlier entries are dropped.
                if (f != null)
                {
                    licensedProvider = g;
                    return f;
                }
            }
            catch (Exception m)
            {
                // A failing entry does not stop the search. A cancellation thrown from inside an
                // entry is also caught here; only the check at the top of the loop ends the search
                // early.
                e.Add(m);
            }
        }
        // Example: [A throws, B returns null] rethrows A's exception itself; two throwing entries
        // give an AggregateException; an empty list, or all entries returning null, gives null.
        if (e.Count > 0)
        {
            if (e.Count == 1)
            {
                throw e[0];
            }
            throw new AggregateException(e);
        }
        return null;
    }
}
[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
class LicenseKeyFallbackProvider : LicenseProviderAdapter
{
    ILicenseResolver resolver;
    ISignatureVerifier services;
    public ILicenseResolver Resolver
    {
        get
        {
            return resolver;
        }
        set
        {
            resolver = value;
        }
    }
    public ISignatureVerifier Services
    {
        get
        {
            return services;
        }
        set
        {
            services = value;
        }
    }

    public LicenseKeyFallbackProvider()
    { }

    /// <summary>
    /// Order: the key stored in the source, then the key from ReadLicenseKey if the stored key is
    /// missing or yields no license. Only a key that produced a license is written back.
    /// </summary>
    public override ILicense GetLicense(ILicenseSource a, Type b, object c)
    {
        ILicense d = null;
        try
        {
            string e = a.GetValue(b);
            if (e != null)
            {
                d = CreateLicense(e, a, b, c);
            }
            if (d == null)
            {
                e = ReadLicenseKey(b, c);
                if (e != null)
                {
                    d = CreateLicense(e, a, b, c);
                }
            }
            if (d != null)
            {
                a.SetValue(b, e);
            }
        }
        catch (Exception f)
        {
            // LicenseException passes through unchanged; any other failure is wrapped with the
            // type and instance, so callers see one exception type.
            if (f is LicenseException)
            {
                throw;
            }
            throw new LicenseException(b, c, f.Message, f);
        }
        return d;
    }
    protected virtual ILicense CreateLicense(string a, ILicenseSource b, Type c, object d)
    {
        // A new LicenseResolver is built for each key and given this provider's Resolver and
        // Services before it processes the key.
        return CreateLicenseLite(a).Process(a, b, c, d);
    }
    /// <summary>
    /// Overridable hook; by default it asks a new LicenseRegistry for the key that belongs to the
    /// type's assembly.
    /// </summary>
    protected virtual string GetLicenseKeyFromApp(Type a, object b)
    {
        LicenseRegistry c = new LicenseRegistry();
        return c.GetLicenseKey(a.Assembly);
    }
    private string ReadLicenseKey(Type a, object b)
    {
        try
        {
            return GetLicenseKeyFromApp(a, b);
        }
        catch (Exception d)
        {
            // Any failure in the hook becomes a LicenseException, which GetLicense then rethrows
            // unchanged.
            throw new LicenseException("Unable to read .licx file while loading control", d);
        }
    }
    private LicenseResolver CreateLicenseLite(string a)
    {
        LicenseResolver b = LicenseResolver.Create(a);
        b.Resolver = Resolver;
        b.Settings = Services;
        return b;
    }
}
