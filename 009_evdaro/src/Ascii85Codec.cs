/*
 * Converts bytes to Ascii85 text and back. Each big-endian 4-byte group becomes five base-85
 * digits offset by '!' (33), and an all-zero group becomes 'z'. Encode and Decode handle a short
 * final group through AppendBlock and WriteBlock, which emit fewer characters or bytes. Decode
 * weights each digit with the Powers table, 85^4 down to 1.
 */
using System;
using System.IO;
using System.Text;

internal sealed class Ascii85Codec : BaseCodec
{
	public static bool IsValidString(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(57240), 58354));
		}
		for (int i = 0; i < text.Length; i++)
		{
			if (!Ascii85Codec.IsEncodedChar(text[i]))
			{
				return false;
			}
		}
		return true;
	}

	public string Encode(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(57254), 59793));
		}
		StringBuilder stringBuilder = new StringBuilder(data.Length * 5 / 4);
		int num = 0;
		uint num2 = 0U;
		for (int i = 0; i < data.Length; i++)
		{
			// Bytes are packed big-endian: the first byte of a group fills bits 24-31 and the
			// fourth fills bits 0-7.
			num2 |= (uint)data[i] << 24 - num * 8;
			num++;
			if (num == 4)
			{
				if (num2 == 0U)
				{
					stringBuilder.Append('z');
				}
				else
				{
					Ascii85Codec.AppendBlock(stringBuilder, num2, 0);
				}
				num = 0;
				num2 = 0U;
			}
		}
		// A partial group keeps its missing low bytes at zero and never becomes 'z'; 2 leftover
		// bytes give padding 2, so 3 of the 5 digits are written.
		if (num > 0)
		{
			Ascii85Codec.AppendBlock(stringBuilder, num2, 4 - num);
		}
		return stringBuilder.ToString();
	}

	public byte[] Decode(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(56853), 63145));
		}
		MemoryStream memoryStream = new MemoryStream(text.Length * 4 / 5);
		byte[] result;
		try
		{
			int num = 0;
			uint num2 = 0U;
			for (int i = 0; i < text.Length; i++)
			{
				// 'z' stands for a zero group only at a group boundary; inside a group it fails
				// the range check below.
				if (num == 0 && text[i] == 'z')
				{
					Ascii85Codec.WriteBlock(memoryStream, num2, 0);
				}
				else
				{
					if (text[i] < '!' || text[i] > 'u')
					{
						throw new FormatException(StringDecoder.mdm(StringTable.mds(55653), 57923));
					}
					try
					{
						// Checked arithmetic turns group values above uint.MaxValue, such as
						// "uuuuu", into a FormatException.
						num2 = checked(num2 + (uint)((ulong)Ascii85Codec.Powers[num] * (ulong)((long)(text[i] - '!'))));
					}
					catch (OverflowException inner)
					{
						throw new FormatException(StringDecoder.mdm(StringTable.mds(55512), 59781), inner);
					}
					num++;
					if (num == 5)
					{
						Ascii85Codec.WriteBlock(memoryStream, num2, 0);
						num = 0;
						num2 = 0U;
					}
				}
			}
			if (num == 1)
			{
				throw new FormatException(StringDecoder.mdm(StringTable.mds(55451), 62618));
			}
			// Missing digits are filled with 84 ('u') so that the padded value truncates back to
			// the original bytes. n trailing characters give n - 1 bytes: 3 characters mean
			// padding 2 and 2 bytes.
			if (num > 1)
			{
				for (int i = num; i < 5; i++)
				{
					try
					{
						num2 = checked(num2 + 84U * Ascii85Codec.Powers[i]);
					}
					catch (OverflowException inner2)
					{
						throw new FormatException(StringDecoder.mdm(StringTable.mds(56262), 60315), inner2);
					}
				}
				Ascii85Codec.WriteBlock(memoryStream, num2, 5 - num);
			}
			result = memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	public bool IsValidChar(char c)
	{
		return Ascii85Codec.IsEncodedChar(c);
	}

	private static bool IsEncodedChar(char c)
	{
		return (c >= '!' && c <= 'u') || c == 'z';
	}

	private static void AppendBlock(StringBuilder builder, uint value, int padding)
	{
		char[] array = new char[5];
		for (int i = 4; i >= 0; i--)
		{
			array[i] = (char)(value % 85U + 33U);
			value /= 85U;
		}
		if (padding != 0)
		{
			Array.Resize<char>(ref array, 5 - padding);
		}
		builder.Append(array);
	}

	private static void WriteBlock(Stream stream, uint value, int padding)
	{
		// padding is the number of trailing bytes to drop: 0 writes all four, 3 writes only the
		// high byte.
		stream.WriteByte((byte)(value >> 24 & 255U));
		if (padding == 3)
		{
			return;
		}
		stream.WriteByte((byte)(value >> 16 & 255U));
		if (padding == 2)
		{
			return;
		}
		stream.WriteByte((byte)(value >> 8 & 255U));
		if (padding == 1)
		{
			return;
		}
		stream.WriteByte((byte)(value & 255U));
	}

	public Ascii85Codec()
	{
	}

	private static readonly uint[] Powers = new uint[]
	{
		52200625U,
		614125U,
		7225U,
		85U,
		1U
	};
}
