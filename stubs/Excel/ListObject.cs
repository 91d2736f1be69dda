/*
 * Excel stand-in: ListObject (an Excel table, a ClosedXML table) with its ListRows and ListColumns.
 * The add-in reaches ListRows/ListColumns, Count, Item, Range and Delete through Type.InvokeMember.
 */
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class ListObject : XL.ListObject
    {
        internal readonly Worksheet Sheet;
        internal readonly IXLTable Table;

        internal ListObject(Worksheet sheet, IXLTable table)
        {
            Sheet = sheet;
            Table = table;
        }

        internal static Rect RectOf(IXLRangeBase r)
        {
            return new Rect(r.RangeAddress.FirstAddress.RowNumber, r.RangeAddress.FirstAddress.ColumnNumber,
                r.RangeAddress.LastAddress.RowNumber, r.RangeAddress.LastAddress.ColumnNumber);
        }

        public XL.Range Range { get { return new Range(Sheet, RectOf(Table)); } }
        public bool ShowHeaders { get { return Table.ShowHeaderRow; } }

        /// <summary>The rows below the headings (null when the table has none).</summary>
        public XL.Range DataBodyRange
        {
            get
            {
                Rect r = RectOf(Table);
                int first = r.R1 + (Table.ShowHeaderRow ? 1 : 0), last = r.R2 - (Table.ShowTotalsRow ? 1 : 0);
                return first > last ? null : new Range(Sheet, new Rect(first, r.C1, last, r.C2));
            }
        }

        public XL.ListRows ListRows { get { return new ListRows(this); } }
        public ListColumns ListColumns { get { return new ListColumns(this); } }
    }

    public class ListRows : XL.ListRows
    {
        readonly ListObject list;

        internal ListRows(ListObject list) { this.list = list; }

        public int Count
        {
            get
            {
                var body = list.DataBodyRange as Range;
                return body == null ? 0 : body.First.Rows;
            }
        }

        public ListRow this[int Index] { get { return new ListRow(list, ((Range)list.DataBodyRange).First.R1 + Index - 1); } }
    }

    public class ListRow
    {
        readonly ListObject list;
        readonly IXLRange row;

        internal ListRow(ListObject list, int sheetRow)
        {
            this.list = list;
            Rect t = ListObject.RectOf(list.Table);
            row = list.Sheet.Xl.Range(sheetRow, t.C1, sheetRow, t.C2);
        }

        public XL.Range Range { get { return new Range(list.Sheet, ListObject.RectOf(row)); } }

        /// <summary>Removes the row from the table: the cells below it, within the table's columns, move up.</summary>
        public void Delete()
        {
            row.Delete(XLShiftDeletedCells.ShiftCellsUp);
        }
    }

    public class ListColumns
    {
        readonly ListObject list;

        internal ListColumns(ListObject list) { this.list = list; }

        public int Count { get { return ListObject.RectOf(list.Table).Cols; } }

        /// <summary>By 1-based position or by heading.</summary>
        public ListColumn this[object Index]
        {
            get
            {
                Rect t = ListObject.RectOf(list.Table);
                int i = Index is string ? list.Table.Field((string)Index).Index + 1 : System.Convert.ToInt32(Index);
                return new ListColumn(list, t.C1 + i - 1);
            }
        }
    }

    public class ListColumn
    {
        readonly ListObject list;
        readonly IXLRange column;

        internal ListColumn(ListObject list, int sheetColumn)
        {
            this.list = list;
            Rect t = ListObject.RectOf(list.Table);
            column = list.Sheet.Xl.Range(t.R1, sheetColumn, t.R2, sheetColumn);
        }

        public XL.Range Range { get { return new Range(list.Sheet, ListObject.RectOf(column)); } }

        /// <summary>Removes the column from the table: the cells right of it, within the table's rows, move left.</summary>
        public void Delete()
        {
            column.Delete(XLShiftDeletedCells.ShiftCellsLeft);
        }
    }
}
