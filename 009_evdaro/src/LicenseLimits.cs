/// <summary>
/// The result of a deactivation: the licence and its remaining quota.
/// </summary>
internal class LicenseLimits
{
    public LicenseLimits(DeactivateResponse response)
    {
        LicenseId = response.LicenseId;
        Quantity = response.Quota;
        Limit = response.Duration;
    }

    public string LicenseId { get; }

    public int Quantity { get; }

    public int Limit { get; }
}
