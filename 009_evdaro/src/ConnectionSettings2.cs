/*
 * Groups connection values as independent properties that store whatever they are given, with no
 * check that host, protocol, port and path fit together.
 */
#nullable enable

internal class ConnectionSettings2
{
    /// <summary>
    /// Declared non-nullable but never assigned here, so Host, Protocol, Path and Token all read
    /// null on a new instance until set.
    /// </summary>
    private string host;

    private string protocol;

    private string path;

    private string token;

    /// <summary>
    /// Port and TimeoutSeconds are nullable, so null marks them unset; no range is enforced.
    /// </summary>
    private int? port;

    private int? timeoutSeconds;

    public string Host
    {
        get
        {
            return host;
        }
        set
        {
            host = value;
        }
    }
    public string Protocol
    {
        get
        {
            return protocol;
        }
        set
        {
            protocol = value;
        }
    }
    public string Path
    {
        get
        {
            return path;
        }
        set
        {
            path = value;
        }
    }
    public string Token
    {
        get
        {
            return token;
        }
        set
        {
            token = value;
        }
    }
    public int? Port
    {
        get
        {
            return port;
        }
        set
        {
            port = value;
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
}
