/*
 * Maps license and key names to new objects. FindLicense compares the name case-sensitively
 * against fixed table strings and returns a fresh package for a match. LookupKey does the same but
 * ignores case. Unmatched names go to the virtual CreateDefault methods, which return null here,
 * so subclasses can add more types.
 */
using System;

internal class PackageFactory : ILicenseResolver, ILicenseLookup, ILicenseFinder
{
	public virtual PackageBase FindLicense(string name)
	{
		if (name == StringDecoder.Decode(StringTable.Get(38154), 58725))
			return new StandardPackage();

		if (name == StringDecoder.Decode(StringTable.Get(38090), 62464))
			return new AllowedValuesRule();

		if (name == StringDecoder.Decode(StringTable.Get(38142), 60114))
			return new TokenDataRule();

		if (name == StringDecoder.Decode(StringTable.Get(38023), 62563))
			return new ExpiryPolicy();

		if (name == StringDecoder.Decode(StringTable.Get(38039), 58317))
			return new RoleAccessRule();

		return CreateDefaultPackage(name);
	}

	/// <summary>
	/// Always builds a fresh node for the given name.
	/// </summary>
	public virtual KeyedNode ResolveLicense(string name)
	{
		return new KeyedNode(name);
	}

	public virtual NameValueNode ResolveComponent(string name)
	{
		return new NameValueNode(name);
	}

	public virtual PackageBase CreateDefaultPackage(string name)
	{
		return null;
	}

	public virtual ISignatureVerifier LookupKey(string name)
	{
		if (StringDecoder.Decode(StringTable.Get(37942), 61381).Equals(name, StringComparison.OrdinalIgnoreCase))
			return new KeyBlob();

		if (StringDecoder.Decode(StringTable.Get(38854), 59991).Equals(name, StringComparison.OrdinalIgnoreCase))
			return new RsaKey();

		return CreateDefaultHandler(name);
	}

	public virtual ISignatureVerifier CreateDefaultHandler(string name)
	{
		return null;
	}
}
