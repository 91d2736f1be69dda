/*
 * Worksheet helpers shared by the commands. UsedRange is Excel's used range of the sheet: the block
 * from the first to the last cell that holds a value, a formula or a format; on an empty sheet it
 * is A1.
 */
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common
{
    public static class adxWorksheetUtils
    {
        public static Range UsedRange(Worksheet sheet)
        {
            return sheet.UsedRange;
        }
    }
}
