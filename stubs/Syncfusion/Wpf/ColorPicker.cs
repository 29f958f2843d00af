// Stand-in for the Syncfusion WPF ColorPicker (not served): a list of the named colours that reports the chosen one.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls;

/// <summary>
/// Picks a colour from the named WPF colours; <see cref="ColorChanged"/> is raised with the old and new <see cref="Color"/>.
/// </summary>
public class ColorPicker : ComboBox
{
    public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
        nameof(Color), typeof(Color), typeof(ColorPicker),
        new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColorChanged));

    public Color Color
    {
        get => (Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    /// <summary>
    /// Raised when <see cref="Color"/> changes; e.NewValue is the new colour.
    /// </summary>
    public event PropertyChangedCallback ColorChanged;

    public ColorPicker()
    {
        ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => p.Name).ToList();
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (SelectedItem is string name)
            Color = (Color)ColorConverter.ConvertFromString(name);
    }

    private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ColorPicker)d).ColorChanged?.Invoke(d, e);
    }
}
