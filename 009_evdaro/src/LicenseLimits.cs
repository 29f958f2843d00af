/// <summary>
/// The result of a deactivation: the licence and its remaining quota.
/// </summary>
internal class LicenseLimits
{
    public LicenseLimits(DeactivateResponse response)
    {
        LicenseId = response?.LicenseId;
        Quantity = response?.Quota ?? 0;
        Limit = response?.Duration ?? 0;
    }

    public string LicenseId { get; }

    public int Quantity { get; }

    public int Limit { get; }
}
