/*
 * Captures the content nested inside a List_x0020_Items element as one string on
 * XmlSettings.XmlSource, and writes that string back unescaped on save. ReadXml keeps an inner
 * flag across reader nodes. The flag turns on at the opening tag, whose attributes go to the base
 * TryReadAttribute, and turns off at the matching end tag. While it is on, child elements are
 * serialized whole into a shared StringBuilder, and other non-whitespace nodes add their Value.
 */
using System.IO;
using System.Xml;

internal sealed class InnerXmlPart : NodeConverter, ILicenseEventSink
{
    private readonly XmlSettings settings;

    public InnerXmlPart(XmlSettings instance) : base(instance)
    {
        settings = instance;
    }

    void ILicenseEventSink.OnLicenseLoaded(object reader) => ReadXml(reader);

    public void ReadXml(object reader)
    {
        XmlReader xmlReader = reader as XmlReader;
        if (xmlReader is null)
        {
            return;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        bool inner = false;
        XmlNodeType nodeType = XmlNodeType.None;
        while (xmlReader.Read())
        {
            nodeType = xmlReader.NodeType;

            if (nodeType == XmlNodeType.Element)
            {
                if (xmlReader.Name == "List_x0020_Items")
                {
                    inner = true;

                    for (int i = 0; i < xmlReader.AttributeCount; ++i)
                    {
                        xmlReader.MoveToAttribute(i);
                        TryReadAttribute(xmlReader);
                    }

                    xmlReader.MoveToElement();
                    continue;
                }

                if (inner)
                {
                    // Each nested element gets a fresh writer over the same StringBuilder, so
                    // successive elements are appended in document order. WriteNode copies the
                    // element with its subtree and default attributes.
                    using (StringWriter stringWriter = new StringWriter(sb))
                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                    {
                        xmlWriter.WriteNode(xmlReader, true);
                    }
                }

                continue;
            }

            if (nodeType == XmlNodeType.EndElement)
            {
                if (xmlReader.Name == "List_x0020_Items")
                {
                    inner = false;
                }

                continue;
            }

            if (inner && nodeType != XmlNodeType.Whitespace)
            {
                sb.Append(xmlReader.Value);
            }
        }

        // XmlSource is overwritten even when nothing was captured, which leaves it as an empty
        // string.
        settings.XmlSource = sb.ToString();
    }

    public void OnLicenseAdded(object writer)
    {
        if (writer is not XmlWriter xmlWriter)
        {
            return;
        }

        if (!string.IsNullOrWhiteSpace(settings.XmlSource))
        {
            xmlWriter.WriteRaw(settings.XmlSource);
        }
    }
}
