global using ByteBuffer = Org.BouncyCastle.Crypto.Parameters.KeyParameter;

using System;

/// <summary>
/// The block cipher of TextCipher: AES (BouncyCastle.Cryptography) behind IStreamDigest.
/// </summary>
internal sealed class DefaultCipherAlgorithm : IStreamDigest
{
    private readonly Org.BouncyCastle.Crypto.Engines.AesEngine engine = new Org.BouncyCastle.Crypto.Engines.AesEngine();
    private bool ready;

    public string Algorithm => engine.AlgorithmName;

    public void Initialize(bool forEncryption, aku parameters)
    {
        engine.Init(forEncryption, parameters);
        ready = true;
    }

    public int GetDigestSize() => engine.GetBlockSize();

    public bool IsReady => ready;

    public int Compute(byte[] input, int inputOffset, byte[] output, int outputOffset) => engine.ProcessBlock(input, inputOffset, output, outputOffset);

    public void Reset()
    {
    }
}

/// <summary>
/// The padding of TextCipher: PKCS#7 (BouncyCastle.Cryptography) behind IOutputSink.
/// </summary>
internal sealed class DefaultVectorSource : IOutputSink
{
    private readonly Org.BouncyCastle.Crypto.Paddings.Pkcs7Padding padding = new Org.BouncyCastle.Crypto.Paddings.Pkcs7Padding();

    public void AddSeedSource(NonceSource source) => padding.Init(source);

    public string Label => padding.PaddingName;

    public int WriteSpan(byte[] output, int offset) => padding.AddPadding(output, offset);

    public int WriteAll(byte[] output) => padding.PadCount(output);
}

/// <summary>
/// Runs a block cipher over a whole message block by block, padding the last block when a
/// padding is given (without one the message must fill whole blocks).
/// </summary>
internal sealed class CipherTransformer
{
    private readonly IStreamDigest cipher;
    private readonly IOutputSink padding;
    private bool forEncryption;

    public CipherTransformer(IStreamDigest cipher, IOutputSink padding = null)
    {
        this.cipher = cipher;
        this.padding = padding;
    }

    /// <summary>
    /// Sets the direction and the key.
    /// </summary>
    public void __ncddd8936d481b7f8c57809be(bool forEncryption, aku key)
    {
        this.forEncryption = forEncryption;
        cipher.Initialize(forEncryption, key);
    }

    /// <summary>
    /// Encrypts or decrypts the whole message.
    /// </summary>
    public byte[] __n7fa057a15d0b388fa82a71dc(byte[] input)
    {
        int blockSize = cipher.GetDigestSize();
        byte[] buffer;
        if (forEncryption && padding != null)
        {
            buffer = new byte[(input.Length / blockSize + 1) * blockSize];
            Array.Copy(input, buffer, input.Length);
            padding.WriteSpan(buffer, input.Length);
        }
        else
        {
            buffer = (byte[])input.Clone();
        }
        for (int offset = 0; offset < buffer.Length; offset += blockSize)
        {
            cipher.Compute(buffer, offset, buffer, offset);
        }
        if (forEncryption || padding == null)
        {
            return buffer;
        }
        int count = padding.WriteAll(buffer);
        return buffer.AsSpan(0, buffer.Length - count).ToArray();
    }
}
