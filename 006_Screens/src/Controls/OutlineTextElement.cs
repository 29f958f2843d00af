/*
 * Draws a text string as a shape: its outline geometry is built from FormattedText, so the
 * inherited Shape Fill and Stroke paint the glyphs. The font, text and origin settings are
 * dependency properties whose change callback rebuilds the cached geometry at once.
 * DefiningGeometry hands that cache to Shape, and MeasureOverride builds it on first use and sizes
 * the element to its bounds. State changes from the screens host are ignored.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Screens.Controls;

public class OutlineTextElement : Shape, IScreensElement
{
    public OutlineTextElement()
    {
    }

    /// <summary>
    /// Completes without doing anything for every state.
    /// </summary>
    public async Task OnStateChangedAsync(States previous, States current)
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Hidden from designer serialization and only stored here.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    /// <summary>
    /// The font properties reuse Control's identifiers through AddOwner with this type's own
    /// metadata. Each one affects measure and render and calls OnAnyPropertyChanged, and every one
    /// except FontSize also carries the Inherits flag.
    /// </summary>
    public static readonly DependencyProperty FontFamilyProperty = Control.FontFamilyProperty.AddOwner(typeof(OutlineTextElement), new FrameworkPropertyMetadata(
                                           SystemFonts.MessageFontFamily,
                                           FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                                           OnAnyPropertyChanged));

    /// <summary>
    /// Registered without the Inherits flag, unlike the other four font properties.
    /// </summary>
    public static readonly DependencyProperty FontSizeProperty = Control.FontSizeProperty.AddOwner(typeof(OutlineTextElement), new FrameworkPropertyMetadata(
                                          SystemFonts.MessageFontSize,
                                          FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure,
                                           OnAnyPropertyChanged));

    /// <summary>
    /// Takes its default from Control's own FontStretch metadata.
    /// </summary>
    public static readonly DependencyProperty FontStretchProperty = Control.FontStretchProperty.AddOwner(typeof(OutlineTextElement), new FrameworkPropertyMetadata(
                                          Control.FontStretchProperty.DefaultMetadata.DefaultValue,
                                          FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                                           OnAnyPropertyChanged));

    public static readonly DependencyProperty FontStyleProperty = Control.FontStyleProperty.AddOwner(typeof(OutlineTextElement), new FrameworkPropertyMetadata(
                                          SystemFonts.MessageFontStyle,
                                          FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                                           OnAnyPropertyChanged));

    public static readonly DependencyProperty FontWeightProperty = Control.FontWeightProperty.AddOwner(typeof(OutlineTextElement), new FrameworkPropertyMetadata(
                                          SystemFonts.MessageFontWeight,
                                          FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.Inherits,
                                           OnAnyPropertyChanged));

    /// <summary>
    /// Registered under the name "Origin", which is the name XAML and bindings use. BuildGeometry
    /// places the text's top-left corner at this point.
    /// </summary>
    public static readonly DependencyProperty OriginPointProperty = DependencyProperty.Register("Origin", typeof(Point), typeof(OutlineTextElement),
           new FrameworkPropertyMetadata(new Point(0,0), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure, OnAnyPropertyChanged));

    /// <summary>
    /// Defaults to an empty string, and BuildGeometry also turns null into an empty string.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(OutlineTextElement),
           new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure, OnAnyPropertyChanged));

    /// <summary>
    /// Rebuilds the geometry synchronously on each change of these properties; the AffectsMeasure
    /// and AffectsRender flags then make layout and drawing pick up the new outline.
    /// </summary>
    static void OnAnyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((OutlineTextElement)d).BuildGeometry();
    }

    /// <summary>
    /// CLR property wrapper for FontFamilyProperty
    /// </summary>
    [Bindable(true), Category("Appearance"), System.Windows.Localizability(LocalizationCategory.Font)]
    [TypeConverter(typeof(FontFamilyConverter))]
    public FontFamily FontFamily
    {
        get { return (FontFamily)GetValue(FontFamilyProperty); }
        set { SetValue(FontFamilyProperty, value); }
    }

    /// <summary>
    /// CLR property wrapper for FontSizeProperty
    /// </summary>
    [Bindable(true), Category("Appearance"), TypeConverter(typeof(FontSizeConverter)),
    System.Windows.Localizability(LocalizationCategory.None)]
    public double FontSize
    {
        get { return (double)GetValue(FontSizeProperty); }
        set { SetValue(FontSizeProperty, value); }
    }

    /// <summary>
    /// CLR property wrapper for FontStretchProperty
    /// </summary>
    [Bindable(true), Category("Appearance"),
   TypeConverter(typeof(FontStretchConverter))]
    public FontStretch FontStretch
    {
        get { return (FontStretch)GetValue(FontStretchProperty); }
        set { SetValue(FontStretchProperty, value); }
    }

    /// <summary>
    /// CLR property wrapper for FontStyleProperty
    /// </summary>
    [Bindable(true), Category("Appearance"), TypeConverter(typeof(FontStyleConverter))]
    public FontStyle FontStyle
    {
        get { return (FontStyle)GetValue(FontStyleProperty); }
        set { SetValue(FontStyleProperty, value); }
    }

    /// <summary>
    /// CLR property wrapper for FontWeightProperty
    /// </summary>
    [Bindable(true), Category("Appearance"), TypeConverter(typeof(FontWeightConverter))]
    public FontWeight FontWeight
    {
        get { return (FontWeight)GetValue(FontWeightProperty); }
        set { SetValue(FontWeightProperty, value); }
    }

    [Bindable(true), Category("Appearance"), TypeConverter(typeof(PointConverter))]
    public Point Origin
    {
        get { return (Point)GetValue(OriginPointProperty); }
        set { SetValue(OriginPointProperty, value); }
    }

    [Bindable(true), Category("Appearance")]
    public string Text
    {
        get { return (string)GetValue(TextProperty); }

        set { SetValue(TextProperty, value); }
    }
    /// <summary>
    /// Cached outline, null until the first property change or measure pass.
    /// </summary>
    Geometry? _definingGeometry;
    string _xamlFilename = null!;

    /// <summary>
    /// Shape draws this geometry, and Geometry.Empty is supplied before any build.
    /// </summary>
    protected override Geometry DefiningGeometry
    {
        get
        {
            return _definingGeometry ?? Geometry.Empty;
        }
    }

    /// <summary>
    /// Lays the text out with the current UI culture, left-to-right flow, a typeface made from the
    /// four font properties, FontSize in device-independent units and this element's DPI scale. The
    /// black brush only satisfies the FormattedText constructor: the outline carries no colour, so
    /// Fill and Stroke decide how it looks.
    /// </summary>
    void BuildGeometry()
    {
        var ft = new FormattedText(Text ?? string.Empty, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(this).PixelsPerDip);

        _definingGeometry = ft.BuildGeometry(Origin);
    }

    /// <summary>
    /// Builds the geometry if no property change has done so yet, then requests its width and
    /// height capped by the available size. The Origin offset is not added: with Origin (10, 0) and
    /// text 50 wide, the element still requests 50.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        if (_definingGeometry == null)
        {
            BuildGeometry();
        }

        // Rect.Empty has negative-infinity width and height, so an empty outline is answered with
        // 0 by 0 before it can reach Math.Min.
        if (_definingGeometry!.Bounds == Rect.Empty)
        {
            return new Size(0, 0);
        }

        return new Size(Math.Min(availableSize.Width, _definingGeometry.Bounds.Width),
                        Math.Min(availableSize.Height, _definingGeometry.Bounds.Height));

    }
}
