using evdaro.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace evdaro.Wpf.Extensions;

public static class FrameworkElementExtensions
{
    /// <summary>
    /// Tries to find a parent of a given item that is of the supplied type.
    /// </summary>
    /// <param name="obj">A direct or indirect child of the 
    /// queried item.</param>
    /// <typeparam name="T">The type of the queried item.</typeparam>
    /// <returns>The first parent item that meets the conditions.</returns>
    public static T? FindVisualParent<T>(this Visual obj) where T : class
    {
        // Walks upward one level per call and stops at the root, where GetParent returns null; a
        // non-Visual parent such as a Visual3D also ends the search with null.
        var parentObject = VisualTreeHelper.GetParent(obj);
        if (parentObject is T tParent) 
            return tParent;
        if (parentObject is Visual visual)
            return FindVisualParent<T>(visual);
        return null;
    }

    /// <summary>
    /// Finds the first visual child in the visual descendant tree
    /// that is of the supplied type.
    /// </summary>
    /// <typeparam name="T">The type of the requested visual child.</typeparam>
    /// <param name="obj">The parent object.</param>
    /// <returns>The found visual child that matched the criteria,
    /// or null if no visual child meets the criteria.</returns>
    public static T? FindVisualChild<T>(this FrameworkElement obj) where T : class
        => FindVisualChildren<T>(obj).FirstOrDefault();


    /// <summary>
    /// Finds all the visual children in the visual descendant tree
    /// that are of the supplied type.
    /// </summary>
    /// <typeparam name="T">The type of the requested visual children.</typeparam>
    /// <param name="obj">The parent object.</param>
    /// <returns>All visual children that match the criteria.</returns>
    public static IEnumerable<T> FindVisualChildren<T>(this FrameworkElement obj) where T : class
    {
        // Depth-first: a matching child is yielded without searching its own children, so a match
        // nested inside another match is never returned.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        {
            var child = VisualTreeHelper.GetChild(obj, i);

            if (child is T tChild)
            {
                yield return tChild;
            }
            else if (child is FrameworkElement frameworkElement)
            {
                // Only FrameworkElement children are descended into, so matches below a plain
                // Visual or UIElement are skipped.
                foreach (var subChild in (child as FrameworkElement)!.FindVisualChildren<T>())
                {
                    yield return subChild;
                }
            }
        }
    }

    /// <summary>
    /// Finds the first element of a given type under the given point
    /// inside the provided reference element.
    /// </summary>
    /// <typeparam name="T">The type of the queried parent element.</typeparam>
    /// <param name="reference">The reference element
    /// we query relative to.</param>
    /// <param name="point">The point we search underneath.</param>
    /// <returns>The found element, or null if nothing was found underneath
    /// the given point.</returns>
    public static T? FindElementUnderPoint<T>(this UIElement reference, Point point)
        where T : FrameworkElement
    {
        // InputHitTest returns only elements that are visible and hit-test enabled; a hit that is
        // not a FrameworkElement, or no hit at all, gives null.
        if (reference.InputHitTest(point) is not FrameworkElement element)
        {
            return null;
        }
        // The hit element itself counts when it already has the requested type, so the parent
        // search starts only if it does not.
        var parent = element is T tParent ? tParent : element.FindVisualParent<T>();
        return parent;
    }

    /// <summary>
    /// Obtains a data context from a cursor point that 
    /// lands inside a ListBoxItem container.
    /// </summary>
    /// <param name="source">The source ListBox.</param>
    /// <param name="point">The point relative to the ListBox.</param>
    /// <returns>The found data context,
    /// or null if the cursor isn't over a container.</returns>
    public static object? GetDataContextFromCursorOverListBoxItem(this ItemsControl source, Point point)
    {
        if (source?.InputHitTest(point) is UIElement element)
        {
            object data = DependencyProperty.UnsetValue;
            // Climbs from the hit element until ItemFromContainer recognizes an item container;
            // UnsetValue means the element is not a container.
            while (data == DependencyProperty.UnsetValue)
            {
                // try to get the data object corresponding
                // to the visual element
                data = source.ItemContainerGenerator.
                    ItemFromContainer(element);
                // get parent ListBoxItem
                if (data == DependencyProperty.UnsetValue)
                {
                    // A parent that is not a UIElement becomes null here and would throw on the
                    // next lookup.
                    element = (VisualTreeHelper.GetParent(element) as UIElement)!;
                }
                // we reached so far it couldn't find the
                // visual parent. Return null.
                if (element == source)
                {
                    return null;
                }
            }
            if (data != DependencyProperty.UnsetValue)
            {
                return data;
            }
        }
        return null;
    }

    //Extension to show a framework element in a window
    public static void ShowAsWindow(this FrameworkElement element, string? title = null, bool modal = true)
    {
        // Null or empty titles fall back to the localized "Settings" string.
        if (title.IsNullOrEmpty())
        {
            title = Localization.Strings.Settings;
        }
        var window = new System.Windows.Window
        {
            Content = element,
            Title = title
        };
        window.SetTheme();
        // An element without an explicit Width sizes the window to its content; otherwise the
        // window takes over the element's size.
        if (double.IsNaN(element.Width))
        {
            window.SizeToContent = SizeToContent.WidthAndHeight;
        }
        else
        {
            // Zero or negative sizes fall back to 600 by 300. An unset Height is NaN, which fails
            // "> 0" and also gets 300.
            window.Width = element.Width > 0 ? element.Width : 600;
            window.Height = element.Height > 0 ? element.Height : 300;
            // The local size is cleared so the element stretches with the window instead of
            // staying fixed when the window is resized.
            element.ClearValue(FrameworkElement.WidthProperty);
            element.ClearValue(FrameworkElement.HeightProperty);
        }

        window.WindowStyle = WindowStyle.ToolWindow;
        // Owner must be set before ShowDialog; the window then stays above the main window and
        // closes with it.
        window.Owner = System.Windows.Application.Current.MainWindow;
        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        window.ResizeMode = ResizeMode.CanResizeWithGrip;

        if (modal)
        {
            // Blocks until the window closes; the non-modal path returns at once.
            window.ShowDialog();
            return;
        }
        window.Show();

    }

    //Extension to show a framework element in a popup
    public static void ShowAsPopup(this FrameworkElement element, FrameworkElement placementTarget, Action? onClose = null)
    {
        var popup = new Popup
        {
            PlacementTarget = placementTarget,
            StaysOpen = false,
            Child = element
        };
        popup.IsOpen = true;
        if (onClose != null)
        {
            // The handler is attached after opening, so onClose misses a close that happens during
            // the IsOpen assignment.
            popup.Closed += (a, b) => onClose();
        }
    }

    public static RenderTargetBitmap? CopyAsBitmap(this FrameworkElement frameworkElement)
    {
        // The actual size is truncated, so 10.9 becomes 10. Elements smaller than one pixel, or
        // not yet laid out, give null.
        var width = (int)frameworkElement.ActualWidth;
        var height = (int)frameworkElement.ActualHeight;
        if (width == 0 || height == 0)
        {
            return null;
        }
        // 96 DPI maps one device-independent unit to one pixel, so the bitmap keeps the element's
        // layout size.
        var rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
        rtb.Render(frameworkElement);

        return rtb;
    }

    public static void OpenContextMenu(this FrameworkElement frameworkElement, ContextMenu? contextMenu = null)
    {
        if (contextMenu is null)
        {
            // The element's own ContextMenu is used only when none is passed in.
            contextMenu = frameworkElement?.ContextMenu;
        }
        if (contextMenu is null)
        {
            return;
        }
        // Setting PlacementTarget before IsOpen makes the menu open positioned against this
        // element.
        contextMenu.PlacementTarget = frameworkElement;
        contextMenu.IsOpen = true;
    }
}
