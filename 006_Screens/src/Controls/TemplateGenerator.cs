using System.Windows;
using System.Windows.Controls;

namespace Screens.Controls;

/// <summary>
/// Builds a DataTemplate whose content comes from a factory called once per generated item.
/// </summary>
public static class TemplateGenerator
{
    public static DataTemplate CreateDataTemplate(Func<object> factory)
    {
        var elementFactory = new FrameworkElementFactory(typeof(TemplateGeneratorControl));
        elementFactory.SetValue(TemplateGeneratorControl.FactoryProperty, factory);
        return new DataTemplate { VisualTree = elementFactory };
    }

    /// <summary>
    /// Calls the factory when the template hands it over and shows the result.
    /// </summary>
    public sealed class TemplateGeneratorControl : ContentControl
    {
        internal static readonly DependencyProperty FactoryProperty =
            DependencyProperty.Register("Factory", typeof(Func<object>), typeof(TemplateGeneratorControl),
                new PropertyMetadata(null, (d, e) => ((TemplateGeneratorControl)d).Content = ((Func<object>)e.NewValue)?.Invoke()));
    }
}
