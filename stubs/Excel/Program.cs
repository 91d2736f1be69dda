/*
 * Excel stand-in: the program. `ExcelStandIn.exe book.xlsx` opens the workbook, loads the add-in, then
 * reads typed commands from standard input (one a line) on a background thread and runs each on the UI
 * thread, so the add-in's forms and dialogs are real windows; it prints what each command shows.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace ExcelStandIn
{
    public static class Program
    {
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
            Host host = Host.Start(args[0]);
            Console.WriteLine("ready " + ((Workbook)host.App.ActiveWorkbook).FullName);

            var reader = new Thread(() =>
            {
                string line;
                while (!host.Stopped && (line = Console.ReadLine()) != null)
                {
                    string output = (string)ui.Invoke(new Func<string>(() => host.Run(line)));
                    Console.Write(output);
                    Console.Out.Flush();
                }
                ui.BeginInvoke(new Action(() =>
                {
                    host.Stop();
                    System.Windows.Forms.Application.ExitThread();
                }));
            });
            reader.IsBackground = true;
            reader.Start();
            System.Windows.Forms.Application.Run();
            return 0;
        }
    }
}
