/*
 * Holds an RSA key as a KeyMaterial (a public part plus an optional private part) together with a
 * key size, and lets the key be generated, used to sign and verify, imported and exported. The
 * import paths (RSA object, base64, key blob, PFX data, machine key container, license XML or
 * binary) replace keyMaterial and then set keySize. ExportRsa, ExportBase64 and KeyBlob call
 * EnsurePublicKey first and throw when nothing is loaded. Sign needs the private part and Verify
 * the public part. A key created from a size alone has no material until GenerateKey runs.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Xml;

/// <summary>
/// RSA key used to sign and verify licensing data.
/// </summary>
internal sealed class RsaKey : ISignatureVerifier, ILicenseEventSink, IStreamWriter, ContextEntry, ILicenseStatusInfo
{
    private int keySize;
    private KeyMaterial keyMaterial;
    private bool publicOnly;

    public bool CanExport
    {
        get { return true; }
    }

    public int KeySize
    {
        get { return keySize; }
        set
        {
            // Zero is accepted and only negatives are rejected; setting the size does not touch
            // loaded material and only affects the next GenerateKey.
            if (value < 0)
                throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(54777), 60658));
            keySize = value;
        }
    }

    public bool PublicOnly
    {
        get { return publicOnly; }
        // Only the license writers read this flag: they emit the public key when it is true and
        // write nothing or a zero length otherwise.
        set { publicOnly = value; }
    }

    public bool HasPublicKey
    {
        get
        {
            if (keyMaterial == null)
                return false;
            return keyMaterial.PublicKey != null;
        }
    }

    public bool HasPrivateKey
    {
        get
        {
            if (keyMaterial == null)
                return false;
            return keyMaterial.PrivateKey != null;
        }
    }

    public byte[] KeyBlob
    {
        get { return GetKeyBlob(); }
        set
        {
            if (value == null)
                throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54690), 61908));
            try
            {
                // LoadKeyBlob tries the private form before the public form; any failure from
                // either is rethrown as an ArgumentException, and the original exception is
                // dropped.
                LoadKeyBlob(value);
            }
            catch (Exception)
            {
                throw new ArgumentException(StringDecoder.Decode(StringTable.Get(54651), 59769));
            }
        }
    }

    public RSA Rsa
    {
        // Each read builds a new RSA object from the current material.
        get { return ExportRsa(); }
        set
        {
            if (value == null)
                throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54577), 59962));
            ImportRsa(value);
        }
    }

    public static RsaKey FromBase64(string base64)
    {
        RsaKey key = new RsaKey();
        key.ImportBase64(base64);
        return key;
    }

    public static RsaKey FromPublicKey(byte[] blob)
    {
        if (blob == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54408), 62223));

        LicenseBlob licenseBlob = new LicenseBlob(blob);
        // The blob's Payload becomes the modulus and its Checksum the public exponent, both read
        // as positive big integers, in the same argument order used in LoadPrivateKey; the
        // resulting key has no private part.
        return new RsaKey(new KeyMaterial(new RsaParameterHolder(false, new BigInteger(1, licenseBlob.Payload), new BigInteger(1, licenseBlob.Checksum))));
    }

    public static RsaKey FromEncryptedKey(byte[] data, string password = null)
    {
        if (data == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54444), 58546));

        // Password may be null and is passed through; the decoded key is imported through
        // ImportRsa, which also sets keySize.
        return new RsaKey(RsaPrivateKey2.FromPfxBytes(data, password).ToRsa());
    }

    public RsaKey(RSA rsa)
    {
        ImportRsa(rsa);
    }

    public RsaKey(RSA rsa, bool publicOnly)
    {
        ImportRsa(rsa);
        // Set after the import because ImportRsa does not touch the flag.
        PublicOnly = publicOnly;
    }

    public RsaKey(int keySize)
    {
        if (keySize < 0)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(55186), 57596));

        this.keySize = keySize;
        // keyMaterial stays null here, so Sign, Verify and the exports throw until GenerateKey is
        // called.
        PublicOnly = true;
    }

    public RsaKey() : this(1024)
    {
    }

    internal RsaKey(KeyMaterial material)
    {
        if (material == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(55121), 62650));

        keyMaterial = material;
        // The size comes from the modulus bit length, so a 2048-bit modulus gives 2048.
        keySize = material.GetKeySize();
    }

    public string AlgorithmName
    {
        get { return StringDecoder.Decode(StringTable.Get(55142), 63195); }
    }

    /// <summary>
    /// Generates a new key pair of the assigned key size.
    /// </summary>
    public void GenerateKey()
    {
        KeyPairGenerator generator = new KeyPairGenerator();
        // Uses public exponent 3, a fresh NonceSource for randomness and the current keySize.
        KeyGenParams parameters = new KeyGenParams(BigInteger.ValueOf(3L), new NonceSource(), keySize, 25);
        generator.Init(parameters);
        // Replaces any material loaded before, public or private.
        keyMaterial = new KeyMaterial(generator.GenerateKeyPair());
    }

    public byte[] Sign(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(55041), 59065));
        // A key loaded only from public data cannot sign and throws here.
        if (keyMaterial == null || keyMaterial.PrivateKey == null)
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(55103), 58105));

        // A new signer is created on each call, so no state carries over between signatures.
        RsaSigner signer = new RsaSigner(new EntropySource());
        signer.Init(true, keyMaterial.PrivateKey);
        signer.BlockUpdate(data, 0, data.Length);
        return signer.GenerateSignature();
    }

    public bool Verify(byte[] data, byte[] signature)
    {
        if (data == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54835), 60770));
        if (signature == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(63966), 62943));
        // Verification needs only the public part, so keys loaded from public blobs or license
        // data can verify.
        if (keyMaterial == null || keyMaterial.PublicKey == null)
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(63970), 57603));

        RsaSigner signer = new RsaSigner(new EntropySource());
        signer.Init(false, keyMaterial.PublicKey);
        signer.BlockUpdate(data, 0, data.Length);
        return signer.VerifySignature(signature);
    }

    void ILicenseEventSink.OnLicenseLoaded(object source)
    {
        // XML readers are checked first; a source of any other type is silently ignored.
        if (source is XmlReader xmlReader)
        {
            ReadXml(xmlReader);
            return;
        }
        if (source is BinaryReader binaryReader)
            ReadBinary(binaryReader);
    }

    private void ReadBinary(BinaryReader reader)
    {
        // Reads the length prefix written by WriteBinary; zero means no key was stored, and the
        // current material is left unchanged.
        int length = reader.ReadInt32();
        if (length > 0)
        {
            byte[] bytes = reader.ReadBytes(length);
            LoadPublicKey(bytes);
        }
    }

    private void ReadXml(XmlReader reader)
    {
        // Scans all remaining nodes; every matching element replaces the key, so the last one
        // found wins.
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == StringDecoder.Decode(StringTable.Get(36728), 57563))
                {
                    byte[] bytes = Convert.FromBase64String(reader.ReadElementContentAsString());
                    LoadPublicKey(bytes);
                }
            }
        }
    }

    void ILicenseEventSink.OnLicenseAdded(object target)
    {
        if (target is XmlWriter xmlWriter)
        {
            WriteXml(xmlWriter);
            return;
        }
        if (target is BinaryWriter binaryWriter)
            WriteBinary(binaryWriter);
    }

    private void WriteBinary(BinaryWriter writer)
    {
        // When PublicOnly is false only a zero length is written, which ReadBinary treats as no
        // key.
        if (PublicOnly)
        {
            byte[] bytes = GetKeyBytes(true);
            writer.Write(bytes.Length);
            writer.Write(bytes);
            return;
        }
        writer.Write(0);
    }

    private void WriteXml(XmlWriter writer)
    {
        // When PublicOnly is false no element is written, so ReadXml finds nothing to load.
        if (PublicOnly)
        {
            byte[] bytes = GetKeyBytes(true);
            writer.WriteElementString(StringDecoder.Decode(StringTable.Get(36652), 58556), Convert.ToBase64String(bytes));
        }
    }

    /// <summary>
    /// Saves the public or private key as PEM into the given file.
    /// </summary>
    public void SavePemFile(string path, bool publicKey)
    {
        if (path == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(36604), 58883));
        if (path.Length == 0)
            throw new ArgumentException(StringDecoder.Decode(StringTable.Get(36435), 59821));

        // Creates the file or overwrites an existing one.
        using (StreamWriter writer = new StreamWriter(path))
        {
            WritePem(writer, publicKey);
        }
    }

    void IStreamWriter.Write(Stream stream, bool publicKey) => WritePem(stream, publicKey);

    public void WritePem(Stream stream, bool publicKey)
    {
        if (stream == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(35323), 57585));

        // Disposing this writer also closes the caller's stream.
        using (StreamWriter writer = new StreamWriter(stream))
        {
            WritePem(writer, publicKey);
        }
    }

    private void WritePem(TextWriter writer, bool publicKey)
    {
        PemWriter pemWriter = new PemWriter(writer);
        if (publicKey)
        {
            pemWriter.WriteObject(new PemObject(keyMaterial.PublicKey));
            return;
        }
        pemWriter.WriteObject(new PemObject(keyMaterial.PrivateKey));
    }

    public XmlRsaKey CreateEngine()
    {
        // The engine wraps a freshly exported RSA, so it gets the private part when one is loaded.
        return new XmlRsaKey(ExportRsa());
    }

    public string ExportBase64(bool publicKey)
    {
        // The public form is DER SubjectPublicKeyInfo; the private form throws when only public
        // material is loaded.
        return Convert.ToBase64String(GetKeyBytes(publicKey));
    }

    public void ImportBase64(string base64)
    {
        if (base64 == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(35244), 59427));

        try
        {
            // Bad base64 and an undecodable blob both end in the same InvalidOperationException.
            byte[] bytes = Convert.FromBase64String(base64);
            LoadKeyBlob(bytes);
        }
        catch (Exception)
        {
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(35161), 60044));
        }
    }

    public void ImportRsa(RSA rsa)
    {
        if (rsa == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(34983), 59663));

        try
        {
            // The full pair is tried first; on a CryptographicException only the public part is
            // imported.
            keyMaterial = new KeyMaterial(RsaKeyConverter.GetRsaKeyPair(rsa));
        }
        catch (CryptographicException)
        {
            keyMaterial = new KeyMaterial(RsaKeyConverter.GetRsaPublicKey(rsa));
        }
        keySize = rsa.KeySize;
    }

    public RSA ExportRsa()
    {
        EnsurePublicKey();
        // The private part is preferred so the returned RSA can sign as well as verify.
        if (keyMaterial.PrivateKey != null)
            return RsaKeyConverter.ToRsa(keyMaterial.PrivateKey);
        return RsaKeyConverter.ToRsa(keyMaterial.PublicKey);
    }

    public static RsaKey FromPem(string path, string password = null)
    {
        if (path == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(34992), 63074));

        // The file at path is read by RsaPrivateKey2.FromPfxFile, using the optional password.
        return new RsaKey(RsaPrivateKey2.FromPfxFile(path, password).ToRsa());
    }

    [SupportedOSPlatform("Windows")]
    public static RsaKey FromCertStore(string containerName)
    {
        if (containerName == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(35787), 60389));

        RsaPrivateKey2 privateKey = RsaPrivateKey2.LoadFromMachineKeyContainer(containerName);
        // Returns null instead of throwing when the container yields no key.
        if (privateKey == null)
            return null;
        return new RsaKey(privateKey.ToRsa());
    }

    private void LoadKeyBlob(byte[] blob)
    {
        try
        {
            // Any exception from the private parse falls back to the public parse; if that also
            // fails, its exception reaches the caller.
            LoadPrivateKey(blob);
        }
        catch (Exception)
        {
            LoadPublicKey(blob);
        }
    }

    private void LoadPublicKey(byte[] blob)
    {
        RsaParameterHolder publicKey = (RsaParameterHolder)KeyDecoder.DecodePublicKey(blob);
        keyMaterial = new KeyMaterial(publicKey);
        keySize = keyMaterial.GetKeySize();
    }

    private void LoadPrivateKey(byte[] blob)
    {
        Asn1Sequence sequence = (Asn1Sequence)Asn1Decoder.Decode(blob);
        // A PKCS#1 RSAPrivateKey has nine elements (version, modulus, public and private
        // exponents, two primes, two CRT exponents, coefficient), so any other count is not a
        // private key.
        if (sequence.Count != 9)
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(35517), 59220));

        PrivateKeyInfoReader reader = new PrivateKeyInfoReader(sequence);
        // The public part is rebuilt from the modulus and public exponent of the private data.
        RsaParameterHolder publicKey = new RsaParameterHolder(false, reader.Modulus, reader.PublicExponent);
        RsaPrivateKey privateKey = new RsaPrivateKey(reader.Modulus, reader.PublicExponent, reader.PrivateExponent, reader.Prime1, reader.Prime2, reader.Exponent1, reader.Exponent2, reader.Coefficient);
        keyMaterial = new KeyMaterial(new AsymmetricPair(publicKey, privateKey));
        keySize = keyMaterial.GetKeySize();
    }

    private void EnsurePublicKey()
    {
        // Fails when nothing was loaded, for example after RsaKey(int) without GenerateKey.
        if (keyMaterial == null || keyMaterial.PublicKey == null)
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(35372), 58990));
    }

    private byte[] GetKeyBytes(bool publicKey)
    {
        EnsurePublicKey();
        if (publicKey)
            return KeyFactory.CreateSubjectPublicKeyInfo(keyMaterial.PublicKey).GetDerEncoded();
        if (keyMaterial.PrivateKey == null)
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(38316), 62989));
        return KeyInfoFactory.CreatePrivateKeyInfo(keyMaterial.PrivateKey).PrivateKey.GetEncoded();
    }

    private byte[] GetKeyBlob()
    {
        EnsurePublicKey();
        // Returns the most complete form available, in one of the two formats that LoadKeyBlob
        // tries.
        if (keyMaterial.PrivateKey == null)
            return KeyFactory.CreateSubjectPublicKeyInfo(keyMaterial.PublicKey).GetDerEncoded();
        return KeyInfoFactory.CreatePrivateKeyInfo(keyMaterial.PrivateKey).PrivateKey.GetEncoded();
    }

    /// <summary>
    /// Public and optional private part of the key.
    /// </summary>
    internal sealed class KeyMaterial
    {
        public RsaParameterHolder PublicKey;
        public RsaPrivateKey PrivateKey;

        public KeyMaterial(AsymmetricPair pair)
        {
            PublicKey = (RsaParameterHolder)pair.Public;
            PrivateKey = (RsaPrivateKey)pair.Private;
        }

        public KeyMaterial(RsaPrivateKey privateKey)
        {
            // Derives the public part from the private key's modulus and public exponent.
            PublicKey = new RsaParameterHolder(false, privateKey.Modulus, privateKey.PublicExponent);
            PrivateKey = privateKey;
        }

        public KeyMaterial(RsaParameterHolder publicKey)
        {
            // PrivateKey stays null, which is what HasPrivateKey and Sign check.
            PublicKey = publicKey;
        }

        public int GetKeySize()
        {
            BigInteger modulus = null;
            // The private modulus is preferred; either way the size is the modulus bit length.
            if (PrivateKey != null)
                modulus = PrivateKey.Modulus;
            else if (PublicKey != null)
                modulus = PublicKey.Modulus;
            return modulus.BitLength;
        }
    }
}
