/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV taken from one
 * Rfc2898DeriveBytes stream over the password and a fixed salt. Text is carried as UTF-16 bytes
 * and stored as Base64. EncryptString and DecryptString must draw the key first and the IV second,
 * or decryption fails.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

static class LicenseCrypto
{
	private static byte[] EncryptStringToBytes(byte [] array, byte[] Key, byte[] IV)
	{
		MemoryStream ms = new MemoryStream();
		Rijndael alg = Rijndael.Create();
		alg.Key = Key;
		alg.IV = IV;
		CryptoStream cs = new CryptoStream(ms,alg.CreateEncryptor(), CryptoStreamMode.Write);
					
		cs.Write(array, 0, array.Length);
		// Closing flushes the final padded block into ms; read before this, ms would miss the last
		// block, so 4 bytes from "AB" would yield nothing instead of 16.
		cs.Close();

		
		return ms.ToArray();
	}
	public static string EncryptString(string text, string password)
	{
		byte[] array = Encoding.Unicode.GetBytes(text);

		Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(password, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f });
		
		// The first 16 derived bytes become the key, the next 16 the IV.
		return System.Convert.ToBase64String(EncryptStringToBytes(array, rdb.GetBytes(16), rdb.GetBytes(16)));
	}
	private static byte[] DecryptStringToBytes(byte[] array, byte[] Key, byte[] IV)
	{

		MemoryStream ms = new MemoryStream();
		Rijndael alg = Rijndael.Create();
		alg.Key = Key;
		alg.IV = IV;
		CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

		cs.Write(array, 0, array.Length);
		// Close also checks and removes padding, so a wrong password usually throws here instead
		// of returning bytes.
		cs.Close();


		return ms.ToArray();
	}
	public static string DecryptString(string text, string password)
	{
		byte[] array = System.Convert.FromBase64String(text);


		Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(password, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f });

		byte[] decArray = DecryptStringToBytes(array, rdb.GetBytes(16), rdb.GetBytes(16));

		return Encoding.Unicode.GetString(decArray);
	}
}
