/// <summary>
/// A named file whose raw bytes are in Content, described by ContentType.
/// </summary>
internal class FeatureAttachment
{
    public string FileName { get; set; }
    public byte[] Content { get; set; }
    public string ContentType { get; set; }
}
