/*
 * Holds a heartbeat outcome in five independent fields; each property only stores or returns its
 * field.
 */
#nullable enable

internal class HeartbeatResult
{
    /// <summary>
    /// Nullable counts stay null until set, which keeps an unreported value apart from zero.
    /// </summary>
    private int? retryCount;

    /// <summary>
    /// False by default, so an unfilled result reads as offline.
    /// </summary>
    private bool isOnline;

    private int? timeoutSeconds;

    private string? message;

    /// <summary>
    /// Starts null, like the other reference fields, until ServerName is set.
    /// </summary>
    private string? serverName;

    public int? RetryCount
    {
        get
        {
            return retryCount;
        }
        set
        {
            retryCount = value;
        }
    }
    public bool IsOnline
    {
        get
        {
            return isOnline;
        }
        set
        {
            isOnline = value;
        }
    }
    public int? TimeoutSeconds
    {
        get
        {
            return timeoutSeconds;
        }
        set
        {
            timeoutSeconds = value;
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
    public string ServerName
    {
        get
        {
            return serverName;
        }
        set
        {
            serverName = value;
        }
    }
}
