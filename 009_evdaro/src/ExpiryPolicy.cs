/*
 * Applies up to five limits to a license: an expiry instant taken from LastBuilt, a number of days
 * and a run count measured by a UsageTracker, a use figure reported by the InfoProviderBase
 * service, and a maximum age measured from PlatformValues.mud. GetCacheStatus checks them in that
 * order and returns on the first failure. The date, day and count limits give Expired, and the use
 * and age limits give Invalid; if all pass, the base check decides. Along the way it records the
 * smallest time left in _remainingAge and the runs left in _remainingCount, which RemainingAge,
 * RemainingCount and IsExpired then report.
 */
using System;
using System.IO;

/// <summary>
///     Rule limiting use by expiry date, days, run count, uses and age
/// </summary>
internal class ExpiryPolicy : PackageBase
{
    private string _label;
    private int? _maxDays;
    private int? _maxUses;
    private int? _maxCount;
    private int? _remainingCount;
    private TimeSpan? _maxAge;
    private TimeSpan? _remainingAge;
    public override string Name { get { return StringDecoder.mdm(StringTable.mds(37352), 57678); } }
    public int? MaxDays
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37368), 59033) });
            return _maxDays;
        }
        set
        {
            _maxDays = value;
        }
    }
    public int? MaxUses
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37279), 61614) });
            return _maxUses;
        }
        set
        {
            _maxUses = value;
        }
    }
    public int? MaxCount
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37300), 58854) });
            return _maxCount;
        }
        set
        {
            _maxCount = value;
        }
    }
    /// <summary>
    /// Read-only: only GetCacheStatus assigns the backing field, and only when MaxCount is set and
    /// the run count is within it.
    /// </summary>
    public int? RemainingCount
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37240), 59285) });
            return _remainingCount;
        }
    }
    public TimeSpan? MaxAge
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37152), 61847) });
            return _maxAge;
        }
        set
        {
            _maxAge = value;
        }
    }
    public string Label
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37056), 60162) });
            return _label;
        }
        set
        {
            _label = value;
        }
    }
    public TimeSpan? RemainingAge
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(37072), 63200) });
            return _remainingAge;
        }
    }
    /// <summary>
    /// Prefers the time left computed by an earlier GetCacheStatus call; while no such value
    /// exists, it falls back to comparing LastBuilt with the current UTC time.
    /// </summary>
    public bool IsExpired
    {
        get
        {
            if (_remainingAge.HasValue)
            {
                return _remainingAge.Value <= TimeSpan.Zero;
            }
            if (LastBuilt.HasValue)
            {
                return LastBuilt.Value < DateTime.UtcNow;
            }
            return false;
        }
    }
    public override ActivationState GetCacheStatus(ILicenseSource from, Type type, object exportParameter)
    {
        if (from == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(37113), 61657));
        }
        // One UTC timestamp is taken, so every limit below is measured against the same instant.
        var now = DateTime.UtcNow;
        var lastBuilt = LastBuilt;
        if (lastBuilt.HasValue)
        {
            // LastBuilt acts as the expiry instant here and is converted to UTC before it is
            // compared with now.
            var expiry = lastBuilt.Value.ToUniversalTime();
            if (now > expiry)
            {
                return ActivationState.Expired;
            }
            _remainingAge = expiry - now;
        }
        var info = (InfoProviderBase)from.GetService(typeof(InfoProviderBase));
        if (_maxCount.HasValue || _maxDays.HasValue)
        {
            try
            {
                var tracker = new UsageTracker(CacheKeyBuilder.ComputeKey(this, info));
                // When both the source's msf setting and the provider's mro flag are true, the
                // rule expires before any day or count check is made.
                if (from.Settings != null && from.Settings.msf && info != null && info.mro)
                {
                    return ActivationState.Expired;
                }
                var startTime = tracker.StartTime;
                if (_maxDays.HasValue)
                {
                    // Example: a StartTime on day 0 with MaxDays 30 and now on day 25 leaves 5
                    // days. If LastBuilt had left 10 days, _remainingAge drops to 5, so it always
                    // keeps the smallest remaining time.
                    var end = startTime.AddDays(_maxDays.Value);
                    if (now > end)
                    {
                        return ActivationState.Expired;
                    }
                    var daysLeft = end - now;
                    if (!_remainingAge.HasValue || _remainingAge.Value > daysLeft)
                    {
                        _remainingAge = daysLeft;
                    }
                }
                if (_maxCount.HasValue)
                {
                    // A run count equal to the limit still passes. MaxCount 10 with RunCount 10
                    // passes and leaves RemainingCount at 0, while RunCount 11 expires.
                    if (tracker.RunCount > _maxCount.Value)
                    {
                        return ActivationState.Expired;
                    }
                    _remainingCount = _maxCount.Value - tracker.RunCount;
                }
            }
            catch (IOException)
            {
                // Only an IOException from the tracker is turned into Invalid; any other exception
                // leaves this method.
                return ActivationState.Invalid;
            }
        }
        if (_maxUses.HasValue && info != null && info.mrp > _maxUses.Value)
        {
            return ActivationState.Invalid;
        }
        if (_maxAge.HasValue)
        {
            var age = now - PlatformValues.mud;
            if (age > _maxAge.Value)
            {
                return ActivationState.Invalid;
            }
            var ageLeft = _maxAge.Value - age;
            if (!_remainingAge.HasValue || _remainingAge.Value > ageLeft)
            {
                _remainingAge = ageLeft;
            }
        }
        return base.GetCacheStatus(from, type, exportParameter);
    }
}
