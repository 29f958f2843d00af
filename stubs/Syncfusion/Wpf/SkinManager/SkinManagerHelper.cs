// Stand-in for Syncfusion's SkinManagerHelper: the scroll bar mode as an attached property.
using System.Windows;

namespace Syncfusion.SfSkinManager;

public static class SkinManagerHelper
{
    public static readonly DependencyProperty ScrollBarModeProperty =
        DependencyProperty.RegisterAttached("ScrollBarMode", typeof(ScrollBarMode), typeof(SkinManagerHelper), new PropertyMetadata(ScrollBarMode.Default));

    public static void SetScrollBarMode(DependencyObject obj, ScrollBarMode value) => obj.SetValue(ScrollBarModeProperty, value);
}
