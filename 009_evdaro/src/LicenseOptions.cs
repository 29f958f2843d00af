using System;

/// <summary>
/// How a licence source checks licences: offline use and the online activation check.
/// </summary>
internal class CacheOptions
{
    public bool AllowOffline { get; set; }

    public bool CheckOnlineActivation { get; set; }
}

/// <summary>
/// Options of the diagnostic report sent with a failure.
/// </summary>
internal class ReportSettings
{
}

/// <summary>
/// Identifies a usage counter: its scope (the licence feature) and its label.
/// </summary>
internal readonly record struct CounterKey(string Scope, string Label);

/// <summary>
/// A usage counter: how often a feature was used, first and last time, and total duration.
/// </summary>
internal class Counter
{
    public string Name { get; set; }

    public DateTime FirstSeen { get; set; }

    public DateTime? LastSeen { get; set; }

    public TimeSpan? Duration { get; set; }

    public int Count { get; set; }
}
