/*
 * Contract a docked view implements: a title, an icon, and callbacks for when the view opens and
 * closes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media;

namespace evdaro.Wpf.Docking
{
    public interface IDockingView
    {
        string Title { get; }

        ImageSource Icon { get; }

        void OnOpened();

        void OnClosed();
    }
}
