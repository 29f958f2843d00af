/// <summary>
/// Supplies license storage: each GetLicenseStore call returns a new LicenseFile2 instance.
/// </summary>
internal sealed class CandidateFactory : IFactory<License4>, ILicenseProvider
{
    public ILicenseStore GetLicenseStore()
    {
        return new LicenseFile2();
    }
}
