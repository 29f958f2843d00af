using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Screens.Controls;

/// <summary>
/// Plays the frames of the GIF in Filename in a loop, each for the delay the file gives it
/// (100 ms when it gives none).
/// </summary>
public class AnimatedGifElement : ImageElement
{
    protected override void LoadImage()
    {
        BeginAnimation(SourceProperty, null);
        if (string.IsNullOrEmpty(Filename))
        {
            Source = null;
            return;
        }
        try
        {
            var decoder = new GifBitmapDecoder(new Uri(Path.GetFullPath(Filename)), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            Source = decoder.Frames[0];
            if (decoder.Frames.Count < 2)
                return;

            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            var time = TimeSpan.Zero;
            foreach (var frame in decoder.Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                // The delay is stored in hundredths of a second.
                var delay = (frame.Metadata as BitmapMetadata)?.GetQuery("/grctlext/Delay") is ushort hundredths && hundredths > 0 ? hundredths : 10;
                time += TimeSpan.FromMilliseconds(delay * 10);
            }
            animation.Duration = time;
            BeginAnimation(SourceProperty, animation);
        }
        catch (Exception ex)
        {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, ex, $"Unable to load animated GIF {Filename}: {ex.Message}"));
        }
    }
}
