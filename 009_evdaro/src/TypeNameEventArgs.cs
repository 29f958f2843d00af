/*
 * Event data holding a required non-null type name and a settable PackageBase context that starts
 * out null.
 */
using System;

internal class TypeNameEventArgs : EventArgs
{
	private string fullName;

	private PackageBase context;

	public string TypeName => fullName;

	public PackageBase Context
	{
		get
		{
			return context;
		}
		set
		{
			context = value;
		}
	}

	public TypeNameEventArgs(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		fullName = name;
	}
}
