using System;
using System.IO;

/// <summary>
/// Random source that hands out a fixed sequence of bytes in order.
/// </summary>
internal sealed class ReplayRandom : NonceSource
{
    /// <summary>
    /// The replayed bytes are copied once and are never refilled, so the source is spent when
    /// position reaches the end.
    /// </summary>
    private byte[] data;
    private int position;

    private ReplayRandom(byte[] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Creates a source that replays all given arrays one after the other.
    /// </summary>
    /// <param name="parts">Arrays to be replayed.</param>
    /// <returns>New replaying source.</returns>
    public static ReplayRandom Concatenate(params byte[][] parts)
    {
        MemoryStream stream = new MemoryStream();
        // An empty parts array gives a source with no bytes, so any later request of one or more
        // bytes throws.
        for (int i = 0; i < parts.Length; i++)
        {
            try
            {
                byte[] part = parts[i];
                stream.Write(part, 0, part.Length);
            }
            catch (IOException)
            {
                throw new ArgumentException(StringDecoder.Decode(StringTable.Get(51210), 58947));
            }
        }
        return new ReplayRandom(stream.ToArray());
    }

    public override void NextBytes(byte[] buffer)
    {
        // A request past the remaining bytes makes Array.Copy throw, and position is left
        // unchanged.
        Array.Copy(data, position, buffer, 0, buffer.Length);
        position += buffer.Length;
    }

    public override void NextBytes(byte[] buffer, int offset, int count)
    {
        Array.Copy(data, position, buffer, offset, count);
        position += count;
    }
}
