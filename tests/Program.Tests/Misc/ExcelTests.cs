using evdaro.Extensions;
using Syncfusion.XlsIO;
using Xunit;

namespace Program.Tests.Misc;

public class ExcelTests
{
    /// <summary>
    /// Test cell. A non-null formulaResult marks it as a formula, and its result is read instead of
    /// Value2.
    /// </summary>
    private class Cell(object? value2, object? formulaResult = null) : IRange
    {
        public object? Value2 => value2;
        public string Value => value2 is DateTime d ? d.ToString("s") : Convert.ToString(value2) ?? "";
        public bool HasDateTime => value2 is DateTime;
        public DateTime DateTime => (DateTime)value2!;
        public bool HasFormula => formulaResult != null;
        public string FormulaStringValue => Convert.ToString(formulaResult)!;
        public double FormulaNumberValue => Convert.ToDouble(formulaResult);
        public int Autofits;
        public void AutofitColumns() => Autofits++;
    }

    private class Sheet(params IRange[] columns) : IWorksheet
    {
        public IRange[] Columns => columns;
    }

    [Fact]
    public void CellsReadAsTimesNumbersAndTextAndColumnsAreLettered()
    {
        var noon = new DateTime(2026, 5, 1, 12, 30, 15);
        Assert.Equal("12:30:15.0000", new Cell(noon).GetTime().ToString());
        // An OLE Automation date number reads as the same time of day as the DateTime itself.
        Assert.Equal("12:30:15.0000", new Cell(noon.ToOADate()).GetTime().ToString());
        // With timeOfDay false, text is a duration: 1:01.25 is 61.25 s, or 612500.
        Assert.Equal(612500, new Cell("1:01.25").GetTime(timeOfDay: false).Value);
        Assert.Equal(0, new Cell(null).GetTime().Value);
        Assert.Equal(noon, new Cell(noon).GetDate());
        Assert.Equal(DateTime.MinValue, new Cell("x").GetDate());

        Assert.Equal(2.5m, new Cell(2.5).GetDecimal());
        Assert.Null(new Cell("x").GetNullableDecimal());
        // Converting to an integer truncates, so 2.9 gives 2, not 3.
        Assert.Equal(2, new Cell(2.9).GetInt());
        // The formula's result, 42, is used, not its text "=6*7".
        Assert.Equal(42, new Cell("=6*7", 42.0).GetInt());
        Assert.Equal("yes", new Cell("=IF(1,\"yes\")", "yes").GetString());
        Assert.Equal("", new Cell(null).GetString());
        Assert.Null(new Cell(null).GetNullableInt());

        // Letters count in base 26 with no zero digit: 27 is AA, 702 = 26·26+26 is ZZ, and 703
        // wraps to AAA.
        Assert.Equal(new[] { "A", "Z", "AA", "AB", "AZ", "ZZ", "AAA" },
            new[] { 1, 26, 27, 28, 52, 702, 703 }.Select(ExcelRangeExtensions.GetColumnLetter));
        Assert.Equal(new[] { 1, 26, 27, 28, 52, 702, 703 },
            new[] { "A", "Z", "AA", "AB", "AZ", "ZZ", "AAA" }.Select(ExcelRangeExtensions.GetColumnNumber));

        var a = new Cell(1); var b = new Cell(2);
        new Sheet(a, b).AutoFitColumns();
        // Each column is autofitted exactly once.
        Assert.Equal((1, 1), (a.Autofits, b.Autofits));
    }
}
