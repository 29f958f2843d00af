/*
 * Converts between byte arrays and unpadded base-32 text using the alphabet A–Z then 2–7, packing
 * bits least significant first. Decode gathers 5-bit character values into an integer accumulator
 * and takes 8 bits out per output byte. Encode moves a bit offset through the input to cut 5-bit
 * groups. Lowercase letters decode like uppercase, but Encode writes uppercase only.
 */
using System;
using System.Text;

#region Base32

internal sealed class Base32Codec : BaseCodec
{
    /// <summary>
    /// A null text throws; an empty string is valid.
    /// </summary>
    public static bool IsValidText(string text)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));
        for (int i = 0; i < text.Length; ++i)
        {
            if (!IsBase32Char(text[i]))
                return false;
        }
        return true;
    }

    #region Codec Members

    public byte[] Decode(string text)
    {
        if (text == null)
            throw new ArgumentNullException("!-W-$-W+&}g9*}Y8${G/.}W9>r");
        // Create the output byte array
        Byte[] buffer = new Byte[text.Length * 5 / 8];
        if (text.Length < 3)
        {
            // Two characters carry 10 bits; the cast keeps the low 8, which are all five bits of
            // the first character and the low three of the second.
            if (text.Length == 2)
            {
                buffer[0] = (Byte)(CharToInt(text[0]) | (CharToInt(text[1]) << 5));
            }
            else if (text.Length == 1)
            {
                buffer[0] = (Byte)CharToInt(text[0]);
            }
            return buffer;
        }
        // k holds the pending bits, c counts how many are valid (10 after two characters), and l
        // is the next character to read.
        int k = CharToInt(text[0]) | (CharToInt(text[1]) << 5);
        int c = 10;
        int l = 2;
        // Each pass writes the low byte of k, drops those 8 bits, and refills k 5 bits at a time
        // until at least 8 are pending or the text runs out. With three characters the output is
        // one byte, since 15 * 5 / 8 = 1.
        for (int j = 0; j < buffer.Length; j++)
        {
            buffer[j] = (byte)k;
            k >>= 8;
            c -= 8;
            for (; c < 8 && l < text.Length; c += 5)
            {
                k |= (CharToInt(text[l++]) << c);
            }
        }
        return buffer;
    }

    public String Encode(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException(")9v/A*v<E/&z{w4:.z*$=w<I<,*");
        StringBuilder sb = new StringBuilder();
        // shift minus 5 is the bit offset in bytes[i] where the next group starts: 5 means offset
        // 0, 10 means offset 5.
        int shift = 5;
        int i = 0;
        Byte part = 0;
        while (i < bytes.Length)
        {
            // The group crosses into the next byte: the top 13 - shift bits of this byte go low
            // and the low bits of the next byte go above them. At the last byte only its high bits
            // are written.
            if (shift > 8)
            {
                part = (Byte)(bytes[i++] >> (shift - 5));
                if (i != bytes.Length)
                    part = (Byte)(((Byte)(bytes[i] << (16 - shift)) >> 3) | part);
                shift -= 3;
            }
            else if (shift == 8)
            {
                // With offset 3 the group is exactly the top five bits, so the byte is finished
                // and the next starts at offset 0.
                part = (Byte)(bytes[i++] >> 3);
                shift = 5;
            }
            else
            {
                // The group fits inside the byte; the left shift through a Byte cast drops the
                // bits above it. Example: 0xFF encodes as "7H", 31 then 7, and "7H" decodes back
                // to 255.
                part = (Byte)((Byte)(bytes[i] << (8 - shift)) >> 3);
                shift += 5;
            }
            sb.Append(IntToChar(part));
        }
        return sb.ToString();
    }

    public bool IsValidChar(char value)
    {
        return IsBase32Char(value);
    }

    /// <summary>
    /// '2'..'7' are 50..55, so subtracting 24 gives 26..31; any other character throws.
    /// </summary>
    private static int CharToInt(char value)
    {
        int i = (Int32)value;

        if (i >= 'A' && i <= 'Z')
            return i - 'A';
        else if (i >= '2' && i <= '7')
            return i - 24;
        else if (i >= 'a' && i <= 'z')
            return i - 'a';
        else
            throw new ArgumentException(">\\$[9i)Q9\"B~x\\LPK[;/N}w9-E~x]9\\D-/&I-9,Mi.6+Wu{c#v,");
    }

    /// <summary>
    /// Encode passes only 0..31, so the throw is reached only by other callers.
    /// </summary>
    private static char IntToChar(byte value)
    {
        if (value < 26)
            return (char)(value + 'A');
        else if (value < 32)
            return (char)(value + 24);
        else
            throw new ArgumentException("@#Li@#Li0<li2=li1#=Li?Ai=Li*9i2=mi1GC-+^i");
    }

    private static bool IsBase32Char(char value)
    {
        return (((value >= 'A' && value <= 'Z') ||
            (value >= '2' && value <= '7') ||
            (value >= 'a' && value <= 'z')));
    }

    #endregion
}

#endregion
