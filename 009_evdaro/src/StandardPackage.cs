/// <summary>
/// A concrete package with a fixed table name. Its Title and Author getters notify attached
/// updaters with the package name and a field label before returning the stored value.
/// </summary>
internal class StandardPackage : PackageBase
{
	private string key;
	private string loc;

	public override string Name { get { return StringDecoder.Decode(StringTable.Get(38872), 61157); } }

	public string Title
	{
		get {
			Notify(Name, StringDecoder.Decode(StringTable.Get(38797), 60436));
			return key;
		}
		set { key = value; }
	}

	public string Author
	{
		get
		{
			Notify(Name, StringDecoder.Decode(StringTable.Get(38606), 63592));
			return loc;
		}
		set { loc = value; }
	}
}
