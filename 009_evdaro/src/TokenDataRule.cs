/*
 * Passes the rule only when LicenseValidator2, built over the source's ISystemInfo service,
 * accepts the stored token. Otherwise it returns Invalid, and on success the base check decides.
 */
using System;

/// <summary>
///     Rule that is satisfied when its token validates on this system
/// </summary>
internal class TokenDataRule : PackageBase
{
    private string _token;
    private byte[] _data;
    public override string Name { get { return StringDecoder.mdm(StringTable.mds(39864), 61207); } }
    public string Token
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(39694), 62616) });
            return _token;
        }
        set
        {
            _token = value;
        }
    }
    /// <summary>
    /// Data is only stored and returned here; GetCacheStatus never reads it.
    /// </summary>
    public byte[] Data
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(39720), 59957) });
            return _data;
        }
        set
        {
            _data = value;
        }
    }
    public override ActivationState GetCacheStatus(ILicenseSource from, Type type, object exportParameter)
    {
        if (from == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39741), 57971));
        }
        // A source without an ISystemInfo service is treated as a usage error and throws, rather
        // than failing the rule.
        var systemInfo = (ISystemInfo)from.GetService(typeof(ISystemInfo));
        if (systemInfo == null)
        {
            throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(39633), 60030));
        }
        var validator = new LicenseValidator2(systemInfo);
        // The field is passed directly, so a token that was never set reaches TryValidate as null.
        if (!validator.TryValidate(_token))
        {
            return ActivationState.Invalid;
        }
        return base.GetCacheStatus(from, type, exportParameter);
    }
}
