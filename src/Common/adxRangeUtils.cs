/*
 * Range helpers on top of Excel's object model, shared by the commands. Addresses: a range is
 * found by an address on the active sheet, or on the sheet the address names (null when there is
 * no such range), and an address is written with relative or absolute rows and columns, in the
 * external form "[Book1.xlsx]Sheet1!$A$1" when asked. SpecialCells gives null where Excel finds no
 * cells. The used data range of a range is its part inside the sheet's block of cells that hold
 * something: the sheet's used range without the empty rows and columns at its edges (cells that
 * are only formatted are no data); a range wholly outside it (or on an empty sheet) is its own.
 * A range is empty when COUNTA finds nothing in it (a formula counts, even one that gives
 * ""). IsProtected and IsFinal can warn the user before they answer true.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Templates.Localization;
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.Common
{
    public static class adxRangeUtils
    {
        /// <summary>
        /// The range at an address (A1 style, areas joined by commas) on the active worksheet, or,
        /// for an address that names its sheet ("Sheet1!$A$1:$C$5", "'My Sheet'!$A$1", a quote in
        /// a quoted name doubled), on that sheet of the active workbook, as Excel's Application.Range
        /// reads it. Null when there is no such sheet or the address names no range there.
        /// </summary>
        public static Range RangeByAddressLocal(string address)
        {
            if (string.IsNullOrEmpty(address))
                return null;

            string sheetName;
            string localAddress;
            splitSheetName(address, out sheetName, out localAddress);

            object sheet = null;
            Workbook workbook = null;
            Sheets sheets = null;
            try
            {
                if (sheetName == null)
                {
                    sheet = adxExcelUtils.Application.excelApp.ActiveSheet;
                }
                else
                {
                    workbook = adxExcelUtils.Application.excelApp.ActiveWorkbook;
                    if (workbook == null)
                        return null;
                    sheets = workbook.Worksheets;
                    int count = sheets.Count;
                    for (int i = 1; i <= count; i++)
                    {
                        object item = sheets[i];
                        Worksheet candidate = item as Worksheet;
                        if (sheet == null && candidate != null &&
                            string.Equals(candidate.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                            sheet = item;
                        else
                            Marshal.ReleaseComObject(item);
                    }
                }

                Worksheet worksheet = sheet as Worksheet;
                if (worksheet == null)
                    return null;
                try
                {
                    return worksheet.Range[localAddress, Type.Missing];
                }
                catch (COMException)
                {
                    return null;
                }
            }
            finally
            {
                if (sheet != null)
                    Marshal.ReleaseComObject(sheet);
                sheet = null;
                if (sheets != null)
                    Marshal.ReleaseComObject(sheets);
                sheets = null;
                if (workbook != null)
                    Marshal.ReleaseComObject(workbook);
                workbook = null;
            }
        }

        public static void RangeSelect(Range range)
        {
            range.Select();
        }

        /// <summary>
        /// The A1 address; see Address.
        /// </summary>
        public static string AddressA1(Range range, bool rowRelative, bool columnRelative, bool external, object relativeTo)
        {
            return Address(range, rowRelative, columnRelative, XlReferenceStyle.xlA1, external, relativeTo);
        }

        /// <summary>
        /// Excel's address of the range: "A1:B2" with relative rows and columns, "$A$1:$B$2" with
        /// absolute ones; external adds the workbook and the sheet, "[Book1.xlsx]Sheet1!$A$1:$B$2"
        /// (quoted when a name needs it). relativeTo is the cell an R1C1 address is relative to.
        /// </summary>
        public static string Address(Range range, bool rowRelative, bool columnRelative, XlReferenceStyle referenceStyle,
            bool external, object relativeTo)
        {
            return range.get_Address(!rowRelative, !columnRelative, referenceStyle, external,
                relativeTo ?? Type.Missing);
        }

        /// <summary>
        /// Excel's SpecialCells, or null where Excel finds no such cells (it then raises an error).
        /// Like Excel, a single cell is looked at as the whole used range of its sheet.
        /// </summary>
        public static Range SpecialCells(Range range, XlCellType type, XlSpecialCellsValue value)
        {
            try
            {
                return range.SpecialCells(type, value);
            }
            catch (COMException)
            {
                return null;
            }
        }

        /// <summary>
        /// True for two ranges with the same address on the same sheet of the same workbook.
        /// </summary>
        public static bool SameRange(Range range1, Range range2)
        {
            if (range1 == null || range2 == null)
                return range1 == range2;
            return Address(range1, false, false, XlReferenceStyle.xlA1, true, null) ==
                Address(range2, false, false, XlReferenceStyle.xlA1, true, null);
        }

        public static bool IsEmptyValuesRange(Range range)
        {
            WorksheetFunction wsFunction = null;
            try
            {
                wsFunction = adxExcelUtils.Application.excelApp.WorksheetFunction;
                return wsFunction.CountA(range) == 0;
            }
            finally
            {
                if (wsFunction != null)
                    Marshal.ReleaseComObject(wsFunction);
                wsFunction = null;
            }
        }

        /// <summary>
        /// True when the range's first cell lies in a table (a list object).
        /// </summary>
        public static bool HasListObject(Range range)
        {
            ListObject listObject = range.ListObject;
            if (listObject == null)
                return false;
            Marshal.ReleaseComObject(listObject);
            return true;
        }

        /// <summary>
        /// The table the range's first cell lies in, or null.
        /// </summary>
        public static ListObject GetListObject(Range range)
        {
            return range.ListObject;
        }

        /// <summary>
        /// The part of the range inside its sheet's data block (see the head of this file); a range
        /// wholly outside it (or on an empty sheet) comes back whole, for the caller to find it empty.
        /// </summary>
        public static Range GetUsedDataRange(Range range)
        {
            Worksheet sheet = null;
            Range dataRange = null;
            try
            {
                sheet = range.Worksheet;
                dataRange = getDataRange(sheet);
                Range part = dataRange == null ? null : adxExcelUtils.Application.excelApp.Intersect(range, dataRange);
                return part ?? range.Cells;
            }
            finally
            {
                if (sheet != null)
                    Marshal.ReleaseComObject(sheet);
                sheet = null;
                if (dataRange != null)
                    Marshal.ReleaseComObject(dataRange);
                dataRange = null;
            }
        }

        /// <summary>
        /// The number of cells in all areas of the range, counted as a long: a whole sheet has more
        /// cells than an int holds.
        /// </summary>
        public static long CellsCount(Range range)
        {
            dynamic areas = range.Areas;
            try
            {
                long count = 0;
                int areasCount = areas.Count;
                for (int i = 1; i <= areasCount; i++)
                {
                    Range area = areas[i];
                    try
                    {
                        count += (long)RowsCount(area) * ColumnsCount(area);
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(area);
                    }
                }
                return count;
            }
            finally
            {
                Marshal.ReleaseComObject((object)areas);
            }
        }

        /// <summary>
        /// The number of rows of the range's first area, as Excel counts Rows.
        /// </summary>
        public static int RowsCount(Range range)
        {
            Range rows = range.Rows;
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
        /// The number of columns of the range's first area, as Excel counts Columns.
        /// </summary>
        public static int ColumnsCount(Range range)
        {
            Range columns = range.Columns;
            try
            {
                return columns.Count;
            }
            finally
            {
                Marshal.ReleaseComObject(columns);
            }
        }

        public static bool IsSingleCellRange(Range range)
        {
            return CellsCount(range) == 1;
        }

        /// <summary>
        /// True when a cell of the range holds a formula. A single cell answers by HasFormula (Excel
        /// would look at the whole sheet for SpecialCells on one cell); a larger range asks
        /// SpecialCells for formula cells of any result.
        /// </summary>
        public static bool HasFormulaCells(Range range)
        {
            if (IsSingleCellRange(range))
            {
                object hasFormula = range.HasFormula;
                return hasFormula == DBNull.Value || (hasFormula is bool && (bool)hasFormula);
            }

            Range formulaCells = SpecialCells(range, XlCellType.xlCellTypeFormulas,
                XlSpecialCellsValue.xlNumbers | XlSpecialCellsValue.xlTextValues |
                XlSpecialCellsValue.xlLogical | XlSpecialCellsValue.xlErrors);
            if (formulaCells == null)
                return false;
            Marshal.ReleaseComObject(formulaCells);
            return true;
        }

        /// <summary>
        /// True when the range's sheet protects its contents and a cell of the range is locked (a
        /// range of locked and unlocked cells has some locked). With showWarning the user is told.
        /// </summary>
        public static bool IsProtected(Range range, bool showWarning, string caption, Icon icon)
        {
            Worksheet sheet = null;
            try
            {
                sheet = range.Worksheet;
                if (!sheet.ProtectContents)
                    return false;
                object locked = range.Locked;
                if (locked == DBNull.Value || (locked is bool && (bool)locked))
                {
                    if (showWarning)
                        Messages.ShowWarning(icon, messages.ProtectedWorksheet, caption);
                    return true;
                }
                return false;
            }
            finally
            {
                if (sheet != null)
                    Marshal.ReleaseComObject(sheet);
                sheet = null;
            }
        }

        /// <summary>
        /// True when the range's workbook is marked as final, which keeps it from being edited. With
        /// showWarning the user is told.
        /// </summary>
        public static bool IsFinal(Range range, bool showWarning, string caption, Icon icon)
        {
            Worksheet sheet = null;
            Workbook workbook = null;
            try
            {
                sheet = range.Worksheet;
                workbook = sheet.Parent as Workbook;
                if (workbook == null || !workbook.Final)
                    return false;
                if (showWarning)
                    Messages.ShowWarning(icon, messages.FinalWorkbook, caption);
                return true;
            }
            finally
            {
                if (workbook != null)
                    Marshal.ReleaseComObject(workbook);
                workbook = null;
                if (sheet != null)
                    Marshal.ReleaseComObject(sheet);
                sheet = null;
            }
        }

        /// <summary>
        /// Splits "Sheet1!$A$1" or "'My ''Sheet'''!$A$1" into the sheet name (unquoted) and the
        /// address on the sheet; an address without a sheet gives a null name and itself.
        /// </summary>
        private static void splitSheetName(string address, out string sheetName, out string localAddress)
        {
            sheetName = null;
            localAddress = address;

            if (address.StartsWith("'"))
            {
                StringBuilder name = new StringBuilder();
                int i = 1;
                while (i < address.Length)
                {
                    if (address[i] == '\'')
                    {
                        if (i + 1 < address.Length && address[i + 1] == '\'')
                        {
                            name.Append('\'');
                            i += 2;
                            continue;
                        }
                        if (i + 1 < address.Length && address[i + 1] == '!')
                        {
                            sheetName = name.ToString();
                            localAddress = address.Substring(i + 2);
                        }
                        return;
                    }
                    name.Append(address[i]);
                    i++;
                }
                return;
            }

            int mark = address.IndexOf('!');
            if (mark > 0)
            {
                sheetName = address.Substring(0, mark);
                localAddress = address.Substring(mark + 1);
            }
        }

        /// <summary>
        /// The sheet's used range less the empty rows and columns at its edges; null when nothing is
        /// left.
        /// </summary>
        private static Range getDataRange(Worksheet sheet)
        {
            Range used = null;
            try
            {
                used = sheet.UsedRange;
                int firstRow = used.Row;
                int firstColumn = used.Column;
                int lastRow = firstRow + RowsCount(used) - 1;
                int lastColumn = firstColumn + ColumnsCount(used) - 1;

                while (firstRow <= lastRow && isEmptyBlock(sheet, firstRow, firstColumn, firstRow, lastColumn))
                    firstRow++;
                while (lastRow >= firstRow && isEmptyBlock(sheet, lastRow, firstColumn, lastRow, lastColumn))
                    lastRow--;
                if (firstRow > lastRow)
                    return null;
                while (firstColumn <= lastColumn && isEmptyBlock(sheet, firstRow, firstColumn, lastRow, firstColumn))
                    firstColumn++;
                while (lastColumn >= firstColumn && isEmptyBlock(sheet, firstRow, lastColumn, lastRow, lastColumn))
                    lastColumn--;

                return block(sheet, firstRow, firstColumn, lastRow, lastColumn);
            }
            finally
            {
                if (used != null)
                    Marshal.ReleaseComObject(used);
                used = null;
            }
        }

        private static bool isEmptyBlock(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            Range range = block(sheet, firstRow, firstColumn, lastRow, lastColumn);
            try
            {
                return IsEmptyValuesRange(range);
            }
            finally
            {
                Marshal.ReleaseComObject(range);
            }
        }

        private static Range block(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            Range cells = null;
            Range first = null;
            Range last = null;
            try
            {
                cells = sheet.Cells;
                first = cells[firstRow, firstColumn] as Range;
                last = cells[lastRow, lastColumn] as Range;
                return sheet.Range[first, last];
            }
            finally
            {
                if (cells != null)
                    Marshal.ReleaseComObject(cells);
                cells = null;
                if (first != null)
                    Marshal.ReleaseComObject(first);
                first = null;
                if (last != null)
                    Marshal.ReleaseComObject(last);
                last = null;
            }
        }
    }
}
