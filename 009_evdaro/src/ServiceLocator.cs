using System;
using System.Collections.Concurrent;

/// <summary>
/// The licensing services of this process: the default licence source and the services the host
/// hands in (none here, so GetService finds none and the checks that need one are skipped).
/// </summary>
internal sealed class ServiceLocator
{
    public static ServiceLocator Instance { get; } = new ServiceLocator();

    public ILicenseSource LicenseSource { get; } = new DefaultLicenseSource();

    // The resolvers read the default source under this name.
    public ILicenseSource mtw => LicenseSource;

    public object GetService(Type serviceType) => null;

    public object Resolve(Type serviceType) => GetService(serviceType);
}

/// <summary>
/// The licence source used when a caller gives none: default options, values kept per type, and
/// the services of the ServiceLocator.
/// </summary>
internal sealed class DefaultLicenseSource : ILicenseSource
{
    private readonly ConcurrentDictionary<Type, string> values = new ConcurrentDictionary<Type, string>();

    public string Message => string.Empty;

    public ILicenseSource Parent { get; set; }

    public CacheOptions Settings { get; set; } = new CacheOptions();

    public string GetValue(Type type) => values.TryGetValue(type, out string value) ? value : Parent?.GetValue(type);

    public void SetValue(Type type, string value) => values[type] = value;

    public object GetService(Type serviceType) => ServiceLocator.Instance.GetService(serviceType);
}

/// <summary>
/// Packages that a licence names by key only, found for a calling type. No package is published
/// by key in this program, so none is found.
/// </summary>
internal static class ServiceCache
{
    public static PackageBase Resolve(string key, ILicenseSource source, Type type, object instance) => null;
}
