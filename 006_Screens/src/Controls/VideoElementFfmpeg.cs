using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Screens.Controls;

/// <summary>
/// Hosts a player for the video in Filename (a path that may be relative to the working folder).
/// The player is made at run time, as the element's content, and plays while the layout is shown.
/// </summary>
public class VideoElementFfmpeg : ContentControl, IScreensElement
{
    public static readonly DependencyProperty FilenameProperty = DependencyProperty.Register("Filename", typeof(string), typeof(VideoElementFfmpeg),
        new FrameworkPropertyMetadata(null, (d, e) => ((VideoElementFfmpeg)d).CreatePlayer()));

    string _xamlFilename = null!;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    public string Filename
    {
        get => (string)GetValue(FilenameProperty);
        set => SetValue(FilenameProperty, value);
    }

    void CreatePlayer()
    {
        Content = string.IsNullOrEmpty(Filename)
            ? null
            : new MediaElement { Source = new Uri(Path.GetFullPath(Filename)), LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Stop };
    }

    public Task OnStateChangedAsync(States previous, States current)
    {
        if (Content is MediaElement player)
        {
            if (current == States.OnAir)
                player.Play();
            else if (current == States.None)
                player.Stop();
        }
        return Task.CompletedTask;
    }
}
