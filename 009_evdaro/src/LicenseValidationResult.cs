/// <summary>
/// Same members as LicenseKeyResult plus a nullable int LicenseId, with no logic.
/// </summary>
class LicenseValidationResult
{
    public int? LicenseId { get; set; }
    public bool IsValid { get; set; }
    public int? StatusCode { get; set; }
    public string Message { get; set; }
    public string LicenseKeyId { get; set; }
    public string UserKey { get; set; }
    public byte[] LicenseKey { get; set; }
}
