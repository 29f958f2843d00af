/*
 * Describes a client as six independent nullable values; each property passes straight through to
 * its field, with no validation and no default other than null.
 */
#nullable enable

internal class ClientInfo2
{
    private string? machineName;

    private string? operatingSystem;

    private string? clientVersion;

    private string? hardwareId;

    /// <summary>
    /// Nullable, so an absent timeout stays null and is not confused with zero; nothing here limits
    /// the range.
    /// </summary>
    private int? sessionTimeout;

    /// <summary>
    /// Also nullable: null means unset, while zero or a negative number is stored as given.
    /// </summary>
    private int? maxSessions;

    public string? MachineName
    {
        get
        {
            return machineName;
        }
        set
        {
            machineName = value;
        }
    }
    public string? OperatingSystem
    {
        get
        {
            return operatingSystem;
        }
        set
        {
            operatingSystem = value;
        }
    }
    public string? ClientVersion
    {
        get
        {
            return clientVersion;
        }
        set
        {
            clientVersion = value;
        }
    }
    public string? HardwareId
    {
        get
        {
            return hardwareId;
        }
        set
        {
            hardwareId = value;
        }
    }
    public int? SessionTimeout
    {
        get
        {
            return sessionTimeout;
        }
        set
        {
            sessionTimeout = value;
        }
    }
    public int? MaxSessions
    {
        get
        {
            return maxSessions;
        }
        set
        {
            maxSessions = value;
        }
    }
}
