/*
 * Keeps an in-memory list of licenses and converts it to and from an XML document, with an
 * optional signature section at the end of the root element. Loading from a string, stream or file
 * goes through LoadXmlCore, which replaces the license list, the cached document and the signature
 * bytes. It also adopts the parser's verifier when none has been set. Saving to a string, stream
 * or file calls BuildDocument with the signature section included. Clear signs a document built
 * without that section, and IsEmpty checks the signature against the most recently built or loaded
 * document, so signing has to happen before a save for the signature to be written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Babel.Licensing;

/// <summary>
/// Represents the license manager that uses the XML format to persist licenses.
/// </summary>
internal class LicenseFile2 : ILicenseStore, ILicenseSigner, ILicenseIO, ISecretStore
{
    /// <summary>
    /// The signing and verifying object. It is set by a constructor or the property, or by the
    /// first load when still null. Signing and verification throw InvalidOperationException through
    /// GetLicense while it is null.
    /// </summary>
    private ISignatureVerifier _license;
    /// <summary>
    /// The working set of licenses. Loading replaces the whole list, while AddOrUpdate and Remove
    /// edit it in place.
    /// </summary>
    private List<ILicense> _licenses;
    /// <summary>
    /// Signature bytes produced by Clear or read by LoadXmlCore. A load overwrites them even when
    /// the parsed document yields none.
    /// </summary>
    private byte[] _licenseKey;
    /// <summary>
    /// The last document built by a save, serialization or signing call, or the one produced by the
    /// most recent load. IsEmpty verifies against whichever of these came last.
    /// </summary>
    private XDocument _xdocument;
    private Encoding _encoding;
    /// <summary>
    /// When set, BuildDocument adds an XML declaration and the writers stop omitting it. It starts
    /// as false, so no declaration is written by default.
    /// </summary>
    private bool _declared;
    /// <summary>
    /// Supplies the indentation setting for the stream and file writers and for Read, but not for a
    /// direct call to SerializeToString.
    /// </summary>
    private bool _useIndentation;

    /// <summary>
    /// Occurs when a package element of an unknown type has to be created while loading.
    /// </summary>
    public event EventHandler<TypeNameEventArgs> ElementNeeded;
    /// <summary>
    /// Occurs when a signature handler has to be created while loading.
    /// </summary>
    public event EventHandler<LicenseStatusEventArgs> LicenseNeeded;

    /// <summary>
    /// Gets or sets the object used to sign and verify the license document.
    /// </summary>
    public ISignatureVerifier License
    {
        get { return _license; }
        set
        {
            _license = value;
        }
    }

    /// <summary>
    /// The explicit interface member forwards to License, so both names read and write the same
    /// field.
    /// </summary>
    ISignatureVerifier ILicenseStore.Settings
    {
        get { return License; }
        set { License = value; }
    }

    /// <summary>
    /// Gets a value indicating whether a signature is present.
    /// </summary>
    public bool HasSignature
    {
        get
        {
           // A null array and a zero-length array both count as no signature. GetLicenseKey relies
           // on this check before verification.
           return _licenseKey != null && _licenseKey.Length != 0;
        }
    }

    /// <summary>
    /// Gets or sets the encoding used for serialization of license packages.
    /// </summary>
    /// <value>Returns the encoding used for XML serialization.</value>
    public Encoding TextEncoding
    {
        get { return _encoding; }
        set { _encoding = value; }
    }

    /// <summary>
    /// Gets or sets the index file declaration.
    /// </summary>
    /// <value> <c>true</c> if the XML declaration should be written; otherwise, <c>false</c>.</value>
    public bool WriteDeclaration
    {
        get { return _declared; }
        set { _declared = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the written XML is indented.
    /// </summary>
    public bool Indent
    {
        get { return _useIndentation; }
        set { _useIndentation = value; }
    }

    static LicenseFile2()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseFile2"/> class.
    /// </summary>
    /// <param name="license">The signature handler.</param>
    /// <exception cref="System.ArgumentNullException">license</exception>
    public LicenseFile2(ISignatureVerifier license)
    {
        if (license == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(86484), 61202));
        }
        License = license;
        Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseFile2"/> class.
    /// </summary>
    public LicenseFile2()
    {
       Initialize();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize() 
    {
        // Defaults are indentation on and UTF-16 little-endian text (Encoding.Unicode), which
        // BuildDocument writes into the declaration as its web name.
        _licenses = new List<ILicense>();
        _useIndentation = true;
        _encoding = Encoding.Unicode;
    }

    /// <summary>
    /// Gets the XML representation of the license document for the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>An XML representation of the licenses.</returns>
    /// <exception cref="System.ArgumentNullException">key</exception>
    public string Read(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(86519), 61760));
        }
        // The key only affects formatting. When indentation is enabled and the key differs from a
        // fixed string under case-insensitive ordinal comparison, the output is indented. A
        // matching key, or indentation disabled, gives unindented output.
        if (_useIndentation && !string.Equals(key, StringDecoder.Decode(StringTable.Get(86402), 58222), StringComparison.OrdinalIgnoreCase))
        {
            return SerializeToString(true);
        }
        return SerializeToString(false);
    }

    /// <summary>
    /// Loads the licenses from the specified XML text.
    /// </summary>
    /// <param name="xml">The XML text.</param>
    /// <exception cref="System.ArgumentNullException">xml</exception>
    public void Write(string xml)
    {
        if (xml == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(86430), 58201));
        }
        // Write and Parse behave identically and both replace the current state through
        // LoadXmlCore.
        LoadXmlCore(xml);
    }

    /// <summary>
    /// Raises the <see cref="ElementNeeded"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    private void OnElementNeeded(TypeNameEventArgs args)
    {
        // The delegate is copied to a local first, so an unsubscribe on another thread between the
        // null check and the call cannot cause a null invocation.
        EventHandler<TypeNameEventArgs> handler = ElementNeeded;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    /// <summary>
    /// Lets the nested parse host raise the event, since a C# event can only be invoked from inside
    /// its declaring class.
    /// </summary>
    internal void InvokeElementNeeded(TypeNameEventArgs args)
    {
        OnElementNeeded(args);
    }

    /// <summary>
    /// Raises the <see cref="LicenseNeeded"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    private void OnLicenseNeeded(LicenseStatusEventArgs args)
    {
        // Same local-copy pattern as OnElementNeeded. When no handler is attached, the args stay
        // unfilled and the host returns their default result.
        EventHandler<LicenseStatusEventArgs> handler = LicenseNeeded;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    internal void InvokeLicenseNeeded(LicenseStatusEventArgs args)
    {
        OnLicenseNeeded(args);
    }

    /// <summary>
    /// Gets the XML representation of the license document.
    /// </summary>
    /// <param name="createIndent">if set to <c>true</c> create indent.</param>
    /// <returns>An XML representation of the licenses.</returns>
    public string SerializeToString(bool createIndent = true)
    {
        // The rebuilt document includes the signature section and replaces the cached document.
        // Because of this, a later IsEmpty call verifies against this document rather than the one
        // that was signed.
        _xdocument = BuildDocument(true);
        XmlWriterSettings xmlSettings = new XmlWriterSettings();
        xmlSettings.Encoding = _encoding;
        xmlSettings.OmitXmlDeclaration = !_declared;
        xmlSettings.Indent = createIndent;
        StringBuilder strBuilder = new StringBuilder();
        // XmlWriter ignores XmlWriterSettings.Encoding when writing to a TextWriter and takes the
        // declared encoding from the writer's Encoding property. The wrapper reports the
        // configured encoding so the declaration matches it, instead of the UTF-16 a plain
        // StringWriter reports.
        XmlWriter writer = XmlWriter.Create(new EncodingStringWriter(strBuilder, _encoding), xmlSettings);
        using (writer)
        {
            _xdocument.Save(writer);
        }
        return strBuilder.ToString();
    }

    /// <summary>
    /// Gets the loaded licenses.
    /// </summary>
    /// <returns>An enumeration of licenses.</returns>
    public IEnumerable<ILicense> ToLicenses()
    {
        // Returns the live list rather than a copy, so later AddOrUpdate or Remove calls are
        // visible through it. A later load swaps in a new list that an earlier result does not
        // see.
        return _licenses;
    }

    /// <summary>
    /// Loads the licenses from the specified XML text.
    /// </summary>
    /// <param name="xml">The XML text.</param>
    /// <exception cref="System.ArgumentNullException">xml</exception>
    public void Parse(string xml)
    {
        if (xml == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(86302), 58131));
        }
        LoadXmlCore(xml);
    }

    /// <summary>
    /// Loads the licenses using specified XML input stream.
    /// </summary>
    /// <param name="inputStream">The input stream.</param>
    /// <exception cref="System.ArgumentNullException">inputStream</exception>
    public void SaveTo(Stream inputStream)
    {
        if (inputStream == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(91715), 60069));
        }
        // StreamReader detects the encoding from a byte order mark, or falls back to UTF-8.
        // Disposing it also disposes the caller's stream.
        using (StreamReader reader = new StreamReader(inputStream))
        {
            string xml = reader.ReadToEnd();
            LoadXmlCore(xml);
        }
    }

    /// <summary>
    /// Loads the licenses using specified XML file path.
    /// </summary>
    /// <param name="path">The input path.</param>
    /// <exception cref="System.ArgumentNullException">path</exception>
    public void LoadFromFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(91662), 57873));
        }
        // Opens the file read-only through StreamReader. A missing file surfaces as the
        // framework's file exception before any state changes.
        using (StreamReader reader = new StreamReader(path))
        {
            string xml = reader.ReadToEnd();
            LoadXmlCore(xml);
        }
    }

    /// <summary>
    /// Saves the licenses in XML format to the specified output stream.
    /// </summary>
    /// <param name="outputStream">The output stream.</param>
    /// <exception cref="System.ArgumentNullException">outputStream</exception>
    public void LoadFrom(Stream outputStream)
    {
        if (outputStream == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(96708), 60259));
        }
        // Builds the signed form of the document and caches it, the same way SerializeToString
        // does.
        _xdocument = BuildDocument(true);
        XmlWriterSettings xmlSettings = new XmlWriterSettings();
        xmlSettings.Encoding = _encoding;
        xmlSettings.OmitXmlDeclaration = !_declared;
        xmlSettings.Indent = _useIndentation;
        // Leaves the caller's stream open after the writer is disposed, unlike the reading path,
        // which closes its stream.
        xmlSettings.CloseOutput = false;
        using (XmlWriter writer = XmlWriter.Create(outputStream, xmlSettings))
        {
            _xdocument.WriteTo(writer);
        }
    }

    /// <summary>
    /// Saves the licenses in XML format to the specified file path.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <exception cref="System.ArgumentNullException">path</exception>
    public void SaveToFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(96615), 59922));
        }
        _xdocument = BuildDocument(true);
        XmlWriterSettings xmlSettings = new XmlWriterSettings();
        xmlSettings.Encoding = _encoding;
        xmlSettings.OmitXmlDeclaration = !_declared;
        xmlSettings.Indent = _useIndentation;
        // XmlWriter.Create with a path creates the file or overwrites an existing one, and the
        // encoding setting decides the bytes written to disk.
        using (XmlWriter writer = XmlWriter.Create(path, xmlSettings))
        {
            _xdocument.Save(writer);
        }
    }

    /// <summary>
    /// Adds the or update the specified license.
    /// </summary>
    /// <param name="license">The license.</param>
    /// <exception cref="System.ArgumentNullException">license</exception>
    public void AddOrUpdate(ILicense license)
    {
        if (license == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(96388), 63439));
        }
        // A match is either the same entry or the first entry with an equal Product. Removing it
        // and appending moves the updated license to the end: for [A, B, C] with a new B', the
        // result is [A, C, B'].
        int index = SearchForMatchingLicense(license);
        if(index != -1)
        {
            _licenses.RemoveAt(index);
        }
        _licenses.Add(license);
    }

    /// <summary>
    /// Removes the specified license.
    /// </summary>
    /// <param name="license">The license.</param>
    /// <returns>Returns <c>true</c> if the specified license removed, otherwise <c>false</c>.</returns>
    /// <exception cref="System.ArgumentNullException">license</exception>
    public bool Remove(ILicense license)
    {
        if (license == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(96381), 60045));
        }
        // Removes at most one entry, the first match found by SearchForMatchingLicense, even if
        // several licenses share the same Product.
        int index = SearchForMatchingLicense(license);
        if (index == -1)
        {
            return false;
        }
        _licenses.RemoveAt(index);
        return true;
    }

    /// <summary>
    /// Signs the license document.
    /// </summary>
    public void Clear()
    {
        // Throws InvalidOperationException before any document is built when no verifier is set.
        ISignatureVerifier licenseKeyProvider = GetLicense();
        // The signed content excludes the signature section, so the signature never covers itself.
        _xdocument = BuildDocument(false);
        // An XmlRsaKey receives the document text, rebuilds its own key element, and stores its
        // key bytes as the signature. BuildSignatureElement later emits that key's XML instead of
        // the generic section.
        if (licenseKeyProvider is XmlRsaKey rsaKey)
        {
            rsaKey.LoadXml(_xdocument.ToString());
            rsaKey.RebuildKeyElement();
            _licenseKey = rsaKey.KeyBytes;
            return;
        }
        XmlNormalizer normalizer = new XmlNormalizer();
        // Other verifiers sign the normalized byte form of the document, and IsEmpty must produce
        // the same normalization to verify it.
        _licenseKey = licenseKeyProvider.Sign(normalizer.ContainerToBytes(_xdocument));
    }

    /// <summary>
    /// Verifies the signature of the license document.
    /// </summary>
    /// <returns>
    /// Returns <c>true</c> if the signature is valid.
    /// </returns>
    public bool IsEmpty()
    {
        ISignatureVerifier licenseKeyProvider = GetLicense();
        // The document is fetched before the verifier type is checked, so a missing document
        // throws InvalidOperationException even on the XmlRsaKey path.
        XDocument document = GetDocument();
        if (licenseKeyProvider is XmlRsaKey rsaKey)
        {
            // An XmlRsaKey verifies against the signature state it already holds and does not use
            // the document bytes passed below.
            return rsaKey.VerifyXmlSignature();
        }
        // Throws InvalidOperationException when the signature bytes are null or empty, before any
        // verification is attempted.
        byte[] licenseKeys = GetLicenseKey();
        XmlNormalizer normalizer = new XmlNormalizer();
        return licenseKeyProvider.Verify(normalizer.ContainerToBytes(document), licenseKeys);
    }

    /// <summary>
    /// Creates the signature element.
    /// </summary>
    private XElement BuildSignatureElement()
    {
        // Returning null tells BuildDocument to add no signature section.
        if (_license == null)
        {
            return null;
        }
        // For an XmlRsaKey the section is its stored key XML parsed as an element. An empty KeyXml
        // means there is no section.
        if (_license is XmlRsaKey rsaKey)
        {
            if (!string.IsNullOrEmpty(rsaKey.KeyXml))
            {
                return XElement.Parse(rsaKey.KeyXml);
            }
            return null;
        }
        // Unlike HasSignature, this check only rejects null, so a zero-length array still yields a
        // section with empty Base64 text.
        if (_licenseKey == null)
        {
            return null;
        }
        XElement licensesElement = new XElement(StringDecoder.Decode(StringTable.Get(67161), 58802));
        // The key element records the verifier's AlgorithmName so a reader can identify the
        // algorithm.
        XElement keyElement = new XElement(StringDecoder.Decode(StringTable.Get(67091), 61758), new XAttribute(StringDecoder.Decode(StringTable.Get(68984), 59842), _license.AlgorithmName));
        licensesElement.Add(keyElement);
        // The writer appends to licensesElement, and disposing it flushes what the verifier wrote
        // after the key element and before the signature value.
        using (XmlWriter indexWriter = licensesElement.CreateWriter())
        {
            WriteLicenseXml(_license, indexWriter);
        }
        // The signature bytes are stored as Base64 text in the last child of the section.
        licensesElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(68877), 58299), Convert.ToBase64String(_licenseKey)));
        return licensesElement;
    }

    private static void WriteLicenseXml(ISignatureVerifier license, XmlWriter xmlWriter)
    {
        // Verifiers that do not implement ILicenseEventSink contribute nothing here, so the
        // section then holds only the key element and the signature value.
        ILicenseEventSink sink = license as ILicenseEventSink;
        if (sink != null)
        {
            sink.OnLicenseAdded(xmlWriter);
        }
    }

    /// <summary>
    /// Creates the license document.
    /// </summary>
    private XDocument BuildDocument(bool merge)
    {
        XNamespace licensesNamespace = XNamespace.Get(StringDecoder.Decode(StringTable.Get(69526), 62703));
        // The root element carries a prefixed namespace declaration. CreateXElement later looks up
        // a prefix on this root to qualify the type attribute of each extension.
        XDocument exportDocument = new XDocument(new object[] { new XElement(StringDecoder.Decode(StringTable.Get(69368), 58857), new XAttribute(XNamespace.Xmlns + StringDecoder.Decode(StringTable.Get(69205), 57520), licensesNamespace)) });
        if (_declared)
        {
            // The declaration uses the encoding's web name, for example "utf-16" for the default
            // Encoding.Unicode, and an empty string when the encoding is null.
            exportDocument.Declaration = new XDeclaration(StringDecoder.Decode(StringTable.Get(68043), 62004), _encoding?.WebName ?? string.Empty, string.Empty);
        }
        // Licenses are written in list order, so the order set by AddOrUpdate carries into the XML
        // and into the bytes that get signed.
        foreach (ILicense license in _licenses)
        {
            XElement licenseElement = CreateXElement(exportDocument, license);
            exportDocument.Root.Add(licenseElement);
        }
        // Passing false gives the unsigned form that Clear signs. Every save path passes true to
        // append the signature section.
        if (!merge)
            return exportDocument;
        XElement licenseComponents = BuildSignatureElement();
        if (licenseComponents != null)
        {
            exportDocument.Root.Add(licenseComponents);
        }
        return exportDocument;
    }

    /// <summary>
    /// Creates the XML element of the specified license.
    /// </summary>
    private XElement CreateXElement(XDocument document, ILicense license)
    {
        // Scalar values become attributes and are added only when present or non-blank. Dates are
        // formatted through CommonHelpers.FormatXmlDateTime.
        XElement licenseElement = new XElement(StringDecoder.Decode(StringTable.Get(67955), 58752));
        if (!string.IsNullOrWhiteSpace(license.Product))
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(67735), 60644), license.Product));
        }
        if (license.IssueDate.HasValue)
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(68137), 62117), CommonHelpers.FormatXmlDateTime(license.IssueDate.Value)));
        }
        if (license.ExpiryDate.HasValue)
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(73510), 61168), CommonHelpers.FormatXmlDateTime(license.ExpiryDate.Value)));
        }
        if (license.LastValidatedDate.HasValue)
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(73429), 63239), CommonHelpers.FormatXmlDateTime(license.LastValidatedDate.Value)));
        }
        if (!string.IsNullOrWhiteSpace(license.Type))
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(79156), 60376), license.Type));
        }
        if (license.LicenseVersion.HasValue)
        {
            licenseElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(79101), 62763), license.LicenseVersion.Value));
        }

        // Each feature string is parsed by ConnectionSettings3.Parse into parts. The Host part is
        // always written, and the user name, database and password parts are added only when not
        // null.
        foreach (string feature in license.Features)
        {
            ConnectionSettings3 settings = ConnectionSettings3.Parse(feature);
            XElement featureElement = new XElement(StringDecoder.Decode(StringTable.Get(78989), 58260));
            featureElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80504), 62640), settings.Host));
            if (settings.UserName != null)
            {
                featureElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80447), 59167), settings.UserName));
            }
            if (settings.Database != null)
            {
                featureElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117660), 60621), settings.Database));
            }
            if (settings.Password != null)
            {
                featureElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117582), 61882), settings.Password));
            }
            licenseElement.Add(featureElement);
        }

        if (license.Licensee != null)
        {
            Licensee licensee = license.Licensee;
            XElement licenseeElement = new XElement(StringDecoder.Decode(StringTable.Get(117601), 60481));
            if (!string.IsNullOrWhiteSpace(licensee.Id))
            {
                // Several elements reuse the same attribute name strings. The name used for
                // Product here also holds the licensee Id, the restriction ProductId, the
                // extension Description and node titles or tags.
                licenseeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(67735), 60644), licensee.Id));
            }
            if (!string.IsNullOrWhiteSpace(licensee.Name))
            {
                licenseeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80504), 62640), licensee.Name));
            }
            if (!string.IsNullOrWhiteSpace(licensee.Country))
            {
                licenseeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117452), 59899), licensee.Country));
            }
            if (!string.IsNullOrWhiteSpace(licensee.Company))
            {
                licenseeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117482), 60084), licensee.Company));
            }
            if (!string.IsNullOrWhiteSpace(licensee.Email))
            {
                licenseeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117381), 63159), licensee.Email));
            }
            // Binary licensee data is written as a Base64 child element and is skipped when null
            // or empty.
            if (!CommonHelpers.IsNullOrEmptyArray<byte>(licensee.Data))
            {
                licenseeElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(117431), 63291), Convert.ToBase64String(licensee.Data)));
            }
            licenseElement.Add(licenseeElement);
        }

        if (license.Restrictions != null)
        {
            ProductSettings restrictions = license.Restrictions;
            XElement restrictionsElement = new XElement(StringDecoder.Decode(StringTable.Get(117355), 62680));
            if (!string.IsNullOrWhiteSpace(restrictions.ProductId))
            {
                restrictionsElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(67735), 60644), restrictions.ProductId));
            }
            if (!string.IsNullOrWhiteSpace(restrictions.Name))
            {
                restrictionsElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80504), 62640), restrictions.Name));
            }
            if (!string.IsNullOrWhiteSpace(restrictions.ProductCompany))
            {
                restrictionsElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80447), 59167), restrictions.ProductCompany));
            }
            if (!string.IsNullOrWhiteSpace(restrictions.ProductChannel))
            {
                restrictionsElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117452), 59899), restrictions.ProductChannel));
            }
            if (!string.IsNullOrWhiteSpace(restrictions.ProductCategory))
            {
                restrictionsElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(117361), 60455), restrictions.ProductCategory));
            }
            if (!string.IsNullOrWhiteSpace(restrictions.ProductTag))
            {
                restrictionsElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(117269), 62361), restrictions.ProductTag));
            }
            licenseElement.Add(restrictionsElement);
        }

        // The tags element is added before its children are checked, so a list made only of blank
        // tags still produces an empty tags element.
        if (license.Tags.Count > 0)
        {
            XElement tagsElement = new XElement(StringDecoder.Decode(StringTable.Get(117303), 62697));
            licenseElement.Add(tagsElement);
            foreach (string tag in license.Tags)
            {
                if (!string.IsNullOrWhiteSpace(tag))
                {
                    tagsElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(120278), 60650), tag));
                }
            }
        }

        if (license.Extensions.Count > 0)
        {
            ICollection<PackageBase> extensions = license.Extensions;
            XElement extensionsElement = new XElement(StringDecoder.Decode(StringTable.Get(120314), 57511));
            // Each package is first written through an XmlWriter into the extensions element. The
            // package serializes its own content between the common attributes and the end tag.
            using (XmlWriter writer = extensionsElement.CreateWriter())
            {
                foreach (PackageBase package in extensions)
                {
                    writer.WriteStartElement(StringDecoder.Decode(StringTable.Get(122931), 63475));
                    // The type attribute is written before any other attribute on the package
                    // element. The rewrite loop below depends on this by replacing attributes[0].
                    writer.WriteAttributeString(StringDecoder.Decode(StringTable.Get(79156), 60376), package.Name);
                    if (!string.IsNullOrWhiteSpace(package.Description))
                    {
                        writer.WriteAttributeString(StringDecoder.Decode(StringTable.Get(67735), 60644), package.Description);
                    }
                    if (package.LastBuilt.HasValue)
                    {
                        writer.WriteAttributeString(StringDecoder.Decode(StringTable.Get(73510), 61168), CommonHelpers.FormatXmlDateTime(package.LastBuilt.Value));
                    }
                    WritePackage(package, writer);
                    writer.WriteEndElement();
                }
            }
            // The namespace comes from a prefix declared on the document root. The rewrite then
            // moves each extension's type attribute into that namespace while keeping its value.
            XNamespace typeNamespace = document.Root.GetNamespaceOfPrefix(StringDecoder.Decode(StringTable.Get(123809), 62840));
            foreach (XElement extensionElement in extensionsElement.Elements())
            {
                XAttribute typeAttribute = extensionElement.Attribute(StringDecoder.Decode(StringTable.Get(79156), 60376));
                List<XAttribute> attributes = extensionElement.Attributes().ToList();
                attributes[0] = new XAttribute(typeNamespace + StringDecoder.Decode(StringTable.Get(79156), 60376), typeAttribute.Value);
                // ReplaceAttributes swaps in the rebuilt list, keeping the other attributes and
                // their order.
                extensionElement.ReplaceAttributes(attributes);
            }
            licenseElement.Add(extensionsElement);
        }

        if (license.Signatures.Count > 0)
        {
            ICollection<KeyedNode> signatures = license.Signatures;
            XElement signaturesElement = new XElement(StringDecoder.Decode(StringTable.Get(123733), 58584));
            foreach (KeyedNode node in signatures)
            {
                // Nodes with a blank Name are skipped. If every node is skipped, the signatures
                // element is never attached.
                if (string.IsNullOrWhiteSpace(node.Name))
                {
                    continue;
                }
                XElement nodeElement = new XElement(StringDecoder.Decode(StringTable.Get(129172), 60681));
                if (!string.IsNullOrWhiteSpace(node.Title))
                {
                    nodeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(67735), 60644), node.Title));
                }
                nodeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80504), 62640), node.Name));
                if (node.ExpiresAt.HasValue)
                {
                    nodeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(73510), 61168), CommonHelpers.FormatXmlDateTime(node.ExpiresAt.Value)));
                }
                if (!string.IsNullOrWhiteSpace(node.Group))
                {
                    nodeElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(117269), 62361), node.Group));
                }
                // Key and payload bytes become Base64 child elements and are omitted when null or
                // empty.
                if (!CommonHelpers.IsNullOrEmptyArray<byte>(node.Key))
                {
                    nodeElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(104918), 58822), Convert.ToBase64String(node.Key)));
                }
                if (!CommonHelpers.IsNullOrEmptyArray<byte>(node.Payload))
                {
                    nodeElement.Add(new XElement(StringDecoder.Decode(StringTable.Get(117431), 63291), Convert.ToBase64String(node.Payload)));
                }
                signaturesElement.Add(nodeElement);
            }
            if (signaturesElement.Elements().Count() > 0)
            {
                licenseElement.Add(signaturesElement);
            }
        }

        if (license.Components.Count > 0)
        {
            ICollection<NameValueNode> components = license.Components;
            XElement componentsElement = new XElement(StringDecoder.Decode(StringTable.Get(104815), 63550));
            foreach (NameValueNode node in components)
            {
                // Components follow the same rule as signatures: blank names are skipped, and an
                // empty container is dropped.
                if (string.IsNullOrWhiteSpace(node.Name))
                {
                    continue;
                }
                XElement nodeElement = new XElement(StringDecoder.Decode(StringTable.Get(104688), 63721));
                if (!string.IsNullOrWhiteSpace(node.Tag))
                {
                    nodeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(67735), 60644), node.Tag));
                }
                nodeElement.Add(new XAttribute(StringDecoder.Decode(StringTable.Get(80504), 62640), node.Name));
                if (!string.IsNullOrEmpty(node.Value))
                {
                    // A non-empty value becomes the element's text content, which XElement escapes
                    // as needed.
                    nodeElement.Value = node.Value;
                }
                componentsElement.Add(nodeElement);
            }
            if (componentsElement.Elements().Count() > 0)
            {
                licenseElement.Add(componentsElement);
            }
        }
        return licenseElement;
    }

    private void WritePackage(PackageBase package, XmlWriter writer)
    {
        // A package that is not its own sink is converted through NodeConverter. When neither
        // gives a sink, the package element keeps only its attributes.
        ILicenseEventSink sink = package as ILicenseEventSink;
        if (sink == null)
        {
            sink = NodeConverter.ToEventSink(package);
        }
        if (sink != null)
        {
            sink.OnLicenseAdded(writer);
        }
    }

    private void LoadXmlCore(string xml)
    {
        // The parse host routes the reader's requests for unknown package types and signature
        // handlers to this instance's events.
        LicenseReader reader = new LicenseReader(new LicenseParseHost(this));
        reader.Load(xml);
        // Copies the parsed licenses into a new list, so the previous list object is left as it
        // was.
        _licenses = new List<ILicense>(reader.Licenses);
        _xdocument = reader.Document;
        // A verifier already set takes precedence over the one found in the XML, which is used
        // only when none is set.
        if (_license == null)
        {
            _license = reader.Verifier;
        }
        // Overwritten on every load, so a document without a signature clears any signature from
        // an earlier Clear or load.
        _licenseKey = reader.Signature;
    }

    private int SearchForMatchingLicense(ILicense license)
    {
        if (license == null)
        {
            return -1;
        }
        // Tries the same entry first, then falls back to the first entry whose Product is equal
        // under case-sensitive ordinal string equality. A null Product skips the fallback.
        int index = _licenses.IndexOf(license);
        if (index == -1 && license.Product != null)
        {
            for (int i = 0; i < _licenses.Count; i++)
            {
                if (_licenses[i].Product == license.Product)
                {
                    return i;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Shared guard for Clear and IsEmpty so that both fail with InvalidOperationException rather
    /// than a null reference.
    /// </summary>
    private ISignatureVerifier GetLicense()
    {
        if (_license == null)
        {
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(154987), 60555));
        }
        return _license;
    }

    /// <summary>
    /// Verification needs stored signature bytes, and this guard fails when HasSignature is false.
    /// </summary>
    private byte[] GetLicenseKey()
    {
        if (!HasSignature)
        {
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(154666), 61147));
        }
        return _licenseKey;
    }

    /// <summary>
    /// IsEmpty needs a document from a prior save, serialization, signing or load, and this guard
    /// fails when there has been none.
    /// </summary>
    private XDocument GetDocument()
    {
        if (_xdocument == null)
        {
            throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(155475), 60936));
        }
        return _xdocument;
    }

    /// <summary>
    /// A StringWriter whose reported Encoding is the given one, so an XmlWriter over it declares
    /// that encoding.
    /// </summary>
    private sealed class EncodingStringWriter : StringWriter
    {
        private readonly Encoding _encoding;

        public EncodingStringWriter(StringBuilder builder, Encoding encoding) : base(builder)
        {
            _encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return _encoding; }
        }
    }

    /// <summary>
    /// Bridges the license reader's callbacks to the owning LicenseFile2, so that subscribers to
    /// its events can supply objects during a load.
    /// </summary>
    private sealed class LicenseParseHost : PackageFactory, ILicenseFinderEx, ILicenseResolver, ILicenseLookup, ILicenseFinder
    {
        private LicenseFile2 _owner;

        public LicenseParseHost(LicenseFile2 owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(86005), 61472));
            }
            _owner = owner;
        }

        /// <summary>
        /// The name argument is ignored, and the lookup relies only on the key through FindLicense.
        /// </summary>
        public PackageBase FindLicenseByKey(string key, string name)
        {
            return FindLicense(key);
        }

        public override PackageBase CreateDefaultPackage(string typeName)
        {
            // A handler supplies the package by setting Context on the args. With no handler, the
            // null default is returned.
            TypeNameEventArgs args = new TypeNameEventArgs(typeName);
            _owner.InvokeElementNeeded(args);
            return args.Context;
        }

        public override ISignatureVerifier CreateDefaultHandler(string typeName)
        {
            // A handler supplies the verifier by setting Result. Otherwise the default value is
            // returned to the reader.
            LicenseStatusEventArgs args = new LicenseStatusEventArgs(typeName);
            _owner.InvokeLicenseNeeded(args);
            return args.Result;
        }
    }
}
