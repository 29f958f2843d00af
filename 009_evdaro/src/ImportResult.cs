/*
 * Holds an import outcome as a success flag, an optional count and an optional message, each
 * stored as given.
 */
#nullable enable

internal class ImportResult
{
    private bool isImported;

    /// <summary>
    /// Null means no count was set; zero is a distinct, stored value.
    /// </summary>
    private int? importCount;

    private string? message;

    public bool IsImported
    {
        get
        {
            return isImported;
        }
        set
        {
            isImported = value;
        }
    }
    public int? ImportCount
    {
        get
        {
            return importCount;
        }
        set
        {
            importCount = value;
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
