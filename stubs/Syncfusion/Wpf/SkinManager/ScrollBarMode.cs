// Stand-in for Syncfusion's ScrollBarMode.
namespace Syncfusion.SfSkinManager;

public enum ScrollBarMode
{
    Default,
    Compact,
}
