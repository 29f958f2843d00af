// Stand-in for Syncfusion's IScrollBar.
namespace Syncfusion.UI.Xaml.ScrollAxis;

public interface IScrollBar
{
    double Value { get; set; }
}
