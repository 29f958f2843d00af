internal sealed partial class PrefetchedByteStream : arh
{
    public override int ReadByte()
    {
        // kkf holds one byte read ahead, or -1 when there is none; that byte is returned and
        // cleared before the base stream is read.
        if (kkf != -1)
        {
            int value = kkf;
            kkf = -1;
            return value;
        }
        return base.ReadByte();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (kkf != -1)
        {
            // A zero count leaves the byte pending.
            if (count > 0)
            {
                buffer[offset] = (byte)kkf;
                kkf = -1;
                return 1;
            }
        }
        return base.Read(buffer, offset, count);
    }
}
