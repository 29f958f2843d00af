/*
 * Holds a validation outcome as a validity flag, an optional reason code and an optional message,
 * with no logic between them.
 */
#nullable enable

internal class ValidationResult3
{
    /// <summary>
    /// Defaults to false, so an unfilled result reads as invalid.
    /// </summary>
    private bool isValid;

    private int? reasonCode;

    private string? message;

    public bool IsValid
    {
        get
        {
            return isValid;
        }
        set
        {
            isValid = value;
        }
    }
    public int? ReasonCode
    {
        get
        {
            return reasonCode;
        }
        set
        {
            reasonCode = value;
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
