/*
 * Code-behind for a property panel that edits whichever designer element is set as its
 * DataContext. When the DataContext changes, the element is cached and each property grid is shown
 * or collapsed by the element's exact runtime type. The grids' handlers then write directly to
 * that cached element: colors by reflection on the property name, fonts through a font dialog, and
 * image files as paths relative to the working directory. Canvases and list item templates are
 * edited in a modal DesignWindow, and an edited template is round-tripped through XAML to become a
 * new DataTemplate.
 */
using evdaro.Wpf.Extensions;

using Microsoft.Win32;

using Screens.Controls;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WpfColorFontDialog;

using Image = System.Windows.Controls.Image;
using ListBox = System.Windows.Controls.ListBox;
using ListBoxItem = System.Windows.Controls.ListBoxItem;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace Screens.Designer.Layout
{
    public partial class EditPropertiesUserControl : UserControl
    {
        /// <summary>
        /// Cached from DataContext on each DataContext change and again when Return is pressed. It
        /// is null when DataContext is not a FrameworkElement, and then the color and font handlers
        /// do nothing.
        /// </summary>
        FrameworkElement element;

        public EditPropertiesUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null color gives a null brush, which clears the property. Any exception from SetValue
        /// is swallowed and the element is left unchanged, for example when the property's type
        /// cannot take a SolidColorBrush.
        /// </summary>
        void SetColor(string property, Color? color)
        {
            if (element != null)
            {
                SolidColorBrush brush = color != null ? new SolidColorBrush((Color)color) : null;

                // The property is looked up by name on the runtime type, so this one method serves
                // Foreground, Background and Fill on any element that has them. An element without
                // the property is skipped.
                PropertyInfo info = element.GetType().GetProperty(property);
                if (info != null)
                {
                    try
                    {
                        info.SetValue(element, brush);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void FontElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (element != null)
            {
                FontInfo fontInfo = GetFontInfo();
                // GetFontInfo returns null unless the element is a Control or a TextBlock, so the
                // dialog opens only for those. Cancelling leaves the element unchanged.
                if (fontInfo != null)
                {
                    ColorFontDialog dlg = new(true, true, true);
                    dlg.Font = fontInfo;
                    if (dlg.ShowDialog() == true)
                    {
                        SetFontInfo(dlg.Font);
                    }
                }
            }
        }

        /// <summary>
        /// Control and TextBlock declare their font properties separately, so each branch writes
        /// the same six values. The foreground is rebuilt as a new SolidColorBrush from the dialog
        /// color's A, R, G and B.
        /// </summary>
        void SetFontInfo(FontInfo fontInfo)
        {
            if (element is Control)
            {
                Control control = (Control)element;
                control.FontFamily = fontInfo.Family;
                control.FontSize = fontInfo.Size;
                control.FontStyle = fontInfo.Style;
                control.FontStretch = fontInfo.Stretch;
                control.FontWeight = fontInfo.Weight;
                control.Foreground = new SolidColorBrush(Color.FromArgb(fontInfo.BrushColor.Color.A, fontInfo.BrushColor.Color.R, fontInfo.BrushColor.Color.G, fontInfo.BrushColor.Color.B));
            }
            else if (element is TextBlock)
            {
                TextBlock textBlock = (TextBlock)element;
                textBlock.FontFamily = fontInfo.Family;
                textBlock.FontSize = fontInfo.Size;
                textBlock.FontStyle = fontInfo.Style;
                textBlock.FontStretch = fontInfo.Stretch;
                textBlock.FontWeight = fontInfo.Weight;
                textBlock.Foreground = new SolidColorBrush(Color.FromArgb(fontInfo.BrushColor.Color.A, fontInfo.BrushColor.Color.R, fontInfo.BrushColor.Color.G, fontInfo.BrushColor.Color.B));
            }
        }

        FontInfo GetFontInfo()
        {
            if (element is Control)
            {
                Control control = (Control)element;
                // The FontInfo gets a null brush when Foreground is not a SolidColorBrush, for
                // example a gradient.
                return new FontInfo(control.FontFamily, control.FontSize, control.FontStyle, control.FontStretch, control.FontWeight, control.Foreground as SolidColorBrush);
            }
            else if (element is TextBlock)
            {
                TextBlock textBlock = (TextBlock)element;
                return new FontInfo(textBlock.FontFamily, textBlock.FontSize, textBlock.FontStyle, textBlock.FontStretch, textBlock.FontWeight, textBlock.Foreground as SolidColorBrush);
            }
            return null;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            element = DataContext as FrameworkElement;

            // Grids are toggled against the new DataContext. If it is null, every grid keeps its
            // previous visibility.
            SetGridVisibility(SlideshowGrid, typeof(SlideshowElement));
            SetGridVisibility(TextBlockGrid, typeof(System.Windows.Controls.TextBlock), typeof(TextElement), typeof(TimeTextElement));
            SetGridVisibility(CanvasGrid, typeof(Canvas));

            // Shown only for an exact Image, never for ImageElement, which has its own grid.
            SetGridVisibility(ImageGrid, new Type[] { typeof(Image) }, new Type[] { typeof(ImageElement) });
            SetGridVisibility(ImageElementGrid, typeof(ImageElement));
            SetGridVisibility(ListGrid, typeof(Screens.Controls.List));
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of a listed type collapses the grid. For
        /// example, a TextElement DataContext matches the second listed type and shows
        /// TextBlockGrid.
        /// </summary>
        void SetGridVisibility(FrameworkElement element, params Type[] t)
        {
            if (DataContext != null)
            {
                foreach (Type type in t)
                {
                    if (DataContext.GetType() == type)
                    {
                        element.Visibility = Visibility.Visible;
                        return;
                    }
                }
                element.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The grid is visible only when the exact type is in yes and not in no.
        /// </summary>
        void SetGridVisibility(FrameworkElement element, Type[] yes, Type[] no)
        {
            if (DataContext != null)
            {
                foreach (Type type in yes)
                {
                    if (DataContext.GetType() == type && !no.Contains(DataContext.GetType()))
                    {
                        element.Visibility = Visibility.Visible;
                        return;
                    }
                }
                element.Visibility = Visibility.Collapsed;
            }
        }

        private void EditItemTemplateButton_Click(object sender, RoutedEventArgs e)
        {
            List list = DataContext as List;

            // LoadContent builds a new instance of the template's tree. Edits change only that
            // copy, which reaches the list when the new template is assigned.
            DependencyObject dependencyObject = list.ItemTemplate.LoadContent();

            Canvas template = dependencyObject as Canvas;
            if (template != null)
            {
                // The canvas is edited in place. The save below runs after the dialog closes,
                // whatever its result.
                DesignWindow win = new DesignWindow(template);
                win.Owner = this.FindVisualParent<DesignWindow>();
                win.ShowDialog();

                using (MemoryStream stream = new MemoryStream())
                {
                    DesignLayout.Save(stream, dependencyObject, false);

                    byte[] data = stream.ToArray();
                    // Save output is read as UTF-8 with its first three bytes skipped, which
                    // assumes the stream starts with a byte order mark; without one the first
                    // three characters of the markup are lost.
                    string xamlString = Encoding.UTF8.GetString(data, 3, data.Length - 3);

                    // Remove windows presentation namespace xmlns.
                    xamlString = xamlString.Replace(" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"", "");

                    // Add xmlns for control DataTemplate.
                    xamlString = "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + xamlString + "</DataTemplate>";

                    // Stripping the namespace from the saved root and declaring it on the wrapper
                    // lets the canvas inherit it, so the parsed DataTemplate's root is the edited
                    // canvas.
                    DataTemplate dt = (DataTemplate)XamlReader.Parse(xamlString);
                    list.ItemTemplate = dt;
                }
            }
        }

        private void EditCanvasButton_Click(object sender, RoutedEventArgs e)
        {
            Canvas template = this.DataContext as Canvas;

            // A WPF element can have only one logical parent, so the canvas is detached before
            // DesignWindow hosts it and reattached afterwards. Add appends it, so it ends up last
            // among the panel's children.
            Panel parent = template.Parent as Panel;

            parent.Children.Remove(template);

            new DesignWindow(template).ShowDialog();

            parent.Children.Add(template);
        }

        private void TextFontElement_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Re-reads DataContext into element when Return is pressed in a text field.
                element = DataContext as FrameworkElement;
            }
        }

        void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            Image container = (Image)element;

            string currentDirectory = Directory.GetCurrentDirectory();

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Images (*.png, *.jpg)|*.jpg;*.png";
            dlg.InitialDirectory = Directory.GetCurrentDirectory();
            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;

                string relativePath = filename;
                // Example: with currentDirectory C:\app and a chosen C:\app\img\a.png, the prefix
                // matches ignoring case, and skipping length + 1 drops the separator, giving
                // img\a.png. A file elsewhere keeps its full path.
                if (filename.Length >= currentDirectory.Length)
                {
                    if (currentDirectory.Equals(filename.Substring(0, currentDirectory.Length), System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        relativePath = filename.Substring(currentDirectory.Length + 1);
                    }
                }

                // The Image loads the file from its absolute path, while Tag keeps the relative
                // form.
                container.SetValue(Image.SourceProperty, new BitmapImage(new Uri(filename)));
                container.SetValue(FrameworkElement.TagProperty, relativePath); // Set source as Tag to make sure it survives reloads of user control.
            }
        }

        void ImageElementButton_Click(object sender, RoutedEventArgs e)
        {
            ImageElement container = (ImageElement)element;

            string currentDirectory = Directory.GetCurrentDirectory();

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Images (*.png, *.jpg)|*.jpg;*.png";
            dlg.InitialDirectory = Directory.GetCurrentDirectory();
            try
            {
                // Preselects the element's current file. If Filename is null or not a valid path,
                // Path.Combine throws and the dialog opens without a preset.
                dlg.FileName = Path.Combine(currentDirectory, container.Filename);
            }
            catch (Exception)
            {
            }

            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;

                string relativePath = filename;
                if (filename.Length >= currentDirectory.Length)
                {
                    if (currentDirectory.Equals(filename.Substring(0, currentDirectory.Length), System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        relativePath = filename.Substring(currentDirectory.Length + 1);
                    }
                }
                // Unlike the Image case, ImageElement stores only the relative path, in its
                // Filename dependency property.
                container.SetValue(ImageElement.FilenameProperty, relativePath);
            }
        }

        /// <summary>
        /// Each picker handler casts NewValue to Color and passes it to SetColor under the matching
        /// property name.
        /// </summary>
        void ForegroundPicker_ColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            SetColor("Foreground", (Color)e.NewValue);
        }

        void BackgroundPicker_ColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            SetColor("Background", (Color)e.NewValue);
        }

        void FillPicker_ColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            SetColor("Fill", (Color)e.NewValue);
        }
    }
}
