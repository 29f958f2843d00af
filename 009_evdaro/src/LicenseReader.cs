using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Babel.Licensing;

/// <summary>
/// Reads a licence document in the form that LicenseFile2 writes: the licences, the verifier named
/// in the signature element with its key, and the signature value. Packages, entries and
/// verifiers are created through the host. A document of another form is a bad licence format.
/// </summary>
internal sealed class LicenseReader
{
    private readonly ILicenseFinderEx host;
    private readonly List<ILicense> licenses = new List<ILicense>();

    public LicenseReader(ILicenseFinderEx host)
    {
        this.host = host;
    }

    public IEnumerable<ILicense> Licenses => licenses;

    public XDocument Document { get; private set; }

    public ISignatureVerifier Verifier { get; private set; }

    public byte[] Signature { get; private set; }

    public void Load(string xml)
    {
        XDocument document;
        try
        {
            document = XDocument.Parse(xml);
        }
        catch (XmlException e)
        {
            throw StatusCodes.Code4.ToException(e);
        }
        // Only a well-formed document whose root has the expected local name gets this far, so a
        // rejected document leaves the licences of the previous Load in place.
        if (document.Root == null || document.Root.Name.LocalName != Name(69368, 58857))
        {
            throw StatusCodes.Code4.ToException(null);
        }
        // Each Load replaces the licences; it never appends to an earlier load.
        licenses.Clear();
        foreach (XElement element in document.Root.Elements())
        {
            if (element.Name.LocalName == Name(67955, 58752))
            {
                licenses.Add(ReadLicense(element));
            }
            else if (element.Name.LocalName == Name(67161, 58802))
            {
                // Every signature element is read, so when there are several, the last sets
                // Verifier and Signature. Children with other names are skipped.
                ReadSignature(element);
            }
        }
        // This is assigned only after every child was read, so a throw from a licence or signature
        // leaves the earlier Document.
        Document = document;
    }

    private static string Name(int key, int salt) => StringDecoder.Decode(StringTable.Get(key), salt);

    private static string Attribute(XElement element, int key, int salt) => element.Attribute(Name(key, salt))?.Value;

    private static DateTime? Date(XElement element, int key, int salt)
    {
        string text = Attribute(element, key, salt);
        // RoundtripKind keeps the kind the text states: a trailing Z gives Utc, an offset gives
        // Local, neither gives Unspecified. Text that is not a date throws FormatException, not a
        // licence-format error.
        return text == null ? null : XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
    }

    private License4 ReadLicense(XElement element)
    {
        License4 license = new License4();
        ILicense target = license;
        target.Product = Attribute(element, 67735, 60644);
        license.IssueDate = Date(element, 68137, 62117);
        license.ExpiryDate3 = Date(element, 73510, 61168);
        license.SupportExpiryDate = Date(element, 73429, 63239);
        license.Type = Attribute(element, 79156, 60376);
        string version = Attribute(element, 79101, 62763);
        // Missing means null; non-integer or out-of-range text throws from XmlConvert.
        license.LicensedSeats = version == null ? null : XmlConvert.ToInt32(version);
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == Name(78989, 58260))
            {
                ConnectionSettings3 settings = new ConnectionSettings3(Attribute(child, 80504, 62640), Attribute(child, 80447, 59167));
                settings.Database = Attribute(child, 117660, 60621);
                settings.Password = Attribute(child, 117582, 61882);
                license.Features2.Add(settings.ToString());
            }
            else if (name == Name(117601, 60481))
            {
                // A later element of this name replaces the licensee set by an earlier one.
                license.Licensee = new Licensee
                {
                    Id = Attribute(child, 67735, 60644),
                    Name = Attribute(child, 80504, 62640),
                    Country = Attribute(child, 117452, 59899),
                    Company = Attribute(child, 117482, 60084),
                    Email = Attribute(child, 117381, 63159),
                    Data = child.GetChildElementBytes(Name(117431, 63291))
                };
            }
            else if (name == Name(117355, 62680))
            {
                license.Edition = new ProductSettings
                {
                    ProductId = Attribute(child, 67735, 60644),
                    Name = Attribute(child, 80504, 62640),
                    ProductCompany = Attribute(child, 80447, 59167),
                    ProductChannel = Attribute(child, 117452, 59899),
                    ProductCategory = Attribute(child, 117361, 60455),
                    ProductTag = child.Element(Name(117269, 62361))?.Value
                };
            }
            else if (name == Name(117303, 62697))
            {
                foreach (XElement tag in child.Elements(Name(120278, 60650)))
                {
                    license.Restrictions2.Add(tag.Value);
                }
            }
            else if (name == Name(120314, 57511))
            {
                foreach (XElement packageElement in child.Elements())
                {
                    license.Components2.Add(ReadPackage(packageElement));
                }
            }
            else if (name == Name(123733, 58584))
            {
                foreach (XElement nodeElement in child.Elements(Name(129172, 60681)))
                {
                    // The host creates the node from its name; this reader only fills in the
                    // remaining fields.
                    KeyedNode node = host.ResolveLicense(Attribute(nodeElement, 80504, 62640));
                    node.Title = Attribute(nodeElement, 67735, 60644);
                    node.ExpiresAt = Date(nodeElement, 73510, 61168);
                    node.Group = nodeElement.Element(Name(117269, 62361))?.Value;
                    node.Key = nodeElement.GetChildElementBytes(Name(104918, 58822));
                    node.Payload = nodeElement.GetChildElementBytes(Name(117431, 63291));
                    license.Products.Add(node);
                }
            }
            else if (name == Name(104815, 63550))
            {
                foreach (XElement nodeElement in child.Elements(Name(104688, 63721)))
                {
                    NameValueNode node = host.ResolveComponent(Attribute(nodeElement, 80504, 62640));
                    node.Tag = Attribute(nodeElement, 67735, 60644);
                    node.Value = nodeElement.Value;
                    license.Addons.Add(node);
                }
            }
        }
        return license;
    }

    /// <summary>
    /// An extension names its package type in its type attribute; an unknown type is a bad
    /// restriction format.
    /// </summary>
    private PackageBase ReadPackage(XElement element)
    {
        // The type attribute is matched by local name in any namespace, while the other attributes
        // are looked up without a namespace.
        XAttribute typeAttribute = element.Attributes().FirstOrDefault(a => a.Name.LocalName == Name(79156, 60376));
        string description = Attribute(element, 67735, 60644);
        // The description goes to the host along with the type, so it is read before the lookup.
        PackageBase package = typeAttribute == null ? null : host.FindLicenseByKey(typeAttribute.Value, description);
        if (package == null)
        {
            throw StatusCodes.Code5.ToException(null);
        }
        package.Description = description;
        package.LastBuilt = Date(element, 73510, 61168);
        ILicenseEventSink sink = package as ILicenseEventSink ?? NodeConverter.ToEventSink(package);
        if (sink != null)
        {
            using XmlReader reader = element.CreateReader();
            // The sink gets a reader already positioned on this package element.
            reader.MoveToContent();
            sink.OnLicenseLoaded(reader);
        }
        return package;
    }

    private void ReadSignature(XElement element)
    {
        XElement keyElement = element.Element(Name(67091, 61758));
        string type = keyElement == null ? null : Attribute(keyElement, 68984, 59842);
        // A missing key element or type attribute leaves Verifier null without throwing.
        ISignatureVerifier verifier = type == null ? null : host.LookupKey(type);
        if (verifier is ILicenseEventSink sink)
        {
            using XmlReader reader = element.CreateReader();
            // Here the reader is passed on before MoveToContent, so the sink starts from the
            // reader's initial state.
            sink.OnLicenseLoaded(reader);
        }
        Verifier = verifier;
        Signature = element.GetChildElementBytes(Name(68877, 58299));
    }
}

/// <summary>
/// The bytes a licence signature covers: the document without its signature element, written
/// without formatting, in UTF-8.
/// </summary>
internal sealed class XmlNormalizer
{
    public byte[] ContainerToBytes(XDocument document)
    {
        // The signature is removed from a copy, so the caller's document keeps it.
        XDocument copy = new XDocument(document);
        // This removes every top-level element with the same name Load treats as the signature.
        copy.Root?.Elements().Where(e => e.Name.LocalName == StringDecoder.Decode(StringTable.Get(67161), 58802)).Remove();
        // The parse drops insignificant whitespace, so these bytes do not depend on how the source
        // was indented. A document without a root gives an empty array.
        return System.Text.Encoding.UTF8.GetBytes(copy.Root?.ToString(SaveOptions.DisableFormatting) ?? string.Empty);
    }

    public byte[] StringToBytes(string xml)
    {
        try
        {
            return ContainerToBytes(XDocument.Parse(xml));
        }
        catch (XmlException e)
        {
            // Malformed XML gets the same bad-format code as in Load.
            throw StatusCodes.Code4.ToException(e);
        }
    }
}
