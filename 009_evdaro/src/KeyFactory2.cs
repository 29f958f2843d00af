/*
 * Maps a KeyOptions value, or the byte length of a decoded key, to a newly built instance of one
 * of five CryptoContext profiles. An option or length that is not listed throws ArgumentException,
 * and the length is formatted into the message.
 */
using System;

internal static class KeyFactory2
{
	public static CryptoContext CreateProfile(KeyOptions options)
	{
		return options switch
		{
			KeyOptions.Level112 => new Profile112(), 
			KeyOptions.Level192 => new Profile192(), 
			KeyOptions.Level256 => new Profile256(), 
			KeyOptions.Level384 => new Profile384(), 
			KeyOptions.Level521 => new Profile521(), 
			_ => throw new ArgumentException(StringDecoder.mdm(StringTable.mds(12825), 58205)), 
		};
	}

	/// <summary>
	/// The length ranges do not overlap. A 48-byte public key gives Profile192, and a 47-byte one
	/// throws.
	/// </summary>
	public static CryptoContext ParsePublicKey(byte[] key)
	{
		int length = key.Length;
		if (length >= 28 && length <= 29)
		{
			return new Profile112();
		}
		if (length >= 48 && length <= 49)
		{
			return new Profile192();
		}
		if (length >= 64 && length <= 65)
		{
			return new Profile256();
		}
		if (length >= 96 && length <= 97)
		{
			return new Profile384();
		}
		if (length >= 130 && length <= 133)
		{
			return new Profile521();
		}
		throw new ArgumentException(string.Format(StringDecoder.mdm(StringTable.mds(15721), 58617), length));
	}

	/// <summary>
	/// Private key lengths map differently from public ones. A 48-byte private key gives
	/// Profile384, while a 48-byte public key gives Profile192, so callers must use the method that
	/// matches the key kind.
	/// </summary>
	public static CryptoContext ParsePrivateKey(byte[] key)
	{
		int length = key.Length;
		if (length >= 12 && length <= 14)
		{
			return new Profile112();
		}
		if (length >= 23 && length <= 25)
		{
			return new Profile192();
		}
		if (length >= 32 && length <= 33)
		{
			return new Profile256();
		}
		if (length >= 48 && length <= 49)
		{
			return new Profile384();
		}
		if (length >= 65 && length <= 66)
		{
			return new Profile521();
		}
		throw new ArgumentException(string.Format(StringDecoder.mdm(StringTable.mds(15434), 61604), length));
	}
}
