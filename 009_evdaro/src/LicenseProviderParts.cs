using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

/// <summary>
/// A .NET licence context seen as a licence source: saved keys per type, its services, and the
/// parent source (muh) for the rest.
/// </summary>
internal sealed class LicenseContextAdapter : ILicenseSource
{
    private readonly System.ComponentModel.LicenseContext context;

    public LicenseContextAdapter(System.ComponentModel.LicenseContext context)
    {
        this.context = context;
    }

    public ILicenseSource muh { get => Parent; set => Parent = value; }

    public string Message => Parent?.Message ?? string.Empty;

    public ILicenseSource Parent { get; set; }

    public CacheOptions Settings
    {
        get => Parent?.Settings;
        set
        {
            if (Parent != null)
            {
                Parent.Settings = value;
            }
        }
    }

    public string GetValue(Type type) => context.GetSavedLicenseKey(type, null) ?? Parent?.GetValue(type);

    public void SetValue(Type type, string value) => context.SetSavedLicenseKey(type, value);

    public object GetService(Type serviceType) => context.GetService(serviceType) ?? Parent?.GetService(serviceType);
}

/// <summary>
/// An ILicense handed out as a .NET License.
/// </summary>
internal sealed class LicenseWrapper : System.ComponentModel.License
{
    private ILicense license;

    public LicenseWrapper(ILicense license)
    {
        this.license = license;
    }

    public override string LicenseKey => license?.LicenseKey;

    public override void Dispose()
    {
        (license as IDisposable)?.Dispose();
        license = null;
    }
}

/// <summary>
/// The licence key a program carries: the text of its embedded licence resource (a resource whose
/// name ends with ".licenses" or ".license"), or null when it has none.
/// </summary>
internal sealed class LicenseRegistry
{
    public string GetLicenseKey(Assembly assembly)
    {
        string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase) || n.EndsWith(".license", StringComparison.OrdinalIgnoreCase));
        if (name == null)
        {
            return null;
        }
        using Stream stream = assembly.GetManifestResourceStream(name);
        using StreamReader reader = new StreamReader(stream, Encoding.UTF8);
        return reader.ReadToEnd();
    }
}

/// <summary>
/// Makes identifiers: the prefix followed by random characters (RandomSource), up to the given length.
/// </summary>
internal static class TokenGenerator
{
    public static string Generate(string prefix, int length) =>
        length > prefix.Length ? prefix + new RandomSource().NextString(length - prefix.Length) : prefix;
}

/// <summary>
/// Splits a key into groups of the given size joined by '-': "ABCDEFGH" with 4 gives "ABCD-EFGH".
/// </summary>
internal static class HexGrouping
{
    public static string Group(string text, int size) => LicenseKeys.InsertSeparators(text, size);
}
