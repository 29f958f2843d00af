/// <summary>
/// The same six properties as ActivationRequest2, with no logic, so values map one to one.
/// </summary>
class ClientInfo
{
    public string ClientName { get; set; }
    public string ClientVersion { get; set; }
    public string OperatingSystem { get; set; }
    public string MachineId { get; set; }
    public int? ProcessId { get; set; }
    public int? SessionTimeout { get; set; }
}
