// Stand-in for Syncfusion's licence provider: the stand-in controls need no licence, so the key is only kept.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static string? LicenseKey { get; private set; }

    public static void RegisterLicense(string licenseKey)
    {
        LicenseKey = licenseKey;
    }
}
