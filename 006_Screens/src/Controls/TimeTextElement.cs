using System.ComponentModel;
using System.Windows;
using evdaro.Extensions;
using Screens.Controls.Extensions;

namespace Screens.Controls;

/// <summary>
/// Shows Time as a run time (1:23.45) with the decimals Precision asks for; no time shows no text.
/// </summary>
public class TimeTextElement : TextElement
{
    public const string catTime = "Time";

    public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(TimeSpan?), typeof(TimeTextElement),
        new FrameworkPropertyMetadata(null, (d, e) => ((TimeTextElement)d).UpdateText()));
    public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(TimePrecision), typeof(TimeTextElement),
        new FrameworkPropertyMetadata(TimePrecision.p1_1, (d, e) => ((TimeTextElement)d).UpdateText()));

    [Category(catTime)]
    public TimeSpan? Time
    {
        get => (TimeSpan?)GetValue(TimeProperty);
        set => SetValue(TimeProperty, value);
    }

    [Category(catTime)]
    public TimePrecision Precision
    {
        get => (TimePrecision)GetValue(PrecisionProperty);
        set => SetValue(PrecisionProperty, value);
    }

    void UpdateText()
    {
        Text = Time == null ? string.Empty : FormatTime(Time.Value);
    }

    protected virtual string FormatTime(TimeSpan time) => time.ToRuntimeString(Precision.ToPrecision());
}
