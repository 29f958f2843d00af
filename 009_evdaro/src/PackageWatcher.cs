/*
 * Wraps another resolver and attaches itself as observer to each node, and to each non-null
 * package, it hands out. Every lookup tries the wrapped resolver first and falls back to
 * PackageFactory. Notifications are forwarded, with SourceName appended, to the ILicenseLogger
 * registered in ServiceLocator. Nothing is forwarded between Suspend and Resume.
 */
using System.Collections.Generic;

internal sealed class PackageWatcher : PackageFactory, ILicenseUpdater
{
	private ILicenseResolver _syncInfo;
	private string type_name;

	public string SourceName
	{
		get { return type_name; }
	}

	public PackageWatcher(ILicenseResolver syncInfo, string type_name)
	{
		_syncInfo = syncInfo;
		this.type_name = type_name;
	}

	public override KeyedNode ResolveLicense(string name)
	{
		var syncInfo = _syncInfo;
		// A null wrapped resolver or a null result both fall back to the base, which always
		// returns a new node, so Attach below always has an object.
		KeyedNode switchInfo = syncInfo is null ? null : syncInfo.ResolveLicense(name);
		if (switchInfo is null)
			switchInfo = base.ResolveLicense(name);

		switchInfo.Attach(this);

		return switchInfo;
	}

	public override NameValueNode ResolveComponent(string name)
	{
		var syncInfo = _syncInfo;
		NameValueNode convertInfo = syncInfo is null ? null : syncInfo.ResolveComponent(name);
		if (convertInfo is null)
			convertInfo = base.ResolveComponent(name);

		convertInfo.Attach(this);

		return convertInfo;
	}

	public override PackageBase FindLicense(string name)
	{
		var syncInfo = _syncInfo;
		PackageBase info = syncInfo is null ? null : syncInfo.FindLicense(name);
		if (info is null)
			info = base.FindLicense(name);

		// FindLicense can still return null for an unknown name, so the attach is guarded here,
		// unlike for nodes.
		if (info is not null)
			info.Attach(this);

		return info;
	}

	public override ISignatureVerifier LookupKey(string name)
	{
		var syncInfo = _syncInfo;
		ISignatureVerifier info = syncInfo is null ? null : syncInfo.LookupKey(name);
		// Verifiers are returned without attaching this watcher.
		if (info is not null)
			return info;

		return base.LookupKey(name);
	}

	bool _noUpdate;

	public void Suspend()
	{
		_noUpdate = true;
	}

	public void Resume()
	{
		_noUpdate = false;
	}

	/// <summary>
	/// Copies the values so the source name can go last. For example, (name, label) becomes (name,
	/// label, SourceName). If no logger is registered, nothing is sent.
	/// </summary>
	public void Update(ILicenseObserver observer, params object[] values)
	{
		if (_noUpdate)
			return;

		ILicenseLogger logger = (ILicenseLogger)ServiceLocator.Instance.GetService(typeof(ILicenseLogger));

		if (logger is not null)
		{
			List<object> args = new List<object>(values);

			args.Add(SourceName);

			((ILicenseUpdater)logger).Update(observer, args.ToArray());
		}
	}
}
