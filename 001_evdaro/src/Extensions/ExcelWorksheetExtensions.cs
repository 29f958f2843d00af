/*
 * Auto-fits the width of each column in the worksheet's column collection, one column at a time.
 */
using Syncfusion.XlsIO;

namespace evdaro.Extensions;

public static class ExcelWorksheetExtensions
{
    public static void AutoFitColumns(this IWorksheet worksheet)
    {
        for (int i = 0; i < worksheet.Columns.Length; i++)
        {
            worksheet.Columns[i].AutofitColumns();
        }
    }
}
