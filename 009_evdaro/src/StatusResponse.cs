/// <summary>
/// Status reply whose IsOk starts false; the other members start null.
/// </summary>
class StatusResponse
{
    public bool IsOk { get; set; } = false;

    public int? Status { get; set; }

    public string Message { get; set; }

    public int? Attempts { get; set; }
}
