using System.Windows;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Shows the about window (<see cref="AboutWindowDaldemex"/>).
/// </summary>
public static class AboutWindow
{
    /// <param name="modal">Every caller shows the window modal (<see cref="Window.ShowDialog"/>)</param>
    public static void Show(string applicationName, Window owner, bool modal = true)
    {
        AboutWindowDaldemex.Show(applicationName, owner);
    }
}
