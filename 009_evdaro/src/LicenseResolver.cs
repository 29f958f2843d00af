/*
 * Checks a licence candidate against its expiry, its type tags and its package extensions,
 * producing a LicenseOutcome. It also offers helpers to choose a concrete resolver, build an
 * aggregate exception and load an assembly's RSA public key. SafeExecute runs the checks so that
 * any exception becomes a code-0 outcome, then stamps the candidate's product name on the result.
 * The checks run in a fixed order, expiry then tags then each extension, and the first failure is
 * returned. Instances expose a Resolver and Settings for callers to set, and Process is left to
 * subclasses.
 */
using System;
using System.Collections.Generic;

internal abstract class LicenseResolver
{
    private ILicenseResolver m_Resolver;
    private ISignatureVerifier m_Settings;

    public abstract ILicense Process(string key, ILicenseSource source, Type type, Object component);

    #region Internal methods

    /// <summary>
    /// A null hex throws. Text containing the marker gets an ExtendedContextResolver; any other
    /// text gets a ContextResolver.
    /// </summary>
    public static LicenseResolver Create(String hex)
    {
        if (hex == null)
            throw new ArgumentNullException("v!<8ka5#ki0^,#N.*ld<%$%kd!>8#kb#7o*g 9>M5*)");
        if (LicenseResolver.HasSchemeMarker(hex))
            return new ExtendedContextResolver();
        return new ContextResolver();
    }

    public ILicenseResolver Resolver { get => m_Resolver; set => m_Resolver = value; }

    public ISignatureVerifier Settings { get => m_Settings; set => m_Settings = value; }

    /// <summary>
    /// Null or empty text never carries the marker; Contains compares ordinally and is
    /// case-sensitive.
    /// </summary>
    public static bool HasSchemeMarker(string text)
    {
        if (String.IsNullOrEmpty(text))
            return false;
        return text.Contains("1.p#o\bkg");
    }

    public static LicenseOutcome SafeExecute(ILicense candidate,
        ILicenseSource license, Type t, Object component)
    {
        LicenseOutcome ex = null;
        try
        {
            ex = CreateExInternal(candidate, license, t, component);
        }
        catch (Exception e)
        {
            ex = LicenseOutcome.FromError(e);
        }
        finally
        {
            // The finally block runs on both paths, so the outcome carries the product name
            // whether the checks returned or threw.
            ex.SourceName = candidate.Product;
        }
        return ex;
    }

    private static LicenseOutcome CreateExInternal(ILicense candidate,
        ILicenseSource license, Type t, Object component)
    {
        // A null product becomes empty and serves as the UsageTracker key.
        String uid = candidate.Product ?? String.Empty;
        DateTime? exDate = candidate.ExpiryDate;
        if (exDate != null)
        {
            // When the settings flag is on and the info provider reports an expiration, Code13 is
            // returned before the usage check.
            if (license.Settings != null && license.Settings.m_LcOnlyCert)
            {
                InfoProviderBase lc = (InfoProviderBase)license.GetService(typeof(InfoProviderBase));
                if (lc != null)
                {
                    if (lc.m_HasExpiration)
                        return StatusCodes.Code13;
                }
            }
            // Fails with Code9 when the tracker could not load or its last check is later than the
            // expiry; both times are compared in UTC so local offsets do not matter.
            UsageTracker iss = new UsageTracker(uid);
            if (iss.LoadFailed || iss.LastCheck.ToUniversalTime() > exDate.Value.ToUniversalTime())
                return StatusCodes.Code9;
        }
        // The tag check applies only when a type is given and the tag list is non-empty; null or
        // empty tags accept any type.
        if (t != null)
        {
            if (candidate.Tags != null)
            {
                if (candidate.Tags.Count > 0)
                {
                    bool match = false;
                    String key = LicenseResolver.GetTypeName(t);
                    foreach (String tr in candidate.Tags)
                    {
                        // A tag equal to this fixed literal matches every type; otherwise a tag
                        // must equal the type name exactly, compared ordinally.
                        if (tr.Equals("dF4A/vR\a", StringComparison.Ordinal))
                        {
                            match = true;
                            break;
                        }
                        else if (tr.Equals(key, StringComparison.Ordinal))
                        {
                            match = true;
                            break;
                        }
                    }
                    if (!match)
                        return StatusCodes.Code6;
                }
            }
        }
        if (candidate.Extensions != null)
        {
            // Extensions are checked in order; the first non-success result, or the first thrown
            // exception as code 7, is returned.
            foreach (PackageBase vr in candidate.Extensions)
            {
                try
                {
                    ActivationState state = vr.GetCacheStatus(license, t, component);
                    LicenseOutcome ex = LicenseOutcome.FromResult(vr, state, null);
                    if (!ex.IsSuccess())
                        return ex;
                }
                catch (Exception e2)
                {
                    return LicenseOutcome.FromException(vr, e2);
                }
            }
        }
        return StatusCodes.Code1;
    }

    /// <summary>
    /// The class name from TypeDescriptor is preferred, and FullName is used when that name is null
    /// or empty.
    /// </summary>
    public static string GetTypeName(Type t)
    {
        string name = null;
        System.ComponentModel.TypeDescriptionProvider prov =
            System.ComponentModel.TypeDescriptor.GetProvider(t);
        if (prov != null)
        {
            System.ComponentModel.ICustomTypeDescriptor td = prov.GetTypeDescriptor(t);
            if (td != null)
            {
                name = td.GetClassName();
            }
        }
        if (String.IsNullOrEmpty(name))
            name = t.FullName;
        return name;
    }

    /// <summary>
    /// Each outcome goes through ToFault, so an empty list gives an aggregate with no entries.
    /// </summary>
    public static System.Exception ToException(List<LicenseOutcome> excs)
    {
        List<LicenseErrorInfo2> vles = new List<LicenseErrorInfo2>();
        foreach (LicenseOutcome e in excs)
            vles.Add(e.ToFault());
        return new AggregateLicenseException(vles);
    }

    protected LicenseResolver()
    {
    }

    /// <summary>
    /// Throws Code10, which maps to NoPublicKey, when the key reports no public key.
    /// </summary>
    public static void EnsureLicensed(ISignatureVerifier value)
    {
        // Verifiers that do not implement ILicenseStatusInfo pass without a check.
        if (value is ILicenseStatusInfo)
        {
            if (!((ILicenseStatusInfo)value).HasPublicKey)
            {
                throw StatusCodes.Code10.ToException(null);
            }
        }
    }

    /// <summary>
    /// A null type, or an assembly public key of null, gives null instead of throwing.
    /// </summary>
    public static RsaKey LoadLicense(Type value)
    {
        if (value == null)
            return null;
        byte[] key = CommonHelpers.GetAssemblyPublicKey(value);
        if (key == null)
            return null;
        return RsaKey.FromPublicKey(key);
    }

    #endregion
}
