/// <summary>
/// Validity flag with an optional error code and a message, in the same shape as ValidationOutcome.
/// </summary>
internal class ValidationResult
{
    public bool IsValid { get; set; }
    public int? ErrorCode { get; set; }
    public string Message { get; set; }
}
