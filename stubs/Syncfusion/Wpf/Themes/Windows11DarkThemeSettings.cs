// Stand-in for Syncfusion's Windows11Dark theme settings.
using System.Windows.Media;
using Syncfusion.SfSkinManager;

namespace Syncfusion.Themes.Windows11Dark.WPF;

public class Windows11DarkThemeSettings : IThemeSetting
{
    public Brush? PrimaryBackground { get; set; }
}
