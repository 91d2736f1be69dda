/*
 * Extension methods on Excel's ranges, sheets and tables, and on address strings, so that the
 * commands can ask them directly (range.IsSingleCellRange(), sheet.UsedRange(), "A1:C3".
 * RangeByAddressA1() and so on). They answer as the helpers of adxRangeUtils, adxWorksheetUtils
 * and adxListObjectUtils do. A table is taken as a plain object, the way the commands keep it.
 * A sheet's Delete(displayAlerts) deletes it with Excel's confirmation on or off.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Templates.Localization;
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common
{
    public static class adxExcelExtensions
    {
        /// <summary>
        /// True for a worksheet; false for a chart sheet or any other object.
        /// </summary>
        public static bool IsWorksheet(this object sheet)
        {
            return sheet is Worksheet;
        }

        /// <summary>
        /// True when the sheet protects its contents. With showWarning the user is told.
        /// </summary>
        public static bool IsProtected(this Worksheet sheet, bool showWarning = false, string caption = null, Icon icon = null)
        {
            if (!sheet.ProtectContents)
                return false;
            if (showWarning)
                Messages.ShowWarning(icon, messages.ProtectedWorksheet, caption);
            return true;
        }

        public static bool IsSingleCellRange(this Range range)
        {
            return adxRangeUtils.IsSingleCellRange(range);
        }

        public static Range UsedRange(this Worksheet sheet)
        {
            return adxWorksheetUtils.UsedRange(sheet);
        }

        public static int RowsCount(this Range range)
        {
            return adxRangeUtils.RowsCount(range);
        }

        public static int ColumnsCount(this Range range)
        {
            return adxRangeUtils.ColumnsCount(range);
        }

        /// <summary>
        /// The absolute A1 address without sheet, e.g. "$B$2:$C$5".
        /// </summary>
        public static string AddressA1(this Range range)
        {
            return adxRangeUtils.AddressA1(range, false, false, false, null);
        }

        /// <summary>
        /// The range at this A1 address on the active worksheet, or null.
        /// </summary>
        public static Range RangeByAddressA1(this string address)
        {
            return adxRangeUtils.RangeByAddressLocal(address);
        }

        public static bool HasListObject(this Range range)
        {
            return adxRangeUtils.HasListObject(range);
        }

        public static ListObject GetListObject(this Range range)
        {
            return adxRangeUtils.GetListObject(range);
        }

        /// <summary>
        /// The number of data rows of the table (header and total rows not counted).
        /// </summary>
        public static int GetListRowsCount(this object listObject)
        {
            ListRows rows = ((ListObject)listObject).ListRows;
            try
            {
                return rows.Count;
            }
            finally
            {
                Marshal.ReleaseComObject(rows);
            }
        }

        /// <summary>
        /// The table's data rows without header and total rows; null for a table with no data row.
        /// </summary>
        public static Range Get_DataBodyRange(this object listObject)
        {
            return ((ListObject)listObject).DataBodyRange;
        }

        /// <summary>
        /// True when the table shows its header row.
        /// </summary>
        public static bool HasHeaderRow(this object listObject)
        {
            return ((ListObject)listObject).ShowHeaders;
        }

        public static int RangeAreasCount(this Range range)
        {
            dynamic areas = range.Areas;
            try
            {
                return areas.Count;
            }
            finally
            {
                Marshal.ReleaseComObject((object)areas);
            }
        }

        /// <summary>
        /// The range of the same size moved by the given rows and columns.
        /// </summary>
        public static Range RangeOffset(this Range range, int rowOffset, int columnOffset)
        {
            return range.get_Offset(rowOffset, columnOffset);
        }

        /// <summary>
        /// True when both are the same sheet of the same workbook (two references to one sheet
        /// need not be the same object).
        /// </summary>
        public static bool SameWorksheet(this Worksheet sheet, Worksheet other)
        {
            if (sheet == null || other == null)
                return sheet == other;
            if (sheet.Name != other.Name)
                return false;

            Workbook workbook = null;
            Workbook otherWorkbook = null;
            try
            {
                workbook = sheet.Parent as Workbook;
                otherWorkbook = other.Parent as Workbook;
                return workbook != null && otherWorkbook != null && workbook.FullName == otherWorkbook.FullName;
            }
            finally
            {
                if (workbook != null)
                    Marshal.ReleaseComObject(workbook);
                workbook = null;
                if (otherWorkbook != null)
                    Marshal.ReleaseComObject(otherWorkbook);
                otherWorkbook = null;
            }
        }

        /// <summary>
        /// Deletes the sheet; with displayAlerts false Excel does not ask the user to confirm. The
        /// application's setting is restored afterwards.
        /// </summary>
        public static void Delete(this Worksheet sheet, bool displayAlerts)
        {
            _Application app = adxExcelUtils.Application.excelApp;
            bool saved = app.DisplayAlerts;
            try
            {
                app.DisplayAlerts = displayAlerts;
                sheet.Delete();
            }
            finally
            {
                app.DisplayAlerts = saved;
            }
        }
    }
}
