/// <summary>
/// Expiry flag and message; DaysRemaining is nullable, so null means it was not set.
/// </summary>
internal class ExpirationStatus
{
    public bool IsExpired { get; set; }
    public int? DaysRemaining { get; set; }
    public string Message { get; set; }
}
