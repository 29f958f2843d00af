using System.Windows;

namespace Screens.Controls;

/// <summary>
/// The Id attached to a layout element, by which packets find elements that have no name.
/// </summary>
public static class Markup
{
    public static readonly DependencyProperty IdProperty =
        DependencyProperty.RegisterAttached("Id", typeof(string), typeof(Markup), new FrameworkPropertyMetadata(null));

    public static string GetId(DependencyObject element) => (string)element.GetValue(IdProperty);

    public static void SetId(DependencyObject element, string value) => element.SetValue(IdProperty, value);
}
