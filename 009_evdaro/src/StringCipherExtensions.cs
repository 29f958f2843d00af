/*
 * Extension methods that turn a password or raw key bytes into a key through ComputeDigest and
 * pass that key and the text to one shared static TextCipher. The password overloads UTF-8-encode
 * the password first. The key-bytes overloads digest the bytes directly, so passing
 * Encoding.UTF8.GetBytes(p) gives the same key as passing p. Decryption must use the same password
 * and the matching form as encryption: base64, a codec, or raw bytes. Only the password or key
 * bytes are null-checked here; the text goes to the cipher as is.
 */
using System;
using System.Text;

/// <summary>
/// Extensions that encrypt and decrypt strings with a key derived from a password.
/// </summary>
internal static class StringCipherExtensions
{
    public static string EncryptWithKey(this string text, string password)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(55112), 58389));

        // The same password always yields the same key, since no salt or other per-call input is
        // added here.
        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.EncryptToBase64(text, key);
    }

    public static string EncryptWithOptions(this string text, string password, BaseCodec codec)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(55160), 60612));

        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.EncryptWithCodec(text, key, codec);
    }

    public static byte[] EncryptToBytes(this string text, string password)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(55062), 57852));

        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.EncryptToBytes(text, key);
    }

    public static string DecryptBytesWithKey(this byte[] data, string password)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54877), 58572));

        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.DecryptToString(data, key);
    }

    public static string DecryptWithKey(this string text, string password)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(57829), 61722));

        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.DecryptFromBase64(text, key);
    }

    public static string DecryptWithOptions(this string text, string password, BaseCodec codec)
    {
        if (password == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(36845), 59042));

        byte[] key = ComputeDigest(Encoding.UTF8.GetBytes(password));
        return cipher.DecryptWithCodec(text, key, codec);
    }

    public static string EncryptWithKeyBytes(this string text, byte[] keyBytes)
    {
        if (keyBytes == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(36695), 59539));

        return cipher.EncryptToBase64(text, ComputeDigest(keyBytes));
    }

    public static string DecryptWithKeyBytes(this string text, byte[] keyBytes)
    {
        if (keyBytes == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(35521), 58947));

        return cipher.DecryptFromBase64(text, ComputeDigest(keyBytes));
    }

    internal static byte[] ComputeDigest(byte[] data)
    {
        // A new digest instance is made on each call, and the whole input is hashed, so no state
        // carries over between calls.
        GuidGenerator digest = new GuidGenerator(0);
        digest.ComputeHash(data, 0, data.Length);
        return digest.Bytes;
    }

    /// <summary>
    /// A single instance is shared by every method in this class.
    /// </summary>
    private static TextCipher cipher = new TextCipher();
}
