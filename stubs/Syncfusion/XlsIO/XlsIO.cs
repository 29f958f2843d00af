// Stand-in for the Syncfusion XlsIO spreadsheet library: the cell-range and worksheet members that evdaro's Excel helpers call.
namespace Syncfusion.XlsIO;

/// <summary>
/// A cell or a block of cells of a worksheet.
/// </summary>
public interface IRange
{
    /// <summary>
    /// The cell's typed value (string, double, DateTime, ...), null for an empty cell.
    /// </summary>
    object Value2 { get; }

    /// <summary>
    /// The cell's value as text.
    /// </summary>
    string Value { get; }

    bool HasDateTime { get; }

    DateTime DateTime { get; }

    bool HasFormula { get; }

    /// <summary>
    /// The string result of the cell's formula.
    /// </summary>
    string FormulaStringValue { get; }

    /// <summary>
    /// The numeric result of the cell's formula.
    /// </summary>
    double FormulaNumberValue { get; }

    /// <summary>
    /// Fits the width of the range's columns to their contents.
    /// </summary>
    void AutofitColumns();
}

public interface IWorksheet
{
    /// <summary>
    /// The used columns of the sheet, one range each.
    /// </summary>
    IRange[] Columns { get; }
}
