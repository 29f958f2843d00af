// Stand-in for Syncfusion's Windows11Light theme settings.
using System.Windows.Media;
using Syncfusion.SfSkinManager;

namespace Syncfusion.Themes.Windows11Light.WPF;

public class Windows11LightThemeSettings : IThemeSetting
{
    public Brush? PrimaryBackground { get; set; }
}
