/// <summary>
/// Keeps the license in a LicensedCache. Its path is "Software\EvdaRo_" followed by the client id,
/// so ClientId "abc" gives "Software\EvdaRo_abc".
/// </summary>
internal class OfflineLicenseHandler : LicenseSourceBase
{
    public OfflineLicenseHandler(LicensingClient client) : base(client)
    {
    }

    public void DeleteLicense()
    {
        CreateLicenseRecord().DestroyLicense();
    }

    protected override ILicenseData CreateLicenseRecord()
    {
        ClientSettings settings = Context.Settings;
        // With no settings, the null concatenates as an empty string, leaving just
        // "Software\EvdaRo_".
        return new LicensedCache(@"Software\EvdaRo_" + (settings != null ? settings.ClientId : null));
    }
}
