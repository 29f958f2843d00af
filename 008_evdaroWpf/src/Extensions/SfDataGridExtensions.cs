/*
 * Opens a column chooser for an SfDataGrid and saves and loads the grid's layout as files.
 * DeserializeOptions records each grid's filename in a static lookup. SerializeOptions can then be
 * called later without a name, so the load call has to come first.
 */
using evdaro.Settings;
using System.IO;
using Syncfusion.UI.Xaml.Grid;

namespace evdaro.Wpf.Extensions;

/// <summary>
/// Provides extensions for <see cref="SfDataGrid"/> class
/// </summary>
public static class SfDataGridExtensions
{
    public static void ShowColumnChooserWindow(this SfDataGrid datagrid)
    {
        var columnChooser = new ColumnChooser(datagrid)
        {
            Width = 300,
            Height = 200
        };
        columnChooser.SetTheme();
        // This controller lets columns be dragged between the grid and the chooser window.
        datagrid.GridColumnDragDropController = new GridColumnChooserController(datagrid, columnChooser);
        columnChooser.Show();
        columnChooser.Owner = System.Windows.Application.Current.MainWindow;
    }

    /// <summary>
    /// Entries are never removed, so every grid loaded here stays referenced for the life of the
    /// process.
    /// </summary>
    static Dictionary<SfDataGrid, string> lookup = new Dictionary<SfDataGrid, string>();

    public static void DeserializeOptions(this SfDataGrid datagrid, string filename)
    {
        // The filename is recorded before the Shift check, so saving still works when loading is
        // skipped.
        lookup[datagrid] = filename;
        // Holding Left Shift skips loading and leaves the grid's default layout in place.
        if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift))
        {
            return;
        }
        // A missing or unreadable file is ignored silently.
        try
        {
            using var stream = File.OpenRead(filename);            
            datagrid.Deserialize(stream);            
        }
        catch
        {

        }
    }

    public static void SerializeOptions(this SfDataGrid datagrid, string? filename = null)
    {
        // An explicit filename takes precedence; without one the stored name is used, and if
        // neither exists an exception is thrown.
        if (filename is null && !lookup.TryGetValue(datagrid, out filename))
        {
            throw new ArgumentNullException(nameof(filename));
        }         
        if(filename is null)
        {
            throw new ArgumentNullException(nameof(filename));
        }
        // File.Create overwrites an existing file. Write errors are swallowed.
        try
        {

            using var stream = File.Create(filename);            
            datagrid.Serialize(stream);            
        }
        catch
        {

        }
    }
}
