/*
 * Excel stand-in: Application. Holds the open workbooks, the active one and the selection, raises Excel's
 * application events (contract B) when the selection, the sheet or the workbook changes, and offers the
 * application-level members the add-in calls (Intersect, WorksheetFunction.CountA, ConvertFormula,
 * CommandBars.ExecuteMso/GetEnabledMso, LanguageSettings, ...).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;
using Core = Microsoft.Office.Core;

namespace ExcelStandIn
{
    public class Application : XL.Application
    {
        internal readonly List<Workbook> Books = new List<Workbook>();
        Workbook activeBook;

        /// <summary>The range of the last Copy or Cut without destination; CutMode tells which.</summary>
        internal Range CutCopy;
        internal bool CutMode;

        public Application()
        {
            ReleasePatch.Install();
            ScreenUpdating = true;
            EnableEvents = true;
            UserControl = true;
            DisplayAlerts = true;
            StatusBar = false;
        }

        // ---- events (contract B) ----

        public event Action<object> WorkbookActivate;
        public event Action<object> WorkbookDeactivate;
        public event Action<object> NewWorkbook;
        public event Action<object> SheetActivate;
        public event Action<object, object> SheetSelectionChange;
        public event Action<object, object> WindowActivate;
        public event Action<object, object> WindowDeactivate;

        internal void RaiseSheetActivate(Worksheet ws)
        {
            if (EnableEvents && SheetActivate != null) SheetActivate(ws);
        }

        // ---- workbooks ----

        /// <summary>Opens an .xlsx (a new empty book when the file does not exist yet) and activates it.</summary>
        public Workbook Open(string path)
        {
            var book = new Workbook(this, path);
            Books.Add(book);
            if (!System.IO.File.Exists(path) && EnableEvents && NewWorkbook != null) NewWorkbook(book);
            ActivateWorkbook(book);
            return book;
        }

        internal void ActivateWorkbook(Workbook book)
        {
            if (activeBook == book) return;
            Workbook old = activeBook;
            if (old != null && EnableEvents)
            {
                if (WindowDeactivate != null) WindowDeactivate(old, old.Window);
                if (WorkbookDeactivate != null) WorkbookDeactivate(old);
            }
            activeBook = book;
            if (book != null && EnableEvents)
            {
                if (WorkbookActivate != null) WorkbookActivate(book);
                if (WindowActivate != null) WindowActivate(book, book.Window);
            }
        }

        public XL.Workbooks Workbooks { get { return new Workbooks(this); } }
        public XL.Workbook ActiveWorkbook { get { return activeBook; } }
        public object ActiveSheet { get { return activeBook == null ? null : activeBook.ActiveSheet; } }
        public XL.Window ActiveWindow { get { return activeBook == null ? null : activeBook.Window; } }

        public object Selection
        {
            get
            {
                var ws = ActiveSheet as Worksheet;
                return ws == null ? null : ws.SelectedShape ?? ws.Selection;
            }
        }

        internal void SelectRange(Range range)
        {
            if (range.Sheet != ActiveSheet)
                throw new COMException("Select method of Range class failed", unchecked((int)0x800A03EC));
            range.Sheet.Selected = new Range(range.Sheet, range.Rects);
            range.Sheet.SelectedShape = null;
            if (EnableEvents && SheetSelectionChange != null) SheetSelectionChange(range.Sheet, range.Sheet.Selected);
        }

        // ---- state ----

        public bool ScreenUpdating { get; set; }
        public bool EnableEvents { get; set; }
        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; }
        public object StatusBar { get; set; }
        public string Version { get { return "16.0"; } }
        public int Build { get { return 17029; } }
        public string Name { get { return "Microsoft Excel"; } }

        public Core.LanguageSettings LanguageSettings { get { return new LanguageSettings(); } }
        public Core.CommandBars CommandBars { get { return new CommandBars(this); } }
        public XL.WorksheetFunction WorksheetFunction { get { return new WorksheetFunction(); } }

        // ---- functions ----

        public XL.Range Intersect(XL.Range Arg1, XL.Range Arg2,
            [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5, [Optional] object Arg6,
            [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9, [Optional] object Arg10,
            [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13, [Optional] object Arg14,
            [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17, [Optional] object Arg18,
            [Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21, [Optional] object Arg22,
            [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25, [Optional] object Arg26,
            [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29, [Optional] object Arg30)
        {
            var args = new object[] { Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15,
                Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 }
                .Where(a => !Range.Missing(a)).Cast<Range>().ToList();
            Worksheet sheet = args[0].Sheet;
            if (args.Any(a => a.Sheet != sheet)) throw new COMException("Intersect method of Application class failed", unchecked((int)0x800A03EC));
            List<Rect> result = args[0].Rects;
            foreach (Range r in args.Skip(1))
            {
                result = (from a in result from b in r.Rects let x = Rect.Intersect(a, b) where x.HasValue select x.Value).ToList();
            }
            return result.Count == 0 ? null : new Range(sheet, result);
        }

        /// <summary>A1 to A1 only: every reference made absolute or relative (ToAbsolute: XlReferenceType).</summary>
        public object ConvertFormula(object Formula, XL.XlReferenceStyle FromReferenceStyle, [Optional] object ToReferenceStyle,
            [Optional] object ToAbsolute, [Optional] object RelativeTo)
        {
            if (FromReferenceStyle != XL.XlReferenceStyle.xlA1 || (!Range.Missing(ToReferenceStyle) && Convert.ToInt32(ToReferenceStyle) != (int)XL.XlReferenceStyle.xlA1))
                throw new NotSupportedException("ConvertFormula: only A1 to A1");
            string text = Convert.ToString(Formula, CultureInfo.InvariantCulture);
            if (Range.Missing(ToAbsolute)) return text;
            return A1.ConvertReferences(text, Convert.ToInt32(ToAbsolute));
        }

        /// <summary>Paste values: the values of the last copied range into the selection (same shape).</summary>
        internal void PasteValues()
        {
            var target = Selection as Range;
            if (CutCopy == null || target == null) throw new COMException("ExecuteMso method failed", unchecked((int)0x800A03EC));
            object values = CutCopy.Value;
            Rect s = CutCopy.First, t = target.First;
            new Range(target.Sheet, new Rect(t.R1, t.C1, t.R1 + s.Rows - 1, t.C1 + s.Cols - 1)).Value = values;
        }
    }

    public class LanguageSettings : Core.LanguageSettings
    {
        public Core.LanguageIDIndexer LanguageID { get { return new LanguageIDIndexer(); } }

        public int get_LanguageID(Core.MsoAppLanguageID Id) { return CultureInfo.GetCultureInfo("en-US").LCID; }
    }

    public class LanguageIDIndexer : Core.LanguageIDIndexer
    {
        public int this[Core.MsoAppLanguageID Id] { get { return new LanguageSettings().get_LanguageID(Id); } }
    }

    public class CommandBars : Core.CommandBars
    {
        readonly Application app;

        internal CommandBars(Application app) { this.app = app; }

        /// <summary>Only the ribbon's PasteValues command.</summary>
        public void ExecuteMso(string idMso)
        {
            if (idMso != "PasteValues") throw new NotSupportedException("ExecuteMso " + idMso);
            app.PasteValues();
        }

        /// <summary>SortClear (clear filter) is enabled while the active sheet is filtered; PasteValues after a copy.</summary>
        public bool GetEnabledMso(string idMso)
        {
            var ws = app.ActiveSheet as Worksheet;
            if (idMso == "SortClear") return ws != null && ws.FilterMode;
            if (idMso == "PasteValues") return app.CutCopy != null;
            return true;
        }

        /// <summary>Command-bar controls are not modelled (Excel 2007 and later use ExecuteMso).</summary>
        public Core.CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag, [Optional] object Visible)
        {
            return null;
        }
    }

    public class WorksheetFunction : XL.WorksheetFunction
    {
        /// <summary>Non-empty cells of the ranges, plus one for every other argument given.</summary>
        public double CountA(object Arg1,
            [Optional] object Arg2, [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5,
            [Optional] object Arg6, [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9,
            [Optional] object Arg10, [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13,
            [Optional] object Arg14, [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17,
            [Optional] object Arg18, [Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21,
            [Optional] object Arg22, [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25,
            [Optional] object Arg26, [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29,
            [Optional] object Arg30)
        {
            double n = 0;
            foreach (object a in new[] { Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15,
                Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 })
            {
                if (Range.Missing(a)) continue;
                var r = a as Range;
                if (r == null) { n++; continue; }
                foreach (IXLRange part in r.Parts)
                    n += part.CellsUsed(XLCellsUsedOptions.Contents).Count(c => c.HasFormula || !c.Value.IsBlank);
            }
            return n;
        }
    }
}
