/*
 * Holds a renewal outcome as a flag, an optional number of days and an optional message, each
 * stored as given.
 */
#nullable enable

internal class RenewalResult
{
    /// <summary>
    /// False by default, so an unfilled result reads as not renewed.
    /// </summary>
    private bool isRenewed;

    private int? renewalDays;

    private string? message;

    public bool IsRenewed
    {
        get
        {
            return isRenewed;
        }
        set
        {
            isRenewed = value;
        }
    }
    public int? RenewalDays
    {
        get
        {
            return renewalDays;
        }
        set
        {
            renewalDays = value;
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
