/*
 * Declares the contracts that the crypto helpers are built on: ownership of a memory-mapped file,
 * entropy sources, stream copying, point transforms, block ciphers, digests, signature codecs,
 * checksums, random block writers and output sinks. Only signatures are given here, so the
 * behaviour comes from the implementers. Several providers derive from IObjectVisitorSource, so
 * each of them also exposes GetVisitor, which yields the Asn1Decoder that Asn1WriterVisitor
 * dispatches to. The chained and sized providers each return another IObjectVisitorSource, so
 * sources can be linked or resized into new ones.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;

/// <summary>
/// Deriving from IDisposable makes the holder responsible for releasing the mapped file, so callers
/// should dispose the holder rather than the MappedFile it exposes.
/// </summary>
internal interface IMappedFileHolder : IDisposable
{
    MemoryMappedFile MappedFile { get; }
}

internal interface IEntropySource
{
    air CreateSource();
}

internal interface IStreamCopier
{
    int CopyBlock(byte[] buffer, int offset, int count, Stream stream);

    int CopyBlockAsync(byte[] buffer, int offset, int count, Stream stream);

    int CopyFile(string path, Stream stream);
}

/// <summary>
/// Takes a point, a BigInteger and an ajs argument and returns a new ajl rather than a status.
/// </summary>
internal interface ITransformer
{
    ajl Transform(ajl point, BigInteger value, ajs info);
}

internal interface IBlockCipher
{
    string Name { get; }

    void Init(bool forEncryption, aku parameters);

    int GetBlockSize();

    int GetOutputSize();

    byte[] ProcessBytes(byte[] input, int offset, int length);
}

internal interface IDigestHolder
{
    void SetDigest(akz digest);

    AsymmetricPair GetDigest();
}

internal interface IStreamDigest
{
    string Algorithm { get; }

    void Initialize(bool forEncryption, aku parameters);

    int GetDigestSize();

    bool IsReady { get; }

    int Compute(byte[] input, int inputOffset, byte[] output, int outputOffset);

    void Reset();
}

/// <summary>
/// Most processing calls come in pairs: one overload returns a fresh array, and its twin writes
/// into a caller's output array from outputOffset and returns an int.
/// </summary>
internal interface IHashAlgorithm
{
    string AlgorithmName { get; }

    void Setup(bool forEncryption, aku parameters);

    int GetInputBlockSize();

    int GetPadding(int length);

    int GetBlockLength(int length);

    byte[] ProcessByte(byte input);

    int ProcessByte(byte input, byte[] output, int outputOffset);

    byte[] ProcessBytes(byte[] input);

    byte[] ProcessBytes(byte[] input, int offset, int length);

    int ProcessBytes(byte[] input, byte[] output, int outputOffset);

    int ProcessBytes(byte[] input, int offset, int length, byte[] output, int outputOffset);

    byte[] DoFinal();

    byte[] DoFinal(byte[] input);

    byte[] DoFinal(byte[] input, int offset, int length);

    int DoFinal(byte[] output, int outputOffset);

    int DoFinal(byte[] input, byte[] output, int outputOffset);

    int DoFinal(byte[] input, int offset, int length, byte[] output, int outputOffset);

    void Clear();
}

internal interface IBufferWriter
{
    string Encoding { get; }

    int GetLength();

    int GetCapacity();

    void WriteByte(byte value);

    void WriteBytes(byte[] buffer, int offset, int count);

    int ReadBytes(byte[] output, int offset);

    void Flush();
}

/// <summary>
/// Split turns a message into BigInteger parts, and VerifySignature takes a signature as the two
/// integers r and s.
/// </summary>
internal interface ISignatureCodec
{
    string Format { get; }

    void Configure(bool forSigning, aku parameters);

    BigInteger[] Split(byte[] message);

    bool VerifySignature(byte[] message, BigInteger r, BigInteger s);
}

internal interface IChecksumProvider
{
    string Checksum { get; }

    void Init(bool forSigning, aku parameters);

    void Update(byte input);

    void UpdateBytes(byte[] input, int offset, int length);

    byte[] Generate();

    bool Verify(byte[] signature);

    void Reset();
}

/// <summary>
/// Because this extends the BouncyCastle IRandomGenerator, an implementer must also supply its
/// seeding and NextBytes members; the four Write overloads here take the same shapes of argument.
/// </summary>
internal interface IBlockWriter : Org.BouncyCastle.Crypto.Prng.IRandomGenerator
{
    void Write(byte[] data);

    void Write(long value);

    void WriteBlock(byte[] data);

    void WriteBlock(byte[] data, int offset, int length);
}

internal interface IOutputSink
{
    void AddSeedSource(NonceSource source);

    string Label { get; }

    int WriteSpan(byte[] output, int offset);

    int WriteAll(byte[] output);
}

internal interface ISubStreamProvider : IObjectVisitorSource
{
    Stream OpenStream();
}

internal interface IChainedProvider : IObjectVisitorSource
{
    IObjectVisitorSource GetNext();
}

internal interface IChainedProvider2 : IObjectVisitorSource
{
    IObjectVisitorSource GetNextLink();
}

internal interface ISizedProvider : IObjectVisitorSource
{
    int Size { get; }

    /// <summary>
    /// Resize returns a source rather than changing this one, and isExplicit is passed along with
    /// the new size.
    /// </summary>
    IObjectVisitorSource Resize(int size, bool isExplicit);
}

internal interface IChainedProvider3 : IObjectVisitorSource
{
    IObjectVisitorSource GetNextStage();
}

internal interface IObjectVisitorSource
{
    Asn1Decoder GetVisitor();
}

internal interface INameProvider
{
    string GetName();
}
