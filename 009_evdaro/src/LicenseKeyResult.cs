/// <summary>
/// Result shape with a required IsValid flag, optional status code and message, and key data.
/// </summary>
class LicenseKeyResult
{
    public bool IsValid { get; set; }
    public int? StatusCode { get; set; }
    public string Message { get; set; }
    public string LicenseKeyId { get; set; }
    public string UserKey { get; set; }
    public byte[] LicenseKey { get; set; }
}
