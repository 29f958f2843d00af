/*
 * Holds a license context, a settable failure exception and three separate dictionaries keyed by
 * CounterKey. All three dictionaries are created empty in the constructor, so callers can add to
 * them at once without null checks.
 */
using System;
using System.Collections.Generic;

internal sealed class MappingRegistry
{
	private ILicense rm;
	private Exception _loadException;
	readonly Dictionary<CounterKey, Counter> _cache;
	readonly Dictionary<CounterKey, Counter> _asyncCache;
	readonly Dictionary<CounterKey, Counter> _convertCache;
	public ILicense Context
	{
		get
		{
			return rm;
		}
		set
		{
			rm = value;
		}
	}
	public Exception Failure { set { _loadException = value; } }
	/// <summary>
	/// These properties hand out the registry's own dictionaries, not copies, so a change made
	/// through one is seen by every holder of this registry.
	/// </summary>
	public Dictionary<CounterKey, Counter> Entries { get { return _cache; } }
	public Dictionary<CounterKey, Counter> Aliases { get { return _asyncCache; } }
	public Dictionary<CounterKey, Counter> Overrides { get { return _convertCache; } }
	public MappingRegistry()
	{
		_cache = new Dictionary<CounterKey, Counter>();
		_asyncCache = new Dictionary<CounterKey, Counter>();
		_convertCache = new Dictionary<CounterKey, Counter>();
	}
}
