/// <summary>
/// Pairs a license id with a product id; both default to zero.
/// </summary>
internal class LicenseIdentity
{
    public int LicenseId { get; set; }
    public int ProductId { get; set; }
}
