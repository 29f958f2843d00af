/*
 * Converts between byte arrays and hexadecimal text. Decode left-pads odd-length text with '0' and
 * joins each pair of characters into one byte, high nibble first, while Encode writes every byte
 * as two uppercase digits. TryDecodeHex runs Decode on a new instance and turns any exception into
 * a false result.
 */
using System;
using System.Text;

internal sealed class Base16Codec : BaseCodec
{
    #region Parsing methods

    /// <summary>
    /// On failure bytes is left null; a null text or any non-hex character makes Decode throw, and
    /// that throw becomes false here.
    /// </summary>
    public static bool TryDecodeHex(string text, out byte[] bytes)
    {
        bytes = null;
        try
        {
            Base16Codec decoder = new Base16Codec();
            bytes = decoder.Decode(text);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    #endregion

    #region Codec Members

    public byte[] Decode(string text)
    {
        if (text == null)
            throw new ArgumentNullException("@(.)30:m45li7,<m40li76+<?<8#P6#9<= fhii*.=hntli!/8$;+mg:A6");
        // make sure the string is of a valid length
        text = text.PadLeft((text.Length + 1) / 2 * 2, '0');
        // create the destination byte array
        Byte[] buffer = new Byte[(text.Length + 1) / 2];
        // After padding the length is even, so text[i + 1] always exists; "ABC" becomes "0ABC" and
        // decodes to 0x0A, 0xBC.
        for (int i = 0, j; i < text.Length; i += 2)
        {
            // The first digit fills the high nibble: 'F' then '3' gives 15 << 4 | 3 = 0xF3.
            j = CharToInt((char)text[i]) << 4 |
                CharToInt((char)text[i + 1]);
            buffer[i >> 1] = (Byte)j;
        }
        return buffer;
    }

    public string Encode(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("@(.)32:ka5#\":e(;o)8*$(8t# #5;lb4<ei4-s");
        StringBuilder sb = new StringBuilder(bytes.Length * 2);
        for (int i = 0; i < bytes.Length; ++i)
        {
            // The high nibble is written first, so 0x3C becomes "3C".
            sb.Append(IntToChar((byte)(bytes[i] >> 4)));
            sb.Append(IntToChar((byte)(bytes[i] & 15)));
        }
        return sb.ToString();
    }

    public bool IsValidChar(char value)
    {
        return IsHexChar(value);
    }

    /// <summary>
    /// Subtracting 55 maps 'A'..'F' (65..70) to 10..15, and 87 maps 'a'..'f' (97..102) the same
    /// way; other characters throw ArgumentException.
    /// </summary>
    private static int CharToInt(char value)
    {
        int i = value;

        if (i >= '0' && i <= '9')
            return i - '0';
        else if (i >= 'A' && i <= 'F')
            return i - 55;
        else if (i >= 'a' && i <= 'f')
            return i - 87;
        throw new ArgumentException("@@8!$!$.) <nq#=rkpk");
    }

    /// <summary>
    /// Encode passes only nibbles 0..15; adding 55 turns 10..15 into 'A'..'F'.
    /// </summary>
    private static char IntToChar(byte value)
    {
        if (value < 10)
            return (char)(value + '0');
        return (char)(value + 55);
    }

    private static bool IsHexChar(char value)
    {
        return (value >= 'A' && value <= 'F' ||
                value >= '0' && value <= '9' ||
                value >= 'a' && value <= 'f');
    }

    #endregion
}
