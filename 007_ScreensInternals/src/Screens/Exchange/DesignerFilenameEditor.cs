using System.Windows;
using System.Windows.Forms.Design;

namespace Screens.Exchange;

/// <summary>
/// Provides an .exe file editor for the designer that is only visible in the designer, it's not the actual control.
/// </summary>
public class DesignerFilenameEditor : FileNameEditor
{
    protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
    {
        base.InitializeDialog(openFileDialog);
        // Only files whose names end in Designer.exe are listed. The base dialog is initialized
        // first.
        openFileDialog.Filter = "Designer (*Designer.exe)|*Designer.exe";
    }
}
