/// <summary>
/// The stream and the byte read ahead of it (kkf, -1 for none).
/// </summary>
internal sealed partial class PrefetchedByteStream
{
    private int kkf;

    public PrefetchedByteStream(System.IO.Stream inner, int prefetched = -1) : base(inner)
    {
        kkf = prefetched;
    }
}
