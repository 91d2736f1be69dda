/*
 * Writes the add-in's log: one text file per product in the user's local application data folder
 * ("<product>\log.txt"), opened, appended to and closed for each line, so that it can be read while
 * the add-in runs. Each run starts with a line naming the product and its version; every line
 * carries the time. A logger made with enabled false writes nothing. The last logger made is the
 * one the static Log writes to.
 */
using System;
using System.Globalization;
using System.IO;

namespace AddinExpress.AddIns.Common
{
    public class Logger
    {
        private readonly object sync = new object();
        private readonly string fileName;
        private readonly bool enabled;
        private bool started;
        private readonly string header;

        /// <summary>
        /// The logger that Log writes to; null until a logger is made.
        /// </summary>
        internal static Logger Current { get; private set; }

        /// <summary>
        /// isCollection tells that the product runs as part of a collection of add-ins; the start
        /// line says so.
        /// </summary>
        public Logger(string productName, string productVersion, bool isCollection, bool enabled)
        {
            this.enabled = enabled;
            this.fileName = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName),
                "log.txt");
            this.header = string.Format("==== {0} {1}{2} ====", productName, productVersion,
                isCollection ? " (collection)" : string.Empty);
            Current = this;
        }

        public void AddMessage(string message)
        {
            write(message);
        }

        public void AddException(string message, Exception ex)
        {
            write(message + ": " + ex);
        }

        private void write(string text)
        {
            if (!enabled)
                return;

            // A line that cannot be written (the file is locked or the folder not writable) is
            // dropped: logging must not break the command that logs.
            lock (sync)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    using (StreamWriter writer = File.AppendText(fileName))
                    {
                        if (!started)
                        {
                            writer.WriteLine(stamp() + header);
                            started = true;
                        }
                        writer.WriteLine(stamp() + text);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static string stamp()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "  ";
        }
    }
}
