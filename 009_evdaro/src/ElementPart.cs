/*
 * Fills a TokenDataRule from child elements of the XML read at load, and writes them back on save.
 * ReadXml walks the whole reader. Attributes of Action_x0020_Handler are only offered to the base
 * TryReadAttribute, File_x0020_Name text becomes Token, and el text is decoded from Base64 into
 * Data. OnLicenseAdded reverses the last two and emits each element only when it has content.
 */
using System;
using System.Xml;

internal sealed class ElementPart : NodeConverter, ILicenseEventSink
{
    private readonly TokenDataRule rule;

    public ElementPart(TokenDataRule instance) : base(instance)
    {
        rule = instance;
    }

    void ILicenseEventSink.OnLicenseLoaded(object reader) => ReadXml(reader);

    public void ReadXml(object reader)
    {
        XmlReader xmlReader = reader as XmlReader;
        if (xmlReader is null)
        {
            return;
        }

        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.Name == "Action_x0020_Handler")
                {
                    for (int i = 0; i < xmlReader.AttributeCount; ++i)
                    {
                        xmlReader.MoveToAttribute(i);
                        TryReadAttribute(xmlReader);
                    }
                }
                else if (xmlReader.Name == "File_x0020_Name")
                {
                    rule.Token = ReadElementValue(xmlReader);
                }
                else if (xmlReader.Name == "el")
                {
                    // Blank el content leaves Data as it was. Any other text that is not valid
                    // Base64 makes Convert.FromBase64String throw FormatException.
                    string str1 = ReadElementValue(xmlReader);
                    if (!CommonHelpers.IsNullOrWhiteSpaceText(str1))
                    {
                        rule.Data = Convert.FromBase64String(str1);
                    }
                }
            }
        }
    }

    public void OnLicenseAdded(object writer)
    {
        if (writer is not XmlWriter xmlWriter)
        {
            return;
        }

        if (!CommonHelpers.IsNullOrWhiteSpaceText(rule.Token))
        {
            xmlWriter.WriteElementString("File_x0020_Name", rule.Token);
        }

        // Null and empty arrays both skip the element, so a loaded blank el and a missing el save
        // the same way.
        if (rule.Data != null && rule.Data.Length > 0)
        {
            xmlWriter.WriteElementString("el", Convert.ToBase64String(rule.Data));
        }
    }
}
