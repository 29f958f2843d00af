/*
 * Writes the same bit layout the reader parses, packing values most significant bit first into
 * buffer[0] until a byte fills, with bitOffset counting the bits placed there. While bitOffset is
 * zero, bytes and big-endian integers go straight to the stream. Otherwise they pass through
 * PutBits and straddle byte boundaries. A trailing partial byte reaches the stream only through
 * Flush, which Dispose also calls.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BitStreamWriter : IDisposable
{
    private Stream baseStream;
    private Encoding textEncoding;
    private bool leaveStreamOpen;
    /// <summary>
    /// buffer[0] accumulates the partial byte; higher indexes stage bytes for a single stream
    /// write.
    /// </summary>
    private byte[] buffer;
    private int bitOffset;

    public BitStreamWriter(Stream stream)
        : this(stream, Encoding.UTF8, leaveOpen: false)
    {
    }

    public BitStreamWriter(Stream stream, Encoding encoding, bool leaveOpen)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(152786), 63415));
        }

        if (encoding == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(152683), 61193));
        }

        baseStream = stream;

        buffer = new byte[10];

        textEncoding = encoding;

        leaveStreamOpen = leaveOpen;
    }

    /// <summary>
    /// Flushing first keeps a pending partial byte from being lost before the stream is closed.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            Flush();

            if (baseStream != null)
            {
                if (!leaveStreamOpen)
                {
                    Stream stream = baseStream;

                    stream.Close();
                }
            }
        }

        baseStream = null;

        textEncoding = null;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);

        Dispose(disposing: true);
    }

    public void Flush()
    {
        // The unfilled low bits go out as zeros, because buffer[0] is reset to 0 each time a byte
        // is emitted.
        if (bitOffset != 0)
        {
            baseStream.WriteByte(buffer[0]);

            bitOffset = 0;

            buffer[0] = 0;
        }
    }

    public void WriteBoolean(bool value)
    {
        PutBits(value ? 1 : 0, 1);
    }

    public void WriteBits(long value, int count)
    {
        // The unsigned compare rejects counts of zero or below, which wrap to huge values, and
        // counts above 64 in one test.
        if ((uint)(count - 1) > 63u)
        {
            throw new ArgumentOutOfRangeException(StringDecoder.mdm(StringTable.mds(153096), 58153));
        }

        PutBits(value, count);
    }

    public void WriteByte(byte value)
    {
        if (bitOffset == 0)
        {
            baseStream.WriteByte(value);
        }
        else
        {
            PutBits(value, 8);
        }
    }

    public void WriteBytes(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(162794), 62973));
        }

        if (bitOffset == 0)
        {
            baseStream.Write(value, 0, value.Length);

            return;
        }

        for (int i = 0; i < value.Length; i++)
        {
            PutBits(value[i], 8);
        }
    }

    public void WriteInt16(short value)
    {
        if (bitOffset == 0)
        {
            // Staging from index 1 leaves the accumulator in buffer[0] untouched; bytes go out
            // big-endian, as in WriteInt32 and WriteInt64.
            buffer[1] = (byte)(value >> 8);

            buffer[2] = (byte)value;

            baseStream.Write(buffer, 1, 2);
        }
        else
        {
            PutBits(value, 16);
        }
    }

    public void WriteInt32(int value)
    {
        if (bitOffset == 0)
        {
            buffer[1] = (byte)(value >> 24);

            buffer[2] = (byte)(value >> 16);

            buffer[3] = (byte)(value >> 8);

            buffer[4] = (byte)value;

            baseStream.Write(buffer, 1, 4);
        }
        else
        {
            PutBits(value, 32);
        }
    }

    public void WriteInt64(long value)
    {
        if (bitOffset == 0)
        {
            buffer[1] = (byte)(value >> 56);

            buffer[2] = (byte)(value >> 48);

            buffer[3] = (byte)(value >> 40);

            buffer[4] = (byte)(value >> 32);

            buffer[5] = (byte)(value >> 24);

            buffer[6] = (byte)(value >> 16);

            buffer[7] = (byte)(value >> 8);

            buffer[8] = (byte)value;

            baseStream.Write(buffer, 1, 8);
        }
        else
        {
            PutBits(value, 64);
        }
    }

    public void WriteString(string value)
    {
        byte[] bytes;

        // Null and empty both give a zero length, which the reader returns as an empty string.
        if (value == null)
        {
            bytes = new byte[0];
        }
        else
        {
            bytes = textEncoding.GetBytes(value);
        }

        WriteVarUInt((uint)bytes.Length);

        int index = 0;

        // Each byte goes through WriteByte, so the direct path is used only when aligned.
        while (index < bytes.Length)
        {
            byte current = bytes[index];

            WriteByte(current);

            index++;
        }
    }

    /// <summary>
    /// Picks the width ReadVarUInt decodes: below 128 one byte, up to 16383 two bytes tagged 10,
    /// larger values four bytes tagged 11 carrying 30 value bits. For example 300 is written as
    /// 0x81, 0x2C.
    /// </summary>
    public void WriteVarUInt(uint value)
    {
        if (value >= 128)
        {
            if (value >= 16384)
            {
                WriteByte((byte)((value >> 24) | 192u));

                WriteByte((byte)((value >> 16) & 255u));

                WriteByte((byte)((value >> 8) & 255u));

                WriteByte((byte)(value & 255u));
            }
            else
            {
                // Here value >> 8 is at most 63, so bit 0x40 stays clear and marks the two-byte
                // form.
                WriteByte((byte)(0x80 | (value >> 8)));

                WriteByte((byte)(value & 255u));
            }
        }
        else
        {
            WriteByte((byte)value);
        }
    }

    public void WriteLengthPrefixedBytes(byte[] value)
    {
        // The length is 0 whenever CommonHelpers.IsNullOrEmptyBytes returns true, and then only
        // the prefix is written.
        int length = ((!CommonHelpers.IsNullOrEmptyBytes(value)) ? value.Length : 0);

        WriteVarUInt((uint)length);

        if (length > 0)
        {
            // Flush pads long arrays to a byte boundary, and the reader's matching AlignToByte
            // skips that padding, so both sides copy bytes directly.
            if (length > 255)
            {
                Flush();
            }

            WriteBytes(value);
        }
    }

    public void WriteDate16(DateTime value)
    {
        // Clamping to 0–127 fits the year into bits 9–15, with day in bits 0–4 and month in bits
        // 5–8, as ReadDate16 expects.
        int year = value.Year - 2000;

        if (year < 0)
        {
            year = 0;
        }
        else if (year > 127)
        {
            year = 127;
        }

        int packed = value.Day;

        packed |= value.Month << 5;

        packed |= year << 9;

        WriteInt16((short)packed);
    }

    public void WriteDateTime(DateTime value)
    {
        // A zero prefix makes ReadDateTime expect the 64-bit ToBinary form.
        WriteVarUInt(0u);

        WriteDateTimeBinary(value);
    }

    public void WriteDateTimeBinary(DateTime value)
    {
        WriteInt64(value.ToBinary());
    }

    /// <summary>
    /// Appends the low bitCount bits of value. If they fit in buffer[0]'s free bits they are
    /// shifted into place: bitOffset 2 and bits 101 OR in 00101000, leaving bitOffset 5. Otherwise
    /// the top bits complete buffer[0], whole bytes follow, and all go out in one Write.
    /// </summary>
    private void PutBits(long value, int bitCount)
    {
        int free = 8 - bitOffset;

        if (bitCount < free)
        {
            int mask = 255 >> 8 - bitCount;

            buffer[0] |= (byte)((value & mask) << free - bitCount);

            bitOffset += bitCount;

            return;
        }

        // With bitOffset 5 and 10 bits, free is 3 and rest is 7.
        int rest = bitCount - free;

        buffer[0] |= (byte)((value >> rest) & (255 >> bitOffset));

        bitOffset = 0;

        if (rest == 0)
        {
            baseStream.WriteByte(buffer[0]);

            buffer[0] = 0;

            return;
        }

        int wholeBytes = rest / 8;

        int i = 1;

        while (i <= wholeBytes)
        {
            rest -= 8;

            buffer[i] = (byte)(value >> rest);

            i++;
        }

        // i is wholeBytes + 1 here, covering the completed byte and every whole byte.
        baseStream.Write(buffer, 0, i);

        // rest is now below 8. Shifting by 8 - bitOffset lifts its bits to the top of the new
        // buffer[0], and the byte cast drops the rest; the example keeps 7 bits after a shift of
        // 1.
        bitOffset = rest % 8;

        if (bitOffset > 0)
        {
            value <<= 8 - bitOffset;

            buffer[0] = (byte)value;
        }
        else
        {
            buffer[0] = 0;
        }
    }
}
