/// <summary>
/// Read-only snapshot of a LicenseRecord3, where Limit is taken from the record's Duration and
/// Quantity from its Quota.
/// </summary>
internal class LicenseKeyInfo
{
    private readonly int quantity;

    private readonly int limit;

    private readonly string licenseId;

    public int Quantity => quantity;

    public int Limit => limit;

    public string LicenseId => licenseId;

    public LicenseKeyInfo(LicenseRecord3 record)
    {
        quantity = record.Quota;
        limit = record.Duration;
        licenseId = record.LicenseId;
    }
}
