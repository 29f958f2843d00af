/// <summary>
/// Six settable properties, four strings and two nullable ints, and no behaviour.
/// </summary>
class ActivationRequest2
{
    public string ClientName { get; set; }
    public string ClientVersion { get; set; }
    public string OperatingSystem { get; set; }
    public string MachineId { get; set; }
    public int? ProcessId { get; set; }
    public int? SessionTimeout { get; set; }
}
