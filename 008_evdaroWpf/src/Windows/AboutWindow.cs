using System.Windows;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Shows the about window (<see cref="AboutWindowDaldemex"/>).
/// </summary>
public static class AboutWindow
{
    /// <param name="modal">Whether the call waits until the window is closed
    /// (<see cref="Window.ShowDialog"/>) or returns at once (<see cref="Window.Show"/>)</param>
    public static void Show(string applicationName, Window owner, bool modal = true)
    {
        if (modal)
        {
            AboutWindowDaldemex.Show(applicationName, owner);
            return;
        }
        new AboutWindowDaldemex(applicationName)
        {
            Owner = owner,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        }.Show();
    }
}
