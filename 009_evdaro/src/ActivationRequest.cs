/// <summary>
/// Wraps an AccountDetails value as Token, which stays null until it is assigned.
/// </summary>
internal class ActivationRequest
{
    public AccountDetails Token { get; set; }
}
