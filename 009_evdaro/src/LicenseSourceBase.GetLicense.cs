using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The licence lookup of LicenseSourceBase: the licence key stored for this source (refreshed when
/// due) is resolved for the requested type. Without a stored key there is no licence.
/// </summary>
internal abstract partial class LicenseSourceBase
{
    public virtual Task<ILicense> GetLicenseAsync(ILicenseSource request, Type targetType, object state, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        ILicenseContext proxy = CreateProxy(request);
        if (proxy.ShouldRefresh)
        {
            proxy.Refresh();
        }
        string key = proxy.GetValue(targetType);
        if (string.IsNullOrEmpty(key))
        {
            throw new LicenseException(targetType, state, "No licence is stored for this user key.");
        }
        return Task.FromResult(ResolveLicense(key, proxy, targetType, state));
    }
}
