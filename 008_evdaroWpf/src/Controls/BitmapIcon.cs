/*
 * Shows the image at UriSource either as it is or as a single-colour silhouette: a rectangle
 * painted with the foreground brush and masked by the image's shape. InitializeStyleOverrides
 * builds the Image, the ImageBrush and the Rectangle, and until it runs every Update method does
 * nothing because those fields are still null. A UriSource change loads one BitmapImage and hands
 * it to both the image and the mask brush. Foreground changes repaint the rectangle, and
 * ShowAsMonochrome decides which of the two is visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace evdaro.Wpf.Controls;

public class BitmapIcon : IconElement
{
    public static readonly DependencyProperty UriSourceProperty;
    public static readonly DependencyProperty ShowAsMonochromeProperty;

    private Image _image;
    private Rectangle _monochromeRectangle;
    private ImageBrush _imageBrush;

    static BitmapIcon()
    {
        // AddOwner reuses the existing UriSource property of BitmapImage instead of registering a
        // new one, and attaches this class's change callback to it.
        UriSourceProperty = BitmapImage.UriSourceProperty.AddOwner(typeof(BitmapIcon), new FrameworkPropertyMetadata(OnUriSourcePropertyChanged));
        // Monochrome is on by default, so a new icon shows the tinted silhouette rather than the
        // raw image.
        ShowAsMonochromeProperty = DependencyProperty.Register("ShowAsMonochrome", typeof(bool), typeof(BitmapIcon), new PropertyMetadata(true, OnShowAsMonochromePropertyChanged));
        // Overriding the Foreground metadata adds a callback, so the rectangle fill follows every
        // Foreground change on this type.
        IconElement.ForegroundProperty.OverrideMetadata(typeof(BitmapIcon), new FrameworkPropertyMetadata(OnForegroundOrParentForegroundChanged));
    }

    public BitmapIcon()
    {
    }

    public Uri UriSource
    {
        get => (Uri)GetValue(UriSourceProperty);
        set => SetValue(UriSourceProperty, value);
    }

    public bool ShowAsMonochrome
    {
        get => (bool)GetValue(ShowAsMonochromeProperty);
        set => SetValue(ShowAsMonochromeProperty, value);
    }

    private protected override void InitializeStyleOverrides()
    {
        // Hidden, unlike Collapsed, keeps the image in layout, so it can still reserve space while
        // the rectangle draws the visible silhouette.
        _image = new Image
        {
            Visibility = Visibility.Hidden
        };
        _imageBrush = new ImageBrush();
        // Used as an opacity mask, the ImageBrush lets the fill show only where the bitmap is
        // opaque.
        _monochromeRectangle = new Rectangle
        {
            OpacityMask = _imageBrush
        };
        // Fill and source are set before the image is added. UpdateShowAsMonochrome runs last
        // because it is the step that adds the rectangle after the image.
        UpdateRectangleFill();
        UpdateImageSource();
        InternalChildren.Add(_image);
        UpdateShowAsMonochrome();
    }

    private protected override void UpdateForegroundOverrides()
    {
        UpdateRectangleFill();
    }

    private protected override void OnAdditionalForegroundPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        // The parent's foreground matters only while the icon is following its visual parent;
        // otherwise the change is ignored.
        if (useVisualParentForeground)
        {
            UpdateRectangleFill();
        }
    }

    private static void OnForegroundOrParentForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((BitmapIcon)d).UpdateRectangleFill();
    }

    private void UpdateRectangleFill()
    {
        if (_monochromeRectangle != null)
        {
            // In parent-following mode the parent's brush wins, even if Foreground is set locally.
            _monochromeRectangle.Fill = useVisualParentForeground ? VisualParentForeground : Foreground;
        }
    }

    private static void OnUriSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((BitmapIcon)d).UpdateImageSource();
    }

    private void UpdateImageSource()
    {
        // Both fields are null before InitializeStyleOverrides, so a UriSource set in XAML before
        // then is picked up by the call inside initialization.
        if (_image != null && _imageBrush != null)
        {
            Uri uri = UriSource;
            if (uri != null)
            {
                // Sharing one BitmapImage means the raw image and the silhouette always show the
                // same picture, whichever mode is active.
                BitmapImage bitmapImage = new BitmapImage(uri);
                _image.Source = bitmapImage;
                _imageBrush.ImageSource = bitmapImage;
                return;
            }
            // A null UriSource clears both sources, so neither mode keeps drawing the previous
            // picture.
            _image.ClearValue(Image.SourceProperty);
            _imageBrush.ClearValue(ImageBrush.ImageSourceProperty);
        }
    }

    private static void OnShowAsMonochromePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((BitmapIcon)d).UpdateShowAsMonochrome();
    }

    private void UpdateShowAsMonochrome()
    {
        bool showAsMonochrome = ShowAsMonochrome;
        if (_image != null)
        {
            _image.Visibility = showAsMonochrome ? Visibility.Hidden : Visibility.Visible;
        }
        if (_monochromeRectangle == null)
        {
            return;
        }
        if (showAsMonochrome)
        {
            // This runs both from initialization and from every property change, so the Contains
            // check keeps the rectangle from being added twice.
            if (!InternalChildren.Contains(_monochromeRectangle))
            {
                InternalChildren.Add(_monochromeRectangle);
            }
        }
        else
        {
            InternalChildren.Remove(_monochromeRectangle);
        }
    }
}
