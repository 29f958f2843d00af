/// <summary>
/// Renewal flag and message; RenewalWindow is a nullable int, null when unset.
/// </summary>
internal class RenewalStatus
{
    public bool IsRenewable { get; set; }
    public int? RenewalWindow { get; set; }
    public string Message { get; set; }
}
