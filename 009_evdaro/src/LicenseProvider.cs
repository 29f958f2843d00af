/*
 * Provides two license resolvers that share one lookup pattern. Each first uses the value stored
 * in the license source for the type, otherwise fetches a fresh value. It builds a license from
 * that value through a LicenseResolver set up with the provider's Resolver and Services, and
 * stores the value that worked back in the source. LicenseKeyProvider fetches a key from a
 * LicenseRegistry for the type's assembly. LicenseFileProvider instead reads the full text of a
 * license file, retrying I/O failures; it looks for the file in an embedded resource, a configured
 * path, a path named by an environment variable, then a list of directories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Threading;

/// <summary>
/// Same lookup as LicenseKeyFallbackProvider, but it implements the resolver interface itself and
/// exposes a virtual GetLicense that subclasses can override.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
class LicenseKeyProvider : ILicenseResolverBase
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

    public LicenseKeyProvider()
    { }

    /// <summary>
    /// Example: no stored value, and the registry returns key K that produces a license;
    /// SetValue(type, K) stores it, so the next call succeeds on the first branch.
    /// </summary>
    public virtual ILicense GetLicense(ILicenseSource a, Type b, object c)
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
            // Non-license errors are wrapped with the type and instance; LicenseException is
            // rethrown as is.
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
        return CreateLicenseLite(a).Process(a, b, c, d);
    }
    /// <summary>
    /// Overridable key source; the default reads the key registered for the type's assembly.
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
class LicenseFileProvider : LicenseProviderAdapter
{
    ILicenseResolver resolver;
    /// <summary>
    /// These location settings are static, so setting them affects every LicenseFileProvider in the
    /// process.
    /// </summary>
    static string[] searchPaths;
    static string licenseFile;
    static string licenseFileVariable;
    ISignatureVerifier services;
    public static string[] SearchPaths
    {
        get
        {
            return searchPaths;
        }
        set
        {
            searchPaths = value;
        }
    }
    public static string LicenseFile
    {
        get
        {
            return licenseFile;
        }
        set
        {
            licenseFile = value;
        }
    }
    public static string LicenseFileEnvironmentVariable
    {
        get
        {
            return licenseFileVariable;
        }
        set
        {
            licenseFileVariable = value;
        }
    }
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

    public LicenseFileProvider()
    { }
    /// <summary>
    /// This constructor requires a resolver; the parameterless one leaves Resolver null until it is
    /// assigned.
    /// </summary>
    public LicenseFileProvider(ILicenseResolver a)
    {
        if (a == null)
        {
            throw new ArgumentNullException("serviceProvider");
        }
        resolver = a;
    }

    /// <summary>
    /// Same order as the key providers, but the fallback value is the whole file text. That text is
    /// what gets stored in the source, so later calls pass the text, not a path, to CreateLicense.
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
                e = GetCurrentAssemblyPath(a, b);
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
        LicenseResolver e = LicenseResolver.Create(a);
        e.Resolver = Resolver;
        e.Settings = Services;
        return e.Process(a, b, c, d);
    }

    /// <summary>
    /// Tries up to c times (default 5) and sleeps d ms (default 200) between attempts but not after
    /// the last. Only IOException is retried, and that includes the FileNotFoundException raised by
    /// GetStream. Example: five failures cost four 200 ms sleeps, then an AggregateException
    /// holding all five, which GetLicense wraps in a LicenseException.
    /// </summary>
    private string GetCurrentAssemblyPath(ILicenseSource a, Type b, int c = 5, int d = 200)
    {
        List<Exception> e = new List<Exception>();
        for (int f = 0; f < c; f++)
        {
            try
            {
                using (Stream g = GetStream(a, b))
                {
                    return new StreamReader(g).ReadToEnd();
                }
            }
            catch (IOException i)
            {
                e.Add(i);
                if (f < c - 1)
                {
                    Thread.Sleep(d);
                }
            }
        }
        throw new AggregateException($"Unable to read validation file after ({c}) retries", e);
    }
    private Stream GetStream(ILicenseSource a, Type b)
    {
        // The first source is a resource embedded in the type's own assembly, named by the type's
        // full name plus .licx; when found, it is returned without any file search.
        Stream c = b.Assembly.GetManifestResourceStream(b.FullName + ".licx");
        if (c != null)
        {
            return c;
        }
        // Next comes the static LicenseFile path, then the file whose path is held in the
        // environment variable named by LicenseFileEnvironmentVariable.
        string d = LicenseFile;
        if (FileExists(d))
        {
            return new FileStream(d, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        string e = LicenseFileEnvironmentVariable;
        if (e != null)
        {
            if (!string.IsNullOrEmpty(e))
            {
                string f = Environment.GetEnvironmentVariable(e);
                if (FileExists(f))
                {
                    return new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
            }
        }
        // Candidate directories in search order: SearchPaths, then the assembly's directory
        // reported by a design-time ITypeResolutionService when the source offers one, then the
        // directory of the type's module.
        List<string> g = new List<string>();
        if (SearchPaths != null)
        {
            g.AddRange(SearchPaths);
        }
        if (a != null)
        {
            ITypeResolutionService h = (ITypeResolutionService)a.GetService(typeof(ITypeResolutionService));
            if (h != null)
            {
                string i = h.GetPathOfAssembly(b.Assembly.GetName());
                if (i != null)
                {
                    if (i.Length > 0)
                    {
                        g.Add(Path.GetDirectoryName(i));
                    }
                }
            }
        }
        string j = b.Module.FullyQualifiedName;
        if (j != null)
        {
            string k = Path.GetDirectoryName(j);
            if (k != null)
            {
                if (k.Length > 0)
                {
                    g.Add(k);
                }
            }
        }
        Exception l = null;
        // Candidate file names come from the assembly's simple name, combined with each directory.
        string m = b.Assembly.GetName().Name;
        foreach (string n in g)
        {
            try
            {
                string o = Path.Combine(n, m);
                bool p = false;
                for (int q = 0; q <= 1; q++)
                {
                    if (q == 0)
                    {
                        o += ".licx";
                    }
                    else
                    {
                        o += ".lic";
                    }
                    if (FileExists(o))
                    {
                        p = true;
                        break;
                    }
                }
                // The first directory with an existing candidate wins; its file is opened and the
                // search stops.
                if (p)
                {
                    c = new FileStream(o, FileMode.Open, FileAccess.Read, FileShare.Read);
                    break;
                }
            }
            catch (Exception r)
            {
                // An error in one directory does not stop the search; only the last error is kept,
                // and it becomes the inner exception below.
                l = r;
            }
        }
        // The variable c can only be null here, because a non-null resource stream was returned
        // earlier.
        if (c == null)
        {
            throw new FileNotFoundException("Can not find Screens validation file", l);
        }
        return c;
    }
    private bool FileExists(string a)
    {
        // A null or empty path counts as missing, so unset settings and environment variables are
        // skipped.
        if (string.IsNullOrEmpty(a))
        {
            return false;
        }
        if (!File.Exists(a))
        {
            return false;
        }
        return true;
    }
}
