/*
 * Excel stand-in: Worksheet (a ClosedXML worksheet), its Range[...] indexer, Shapes, and the sheet's
 * auto-filter: the filtered region, the values kept per column, and the rows it hides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class Worksheet : XL.Worksheet
    {
        internal readonly Workbook Book;
        internal readonly IXLWorksheet Xl;
        internal readonly AutoFilterState Filter;
        internal Range Selected;
        // A selected object that is not a range (a comment's shape): Excel's Selection is then that object.
        internal object SelectedShape;

        internal Worksheet(Workbook book, IXLWorksheet xl)
        {
            Book = book;
            Xl = xl;
            Filter = new AutoFilterState(this);
        }

        public string Name { get { return Xl.Name; } }
        public object Parent { get { return Book; } }

        public XL.Range Cells { get { return new Range(this, new Rect(1, 1, A1.MaxRow, A1.MaxCol)); } }

        /// <summary>From the first to the last cell with contents (A1 on an empty sheet).</summary>
        public XL.Range UsedRange
        {
            get
            {
                // Only contents and comments count here, while Excel's UsedRange also takes in
                // cells that carry only formatting.
                IXLRange used = Xl.RangeUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.Comments);
                if (used == null) return new Range(this, new Rect(1, 1, 1, 1));
                return new Range(this, new Rect(used.RangeAddress.FirstAddress.RowNumber, used.RangeAddress.FirstAddress.ColumnNumber,
                    used.RangeAddress.LastAddress.RowNumber, used.RangeAddress.LastAddress.ColumnNumber));
            }
        }

        internal Rect LastCell()
        {
            var last = Xl.LastCellUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.Comments);
            if (last == null) return new Rect(1, 1, 1, 1);
            int row = Xl.LastRowUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.Comments).RowNumber();
            int col = Xl.LastColumnUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.Comments).ColumnNumber();
            return new Rect(row, col, row, col);
        }

        public XL.RangeIndexer Range { get { return new RangeIndexer(this); } }

        /// <summary>Cell1 an address (one or more areas) or a Range; with Cell2, the rectangle spanning both.</summary>
        public XL.Range get_Range(object Cell1, [Optional] object Cell2)
        {
            Range a = Resolve(Cell1);
            if (ExcelStandIn.Range.Missing(Cell2)) return a;
            Range b = Resolve(Cell2);
            Rect x = a.First, y = b.First;
            return new Range(this, new Rect(Math.Min(x.R1, y.R1), Math.Min(x.C1, y.C1), Math.Max(x.R2, y.R2), Math.Max(x.C2, y.C2)));
        }

        Range Resolve(object cell)
        {
            var r = cell as Range;
            if (r != null) return r;
            string sheet;
            List<Rect> areas;
            if (!A1.TryParse(Convert.ToString(cell), out sheet, out areas))
                throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            Worksheet ws = sheet == null ? this : Book.SheetByName(sheet);
            if (ws == null) throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            return new Range(ws, areas);
        }

        public bool AutoFilterMode
        {
            get { return Filter.Region != null || Xl.AutoFilter.IsEnabled; }
            set { if (!value) Filter.Remove(); else if (Filter.Region == null) Filter.Enable(((Range)UsedRange).First); }
        }

        public bool FilterMode { get { return Filter.Criteria.Count > 0; } }

        public void ShowAllData()
        {
            if (!FilterMode) throw new COMException("ShowAllData method of Worksheet class failed", unchecked((int)0x800A03EC));
            Filter.ShowAll();
        }

        public bool ProtectContents { get { return Xl.IsProtected; } }

        /// <summary>
        /// Read-only in this stub, while Excel lets Visible be set to hide or show the sheet.
        /// </summary>
        public XL.XlSheetVisibility Visible
        {
            get
            {
                if (Xl.Visibility == XLWorksheetVisibility.Hidden) return 0; // xlSheetHidden
                if (Xl.Visibility == XLWorksheetVisibility.VeryHidden) return (XL.XlSheetVisibility)2; // xlSheetVeryHidden
                return XL.XlSheetVisibility.xlSheetVisible;
            }
        }

        public XL.Shapes Shapes { get { return new Shapes(this); } }

        /// <summary>
        /// Deletes at once, whereas Excel asks the user to confirm unless DisplayAlerts is off.
        /// </summary>
        public void Delete()
        {
            Book.DeleteSheet(this);
        }

        public void Activate()
        {
            Book.ActivateSheet(this);
        }

        internal Range Selection
        {
            get
            {
                if (Selected == null)
                {
                    var ranges = Xl.SelectedRanges;
                    var rects = ranges == null ? new List<Rect>() : ranges.Select(r => new Rect(r.RangeAddress.FirstAddress.RowNumber, r.RangeAddress.FirstAddress.ColumnNumber,
                        r.RangeAddress.LastAddress.RowNumber, r.RangeAddress.LastAddress.ColumnNumber)).ToList();
                    if (rects.Count == 0 && Xl.ActiveCell != null) rects.Add(new Rect(Xl.ActiveCell.Address.RowNumber, Xl.ActiveCell.Address.ColumnNumber, Xl.ActiveCell.Address.RowNumber, Xl.ActiveCell.Address.ColumnNumber));
                    if (rects.Count == 0) rects.Add(new Rect(1, 1, 1, 1));
                    Selected = new Range(this, rects);
                }
                return Selected;
            }
        }

        public override string ToString() { return Name; }
    }

    public class RangeIndexer : XL.RangeIndexer
    {
        readonly Worksheet sheet;

        internal RangeIndexer(Worksheet sheet) { this.sheet = sheet; }

        public XL.Range this[object Cell1, [Optional] object Cell2] { get { return sheet.get_Range(Cell1, Cell2); } }
    }

    /// <summary>The sheet's drawings (pictures and charts); comments are not counted.</summary>
    public class Shapes : XL.Shapes
    {
        readonly Worksheet sheet;

        internal Shapes(Worksheet sheet) { this.sheet = sheet; }

        /// <summary>
        /// Counts only ClosedXML pictures, while Excel's Shapes also holds charts, comment boxes
        /// and other drawing objects.
        /// </summary>
        public int Count { get { return sheet.Xl.Pictures.Count(); } }

    }

    /// <summary>
    /// The sheet's auto-filter as Excel keeps it: a region whose first row holds the headings, and for each
    /// filtered column (1-based in the region) the texts to show ("=" for blanks). Rows of the region that
    /// fail any column's list are hidden.
    /// </summary>
    internal class AutoFilterState
    {
        readonly Worksheet sheet;
        internal IXLRange Region;
        internal readonly Dictionary<int, HashSet<string>> Criteria = new Dictionary<int, HashSet<string>>();
        readonly HashSet<int> hiddenByFilter = new HashSet<int>();

        internal AutoFilterState(Worksheet sheet) { this.sheet = sheet; }

        Rect RegionRect
        {
            get
            {
                return new Rect(Region.RangeAddress.FirstAddress.RowNumber, Region.RangeAddress.FirstAddress.ColumnNumber,
                    Region.RangeAddress.LastAddress.RowNumber, Region.RangeAddress.LastAddress.ColumnNumber);
            }
        }

        internal void Enable(Rect region)
        {
            if (Region != null)
            {
                Rect cur = RegionRect;
                if (cur.R1 == region.R1 && cur.C1 == region.C1 && cur.R2 == region.R2 && cur.C2 == region.C2) return;
                Remove();
            }
            Region = sheet.Xl.Range(region.R1, region.C1, region.R2, region.C2);
        }

        internal void Apply(Rect region, int field, IEnumerable<string> texts)
        {
            if (Region != null)
            {
                Rect cur = RegionRect;
                bool same = cur.R1 == region.R1 && cur.C1 == region.C1 && cur.C2 == region.C2;
                if (!same) Remove();
                else if (region.R2 > cur.R2) Region = sheet.Xl.Range(cur.R1, cur.C1, region.R2, cur.C2);
            }
            if (Region == null) Enable(region);
            Criteria[field] = new HashSet<string>(texts, StringComparer.OrdinalIgnoreCase);
            Reapply();
        }

        void Reapply()
        {
            Rect r = RegionRect;
            foreach (int row in hiddenByFilter) sheet.Xl.Row(row).Unhide();
            hiddenByFilter.Clear();
            for (int row = r.R1 + 1; row <= r.R2; row++)
            {
                bool show = true;
                foreach (var kv in Criteria)
                {
                    string text = sheet.Xl.Cell(row, r.C1 + kv.Key - 1).GetFormattedString();
                    if (!kv.Value.Contains(text.Length == 0 ? "=" : text)) { show = false; break; }
                }
                if (!show && !sheet.Xl.Row(row).IsHidden)
                {
                    sheet.Xl.Row(row).Hide();
                    hiddenByFilter.Add(row);
                }
            }
        }

        internal void ShowAll()
        {
            foreach (int row in hiddenByFilter) sheet.Xl.Row(row).Unhide();
            hiddenByFilter.Clear();
            Criteria.Clear();
        }

        internal void Remove()
        {
            ShowAll();
            Region = null;
            if (sheet.Xl.AutoFilter.IsEnabled) sheet.Xl.AutoFilter.IsEnabled = false;
        }
    }
}
