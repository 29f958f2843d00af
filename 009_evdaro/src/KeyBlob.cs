/*
 * Holds a key pair as two text strings beside a PayloadProtocol built over a CryptoContext, and
 * uses them for signing, verifying, Base64 export and import, PEM output and license XML or binary
 * persistence. Create picks the context from the decoded key lengths, or falls back to Base64
 * import when neither key passes Base32Codec.IsValidText. The protocol and the two key strings are
 * shared state. SetPublicKey swaps the protocol whenever a public key is read, and Sign, Verify,
 * ExportBase64 and WritePem throw unless the key text they need is already set.
 */
using System;

internal sealed class KeyBlob : ISignatureVerifier, ILicenseEventSink, IStreamWriter, ILicenseStatusInfo
{
	private string publicKeyText;

	private string privateKeyText;

	private PayloadProtocol protocol;

	private bool isExportable;

	/// <summary>
	/// When both keys are Base32 text, their decoded lengths must map to the same level or the call
	/// throws, and the private key's context is used. For example, a private key decoding to 32
	/// bytes and a public key decoding to 64 bytes both give Level256, so the call succeeds.
	/// </summary>
	public static KeyBlob Create(string publicKey, string privateKey = null)
	{
		bool noPublic = string.IsNullOrEmpty(publicKey);
		bool noPrivate = string.IsNullOrEmpty(privateKey);
		if (noPublic && noPrivate)
		{
			throw new ArgumentException(StringDecoder.mdm(StringTable.mds(49645), 63455));
		}
		bool publicIsText = !noPublic && Base32Codec.IsValidText(publicKey);
		bool privateIsText = !noPrivate && Base32Codec.IsValidText(privateKey);
		// Neither key passed the text check, so a non-empty public key is read as a Base64 blob
		// through ImportBase64 on a default Level112 protocol. A private key on its own in this
		// form is rejected.
		if (!publicIsText && !privateIsText)
		{
			if (!noPublic)
			{
				KeyBlob blob = new KeyBlob();
				blob.ImportBase64(publicKey);
				return blob;
			}
			throw new ArgumentException(StringDecoder.mdm(StringTable.mds(49416), 59941));
		}
		Base32Codec codec = new Base32Codec();
		CryptoContext publicContext = null;
		if (publicIsText)
		{
			publicContext = KeyFactory2.ParsePublicKey(codec.Decode(publicKey));
		}
		CryptoContext privateContext = null;
		if (privateIsText)
		{
			privateContext = KeyFactory2.ParsePrivateKey(codec.Decode(privateKey));
		}
		if (privateContext != null && publicContext != null && privateContext.Level != publicContext.Level)
		{
			throw new ArgumentException(StringDecoder.mdm(StringTable.mds(49570), 59631));
		}
		return new KeyBlob(privateContext ?? publicContext)
		{
			PublicKeyText = publicKey,
			PrivateKeyText = privateKey
		};
	}

	public KeyOptions Level => protocol.Context.Level;

	public string PublicKeyText
	{
		get
		{
			return publicKeyText;
		}
		internal set
		{
			publicKeyText = value;
		}
	}

	public string PrivateKeyText
	{
		get
		{
			return privateKeyText;
		}
		internal set
		{
			privateKeyText = value;
		}
	}

	public bool IsExportable
	{
		get
		{
			return isExportable;
		}
		set
		{
			isExportable = value;
		}
	}

	public bool HasKey
	{
		get
		{
			if (protocol != null)
			{
				return true;
			}
			return false;
		}
	}

	int ILicenseStatusInfo.KeySize
	{
		get
		{
			if (protocol == null)
			{
				return 0;
			}
			// Returns 0 when there is no protocol and -1 for any level outside the five listed.
			return protocol.Context.Level switch
			{
				KeyOptions.Level112 => 112, 
				KeyOptions.Level192 => 192, 
				KeyOptions.Level256 => 256, 
				KeyOptions.Level384 => 384, 
				KeyOptions.Level521 => 521, 
				_ => -1, 
			};
		}
	}

	public bool HasPublicKey => !string.IsNullOrEmpty(PublicKeyText);

	void IStreamWriter.Write(System.IO.Stream stream, bool publicOnly) => SaveToStream(stream, publicOnly);

	public bool HasPrivateKey => !string.IsNullOrEmpty(PrivateKeyText);

	internal PayloadProtocol Engine => protocol;

	public KeyBlob()
		: this(KeyOptions.Level112)
	{
	}

	public KeyBlob(KeyOptions options)
	{
		protocol = new PayloadProtocol(KeyFactory2.CreateProfile(options));
		IsExportable = true;
	}

	private KeyBlob(CryptoContext context)
	{
		protocol = new PayloadProtocol(context);
		IsExportable = true;
	}

	/// <summary>
	/// The public key text is required in every case, and the private key text only when publicOnly
	/// is false. The protocol serializes the pair, and the bytes are then Base64-encoded.
	/// </summary>
	public string ExportBase64(bool publicOnly)
	{
		EnsurePublicKey();
		KeyData data = default(KeyData);
		data.cia = PublicKeyText;
		if (!publicOnly)
		{
			EnsurePrivateKey();
			data.cib = PrivateKeyText;
		}
		return Convert.ToBase64String(protocol.Serialize(data));
	}

	/// <summary>
	/// The fields are assigned only after decoding and deserializing succeed. A failure in either
	/// step therefore leaves both key strings unchanged and surfaces as InvalidOperationException.
	/// </summary>
	public void ImportBase64(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(52585), 62028));
		}
		try
		{
			byte[] bytes = Convert.FromBase64String(text);
			KeyData data = protocol.Deserialize(bytes);
			publicKeyText = data.cia;
			privateKeyText = data.cib;
		}
		catch (Exception)
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(52606), 59022));
		}
	}

	public string AlgorithmName => StringDecoder.mdm(StringTable.mds(57270), 60017);

	/// <summary>
	/// Overwrites both key strings with whatever protocol.Unwrap returns, including null values.
	/// </summary>
	public void LoadKeys()
	{
		KeyData data = protocol.Unwrap();
		publicKeyText = data.cia;
		privateKeyText = data.cib;
	}

	/// <summary>
	/// Requires the private key text and passes it, together with the data, to protocol.Unseal.
	/// </summary>
	public byte[] Sign(byte[] data)
	{
		string text = PrivateKeyText;
		if (string.IsNullOrEmpty(text))
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(57158), 59477));
		}
		return protocol.Unseal(text, data);
	}

	public bool Verify(byte[] data, byte[] signature)
	{
		string text = PublicKeyText;
		if (string.IsNullOrEmpty(text))
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(57060), 60846));
		}
		return protocol.VerifySignature(text, data, signature);
	}

	/// <summary>
	/// Picks the reader by its runtime type. Sources of any other type are ignored.
	/// </summary>
	void ILicenseEventSink.OnLicenseLoaded(object source)
	{
		if (source is System.Xml.XmlReader xmlReader)
		{
			ReadXml(xmlReader);
		}
		else if (source is System.IO.BinaryReader binaryReader)
		{
			ReadBinary(binaryReader);
		}
	}

	/// <summary>
	/// An empty string is what WriteBinary writes when there is no key or export is off. In that
	/// case the protocol and key strings keep their current values.
	/// </summary>
	private void ReadBinary(System.IO.BinaryReader reader)
	{
		string text = reader.ReadString();
		if (text.Length > 0)
		{
			SetPublicKey(text);
		}
	}

	/// <summary>
	/// Scans every element to the end of the reader. A public key element rebuilds the protocol
	/// through SetPublicKey, while a private key element only sets the text and leaves the protocol
	/// as it is.
	/// </summary>
	private void ReadXml(System.Xml.XmlReader reader)
	{
		while (reader.Read())
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				continue;
			}
			if (reader.Name == StringDecoder.mdm(StringTable.mds(56945), 62193))
			{
				if (reader.Read())
				{
					string text = reader.ReadContentAsString();
					SetPublicKey(text);
				}
			}
			else if (reader.Name == StringDecoder.mdm(StringTable.mds(55788), 61043) && reader.Read())
			{
				privateKeyText = reader.ReadContentAsString();
			}
		}
	}

	void ILicenseEventSink.OnLicenseAdded(object target)
	{
		if (target is System.Xml.XmlWriter xmlWriter)
		{
			WriteXml(xmlWriter);
		}
		else if (target is System.IO.BinaryWriter binaryWriter)
		{
			WriteBinary(binaryWriter);
		}
	}

	/// <summary>
	/// Writes exactly one string in every case so that ReadBinary stays in step. The string is
	/// empty when the public key is null or IsExportable is false.
	/// </summary>
	private void WriteBinary(System.IO.BinaryWriter writer)
	{
		string text = PublicKeyText;
		if (text == null)
		{
			text = string.Empty;
		}
		if (IsExportable)
		{
			writer.Write(text);
		}
		else
		{
			writer.Write(string.Empty);
		}
	}

	/// <summary>
	/// Writes no element when export is off or the public key is blank. The private key is never
	/// written here.
	/// </summary>
	private void WriteXml(System.Xml.XmlWriter writer)
	{
		if (IsExportable)
		{
			string text = PublicKeyText;
			if (!CommonHelpers.IsNullOrWhiteSpaceText(text))
			{
				writer.WriteElementString(StringDecoder.mdm(StringTable.mds(56045), 58642), text);
			}
		}
	}

	/// <summary>
	/// Disposing the writer at the end of the using scope flushes and closes the file.
	/// </summary>
	public void SaveToFile(string path, bool publicOnly)
	{
		if (path == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(56049), 61948));
		}
		using System.IO.StreamWriter writer = new System.IO.StreamWriter(path);
		WritePem(writer, publicOnly);
	}

	/// <summary>
	/// Disposing the StreamWriter also closes the stream the caller passed in.
	/// </summary>
	public void SaveToStream(System.IO.Stream stream, bool publicOnly)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(55983), 61444));
		}
		using System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
		WritePem(writer, publicOnly);
	}

	/// <summary>
	/// Both branches decode the key with the current Engine context, so the key must match that
	/// context's level. The public path turns the decoded bytes into a point on context.Point for a
	/// SigningKey. The private path turns the bytes into a BigInteger for a HeaderBlock.
	/// </summary>
	private void WritePem(System.IO.TextWriter writer, bool publicOnly)
	{
		PemWriter pemWriter = new PemWriter(writer);
		if (publicOnly)
		{
			EnsurePublicKey();
			Base32Codec codec = new Base32Codec();
			CryptoContext context = Engine.Context;
			SigningKey publicKey = new SigningKey(context.Point.__nb79e42a475410b686db8a2fd(codec.Decode(PublicKeyText)), context.Domain);
			pemWriter.klb(new PemObject(publicKey));
			return;
		}
		EnsurePrivateKey();
		Base32Codec privateCodec = new Base32Codec();
		CryptoContext privateContext = Engine.Context;
		HeaderBlock privateKey = new HeaderBlock(new BigInteger(privateCodec.Decode(PrivateKeyText)), privateContext.Domain);
		pemWriter.klb(new PemObject(privateKey));
	}

	/// <summary>
	/// Builds a new protocol whose level follows the decoded length, so Level and KeySize track the
	/// key that was loaded last.
	/// </summary>
	private void SetPublicKey(string text)
	{
		Base32Codec codec = new Base32Codec();
		protocol = new PayloadProtocol(KeyFactory2.ParsePublicKey(codec.Decode(text)));
		publicKeyText = text;
	}

	private void EnsurePublicKey()
	{
		if (string.IsNullOrEmpty(PublicKeyText))
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(55994), 61019));
		}
	}

	private void EnsurePrivateKey()
	{
		if (string.IsNullOrEmpty(PrivateKeyText))
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(60502), 59705));
		}
	}
}
