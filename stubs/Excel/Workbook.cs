/*
 * Excel stand-in: Workbook (a ClosedXML workbook opened from or saved to an .xlsx), its Sheets collection
 * and the Workbooks collection of the application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class Workbook : XL.Workbook
    {
        internal readonly Application App;
        internal readonly XLWorkbook Xl;
        internal readonly Window Window;
        readonly List<Worksheet> sheets = new List<Worksheet>();
        internal readonly Dictionary<IXLComment, CommentExtras> CommentExtras = new Dictionary<IXLComment, CommentExtras>();
        string path;
        Worksheet active;

        internal Workbook(Application app, string path)
        {
            App = app;
            this.path = path;
            Xl = path != null && File.Exists(path) ? new XLWorkbook(path) : new XLWorkbook();
            if (!Xl.Worksheets.Any()) Xl.AddWorksheet("Sheet1");
            foreach (IXLWorksheet ws in Xl.Worksheets) sheets.Add(new Worksheet(this, ws));
            active = sheets.FirstOrDefault(s => s.Xl.TabActive && s.Xl.Visibility == XLWorksheetVisibility.Visible)
                ?? sheets.FirstOrDefault(s => s.Xl.Visibility == XLWorksheetVisibility.Visible) ?? sheets[0];
            Window = new Window(this);
        }

        /// <summary>
        /// A workbook without a path is always named Book1 in this stub, while Excel numbers
        /// unsaved workbooks Book1, Book2 and so on.
        /// </summary>
        public string Name { get { return path == null ? "Book1" : Path.GetFileName(path); } }
        public string FullName { get { return path == null ? Name : Path.GetFullPath(path); } }

        public object ActiveSheet { get { return active; } }
        public XL.Sheets Worksheets { get { return new Sheets(this); } }

        internal List<Worksheet> SheetList { get { return sheets; } }

        public bool ProtectStructure { get { return Xl.LockStructure; } }

        /// <summary>Marked as final (Excel keeps this as the custom property _MarkAsFinal).</summary>
        public bool Final
        {
            get
            {
                var p = Xl.CustomProperties.FirstOrDefault(x => x.Name == "_MarkAsFinal");
                return p != null && Convert.ToBoolean(p.Value);
            }
        }

        public void Activate()
        {
            App.ActivateWorkbook(this);
        }

        public void Save()
        {
            SyncSelection();
            // A workbook that has never had a file throws here, whereas Excel's Save writes it to
            // the current folder under its default name.
            if (path == null) throw new InvalidOperationException("The workbook has no file yet; save it with a path.");
            Xl.Save();
        }

        public void SaveAs(object Filename)
        {
            SyncSelection();
            path = Convert.ToString(Filename);
            Xl.SaveAs(path);
        }

        void SyncSelection()
        {
            foreach (Worksheet ws in sheets) ws.Xl.TabActive = ws.Xl.TabSelected = ws == active;
        }

        internal Worksheet SheetByName(string name)
        {
            return sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal void ActivateSheet(Worksheet ws)
        {
            if (active == ws) return;
            active = ws;
            if (App.ActiveWorkbook == this) App.RaiseSheetActivate(ws);
        }

        internal void DeleteSheet(Worksheet ws)
        {
            if (sheets.Count(s => s.Xl.Visibility == XLWorksheetVisibility.Visible) <= 1 && ws.Xl.Visibility == XLWorksheetVisibility.Visible)
                throw new COMException("Delete method of Worksheet class failed", unchecked((int)0x800A03EC));
            int index = sheets.IndexOf(ws);
            sheets.Remove(ws);
            ws.Xl.Delete();
            if (active == ws)
            {
                active = sheets.Skip(Math.Max(0, index - 1)).Concat(sheets).First(s => s.Xl.Visibility == XLWorksheetVisibility.Visible);
                if (App.ActiveWorkbook == this) App.RaiseSheetActivate(active);
            }
        }

        public override string ToString() { return Name; }
    }

    public class Sheets : XL.Sheets
    {
        readonly Workbook book;

        internal Sheets(Workbook book) { this.book = book; }

        public int Count { get { return book.SheetList.Count; } }

        /// <summary>By 1-based position or by name.</summary>
        public object this[object Index]
        {
            get
            {
                // A name that matches no sheet gives null in this stub, unlike Excel, which throws
                // a COMException.
                if (Index is string) return book.SheetByName((string)Index);
                return book.SheetList[Convert.ToInt32(Index) - 1];
            }
        }

    }

    public class Workbooks : XL.Workbooks
    {
        readonly Application app;

        internal Workbooks(Application app) { this.app = app; }

        /// <summary>By 1-based position or by name.</summary>
        public XL.Workbook this[object Index]
        {
            get
            {
                // An unknown workbook name gives null here, where Excel throws a COMException.
                if (Index is string) return app.Books.FirstOrDefault(b => string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                return app.Books[Convert.ToInt32(Index) - 1];
            }
        }
    }

    /// <summary>The workbook's window (Excel passes it with the window events).</summary>
    public class Window : XL.Window
    {
        internal readonly Workbook Book;

        internal Window(Workbook book) { Book = book; }
    }
}
