/*
 * Loads an RSA private key from a PKCS#12 file or byte array, a raw key blob, a Windows machine
 * key container, or an RSAParameters value, and keeps each key component as its own byte array.
 * Every loader ends in either ReadKeyBlob, which parses the binary blob layout, or
 * ImportParameters, which takes the arrays as given. ToRsa then builds a usable RSA object from
 * the stored components.
 */
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Runtime.Versioning;

internal sealed class RsaPrivateKey2
{
	private byte[] m_mods;
	private byte[] m_exp;
	private byte[] m_mod;
	private byte[] m_p;
	private byte[] m_q;
	private byte[] m_dp;
	private byte[] m_dq;
	private byte[] m_iq;
	private byte[] m_d;

	[SupportedOSPlatform("Windows")]
	public static RsaPrivateKey2 LoadFromMachineKeyContainer(string filename)
	{
		try
		{
			// Any failure is rethrown as InvalidOperationException with the original as inner
			// exception; a null name returns null instead of throwing.
			return FromCspContainer(filename);
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException("ﰯﰰﰱﰤﰩﰦﰫﰠ⧢桥，物件⚢槦桧楯楰桷Ⰰ⫂ﰲﰭﰰ", ex);
		}
	}

	public static RsaPrivateKey2 FromPfxFile(string filename, string password)
	{
		// A null or empty path yields null rather than an exception.
		if (string.IsNullOrEmpty(filename))
		{
			return null;
		}
		// Any non-null password, even an empty string, selects PKCS#12 parsing; only null makes
		// the file be read as a raw key blob.
		if (password != null)
		{
			// Exportable is needed so FromRSACertificate can export the private parameters.
			X509Certificate2 pkcs = X509CertificateLoader.LoadPkcs12FromFile(filename, password, X509KeyStorageFlags.Exportable);
			return FromRSACertificate(pkcs);
		}
		return new RsaPrivateKey2(filename);
	}

	public static RsaPrivateKey2 FromPfxBytes(byte[] blob, string password)
	{
		if (blob == null || blob.Length == 0)
		{
			return null;
		}
		// Same rule as FromPfxFile: only a null password treats the bytes as a raw key blob.
		if (password != null)
		{
			X509Certificate2 pkcs = X509CertificateLoader.LoadPkcs12(blob, password, X509KeyStorageFlags.Exportable);
			return FromRSACertificate(pkcs);
		}
		return new RsaPrivateKey2(blob);
	}

	[SupportedOSPlatform("Windows")]
	public static RsaPrivateKey2 FromCspContainer(string containerName)
	{
		if (containerName == null)
		{
			return null;
		}
		RSACryptoServiceProvider rSACryptoServiceProvider = GetRSAKeyContainerByName(containerName);
		// The exported CSP blob has the binary layout that ReadKeyBlob parses, so container keys
		// go through the same blob path.
		byte[] keyBlob = rSACryptoServiceProvider.ExportCspBlob(includePrivateParameters: true);
		return new RsaPrivateKey2(keyBlob);
	}

	[SupportedOSPlatform("Windows")]
	private static RSACryptoServiceProvider GetRSAKeyContainerByName(string keyContainerName)
	{
		CspParameters cspParams = new CspParameters(1);
		cspParams.KeyNumber = 2;
		cspParams.KeyContainerName = keyContainerName;
		// Uses the machine-wide key store rather than the current user's; without UseExistingKey,
		// a missing container is created with a new key instead of failing.
		cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
		return new RSACryptoServiceProvider(cspParams);
	}


	/// <summary>
	/// Creates RsaPrivateKey2 from the certificate's RSA private key
	/// </summary>
	private static RsaPrivateKey2 FromRSACertificate(X509Certificate2 cert)
	{
		RSA rsa = cert.GetRSAPrivateKey();
		// A certificate without an RSA private key, such as a public-only certificate, yields null
		// here and is rejected with ArgumentException.
		if (rsa == null)
		{
			throw new ArgumentException("ﰯﰭﱇﰼﰵﰰﰳﰺﰭﰦﰩﰳﰪﱨﰳﰪﰶﰣﰦﰵﰫﰶﰦﱪﰥﰱﰦﰫﰭﱰﱗﰽﱰﰪﰳﰬﰐﱇﰯﰖﰮﰱﱎﰦﰵﰴﱃﰮﱃﰬﰹﰤﱄﱄﰯ     ﰠﰵﱆﰸﰭﰸﰬﱕﱗﰝ", "ﰯﰧﰡﰦﱃ");
		}

		RSAParameters rSAParameters = rsa.ExportParameters(includePrivateParameters: true);
		return new RsaPrivateKey2(rSAParameters);
	}

	/// <summary>
	/// Leaves every component null, so ToRsa fails until ImportParameters or ReadKeyBlob fills
	/// them.
	/// </summary>
	public RsaPrivateKey2()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RsaPrivateKey2"/> class  
	/// from data stored in a binary blob.
	/// </summary>
	/// <param name="keyBlob">The binary data containing the RSA key information.</param>
	public RsaPrivateKey2(byte[] keyBlob)
	{
		ReadKeyBlob(new BinaryReader(new MemoryStream(keyBlob)));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RsaPrivateKey2"/> 
	/// class from data stored in a file.
	/// </summary>
	/// <param name="filename">The path to the file containing the key data.</param>
	public RsaPrivateKey2(string filename)
	{
		using FileStream input = File.OpenRead(filename);
		// The using declaration closes the file after parsing, including when ReadKeyBlob throws.
		ReadKeyBlob(new BinaryReader(input));
	}

	public RsaPrivateKey2(RSAParameters Parameters)
	{
		ImportParameters(Parameters);
	}

	public void ImportParameters(RSAParameters Parameters)
	{
		m_mods = null;
		// The arrays are kept by reference, so later changes to the caller's arrays show through
		// here.
		m_exp = Parameters.Exponent;
		m_mod = Parameters.Modulus;
		m_p = Parameters.P;
		m_q = Parameters.Q;
		m_dp = Parameters.DP;
		m_dq = Parameters.DQ;
		m_iq = Parameters.InverseQ;
		m_d = Parameters.D;
	}

	/// <summary>
	/// Initializes the stream reader.
	/// </summary>
	/// If successful, the current object is intialized with the outcome.
	/// <param name="inputStreamReader">The reader wrapping the binary contents of a key file.</param>
	[MemberNotNull("m_mod", "m_exp", "m_p", "m_q", "m_dp", "m_dq", "m_iq", "m_d")]
	public void ReadKeyBlob(BinaryReader inputStreamReader)
	{
		try
		{
			m_mods = null;
			// The two header bytes and the two 32-bit values below must match fixed constants; a
			// mismatch throws InvalidOperationException directly, outside the IOException handler.
			if (inputStreamReader.ReadByte() != 7)
			{
				throw new InvalidOperationException("ﮌﮐﮑﮔﮄﮟﮮﮙ⭌桥楺慰⁤牫⁹慤慴ⰱ⫂ر" + "楫⁤Ɽْﮞﮤﮠﮡﮧﮨﮦﯙﮔﮫﮝﮯﮧﮘﮣﮯﮮﮢ" + (char)277);
			}
			if (inputStreamReader.ReadByte() != 2)
			{
				throw new InvalidOperationException("ﮌﮐﮑﮔﮄﮟﮮﮙ⭌桥楺慰⁤牫⁹慤慴ⰱ⫂رﮝﮜﮜﮥﮬﮝﮡﮠﮨﮙﮦﮜﮦﮯﮨﮫﮣ⭜ⰲ橥Dﮗﮜﮜﮥﮬﮚﮚﮥﮫﮟ" + (char)347);
			}
			// This 16-bit field is skipped without a check.
			inputStreamReader.ReadUInt16();
			if (inputStreamReader.ReadUInt32() != 9216)
			{
				throw new InvalidOperationException("ﮌﮐﮑﮔﮄﮟﮮﮙ⭌桥楺慰⁤牫⁹慤慴ⰱ⫂ر" + "楫⁤Ɽْﮞﮤﮠﮡﮧﮨﮦﯙﮔﮫﮝﮯﮧﮘﮣﮯﮮﮪ" + (char)316);
			}
			if (inputStreamReader.ReadUInt32() != 843141970)
			{
				throw new InvalidOperationException("ﮌﮐﮑﮔﮄﮟﮮﮙ⭌桥楺慰⁤牫⁹慤慴ⰱ⫂ر" + "楫⁤Ɽْﮞﮤﮠﮡﮧﮨﮦﯙﮔﮫﮝﮯﮧﮘﮣﮯﮮﮥ" + (char)206);
			}
			// The key size in bits sets the length of every field that follows.
			uint num = inputStreamReader.ReadUInt32();
			m_exp = CommonHelpers.ReadReversedBytes(inputStreamReader, 4);
			// For num = 2048, count is 256 bytes for the modulus and D, and count2 is 128 bytes
			// for P, Q, DP, DQ and InverseQ; the exponent is always 4 bytes. The stream has no
			// delimiters, so the fields must be read in exactly this order.
			int count = (int)(num / 8);
			int count2 = (int)(num / 16);
			m_mod = CommonHelpers.ReadReversedBytes(inputStreamReader, count);
			m_p = CommonHelpers.ReadReversedBytes(inputStreamReader, count2);
			m_q = CommonHelpers.ReadReversedBytes(inputStreamReader, count2);
			m_dp = CommonHelpers.ReadReversedBytes(inputStreamReader, count2);
			m_dq = CommonHelpers.ReadReversedBytes(inputStreamReader, count2);
			m_iq = CommonHelpers.ReadReversedBytes(inputStreamReader, count2);
			m_d = CommonHelpers.ReadReversedBytes(inputStreamReader, count);
		}
		catch (IOException ex)
		{
			// A truncated blob raises EndOfStreamException, which is an IOException, and is
			// rewrapped here; other exceptions pass through unchanged.
			throw new InvalidOperationException("ﮌﮐﮑﮔﮄﮟ楳桯牧楥Ç" + "敳橡楴愢慴⚢旳戯⚢排桧楢潲桭ⰱ⫂ر", ex);
		}
	}

	public RSA ToRsa()
	{
		// A new provider with no named container, so the imported key is not stored in any key
		// container.
		RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();
		try
		{
			RSAParameters parameters = default(RSAParameters);
			parameters.Exponent = m_exp;
			parameters.Modulus = m_mod;
			parameters.P = m_p;
			parameters.Q = m_q;
			parameters.DP = m_dp;
			parameters.DQ = m_dq;
			parameters.InverseQ = m_iq;
			parameters.D = m_d;
			rSACryptoServiceProvider.ImportParameters(parameters);
			return rSACryptoServiceProvider;
		}
		catch
		{
			// The provider is disposed only on failure; on success the caller owns the returned
			// RSA and must dispose it.
			rSACryptoServiceProvider.Dispose();
			throw;
		}
	}
}
