/// <summary>
/// Reads and writes the XML content of a licence package that does not do it itself; ToEventSink
/// picks the converter for the package's kind, or none.
/// </summary>
internal abstract class NodeConverter
{
    protected NodeConverter(PackageBase package)
    {
        Package = package;
    }

    public PackageBase Package { get; }

    /// <summary>
    /// Reads the package attributes that every package has (its description and date) and tells
    /// whether the current attribute was one of them.
    /// </summary>
    protected bool TryReadAttribute(System.Xml.XmlReader reader)
    {
        if (reader.Name == StringDecoder.Decode(StringTable.Get(67735), 60644))
        {
            Package.Description = reader.Value;
            return true;
        }
        if (reader.Name == StringDecoder.Decode(StringTable.Get(73510), 61168))
        {
            Package.LastBuilt = System.Xml.XmlConvert.ToDateTime(reader.Value, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The text content of the current element.
    /// </summary>
    protected string ReadElementValue(System.Xml.XmlReader reader)
    {
        return reader.IsEmptyElement ? string.Empty : reader.ReadElementContentAsString();
    }

    // The record serializer calls the two readers under these names.
    protected bool flt(System.Xml.XmlReader reader) => TryReadAttribute(reader);

    protected string flu(System.Xml.XmlReader reader) => ReadElementValue(reader);

    public static ILicenseEventSink ToEventSink(PackageBase package)
    {
        switch (package)
        {
            case AllowedValuesRule rule:
                return new AttributePart(rule);
            case TokenDataRule rule:
                return new ElementPart(rule);
            case XmlSettings settings:
                return new InnerXmlPart(settings);
            case StandardPackage standard:
                return new XmlRecordSerializer(standard);
            default:
                return null;
        }
    }
}
