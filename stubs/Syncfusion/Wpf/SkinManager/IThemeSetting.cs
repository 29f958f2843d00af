// Stand-in for Syncfusion's IThemeSetting: the settings a skin is registered with.
using System.Windows.Media;

namespace Syncfusion.SfSkinManager;

public interface IThemeSetting
{
    Brush? PrimaryBackground { get; set; }
}
