using System.Windows.Forms.Design;

namespace Screens.Exchange;

/// <summary>
/// Provides an .xaml file editor that is only visible in the designer, it's not the actual control.
/// </summary>
public class XamlFilenameEditor : FileNameEditor
{
    protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
    {
        base.InitializeDialog(openFileDialog);
        // The filter is set after the base call so that it replaces any filter the base dialog
        // sets.
        openFileDialog.Filter = "Layout (*.xaml)|*.xaml";
    }
}
