/// <summary>
/// Product descriptor with name, version and vendor text, plus nullable download and rating counts.
/// </summary>
class ProductSummary
{
    public string Name { get; set; }

    public string Version { get; set; }

    public string Vendor { get; set; }

    public string Summary { get; set; }

    public int? Downloads { get; set; }

    public int? Rating { get; set; }
}
