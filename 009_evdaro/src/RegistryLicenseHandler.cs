/*
 * Windows-only license source that stores the record in the registry under "Software\EvdaRo_" plus
 * the client id. The root key and config path are taken from the two settable properties.
 */
using Microsoft.Win32;

[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
internal class RegistryLicenseHandler : LicenseSourceBase
{
    private RegistryKey registryKey;
    private string keyPath;

    public RegistryLicenseHandler(LicensingClient client) : base(client)
    {
    }

    public RegistryKey RegistryKey { get => registryKey; set => registryKey = value; }
    public string KeyPath { get => keyPath; set => keyPath = value; }

    public void DeleteLicense()
    {
        CreateLicenseRecord().DestroyLicense();
    }

    protected override ILicenseData CreateLicenseRecord()
    {
        ClientSettings settings = Context.Settings;
        // RegistryKey and KeyPath are passed through as they stand, so they are null unless set
        // before this is called.
        return new LicenseStore2(@"Software\EvdaRo_" + (settings != null ? settings.ClientId : null)) { RegistryRoot = RegistryKey, ConfigPath = KeyPath };
    }
}
