/*
 * Decrypts the encrypted parts of an XML document and exposes the result as a new XmlDocument.
 * LoadInput does all the work and must run before the other members. It builds the namespace
 * manager that DecryptSections later reuses, and it edits InputDocument in place: it removes a
 * signature node and matching child nodes, then has DecryptSections swap ciphertext for plaintext.
 * It finally copies one selected element's XML into outputDocument, which GetOutput returns. Until
 * LoadInput has run, GetOutput returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

/// <summary>
/// Decrypts the encrypted sections of a license document.
/// </summary>
internal sealed class EncryptedDataTransform : XmlTransformBase
{
    /// <summary>
    /// Created by LoadInput and shared with DecryptSections, so DecryptSections only works once
    /// LoadInput has set it.
    /// </summary>
    private XmlNamespaceManager namespaceManager;
    private XmlDocument outputDocument;
    /// <summary>
    /// DecryptSections calls Decrypt on this field, not on its parameter; LoadInput throws if it is
    /// null and any encrypted section was found.
    /// </summary>
    private XmlDecryptor decryptor;
    /// <summary>
    /// Input and output accept only XmlDocument.
    /// </summary>
    private Type[] inputTypes = new Type[] { typeof(XmlDocument) };
    private Type[] outputTypes = new Type[] { typeof(XmlDocument) };

    public EncryptedDataTransform()
    {
        // The algorithm identifier is set once here, from an encoded table entry.
        Algorithm = StringDecoder.Decode(StringTable.Get(62894), 58954);
    }

    public override Type[] InputTypes
    {
        get
        {
            return inputTypes;
        }
    }

    public override Type[] OutputTypes
    {
        get
        {
            return outputTypes;
        }
    }

    /// <summary>
    /// For each section, three child elements are looked up; a section missing any of the three is
    /// skipped silently, not treated as an error.
    /// </summary>
    private void DecryptSections(XmlNodeList sections, XmlDecryptor sectionDecryptor)
    {
        XmlElement methodElement = null;
        XmlElement keyInfoElement = null;
        XmlElement cipherDataElement = null;

        // The count is read once before the loop, so it is taken before any section's parent
        // content is replaced.
        int i = 0, j = sections.Count;
        for (; i < j; i++)
        {
            // First, get the three XML elements that indicate
            // a valid section for decryption.
            methodElement = sections[i].SelectSingleNode(
                StringDecoder.Decode(StringTable.Get(62682), 60191),
                namespaceManager) as XmlElement;
            keyInfoElement = sections[i].SelectSingleNode(
                StringDecoder.Decode(StringTable.Get(63434), 60468),
                namespaceManager) as XmlElement;
            cipherDataElement = sections[i].SelectSingleNode(
                StringDecoder.Decode(StringTable.Get(62574), 63727),
                namespaceManager) as XmlElement;

            // If we have all three elements, decrypt the data
            // and insert the decrypted data into the input
            // document.
            if (methodElement != null && keyInfoElement != null && cipherDataElement != null)
            {
                // Each helper parses its own element, giving the decryptor the method, key
                // description and cipher bytes separately.
                EncryptionMethodInfo method = new EncryptionMethodInfo();

                method.LoadXml(methodElement);

                CipherDataBuilder cipherData = new CipherDataBuilder();

                cipherData.LoadXml(cipherDataElement);

                KeyInfoBuilder keyInfo = new KeyInfoBuilder();

                keyInfo.LoadXml(keyInfoElement);

                MemoryStream cipherStream = null;
                Stream plainStream = null;
                StreamReader reader = null;

                try
                {
                    // The cipher bytes are wrapped in a memory stream so the decryptor can read
                    // them as a stream.
                    cipherStream = new MemoryStream(cipherData.CipherValue);

                    // Let the decryptor turn the ciphertext
                    // into a plaintext stream.
                    plainStream = decryptor.Decrypt(
                        method, keyInfo, cipherStream);

                    // A null or empty result counts as failure. The stream must support Length, or
                    // the check itself throws.
                    if (plainStream == null || plainStream.Length == 0)
                    {
                        // The decryptor returned null for our
                        // ciphertext, indicating failure.
                        throw new CryptographicException(
                            ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(63400), 58882)));
                    }

                    // Read the unencrypted result back out as
                    // a string.
                    reader = new StreamReader(plainStream);

                    // The plaintext is read with StreamReader's default encoding. The section's
                    // parent then takes it as its whole InnerXml, so every sibling of the section
                    // is replaced too, not only the section.
                    string plainXml = reader.ReadToEnd();

                    // Replace the original XML with its
                    // plaintext XML.
                    sections[i].ParentNode.InnerXml = plainXml;
                }
                finally
                {
                    // Each object is closed whether decryption succeeded or threw. Closing the
                    // reader also closes plainStream, and closing a stream twice is allowed.
                    if (cipherStream != null)
                        cipherStream.Close();

                    if (plainStream != null)
                        plainStream.Close();

                    if (reader != null)
                        reader.Close();
                }
            }

            methodElement = null;
            keyInfoElement = null;
            cipherDataElement = null;
        }
    }

    /// <summary>
    /// No node list output is produced; output comes only as a whole document.
    /// </summary>
    protected override XmlNodeList GetNodeListOutput()
    {
        return null;
    }

    public override object GetOutput()
    {
        return outputDocument;
    }

    public override object GetOutput(Type type)
    {
        // XmlDocument or any subclass is accepted, but the object returned is always the plain
        // XmlDocument built by LoadInput.
        if (type != typeof(XmlDocument) && !type.IsSubclassOf(typeof(XmlDocument)))
            throw new ArgumentException(
                ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(63047), 60374)),
                StringDecoder.Decode(StringTable.Get(61808), 57685));
        return GetOutput();
    }

    public override void SetInnerInput(XmlNodeList nodeList)
    {
    }

    /// <summary>
    /// The input argument is not read; the document comes from the inherited InputDocument
    /// property.
    /// </summary>
    public override void LoadInput(object input)
    {
        // Verify that we have a good input document.
        if (InputDocument == null)
            throw new CryptographicException(
                ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(61749), 59300)));

        // A fresh output document is built on each load, replacing any earlier result.
        outputDocument = new XmlDocument();

        namespaceManager = new XmlNamespaceManager(outputDocument.NameTable);

        namespaceManager.AddNamespace(
            StringDecoder.Decode(StringTable.Get(61616), 58829), 
            StringDecoder.Decode(StringTable.Get(61505), 59631));
        namespaceManager.AddNamespace(
            StringDecoder.Decode(StringTable.Get(62320), 61277), 
            StringDecoder.Decode(StringTable.Get(62213), 61520));
        namespaceManager.AddNamespace(
            StringDecoder.Decode(StringTable.Get(62095), 57456), 
            StringDecoder.Decode(StringTable.Get(62091), 60452));

        XmlElement rootElement = InputDocument.SelectSingleNode(
            StringDecoder.Decode(StringTable.Get(62052), 60736), 
            namespaceManager) as XmlElement;

        // Set before the final InnerXml copy so that whitespace in the copied XML is kept.
        outputDocument.PreserveWhitespace = true;

        if (rootElement == null)
            throw new CryptographicException(
                ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(64972), 59775)));

        XmlNode signature = rootElement.SelectSingleNode(
            StringDecoder.Decode(StringTable.Get(64702), 61441), namespaceManager) as XmlElement;
        
        // Removed from the input document itself, before decryption and copying, so the output
        // never contains it.
        if (signature != null)
            signature.ParentNode.RemoveChild(signature);

        XmlElement b_cipherData = rootElement.SelectSingleNode(
            StringDecoder.Decode(StringTable.Get(34609), 63196), 
            namespaceManager) as XmlElement;

        if (b_cipherData == null)
            throw new CryptographicException(
                ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(33184), 62767)));

        XmlNodeList encryptedNodes = b_cipherData.SelectNodes(
            StringDecoder.Decode(StringTable.Get(33050), 63524), 
            namespaceManager);

        int i = 0, j = encryptedNodes.Count;

        for (; i < j; i++)
        {
            // A node is removed only when it is not the root element and both its local name and
            // namespace URI match. The URI is the same table entry registered above with the third
            // prefix.
            if (encryptedNodes[i] != rootElement)
                if (encryptedNodes[i].LocalName == 
                    StringDecoder.Decode(StringTable.Get(32926), 57851))
                    if (encryptedNodes[i].NamespaceURI == 
                        StringDecoder.Decode(StringTable.Get(62091), 60452))
                        encryptedNodes[i].ParentNode.RemoveChild(encryptedNodes[i]);
        }

        XmlNodeList encryptedSections = b_cipherData.SelectNodes(
            StringDecoder.Decode(StringTable.Get(32937), 62042), 
            namespaceManager);

        // A decryptor is needed only when at least one section is found; with zero sections the
        // document is copied unchanged.
        if (encryptedSections.Count > 0)
        {
            if (decryptor == null)
                throw new CryptographicException(
                    ResourceMessages.GetString(StringDecoder.Decode(StringTable.Get(32771), 60299)));

            // Decode any decryptable sections.
            DecryptSections(encryptedSections, decryptor);
        }

        // Copies the selected element, now with its decrypted content, as the output document's
        // only content.
        outputDocument.InnerXml = b_cipherData.OuterXml;
    }
}
