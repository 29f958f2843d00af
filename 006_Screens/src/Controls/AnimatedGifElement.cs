using System.IO;
using System.Windows;
using System.Windows.Media;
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
            var screen = new Rect(0, 0, (ushort)decoder.Metadata.GetQuery("/logscrdesc/Width"), (ushort)decoder.Metadata.GetQuery("/logscrdesc/Height"));
            RenderTargetBitmap? canvas = null;
            foreach (var frame in decoder.Frames)
            {
                // A frame holds only the area that changed, at its offset: it is drawn over the frame
                // before on a canvas of the GIF's full size.
                var metadata = frame.Metadata as BitmapMetadata;
                var visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    context.DrawImage(canvas, screen);
                    context.DrawImage(frame, new Rect((ushort)metadata.GetQuery("/imgdesc/Left"), (ushort)metadata.GetQuery("/imgdesc/Top"), frame.PixelWidth, frame.PixelHeight));
                }
                canvas = new RenderTargetBitmap((int)screen.Width, (int)screen.Height, 96, 96, PixelFormats.Pbgra32);
                canvas.Render(visual);
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(canvas, KeyTime.FromTimeSpan(time)));
                // The delay is stored in hundredths of a second.
                var delay = metadata?.GetQuery("/grctlext/Delay") is ushort hundredths && hundredths > 0 ? hundredths : 10;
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
