/*
 * Verifies a signed license text and returns the first license item that passes the policy checks
 * for a given type and instance. Resolve loads the text through a nested context and picks a
 * signature verifier. It prefers a cached Current, then a key loaded for the type, then the
 * license's own component. It checks the signature and runs each filtered item against Policy,
 * turning the collected failures into one exception. The nested context answers name lookups by
 * asking Fallback first and then raising Resolving or Resolved so handlers can supply the result.
 */
using System;
using System.Collections.Generic;

internal class ComponentResolver : ILicenseSigner, ILicenseIO
{
	private ILicenseResolver fallback;

	public ILicenseResolver Fallback
	{
		get
		{
			return fallback;
		}
		set
		{
			fallback = value;
		}
	}

	public event EventHandler<TypeNameEventArgs> Resolving;

	protected virtual void OnResolving(TypeNameEventArgs e)
	{
		EventHandler<TypeNameEventArgs> eventHandler = Resolving;
		if (eventHandler != null)
		{
			eventHandler(this, e);
		}
	}

	internal void RaiseResolving(TypeNameEventArgs e)
	{
		this.OnResolving(e);
	}

	/// <summary>
	/// Every exception from Resolve is caught, so any failure, including a null text, yields false
	/// rather than throwing.
	/// </summary>
	public bool IsValid(string licenseText, Type type = null, object instance = null)
	{
		try
		{
			return this.Resolve(licenseText, type, instance) != null;
		}
		catch (Exception)
		{
			return false;
		}
	}

	private ISignatureVerifier current;

	private ILicenseSource policy;

	public ISignatureVerifier Current
	{
		get
		{
			return current;
		}
		set
		{
			current = value;
		}
	}

	public ILicenseSource Policy
	{
		get
		{
			// On first read, Policy defaults to the shared ServiceLocator source; setting it to
			// null makes the next read fetch that default again.
			if (policy == null)
			{
				policy = ServiceLocator.Instance.mtw;
			}
			return policy;
		}
		set
		{
			policy = value;
		}
	}

	public event EventHandler<LicenseStatusEventArgs> Resolved;

	protected virtual void OnResolved(LicenseStatusEventArgs e)
	{
		EventHandler<LicenseStatusEventArgs> eventHandler = Resolved;
		if (eventHandler != null)
		{
			eventHandler(this, e);
		}
	}

	internal void RaiseResolved(LicenseStatusEventArgs e)
	{
		this.OnResolved(e);
	}

	public License2 Resolve(string licenseText, Type type = null, object instance = null)
	{
		if (licenseText == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(46325), 60895));
		}
		License3 license = new License3((ILicenseResolver)new ResolveContext(this, type, instance));
		license.Load(licenseText);
		// Once chosen, the verifier is stored in Current, so later calls reuse it and skip the key
		// lookup whatever type they pass.
		ISignatureVerifier verifier = Current;
		if (verifier == null)
		{
			RsaKey key = LicenseResolver.LoadLicense(type);
			if (key == null)
			{
				verifier = license.Component;
			}
			else
			{
				verifier = key;
				// When a key exists and the component is a ContextEntry, the key blob is copied
				// into that entry and the entry verifies instead of the key itself.
				if (license.Component is ContextEntry entry)
				{
					entry.mpx = key.KeyBlob;
					verifier = license.Component;
				}
			}
			if (verifier == null)
			{
				throw StatusCodes.Code12.ToException(null);
			}
			Current = verifier;
		}
		LicenseResolver.EnsureLicensed(verifier);
		if (!verifier.Verify(license.Payload, license.Signature))
		{
			throw StatusCodes.Code8.ToException(null);
		}
		ILicenseSource source = this.Policy;
		List<LicenseOutcome> list = new List<LicenseOutcome>();
		IEnumerator<ILicense> enumerator = RouteFilter.Filter(license.LicenseItems, type).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				License2 item = (License2)enumerator.Current;
				LicenseOutcome outcome = LicenseResolver.SafeExecute(item, source, type, instance);
				// The first succeeding item is returned at once; items after it are never
				// evaluated.
				if (outcome.IsSuccess())
				{
					return item;
				}
				list.Add(outcome);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		// A single failure rethrows that outcome, several are combined into one exception, and an
		// empty filtered list gives Code2.
		if (list.Count == 1)
		{
			throw list[0].ToException(null);
		}
		if (list.Count > 1)
		{
			throw LicenseResolver.ToException(list);
		}
		throw StatusCodes.Code2.ToException(null);
	}

	public ComponentResolver()
		: base()
	{
	}

	private sealed class ResolveContext : PackageFactory
	{
		private ComponentResolver owner;

		private Type type;

		private object instance;

		public ResolveContext(ComponentResolver owner, Type type, object instance)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(47048), 62626));
			}
			this.owner = owner;
			this.type = type;
			this.instance = instance;
		}

		public override PackageBase FindLicense(string name)
		{
			PackageBase result = null;
			ILicenseResolver resolver = owner.Fallback;
			if (resolver != null)
			{
				result = resolver.FindLicense(name);
			}
			// If Fallback is null or finds nothing, Resolving handlers may set Context; whatever
			// Context the args hold afterwards is returned.
			if (result == null)
			{
				TypeNameEventArgs args = new TypeNameEventArgs(name);
				owner.RaiseResolving(args);
				result = args.Context;
			}
			return result;
		}

		public override ISignatureVerifier CreateDefaultHandler(string name)
		{
			ISignatureVerifier result = null;
			ILicenseResolver resolver = owner.Fallback;
			if (resolver != null)
			{
				result = resolver.LookupKey(name);
			}
			// Same order as FindLicense: Fallback first, then Resolved handlers may fill Result.
			if (result == null)
			{
				LicenseStatusEventArgs args = new LicenseStatusEventArgs(name);
				owner.RaiseResolved(args);
				result = args.Result;
			}
			return result;
		}
	}
}
