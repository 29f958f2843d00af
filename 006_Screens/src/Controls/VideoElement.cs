using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Screens.Controls;

/// <summary>
/// Plays its Source while the layout is shown and stops when it is unloaded. Each end of the
/// video raises Finished unless SuppressFinished is set.
/// </summary>
public class VideoElement : MediaElement, IScreensElement
{
    public static readonly DependencyProperty SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(VideoElement));
    public static readonly RoutedEvent FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(VideoElement));

    string _xamlFilename = null!;
    int _finishedCount;

    public VideoElement()
    {
        LoadedBehavior = MediaState.Manual;
        UnloadedBehavior = MediaState.Stop;
        MediaEnded += (s, e) =>
        {
            _finishedCount++;
            if (!SuppressFinished)
                RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, _finishedCount, Name, GetType()));
        };
        MediaFailed += (s, e) => RaiseEvent(new LogOccuredRoutedEventArgs(BaseWindow.LogOccuredEvent, this, e.ErrorException, $"Unable to play video {Source}: {e.ErrorException?.Message}"));
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    public bool SuppressFinished
    {
        get => (bool)GetValue(SuppressFinishedProperty);
        set => SetValue(SuppressFinishedProperty, value);
    }

    public Task OnStateChangedAsync(States previous, States current)
    {
        if (current == States.OnAir)
            Play();
        else if (current == States.None)
            Stop();
        return Task.CompletedTask;
    }
}
