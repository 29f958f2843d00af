using System;
using System.Text;

/// <summary>
/// Helper for symmetric encryption and decryption with a shared key.
/// </summary>
internal sealed class TextCipher
{
  // Construction

  /// <summary>
  /// Creates a new cipher instance.
  /// </summary>
  public TextCipher()
  {
    this.algorithm = new DefaultCipherAlgorithm();
    // With a vector source set, Process builds the transformer that uses it; the null branch in
    // Process is taken only if it is cleared.
    vectorSource = new DefaultVectorSource();
    // Both encrypt and decrypt use UTF-8, so text survives a round trip through any of the string
    // methods.
    this.encoding = System.Text.Encoding.UTF8;
  }

  // Public methods

  /// <summary>
  /// Encrypts a string using a shared key.
  /// </summary>
  /// <param name="A_value">String to encrypt.</param>
  /// <param name="A_key">Shared key for encryption.</param>
  /// <returns>Base64-encoded encrypted string.</returns>
  public string EncryptToBase64(string A_value, byte[] A_key)
  {
    // Encode the string to bytes
    var valueBytes = this.encoding.GetBytes(A_value);

    // Encrypt
    var encryptedBytes = this.Process(true, valueBytes, A_key);

    // Encode as base64
    return System.Convert.ToBase64String(encryptedBytes);
  }

  /// <summary>
  /// Same as EncryptToBase64 but returns raw bytes, for callers that store binary.
  /// </summary>
  public byte[] EncryptToBytes(string A_value, byte[] A_key)
  {
    var valueBytes = this.encoding.GetBytes(A_value);
    return this.Process(true, valueBytes, A_key);
  }

  /// <summary>
  /// The codec chooses the text form of the output; DecryptWithCodec must get the same codec to
  /// read it back.
  /// </summary>
  public string EncryptWithCodec(string A_value, byte[] A_key, BaseCodec A_codec)
  {
    var valueBytes = this.encoding.GetBytes(A_value);
    var encryptedBytes = this.Process(true, valueBytes, A_key);
    return A_codec.__n77e3f65c8beb6a0d577f0884(encryptedBytes);
  }

  public byte[] EncryptBytes(byte[] A_value, byte[] A_key)
  {
    return this.Process(true, A_value, A_key);
  }

  /// <summary>
  /// Decrypts a string encrypted with a shared key.
  /// </summary>
  /// <param name="A_base64">Base64-encoded encrypted string.</param>
  /// <param name="A_key">Shared key used during encryption.</param>
  /// <returns>Decrypted string.</returns>
  public string DecryptFromBase64(string A_base64, byte[] A_key)
  {
    // Decode the base64 input
    var encryptedBytes = System.Convert.FromBase64String(A_base64);

    // Decrypt
    var decryptedBytes = this.Process(false, encryptedBytes, A_key);

    // Convert UTF-8 bytes to string
    return this.encoding.GetString(decryptedBytes, 0, decryptedBytes.Length);
  }

  public string DecryptWithCodec(string A_value, byte[] A_key, BaseCodec A_codec)
  {
    // Decode the input with the codec
    var encryptedBytes = A_codec.__n0c9f7be7687e1dd140a43c90(A_value);

    // Decrypt
    var decryptedBytes = this.Process(false, encryptedBytes, A_key);

    // Convert UTF-8 bytes to string
    return this.encoding.GetString(decryptedBytes, 0, decryptedBytes.Length);
  }

  public string DecryptToString(byte[] A_value, byte[] A_key)
  {
    var decryptedBytes = this.Process(false, A_value, A_key);
    return this.encoding.GetString(decryptedBytes, 0, decryptedBytes.Length);
  }

  public byte[] DecryptBytes(byte[] A_value, byte[] A_key)
  {
    return this.Process(false, A_value, A_key);
  }

  /// <summary>
  /// Internal method to encrypt or decrypt bytes.
  /// </summary>
  /// <param name="A_encrypt">True to encrypt, false to decrypt.</param>
  /// <param name="A_value">Bytes to process.</param>
  /// <param name="A_key">Shared key.</param>
  /// <returns>Processed bytes.</returns>
  private byte[] Process(bool A_encrypt, byte[] A_value, byte[] A_key)
  {
    try
    {
      // A new transformer is built on every call, so no state carries over between operations; the
      // field is shared, so one instance should not be used by several threads at once.
      this.transformer = vectorSource == null 
        ? new CipherTransformer(this.algorithm) 
        : new CipherTransformer(this.algorithm, vectorSource);

      // Initialize based on direction
      if (!A_encrypt)
      {
        // Decrypt mode
        this.transformer.__ncddd8936d481b7f8c57809be(false, new ByteBuffer(A_key));
        // Process
        return this.transformer.__n7fa057a15d0b388fa82a71dc(A_value);
      }
      else
      {
        // Encrypt mode
        this.transformer.__ncddd8936d481b7f8c57809be(true, new ByteBuffer(A_key));
        // Process
        return this.transformer.__n7fa057a15d0b388fa82a71dc(A_value);
      }
    }
    catch (CryptoException ex)
    {
      // Crypto failures come back as a plain Exception with the same message; the original type
      // and stack are not kept.
      throw new Exception(ex.Message);
    }
  }

  // Member Variables

  private readonly System.Text.Encoding encoding;

  private readonly IStreamDigest algorithm;

  private CipherTransformer transformer;
  private IOutputSink vectorSource;
}
