// Stand-in for Syncfusion's Office2019HighContrast theme settings.
using System.Windows.Media;
using Syncfusion.SfSkinManager;

namespace Syncfusion.Themes.Office2019HighContrast.WPF;

public class Office2019HighContrastThemeSettings : IThemeSetting
{
    public Brush? PrimaryBackground { get; set; }
}
