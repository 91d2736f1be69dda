/*
 * Helpers for the tests: every test body runs on one UI thread (the add-in's dialogs are real modal
 * windows there), a workbook is written with ClosedXML and opened in the Excel stand-in with the add-in
 * loaded, and a watcher answers the modal dialogs the add-in shows and keeps their texts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.AddIns.xlQuickTools;
using AddinExpress.MSO;
using ClosedXML.Excel;
using ExcelStandIn;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xlQuickTools.Tests
{
    /// <summary>Runs actions on one long-lived STA thread, as the host runs the add-in.</summary>
    internal static class Ui
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { action(); } catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromMinutes(2))) throw new TimeoutException("the UI thread did not finish");
            }
            if (error != null) throw new Exception(error.GetType().Name + ": " + error.Message, error);
        }
    }

    /// <summary>
    /// Answers each modal dialog that opens while it lives with the next answer (a button's text or a
    /// DialogResult name; a leading '+' ticks the dialog's check boxes first); the last answer repeats.
    /// Seen holds each dialog's caption and texts.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        readonly Queue<string> answers;
        readonly HashSet<Form> handled = new HashSet<Form>();
        string last = "OK";
        public readonly List<string> Seen = new List<string>();

        public Dialogs(params string[] answers)
        {
            this.answers = new Queue<string>(answers);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        public string All { get { return string.Join("\n---\n", Seen); } }

        void Answer()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible || handled.Contains(form)) continue;
                if (form is AddinExpress.AddIns.Templates.ProgressForm) continue; // it closes itself when the work is done
                handled.Add(form);
                Seen.Add(TextOf(form));
                string answer = answers.Count > 0 ? (last = answers.Dequeue()) : last;
                if (answer.StartsWith("+"))
                {
                    answer = answer.Substring(1);
                    foreach (CheckBox box in Descendants(form).OfType<CheckBox>()) box.Checked = true;
                }
                Control button = Descendants(form).FirstOrDefault(c => c is IButtonControl && c.Visible &&
                    (Clean(c.Text) == Clean(answer) || ((IButtonControl)c).DialogResult.ToString() == answer));
                if (button != null) ((IButtonControl)button).PerformClick();
                else
                {
                    DialogResult result;
                    form.DialogResult = Enum.TryParse(answer, out result) ? result : DialogResult.Cancel;
                }
            }
        }

        static string Clean(string text) { return (text ?? "").Replace("&", "").Trim().ToLowerInvariant(); }

        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        static string TextOf(Form form)
        {
            return form.Text + "\n" + string.Join("\n", Descendants(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)));
        }

        public void Dispose() { timer.Stop(); timer.Dispose(); }
    }

    /// <summary>The add-in loaded in the Excel stand-in on a workbook that the test writes.</summary>
    internal sealed class Session : IDisposable
    {
        public Host Host;
        public string Path;
        public List<string> StartDialogs;

        public ExcelStandIn.Application App { get { return Host.App; } }
        public AddinManager Manager { get { return AddinManager.Getinstance(); } }
        public Microsoft.Office.Interop.Excel.Worksheet Sheet { get { return (Microsoft.Office.Interop.Excel.Worksheet)App.ActiveSheet; } }

        /// <summary>Writes Book.xlsx (fill gets its first sheet), clears the add-in's settings unless told not to, starts.</summary>
        public static Session Start(Action<IXLWorksheet> fill = null, Action<XLWorkbook> fillBook = null, bool clearSettings = true)
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "xlqt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = System.IO.Path.Combine(dir, "Book.xlsx");
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Sheet1");
                if (fill != null) fill(sheet);
                if (fillBook != null) fillBook(book);
                book.SaveAs(path);
            }
            if (clearSettings) Registry.CurrentUser.DeleteSubKeyTree(AddinManager.OptionsKey, false);
            var session = new Session { Path = path };
            using (var dialogs = new Dialogs("Cancel"))
            {
                session.Host = Host.Start(path);
                session.StartDialogs = dialogs.Seen;
            }
            return session;
        }

        /// <summary>A typed command of the Excel stand-in (select, set, print, sheet...).</summary>
        public string Run(string command) { return Host.Run(command); }

        /// <summary>A ribbon command as the add-in raises it after its licence check has passed.</summary>
        public void Click(ADXRibbonCustomControl control, bool pressed = false)
        {
            Manager.RaiseModulesEvent("OnRibbonButtonClick", new object[] { control, control, pressed });
        }

        public object Value(string address) { return Sheet.Range[address, Type.Missing].Value; }

        public void Dispose()
        {
            using (new Dialogs("Cancel")) Host.Stop();
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
        }
    }
}
