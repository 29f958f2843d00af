/*
 * Describes a server endpoint with an address, region, certificate, port and retry count; the
 * properties store values without validation.
 */
#nullable enable

internal class ServerEndpoint
{
    private string? address;

    /// <summary>
    /// Region and Certificate are non-nullable but unassigned, so both read null until set.
    /// </summary>
    private string region;

    private string certificate;

    /// <summary>
    /// Port and Retries are nullable, so an unset value reads null; no range check applies.
    /// </summary>
    private int? port;

    private int? retries;

    public string? Address
    {
        get
        {
            return address;
        }
        set
        {
            address = value;
        }
    }
    public string Region
    {
        get
        {
            return region;
        }
        set
        {
            region = value;
        }
    }
    public string Certificate
    {
        get
        {
            return certificate;
        }
        set
        {
            certificate = value;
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
    public int? Retries
    {
        get
        {
            return retries;
        }
        set
        {
            retries = value;
        }
    }
}
