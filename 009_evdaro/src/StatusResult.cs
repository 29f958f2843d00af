/// <summary>
/// Holds only the IsValid, StatusCode and Message members of LicenseKeyResult.
/// </summary>
class StatusResult
{
    public bool IsValid { get; set; }
    public int? StatusCode { get; set; }
    public string Message { get; set; }
}
