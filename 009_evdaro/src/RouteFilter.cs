/*
 * Narrows a sequence of licenses to those whose feature entries match a given type's
 * assembly-qualified name. Filter hands the input back unchanged when no type is given. Otherwise
 * it wraps the input in a lazy enumerable that parses the type name once into host, password and
 * user-name parts. It then checks each license's features against those parts while the sequence
 * is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class RouteFilter : IEnumerable<ILicense>
{
    /// <summary>
    /// Kept as a non-generic sequence; the typed foreach in GetEnumerator casts each element to
    /// ILicense, so an element of another type throws at enumeration time.
    /// </summary>
    private IEnumerable source;

    /// <summary>
    /// Parsed once in the constructor and reused for every license and feature.
    /// </summary>
    private ConnectionSettings3 filter;

    public static IEnumerable<ILicense> Filter(IEnumerable<ILicense> licenses, Type type)
    {
        // A null type means no filtering, and the caller gets the very same sequence object back.
        if (type == null)
        {
            return licenses;
        }
        return new RouteFilter(licenses, type);
    }

    /// <summary>
    /// Only reached through Filter, so type is non-null here and its AssemblyQualifiedName can be
    /// read directly.
    /// </summary>
    private RouteFilter(IEnumerable licenses, Type type)
    {
        if (licenses == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(85932), 60704));
        }
        this.source = licenses;
        this.filter = ConnectionEntry.Parse(type.AssemblyQualifiedName).Settings;
    }

    public IEnumerator<ILicense> GetEnumerator()
    {
        foreach (ILicense license in this.source)
        {
            // A license with null or empty Features is yielded unconditionally; only licenses that
            // declare features have to match.
            if (license.Features != null && license.Features.Count != 0 && !this.Matches(license))
            {
                continue;
            }
            yield return license;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Returns true as soon as any single feature passes the host, password and user-name checks,
    /// and false when none does.
    /// </summary>
    private bool Matches(ILicense license)
    {
        if (license == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(85834), 63629));
        }
        foreach (string feature in license.Features)
        {
            ConnectionSettings3 settings = ConnectionSettings3.Parse(feature);
            // Hosts compare case-insensitively; on a mismatch, a feature host containing a
            // wildcard can still match by pattern, otherwise the feature is skipped.
            if (!string.Equals(this.filter.Host, settings.Host, StringComparison.OrdinalIgnoreCase))
            {
                if (!WildcardRegex.ContainsWildcard(settings.Host))
                {
                    continue;
                }
                if (!new WildcardRegex(settings.Host).IsMatch(this.filter.Host))
                {
                    continue;
                }
            }
            // A password is checked only when the feature specifies one; the filter must then have
            // one that is equal ignoring case.
            if (settings.Password != null)
            {
                if (this.filter.Password == null)
                {
                    continue;
                }
                if (!settings.Password.Equals(this.filter.Password, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
            }
            if (settings.UserName != null)
            {
                if (this.filter.UserName == null)
                {
                    continue;
                }
                VersionPattern pattern;
                // An unparseable pattern rejects this feature instead of throwing, and the loop
                // moves on to the next one.
                if (!VersionPattern.TryParse(settings.UserName, out pattern))
                {
                    continue;
                }
                if (!pattern.Matches(this.filter.UserName))
                {
                    continue;
                }
            }
            return true;
        }
        return false;
    }
}
