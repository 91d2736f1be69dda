/*
 * Excel stand-in: the host (contract E). Start opens a workbook and loads the add-in as Excel does
 * (create AddinModule, connect it, create the ribbon, startup complete, first workbook activation);
 * Run takes one typed command and returns what it prints; Stop shuts the add-in down.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using AddinExpress.MSO;
using ClosedXML.Excel;
using AddinModule = AddinExpress.AddIns.xlQuickTools.AddinModule;

namespace ExcelStandIn
{
    public class Host
    {
        public Application App { get; private set; }
        public AddinModule Module { get; private set; }
        public bool Stopped { get; private set; }

        /// <summary>The host started last.</summary>
        public static Host Current { get; private set; }

        public static Host Start(string xlsxPath)
        {
            return Start(xlsxPath, null);
        }

        /// <summary>loaded runs when the add-in is loaded, before the first workbook activation (whose dialogue may be modal).</summary>
        internal static Host Start(string xlsxPath, Action loaded)
        {
            var host = new Host();
            Current = host;
            host.App = new Application();
            var book = new Workbook(host.App, xlsxPath);
            host.App.Books.Add(book);
            host.Module = new AddinModule();
            // The add-in is connected with no Excel-style check that it is registered or allowed
            // to load.
            host.Module.HostConnect(host.App);
            host.Module.HostCreateRibbon();
            host.Module.HostStartupComplete();
            host.QueryRibbon();
            if (loaded != null) loaded();
            // The workbook is activated only after the whole ribbon query and the loaded callback
            // have run, so the activation that Excel sends at startup comes last in this order.
            book.Activate();
            return host;
        }

        public void Stop()
        {
            if (Stopped) return;
            Stopped = true;
            Module.HostBeginShutdown();
            Module.HostDisconnect();
        }

        /// <summary>
        /// open PATH | sheet NAME | select ADDRESS | select comment ADDRESS | set ADDRESS VALUE-OR-=FORMULA | print [ADDRESS] | ribbon |
        /// click ID | edit ID TEXT | choose ID INDEX | save [PATH] | quit
        /// </summary>
        public string Run(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0) return "";
            int sp = line.IndexOf(' ');
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "open":
                        App.Open(rest);
                        return "opened " + ((Workbook)App.ActiveWorkbook).Name + "\n";
                    case "sheet":
                        {
                            Worksheet ws = ((Workbook)App.ActiveWorkbook).SheetByName(rest);
                            if (ws == null) return "error: no sheet " + rest + "\n";
                            ws.Activate();
                            return "sheet " + ws.Name + "\n";
                        }
                    case "select":
                        {
                            if (rest.StartsWith("comment ", StringComparison.OrdinalIgnoreCase))
                            {
                                var cell = (Range)ActiveSheet.get_Range(rest.Substring(8).Trim());
                                ActiveSheet.SelectedShape = cell.Comment.Shape;
                                return "selected the comment of " + cell.get_Address(false, false) + "\n";
                            }
                            var r = (Range)ActiveSheet.get_Range(rest);
                            r.Select();
                            return "selected " + r.get_Address(false, false) + "\n";
                        }
                    case "set":
                        {
                            int s2 = rest.IndexOf(' ');
                            string address = s2 < 0 ? rest : rest.Substring(0, s2);
                            string value = s2 < 0 ? "" : rest.Substring(s2 + 1);
                            var r = (Range)ActiveSheet.get_Range(address);
                            r.Value = value;
                            return Print(r);
                        }
                    case "print":
                        return Print(rest.Length == 0 ? null : (Range)ActiveSheet.get_Range(rest));
                    case "ribbon":
                        return PrintRibbon();
                    case "click":
                        {
                            object c = Find(rest);
                            if (c is ADXRibbonButton) ((ADXRibbonButton)c).PerformClick();
                            else if (c is ADXRibbonCheckBox) ((ADXRibbonCheckBox)c).PerformClick();
                            else if (c is ADXRibbonSplitButton) ((ADXRibbonSplitButton)c).PerformClick();
                            else return "error: " + rest + " is not a button\n";
                            return "clicked " + rest + "\n";
                        }
                    case "edit":
                        {
                            int s2 = rest.IndexOf(' ');
                            string id = s2 < 0 ? rest : rest.Substring(0, s2);
                            var c = Find(id) as ADXRibbonCustomComboBox;
                            if (c == null) return "error: " + id + " is not an edit box\n";
                            c.PerformChange(s2 < 0 ? "" : rest.Substring(s2 + 1));
                            return "edited " + id + " = " + c.Text + "\n";
                        }
                    case "choose":
                        {
                            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            var c = parts.Length == 2 ? Find(parts[0]) as ADXRibbonCustomDropDown : null;
                            if (c == null) return "error: usage: choose DROPDOWN-ID INDEX\n";
                            c.PerformAction(int.Parse(parts[1], CultureInfo.InvariantCulture));
                            return "chose " + parts[0] + " " + c.SelectedItemIndex + "\n";
                        }
                    case "save":
                        {
                            var book = (Workbook)App.ActiveWorkbook;
                            if (rest.Length == 0) book.Save(); else book.SaveAs(rest);
                            return "saved " + book.FullName + "\n";
                        }
                    case "quit":
                        Stop();
                        return "bye\n";
                    default:
                        return "error: unknown command " + cmd + " (open, sheet, select, set, print, ribbon, click, edit, choose, save, quit)\n";
                }
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message + "\n";
            }
        }

        Worksheet ActiveSheet
        {
            get
            {
                var ws = App.ActiveSheet as Worksheet;
                if (ws == null) throw new InvalidOperationException("no active worksheet");
                return ws;
            }
        }

        ADXRibbonCustomControl Find(string id)
        {
            var c = Module.FindRibbonControl(id);
            if (c == null) throw new ArgumentException("no ribbon control " + id);
            return c;
        }

        System.Collections.Generic.IEnumerable<ADXRibbonCustomControl> RibbonControls()
        {
            foreach (ADXRibbonTab tab in Module.GetContainer().Components.OfType<ADXRibbonTab>())
                foreach (var c in Walk(tab)) yield return c;
        }

        static System.Collections.Generic.IEnumerable<ADXRibbonCustomControl> Walk(ADXRibbonCustomControl c)
        {
            yield return c;
            IEnumerable children = Children(c);
            if (children != null)
                foreach (ADXRibbonCustomControl child in children)
                    foreach (var d in Walk(child)) yield return d;
        }

        static IEnumerable Children(ADXRibbonCustomControl c)
        {
            if (c is ADXRibbonCustomDropDown) return ((ADXRibbonCustomDropDown)c).Items;
            var p = c.GetType().GetProperty("Controls");
            return p == null ? null : p.GetValue(c, null) as IEnumerable;
        }

        /// <summary>Office asks for the ribbon controls' visibility and the edit boxes' texts when it shows the ribbon.</summary>
        void QueryRibbon()
        {
            foreach (ADXRibbonCustomControl control in RibbonControls().ToList())
            {
                // Only visibility, plus the text of edit boxes, is fetched here, whereas Office
                // calls every property callback a control declares (enabled, label, pressed and
                // the rest) when it shows that control, so Enabled, Caption and Pressed keep
                // whatever values the controls already hold.
                control.QueryProperty(ADXRibbonControlPropertyType.ribcpVisible);
                if (control is ADXRibbonCustomComboBox) control.QueryProperty(ADXRibbonControlPropertyType.ctpText);
            }
        }

        string PrintRibbon()
        {
            // The ribbon is queried again on every ribbon command, whereas Office asks for these
            // values once and again only after the add-in invalidates the ribbon or a control. A
            // missing invalidation in the add-in is therefore hidden here.
            QueryRibbon();
            var sb = new StringBuilder();
            foreach (ADXRibbonTab tab in Module.GetContainer().Components.OfType<ADXRibbonTab>()) PrintControl(sb, tab, 0);
            return sb.ToString();
        }

        static void PrintControl(StringBuilder sb, ADXRibbonCustomControl c, int depth)
        {
            sb.Append(new string(' ', depth * 2)).Append(c.GetType().Name.Replace("ADXRibbon", "")).Append(' ').Append(c.Id);
            if (!string.IsNullOrEmpty(c.Caption)) sb.Append(" \"").Append(c.Caption).Append('"');
            sb.Append(c.Enabled ? " enabled" : " disabled");
            if (!c.Visible) sb.Append(" hidden");
            var pressed = c.GetType().GetProperty("Pressed");
            if (pressed != null) sb.Append((bool)pressed.GetValue(c, null) ? " pressed" : " not-pressed");
            if (c is ADXRibbonCustomComboBox) sb.Append(" text=\"").Append(((ADXRibbonCustomComboBox)c).Text).Append('"');
            if (c is ADXRibbonCustomDropDown) sb.Append(" selected=").Append(((ADXRibbonCustomDropDown)c).SelectedItemIndex);
            sb.Append('\n');
            IEnumerable children = Children(c);
            if (children != null) foreach (ADXRibbonCustomControl child in children) PrintControl(sb, child, depth + 1);
        }

        /// <summary>Cells (values; formulas with their values), hidden rows and columns, widths, filter, comments.</summary>
        string Print(Range range)
        {
            Worksheet ws = range == null ? ActiveSheet : range.Sheet;
            if (range == null) range = (Range)ws.UsedRange;
            var sb = new StringBuilder();
            var sel = App.Selection as Range;
            sb.Append(range.get_Address(false, false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, true));
            if (sel != null) sb.Append("  (selection ").Append(sel.get_Address(false, false)).Append(')');
            sb.Append('\n');
            foreach (Rect r in range.Rects)
            {
                int lastRow = Math.Min(r.R2, ws.LastCell().R1), lastCol = Math.Min(r.C2, ws.LastCell().C1);
                for (int row = r.R1; row <= lastRow; row++)
                {
                    var cells = Enumerable.Range(r.C1, Math.Max(0, lastCol - r.C1 + 1)).Select(c => ws.Xl.Cell(row, c)).Where(c => !c.IsEmpty(XLCellsUsedOptions.Contents)).ToList();
                    bool hidden = ws.Xl.Row(row).IsHidden;
                    if (cells.Count == 0 && !hidden) continue;
                    sb.Append(row).Append(hidden ? " (hidden):" : ":");
                    foreach (IXLCell c in cells)
                    {
                        sb.Append(' ').Append(c.Address.ToString()).Append('=');
                        if (c.HasFormula) sb.Append('=').Append(c.FormulaA1).Append(" -> ");
                        sb.Append(c.GetFormattedString()).Append(" |");
                    }
                    sb.Append('\n');
                }
                var cols = Enumerable.Range(r.C1, Math.Max(0, Math.Min(r.C2, Math.Max(lastCol, 1)) - r.C1 + 1)).ToList();
                var hiddenCols = cols.Where(c => ws.Xl.Column(c).IsHidden).Select(A1.ColumnLetters).ToList();
                if (hiddenCols.Count > 0) sb.Append("hidden columns: ").Append(string.Join(" ", hiddenCols)).Append('\n');
                sb.Append("widths: ").Append(string.Join(" ", cols.Select(c => A1.ColumnLetters(c) + "=" + ws.Xl.Column(c).Width.ToString("0.##", CultureInfo.InvariantCulture)))).Append('\n');
            }
            if (ws.AutoFilterMode)
            {
                sb.Append("auto-filter");
                if (ws.Filter.Region != null) sb.Append(' ').Append(ws.Filter.Region.RangeAddress.ToString());
                foreach (var kv in ws.Filter.Criteria) sb.Append(" column ").Append(kv.Key).Append(" in {").Append(string.Join(", ", kv.Value)).Append('}');
                sb.Append('\n');
            }
            foreach (IXLCell c in ws.Xl.CellsUsed(XLCellsUsedOptions.Comments).Where(c => c.HasComment))
            {
                sb.Append("comment ").Append(c.Address.ToString()).Append(": \"").Append(c.GetComment().Text).Append('"');
                CommentExtras e;
                if (ws.Book.CommentExtras.TryGetValue(c.GetComment(), out e))
                {
                    sb.Append(" size ").Append(e.Width).Append('x').Append(e.Height);
                    if (e.Picture != null) sb.Append(" picture ").Append(e.Picture);
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
