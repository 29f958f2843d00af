/// <summary>
/// Carries activation key, machine and host names, plus two nullable activation counts.
/// </summary>
class ActivationInfo
{
    public string ActivationKey { get; set; }

    public string MachineId { get; set; }

    public string HostName { get; set; }

    public int? Activations { get; set; }

    public int? MaxActivations { get; set; }
}
