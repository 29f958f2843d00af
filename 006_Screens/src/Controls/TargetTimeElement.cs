using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Screens.Controls;

/// <summary>
/// Counts down to TargetTime and then stays at zero. Each new whole second left raises
/// FinishCountdown; reaching zero raises Finished unless SuppressFinished is set.
/// </summary>
public class TargetTimeElement : TimeTextElement
{
    public static readonly DependencyProperty TargetTimeProperty = DependencyProperty.Register("TargetTime", typeof(DateTime), typeof(TargetTimeElement),
        new FrameworkPropertyMetadata(DateTime.MinValue, (d, e) => ((TargetTimeElement)d).Update()));
    public static readonly DependencyProperty SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(TargetTimeElement));
    public static readonly RoutedEvent FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(TargetTimeElement));
    public static readonly RoutedEvent FinishCountdownEvent = BaseWindow.FinishCountdownEvent.AddOwner(typeof(TargetTimeElement));

    readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(10) };
    int _secondsRemaining = -1;
    int _finishedCount;

    public TargetTimeElement()
    {
        _timer.Tick += (s, e) => Update();
        Loaded += (s, e) => _timer.Start();
        Unloaded += (s, e) => _timer.Stop();
    }

    [Category(catTime)]
    public DateTime TargetTime
    {
        get => (DateTime)GetValue(TargetTimeProperty);
        set => SetValue(TargetTimeProperty, value);
    }

    public bool SuppressFinished
    {
        get => (bool)GetValue(SuppressFinishedProperty);
        set => SetValue(SuppressFinishedProperty, value);
    }

    void Update()
    {
        var remaining = TargetTime - DateTime.Now;
        if (remaining < TimeSpan.Zero)
            remaining = TimeSpan.Zero;
        Time = remaining;

        var seconds = (int)Math.Ceiling(remaining.TotalSeconds);
        if (seconds == _secondsRemaining)
            return;
        var wasRunning = _secondsRemaining > 0;
        _secondsRemaining = seconds;
        RaiseEvent(new FinishCountdownRoutedEventArgs(FinishCountdownEvent, this, seconds));
        if (seconds == 0 && wasRunning && !SuppressFinished)
            RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, ++_finishedCount, Name, GetType()));
    }
}
