/// <summary>
/// A single name and value string pair; both are null until assigned.
/// </summary>
internal class ConfigEntry
{
    public string Name { get; set; }
    public string Value { get; set; }
}
