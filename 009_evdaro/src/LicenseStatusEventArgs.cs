/*
 * Event data holding a required non-null path, exposed as Reason, and a settable
 * ISignatureVerifier result that starts out null.
 */
using System;

internal class LicenseStatusEventArgs : EventArgs
{
	private string assemblyPath;

	private ISignatureVerifier result;

	public string Reason => assemblyPath;

	public ISignatureVerifier Result
	{
		get
		{
			return result;
		}
		set
		{
			result = value;
		}
	}

	public LicenseStatusEventArgs(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		assemblyPath = path;
	}
}
