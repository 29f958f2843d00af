/// <summary>
/// Success flag with an optional numeric code and a message.
/// </summary>
internal class ValidationOutcome
{
    public bool Succeeded { get; set; }
    public int? Code { get; set; }
    public string Message { get; set; }
}
