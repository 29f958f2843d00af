/// <summary>
/// The stream and the byte read ahead of it (kkf, -1 for none).
/// </summary>
internal sealed partial class PrefetchedByteStream
{
    private int kkf = -1;

    public PrefetchedByteStream(System.IO.Stream inner) : base(inner)
    {
    }
}
