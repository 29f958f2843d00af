/*
 * Reads and writes the Title and Author of a StandardPackage shared with the NodeConverter base,
 * as a license-event sink. On load it scans every element for an attribute that supplies Title and
 * an element that supplies Author. On add it writes both back.
 */
using System.Xml;

internal sealed class XmlRecordSerializer : NodeConverter, ILicenseEventSink
{
	private readonly StandardPackage package;

	public XmlRecordSerializer(StandardPackage package)
		: base(package)
	{
		this.package = package;
	}

	void ILicenseEventSink.OnLicenseLoaded(object A_0) => __n7251274eafa01bbf49e54d46(A_0);

	/// <summary>
	/// Arguments that are not an XmlReader are ignored. The reader runs to the end of the document,
	/// so a later match overwrites an earlier value; attributes for which flt returns true are
	/// skipped.
	/// </summary>
	public void __n7251274eafa01bbf49e54d46(object A_0)
	{
		XmlReader reader = A_0 as XmlReader;
		if (reader == null)
		{
			return;
		}
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (reader.Name == StringDecoder.mdm(StringTable.mds(82727), 62843))
			{
				for (int i = 0; i < reader.AttributeCount; i++)
				{
					reader.MoveToAttribute(i);
					if (!flt(reader) && reader.Name == StringDecoder.mdm(StringTable.mds(82671), 59824))
					{
						package.Title = reader.Value;
					}
				}
			}
			else if (reader.Name == StringDecoder.mdm(StringTable.mds(82501), 62328))
			{
				package.Author = flu(reader);
			}
		}
	}

	/// <summary>
	/// Title is written as an attribute before Author as an element, since XmlWriter rejects
	/// attributes once element content has begun; null or whitespace-only values are left out.
	/// </summary>
	public void OnLicenseAdded(object A_0)
	{
		XmlWriter xmlWriter = A_0 as XmlWriter;
		if (xmlWriter == null)
		{
			return;
		}
		if (!CommonHelpers.IsNullOrWhiteSpaceText(package.Title))
		{
			xmlWriter.WriteAttributeString(StringDecoder.mdm(StringTable.mds(85411), 62677), package.Title);
		}
		if (!CommonHelpers.IsNullOrWhiteSpaceText(package.Author))
		{
			xmlWriter.WriteElementString(StringDecoder.mdm(StringTable.mds(85332), 61229), package.Author);
		}
	}
}
