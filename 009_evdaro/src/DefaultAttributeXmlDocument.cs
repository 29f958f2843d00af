using System.Xml;

/// <summary>
/// An XML document that creates plain attributes in place of
/// default attributes.
/// </summary>
internal sealed class DefaultAttributeXmlDocument : XmlDocument
{
    /// <summary>
    /// Attributes that would be added as schema or DTD defaults are created as ordinary attributes
    /// instead.
    /// </summary>
    protected override XmlAttribute CreateDefaultAttribute(
        string prefix, string localName, string namespaceURI)
    {
        return CreateAttribute(prefix, localName, namespaceURI);
    }
}
