using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using Transitionals.Controls;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Screens;
using Screens.Controls;
using ScreensServer.Presentation;
using Geometry = System.Windows.Media.Geometry;
using Image = System.Windows.Controls.Image;
using Screens.Exchange.Annotations;

namespace Screens.Designer.Layout;

/// <summary>
/// The class holding the layout to be designed or in the process of being converted to a design layout. 
/// </summary>
public class DesignLayout : INotifyPropertyChanged
{
    #region Private Fields
    private readonly int defaultWidth;
    private readonly int defaultHeight;
    private string filename;
    private FrameworkElement contentElement;
    private bool hasChanges;
    private ObservableCollection<ElementWrapper> elements = new ObservableCollection<ElementWrapper>();
    private ElementWrapper selectedElement;
    private Canvas canvas;
    #endregion
    #region Ctor
    /// <summary>
    /// There are two modes. 
    /// For an existing caption, it loads the layout and enables changes. Height and width are read from the layout.
    /// For a new layout, it will set up initial size and add appropriate styling. Size can be set by passing defaultWidth and defaultHeight.
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="defaultWidth"></param>
    /// <param name="defaultHeight"></param>
    public DesignLayout(
        string filename,
        int defaultWidth = 240,
        int defaultHeight = 80)
    {
        // Filename must be set before Load, because Load tests File.Exists on the property, not
        // the parameter.
        this.Filename = filename;
        Load(filename, defaultWidth, defaultHeight);
    }

    /// <summary>
    /// Wraps an in-memory canvas. Filename stays null, so Width and Height act on this canvas.
    /// </summary>
    public DesignLayout(Canvas canvas)
    {
        this.canvas = canvas;
        // Every child must be a FrameworkElement, or the foreach cast throws.
        foreach (FrameworkElement item in canvas.Children)
        {
            Elements.Add(new ElementWrapper(item));
        }
    }
    #endregion
    /// <summary>
    /// The contents of the layout as a list types of elements as shown in the Design Layout rendering window, either loaded or created new.
    /// </summary>
    public ObservableCollection<ElementWrapper> Elements
    {
        get => elements;
        set
        {
            elements = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// Load or generate the layout.
    /// For an existing caption, it loads the layout and enables changes. Height and width are read from the layout.
    /// For a new layout, it will set up initial size and add appropriate styling. Size can be set by passing defaultWidth and defaultHeight.
    /// It will consume all elements lines from filename, constructing proper Canvas style if it doesn't exist.
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="defaultWidth"></param>
    /// <param name="defaultHeight"></param>
    private void Load(string filename, int defaultWidth = 240, int defaultHeight = 80)
    {
        if (File.Exists(Filename))
        {
            var lines = System.IO.File.ReadAllLines(filename);

            string xaml = "";
            // Each line is transformed on its own before the joined text is parsed, so a transform
            // cannot span lines.
            foreach (string line in lines)
            {
                var thiselement = RenderLayoutControl.ParseXamlLine(line);
                xaml += thiselement + Environment.NewLine;
            }


            var parserContext = new ParserContext();
            // A root that is not a FrameworkElement becomes null and takes the non-Canvas return
            // below.
            FrameworkElement layout = XamlReader.Parse(xaml, parserContext) as FrameworkElement;
            this.XamlContent = layout as FrameworkElement;
            // Non-Canvas roots keep XamlContent but leave Elements empty.
            if (!(XamlContent is Canvas))
            {
                MessageBox.Show("This layout was created with Visual Studio and does not have a Canvas as base. Functionality is limited.");
                return;
            }
            foreach (FrameworkElement item in (XamlContent as Canvas).Children)
            {
                Elements.Add(new ElementWrapper(item));

                // Images saved without a source are reloaded from the URI in their Tag. A failure
                // leaves the image empty.
                if (item is Image image && image.Source is null)
                {
                    if (image.Tag is not null)
                    {
                        try
                        {
                            image.Source = new BitmapImage(new Uri(image.Tag.ToString()));
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }
        else
        {
            // A missing file means a new layout: a black canvas at the default size, 240x80 unless
            // given.
            XamlContent = new Canvas() { Background = new SolidColorBrush(Colors.Black) };
            Width = defaultWidth;
            Height = defaultHeight;
        }
    }

    public int Width
    {
        // File layouts size XamlContent and canvas layouts size the wrapped canvas. The int cast
        // truncates fractional sizes.
        get => IsFileLayout ? (int)XamlContent.Width : (int)canvas.Width;
        set
        {
            if (IsFileLayout)
            {
                XamlContent.Width = value;
            }
            else
            {
                canvas.Width = value;
            }
            OnPropertyChanged();
        }
    }
    public int Height
    {
        get => IsFileLayout ? (int)XamlContent.Height : (int)canvas.Height;
        set
        {
            if (IsFileLayout)
            {
                XamlContent.Height = value;
            }
            else
            {
                canvas.Height = value;
            }
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// The filename of the designed layout, null for a generated layout, in which case XamlContent stores the container.
    /// </summary>
    public string Filename { get => filename; set => filename = value; }
    /// <summary>
    /// This stores the XAML content. It contains the generated layout as well as the opened existing layout.
    /// </summary>
    public FrameworkElement XamlContent { get => contentElement; set => contentElement = value; }
    /// <summary>
    /// A plain flag with no change notification. Save clears it.
    /// </summary>
    public bool HasChanges { get => hasChanges; set => hasChanges = value; }

    public ElementWrapper SelectedElement
    {
        get => selectedElement;
        set
        {
            // The adorner is removed before the new one is added, so reselecting the same element
            // still leaves it highlighted. Null clears the highlight.
            if (selectedElement is not null)
                Adorners.RemoveAdorner(selectedElement.Element, typeof(HoveredElementAdorner));
            if (value is not null)
                Adorners.ShowAdorner(value.Element, typeof(HoveredElementAdorner));
            selectedElement = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// True if a valid filename is stored.
    /// </summary>
    public bool IsFileLayout => Filename is not null;

    /// <summary>
    /// Saves the changes to the filename. Also re-generates unique names.
    /// </summary>
    public void Save()
    {
        // Runtime media is stripped before serializing so it never reaches the file.
        RemoveStylingProperties(XamlContent);
        // Names from an earlier save must not count as taken.
        childNameList.Clear();
        UniqueChildNames(XamlContent);

        // FileMode.Create truncates an existing file. A null Filename, as with canvas-wrapping
        // layouts, throws here.
        using (FileStream stream = new FileStream(this.Filename, FileMode.Create))
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            var writer = XmlWriter.Create(stream, settings);

            var dsm = new XamlDesignerSerializationManager(writer);
            dsm.XamlWriterMode = XamlWriterMode.Value;
            XamlWriter.Save(this.XamlContent, writer);
        }
        HasChanges = false;
    }

    /// <summary>
    /// Names already taken during the current UniqueChildNames pass.
    /// </summary>
    private List<string> childNameList = new List<string>();

    /// <summary>
    /// Re-generates unique names, recursively
    /// </summary>
    /// <param name="element"></param>
    private void UniqueChildNames(FrameworkElement element)
    {
        if (element is null)
            return;

        // A list's item template gets its own name set. The outer names are set aside, the
        // template names are made unique among themselves, then the outer names are restored. The
        // list's own name is never registered.
        if (element is List list)
        {
            // Read item template
            DependencyObject itemTemplate = (list.ItemTemplate as DataTemplate).LoadContent();
            RemoveStylingProperties(itemTemplate);
            // Remove names in itemTemplate and create copy of current list
            var tmplist = childNameList.Select(c => c).ToList();
            childNameList.Clear();
            // Recursion into item template
            UniqueChildNames(itemTemplate as FrameworkElement);
            // Add backup into list
            childNameList = tmplist;
            // Recreate the item template
            var templ = ConstructDataTemplateFromContent((FrameworkElement)itemTemplate);
            // LoadContent returns a fresh copy, so edits only take effect by building a new
            // template from it.
            list.ItemTemplate = templ;
            return;
        }
        else if (element is Panel panel)
        {
            // Panels are only traversed. Only non-panel, non-list elements get their names
            // registered.
            foreach (FrameworkElement thisElement in panel.Children)
            {
                RemoveStylingProperties(thisElement);
                UniqueChildNames(thisElement);
            }
        }
        else
        {
            // Duplicates get an X appended until the name is free, so a second and third Text1
            // become Text1X and Text1XX.
            while (childNameList.Contains(element.Name))
                element.Name = element.Name + "X";
            childNameList.Add(element.Name);
        }
    }

    /// <summary>
    /// Removes runtime properties that would be stored in the XAML and brake it when released.
    /// </summary>
    /// <param name="element"></param>
    private void RemoveStylingProperties(DependencyObject element)
    {
        // Clears runtime-generated values (slideshow content, image sources, video content) so
        // they are not serialized.
        if (element is SlideshowElement slideshow)
        {
            slideshow.ClearValue(TransitionElement.ContentProperty);
        }
        if (element is Image image)
        {
            // Before the source is cleared, a BitmapFrame's decoder text is kept in Tag, which
            // Load reads back as a URI.
            if (image.Source is BitmapFrame bitmapFrame)
                image.Tag = bitmapFrame.Decoder.ToString();

            image.ClearValue(Image.SourceProperty);
        }
        if (element is ImageElement imageElement)
        {
            imageElement.ClearValue(Image.SourceProperty);
        }
        if (element is VideoElementFfmpeg video)
        {
            video.ClearValue(ContentControl.ContentProperty);
        }
        // List templates are handled like the save path: load, strip, then rebuild the template.
        if (element is List list)
        {
            DependencyObject itemTemplate = (list.ItemTemplate as DataTemplate).LoadContent();
            RemoveStylingProperties(itemTemplate);
            var templ = ConstructDataTemplateFromContent((FrameworkElement)itemTemplate);
            list.ItemTemplate = templ;
        }
        else if (element is Panel panel)
        {
            foreach (FrameworkElement thisElement in panel.Children)
            {
                RemoveStylingProperties(thisElement);
            }
        }
    }

    /// <summary>
    /// Renders the contents to a stream. Allows to specific whether to encode the layout intended or indented to be human-readable.
    /// Needed to output data templates.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="o"></param>
    /// <param name="indented"></param>
    internal static void Save(Stream stream, DependencyObject o, bool indented = true)
    {
        // The caller owns the stream. The output has no XML declaration.
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = indented;
        settings.OmitXmlDeclaration = true;

        var writer = XmlWriter.Create(stream, settings);
        var dsm = new XamlDesignerSerializationManager(writer);
        dsm.XamlWriterMode = XamlWriterMode.Value;
        XamlWriter.Save(o, writer);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected GridLengthConverter lengthConverter = new GridLengthConverter();
    /// <summary>
    /// Construct a data template from a framework element.
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static DataTemplate ConstructDataTemplateFromContent(FrameworkElement content)
    {
        // Round-trips through XAML text inside a DataTemplate tag with the WPF presentation
        // namespace. Anything XamlWriter cannot serialize fails here.
        return (XamlReader.Parse(
            "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
            + XamlWriter.Save(content)
            + "</DataTemplate>")) as DataTemplate;
    }
    public static DataTemplate ConstructDataTemplateFromContent(FrameworkElement content, string stringToReplace, string stringForReplace)
    {
        // The replacement runs on the whole text, wrapper included, so a short search string can
        // also alter tag or namespace text.
        return (XamlReader.Parse((
            "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
            + XamlWriter.Save(content)
            + "</DataTemplate>").Replace(stringToReplace, stringForReplace))) as DataTemplate;
    }

    private static string assemblyNameCaptionPresentation = "\\\"clr-namespace:Screens.Exchange.UserControls;assembly=(?'assemblyName'\\w*)\\\"";
    private static Regex assemblyRegexCaptionPresentation = new Regex(assemblyNameCaptionPresentation);

}
