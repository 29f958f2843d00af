using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using evdaro.Wpf.Extensions;
using Transitionals.Controls;
using Transitionals.Transitions;

namespace Screens.Controls;

/// <summary>
/// Shows the images (.jpg, .jpeg, .png, .bmp, .gif) of Folder one after another, each for
/// Interval, changing through its Transition (a fade unless the layout sets another). Each pass
/// through the folder raises Finished unless SuppressFinished is set. It runs while the layout is
/// shown.
/// </summary>
public class SlideshowElement : TransitionElement, IScreensElement
{
    public const string catSlideshow = "Slideshow";
    static readonly string[] ImageExtensions = [".jpg", ".jpeg", ".png", ".bmp", ".gif"];

    public static readonly DependencyProperty FolderProperty = DependencyProperty.Register("Folder", typeof(string), typeof(SlideshowElement), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(TimeSpan), typeof(SlideshowElement), new FrameworkPropertyMetadata(TimeSpan.FromSeconds(5)));
    public static readonly DependencyProperty SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(SlideshowElement));
    public static readonly RoutedEvent FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(SlideshowElement));
    public static readonly RoutedEvent LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(SlideshowElement));

    string _xamlFilename = null!;
    DispatcherTimer? _timer;
    string[] _files = [];
    int _index;
    int _finishedCount;

    public SlideshowElement()
    {
        Transition = new FadeTransition();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    [Category(catSlideshow)]
    public string Folder
    {
        get => (string)GetValue(FolderProperty);
        set => SetValue(FolderProperty, value);
    }

    [Category(catSlideshow)]
    public TimeSpan Interval
    {
        get => (TimeSpan)GetValue(IntervalProperty);
        set => SetValue(IntervalProperty, value);
    }

    public bool SuppressFinished
    {
        get => (bool)GetValue(SuppressFinishedProperty);
        set => SetValue(SuppressFinishedProperty, value);
    }

    public Task OnStateChangedAsync(States previous, States current)
    {
        if (current == States.OnAir && _timer == null)
            Start();
        else if (current == States.None)
            Stop();
        return Task.CompletedTask;
    }

    void Start()
    {
        try
        {
            _files = string.IsNullOrEmpty(Folder)
                ? []
                : Directory.GetFiles(Path.GetFullPath(Folder))
                    .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .ToArray();
        }
        catch (Exception ex)
        {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, ex, $"Unable to read slideshow folder {Folder}: {ex.Message}"));
            _files = [];
        }
        _index = 0;
        ShowNext();
        _timer = new DispatcherTimer { Interval = Interval };
        _timer.Tick += (s, e) => ShowNext();
        _timer.Start();
    }

    void Stop()
    {
        _timer?.Stop();
        _timer = null;
    }

    void ShowNext()
    {
        if (_files.Length == 0)
            return;
        try
        {
            Content = new Image { Source = File.ReadAllBytes(_files[_index]).ToImageSource() };
        }
        catch (Exception ex)
        {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, ex, $"Unable to load slideshow image {_files[_index]}: {ex.Message}"));
        }

        _index++;
        if (_index >= _files.Length)
        {
            _index = 0;
            _finishedCount++;
            if (!SuppressFinished)
                RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, _finishedCount, Name, GetType()));
        }
    }
}
