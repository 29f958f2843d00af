// The licensing code's own names for the crypto it hands on to BouncyCastle.Cryptography and
// System.Security.Cryptography.Xml (served packages): aliases for the types, and the members that
// the code calls under other names.
global using BigInteger = Org.BouncyCastle.Math.BigInteger;
global using RsaParameterHolder = Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters;
global using RsaPrivateKey = Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters;
global using AsymmetricPair = Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair;
global using KeyPairGenerator = Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator;
global using KeyGenParams = Org.BouncyCastle.Crypto.Parameters.RsaKeyGenerationParameters;
global using NonceSource = Org.BouncyCastle.Security.SecureRandom;
global using air = Org.BouncyCastle.Crypto.IDigest;
global using akz = Org.BouncyCastle.Crypto.IDigest;
global using aku = Org.BouncyCastle.Crypto.ICipherParameters;
global using ajs = Org.BouncyCastle.Math.EC.Multiplier.PreCompInfo;
global using aln = Org.BouncyCastle.Crypto.Parameters.DHParameters;
global using amu = Org.BouncyCastle.Asn1.Asn1Encodable;
global using Asn1Decoder = Org.BouncyCastle.Asn1.Asn1Object;
global using CryptoException = Org.BouncyCastle.Crypto.CryptoException;
global using EncryptionMethodInfo = System.Security.Cryptography.Xml.EncryptionMethod;
global using CipherDataBuilder = System.Security.Cryptography.Xml.CipherData;
global using PemWriter = Org.BouncyCastle.OpenSsl.PemWriter;
global using PemObject = Org.BouncyCastle.OpenSsl.MiscPemGenerator;
global using Asn1Sequence = Org.BouncyCastle.Asn1.Asn1Sequence;
global using KeyFactory = Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory;
global using KeyInfoFactory = Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory;
global using SignedXmlVerifier = System.Security.Cryptography.Xml.SignedXml;
global using XmlObjectList = System.Security.Cryptography.Xml.Reference;
global using KeyInfoNode = System.Security.Cryptography.Xml.XmlDsigXPathTransform;
global using XmlEmptyItem = System.Security.Cryptography.Xml.XmlDsigEnvelopedSignatureTransform;
global using KeyInfoBuilder = System.Security.Cryptography.Xml.KeyInfo;
global using RsaKeyValueElement = System.Security.Cryptography.Xml.RSAKeyValue;
global using KeyValueWrapper = System.Security.Cryptography.Xml.KeyInfoNode;

using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

/// <summary>
/// The digest that the RSA signer uses.
/// </summary>
internal sealed class EntropySource
{
    /// <summary>
    /// Each call returns a new digest. The signer and the random generator each get their own,
    /// because a digest carries running state between updates.
    /// </summary>
    public air CreateSource() => new Org.BouncyCastle.Crypto.Digests.Sha256Digest();
}

/// <summary>
/// RSA signature (PKCS#1 v1.5) over the digest that the entropy source gives.
/// </summary>
internal sealed class RsaSigner : Org.BouncyCastle.Crypto.Signers.RsaDigestSigner
{
    /// <summary>
    /// RsaDigestSigner wraps the SHA-256 digest in a PKCS#1 v1.5 DigestInfo before the RSA
    /// operation.
    /// </summary>
    public RsaSigner(EntropySource source) : base(source.CreateSource())
    {
    }
}

/// <summary>
/// The fields of an RSA private key record (PKCS#1).
/// </summary>
internal sealed class PrivateKeyInfoReader
{
    private readonly Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure key;

    public PrivateKeyInfoReader(Asn1Sequence sequence)
    {
        // The sequence is parsed here, so a malformed record fails in the constructor rather than
        // on a property read.
        key = Org.BouncyCastle.Asn1.Pkcs.RsaPrivateKeyStructure.GetInstance(sequence);
    }

    public BigInteger Modulus => key.Modulus;
    public BigInteger PublicExponent => key.PublicExponent;
    public BigInteger PrivateExponent => key.PrivateExponent;
    public BigInteger Prime1 => key.Prime1;
    public BigInteger Prime2 => key.Prime2;
    public BigInteger Exponent1 => key.Exponent1;
    public BigInteger Exponent2 => key.Exponent2;
    public BigInteger Coefficient => key.Coefficient;
}

/// <summary>
/// A random generator fed by a digest (DigestRandomGenerator) under the licensing code's
/// block-writer names.
/// </summary>
internal sealed class SecureRandomProvider : IBlockWriter
{
    private readonly Org.BouncyCastle.Crypto.Prng.DigestRandomGenerator generator;

    public SecureRandomProvider(EntropySource source)
    {
        // The output depends only on the seed material added. Nothing else feeds the generator.
        generator = new Org.BouncyCastle.Crypto.Prng.DigestRandomGenerator(source.CreateSource());
    }

    public void AddSeedMaterial(byte[] seed) => generator.AddSeedMaterial(seed);

    public void AddSeedMaterial(ReadOnlySpan<byte> seed) => generator.AddSeedMaterial(seed);

    public void AddSeedMaterial(long seed) => generator.AddSeedMaterial(seed);

    public void NextBytes(byte[] bytes) => generator.NextBytes(bytes);

    public void NextBytes(byte[] bytes, int start, int len) => generator.NextBytes(bytes, start, len);

    public void NextBytes(Span<byte> bytes) => generator.NextBytes(bytes);

    /// <summary>
    /// The block-writer names map like this: Write adds seed material, and WriteBlock fills the
    /// given buffer with generated bytes. WriteBlock does not consume the buffer.
    /// </summary>
    public void Write(byte[] data) => AddSeedMaterial(data);

    public void Write(long value) => AddSeedMaterial(value);

    public void WriteBlock(byte[] data) => NextBytes(data);

    public void WriteBlock(byte[] data, int offset, int length) => NextBytes(data, offset, length);
}

internal static class KeyDecoder
{
    /// <summary>
    /// The blob is read as a DER SubjectPublicKeyInfo.
    /// </summary>
    public static AsymmetricKeyParameter DecodePublicKey(byte[] blob) => PublicKeyFactory.CreateKey(blob);
}


/// <summary>
/// Converts between .NET RSA keys and the BouncyCastle key parameters.
/// </summary>
internal static class RsaKeyConverter
{
    /// <summary>
    /// This needs an RSA instance holding its private part, since the pair is built from the
    /// private parameters.
    /// </summary>
    public static AsymmetricPair GetRsaKeyPair(RSA rsa) => DotNetUtilities.GetRsaKeyPair(rsa);

    public static RsaParameterHolder GetRsaPublicKey(RSA rsa) => DotNetUtilities.GetRsaPublicKey(rsa);

    public static RSA ToRsa(RsaParameterHolder key) => DotNetUtilities.ToRSA(key);

    // The XML key writes its PEM through these: the key pair, and the private key.
    public static AsymmetricPair kuf(RSA rsa) => DotNetUtilities.GetRsaKeyPair(rsa);

    /// <summary>
    /// The private half is returned under its base key type. It still carries the private flag.
    /// </summary>
    public static RsaParameterHolder kuh(RSA rsa) => (RsaParameterHolder)DotNetUtilities.GetRsaKeyPair(rsa).Private;

    public static RSA ToRsa(RsaPrivateKey key) => DotNetUtilities.ToRSA(key);
}

/// <summary>
/// A strong-name public key blob (12-byte header, then the RSA PUBLICKEYBLOB): Payload is the
/// modulus and Checksum the public exponent, both big-endian.
/// </summary>
internal sealed class LicenseBlob
{
    public LicenseBlob(byte[] blob)
    {
        // The bit length sits at offset 24, after the 12-byte header, the 8-byte BLOBHEADER and
        // the 4-byte magic. The exponent is at 28 and the modulus starts at 32. For a 1024-bit
        // key, length is 128 and the blob needs at least 160 bytes.
        int bits = System.BitConverter.ToInt32(blob, 24);
        int length = bits / 8;
        // Integer division drops any bits beyond a whole byte: 1023 bits gives 127 bytes.
        if (length <= 0 || blob.Length < 32 + length)
        {
            throw new System.ArgumentException("Not a public key blob.");
        }
        Payload = new byte[length];
        System.Array.Copy(blob, 32, Payload, 0, length);
        // The blob stores the modulus little-endian. Reversing it gives the big-endian order that
        // Payload promises.
        System.Array.Reverse(Payload);
        // ToUInt32 followed by GetBytes returns the same four bytes on any host, so only the
        // Reverse changes the order. 65537, stored as 01 00 01 00, becomes 00 01 00 01.
        Checksum = System.BitConverter.GetBytes(System.BitConverter.ToUInt32(blob, 28));
        System.Array.Reverse(Checksum);
    }

    public byte[] Payload { get; }

    public byte[] Checksum { get; }
}

/// <summary>
/// A key of the key-agreement group aln: public or private, compared with kuw.
/// </summary>
internal abstract class akl : AsymmetricKeyParameter
{
    protected akl(bool isPrivate) : base(isPrivate)
    {
    }

    /// <summary>
    /// The call through base is non-virtual, so a subclass's Equals override can call kuw without
    /// recursing into itself.
    /// </summary>
    protected bool kuw(akl other) => base.Equals((object)other);
}

/// <summary>
/// Writes ASN.1 objects in DER to its output; Visit writes one value.
/// </summary>
internal abstract class aos
{
    /// <summary>
    /// Each writer gets its own in-memory stream, and Write always appends to it.
    /// </summary>
    public System.IO.Stream Output { get; } = new System.IO.MemoryStream();

    public abstract void Visit(object value);

    public void Write(byte[] encoded) => Output.Write(encoded, 0, encoded.Length);

    /// <summary>
    /// Writes the DER null.
    /// </summary>
    protected void lkw() => Write(Org.BouncyCastle.Asn1.DerNull.Instance.GetDerEncoded());
}

/// <summary>
/// A stream that reads and writes through to the stream it wraps.
/// </summary>
internal class arh : System.IO.Stream
{
    protected arh(System.IO.Stream inner)
    {
        // Null is rejected here, so the pass-through members never need to check Inner.
        Inner = inner ?? throw new System.ArgumentNullException(nameof(inner));
    }

    protected System.IO.Stream Inner { get; }

    public override bool CanRead => Inner.CanRead;
    /// <summary>
    /// Seeking, Length and Position are all withheld even when Inner supports them, so callers can
    /// only move forward.
    /// </summary>
    public override bool CanSeek => false;
    public override bool CanWrite => Inner.CanWrite;
    public override long Length => throw new System.NotSupportedException();
    public override long Position { get => throw new System.NotSupportedException(); set => throw new System.NotSupportedException(); }
    public override void Flush() => Inner.Flush();
    public override int Read(byte[] buffer, int offset, int count) => Inner.Read(buffer, offset, count);
    public override int ReadByte() => Inner.ReadByte();
    public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new System.NotSupportedException();
    public override void SetLength(long value) => throw new System.NotSupportedException();
    public override void Write(byte[] buffer, int offset, int count) => Inner.Write(buffer, offset, count);
}

internal static class CryptoPackageNames
{
    extension(Asn1Object)
    {
        public static Asn1Object Decode(byte[] blob) => Asn1Object.FromByteArray(blob);
    }

    extension(Asn1Object value)
    {
        // This writes the DER form, so the output is the same however the value was first encoded.
        public void __ne7245f46996b207d1aaf27ef(aos writer) => writer.Write(value.GetDerEncoded());
    }

    extension(Asn1Encodable value)
    {
        public Asn1Object GetVisitor() => value.ToAsn1Object();
    }

    extension(Org.BouncyCastle.OpenSsl.PemWriter writer)
    {
        public void klb(Org.BouncyCastle.Utilities.IO.Pem.PemObjectGenerator item) => writer.WriteObject(item);
    }

    extension(SecureRandom random)
    {
        /// <summary>
        /// A double in [0, 1).
        /// </summary>
        public double NextUnitDouble() => random.NextDouble();
    }

    extension(AsymmetricPair pair)
    {
        public AsymmetricKeyParameter ous => pair.Public;
    }

    extension(SignedXml xml)
    {
        public void bvs(XmlElement element) => xml.LoadXml(element);
        // LoadXml must run before this, or there is no signature to check.
        public bool bvu(AsymmetricAlgorithm key) => xml.CheckSignature(key);
        public AsymmetricAlgorithm mlq { get => xml.SigningKey; set => xml.SigningKey = value; }
        public SignedInfo mls => xml.SignedInfo;
        public void bvt(Reference reference) => xml.AddReference(reference);
        public KeyInfo mlv { get => xml.KeyInfo; set => xml.KeyInfo = value; }
        // SigningKey must be set and the references added before this call. SignatureValue and
        // GetXml only hold the signature after it.
        public void bvv() => xml.ComputeSignature();
        public byte[] mlu => xml.SignatureValue;
        public XmlElement bvr() => xml.GetXml();
    }

    extension(SignedInfo info)
    {
        public string mli { get => info.CanonicalizationMethod; set => info.CanonicalizationMethod = value; }
        public string mlk { get => info.SignatureMethod; set => info.SignatureMethod = value; }
    }

    extension(Reference reference)
    {
        public string mks { get => reference.Uri; set => reference.Uri = value; }
        public void bsw(Transform transform) => reference.AddTransform(transform);
    }

    extension(XmlDsigXPathTransform transform)
    {
        // The nodes must contain the XPath element the transform evaluates.
        public void __naa52cd823b66ae2f51565341(XmlNodeList nodes) => transform.LoadInnerXml(nodes);
    }

    extension(KeyInfo keyInfo)
    {
        public void bqn(KeyInfoClause clause) => keyInfo.AddClause(clause);
    }

    extension(RSAKeyValue keyValue)
    {
        public RSA mkh => keyValue.Key;
        public void __nbc4142b606ddbf000b649052(XmlElement element) => keyValue.LoadXml(element);
    }

    extension(System.Security.Cryptography.Xml.KeyInfoNode node)
    {
        public XmlElement mkq => node.Value;
    }
}
