/*
 * Holds an RSA key together with an optional XML document whose signature element can carry that
 * key. FromXml and LoadXml parse the XML and locate the signature element with a namespace-aware
 * XPath query. They pass that element to a SignedXmlVerifier, and ExtractRsa then pulls the key
 * from the verifier's mlv entries. VerifyXmlSignature checks the stored document with the held
 * key, and RebuildKeyElement signs the document root anew. WritePem exports the key as PEM for
 * both SaveToFile and the IStreamWriter path. Document operations need both a loaded document and
 * a key, or they throw InvalidOperationException.
 */
using System;
using System.Security.Cryptography;
using System.Xml;

internal class XmlRsaKey : ISignatureVerifier, IStreamWriter, ContextEntry, ILicenseStatusInfo
{
	public RSA RsaKey
	{
		get
		{
			return this.rsaKey;
		}
		set
		{
			this.rsaKey = value;
		}
	}

	public bool UseOaep
	{
		get
		{
			return this.useOaep;
		}
		set
		{
			this.useOaep = value;
		}
	}

	public byte[] KeyBytes
	{
		get
		{
			return this.keyBytes;
		}
	}

	internal string KeyXml
	{
		get
		{
			if (this.keyElement == null)
			{
				return string.Empty;
			}
			return this.keyElement.OuterXml;
		}
	}

	public XmlRsaKey(RSA rsa)
	{
		if (rsa == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(54009), 62139));
		}
		this.rsaKey = rsa;
		// Key-only instances start with an empty, non-null byte array and no document, so document
		// operations throw until LoadXml is called.
		this.keyBytes = new byte[0];
	}

	public XmlRsaKey(RSA rsa, bool useOaep)
	{
		if (rsa == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(53866), 63010));
		}
		this.rsaKey = rsa;
		this.keyBytes = new byte[0];
		this.UseOaep = useOaep;
	}

	internal XmlRsaKey(XmlDocument document, XmlElement keyElement, RSA rsa, byte[] keyBytes)
	{
		this.document = document;
		this.keyElement = keyElement;
		this.rsaKey = rsa;
		this.keyBytes = keyBytes;
	}

	public string RootName
	{
		get
		{
			return XmlRsaKey.RootNameValue;
		}
	}

	/// <summary>
	/// Signing through this interface always throws; RebuildKeyElement is what produces signatures.
	/// </summary>
	byte[] ISignatureVerifier.Sign(byte[] data)
	{
		throw new NotSupportedException(StringDecoder.mdm(StringTable.mds(57510), 57693));
	}

	bool ISignatureVerifier.Verify(byte[] data, byte[] signature)
	{
		// The result comes from VerifyXmlSignature. It throws InvalidOperationException without a
		// key or loaded document, and it returns false when the document has no signature element.
		return this.VerifyXmlSignature();
	}

	public void SaveToFile(string path, bool includePrivate)
	{
		if (path == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(57377), 62292));
		}
		if (path.Length == 0)
		{
			throw new ArgumentException(StringDecoder.mdm(StringTable.mds(58320), 62772));
		}
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(path);
		try
		{
			// Disposing the writer in finally closes the file even when WritePem throws.
			this.WritePem(streamWriter, includePrivate);
		}
		finally
		{
			if (streamWriter != null)
			{
				((IDisposable)streamWriter).Dispose();
			}
		}
	}

	string ISignatureVerifier.AlgorithmName => RootName;

	void IStreamWriter.Write(System.IO.Stream stream, bool includePrivate) => __nff8c0dca41cfb35f2bafe21d(stream, includePrivate);

	public void __nff8c0dca41cfb35f2bafe21d(System.IO.Stream stream, bool includePrivate)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(63109), 60563));
		}
		// Disposing this StreamWriter also closes the caller's stream, so the stream cannot be
		// used after the call.
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream);
		try
		{
			this.WritePem(streamWriter, includePrivate);
		}
		finally
		{
			if (streamWriter != null)
			{
				((IDisposable)streamWriter).Dispose();
			}
		}
	}

	private void WritePem(System.IO.TextWriter writer, bool includePrivate)
	{
		RsaParameterHolder rsaparameters = default(RsaParameterHolder);
		RSA rsa = this.RsaKey;
		if (rsa == null)
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(64853), 61098));
		}
		PemWriter pemWriter = new PemWriter(writer);
		// Without the private flag, only pair.ous from kuf is written; with it, the parameters
		// from kuh are written instead.
		if (!includePrivate)
		{
			AsymmetricPair pair = RsaKeyConverter.kuf(rsa);
			pemWriter.klb(new PemObject(pair.ous));
			return;
		}
		rsaparameters = RsaKeyConverter.kuh(rsa);
		pemWriter.klb(new PemObject(rsaparameters));
	}

	public bool HasPublicKey
	{
		get
		{
			RSA rsa = this.RsaKey;
			// Each check wraps the current key in a new RsaKey, so the results follow later
			// changes made through RsaKey or KeyBlob.
			return rsa != null && new RsaKey(rsa).HasPublicKey;
		}
	}

	public bool HasPrivateKey
	{
		get
		{
			RSA rsa = this.RsaKey;
			return rsa != null && new RsaKey(rsa).HasPrivateKey;
		}
	}

	public byte[] KeyBlob
	{
		get
		{
			RSA rsa = this.RsaKey;
			if (rsa != null)
			{
				return new RsaKey(rsa).KeyBlob;
			}
			return null;
		}
		set
		{
			// Setting a blob replaces the held key with the one built by RsaKey.ExportRsa. The
			// document, the key element and the key bytes stay unchanged.
			if (value == null)
			{
				throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(64732), 61046));
			}
			RsaKey key = new RsaKey();
			key.KeyBlob = value;
			this.rsaKey = key.ExportRsa();
		}
	}

	public bool HasKey
	{
		get
		{
			return this.rsaKey != null;
		}
	}

	public int KeySize
	{
		get
		{
			RSA rsa = this.rsaKey;
			if (rsa == null)
			{
				return 0;
			}
			return rsa.KeySize;
		}
	}

	public static XmlRsaKey FromXml(string xml)
	{
		if (xml == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(64558), 61282));
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(xml);
		// XML without a signature element is rejected here, whereas LoadXml accepts it and keeps
		// its previous key.
		XmlElement xmlElement = XmlRsaKey.FindSignatureElement(xmlDocument.DocumentElement);
		if (xmlElement == null)
		{
			throw new ArgumentException(StringDecoder.mdm(StringTable.mds(65481), 63495));
		}
		SignedXmlVerifier verifier = new SignedXmlVerifier();
		verifier.bvs(xmlElement);
		RSA rsa = XmlRsaKey.ExtractRsa(verifier);
		// The verifier's mlu becomes KeyBytes. The parsed document is kept, so VerifyXmlSignature
		// and RebuildKeyElement work on it; rsa may be null if no key entry matched.
		return new XmlRsaKey(xmlDocument, xmlElement, rsa, verifier.mlu);
	}

	public static XmlRsaKey FromContainer(string path, string password = null)
	{
		if (path == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(65359), 62292));
		}
		return new XmlRsaKey(RsaPrivateKey2.FromPfxFile(path, password).ToRsa());
	}

	[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
	public static XmlRsaKey FromNamedContainer(string containerName)
	{
		if (containerName == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(65406), 58053));
		}
		RsaPrivateKey2 privateKey = RsaPrivateKey2.LoadFromMachineKeyContainer(containerName);
		if (privateKey == null)
		{
			// Returns null rather than throwing when no container of that name is loaded.
			return null;
		}
		return new XmlRsaKey(privateKey.ToRsa());
	}

	public RsaKey ToKeyInfo()
	{
		return new RsaKey(this.GetRequiredRsa());
	}

	public void LoadXml(string xml)
	{
		if (xml == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(65228), 62037));
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(xml);
		// The document is replaced before the signature search, so it changes even when no
		// signature is found. keyElement is not updated here.
		this.document = xmlDocument;
		XmlElement xmlElement = XmlRsaKey.FindSignatureElement(xmlDocument.DocumentElement);
		if (xmlElement != null)
		{
			SignedXmlVerifier verifier = new SignedXmlVerifier();
			verifier.bvs(xmlElement);
			this.rsaKey = XmlRsaKey.ExtractRsa(verifier);
		}
	}

	public void RebuildKeyElement()
	{
		// The empty XPath means no node list is added to the new signature's object list.
		this.keyElement = this.ReplaceSignature(this.GetRootElement(), string.Empty);
	}

	public bool VerifyXmlSignature()
	{
		RSA rsa = this.GetRequiredRsa();
		XmlElement xml = this.GetRootElement();
		XmlElement xmlElement = XmlRsaKey.FindSignatureElement(xml);
		if (xmlElement == null)
		{
			return false;
		}
		// The verifier is built over the current root, so the check covers the document as it is
		// now, including any edits made since loading.
		SignedXmlVerifier verifier = new SignedXmlVerifier(xml);
		verifier.bvs(xmlElement);
		return verifier.bvu(rsa);
	}

	public void WriteTo2(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(36090), 61482));
		}
		this.GetRootElement().WriteTo(writer);
	}

	private RSA GetRequiredRsa()
	{
		RSA rsa = this.RsaKey;
		if (rsa == null)
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(36007), 57534));
		}
		return rsa;
	}

	private XmlElement GetRootElement()
	{
		if (this.document == null)
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(35823), 58057));
		}
		return this.document.DocumentElement;
	}

	private XmlElement ReplaceSignature(XmlElement root, string xpath)
	{
		XmlElement xmlElement = XmlRsaKey.FindSignatureElement(root);
		if (xmlElement != null)
		{
			// Removing the old signature first makes repeated calls replace it rather than add
			// another signature element.
			root.RemoveChild(xmlElement);
		}
		return this.CreateSignature(root, xpath);
	}

	private XmlElement CreateSignature(XmlElement root, string xpath)
	{
		RSA rsa = this.GetRequiredRsa();
		SignedXmlVerifier verifier = new SignedXmlVerifier(root);
		verifier.mlq = rsa;
		verifier.mls.mli = StringDecoder.mdm(StringTable.mds(38055), 57995);
		verifier.mls.mlk = StringDecoder.mdm(StringTable.mds(35744), 60502);
		XmlObjectList objectList = new XmlObjectList();
		objectList.mks = "";
		// An XPath becomes a node list only when it is non-empty; XmlEmptyItem is added in every
		// case.
		if (xpath != null && xpath.Length > 0)
		{
			KeyInfoNode xmlNodeList = XmlRsaKey.BuildNodeList(xpath);
			objectList.bsw(xmlNodeList);
		}
		objectList.bsw(new XmlEmptyItem(false));
		verifier.bvt(objectList);
		// The signature carries the public key as an RsaKeyValueElement only when UseOaep is set.
		if (this.UseOaep)
		{
			KeyInfoBuilder keyInfo = new KeyInfoBuilder();
			keyInfo.bqn(new RsaKeyValueElement(rsa));
			verifier.mlv = keyInfo;
		}
		verifier.bvv();
		// keyBytes is read after bvv, so it reflects the signature just computed. The element from
		// bvr is then appended as the root's last child.
		this.keyBytes = verifier.mlu;
		XmlElement signature = verifier.bvr();
		root.AppendChild(signature);
		return signature;
	}

	private static XmlElement FindSignatureElement(XmlElement element)
	{
		// The prefix is registered in the document's own name table so that the prefixed XPath
		// resolves. SelectSingleNode yields the first match or null.
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(element.OwnerDocument.NameTable);
		xmlNamespaceManager.AddNamespace(StringDecoder.mdm(StringTable.mds(38893), 60886), StringDecoder.mdm(StringTable.mds(38844), 62787));
		return (XmlElement)element.SelectSingleNode(StringDecoder.mdm(StringTable.mds(38683), 62363), xmlNamespaceManager);
	}

	private static KeyInfoNode BuildNodeList(string xpath)
	{
		// A scratch document holds the XPath as element text only so that SelectNodes can produce
		// a node list for the KeyInfoNode.
		XmlDocument xmlDocument = new XmlDocument();
		XmlElement xmlElement = xmlDocument.CreateElement(StringDecoder.mdm(StringTable.mds(38630), 63597));
		xmlElement.InnerText = xpath;
		KeyInfoNode node = new KeyInfoNode();
		node.__naa52cd823b66ae2f51565341(xmlElement.SelectNodes(StringDecoder.mdm(StringTable.mds(38529), 60436)));
		return node;
	}

	private static RSA ExtractRsa(SignedXmlVerifier verifier)
	{
		RSA rsa = null;
		if (verifier.mlv != null)
		{
			// The first entry that yields a key ends the search. Inside a wrapper, though, every
			// matching child is loaded and the last one wins.
			foreach (object obj in verifier.mlv)
			{
				RsaKeyValueElement keyValue = obj as RsaKeyValueElement;
				if (keyValue != null)
				{
					rsa = keyValue.mkh;
				}
				else
				{
					KeyValueWrapper wrapper = obj as KeyValueWrapper;
					if (wrapper != null && wrapper.mkq != null)
					{
						foreach (object obj2 in wrapper.mkq.ChildNodes)
						{
							XmlElement element = obj2 as XmlElement;
							if (element != null && !(element.LocalName != StringDecoder.mdm(StringTable.mds(38546), 60470)))
							{
								RsaKeyValueElement keyValue2 = new RsaKeyValueElement();
								keyValue2.__nbc4142b606ddbf000b649052(element);
								rsa = keyValue2.mkh;
							}
						}
					}
				}
				if (rsa != null)
				{
					return rsa;
				}
			}
		}
		return rsa;
	}

	/// <summary>
	/// Null is possible only through the internal constructor, or when LoadXml or FromXml finds a
	/// signature without a usable key.
	/// </summary>
	private RSA rsaKey;

	/// <summary>
	/// Set only by the internal constructor, FromXml and LoadXml; GetRootElement throws while it is
	/// null.
	/// </summary>
	private XmlDocument document;

	/// <summary>
	/// The signature element found by FromXml or created by RebuildKeyElement; KeyXml returns its
	/// OuterXml, or an empty string when it is null.
	/// </summary>
	private XmlElement keyElement;

	private byte[] keyBytes;

	private bool useOaep;

	/// <summary>
	/// Returned by RootName and, through it, as the verifier interface's AlgorithmName.
	/// </summary>
	public static readonly string RootNameValue = StringDecoder.mdm(StringTable.mds(38497), 59513);
}
