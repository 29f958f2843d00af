/*
 * Reads a bit stream packed most significant bit first from a Stream, so bit fields, big-endian
 * integers, variable-length unsigned integers, length-prefixed strings and arrays, and packed
 * dates can start at any bit. Each read calls FillBuffer to pull just enough bytes into a small
 * buffer, then TakeBits to assemble the value. bitOffset records how many bits of buffer[0] are
 * already consumed. At zero, multi-byte reads take a direct byte-aligned path instead.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BitStreamReader : IDisposable
{
    private Stream baseStream;
    private Encoding textEncoding;
    private bool leaveStreamOpen;
    /// <summary>
    /// Ten bytes hold the partial byte at index 0 plus up to eight fresh bytes for a 64-bit field.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Bits already consumed from buffer[0], 0 to 7; zero means the reader sits on a byte boundary
    /// with nothing pending.
    /// </summary>
    private int bitOffset;

    public Stream BaseStream => baseStream;

    public BitStreamReader(Stream stream)
        : this(stream, Encoding.UTF8, leaveOpen: false)
    {
    }

    public BitStreamReader(Stream stream, Encoding encoding, bool leaveOpen)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(109903), 60192));
        }

        if (encoding == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(150468), 60560));
        }

        baseStream = stream;
        buffer = new byte[10];
        textEncoding = encoding;
        leaveStreamOpen = leaveOpen;
    }

    /// <summary>
    /// Closes the stream only when it isn't left open, then clears the fields so later reads have
    /// no stream to use.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (disposing && baseStream != null && !leaveStreamOpen)
        {
            Stream stream = baseStream;

            stream.Close();
        }

        baseStream = null;
        textEncoding = null;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(disposing: true);
    }

    internal static void ThrowEndOfStream()
    {
        throw new EndOfStreamException(StringDecoder.mdm(StringTable.mds(150255), 58802));
    }

    /// <summary>
    /// Drops the bits still pending in buffer[0], so the next read starts at the following whole
    /// byte of the stream.
    /// </summary>
    internal void AlignToByte()
    {
        bitOffset = 0;
    }

    public bool ReadBoolean()
    {
        FillBuffer(1);

        return TakeBits(1) > 0;
    }

    public long ReadBits(int count)
    {
        // The limit is 1 to 64 because the result is packed into a long.
        if (count <= 0 || count > 64)
        {
            throw new ArgumentOutOfRangeException(StringDecoder.mdm(StringTable.mds(150055), 58592));
        }

        FillBuffer(count);

        return TakeBits(count);
    }

    public byte ReadByte()
    {
        FillBuffer(8);

        // On a boundary FillBuffer put the whole byte in buffer[0], and leaving bitOffset at zero
        // marks it consumed.
        if (bitOffset == 0)
        {
            return buffer[0];
        }

        return (byte)TakeBits(8);
    }

    public byte[] ReadBytes(int count)
    {
        if (count == 0)
        {
            return new byte[0];
        }

        byte[] array = new byte[count];

        // Aligned reads bypass the bit buffer; ReadExactly throws rather than returning a short
        // array when the stream ends early.
        if (bitOffset == 0)
        {
            baseStream.ReadExactly(array, 0, count);
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                FillBuffer(8);

                array[i] = (byte)TakeBits(8);
            }
        }

        return array;
    }

    public int ReadInt32()
    {
        FillBuffer(32);

        if (bitOffset == 0)
        {
            return buffer[3] | (buffer[2] << 8) | (buffer[1] << 16) | (buffer[0] << 24);
        }

        return (int)TakeBits(32);
    }

    public long ReadInt64()
    {
        FillBuffer(64);

        if (bitOffset == 0)
        {
            // Widening through uint stops a set top bit in buffer[4] from sign-extending over the
            // high half when ORed into the long.
            uint low = (uint)(buffer[7] | (buffer[6] << 8) | (buffer[5] << 16) | (buffer[4] << 24));

            return ((long)(buffer[3] | (buffer[2] << 8) | (buffer[1] << 16) | (buffer[0] << 24)) << 32) | low;
        }

        return TakeBits(64);
    }

    public ushort ReadUInt16()
    {
        FillBuffer(16);

        if (bitOffset == 0)
        {
            return (ushort)(buffer[1] | (buffer[0] << 8));
        }

        return (ushort)TakeBits(16);
    }

    public string ReadString()
    {
        int length = (int)ReadVarUInt();

        if (length == 0)
        {
            return string.Empty;
        }

        byte[] array = ReadBytes(length);

        return textEncoding.GetString(array, 0, array.Length);
    }

    public DateTime ReadDate16()
    {
        ushort packed = ReadUInt16();

        // Bits 0–4 hold the day, bits 5–8 the month and bits 9–15 the year minus 2000.
        int day = packed & 0x1F;

        int month = (packed >> 5) & 0xF;

        return new DateTime((packed >> 9) + 2000, month, day);
    }

    public DateTime ReadDateTime()
    {
        // A nonzero prefix is taken as the year, followed by day and month packed as in ReadDate16
        // with the top seven bits ignored; zero selects the 64-bit ToBinary form.
        int year = (int)ReadVarUInt();

        if (year > 0)
        {
            ushort packed = ReadUInt16();

            int day = packed & 0x1F;

            int month = (packed >> 5) & 0xF;

            return new DateTime(year, month, day);
        }

        return ReadDateTimeBinary();
    }

    public DateTime ReadDateTimeBinary()
    {
        return DateTime.FromBinary(ReadInt64());
    }

    /// <summary>
    /// The first byte's top bits pick the width: 0 means one byte with 7 value bits, 10 two bytes
    /// with 14, 11 four bytes with 30. For example 0x81 0x2C gives (0x01 &lt;&lt; 8) | 0x2C = 300.
    /// </summary>
    public uint ReadVarUInt()
    {
        uint first = ReadByte();

        if ((first & 0x80) == 0)
        {
            return first;
        }

        if ((first & 0x40) == 0)
        {
            return ((first & 0x7Fu) << 8) | ReadByte();
        }

        return ((first & 0x3Fu) << 24) | ((uint)ReadByte() << 16) | ((uint)ReadByte() << 8) | ReadByte();
    }

    public byte[] ReadLengthPrefixedBytes()
    {
        int length = (int)ReadVarUInt();

        if (length <= 0)
        {
            return new byte[0];
        }

        // Arrays over 255 bytes follow padding to a byte boundary, matching the writer's Flush, so
        // pending bits are discarded and ReadBytes takes its aligned path.
        if (length > 255)
        {
            AlignToByte();
        }

        return ReadBytes(length);
    }

    /// <summary>
    /// Counts the bits still pending in buffer[0] first and reads only the shortfall, rounded up to
    /// whole bytes, into buffer[1] onward when a byte is partial, else buffer[0]. One Read call
    /// must supply them all or EndOfStreamException is thrown. With bitOffset 3 and 10 bits, 5 are
    /// available and one byte goes into buffer[1].
    /// </summary>
    private void FillBuffer(int bitCount)
    {
        int available = ((bitOffset != 0) ? (8 - bitOffset) : 0);

        if (bitCount > available)
        {
            int missing = bitCount - available;

            int offset = (bitOffset != 0) ? 1 : 0;

            int byteCount = missing / 8 + ((missing % 8 != 0) ? 1 : 0);

            if (baseStream.Read(buffer, offset, byteCount) != byteCount)
            {
                ThrowEndOfStream();
            }
        }
    }

    /// <summary>
    /// Builds the value from the rest of buffer[0], then whole bytes from buffer[1] onward, then
    /// the top bits of the next byte, which becomes the new buffer[0]. Continuing the example, 5
    /// bits come from buffer[0], the value shifts left 5 and takes the top 5 bits of buffer[1], and
    /// bitOffset ends at 5.
    /// </summary>
    private long TakeBits(int bitCount)
    {
        int remaining = 8 - bitOffset;

        if (bitCount < remaining)
        {
            long result = GetBits(0, bitOffset, bitCount);

            bitOffset += bitCount;

            return result;
        }

        long value = GetBits(0, bitOffset, remaining);

        bitOffset = 0;

        int rest = bitCount - remaining;

        if (rest == 0)
        {
            return value;
        }

        int wholeBytes = rest / 8;

        for (int i = 0; i < wholeBytes; i++)
        {
            value <<= 8;

            value |= buffer[i + 1];
        }

        bitOffset = rest % 8;

        if (bitOffset > 0)
        {
            value <<= bitOffset;

            value |= (byte)GetBits(wholeBytes + 1, 0, bitOffset);

            buffer[0] = buffer[wholeBytes + 1];
        }

        return value;
    }

    /// <summary>
    /// Returns count bits of buffer[index] starting offset bits below its top; offset 2 and count 3
    /// shift right by 3 and mask with 7.
    /// </summary>
    private int GetBits(int index, int offset, int count)
    {
        int shift = 8 - count;

        return (buffer[index] >> (shift - offset)) & (255 >> shift);
    }
}
