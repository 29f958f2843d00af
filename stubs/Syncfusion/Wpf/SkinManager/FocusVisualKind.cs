// Stand-in for Syncfusion's FocusVisualKind.
namespace Syncfusion.SfSkinManager;

public enum FocusVisualKind
{
    Default,
    HighVisibility,
}
