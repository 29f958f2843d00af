/*
 * Contract for a control that accepts screen elements into its layout.
 */
using System.Windows;

namespace Screens.Controls;

public interface IRenderLayoutControl
{
    void AddControl(IScreensElement screensElement);
}
