/// <summary>
/// Groups host, name, port, protocol, region and path as strings; Port is held as text, not as a
/// number.
/// </summary>
internal class ConnectionSettings
{
    public string Host { get; set; }
    public string Name { get; set; }
    public string Port { get; set; }
    public string Protocol { get; set; }
    public string Region { get; set; }
    public string Path { get; set; }
}
