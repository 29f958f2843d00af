/*
 * Keeps an XML fragment together with a string-to-string map of values, and moves both in and out
 * of XML or binary streams through the license event callbacks. Setting XmlSource reparses the
 * fragment into _xDocument. GetValue and SetValue read and edit that parsed tree with dotted
 * paths, and SetValue then rewrites _content from it. OnLicenseAdded writes the map and fragment
 * to a writer, and OnLicenseLoaded and UnPack read them back; the binary format must be read in
 * the same order it was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

/// <summary>
/// Element holding XML content and a map of named values
/// </summary>
internal class XmlSettings : PackageBase, ILicenseEventSink
{
    private string _fileName;
    private string _content;
    private XDocument _xDocument;
    /// <summary>
    /// Name comes from a constructor and can be replaced by an attribute read in UnPackFromXml.
    /// </summary>
    public override string Name { get { return _fileName; } }
    public Dictionary<string, string> ValueMap { get; set; }
    public string XmlSource
    {
        get
        {
            return _content;
        }
        set
        {
            _content = value;
            InvalidateXDocument();
        }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public XmlSettings()
    {
        _fileName = StringDecoder.mdm(StringTable.mds(38646), 61879);
        ValueMap = new Dictionary<string, string>();
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fileName">name of the element</param>
    public XmlSettings(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
        {
            // Whitespace-only names are rejected too, and the exception thrown is
            // ArgumentNullException rather than ArgumentException.
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(38557), 62963));
        }
        _fileName = fileName;
        ValueMap = new Dictionary<string, string>();
    }
    private void InvalidateXDocument()
    {
        // Clearing first means an empty or unparsable source leaves no tree. In that case GetValue
        // returns null, SetValue returns false and PackToXml writes no elements, while _content
        // itself is kept.
        _xDocument = null;
        if (string.IsNullOrWhiteSpace(_content))
        {
            return;
        }
        try
        {
            // The fragment is placed between two table strings before parsing. Every query works
            // below Root, and SetValue rebuilds _content from Root's child nodes only, so the
            // added strings never enter _content.
            _xDocument = XDocument.Parse(StringDecoder.mdm(StringTable.mds(38476), 59487) + XmlSource +
                                         StringDecoder.mdm(StringTable.mds(38495), 59087));
        }
        catch
        {
            _xDocument = null;
        }
    }
    /// <summary>
    /// Read content of correponding Xml node
    /// </summary>
    /// <param name="path">Node key@attribute</param>
    /// <returns>target value stored in the node</returns>
    public string GetValue(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || _xDocument == null || _xDocument.Root == null)
        {
            return null;
        }
        try
        {
            string attributeName;
            // A path with the attribute marker must split on '@' into exactly two parts. For
            // example, "a.b@id" selects the element for "a.b" and returns its id attribute, while
            // "a@b@c" yields null.
            if (path.Contains(StringDecoder.mdm(StringTable.mds(38501), 61578)))
            {
                var parts = path.Split('@');
                if (parts.Length != 2)
                {
                    return null;
                }
                var xPath = parts[0];
                var xElementPath = ConvertToValidXPath(xPath);
                attributeName = parts[1];
                var xActionElement = _xDocument.Root.XPathSelectElement(xElementPath);
                if (xActionElement == null)
                {
                    return null;
                }
                var xAttribute = xActionElement.Attribute(attributeName);
                return xAttribute == null ? null : xAttribute.Value;
            }
            else
            {
                // Without a marker, the element's Value is returned, which is the concatenated
                // text of all its descendants.
                var xPath = ConvertToValidXPath(path);
                var xElement = _xDocument.Root.XPathSelectElement(xPath);
                return xElement == null ? null : xElement.Value;
            }
        }
        catch
        {
            // Any failure, such as an XPath built from the path that cannot be evaluated, gives
            // null instead of throwing.
            return null;
        }
    }
    /// <summary>
    /// This functions make sure the path given by user can be used correctly to for XPath search
    /// </summary>
    /// <param name="path">the path provided</param>
    /// <returns>the path to be used in XPath search</returns>
    private string ConvertToValidXPath(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return string.Empty;
        }
        // Each dot-separated name becomes one step: "a.b" gives the names "a" and "b", which are
        // joined by one table string, with another table string as a prefix.
        var names = path.Split('.');
        return StringDecoder.mdm(StringTable.mds(37213), 59438) + string.Join(StringDecoder.mdm(StringTable.mds(37868), 63677), names);
    }
    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="value">The value.</param>
    public bool SetValue(string path, string value)
    {
        if (string.IsNullOrWhiteSpace(path) || _xDocument == null || _xDocument.Root == null)
        {
            return false;
        }
        try
        {
            var foundValue = false;
            if (path.Contains(StringDecoder.mdm(StringTable.mds(37660), 62652)))
            {
                var parts = path.Split('@');
                if (parts.Length != 2)
                {
                    return false;
                }
                var xPath = parts[0];
                var xElementPath = ConvertToValidXPath(xPath);
                var attributeName = parts[1];
                var xActionElement = _xDocument.Root.XPathSelectElement(xElementPath);
                if (xActionElement == null)
                {
                    return false;
                }
                // A missing attribute is created, but a missing element is not; the element named
                // by the path must already exist.
                var xAttribute = xActionElement.Attribute(attributeName);
                if (xAttribute != null)
                {
                    xAttribute.Value = value;
                }
                else
                {
                    xActionElement.Add(new XAttribute(attributeName, value));
                }
                foundValue = true;
            }
            else
            {
                var xPath = ConvertToValidXPath(path);
                var xElement = _xDocument.Root.XPathSelectElement(xPath);
                if (xElement == null)
                {
                    return false;
                }
                xElement.Value = value;
                foundValue = true;
            }
            if (foundValue)
            {
                // _content is assigned directly instead of through XmlSource, so the edited tree
                // is kept and not parsed again. Root's nodes are joined with no separator.
                _content = string.Join("", _xDocument.Root.Nodes());
                return true;
            }
        }
        catch
        {
            return false;
        }
        return false;
    }
    public override ActivationState GetCacheStatus(ILicenseSource from, Type type, object exportParameter)
    {
        return base.GetCacheStatus(from, type, exportParameter);
    }
    /// <summary>
    /// Only XmlWriter and BinaryWriter sources are handled; any other object is ignored.
    /// </summary>
    public void OnLicenseAdded(object source)
    {
        var xmlWriter = source as XmlWriter;
        if (xmlWriter != null)
        {
            PackToXml(xmlWriter);
            return;
        }
        var binaryStream = source as BinaryWriter;
        if (binaryStream != null)
        {
            PackToBinary(binaryStream);
            return;
        }
    }
    private void PackToXml(XmlWriter writer)
    {
        // Attributes can only be written while the writer still has an open start tag, so the map
        // is skipped in any other write state. The child elements are written either way.
        if (ValueMap != null && writer.WriteState == System.Xml.WriteState.Element)
        {
            foreach (var attr in ValueMap)
            {
                writer.WriteAttributeString(attr.Key, attr.Value);
            }
        }
        if (_xDocument != null && _xDocument.Root != null)
        {
            foreach (var element in _xDocument.Root.Elements())
            {
                writer.WriteNode(element.CreateReader(), true);
            }
        }
    }
    private void PackToBinary(BinaryWriter writer)
    {
        // Binary layout: an Int32 entry count, then each key and value as a length-prefixed
        // string, then a Boolean flag, and the content string only when that flag is true.
        // UnPackFromBinary reads exactly this order.
        writer.Write(ValueMap.Count);
        foreach (var attr in ValueMap)
        {
            writer.Write(attr.Key);
            writer.Write(attr.Value);
        }
        var hasContent = !string.IsNullOrEmpty(_content);
        writer.Write(hasContent);
        if (hasContent)
        {
            writer.Write(_content);
        }
    }
    /// <summary>
    /// Loading goes through UnPack, which also accepts a string of XML text and reads it through an
    /// XmlReader created over it.
    /// </summary>
    void ILicenseEventSink.OnLicenseLoaded(object source) => UnPack(source);

    public void UnPack(object source)
    {
        var xmlReader = source as XmlReader;
        if (xmlReader != null)
        {
            UnPackFromXml(xmlReader);
            return;
        }
        var binaryReader = source as BinaryReader;
        if (binaryReader != null)
        {
            UnPackFromBinary(binaryReader);
            return;
        }
        var textReader = source as string;
        if (textReader != null)
        {
            using (var reader = new StringReader(textReader))
            {
                using (var xReader = XmlReader.Create(reader))
                {
                    UnPackFromXml(xReader);
                }
            }
        }
    }
    private void UnPackFromBinary(BinaryReader reader)
    {
        var attributeCount = reader.ReadInt32();
        // The map is cleared before reading, so binary loading replaces all entries; if a key
        // appears twice, the last value wins.
        ValueMap.Clear();
        for (var i = 0; i < attributeCount; ++i)
        {
            var key = reader.ReadString();
            var value = reader.ReadString();
            ValueMap[key] = value;
        }
        if (reader.ReadBoolean())
        {
            // Going through XmlSource reparses the content into _xDocument.
            XmlSource = reader.ReadString();
        }
    }
    private void UnPackFromXml(XmlReader reader)
    {
        // MoveToContent skips ahead to the first content node, so its name and attributes can be
        // checked.
        reader.MoveToContent();
        if (reader.LocalName == StringDecoder.mdm(StringTable.mds(40644), 62504) && reader.HasAttributes)
        {
            for (var i = 0; i < reader.AttributeCount; ++i)
            {
                reader.MoveToAttribute(i);
                // Attributes whose prefix equals the table string are skipped. Three names set
                // _fileName, Description and LastBuilt instead of entering the map, and a
                // LastBuilt value that DateTime.TryParse rejects is dropped.
                if (reader.Prefix != StringDecoder.mdm(StringTable.mds(40579), 62841))
                {
                    var attributeName = reader.LocalName;
                    var attributeValue = reader.Value;
                    if (attributeName == StringDecoder.mdm(StringTable.mds(39124), 59874))
                    {
                        _fileName = attributeValue;
                        continue;
                    }
                    else if (attributeName == StringDecoder.mdm(StringTable.mds(39145), 58920))
                    {
                        Description = attributeValue;
                        continue;
                    }
                    else if (attributeName == StringDecoder.mdm(StringTable.mds(39054), 63073))
                    {
                        DateTime dateTime;
                        if (!DateTime.TryParse(attributeValue, out dateTime))
                        {
                            continue;
                        }
                        LastBuilt = dateTime;
                        continue;
                    }
                    // Unlike the binary path, the map is not cleared first: entries absent from
                    // the XML stay, and entries with the same name are overwritten.
                    ValueMap[attributeName] = attributeValue;
                }
            }
            // The reader must return from the attributes to the element before IsEmptyElement and
            // ReadInnerXml are used.
            reader.MoveToElement();
        }
        // The inner XML is read even when the element name did not match, and an empty element
        // leaves XmlSource unchanged.
        if (!reader.IsEmptyElement)
        {
            var content = reader.ReadInnerXml();
            XmlSource = content;
        }
    }
}
