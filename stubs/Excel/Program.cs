/*
 * Excel stand-in: the program. `ExcelStandIn.exe book.xlsx` opens the workbook, loads the add-in, then
 * reads typed commands from standard input (one a line) on a background thread and runs each on the UI
 * thread, so the add-in's forms and dialogs are real windows; it prints what each command shows, and the
 * title and texts of each window the add-in opens. A modal dialog keeps its own message loop, in which
 * the commands still run (as they would queue behind it in Excel once it is closed): the reader waits for
 * a command until it returns or opens a modal window; its output is printed when it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ExcelStandIn
{
    public static class Program
    {
        static readonly object output = new object();

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ExcelStandIn.exe BOOK.xlsx   (then commands on standard input; an unknown command lists them)");
                return 2;
            }
            var ui = new Form { ShowInTaskbar = false };
            IntPtr handle = ui.Handle; // creates the window that Invoke posts to; it is never shown
            var loaded = new ManualResetEvent(false);

            var watch = new System.Windows.Forms.Timer { Interval = 200 };
            watch.Tick += (s, e) => CheckWindows(ui);
            watch.Start();

            ui.BeginInvoke(new Action(() =>
            {
                Host.Start(args[0], () =>
                {
                    Print("ready " + System.IO.Path.GetFullPath(args[0]) + "\n");
                    loaded.Set();
                });
            }));

            var reader = new Thread(() =>
            {
                loaded.WaitOne();
                Host host = Host.Current;
                string line;
                while (!host.Stopped && (line = Console.ReadLine()) != null)
                {
                    string text = line;
                    var done = new ManualResetEvent(false);
                    ui.BeginInvoke(new Action(() =>
                    {
                        CheckWindows(ui);
                        running = done;
                        Print(host.Run(text));
                        CheckWindows(ui);
                        done.Set();
                    }));
                    done.WaitOne();
                }
                ui.Invoke(new Action(() => host.Stop()));
                lock (output) Console.Out.Flush();
                Environment.Exit(0);
            });
            reader.IsBackground = true;
            reader.Start();
            System.Windows.Forms.Application.Run();
            return 0;
        }

        static readonly HashSet<Form> seen = new HashSet<Form>(), hooked = new HashSet<Form>();
        /// <summary>Set when the command run last returns or opens a modal window (UI thread only).</summary>
        static ManualResetEvent running;

        /// <summary>Prints each window that has opened since the last look.</summary>
        static void CheckWindows(Form ui)
        {
            foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (f == ui || !f.Visible || seen.Contains(f)) continue;
                seen.Add(f);
                Form form = f;
                if (hooked.Add(form))
                    form.VisibleChanged += (s, e) => { if (!form.Visible && seen.Remove(form)) Print("window closed: " + form.Text + "\n"); };
                Print(DescribeWindow(form));
                if (form.Modal && running != null) running.Set();
            }
        }

        static void Print(string text)
        {
            lock (output)
            {
                Console.Write(text);
                Console.Out.Flush();
            }
        }

        /// <summary>The window's title and the texts a user reads on it.</summary>
        static string DescribeWindow(Form f)
        {
            var texts = new List<string>();
            var stack = new Stack<Control>(f.Controls.Cast<Control>().Reverse());
            while (stack.Count > 0)
            {
                Control c = stack.Pop();
                if (!c.Visible) continue;
                if (c.Controls.Count == 0 && !string.IsNullOrWhiteSpace(c.Text))
                    texts.Add(c.Text.Replace("\r", "").Replace("\n", " ").Trim());
                foreach (Control child in c.Controls.Cast<Control>().Reverse()) stack.Push(child);
            }
            return "window: " + f.Text + (f.Modal ? " (dialog)" : "") + (texts.Count > 0 ? ": " + string.Join(" | ", texts) : "") + "\n";
        }
    }
}
