// Stand-in for Syncfusion's UpDown: a numeric text box whose nullable Value is rounded to NumberDecimalDigits; Up/Down keys change it by Step.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared;

public class UpDown : TextBox
{
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(double?), typeof(UpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UpDown)d).ShowValue()));

    public double? Value
    {
        get => (double?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public int NumberDecimalDigits { get; set; } = 2;

    public double Step { get; set; } = 1;

    /// <summary>
    /// These three are only stored in this stub, whereas Syncfusion's UpDown acts on them.
    /// </summary>
    public double AnimationSpeed { get; set; }

    public bool EnableExtendedScrolling { get; set; }

    public bool IsScrollingOnCircle { get; set; }

    private void ShowValue()
    {
        Text = Value?.ToString("F" + NumberDecimalDigits, CultureInfo.CurrentCulture) ?? "";
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (e.Key is Key.Up or Key.Down)
        {
            Value = System.Math.Round((Value ?? 0) + (e.Key == Key.Up ? Step : -Step), NumberDecimalDigits);
            e.Handled = true;
        }
        base.OnPreviewKeyDown(e);
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        if (string.IsNullOrWhiteSpace(Text))
            Value = null;
        else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
            Value = System.Math.Round(value, NumberDecimalDigits);
        ShowValue();
    }
}
