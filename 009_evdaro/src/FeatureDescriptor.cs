/// <summary>
/// A feature's name and description, both plain strings that default to null.
/// </summary>
internal class FeatureDescriptor
{
    public string Name { get; set; }
    public string Description { get; set; }
}
