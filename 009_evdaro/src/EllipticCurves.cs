// The elliptic-curve key profiles' own names for the curve arithmetic and ECDSA that
// BouncyCastle.Cryptography (served) does: curves, points, domains and the key protocol of KeyBlob.
global using ajl = Org.BouncyCastle.Math.EC.ECPoint;
global using SigningKey = Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters;
global using HeaderBlock = Org.BouncyCastle.Crypto.Parameters.ECPrivateKeyParameters;

using System;
using System.IO;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;

/// <summary>
/// The strength levels of the elliptic-curve key profiles.
/// </summary>
internal enum KeyOptions
{
    Level112 = 0,
    Level192 = 1,
    Level256 = 2,
    Level384 = 3,
    Level521 = 4
}

/// <summary>
/// One key profile: its level, encoded identifier, curve, domain and name.
/// </summary>
internal interface CryptoContext
{
    KeyOptions Level { get; }

    byte[] Encoded { get; }

    IPoint Point { get; }

    KeyDomain Domain { get; }

    string Name { get; }
}

/// <summary>
/// A curve that decodes its encoded points.
/// </summary>
internal interface IPoint
{
    ECCurve Curve { get; }

    ajl __nb79e42a475410b686db8a2fd(byte[] encoded);
}

/// <summary>
/// A prime-field curve y² = x³ + ax + b built from its prime and coefficients.
/// </summary>
internal sealed class ajg : IPoint
{
    public ajg(BigInteger prime, BigInteger a, BigInteger b)
        : this(new FpCurve(prime, a, b))
    {
    }

    internal ajg(ECCurve curve)
    {
        Curve = curve;
    }

    public ECCurve Curve { get; }

    public ajl __nb79e42a475410b686db8a2fd(byte[] encoded) => Curve.DecodePoint(encoded);
}

/// <summary>
/// A named parameter set: curve (oyf), base point (oyg), order (oyh) and cofactor (oyi).
/// </summary>
internal sealed class aqv
{
    public IPoint oyf { get; init; }

    public ajl oyg { get; init; }

    public BigInteger oyh { get; init; }

    public BigInteger oyi { get; init; }
}

internal static class arz
{
    /// <summary>
    /// The parameter set of the named curve, or null for a name that is not known.
    /// </summary>
    public static aqv luj(string name)
    {
        var parameters = Org.BouncyCastle.Asn1.X9.ECNamedCurveTable.GetByName(name);
        if (parameters == null)
        {
            return null;
        }
        return new aqv { oyf = new ajg(parameters.Curve), oyg = parameters.G, oyh = parameters.N, oyi = parameters.H };
    }
}

internal static class aij
{
    public static byte[] kjk(BigInteger value) => value.ToByteArrayUnsigned();
}

internal static class aix
{
    public static byte[] kls(string hex) => Org.BouncyCastle.Utilities.Encoders.Hex.Decode(hex);
}

/// <summary>
/// The domain of a profile: curve, base point, order and cofactor.
/// </summary>
internal sealed class KeyDomain : ECDomainParameters
{
    public KeyDomain(IPoint curve, ajl g, BigInteger n)
        : base(curve.Curve, g, n)
    {
    }

    public KeyDomain(IPoint curve, ajl g, BigInteger n, BigInteger h)
        : base(curve.Curve, g, n, h)
    {
    }
}

/// <summary>
/// The public (cia) and private (cib) key texts of a KeyBlob.
/// </summary>
internal struct KeyData
{
    public string cia;

    public string cib;
}

/// <summary>
/// The key protocol of a profile: makes key pairs, signs and verifies with ECDSA over SHA-256,
/// and packs the key texts. Keys are Base32Codec text: the uncompressed public point, the private
/// scalar.
/// </summary>
internal sealed class PayloadProtocol
{
    public PayloadProtocol(CryptoContext context)
    {
        Context = context;
    }

    public CryptoContext Context { get; }

    public byte[] Serialize(KeyData data)
    {
        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(data.cia ?? string.Empty);
            writer.Write(data.cib ?? string.Empty);
        }
        return stream.ToArray();
    }

    public KeyData Deserialize(byte[] bytes)
    {
        using var reader = new BinaryReader(new MemoryStream(bytes));
        string publicText = reader.ReadString();
        string privateText = reader.ReadString();
        return new KeyData { cia = publicText.Length == 0 ? null : publicText, cib = privateText.Length == 0 ? null : privateText };
    }

    /// <summary>
    /// Makes a new key pair on this profile's domain.
    /// </summary>
    public KeyData Unwrap()
    {
        var generator = new Org.BouncyCastle.Crypto.Generators.ECKeyPairGenerator();
        generator.Init(new ECKeyGenerationParameters(Context.Domain, new SecureRandom()));
        var pair = generator.GenerateKeyPair();
        var codec = new Base32Codec();
        return new KeyData
        {
            cia = codec.Encode(((SigningKey)pair.Public).Q.GetEncoded(false)),
            cib = codec.Encode(((HeaderBlock)pair.Private).D.ToByteArrayUnsigned())
        };
    }

    /// <summary>
    /// Signs the data with the private key text.
    /// </summary>
    public byte[] Unseal(string privateKeyText, byte[] data)
    {
        var signer = SignerUtilities.GetSigner("SHA-256withECDSA");
        signer.Init(true, new HeaderBlock(new BigInteger(1, new Base32Codec().Decode(privateKeyText)), Context.Domain));
        signer.BlockUpdate(data, 0, data.Length);
        return signer.GenerateSignature();
    }

    public bool VerifySignature(string publicKeyText, byte[] data, byte[] signature)
    {
        var signer = SignerUtilities.GetSigner("SHA-256withECDSA");
        signer.Init(false, new SigningKey(Context.Point.__nb79e42a475410b686db8a2fd(new Base32Codec().Decode(publicKeyText)), Context.Domain));
        signer.BlockUpdate(data, 0, data.Length);
        return signer.VerifySignature(signature);
    }
}
