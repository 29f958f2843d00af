/*
 * Wraps a FrameworkElement so designer lists can show it by name, tag text and a localized type
 * label. Every member reads through Element, so it must be set before any of them is used.
 */
using ScreensInternals.Localization;
using System.Windows;
using Image = System.Windows.Controls.Image;
using Screens.Controls;
using WebBrowser = System.Windows.Controls.WebBrowser;

namespace Screens.Designer.Layout;

public class ElementWrapper
{
    private FrameworkElement element;

    public FrameworkElement Element { get => element; set => element = value; }
    public ElementWrapper(FrameworkElement element)
    {
        Element = element;
    }

    /// <summary>
    /// Falls back to "No name" only when Name is null; an unnamed WPF element usually has an empty
    /// Name, which gives " (TypeName)".
    /// </summary>
    public override string ToString()
    {
        return $"{Element.Name ?? "No name"} ({Element.GetType().Name})";
    }

    public string Name => Element.Name;
    /// <summary>
    /// Yields an empty string rather than null when no Tag is set.
    /// </summary>
    public string Tag => Element.Tag?.ToString() ?? "";
    /// <summary>
    /// Checks run top to bottom and the first match wins, so an element matching several checks
    /// gets the earliest label. Any other element shows its plain CLR type name.
    /// </summary>
    public string TypeName
    {
        get
        {
            if (Element is AnimatedGifElement)
            {
                return Strings.AnimatedGif;
            }
            if (Element is ClockElement)
            {
                return Strings.Clock;
            }
            if (Element is StopwatchElement)
            {
                return Strings.Stopwatch;
            }
            if (Element is List)
            {
                return Strings.List;
            }
            if (Element is SlideshowElement)
            {
                return Strings.Slideshow;
            }
            if (Element is ScrollingTextElement)
            {
                return Strings.Ticker;
            }
            if (Element is TargetTimeElement)
            {
                return Strings.Countdown;
            }
            if (Element is WebBrowser)
            {
                return Strings.Web;
            }
            if (Element is global::System.Windows.Controls.TextBlock)
            {
                return Strings.StandardText;
            }
            if (Element is TextElement || Element is TimeTextElement)
            {
                return Strings.AdvancedText;
            }
            if (Element is ImageElement)
            {
                return Strings.AdvancedImage;
            }
            if (Element is Image)
            {
                return Strings.Image;
            }
            if (Element is VideoElement)
            {
                return Strings.Video;
            }
            if (Element is VideoElementFfmpeg)
            {
                return Strings.AdvancedVideo;
            }
            return Element.GetType().Name;
        }
    }
}
