/*
 * Base class for license packages that act as observable subjects. Updaters added through Attach
 * receive every Notify call. Some property getters, such as LastBuilt, call Notify with the
 * package name before returning. GetCacheStatus uses the settings, the provider and a UsageTracker
 * keyed by CacheKeyBuilder to decide whether an earlier build still counts as valid.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal abstract class PackageBase : ILicenseObserver
{
	private string _description;
	private DateTime? _lastBuilt;
	private ILicense _license;
	private List<ILicenseUpdater> _observers = new List<ILicenseUpdater>();

	public abstract string Name { get; }

	public ILicense License
	{
		get { return _license; }
		internal set { _license = value; }
	}

	public virtual IEnumerable<ILicenseUpdater> Observers
	{
		get { return _observers; }
	}

	public virtual string Description
	{
		get { return _description; }
		set { _description = value; }
	}

	public virtual DateTime? LastBuilt
	{
		get
		{
			Notify(Name, StringDecoder.Decode(StringTable.Get(38251), 59881));
			return _lastBuilt;
		}
		set { _lastBuilt = value; }
	}

	protected PackageBase()
	{
	}

	/// <summary>
	/// Returns Valid only when a build time is set and either offline use is allowed while the
	/// provider reports offline, or the usage record failed to load or was last checked after the
	/// build. Otherwise it returns None. Both times are compared in UTC, and an IOException from
	/// the tracker also ends in None.
	/// </summary>
	public virtual ActivationState GetCacheStatus(ILicenseSource source, Type type, object instance)
	{
		if (_lastBuilt.HasValue)
		{
			InfoProviderBase provider = (InfoProviderBase)source.GetService(typeof(InfoProviderBase));
			try
			{
				if (source.Settings != null && source.Settings.AllowOffline && provider != null && provider.IsOffline)
					return ActivationState.Valid;

				UsageTracker tracker = new UsageTracker(CacheKeyBuilder.ComputeKey(this, provider));
				DateTime built = _lastBuilt.Value;

				if (tracker.LoadFailed || tracker.LastCheck.ToUniversalTime() > built.ToUniversalTime())
					return ActivationState.Valid;
			}
			catch (IOException)
			{
			}
		}

		return ActivationState.None;
	}

	/// <summary>
	/// Duplicates are accepted, so an updater attached twice is called twice per notification, and
	/// each Detach removes one occurrence.
	/// </summary>
	public virtual void Attach(ILicenseUpdater updater)
	{
		if (updater is null)
			throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(38177), 58641));

		_observers.Add(updater);
	}

	public virtual void Detach(ILicenseUpdater updater)
	{
		if (updater is null)
			throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(38101), 63614));

		_observers.Remove(updater);
	}

	// The packages report property reads under these names.
	protected void __neac246d156cce3167223053c(params object[] args) => Notify(args);

	protected void TraceAccess(params object[] args) => Notify(args);

	/// <summary>
	/// Updaters are called in the order they were attached, with this package as the observer.
	/// Attaching or detaching from inside Update changes the list during enumeration, and the
	/// enumeration then throws.
	/// </summary>
	public virtual void Notify(params object[] args)
	{
		foreach (var observer in _observers)
			observer.Update(this, args);
	}
}
