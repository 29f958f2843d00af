// Stand-in for Syncfusion's licence provider: the stand-in controls need no licence, so the key is not used.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static void RegisterLicense(string licenseKey)
    {
    }
}
