using System.Windows;
using System.Windows.Threading;
using Screens.Controls.Extensions;

namespace Screens.Controls;

/// <summary>
/// The time of day (14:05:03), updated while the element is loaded.
/// </summary>
public class ClockElement : TimeTextElement
{
    readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(10) };

    public ClockElement()
    {
        _timer.Tick += (s, e) => Time = DateTime.Now.TimeOfDay;
        Loaded += (s, e) =>
        {
            Time = DateTime.Now.TimeOfDay;
            _timer.Start();
        };
        Unloaded += (s, e) => _timer.Stop();
    }

    protected override string FormatTime(TimeSpan time) => evdaro.Competition.Time.FromTimeSpan(time).ToTimeOfDayString(Precision.ToPrecision());
}
