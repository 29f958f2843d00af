namespace evdaro.Collections;

/// <summary>
/// Keeps samples no older than Interval, measured from UTC now; pruning happens only on Add and
/// GetSamples, and the list itself takes no lock.
/// </summary>
public class SamplesPerInterval<T>(TimeSpan interval)
{
    public TimeSpan Interval { get; private set; } = interval;

    private readonly List<KeyValuePair<DateTimeOffset, T>> _samples = [];

    public void Add(T sample)
    {
        var now = DateTimeOffset.UtcNow;
        _samples.Add(new KeyValuePair<DateTimeOffset, T>(now, sample));

        UpdateList();
    }

    private void UpdateList()
    {
        var utcNow = DateTimeOffset.UtcNow;
        // A sample exactly Interval old is kept; with 5 s, one added at 10:00:00 survives until
        // after 10:00:05.
        _samples.RemoveAll(pair => pair.Key < utcNow - Interval);
    }

    public List<T> GetSamples()
    {
        UpdateList();

        // Returns a new list, so callers may change it freely.
        return [.. _samples.Select(pair => pair.Value)];
    }
}
