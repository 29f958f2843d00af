/*
 * Represents a package manifest. ParseManifest reads a JSON object and requires a name and a type
 * tag equal to TypeTag. It copies an optional date and the validated flag, then gathers the
 * entries of a nested object into Metadata. The raw JSON becomes Source, unless a validated
 * manifest with a signature and a string statement is rewritten first.
 */
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;

internal class PackageInfo
{
	private Dictionary<string, object> map;
	private string _adapterCls;

	private string _statement;
	private string type_name;

	private DateTime? dateCreated;
	private bool _validated;

	public Dictionary<string, object> Metadata { get { return map; } }
	public virtual string Name { get { return type_name; } }
	public virtual string Source { get { return _adapterCls; } }
	public virtual DateTime? LastUpdated { get { return dateCreated; } set { dateCreated = value; } }
	public virtual string TypeTagValue { get { return _statement; } }

	public virtual bool IsEnabled { get { return _validated; } }

	/// <summary>
	/// With no class text given, Source is an empty string.
	/// </summary>
	public PackageInfo(string name) : this(name, string.Empty) { }

	public PackageInfo(string name, string a_class)
	{
		if (name is null)
			throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(38230), 59815));

		type_name = name;

		map = new Dictionary<string, object>();

		_adapterCls = a_class;
		_statement = TypeTag;
	}
	public static PackageInfo FromException(Exception exception, ReportSettings settings = null)
	{
		return new ExceptionReport(exception, settings);
	}
	/// <summary>
	/// Throws ArgumentNullException for null input. Throws ArgumentException when the JSON is not
	/// an object, has no name, carries a different tag or has no statement field.
	/// </summary>
	public static PackageInfo ParseManifest(string json, string signature = null)
	{
		if (json is null)
			throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(38166), 62908));

		JsonObject jsoaFarr = JsonNode.Parse(json) as JsonObject;

		if (jsoaFarr is null)
			throw new ArgumentException(StringDecoder.Decode(StringTable.Get(37426), 58210));

		string typ_nm = (string)jsoaFarr[StringDecoder.Decode(StringTable.Get(42676), 61358)];

		if (string.IsNullOrEmpty(typ_nm))
			throw new ArgumentException(StringDecoder.Decode(StringTable.Get(42569), 61808));

		if ((string)jsoaFarr[StringDecoder.Decode(StringTable.Get(42514), 59112)] != TypeTag)
			throw new ArgumentException(StringDecoder.Decode(StringTable.Get(41119), 58186));

		PackageInfo lo = new PackageInfo(typ_nm, json);

		// A missing or unparsable date simply leaves LastUpdated null.
		if (DateTime.TryParse((string)jsoaFarr[StringDecoder.Decode(StringTable.Get(41074), 61191)], out var date))
			lo.LastUpdated = date;

		// This cast needs the field to be present and boolean, and fails otherwise.
		bool validated = (bool)jsoaFarr[StringDecoder.Decode(StringTable.Get(44597), 61405)];

		lo._validated = validated;

		object statement_singlet = jsoaFarr[StringDecoder.Decode(StringTable.Get(43481), 62717)];

		if (statement_singlet is null)
			throw new ArgumentException(StringDecoder.Decode(StringTable.Get(43495), 62319));

		// A validated manifest without a signature returns here, with Metadata empty. With a
		// signature and a string statement, the string is parsed as JSON and stored back in place.
		// The validated flag is then cleared in both the JSON and the result, and Source becomes
		// the re-serialized JSON. Parse errors are wrapped in InvalidOperationException.
		if (validated)
		{
			if (string.IsNullOrEmpty(signature))
				return lo;

			if (statement_singlet is string x)
			{
				try
				{
					statement_singlet = (JsonObject)JsonNode.Parse(x);

					jsoaFarr[StringDecoder.Decode(StringTable.Get(43481), 62717)] = (JsonNode)statement_singlet;

					jsoaFarr[StringDecoder.Decode(StringTable.Get(44597), 61405)] = false;
					jsoaFarr.IsLegacyFormat = x.Contains(StringDecoder.Decode(StringTable.Get(43319), 59666));
					lo._validated = false;
					lo._adapterCls = jsoaFarr.ToString();
				}
				catch (Exception e)
				{
					throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(43230), 57823), e);
				}
			}
		}

		// Entries are added only when the statement is a JSON object holding a nested object under
		// the looked-up key. A statement still left as a string adds nothing. JsonObject keys are
		// unique and Metadata starts empty, so Add cannot hit a duplicate here.
		try
		{
			if (statement_singlet is JsonObject stats)
				if (stats[StringDecoder.Decode(StringTable.Get(43197), 59167)] is JsonObject ab)
					foreach (var va in ab)
						lo.Metadata.Add(va.Key, va.Value);
		}
		catch (Exception e)
		{
			throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(43100), 58370), e);
		}

		return lo;
	}
	public virtual void OnInitialize() { }

	/// <summary>
	/// Computed once and shared by every instance and by the tag check in ParseManifest.
	/// </summary>
	public static readonly string TypeTag = StringDecoder.Decode(StringTable.Get(46562), 63245);
}
