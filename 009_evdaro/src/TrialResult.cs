/*
 * Holds a trial outcome as a flag, an optional day count and an optional message, each passed
 * straight through.
 */
#nullable enable

internal class TrialResult
{
    private bool isTrial;

    /// <summary>
    /// Null means no day count was set; zero stays a distinct value.
    /// </summary>
    private int? trialDays;

    private string? message;

    public bool IsTrial
    {
        get
        {
            return isTrial;
        }
        set
        {
            isTrial = value;
        }
    }
    public int? TrialDays
    {
        get
        {
            return trialDays;
        }
        set
        {
            trialDays = value;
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
