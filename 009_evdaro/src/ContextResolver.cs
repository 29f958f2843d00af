using System;

/// <summary>
/// Resolves a licence given as XML text (LicenseFile2's form) through RouteResolver, with this
/// resolver's lookups, key and the caller's licence source.
/// </summary>
internal class ContextResolver : LicenseResolver
{
    public override ILicense Process(string key, ILicenseSource source, Type type, object component)
    {
        RouteResolver resolver = new RouteResolver { Parent = Resolver, Result = Settings, Conventions = source };
        return resolver.Resolve(key, type, component);
    }
}

/// <summary>
/// Resolves a licence in the extended (binary, License3) form, marked in its text, through
/// ComponentResolver.
/// </summary>
internal class ExtendedContextResolver : LicenseResolver
{
    public override ILicense Process(string key, ILicenseSource source, Type type, object component)
    {
        ComponentResolver resolver = new ComponentResolver { Fallback = Resolver, Current = Settings, Policy = source };
        return resolver.Resolve(key, type, component);
    }
}
