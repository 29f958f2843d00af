/*
 * Maps the attributes of a Cover_x0020_Sheet element onto an AllowedValuesRule, and writes them
 * back on save. On load the reader is scanned to its end. Each attribute of every such element
 * goes first to the base converter's TryReadAttribute, and only attributes it declines are matched
 * here. On save, the rule's two values are written as type and ref attributes on the writer's
 * current element.
 */
using System.Xml;

internal sealed class AttributePart : NodeConverter, ILicenseEventSink
{
    private readonly AllowedValuesRule rule;

    public AttributePart(AllowedValuesRule instance) : base(instance)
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
                if (xmlReader.Name == "Cover_x0020_Sheet")
                {
                    for (int i = 0; i < xmlReader.AttributeCount; ++i)
                    {
                        xmlReader.MoveToAttribute(i);

                        // A true result means the base class consumed the attribute, so it is not
                        // matched against the names below.
                        if (TryReadAttribute(xmlReader))
                        {
                            continue;
                        }

                        switch (xmlReader.Name)
                        {
                            case "type":
                                rule.AllowedValues = xmlReader.Value;
                                break;
                            // Both ref and name set DefaultValue. When an element carries both,
                            // the one that comes later in attribute order wins.
                            case "ref":
                                rule.DefaultValue = xmlReader.Value;
                                break;
                            case "name":
                                rule.DefaultValue = xmlReader.Value;
                                break;
                        }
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

        if (!CommonHelpers.IsNullOrWhiteSpaceText(rule.AllowedValues))
        {
            xmlWriter.WriteAttributeString("type", rule.AllowedValues);
        }

        if (!CommonHelpers.IsNullOrWhiteSpaceText(rule.DefaultValue))
        {
            xmlWriter.WriteAttributeString("ref", rule.DefaultValue);
        }
    }
}
