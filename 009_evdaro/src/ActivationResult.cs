/// <summary>
/// Outcome of an activation; Attempts and RemainingSeats are nullable ints, so null means no value
/// was set.
/// </summary>
internal class ActivationResult
{
    public int? Attempts { get; set; }
    public bool Activated { get; set; }
    public int? RemainingSeats { get; set; }
    public string Message { get; set; }
    public string Reason { get; set; }
}
