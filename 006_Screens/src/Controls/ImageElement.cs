using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using evdaro.Wpf.Extensions;

namespace Screens.Controls;

/// <summary>
/// An image loaded from Filename, a path that may be relative to the working folder. The file is
/// read at once and not held open.
/// </summary>
public class ImageElement : Image, IScreensElement
{
    public static readonly DependencyProperty FilenameProperty = DependencyProperty.Register("Filename", typeof(string), typeof(ImageElement),
        new FrameworkPropertyMetadata(null, (d, e) => ((ImageElement)d).LoadImage()));
    public static readonly RoutedEvent LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(ImageElement));

    string _xamlFilename = null!;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    public Task OnStateChangedAsync(States previous, States current) => Task.CompletedTask;

    public string Filename
    {
        get => (string)GetValue(FilenameProperty);
        set => SetValue(FilenameProperty, value);
    }

    protected virtual void LoadImage()
    {
        if (string.IsNullOrEmpty(Filename))
        {
            Source = null;
            return;
        }
        try
        {
            Source = File.ReadAllBytes(Path.GetFullPath(Filename)).ToImageSource();
        }
        catch (Exception ex)
        {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, ex, $"Unable to load image {Filename}: {ex.Message}"));
        }
    }
}
