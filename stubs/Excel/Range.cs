/*
 * Excel stand-in: Range. One or more areas of a worksheet, each a ClosedXML range (which ClosedXML moves
 * when rows or columns are inserted or deleted, as Excel's ranges move). Values come as Excel gives them:
 * double, string, bool, DateTime, error codes as int, null for empty; a 1-based object[,] for several cells.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class Range : XL.Range
    {
        internal enum Kind { Cells, Rows, Columns }

        internal readonly Worksheet Sheet;
        internal readonly List<IXLRange> Parts;
        internal readonly Kind kind;

        internal Range(Worksheet sheet, IEnumerable<Rect> areas, Kind kind = Kind.Cells)
        {
            Sheet = sheet;
            Parts = areas.Select(a => sheet.Xl.Range(a.R1, a.C1, a.R2, a.C2)).ToList();
            this.kind = kind;
        }

        internal Range(Worksheet sheet, Rect area, Kind kind = Kind.Cells) : this(sheet, new[] { area }, kind) { }

        internal Application App { get { return Sheet.Book.App; } }

        internal List<Rect> Rects
        {
            get
            {
                return Parts.Select(p => new Rect(p.RangeAddress.FirstAddress.RowNumber, p.RangeAddress.FirstAddress.ColumnNumber,
                    p.RangeAddress.LastAddress.RowNumber, p.RangeAddress.LastAddress.ColumnNumber)).ToList();
            }
        }

        internal Rect First { get { return Rects[0]; } }

        Range Make(IEnumerable<Rect> areas, Kind k = Kind.Cells) { return new Range(Sheet, areas, k); }

        // ---- shape ----

        public XL.Worksheet Worksheet { get { return Sheet; } }

        public dynamic Areas { get { return EmbeddedTypes.Wrap("Areas", new AreasCollection(this)); } }

        public XL.Range Cells { get { return Make(Rects); } }
        public XL.Range Rows { get { return Make(Rects, Kind.Rows); } }
        public XL.Range Columns { get { return Make(Rects, Kind.Columns); } }

        public XL.Range EntireRow { get { return Make(Rects.Select(r => new Rect(r.R1, 1, r.R2, A1.MaxCol)), Kind.Rows); } }
        public XL.Range EntireColumn { get { return Make(Rects.Select(r => new Rect(1, r.C1, A1.MaxRow, r.C2)), Kind.Columns); } }

        public int Row { get { return First.R1; } }
        public int Column { get { return First.C1; } }

        public int Count
        {
            get
            {
                if (kind == Kind.Rows) return First.Rows;
                if (kind == Kind.Columns) return First.Cols;
                // Excel's Count fails with an overflow error when a range holds more cells than an
                // int can count. This stub caps the result at int.MaxValue instead, so an entire
                // sheet, with 1048576 × 16384 cells, gives int.MaxValue.
                return (int)Math.Min(int.MaxValue, CountLarge);
            }
        }

        internal long CountLarge { get { return Rects.Sum(r => (long)r.Rows * r.Cols); } }

        /// <summary>Item: (row, column) relative to the first area; one index counts rows, columns or cells.</summary>
        public object this[object RowIndex, [Optional] object ColumnIndex]
        {
            get
            {
                Rect f = First;
                int i = Convert.ToInt32(RowIndex);
                if (Missing(ColumnIndex))
                {
                    if (kind == Kind.Rows) return Make(new[] { new Rect(f.R1 + i - 1, f.C1, f.R1 + i - 1, f.C2) }, Kind.Rows);
                    if (kind == Kind.Columns) return Make(new[] { new Rect(f.R1, f.C1 + i - 1, f.R2, f.C1 + i - 1) }, Kind.Columns);
                    int r = f.R1 + (i - 1) / f.Cols, c = f.C1 + (i - 1) % f.Cols;
                    return Make(new[] { new Rect(r, c, r, c) });
                }
                int row = f.R1 + i - 1, col = f.C1 + Convert.ToInt32(ColumnIndex) - 1;
                return Make(new[] { new Rect(row, col, row, col) });
            }
        }


        public XL.Range CurrentRegion
        {
            get
            {
                Rect b = First;
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    if (b.R1 > 1 && AnyUsed(new Rect(b.R1 - 1, Math.Max(1, b.C1 - 1), b.R1 - 1, Math.Min(A1.MaxCol, b.C2 + 1)))) { b.R1--; grown = true; }
                    if (b.R2 < A1.MaxRow && AnyUsed(new Rect(b.R2 + 1, Math.Max(1, b.C1 - 1), b.R2 + 1, Math.Min(A1.MaxCol, b.C2 + 1)))) { b.R2++; grown = true; }
                    if (b.C1 > 1 && AnyUsed(new Rect(Math.Max(1, b.R1 - 1), b.C1 - 1, Math.Min(A1.MaxRow, b.R2 + 1), b.C1 - 1))) { b.C1--; grown = true; }
                    if (b.C2 < A1.MaxCol && AnyUsed(new Rect(Math.Max(1, b.R1 - 1), b.C2 + 1, Math.Min(A1.MaxRow, b.R2 + 1), b.C2 + 1))) { b.C2++; grown = true; }
                }
                return Make(new[] { b });
            }
        }

        bool AnyUsed(Rect r)
        {
            return Sheet.Xl.Range(r.R1, r.C1, r.R2, r.C2).CellsUsed(XLCellsUsedOptions.Contents).Any();
        }

        public XL.Range get_Resize([Optional] object RowSize, [Optional] object ColumnSize)
        {
            Rect f = First;
            int rows = Missing(RowSize) ? f.Rows : Convert.ToInt32(RowSize);
            int cols = Missing(ColumnSize) ? f.Cols : Convert.ToInt32(ColumnSize);
            return Make(new[] { new Rect(f.R1, f.C1, f.R1 + rows - 1, f.C1 + cols - 1) });
        }

        public XL.Range get_Offset([Optional] object RowOffset, [Optional] object ColumnOffset)
        {
            int dr = Missing(RowOffset) ? 0 : Convert.ToInt32(RowOffset);
            int dc = Missing(ColumnOffset) ? 0 : Convert.ToInt32(ColumnOffset);
            return Make(Rects.Select(r => new Rect(r.R1 + dr, r.C1 + dc, r.R2 + dr, r.C2 + dc)));
        }

        // ---- address ----

        public string Address { get { return get_Address(true, true, XL.XlReferenceStyle.xlA1, false, System.Type.Missing); } }

        /// <summary>
        /// ReferenceStyle and RelativeTo are ignored here, so the address is always in A1 style,
        /// where Excel gives R1C1 addresses for xlR1C1.
        /// </summary>
        public string get_Address([Optional] object RowAbsolute, [Optional] object ColumnAbsolute,
            [Optional] XL.XlReferenceStyle ReferenceStyle, [Optional] object External, [Optional] object RelativeTo)
        {
            bool rowAbs = Missing(RowAbsolute) || Convert.ToBoolean(RowAbsolute);
            bool colAbs = Missing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute);
            string text = string.Join(",", Rects.Select(r => A1.Address(r, rowAbs, colAbs)));
            if (!Missing(External) && Convert.ToBoolean(External))
            {
                text = A1.SheetPrefix(Sheet.Book.Name, Sheet.Name) + text;
            }
            return text;
        }

        // ---- values ----

        IEnumerable<IXLCell> AllCells()
        {
            foreach (Rect r in Rects)
                for (int row = r.R1; row <= r.R2; row++)
                    for (int col = r.C1; col <= r.C2; col++) yield return Sheet.Xl.Cell(row, col);
        }

        object Gather(Func<IXLCell, object> get)
        {
            Rect f = First;
            if (f.Rows == 1 && f.Cols == 1) return get(Sheet.Xl.Cell(f.R1, f.C1));
            var arr = (object[,])Array.CreateInstance(typeof(object), new[] { f.Rows, f.Cols }, new[] { 1, 1 });
            foreach (IXLCell cell in Parts[0].CellsUsed(XLCellsUsedOptions.Contents))
            {
                arr[cell.Address.RowNumber - f.R1 + 1, cell.Address.ColumnNumber - f.C1 + 1] = get(cell);
            }
            if (get == (Func<IXLCell, object>)FormulaOf)
                for (int i = 1; i <= f.Rows; i++) for (int j = 1; j <= f.Cols; j++) if (arr[i, j] == null) arr[i, j] = "";
            return arr;
        }

        void Spread(object value, Action<IXLCell, object> set)
        {
            var arr = value as Array;
            if (arr != null && arr.Rank == 2)
            {
                int lr = arr.GetLowerBound(0), lc = arr.GetLowerBound(1);
                foreach (Rect r in Rects)
                    for (int i = 0; i < Math.Min(r.Rows, arr.GetLength(0)); i++)
                        for (int j = 0; j < Math.Min(r.Cols, arr.GetLength(1)); j++)
                            set(Sheet.Xl.Cell(r.R1 + i, r.C1 + j), arr.GetValue(lr + i, lc + j));
                return;
            }
            foreach (IXLCell cell in AllCells()) set(cell, value);
        }

        public object Value
        {
            get { return Gather(Cells_.ValueOf); }
            set { Spread(value, Cells_.SetValue); }
        }

        public object get_Value([Optional] object RangeValueDataType) { return Value; }
        public void set_Value(object RangeValueDataType, object value) { Value = value; }

        public object Text
        {
            get
            {
                Rect f = First;
                if (f.Rows == 1 && f.Cols == 1) return Sheet.Xl.Cell(f.R1, f.C1).GetFormattedString();
                var texts = Parts[0].Cells().Select(c => c.GetFormattedString()).Distinct().Take(2).ToList();
                // Cells whose texts differ give null here. Excel gives its Null, which reaches
                // .NET as DBNull.
                return texts.Count == 1 ? texts[0] : null;
            }
        }

        static object FormulaOf(IXLCell cell) { return Cells_.FormulaOf(cell); }

        public object Formula
        {
            get { return Gather(FormulaOf); }
            set { Spread(value, Cells_.SetFormula); }
        }

        public object HasFormula
        {
            get
            {
                long formulas = Parts.Sum(p => (long)p.CellsUsed(XLCellsUsedOptions.Contents).Count(c => c.HasFormula));
                if (formulas == 0) return false;
                if (formulas == CountLarge) return true;
                return DBNull.Value;
            }
        }

        public object Locked
        {
            get
            {
                bool defaultLocked = Sheet.Xl.Style.Protection.Locked;
                var used = Parts.SelectMany(p => p.CellsUsed(XLCellsUsedOptions.All)).Select(c => c.Style.Protection.Locked).ToList();
                if (used.Count < CountLarge) used.Add(defaultLocked);
                if (used.All(x => x)) return true;
                if (used.All(x => !x)) return false;
                return DBNull.Value;
            }
        }

        public object Hidden
        {
            get
            {
                // Any range is answered from its rows unless it spans only whole columns. Excel
                // reads Hidden only on whole rows or whole columns and fails on other ranges.
                foreach (Rect r in Rects)
                {
                    if (r.WholeColumns && !r.WholeRows)
                    {
                        for (int c = r.C1; c <= r.C2; c++) if (!Sheet.Xl.Column(c).IsHidden) return false;
                    }
                    else
                    {
                        for (int row = r.R1; row <= r.R2; row++) if (!Sheet.Xl.Row(row).IsHidden) return false;
                    }
                }
                return true;
            }
        }

        public object ColumnWidth
        {
            get
            {
                Rect f = First;
                double w = Sheet.Xl.Column(f.C1).Width;
                // Columns of differing widths give null here. Excel gives its Null, which reaches
                // .NET as DBNull.
                for (int c = f.C1 + 1; c <= f.C2; c++) if (Sheet.Xl.Column(c).Width != w) return null;
                return w;
            }
            set
            {
                double w = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                foreach (Rect r in Rects) for (int c = r.C1; c <= r.C2; c++) Sheet.Xl.Column(c).Width = w;
            }
        }

        public object AutoFit()
        {
            foreach (Rect r in Rects)
            {
                if (r.WholeRows && !r.WholeColumns) Sheet.Xl.Rows(r.R1, r.R2).AdjustToContents();
                else if (r.WholeColumns) Sheet.Xl.Columns(r.C1, r.C2).AdjustToContents();
                else Sheet.Xl.Columns(r.C1, r.C2).AdjustToContents(r.R1, r.R2);
            }
            return true;
        }

        // ---- special cells, find ----

        public XL.Range SpecialCells(XL.XlCellType Type, [Optional] object Value)
        {
            // On a single cell Excel searches the sheet's used range.
            List<Rect> scope = CountLarge == 1 ? ((Range)Sheet.UsedRange).Rects : Rects;
            if (Type == XL.XlCellType.xlCellTypeLastCell)
            {
                Rect last = Sheet.LastCell();
                return Make(new[] { last });
            }
            int flags = Missing(Value) ? 0 : Convert.ToInt32(Value);
            var found = new List<IXLCell>();
            foreach (Rect r in scope)
            {
                foreach (IXLCell cell in Sheet.Xl.Range(r.R1, r.C1, r.R2, r.C2).CellsUsed(XLCellsUsedOptions.Contents))
                {
                    // Any cell type other than the last cell or formulas throws
                    // NotSupportedException, where Excel also finds constants, blanks, visible
                    // cells and other kinds. The throw comes only once a used cell is met, so a
                    // scope with no used cells reaches the "No cells were found" error instead.
                    if (Type != XL.XlCellType.xlCellTypeFormulas) throw new NotSupportedException("SpecialCells " + Type);
                    bool take = cell.HasFormula;
                    if (take && flags != 0) take = (flags & Cells_.ValueKind(cell)) != 0;
                    if (take) found.Add(cell);
                }
            }
            if (found.Count == 0) throw new COMException("No cells were found.", unchecked((int)0x800A03EC));
            return Make(Cells_.ToAreas(found.Select(c => Tuple.Create(c.Address.RowNumber, c.Address.ColumnNumber))));
        }

        public XL.Range Find(object What, [Optional] object After, [Optional] object LookIn, [Optional] object LookAt,
            [Optional] object SearchOrder, [Optional] XL.XlSearchDirection SearchDirection,
            [Optional] object MatchCase, [Optional] object MatchByte, [Optional] object SearchFormat)
        {
            // A missing LookIn, LookAt, SearchOrder or MatchCase takes a fixed default here:
            // formulas, part of the text, by rows and ignoring case. Excel instead keeps the
            // settings of the previous Find. MatchByte and SearchFormat are ignored, and only the
            // first area is searched.
            bool byColumns = !Missing(SearchOrder) && Convert.ToInt32(SearchOrder) == (int)XL.XlSearchOrder.xlByColumns;
            bool previous = SearchDirection == XL.XlSearchDirection.xlPrevious;
            bool whole = !Missing(LookAt) && Convert.ToInt32(LookAt) == 1; // xlWhole
            bool values = !Missing(LookIn) && Convert.ToInt32(LookIn) == -4163; // xlValues
            bool caseSensitive = !Missing(MatchCase) && Convert.ToBoolean(MatchCase);
            string pattern = Regex.Escape(A1.Invariant(What)).Replace(@"\*", ".*").Replace(@"\?", ".").Replace("~.*", @"\*").Replace("~.", @"\?");
            var rx = new Regex(whole ? "^" + pattern + "$" : pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);

            Rect f = First;
            Func<int, int, long> key = (r, c) => byColumns ? (long)c * (A1.MaxRow + 1) + r : (long)r * (A1.MaxCol + 1) + c;
            var cells = Parts[0].CellsUsed(XLCellsUsedOptions.Contents)
                .Where(c => rx.IsMatch(values ? c.GetFormattedString() : A1.Invariant(Cells_.FormulaOf(c))))
                .Select(c => new { c, k = key(c.Address.RowNumber, c.Address.ColumnNumber) }).OrderBy(x => x.k).ToList();
            if (cells.Count == 0) return null;
            Rect start = Missing(After) ? new Rect(f.R1, f.C1, f.R1, f.C1) : ((Range)After).First;
            long sk = key(start.R1, start.C1);
            var hit = previous ? (cells.LastOrDefault(x => x.k < sk) ?? cells.Last()) : (cells.FirstOrDefault(x => x.k > sk) ?? cells.First());
            return Make(new[] { new Rect(hit.c.Address.RowNumber, hit.c.Address.ColumnNumber, hit.c.Address.RowNumber, hit.c.Address.ColumnNumber) });
        }

        // ---- actions ----

        public object Select()
        {
            App.SelectRange(this);
            return true;
        }

        public object Copy([Optional] object Destination)
        {
            if (Missing(Destination))
            {
                App.CutCopy = this;
                App.CutMode = false;
                // Excel puts the copied cells on the clipboard (here as text: tabs between cells, a line per row).
                Rect f = First;
                System.Windows.Forms.Clipboard.SetText(string.Concat(Enumerable.Range(f.R1, f.Rows).Select(r =>
                    string.Join("\t", Enumerable.Range(f.C1, f.Cols).Select(c => Sheet.Xl.Cell(r, c).GetFormattedString())) + "\r\n")));
                return true;
            }
            Range dest = (Range)Destination;
            Parts[0].CopyTo(dest.Sheet.Xl.Cell(dest.Row, dest.Column));
            return true;
        }

        public object Cut([Optional] object Destination)
        {
            if (Missing(Destination))
            {
                App.CutCopy = this;
                App.CutMode = true;
                return true;
            }
            Range dest = (Range)Destination;
            Cells_.MoveBlock(Sheet, Parts[0], dest.Row, dest.Column);
            Rect s = First, d = new Rect(dest.Row, dest.Column, dest.Row + s.Rows - 1, dest.Column + s.Cols - 1);
            foreach (IXLCell c in Parts[0].Cells()) if (!d.Contains(c.Address.RowNumber, c.Address.ColumnNumber)) c.Clear(XLClearOptions.All);
            App.CutCopy = null;
            return true;
        }

        public object Delete([Optional] object Shift)
        {
            foreach (IXLRange part in Parts.ToList())
            {
                Rect r = new Rect(part.RangeAddress.FirstAddress.RowNumber, part.RangeAddress.FirstAddress.ColumnNumber,
                    part.RangeAddress.LastAddress.RowNumber, part.RangeAddress.LastAddress.ColumnNumber);
                if (r.WholeRows && !r.WholeColumns) Sheet.Xl.Rows(r.R1, r.R2).Delete();
                else if (r.WholeColumns && !r.WholeRows) Sheet.Xl.Columns(r.C1, r.C2).Delete();
                else
                {
                    bool left = Missing(Shift) ? r.Rows > r.Cols : Convert.ToInt32(Shift) == -4159; // xlShiftToLeft
                    part.Delete(left ? XLShiftDeletedCells.ShiftCellsLeft : XLShiftDeletedCells.ShiftCellsUp);
                }
            }
            return true;
        }

        /// <summary>Inserts blank cells here, or, after a Cut without destination, the cut cells (moved here).</summary>
        public object Insert([Optional] object Shift, [Optional] object CopyOrigin)
        {
            Range cut = App.CutMode ? App.CutCopy as Range : null;
            Rect t = First;
            bool right;
            if (Missing(Shift)) right = cut != null ? cut.First.Rows >= cut.First.Cols && !cut.First.WholeRows : t.Rows > t.Cols;
            else right = Convert.ToInt32(Shift) == (int)XL.XlInsertShiftDirection.xlShiftToRight;
            if (t.WholeColumns && !t.WholeRows) right = true;
            if (t.WholeRows && !t.WholeColumns) right = false;

            if (cut == null)
            {
                InsertBlank(t, right ? t.Cols : t.Rows, right);
                return true;
            }

            Rect s = cut.First;
            int n = right ? s.Cols : s.Rows;
            // The gap is as wide (or high) as the cut cells and as high (or wide) as they are.
            Rect gap = right ? new Rect(t.R1, t.C1, t.R1 + s.Rows - 1, t.C1 + n - 1) : new Rect(t.R1, t.C1, t.R1 + n - 1, t.C1 + s.Cols - 1);
            if (s.WholeColumns) gap = new Rect(1, t.C1, A1.MaxRow, t.C1 + n - 1);
            if (s.WholeRows) gap = new Rect(t.R1, 1, t.R1 + n - 1, A1.MaxCol);
            InsertBlank(gap, n, right);
            // The cut range (a ClosedXML range) has moved with the insertion; fill the gap, then close the old place.
            Rect now = cut.First;
            Cells_.MoveBlock(Sheet, cut.Parts[0], gap.R1, gap.C1);
            IXLRange old = cut.Parts[0];
            if (now.WholeColumns) cut.Sheet.Xl.Columns(now.C1, now.C2).Delete();
            else if (now.WholeRows) cut.Sheet.Xl.Rows(now.R1, now.R2).Delete();
            else old.Delete(right ? XLShiftDeletedCells.ShiftCellsLeft : XLShiftDeletedCells.ShiftCellsUp);
            App.CutCopy = null;
            App.CutMode = false;
            return true;
        }

        void InsertBlank(Rect t, int n, bool right)
        {
            if (t.WholeColumns) Sheet.Xl.Column(t.C1).InsertColumnsBefore(n);
            else if (t.WholeRows) Sheet.Xl.Row(t.R1).InsertRowsAbove(n);
            else if (right) Sheet.Xl.Range(t.R1, t.C1, t.R2, t.C1).InsertColumnsBefore(n);
            else Sheet.Xl.Range(t.R1, t.C1, t.R1, t.C2).InsertRowsAbove(n);
        }

        /// <summary>
        /// AutoFilter() switches the sheet's auto-filter on (on this range's region) or off; with a field and
        /// criteria (Operator 7 = xlFilterValues, an array of texts, "=" for blanks) it filters that column.
        /// </summary>
        public object AutoFilter()
        {
            if (Sheet.AutoFilterMode) Sheet.AutoFilterMode = false;
            else Sheet.Filter.Enable(CountLarge == 1 ? ((Range)CurrentRegion).First : First);
            return true;
        }

        public object AutoFilter([Optional] object Field, [Optional] object Criteria1, [Optional] object Operator,
            [Optional] object Criteria2, [Optional] object VisibleDropDown)
        {
            Rect region = CountLarge == 1 ? ((Range)CurrentRegion).First : First;
            if (Missing(Field)) return AutoFilter();
            // Operator and VisibleDropDown are ignored, and the criteria are always applied as a
            // list of values to show. Excel reads Operator to choose and/or conditions, top-n and
            // other filters, and VisibleDropDown to hide the filter's arrow.
            var texts = new List<string>();
            foreach (object c in Cells_.Flatten(Criteria1)) texts.Add(A1.Invariant(c));
            if (!Missing(Criteria2)) foreach (object c in Cells_.Flatten(Criteria2)) texts.Add(A1.Invariant(c));
            Sheet.Filter.Apply(region, Convert.ToInt32(Field), texts);
            return true;
        }

        // ---- tables, comments ----

        public XL.ListObject ListObject
        {
            get
            {
                Rect f = First;
                var table = Sheet.Xl.Tables.FirstOrDefault(t => new Rect(t.RangeAddress.FirstAddress.RowNumber, t.RangeAddress.FirstAddress.ColumnNumber,
                    t.RangeAddress.LastAddress.RowNumber, t.RangeAddress.LastAddress.ColumnNumber).Contains(f.R1, f.C1));
                return table == null ? null : new ListObject(Sheet, table);
            }
        }

        public dynamic Comment
        {
            get
            {
                IXLCell cell = Sheet.Xl.Cell(Row, Column);
                return cell.HasComment ? EmbeddedTypes.Wrap("Comment", new CellComment(Sheet, cell)) : null;
            }
        }

        public dynamic AddComment([Optional] object Text)
        {
            IXLCell cell = Sheet.Xl.Cell(Row, Column);
            if (cell.HasComment) throw new COMException("Application-defined or object-defined error", unchecked((int)0x800A03EC));
            IXLComment comment = cell.CreateComment();
            if (!Missing(Text)) comment.AddText(A1.Invariant(Text));
            return Comment;
        }

        internal static bool Missing(object o)
        {
            return o == null || o is System.Reflection.Missing;
        }

        public override string ToString()
        {
            return Sheet.Name + "!" + get_Address(false, false);
        }
    }

    /// <summary>Stand-in object behind the add-in's Areas interface.</summary>
    public class AreasCollection
    {
        readonly Range range;

        public AreasCollection(Range range) { this.range = range; }

        public int Count { get { return range.Parts.Count; } }

        public XL.Range get_Item(int Index) { return new Range(range.Sheet, range.Rects[Index - 1]); }
    }

    /// <summary>Cell-level conversions between ClosedXML and Excel's values.</summary>
    internal static class Cells_
    {
        static readonly int[] errorCodes = { 2000, 2007, 2015, 2023, 2029, 2036, 2042 };

        internal static object ValueOf(IXLCell cell)
        {
            XLCellValue v;
            try { v = cell.Value; }
            catch (Exception) { return unchecked((int)0x800A0000) + 2029; }
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.Text: return v.GetText();
                case XLDataType.DateTime: return v.GetDateTime();
                case XLDataType.TimeSpan: return v.GetTimeSpan().TotalDays;
                case XLDataType.Error: return unchecked((int)0x800A0000) + errorCodes[(int)v.GetError()];
            }
            return null;
        }

        /// <summary>The kind flags of XlSpecialCellsValue for the cell's value.</summary>
        internal static int ValueKind(IXLCell cell)
        {
            object v = ValueOf(cell);
            if (v is bool) return 4;
            if (v is int) return 16;
            if (v is string || v == null) return 2;
            return 1;
        }

        internal static object FormulaOf(IXLCell cell)
        {
            if (cell.HasFormula) return "=" + cell.FormulaA1;
            object v = ValueOf(cell);
            if (v == null) return "";
            if (v is bool) return (bool)v ? "TRUE" : "FALSE";
            if (v is DateTime) return ((DateTime)v).ToOADate().ToString(CultureInfo.InvariantCulture);
            return A1.Invariant(v);
        }

        internal static void SetValue(IXLCell cell, object value)
        {
            if (value == null || value is DBNull || value is Missing || (value is string && (string)value == ""))
            {
                cell.Clear(XLClearOptions.Contents);
                return;
            }
            string s = value as string;
            if (s != null)
            {
                if (s.Length > 1 && s[0] == '=') { cell.FormulaA1 = s.Substring(1); return; }
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { cell.Value = d; return; }
                if (string.Equals(s, "TRUE", StringComparison.OrdinalIgnoreCase)) { cell.Value = true; return; }
                if (string.Equals(s, "FALSE", StringComparison.OrdinalIgnoreCase)) { cell.Value = false; return; }
                cell.Value = s;
                return;
            }
            if (value is bool) { cell.Value = (bool)value; return; }
            if (value is DateTime) { cell.Value = (DateTime)value; return; }
            cell.Value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        internal static void SetFormula(IXLCell cell, object value)
        {
            SetValue(cell, value);
        }

        internal static IEnumerable<object> Flatten(object o)
        {
            if (Range.Missing(o)) yield break;
            var arr = o as Array;
            if (arr == null || o is string) { yield return o; yield break; }
            foreach (object x in arr) yield return x;
        }

        /// <summary>Groups cells into rectangles: runs along rows, stacked when they span the same columns.</summary>
        internal static List<Rect> ToAreas(IEnumerable<Tuple<int, int>> cells)
        {
            var runs = new List<Rect>();
            foreach (var row in cells.GroupBy(c => c.Item1).OrderBy(g => g.Key))
            {
                var cols = row.Select(c => c.Item2).Distinct().OrderBy(c => c).ToList();
                int start = cols[0], prev = cols[0];
                foreach (int c in cols.Skip(1).Concat(new[] { -1 }))
                {
                    if (c == prev + 1) { prev = c; continue; }
                    runs.Add(new Rect(row.Key, start, row.Key, prev));
                    start = prev = c;
                }
            }
            var areas = new List<Rect>();
            foreach (Rect run in runs)
            {
                int i = areas.FindIndex(a => a.R2 == run.R1 - 1 && a.C1 == run.C1 && a.C2 == run.C2);
                if (i >= 0) { Rect a = areas[i]; a.R2 = run.R1; areas[i] = a; }
                else areas.Add(run);
            }
            return areas;
        }

        /// <summary>
        /// Moves a block as Excel's cut and paste does: contents and formats go to the new place, formulas keep
        /// what they are written as, and references elsewhere to the moved cells follow them; the old place is
        /// left to the caller (cleared or deleted).
        /// </summary>
        internal static void MoveBlock(Worksheet sheet, IXLRange source, int row, int col)
        {
            IXLWorksheet ws = sheet.Xl;
            Rect s = new Rect(source.RangeAddress.FirstAddress.RowNumber, source.RangeAddress.FirstAddress.ColumnNumber,
                source.RangeAddress.LastAddress.RowNumber, source.RangeAddress.LastAddress.ColumnNumber);
            var formulas = source.CellsUsed(XLCellsUsedOptions.Contents).Where(c => c.HasFormula)
                .Select(c => Tuple.Create(c.Address.RowNumber - s.R1, c.Address.ColumnNumber - s.C1, c.FormulaA1)).ToList();
            source.CopyTo(ws.Cell(row, col));
            foreach (var f in formulas) ws.Cell(row + f.Item1, col + f.Item2).FormulaA1 = f.Item3;
            Rect d = new Rect(row, col, row + s.Rows - 1, col + s.Cols - 1);
            foreach (IXLWorksheet other in ws.Workbook.Worksheets)
            {
                foreach (IXLCell c in other.CellsUsed(XLCellsUsedOptions.Contents).Where(c => c.HasFormula).ToList())
                {
                    string moved = A1.MoveReferences(c.FormulaA1, ReferenceEquals(other, ws), ws.Name, s, row - s.R1, col - s.C1);
                    if (moved != c.FormulaA1) c.FormulaA1 = moved;
                }
            }
        }
    }
}
