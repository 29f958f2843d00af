/*
 * Links a timing object to any Control, not only a ContentControl, by constructing a wrapper.
 */
using System.Windows.Controls;
using evdaro.Communication.Timing;
using evdaro.Wpf.Communication.Extensions;

namespace evdaro.Communication.Extensions;

public static class TimingExtensions
{
    public static void AddElement(this ITiming timing, Control element)
    {
        new TimingWithContentControl(timing, element);
    }
}
