// Stand-in for the WpfColorFontDialog library (not served): a plain font and colour dialog with the members the designer calls.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfColorFontDialog;

/// <summary>
/// A font with its colour, as the dialog edits it.
/// </summary>
public class FontInfo
{
    public FontFamily Family { get; set; }
    public double Size { get; set; }
    public FontStyle Style { get; set; }
    public FontStretch Stretch { get; set; }
    public FontWeight Weight { get; set; }
    public SolidColorBrush BrushColor { get; set; }

    public FontInfo(FontFamily family, double size, FontStyle style, FontStretch stretch, FontWeight weight, SolidColorBrush brushColor)
    {
        Family = family;
        Size = size;
        Style = style;
        Stretch = stretch;
        Weight = weight;
        BrushColor = brushColor ?? new SolidColorBrush(Colors.Black);
    }
}

/// <summary>
/// Lets the user pick a font family, size, weight, style and colour; <see cref="Font"/>, set before the dialog is
/// shown, holds the choice after OK.
/// </summary>
public class ColorFontDialog : Window
{
    private readonly ListBox families = new() { Height = 200 };
    private readonly TextBox size = new();
    private readonly CheckBox bold = new() { Content = "Bold" };
    private readonly CheckBox italic = new() { Content = "Italic" };
    private readonly ComboBox colors = new();

    public FontInfo Font { get; set; }

    /// <param name="showFamilies">Every caller shows the family list, the size box and the colour list.</param>
    public ColorFontDialog(bool showFamilies, bool showSize, bool showColors)
    {
        Title = "Font";
        Width = 320;
        SizeToContent = SizeToContent.Height;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;

        families.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
        families.DisplayMemberPath = "Source";
        colors.ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => p.Name).ToList();

        var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
        ok.Click += (_, _) => Accept();
        var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        buttons.Children.Add(ok);
        buttons.Children.Add(cancel);

        var panel = new StackPanel { Margin = new Thickness(8) };
        panel.Children.Add(families);
        panel.Children.Add(size);
        panel.Children.Add(bold);
        panel.Children.Add(italic);
        panel.Children.Add(colors);
        panel.Children.Add(buttons);
        Content = panel;

        Loaded += (_, _) => Show(Font);
    }

    private void Show(FontInfo font)
    {
        families.SelectedItem = Fonts.SystemFontFamilies.FirstOrDefault(f => f.Source == font.Family.Source);
        size.Text = font.Size.ToString();
        bold.IsChecked = font.Weight >= FontWeights.Bold;
        italic.IsChecked = font.Style == FontStyles.Italic;
        colors.SelectedItem = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(p => (Color)p.GetValue(null)! == font.BrushColor.Color)?.Name;
    }

    private void Accept()
    {
        var color = colors.SelectedItem is string name ? (Color)ColorConverter.ConvertFromString(name) : Font.BrushColor.Color;
        Font = new FontInfo(
            families.SelectedItem as FontFamily ?? Font.Family,
            double.TryParse(size.Text, out var s) && s > 0 ? s : Font.Size,
            italic.IsChecked == true ? FontStyles.Italic : FontStyles.Normal,
            Font.Stretch,
            bold.IsChecked == true ? FontWeights.Bold : FontWeights.Normal,
            new SolidColorBrush(color));
        DialogResult = true;
    }
}
