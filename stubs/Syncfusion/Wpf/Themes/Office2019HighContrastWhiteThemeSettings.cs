// Stand-in for Syncfusion's Office2019HighContrastWhite theme settings.
using System.Windows.Media;
using Syncfusion.SfSkinManager;

namespace Syncfusion.Themes.Office2019HighContrastWhite.WPF;

public class Office2019HighContrastWhiteThemeSettings : IThemeSetting
{
    public Brush? PrimaryBackground { get; set; }
}
