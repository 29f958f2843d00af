/// <summary>
/// Identifies a product by code, name and key, with optional minimum and maximum integer versions.
/// </summary>
internal class ProductRequest
{
    public string ProductCode { get; set; }
    public string ProductName { get; set; }
    public string ProductKey { get; set; }
    public int? MinVersion { get; set; }
    public int? MaxVersion { get; set; }
}
