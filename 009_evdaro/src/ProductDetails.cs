/// <summary>
/// Describes a product's identifier, edition and version; MaxSeats and ExpiryDays are null when
/// unset.
/// </summary>
internal class ProductDetails
{
    public string Identifier { get; set; }
    public string Edition { get; set; }
    public string Version { get; set; }
    public int? MaxSeats { get; set; }
    public int? ExpiryDays { get; set; }
}
