// Stand-in for Syncfusion's Theme: a theme name with its scroll bar and focus visual modes.
namespace Syncfusion.SfSkinManager;

public class Theme
{
    public Theme(string themeName)
    {
        ThemeName = themeName;
    }

    public string? ThemeName { get; set; }

    public ScrollBarMode ScrollBarMode { get; set; }

    public FocusVisualKind FocusVisualKind { get; set; }
}
