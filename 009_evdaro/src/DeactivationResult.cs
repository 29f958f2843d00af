/*
 * Holds a deactivation outcome as three independent fields that their properties pass straight
 * through.
 */
#nullable enable

internal class DeactivationResult
{
    /// <summary>
    /// Defaults to false, so an instance that nobody fills in reports no deactivation.
    /// </summary>
    private bool isDeactivated;

    private int? deactivationCode;

    private string? message;

    public bool IsDeactivated
    {
        get
        {
            return isDeactivated;
        }
        set
        {
            isDeactivated = value;
        }
    }
    public int? DeactivationCode
    {
        get
        {
            return deactivationCode;
        }
        set
        {
            deactivationCode = value;
        }
    }
    public string? Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
        }
    }
}
