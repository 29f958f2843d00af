using System.Windows.Threading;

namespace Screens.Controls;

/// <summary>
/// A run time that counts up from a start time once started. The client drives it with the
/// methods Start, StartWithTime, Stop and Set (CallMethodPacket.MethodNames).
/// </summary>
public class StopwatchElement : TimeTextElement, IScreensElement
{
    /// <summary>
    /// Set by the designer: a stopwatch there shows its time but never runs.
    /// </summary>
    public static bool IsInDesignMode { get; set; }

    readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(10) };
    TimeSpan _startTime;
    DateTime _startedAt;

    public StopwatchElement()
    {
        Time = TimeSpan.Zero;
        _timer.Tick += (s, e) => Time = _startTime + (DateTime.Now - _startedAt);
    }

    /// <summary>
    /// Runs on from the time shown.
    /// </summary>
    public void Start() => StartWithTime(Time ?? TimeSpan.Zero);

    public void StartWithTime(TimeSpan time)
    {
        Set(time);
        if (!IsInDesignMode)
            _timer.Start();
    }

    public void Stop() => _timer.Stop();

    /// <summary>
    /// Shows time; a running stopwatch counts on from it.
    /// </summary>
    public void Set(TimeSpan time)
    {
        _startTime = time;
        _startedAt = DateTime.Now;
        Time = time;
    }
}
