using System;
using System.IO;
using System.Xml;

/// <summary>
/// An XML-signature transform (System.Security.Cryptography.Xml) that works on the document in
/// InputDocument; the inner XML is handed on under the names its transforms use.
/// </summary>
internal abstract class XmlTransformBase : System.Security.Cryptography.Xml.Transform
{
    public XmlDocument InputDocument { get; set; }

    public abstract void SetInnerInput(XmlNodeList nodeList);

    protected abstract XmlNodeList GetNodeListOutput();

    public override void LoadInnerXml(XmlNodeList nodeList) => SetInnerInput(nodeList);

    protected override XmlNodeList GetInnerXml() => GetNodeListOutput();
}

/// <summary>
/// Decrypts one encrypted section of a document for EncryptedDataTransform; the host program
/// supplies it.
/// </summary>
internal abstract class XmlDecryptor
{
    public abstract Stream Decrypt(System.Security.Cryptography.Xml.EncryptionMethod method, System.Security.Cryptography.Xml.KeyInfo keyInfo, Stream cipherText);
}

/// <summary>
/// The messages of the XML transforms, by name; no localised table is shipped, so the name is the
/// message.
/// </summary>
internal static class ResourceMessages
{
    public static string GetString(string name) => name;
}
